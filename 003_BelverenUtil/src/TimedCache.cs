namespace Belveren.Util
{
    using System;
    using System.Threading;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    ///		Creates a simple dictionary caching object that allows timed eviction
    ///		of expired items.
    /// </summary>
    /// <typeparam name="TKey">
    ///		The type of the keys of the generic dictionary.
    /// </typeparam>
    /// <typeparam name="TValue">
    ///		The type of the values of the generic dictioniary.
    /// </typeparam>
    public class TimedCache<TKey, TValue> : IDictionary<TKey, TValue>
    {
        #region Data Members Of This Class
        /// <summary>
        ///		The <see cref="TimeSpan"/> between manual sweeps.
        /// </summary>
        private TimeSpan checkFrequency;

        /// <summary>
        ///		The <see cref="TimeSpan"/> before expirey.
        /// </summary>
        private TimeSpan entryLifetime;

        /// <summary>
        ///		The switch to determine if frequent reads will reset the expirey time.
        /// </summary>
        private bool touchOnRead;

        /// <summary>
        ///		The <see cref="Timer"/> to use for the weeding mechanisms.
        /// </summary>
        private Timer timer;

        /// <summary>
        ///		A basic "Pair" construct.
        /// </summary>
        /// <typeparam name="T1">
        ///		The first type of the pair.
        /// </typeparam>
        /// <typeparam name="T2">
        ///		The second type of this pair.
        /// </typeparam>
        private class Pair<T1, T2>
        {
            #region Data Members Of This Class
            /// <summary>
            ///		The first item in the "Pair" class.
            /// </summary>
            public T1 First;

            /// <summary>
            ///		The second item in the "Pair" class.
            /// </summary>
            public T2 Second;
            #endregion

            #region Constructor
            /// <summary>
            ///		Prepares the <see cref="Pair{T1, T2}"/>.
            /// </summary>
            /// <param name="first">
            ///		The first item in the pair.
            /// </param>
            /// <param name="second">
            ///		The second item in the pair.
            /// </param>
            public Pair(T1 first, T2 second)
            {
                // Fields are public and mutable so Touch and Read can update the timestamp in
                // place without replacing the dictionary entry.
                First   = first;
                Second  = second;
            }
            #endregion
        }
        /// <summary>
        /// Each value is stored with its last touch time; the time is what OnTimer compares against
        /// the lifetime.
        /// </summary>
        private ThreadSafeDictionary<TKey, Pair<TValue, DateTime>> dictionary;

        /// <summary>
        ///		Informs the user that items have expired by generating
        ///		information for them.
        /// </summary>
        public class ExpiredEventArgs : EventArgs
        {
            #region Data Members Of This Class
            /// <summary>
            /// The array is held as given; handlers share the same array instance.
            /// </summary>
            private KeyValuePair<TKey, TValue>[] expiredItems;
            #endregion

            #region Constructor
            /// <summary>
            ///		Prepares the <see cref="ExpiredEventArgs"/> class with the
            ///		list of expired items.
            /// </summary>
            /// <param name="expiredItems">
            ///		The expired items.
            /// </param>
            public ExpiredEventArgs(KeyValuePair<TKey, TValue>[] expiredItems)
            {
                this.expiredItems = expiredItems;
            }
            #endregion

            #region ExpiredItems Property
            /// <summary>
            ///		Gets the items that expired in this event.
            /// </summary>
            public KeyValuePair<TKey, TValue>[] ExpiredItems
            {
                get
                {
                    return this.expiredItems;
                }
            }
            #endregion
        }

        /// <summary>
        ///		The main event handler for the weeding that occurs.
        /// </summary>
        private EventHandler<ExpiredEventArgs> itemsExpired;

        /// <summary>
        ///		A converter to take fetch just the key from the pair.
        /// </summary>
        private static Converter<KeyValuePair<TKey, TValue>, TKey> keyGetter = delegate(KeyValuePair<TKey, TValue> pair)
        {
            // Used to project expired pairs down to keys for the bulk Remove in OnTimer.
            return pair.Key;
        };

        /// <summary>
        ///		An enumerator to enumerate the cache.
        /// </summary>
        private class Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>
        {
            #region Data Members Of This Class
            private IEnumerator<KeyValuePair<TKey, Pair<TValue, DateTime>>> enumerator;
			#endregion

			#region Constructor
			/// <summary>
			///		Constructs the node with the dictionary as it's original state.
			/// </summary>
			/// <param name="dictionary">
			///		The nodes the enumerator will iterate around.
			/// </param>
			public Enumerator(ThreadSafeDictionary<TKey, Pair<TValue, DateTime>> dictionary)
            {
                // The enumeration follows whatever the underlying dictionary's enumerator yields;
                // timestamps are not refreshed while enumerating.
                enumerator = dictionary.GetEnumerator();
            }
            #endregion

			#region Current Property
			/// <summary>
			///		Reveals the current key/value pair in this enumerator.
			/// </summary>
			public KeyValuePair<TKey, TValue> Current
            {
                get 
                { 
                    KeyValuePair<TKey, Pair<TValue, DateTime>> pair = enumerator.Current;
                    // Only the cached value is exposed; enumerating never counts as a read, so it
                    // does not touch entries.
                    return new KeyValuePair<TKey, TValue>(pair.Key, pair.Value.First);
                }
            }
			#endregion

			#region Dispose
			/// <summary>
			///		Standard Dispose method to teardown this class including the enumerator.
			/// </summary>
			public void Dispose()
            {
                enumerator.Dispose();
            }
			#endregion

			#region Explicitly Implemented: Current Property
			/// <summary>
			///		Explicitly implemented version of <see cref="Current"/>.  This allows for
			///		non-generic interface implementation.
			/// </summary>
			object IEnumerator.Current
            {
                get { return this.Current; }
            }
			#endregion

			#region MoveNext
			/// <summary>
			///		Standard move next implementation.
			/// </summary>
            public bool MoveNext()
            {
                return enumerator.MoveNext();
            }
			#endregion

			#region Reset
			/// <summary>
			///		Resets this enumerator to before start.
			/// </summary>
			public void Reset()
            {
                enumerator.Reset();
            }
			#endregion
		}
        #endregion

        #region Constructors
        /// <summary>
        ///		Creates a TimedCache with the given lifetime and a check frequency based
        ///		on the lifetime.  Touch on read will be enabled as well.
        /// </summary>
        /// <param name="entryLifetime">
        ///		The lifetime of entries in the cache.
        /// </param>
        public TimedCache(TimeSpan entryLifetime)
			: this(entryLifetime, DefaultCheckFrequency(entryLifetime))
        {
        }

        /// <summary>
        ///		Creates a TimedCache with the given lifetime and a check frequency based
        ///		upon the lifetime shown, with the touchOnRead flag turned on or off.
        /// </summary>
        /// <param name="entryLifetime">
        ///		The lifetime of the entries in the cache.
        /// </param>
        /// <param name="touchOnRead">
        ///		Should reads reset the cache timeout?
        ///	</param>
        public TimedCache(TimeSpan entryLifetime, bool touchOnRead)
            : this(entryLifetime, DefaultCheckFrequency(entryLifetime), null, touchOnRead)
        {
        }

        /// <summary>
        ///		Creates a TimedCache with the given lifetime and a check frequency.
        /// </summary>
        /// <param name="entryLifetime">
        ///		The lifetime of the entries in the cache.
        /// </param>
        /// <param name="checkFrequency">
        ///		The frequency to check for timeouts.
        ///	</param>
        public TimedCache(TimeSpan entryLifetime, TimeSpan checkFrequency)
            : this(entryLifetime, checkFrequency, null)
        {
        }

        /// <summary>
        ///		Creates a TimedCache with the given lifetime, a check frequency
        ///		based on the lifetime, and a given <see cref="IEqualityComparer{TKey}"/>
        ///		that's used to locate the items -by-.
        /// </summary>
        /// <param name="entryLifetime">
        ///		The lifetime of the entries in the cache.
        /// </param>
        /// <param name="comparer">
        ///		The comparator to use for locating items in the cache.
        /// </param>
        public TimedCache(TimeSpan entryLifetime, IEqualityComparer<TKey> comparer)
            : this(entryLifetime, DefaultCheckFrequency(entryLifetime), comparer)
        {
        }

        /// <summary>
        ///		Creates a TimedCache with the given lifetime and a check frequency used
        ///		to determine the timeouts of an item.
        /// </summary>
        /// <param name="entryLifetime">
        ///		The lifetime of the entries in the cache.
        /// </param>
        /// <param name="checkFrequency">
        ///		The frequency to check for timeouts.
        /// </param>
        /// <param name="comparer">
        ///		The comparator to use for locating items in the cache.
        ///	</param>
        public TimedCache(TimeSpan entryLifetime, TimeSpan checkFrequency, IEqualityComparer<TKey> comparer)
            : this(entryLifetime, checkFrequency, comparer, true)
        {
        }

        /// <summary>
        ///		Creates a TimedCache with the given lifetime and a check frequency used
        ///		to determine the timeouts of an item.
        /// </summary>
        /// <param name="entryLifetime">
        ///		The lifetime of the entries in the cache.
        /// </param>
        /// <param name="checkFrequency">
        ///		The frequency to check for timeouts.
        /// </param>
        /// <param name="comparer">
        ///		The comparator to use for locating items in the cache.
        ///	</param>
        /// <param name="touchOnRead">
        ///		Should reads reset the cache timeout?
        ///	</param>
        public TimedCache(TimeSpan entryLifetime, TimeSpan checkFrequency, IEqualityComparer<TKey> comparer, bool touchOnRead)
        {
            this.dictionary	= new ThreadSafeDictionary<TKey, Pair<TValue, DateTime>>(comparer);
			// The timer is created stopped; setting CheckFrequency below starts it, so the timer
			// must exist before that property is assigned.
			timer			= new Timer(OnTimer, null, Timeout.Infinite, Timeout.Infinite);
            // Both setters throw ArgumentException for values under one second, so a bad argument
            // fails construction.
            EntryLifetime	= entryLifetime;
            CheckFrequency	= checkFrequency;
			// Set after the timer starts, but the first tick only fires after a full check period,
			// so OnTimer sees the final setting.
			this.touchOnRead = touchOnRead;
        }
        #endregion

        #region ItemsExpired Event
        /// <summary>
        ///		**PUBLIC EVENT**
        /// </summary>
        public event EventHandler<ExpiredEventArgs> ItemsExpired
        {
            // Synchronized accessors lock on this instance, so concurrent subscriptions do not
            // lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add 
            {
                this.itemsExpired += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove 
            {
                this.itemsExpired -= value; 
            }
        }
        #endregion

        #region EntryLifetime Property
        /// <summary>
        ///		Gets or sets the lifetime in which a key will exist in the cache.  This value
        ///		may never be smaller than 1 second.
        /// </summary>
        public TimeSpan EntryLifetime
        {
            get
            {
                return entryLifetime;
            }
            set
            {
                // The one-second floor applies to any assignment after construction as well.
                if (value < TimeSpan.FromSeconds(1))
                {
                    throw new ArgumentException();
                }
                entryLifetime = value;
            }
        }
        #endregion

        #region CheckFrequency Property
        /// <summary>
        ///		Gets or sets the frequency in which the cache is swept for timed out entries.
        ///		This value may never be smaller than 1 second.
        /// </summary>
        public TimeSpan CheckFrequency
        {
            get
            {
                return checkFrequency;
            }
            set
            {
                if (value < TimeSpan.FromSeconds(1))
                {
                    throw new ArgumentException();
                }
                checkFrequency = value;
                // Changing the frequency restarts the timer, so the next sweep is a full period
                // away from this call.
                timer.Change(checkFrequency, checkFrequency);
            }
        }
        #endregion

		#region Touch Members
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		public bool Touch(TKey key)
		{
			Pair<TValue, DateTime> pair;
			// A missing key is reported as false rather than thrown, unlike the indexer.
			if (!dictionary.TryGetValue(key, out pair))
			{
				return false;
			}
			// Touch refreshes the entry even when touchOnRead is off.
			pair.Second = DateTime.Now;
			return true;
		}
		#endregion

		#region DefaultCheckFrequency()
		/// <summary>
		///		Creates a default check frequency from a given timespan.
		/// </summary>
		/// <param name="lifetime">
		///		The lifetime to use to create a frequency.
		/// </param>
		/// <returns>
		///		The check frequency in timespan.
		/// </returns>
		private static TimeSpan DefaultCheckFrequency(TimeSpan lifetime)
        {
			// The cache is swept four times per lifetime, but never more than once a second. A 60
			// second lifetime gives a 15 second sweep; a 2 second lifetime gives 1 second.
			return TimeSpan.FromSeconds(Math.Max(lifetime.TotalSeconds / 4.0, 1));
        }
		#endregion

		#region OnTimer
		/// <summary>
		///		Handler for the timers, weeds through the items to expire them.
		/// </summary>
		/// <param name="state">
		///		The state to pass into the timer.
		/// </param>
		private void OnTimer(object state)
        {
			//	DateTime object that defines whether or not a value has expired.
            DateTime expiredLimit = DateTime.Now.Subtract(EntryLifetime);

			//	List to contain the list of expired objects.
            List<KeyValuePair<TKey, TValue>> expiredItems = new List<KeyValuePair<TKey,TValue>>();

			//	Iterate through the values in the cache to determine if the values are expired.
            foreach (KeyValuePair<TKey, Pair<TValue, DateTime>> item in dictionary)
            {
				//	If the time of the key are older than the allowable limit...
                if (item.Value.Second < expiredLimit)
                {
					//	add the key and the valume to the expired list.
                    expiredItems.Add(new KeyValuePair<TKey,TValue>(item.Key, item.Value.First));
                }
            }

			//	Remove all the items in the expired list from the dictionary.
			dictionary.Remove(EnumeratorUtil.CreateEnumerableAdaptor<KeyValuePair<TKey, TValue>, TKey>(expiredItems, keyGetter));

			//	If there are any items in the expired items list...
            if (expiredItems.Count > 0)
            {
				//	notify the container that the items expired.
                FireItemsExpired(expiredItems.ToArray());
            }
        }
		#endregion

		#region Read
		/// <summary>
		///		Simple method to have the value return what's defined,
		///		either a regular read operation, or a touch.
		/// </summary>
		/// <param name="val">
		///		The value to read.
		/// </param>
		/// <returns>
		///		The value of the given value/pair.
		/// </returns>
		private TValue Read(Pair<TValue, DateTime> val)
        {
            // With touchOnRead, every successful read extends the entry's life by a full lifetime
            // from now.
            if (touchOnRead)
            {
                val.Second = DateTime.Now;
            }
            return val.First;
        }
		#endregion

		#region FireItemsExpired
		/// <summary>
		///		Informs the consuming application that expired items have been removed.
		/// </summary>
		/// <param name="expiredItems">
		///		The expired key/value pairs. 
		/// </param>
		private void FireItemsExpired(KeyValuePair<TKey, TValue>[] expiredItems)
        {
            // The delegate is copied so a concurrent unsubscribe cannot null it between the check
            // and the call.
            EventHandler<ExpiredEventArgs> temp = this.itemsExpired;
            if (temp != null)
            {
                temp(this, new ExpiredEventArgs(expiredItems));
            }
        }
		#endregion

		#region IDictionary Members

		#region Add
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		public void Add(TKey key, TValue value)
        {
            // Add throws for a duplicate key if the underlying dictionary's Add does, whereas the
            // indexer setter overwrites.
            dictionary.Add(key, new Pair<TValue, DateTime>(value, DateTime.Now));
        }
		#endregion

		#region ContainsKey
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }
		#endregion

		#region Keys
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		ICollection<TKey> IDictionary<TKey, TValue>.Keys
        {
            get
            {
                // The inner dictionary offers no Keys or Values, so both are read from its
                // entries, whose values are pairs.
                return new List<TKey>(EnumeratorUtil.CreateEnumerableAdaptor<KeyValuePair<TKey, Pair<TValue, DateTime>>, TKey>(
                    dictionary, delegate(KeyValuePair<TKey, Pair<TValue, DateTime>> entry) { return entry.Key; }));
            }
        }
		#endregion

		#region Values
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		ICollection<TValue> IDictionary<TKey, TValue>.Values
        {
            get
            {
                return new List<TValue>(EnumeratorUtil.CreateEnumerableAdaptor<KeyValuePair<TKey, Pair<TValue, DateTime>>, TValue>(
                    dictionary, delegate(KeyValuePair<TKey, Pair<TValue, DateTime>> entry) { return entry.Value.First; }));
            }
        }
		#endregion

		#region Remove
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		public bool Remove(TKey key)
        {
            return dictionary.Remove(key);
        }
		#endregion

		#region TryGetValue
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            Pair<TValue, DateTime> val;
            if (dictionary.TryGetValue(key, out val))
            {
                value = Read(val);
                return true;
            }
            // On a miss, value is the default of TValue and no entry is created.
            value = default(TValue);
            return false;
        }
		#endregion

		#region Indexer
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
        public TValue this[TKey key]
        {
            get
            {
                // The getter reads through Read, so it touches the entry when touchOnRead is on; a
                // missing key fails in the inner dictionary.
                return Read(dictionary[key]);
            }
            set
            {
                // Setting always restarts the entry's lifetime, even if the value is unchanged.
                dictionary[key] = new Pair<TValue, DateTime>(value, DateTime.Now);
            }
        }
		#endregion

		#endregion

		#region ICollection Members

		#region Add
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            // Pair-based collection members are unsupported; use the key-based Add and Remove.
            throw new NotSupportedException();
        }
		#endregion

		#region Clear
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
        public void Clear()
        {
            dictionary.Clear();
        }
		#endregion

		#region Contains
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }
		#endregion

		#region CopyTo
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }
		#endregion

		#region Count
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		public int Count
        {
            get { return dictionary.Count; }
        }
		#endregion

		#region IsReadOnly
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            // Even this property throws, so generic code that checks IsReadOnly before writing
            // will fail here.
            get { throw new NotSupportedException(); }
        }
		#endregion

		#region Remove
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }
		#endregion

		#endregion

		#region IEnumerable Members

		#region GetEnumerator
		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return new Enumerator(dictionary);
        }
		#endregion

		#region Explicitly Implemented GetEnumerator()
		/// <summary>
		///		Explicitly implemented version of the enumeration
		///		supporting the non-generic version.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
        {
            // Only the generic enumerator works; non-generic foreach over this type throws.
            throw new NotSupportedException();
        }
		#endregion

		#endregion
	}
}
