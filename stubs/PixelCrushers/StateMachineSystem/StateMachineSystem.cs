// Stand-in for Pixel Crushers State Machine System: the game only imports its namespace (no member is called).
namespace PixelCrushers.StateMachineSystem {
    public static class StateMachineSystemNamespace { }
}
