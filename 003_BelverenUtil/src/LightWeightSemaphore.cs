using System.Threading;

namespace Belveren.Util
{
    /// <summary>
    /// A counting semaphore. It does not lock on itself, so callers may use it as their own
    /// monitor.
    /// </summary>
    public class LightWeightSemaphore
    {
        private SemaphoreSlim semaphore;

        public LightWeightSemaphore(int initialCount, int maxCount)
        {
            semaphore = new SemaphoreSlim(initialCount, maxCount);
        }

        public void Acquire()
        {
            semaphore.Wait();
        }

        public void Release()
        {
            semaphore.Release();
        }

        public void Release(int count)
        {
            semaphore.Release(count);
        }
    }
}
