// Stand-in for Unity Visual Scripting (Unity.VisualScripting): UnityObjectUtility.IsUnityNull.
namespace Unity.VisualScripting {
    public static class UnityObjectUtility {
        public static bool IsUnityNull(this object obj) => obj == null || (obj is UnityEngine.Object o && o == null);
    }
}
