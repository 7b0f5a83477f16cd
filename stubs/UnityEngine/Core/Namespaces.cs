// Stand-in for Unity's engine API (UnityEngine): namespaces and types only named in using directives.
namespace UnityEngine.PlayerLoop { internal static class PlayerLoopNamespace { } }
namespace UnityEngine.SocialPlatforms { internal static class SocialPlatformsNamespace { } }
namespace UnityEngine.Assertions { internal static class AssertionsNamespace { } }
namespace UnityEngine.Sprites { internal static class SpritesNamespace { } }
namespace UnityEngine.Playables { internal static class PlayablesNamespace { } }
namespace UnityEngine.Scripting {
    [System.AttributeUsage(System.AttributeTargets.All)] public class PreserveAttribute : System.Attribute { }
}
