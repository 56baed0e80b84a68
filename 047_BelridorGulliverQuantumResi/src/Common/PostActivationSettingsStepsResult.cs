/*
 * Step outcomes for Loobkey and the master device list, plus flags that select which to apply. All
 * equals Loobkey | MasteDeviceList, which is 3.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum PostActivationSettingsStepsResult
    {
        Initial = 0,
        LoobkeyDone = 1,
        LoobkeyFailed = 2,
        MasteDeviceListDone = 3,
        MasteDeviceListFailed = 4
    }

    [Flags]
    public enum PostActivationSettingsToApply
    {
        Loobkey = 1,
        MasteDeviceList = 2,
        All = Loobkey | MasteDeviceList
    }
}
