/*
 * The first Instance access creates a persistent GameObject, then finds or adds the T component on
 * it.
 */
using UnityEngine;

namespace SolvoRio.Parent 
{	
	public class SolvoRioSingletonForMono<T> : MonoBehaviour where T : SolvoRioSingletonForMono<T>
	{
		private static T _instance;
		/// <summary>
		/// Static per closed type T, so each T gets its own object.
		/// </summary>
		private static GameObject _gameObject = null;

		public static T Instance {
			get { return CreateInstance(); }	
		}

		private static T CreateInstance()
		{
			if (null == _instance) {		
				if(_gameObject == null)
				{
					_gameObject = new GameObject("__SolvoRio(Singleton)");
					DontDestroyOnLoad (_gameObject);
				}
				_instance = _gameObject.GetComponent<T>();
				// Initialise runs only when the component is added here, not when an existing one
				// is found.
				if(_instance == null)
				{
					_instance = _gameObject.AddComponent<T>();
					_instance.Initialise();
				}
			}
			return _instance;
		}

		public virtual void Initialise () {}
	}
}
