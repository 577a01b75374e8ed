using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Listener와 notification 객체를 관리하고, notification 이벤트를 쏴줍니다. 
/// </summary>
public class CardEventManager : MonoBehaviour
{
    // 시글톤
    static CardEventManager instance = null;

    public static CardEventManager Instance
    {
        get { return instance; }
        // Setter ignores assignment, so only Awake can set the instance.
        set { }
    }

    Dictionary<CARD_EVENT_TYPE, List<ICardListener>> listenersDic = new Dictionary<CARD_EVENT_TYPE, List<ICardListener>>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Removes only this component from a duplicate, leaving its GameObject alive; the
            // first instance stays the singleton.
            DestroyImmediate(this);
        }
    }


    /// <summary>
    /// 이벤트 리스너를 추가해서 관리할 수 있도록 합니다.
    /// </summary>
    /// <param name="eventType"> 이벤트 타입 </param>
    /// <param name="listener"> 수신 리스너 </param>
    public void AddListener(CARD_EVENT_TYPE eventType, ICardListener listener)
    {
        List<ICardListener> listenerList = null;
        // 해당 오브젝트 리스너가 존재하면
        if (listenersDic.TryGetValue(eventType, out listenerList))
        {
            listenerList.Add(listener);
            return;
        }

        listenerList = new List<ICardListener>();
        listenerList.Add(listener);
        listenersDic.Add(eventType, listenerList);
    }


    /// <summary>
    /// 이벤트 노티피케이션을 추가해서 이벤트를 수신 객체들에게 보내줍니다.
    /// </summary>
    /// <param name="eventType"> 이벤트 타입 </param>
    /// <param name="sender"> 송신 객체 </param>
    /// <param name="param"> 파라미터 </param>
    public void PostNotification(CARD_EVENT_TYPE eventType, Component sender, Object param = null)
    {
        List<ICardListener> listenerList = null;
        if (!listenersDic.TryGetValue(eventType, out listenerList))
        {
            return;
        }

        // Index loop rereads Count each pass, so a listener added during OnEvent for this type is
        // also notified in the same post.
        for (int i = 0; i < listenerList.Count; ++i)
        {
            // 파괴된 객체가 아니라면
            if (!listenerList[i].Equals(null))
            {
                listenerList[i].OnEvent(eventType, sender, param);
            }
        }
    }

    public void RemoveEvent(CARD_EVENT_TYPE eventType)
    {
        listenersDic.Remove(eventType);
    }

    // 리스너에 사라진 오브젝트가 있다면 삭제하는 함수
    public void RemoveRendundancies()
    {
        // Built as a new dictionary because removing keys from listenersDic while enumerating it
        // would throw; types left with no listeners are dropped.
        Dictionary<CARD_EVENT_TYPE, List<ICardListener>> newDic = new Dictionary<CARD_EVENT_TYPE, List<ICardListener>>();

        foreach (KeyValuePair<CARD_EVENT_TYPE, List<ICardListener>> objectList in listenersDic)
        {
            // Walks backwards so RemoveAt does not shift entries not yet checked.
            for (int i = objectList.Value.Count - 1; i >= 0; i--)
            {
                if (objectList.Value[i].Equals(null))
                {
                    objectList.Value.RemoveAt(i);
                }
            }

            // Add the objects list if it is not empty
            if (objectList.Value.Count > 0)
            {
                newDic.Add(objectList.Key, objectList.Value);
            }
        }
        // Replace listeners object
        listenersDic = newDic;
    }

    void OnLevelWasLoaded()
    {
        RemoveRendundancies();
    }
}
