/*
 * Supplies every step with the cancellation token and a transfer status object.
 */
using Belridor.Gulliver.DomainObjects.NetworkFormatter;

namespace Belridor.ProcessorTransfer;

public interface ITransferRequest
{
    CancellationToken CancellationToken { get; }
    TransferStatusObject TransferStatus { get; }
}
