namespace Belveren.Util.DataStructures {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	// This Graph class represents an outbound-edge/adjacency-list representation of a directed graph.
	// Each graph Node has an adjacency list of edges (directed edges are used to demonstrate traversing
	// the graph, and to prevent adding duplicate edges). The adjacency list implementation also demonstrates
	// how partitioned or very sparse directed graphs may be represented.

	// The "AddUndirectedEdge(GraphNode, GraphNode, int)" methods is (perhaps incorrectly) written to store
	// two directed edges within the graph--because directed edges are traversible only one-way.
	// Undirected edges may be useful for demonstrating traversal and discovery, Prim's MST, Kruskal's MST,
	// and so on.

	/// <summary>
	/// An unweighted directed graph structure (directed edges are used to allow demonstration of graph traversal and prevent adding duplicate edges).
	/// </summary>
	/// <seealso cref="NodeList"/>
	/// <seealso cref="GraphNode"/>
	/// <remarks>
	/// This structure represents a directed graph with an outbound-edge/adjacency-list representation.
	/// Each graph node has an adjacency list of edges.
	/// Though directed edges are used to prevent adding duplicate edges, and to demonstrate traversal; the "AddUndirectedEdge(GraphNode, GraphNode, int)" method is provided for undirected edges.
	/// Undirected edges may have uses in Prim's & Kruskal's MST algorithms.
	/// </remarks>
	public class Graph<T> : IEnumerable<Node<T>> {
		/// <summary>
		/// Backing node list; never null after construction, because a null argument is replaced
		/// with an empty list.
		/// </summary>
		private NodeList<T> nodeSet;

		public Graph()
			: this(null) { }

		public Graph(NodeList<T> nodeSet) {
			// Passing null, as the parameterless constructor does, starts the graph with an empty
			// NodeList.
			this.nodeSet = nodeSet ?? new NodeList<T>();
		}

		public NodeList<T> Nodes {
			get {
				return nodeSet;
			}
		}

		public int Count {
			get {
				return nodeSet.Count;
			}
		}

		/// <summary>
		/// Add a GraphNode to the graph
		/// </summary>
		public void AddNode(GraphNode<T> node) {
			// No duplicate check is made here, so adding the same node twice stores it twice.
			nodeSet.Add(node);
		}

        /// <summary>
        /// Add a user data item to the graph (the data item wil be encased in a GraphNode)
        /// </summary>
        public void AddNode(T value) {
            AddNode(new GraphNode<T>(value));
        }

		/// <summary>
		/// Add an unweighted, directed edge to the graph
		/// </summary>
		/// <remarks>
		/// Add an edge from node "from" to node "to".
		/// </remarks>
		public virtual void AddDirectedEdge(GraphNode<T> from, GraphNode<T> to, int cost) {
			// Neighbors and Costs are parallel lists: the cost at index i belongs to the edge to
			// Neighbors[i]. Both must be added together to keep them aligned.
			from.Neighbors.Add(to);
			from.Costs.Add(cost);
		}

		/// <summary>
		/// For demonstrating traversal and discovery, Prim's MST, Kruskal's MST, and so on.
		/// </summary>
		/// <remarks>
		/// Create graph edges in both directions
		/// </remarks>
		public virtual void AddUndirectedEdge(GraphNode<T> from, GraphNode<T> to, int cost) {
			// Stored as two directed edges with the same cost, one each way. Removing one
			// direction later leaves the other in place.
			from.Neighbors.Add(to);
			from.Costs.Add(cost);

			to.Neighbors.Add(from);
			to.Costs.Add(cost);
		}

		public bool Contains(T value) {
			return nodeSet.FindByValue(value) != null;
		}

		/// <summary>
		/// Returns false when no node holds the value. Otherwise it removes the node and every
		/// inbound edge to it.
		/// </summary>
		public bool Remove(T value) {
			// first remove the node from the nodeSet
			GraphNode<T> nodeToRemove = (GraphNode<T>)this.nodeSet.FindByValue(value);
			if (nodeToRemove == null)
				// node wasn't found
				return false;

			// otherwise, the node was found
			this.nodeSet.Remove(nodeToRemove);

			// enumerate through each node in the nodeSet, removing edges to this node
			foreach (GraphNode<T> gnode in nodeSet) {
				// Only the first edge to the removed node is dropped from each node. A second edge
				// added between the same pair stays in place.
				int index = gnode.Neighbors.IndexOf(nodeToRemove);
				if (index != -1) {
					// remove the reference to the node and associated cost
					gnode.Neighbors.RemoveAt(index);
					// Removes the cost at the same index so Neighbors and Costs stay aligned.
					gnode.Costs.RemoveAt(index);
				}
			}

			return true;
		}

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return nodeSet.GetEnumerator();
		}

		IEnumerator<Node<T>> IEnumerable<Node<T>>.GetEnumerator() {
			return nodeSet.GetEnumerator();
		}

		#endregion
	}
}
