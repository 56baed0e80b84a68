/*
 * Low-end trim results. 0 is OperationFailed, so a field left at its default reads as a failure.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;

public enum VerifyAndSetLowEndTrimResponse
{
    OperationFailed = 0,
    OperationSuccessful = 1,
    DeviceNotResponding = 2,
    NotAvailable = 3,
    Unknown = 65535
}
