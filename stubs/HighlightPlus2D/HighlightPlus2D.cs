// Stand-in for Highlight Plus 2D (HighlightPlus2D): only named in using directives.
namespace HighlightPlus2D {
    internal static class HighlightPlus2DNamespace { }
}
