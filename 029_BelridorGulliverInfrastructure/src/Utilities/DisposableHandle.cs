/*
 * Runs a stored action the first time the handle is disposed, so a using block can restore state
 * on exit; the Create helpers capture their arguments into a parameterless closure.
 */
using System;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Disposable handle for use when you want to take action
    /// upon disposal, often used to save/restore state.
    /// </summary>
    public sealed class DisposableHandle : IDisposable
    {
        private Action action;
        private bool disposed;


        /// <summary>
        /// Create a handle with a specified dispose action.
        /// </summary>
        /// <param name="action">Action performed when disposed.</param>
        public DisposableHandle( Action action ) => this.action = action;

        /// <summary>
        /// Dispose of this object.  Called by the using statement.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;

            // A TargetInvocationException is unwrapped and its inner exception rethrown, or
            // swallowed if it has none. Any exception that escapes leaves disposed false, so a
            // later Dispose runs the action again.
            try
            {
                action?.Invoke();
            }
            catch (TargetInvocationException ex )
            {
                if( ex.InnerException != null )
                    throw ex.InnerException;
            }
            disposed = true;
        }

        public static DisposableHandle Create<T>( Action<T> action, T parameter)
            => new DisposableHandle(() => action?.Invoke(parameter));

        public static DisposableHandle Create<T1, T2, T3>( Action<T1, T2, T3> action, T1 p1, T2 p2, T3 p3 )
            => new DisposableHandle( () => action?.Invoke( p1, p2, p3 ) );
    }
}
