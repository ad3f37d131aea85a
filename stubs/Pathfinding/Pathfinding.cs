// Stand-in for the A* Pathfinding Project engine package (namespace Pathfinding): the three types that the game only names
// in delegate declarations (Ads.cs). Written from the game's callers, not from the package's source.
namespace Pathfinding
{
	public class Path
	{
	}

	public class NavGraph
	{
	}

	public class GraphNode
	{
	}
}
