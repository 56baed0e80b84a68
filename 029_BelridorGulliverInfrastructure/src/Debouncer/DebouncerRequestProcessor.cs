/*
 * Drains the shared request queue into concurrent sends. ProcessNextRequest loops while the
 * circuit is closed, takes a semaphore slot without waiting, and launches ProcessRequestAsync for
 * each dequeued key. Each send frees its slot in finally and calls ProcessNextRequest again, so
 * the queue keeps draining without a dedicated worker. Responses 429 and 408 are retried with
 * exponential backoff. A 503 opens the circuit at once and requeues the key, and exhausting all
 * retries adds to a shared failure count. Circuit state is guarded by circuitLock and reported
 * through the service monitor.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.Debouncer;

[BelridorLogging]
public class DebouncerRequestProcessor<TRequest, TResponse> : IDebouncerRequestProcessor<TRequest, TResponse>, IDisposable
    where TRequest : IRequest
    where TResponse : IResponse
{
    /// <summary>
    /// A newer send for the same key overwrites the id, so a response from an older in-flight send
    /// no longer counts as latest and is discarded.
    /// </summary>
    private readonly ConcurrentDictionary<DebouncerKey, Guid> latestRequests = new(); // Track latest request ID
    private readonly SemaphoreSlim semaphore;
    /// <summary>
    /// Reaches the threshold either by counting exhausted retries or by being set straight to the
    /// threshold on a 503; any non-null response resets it to 0.
    /// </summary>
    private int globalFailureCount;
    /// <summary>
    /// DateTime.MinValue means closed; the circuit counts as open only while the failure count is
    /// at the threshold and the current time is before this value.
    /// </summary>
    private DateTime circuitOpenUntil = DateTime.MinValue;
    public readonly TimeSpan CircuitCooldown = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Pause between circuit checks in ProcessNextRequest while the circuit is open.
    /// </summary>
    private readonly TimeSpan circuitWaitTime = TimeSpan.FromSeconds(5);
    private readonly object circuitLock = new();
    private readonly int circuitBreakerThreshold;
    public readonly int MaxRetries = 3;
    /// <summary>
    /// Backoff doubles per retry: retry 1 waits 2^1*1000 = 2000 ms, retry 2 waits 4000 ms, retry 3
    /// waits 8000 ms, and then the loop ends with retryCount at 3.
    /// </summary>
    private readonly int backoffBaseDelayinMilliseconds = 1000;
    private readonly CancellationTokenSource cancellationTokenSource = new();
    /// <summary>
    /// A 0/1 flag switched with Interlocked so that cleanup runs once.
    /// </summary>
    private int disposed = 0;
    private readonly IRequestProcessingQueue<TRequest> requestQueue;
    private readonly IRequestExecutor<TRequest, TResponse> requestExecutor;
    private readonly IDateTimeProvider dateTimeProvider;
    private readonly IDelayProvider delayProvider;
    private readonly IDebouncerServiceMonitor<TRequest, TResponse> debouncerServiceMonitor;

    private static ILogger<DebouncerRequestProcessor<TRequest, TResponse>> Log => BelridorLogging<DebouncerRequestProcessor<TRequest, TResponse>>.Log;

    public DebouncerRequestProcessor(
        IRequestProcessingQueue<TRequest> requestQueue,
        IRequestExecutor<TRequest, TResponse> requestExecutor,
        IDateTimeProvider dateTimeProvider,
        IDelayProvider delayProvider,
        IDebouncerServiceMonitor<TRequest, TResponse> serviceMonitor,
        DebouncerConfig config)
    {
        this.requestQueue = requestQueue ?? throw new ArgumentNullException(nameof(requestQueue));
        this.requestExecutor = requestExecutor ?? throw new ArgumentNullException(nameof(requestExecutor));
        this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
        this.delayProvider = delayProvider ?? throw new ArgumentNullException(nameof(delayProvider));
        this.debouncerServiceMonitor = serviceMonitor ?? throw new ArgumentNullException(nameof(serviceMonitor));
        // Starts with MaxConcurrentRequests free slots; each launched send holds one slot until
        // its finally block.
        this.semaphore = new SemaphoreSlim(config.MaxConcurrentRequests);
        this.circuitBreakerThreshold = config.CircuitBreakerThreshold;
    }

    /// <summary>
    /// Processes an individual request, ensuring only the latest request per objectId is actually sent.
    /// </summary>
    /// <param name="key">The object identifier.</param>
    /// <param name="cancellationToken">Cancellation token for graceful shutdown.</param>
    private async Task ProcessRequestAsync(DebouncerKey key, CancellationToken cancellationToken)
    {
        // Generate a unique ID for this request
        var requestId = Guid.NewGuid();
        latestRequests[key] = requestId; // Mark this request as the latest for objectId

        int retryCount = 0;

        try
        {
            while (retryCount < MaxRetries)
            {
                // Checked before every attempt, so a shutdown stops further retries.
                if (cancellationToken.IsCancellationRequested)
                    return;

                try
                {
                    var response = await requestExecutor.SendRequestAsync(key, cancellationToken);
                    HandleResponse(response, key, requestId);
                    return;
                }
                catch (HttpRequestException ex) when (IsServiceUnavailableError(ex))
                {
                    // A 503 is not counted as a retry, so retryCount stays below MaxRetries and
                    // finally does not also add a failure; the key goes back at Medium priority.
                    OpenCircuitImmediately();
                    RequeueImmediately(key);
                    return;
                }
                catch (HttpRequestException ex) when (IsRetryableError(ex))
                {
                    retryCount++;
                    // If cancellation interrupts this wait, the exception leaves the method;
                    // finally still frees the slot.
                    await delayProvider.Delay(ComputeBackoffDelay(retryCount), cancellationToken);
                }
                catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
                {
                    Log.LogError(ex, "Failed processing request for objectId {ObjectId}", key.ObjectId);
                    return;
                }
            }
        }
        finally
        {
            // Removes the entry only if it still belongs to this send, so a newer send's id is
            // kept.
            if (IsLatestRequest(key, requestId))
                latestRequests.TryRemove(key, out _);

            // True only after three retryable errors in a row; the 503, success and other-error
            // paths return with a lower count.
            if (retryCount >= MaxRetries)
            {
                IncrementGlobalFailureCount();
                RequeueImmediately(key);
            }

            // The slot is released before ProcessNextRequest runs, so that call can take it for
            // the next key.
            try
            {
                semaphore.Release();
                // The returned task is not awaited; ProcessNextRequest logs its own errors.
                _ = ProcessNextRequest(); // Ensure processing continues
            }
            catch (ObjectDisposedException) when (Volatile.Read(ref disposed) == 1)
            {
                // The processor has been disposed; there is nothing left to release or drain.
            }
        }
    }

    private bool IsLatestRequest(DebouncerKey key, Guid requestId)
    {
        return latestRequests.TryGetValue(key, out var latestRequestId) && latestRequestId == requestId;
    }

    private void HandleResponse(TResponse response, DebouncerKey key, Guid requestId)
    {
        // A null response leaves the circuit state unchanged and is only logged.
        if (response != null)
        {
            ResetCircuitOnSuccess();

            if (IsLatestRequest(key, requestId)) // Only process latest response
            {
                requestExecutor.ProcessResponse(response, key);
                return;
            }

            Log.LogInformation("Stale response discarded for objectId {ObjectId}.", key.ObjectId);
            return;
        }

        Log.LogInformation("No response received for objectId {ObjectId}", key.ObjectId);
    }

    private bool IsCircuitOpen()
    {
        lock (circuitLock)
        {
            // After the cooldown passes, the count can still be at or above the threshold while
            // the circuit reads as closed. With threshold 5, for example, the next exhausted retry
            // raises the count to 6 and reopens the circuit at once; only a successful response
            // brings it back to 0.
            return globalFailureCount >= circuitBreakerThreshold && dateTimeProvider.UtcNow < circuitOpenUntil;
        }
    }

    private void OpenCircuitImmediately()
    {
        lock (circuitLock)
        {
            // Setting the count to the threshold makes the first condition of IsCircuitOpen true
            // without waiting for more failures.
            globalFailureCount = circuitBreakerThreshold;
            circuitOpenUntil = dateTimeProvider.UtcNow.Add(CircuitCooldown);
            Log.LogInformation("Circuit breaker opened immediately until {CircuitOpenUntil}.", circuitOpenUntil);
            debouncerServiceMonitor.SetConnectedStatus(false);
        }
    }

    private void ResetCircuitOnSuccess()
    {
        lock (circuitLock)
        {
            globalFailureCount = 0;
            circuitOpenUntil = DateTime.MinValue;
            debouncerServiceMonitor.SetConnectedStatus(true);
        }
    }

    private void RequeueImmediately(DebouncerKey objectInfo)
    {
        // Bypasses debouncing; the key is picked up by the ProcessNextRequest call that every send
        // makes in finally.
        requestQueue.Enqueue(objectInfo, DebouncePriority.Medium);
    }

    private void IncrementGlobalFailureCount()
    {
        lock (circuitLock)
        {
            globalFailureCount++;
            // OpenCircuitImmediately takes circuitLock again; Monitor locks are reentrant, so the
            // nested lock on the same thread does not block.
            if (globalFailureCount >= circuitBreakerThreshold)
                OpenCircuitImmediately();
        }
    }

    private static bool IsServiceUnavailableError(HttpRequestException ex)
    {
        // StatusCode is null when no HTTP response arrived, such as a connection failure; such
        // errors match neither filter and fall to the log-and-drop catch.
        return ex.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable;
    }

    private static bool IsRetryableError(HttpRequestException ex)
    {
        return ex.StatusCode == System.Net.HttpStatusCode.TooManyRequests || ex.StatusCode == System.Net.HttpStatusCode.RequestTimeout;
    }

    private TimeSpan ComputeBackoffDelay(int retryCount)
    {
        return TimeSpan.FromMilliseconds(Math.Pow(2, retryCount) * backoffBaseDelayinMilliseconds);
    }

    public async Task ProcessNextRequest()
    {
        try
        {
            while (!cancellationTokenSource.Token.IsCancellationRequested)
            {
                // Each concurrent caller waits in its own loop, rechecking every 5 seconds until
                // the circuit closes or cancellation is requested.
                if (IsCircuitOpen())
                {
                    Log.LogInformation("Circuit breaker open. Pausing request processing.");
                    await delayProvider.Delay(circuitWaitTime, cancellationTokenSource.Token);
                    continue;
                }

                // A zero timeout makes this a non-blocking check; when all slots are busy the
                // method returns, and a finishing send calls it again.
                if (!semaphore.Wait(0, cancellationTokenSource.Token))
                    return;

                DebouncerKey? key = null;
                try
                {
                    key = requestQueue.Dequeue();
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception while dequeuing request");
                    semaphore.Release();
                    return;
                }
                // A null key means the queue is empty; the slot taken above is given back before
                // returning.
                if (key == null)
                {
                    semaphore.Release();
                    return;
                }

                // Started without awaiting so the loop can launch more sends; the slot is held
                // until that send's finally block runs.
                _ = ProcessRequestAsync(key.Value, cancellationTokenSource.Token);
            }
        }
        catch (Exception) when (Volatile.Read(ref disposed) == 1)
        {
            // Shutdown in progress; cancellation or disposal ends the loop.
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Unexpected error in ProcessNextRequest");
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Only the caller that switches the flag from 0 to 1 runs the cleanup.
        if (Interlocked.CompareExchange(ref disposed, 1, 0) == 0)
        {
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
            semaphore.Dispose();
        }
    }

    // Finalizer
    ~DebouncerRequestProcessor()
    {
        Dispose(false);
    }
}
