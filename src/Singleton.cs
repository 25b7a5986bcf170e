/*
 * The first instance of T to run Awake claims the static _instance, and any later instance
 * destroys its own GameObject; HasInstance reports whether one is registered.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour
    where T : Component
{
    protected static T _instance;

    public static bool HasInstance => _instance != null;

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
        else if (_instance != this as T)
        {
            Destroy(gameObject);
        }
    }
}
