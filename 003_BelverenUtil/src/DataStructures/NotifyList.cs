namespace Belveren.Util.DataStructures {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// A simple implementation of a list that contains events for when items are added or removed
	/// </summary>
	/// <typeparam name="T">The type of item to contain</typeparam>
	public class NotifyList<T> : IList<T> {
		/// <summary>
		/// All events fire after the underlying list has already changed.
		/// </summary>
		private List<T> List = new List<T>();

		public delegate void ItemAddedDelegate(T item, int index);
		public delegate void ItemRemovedDelegate(T item);

		/// <summary>
		/// Event triggered when an item is added
		/// </summary>
		public event ItemAddedDelegate ItemAdded;
		/// <summary>
		/// Event triggered when an item is removed
		/// </summary>
		public event ItemRemovedDelegate ItemRemoved;

		public int IndexOf(T item) {
			return List.IndexOf(item);
		}

		public void Insert(int index, T item) {
			List.Insert(index, item);
			if (this.ItemAdded != null) {
				// The index passed is the position where the item was inserted.
				ItemAdded(item, index);
			}
		}

		public void RemoveAt(int index) {
			T item = List[index];
			List.RemoveAt(index);
			if (this.ItemRemoved != null) {
				ItemRemoved(item);
			}
		}

		#region IList Members

		public T this[int index] {
			get {
				return List[index];
			}
			set {
				// Replacing an item through the indexer raises neither ItemAdded nor ItemRemoved.
				List[index] = value;
			}
		}

		#endregion

		#region ICollection Members

		public void Add(T item) {
			List.Add(item);
			if (this.ItemAdded != null) {
				// After appending, the new item is at Count - 1.
				ItemAdded(item, List.Count - 1);
			}
		}

		public void Clear() {
			if (this.ItemRemoved != null) {
				// ItemRemoved is raised for each item before the list is emptied, so handlers
				// still see the full list. A handler that modifies the list breaks this
				// enumeration.
				foreach (T item in List) {
					ItemRemoved(item);
				}
			}
			List.Clear();
		}

		public bool Contains(T item) {
			return List.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex) {
			List.CopyTo(array, arrayIndex);
		}

		public int Count {
			get { return List.Count; }
		}

		public bool IsReadOnly {
			get { return false; }
		}

		public bool Remove(T item) {
			bool retVal = List.Remove(item);
			// The event is raised only when an item was actually found and removed.
			if (retVal && this.ItemRemoved != null) {
				ItemRemoved(item);
			}
			return retVal;
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator<T> GetEnumerator() {
			return List.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return List.GetEnumerator();
		}

		#endregion
	}
}
