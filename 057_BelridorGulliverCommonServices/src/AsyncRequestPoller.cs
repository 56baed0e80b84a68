/*
 * Polls queued cloud requests until they leave the InQueue or InProgress states, and runs
 * fire-and-forget request loops in the background. Both paths pace themselves with the one
 * interval given to the constructor, 3000 milliseconds by default. PollRequestAsync waits one
 * interval before each fetch and calls itself again while the status is pending, so the caller
 * awaits only the final result. RepeatedBackgroundRequest returns at once and reports each outcome
 * through callbacks until its token is cancelled. The interval is the only instance state, so one
 * poller can serve several polls at once.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.CommonServices
{
    /// <summary>
    /// Sends requests repeatedly and in order with support for cancellation and exceptions. 
    /// Designed for use cases where results need not be immediate.
    /// </summary>
    [BelridorLogging]
    public class AsyncRequestPoller
    {
        /// <summary>
        /// This value is in milliseconds and is passed straight to Task.Delay. As a result, -1
        /// waits forever and any other negative value throws ArgumentOutOfRangeException.
        /// </summary>
        private readonly int RefreshTimeIntervalForRequest;

        public AsyncRequestPoller(int refreshTimeIntervalForRequest = 3000)
        {
            RefreshTimeIntervalForRequest = refreshTimeIntervalForRequest;
        }

        /// <summary>
        /// Delegates requesting each check to requestFetcher. Keeps making requests repeatedly until one is neither in progress nor in que.
        /// Throw an exception to break out of the loop.
        /// </summary>
        /// <typeparam name="T">Object of type AsyncRequestBaseDto will contain the status of the request</typeparam>
        /// <param name="requestFetcher">Given a method that takes an object of the same kind as the one originally passed to PollRequestAsync, this method provides the new returned object after one RefreshTimeIntervalForRequest has elapsed.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<T> PollRequestAsync<T>(Func<Task<T>> requestFetcher, CancellationToken cancellationToken) where T : AsyncRequestBaseDto
        {
            return await PollRequestAsync(requestFetcher, response => response.RequestStatus, cancellationToken);
        }
        /// <summary>
        /// Each round costs one interval plus one fetch. With the default 3000 ms, a request seen
        /// as InQueue, then InProgress, then Completed returns after about 9 seconds and three
        /// fetches. The token is observed only by the delays, not passed to the fetcher. Exceptions
        /// from the fetcher or the status reader, and cancellation during a delay, all reach the
        /// caller.
        /// </summary>
        public async Task<T> PollRequestAsync<T>(Func<Task<T>> requestFetcher, Func<T, BelridorCloudPushRequestStatus> getRequestStatus, CancellationToken cancellationToken)
        {
            ValidateRequestFetcherArgument(requestFetcher, getRequestStatus);
            await Task.Delay(RefreshTimeIntervalForRequest, cancellationToken);// must wait one interval before first request, otherwise could retrieve success from the exact same last request if invoked directly after posting the new request
            T result = await requestFetcher();
            BelridorCloudPushRequestStatus requestStatus = getRequestStatus(result);
            // InQueue, InProgress statuses should continue post until response is not InQueue or InProgress.
            if (requestStatus == BelridorCloudPushRequestStatus.InQueue || requestStatus == BelridorCloudPushRequestStatus.InProgress)
            {
                return await PollRequestAsync(requestFetcher, getRequestStatus, cancellationToken);
            }
            // Completed, Failed, Aborted and any other value, including 0 from an unset enum, end
            // polling here. They come back as ordinary results, so the caller must inspect the
            // status itself.
            return result;
        }


        /// <summary>
        /// Rapidly keep sending the requestFunctions until cancelled
        /// After each requestFunction finishes, invokes OnEverySuccess if requestFunction returned, otherwise OnEveryFailure if requestFunction threw an exception.
        /// Between each requestFunction it invokes Task.Delay to wait, plus any IntermittentActions passed to this in order
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="requestFunc"></param>
        /// <param name="OnEverySuccess"></param>
        /// <param name="OnEveryFailure"></param>
        /// <param name="token"></param>
        public void RepeatedBackgroundRequest<T>(Func<CancellationToken, Task<T>> requestFunc, Action<T> OnEverySuccess, Action<object> OnEveryFailure, CancellationToken token, params Action[] IntermittentActions)
        {
            // A null requestFunc only logs and returns, so no loop is started. Null callbacks are
            // allowed.
            if (requestFunc == null)
            {
                Log.LogInformation("AsyncRequestPoller.RepeatedRequestAsync received null requestFunc - aborting");
                return;
            }

            // The task is discarded. Only exceptions from requestFunc and OnEverySuccess are
            // caught. An exception from OnEveryFailure or from an intermittent action ends the
            // loop.
            _ = Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        T result = await requestFunc(token);
                        // If OnEverySuccess throws, the catch below reports that exception to
                        // OnEveryFailure as if the request had failed.
                        OnEverySuccess?.Invoke(result);
                    }
                    catch (Exception exception)
                    {
                        OnEveryFailure?.Invoke(exception);
                    }
                    // Invoke each intermittent action in order, then wait before the next request.
                    foreach (var action in IntermittentActions)
                    {
                        action.Invoke();
                    }
                    // This delay ignores the token. After cancellation the loop still finishes the
                    // current iteration and one full interval before it exits.
                    await Task.Delay(RefreshTimeIntervalForRequest);// Async sleep, so that we don't harm user experience.
                }
            });
        }
        /// <summary>
        /// This overload passes no callbacks and no intermittent actions, so all results and
        /// failures are discarded.
        /// </summary>
        public void RepeatedBackgroundRequest<T>(Func<CancellationToken, Task<T>> requestFunc, CancellationToken token)
        {
            RepeatedBackgroundRequest(requestFunc, null, null, token);
        }

        private void ValidateRequestFetcherArgument<T>(Func<Task<T>> requestFetcher, Func<T, BelridorCloudPushRequestStatus> getRequestStatus)
        {
            if (requestFetcher == null)
            {
                throw new ArgumentNullException(nameof(requestFetcher), "Delegate for fetching the request can not be null.");
            }

            if (getRequestStatus == null)
            {
                throw new ArgumentNullException(nameof(getRequestStatus), "Delegate for getting request status can not be null.");
            }
        }

        private static ILogger<AsyncRequestPoller> Log => BelridorLogging<AsyncRequestPoller>.Log;
    }
}
