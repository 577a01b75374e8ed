/*
 * Keeps one persistent manager that routes WORK_EVENT_TYPE events to IWorkListener objects
 * registered per type. Senders call PostNotification through Instance, and listeners are called in
 * the order they were added. After each level load, entries that compare equal to null are
 * dropped, and types left with no listeners are removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkEventManager : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake by the first manager; the Instance setter discards any value assigned to
    /// it.
    /// </summary>
    private static WorkEventManager instance = null;

    public static WorkEventManager Instance
    {
        get
        {
            return instance;
        }
        set
        {

        }
    }

    /// <summary>
    /// key：事件类型，value：类型下的所有监听者
    /// </summary>
    private Dictionary<WORK_EVENT_TYPE, List<IWorkListener>> listenersDic = new Dictionary<WORK_EVENT_TYPE, List<IWorkListener>>();

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // DestroyImmediate(this) removes only this duplicate component, not its GameObject.
            DestroyImmediate(this);
        }
    }
    public void AddListener(WORK_EVENT_TYPE eventType, IWorkListener listener)
    {

        List<IWorkListener> listenerList = null;
        if (listenersDic.TryGetValue(eventType, out listenerList))
        {
            // No duplicate check: a listener added twice for a type receives that event twice.
            listenerList.Add(listener);
            return;
        }
        listenerList = new List<IWorkListener>();
        listenerList.Add(listener);
        listenersDic.Add(eventType, listenerList);
    }
    /// <summary>
    /// 发送提示
    /// </summary>
    /// <param name="eventType">事件类型</param>
    /// <param name="sender">发出事件的对象</param>
    /// <param name="param">额外参数：消息类</param>
    public void PostNotification(WORK_EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null)
    {
        List<IWorkListener> listenerList = null;
        if (!listenersDic.TryGetValue(eventType, out listenerList))
        {
            // Events with no registered list are ignored.
            return;
        }
        for (int i = 0; i < listenerList.Count; i++)
        {
            // A destroyed UnityEngine.Object reports Equals(null) as true, so destroyed listeners
            // are skipped here without being removed.
            if (!listenerList[i].Equals(null))
            {
                listenerList[i].OnEvent(eventType, sender, param);
            }
        }
    }

    public void RemoveEvent(WORK_EVENT_TYPE eventType)
    {
        // Drops every listener of the type at once.
        listenersDic.Remove(eventType);
    }

    /// <summary>
    /// 删掉所有失效的引用
    /// </summary>
    public void RemoveRendundancies()
    {
        Dictionary<WORK_EVENT_TYPE, List<IWorkListener>> newListenerDic = new Dictionary<WORK_EVENT_TYPE, List<IWorkListener>>();

        foreach (var listenerList in listenersDic)
        {
            // Iterating backwards keeps RemoveAt from shifting entries that have not been checked
            // yet.
            for (int i = listenerList.Value.Count - 1; i >= 0; i--)
            {
                if (listenerList.Value[i].Equals(null))
                {
                    listenerList.Value.RemoveAt(i);
                }
            }
            // 将还有监听者的事件放进新字典中
            if (listenerList.Value.Count > 0)
            {
                newListenerDic.Add(listenerList.Key, listenerList.Value);
            }
        }

        // Building a new dictionary avoids removing keys from listenersDic while the foreach
        // enumerates it.
        listenersDic = newListenerDic;
    }


    /// <summary>
    /// Unity message sent after a scene loads.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        RemoveRendundancies();
    }
}
