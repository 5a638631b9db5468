/*
 * Wraps a sequence and lazily yields only the items for which the inclusion predicate returns
 * true, skipping the rest, so the predicate names what is kept. Each GetEnumerator call builds a
 * new nested Enumerator that takes a fresh enumerator from the wrapped sequence, so the predicate
 * runs again on every pass. For example, 1, 2, 3, 4 with an even-number predicate yields 2 and 4.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Belveren.Util
{
    public class ExcludingEnumerable<T> : IEnumerable<T>
    {
        class Enumerator : IEnumerator<T>
        {
            private ExcludingEnumerable<T> excludingEnumerable;
            private IEnumerator<T> enumerator;

            public Enumerator(ExcludingEnumerable<T> excludingEnumerable)
            {
                this.excludingEnumerable = excludingEnumerable;
                // The wrapped enumerator is taken here, so each Enumerator has its own position
                // and disposes that enumerator in Dispose.
                this.enumerator = excludingEnumerable.enumerable.GetEnumerator();
            }

            #region IEnumerator<T> Members

            /// <summary>
            /// Only meaningful after MoveNext has returned true, which leaves the wrapped
            /// enumerator on an included item.
            /// </summary>
            public T Current
            {
                get { return this.enumerator.Current; }
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            /// <summary>
            /// Advances the wrapped enumerator until an item passes the predicate, so items that
            /// fail are never seen by the caller. Returns false once the wrapped sequence runs out,
            /// including when no remaining item passes.
            /// </summary>
            public bool MoveNext()
            {
                do
                {
                    if (false == this.enumerator.MoveNext())
                        return false;
                } while (!this.excludingEnumerable.inclusionPredicate(this.enumerator.Current));

                return true;
            }

            public void Reset()
            {
                this.enumerator.Reset();
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                this.enumerator.Dispose();
            }

            #endregion
        }

        private IEnumerable<T> enumerable;
        private Predicate<T> inclusionPredicate;

        /// <summary>
        /// Both arguments are required, and null for either throws ArgumentNullException.
        /// </summary>
        public ExcludingEnumerable(IEnumerable<T> enumerable, Predicate<T> inclusionPredicate)
        {
            if (enumerable == null)
                throw new ArgumentNullException("enumerable");
            if (inclusionPredicate == null)
                throw new ArgumentNullException("inclusionPredicate");
            this.enumerable = enumerable;
            this.inclusionPredicate = inclusionPredicate;
        }

        #region IEnumerable<T> Members

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new Enumerator(this);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }

        #endregion
    }
}
