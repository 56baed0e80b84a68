/*
 * Identifies one catalogue model by ID and number; DeviceInfo resolves the ID against the shared
 * device manager on every read, so nothing is cached here.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

namespace Belridor.Gulliver.DomainObjects
{
    //ThirdPartyHVACModelProperties
    [BelridorLogging]
    public struct ThirdPartyHVACModelProperties
    {
        #region fields
        /// <summary>
        /// Public and mutable, so changing it changes what DeviceInfo returns on the next read.
        /// </summary>
        public uint ModelId;
        public string ModelNumber;
        #endregion

        #region property
        public ThirdPartyHvacDeviceInfo DeviceInfo
        {
            get
            {
                return ThirdPartyHvacDeviceManager.GetManager().ThirdPartyHvacDeviceInfos[ModelId];
            }
        }
        #endregion

        #region ctor
        public ThirdPartyHVACModelProperties(uint modelId, string modelNumber)
        {
            ModelId = modelId;
            ModelNumber = modelNumber;
        }
        #endregion
    }
}
