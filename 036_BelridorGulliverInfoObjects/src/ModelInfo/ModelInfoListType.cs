/*
 * Bit flags for catalog lists, where Sensors | Equipment gives 6. Since None is 0, HasFlag(None)
 * is always true.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [Flags]
    public enum ModelInfoListType
    {
        None,
        ControlStationDevices = 1,
        Sensors = 2,
        Equipment = 4,
        PlugInPowerSupply = 8,
        PowerSupplyPanel = 16,
        // named by 033, written here; numbers not in the first commit
        DesignControls = 1024
    }
}
