/*
 * Combines per-step results: overall success requires every recorded step to succeed, so an empty
 * dictionary counts as success.
 */
using System.Linq;
using System.Collections.Generic;

namespace Belridor.ProcessorTransfer
{
    public class TransferResult : ITransferResult
    {
        public bool Success => this.TransferStepResults.All(result => result.Value.Success);

        public IDictionary<TransferStepType, TransferStepResult> TransferStepResults { get; set; } = new Dictionary<TransferStepType, TransferStepResult>();
    }
}
