/*
 * Tracks one transfer step's status and optional data. A step starts as NotStarted and counts as
 * successful only when its status is Succeeded.
 */
namespace Belridor.ProcessorTransfer
{
    public class TransferStepResult
    {
        public bool Success => Status == TransferStepStatus.Succeeded;

        public TransferStepType StepType { get; }

        public dynamic Data { get; set; }

        public TransferStepStatus Status { get; set; }


        public TransferStepResult(TransferStepType stepType)
        {
            StepType = stepType;
            Status = TransferStepStatus.NotStarted;
        }

        /// <summary>
        /// The first value is Success rather than the raw status, so `var (ok, data) = result;`
        /// yields a bool.
        /// </summary>
        public void Deconstruct(out bool status, out dynamic data)
        {
            status = Success;
            data = Data;
        }
    }
}
