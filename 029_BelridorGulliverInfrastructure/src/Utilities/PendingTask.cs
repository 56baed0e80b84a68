/*
 * Holds a resettable completion signal under one lock: Complete finishes the current Task at most
 * once, and Reset first releases anyone awaiting it and then swaps in a fresh unfinished one; the
 * lock is re-entrant, so Reset calling Complete does not block.
 */
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class PendingTask : IPendingTask
    {
        readonly object lockObject = new object();

        TaskCompletionSource source = new TaskCompletionSource();

        public Task Task => source.Task;

        public void Complete()
        {
            lock (lockObject)
            {
                if (source.Task.IsCompleted)
                    return;

                source.SetResult();
            }
        }

        public void Reset()
        {
            lock (lockObject)
            {
                Complete();
                source = new TaskCompletionSource();
            }
        }

        public IDisposable Use()
        {
            Reset();
            return new CompleteOnDispose(this);
        }

        sealed class CompleteOnDispose(PendingTask owner) : IDisposable
        {
            public void Dispose() => owner.Complete();
        }
    }
}
