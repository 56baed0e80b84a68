/*
 * Command names for area scenes; only Unknown, value 0, is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    public enum AreaSceneCommandType
    {
        Unknown
    }
}
