/*
 * Base for objects that start once and stop on Dispose. Start sets the volatile isRunning flag
 * before calling the subclass's Run, so work started there already sees IsRunning as true. A
 * second Start while running is logged and ignored, and Dispose clears the flag and raises
 * Stopped.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.CoreInfrastructure
{
    [BelridorLoggingAttribute]
    public abstract class Runnable : IRunnable
    {
        protected string LoggerName;
        protected volatile bool isRunning = false;

        private static ILogger<Runnable> Log => BelridorLogging<Runnable>.Log;

        public event EventHandler Stopped;

        protected abstract void Run(params object[] args);

        protected Runnable()
        {
            LoggerName = this.GetType().Name;
        }

        public bool IsRunning
        {
            get { return isRunning; }
        }

        public void Start(params object[] args)
        {
            if (isRunning)
            {
                Log.LogDebug("Already running. IGNORED!");
                return;
            }

            Log.LogDebug("Starting...");
            isRunning = true;
            Run(args);
        }

        public virtual void Dispose()
        {
            isRunning = false;   
            // Stopped is raised on every Dispose call, including repeated ones.
            if (Stopped != null)
                Stopped(this, EventArgs.Empty);

            Log.LogDebug("Disposed.");
            GC.SuppressFinalize(this);
        }
    }
}
