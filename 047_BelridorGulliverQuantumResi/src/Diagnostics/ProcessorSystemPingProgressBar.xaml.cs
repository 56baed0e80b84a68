/*
 * A progress bar that mirrors the progress reported by the ProcessorVersionManager singleton. The
 * constructor subscribes to the singleton's increment and completion events, and Dispose(true)
 * removes both handlers. Each handler passes its work to this control's Dispatcher at Render
 * priority, so updates raised on another thread reach the control on its own thread. Until it is
 * disposed, the singleton keeps a reference to the bar and keeps calling it.
 */
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.QuantumResi.Common;
using System;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Progress bar shown while the processor systems are pinged
    /// </summary>
    public class ProcessorSystemPingProgressBar : ProgressBar
    {
        public ProcessorSystemPingProgressBar()
        {
            // The bar starts listening as soon as it is built, so it must be created before the
            // version update begins if it is to see every step.
            ProcessorVersionManager.Instance.IncrementProgressBarChanged += ProcessorSystemPingProgressBar_IncrementProgressBarChanged;
            ProcessorVersionManager.Instance.CompleteProgressBarChanged += ProcessorSystemPingProgressBar_CompleteProgressBarChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed only when disposing is true; a call with false leaves both
                // subscriptions in place.
                base.Dispose(disposing);
                ProcessorVersionManager.Instance.IncrementProgressBarChanged -= ProcessorSystemPingProgressBar_IncrementProgressBarChanged;
                ProcessorVersionManager.Instance.CompleteProgressBarChanged -= ProcessorSystemPingProgressBar_CompleteProgressBarChanged;
            }
        }

        /// <summary>
        /// Increments the progress bar changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ProcessorSystemPingUpdateEventArgs"/> instance containing the event data.</param>
        private void ProcessorSystemPingProgressBar_IncrementProgressBarChanged(object sender, ProcessorSystemPingUpdateEventArgs e)
        {
            // Invoke is synchronous, so the thread that raised the event waits until the text and
            // value have been applied; Render priority queues the call at the dispatcher's
            // rendering level.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, (System.Threading.SendOrPostCallback)delegate (object o)
            {
                this.Update(e.ProgressBarText, e.ProgressBarValue);
            }, null);
        }

        /// <summary>
        /// Completes the progress bar changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ProcessorSystemPingProgressBar_CompleteProgressBarChanged(object sender, EventArgs e)
        {
            // The same synchronous, Render-priority marshaling is used for completion, so the
            // completed state is applied before the raising thread continues.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, (System.Threading.SendOrPostCallback)delegate (object o)
            {
                this.CompleteProgressBar();
            }, null);
        }
    }
}
