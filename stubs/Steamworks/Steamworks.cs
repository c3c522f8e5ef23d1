// Plain stand-in for Steamworks.NET and its SteamManager sample script: Steam can't be had here, so SteamManager.Initialized
// is false, the API calls report failure, and no callback or call result ever fires.
using System;

public class SteamManager : UnityEngine.MonoBehaviour
{
    public static bool Initialized
    {
        get { return false; }
    }
}

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultInvalidParam = 8,
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodNone = 0,
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2,
    }

    public struct AppId_t
    {
        public uint m_AppId;
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    // Registered handlers are kept but never called: there is no Steam client to send anything.
    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate _func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T> { _func = func };
        }
    }

    public class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate _func;

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            _func = func;
        }
    }

    public static class SteamAPI
    {
        public static void RunCallbacks()
        {
        }
    }

    public static class SteamUser
    {
        /// <summary>
        /// Steamworks returns the signed-in user's ID. This stub always returns a CSteamID of 0, so
        /// its ToString gives "0".
        /// </summary>
        public static CSteamID GetSteamID()
        {
            return default;
        }
    }

    public static class SteamUtils
    {
        /// <summary>
        /// Steamworks returns the running game's app ID. This stub always returns 0, so a CGameID
        /// built from it is 0 as well.
        /// </summary>
        public static AppId_t GetAppID()
        {
            return default;
        }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            return string.Empty;
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            return false;
        }

        public static bool GetStat(string name, out int data)
        {
            data = 0;
            return false;
        }

        public static bool SetStat(string name, int data)
        {
            return false;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = false;
            return false;
        }

        public static bool SetAchievement(string name)
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }

        public static bool ResetAllStats(bool achievementsToo)
        {
            return false;
        }

        /// <summary>
        /// Steamworks returns a handle for the pending search. This stub always returns 0, which
        /// Steamworks.NET uses as its invalid-call value.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string leaderboardName)
        {
            return default;
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t leaderboard, ELeaderboardUploadScoreMethod method, int score, int[] scoreDetails, int scoreDetailsCount)
        {
            return default;
        }
    }
}
