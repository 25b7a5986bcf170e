// Stand-in for Steamworks.NET's SteamManager helper: one persistent object that starts the API and runs its callbacks.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    protected static SteamManager s_instance;
    protected bool m_bInitialized;

    /// <summary>The one SteamManager, made on first use when the scene holds none.</summary>
    protected static SteamManager Instance => s_instance != null ? s_instance : new GameObject("SteamManager").AddComponent<SteamManager>();

    /// <summary>True once its Awake has started the API.</summary>
    public static bool Initialized => Instance.m_bInitialized;

    protected virtual void Awake()
    {
        if (s_instance != null) { Destroy(gameObject); return; }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    protected virtual void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
        if (m_bInitialized) SteamAPI.Shutdown();
    }

    protected virtual void Update()
    {
        if (m_bInitialized) SteamAPI.RunCallbacks();
    }
}
