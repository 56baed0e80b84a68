/*
 * Keeps a single shared manager that saves the project when a command transaction starts. It saves
 * only if auto-save is enabled and at least AutosaveDelay milliseconds have passed since the last
 * transaction ended. The after-transaction handler stamps the end time, and the before-transaction
 * handler compares the current time against it. Enable, Disable and the two disposable handles
 * toggle an enabled flag that raises AutoSaveStateChanged only on a real change, and
 * BeginGuiTransaction additionally saves when its handle restores the enabled state.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.IO;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
	/// Manager to autosave the project
	/// </summary>
	[BelridorLogging]
    public sealed class AutoSaveManager : IAutoSaveManager
    {
        /// <summary>
        /// Created lazily by Instance and cleared by Reset, so the next access after Reset builds
        /// and subscribes a new manager.
        /// </summary>
        private static AutoSaveManager instance = null;
        private static readonly object lockObject = new object();

        /// <summary>
        /// Set in the constructor so the first transaction does not save straight away, then reset
        /// at the end of every transaction.
        /// </summary>
        private DateTime lastParentEventEndTime;
        /// <summary>
        /// Starts false, so nothing is saved until Enable is called.
        /// </summary>
        private bool isEnabled;

        #region Events

        public event EventHandler<bool> AutoSaveStateChanged;

        #endregion

        /// <summary>
        /// Constructor of AutoSaveManager
        /// </summary>
        private AutoSaveManager()
        {
            // Removing before adding keeps at most one subscription of this instance's handler on
            // each event.
            CommandManager.Instance.BeforeExecutingCommandTransactionEvent -= BeforeExecutingCommandTransactionEventHandler;
            CommandManager.Instance.BeforeExecutingCommandTransactionEvent += BeforeExecutingCommandTransactionEventHandler;

            CommandManager.Instance.AfterExecutingCommandTransactionEvent -= AfterExecutingCommandTransactionEventHandler;
            CommandManager.Instance.AfterExecutingCommandTransactionEvent += AfterExecutingCommandTransactionEventHandler;

            // Store current time stamp as lastParentEventEndTime 
            // Some command like CommandChangeMaestroFrequencyType changed to 60 HZ so it auto save
            // If user goes another areas where frequency changed recently it try to save again even it is saved
            lastParentEventEndTime = DateTime.Now;
        }

        public static AutoSaveManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer check from
                // creating two managers.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new AutoSaveManager();
                        }
                    }
                }
                return instance;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            private set
            {
                // Raises the event only on an actual change, so repeated Disable calls notify
                // listeners once.
                if (isEnabled != value)
                {
                    isEnabled = value;
                    RaiseEnabledStateChangedEvent(isEnabled);
                }
            }
        }

        public void SaveProject()
        {
            if (IsEnabled)
            {
                Log.LogInformation("Executing Auto Save");
                Project.SaveProject(false, false);
            }
        }

        public void Enable()
        {
            this.IsEnabled = true;
        }

        public void Disable()
        {
            this.IsEnabled = false;
        }

        /// <summary>
        /// Returns a callback handle that restores enabled state on dispose
        /// </summary>
        public DisposableHandle DisableBlock()
        {
            // Each handle captures the state at the moment it is created, so nested blocks restore
            // correctly when disposed inner first: an enabled manager disabled twice becomes
            // enabled again only after the outer handle is disposed.
            bool originalEnableState = IsEnabled;
            IsEnabled = false;
            return DisposableHandle.Create(RestoreEnabledState, originalEnableState);
        }

        public DisposableHandle BeginGuiTransaction()
        {
            bool originalState = IsEnabled;
            IsEnabled = false;
            // Unlike DisableBlock, the completion callback also saves when it restores the enabled
            // state.
            return DisposableHandle.Create(GuiTransactionCompleted, originalState);
        }

        internal static void Reset()
        {
            if (instance != null)
            {
                // Disabling first makes listeners see false before the instance is dropped.
                instance.Disable();

                CommandManager.Instance.BeforeExecutingCommandTransactionEvent -= instance.BeforeExecutingCommandTransactionEventHandler;
                CommandManager.Instance.AfterExecutingCommandTransactionEvent -= instance.AfterExecutingCommandTransactionEventHandler;
            }

            instance = null;
        }

        /// <summary>
        /// Before executing command transaction - check for the parent event last save time has 
        /// passed the given timespan delay then only save the project otherwise ignore and start
        /// new parent event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BeforeExecutingCommandTransactionEventHandler(object sender, EventArgs e)
        {
            TimeSpan timeSpanForLastSave = DateTime.Now.Subtract(lastParentEventEndTime);

            // AutosaveDelay is compared against milliseconds. For example, with a delay of 30000,
            // a transaction starting 45 s after the last one ended saves, and one starting 10 s
            // after it does not.
            if (timeSpanForLastSave.TotalMilliseconds >= GulliverConfiguration.Instance.AutosaveDelay)
            {
                this.SaveProject();
            }
        }

        /// <summary>
        /// Store current time stamp as last parent event ending time
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AfterExecutingCommandTransactionEventHandler(object sender, EventArgs e)
        {
            this.lastParentEventEndTime = DateTime.Now;
        }

        private void RestoreEnabledState(bool isEnabled)
        {
            this.IsEnabled = isEnabled;
        }

        private void GuiTransactionCompleted(bool isEnabled)
        {
            this.IsEnabled = isEnabled;
            // Saves right away without the delay check, and only when the state being restored is
            // enabled.
            if (isEnabled)
            {
                this.SaveProject();
            }
        }

        private void RaiseEnabledStateChangedEvent(bool isEnable)
        {
            AutoSaveStateChanged?.Invoke(this, isEnable);
        }

        private static ILogger<AutoSaveManager> Log => BelridorLogging<AutoSaveManager>.Log;
    }
}
