/*
 * Parameter names for assignable-resource commands; only Unknown, value 0, is defined.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    public enum AssignableResourceCommandParameterType
    {
        Unknown
    }
}
