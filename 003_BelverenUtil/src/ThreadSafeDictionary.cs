/*
 * Wraps a Dictionary so that reads can run at the same time while each write runs alone. It uses
 * one counting semaphore with ten slots: a read takes one slot and a write takes all ten. Every
 * public member enters its block with using, so the slots are returned even when the inner call
 * throws. Enumeration holds a read slot until the enumerator is disposed, so a writer waits for
 * every open enumerator. The non-generic enumerator, Keys and Values are not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Belveren.Util
{
    public class ThreadSafeDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Number of semaphore slots: at most this many reads proceed at once, and a writer must
        /// collect all of them before it runs.
        /// </summary>
        private const int DefaultConcurrentReads = 10;

        /// <summary>
        /// Value type returned boxed as IDisposable; disposing releases the single slot taken in
        /// the constructor. Only a thread's outermost read block takes a slot: a nested read
        /// waiting for one would wait forever on a writer that waits for this thread's slot.
        /// </summary>
        private struct ReadBlock : IDisposable
        {
            private LightWeightSemaphore sync;
            private ThreadLocal<int> depth;

            public ReadBlock(LightWeightSemaphore sync, ThreadLocal<int> depth)
            {
                // Acquire happens before the fields are set, so if Acquire throws nothing is
                // stored and no release follows.
                if (depth.Value == 0)
                    sync.Acquire();
                depth.Value++;
                this.sync = sync;
                this.depth = depth;
            }

            void IDisposable.Dispose()
            {
                // sync is null only in a default-constructed block, which then releases nothing.
                // Because depth is counted per thread, only the outermost block on the thread that
                // took the slot gives it back.
                if (sync != null && --depth.Value == 0)
                {
                    sync.Release();
                }
            }
        }

        private struct WriteBlock : IDisposable
        {
            private LightWeightSemaphore sync;
            private int acquiredCount;

            public WriteBlock(LightWeightSemaphore sync, int maxCount)
            {
                // The lock lets only one writer gather slots at a time. Without it, two writers
                // could each hold some of the ten slots and then wait on each other forever.
                lock (sync)
                {
                    acquiredCount = 0;
                    this.sync = sync;

                    // Takes maxCount slots one at a time. Since maxCount equals the semaphore's
                    // capacity, once the loop ends no reader holds a slot and none can take one
                    // until Dispose.
                    while (maxCount-- > 0)
                    {
                        sync.Acquire();
                        acquiredCount++;
                    }
                }
            }

            void IDisposable.Dispose()
            {
                // Returns every slot this block took in a single call, reopening the dictionary to
                // readers and the next writer.
                sync.Release(acquiredCount);
            }
        }

        /// <summary>
        /// Initial and maximum count are both ten, matching the number of slots a writer collects.
        /// </summary>
        private LightWeightSemaphore sync =
            new LightWeightSemaphore(DefaultConcurrentReads, DefaultConcurrentReads);
        /// <summary>
        /// Per-thread count of open read blocks, so nested reads on one thread share a single slot.
        /// </summary>
        private ThreadLocal<int> readDepth = new ThreadLocal<int>();
        private Dictionary<TKey, TValue> dictionary;

        /// <summary>
        /// Protected so derived classes can group several reads under one block; on one thread,
        /// read blocks may nest.
        /// </summary>
        protected IDisposable EnterReadBlock()
        {
            return new ReadBlock(sync, readDepth);
        }

        /// <summary>
        /// A thread that still holds a read block, for example inside a foreach over this
        /// dictionary, must not enter a write block, because the writer would wait for the slot its
        /// own thread holds.
        /// </summary>
        protected IDisposable EnterWriteBlock()
        {
            return new WriteBlock(sync, DefaultConcurrentReads);
        }

        public ThreadSafeDictionary()
        {
            dictionary = new Dictionary<TKey, TValue>();
        }

        public ThreadSafeDictionary(IDictionary<TKey, TValue> dictionary)
        {
            // Copies the source's entries, so later changes to the source dictionary are not seen
            // here.
            this.dictionary = new Dictionary<TKey, TValue>(dictionary);
        }

        public ThreadSafeDictionary(IEqualityComparer<TKey> comparer)
        {
            dictionary = new Dictionary<TKey, TValue>(comparer);
        }

        public ThreadSafeDictionary(int capacity)
        {
            dictionary = new Dictionary<TKey, TValue>(capacity);
        }

        public ThreadSafeDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            this.dictionary = new Dictionary<TKey, TValue>(dictionary, comparer);
        }

        public ThreadSafeDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            dictionary = new Dictionary<TKey, TValue>(capacity, comparer);
        }

        public bool ContainsValue(TValue value)
        {
            using (EnterReadBlock()) return dictionary.ContainsValue(value);
        }
        public IEqualityComparer<TKey> Comparer
        {
            get { using (EnterReadBlock()) return dictionary.Comparer; }
        }

        /// <summary>
        /// Removes all the given keys under a single write block, so readers never see a partial
        /// removal; keys that are not present are simply skipped.
        /// </summary>
        public void Remove(IEnumerable<TKey> keys)
        {
            using (EnterWriteBlock())
            {
                foreach (TKey key in keys)
                {
                    dictionary.Remove(key);
                }
            }
        }

        public void Add(TKey key, TValue value)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, and using still returns
            // all ten slots.
            using (EnterWriteBlock()) dictionary.Add(key, value);
        }

        public bool ContainsKey(TKey key)
        {
            using (EnterReadBlock()) return dictionary.ContainsKey(key);
        }

        ICollection<TKey> IDictionary<TKey, TValue>.Keys
        {
            get { throw new NotSupportedException(); }
        }

        ICollection<TValue> IDictionary<TKey, TValue>.Values
        {
            get { throw new NotSupportedException(); }
        }

        public bool Remove(TKey key)
        {
            using (EnterWriteBlock()) return dictionary.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {

            using (EnterReadBlock())  return dictionary.TryGetValue(key, out value);
        }

        public TValue this[TKey key]
        {
            // A missing key throws KeyNotFoundException; the read slot is still released by using.
            get { using (EnterReadBlock()) return dictionary[key]; }

            set
            {
                using (EnterWriteBlock()) dictionary[key] = value;
            }
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            using (EnterWriteBlock()) ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Add(item);
        }

        public void Clear()
        {
            using (EnterWriteBlock()) dictionary.Clear();
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            using (EnterReadBlock()) return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            using (EnterReadBlock()) ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { using (EnterReadBlock()) return dictionary.Count; }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get { using (EnterReadBlock()) return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).IsReadOnly; }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            using (EnterWriteBlock()) return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Remove(item);
        }

        /// <summary>
        /// Holds its read block from creation until Dispose, so the entries cannot change while it
        /// is in use. An enumerator that is never disposed keeps its slot, and writers then wait
        /// for it forever.
        /// </summary>
        private class Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>
        {
            IDisposable block;
            IEnumerator<KeyValuePair<TKey, TValue>> enumerator;

            public Enumerator(ThreadSafeDictionary<TKey, TValue> dictionary)
            {
                this.block = dictionary.EnterReadBlock();
                this.enumerator = dictionary.dictionary.GetEnumerator();
            }

            KeyValuePair<TKey, TValue> IEnumerator<KeyValuePair<TKey, TValue>>.Current
            {
                get { return enumerator.Current; }
            }

            object IEnumerator.Current
            {
                get { return enumerator.Current; }
            }

            bool IEnumerator.MoveNext()
            {
                return enumerator.MoveNext();
            }

            void IEnumerator.Reset()
            {
                enumerator.Reset();
            }

            void IDisposable.Dispose()
            {
                // The inner enumerator is disposed before the slot is released, so it is not
                // touched after a writer may have started.
                enumerator.Dispose();
                block.Dispose();
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // The returned enumerator has already taken its read slot, even if MoveNext is never
            // called.
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // foreach through the non-generic IEnumerable interface therefore throws; only the
            // generic enumerator takes the read block.
            throw new NotSupportedException();
        }
    }
}
