// Stand-in for the A* Pathfinding Project (Pathfinding, Pathfinding.RVO): only named in using directives.
namespace Pathfinding {
    internal static class PathfindingNamespace { }
}

namespace Pathfinding.RVO {
    internal static class RVONamespace { }
}
