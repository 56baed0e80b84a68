/*
 * Gain-group commands: start or stop identify, and update the gain.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    public enum GainGroupCommandType
    {
        Unknown,
        StartIdentify,
        StopIdentify,
        UpdateGain
    }
}
