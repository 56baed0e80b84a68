/*
 * Supplies the third-party HVAC device catalog and the rules that go with it. Extension methods
 * answer flag and manufacturer questions: whether a mode set includes cooling or heating, and
 * whether a manufacturer supports integration commands or assignment on a residential thermostat.
 * ThirdPartyHvacDeviceManager is reached through GetManager, which goes through a static,
 * replaceable resolver that by default returns one shared manager. The manager lazily loads
 * devices for the configured product, keeping only manufacturers whose feature flag is enabled,
 * and separately loads a map from device model id to compatible controller model ids.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices
{
    /// <summary>
    /// OperatingModes is tested with HasFlag, so a combined value answers true for each flag it
    /// contains.
    /// </summary>
    public static class OperatingModesExtensionMethods
    {
        public static bool ContainsCoolOperatingMode(this OperatingModes operatingMode)
        {
            return operatingMode.HasFlag(OperatingModes.Cool);
        }

        /// <summary>
        /// Either Heat or EmergencyHeat is enough. For example, a value with only EmergencyHeat set
        /// returns true.
        /// </summary>
        public static bool ContainsHeatOperatingMode(this OperatingModes operatingMode)
        {
            return (operatingMode.HasFlag(OperatingModes.Heat) || operatingMode.HasFlag(OperatingModes.EmergencyHeat));
        }
    }

    public static class ThirdPartyHVACControllerManufacturerTypeExtensionMethods
    {
        /// <summary>
        /// Only Rheem and Daikin return false. Every other value returns true, including values
        /// with no named member.
        /// </summary>
        public static bool DoesSupportIntegrationCommand(this ThirdPartyHVACControllerManufacturerType manufacturerType)
        {
            if(
                manufacturerType == ThirdPartyHVACControllerManufacturerType.Rheem ||
                manufacturerType == ThirdPartyHVACControllerManufacturerType.Daikin)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// LG_PGDRY and Mitsubishi are supported in any communication mode. CoolAutomation, Airzone
        /// and BelridorAirzone are supported only over MODBUS. Every other manufacturer returns
        /// false.
        /// </summary>
        public static bool DoesSupportAssignmentOnResiThermostat(this ThirdPartyHVACControllerManufacturerType manufacturerType, CommunicationMode communicationMode)
        { 
            switch(manufacturerType)
            {
                case ThirdPartyHVACControllerManufacturerType.LG_PGDRY:
                case ThirdPartyHVACControllerManufacturerType.Mitsubishi:
                    return true;
                case ThirdPartyHVACControllerManufacturerType.CoolAutomation:
                case ThirdPartyHVACControllerManufacturerType.Airzone:
                case ThirdPartyHVACControllerManufacturerType.BelridorAirzone:
                    if ( communicationMode == CommunicationMode.MODBUS )
                    {
                        return true;
                    }
                    // Leaving the switch here falls through to the false return below.
                    break;
            }

            return false;
        }
    }

    /// <summary>
    /// Keyed by ModelId, so adding a second device with the same ModelId throws ArgumentException.
    /// </summary>
    public class ThirdPartyHvacDeviceInfoCollection : KeyedCollection<uint, ThirdPartyHvacDeviceInfo>
    {
        protected override uint GetKeyForItem(ThirdPartyHvacDeviceInfo item)
        {
            return item.ModelId;
        }
    }

    public class SingletonThirdPartyHvacDeviceManagerResolver : IThirdPartyHvacDeviceManagerResolver
    {
        /// <summary>
        /// One manager per resolver instance. The default resolver therefore hands out the same
        /// manager on every call.
        /// </summary>
        private readonly IThirdPartyHvacDeviceManager thirdPartyHvacDeviceManager = new ThirdPartyHvacDeviceManager();

        public IThirdPartyHvacDeviceManager ResolveThirdPartyHvacDeviceManager()
        {
            return thirdPartyHvacDeviceManager;
        }
    }

    public class ThirdPartyHvacDeviceManager : IThirdPartyHvacDeviceManager
    {
        private ThirdPartyHvacDeviceInfoCollection thirdPartyHvacDeviceInfos;

        /// <summary>
        /// Key - Device Id, Value - List of compatible HVAC Controller ModelIds
        /// </summary>
        private Dictionary<uint, List<uint>> deviceToCompatibleHVACControllerModelIds;

        /// <summary>
        /// Resolves through the static resolver on every call, so assigning a new resolver changes
        /// what later callers get.
        /// </summary>
        public static IThirdPartyHvacDeviceManager GetManager()
        {
            return ThirdPartyHvacDeviceManagerResolver.ResolveThirdPartyHvacDeviceManager();
        }

        /// <summary>
        /// Internal, so code outside this assembly obtains a manager only through GetManager.
        /// </summary>
        internal ThirdPartyHvacDeviceManager(){}

        /// <summary>
        /// Settable so another resolver can be assigned; the default returns a single shared
        /// manager.
        /// </summary>
        public static IThirdPartyHvacDeviceManagerResolver ThirdPartyHvacDeviceManagerResolver { get; set; } = new SingletonThirdPartyHvacDeviceManagerResolver();

        public ThirdPartyHvacDeviceInfoCollection ThirdPartyHvacDeviceInfos
        {
            get
            {
                // Loaded on first read and kept until Reset.
                if (thirdPartyHvacDeviceInfos == null)
                {
                    ThirdPartyHvacDeviceInfoCollection loadedDeviceInfos = new ThirdPartyHvacDeviceInfoCollection();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_THIRDPARTYHVACMODELIDS", true))
                    {
                        // Only devices for the configured product type are requested.
                        provider.Add("@PRODUCTID", (uint)GulliverConfiguration.Instance.ProductType);

                        IBelridorDataReader reader = provider.ExecuteReader();

                        while (reader.Read())
                        {
                            uint modelId = reader.GetNotNullUInt32("ModelId");
                            uint voltageTypeListId = reader.GetNotNullUInt32("VoltageTypeListId");
                            bool supportsHalfDegreeCelsius = reader.GetBool("SupportsHalfDegreeCelsius");
                            bool supportsDrift = reader.GetBool("SupportsDrift");
                            // The raw byte columns are cast to the flag enums without any range
                            // check.
                            OperatingModes validOperatingModes = (OperatingModes)reader.GetByte("ValidOperatingModes");
                            FanSpeeds validFanSpeeds = (FanSpeeds)reader.GetByte("ValidFanSpeeds");
                            CommunicationMode communicationMode = (CommunicationMode)reader.GetByte("CommunicationModes");
                            bool isObsolete = reader.GetBool("IsObsolete");
                            SetpointTypes validSetpointTypes = (SetpointTypes)reader.GetByte("ValidSetpointTypes");
                            uint deviceTypeId = reader.GetNotNullUInt32("DeviceTypeId");
                            byte manufacturerTypeId = reader.GetByte("ManufacturerTypeId");
                            uint? supportedCountryListId = reader.GetUInt32("SupportedCountryListId");
                            string description = reader.GetString("Description");

                            // A row is kept only when IsFeatureFlagEnabled returns true for its
                            // manufacturer, so the contents can depend on flag state at the moment
                            // of first load.
                            if (((ThirdPartyHVACControllerManufacturerType)manufacturerTypeId).IsFeatureFlagEnabled())
                            {
                                // Two kept rows with the same ModelId would make this Add throw
                                // and nothing is cached, so the next read loads again.
                                loadedDeviceInfos.Add(new ThirdPartyHvacDeviceInfo(
                                    modelId,
                                    voltageTypeListId,
                                    supportsHalfDegreeCelsius,
                                    supportsDrift,
                                    validOperatingModes,
                                    validFanSpeeds,
                                    isObsolete,
                                    validSetpointTypes,
                                    communicationMode,
                                    deviceTypeId,
                                    manufacturerTypeId,
                                    supportedCountryListId,
                                    description));
                            }
                        }
                    }
                    thirdPartyHvacDeviceInfos = loadedDeviceInfos;
                }
                return thirdPartyHvacDeviceInfos;
            }
        }

        /// <summary>
        /// Maps each device model id to every controller model id listed for it. Devices with no
        /// rows have no key.
        /// </summary>
        public Dictionary<uint, List<uint>> DeviceAndCompatibleHVACControllerModelIds
        {
            get
            {
                // Loaded once and kept. Reset does not clear it.
                if (deviceToCompatibleHVACControllerModelIds == null)
                {
                    Dictionary<uint, List<uint>> loadedModelIds = new Dictionary<uint, List<uint>>();
                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("Sel_DeviceAndHVACModelMapping", true))
                    {
                        IBelridorDataReader reader = provider.ExecuteReader();

                        while (reader.Read())
                        {
                            uint deviceModelId = reader.GetNotNullUInt32("DeviceModelInfoId");
                            uint hvacControllerModelId = reader.GetNotNullUInt32("HVACControllerModelId");

                            // Rows for one device are grouped under a single key. For example,
                            // rows (5, 10) and (5, 12) give 5 → [10, 12].
                            if (!loadedModelIds.ContainsKey(deviceModelId))
                            {
                                loadedModelIds.Add(deviceModelId, new List<uint>());
                            }

                            // Repeated rows for the same pair would add the same controller id
                            // twice.
                            loadedModelIds[deviceModelId].Add(hvacControllerModelId);
                        }
                    }
                    deviceToCompatibleHVACControllerModelIds = loadedModelIds;
                }

                return deviceToCompatibleHVACControllerModelIds;
            }
        }

        /// <summary>
        /// Clears only the device collection, which reloads on next read. The compatibility map
        /// stays cached.
        /// </summary>
        public void Reset()
        {
            thirdPartyHvacDeviceInfos = null;
        }
    }
}
