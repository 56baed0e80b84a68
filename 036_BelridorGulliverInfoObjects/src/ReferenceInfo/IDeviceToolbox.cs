/*
 * Describes a named toolbox tied to a DesignAction and holding a list of device buckets.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface IDeviceToolbox
    {
        DesignAction ActionId { get; }
        string Name { get; }
        IList<IDeviceBucket> DeviceBuckets { get; }
    }
}
