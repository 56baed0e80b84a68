/*
 * Bit flags combining create, read, update and delete; Read | Update is 6 and None is 0.
 */
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [Flags]
    public enum CrudOperations
    {
        None = 0,
        Create = 1 << 0,
        Read = 1 << 1,
        Update = 1 << 2,
        Delete = 1 << 3
    }
}
