/*
 * Runs the bulk-transfer steps for one processor in a fixed order and stores each step's result
 * under its step type. Before each step it checks cancellation and the accumulated Success flag.
 * The first failure or a cancellation therefore skips every remaining step without breaking the
 * loop. Each async step runs on the thread pool while this thread blocks until it finishes.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.ProcessorTransfer.TransferSteps;

namespace Belridor.ProcessorTransfer.BulkRemoteTransfer;

public class SingleProcessorTransferForBulkTransfer : IProcessorTransfer
{
    /// <inheritdoc />
    public ITransferResult Transfer(ITransferRequest transferRequest)
    {
        ArgumentNullException.ThrowIfNull(transferRequest, nameof(transferRequest));

        var transferResult = new TransferResult();

        // This single traverser is handed only to the database creation step.
        var dataTraverser = new ProcessorTransferFileTraverser(new TransferStatusObject());

        Configure(dataTraverser).ForEach(step =>
        {
            if (!transferRequest.CancellationToken.IsCancellationRequested && transferResult.Success)
            {
                // Blocking on Result makes the loop synchronous; an exception a step throws
                // arrives wrapped in an AggregateException.
                var stepResult = Task.Run(async () => await step.Execute(transferRequest, transferResult)
                    .ConfigureAwait(false)).Result;
                // Recording the result here is what updates Success before the next step's check.
                transferResult.TransferStepResults[step.StepType] = stepResult;
            }
        });
        return transferResult;
    }

    /// <summary>
    /// List order is run order; for example, the upload step must follow database creation, whose
    /// file it sends.
    /// </summary>
    protected IEnumerable<IProcessorTransferStep> Configure(IDataTraverser dataTraverser)
    {
        return new List<IProcessorTransferStep>()
        {
            new ProcTransferCheckActivatedProcessorStep(),
            new BulkTransferCheckProcConnectivityStep(),
            new BulkTransferCheckProcFirmwareStep(),
            new BulkTransferTweakSyncStep(),
            new ProcTransferBeforeTransferDBCreationStep(),
            new ProcTransferRunAuditRuleStep(),
            new ProcTransferCreateTransferDBStep(dataTraverser),
            new TemplateProjectUploadProgramingArtifactTransferStep(),
            new BulkTransferInformProcAfterProgrammingDBUploadStep()
        };
    }
}
