/*
 * Flag set of partition behaviours; SceneChaining | ReZoning, for instance, gives 9.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    [Flags]
    public enum PartitionType
    {
        Unknown = 0,
        SceneChaining = 1 << 0,
        ZoneChaining = 1 << 1,
        ReSceneing = 1 << 2,
        ReZoning = 1 << 3,
        ReProgramming = 1 << 4
    }
}
