/*
 * Keeps a progress bar in step with the project file manager. The constructor subscribes to four
 * notifications (increment, complete, quick complete and text change), and each handler moves to
 * the control's UI thread before calling the matching progress method. Dispose removes the same
 * four handlers. IncrementProgress takes the same thread-marshalling path as the increment event.
 */
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.QuantumResi.Main
{
    [BelridorLogging]
    public class ProjectFileOperationsProgressBar : ProgressBar
    {
        public ProjectFileOperationsProgressBar()
            : base()
        {
            // From here until Dispose runs, the publisher holds a reference to this instance, so a
            // bar that is never disposed stays referenced and subscribed.
            ProjectFileManager.IncrementProgressBarChanged += new EventHandler(DatabaseFileManager_IncrementProgressBarChanged);
            ProjectFileManager.CompleteProgressBarChanged += new EventHandler(DatabaseFileManager_CompleteProgressBarChanged);
            ProjectFileManager.QuicklyCompleteProgressBarChanged += new EventHandler(DatabaseFileManager_QuicklyCompleteProgressBarChanged);
            ProjectFileManager.ProgressBarTextChanged += new EventHandler<ProgressBarTextEventArgs>(DatabaseFileManager_ProgressBarTextChanged);
        }
        protected override void Dispose(bool disposing)
        {
            // Base disposal and unsubscribing both happen only on the disposing path; a call with
            // false does nothing here.
            if (disposing)
            {
                base.Dispose(disposing);
                // Fresh delegate instances still remove the earlier subscriptions, because
                // delegate equality compares the target object and method, not the delegate
                // instance.
                ProjectFileManager.IncrementProgressBarChanged -= new EventHandler(DatabaseFileManager_IncrementProgressBarChanged);
                ProjectFileManager.CompleteProgressBarChanged -= new EventHandler(DatabaseFileManager_CompleteProgressBarChanged);
                ProjectFileManager.QuicklyCompleteProgressBarChanged -= new EventHandler(DatabaseFileManager_QuicklyCompleteProgressBarChanged);
                ProjectFileManager.ProgressBarTextChanged -= new EventHandler<ProgressBarTextEventArgs>(DatabaseFileManager_ProgressBarTextChanged);
            }
        }

        void DatabaseFileManager_IncrementProgressBarChanged(object sender, EventArgs e)
        {
            // Dispatcher.Invoke is synchronous: the thread raising the event waits until the UI
            // thread has run the callback, and Background priority queues it behind input and
            // rendering work. The null is the unused callback argument.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback((object arg) =>
            {
                IncrementProgressBar();
            }), null);
        }

        void DatabaseFileManager_CompleteProgressBarChanged(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback((object arg) =>
                {
                    CompleteProgressBar();
                }), null);
        }
        void DatabaseFileManager_QuicklyCompleteProgressBarChanged(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback((object arg) =>
                {
                    QuicklyCompleteProgressBar();
                }), null);
        }

        void DatabaseFileManager_ProgressBarTextChanged(object sender, ProgressBarTextEventArgs e)
        {
            // The lambda captures e, so the text arguments reach SetProgressBarText unchanged on
            // the UI thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback((object arg) =>
                {
                    SetProgressBarText(e);
                }), null);
        }

        /// <summary>
        /// Lets callers advance the bar without raising an event; it can be called from any thread
        /// because it marshals the same way as the increment handler.
        /// </summary>
        public void IncrementProgress()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new SendOrPostCallback((object arg) =>
            {
                IncrementProgressBar();
            }), null);
        }
    }
}
