/*
 * Schedules background, recurring and foreground work, and a task that is completed by hand. Absent
 * from the first commit; written from DefaultWorkSequencer and PendingTask, which implement them,
 * and from 042's LeapCommunicationManager, which holds a completed task as a lock and takes it with
 * Use(): the task is unfinished while the returned handle is held, and completes when it is disposed.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public interface IWorkSequencer
    {
        Task ScheduleBackgroundWork(Action action, TaskCreationOptions options = TaskCreationOptions.None);

        Task ScheduleBackgroundWork(Action action, Action<Task> continuationAction, TaskCreationOptions options = TaskCreationOptions.None);

        Task<T> ScheduleBackgroundWork<T>(Func<T> func);

        IPendingTask CreatePendingTask();

        IDisposable StartRecurringTimer(Action action, int interval);

        Task Delay(int delay);

        Task<bool> TryWaitAsync(Task wait, TimeSpan timeout);

        Task WhenAll(params Task[] tasks);

        void WaitOnForegroundWork(Action action);
    }

    public interface IPendingTask
    {
        Task Task { get; }

        void Complete();

        void Reset();

        IDisposable Use();
    }
}
