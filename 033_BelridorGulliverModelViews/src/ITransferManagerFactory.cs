/*
 * Returns a transfer manager for a processor and passes along the status object that tracks the
 * transfer.
 */
using Belridor.Gulliver.DomainObjects.NetworkFormatter;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Provides way to issue a Transfer based on processor type
    /// </summary>
    public interface ITransferManagerFactory
    {
        ProcessorTransferManagerBase GetTransferManager(ProcessorModelView processor, TransferStatusObject transferStatusObject);
    }
}
