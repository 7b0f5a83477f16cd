// Stand-in for Steamworks.NET: no Steam here (SteamManager.Initialized is false); achievements set and cleared are kept in memory.
using System.Collections.Generic;

public class SteamManager : UnityEngine.MonoBehaviour {
    public static bool Initialized => false;
}

namespace Steamworks {
    public static class SteamUserStats {
        private static readonly HashSet<string> achieved = new HashSet<string>();

        public static bool SetAchievement(string name) { achieved.Add(name); return true; }
        public static bool ClearAchievement(string name) { achieved.Remove(name); return true; }
        public static bool GetAchievement(string name, out bool achievedNow) {
            achievedNow = achieved.Contains(name);
            return true;
        }
        public static bool StoreStats() => true;
    }
}
