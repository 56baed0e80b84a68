/*
 * Parameter kinds for shade group preset commands; only Unknown is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{
    public enum ShadeGroupPresetCommandParameterType
    {
        Unknown = 0
    }
}
