/*
 * Written for the build: the project audit (Project.AuditProject), the DomainObjectEvaluator that
 * it runs and the command-line transfer tool report progress through this object, and 030, 033 and
 * 047 create and watch it, but the first commit declares it nowhere. Written from 007's callers:
 * the progress values the evaluator sets, the transfer phases, the pre-compile step report, and
 * the audit-results event whose handler answers whether the errors may be ignored. The members
 * that only 030, 033 and 047 name come with those parts.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.BusinessRules;

namespace Belridor.Gulliver.DomainObjects.NetworkFormatter
{
    /// <summary>The state of a transfer or audit in progress, shared with whoever shows it.</summary>
    public class TransferStatusObject
    {
        /// <summary>The steps of a transfer, as the callers name them.</summary>
        public enum TransferPhase
        {
            Idle,
            Compile,
            InComp,
            WriteStaticData,
            WriteTransferFiles,
            ExtractTransferFiles,
            ExecutingTransfer,
            ComponentTransfer,
            FinallizeTransfer,
            WaitForProcessorReboot,
            PostTransfer,
            SummaryStep
        }

        /// <summary>Which counter a pre-compile step report advances.</summary>
        public enum PreCompileStepProgressType
        {
            Compiler,
            StepsWithinCompiler
        }

        /// <summary>Raised for each pre-compile step: the counter, the step number, its description and the step count.</summary>
        public event Action<PreCompileStepProgressType, int, string, int>? PreCompileStepChanged;

        /// <summary>Raised when the audit finds objects with broken rules; the handler answers whether they may be ignored.</summary>
        public event AuditResultsEventHandler? AuditResults;

        public int TotalNumberOfObjectTypes { get; set; }

        public int OneBasedIndexOfCurrentTransferObjectType { get; set; }

        public TransferPhase CurrentTransferObjectTypeStatus { get; set; }

        public ObjectType CurrentTransferObjectType { get; set; }

        public int TotalNumberOfObjectsOfCurentObjectType { get; set; }

        public IDomainObject? CurrentTransferObject { get; set; }

        public string? CurrentTransferCommand { get; set; }

        public string? CurrentTransferLogDisplay { get; set; }

        // What 065's ProcessorTransferFileTraverser reports while it writes the transfer database: the table being
        // written, how many there are, and a transferable object that is left out of it (047's transfer view lists it).
        public event EventHandler<NonTransferDataEventArgs>? NonTransferDataEvent;

        public int TotalNumberOfTables { get; set; }

        public int OneBasedIndexOfCurrentTransferTable { get; set; }

        public string? CurrentTransferTable { get; set; }

        // named by 033's transfer managers: the system being transferred and how many there are, the command in
        // progress, a failed step (shown in the transfer log) and the start of the device upload report
        public string? CurrentTransferSystem { get; set; }

        public int TotalNumberOfSystems { get; set; }

        public event EventHandler? DeviceUploadSubscription;

        public void UpdateCurrentTransferCommand(string message)
        {
            CurrentTransferCommand = message;
        }

        public void UpdateFailureCommand(string message)
        {
            CurrentTransferLogDisplay = message;
        }

        public void RaiseDeviceUploadSubscriptionEvent()
        {
            DeviceUploadSubscription?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseNonTransferDataEvent(string message)
        {
            NonTransferDataEvent?.Invoke(this, new NonTransferDataEventArgs(message));
        }

        public void RaisePreCompileStepChangedEvent(PreCompileStepProgressType progressType, int currentStep, string stepDescription, int totalSteps)
        {
            PreCompileStepChanged?.Invoke(progressType, currentStep, stepDescription, totalSteps);
        }

        /// <summary>
        /// Hands the objects with audit errors to the handler and returns its answer; with no
        /// handler nobody is asked and nothing is checked, so the errors are ignored (as the
        /// command-line transfer tool relies on for products it attaches no handler for).
        /// </summary>
        public bool RaiseAuditResultsEvent(Dictionary<DomainObjectBase, string> domainObjectsWithAuditErrors)
        {
            AuditResultsEventHandler? handler = AuditResults;
            return handler == null || handler(this, new AuditResultsEventArgs(domainObjectsWithAuditErrors));
        }
    }

    /// <summary>The message of a non-transfer-data warning: "parent type, parent name > object type, object name".</summary>
    public class NonTransferDataEventArgs : EventArgs
    {
        public NonTransferDataEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
