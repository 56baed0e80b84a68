/*
 * Internal category of a transfer message; None is the zero default.
 */
namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    enum TransferMessageType
    {
        None,
        TransferError,
        TransferInformation,
        TransferIncompatibleDatabaseError
    }
}
