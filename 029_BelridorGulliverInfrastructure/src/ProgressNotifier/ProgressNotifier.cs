/*
 * Runs a derived class's TimerElapsedDo at a fixed interval on timer thread-pool threads, skipping
 * any tick that arrives while a previous one is still running. The constructor starts the timer at
 * once. StopCrawler stops the timer, waits for any running tick to finish, then runs
 * TimerElapsedDo one last time followed by OnStopCrawler on the caller's thread. StartCrawler
 * restarts the cycle. All coordination goes through syncpoint: 0 means idle, 1 means a tick is
 * running, -1 means stopped.
 */
using System.Threading;
using System.Timers;

namespace Belridor.Gulliver.Infrastructure.ProgressNotifier
{
    /// <summary>
    /// Abstract class to be used in achieving tasks where
    /// we need notification about progress on other threads.
    /// Inheriting class simply must provide the implementation of
    /// TimerElapsedDo to specify actions to be done in
    /// a timer's message loop and start this thread.
    /// </summary>
    public abstract class ProgressNotifier
    {
        private System.Timers.Timer timer;
        private const long DefaultTimeInterval = 1000;
        /// <summary>
        /// Per instance, so a tick running on one notifier does not make others skip their ticks.
        /// Stopping one notifier leaves its own syncpoint at -1, which blocks only its ticks
        /// until a StartCrawler call resets it.
        /// </summary>
        private int syncpoint = 0; // Prevents from reentry if FSM work is long running

        /// <summary>
        /// Timer event handler method for inherating class.
        /// </summary>
        protected abstract void TimerElapsedDo();
        /// <summary>
        /// Performs initialialization operations for progress
        /// notifier clases.
        /// </summary>
        /// <param name="crawlerInterval">timer interval in milliseconds</param>
        public ProgressNotifier(long crawlerInterval)
        {
            // The timer starts in this constructor, so Elapsed can fire on a thread-pool thread
            // before a derived constructor body has run.
            timer = new System.Timers.Timer(crawlerInterval);
            // Timer_Elapsed is the method to be executed at
            // specified intervals
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Start();
        }

        /// <summary>
        /// Calls the other constructor with default TimerInterval
        /// </summary>
        public ProgressNotifier(): this(DefaultTimeInterval)
        {
        }


        /// <summary>
        /// Event handler to send FSM notifications on a separate thread
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(object source, ElapsedEventArgs e)
        {
            // Only the thread that moves syncpoint from 0 to 1 runs the work. Ticks that arrive
            // while it is 1 or -1 return at once and are not queued.
            if (Interlocked.CompareExchange(ref syncpoint, 1, 0) == 0)
            {
                try
                {
                    TimerElapsedDo();
                }
                finally
                {
                    // Reset in finally so that a TimerElapsedDo that throws doesn't block later
                    // ticks.
                    syncpoint = 0;
                }
            }
        }

        /// <summary>
        /// starts FSM data task serialization crawler.
        /// </summary>
        public void StartCrawler()
        {
            // In case StopCrawler was not called after last
            // DoWork return or previous DoWork FSM operation threw exception.
            // Otherwise goes to infinite loop while trying to lock ! 
            syncpoint = 0;
            timer.Start();
        }

        /// <summary>
        /// Stops FSM data task serialization crawler
        /// </summary>
        public void StopCrawler()
        {
            timer.Stop();
            // A value of -1 means an earlier StopCrawler has finished, so the final update and
            // OnStopCrawler are not run again.
            if (syncpoint == -1)
            {
                return;
            }

            // Spins until no tick is running, then claims -1 so that no further tick can start.
            while (Interlocked.CompareExchange(ref syncpoint, -1, 0) != 0)
            {
                Thread.Sleep(1);
            }

            // Do the last load-progress update
            TimerElapsedDo();

            // Additional service tasks
            OnStopCrawler();
        }

        // Additional service tasks performed after StopCrawler,
        // When StopCrawler returns, part of FSM serialization / 
        // desettlement may have been performed. 
        public virtual void OnStopCrawler()
        {
        }
    }
}
