/*
 * Parameter names for area-scene commands; only Unknown, value 0, is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    public enum AreaSceneCommandParameterType
    {
        Unknown
    }
}
