/*
 * Runs an A* search over nodes derived from PathNode<T>, which carry their own G, H and F scores
 * and CameFrom link. Pathfinder holds two PriorityQueueMap instances keyed by node: the open set
 * ordered by F, and a closed set used only for membership tests. FindPath clears both, repeatedly
 * expands the lowest-F node and relaxes its neighbours through DistanceTo, then walks CameFrom
 * back from the goal. Because scores live on the nodes themselves, each search overwrites the
 * values left by the previous one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinder
{
    /// <summary>
    /// Contains properties for pathfinding, such as F, G and H.
    /// H = heuristic distance to the end
    /// F = G + H
    /// G = cost of the path from the start
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class PathNode<T>
    {
        public float F { get; set; }
        public float G { get; set; }
        public float H { get; set; }

        /// <summary>
        /// Predecessor on the best route found so far; FindPath follows it backward from the goal
        /// to build the result.
        /// </summary>
        public T CameFrom { get; set; }

        /// <summary>
        /// Calculates the distance between this and another pathnode
        /// </summary>
        /// <param name="other">Which node to calculate the distance from</param>
        /// <returns></returns>
        public abstract float DistanceTo(T other);

        /// <summary>
        /// Calculates the distance between this and another pathnodes heuristic
        /// </summary>
        /// <param name="other">Whoch node to calculate the distance from</param>
        /// <returns></returns>
        public abstract float HeuristicDistance(T other);

        /// <summary>
        /// Returns all the neighbours of this pathnode
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<T> GetNeighbours();
    }

    /// <summary>
    /// Default pathfinder algorithm
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Pathfinder<T> where T : PathNode<T>
    {
        private PriorityQueueMap<T, T> openSet;
        private PriorityQueueMap<T, T> closedSet;

        /// <summary>
        /// worstCase fixes the capacity of both sets; Push does nothing once a set is full.
        /// </summary>
        public Pathfinder(int worstCase)
        {
            openSet = new PriorityQueueMap<T, T>(worstCase);
            closedSet = new PriorityQueueMap<T, T>(worstCase);
        }

        /// <summary>
        /// Finds the shortest path between two pathnodes and returns the result as a list.
        /// </summary>
        /// <param name="from">The starting node, zero index in list</param>
        /// <param name="to">The goal node, last index in list</param>
        /// <returns></returns>
        public List<T> FindPath(T from, T to)
        {
            bool foundGoal = false;
            openSet.Clear();
            closedSet.Clear();
            // The start node goes in with the F it already holds, and its G is not reset here
            // before neighbours build on it.
            openSet.Push(from.F, from, from);
            while (!openSet.Empty())
            {
                T current = openSet.Pop();
                // T is constrained to a class type, so this compares references.
                if (current == to)
                {
                    foundGoal = true;
                    break;
                }
                // The closed set's priority is never read; Push just needs one.
                closedSet.Push(current.F, current, current);
                IEnumerable<T> neighbours = current.GetNeighbours();
                foreach (T neighbour in neighbours)
                {
                    if (closedSet.ContainsKey(neighbour))
                    {
                        continue;
                    }

                    // For example, current.G 4 plus distance 3 plus the neighbour's ExtraNodeCost
                    // 100 gives 107, so an occupied waypoint is only used when no cheaper route
                    // exists.
                    float tentativeScore = current.G + current.DistanceTo(neighbour);
                    bool isBetter = false;
                    bool notOnOpenSet = false;

                    // A newly discovered node is always accepted, which replaces any stale G left
                    // on it by an earlier search.
                    if (!openSet.ContainsKey(neighbour))
                    {
                        isBetter = true;
                        notOnOpenSet = true;
                    }
                    else if (tentativeScore < neighbour.G)
                    {
                        isBetter = true;
                    }

                    if (isBetter)
                    {
                        neighbour.CameFrom = current;
                        neighbour.G = tentativeScore;
                        neighbour.H = neighbour.HeuristicDistance(to);
                        neighbour.F = neighbour.G + neighbour.H;
                        if (notOnOpenSet)
                        {
                            openSet.Push(neighbour.F, neighbour, neighbour);
                        }
                        else
                        {
                            openSet.DecreasePriority(neighbour, neighbour.F);
                        }
                    }

                }
            }

            // The list stays empty when the goal is unreachable; when from equals to, the loop
            // body never runs and the result holds just from.
            List<T> result = new List<T>();
            if (foundGoal)
            {
                for (T node = to; node != from; node = node.CameFrom)
                {
                    result.Add(node);
                }
                result.Add(from);
                // The walk collects nodes from goal back to start, so reversing puts the start at
                // index 0.
                result.Reverse(0, result.Count);

            }
            return result;
        }
    }

    /// <summary>
    /// Binary min-heap in a fixed array plus a dictionary from key to heap node. Each HeapNode
    /// records its array index, which exchange keeps current, so a key's slot is found without
    /// searching. Keys must be distinct, because Dictionary.Add throws on a duplicate.
    /// </summary>
    public class PriorityQueueMap<TKey, TItem>
    {
        HeapNode[] mHeap;
        int mHeapSize;
        Dictionary<TKey, HeapNode> mMap;

        public PriorityQueueMap(int maxHeapSize)
        {
            mHeap = new HeapNode[maxHeapSize];
            mHeapSize = 0;

            mMap = new Dictionary<TKey, HeapNode>();
        }

        /// <summary>
        /// A full heap drops the item without adding it to the map. Otherwise the node is placed
        /// last with priority Single.MaxValue and lowered to its real priority, which reuses the
        /// sift-up in heapDecreasePriority.
        /// </summary>
        public void Push(float priority, TKey key, TItem item)
        {
            if (mHeapSize < mHeap.Length)
            {
                HeapNode newNode = new HeapNode(Single.MaxValue, key, item, mHeapSize);
                mMap.Add(key, newNode);
                mHeapSize++;
                mHeap[mHeapSize - 1] = newNode;
                heapDecreasePriority(mHeapSize - 1, priority);
            }
        }

        /// <summary>
        /// Only the size and map are reset; stale array slots are overwritten by later pushes.
        /// </summary>
        public void Clear()
        {
            mHeapSize = 0;
            mMap.Clear();
        }

        /// <summary>
        /// Only lowers a priority: a value not below the current one leaves the heap unchanged.
        /// </summary>
        public void DecreasePriority(TKey key, float priority)
        {
            heapDecreasePriority(mMap[key].HeapIndex, priority);
        }

        public bool Empty()
        {
            return mHeapSize == 0;
        }

        public TItem Peek()
        {
            return mHeap[0].Item;
        }

        /// <summary>
        /// Takes the smallest number out of the priorityqueue
        /// </summary>
        /// <returns></returns>
        public TItem Pop()
        {
            // An empty queue yields default(TItem), which is null for reference types.
            if (mHeapSize < 1)
            {
                return default(TItem);
            }

            HeapNode node = mHeap[0];
            // The last node moves into the root and sifts down; with one node left it is moved
            // onto itself and the size drops to zero.
            mHeap[0] = mHeap[mHeapSize - 1];
            mHeap[0].HeapIndex = 0;
            mHeapSize--;
            minHeapify(0);

            // Retrieve the item from passed key
            TItem item = (mMap[node.Key]).Item;

            // Remove from mMap
            mMap.Remove(node.Key);

            // return the item
            return item;
        }

        public bool ContainsKey(TKey key)
        {
            return mMap.ContainsKey(key);
        }

        public TItem LookUp(TKey key)
        {
            return mMap[key].Item;
        }

        /// <summary>
        /// Zero-based indices: parent(1) and parent(2) are 0, parent(5) is 2, and the children of 0
        /// are 1 and 2.
        /// </summary>
        private int parent(int index)
        {
            return (index + 1) / 2 - 1;
        }

        private int leftChild(int index)
        {
            return 2 * (index + 1) - 1;
        }

        private int rightChild(int index)
        {
            return 2 * (index + 1);
        }

        private void exchange(int a, int b)
        {
            HeapNode tmp = mHeap[a];
            mHeap[a] = mHeap[b];
            mHeap[a].HeapIndex = a;
            mHeap[b] = tmp;
            mHeap[b].HeapIndex = b;


        }

        /// <summary>
        /// Recursive sift-down that swaps the node with its smaller child until neither child has a
        /// lower priority.
        /// </summary>
        private void minHeapify(int index)
        {
            int left = leftChild(index);
            int right = rightChild(index);
            int smallest = index;

            if (left < mHeapSize && mHeap[left].Priority < mHeap[index].Priority)
            {
                smallest = left;
            }
            else
            {
                smallest = index;
            }


            if (right < mHeapSize && mHeap[right].Priority < mHeap[smallest].Priority)
            {
                smallest = right;
            }

            if (smallest != index)
            {
                exchange(index, smallest);
                minHeapify(smallest);
            }
        }

        /// <summary>
        /// Sift-up that swaps the node with its parent while the parent's priority is higher,
        /// stopping at the root.
        /// </summary>
        private void heapDecreasePriority(int index, float priority)
        {
            if (priority < mHeap[index].Priority)
            {
                mHeap[index].Priority = priority;
                while (index > 0 && mHeap[parent(index)].Priority > mHeap[index].Priority)
                {
                    exchange(index, parent(index));
                    index = parent(index);
                }
            }
        }

        /// <summary>
        /// Private class for the priority queue
        /// </summary>
        private class HeapNode
        {
            public TItem Item;
            public float Priority;
            public TKey Key;
            public int HeapIndex;
            public HeapNode(float p, TKey k, TItem item, int heapIndex)
            {
                Item = item;
                Priority = p;
                Key = k;
                HeapIndex = heapIndex;
            }
        }
    }
}
