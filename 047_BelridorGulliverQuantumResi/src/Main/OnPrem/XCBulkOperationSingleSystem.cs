/*
 * Holds one row of the bulk dialog: a system cluster's id and display name, its run state, error
 * text and step progress. Every setter raises a property-changed notification so the bound row
 * redraws. The owning view model builds rows with State unset and sets State to InProgress before
 * the run. It then passes each incoming message to ApplyProgress, which only moves the step
 * fields, or to ApplyResult, which settles the row. The step fields keep their last values after
 * the final result, but the row template shows them only while State is InProgress.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.PlaceFirst.MessagePayload;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem
{
    /// <summary>
    /// Represents the result of a single system cluster within a bulk operation.
    /// </summary>
    public class XCBulkOperationSingleSystem : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Starting value of TotalSteps, so before any progress message arrives the step counter
        /// reads 0/7 and the bar is empty; the first progress message replaces both numbers.
        /// </summary>
        private const int DefaultTotalSteps = 7;

        private ActivityTaskStatus state;
        private string errorMessage;
        private int stepNumber;
        private int totalSteps = DefaultTotalSteps;
        /// <summary>
        /// Shown until the first progress message supplies a step message.
        /// </summary>
        private string stepMessage = "Starting...";

        #endregion

        #region Properties

        public string SystemClusterId { get; }
        public string DisplayName { get; }

        /// <summary>
        /// Whether this system streams per-step progress while it runs.
        /// </summary>
        public bool ReportsStepProgress { get; }

        public ActivityTaskStatus State
        {
            get => state;
            set
            {
                state = value;
                RaisePropertyChangedEventAsync(nameof(State));
            }
        }

        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                errorMessage = value;
                RaisePropertyChangedEventAsync(nameof(ErrorMessage));
            }
        }

        /// <summary>
        /// The upload step currently running for this system (0 while waiting to start, then 1..<see cref="TotalSteps"/>).
        /// </summary>
        public int StepNumber
        {
            get => stepNumber;
            private set
            {
                stepNumber = value;
                RaisePropertyChangedEventAsync(nameof(StepNumber));
            }
        }

        public int TotalSteps
        {
            get => totalSteps;
            private set
            {
                totalSteps = value;
                RaisePropertyChangedEventAsync(nameof(TotalSteps));
            }
        }

        public string StepMessage
        {
            get => stepMessage;
            private set
            {
                stepMessage = value;
                RaisePropertyChangedEventAsync(nameof(StepMessage));
            }
        }

        #endregion

        #region Constructor

        public XCBulkOperationSingleSystem(string systemClusterId, string displayName, bool reportsStepProgress = true)
        {
            SystemClusterId = systemClusterId;
            DisplayName = displayName;
            // Firmware-upgrade rows are built with false, all other rows with the default true.
            ReportsStepProgress = reportsStepProgress;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Applies an intermediate progress update for this system while its upload is still running.
        /// </summary>
        public void ApplyProgress(XCBulkOperationSystemResult progress)
        {
            // Copies the three step values exactly as sent, with no check that StepNumber stays
            // within 1..TotalSteps. State is left alone, so a progress message never ends a row;
            // for example, step 3 of 7 draws the counter as 3/7.
            StepNumber = progress.StepNumber;
            TotalSteps = progress.TotalSteps;
            StepMessage = progress.StepMessage;
        }

        public void ApplyResult(XCBulkOperationSystemResult result)
        {
            // Replaced even when the result carries null, so any earlier text is cleared.
            ErrorMessage = result.ErrorMessage;
            // Any result without Success counts as Failed; there is no third outcome.
            State = result.Success ? ActivityTaskStatus.Succeeded : ActivityTaskStatus.Failed;
        }

        #endregion
    }
}
