// Stand-in for Steamworks.NET: SteamAPI callbacks, SteamUserStats (stats and achievements kept in memory), SteamUtils,
// and the structs and enums the code names. No Steam client: everything answers at once, results arrive on RunCallbacks.
using System.Collections.Generic;

namespace Steamworks
{
    public enum EResult { k_EResultNone = 0, k_EResultOK = 1, k_EResultFail = 2, k_EResultInvalidState = 11 }
    public enum EFloatingGamepadTextInputMode { k_EFloatingGamepadTextInputModeModeSingleLine = 0, k_EFloatingGamepadTextInputModeModeMultipleLines = 1, k_EFloatingGamepadTextInputModeModeEmail = 2, k_EFloatingGamepadTextInputModeModeNumeric = 3 }

    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public static explicit operator uint(AppId_t id) => id.m_AppId;
    }

    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
        public CGameID(ulong gameId) { m_GameID = gameId; }
        public static explicit operator ulong(CGameID id) => id.m_GameID;
    }

    public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; }

    internal interface IDispatcher { void Dispatch(object result); }

    /// <summary>A handler registered for one kind of result; SteamAPI.RunCallbacks calls it.</summary>
    public sealed class Callback<T> : IDispatcher
    {
        public delegate void DispatchDelegate(T param);
        readonly DispatchDelegate _func;
        Callback(DispatchDelegate func) { _func = func; }
        public static Callback<T> Create(DispatchDelegate func) { var c = new Callback<T>(func); SteamAPI._callbacks.Add(c); return c; }
        void IDispatcher.Dispatch(object result) { if (result is T t) _func(t); }
    }

    public static class SteamAPI
    {
        internal static readonly List<IDispatcher> _callbacks = new List<IDispatcher>();
        internal static readonly Queue<object> _results = new Queue<object>();
        /// <summary>
        /// Always reports success, even with no Steam client; the real Init returns false when
        /// Steam is not running or cannot start.
        /// </summary>
        public static bool Init() => true;
        /// <summary>Forgets the handlers and the undelivered results.</summary>
        public static void Shutdown() { _callbacks.Clear(); _results.Clear(); }

        /// <summary>Delivers the queued results to the handlers registered for their type.</summary>
        public static void RunCallbacks()
        {
            while (_results.Count > 0)
            {
                var result = _results.Dequeue();
                foreach (var c in _callbacks.ToArray()) c.Dispatch(result);
            }
        }
    }

    public static class SteamUtils
    {
        /// <summary>
        /// A fixed id whatever the game; the real call returns the id of the running app.
        /// </summary>
        public static AppId_t GetAppID() => new AppId_t(480);
        public static bool IsSteamRunningOnSteamDeck() => false;
        public static bool ShowFloatingGamepadTextInput(EFloatingGamepadTextInputMode eKeyboardMode, int nTextFieldXPosition, int nTextFieldYPosition, int nTextFieldWidth, int nTextFieldHeight) => false;
    }

    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> _intStats = new Dictionary<string, int>();
        static readonly Dictionary<string, float> _floatStats = new Dictionary<string, float>();
        static readonly Dictionary<string, bool> _achievements = new Dictionary<string, bool>();
        static readonly List<string> _unstoredAchievements = new List<string>();
        static ulong GameId => (ulong)new CGameID(SteamUtils.GetAppID());

        public static bool RequestCurrentStats() { SteamAPI._results.Enqueue(new UserStatsReceived_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK }); return true; }

        /// <summary>Queues UserStatsStored_t, and UserAchievementStored_t for each achievement unlocked since the last store.</summary>
        public static bool StoreStats()
        {
            SteamAPI._results.Enqueue(new UserStatsStored_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
            foreach (var name in _unstoredAchievements) SteamAPI._results.Enqueue(new UserAchievementStored_t { m_nGameID = GameId, m_rgchAchievementName = name });
            _unstoredAchievements.Clear();
            return true;
        }

        /// <summary>
        /// Always true, with 0 for a name never set; the real GetStat returns false for a stat the
        /// app does not define or before stats have been received.
        /// </summary>
        public static bool GetStat(string pchName, out int pData) { _intStats.TryGetValue(pchName, out pData); return true; }
        public static bool GetStat(string pchName, out float pData) { _floatStats.TryGetValue(pchName, out pData); return true; }
        public static bool SetStat(string pchName, int nData) { _intStats[pchName] = nData; return true; }
        public static bool SetStat(string pchName, float fData) { _floatStats[pchName] = fData; return true; }

        public static bool GetAchievement(string pchName, out bool pbAchieved) { _achievements.TryGetValue(pchName, out pbAchieved); return true; }
        /// <summary>
        /// Accepts any name and reports success; the real call returns false for an achievement the
        /// app does not define.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            if (!_achievements.TryGetValue(pchName, out bool done) || !done) _unstoredAchievements.Add(pchName);
            _achievements[pchName] = true;
            return true;
        }
        public static bool ClearAchievement(string pchName) { _achievements[pchName] = false; return true; }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            _intStats.Clear(); _floatStats.Clear();
            if (bAchievementsToo) { _achievements.Clear(); _unstoredAchievements.Clear(); }
            return true;
        }
    }
}
