/*
 * Lets several wrapper objects share one disposable object and disposes it only when the last
 * wrapper is disposed. The first constructor creates the shared holder with a count of one, and
 * the copying constructor joins an existing holder and adds one. Each wrapper's Dispose subtracts
 * one at most once, and the call that reaches zero disposes the wrapped object. Example: A is
 * created (count 1), B is copied from A (2), A is disposed (1), B is disposed (0, object
 * disposed).
 */
using System;
using System.Threading;

namespace Belveren.Util
{

    public abstract class ReferenceCount<TWrapped> : IDisposable where TWrapped : IDisposable
    {
        private class SharedObject
        {
            private TWrapped wrappedObject = default(TWrapped);
            private int referenceCount = 1;

            public SharedObject(TWrapped o)
            {
                wrappedObject = o;
            }

            public int Increment()
            {
                return Interlocked.Increment(ref referenceCount);
            }

            public int Decrement()
            {
                return Interlocked.Decrement(ref referenceCount);
            }

            public TWrapped WrappedObject { get { return wrappedObject; } }
        }

        private SharedObject sharedObject;
        private bool disposed;

        protected ReferenceCount(TWrapped o)
        {
            if (o == null)
                throw new ArgumentNullException();
            sharedObject = new SharedObject(o);
        }

        protected ReferenceCount(ReferenceCount<TWrapped> other)
        {
            if (other == null)
                throw new ArgumentNullException();
            //make sure other hasn't been disposed
            other.DisposedCheck();

            other.sharedObject.Increment();
            this.sharedObject = other.sharedObject;
        }

        protected TWrapped InnerObject { get { DisposedCheck(); return sharedObject.WrappedObject; } }

        public void Dispose()
        {
            if (disposed)
                return;
            // disposed is set only after this call, because InnerObject runs DisposedCheck and
            // would otherwise throw.
            if (sharedObject.Decrement() == 0)
                InnerObject.Dispose();
            disposed = true;
        }

        protected void DisposedCheck()
        {
            if (disposed)
                throw new ObjectDisposedException(string.Empty);
        }
    }
}
