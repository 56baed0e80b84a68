/*
 * Both enums are Flags whose members are single bits, so values combine with OR; for example,
 * Connected | Updating is 0x24 and Wired | Wireless is 0x03. None is 0, and HasFlag(None) is
 * always true, so test for None with equality.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.ModelViews
{
    [Flags]
    public enum SensorStatusEnum
    {
        None = 0x00,
        [I18NInformation(14410)]
        Unknown = 0x01,
        [I18NInformation(15328)]
        NotConnected = 0x02,
        [I18NInformation(3201)]
        Connected = 0x04,
        [I18NInformation(899)]
        NotAssigned = 0x08,
        [I18NInformation(27415)]
        NotActivated = 0x10,
        [I18NInformation(12039)]
        Updating = 0x20,
        // members named by 047, written here; numbers not in the first commit
        All = Unknown | NotConnected | Connected | NotAssigned | NotActivated | Updating | Failed | Pending | Stale,
        Failed = 0x100,
        Pending = 0x800,
        Stale = 0x1000
    }

    [Flags]
    public enum SensorTypesForOccupancyProgramming
    {
        None = 0x00, //Set only when sensor cannot be programmed
        Wired = 0x01, //Any wired/passive sensor
        Wireless = 0x02, //Any wireless sensor using RF frequencies (vive, vizia+, bwless-axs)
        Thermostat = 0x04, //All GRAFIK T; Maestro T; and Radiora T thermostats
    }
}
