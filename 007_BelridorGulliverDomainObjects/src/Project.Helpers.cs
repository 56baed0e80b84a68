/*
 * Holds the Project's project-level helpers: reading its child collections (area templates, area
 * groups, risers, RFIs, color swatch templates, graphical sheets and report templates), adding
 * children, generating names, and querying the cache and the project table. Public add methods run
 * a command object, cast the result of Execute back to Project, and then read the new child from
 * the end of the matching child list, or from a given index. The commands must therefore place the
 * child there. The internal AddNew methods write to the child lists directly. Several static
 * members use shared global state instead of this instance: the object cache, feature flags, the
 * I18N reader and the first row returned by sel_ProjectAll. Shade revalidation and device checks
 * walk the area tree from the root area, and the two model-info methods reset or clear a fixed set
 * of singleton calculators and providers.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Autofac;

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.CacheLoader;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.DomainObjects.ELCD;
    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.Infrastructure.Services;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.NetworkFramework;

    using Belridor.PCDesigner.DatabaseAccessServices;

    using Microsoft.Extensions.Logging;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    using Vlingo.Xoom.UUID;

    /// <summary>
    /// The Project.
    /// </summary>
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        /// <summary>
        /// Gets the Integration ID Object Types.
        /// </summary>
        /// <returns>Returns a Dictionary of Integration ID ObjectTypes.</returns>
        public static Dictionary<ObjectType, string> GetIntegrationIdObjectTypes()
        {
            // Builds a new dictionary on every call, so the labels come from the localized reader
            // as it stands at call time and each caller gets its own copy.
            Dictionary<ObjectType, string> integrationIdObjectTypes = [];

            IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();

            // Each object type is added exactly once; Dictionary.Add throws on a repeated key, so
            // every type in this list must stay distinct.
            integrationIdObjectTypes.Add(ObjectType.Area, reader.GetString(I18NStringKey.DomainObject_Area, null));
            integrationIdObjectTypes.Add(ObjectType.ControlStationDevice, reader.GetString(I18NStringKey.DomainObject_ControlStationDevice_string, null));
            integrationIdObjectTypes.Add(ObjectType.Link, reader.GetString(I18NStringKey.Link, null));
            integrationIdObjectTypes.Add(ObjectType.Fixture, reader.GetString(I18NStringKey.DomainObject_Fixture_string, null));
            integrationIdObjectTypes.Add(ObjectType.Interlock, reader.GetString(I18NStringKey.Interlock, null));
            integrationIdObjectTypes.Add(ObjectType.HvacController, reader.GetString(I18NStringKey.HVACProperty_Zones_HVACZone_string, null));
            integrationIdObjectTypes.Add(ObjectType.Link_EMITSensorLink, reader.GetString(I18NStringKey.PowerPro_PanelScheduleTemplateFile_LinkEMITSensorLink, null));
            integrationIdObjectTypes.Add(ObjectType.LightingGroup, reader.GetString(I18NStringKey.DomainObject_FixtureGroup_string, null));

            return integrationIdObjectTypes;
        }

        /// <summary>
        /// Clears all Toolboxes.
        /// </summary>
        public void ClearAllToolboxes()
        {
            // Deletes every device toolbox in the project, whatever design action it belongs to.
            this.ChildDeviceToolboxes.DeleteAll();
        }

        /// <summary>
        /// Clears Toolbox.
        /// </summary>
        /// <param name="designAction">New designAction.</param>
        public void ClearToolbox(DesignAction designAction)
        {
            // Expects at least one toolbox for the given action and deletes only the first match;
            // with no match, indexing the empty list throws ArgumentOutOfRangeException.
            var deviceToolbox = this.ChildDeviceToolboxes.Where(toolbox => toolbox.ActionId == designAction).ToList()[0];
            deviceToolbox.Delete();
        }

        /// <summary>
        /// Method to get all the emergency switchleg controllers which are of type DaliEm and DaliEmGroup.
        /// </summary>
        /// <returns>List containing all the dal emergency switchleg controllers.</returns>
        public static Dictionary<uint, IDomainObject> GetAllDaliEmergencySwitchlegControllers()
        {
            var emergencySwitchlegControllers = new Dictionary<uint, IDomainObject>();
            // Loads every emergency switchleg controller into the cache first, so the cache read
            // below sees the full set and not only what was loaded earlier.
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.EmergencySwitchLegController);
            var emergencySwitchlegControllerList = Cache.GetCache().GetAll(ObjectType.EmergencySwitchLegController);

            // Every cached controller is keyed by its Id, with no filtering by model type; a
            // repeated Id would make Dictionary.Add throw.
            foreach (var emergencyController in emergencySwitchlegControllerList)
            {
                emergencySwitchlegControllers.Add(emergencyController.Id, emergencyController);
            }
            return emergencySwitchlegControllers;
        }

        /// <summary>
        /// Gets the LoadTypeValue based on the given loadType.
        /// </summary>
        /// <param name="loadType">The chosen load type.</param>
        /// <returns>The Load type value associated with the load type if exists else returns null.</returns>
        public LoadTypeValues GetLoadTypeValues(LoadType loadType)
        {
            // Linear scan that returns the first entry whose LoadType matches; later entries with
            // the same type are never returned, and null means the project holds no values for
            // that load type.
            foreach (var loadTypeValue in this.ObservableLoadTypeValuesList)
            {
                if (loadTypeValue.LoadType == loadType)
                {
                    return loadTypeValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Method to return the Temperature Units.
        /// </summary>
        /// <returns>The Temperature Unit used in the project.</returns>
        public TemperatureUnitType CalculateTemperatureUnitType()
        {
            // Fahrenheit is returned whenever no zone supplies a unit.
            TemperatureUnitType tempUnitType = TemperatureUnitType.Fahrenheit;

            // Checking for whether Room Controller, HVAC is present in project and temperature unit is setup.
            var zoneObjects = Cache.GetCache().GetAll(ObjectType.HVACZone);
            // HVAC zones come first in the combined list, so when any exist the first HVAC zone is
            // the object examined below.
            zoneObjects.AddRange(Cache.GetCache().GetAll(ObjectType.RoomController));

            if (zoneObjects.Count > 0)
            {
                // Only the first object is examined; the as cast yields null for anything that is
                // not an HVACZone, and the default then stays. Example: one HVACZone whose first
                // assigned switchleg's first fixture assignment points at a Celsius fixture gives
                // Celsius.
                HVACZone zone = zoneObjects[0] as HVACZone;
                if (zone != null && zone.GetAssignedSwitchLegs().Any())
                {
                    // Reads the unit from the first fixture assignment of the first assigned
                    // switchleg, which presumes that switchleg has at least one assignment.
                    tempUnitType = zone.GetAssignedSwitchLegs().First().ChildFixtureAssignments[0].AssignedFixture.TemperatureUnits;
                }
            }
            else
            {
                // No Room Controller/HVAC is present in the project.
                // Checking for UI Zone object
                var uiZones = Cache.GetCache().GetAll(ObjectType.HeatingVentilationAirConditioningZoneControlUI);
                // The UI zone list is consulted only when the project has no HVAC zones or room
                // controllers at all, and again only its first entry counts.
                if (uiZones.Count > 0)
                {
                    tempUnitType = (uiZones[0] as HeatingVentilationAirConditioningZoneControlUI).TemperatureUnits;
                }
            }

            return tempUnitType;
        }

        /// <summary>
        /// Gets the current database projectType.
        /// </summary>
        /// <returns>The databases project type.</returns>
        public static ProductType GetCurrentDBproductType()
        {
            // None is returned when the product type column is missing or the query yields no row.
            ProductType productType = ProductType.Unknown;

            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_ProjectAll"))
            {
                using (IBelridorDataReader reader = dataProvider.ExecuteReader())
                {
                    // The column check runs before Read, so a result without the product type
                    // column never attempts the byte read; only the first row is used.
                    if (reader.ColumnExists(Fields.ProductType) && reader.Read())
                    {
                        // The stored byte is cast straight to the enum, with no check that it
                        // names a defined member.
                        productType = (ProductType)reader.GetByte(Fields.ProductType);
                    }
                }
            }

            return productType;
        }

        /// <summary>
        /// Gets the Maximum Processors Allowed For Radio Ra3.
        /// </summary>
        /// <returns>Returns Max processors for Radio RA3.</returns>
        public static uint GetMaximumProcessorsAllowedForRadioRa3()
        {
            // Used whenever the flag is absent, empty, not numeric or zero.
            uint defaultMaxProcessors = 1;
            uint maxProcessors;
            // Takes the first value of the feature flag; the null-conditional yields null when
            // GetValues returns null, and TryParse then fails. Example: a value of "3" returns 3,
            // while "0" or "abc" returns 1.
            if (uint.TryParse(FeatureFlagTypeExtentionMethods.GetFeatureFlagValue(FeatureFlagType.MaximumNumberOfIntegrationProcessorsPerProject).GetValues()?.FirstOrDefault(), out maxProcessors) && maxProcessors > 0)
            {
                return maxProcessors;
            }
            else
            {
                return defaultMaxProcessors;
            }
        }

        /// <summary>
        /// Generates a new GUID for the Project.
        /// </summary>
        internal void GenerateNewGuid()
        {
            // Kept only for the log entry below.
            var oldGuid = this.globalUniqueIdentifier;

            this.globalUniqueIdentifier = GuidGenerator.NewGuid();

            Log.LogInformation("Setting Project GUID. Old Guid: {OldGuid} New Guid: {NewGuid}", oldGuid, this.globalUniqueIdentifier);

            this.MarkDirty(false);
        }

        /// <summary>
        /// Clears Guid.
        /// </summary>
        internal void ClearGuid()
        {
            // Unlike GenerateNewGuid, this sets Guid.Empty without logging or calling MarkDirty.
            this.globalUniqueIdentifier = Guid.Empty;
        }

        /// <summary>
        /// Gets the name of the NextAvailableNameInList.
        /// </summary>
        /// <param name="objectType">Input objectType.</param>
        /// <param name="baseName">Input baseName.</param>
        /// <returns>Returns the name of the next available name in the list.</returns>
        public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
        {
            // Any type not listed below gets baseName back unchanged.
            string str = string.Empty;

            switch (objectType)
            {
                case ObjectType.GraphicalSheet:
                    str = this.ChildGraphicalSheets.GenerateNextObjectNameInList(baseName);
                    break;
                case ObjectType.Zone:
                case ObjectType.FixtureControl:
                case ObjectType.FluorescentFixtureControl:
                case ObjectType.Outlet:
                case ObjectType.Link_GRAFIKTPlink:
                case ObjectType.GATEWAYS:
                case ObjectType.DUETS:
                case ObjectType.Link_AuxLink:
                case ObjectType.Link_WiredLink:
                    // For all these fixture and link types, the fixture collection is queried with
                    // an empty connection key and the value 1, whichever of the types was passed.
                    string connectionKey = string.Empty;
                    str = this.ChildFixtures.GetNextAvailableFixtureName(objectType, baseName, connectionKey, 1);
                    break;
                case ObjectType.AreaFunction:
                    str = this.ChildAreaTemplates.GenerateNextObjectNameInList(baseName);
                    break;
                case ObjectType.ColorSwatchTemplate:
                    str = this.ChildColorSwatchTemplates.GenerateNextObjectNameInList(baseName);
                    break;
                // No uniqueness check is made here, so the returned name may equal an existing
                // one.
                default:
                    str = baseName;
                    break;
            }

            return str;
        }

        /// <summary>
        /// Gets the necessary ObjectType name of the NextAvailableNameInList.
        /// </summary>
        /// <param name="objectType">Input objectType.</param>
        /// <param name="numberLength">Input numberLength.</param>
        /// <returns>Returns the name of the next available name in the list.</returns>
        public string GetNextAvailableNameInList(ObjectType objectType, int numberLength)
        {
            string str = string.Empty;

            // Unlike the baseName overload, a type not listed here throws NotImplementedException
            // instead of getting a default.
            switch (objectType)
            {
                case ObjectType.GraphicalSheet:
                    str = this.ChildGraphicalSheets.GetNextObjectName(numberLength);
                    break;
                case ObjectType.QuickGrid:
                case ObjectType.QuickList:
                case ObjectType.QuickAreaList:
                case ObjectType.RadialList:
                    // The annotation template list receives the object type itself, so
                    // numberLength has no effect for these four list types.
                    str = this.ChildAnnotationTemplates.GetNextObjectName(objectType);
                    break;
                case ObjectType.FixtureGroup:
                    str = this.ChildFixtureGroups.GetNextObjectName(numberLength);
                    break;
                case ObjectType.ColorSwatchTemplate:
                    str = this.ChildColorSwatchTemplates.GetNextObjectName(numberLength);
                    break;
                default:
                    throw new NotImplementedException();
            }

            return str;
        }

        /// <summary>
        /// Call this method if model info data needs to be completely reset from database.
        /// Called when switching between EssentialsBasic and Essentials.
        /// </summary>
        public static void ResetModelInfoData()
        {
            // Resets product info and several calculators and disposes the PowerPanelCalculator
            // instance. ClearModelInfoCachedData clears more caches but never disposes that
            // calculator.
            ProductInfo.Instance.ResetInstance();
            PowerPanelModelDataProvider.Reset();
            SensorModelCalculator.Instance.Reset();
            PowerPanelCalculator.Instance.Dispose();
            LedClassicFixtureCalculator.Reset();
            LedClassicFixtureDimensionValues.Reset();
            SensorIncompatibleConnectionsCalculator.Instance.Reset();
        }

        /// <summary>
        /// Clears the cached data for model infos.
        /// </summary>
        public static void ClearModelInfoCachedData()
        {
            // Clears the caches shared with ResetModelInfoData and also the ELCD, fixture
            // controller, shade type, Oblania default model map and ProductInfoHelper caches,
            // without resetting the ProductInfo instance itself.
            ProductInfo.Instance.ClearCachedData();
            PowerPanelModelDataProvider.Reset();
            SensorModelCalculator.Instance.Reset();
            LedClassicFixtureCalculator.Reset();
            LedClassicFixtureDimensionValues.Reset();
            SensorIncompatibleConnectionsCalculator.Instance.Reset();
            ELCDCalculator.Clear();
            FixtureControllerCalculator.GetCalculator().Reset();
            Singleton<ShadeTypeCalculator>.Instance.Clear();
            OblaniaLightingLoadTypeProperties.ClearDefaultManufacturerModelsMap();
            ProductInfoHelper.ClearCachedData();
        }

        /// <summary>
        /// Gets the Programming JackType of the project.
        /// </summary>
        /// <returns>Returns the ProgrammingJackType.</returns>
        internal ProgrammingJackType GetProgrammingJackType()
        {
            // Optional is also the result when no qualifying wall station exists.
            ProgrammingJackType progPortType = ProgrammingJackType.Optional;
            // Looks only at the first domain's root area and keeps wall control devices plus Pico
            // or Shade 4-button station types.
            List<ControlStationDevice> wallStations = this.GetDomains()[0].RootArea.GetAllControlStationDevices().Where(csd => csd.IsWallControlDevice || csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button()).ToList();
            if (wallStations.Any())
            {
                // Only the first station decides: an international wall faceplate gives Optional
                // and any other gives Required, whatever the remaining stations are.
                progPortType = wallStations[0].IsInternationalWallFaceplate ? ProgrammingJackType.Optional : ProgrammingJackType.Required;
            }

            return progPortType;
        }

        /// <summary>
        /// Get All Shade Switchlegs for this Project.
        /// </summary>
        /// <returns>Enumerable for ShadeSwitchleg.</returns>
        public IEnumerable<ShadeSwitchLeg> GetAllShadeSwitchlegs()
        {
            // The leaf areas are fetched when this is called, but each area's switchlegs are
            // gathered only while the result is enumerated, and again on every enumeration.
            return GetRootArea().GetAllLeafAreas().SelectMany(area => area.GetAllSwitchLegs().OfType<ShadeSwitchLeg>());
        }

        /// <summary>
        /// Gets all the shade switchlegs which are to be drawn.
        /// </summary>
        /// <returns>List of shade switchlegs to be drawn.</returns>
        public IEnumerable<ShadeSwitchLeg> GetAllDrawnShades()
        {
            // Deferred filter; IsShadeDrawn is read for each shade at enumeration time, not when
            // this method returns.
            return this.GetAllShadeSwitchlegs().Where(shade => shade.IsShadeDrawn);
        }

        #region Device not found checks

        /// <summary>
        /// Gets a value indicating Does CCX Device Exist.
        /// </summary>
        public bool DoesCCXDeviceExistInProject
        {
            get
            {
                // Returns true as soon as any of three sources holds a CCX-related item: a fixture
                // that is a smart load fixture or has a CCX controller model, a CCX device
                // template, or a smart lamp on a smart load fixture. The && chain stops at the
                // first source that finds one.
                if (!Fetch().ObservableFixtures.Any(fix => fix.IsBelridorSmartLoadFixture || fix.FixtureControllerModelInfo?.IsClearConnectTypeXDevice() == true)
                    && !Fetch().ObservableDeviceTemplates.Any(dt => dt.ModelInfo.IsClearConnectTypeXDevice())
                    && !Fetch().GetRootArea().GetAllSmartLamps().Any(sml => sml.AssignedFixture.IsBelridorSmartLoadFixture))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Method to check whether the project has any panel.
        /// </summary>
        /// <returns> true if there is atleast one panel else false.</returns>
        public bool IsThereAnyPanelInProject()
        {
            // Walks templated and non-templated areas alike and returns at the first enclosure
            // that qualifies.
            foreach (Area area in this.GetRootArea().GetAllTemplatesAndNonTemplatedAreas())
            {
                foreach (Enclosure enclosure in area.GetEnclosures())
                {
                    // An enclosure counts if the report utility accepts it as a panel or if it has
                    // a non-smart ESN, so an enclosure the panel report rejects can still make
                    // this true.
                    if (ReportUtilities.IsValidPanelForReport(enclosure) || enclosure.HasNonSmartESN)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Method to check whether the project has any DMX device.
        /// </summary>
        /// <returns> true if there is atleast one DMX device else false.</returns>
        public bool IsThereAnyDMXDeviceInProject()
        {
            // Merges the links of every domain; Any stops at the first link that the DMX report
            // check accepts, and no domains or links gives false.
            return this.GetDomains().SelectMany(domain => domain.GetLinks()).Any(link => ReportUtilities.IsValidForDMXReport(link));
        }

        /// <summary>
        /// Method to check whether the project has any loop.
        /// </summary>
        /// <returns> true if there is atleast one loop else false.</returns>
        public bool IsThereAnyLoopInProject()
        {
            // Same walk as the DMX check, using the loop schedule report test instead.
            return this.GetDomains().SelectMany(domain => domain.GetLinks()).Any(link => ReportUtilities.IsValidForLoopScheduleReport(link));
        }
        #endregion

        #region Revalidation of shades, only after FCD.
        /// <summary>
        /// This methods  revalidates all the shade switchlegs in which there are more than one fixture assignments to the shade SwitchLeg.
        /// </summary>
        /// <param name="prioritizedSheetArea">prioritizedSheet.</param>
        public void ReValidateAllShades(Area prioritizedSheetArea = null)
        {
            // Stays an empty list, never null, when no sheet area is passed, so the verifiability
            // index always receives a list.
            List<Area> prioritizedLeafAreas = new List<Area>();

            if (prioritizedSheetArea != null)
            {
                prioritizedLeafAreas = prioritizedSheetArea.GetAllLeafAreas();
            }

            // The sort buffers every shade and computes all indices before the first ValidateShade
            // call, so validation cannot reorder the remaining shades. Higher indices go first,
            // and because OrderByDescending is stable, shades with equal indices keep their
            // GetAllDrawnShades order.
            var drawnShadesOrderedByVerifiability = this.GetAllDrawnShades().OrderByDescending(shade => shade.VerifiabilityIndexForValidateShades(prioritizedLeafAreas));
            foreach (var drawnShade in drawnShadesOrderedByVerifiability)
            {
                drawnShade.ValidateShade(true);
            }
        }

        /// <summary>
        /// This method validates shades that are in "Checking Shade!" state.
        /// This state will happen in a CB to SI monitored only conversion when
        /// validation is canceled or when a connection is set up before
        /// validation is complete.
        /// </summary>
        public void ValidateShadesWithUnknownState()
        {
            // Searches every switchleg under the root area, drawn or not, and keeps only shades
            // whose validation state is Unknown.
            var allShadesWithUnknownState = GetRootArea().GetAllSwitchLegs().OfType<ShadeSwitchLeg>().Where(shade => shade.ShadeValidationState == ShadeValidationState.Unknown);

            foreach (var shadeWithUnknownState in allShadesWithUnknownState)
            {
                shadeWithUnknownState.ValidateShade(false);
            }
        }
        #endregion

        /// <summary>
        /// Method to check if the Project location is compatible to have DMX.
        /// </summary>
        /// <param name="message">Actualy instruction given for the user. To be displayed with UI.</param>
        /// <returns>Returns true if compatible else returns false with an errore message</returns>
        public static bool IsProjectLocationCompatible(out string message)
        {
            // The message stays empty whenever the location is compatible.
            message = string.Empty;
            string cityName = string.Empty;
            bool isProjectLocationCompatible = true;
            // Stays 0 when the column is missing or no row exists, and 0 falls through to the
            // compatible default below.
            uint stateID = 0;
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_ProjectAll"))
            {
                using (IBelridorDataReader reader = dataProvider.ExecuteReader())
                {
                    // Only the first row of the project table is read.
                    if (reader.ColumnExists("SelectedStateID") && reader.Read())
                    {
                        // The signed column value is cast to uint; the city name is read only if
                        // its column exists.
                        stateID = (uint)reader.GetInt32("SelectedStateID");
                        cityName = reader.GetStringIfFieldNameExists("SelectedCityName");
                    }
                }
            }

            // Four specific state IDs are treated as incompatible; every other value, including 0,
            // counts as compatible.
            switch (stateID)
            {
                case 313:
                case 355:
                case 388:
                case 416:
                    isProjectLocationCompatible = false;
                    // The localized warning is formatted with the city name read above, which can
                    // be empty.
                    message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ErrorAndWarnings_WarningForAlaskaCity, cityName);
                    break;
                default:
                    isProjectLocationCompatible = true;
                    break;
            }

            return isProjectLocationCompatible;
        }

        /// <summary>
        /// Get the Report Templates.
        /// </summary>
        /// <returns>the report templates.</returns>
        public ReadOnlyCollection<ReportTemplate> GetReportTemplates()
        {
            return this.ReportTemplates.GetContents();
        }

        /// <summary>
        /// Gets a list of Report Templates.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ReportTemplate> ObservableReportTemplates
        {
            get
            {
                return this.ReportTemplates.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets a list of Graphical Sheets.
        /// </summary>
        public BelridorObservableReadOnlyCollection<GraphicalSheet> ObservableGraphicalFloorPlans
        {
            get
            {
                return this.ChildGraphicalSheets.GetObservableContents();
            }
        }

        /// <summary>
        /// Returns all floors of this project.
        /// </summary>
        /// <returns>A equivalent complete copy of all the floors.</returns>
        public List<Area> GetAllFloors()
        {
            // Maps each graphical sheet to the parent floor of its associated domain object and
            // removes duplicates, so several sheets on one floor yield a single entry.
            return this.ObservableGraphicalFloorPlans.Select(sheet => sheet.AssociatedDomainObject.GetParentFloor()).Distinct().ToList();
        }

        /// <summary>
        /// Get the Area Templist.
        /// </summary>
        /// <returns>the templist.</returns>
        public ReadOnlyCollection<AreaTemplate> GetAreaTemplates()
        {
            return this.ChildAreaTemplates.GetContents();
        }

        /// <summary>
        /// Gets a list of Area Templates.
        /// </summary>
        public BelridorObservableReadOnlyCollection<AreaTemplate> ObservableAreaTemplates
        {
            get
            {
                return this.ChildAreaTemplates.GetObservableContents();
            }
        }

        /// <summary>
        /// Method to delete the Cloud Syncable Object Details for the project.
        /// </summary>
        public void DeleteCloudSyncableObjectDetails()
        {
            // Deletes the details and clears the field, so the next GetCloudSyncableObjectDetails
            // call builds a new instance.
            if (this.cloudSyncableObjectDetails != null)
            {
                this.cloudSyncableObjectDetails.Delete();
                this.cloudSyncableObjectDetails = null;
            }
        }

        /// <summary>
        /// Get the Cloud Syncable Object Details of the project.
        /// </summary>
        /// <returns>Cloud Sync Details of the project.</returns>
        public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
        {
            if (this.cloudSyncableObjectDetails == null)
            {
                // Built lazily on first request from the project Id, its object type as a ushort,
                // the current PlaceIntegrationDetails.PlaceId and Guid.Empty. Later calls return
                // the same instance until it is deleted.
                this.cloudSyncableObjectDetails = new CloudSyncableObjectDetails(this.Id, (ushort)this.ObjectType, PlaceIntegrationDetails.PlaceId, Guid.Empty);
            }

            return this.cloudSyncableObjectDetails;
        }

        /// <summary>
        /// Gets the floor plan graphical items of the project.
        /// </summary>
        /// <returns>Graphical sheets of the project.</returns>
        public ReadOnlyCollection<GraphicalSheet> GetFloorPlanGraphicalItems()
        {
            return this.ChildGraphicalSheets.GetContents();
        }

        /// <summary>
        /// Gets a list of Risers.
        /// </summary>
        public BelridorObservableReadOnlyCollection<Riser> ObservableRisers
        {
            get
            {
                return this.ChildRisers.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the area group list.
        /// </summary>
        /// <returns>area group list.</returns>
        public ReadOnlyCollection<AreaGroup> GetAreaGroups()
        {
            return this.ChildAreaGroups.GetContents();
        }

        /// <summary>
        /// Gets a list of areaGroup.
        /// </summary>
        public BelridorObservableReadOnlyCollection<AreaGroup> ObservableAreaGroups
        {
            get
            {
                return this.ChildAreaGroups.GetObservableContents();
            }
        }

        /// <summary>
        /// Adds a new area group.
        /// </summary>
        /// <returns>new area group.</returns>
        public AreaGroup AddNewAreaGroup()
        {
            // The result of Execute is cast to Project, and the new group is taken as the last
            // child, so this relies on the command appending the group at the end.
            var project = (Project)new AddNewChildCommand(this, ObjectType.AreaGroup).Execute();
            return project.ChildAreaGroups[project.ChildAreaGroups.Count - 1];
        }

        /// <summary>
        /// Adds a new area group.
        /// </summary>
        /// <param name="name">Name of the areaGroup.</param>
        /// <returns>new area group.</returns>
        public AreaGroup AddNewAreaGroup(string name)
        {
            // Same read-back from the end of the list, with the caller's name passed to the
            // command.
            var project = (Project)new AddNewChildCommand(this, ObjectType.AreaGroup, name).Execute();
            return project.ChildAreaGroups[project.ChildAreaGroups.Count - 1];
        }

        /// <summary>
        /// Gets the new area group.
        /// </summary>
        /// <param name="name">Name of the areaGroup.</param>
        /// <param name="groupType">Type of the areaGroup.</param>
        /// <returns>new area group.</returns>
        public AreaGroup AddNewAreaGroup(string name, AreaGroupType groupType)
        {
            // Uses the dedicated area group command so the group type can be set; the new group is
            // again read from the end of the list.
            var project = (Project)new AddNewAreaGroupCommand(this, name, groupType).Execute();
            return project.ChildAreaGroups[project.ChildAreaGroups.Count - 1];
        }

        /// <summary>
        /// Gets the new area group.
        /// </summary>
        /// <param name="name">Name of the areaGroup.</param>
        /// <param name="groupType">Type of the areaGroup.</param>
        /// <returns>new area group.</returns>
        internal AreaGroup AddNewAreaGroupInternal(string name, AreaGroupType groupType)
        {
            // Adds straight to the child list without a command object.
            return this.ChildAreaGroups.AddNew(name, groupType);
        }

        /// <summary>
        /// Gets the riser list.
        /// </summary>
        /// <returns>riser list.</returns>
        public ReadOnlyCollection<Riser> GetRisers()
        {
            return this.ChildRisers.GetContents();
        }

        /// <summary>
        /// Adds the new riser.
        /// </summary>
        /// <returns>new riser.</returns>
        public Riser AddNewRiser()
        {
            // The new riser is read back as the last child, so the command must append it.
            var project = (Project)new AddNewChildCommand(this, ObjectType.Riser).Execute();
            return project.ChildRisers[project.ChildRisers.Count - 1];
        }

        /// <summary>
        /// Adds new riser.
        /// </summary>
        /// <param name="name">Name of the riser.</param>
        /// <returns>new riser.</returns>
        public Riser AddNewRiser(string name)
        {
            // Same as above, with the caller's name passed to the command.
            var project = (Project)new AddNewChildCommand(this, ObjectType.Riser, name).Execute();
            return project.ChildRisers[project.ChildRisers.Count - 1];
        }

        /// <summary>
        /// Get the ColorSwatcthTemplate Templist.
        /// </summary>
        /// <returns>the templist.</returns>
        public ReadOnlyCollection<ColorSwatchTemplate> GetColorSwatchTemplates()
        {
            return this.ChildColorSwatchTemplates.GetContents();
        }

        /// <summary>
        /// Gets The ObservableColorSwatchTemplates.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ColorSwatchTemplate> ObservableColorSwatchTemplates
        {
            get
            {
                return this.ChildColorSwatchTemplates.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the RFI list.
        /// </summary>
        /// <returns>RFI list.</returns>
        public ReadOnlyCollection<RFI> GetRFIs()
        {
            return this.ChildRFIs.GetContents();
        }

        /// <summary>
        /// Gets a list of RFI.
        /// </summary>
        public BelridorObservableReadOnlyCollection<RFI> ObservableRFIs
        {
            get
            {
                return this.ChildRFIs.GetObservableContents();
            }
        }

        /// <summary>
        /// Adds the new rfi for area.
        /// </summary>
        /// <param name="area">Area.</param>
        /// <param name="rfiCommandParameters">RFI command parameters.</param>
        /// <returns>Returns the RFI.</returns>
        public RFI AddNewRFIForArea(Area area, RFICommandParameters rfiCommandParameters)
        {
            // The RFI command is built for this project and area, and the new RFI is read back
            // from the end of ChildRFIs.
            var project = (Project)new AddNewRFIForAreaCommand(this, area, rfiCommandParameters).Execute();
            return project.ChildRFIs[project.ChildRFIs.Count - 1];
        }

        /// <summary>
        /// Adds the new rfi for area.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="area">Area.</param>
        /// <param name="rfiCommandParameters">RFI command parameters.</param>
        /// <returns>Returns the RFI.</returns>
        public RFI AddNewRFIForArea(int index, Area area, RFICommandParameters rfiCommandParameters)
        {
            // The index goes to the command; the value returned here is read from ChildRFIs at
            // that index.
            var project = (Project)new AddNewRFIForAreaCommand(this, index, area, rfiCommandParameters).Execute();
            return project.ChildRFIs[index];
        }

        /// <summary>
        /// Adds the new rfi for area.
        /// </summary>
        /// <param name="name">Name of the rfi.</param>
        /// <param name="area">Area.</param>
        /// <param name="rfiCommandParameters">RFI command parameters.</param>
        /// <returns>Returns the RFI.</returns>
        public RFI AddNewRFIForArea(string name, Area area, RFICommandParameters rfiCommandParameters)
        {
            var project = (Project)new AddNewRFIForAreaCommand(this, name, area, rfiCommandParameters).Execute();
            return project.ChildRFIs[project.ChildRFIs.Count - 1];
        }

        /// <summary>
        /// Adds the new rfi for area.
        /// </summary>
        /// <param name="name">Name of the rfi.</param>
        /// <param name="index">Index.</param>
        /// <param name="area">Area.</param>
        /// <param name="rfiCommandParameters">RFI command parameters.</param>
        /// <returns>Returns the RFI.</returns>
        public RFI AddNewRFIForArea(string name, int index, Area area, RFICommandParameters rfiCommandParameters)
        {
            var project = (Project)new AddNewRFIForAreaCommand(this, index, name, area, rfiCommandParameters).Execute();
            return project.ChildRFIs[index];
        }

        /// <summary>
        /// Adds the new child internal rfi.
        /// </summary>
        /// <param name="area">Area.</param>
        /// <param name="rfiCommandParameters">The RFI Command parameter.</param>
        /// <returns>Returns the RFI.</returns>
        internal RFI AddNewChildInternalRFI(Area area, RFICommandParameters rfiCommandParameters)
        {
            // Adds directly to the RFI list without a command object.
            return this.ChildRFIs.AddNewRFI(area, rfiCommandParameters);
        }

        /// <summary>
        /// Adds the new child internal rfi.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="area">Area.</param>
        /// <param name="rfiCommandParameters">The RFI Command parameter.</param>
        /// <returns>Returns the RFI.</returns>
        internal RFI AddNewChildInternalRFI(int index, Area area, RFICommandParameters rfiCommandParameters)
        {
            // Overloads that take an index use InsertNewRFI, and the others use AddNewRFI.
            return this.ChildRFIs.InsertNewRFI(index, area, rfiCommandParameters);
        }

        /// <summary>
        /// Adds the new child internal rfi.
        /// </summary>
        /// <param name="childName">Name of the rfi.</param>
        /// <param name="area">Area.</param>
        /// <param name="rfiCommandParameters">The RFI Command parameter.</param>
        /// <returns>Returns the RFI.</returns>
        internal RFI AddNewChildInternalRFI(string childName, Area area, RFICommandParameters rfiCommandParameters)
        {
            return this.ChildRFIs.AddNewRFI(childName, area, rfiCommandParameters);
        }

        /// <summary>
        /// Adds the new child internal rfi.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="childName">Name of the rfi.</param>
        /// <param name="area">Area.</param>
        /// <param name="rfiCommandParameters">The RFI Command parameter.</param>
        /// <returns>Returns the RFI.</returns>
        internal RFI AddNewChildInternalRFI(int index, string childName, Area area, RFICommandParameters rfiCommandParameters)
        {
            return this.ChildRFIs.InsertNewRFI(index, childName, area, rfiCommandParameters);
        }

        /// <summary>
        /// Adds the new area template.
        /// </summary>
        /// <returns>Returns the new area template.</returns>
        public AreaTemplate AddNewAreaTemplate()
        {
            var project = (Project)new AddNewChildCommand(this, ObjectType.AreaFunction).Execute();

            // The "None" room type name comes from the VisualIdManager, so the comparison below
            // matches the name as localized at run time. Last with a predicate throws
            // InvalidOperationException if no template has that room type name.
            var none = VisualIdManager.GetManager().GetString(I18NStringKey.AreaFunction_None);

            // Return the last item that is None - Previously we selected the first item here, which caused issues where importing to an Essentials project that contained an Area function named None would cause the area function to not be set to default on creation.
            // Later entries are more guaranteed to be the area function created
            return project.ChildAreaTemplates.Last(x => x.RoomType.Name == none);
        }

        /// <summary>
        /// Adds the new area template with name.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <returns>Returns the new area template.</returns>
        public AreaTemplate AddNewAreaTemplate(string name)
        {
            // The name only goes to the command; the template is still chosen by its None room
            // type, not by this name.
            var project = (Project)new AddNewChildCommand(this, ObjectType.AreaFunction, name).Execute();
            var none = VisualIdManager.GetManager().GetString(I18NStringKey.AreaFunction_None);

            // Return the last item that is None - Previously we selected the first item here, which caused issues where importing to an Essentials project that contained an Area function named None would cause the area function to not be set to default on creation.
            // Later entries are more guaranteed to be the area function created
            return project.ChildAreaTemplates.Last(x => x.RoomType.Name == none);
        }

        /// <summary>
        /// Adds the new area template with name and sort order.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <returns>Returns the new area template.</returns>
        public AreaTemplate AddNewAreaTemplate(string name, int sortOrder)
        {
            var project = (Project)new AddNewChildCommand(this, ObjectType.AreaFunction, name, sortOrder).Execute();
            // The template is read back at position sortOrder, so the command must have placed it
            // at that index; a sortOrder outside the list throws.
            return project.ChildAreaTemplates[sortOrder];
        }

        /// <summary>
        /// Removes the area functions.
        /// </summary>
        public void RemoveAreaFunctions()
        {
            // Checks the backing field instead of ChildAreaTemplates, so nothing is deleted when
            // that list has not been created.
            if (this.childAreaTemplateList != null)
            {
                this.childAreaTemplateList.DeleteAll();
            }
        }

        /// <summary>
        /// Adds the new area function internal.
        /// </summary>
        /// <returns>Returns DomainObjectBase.</returns>
        internal DomainObjectBase AddNewAreaFunctionInternal()
        {
            // Adds directly to the area template list without a command object and returns the
            // result as DomainObjectBase.
            return this.ChildAreaTemplates.AddNew();
        }
    }
}
