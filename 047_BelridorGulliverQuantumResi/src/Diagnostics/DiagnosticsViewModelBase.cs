/*
 * Base for diagnostics view models that run a diagnostics command on a thread pool task.
 * StartDiagnosticsCommandThread cancels the earlier run's token source, creates a new one and
 * queues the derived class's SendCommandForDiagnostics. Closing the project or the application
 * cancels the current source.
 */
using System.Threading.Tasks;
using System.Threading;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// This abstract class provides the base operation for Diagnostics View Model.
    /// </summary>
    public abstract class DiagnosticsViewModelBase : ViewModelBase
    {
        #region Members        
            /// <summary>
            /// Replaced on every start; the token is not passed to the task, so derived classes see
            /// cancellation only by checking this field.
            /// </summary>
            protected CancellationTokenSource cancellationTokenSource;
        #endregion

        #region Abstract Methods
        /// <summary>
        /// This abstract method will be implemented in the derived class for sending command for Diagnostics.
        /// </summary>
        protected abstract void SendCommandForDiagnostics();
        #endregion

        #region Virtual Methods
        protected override void ConfigureEventSubscriptions()
        {
            // Both subscriptions are filtered to events whose UIContext is Application, so closes
            // in other contexts leave a running command alone.
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed, UICommunicationType.CloseProject, (args) => { return (args.UIContext == UIContext.Application); }, false);
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed, UICommunicationType.ApplicationClosed, (args) => { return (args.UIContext == UIContext.Application); }, false);
        }

        protected virtual void OnProjectClosed(UICommunicationEventArgs obj)
        {
            CancelTask(cancellationTokenSource);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This method will create the new thread for sending the command
        /// </summary>
        protected void StartDiagnosticsCommandThread()
        {
            // Cancelling before replacing the source means a command still reading the old token
            // sees it cancelled once a new one starts.
            CancelTask(cancellationTokenSource);
            cancellationTokenSource = new CancellationTokenSource();
            Task.Run(() => { SendCommandForDiagnostics(); });
        }

        /// <summary>
        /// This method will cancel the active running thread for the given cancellation token. 
        /// </summary>
        /// <param name="cancellationTokenSource"></param>
        public static void CancelTask(CancellationTokenSource cancellationTokenSource)
        {
            // Null or already cancelled sources are skipped, so repeated calls cancel a source at
            // most once.
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
            }
        }
        #endregion       
    }
}
