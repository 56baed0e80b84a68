/*
 * Defines a disposable component that is started with any arguments, reports whether it is running
 * and raises Stopped; queue processors build on it. Start takes a params array, so it can be
 * called with no arguments at all.
 */
using System;

namespace Belridor.Gulliver.CoreInfrastructure
{
    /// <summary>
    /// The preexisting Task Master "Tasker" architecture has no such interface, so we must factor that out so that it 
    /// compiles into the new architecture.  
    /// 
    /// Except for Dispose(), I don't plan to port all of the functionality of the Task Master architecture over, so the 
    /// Tasker project is mostly evolved to compile against a legacy project.  This is like the 'build it and they will come'
    /// philosophy.  That said, Dispose is also used by Tasker that I do want to preserve, so I evolved Tasker slightly to
    /// compile against this interface.
    /// </summary>
    public interface IRunnable : IDisposable
    {
        event EventHandler Stopped;
        void Start(params object[] args);
        bool IsRunning { get; }
    }
}
