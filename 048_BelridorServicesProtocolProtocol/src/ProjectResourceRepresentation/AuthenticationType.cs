/*
 * Credential kinds, Password or Passcode, with zero meaning Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    public enum AuthenticationType
    {
        Unknown = 0,
        Password = 1,
        Passcode = 2
    }
}
