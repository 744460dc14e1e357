// Stand-in for the A* Pathfinding Project plug-in: the types the game's delegates name (Path, GraphNode, NavGraph, Progress); no member of them is used.
namespace Pathfinding
{
    public class Path { }

    public class GraphNode { }

    public class NavGraph { }

    public struct Progress { }
}
