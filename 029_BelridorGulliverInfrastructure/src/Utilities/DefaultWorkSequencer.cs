/*
 * Implements IWorkSequencer by sending background work to the task pool, blocking foreground work
 * to a WPF Dispatcher, recurring work to a System.Timers.Timer, and waits to plain Task helpers.
 * The dispatcher is the only state. It is set once, through the constructor or the init accessor,
 * and only WaitOnForegroundWork and Deconstruct read it; every other member keeps no state of its
 * own.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// The work sequencer
    /// </summary>
    public record DefaultWorkSequencer : IWorkSequencer
    {
        #region - Member -

        /// <summary>
        /// Backing field shared by the constructor and the init accessor, so either way of building
        /// the record sets the dispatcher used for foreground work.
        /// </summary>
        private readonly Dispatcher dispatcher;

        #endregion

        #region - Constructors -

        public DefaultWorkSequencer(Dispatcher Dispatcher) => dispatcher = Dispatcher;

        #endregion

        #region - Properties -

        /// <summary>
        /// Dispatcher of foreground work.
        /// </summary>
        public Dispatcher Dispatcher { get => dispatcher; init => dispatcher = value; }

        #endregion

        #region - Methods -
        /// <summary>
        /// Schedule a task on a background thread with specified options.
        /// </summary>
        /// <param name="action">Unit of work to perform on background thread.</param>
        /// <param name="options">Options to for how task is performed.</param>
        /// <returns>Task scheduled</returns>
        public Task ScheduleBackgroundWork( Action action, TaskCreationOptions options = TaskCreationOptions.None )
        {
            // Task.Start queues the task on TaskScheduler.Current, which is the thread pool unless
            // this is called from inside a task running under another scheduler.
            Task task = new Task(action, options);
            task.Start();
            return task;
        }

        /// <summary>
        /// Schedule a task on a background thread with specified options.
        /// </summary>
        /// <param name="action">Unit of work to perform on background thread.</param>
        /// <param name="continuationAction">Action to perform on background thread after task completes.</param>
        /// <param name="options">Options to for how task is performed.</param>
        /// <returns>Task scheduled</returns>
        public Task ScheduleBackgroundWork( Action action, Action<Task> continuationAction, TaskCreationOptions options = TaskCreationOptions.None )
        {
            var task = ScheduleBackgroundWork(action, options);
            // The continuation's task is discarded and the original task is returned, so awaiting
            // the result does not wait for continuationAction to finish.
            task.ContinueWith(continuationAction);
            return task;
        }

        public Task<T> ScheduleBackgroundWork<T>(Func<T> func ) => Task.Run(func);

        public IPendingTask CreatePendingTask() => new PendingTask();

        /// <summary>
        /// Start a timer to repeatedly do work at the specified interval.
        /// </summary>
        /// <param name="action">Action to perform at specified interval.</param>
        /// <param name="interval">Time between firing of each action (in milliseconds).</param>
        /// <returns>Timer created by this method.</returns>
        public IDisposable StartRecurringTimer( Action action, int interval )
        {
            var timer = new Timer(interval);
            // Elapsed fires on a pool thread every interval milliseconds because AutoReset keeps
            // its default of true; disposing the returned timer stops it.
            timer.Elapsed += (sender, e) => action();
            timer.Start();
            return timer;
        }

        public Task Delay( int delay ) => Task.Delay(delay);

        /// <summary>
        /// Blocks the calling thread for up to timeout and wraps the outcome in an already finished
        /// task: true if wait completed in time, false otherwise; a faulted wait throws from this
        /// call rather than through the returned task.
        /// </summary>
        public Task<bool> TryWaitAsync(Task wait, TimeSpan timeout) => Task.FromResult(wait.Wait(timeout));

        public Task WhenAll(params Task[] tasks) => Task.WhenAll(tasks);

        /// <summary>
        /// Perform action on foreground thread (WPF UI Thread).
        /// </summary>
        /// <param name="action">Unit of work to perform on foreground thread</param>
        public void WaitOnForegroundWork( Action action ) => Dispatcher.Invoke(action);

        public void Deconstruct(out Dispatcher Dispatcher) => Dispatcher = this.Dispatcher;
        #endregion
    }
}
