/*
 * Outcome of sending a system file, stored as a short with 0 for Ok and 1 for Failed.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public enum SendSystemFileResponse : short
    {
        Ok = 0x00,
        Failed = 0x01
    }
}
