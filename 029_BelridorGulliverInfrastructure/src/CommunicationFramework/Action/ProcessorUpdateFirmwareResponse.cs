/*
 * Firmware update responses: 0 reports that the update started, 1 to 4 name a failure, and 65535
 * is Unknown.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;

public enum ProcessorUpdateFirmwareResponse
{
    UpdateStarted             = 0,
    BootFileNotFound          = 1,
    OSFileNotFound            = 2,
    NotEnoughMemory           = 3,
    BadParameters             = 4,
    Unknown                   = 65535
}
