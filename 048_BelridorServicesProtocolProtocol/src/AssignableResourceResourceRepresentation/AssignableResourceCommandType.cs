/*
 * Command names for assignable resources; only Unknown, value 0, is defined.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    public enum AssignableResourceCommandType
    {
        Unknown
    }
}
