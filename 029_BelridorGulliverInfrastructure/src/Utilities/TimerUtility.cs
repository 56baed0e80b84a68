/*
 * Creates and starts System.Timers.Timer instances that run an action again and again on
 * thread-pool threads. They stop once the action throws or a caller-supplied predicate says to
 * stop. The one-second overload delegates to the general one. The returned timer is already
 * running, so the caller holds it to stop or dispose it later.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;

using System.Timers;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    [BelridorLogging]
    public static class TimerUtility
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        private const int MilliSecondsInOneSecond = 1 * 1000;

        /// <summary>
        /// Initializes and starts a timer.
        /// </summary>
        /// <param name="intervalInMilliSeconds">Elapse interval in milli seconds.</param>
        /// <param name="actionToPerform">Action to perform on elapse.</param>
        /// <param name="shouldContinueTimer">Function to decide whether to continue timer after any elapse.</param>
        /// <returns>Timer.</returns>
        public static Timer InitializeTimer(
            int intervalInMilliSeconds,
            Action actionToPerform,
            Func<bool> shouldContinueTimer)
        {
            Timer timer = new Timer(intervalInMilliSeconds);

            // AutoReset keeps its default of true, so the handler recurs every interval, and the
            // next run can start before a slow action finishes.
            timer.Elapsed += (a, b) =>
                {
                    // this method is a new thread without dispatcher. so stop it.
                    bool gotError = false;
                    try
                    {
                        actionToPerform();
                    }
                    catch (Exception exception)
                    {
                        Log.LogError(exception);
                        gotError = true;
                    }
                    finally
                    {
                        // stop the timer
                        if (gotError || shouldContinueTimer() == false)
                        {
                            timer.Stop();
                        }
                    }
                };

            // start the timer now
            timer.Start();

            return timer;
        }

        /// <summary>
        /// Creates a new interrupting timer, going off once a second.
        /// </summary>
        /// <param name="actionToPerform">The action to perform.</param>
        /// <param name="shouldContinueTimer">The should continue timer.</param>
        /// <returns>A timer that will run the action defined.</returns>
        public static Timer InitializeTimer(Action actionToPerform, Func<bool> shouldContinueTimer)
        {
            return InitializeTimer(MilliSecondsInOneSecond, actionToPerform, shouldContinueTimer);
        }
    }
}
