/*
 * Written for the build: the project audit (Project.AuditProject), the DomainObjectEvaluator that
 * it runs and the command-line transfer tool report progress through this object, and 030, 033 and
 * 047 create and watch it, but the first commit declares it nowhere. Written from 007's callers:
 * the progress values the evaluator sets, the transfer phases, the pre-compile step report, and
 * the audit-results event whose handler answers whether the errors may be ignored. The members
 * that only 030, 033 and 047 name come with those parts: for 047's transfer and audit views, each
 * progress value raises PropertyChanged with a snapshot of them all, and the objects and systems
 * set are counted.
 */
using System;
using System.Collections.Generic;
using System.Threading;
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

        /// <summary>Raised after one of the progress values below changes, with a snapshot of them all (047's transfer and audit views).</summary>
        public event TransferStatusObjectPropertyChangedEventHandler? PropertyChanged;

        public delegate void TransferStatusObjectPropertyChangedEventHandler(object sender, TransferStatusObjectPropertyChangedEventArgs e);

        private int totalNumberOfObjectTypes;
        private int oneBasedIndexOfCurrentTransferObjectType;
        private TransferPhase currentTransferObjectTypeStatus;
        private ObjectType currentTransferObjectType;
        private int totalNumberOfObjectsOfCurentObjectType;
        private IDomainObject? currentTransferObject;
        private string? currentTransferCommand;
        private int totalNumberOfTables;
        private int oneBasedIndexOfCurrentTransferTable;
        private string? currentTransferTable;
        private string? currentTransferSystem;
        private int totalNumberOfSystems;

        public int TotalNumberOfObjectTypes { get => totalNumberOfObjectTypes; set => Set(ref totalNumberOfObjectTypes, value); }

        public int OneBasedIndexOfCurrentTransferObjectType { get => oneBasedIndexOfCurrentTransferObjectType; set => Set(ref oneBasedIndexOfCurrentTransferObjectType, value); }

        public TransferPhase CurrentTransferObjectTypeStatus { get => currentTransferObjectTypeStatus; set => Set(ref currentTransferObjectTypeStatus, value); }

        /// <summary>A new object type starts its objects' count again.</summary>
        public ObjectType CurrentTransferObjectType
        {
            get => currentTransferObjectType;
            set
            {
                OneBasedIndexOfCurrentTransferObject = 0;
                Set(ref currentTransferObjectType, value);
            }
        }

        public int TotalNumberOfObjectsOfCurentObjectType { get => totalNumberOfObjectsOfCurentObjectType; set => Set(ref totalNumberOfObjectsOfCurentObjectType, value); }

        /// <summary>Each object set is counted in OneBasedIndexOfCurrentTransferObject.</summary>
        public IDomainObject? CurrentTransferObject
        {
            get => currentTransferObject;
            set
            {
                OneBasedIndexOfCurrentTransferObject++;
                Set(ref currentTransferObject, value);
            }
        }

        /// <summary>The place of the current object among those of its type: counted as they are set.</summary>
        public int OneBasedIndexOfCurrentTransferObject { get; private set; }

        public string? CurrentTransferCommand { get => currentTransferCommand; set => Set(ref currentTransferCommand, value); }

        public string? CurrentTransferLogDisplay { get; set; }

        // What 065's ProcessorTransferFileTraverser reports while it writes the transfer database: the table being
        // written, how many there are, and a transferable object that is left out of it (047's transfer view lists it).
        public event EventHandler<NonTransferDataEventArgs>? NonTransferDataEvent;

        public int TotalNumberOfTables { get => totalNumberOfTables; set => Set(ref totalNumberOfTables, value); }

        public int OneBasedIndexOfCurrentTransferTable { get => oneBasedIndexOfCurrentTransferTable; set => Set(ref oneBasedIndexOfCurrentTransferTable, value); }

        public string? CurrentTransferTable { get => currentTransferTable; set => Set(ref currentTransferTable, value); }

        // named by 033's transfer managers: the system being transferred and how many there are, the command in
        // progress, a failed step (shown in the transfer log) and the start of the device upload report
        /// <summary>Each system set is counted in OneBasedIndexOfCurrentTransferSystem.</summary>
        public string? CurrentTransferSystem
        {
            get => currentTransferSystem;
            set
            {
                OneBasedIndexOfCurrentTransferSystem++;
                Set(ref currentTransferSystem, value);
            }
        }

        /// <summary>The place of the current system among those transferred: counted as they are set.</summary>
        public int OneBasedIndexOfCurrentTransferSystem { get; private set; }

        public int TotalNumberOfSystems { get => totalNumberOfSystems; set => Set(ref totalNumberOfSystems, value); }

        public event EventHandler? DeviceUploadSubscription;

        // 047's transfer view: asks the user whether to go on when the processor's persistent data cannot be extracted
        public event EventHandler? ExtractPersistentDataFailed;

        // 047's transfer view sets it once it has shown the command in progress, releasing whoever waits to run the next one
        public AutoResetEvent CurrentCommandExecuteWaitHandle { get; } = new AutoResetEvent(false);

        public void UpdateCurrentTransferCommand(string message)
        {
            CurrentTransferCommand = message;
        }

        public void UpdateFailureCommand(string message)
        {
            CurrentTransferLogDisplay = message;
        }

        private void Set<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            field = value;
            PropertyChanged?.Invoke(this, new TransferStatusObjectPropertyChangedEventArgs(propertyName, this));
        }

        public void RaiseDeviceUploadSubscriptionEvent()
        {
            DeviceUploadSubscription?.Invoke(this, EventArgs.Empty);
        }

        // 047's project sync ends the transfer's current command through this when a sync fails
        public event EventHandler? CurrentCommandFailed;

        public void RaiseCurrentCommandFailedEvent()
        {
            CurrentCommandFailed?.Invoke(this, EventArgs.Empty);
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

    /// <summary>
    /// Which progress value of a TransferStatusObject changed, with all of them as they stood then (the
    /// handlers run later, on the UI thread, so they read this snapshot, not the live object).
    /// </summary>
    public class TransferStatusObjectPropertyChangedEventArgs : EventArgs
    {
        public TransferStatusObjectPropertyChangedEventArgs(string propertyName, TransferStatusObject status)
        {
            PropertyName = propertyName;
            TotalNumberOfObjectTypes = status.TotalNumberOfObjectTypes;
            OneBasedIndexOfCurrentTransferObjectType = status.OneBasedIndexOfCurrentTransferObjectType;
            CurrentTransferPhase = status.CurrentTransferObjectTypeStatus;
            CurrentTransferObjectType = status.CurrentTransferObjectType;
            TotalNumberOfObjectsOfCurrentObjectType = status.TotalNumberOfObjectsOfCurentObjectType;
            OneBasedIndexOfCurrentTransferObject = status.OneBasedIndexOfCurrentTransferObject;
            CurrentTransferCommand = status.CurrentTransferCommand;
            TotalNumberOfTables = status.TotalNumberOfTables;
            OneBasedIndexOfCurrentTransferTable = status.OneBasedIndexOfCurrentTransferTable;
            CurrentTransferTable = status.CurrentTransferTable;
            TotalNumberOfSystems = status.TotalNumberOfSystems;
            OneBasedIndexOfCurrentTransferSystem = status.OneBasedIndexOfCurrentTransferSystem;
        }

        public string PropertyName { get; }

        public int TotalNumberOfObjectTypes { get; }

        public int OneBasedIndexOfCurrentTransferObjectType { get; }

        public TransferStatusObject.TransferPhase CurrentTransferPhase { get; }

        public ObjectType CurrentTransferObjectType { get; }

        public int TotalNumberOfObjectsOfCurrentObjectType { get; }

        public int OneBasedIndexOfCurrentTransferObject { get; }

        public string? CurrentTransferCommand { get; }

        public int TotalNumberOfTables { get; }

        public int OneBasedIndexOfCurrentTransferTable { get; }

        public string? CurrentTransferTable { get; }

        public int TotalNumberOfSystems { get; }

        public int OneBasedIndexOfCurrentTransferSystem { get; }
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
