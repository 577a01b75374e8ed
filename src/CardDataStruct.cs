/*
 * Serializable plain-data records for one card: its text, timing and tags, and a list of answers,
 * where each answer holds its effects as property and value string pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct CardDataStruct
{
    public int index;

    public string Stack;
    public string shortName;
    public int lastTime;

    public bool is_once;
    public string category;
    public string content;
    public string tagLevel1;//代表牌的标签 例如 产生卡牌A, A是校园情侣
    public string tagLevel2;
    public List<CardAnswerStruct> answerList;
}

[Serializable]
public struct CardAnswerStruct
{
    public string answerName;
    public List<CardAnswerEffectStruct> effect;
}
[Serializable]
public struct CardAnswerEffectStruct
{
    public string proprety;
    public string value;

}
