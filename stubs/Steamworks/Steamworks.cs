// Stand-in for Steamworks.NET: Steam is initialized (no client runs here); the achievements set and cleared are kept in
// memory, and each one set is logged as Steam's overlay would show it.
using System.Collections.Generic;

public class SteamManager : UnityEngine.MonoBehaviour {
    public static bool Initialized => true;
}

namespace Steamworks {
    public static class SteamUserStats {
        private static readonly HashSet<string> achieved = new HashSet<string>();

        public static bool SetAchievement(string name) {
            if (achieved.Add(name)) UnityEngine.Debug.Log("Steam: achievement " + name + " set");
            return true;
        }
        public static bool ClearAchievement(string name) { achieved.Remove(name); return true; }
        public static bool GetAchievement(string name, out bool achievedNow) {
            achievedNow = achieved.Contains(name);
            return true;
        }
        public static bool StoreStats() => true;
    }
}
