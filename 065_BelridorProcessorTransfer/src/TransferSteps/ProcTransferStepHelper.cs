/*
 * Wraps a step type, a status and an optional dynamic payload into the TransferStepResult that the
 * audit step returns on every path.
 */
using System.Dynamic;


namespace Belridor.ProcessorTransfer.TransferSteps;

public static class ProcTransferStepHelper
{
    public static TransferStepResult CreateStepResult(TransferStepType stepType, TransferStepStatus status,
        ExpandoObject? data = null)
    {
        return new TransferStepResult(stepType)
        {
            Status = status, Data = data
        };
    }
}
