/*
 * Gap named by 047 (ActivateProcessorsRightViewModel, processor deactivation): one record of a
 * processor-migration task a processor took part in: the task execution id the processor keeps
 * (ProcessorModelView.AssociatedTaskExecutionGuid), whether the processor was migrated, and the
 * processor model view its connection moved to. Only the members that caller reads; nothing in the
 * first commit creates a record (see ProcessorModelView.Deactivation.cs).
 */
using System;

namespace Belridor.Gulliver.ModelViews
{
    public class AssignedProcessors
    {
        public Guid Guid { get; set; }

        public bool IsMigrated { get; set; }

        public ProcessorModelView ConnectionProcessorModelView { get; set; }
    }
}
