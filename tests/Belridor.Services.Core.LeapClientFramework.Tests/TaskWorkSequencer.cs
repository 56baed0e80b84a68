// Test helper: an IWorkSequencer on plain tasks, handed to the clients in place of the WPF
// Dispatcher sequencer, which cannot run here. Waits do not block the calling thread.
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Services.Core.LeapClientFramework.Tests;

public sealed class TaskWorkSequencer : IWorkSequencer
{
    public Task ScheduleBackgroundWork(Action action, TaskCreationOptions options = TaskCreationOptions.None) => Task.Factory.StartNew(action, options);

    public Task ScheduleBackgroundWork(Action action, Action<Task> continuationAction, TaskCreationOptions options = TaskCreationOptions.None)
    {
        Task task = ScheduleBackgroundWork(action, options);
        task.ContinueWith(continuationAction);
        return task;
    }

    public Task<T> ScheduleBackgroundWork<T>(Func<T> func) => Task.Run(func);

    public IPendingTask CreatePendingTask() => new PendingTask();

    public IDisposable StartRecurringTimer(Action action, int interval) => new Timer(_ => action(), null, interval, interval);

    public Task Delay(int delay) => Task.Delay(delay);

    public async Task<bool> TryWaitAsync(Task wait, TimeSpan timeout) => await Task.WhenAny(wait, Task.Delay(timeout)) == wait;

    public Task WhenAll(params Task[] tasks) => Task.WhenAll(tasks);

    public void WaitOnForegroundWork(Action action) => action();
}
