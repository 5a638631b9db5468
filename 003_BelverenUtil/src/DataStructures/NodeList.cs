using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Belveren.Util.DataStructures
{
    public class NodeList<T> : Collection<Node<T>>
    {
        public NodeList() : base() { }

        public NodeList(int capacity)
            : base(new List<Node<T>>(capacity)) { }
		
		/// <summary>
		/// Compares with the default equality comparer, so null values compare too. Returns the
		/// first match, or null if none matches.
		/// </summary>
		public Node<T> FindByValue(T value)
        {
            // search the list for the value
            foreach (Node<T> node in Items)
                if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(node.Value, value))
                    return node;

            // if we reached here, we didn't find a matching node
            return null;
        }
    }
}
