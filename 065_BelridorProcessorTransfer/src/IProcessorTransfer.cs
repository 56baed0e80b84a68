/*
 * Contract for running a whole transfer and returning its collected results.
 */
namespace Belridor.ProcessorTransfer;

public interface IProcessorTransfer
{
    ITransferResult Transfer(ITransferRequest transferRequest);
}
