/*
 * Gives each derived component type one instance, created on first access. The first read of
 * Instance creates a persistent GameObject named after the type, adds the component and calls
 * Initialise. Later reads return the cached component.
 */
using UnityEngine;

public class SingletonForMono<T> : MonoBehaviour where T : SingletonForMono<T>
{
    private static T _instance;

    private static GameObject _gameObject = null;

    public static T Instance
    {
        get
        {
            return CreateInstance();
        }
    }

    private static T CreateInstance()
    {
        if (null == _instance)
        {
            if (null == _gameObject)
            {
                _gameObject = new GameObject(typeof(T).ToString());
                GameObject.DontDestroyOnLoad(_gameObject);
            }
            _instance = _gameObject.GetComponent<T>();
            if (null == _instance)
            {
                _instance = _gameObject.AddComponent<T>();
                // Initialise runs only for a component added here, not for one that was already
                // found on the object.
                _instance.Initialise();
            }
        }
        return _instance;
    }

    protected virtual void Initialise()
    {
    }
}
