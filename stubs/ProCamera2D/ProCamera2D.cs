// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): only named in a using directive.
namespace Com.LuisPedroFonseca.ProCamera2D {
    internal static class ProCamera2DNamespace { }
}
