/*
 * Counts down whole seconds on the WPF dispatcher and reports progress through property change
 * notifications, so bindings can show the remaining time, whether it is running and when it has
 * finished. Start sets the value and begins ticking, each tick lowers Time by one, and the tick
 * after Time reaches zero stops the timer and sets IsCompleted.
 */
using System.ComponentModel;
using System.Windows.Threading;

namespace Belridor.Gulliver.ModelViews
{
    public class CountDownTimer : INotifyPropertyChanged
    {
        DispatcherTimer dispatcherTimer;
        private uint time;
        private bool isCompleted;
        const uint START_TIME = 60;

        public CountDownTimer()
        {
            dispatcherTimer = new DispatcherTimer();
            // DispatcherTimer raises Tick on the thread of the dispatcher that created it, so
            // every property change here is raised on that thread.
            dispatcherTimer.Interval = new System.TimeSpan(0, 0, 1);
            dispatcherTimer.Tick += new System.EventHandler(dispatcherTimer_Tick);
        }

        public bool IsRunning
        {
            get { return dispatcherTimer.IsEnabled; }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
            private set
            {
                isCompleted = value;
                this.OnPropertyChanged("IsCompleted");
            }
        }

        public uint Time
        {
            get { return time; }
            private set
            {
                time = value;
                this.OnPropertyChanged("Time");
            }
        }
        public void Start()
        {
            this.Start(START_TIME);
        }
        /// <summary>
        /// Restarting while already running only resets Time; the running timer keeps its schedule.
        /// IsCompleted is reset through its property, so a change notification is raised for it here.
        /// </summary>
        public void Start(uint startTime)
        {
            Time = startTime;
            IsCompleted = false;
            if (!dispatcherTimer.IsEnabled)
            {
                dispatcherTimer.Start();
                this.OnPropertyChanged("IsRunning");
            }
        }


        /// <summary>
        /// Example: Start(3) gives Time 2, 1 and 0 over three ticks; the fourth tick, about four
        /// seconds in, stops the timer and sets IsCompleted.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, System.EventArgs e)
        {
            if (Time > 0)
                Time--;
            else
            {
                this.Stop();
                IsCompleted = true;
            }
        }

        public void Stop()
        {
            this.dispatcherTimer.Stop();
            this.OnPropertyChanged("IsRunning");
        }

        public virtual void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
