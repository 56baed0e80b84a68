/*
 * Decides from a read-only device template whether the device's name is shown.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// Interface to parse DeviceData.
    /// </summary>
    public interface IDeviceNameVisibilityProvider
    {
        bool GetDeviceNameVisibility(DeviceTemplateReadOnly deviceTemplate);
    }
}
