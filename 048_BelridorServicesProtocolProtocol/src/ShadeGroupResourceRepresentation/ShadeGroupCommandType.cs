/*
 * Shade group commands, numbered in alphabetical order of name; StartIdentify is 8 and
 * StopIdentify is 10, with Stop between them.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    public enum ShadeGroupCommandType
    {
        Unknown = 0,
        ApplyHyperionRecommendation = 1,
        GetShadeGroupsForSharedScene = 2,
        GotoPosition = 3,
        JogDown = 4,
        JogUp = 5,
        Lower = 6,
        Raise = 7,
        StartIdentify = 8,
        Stop = 9,
        StopIdentify = 10
    }
}
