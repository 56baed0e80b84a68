/*
 * Commands the alert server accepts for exporting and importing alert data.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AlertServerResourceRepresentation
{
    public enum AlertServerCommandType
    {
        Unknown,
        ExportAlertData,
        ImportAlertData
    }
}
