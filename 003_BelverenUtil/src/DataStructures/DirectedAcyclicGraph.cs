using System;
using System.Collections.Generic;
using System.Collections;

namespace Belveren.Util.DataStructures
{
    /// <summary>
    /// The nodes and their adjacency lists. Adding an edge that would close a cycle throws.
    /// </summary>
    public class DirectedAcyclicGraph<T> : IEnumerable<Node<T>>
    {
        private NodeList<T> nodeSet;

        public DirectedAcyclicGraph() : this(null) { }

        public DirectedAcyclicGraph(NodeList<T> nodeSet)
        {
            // A supplied list is used as is, not copied, so outside changes to it affect this
            // graph.
            this.nodeSet = nodeSet == null ? new NodeList<T>() : nodeSet;
        }

        public NodeList<T> Nodes
        {
            get { return this.nodeSet; }
        }

        public int Count
        {
            get { return this.nodeSet.Count; }
        }

        public void AddNode(GraphNode<T> node)
        {
            // Duplicates are not checked. Every node stored here must be a GraphNode<T>, because
            // the loops below cast to it.
            this.nodeSet.Add(node);
        }

        public void AddDirectedEdge(GraphNode<T> from, GraphNode<T> to, object cost)
        {
            // Neighbors and Costs are parallel lists, and the cost for a neighbour shares its
            // index.
            from.Neighbors.Add(to);
            from.Costs.Add(cost);

            // Searches for a path from 'to' back to itself. With the new edge in place, any path
            // from 'to' to 'from' closes such a loop.
            if (this.HasCycle(to))
            {
                // The edge is taken out again, so the graph stays acyclic.
                from.Neighbors.RemoveAt(from.Neighbors.Count - 1);
                from.Costs.RemoveAt(from.Costs.Count - 1);
                throw new InvalidOperationException(String.Format("Creating an edge from '{0}' to '{1}' would create a cycle", 
                    from.Value, to.Value));
            }
        }

        public void AddDirectedEdge(GraphNode<T> from, GraphNode<T> to)
        {
            this.AddDirectedEdge(from, to, null);
        }

        public bool Contains(T value)
        {
            return null != this.nodeSet.FindByValue(value);
        }

        /// <summary>
        /// Removes the node and, from each remaining node, the first edge pointing to it along with
        /// that edge's cost, keeping the two lists aligned.
        /// </summary>
        public bool Remove(T value)
        {
            // First remove the node from the nodeset
            GraphNode<T> nodeToRemove = (GraphNode<T>)this.nodeSet.FindByValue(value);
            if (nodeToRemove == null)
                return false;

            // otherwise, the node was found
            this.nodeSet.Remove(nodeToRemove);

            // enumerate through each node in the nodeSet, removing edges to this node
            foreach (GraphNode<T> gnode in this.nodeSet)
            {
                int index = gnode.Neighbors.IndexOf(nodeToRemove);
                if(index != -1)
                {
                    // remove the reference to the node and associated cost
                    gnode.Neighbors.RemoveAt(index);
                    gnode.Costs.RemoveAt(index);
                }
            }

            return true;
        }

        /// <summary>
        /// Checks to see if the adjacency structure has a cycle originating at the specified node
        /// </summary>
        /// <param name="start">The node where the search for a cycle will start</param>
        /// <returns>Whether a cycle originating at the specified node exists</returns>
        private bool HasCycle(GraphNode<T> start)
        {
            // keep track of all the nodes that we've visited
            Dictionary<GraphNode<T>, GraphNode<T>> visited = 
                new Dictionary<GraphNode<T>, GraphNode<T>>();

            // The start node is also the target that signals a cycle.
            return HasCycle(start, start, visited);
        }

        /// <summary>
        /// Depth-first search. The visited set stops shared descendants from being walked twice,
        /// and recursion depth grows with the longest path.
        /// </summary>
        private static bool HasCycle(GraphNode<T> origin, GraphNode<T> node,
            Dictionary<GraphNode<T>, GraphNode<T>> visitedNodes)
        {
            // mark this node as visited
            visitedNodes[node] = node;

            // check all the neighbors
            foreach (GraphNode<T> neighbor in node.Neighbors)
            {
                // if we've bottomed out, get outta there!
                if (neighbor.Equals(origin))
                    return true;

                // otherwise, check to see if the neigbor has already been visited
                if (!visitedNodes.ContainsKey(neighbor))
                {
                    // if it has not been visited yet, traverse it
                    if (HasCycle(origin, neighbor, visitedNodes))
                    {
                        // return true if we found a cycle below it
                        return true;
                    }
                }
            }

            // no cycle was produced
            return false;
        }
        #region IEnumerable<GraphNode> Members

        /// <summary>
        /// Gets an enumeration of the 'sources' of the graph, where 'source' is loosely defined as a node without incoming edges
        /// </summary>
        public IList<Node<T>> Sources
        {
            get
            {
                // Starts from every node and removes each one that appears as a neighbour. With
                // edges A→B and B→C plus an isolated D, the result is A and D.
                List<Node<T>> result = new List<Node<T>>(this.Nodes);
                foreach (GraphNode<T> graphNode in this.Nodes)
                {
                    foreach (GraphNode<T> neighbor in graphNode.Neighbors)
                    {
                        result.Remove(neighbor);
                    }
                }
                return result;
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumerates all nodes in list order, not only sources.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.nodeSet.GetEnumerator();
        }

        #endregion

        #region IEnumerable<Node<T>> Members

        IEnumerator<Node<T>> IEnumerable<Node<T>>.GetEnumerator()
        {
            return this.nodeSet.GetEnumerator();
        }

        #endregion
    }
}
