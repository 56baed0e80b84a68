/*
 * Authentication token scheme; Bearer is the only one besides Unknown.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract.AuthenticationInfoResourceRepresentation
{
    public enum TokenType
    {
        Unknown,
        Bearer
    }
}
