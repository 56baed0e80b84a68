/*
 * Prepares processors for a design transfer and drives its stepped progress display. Processors
 * missing a LOOB key get it set in parallel on thread-pool tasks, and then a project save is
 * requested. Master device lists that differ from the design are pushed to selected, activated
 * processors. All progress updates share one bar value: a timer creeps it toward the current
 * stage's end, a count-based update maps finished items into the stage's weight, and a stepping
 * routine walks it to a target while refreshing the step text and the application progress bar on
 * the UI thread. TransferInputObject carries the processor systems and options for one transfer.
 */
namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows.Threading;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.NetworkFormatter;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.BelteVan;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.MoveSystemCluster;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.Services.Core.LAPFramework;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;

    public partial class TransferDetailsViewModel : OSUpgradeBase
    {
        delegate void MergeOnUIThreadDelegate(TransferState transferState, string errorMessage, TransferMessageType transferMessageType);
        delegate void MergeOnUIThreadOnCancelDelegate(ActivityTaskStatus activityTaskStatus);
        delegate void NoParameterDelegate();
        delegate void ParameterDelegate(CancellationTokenSource cancellationTokenSource);
        delegate void UpdateMajorProgressForComponentsHandler(uint totalComponents, uint componentsCompleted);
        delegate void UpdateStatusEventHandler(TransferStatusObject transferStatus, TransferStatusObjectPropertyChangedEventArgs properties);

        protected static readonly IBelridorI18NReaderInstance GUILanguageManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Builds a file-dialog filter of the form "description (*.pdf)|*.pdf", reading the
        /// description from the localized string table once, when the type is first used.
        /// </summary>
        private static readonly string pdfFilterString = VisualIdManager.GetManager().GetString(QuantumI18NStrings.PdfFileDescription) + " (*.pdf)|*.pdf";
        private static readonly string pdfFileExtension = ".pdf";

        private static ILogger<TransferDetailsViewModel> Log => BelridorLogging<TransferDetailsViewModel>.Log;

        /// <summary>
        /// Sets LOOB key for missing processors
        /// </summary>
        /// <param name="cancellationTokenSource"></param>
        private async void SetMissingLOOBKeyIfNeeded(CancellationTokenSource cancellationTokenSource)
        {
            List<ProcessorModelView> loobKeyMissingProcessors = GetProcessorsForTransfer().Where(
                processor => processor.IsLOOBKeyMissing).ToList();
            if (loobKeyMissingProcessors.Count > 0)
            {
                var setLOOBKeyTasks = new List<Task>();
                foreach (var processor in loobKeyMissingProcessors)
                {
                    // Checked before each task is queued. Cancellation returns here and stops
                    // further queuing, while tasks
                    // already started still receive the token through SetMissingLOOBKey.
                    if (cancellationTokenSource.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    setLOOBKeyTasks.Add(Task.Run(() => { processor.SetMissingLOOBKey(cancellationTokenSource.Token); }, new CancellationTokenSource().Token));
                }

                // Resumes only after every key task finishes, then publishes one SaveProject event
                // for the whole batch; when no processor is missing a key, neither step happens.
                // Because the method is async void, it returns to its caller at this await, so the
                // caller can't wait for the keys or catch later exceptions.
                await UtilityFunctions.WaitAll(setLOOBKeyTasks.ToArray(), new CancellationTokenSource());
                var propertyChangeArgs = new UICommunicationEventArgs(UICommunicationType.SaveProject);
                EventMessenger.PublishUICommunicationEvent(propertyChangeArgs);
            }
        }

        private void UpdateMasterDeviceListIfNeeded(CancellationTokenSource cancellationTokenSource)
        {
            // Only the first processor system in the transfer input is examined, and each
            // processor must be activated, valid for a master device list update and selected for
            // transfer.
            var workableOnlineRAProcessors = TransferInputObject.ProcessorSystemsToTransferTo.FirstOrDefault().ProcessorModelViewCollection.Where(
                proc => proc.IsActivated
                    && proc.IsValidForMasterDeviceListUpdate
                    && proc.IsSelectedForTransfer);

            var processorUpdateMasterDeviceListTaskPairs = new List<Tuple<ProcessorModelView, Task<LeapCommandResponseStatus>>>();
            foreach (var processor in workableOnlineRAProcessors)
            {
                cancellationTokenSource.Token.ThrowIfCancellationRequested();

                MasterDeviceList masterDeviceList =
                    processor.AssignedProcessorSystemModelView.GetMasterDeviceList(true, false);
                // The result is a nullable bool: true when the lists match, false when they
                // differ, and null when the comparison hit a communication error, as the log below
                // records; only false leads to an update.
                var match = processor.MatchProcAndGUIMasterDeviceList(masterDeviceList);

                if (match == null || match == false)
                {
                    if (match == false)
                    {
                        // The update starts here but is waited for only after the loop, so several
                        // processors update together and the log line below is written when the
                        // update begins.
                        Task<LeapCommandResponseStatus> processorUpdateMasterDeviceListTask = processor.UpdateMasterDeviceList(masterDeviceList, new CancellationTokenSource());
                        processorUpdateMasterDeviceListTaskPairs.Add(
                            Tuple.Create(processor, processorUpdateMasterDeviceListTask));


                        // Capture the log when Processor masterDeviceList is being updated. 
                        Log.LogInformation("Master device list is updated on the processor : {ProcessorIpAddress}", processor.IPAddress);
                    }
                    else
                    {
                        Log.LogInformation("Master device list not match for processor : {ProcessorIpAddress} because of communication error", processor.IPAddress);
                    }
                }
                else
                {
                    Log.LogInformation("Master device list is matching for the processor : {ProcessorIpAddress}", processor.IPAddress);
                }
            }

            var processorUpdateMasterDeviceListTasks = processorUpdateMasterDeviceListTaskPairs.Select(result => result.Item2).ToArray();
            // Blocks the calling thread until every started update has finished; with no updates
            // the array is empty and nothing is waited for.
            UtilityFunctions.WaitAll(processorUpdateMasterDeviceListTasks, new CancellationTokenSource()).Wait();

            if (processorUpdateMasterDeviceListTaskPairs.Any())
            {
                // After at least one update, the calling thread is blocked a further 60000 ms
                // unless some processor is connected remotely.
                if (!IsAnyProcessorConnectedRemotely())
                {
                    Task.Delay(60000).Wait();
                }
            }
        }

        internal void StartMajorProgressTimer()  //Timer To Increment Progress Bar gradually
        {
            if (MajorProgressBarCurrentValue < 100)
            {
                majorProgressTimer.Start();
            }
        }

        internal void StopMajorProgressTimer()
        {
            majorProgressTimer.Stop();
        }

        private void MajorProgressTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Each tick adds one Increment but keeps the bar strictly below the stage's end value:
            // with bar 48, Increment 1 and end 50, one tick gives 49 and later ticks leave it at
            // 49, since 50 is not below 50.
            double finalValue = Increment + MajorProgressBarCurrentValue;

            if (finalValue < stateEndValue)
            {
                MajorProgressBarCurrentValue = finalValue;
            }
        }

        private void UpdateMajorProgress(int current, int total)
        {
            // current * 1.0 forces double division: with start 20, weight 30 and 2 of 4 done, the
            // result is 20 + 30 × 0.5 = 35. The bar is only raised, so a timer that already passed
            // 35 keeps its value.
            var finalValue = stateStartValue + (CurrentMajorStepWeight * ((current * 1.0) / total));
            if (MajorProgressBarCurrentValue < finalValue)
            {
                MajorProgressBarCurrentValue = finalValue;
            }
        }

        private void IncrementMajorProgressBarCurrentValueGradually(double finalValue)
        {
            // Steps by Increment from the backing field while the remaining gap is at least one
            // Increment, then lands exactly on finalValue. From 10 with Increment 2 toward 15, it
            // sets 12, stops because 15 − 14 < 2, and then sets 15. Every step refreshes the text
            // and the application bar.
            double tempValue = Increment + majorProgressBarCurrentValue;

            while (finalValue - tempValue >= Increment)
            {
                SetMajorProgressBarValueAndUpdateText(tempValue);
                tempValue = Increment + majorProgressBarCurrentValue;
            }

            if (majorProgressBarCurrentValue != finalValue)
            {
                SetMajorProgressBarValueAndUpdateText(finalValue);
            }
        }

        private void SetMajorProgressBarValueAndUpdateText(double value)
        {
            majorProgressBarCurrentValue = value;
            var majorStepNumber = MajorStepInfo.Instance.GetMajorStepNumber(CurrentTransferState);

            // At zero the step text is cleared. At a nonzero value with step number zero, the
            // previous text is kept. Otherwise the text shows the step, the total number of steps
            // and the rounded percent, so 42.6 becomes 43.
            if (majorProgressBarCurrentValue != 0)
            {
                if (majorStepNumber != 0)
                {
                    MajorProgressBarText = languageManager.GetString(
                        GeneralI18NStrings.QuantumTransferStepPercentMessage,
                        majorStepNumber,
                        MajorStepInfo.Instance.GetTotalNumberOfMajorSteps(),
                        Math.Round(majorProgressBarCurrentValue));  //For progress bar
                }
            }
            else
            {
                MajorProgressBarText = string.Empty;
            }

            // For programming message
            string recentTransferActivityText = ActivityMessageCollection.Count > 0 ?
                " - " + ActivityMessageCollection[ActivityMessageCollection.Count - 1].Message :
                string.Empty;

            // Runs synchronously on the UI thread, so this method waits until the application bar
            // is updated; the cancellationTokenSource field's token is passed when the field is
            // set, otherwise CancellationToken.None.
            Dispatcher.Invoke(new Action(delegate
            {
                UpdateApplicationProgressBarForTransfer(
                    MajorProgressBarText + recentTransferActivityText,
                    MajorProgressBarCurrentValue);
            }), DispatcherPriority.Normal, cancellationTokenSource?.Token ?? CancellationToken.None);

            return;
        }

        private void UpdateApplicationProgressBarForTransfer(
            string text,
            double value)
        {
            ApplicationProgressBarForTransfer.Update(text, value);
        }
    }
    /// <summary>
    /// Holds the processor systems and options for one transfer. A new instance has
    /// ShouldTransferToDevices false, while Reset sets it to true, so the two starting states
    /// differ.
    /// </summary>
    public class TransferInputObject
    {
        public TransferInputObject()
        {
            ProcessorSystemsToTransferTo = new List<ProcessorSystemModelView>();
        }
        public List<ProcessorSystemModelView> ProcessorSystemsToTransferTo { get; set; }
        public NetworkWriterLoggingMode NetworkWriterLoggingMode { get; set; }
        public bool ShouldTransferToDevices { get; set; }
        public bool DisableVersionNumbers { get; set; }

        public void Reset()
        {
            // Empties the existing list in place, so any reference already held to it sees the
            // cleared list.
            ProcessorSystemsToTransferTo.Clear();
            NetworkWriterLoggingMode = NetworkWriterLoggingMode.None;
            ShouldTransferToDevices = true;
            DisableVersionNumbers = false;
        }
    }
}
