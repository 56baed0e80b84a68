/*
 * Upgrades a project database of the Quantum product type when running in the design tool. Convert
 * first runs embedded SQL scripts in a fixed order on one open connection. It picks the SQL Server
 * or Firebird script folder from the type of the conversion information, and raises the command
 * timeout around the daylighting and emergency switch-leg scripts. It then works on the loaded
 * domain objects: it switches the configured product type to HydraRA3, fills missing fixture
 * voltages, rewrites infrared sensor lighting-control types, names the project after the root
 * area, assigns wireless sensors for QSM enclosures, and saves. Configuration changed along the
 * way is restored in catch and finally.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Microsoft.Data.SqlClient;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
 
namespace Belridor.Gulliver.DomainObjects.Conversion
{
    public class ConvertOldQuantumHierarchy
    {
        /// <summary>
        /// Upper bound on area name length applied by GenerateAreaName.
        /// </summary>
        private const int MAX_AREA_NAME_SIZE = 50;
         
        /// <summary>
        /// A script's full resource name is one of these prefixes plus a file name below, e.g.
        /// SQLSERVER_SCRIPT_PATH + "UpdateAreaName.sql".
        /// </summary>
        private const string SQLSERVER_SCRIPT_PATH = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.PostConversionScripts.";
        private const string FIREBIRD_SCRIPT_PATH = "Belridor.Gulliver.Infrastructure.DatabaseFramework.Firebird.PostConversionScripts.";
        private const string UpdateNightLightValues = "UpdateNightLightValues.sql";
        private const string UpdateBallastActivationFlag = "UpdateBallastActivationFlag.sql";
        private const string UpdateFrequencyAndVoltage = "UpdateFrequencyAndVoltage.sql";
        private const string DeleteEmptyControlStationsFromArea = "DeleteEmptyControlStations.sql";
        private const string UpdateAreaNameWithUniqueId = "UpdateAreaName.sql";
        private const string UpdatePresetAssignmentOnPartitionWall = "UpdatePresetAssignmentOnPartitionWall.sql";
        private const string UpdateControlStationDeviceProgrammingType = "UpdateControlStationDeviceProgrammingType.sql";
        private const string UpdateEmergencySwitchleg = "UpdateEmergencySwitchleg.sql";
        private const string UpdateDaylightingPropertiesOfArea = "UpdateDaylightingPropertiesOfArea.sql";
        private const string SplitAndCloneDaylightingGroups = "SplitAndCloneDaylightingGroups.sql";
        private const string DeleteNonDimmingDaylightProgramming = "DeleteNonDimmingDaylightProgramming.sql";
        private const string UpdateKeypadDaylightingProgramming = "UpdateKeypadDaylightingProgramming.sql";
        private const string FB_MAXAREASCENE_ERRORID = "##50010##";
        /// <summary>
        /// SqlException number that PostConversionForDaylighting turns into a localized
        /// NotSupportedException.
        /// </summary>
        private const int SQL_MAXAREASCENE_ERRORID = 50010;
        #region SQL Resource Scripts
        //Checks for area with AREACONTROLLED or SCENECONTROlled flag = 'Y' and any Addressed Enclosure/ControlStation device that exists in the context of the area but not in processor system
        private const string CheckForAddressedEnclosureOrControlStationDevice = "CheckForAddressedEnclosureOrControlStationDevices.sql";

        #endregion

        #region Public Methods
        public static void Convert(GulliverApplicationId softwareApplicationId, ProductType dbProductType, IDBConversionInformation dbConversionInformation)
        {
            // Any conversion information that is not SQLConversionInformation gets the Firebird
            // scripts.
            string resourceScriptPath = (dbConversionInformation is SQLConversionInformation) ? SQLSERVER_SCRIPT_PATH : FIREBIRD_SCRIPT_PATH;
            // The current application id and product type are kept so that finally and catch can
            // put them back.
            GulliverApplicationId currentApplicationId = GulliverConfiguration.Instance.CurrentApplicationId;
            ProductType productType = GulliverConfiguration.Instance.ProductType;

            // Other product types and non-design-tool applications return without any change.
            if (dbProductType == ProductType.Quantum && softwareApplicationId.IsDesignToolApplication())
            {
                try
                {
                    int? originalTimeOut = dbConversionInformation.CommandTimeout;

                    // All scripts below run while this connection is open. The domain-object steps
                    // after the block run after it is disposed.
                    using (dbConversionInformation.CreateNewOpenConnectionWithOptionalTransaction())
                    {

                        ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + UpdateFrequencyAndVoltage);

                        //This should be done before devices are extracted as the script set the activation status of the processor system.
                        FetchProcessorSystemActivationStatus(dbConversionInformation, resourceScriptPath);
                        ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + UpdateNightLightValues);
                        ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + UpdateBallastActivationFlag);

                        // The timeout is raised only around PostConversionForDaylighting and then
                        // set back to the value in effect before.
                        originalTimeOut = dbConversionInformation.CommandTimeout;
                        dbConversionInformation.CommandTimeout = GulliverConfiguration.Instance.ProjectConversionCommandTimeout;

                        PostConversionForDaylighting(dbConversionInformation, resourceScriptPath);

                        dbConversionInformation.CommandTimeout = originalTimeOut;
                        ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + DeleteEmptyControlStationsFromArea);
                        ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + UpdateAreaNameWithUniqueId);

                        originalTimeOut = dbConversionInformation.CommandTimeout;
                        // Same raise-and-restore pattern, here around the emergency switch-leg
                        // script only.
                        dbConversionInformation.CommandTimeout = GulliverConfiguration.Instance.ProjectConversionCommandTimeout;

                        ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + UpdateEmergencySwitchleg);

                        dbConversionInformation.CommandTimeout = originalTimeOut;
                        
                        ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + UpdatePresetAssignmentOnPartitionWall);
                        ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + UpdateControlStationDeviceProgrammingType);
                    }

                    // Only the first domain of the project is converted.
                    Domain domain = Project.Fetch().GetDomains()[0];

                    // The product type is switched before the domain objects are changed. It stays
                    // HydraRA3 after success, because only the catch block sets it back.
                    GulliverConfiguration.Instance.SetProductType(ProductType.HydraRA3);

                    ConvertFixture(domain);

                    // The application id is changed for the remaining steps and restored in
                    // finally.
                    GulliverConfiguration.Instance.CurrentApplicationId = GulliverApplicationId.DatabaseConversion;

                    ConvertInfraredSensorConnection();

                    (domain.BelridorParent as Project).Name = domain.RootArea.Name;

                    AssignWirelessSensorOnDeviceSensorAssociationForQSM();

                    // Saves all domain-object changes made after the script block in one call.
                    Project.SaveProject(false, true);
                }
                catch
                {
                    // On failure, the product type read at the start is restored before the
                    // exception is rethrown.
                    GulliverConfiguration.Instance.SetProductType(productType);
                    throw;
                }
                finally
                {
                    GulliverConfiguration.Instance.CurrentApplicationId = currentApplicationId;
                    // Also clears SuspendValidations, so an exception inside ConvertFixture's
                    // suspended section does not leave validations off.
                    BusinessRuleManager.GetInstance().SuspendValidations = false;

                }
            }
        }

        /// <summary>
        /// Fetches The ProcessorSystemActivationStatus MarKed as Discard
        /// </summary>
        private static void FetchProcessorSystemActivationStatus(IDBConversionInformation dbConversionInformation, string resourceScriptPath)
        {
            // The check script runs only when at least one processor system of the first domain is
            // marked Discard. If the script returns true, every processor system becomes Extract;
            // otherwise every one becomes Discard. With no Discard system, nothing changes.
            IList<ProcessorSystem> processorSystems = Project.Fetch().GetDomains()[0].GetChildProcessorSystems();

            bool atleastOneDeviceExist = processorSystems.Any(procSys => procSys.SubsystemActivationStatus == ProcessorSystemActivationStatus.Discard);

            if (atleastOneDeviceExist)
            {
				if(ConversionUtilities.ExecuteResourceAsScriptWithReturn(dbConversionInformation,resourceScriptPath + CheckForAddressedEnclosureOrControlStationDevice))
                {
                    UpdateProcessorSystemActivationStatus(ProcessorSystemActivationStatus.Extract);
                }
                else
                {
                    UpdateProcessorSystemActivationStatus(ProcessorSystemActivationStatus.Discard);
                }   
            }
        }

        /// <summary>
        /// update the processor system activation status to argument provided
        /// </summary>
        /// <param name="processorSystemActivationStatus"></param>
        private static void UpdateProcessorSystemActivationStatus(ProcessorSystemActivationStatus processorSystemActivationStatus )
        {
            // Sets the status on every processor system of the first domain, not only on those
            // that were Discard.
            IList<ProcessorSystem> processorSystems = Project.Fetch().GetDomains()[0].GetChildProcessorSystems();
            foreach (ProcessorSystem procSys in processorSystems)
            {
                procSys.SubsystemActivationStatus = processorSystemActivationStatus;
            }
        }

        #endregion

        #region Post Conversion for Daylighting features introduced in RA3

        /// <summary>
        /// Post conversion for daylighting changes in applying the goal based algorithm for daylighting
        /// 1. Update daylighting flag, default zone and area based on existing daylighting programming at zone level
        /// 2. Splitting and cloning areas and zones  based on dayliting and non-dayliting based on XML cloning logic
        /// 3. Delete daylighting program at those zones which are reassigned to non-dimmer or fan control devices
        /// </summary>
        private static void PostConversionForDaylighting(IDBConversionInformation dbConversionInformation, string resourceScriptPath)
        {
            try
            {
                ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + UpdateDaylightingPropertiesOfArea);
                ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + SplitAndCloneDaylightingGroups);
                ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + DeleteNonDimmingDaylightProgramming);
                ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, resourceScriptPath + UpdateKeypadDaylightingProgramming);
            }
            catch (SqlException sqlException)
            {
                // Only a SqlException whose Number equals SQL_MAXAREASCENE_ERRORID becomes a
                // NotSupportedException carrying the ExceedingMaxAreaScene text in the current
                // culture. Other SqlExceptions are rethrown unchanged, and other exception types
                // are not caught here.
                if (sqlException.Number == SQL_MAXAREASCENE_ERRORID)
                    throw new NotSupportedException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExceedingMaxAreaScene, I18NManager.CurrentCulture));
                else
                    throw;
            }
        }
        #endregion

        #region Utility functions
        /// <summary>
        /// Assign the wireless sensor if there is sensor assigned to expansion SC provider while converting RPM or EMU for QSM
        /// </summary>
        private static void AssignWirelessSensorOnDeviceSensorAssociationForQSM()
        {
            // Both object types are loaded before the cache is read so enclosure devices and their
            // sensor connections are present. The loader results are discarded.
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.EnclosureDevice);
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.SensorConnection);

            // Only enclosure devices whose device class is a QSM class are visited. Within them,
            // only wireless sensor connections that already have assigned sensors are used.
            foreach (EnclosureDevice enclosureDevice in Cache.GetCache().GetAll(ObjectType.EnclosureDevice).Where(enclosure => ((EnclosureDevice)enclosure).DeviceClassType.IsDeviceClassForQSM()))
            {
                foreach (SensorConnection sensorConnection in
                        enclosureDevice.ChildSensorConnections.Where(sensorConnection => sensorConnection.GetAssignedSensors().Count > 0 && sensorConnection.SensorConnectionDetailInfo.SensorTypes.IsWireless()))
                {
                    AssignSensorsOnDeviceSensorAssociation(sensorConnection.GetAssignedSensors(), enclosureDevice);
                }
            }
        }

        /// <summary>
        /// Assign the sensors on device sensor associations which are available on EnclosureDevice
        /// </summary>
        /// <param name="sensorsToAssign">List of sensors need to assign.</param>
        /// <param name="enclosureDevice">enclosure that contains available device sensor association</param>
        private static void AssignSensorsOnDeviceSensorAssociation(IEnumerable<Sensor> sensorsToAssign, EnclosureDevice enclosureDevice)
        {
            foreach (Sensor sensor in sensorsToAssign)
            {
                // A sensor is skipped when no association for its sensor types is returned, so
                // some sensors may stay without one.
                DeviceSensorAssociation deviceSensorAssociation = enclosureDevice.GetNextAvailableDeviceSensorAssociation(sensor.SensorInfo.SensorTypes);
                if (deviceSensorAssociation != null)
                {
                    sensor.AssignDeviceSensorAssociation(deviceSensorAssociation);
                }
            }
        }

        /// <summary>
        /// Changes the legacy Infrared Sensor connection where lighting control type is "Same area as sensor" or "All zones in Same area as sensor" 
        /// to new lighting control type option
        /// </summary>
        private static void ConvertInfraredSensorConnection()
        {
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.InfraredSensorConnection);
            // Lighting control types other than the two legacy ones are left unchanged.
            Cache.GetCache().GetAll(ObjectType.InfraredSensorConnection).ForEach(infrared =>
            {
                var infraredSensorConnection = infrared as InfraredSensorConnection;

                if (infraredSensorConnection.LightingControlType == InfraredSensorConnectionLightingControlType.SameAreaAsSensor)
                {
                    infraredSensorConnection.LightingControlType = InfraredSensorConnectionLightingControlType.SpecificAreas;
                }
                else if (infraredSensorConnection.LightingControlType == InfraredSensorConnectionLightingControlType.AllZonesInSameAreaAsSensor)
                {
                    infraredSensorConnection.LightingControlType = InfraredSensorConnectionLightingControlType.SpecificZones;
                }
            });
        }

        /// <summary>
        /// If fixtures does not have voltage, defaults it to project's internation guide.
        /// </summary>
        private static void ConvertFixture(Domain domain)
        {
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Fixture);

            // Fixtures flagged as deleted are excluded.
            List<IDomainObject> fixtures = Cache.GetCache().GetAll(ObjectType.Fixture).Where(fix => !fix.IsDeleted).ToList();

            var locationCityInfo = ((Project)(domain.BelridorParent)).LocationCityInfo;
            // Nothing changes when the project has no location city or its IntlVoltGuide is
            // _Undefined.
            if (locationCityInfo != null && locationCityInfo.IntlVoltGuide != VoltageTypes.Undefined)
            {
                // Validations are suspended only around the voltage assignments. Fixtures that
                // already have a voltage keep it.
                BusinessRuleManager.GetInstance().SuspendValidations = true;

                foreach (Fixture fix in fixtures)
                {
                    if (fix.Voltage == VoltageTypes.Undefined)
                    {
                        fix.Voltage = locationCityInfo.IntlVoltGuide;
                    }
                }

                BusinessRuleManager.GetInstance().SuspendValidations = false;
            }
        }

        /// <summary>
        /// Updates the name of the areas to be unique within project and starts with the prefix of UserUniqueId.
        /// </summary>
        private static void UpdateAreaName(ReadOnlyCollection<Area> areaList)
        {
            foreach (Area area in areaList)
            {
                area.Name = GenerateAreaName(areaList, area);

                //Clear the user unique Id once the name include the same.
                area.SetProperty("UserUniqueId", string.Empty);

                // Recurses into child areas, so each nested list is renamed against its own
                // members.
                if (!area.IsLeaf)
                {
                    UpdateAreaName(area.GetAreas());
                }
            }
        }

        /// <summary>
        /// Generates the unique name of the area with combination of user unique id. Trims the length if it is exceeding the maximum length.
        /// </summary>
        private static string GenerateAreaName(ReadOnlyCollection<Area> areaList, Area area)
        {
            // When UserUniqueId is empty, the name is only changed by the uniqueness loop below.
            string newAreaName = area.Name;

            if (!string.IsNullOrEmpty(area.UserUniqueId))
            {
                newAreaName = area.UserUniqueId + "-" + area.Name;
                // Example: a 12-character UserUniqueId plus "-" plus a 45-character name gives 58
                // characters. trimLength is then 8, and the first 50 characters are kept.
                if (newAreaName.Length > MAX_AREA_NAME_SIZE)
                {
                    int trimLength = newAreaName.Length - MAX_AREA_NAME_SIZE;
                    newAreaName = newAreaName.Substring(0, (newAreaName.Length - trimLength));
                }
            }

            // Drops one trailing character at a time while another area in the same list
            // (different Id) has that name. For example, "Lobby" becomes "Lobb" if another area is
            // already named "Lobby". Current names are compared, so areas renamed earlier in
            // UpdateAreaName's loop count with their new names.
            while (areaList.Any(item => item.Name == newAreaName && item.Id != area.Id))
            {
                newAreaName = newAreaName.Substring(0, (newAreaName.Length - 1));
            }

            return newAreaName;
        }
        #endregion
    }
}
