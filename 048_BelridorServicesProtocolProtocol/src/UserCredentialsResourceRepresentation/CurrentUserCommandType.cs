/*
 * Current user commands: send a forgot-password email or reset the password.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation
{
    public enum CurrentUserCommandType
    {
        Unknown = 0,
        SendForgotPasswordEmail = 1,
        ResetPassword = 2
    }
}
