/*
 * Parameter kinds for current user commands; only Unknown is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation
{
    public enum CurrentUserCommandParameterType
    {
        Unknown = 0
    }
}
