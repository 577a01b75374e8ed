using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the IListener objects registered for each EVENT_TYPE and sends each posted event to them.
/// </summary>
public class EventManager : MonoBehaviour
{
    static EventManager instance = null;

    public static EventManager Instance
    {
        get { return instance; }
        // Setter ignores assignment, so only Awake can set the instance.
        set { }
    }

    Dictionary<EVENT_TYPE, List<IListener>> listenersDic = new Dictionary<EVENT_TYPE, List<IListener>>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // The first instance stays the singleton; a duplicate removes only this component.
            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// 添加事件监听
    /// </summary>
    public void AddListener(EVENT_TYPE eventType, IListener listener)
    {
        List<IListener> listenerList = null;
        if (listenersDic.TryGetValue(eventType, out listenerList))
        {
            listenerList.Add(listener);
            return;
        }

        listenerList = new List<IListener>();
        listenerList.Add(listener);
        listenersDic.Add(eventType, listenerList);
    }

    /// <summary>
    /// 发送事件给所有监听者
    /// </summary>
    public void PostNotification(EVENT_TYPE eventType, Component sender, Object param = null)
    {
        List<IListener> listenerList = null;
        if (!listenersDic.TryGetValue(eventType, out listenerList))
        {
            return;
        }

        // Count is reread each pass, so a listener added during OnEvent is notified in the same post.
        for (int i = 0; i < listenerList.Count; ++i)
        {
            // 跳过已销毁的对象
            if (!listenerList[i].Equals(null))
            {
                listenerList[i].OnEvent(eventType, sender, param);
            }
        }
    }

    /// <summary>
    /// 删除已销毁的监听者
    /// </summary>
    public void RemoveRendundancies()
    {
        Dictionary<EVENT_TYPE, List<IListener>> newDic = new Dictionary<EVENT_TYPE, List<IListener>>();
        foreach (KeyValuePair<EVENT_TYPE, List<IListener>> objectList in listenersDic)
        {
            objectList.Value.RemoveAll(x => x.Equals(null));
            if (objectList.Value.Count > 0)
            {
                newDic.Add(objectList.Key, objectList.Value);
            }
        }
        listenersDic = newDic;
    }

    void OnLevelWasLoaded()
    {
        RemoveRendundancies();
    }
}
