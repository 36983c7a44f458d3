using System.Collections.Generic;
using UnityEngine;

namespace Pathfinder
{
    /// <summary>
    /// A scene waypoint as an A* node. Neighbours are the explicit ConnectedWaypoints.
    /// </summary>
    public class WaypointNode : PathNode<WaypointNode>
    {
        // Constructor
        public WaypointNode()
        {
            ConnectedWaypoints = new List<WaypointNode>();
            // Every constructed node registers itself in the shared allNodes list. In the shown
            // code, only the clear in Waypoint.ConvertToWaypointNode empties it.
            allNodes.Add(this);
        }

        public WaypointNode(List<WaypointNode> connectedWaypoints, Vector3 position)
        {
            ConnectedWaypoints = connectedWaypoints;
            Position = position;
            allNodes.Add(this);
        }

        public static List<WaypointNode> allNodes = new List<WaypointNode>();

        // Tracks the connected WaypointNode
        public List<WaypointNode> ConnectedWaypoints { get; set; }

        // Tracks the position
        public Vector3 Position { get; set; }

        /// <summary>
        /// Added to the cost of any edge entering this node. AiMover sets it to 100 while an agent
        /// is near the node.
        /// </summary>
        public float ExtraNodeCost { get; set; }

        /// <summary>
        /// The extra cost is charged for entering other, not for leaving this node.
        /// </summary>
        public override float DistanceTo(WaypointNode other)
        {
            //distance = sqrt((root^2) + (y^2)) + Cost
            return Vector3.Distance(Position, other.Position) + other.ExtraNodeCost;
        }

        public override float HeuristicDistance(WaypointNode other)
        {
            // The estimate reuses DistanceTo, so it also includes the goal's ExtraNodeCost.
            return DistanceTo(other);
        }

        // Returns the neighbour
        public override IEnumerable<WaypointNode> GetNeighbours()
        {
            // Returns the live list, so callers see later link changes.
            return ConnectedWaypoints;
        }

        // Finds the closest waypoint to the enemy that is in sight
        /// <summary>
        /// Finds the closest waypoint from a certain position according to a raycast requirement.
        /// </summary>
        /// <param name="position">The position to check from</param>
        /// <param name="startNode">Can be null, and in that case it checks all waypoints, otherwise it only check the supplied startnode 
        /// and its neighbours.
        /// </param>
        /// <returns></returns>
        public static WaypointNode FindClosestWaypoint(Vector3 position, RaycastCheck raycastCheckMethod, WaypointNode startNode)
        {
            // Tracks two results: the nearest node with a clear line and the nearest node overall
            // as a fallback. The result is null only when the searched list is empty.
            float closestFalseDistance = float.PositiveInfinity;
            float closestValidDistance = float.PositiveInfinity;
            WaypointNode closestValidNode = null;
            WaypointNode closestFalseNode = null;

            List<WaypointNode> tmpList;

            // This is to specify to the search algorithm what list to use when searching for a node.
            // If no startnode, use all nodes, otherwise limit the search to startnode and its connections.
            if (startNode == null)
            {
                tmpList = allNodes;
            }
            else
            {
                tmpList = new List<WaypointNode>();
                tmpList.Add(startNode);
                foreach (WaypointNode node in startNode.ConnectedWaypoints)
                {
                    tmpList.Add(node);
                }
            }

            // Do the search
            foreach (WaypointNode wp in tmpList)
            {
                // Uses the "squared magnitude", since it's faster, and eg - 5^2 < 6^2 just as 5 < 6
                float distance = (position - wp.Position).sqrMagnitude;

                // Check if the waypoint is closer, and if there is no clear path, disregard it
                if (distance < closestValidDistance && raycastCheckMethod(position, wp.Position))
                {
                    closestValidDistance = distance;
                    closestValidNode = wp;
                }

                // Keep track of another waypoint that is closest to the original enemy
                if (distance < closestFalseDistance)
                {
                    closestFalseDistance = distance;
                    closestFalseNode = wp;
                }
            }

            // If a non blocked waypoint couldn't be found, then use the closest blocked waypoint
            if (closestValidNode == null)
            {
                closestValidNode = closestFalseNode;
            }

            return closestValidNode;
        }

        /// <summary>
        /// AiMover passes its IsPathClear here.
        /// </summary>
        public delegate bool RaycastCheck(Vector3 pos1, Vector3 pos2);
    }
}
