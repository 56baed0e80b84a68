/*
 * Runs a handler over items fed into a blocking queue on one or more background workers. Start,
 * inherited from Runnable, calls Run, which launches one dedicated thread with the chosen priority
 * or several thread-pool tasks. Each worker takes items until Dispose cancels the token and
 * disposes the queue. Enqueue can add one worker per call when AutoScaleUp is on and the backlog
 * exceeds the worker count.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.CoreInfrastructure
{
    /// <summary>
    /// Encapsulates a multithreaded queue of a given type to process.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [BelridorLogging]
    public class QueueProcessor<T> : Runnable, IQueueProcessor<T>
    {
        private static ILogger<QueueProcessor<T>> Log => BelridorLogging<QueueProcessor<T>>.Log;
        private readonly BlockingCollection<T> port = new BlockingCollection<T>();
        private readonly Action<T> processHandler;
        private readonly ThreadPriority threadPriority;
        private readonly CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        private readonly object scaleLock = new object();
        private bool workersStarted;


        public QueueProcessor(Action<T> processHandler,
                              ThreadPriority threadPriority = ThreadPriority.Normal,
                              int numberOfWorkers = 1,
                              int maxNumberOfWorkers = 16,
                              string name = null)
        {
            // With no name given, StackFrame(1) looks at the calling method, so a processor
            // created in a class Indexer with Normal priority is named
            // "Indexer:QueueProcessor(Normal)".
            StackFrame frame = new StackFrame(1);
            this.Name = string.Format("{0}:QueueProcessor({1})", name ?? frame.GetMethod()?.ReflectedType?.Name, 
                threadPriority);
            LoggerName = Name;

            this.processHandler = processHandler;
            this.threadPriority = threadPriority;
            NumWorkers = numberOfWorkers;
            MaxWorkers = maxNumberOfWorkers;
        }

        protected override void Run(params object[] args)
        {
            // Add workers to pop items off the queue and process
            int count;
            lock (scaleLock)
            {
                workersStarted = true;
                count = NumWorkers;
            }
            if (count == 1)
            {
                var thread = new Thread(Process) { Priority = threadPriority };
                thread.Start();
            }
            else
            {
                // Tasks run on the thread pool, so threadPriority applies only to the
                // single-worker thread.
                for (int i = 0; i < count; ++i)
                    AddWorker();
            }
        }

        /// <summary>
        /// Add a worker thread
        /// </summary>
        private void AddWorker()
        {
            var task = new Task(Process);
            task.Start();
        }

        /// <summary>
        /// Worker thread procedure.
        /// </summary>
        private void Process()
        {
            while (true)
            {
                try
                {
                    // Take blocks until an item arrives; Cancel in Dispose wakes it with
                    // OperationCanceledException, which ends this worker.
                    var item = port.Take(cancelTokenSource.Token);

                    if (item != null)
                    {
                        // An item rejected by CanProcess has already been taken, so it is dropped,
                        // not requeued; handler exceptions are logged and the loop goes on.
                        if (CanProcess(item))
                        {
                            try
                            {
                                processHandler(item);
                            }
                            catch (Exception e)
                            {
                                Log.LogError(e);
                            }
                        }
                    }

                    // This exit check runs only after Take returns, so an idle worker keeps
                    // waiting until cancellation even after IsRunning turns false.
                    if (!IsRunning && port.Count == 0)
                        break;
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (Exception e)
                {
                    Log.LogError(e, "Exiting");
                    break;
                }
            }
        }

        protected virtual bool CanProcess(T item)
        {
            return true;
        }

        /// <summary>
        /// Name of the queue processor. Meainingful only for log processing.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Number of workers. This is scaled up when AutoScaleUp is set.
        /// </summary>
        public int NumWorkers { get; private set; }

        public bool AutoScaleUp { get; set; }

        public int MaxWorkers { get; set; }

        public void Enqueue(T item)
        {
            try
            {
                this.port.Add(item);

                if (AutoScaleUp)
                {
                    // One worker is added per Enqueue: with two workers and three queued items a
                    // third is counted; it starts at once if Run has begun, otherwise Run starts it.
                    lock (scaleLock)
                    if (port.Count > NumWorkers)
                    {
                        if (NumWorkers < MaxWorkers)
                        {
                            Log.LogInformation("Count: {Count} Workers: {Workers}; Scaling up.", port.Count, NumWorkers);
                            if (workersStarted)
                                AddWorker();
                            ++NumWorkers;
                        }
                        else
                            Log.LogWarning("Count: {Count} Cannot add more workers. Limit Exceeded: {MaxWorkers}", port.Count, MaxWorkers);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // After Dispose, Add throws ObjectDisposedException, and the item is dropped with
                // a warning.
                Log.LogWarning("Can't add more items since the Queue has been disposed.");
            }
        }

        public void Enqueue(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Enqueue(item);
            }
        }

        public override void Dispose()
        {
            // Cancelling first lets blocked workers leave through cancellation; items still queued
            // are not processed.
            cancelTokenSource.Cancel();
            this.port.Dispose();
            base.Dispose();
        }
    }
}
