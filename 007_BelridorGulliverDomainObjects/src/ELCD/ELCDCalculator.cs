/*
 * Chooses the emergency lighting controller model for a zone, a load type or a device model, using
 * two lookup tables read from stored queries. Each table is built on first access and cached in a
 * static field. While loading, rows are dropped if their controller model is not offered by the
 * current product or not accepted by the current project's filter. Each table is keyed by the
 * source (a load type or a device model) and by the emergency-controller flag. Clear drops both
 * caches so the next lookup rebuilds them, which is needed whenever the project or product that
 * filtered them changes.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.ELCD
{
    public static class ELCDCalculator
    {
        /// <summary>
        /// Fixed model returned for any zone that has an AWN-controlled fixture, bypassing the
        /// load-type table.
        /// </summary>
        private const uint CCXFixtureShuntModelInfoId = 5263;

        private static MultiKeyDictionary<LoadType, bool, ModelInfo>? elcdLoadTypeMapping;

        private static MultiKeyDictionary<ModelInfo, bool, ModelInfo>? elcdDeviceTypeMapping;

        private static MultiKeyDictionary<LoadType, bool, ModelInfo> ELCDLoadTypeMapping
        {
            get
            {
                // Built only once; later reads reuse the cached table until Clear or the setter
                // resets it to null.
                if (elcdLoadTypeMapping == null)
                {
                    elcdLoadTypeMapping = new MultiKeyDictionary<LoadType, bool, ModelInfo>();

                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_LOADTYPEELCDMODELINFOMAP"))
                    {
                        var dataReader = provider.ExecuteReader();

                        while (dataReader.Read())
                        {
                            uint ELCDModelInfoId = dataReader.GetUInt32("ELCDMODELINFOID").Value;
                            ModelInfo elcdModelInfo = ModelInfo.Fetch(ELCDModelInfoId);

                            // Filtering uses the project fetched at load time, so a later project
                            // change is not reflected until Clear is called.
                            if (IsELCDAvailableForProject(elcdModelInfo) is false)
                            {
                                continue;
                            }

                            bool isEmergencyController = dataReader.GetBool("ISEMERGENCYCONTROLLER");
                            LoadType? loadType = (LoadType?)dataReader.GetUInt32("LOADTYPEID");
                            elcdLoadTypeMapping.Add(loadType.Value, isEmergencyController, elcdModelInfo);
                        }
                    }
                }
                return elcdLoadTypeMapping;
            }

            // Null is accepted so that Clear can reset the cache; the getter rebuilds the table,
            // so it never returns null.
            [param: AllowNull]
            set => elcdLoadTypeMapping = value;
        }

        private static MultiKeyDictionary<ModelInfo, bool, ModelInfo> ElcdDeviceTypeMapping
        {
            get
            {
                if (elcdDeviceTypeMapping == null)
                {
                    elcdDeviceTypeMapping = new MultiKeyDictionary<ModelInfo, bool, ModelInfo>();

                    using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("SEL_DEVICEELCDMODELINFOMAP"))
                    {
                        var dataReader = provider.ExecuteReader();

                        while (dataReader.Read())
                        {
                            uint ELCDModelInfoId = dataReader.GetUInt32("ELCDMODELINFOID").Value;
                            ModelInfo elcdModelInfo = ModelInfo.Fetch(ELCDModelInfoId);

                            if (IsELCDAvailableForProject(elcdModelInfo) is false)
                            {
                                continue;
                            }

                            bool isEmergencyController = dataReader.GetBool("ISEMERGENCYCONTROLLER");
                            uint modelInfoId = dataReader.GetUInt32("DEVICEMODELINFOID").Value;
                            ModelInfo modelInfo = ModelInfo.Fetch(modelInfoId);
                            elcdDeviceTypeMapping.Add(modelInfo, isEmergencyController, elcdModelInfo);
                        }
                    }
                }
                return elcdDeviceTypeMapping;
            }

            [param: AllowNull]
            set => elcdDeviceTypeMapping = value;
        }

        private static bool IsELCDAvailableForProject(ModelInfo elcdModelInfo)
        {
            // Both conditions must hold: the model id is among the product's model ids, and the
            // project's model filter accepts the model.
            return ProductInfo.Instance.GetAllModelInfoIdsForProduct().Contains(elcdModelInfo.Id) &&
                Project.Fetch().IsModelFiltered(elcdModelInfo);
        }

        public static void Clear()
        {
            ELCDLoadTypeMapping = null;
            ElcdDeviceTypeMapping = null;
        }
        
        //Returns loadType associated ELCD Device
        public static ModelInfo? GetELCDDeviceModelInfo(ZoneParameters zoneParameters, bool isLoadTypeConnectedWithEmergencyController)
        {
            ModelInfo? modelInfo = null;

            // A single fixture with IsControlledByAWN set selects the fixed shunt model, whatever
            // the load type or emergency flag.
            if (zoneParameters.FixtureParameters.Exists(fixtureParameter => fixtureParameter.IsControlledByAWN == true))
            {
                modelInfo = ModelInfo.Fetch(CCXFixtureShuntModelInfoId);
                if (IsELCDAvailableForProject(modelInfo) is false)
                {
                    modelInfo = null;
                }

                return modelInfo;
            }

            // If no row exists for this load type and flag, the result stays null.
            if (ELCDLoadTypeMapping.ContainsKey(zoneParameters.LoadType, isLoadTypeConnectedWithEmergencyController))
            {
                modelInfo = ELCDLoadTypeMapping[zoneParameters.LoadType][isLoadTypeConnectedWithEmergencyController];
                var maximumPower = modelInfo.GetMaximumPowerForLoadType(zoneParameters.Voltage, zoneParameters.PowerUnitType, zoneParameters.LoadType);
                var maximumDrivers = modelInfo.GetMaximumDriversForLoadType(zoneParameters.Voltage, zoneParameters.BallastInfo, zoneParameters.LoadType);

                // The candidate is rejected if it shares no voltage flag with the zone, if a known
                // power limit is below the zone's emergency wattage, or if a positive driver limit
                // is below the emergency fixture count. Example: a limit of 16 drivers with 20
                // emergency fixtures gives null. A driver limit of 0 skips the driver check.
                if ((modelInfo.VoltageTypes & zoneParameters.Voltage) == VoltageTypes.None ||
                    (maximumPower != null && maximumPower < zoneParameters.TotalEmergencyWattage) ||
                    (maximumDrivers != null && maximumDrivers > 0 && maximumDrivers < zoneParameters.TotalEmergencyFixtures))
                {
                    modelInfo = null;
                }
            }
            return modelInfo;
        }

        /// <summary>
        /// Looks up only the row whose emergency-controller flag is true; no voltage or capacity
        /// check is made.
        /// </summary>
        public static ModelInfo? GetELCDDeviceModelInfo(LoadType loadType)
        {
            ModelInfo? modelInfo = null;

            if (ELCDLoadTypeMapping.ContainsKey(loadType, true))
            {
                modelInfo = ELCDLoadTypeMapping[loadType][true];
            }
            return modelInfo;
        }

        //Returns deviceType associated ELCD Device
        public static ModelInfo? GetELCDDeviceModelInfo(ModelInfo modelInfo)
        {
            ModelInfo? elcdModelInfo = null;

            // Device lookups also use only the emergency-controller row, with no capacity check.
            if (ElcdDeviceTypeMapping.ContainsKey(modelInfo, true))
            {
                elcdModelInfo = ElcdDeviceTypeMapping[modelInfo][true];
            }
            return elcdModelInfo;
        }

        public static bool AreELCDsAvailable()
        {
            // Reading the property forces the table to load; the result is true when at least one
            // available controller row survived filtering.
            return ELCDLoadTypeMapping.GetKeys().Count > 0;
        }

        public static bool AreELCDSupportedFor(LoadType loadType)
        {
            // The project flag is checked first, so the table is not loaded when the project
            // disallows controllers. The load type matches under either flag value.
            return Project.Fetch().AreELCDsAvailable &&
                ELCDLoadTypeMapping.ContainsKey(loadType);
        }
    }
}
