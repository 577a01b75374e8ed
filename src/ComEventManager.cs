/*
 * Keeps one instance that survives scene loads and maps each event type to a list of listeners.
 * PostNotification calls the listeners for a type in the order they were added. It skips entries
 * that compare equal to null, which includes destroyed Unity objects. After a level loads, those
 * dead entries are pruned and any type left without listeners is dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComEventManager : MonoBehaviour {

	private static ComEventManager instance = null;
	public static ComEventManager Instance {
		get {
			return instance;
		}
		set {

		}
	}
	private Dictionary<COM_EVENT_TYPE,List<IComListener>> listenersDic = new Dictionary<COM_EVENT_TYPE, List<IComListener>> ();

	void Awake() {
		// The first copy to wake becomes the instance and is kept across scenes. Any later copy
		// removes its own component at once.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			DestroyImmediate (this);
		}
	}

	public void AddListener(COM_EVENT_TYPE eventType, IComListener listener) {

		List<IComListener> listenerList = null;

		// Adding the same listener twice keeps both entries, so it is notified twice per post.
		if (listenersDic.TryGetValue (eventType, out listenerList)) {
			listenerList.Add (listener);
			return;
		}
		listenerList = new List<IComListener> ();
		listenerList.Add (listener);
		listenersDic.Add (eventType, listenerList);
	}//AddListener

	public void PostNotification(COM_EVENT_TYPE eventType, Component sender, UnityEngine.Object param=null){
		List<IComListener> tmpListenerList = null;
		// Posting a type that has no listeners does nothing.
		if (!listenersDic.TryGetValue (eventType, out tmpListenerList)) {
			return;
		}
		for (int i = 0; i < tmpListenerList.Count; i++) {
			if (!tmpListenerList [i].Equals (null)) {
				tmpListenerList [i].OnEvent (eventType, sender, param);
			}
		}
	}//PostNotification
	/// <summary>
	/// Removes the event.
	/// </summary>
	/// <param name="eventType">Event type.</param>
	public void RemoveEvent(COM_EVENT_TYPE eventType) {
		listenersDic.Remove (eventType);
	}

	public void RemoveRendundancies() {
		Dictionary<COM_EVENT_TYPE,List<IComListener>> newListenerDic = new Dictionary<COM_EVENT_TYPE, List<IComListener>> ();

		foreach (KeyValuePair<COM_EVENT_TYPE,List<IComListener>> tmpListenerPair in listenersDic) {
			// Counting down keeps the remaining indexes valid while entries are removed.
			for (int i = tmpListenerPair.Value.Count - 1; i >= 0; i--) {
				if (tmpListenerPair.Value [i].Equals (null)) {
					tmpListenerPair.Value.RemoveAt (i);
				}
			}

			if (tmpListenerPair.Value.Count > 0) {
				newListenerDic.Add (tmpListenerPair.Key, tmpListenerPair.Value);
			}

		}

		listenersDic = newListenerDic;
	}

	void OnLevelWasLoaded() {
		RemoveRendundancies ();
	}
}
