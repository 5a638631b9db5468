using System;
using System.Collections.Generic;
using System.Collections;

namespace Belveren.Util.DataStructures {
	/// <summary>
	/// Set class.  Figured this was better than the .NET HashSet interface
	/// that requires specialized comparers, etc.
	/// THIS IS NOT THREAD SAFE!!  Guaranteed thread safety and multiple thread complexity
	/// is beyond the scope of this library. Failure to abide by thread safety will
	/// result in undefined behaviour.
	/// </summary>
	public class Set<T> : ICollection<T>, ICloneable {

		#region Fields, Constructors and Predicates

		private Dictionary<T, object> collection;

		#region Constructors
		/// <summary>
		/// Creates an empty set.
		/// </summary>
		public Set() {
			collection = new Dictionary<T, object>();
		}
		/// <summary>
		/// Copy constructor.  Uses the comparer of the set being copied.
		/// </summary>
		/// <param name="set">Set to make a copy from.</param>
		public Set( Set<T> set ) {
			if( set == null ) {
				collection = new Dictionary<T, object>();
				return;
			}
			// Copies the source comparer so a copy treats items as equal in the same way.
			collection = new Dictionary<T, object>( set.Comparer );

			AddRange( set );
		}

		/// <summary>
		/// Uses the default comparer no matter where the items came from.
		/// </summary>
		public Set( IEnumerable<T> items ) {
			collection = new Dictionary<T, object>();
			AddRange( items );
		}

		public Set( IEqualityComparer<T> comparer ) {
			collection = new Dictionary<T, object>( comparer );
		}

		public Set( IEqualityComparer<T> comparer, params T[] items ) {
			collection = new Dictionary<T, object>( comparer );
			AddRange( items );
		}

		public Set( IEnumerable<T> items, IEqualityComparer<T> comparer ) {
			collection = new Dictionary<T, object>( comparer );
			AddRange( items );
		}

		public Set( params T[] items ) {
			collection = new Dictionary<T, object>();
			AddRange( items );
		}
		#endregion

		#region Methods
		public Set<T> Union( Set<T> set ) {
			return Union( this, set );
		}

		public Set<T> Intersect( Set<T> set ) {
			return Intersect( this, set );
		}

		public Set<T> Minus( Set<T> set ) {
			return Minus( this, set );
		}

		public Set<T> ExclusiveOr( Set<T> set ) {
			return ExclusiveOr( this, set );
		}

		public void AddRange( IEnumerable<T> items ) {
			foreach( T item in items ) { Add( item ); }
		}

		/// <summary>
		/// Adds a range of items
		/// </summary>
		public void AddRange( params T[] items ) {
			AddRange( (IEnumerable<T>)items );
		}

		public void RemoveRange( IEnumerable<T> items ) {
			foreach( T item in items ) { Remove( item ); }
		}

		/// <summary>
		/// Removes a range of items
		/// </summary>
		public void RemoveRange( params T[] items ) {
			RemoveRange( (IEnumerable<T>)items );
		}

		public bool ContainsAll( IEnumerable<T> items ) {
			foreach( T item in items ) { if( !Contains( item ) ) return false; }
			return true;
		}

		/// <summary>
		/// Searches the set to determine if it contains all of the specified items.
		/// </summary>
		/// <param name="items">The items to search for.</param>
		public bool ContainsAll( params T[] items ) {
			return ContainsAll( (IEnumerable<T>)items );
		}

		public bool ContainsAny( IEnumerable<T> items ) {
			foreach( T item in items ) { if( Contains( item ) ) return true; }
			return false;
		}

		/// <summary>
		/// Searches the set to determine if it contains at least one of the specified items.
		/// </summary>
		/// <param name="items">The items to search for.</param>
		public bool ContainsAny( params T[] items ) {
			return ContainsAny( (IEnumerable<T>)items );
		}

		#region Properties
		/// <summary>
		/// Determines whether or not this set contains no items.
		/// </summary>
		public bool IsEmpty {
			// Count sums only stored keys; duplicates are never counted twice.
			get {
				return Count == 0;
			}
		}
		#endregion

		#region Methods Overriding Object
		/// <summary>
		/// Determines whether or not a specified object is equal to this set object.
		/// </summary>
		/// <param name="o">The object to check for equality with this object.</param>
		public override bool Equals( object o ) {
			Set<T> s = o as Set<T>;
			// Membership is tested with this set's comparer, so with different comparers
			// a.Equals(b) and b.Equals(a) can differ.
			if( s == null || Count != s.Count ) return false;
			return ContainsAll( s );
		}

		/// <summary>
		/// Calculates the hash code for this object.
		/// </summary>
		public override int GetHashCode() {
			int hash = 0;
			// OR of item hashes keeps equal sets at equal hashes without regard to order, but it
			// piles up set bits; each item is hashed by this set's comparer, as Equals compares.
			foreach( T item in this ) { hash |= Comparer.GetHashCode( item ); }
			return hash;
		}
		#region Comparer
		/// <summary>
		/// Gets the equality comparer that is used to determine whether
		/// or not two values are equal.
		/// </summary>
		public IEqualityComparer<T> Comparer {
			get { return collection.Comparer; }
		}
		#endregion
		#endregion

		/// <summary>
		/// Unites the elements of two sets.
		/// </summary>
		/// <param name="first">The first set.</param>
		/// <param name="second">The second set.</param>
		public static Set<T> operator |( Set<T> first, Set<T> second ) {
			return Union( first, second );
		}

		/// <summary>
		/// Finds the intersection of the elements of two sets.
		/// </summary>
		/// <param name="first">The first set.</param>
		/// <param name="second">The second set.</param>
		public static Set<T> operator &( Set<T> first, Set<T> second ) {
			return Intersect( first, second );
		}

		/// <summary>
		/// Subtracts all the elements in one set from another.
		/// </summary>
		/// <param name="first">The first set to be subtracted from.</param>
		/// <param name="second">The second set to subtract.</param>
		public static Set<T> operator -( Set<T> first, Set<T> second ) {
			return Minus( first, second );
		}

		/// <summary>
		/// Subtracts all the elements in one set from another and vice versa.
		/// </summary>
		/// <param name="first">The first set to be subtracted from.</param>
		/// <param name="second">The second set to subtract.</param>
		public static Set<T> operator ^( Set<T> first, Set<T> second ) {
			return ExclusiveOr( first, second );
		}

		private static Set<T> Union( Set<T> first, Set<T> second ) {
			// If the second set is null, the union should just be a copy of the
			// first set.
			Set<T> result = first.Clone();

			if( second != null ) result.AddRange( second );

			return result;
		}

		private static Set<T> Intersect( Set<T> first, Set<T> second ) {
			// If the second set is null, there cannot be any intersecting items. 
			Set<T> result;
			if( second != null ) {
				// The result takes the second set's comparer, not the first's.
				result = new Set<T>( second.Comparer );

				// Go through the first set to find items to add to our result.
				foreach( T item in first ) {
					if( second.Contains( item ) ) result.Add( item );
				}
			}
			else {
				// Default comparer here, even if first uses a custom one.
				result = new Set<T>();
			}

			return result;
		}

		private static Set<T> Minus( Set<T> first, Set<T> second ) {
			// If the second set is null, there's nothing to subtract.
			Set<T> result = first.Clone();
			if( second != null ) result.RemoveRange( second );

			return result;
		}

		private static Set<T> ExclusiveOr( Set<T> first, Set<T> second ) {
			// If the second set is null, there's nothing to exclusive or.
			Set<T> result = first.Clone();

			if( second != null ) {
				foreach( T item in second ) {
					// Add unique items, remove matching items.
					if( result.Contains( item ) ) { result.Remove( item ); }
					else { result.Add( item ); }
				}
			}
			return result;
		}
		#endregion

		#endregion

		#region ICollection Members

		public void Add( T item ) {
			// Indexer assignment makes adding a duplicate do nothing instead of throwing.
			collection[item] = null;
		}

		public void Clear() {
			collection.Clear();
		}

		public bool Contains( T item ) {
			return collection.ContainsKey( item );
		}

		public void CopyTo( T[] array, int arrayIndex ) {
			collection.Keys.CopyTo( array, arrayIndex );
		}

		public int Count {
			get { return collection.Count; }
		}

		bool ICollection<T>.IsReadOnly {
			get { return false; }
		}

		public bool Remove( T item ) {
			return collection.Remove( item );
		}

		#endregion

		#region IEnumerable<T> Members

		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			// Order follows the dictionary and is not guaranteed.
			return collection.Keys.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator() {
			return ((IEnumerable<T>)this).GetEnumerator();
		}

		#endregion

		#region ICloneable Members

		public Set<T> Clone() {
			return new Set<T>( this );
		}

		object ICloneable.Clone() {
			return Clone();
		}

		#endregion
	}
}
