/*
 * Parameter kinds for system commands; only Unknown is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    public enum SystemCommandParameterType
    {
        Unknown = 0
    }
}
