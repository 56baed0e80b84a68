using System.Collections.Generic;
using System.Collections.Concurrent;

using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices
{
    /// <summary>
    /// This interface and class provides access to the third party hvac device info objects.
    /// </summary>
    public interface IThirdPartyHvacDeviceManager
	{
        /// <summary>
        /// Gets the third party hvac device infos
        /// </summary>
        ThirdPartyHvacDeviceInfoCollection ThirdPartyHvacDeviceInfos { get;}

        /// <summary>
        /// Magic structure for mapping controller device information (controller model id -> device information list)
        /// </summary>
        Dictionary<uint, List<uint>> DeviceAndCompatibleHVACControllerModelIds { get; }

        /// <summary>
        /// Resets the cached information
        /// </summary>
        void Reset();
    }

    /// <summary>
    /// IThirdPartyHvacDeviceManagerResolver
    /// </summary>
    public interface IThirdPartyHvacDeviceManagerResolver
    {
        /// <summary>
        /// Returns an IThirdPartyHvacDeviceManager
        /// </summary>
        IThirdPartyHvacDeviceManager ResolveThirdPartyHvacDeviceManager();
    }
}
