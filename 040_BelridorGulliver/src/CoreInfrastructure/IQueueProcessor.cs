/*
 * Defines a named, startable queue worker. The non-generic interface exposes the worker count and
 * the scaling settings, and the generic one adds enqueueing of a single item or a sequence of
 * items of type T. Both get Start, Stopped, IsRunning and Dispose through IRunnable.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.CoreInfrastructure
{
    public interface IQueueProcessor : IRunnable
    {
        string Name { get; }

        /// <summary>
        /// The number of worker threads that are executing action functions from the queue.
        /// </summary>
        int NumWorkers { get; }

        /// <summary>
        /// When enabled, "MaxWorkers" threads will be constantly created to handle the queue when processing a backlog.
        /// If there are not enough threads, the queue processor will check in at regular intervals to see if those
        /// threads have completed their work.  If they are 'hung' for some reason, a new thread will be created and 
        /// the existing thread will be abandoned to avoid the problem of hung threads making the queue processor
        /// unable to do any work.
        /// </summary>
        bool AutoScaleUp { get; set; }

        /// <summary>
        /// The maximum number of worker threads.  This is ignored if AutoScaleUp is false.
        /// </summary>
        int MaxWorkers { get; set; }
    }

    public interface IQueueProcessor<T> : IQueueProcessor, IRunnable
    {
        void Enqueue(T item);
        /// <summary>
        /// Takes any sequence of items, so a batch can be handed over in one call instead of one
        /// Enqueue per item.
        /// </summary>
        void Enqueue(IEnumerable<T> items);
    }
}
