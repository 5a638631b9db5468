using System;
using System.Runtime.InteropServices;

namespace Belveren.Util
{
    /// <summary>
    /// Provides precise time measurements accurate down to about one millisecond.
    /// Loads of time is acquired during the lifetime of the watch and then queried
    /// for Milliseconds and/or Seconds. It accumulates time when you stop
    /// the execution block and start it again... Handy if you're trying to profile
    /// something in a loop and don't have a way of keeping track of multiple stop watches.
    /// </summary>
    public class ExecutionTimer
    {
        // Number of counts per second on this machine.
        static long counterFrequency;
        // Total amount of elapsed time under this timer, so far.
        double totalElapsedTime;
        // Time of the last timer reset operation.
        long startTime;

        /// <summary>
        /// Read once per process. It is the number of counter ticks per second.
        /// </summary>
        static ExecutionTimer()
        {
            // Get the number of counts per second on this machine.
            QueryPerformanceFrequency(ref counterFrequency);
        }

        public ExecutionTimer()
        {
        }

        /// <summary>
        /// If true, timing is started immediately
        /// </summary>
        public ExecutionTimer(bool start)
        {
            // Starting here means the timer is running when the constructor returns.
            if (start)
            {
                Start();
            }
        }

        /// <summary>
        /// Returns elapsed time since the last start, or zero if the timer is not running.
        /// Use IsRunning to determine the current state.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get
            {
                // TimeSpan ticks are 100 ns, so milliseconds are multiplied by 10000. For example,
                // 1.5 ms becomes 15000 ticks.
                return new TimeSpan(Convert.ToInt64(ElapsedMilliseconds * 10000));
            }
        }

        public TimeSpan TotalElapsedTime
        {
            get
            {
                return new TimeSpan(Convert.ToInt64(TotalElapsedMilliseconds * 10000));
            }
        }

        /// <summary>
        /// Returns elapsed time in milliseconds since the last start, or zero if the timer is not running.
        /// Use IsRunning to determine the current state.
        /// </summary>
        public double ElapsedMilliseconds
        {
            get
            {
                // A startTime of zero is the "stopped" state used throughout this class.
                if (startTime == 0) return 0;

                long stopCount = 0;
                QueryPerformanceCounter(ref stopCount);
                // For example, 3,000,000 counts at 10,000,000 per second gives 300 ms.
                return (stopCount - startTime) * 1000.0 / counterFrequency;
            }
        }

        public double TotalElapsedMilliseconds
        {
            get
            {
                // The sum of all stopped periods plus the current running period, if any.
                return this.totalElapsedTime + this.ElapsedMilliseconds;
            }
        }

        /// <summary>
        /// True if the timer is currently running.
        /// If false, timer has not been started or has been stopped.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return startTime != 0;
            }
        }

        // Stopwatch reads the same high-resolution counter on every platform, in the same units.
        static bool QueryPerformanceCounter(ref long performanceCount)
        {
            performanceCount = System.Diagnostics.Stopwatch.GetTimestamp();
            return true;
        }

        static bool QueryPerformanceFrequency(ref long frequency)
        {
            frequency = System.Diagnostics.Stopwatch.Frequency;
            return true;
        }

        /// <summary>
        /// Starts this timer.
        /// 
        /// Throws an InvalidOperationException if the timer is already running.
        /// </summary>
        public void Start()
        {
            // Start cannot be nested. Call Stop first, or use Restart.
            if (this.startTime != 0)
                throw new InvalidOperationException("Timer already running");
            QueryPerformanceCounter(ref startTime);
        }

        public void Clear()
        {
            // Stopping first folds any running period into the total before the total is zeroed.
            this.Stop();
            this.totalElapsedTime = 0;
        }

        public void Restart()
        {
            // Works whether or not the timer is running, because Clear stops it first.
            this.Clear();
            this.Start();
        }

        /// <summary>
        /// Stops this timer
        /// </summary>
        /// <returns>
        /// the time in milliseconds for which this timer ran between the last start
        /// and this stop, as a double.
        /// </returns>
        public double Stop()
        {
            // When the timer is not running this returns 0 and adds nothing to the total.
            double e = this.ElapsedMilliseconds;
            this.totalElapsedTime += e;
            this.startTime = 0;
            return e;
        }

        /// <summary>
        /// Starts the timer on construction and stops it on Dispose. Construction throws if the
        /// timer is already running.
        /// </summary>
        class ExecutionTimingBlock : IDisposable
        {
            private ExecutionTimer timer;

            public ExecutionTimingBlock(ExecutionTimer timer)
            {
                this.timer = timer;
                timer.Start();
            }

            #region IDisposable Members

            public void Dispose()
            {
                this.timer.Stop();
            }

            #endregion
        }

        /// <summary>
        /// Returns an IDisposable object to accumulate execution time, stopping when disposed.
        /// </summary>
        public IDisposable NewExecutionTimingBlock()
        {
            return this.NewExecutionTimingBlock(true);
        }

        /// <summary>
        /// Returns an IDisposable which will stop timing on dispose.
        /// </summary>
        /// <param name="accumulate">If false, clear the timer.</param>
        public IDisposable NewExecutionTimingBlock(bool accumulate)
        {
            // Passing false discards all previously accumulated time before the new block starts.
            if (!accumulate)
                this.Clear();
            return new ExecutionTimingBlock(this);
        }

    }
}
