/*
 * The first instance of T to run Awake claims the static _instance and is kept across scene loads
 * with DontDestroyOnLoad; any later copy destroys its own GameObject and stops there.
 */
using UnityEngine;

public abstract class SingletonMultiScene<T> : MonoBehaviour
    where T : Component
{
    protected static T _instance;

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this as T)
        {
            Destroy(gameObject);
            return;
        }
        
        DontDestroyOnLoad(gameObject);
    }
}
