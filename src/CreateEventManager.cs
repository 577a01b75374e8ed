/*
 * Keeps one event hub that lasts across scenes and maps each CREATE_EVENT_TYPE to a list of
 * ICreateListener objects. Listeners register with AddListener. PostNotification calls OnEvent on
 * each listener for that type, in the order they registered. After each level load,
 * RemoveRendundancies prunes listeners that now compare equal to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateEventManager : MonoBehaviour {

    private static CreateEventManager instance = null;
    public static CreateEventManager Instance {
        get {
            return instance;
        }
        set {
        }
    }

    private Dictionary<CREATE_EVENT_TYPE, List<ICreateListener>> listenersDic = new Dictionary<CREATE_EVENT_TYPE, List<ICreateListener>>();

    /// <summary>
    /// The first instance keeps itself. A later one destroys its own component at once, so Instance
    /// always points at a single listener table.
    /// </summary>
    private void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            DestroyImmediate(this);
        }
    }

    public void AddListener(CREATE_EVENT_TYPE eventType, ICreateListener listener) {
        List<ICreateListener> listenList = null;
        if (listenersDic.TryGetValue(eventType, out listenList)) {
            // Duplicates are not checked, so a listener added twice gets OnEvent twice for each
            // post.
            listenList.Add(listener);
            return;
        }

        listenList = new List<ICreateListener>();
        listenList.Add(listener);
        listenersDic.Add(eventType, listenList);
    }

    public void PostNotification(CREATE_EVENT_TYPE eventType, Component sender, UnityEngine.Object param = null) {
        List<ICreateListener> listenList = null;
        if (!listenersDic.TryGetValue(eventType, out listenList))
            return;
        for (int i = 0; i < listenList.Count; i++) {
            // Equals(null) is used so that a listener that is a destroyed Unity object is skipped
            // through UnityEngine.Object's equality override.
            if (!listenList[i].Equals(null))                
                listenList[i].OnEvent(eventType, sender, param);
        }
    }

    public void RemoveEvent(CREATE_EVENT_TYPE eventType) {
        listenersDic.Remove(eventType);
    }

    public void RemoveRendundancies() {
        Dictionary<CREATE_EVENT_TYPE, List<ICreateListener>> tmpListenersDic = new Dictionary<CREATE_EVENT_TYPE, List<ICreateListener>>();

        foreach (KeyValuePair<CREATE_EVENT_TYPE, List<ICreateListener>> listenDic in listenersDic) {
            // The loop walks backwards so that RemoveAt does not shift entries it has not visited
            // yet. Event types left empty are copied out rather than removed from the dictionary
            // being enumerated.
            for (int i = listenDic.Value.Count - 1; i >= 0; i--) {
                if (listenDic.Value[i].Equals(null)) {
                    listenDic.Value.RemoveAt(i);
                }
            }

            if (listenDic.Value.Count > 0)
                tmpListenersDic.Add(listenDic.Key, listenDic.Value);
        }

        listenersDic = tmpListenersDic;
    }

    private void OnLevelWasLoaded() {
        RemoveRendundancies();
    }
}
