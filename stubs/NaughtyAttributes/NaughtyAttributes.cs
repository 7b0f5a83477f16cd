// Stand-in for NaughtyAttributes (inspector attributes): only named in a using directive.
namespace NaughtyAttributes {
    internal static class NaughtyAttributesNamespace { }
}
