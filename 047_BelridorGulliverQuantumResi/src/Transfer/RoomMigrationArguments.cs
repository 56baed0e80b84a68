/*
 * Groups two Guid identifiers, a local package path and an Xid string into one immutable value.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    internal readonly record struct RoomMigrationArguments(
        Guid SystemClusterId,
        Guid PlaceId,
        string LocalPackagePath,
        string PlaceXid);
}
