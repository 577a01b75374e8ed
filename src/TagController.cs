/*
 * Keeps the tag list and advances it. RegisterAMarkThing counts a mark thing against every
 * unearned tag that tracks it, and tells the Board when a tag reaches its target. ActiveTag marks
 * matching tags as shown and posts a hint count change for each match. It then posts TAG_CHANGE,
 * which SelfUIController answers by rebuilding its screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class TagController : MonoBehaviour, IListener {
    private Board myBoard;
    public List<TagStruct> myTagList = new List<TagStruct>();
    private void Start()
    {
        myBoard = GameObject.FindWithTag("Board").GetComponent<Board>();
    }
    public void RegisterAMarkThing(MarkThing _thing)
    {
        for (int i = 0; i < myTagList.Count; i++)
        {
            if (!myTagList[i].isGet)
            {
                if (myTagList[i].markThing == _thing)
                {
                    // TagStruct is a value type, so the entry is copied, changed and written back;
                    // a field of myTagList[i] cannot be assigned in place.
                    TagStruct tmpTag = myTagList[i];
                    tmpTag.currentNum++;
                    if (tmpTag.currentNum >= tmpTag.targetNum)
                    {
                        tmpTag.isGet = true;
                        // Passes the tag's enum value as an int; setting isGet keeps the tag out
                        // of later counting, so this call happens once per tag.
                        myBoard.AddImme((int)tmpTag.myTag);
                    } ;
                    myTagList[i] = tmpTag;
                }
            }
        }
    }

    public void ActiveTag(int index)
    {
        print("i am in active a tag ");
        for (int i = 0; i < myTagList.Count; ++i)
        {
            // Matching is by enum value, so every entry with that tag is shown and posts its own
            // hint event with a count of 1.
            if ((int)myTagList[i].myTag == index)
            {
                var tmpIndex = i;
                TagStruct tmpTag = myTagList[i];
                tmpTag.isShow = true;
                ActiveTagProprety(tmpTag);
                myTagList[i] = tmpTag;

                //发消息
                Event_HINT_COUNT_CHANGE_Struct tmpStruct = new Event_HINT_COUNT_CHANGE_Struct(HintCategory.Self, 1);
                EventManager.Instance.PostNotification(EVENT_TYPE.HINT_COUNT_CHANGE, this, tmpStruct);
            }
        }

        // TAG_CHANGE is posted even when no entry matched.
        EventManager.Instance.PostNotification(EVENT_TYPE.TAG_CHANGE, this, null);
    }

    public void ActiveTagProprety(TagStruct inTag)
    {
        switch (inTag.myTag)
        {
            case TagEnum.Movie_lover:
                {
                }
                break;
            case TagEnum.Movie_fan:
                {
                }
                break;
            case TagEnum.Movie_crazy:
                {
                } break;
        }
    }

    /// <summary>
    /// No event type is handled; every event falls to the default case.
    /// </summary>
    public void OnEvent(EVENT_TYPE eventType, Component sender, Object param = null)
    {
        switch(eventType)
        {
            default:
                break;
        }
    }

}
