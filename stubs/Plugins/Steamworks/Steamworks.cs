// Stand-in for Steamworks.NET (the C# wrapper of the Steam API): the types and calls the game makes.
// No Steam client is ever present: the user is never licensed for the app, callbacks never fire,
// stats and achievements live in memory, overlay pages are only recorded.
using System.Collections.Generic;

namespace Steamworks {

    public struct AppId_t {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }
    }

    // A game id made from an app id is the app id itself (type "app", no mod id).
    public struct CGameID {
        public ulong m_GameID;

        public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }

        public static explicit operator ulong(CGameID that) { return that.m_GameID; }
    }

    public struct CSteamID {
        public ulong m_SteamID;
    }

    public struct HAuthTicket {
        public static readonly HAuthTicket Invalid = new HAuthTicket();

        public uint m_HAuthTicket;

        public static bool operator ==(HAuthTicket x, HAuthTicket y) { return x.m_HAuthTicket == y.m_HAuthTicket; }
        public static bool operator !=(HAuthTicket x, HAuthTicket y) { return !(x == y); }
        public override bool Equals(object other) { return other is HAuthTicket t && t == this; }
        public override int GetHashCode() { return m_HAuthTicket.GetHashCode(); }
    }

    public enum EResult {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8,
    }

    public enum EUserHasLicenseForAppResult {
        k_EUserHasLicenseResultHasLicense = 0,
        k_EUserHasLicenseResultDoesNotHaveLicense = 1,
    }

    public struct UserStatsReceived_t {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct GameOverlayActivated_t {
        public byte m_bActive;
    }

    // Steam delivers callbacks from SteamAPI.RunCallbacks; without a client nothing is ever delivered.
    public sealed class Callback<T> {
        public delegate void DispatchDelegate(T param);

        Callback() { }

        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
    }

    public static class SteamAPI {
        // No Steam client is running.
        public static bool Init() { return false; }
    }

    public static class SteamUtils {
        public static AppId_t GetAppID() { return new AppId_t(0); }
    }

    public static class SteamUser {
        public static CSteamID GetSteamID() { return new CSteamID(); }

        // No ticket can be issued without a logged-on user.
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket) {
            pcbTicket = 0;
            return HAuthTicket.Invalid;
        }

        public static void BeginAuthSession(byte[] pAuthTicket, int cbAuthTicket, CSteamID steamID) { }

        // The licence check: nobody is ever licensed, whatever else has been set.
        public static EUserHasLicenseForAppResult UserHasLicenseForApp(CSteamID steamID, AppId_t appID) {
            return EUserHasLicenseForAppResult.k_EUserHasLicenseResultDoesNotHaveLicense;
        }
    }

    public static class SteamApps {
        static readonly Dictionary<AppId_t, bool> installedDlcs = new Dictionary<AppId_t, bool>();

        public static bool BIsDlcInstalled(AppId_t appID) {
            return installedDlcs.TryGetValue(appID, out bool installed) && installed;
        }

        // For tests only: nothing in the game calls it.
        public static void SetDlcInstalledForTest(AppId_t appID, bool installed) {
            installedDlcs[appID] = installed;
        }
    }

    public static class SteamFriends {
        // Every page asked for, in order.
        public static readonly List<string> OpenedWebPages = new List<string>();

        public static void ActivateGameOverlayToWebPage(string pchURL) {
            OpenedWebPages.Add(pchURL);
        }
    }

    // Stats and achievements kept in memory. A stat is unknown until first set, and keeps the type
    // (int or float) it was first set with; a get or set of the other type fails, as Steam's does.
    // An achievement is unknown until first set.
    public static class SteamUserStats {
        static readonly Dictionary<string, int> intStats = new Dictionary<string, int>();
        static readonly Dictionary<string, float> floatStats = new Dictionary<string, float>();
        static readonly Dictionary<string, (double count, double length)> avgRateSums = new Dictionary<string, (double, double)>();
        static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();

        public static bool RequestCurrentStats() { return true; }

        public static bool StoreStats() { return true; }

        public static bool GetStat(string pchName, out int pData) {
            return intStats.TryGetValue(pchName, out pData);
        }

        public static bool GetStat(string pchName, out float pData) {
            return floatStats.TryGetValue(pchName, out pData);
        }

        public static bool SetStat(string pchName, int nData) {
            if (floatStats.ContainsKey(pchName))
                return false;
            intStats[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData) {
            if (intStats.ContainsKey(pchName))
                return false;
            floatStats[pchName] = fData;
            return true;
        }

        // An average-rate stat is the sum of the session counts over the sum of the session lengths.
        public static bool UpdateAvgRateStat(string pchName, float flCountThisSession, double dSessionLength) {
            if (intStats.ContainsKey(pchName))
                return false;
            avgRateSums.TryGetValue(pchName, out var sums);
            sums = (sums.count + flCountThisSession, sums.length + dSessionLength);
            avgRateSums[pchName] = sums;
            floatStats[pchName] = sums.length > 0 ? (float)(sums.count / sums.length) : 0f;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved) {
            return achievements.TryGetValue(pchName, out pbAchieved);
        }

        public static bool SetAchievement(string pchName) {
            achievements[pchName] = true;
            return true;
        }

        // Known stats go back to zero (and achievements to locked when asked); they stay known.
        public static bool ResetAllStats(bool bAchievementsToo) {
            foreach (string name in new List<string>(intStats.Keys))
                intStats[name] = 0;
            foreach (string name in new List<string>(floatStats.Keys))
                floatStats[name] = 0f;
            avgRateSums.Clear();
            if (bAchievementsToo)
                foreach (string name in new List<string>(achievements.Keys))
                    achievements[name] = false;
            return true;
        }
    }
}
