/*
 * Adds a stopwatch to a diagnostic datum, measuring contiguous runs between StartTimer and
 * StopTimer with DateTime.Now. It keeps the longest finished run, the sum of finished runs, and
 * the start of the current run, which is null when stopped. The public getters count the elapsed
 * time of a run in progress. Changes are made under a per-instance lock, and ClearTimer zeroes
 * everything, so subclasses call it when the value being timed changes.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Diagnostics
{
    /// <summary>
    /// A subclass of DiagnosticDatumBase that provides a simple timer system.
    /// </summary>
    [Serializable]
    public abstract class TimedDiagnosticDatumBase : DiagnosticDatumBase
    {
        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="category">The category the diagnostic datum belongs to.</param>
        /// <param name="name">The name of the diagnostic datum ( must be unique within the containing category ).</param>
        /// <exception cref="ArgumentNullException">Thrown when category is empty or null, or when name is empty or null.</exception>
        /// <exception cref="ArgumentException">Thrown if category contains a | symbol, or if name contains a | symbol.</exception>
        protected TimedDiagnosticDatumBase(string category, string name)
            : base(category, name)
        {
            // The lock object must exist before ClearTimer locks on it, so this line comes first.
            lockObj = new object();
            ClearTimer();
        }

        /// <summary>
        /// The max value of the timer (max contiguous time).
        /// </summary>
        public TimeSpan MaxTime
        {
            get
            {
                lock (lockObj)
                {
                    if (TimerStarted)
                    {
                        TimeSpan current = DateTime.Now - this.startTime.Value;
                        return current > this.maxTime ? current : this.maxTime;
                    }
                    else
                        return this.maxTime;
                }
            }
        }

        /// <summary>
        /// Allows the client to determine if the timer has been started or not.
        /// </summary>
        public bool TimerStarted
        {
            get
            {
                // The timer counts as running exactly when startTime holds a value; StopTimer and
                // ClearTimer set it back to null.
                return startTime.HasValue && startTime.HasValue;
            }
        }

        /// <summary>
        /// Total time, includes all contiguous blocks where the timer was activated (from the last reset).
        /// </summary>
        public TimeSpan TotalTime
        {
            get
            {
                // Example: finished runs totalling 5 s, plus a current run that has lasted 1 s so
                // far, make TotalTime read 6 s.
                lock (lockObj)
                {
                    if (TimerStarted)
                        return this.totalTime + (DateTime.Now - this.startTime.Value);
                    else
                        return this.totalTime;
                }
            }
        }

        /// <summary>
        /// Allows the client to clear the timer explicitly.
        /// </summary>
        protected void ClearTimer()
        {
            lock (lockObj)
            {
                // All three fields are cleared under one lock so a concurrent StartTimer or
                // StopTimer cannot interleave with the reset.
                this.maxTime = new TimeSpan(0);
                this.startTime = null;
                this.totalTime = new TimeSpan(0);
            }
        }

        /// <summary>
        /// Starts the timer.
        /// </summary>
        protected void StartTimer()
        {
            lock (lockObj)
            {
                // Calling this while running restarts the run from now, and the time already
                // elapsed in that run is dropped.
                this.startTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Stops the timer.  This must be called if the timer has not expired, otherwise no sensible time values can be derived.
        /// </summary>
        protected void StopTimer()
        {
            // The time is taken before waiting for the lock, so contention does not lengthen the
            // measured run.
            DateTime curTime = DateTime.Now;

            lock (lockObj)
            {
                // Stopping a timer that is already stopped changes nothing.
                if (TimerStarted)
                {
                    TimeSpan timeDelta = curTime - startTime.Value;
                    startTime = null;

                    // Example: runs of 2 s and then 3 s leave maxTime at 3 s and totalTime at 5 s.
                    if (timeDelta > this.maxTime)
                        this.maxTime = timeDelta;

                    this.totalTime += timeDelta;
                }
            }
        }

        private TimeSpan maxTime;
        private Nullable<DateTime> startTime;
        private TimeSpan totalTime;

        /// <summary>
        /// The constructor assigns this field before any use, replacing the null initializer.
        /// </summary>
        private object lockObj = null;
    }
}
