/*
 * Wraps one value of type T together with an optional list of neighboring nodes, and creates that
 * list on first access instead of at construction.
 */
namespace Belveren.Util.DataStructures
{
	public class Node<T>
	{
		#region Private Instance Variables

		private T data;
		private NodeList<T> neighbors = null;

		#endregion

		#region Constructors

		public Node() : this(default(T), null) { }

		public Node(T data) : this(data, null) { }

		public Node(T data, NodeList<T> neighbors)
		{
			this.data = data;
			this.neighbors = neighbors;
		}

		#endregion

		#region Public Properties

		public T Value {
			get { return data; }
			set { data = value; }
		}

		protected NodeList<T> Neighbors
		{
			get
			{
				// Because the list is created here, a subclass reading Neighbors never gets null,
				// even right after assigning null.
				if(neighbors==null) neighbors = new NodeList<T>();
				return neighbors;
			}
			set { neighbors = value; }
		}
		#endregion

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
