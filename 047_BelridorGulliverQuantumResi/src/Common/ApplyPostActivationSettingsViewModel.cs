/*
 * Drives a modal dialog that applies post-activation settings to activated processors and tracks
 * each processor's progress as a PostActivationSettingResult row. The ApplyPostActivationSettings
 * UI event starts a background task that first checks every processor's LEAP version. If none is
 * incompatible, the task fills the rows from the input and runs the steps in a fixed order, LOOB
 * key and then master device list, each step moving rows forward from the state the previous step
 * left. Retry reruns the same steps on the existing rows. Cancel and disposal cancel the shared
 * token source, and cancel also clears the rows and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Apply Post activation settings view model to view 
    /// how the settings are applied.
    /// </summary>
    [BelridorLogging]
    public class ApplyPostActivationSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Flags naming the steps to run; stays All until InitializeDataFromInput copies the
        /// input's value.
        /// </summary>
        private PostActivationSettingsToApply postActivationSettingsToApply = PostActivationSettingsToApply.All;
        /// <summary>
        /// Registered with WPF in Initialize, so the bound collection can be changed from
        /// background tasks.
        /// </summary>
        private readonly object lockObject = new object();
        /// <summary>
        /// Created on demand by CancellationTokenSource and set back to null by CancelOperation, so
        /// the first access after a cancel yields a fresh, uncanceled source.
        /// </summary>
        CancellationTokenSource cancellationTokenSource = null;
        private ApplyPostActivationSettingsState applyPostActivationSettingsState;

        #region public properties
        public ICommand PostActivationSettingRetrySyncCommand { get; private set; }
        public ICommand PostActivationSettingCancelCommand { get; private set; }

        protected CancellationTokenSource CancellationTokenSource
        {
            get
            {
                lock (lockObject)
                {
                    if (cancellationTokenSource == null)
                    {
                        cancellationTokenSource = new CancellationTokenSource();
                    }
                    return cancellationTokenSource;
                }
            }
        }

        public ObservableCollection<PostActivationSettingResult> PostActivationSettingsResult { get; private set; }

        /// <summary>
        /// Set from background tasks as the work progresses; notifies only when the value actually
        /// changes.
        /// </summary>
        public ApplyPostActivationSettingsState ApplyPostActivationSettingsState
        {
            get { return applyPostActivationSettingsState; }
            set
            {
                if (applyPostActivationSettingsState != value)
                {
                    applyPostActivationSettingsState = value;
                    OnPropertyChanged(nameof(ApplyPostActivationSettingsState));
                }
            }
        }

        private static ILogger<ApplyPostActivationSettingsViewModel> Log => BelridorLogging<ApplyPostActivationSettingsViewModel>.Log;

        #endregion

        #region protected methods
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Retry and cancel both ignore the command parameter.
            PostActivationSettingRetrySyncCommand = new DelegateCommand<object>(
                x => PostActivationSettingRetrySync());

            PostActivationSettingCancelCommand = new DelegateCommand<object>(
                  x => CloseWindow());
        }

        public override void Initialize()
        {
            base.Initialize();
           
            PostActivationSettingsResult = new ObservableCollection<PostActivationSettingResult>();
            // Synchronization is registered per collection instance, so this must follow creating
            // the collection, and a replacement collection would not be covered.
            BindingOperations.EnableCollectionSynchronization(PostActivationSettingsResult, lockObject);
        }

        /// <summary>
        /// Configure the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ApplyPostActivationSettings, (UICommunicationType)QuantumResiUICommunicationType.ApplyPostActivationSettings);
        }

        protected override void OnDispose()
        {
            // Cancels any running work before the base disposal runs.
            CancelOperation();

            base.OnDispose();
        }
        #endregion

        #region private methods

        private void ApplyPostActivationSettings(UICommunicationEventArgs args)
        {
            // Direct cast, so event args of another type throw InvalidCastException. Otherwise the
            // data must be a PostActivationSettingsInput with at least one activated processor; if
            // not, only a log entry is written and no dialog appears.
            if (((UIEventArgs<object>)args).Data is PostActivationSettingsInput input
                && input.Processors is not null
                && input.Processors.Any(proc => proc.IsActivated))
            {
                // The dialog is prepared before the work starts and is shown on the UI thread
                // while the task runs, so state changes made by the task appear in the open
                // dialog.
                var dialogHandle = PrepareDialog(nameof(ApplyPostActivationSettingsView));
                Task.Run(() =>
                {
                    try
                    {
                        ApplyPostActivationSettingsState = ApplyPostActivationSettingsState.CheckingFirmwareVersion;

                        // When any processor reports an incompatible LEAP version, no step runs
                        // and the rows are left as they were.
                        if (IsFirmwareUpgradeRequiredForAnyProcessor(input.Processors))
                        {
                            Log.LogInformation("Firmware upgrade required to apply post activation setting");

                            ApplyPostActivationSettingsState = ApplyPostActivationSettingsState.FirmwareUpgradeRequired;
                        }
                        else
                        {
                            ApplyPostActivationSettingsState = ApplyPostActivationSettingsState.ApplyingSettings;

                            Log.LogInformation("Applying post activation settings started...");

                            InitializeDataFromInput(input);
                            StartApplyingPostActivationSettings();

                            Log.LogInformation("Applying post activation settings done.");

                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches failures from the version check and from filling the rows;
                        // StartApplyingPostActivationSettings catches its own exceptions.
                        ApplyPostActivationSettingsState = ApplyPostActivationSettingsState.SettingsFailedForSomeProcs;
                        Log.LogError(ex, "Applying Post activation settings failed.");
                    }
                }, CancellationTokenSource.Token);

                UtilityFunctions.RunOnUIThread(Dispatcher, () =>
                {
                    return ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetString(I18NStringKey.SoftwareUpgradeButtonText));
                });
            }
            else
            {
                Log.LogInformation("No valid procs available to apply post activation settings.");
            }
        }

        /// <summary>
        /// Determine if processors are compatible for applying post activation setting
        /// </summary>
        private static bool IsFirmwareUpgradeRequiredForAnyProcessor(IEnumerable<ProcessorModelView> processors)
        {
            var isFirmwareUpgradeRequired = false;
            try
            {
                // Versions are read in parallel. Stop only prevents further iterations from
                // starting, so reads already running still finish. The flag is only ever set to
                // true, so concurrent writes agree. Exceptions from the iterations come out of
                // Parallel.ForEach wrapped in an AggregateException, which is logged and rethrown
                // to the caller's catch.
                Parallel.ForEach(processors, (processor, state) =>
                {
                    if (processor.ReadLeapVersion() == ProcessorStatus.FirmwareUpgradeRequired)
                    {
                        isFirmwareUpgradeRequired = true;
                        state.Stop();
                    }
                });
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Post activation setting: Error while fetching processor's status.");
                throw;
            }
            return isFirmwareUpgradeRequired;
        }

        internal void InitializeDataFromInput(PostActivationSettingsInput input)
        {
            postActivationSettingsToApply = input.PostActivationSettingsToApply;
            // Clearing first makes a repeated event start from scratch; only activated processors
            // get rows, and each starts at Initial.
            lock (lockObject)
            {
                PostActivationSettingsResult.Clear();
            }
            foreach (ProcessorModelView proc in input.Processors.Where(proc => proc.IsActivated))
            {
                AddProcessorResult(proc, PostActivationSettingsStepsResult.Initial);
            }
        }

        /// <summary>
        /// Marks a skipped step as done by moving rows out of the state that step expects: Initial
        /// to LoobkeyDone, and LoobkeyDone to MasteDeviceListDone. Rows in a failed state are not
        /// touched. For example, when the LOOB key step is skipped on retry, a row at LoobkeyFailed
        /// stays failed.
        /// </summary>
        private void CompleteTheStep(PostActivationSettingsToApply stepToComplete)
        {
            switch (stepToComplete)
            {
                case PostActivationSettingsToApply.Loobkey:

                    foreach (var result in PostActivationSettingsResult.Where(result => result.PostActivationSettingsStepsResult == PostActivationSettingsStepsResult.Initial))
                    {
                        result.PostActivationSettingsStepsResult = PostActivationSettingsStepsResult.LoobkeyDone;
                    }
                    break;
                case PostActivationSettingsToApply.MasteDeviceList:
                    foreach (var result in PostActivationSettingsResult.Where(result => result.PostActivationSettingsStepsResult == PostActivationSettingsStepsResult.LoobkeyDone))
                    {
                        result.PostActivationSettingsStepsResult = PostActivationSettingsStepsResult.MasteDeviceListDone;
                    }
                    break;
                default:
                    break;
            }
        }
        internal void StartApplyingPostActivationSettings()
        {
            try
            {
                var token = CancellationTokenSource.Token;
                // The order matters because the master device list step only takes rows at
                // LoobkeyDone or MasteDeviceListFailed. For example, with only MasteDeviceList
                // set, CompleteTheStep moves Initial rows to LoobkeyDone and
                // UpdateMasterDeviceList then picks them up.
                if (postActivationSettingsToApply.HasFlag(PostActivationSettingsToApply.Loobkey))
                {
                    Log.LogInformation("Started setting loobkey...");
                    SetMissingLOOBKeyIfNeeded();
                    Log.LogInformation("Setting Loobkey done.");
                }
                else
                {
                    CompleteTheStep(PostActivationSettingsToApply.Loobkey);
                }

                token.ThrowIfCancellationRequested();
                if (postActivationSettingsToApply.HasFlag(PostActivationSettingsToApply.MasteDeviceList))
                {
                    Log.LogInformation("Started applying master device list...");
                    UpdateMasterDeviceList();
                    Log.LogInformation("Applying master device list done.");
                }
                else
                {
                    CompleteTheStep(PostActivationSettingsToApply.MasteDeviceList);
                }

                // Only the two failure states count against success, so rows still at Initial or
                // LoobkeyDone pass, and an empty list also gives all-success.
                if (PostActivationSettingsResult.All(x => x.IsSyncedSuccessfully))
                {
                    ApplyPostActivationSettingsState = ApplyPostActivationSettingsState.SettingsSuccessForAllProcs;
                    Log.LogInformation("Post activation settings applied on all processors.");
                }
                else
                {
                    ApplyPostActivationSettingsState = ApplyPostActivationSettingsState.SettingsFailedForSomeProcs;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either step, including those raised by the waits, are logged
                // and reported as a failure.
                ApplyPostActivationSettingsState = ApplyPostActivationSettingsState.SettingsFailedForSomeProcs;
                Log.LogError(ex);
            }
        }

        private void UpdateMasterDeviceList()
        {
            // Takes rows that reached LoobkeyDone, or whose list update failed before, and whose
            // processor is valid for the update. Rows that are not valid stay at LoobkeyDone. The
            // query is lazy, so Any and the foreach each evaluate it.
            var processors = PostActivationSettingsResult.Where(result => result.Processor.IsValidForMasterDeviceListUpdate &&
                                                                    (result.PostActivationSettingsStepsResult == PostActivationSettingsStepsResult.LoobkeyDone ||
                                                                    result.PostActivationSettingsStepsResult == PostActivationSettingsStepsResult.MasteDeviceListFailed)).Select(result => result.Processor);

            if (processors.Any())
            {
                // The device list is fetched once per processor system and reused for every
                // processor assigned to that system. A null list skips those processors, so their
                // rows stay unchanged.
                Dictionary<ProcessorSystemModelView, MasterDeviceList> deviceAssignmentDictionary = new Dictionary<ProcessorSystemModelView, MasterDeviceList>();
                List<Tuple<ProcessorModelView, Task<LeapCommandResponseStatus>>> retrySyncTaskList = new List<Tuple<ProcessorModelView, Task<LeapCommandResponseStatus>>>();
                foreach (ProcessorModelView processor in processors)
                {
                    if (!deviceAssignmentDictionary.ContainsKey(processor.AssignedProcessorSystemModelView))
                    {
                        deviceAssignmentDictionary.Add(processor.AssignedProcessorSystemModelView, processor.AssignedProcessorSystemModelView.GetMasterDeviceList(true, false));
                    }
                    var masterDeviceListResult = deviceAssignmentDictionary[processor.AssignedProcessorSystemModelView];

                    if (masterDeviceListResult != null)
                    {
                        try
                        {
                            // An exception thrown while starting an upload gives that processor
                            // no task, and its row is marked as failed.
                            var uploadStatusTask = processor.UpdateMasterDeviceList(masterDeviceListResult, CancellationTokenSource);
                            retrySyncTaskList.Add(Tuple.Create(processor, uploadStatusTask));
                        }
                        catch
                        {
                            AddProcessorResult(processor, PostActivationSettingsStepsResult.MasteDeviceListFailed);
                        }
                    }
                }

                {
                    var tasks = retrySyncTaskList.Select(result => result.Item2).ToArray();
                    // Blocks this background thread until the helper's combined task completes;
                    // each upload result is read only after this point.
                    UtilityFunctions.WaitAll(tasks, CancellationTokenSource).Wait();
                    foreach (var task in retrySyncTaskList)
                    {
                        // A successful response moves the row to MasteDeviceListDone, and any
                        // other response moves it to MasteDeviceListFailed.
                        AddProcessorResult(task.Item1,
                            task.Item2.Result.IsSuccessful ? PostActivationSettingsStepsResult.MasteDeviceListDone : PostActivationSettingsStepsResult.MasteDeviceListFailed);
                    }
                }
            }
        }

        private void AddProcessorResult(ProcessorModelView processor, PostActivationSettingsStepsResult postActivationSettingsStep)
        {
            // Finds the row with the == operator; an existing row is updated in place and a
            // missing one is appended.
            var processorResult = PostActivationSettingsResult.FirstOrDefault(data => data.Processor == processor);

            if (processorResult != null)
            {
                processorResult.PostActivationSettingsStepsResult = postActivationSettingsStep;
            }
            else
            {
                lock (lockObject)
                {
                    PostActivationSettingsResult.Add(new PostActivationSettingResult(processor)
                    {
                        PostActivationSettingsStepsResult = postActivationSettingsStep
                    });
                }
            }
        }

        private void PostActivationSettingRetrySync()
        {
            // Works on the existing rows rather than fresh input and skips the firmware check, so
            // only rows still Initial or in a failed state are reprocessed.
            Task.Run(() =>
            {
                ApplyPostActivationSettingsState = ApplyPostActivationSettingsState.ApplyingSettings;
                
                StartApplyingPostActivationSettings();

            }, CancellationTokenSource.Token);
        }
        private void CloseWindow()
        {
            // Cancels before clearing, so running work is signalled to stop before the rows it
            // updates disappear.
            CancelOperation();
            PostActivationSettingsResult.Clear();

            CloseDialog(nameof(ApplyPostActivationSettingsView));
        }

        private void SetMissingLOOBKeyIfNeeded()
        {
            // Lazy filter that is re-evaluated on every enumeration, so rows moved to LoobkeyDone
            // drop out of later passes over it.
            var applicableResults = PostActivationSettingsResult.Where(result =>
                                                    result.PostActivationSettingsStepsResult == PostActivationSettingsStepsResult.Initial ||
                                                    result.PostActivationSettingsStepsResult == PostActivationSettingsStepsResult.LoobkeyFailed);

            if (applicableResults.Any(result => result.Processor.IsLOOBKeyMissing))
            {
                var setMissingLOOBKeyTasks = new List<Task>();
                // Counted before any task runs, as the baseline for the comparison after the wait.
                int missingLOOBKeyCount = applicableResults.Count(result => result.Processor.IsLOOBKeyMissing);

                foreach (var result in applicableResults)
                {
                    if (result.Processor.IsLOOBKeyMissing)
                    {
                        // Each task captures its own row. The token only keeps a task from
                        // starting if it is already canceled.
                        setMissingLOOBKeyTasks.Add(Task.Run(() => { result.Processor.SetMissingLOOBKey(); }, CancellationTokenSource.Token));
                    }
                }

                UtilityFunctions.WaitAll(setMissingLOOBKeyTasks.ToArray(), CancellationTokenSource).Wait();

                foreach (var result in applicableResults)
                {
                    // Judges the outcome by re-reading IsLOOBKeyMissing after the wait rather than
                    // from the task.
                    AddProcessorResult(result.Processor,
                        result.Processor.IsLOOBKeyMissing ? PostActivationSettingsStepsResult.LoobkeyFailed : PostActivationSettingsStepsResult.LoobkeyDone);
                }

                // Rows that succeeded are now LoobkeyDone and fall out of the filter, so this
                // counts only the keys still missing. For example, with 3 missing and 2 set, the
                // count is 1, which differs from 3, so the project is saved. With none set, 3
                // equals 3 and no save happens.
                if (applicableResults.Count(result => result.Processor.IsLOOBKeyMissing) != missingLOOBKeyCount)
                {
                    PublishSaveProjectEvent();
                }
            }
            else
            {
                // No applicable processor is missing a key, so every applicable row counts as done
                // without any call.
                foreach (var result in applicableResults)
                {
                    result.PostActivationSettingsStepsResult = PostActivationSettingsStepsResult.LoobkeyDone;
                }
            }
        }

        private void PublishSaveProjectEvent()
        {
            // Asks for the project to be saved through the SaveProject UI communication event.
            var ea = new UICommunicationEventArgs(UICommunicationType.SaveProject);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(ea);
        }

        private void CancelOperation()
        {
            if (cancellationTokenSource != null)
            {
                try
                {
                    // A token from a CancellationTokenSource always reports CanBeCanceled, so
                    // Cancel runs whenever a source exists.
                    if (cancellationTokenSource.Token.CanBeCanceled)
                    {
                        cancellationTokenSource.Cancel();
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
                finally
                {
                    // Disposal and reset run even if Cancel throws, so the next access to
                    // CancellationTokenSource creates a new source.
                    lock (lockObject)
                    {
                        cancellationTokenSource?.Dispose();
                        cancellationTokenSource = null;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Input for apply post activation settings
    /// </summary>
    public class PostActivationSettingsInput
    {
        /// <summary>
        /// list of processors
        /// </summary>
        public IEnumerable<ProcessorModelView> Processors { get; set; }

        /// <summary>
        /// The settings to apply
        /// </summary>
        public PostActivationSettingsToApply PostActivationSettingsToApply { get; set; }
    }

    /// <summary>
    /// Post activation setting for a processor
    /// </summary>
    public class PostActivationSettingResult : INotifyPropertyChanged
    {
        private PostActivationSettingsStepsResult postActivationSettingsStep;

        public PostActivationSettingResult(ProcessorModelView processor)
        {
            Processor = processor;
        }

        /// <summary>
        /// Current processor
        /// </summary>
        public ProcessorModelView Processor { get; private set; }

        /// <summary>
        /// True for every state except the two failure states, so Initial and the Done states all
        /// count as synced.
        /// </summary>
        public bool IsSyncedSuccessfully => postActivationSettingsStep is not PostActivationSettingsStepsResult.LoobkeyFailed and not PostActivationSettingsStepsResult.MasteDeviceListFailed;

        /// <summary>
        /// Apply post activation settings step status for a processor
        /// </summary>
        public PostActivationSettingsStepsResult PostActivationSettingsStepsResult
        {
            get => postActivationSettingsStep;
            set
            {
                if (postActivationSettingsStep != value)
                {
                    postActivationSettingsStep = value;
                    OnPropertyChanged(nameof(PostActivationSettingsStepsResult));
                    // IsSyncedSuccessfully is derived from the step state, so both properties are
                    // announced together.
                    OnPropertyChanged(nameof(IsSyncedSuccessfully));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
