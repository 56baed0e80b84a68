/*
 * Wiring check levels as 16-bit codes: Off is 0, LowEnd is 1 and HighEnd is 0xFEFF.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public enum WiringVerificationLevel : ushort
    {
        HighEnd = 0xFEFF,
        LowEnd = 0x0001,
        Off = 0x0000,
    }
}
