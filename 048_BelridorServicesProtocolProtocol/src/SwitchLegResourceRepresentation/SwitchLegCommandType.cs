/*
 * Switch leg commands, numbered in alphabetical order of name, so ResetLampHours sits between
 * Raise and StartIdentify.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    public enum SwitchLegCommandType
    {
        Unknown = 0,
        JogDown = 1,
        JogUp = 2,
        Lower = 3,
        Raise = 4,
        ResetLampHours = 5,
        StartIdentify = 6,
        Stop = 7,
        StopIdentify = 8
    }
}
