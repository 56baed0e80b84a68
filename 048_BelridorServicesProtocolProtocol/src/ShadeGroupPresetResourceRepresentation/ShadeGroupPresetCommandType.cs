/*
 * Shade group preset commands; no member besides Unknown is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{
    public enum ShadeGroupPresetCommandType
    {
        Unknown = 0
    }
}
