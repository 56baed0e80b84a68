/*
 * Three states a link's transfer can be in. TransferNotInProgress is 0, so it is the value of an
 * unset field.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    // Link upload status
    public enum LinkTransferStatus
    {
        TransferNotInProgress,
        TransferInProgress,
        LinkNotStarted
    }
}
