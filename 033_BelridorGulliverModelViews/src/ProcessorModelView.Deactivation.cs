/*
 * Members of ProcessorModelView and ProcessorSystemModelView that 047 reads and the first commit does
 * not declare, written from their callers (ActivateProcessorsRightViewModel.ApplySettings and .ActivationCommands). A processor
 * migrated to another keeps the migration task's id and the records of the processors assigned in it;
 * nothing in the first commit creates such a record, so the collection stays empty and the migration
 * branch of the deactivation stays dormant. ActivationMode: the first commit names no type nor value
 * for it; it is held as a string, unset until a screen sets it, and the apply of a system's
 * settings copies the system's onto its processors (inferred).
 */
using System;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    public partial class ProcessorModelView
    {
        /// <summary>Id of the migration task this processor was part of (empty when none).</summary>
        public Guid AssociatedTaskExecutionGuid { get; set; }

        /// <summary>The processors assigned in the migration tasks this processor was part of.</summary>
        public ObservableCollection<AssignedProcessors> AssociatedProcessorCollection { get; } = new ObservableCollection<AssignedProcessors>();

        /// <summary>The processor as it stood before a deactivation that may be rolled back.</summary>
        public ProcessorModelView ProcessorModelViewBeforeDeactivation { get; set; }

        /// <summary>The processor's activation mode, as its system's (see the file comment).</summary>
        public string ActivationMode { get; set; }

        /// <summary>Raised when communication with the processor was lost (a deactivation cancelled midway).</summary>
        public event EventHandler ProcessorCommunicationLost;

        public void RaiseProcessorCommunicationLostEvent()
        {
            ProcessorCommunicationLost?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the processor up to be found again on the network: the discovery list refreshes its
        /// connected devices (inferred from the name; the rolled-back processor is looked up there by
        /// its MAC address, as the activation screen does).
        /// </summary>
        public void SetupAutoDiscoveryMechanism()
        {
            DeviceIPModelView.Instance.RefreshConnectedDevices();
        }
    }

    public partial class ProcessorSystemModelView
    {
        /// <summary>The system's activation mode (see the file comment).</summary>
        public string ActivationMode { get; set; }
    }
}
