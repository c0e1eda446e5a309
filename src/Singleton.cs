using UnityEngine;

/// <summary>
/// Gives a MonoBehaviour one shared instance, reached through <see cref="instance"/>.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// The kept instance. A subclass may set it itself, e.g. in Awake.
    /// </summary>
    protected static T _instance;

    /// <summary>
    /// The kept instance, else the scene's active object of type T, else a new object with a T.
    /// A destroyed instance compares equal to null, so it is looked up or created again.
    /// </summary>
    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
