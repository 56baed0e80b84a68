/*
 * Pings the activated processors of a processor system and records which systems answered,
 * reporting progress as activity messages and a progress bar. PingSystems attaches a
 * FirmwareRevStatus listener to each processor and then calls the domain model's ping. Each change
 * the listener sees goes to UpdateProcessorCommunicationStatus, which counts the processor, marks
 * its system online or logs a failure, and moves the bar forward. Afterwards the listeners are
 * removed, the system-to-state map is published as a UI event, and the overall message is closed
 * as success or failure. Each PingSystems call resets the shared counters and the map, so calls
 * must not overlap. Initialize must run first, because it creates the progress timer.
 */
using System.Windows.Threading;
using System.Threading;
using System.Timers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ProcessorCommunicationBase : ProcessorSystemAwareViewModelBase
    {
        /// <summary>
        /// Maps each processor system to null when undecided, or to a true or false result.
        /// AddToProcessorSystemToStateDictionary never replaces a stored false.
        /// </summary>
        protected ConcurrentDictionary<ProcessorSystemModelView, bool?> processorSystemToStateDictionary = new ConcurrentDictionary<ProcessorSystemModelView, bool?>();
        int transferWarningCount;
        /// <summary>
        /// Set to true when the processor passed to PingSystems(ProcessorModelView) answers.
        /// PingSystems does not reset it.
        /// </summary>
        protected bool selectedProcessorResponding;
        /// <summary>
        /// Counts every processor in the system, activated or not, and is the divisor for the
        /// percentage on the overall message.
        /// </summary>
        protected int totalNumberOfProcessors;
        protected string textValidatingProcessors;
        /// <summary>
        /// Number of FirmwareRevStatus changes handled so far in the current ping.
        /// </summary>
        protected int currentProcessorIndex;
        protected bool isOsUpgradeAvailable;

        /// <summary>
        /// Processor whose answer sets selectedProcessorResponding. Only the ProcessorModelView
        /// overload of PingSystems assigns it.
        /// </summary>
        ProcessorModelView selectedProcessorModelView;
        /// <summary>
        /// Summary entry for the current ping. Failure lines are inserted at its index, and the
        /// success and failure methods fill it in, so it must be set before either runs.
        /// </summary>
        protected ActivityMessage overallProcessorCommunicationMessage;
        ProcessorSystemModelView processorSystem;

        //Constants
        protected const int ProgressBarMaxValue = 100;
        protected const int ProgressBarMidValue = 50;
        /// <summary>
        /// Interval in milliseconds for System.Timers.Timer, so the timer ticks every 10 seconds.
        /// </summary>
        private const double ProgressUpdateInterval = 10 * 1000.0;
        string progressBarText;
        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so ProgressTimer_Elapsed changes the bar off
        /// the UI thread.
        /// </summary>
        protected Timer progressTimer;
        private double progressBarCurrentValue;
        /// <summary>
        /// Divisor for Increment. The value -1 makes the step exactly 1.0.
        /// </summary>
        protected int totalSteps;
        /// <summary>
        /// Range of the current state in bar units. The timer never moves the bar to stateEndValue
        /// or beyond it.
        /// </summary>
        protected double stateStartValue;
        protected double stateEndValue;
        protected int currentStepWeight;
        private ObservableCollection<ActivityMessage> activityMessageCollection;

        private delegate void NoParameterDelegate();

        protected bool IsOSUpgradeAvailable
        {
            get { return isOsUpgradeAvailable; }
            private set { isOsUpgradeAvailable = value; }
        }

        /// <summary>
        /// Zero resets the bar at once without touching the timer. Any other new value stops the
        /// timer, steps the bar up to that value, and starts the timer again, so the 10-second
        /// ticks count from the last real update.
        /// </summary>
        public double ProgressBarCurrentValue
        {
            get { return progressBarCurrentValue; }
            set
            {
                if (progressBarCurrentValue != value)
                {
                    if (value == 0)
                    {
                        SetProgressBarValueAndUpdateText(value);
                    }
                    else
                    {
                        StopProgressTimer();
                        IncrementProgressBarCurrentValueGradually(value);
                        StartProgressTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Bar units added per timer tick. For example, a step weight of 50 over 4 steps gives
        /// 12.5.
        /// </summary>
        private double Increment
        {
            get
            {
                if (totalSteps == -1)
                    return 1.0;

                return 1.0 * currentStepWeight / totalSteps;
            }
        }

        /// <summary>
        /// Only creates the timer; it starts on the first nonzero ProgressBarCurrentValue.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            textValidatingProcessors = VisualIdManager.GetManager().GetString(I18NStringKey.ProcessorSelectionView_ValidatingProcessors);

            progressTimer = new Timer(ProgressUpdateInterval);
            progressTimer.Elapsed += ProgressTimer_Elapsed;
        }


        /// <summary>
        /// The setter raises a change for LastTransferSummaryText, not for this property, so
        /// bindings to the summary text refresh.
        /// </summary>
        public int TransferWarningCount
        {
            get
            {
                return transferWarningCount;
            }
            set
            {
                transferWarningCount = value;
                OnPropertyChanged("LastTransferSummaryText");
            }
        }

        internal ActivityMessage LastMajorActivityTransferMessage { get; set; }

        internal ActivityMessage LastMajorActivityMessage { get; set; }

        /// <summary>
        /// Created on first access, so every logging method can add to it without a null check.
        /// </summary>
        public ObservableCollection<ActivityMessage> ActivityMessageCollection
        {
            get
            {
                if (activityMessageCollection == null)
                {
                    activityMessageCollection = new ObservableCollection<ActivityMessage>();
                }

                return activityMessageCollection;
            }
        }

        internal ActivityMessage LastCommandActivityMessage { get; set; }

        /// <summary>
        /// When called off the dispatcher's thread, it posts itself there and returns before the
        /// message is updated. The message is then filled as finished at 100 with the current time.
        /// </summary>
        protected void LogProcessorCommunicationFailure()
        {
            if (Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                this.Dispatcher.BeginInvoke(new NoParameterDelegate(LogProcessorCommunicationFailure), new object[] { });
                return;
            }
            overallProcessorCommunicationMessage.ProgressBarValue = ProgressBarMaxValue;
            overallProcessorCommunicationMessage.TimeStamp = DateTime.Now.ToLongTimeString();
            overallProcessorCommunicationMessage.TaskStatus = ActivityTaskStatus.Failed;
            overallProcessorCommunicationMessage.Message = VisualIdManager.GetManager().GetString(I18NStringKey.ActivityMessage_ValidateProcessorFailure, this.textValidatingProcessors);
        }

        /// <summary>
        /// Pings the system assigned to the given processor. It returns NotResponding, and logs
        /// failure, when no system is assigned.
        /// </summary>
        protected ProcessorsResponse PingSystems(ProcessorModelView processorModelView)
        {
            textValidatingProcessors = VisualIdManager.GetManager().GetString(I18NStringKey.ProcessorSelectionView_ValidatingProcessors);
            // The overall message starts at 0 with an empty timestamp; the counting and the
            // success or failure methods update it later.
            overallProcessorCommunicationMessage = LogMajorActivity(textValidatingProcessors, 0, string.Empty);
            var processorResponse = new ProcessorsResponse(DeviceResponseStateEnum.NotResponding);
            this.processorSystem = processorModelView.AssignedProcessorSystemModelView;
            if (this.processorSystem != null)
            {
                selectedProcessorModelView = processorModelView;
                // Resets all per-ping state before any listener can fire, so counts and the map
                // describe only this ping.
                currentProcessorIndex = 0;
                totalNumberOfProcessors = 0;
                this.processorSystemToStateDictionary.Clear();
                isOsUpgradeAvailable = false;
                foreach (var currentProcessor in this.processorSystem.ProcessorModelViewCollection)
                {
                    totalNumberOfProcessors++;
                    var firmwareResponse = currentProcessor.FirmwareRevStatus;
                    // Removing before adding keeps a processor from ever holding two copies of the
                    // listener.
                    RemovePropertyChangeListener(currentProcessor, processor_PropertyChanged);
                    AddPropertyChangeListener(currentProcessor, processor_PropertyChanged);
                }
                // One progress step per processor.
                totalSteps = totalNumberOfProcessors;
                // FirmwareRevStatus changes raised during this call reach
                // processor_PropertyChanged. The listeners are removed right after, so later
                // changes are not counted.
                processorResponse = PingSelectedSystems();
                foreach (var currentProcessor in this.processorSystem.ProcessorModelViewCollection)
                {
                    RemovePropertyChangeListener(currentProcessor, processor_PropertyChanged);
                }
                PublishProcessorSystemToStateDictionary();
                if (processorResponse.ProcessorResponseStateEnum == DeviceResponseStateEnum.NotResponding)
                {
                    LogProcessorCommunicationFailure();
                }
                else
                {
                    LogProcessorValidationSuccess();
                }
                // Clears the log and sets the bar straight to zero once the results are recorded.
                ActivityMessageCollection.Clear();
                ProgressBarCurrentValue = 0;
                // The upgrade event is skipped for an Invalid response even when an upgrade is
                // flagged.
                if (isOsUpgradeAvailable == true
                    && processorResponse.ProcessorResponseStateEnum != DeviceResponseStateEnum.Invalid)
                {
                    PublishOSUpgradeEvent(ActivityState.Required);
                }
            }
            else
            {
                LogProcessorCommunicationFailure();
            }
            return processorResponse;
        }

        protected void LogProcessorValidationSuccess()
        {
            if (Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                Dispatcher.BeginInvoke(new NoParameterDelegate(LogProcessorValidationSuccess), new object[] { });
                return;
            }
            overallProcessorCommunicationMessage.ProgressBarValue = ProgressBarMaxValue;
            overallProcessorCommunicationMessage.TimeStamp = DateTime.Now.ToLongTimeString();
            overallProcessorCommunicationMessage.TaskStatus = ActivityTaskStatus.Succeeded;
            overallProcessorCommunicationMessage.Message = ViewModelBase.languageManager.GetString(I18NStringKey.ActivityMessage_ValidateProcessorSuccess, this.textValidatingProcessors);
        }

        /// <summary>
        /// Fail and Cancel fill the bar to 100 before the event is published, so the bar does not
        /// stop part way.
        /// </summary>
        protected void PublishOSUpgradeEvent(ActivityState activityState)
        {
            if (activityState == ActivityState.Fail || activityState == ActivityState.Cancel)
            {
                ProgressBarCurrentValue = 100;
            }
            var uiProcessorFirmwareUpgradeCommunicationEventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ProcessorFirmwareUpgrade, activityState);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiProcessorFirmwareUpgradeCommunicationEventArgs);
        }

        /// <summary>
        /// selectedSystem must not be null, because its processor collection is read without a
        /// check. Unlike the processor overload, this one adds two finished lines first and leaves
        /// selectedProcessorModelView, the log and the bar as they are.
        /// </summary>
        protected ProcessorsResponse PingSystems(ProcessorSystemModelView selectedSystem)
        {
            LogMajorActivity(VisualIdManager.GetManager().GetString(I18NStringKey.UIStrings_Success), ProgressBarMaxValue, ActivityTaskStatus.Succeeded);

            LogMajorActivity(VisualIdManager.GetManager().GetString(I18NStringKey.UIStrings_ValidatingProcessor, this.textValidatingProcessors), ProgressBarMaxValue, ActivityTaskStatus.Succeeded);
            overallProcessorCommunicationMessage = LogMajorActivity(textValidatingProcessors, 0, string.Empty);
            var processorResponse = new ProcessorsResponse(DeviceResponseStateEnum.NotResponding);
            this.processorSystem = selectedSystem;
            currentProcessorIndex = 0;
            totalNumberOfProcessors = 0;
            this.processorSystemToStateDictionary.Clear();
            isOsUpgradeAvailable = false;
            foreach (var currentProcessor in this.processorSystem.ProcessorModelViewCollection)
            {
                totalNumberOfProcessors++;
                var firmwareResponse = currentProcessor.FirmwareRevStatus;
                RemovePropertyChangeListener(currentProcessor, processor_PropertyChanged);
                AddPropertyChangeListener(currentProcessor, processor_PropertyChanged);
            }
            totalSteps = totalNumberOfProcessors;
            processorResponse = PingSelectedSystems();
            foreach (var currentProcessor in this.processorSystem.ProcessorModelViewCollection)
            {
                RemovePropertyChangeListener(currentProcessor, processor_PropertyChanged);
            }
            PublishProcessorSystemToStateDictionary();
            if (processorResponse.ProcessorResponseStateEnum == DeviceResponseStateEnum.NotResponding)
            {
                LogProcessorCommunicationFailure();
            }
            else
            {
                // For an Invalid response neither result method runs, so the overall message stays
                // at 0 and in progress.
                if (processorResponse.ProcessorResponseStateEnum != DeviceResponseStateEnum.Invalid)
                {
                    LogProcessorValidationSuccess();
                }
            }

            return processorResponse;
        }

        /// <summary>
        /// Pings the systems one at a time. Dictionary.Add throws ArgumentException if a system
        /// appears twice. Each call clears the shared map, so every published event covers a single
        /// system.
        /// </summary>
        protected Dictionary<ProcessorSystemModelView, ProcessorsResponse> PingSystems(IEnumerable<ProcessorSystemModelView> processorSystemCollection)
        {

            Dictionary<ProcessorSystemModelView, ProcessorsResponse> processorSystemResponsePairDictionary = new Dictionary<ProcessorSystemModelView, ProcessorsResponse>();
            foreach (var currentProcessorSystem in processorSystemCollection)
            {
                processorSystemResponsePairDictionary.Add(currentProcessorSystem, PingSystems(currentProcessorSystem));
            }
            return processorSystemResponsePairDictionary;
        }

        /// <summary>
        /// Only FirmwareRevStatus changes count as a processor answering.
        /// </summary>
        void processor_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "FirmwareRevStatus")
            {
                UpdateProcessorCommunicationStatus(eventArgs.Sender as ProcessorModelView);
            }
        }
        protected delegate void ProcessorRuntimePropertyChangeHandler(ProcessorModelView processorModelView);
        protected void UpdateProcessorCommunicationStatus(ProcessorModelView processorModelView)
        {
            if (!Dispatcher.CurrentDispatcher.Thread.IsBackground && Dispatcher.CurrentDispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(new ProcessorRuntimePropertyChangeHandler(UpdateProcessorCommunicationStatus), new object[] { processorModelView });
                return;
            }
            // The count rises for every reported processor, whether it answered or not.
            currentProcessorIndex++;
            // Integer division: 3 of 4 processors gives 75, and 1 of 3 gives 33.
            overallProcessorCommunicationMessage.ProgressBarValue = (currentProcessorIndex * ProgressBarMaxValue) / totalNumberOfProcessors;
            var processorSystemModelView = processorModelView.AssignedProcessorSystemModelView;
            string responseMessage = string.Empty;
            // Failure lines are inserted at this index, above the overall message, which moves
            // down one place each time. The overall message must still be in the collection, since
            // IndexOf then returns -1 and Insert throws.
            int majorMessageIndex = ActivityMessageCollection.IndexOf(overallProcessorCommunicationMessage);

            if (IsResponding(processorModelView))
            {
                if (processorModelView == selectedProcessorModelView)
                {
                    selectedProcessorResponding = true;
                }
                // One answering processor is enough to mark its whole system online, unless the
                // system is already stored as false.
                AddToProcessorSystemToStateDictionary(processorSystemModelView, true);
                if (processorModelView.FirmwareRevStatus != null && processorModelView.FirmwareRevStatus.IsFirmwareUpgradeAvailable)
                {
                    isOsUpgradeAvailable = true;
                }
            }
            else
            {
                responseMessage = VisualIdManager.GetManager().GetString(I18NStringKey.UIStrings_ProcessorNotResponding, processorSystemModelView.Name, processorModelView.ParentModelView.Name, processorModelView.ProcessorName);
                this.LogMajorActivity(responseMessage, ProgressBarMaxValue, majorMessageIndex, ActivityTaskStatus.Failed);
            }
            // Moves the bar only forward, from stateStartValue by this fraction of
            // currentStepWeight.
            UpdateProgress(currentProcessorIndex, totalNumberOfProcessors);
        }

        /// <summary>
        /// Method to determine if the processor is responding
        /// </summary>
        /// <param name="processor">Processor object</param>
        /// <returns>TRUE -> Processor is responding else FALSE</returns>
        internal virtual bool IsResponding(ProcessorModelView processor)
        {
            // Subclasses can override this to use a different test for an answer.
            return processor.FirmwareRevStatus != null;
        }

        private ProcessorsResponse PingSelectedSystems()
        {
            List<ProcessorModelView> runtimeDevices = new List<ProcessorModelView>();

            // Only activated processors are pinged, although totalNumberOfProcessors counts them
            // all.
            foreach (var currentProcessor in this.processorSystem.ProcessorModelViewCollection)
            {
                if (currentProcessor.IsActivated)
                    runtimeDevices.Add(currentProcessor);
            }

            return ProjectModelView.GetInstance.DomainModelView.PingWithResponseState(runtimeDevices);
        }

        /// <summary>
        /// Add the Processor System responses. Reasons:
        /// 1. There may be more than one processor using the same system
        /// 2. If any processor responds, system is considered online for image
        /// </summary>
        /// <param name="processorSystemModelView">Processor system object</param>
        /// <param name="value">True if online, False offline, Null --> processor responding status not determined</param>
        internal void AddToProcessorSystemToStateDictionary(ProcessorSystemModelView processorSystemModelView, bool? value)
        {
            // Example: absent, then added with the value; stored null or true, then replaced;
            // stored false, then kept.
            if (this.processorSystemToStateDictionary.ContainsKey(processorSystemModelView))
            {
                if (processorSystemToStateDictionary[processorSystemModelView] != false)
                {
                    processorSystemToStateDictionary[processorSystemModelView] = value;
                }
            }
            else
            {
                processorSystemToStateDictionary.TryAdd(processorSystemModelView, value);
            }
        }

        /// <summary>
        /// To publish the processor system to state mapping dictionary
        /// </summary>
        internal void PublishProcessorSystemToStateDictionary()
        {
            if (Dispatcher.CurrentDispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(new NoParameterDelegate(PublishProcessorSystemToStateDictionary), new object[] { });
                return;
            }

            // Nothing is published for an empty map. The event carries the same dictionary
            // instance that the next ping clears.
            if (processorSystemToStateDictionary.Count > 0)
            {
                var publishProcessorSystemToStateDictionaryEventArgs = new UICommunicationEventArgs(
                UIContext,
                QuantumResiUICommunicationType.PublishProcessorSystemImageInformation,
                processorSystemToStateDictionary);

                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(publishProcessorSystemToStateDictionaryEventArgs);
            }
        }

        /// <summary>
        /// Method to mark the start of a state in the progress bar
        /// </summary>
        /// <param name="StepWeight">Weight of the state in the progress bar</param>
        protected void OnCurrentStateBegin(int StepWeight)
        {
            // Example: the bar at 20 with a weight of 30 gives a range of 20 to 50 for the timer.
            this.stateStartValue = ProgressBarCurrentValue;
            this.stateEndValue = ProgressBarCurrentValue + StepWeight;
        }

        protected ActivityMessage LogMajorActivity(string message, double progressBarValue)
        {
            return LogMajorActivity(message, progressBarValue, ActivityTaskStatus.InProgress);
        }

        private delegate ActivityMessage LogMajorActivityDelegate(string message, double progressBarValue, ActivityTaskStatus taskStatus);

        /// <summary>
        /// Re-dispatch happens only when the dispatcher's thread is a foreground thread other than
        /// the caller. A Warning status also increments TransferWarningCount.
        /// </summary>
        protected ActivityMessage LogMajorActivity(string message, double progressBarValue, ActivityTaskStatus taskStatus)
        {
            if (!Dispatcher.Thread.IsBackground && Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                var r = this.Dispatcher.BeginInvoke(new LogMajorActivityDelegate(LogMajorActivity), new object[] { message, progressBarValue, taskStatus });
                return r.Result as ActivityMessage;
            }
            var activityMessage = new ActivityMessage(message, progressBarValue);
            activityMessage.TaskStatus = taskStatus;
            if (taskStatus == ActivityTaskStatus.Warning)
            {
                TransferWarningCount++;
            }
            LastMajorActivityTransferMessage = activityMessage;
            ActivityMessageCollection.Add(activityMessage);
            return activityMessage;
        }

        /// <summary>
        /// Unlike the status overload, this one never re-dispatches and never counts warnings. An
        /// empty dateTimeString leaves the timestamp blank until it is filled later.
        /// </summary>
        protected ActivityMessage LogMajorActivity(string message, double progressBarValue, string dateTimeString)
        {
            var activityMessage = new ActivityMessage(message, progressBarValue);
            activityMessage.TaskStatus = ActivityTaskStatus.InProgress;
            activityMessage.TimeStamp = dateTimeString;
            LastMajorActivityTransferMessage = activityMessage;
            ActivityMessageCollection.Add(activityMessage);
            return activityMessage;
        }

        protected ActivityMessage LogMajorActivity(string message, double progressBarValue, int index)
        {
            return LogMajorActivity(message, progressBarValue, index, ActivityTaskStatus.InProgress);
        }

        /// <summary>
        /// index must lie between 0 and Count, or Insert throws. The new entry also becomes
        /// LastMajorActivityTransferMessage.
        /// </summary>
        protected ActivityMessage LogMajorActivity(string message, double progressBarValue, int index, ActivityTaskStatus taskStatus)
        {
            var activityMessage = new ActivityMessage(message, progressBarValue);
            activityMessage.TaskStatus = taskStatus;
            LastMajorActivityTransferMessage = activityMessage;
            ActivityMessageCollection.Insert(index, activityMessage);
            if (taskStatus == ActivityTaskStatus.Warning)
            {
                TransferWarningCount++;
            }

            return activityMessage;
        }

        /// <summary>
        /// Logs a finished one-line entry with a full bar and a blank timestamp. Unlike the other
        /// overloads, it does not change LastMajorActivityTransferMessage.
        /// </summary>
        protected ActivityMessage LogMajorActivity(string message, ActivityTaskStatus activityTaskStatus = ActivityTaskStatus.Succeeded)
        {
            if (!Dispatcher.Thread.IsBackground && Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                var r = this.Dispatcher.BeginInvoke(new Func<string, ActivityTaskStatus, ActivityMessage>(this.LogMajorActivity), new object[] { message, activityTaskStatus });
                return r.Result as ActivityMessage;
            }
            var activityMessage = new ActivityMessage(message);
            activityMessage.TimeStamp = string.Empty;
            activityMessage.ProgressBarValue = ProgressBarMaxValue;
            activityMessage.TaskStatus = activityTaskStatus;
            ActivityMessageCollection.Add(activityMessage);
            return activityMessage;
        }

        /// <summary>
        /// Off the dispatcher's thread, the stamp is posted there asynchronously, so it may appear
        /// after this method returns.
        /// </summary>
        protected void UpdateActivityMessageTime(ActivityMessage activityMessage)
        {
            if (!Dispatcher.Thread.IsBackground && Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                this.Dispatcher.BeginInvoke(() => { this.UpdateActivityMessageTime(activityMessage); });
                return;
            }
            activityMessage.TimeStamp = DateTime.Now.ToLongTimeString();
        }

        /// <summary>
        /// Records the entry as LastMajorActivityMessage rather than as the transfer message.
        /// </summary>
        private void LogCommand(string message, double progressBarValue)
        {
            var activityMessage = new ActivityMessage(message, progressBarValue);
            activityMessage.TaskStatus = ActivityTaskStatus.InProgress;
            LastMajorActivityMessage = activityMessage;
            ActivityMessageCollection.Add(activityMessage);
        }

        /// <summary>
        /// Needs the timer that Initialize or StopProgressTimer creates.
        /// </summary>
        internal void StartProgressTimer()
        {
            progressTimer.Start();
        }

        private delegate void UpdateProgressForComponentsHandler(int totalComponents, int componentsCompleted);

        /// <summary>
        /// Stops the progress bar timer
        /// </summary>
        internal void StopProgressTimer()
        {
            // Creates the timer on demand, so stopping is allowed before Initialize. Removing the
            // handler before adding it keeps it from being attached twice.
            if (this.progressTimer == null)
            {
                progressTimer = new Timer(ProgressUpdateInterval);
                progressTimer.Elapsed -= ProgressTimer_Elapsed;
                progressTimer.Elapsed += ProgressTimer_Elapsed;
            }
            progressTimer.Stop();
        }

        /// <summary>
        /// Example: end at 50, bar at 45, step 2.5 gives 47.5. The next tick would reach 50, so the
        /// bar stays put until real progress arrives.
        /// </summary>
        void ProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var newValue = Increment + ProgressBarCurrentValue;
            if (newValue < stateEndValue)
                ProgressBarCurrentValue = newValue;
        }

        protected void UpdateProgress(int current, int total)
        {
            // Example: start 20, weight 40, 3 of 4 done gives 20 + 40 × 0.75 = 50.
            double newValue = stateStartValue + currentStepWeight * ((current * 1.0) / total);

            if (ProgressBarCurrentValue < newValue)
                ProgressBarCurrentValue = newValue;
        }

        /// <summary>
        /// Increments the Progress Bar value gradually till the final value is reached.
        /// </summary>
        /// <param name="finalValue">The number till which the progress bar must go to</param>
        private void IncrementProgressBarCurrentValueGradually(double finalValue)
        {
            for (var nextValue = Increment + this.ProgressBarCurrentValue;
                (finalValue - nextValue) >= Increment;
                nextValue = Increment + ProgressBarCurrentValue)
            {
                SetProgressBarValueAndUpdateText(nextValue);
            }
            // Guarantees the bar finishes exactly on finalValue.
            if (ProgressBarCurrentValue != finalValue)
                SetProgressBarValueAndUpdateText(finalValue);
        }

        /// <summary>
        /// Writes the backing field directly, so the timer logic in the setter is skipped. The text
        /// is built from the processor totals and the rounded value, where Math.Round turns 12.5
        /// into 12. A value of zero clears the text.
        /// </summary>
        private void SetProgressBarValueAndUpdateText(double value)
        {
            progressBarCurrentValue = value;
            RaisePropertyChangedEvent("ProgressBarCurrentValue");
            if (ProgressBarCurrentValue != 0)
            {
                progressBarText = VisualIdManager.GetManager().GetString(I18NStringKey.ProcessorSelectionView_ProgressBarText,
                   this.totalNumberOfProcessors.ToString(), this.currentProcessorIndex.ToString(), Math.Round(ProgressBarCurrentValue));
            }
            else
            {
                progressBarText = string.Empty;
            }
        }
    }
}
