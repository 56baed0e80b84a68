/*
 * Parameter names for email server setting commands; only Unknown, value 0, is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.EmailServerSettingResourceRepresentation
{
    public enum EmailServerSettingCommandParameterType
    {
        Unknown
    }
}
