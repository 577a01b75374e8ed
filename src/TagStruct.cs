/*
 * Serializable record of one tag's progress: which mark thing it counts, how many it needs and how
 * many it has counted, and whether it is earned and shown. The constructor starts it at zero, not
 * earned, hidden and with an empty description.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct TagStruct
{
    public TagEnum myTag;
    public int targetNum;
    public int currentNum;
    public bool isGet;
    public bool isShow;
    public MarkThing markThing;
    public List<TagEnum> deleteTagList;
    public string desc;

    public TagStruct(TagEnum _t,int _target,List<TagEnum> _dList,MarkThing _m)
    {
        myTag = _t;
        targetNum = _target;
        currentNum = 0;
        isGet = false;
        deleteTagList = _dList;
        markThing = _m;
        this.isShow = false;
        this.desc = string.Empty;
    }
}
