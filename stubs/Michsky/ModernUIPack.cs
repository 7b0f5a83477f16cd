// Stand-in for Michsky's Modern UI Pack (Michsky.UI.ModernUIPack): only named in a using directive.
namespace Michsky.UI.ModernUIPack {
    internal static class ModernUIPackNamespace { }
}
