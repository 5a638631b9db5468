/*
 * Chains several sequences into one, yielding each source fully before the next, in the order they
 * were added. Add and Remove bump a revision count. Each Enumerator copies that count and opens
 * one inner enumerator per source when it is created. MoveNext or Reset then throw once the count
 * differs.
 */
namespace Belveren.Util {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// An enumerable of all the enumeration instances of enumerables riding within
	///   </summary>
	public class MergingEnumerable<T> : IEnumerable<T> {

		/// <summary>
		/// A counter used to detect changes in the enumerables during enumeration
		/// </summary>
		private int revision = 0;
		private List<IEnumerable<T>> enumerables = new List<IEnumerable<T>>();

		public MergingEnumerable(params IEnumerable<T>[] enumerables) {
			Add(enumerables);
		}

		public void Add(params IEnumerable<T>[] enumerables) {
			this.enumerables.AddRange(enumerables);
			// Bumped even for an empty array, so any open enumerator then fails.
			revision++;
		}

		public void Remove(params IEnumerable<T>[] enumerables) {
			if (enumerables == null) {
				throw new ArgumentNullException("enumerables");
			}
			foreach (IEnumerable<T> item in enumerables) {
				// Removes only the first occurrence of each given source. Sources that are absent
				// are ignored.
				this.enumerables.Remove(item);
			}
			revision++;
		}

		public IEnumerator<T> GetEnumerator() {
			return new Enumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return ((IEnumerable<T>)this).GetEnumerator();
		}

		private class Enumerator : IEnumerator<T> {
			private MergingEnumerable<T> collection;
			private int revision;

			/// <summary>
			/// -2 = after end
			/// -1 = before start
			/// 0.. = IEnumerator instances
			/// </summary>
			private int enumIndex = -1;
			private List<IEnumerator<T>> enumerators;

			public Enumerator(MergingEnumerable<T> collection) {
				this.collection = collection;
				this.revision = collection.revision;
				// Inner enumerators open here. The revision check covers only the list of sources,
				// not changes inside them.
				this.enumerators = collection.enumerables.ConvertAll<IEnumerator<T>>(delegate(IEnumerable<T> e) {
					return e.GetEnumerator();
				});
			}

			T IEnumerator<T>.Current {
				get {
					if (enumIndex == -1) {
						throw new InvalidOperationException("Enumerator before first element");
					}
					if (enumIndex == -2) {
						throw new InvalidOperationException("Enumerator after last element");
					}
					return enumerators[enumIndex].Current;
				}
			}

			object IEnumerator.Current {
				get {
					return ((IEnumerator<T>)this).Current;
				}
			}

			public bool MoveNext() {
				EnsureNotChanged();

				if (enumIndex == -2) {
					// at end already
					return false;
				}

				if (enumIndex == -1) {
					// iterator starting enumeration - advance to first enumerator
					enumIndex++;
				}

				// With sources [1,2] and []: index 0 yields 1 and 2, then fails. Index 1 is empty,
				// and index 2 equals Count, so the state becomes -2 and false is returned.
				while (true) {
					if (enumIndex >= enumerators.Count) {
						enumIndex = -2;
						return false;
					}
					if (enumerators[enumIndex].MoveNext()) {
						return true;
					}
					enumIndex++;
				}
			}

			public void Reset() {
				EnsureNotChanged();
				// Also resets every inner enumerator, which throws for sources that do not support
				// Reset.
				enumIndex = -1;
				foreach (IEnumerator<T> enumerator in enumerators) {
					enumerator.Reset();
				}
			}

			public void Dispose() {
				foreach (IEnumerator<T> enumerator in enumerators) {
					enumerator.Dispose();
				}
			}

			private void EnsureNotChanged() {
				if (collection.revision != revision) {
					throw new InvalidOperationException("Collection has been modified");
				}
			}
		}
	}
}
