/*
 * Tests the Pathfinder search over WaypointNode graphs, which are either built by hand with Node
 * and Link or read from the level's Waypoint objects. It also covers the closest-waypoint lookup,
 * PriorityQueueMap, and the gizmos that draw the graph, a preview path and a raptor's path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinder;
using UnityEngine;
using Xunit;

public class PathfindingTests {
	/// <summary>
	/// xUnit builds a new instance for every test, so the static node list is cleared before each
	/// one.
	/// </summary>
	public PathfindingTests() { WaypointNode.allNodes.Clear(); }

	static WaypointNode Node(float x, float z) { return new WaypointNode(new List<WaypointNode>(), new Vector3(x, 0, z)); }

	/// <summary>
	/// Joins each pair of neighbours in both directions, so every link can be walked either way.
	/// </summary>
	static void Link(params WaypointNode[] chain) {
		for(int i = 1; i < chain.Length; i++) {
			chain[i - 1].ConnectedWaypoints.Add(chain[i]);
			chain[i].ConnectedWaypoints.Add(chain[i - 1]);
		}
	}

	static List<WaypointNode> Find(WaypointNode from, WaypointNode to) { return new Pathfinder<WaypointNode>(100).FindPath(from, to); }

	// A path as its positions, so that a failure shows the route taken.
	static string Route(IEnumerable<WaypointNode> nodes) { return string.Join(" ", nodes.Select(n => n.Position)); }
	/// <summary>
	/// The cast makes this call the IEnumerable overload; without it, the array would match this
	/// params overload again and recurse forever.
	/// </summary>
	static string Route(params WaypointNode[] nodes) { return Route((IEnumerable<WaypointNode>)nodes); }
	static string Path(WaypointNode from, WaypointNode to) { return Route(Find(from, to)); }

	[Fact]
	public void LevelGraphGoesRoundTheWallAndPicksClearWaypoints() {
		Play.Level();
		WaypointNode[] n = Enumerable.Range(0, 9).Select(i => Play.Get<Waypoint>("Waypoint" + i).WaypointNode).ToArray();
		Assert.Equal(new Vector3(0, 0, 90), n[4].Position);
		Assert.Contains(n[3], n[4].ConnectedWaypoints);
		Assert.DoesNotContain(n[5], n[4].ConnectedWaypoints);
		// From Waypoint0, the route to Waypoint5 goes through Waypoint1 and Waypoint2. From the
		// centre, Waypoint4, which has no link east, the route takes four nodes.
		Assert.Equal(Route(n[0], n[1], n[2], n[5]), Path(n[0], n[5]));
		Assert.Equal(4, Find(n[4], n[5]).Count);

		// East of the wall: the centre is nearest but behind it.
		WaypointNode.RaycastCheck clear = (WaypointNode.RaycastCheck)Delegate.CreateDelegate(
			typeof(WaypointNode.RaycastCheck), Play.Get<AiMover>("Raptor"), "IsPathClear");
		Vector3 east = new Vector3(7, 0, 92);
		Assert.Same(n[5], WaypointNode.FindClosestWaypoint(east, clear, null));
		// With a check that never passes, the nearest node, the centre, is returned; passing
		// Waypoint1 as the last argument gives Waypoint2 instead.
		Assert.Same(n[4], WaypointNode.FindClosestWaypoint(east, (a, b) => false, null));
		Assert.Same(n[2], WaypointNode.FindClosestWaypoint(east, clear, n[1]));
	}

	[Fact]
	public void FindPathReturnsTheShortestRouteNotTheFewestHops() {
		// Via far the route costs 9.43 + 9.43 = 18.87 in two hops; via b and c it costs 3.16 + 4 +
		// 3.16 = 10.32 in three, and that route must win.
		WaypointNode s = Node(0, 0), far = Node(5, 8), b = Node(3, 1), c = Node(7, 1), t = Node(10, 0);
		Link(s, far, t);
		Link(s, b, c, t);
		Assert.Equal(Route(s, b, c, t), Path(s, t));

		// x is first reached from the decoy a, then more cheaply from b: its place in the open set must follow.
		s = Node(3, 8); WaypointNode a = Node(0, 5), x = Node(9, 5); b = Node(7, 7); c = Node(2, 6); t = Node(4, 0);
		Link(s, a, x, t);
		Link(s, b, x);
		Link(b, c, t);
		Assert.Equal(Route(s, b, x, t), Path(s, t));
	}

	[Fact]
	public void ExtraNodeCostSteersThePathAwayFromANode() {
		// Both routes are 7.07 + 7.07 long, so only ExtraNodeCost decides; a's cost is reset to 0
		// before b gets one.
		WaypointNode s = Node(0, 0), a = Node(5, 5), b = Node(5, -5), t = Node(10, 0);
		Link(s, a, t);
		Link(s, b, t);
		a.ExtraNodeCost = 100;
		Assert.Equal(Route(s, b, t), Path(s, t));
		a.ExtraNodeCost = 0;
		b.ExtraNodeCost = 100;
		Assert.Equal(Route(s, a, t), Path(s, t));
	}

	[Fact]
	public void FindPathIsEmptyForAnUnreachableGoalAndTheStartAloneForItself() {
		WaypointNode s = Node(0, 0), a = Node(5, 0), t = Node(10, 0), u = Node(20, 0);
		Link(s, a);
		Link(t, u);
		// s and t lie in separate pieces of the graph, so no route exists and the joined string is
		// empty.
		Assert.Equal("", Path(s, t));
		Assert.Equal(Route(s), Path(s, s));
	}

	[Fact]
	public void PriorityQueuePopsInOrderAndIgnoresPushesBeyondCapacity() {
		// Capacity 6 with seven pushes: the seventh, 0, is dropped even though it has the lowest
		// priority, and the rest pop in ascending order.
		PriorityQueueMap<int, string> q = new PriorityQueueMap<int, string>(6);
		int[] priorities = { 5, 3, 8, 1, 9, 2, 0 };
		foreach(int p in priorities)
			q.Push(p, p, "item" + p);
		Assert.False(q.ContainsKey(0));
		Assert.True(q.ContainsKey(9));
		List<string> popped = new List<string>();
		while(!q.Empty())
			popped.Add(q.Pop());
		Assert.Equal(new[] { "item1", "item2", "item3", "item5", "item8", "item9" }, popped);
		Assert.False(q.ContainsKey(9));

		q.Push(4, 4, "item4");
		// Clear empties both the queue and its key lookup, and the queue accepts pushes again
		// afterwards.
		q.Clear();
		Assert.True(q.Empty());
		Assert.False(q.ContainsKey(4));
		q.Push(4, 4, "again");
		Assert.Equal("again", q.Pop());
	}

	[Fact]
	public void GizmosDrawTriggersWaypointGraphPathPreviewAndARaptorsPath() {
		Play.Level();
		Waypoint.StartWaypoint = Play.Get<Waypoint>("Waypoint0");
		Waypoint.GoalWaypoint = Play.Get<Waypoint>("Waypoint5");
		// With UpdatePath set, drawing the gizmos adds a red path between the two static waypoints
		// and clears the flag.
		Waypoint.UpdatePath = true;
		Play.Output();
		Play.Do("gizmos");
		string gizmos = Play.Output();
		const string Red = " RGBA(1.00, 0.00, 0.00, 1.00)", Grey = " RGBA(0.50, 0.50, 0.50, 1.00)";
		// The Activation trigger's box and its line to the searchlight it switches on.
		Assert.Contains("[gizmo] wire cube (0.0, 1.0, 28.0) size (8.0, 2.0, 1.0)", gizmos);
		Assert.Contains("[gizmo] line (0.0, 1.0, 28.0) -> (4.0, 3.0, 30.0)", gizmos);
		// The graph: the centre joins its west neighbour, not its east one behind the wall.
		Assert.Contains("[gizmo] line (0.0, 0.0, 90.0) -> (-15.0, 0.0, 90.0)" + Grey, gizmos);
		Assert.DoesNotContain("[gizmo] line (0.0, 0.0, 90.0) -> (15.0, 0.0, 90.0)" + Grey, gizmos);
		// The preview from (-15, 75) to (15, 90), drawn along the south row.
		Assert.Contains("[gizmo] line (0.1, 0.0, 75.1) -> (15.1, 0.0, 75.1)" + Red, gizmos);
		Assert.Contains("[gizmo] line (15.1, 0.0, 75.1) -> (15.1, 0.0, 90.1)" + Red, gizmos);
		Assert.False(Waypoint.UpdatePath);
		// The far raptor's path from (-15, 105) to its waypoint at (15, 105).
		Assert.Contains("[gizmo] line (-15.0, 0.0, 105.0) -> (0.0, 0.0, 105.0)" + Red, gizmos);
		Assert.Contains("[gizmo] line (0.0, 0.0, 105.0) -> (15.0, 0.0, 105.0)" + Red, gizmos);
		// Its route between its waypoints, as when selected.
		Assert.Contains("[gizmo] line (-15.0, 0.0, 105.0) -> (15.0, 0.0, 105.0) RGBA(0.00, 0.00, 1.00, 1.00)", gizmos);
	}
}
