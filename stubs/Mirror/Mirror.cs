// Stand-in for Mirror (networking): only named in using directives.
namespace Mirror {
    internal static class MirrorNamespace { }
}
