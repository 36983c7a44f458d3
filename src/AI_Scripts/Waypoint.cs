using Pathfinder;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Part of the A* pathfinder.
/// Used for creating a list of waypoints in the scene where each waypoints knows its connecting waypoints.
/// Shows outlines of the waypoints and connecting paths in editor to help puting the waypoints at the right place or 
/// debugging the navigation system.
/// </summary>
public class Waypoint : MonoBehaviour
{
    /// <summary>
    /// Links are one-way: a waypoint listed here becomes a neighbour of this node only. Both
    /// waypoints must list each other for travel in both directions.
    /// </summary>
    public List<GameObject> ConnectedWaypoints;

    public static Color waypointColor = Color.white;
    public static Color edgeColor = Color.grey;

    /// <summary>
    /// A list of waypoints
    /// </summary>
    static List<WaypointNode> path;

    public Waypoint()
    {
        ConnectedWaypoints = new List<GameObject>();
    }

    ///<summary>
    /// Should the waypoints be turned on for debug? 
    ///</summary>
    public bool DrawGizmos { get; set; }

    ///<summary>
    /// Is the waypoint selected?
    ///</summary>
    public bool Selected { get; set; }

    /// <summary>
    /// A waypoint node to make it possible for use in A* pathfinder algorithm
    /// </summary>
    public WaypointNode WaypointNode { get; set; }

    public static Waypoint StartWaypoint { get; set; }

    public static Waypoint GoalWaypoint { get; set; }

    /// <summary>
    /// A one-shot flag. OnDrawGizmos clears it after recomputing the path.
    /// </summary>
    public static bool UpdatePath { get; set; }

    // Attash all waypoints when scene starts
    public static void AttachWaypointNodeToAll()
    {
        // Retrieve all the waypoints as game objects
        GameObject[] waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
        // The returned array is not needed. Nodes are reached through each Waypoint's WaypointNode
        // and through WaypointNode.allNodes.
        ConvertToWaypointNode(waypoints);
    }

    /// <summary>
    /// Gets an array of all waypoint game objects and creates a waypoint node for each of them,
    /// and puts the result in an array.
    /// </summary>
    /// <param name="waypoints">List of waypoints to be converted to waypoint node</param>
    /// <returns></returns>
    public static WaypointNode[] ConvertToWaypointNode(GameObject[] waypoints)
    {
        // Each new WaypointNode adds itself to allNodes. Without this clear, a rebuild would leave
        // the old nodes in the global search list.
        WaypointNode.allNodes.Clear();
        // Array to hold all new WP nodes
        WaypointNode[] nodes = new WaypointNode[waypoints.Length];

        // Go through all waypoints and create a new WP node
        for (int i = 0; i < waypoints.Length; i++)
        {
            // Two passes: every node must exist before links between them can be resolved.
            WaypointNode node = new WaypointNode();
            node.Position = waypoints[i].transform.position;
            nodes[i] = node;
            // Every object tagged "Waypoint" needs a Waypoint component.
            waypoints[i].GetComponent<Waypoint>().WaypointNode = node;
        }

        // Go through the new WP nodes and set up their connected WP nodes
        for (int j = 0; j < waypoints.Length; j++)
        {
            List<GameObject> connectedWaypoints = waypoints[j].GetComponent<Waypoint>().ConnectedWaypoints;
            foreach (GameObject tmpWp in connectedWaypoints)
            {
                // Look up the wp node that tmpWp represents in the array,
                // then get the index where the wp node resides,
                // and use this index as index for the connected wp nodes in new array
                int index = System.Array.IndexOf(waypoints, tmpWp);
                // A connection to an object outside the tagged set is skipped.
                if (index >= 0)
                    nodes[j].ConnectedWaypoints.Add(nodes[index]);
            }
        }
        return nodes;
    }

    /// <summary>
    /// Draws the waypoint in the editor and its connecting paths.
    /// If the waypoint is the goal waypoint and is set to update in Unity Editor, then use pathfinder algorithm and draw the path.
    /// </summary>
    void OnDrawGizmos()
    {
        if (DrawGizmos)
        {
            // Set the color of the sphere
            if (Selected)
            {
                Gizmos.color = Color.green;
            }
            else if (this == StartWaypoint || this == GoalWaypoint)
            {
                Gizmos.color = Color.red;
            }
            else
            {
                Gizmos.color = waypointColor;
            }

            // Draw the waypoints
            Gizmos.DrawWireSphere(transform.position, .15f);

            // Go through all the connected waypoints and draw a line from this waypoint to its connected waypoint.
            foreach (GameObject tmpWp in ConnectedWaypoints)
            {
                Gizmos.color = edgeColor;
                Gizmos.DrawLine(transform.position, tmpWp.transform.position);
            }

            if (this == GoalWaypoint) //if this waypoint is the end waypoint
            {
                if (UpdatePath) //if flag is set in Unity Editor
                {
                    // Rebuilds all nodes first, so waypoint edits in the editor are reflected in
                    // the drawn path.
                    Pathfinder<WaypointNode> pathFinder = new Pathfinder<WaypointNode>(1000);
                    AttachWaypointNodeToAll();
                    path = pathFinder.FindPath(StartWaypoint.WaypointNode, GoalWaypoint.WaypointNode);
                    UpdatePath = false;
                }
                Gizmos.color = Color.red;
                // The offset keeps the path visible beside the grey edges drawn along the same
                // segments.
                Vector3 offset = new Vector3(.1f, 0f, .1f);
                if (path.Count > 0)
                {
                    Gizmos.DrawLine(StartWaypoint.transform.position + offset, path[0].Position + offset);
                }

                for (int i = 0; i < (path.Count - 1); i++)
                {
                    Gizmos.DrawLine((path[i].Position + offset), (path[i + 1].Position + offset));
                }
            }
        }
    }
}
