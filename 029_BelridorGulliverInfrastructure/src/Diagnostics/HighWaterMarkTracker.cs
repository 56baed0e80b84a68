/*
 * Tracks the largest value seen for a comparable type and how long that value has been held.
 * SetValue compares each new value with the current mark. A higher value becomes the new mark and
 * restarts timing from zero. An equal value starts timing if it was stopped. A lower value stops
 * timing and folds the elapsed run into the total and maximum kept by TimedDiagnosticDatumBase.
 * The last value passed is always recorded, and Reset returns both values to default(T) and clears
 * the timers.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Diagnostics
{
    /// <summary>
    /// Used to track high watermark objects.  Designed to have Apply hooks into it.
    /// </summary>
    [Serializable]
    public class HighWaterMarkTracker<T> : TimedDiagnosticDatumBase where T : IComparable<T>
    {
        /// <summary>
        /// This is a constructor intended to provide a non-defaultable object so init values are valid.
        /// </summary>
        /// <param name="category">The category the diagnostic datum belongs to.</param>
        /// <param name="name">The name of the diagnostic datum ( must be unique within the containing category ).</param>
        /// <param name="initialHighWaterMarkValue">The initial high water mark value.</param>
        /// <exception cref="ArgumentNullException">Thrown when category is empty or null, or when name is empty or null.</exception>
        /// <exception cref="ArgumentException">Thrown if category contains a | symbol, or if name contains a | symbol.</exception>
        public HighWaterMarkTracker(string category, string name, T initialHighWaterMarkValue)
            : base(category, name)
        {
            // No timer runs yet; timing starts with the first SetValue that reaches or exceeds the
            // mark. With the two-argument constructor an int mark starts at 0, so SetValue(-1)
            // counts as lower and never becomes the mark.
            this.HighWaterMarkValue = initialHighWaterMarkValue;
            this.LastValueSet = initialHighWaterMarkValue;
        }

        /// <summary>
        /// This is a constructor intended to provide a default value for this type, that is either the base
        /// or type defaulting.  Details are in the constructor definition body.
        /// </summary>
        /// <param name="category">The category the diagnostic datum belongs to.</param>
        /// <param name="name">The name of the diagnostic datum ( must be unique within the containing category ).</param>
        /// <exception cref="ArgumentNullException">Thrown when category is empty or null, or when name is empty or null.</exception>
        /// <exception cref="ArgumentException">Thrown if category contains a | symbol, or if name contains a | symbol.</exception>
        public HighWaterMarkTracker(string category, string name)
            : this(category, name, default(T))
        {
        }

        /// <summary>
        /// The high water mark value.  This is the greatest value that has been set over the course of its life, or last reset.
        /// </summary>
        public T HighWaterMarkValue
        {
            get
            {
                return this.highWaterMarkValue;
            }
            private set
            {
                this.highWaterMarkValue = value;
            }
        }

        /// <summary>
        /// This is the last value that was set, whether it be set to a value greater than, less than, or equal than the current highwater mark.
        /// </summary>
        public T LastValueSet
        {
            get { return this.lastValueSet; }
            private set { this.lastValueSet = value; }
        }

        public override DiagnosticDatumType DiagnosticDatumType
        {
            // Base class Key uses this value, so keys read HighWaterMarkTracker|category|name.
            get { return DiagnosticDatumType.HighWaterMarkTracker; }
        }

        /// <summary>
        /// This sets the value of this object.  This changes the high watermark, to the value provided, depending on certain conditions.
        /// If the value passed is less than the current high watermark, the timer delta is simply added into the cumulative time.
        /// If the value passed is greater than the current hight watermark, the high watermark will be updated, and the maxtime and cumulative
        /// time will be reset.  If the value passed is equal, the timer is started if it is not already running.
        /// </summary>
        /// <param name="newValue">The value that we wish to test for high watermark.</param>
        public void SetValue(T newValue)
        {
            // CompareTo is called on newValue, so for a reference type a null newValue throws
            // NullReferenceException.
            int comparison = newValue.CompareTo(this.HighWaterMarkValue);

            // Trace for int starting at 0. SetValue(5) sets the mark to 5 and starts the timer.
            // SetValue(5) keeps it running. SetValue(3) stops it and adds the run to TotalTime.
            // SetValue(5) starts a second run. SetValue(7) sets the mark to 7 and clears both
            // times.
            if (comparison < 0)
            {
                // For a lower value the mark stays unchanged, and StopTimer does nothing if the
                // timer was already stopped.
                this.StopTimer();
            }
            else
                if (comparison == 0)
                {
                    // An equal value starts a new run only when stopped; a run already in progress
                    // simply continues.
                    if (!this.TimerStarted)
                    {
                        this.StartTimer();
                    }
                }
                else
                {
                    // For a higher value the old total and maximum are discarded because they
                    // measured the previous mark.
                    this.HighWaterMarkValue = newValue;
                    this.ClearTimer();
                    this.StartTimer();
                }

            // The last value is recorded on every call, including values below the mark.
            this.LastValueSet = newValue;
        }

        /// <summary>
        /// Resets the diagnostic value to its initial state.
        /// </summary>
        public override void Reset()
        {
            // The mark becomes default(T), not the value given to the three-argument constructor.
            ClearTimer();
            this.HighWaterMarkValue = default(T);
            this.LastValueSet = default(T);
        }

        /// <summary>
        /// Produces a readable representation of this tracker.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The arguments Category, Name, HighWaterMarkValue, LastValueSet, TotalTime and
            // MaxTime must match the placeholders of the localized format in this order. While
            // running, both times include the current run.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HIGH_WATERMARK_TRACKER_FORMAT, Category, Name, HighWaterMarkValue, LastValueSet, TotalTime, MaxTime);
        }

        private T highWaterMarkValue;
        private T lastValueSet;
    }
}
