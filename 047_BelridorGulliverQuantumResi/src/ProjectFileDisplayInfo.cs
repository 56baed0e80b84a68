/*
 * Holds the state of one project file shown in a list: load status, error, deleted flag, sort
 * order and its own progress bar. The constructor subscribes to the manager's loading progress
 * event, and OnProgressChanged keeps only events for this file's path, turning each stage into
 * status text and a percent. A BeforeLoading event starts a slow background loop that advances the
 * bar until a real stage or a final status stops it. If loading ends while BeforeLoading was the
 * last stage seen, the bar is run quickly to 100 before FileLoadActionStatus is announced.
 * isInitializing is the flag shared between the background loop and the UI-thread handlers.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public class ProjectFileDisplayInfo : INotifyPropertyChanged, IOrderedItem
    {
        /// <summary>
        /// A full slow run takes 100 steps of 250 ms each, which is about 25 seconds.
        /// </summary>
        private const int DELAY_PER_STEP = 250;
        /// <summary>
        /// A fast fill from 0 takes about 100 × 10 ms, which is about one second.
        /// </summary>
        private const int DELAY_PER_FAKE_STEP = 10;
        private const int MAX_PROGRESS_BAR_VALUE = 100;

        private int sortOrder = 1;
        private ActionStatus fileLoadActionStatus;
        private bool isDeleted;
        private string error;
        private ProgressBar progressBar;
        /// <summary>
        /// Records the last stage seen for this file, which OnLoadActionStatusChanged uses to
        /// decide whether to run the fast fill.
        /// </summary>
        private ProgressStage lastProgressStage;
        /// <summary>
        /// Written on the UI thread and read by the background loop in StartInitializing.
        /// </summary>
        private bool isInitializing;

        public ProjectFileDisplayInfo(string filePath)
        {
            FilePath = filePath;
            progressBar = new ProgressBar();
            progressBar.ShowValueInStatusText = false;
            progressBar.Update(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Initializing), 0);
            // Every file's instance receives progress events for all files, which is why
            // OnProgressChanged filters by path.
            Singleton<AsBuiltMergeManager>.Instance.OnProjectLoadingProgressChanged += OnProgressChanged;
        }

        public int SortOrder 
        { 
            get => sortOrder;
            set
            {
                sortOrder = value;
                OnPropertyChanged(nameof(SortOrder));
            }
        }

        public string FilePath { get; private set; }

        public string FileName
        {
            get => Path.GetFileName(FilePath);
        }

        public ActionStatus FileLoadActionStatus 
        { 
            get => fileLoadActionStatus;
            set
            {
                // Only an actual change reaches OnLoadActionStatusChanged, so setting the same
                // status again does nothing.
                if (fileLoadActionStatus != value)
                {
                    fileLoadActionStatus = value;
                    OnLoadActionStatusChanged();
                }
            }
        }

        private void OnLoadActionStatusChanged()
        {
            // Fake the progress bar value b/w 0 to 100 after Getting Success/Failure status
            if (fileLoadActionStatus == ActionStatus.Successful || fileLoadActionStatus == ActionStatus.Failed)
            {
                // Here only BeforeLoading was seen, so the slow loop is stopped and the change is
                // announced when the fast fill ends, not immediately.
                if (lastProgressStage == ProgressStage.BeforeLoading)
                {
                    isInitializing = false;
                    CompleteFakeProgressBar();
                    return;
                }
            }
            OnPropertyChanged(nameof(FileLoadActionStatus));
        }

        private void CompleteFakeProgressBar()
        {
            // The fill starts from the bar's current value. Starting at 37, for example, it runs
            // about 63 steps of 10 ms, and each step is sent to the UI thread.
            double currentValue = progressBar.Value;
            Task task = new Task(() =>
            {
                while (currentValue < MAX_PROGRESS_BAR_VALUE)
                {
                    Thread.Sleep(DELAY_PER_FAKE_STEP);
                    Application.Current.Dispatcher.Invoke(() => progressBar.Update(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Processing), currentValue++));
                }
            });

            // The continuation is scheduled on the synchronization context that is current when
            // this runs. This method therefore has to be called from a thread that has one, such
            // as the UI thread.
            task.ContinueWith(task => OnPropertyChanged(nameof(FileLoadActionStatus)),
                            CancellationToken.None,
                            TaskContinuationOptions.None,
                            TaskScheduler.FromCurrentSynchronizationContext());   // Run task on UI thread

            // The task is created cold and started only after the continuation is attached.
            task.Start();
        }

        public bool IsDeleted 
        { 
            get => isDeleted;
            set
            {
                if (isDeleted != value)
                {
                    isDeleted = value;
                    OnPropertyChanged(nameof(IsDeleted));
                }
            }
        }

        public string Error 
        { 
            get => error;
            set
            {
                if (error != value)
                {
                    error = value;
                    OnPropertyChanged(nameof(Error));
                }
            }
        }

        public ProgressBar ProgressBar
        {
            get => progressBar;
            internal set
            {
                if (progressBar != value)
                {
                    progressBar = value;
                    OnPropertyChanged(nameof(ProgressBar));
                }
            }
        }

        private void OnProgressChanged(LoadingProgressEventArgs eventArgs)
        {
            if (eventArgs.FilePath.ToUpper() == this.FilePath.ToUpper())
            {
                string statusText = string.Empty;
                // The value appears in the status text from the first event for this file onward.
                progressBar.ShowValueInStatusText = true;
                // Recorded before the switch, so it reflects BeforeLoading even though that stage
                // sets no text.
                lastProgressStage = eventArgs.ProgressStage; // To track if initializing progress happened of not
                switch (eventArgs.ProgressStage)
                {
                    // BeforeLoading leaves statusText empty, so the bar is left to the slow loop
                    // and is not updated below.
                    case ProgressStage.BeforeLoading:
                        StartInitializing();
                        break;

                    case ProgressStage.AfterSettingExternalDependencies:
                        statusText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Processing);
                        break;

                    case ProgressStage.LoadingFile:
                        statusText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Loading) +
                                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ellipsis);
                        break;

                    case ProgressStage.UpgradingDatabase:
                        statusText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Upgrading);
                        break;
                }

                // Any stage that sets text stops the slow loop and shows the reported percent.
                // Stages not listed leave the bar unchanged.
                if (!string.IsNullOrEmpty(statusText))
                {
                    isInitializing = false; 
                    progressBar.Update(statusText, eventArgs.PercentOfWorkDone);
                }
            }
        }

        private void StartInitializing()
        {
            // Ensures only one slow loop runs, even if BeforeLoading arrives more than once.
            if (!isInitializing) // To avoid multiple initializing now. 
            {
                isInitializing = true;
                Task.Run(() =>
                {
                    int incrementStepValue = 0;
                    // Ends after 100 steps, or earlier once isInitializing is cleared by a real
                    // stage or a final status.
                    while (incrementStepValue < MAX_PROGRESS_BAR_VALUE && isInitializing)
                    {
                        incrementStepValue++;
                        Thread.Sleep(DELAY_PER_STEP);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // To avoid setting any stale value on UI
                            if (isInitializing)
                            {
                                // The flag is checked again on the UI thread because it can be
                                // cleared between the sleep and the dispatch.
                                progressBar.Update(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Processing), incrementStepValue);
                            }
                        });
                    }
                });
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
