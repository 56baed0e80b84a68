/*
 * Loads a project's saved settings from a database row, resolves its city and time zone, and
 * copies the key values into project preferences. Device models are checked against a filter
 * snapshot built from the project's location, RF frequency, voltages, transformer plug, demo flag
 * and temperature units; that same check decides which application placeholders become project
 * placeholders. Default device toolboxes come from the country's reference data for a design
 * action, with a fallback when none exists. Processors assigned to a system are recorded against
 * the project so they can be marked for transfer, and the project's transfer flag is mirrored to
 * its first domain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The project domain object class.
    /// </summary>
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        #region Additional Methods

        /// <summary>
        /// Creates the Project's FamilyCategoryPlaceholders
        /// from the Application's FamilyCategoryPlaceholders
        /// </summary>
        /// <param name="deviceBucket">The DeviceBucket passed in</param>
        /// <param name="appFamilyCategoryPlaceholderList">The list of Application FamilyCategoryPlaceholders</param>
        private void CreateProjectFamilyCategoryPlaceholderFromApplicationFamilyCategoryPlaceholder(
            DeviceBucket deviceBucket,
            IList<IFamilyCategoryPlaceholder> appFamilyCategoryPlaceholderList)
        {
            // With an empty list nothing is added to the bucket.
            if (appFamilyCategoryPlaceholderList.Count > 0)
            {
                // Each placeholder tries its selected model first and then its alternate, and is
                // added only if the final model exists, is not obsolete, passes the project filter
                // and belongs to the current product.
                foreach (IFamilyCategoryPlaceholder appFamilyCategoryPlaceholder in appFamilyCategoryPlaceholderList)
                {
                    // Check whether the selected  model info supports in that channel or not
                    // This validation is being done for indivisual pro - 7071
                    ModelInfo selectedModelInfo = ModelInfoController.GetController().GetChannelFilteredModelInfo(appFamilyCategoryPlaceholder.SelectedModelInfoId);
                    // True means the model passed the project filter and may be added; it stays
                    // false when the lookup returns null, which sends control to the alternate
                    // check.
                    bool isModelFiltered          = false;

                    // A null lookup result leaves the flag false, so the alternate model is tried
                    // next.
                    if (selectedModelInfo != null)
                        isModelFiltered = IsModelFiltered(selectedModelInfo);

                    //If the selected model id is null or if the model is not available for the project with Filtered Model Info
                    if (!isModelFiltered)
                    {
                        //Checking for AlernateSelectedModelInfoId
                        if (appFamilyCategoryPlaceholder.AlternateSelectedModelInfoId != null)
                        {
                            // The alternate replaces the selected model even if it also fails the
                            // filter; in that case the flag stays false and the placeholder is
                            // skipped further down.
                            selectedModelInfo = ModelInfoController.GetController().GetChannelFilteredModelInfo(appFamilyCategoryPlaceholder.AlternateSelectedModelInfoId.Value);

                            if (selectedModelInfo != null)
                                isModelFiltered = IsModelFiltered(selectedModelInfo);

                            // if the alternative model is also not available for the project then no need to select a device back in the relevant device bucket category
                            // and we ignore the device placeholder when creating project level placeholder.
                            if (isModelFiltered)
                            {
                                // The warning records both the original id and the alternate id
                                // that is now used in its place.
                                Log.LogWarning(
                                    "ModelInfoId: {SelectedModelInfoId} is not supported, AlternateSelectedModelInfoId: {AlternateModelInfoId} is supported for ProductType: {ProductType}",
                                    appFamilyCategoryPlaceholder.SelectedModelInfoId, selectedModelInfo.Id,
                                    GulliverConfiguration.Instance.ProductType);
                            }
                        }
                    }

                    // check if model info id is part of current product (channel)
                    if (selectedModelInfo != null && !ProductInfo.Instance.GetAllModelInfoIdsForProduct().Contains(selectedModelInfo.Id))
                    {
                        // This check applies to whichever model ended up selected, primary or
                        // alternate. Clearing the flag blocks the add even after the filter
                        // passed, and the alternate is not tried again at this point: a primary
                        // that passes the filter but is not in the product's id list yields no
                        // placeholder.
                        isModelFiltered = false;
                        Log.LogWarning("SelectedModelInfoId: {ModelInfoId} not found in Product: {ProductType}",
                            selectedModelInfo.Id, GulliverConfiguration.Instance.ProductType);
                    }

                    // Final gate: obsolete models are dropped here even when they pass both the
                    // filter and the product check.
                    if (((selectedModelInfo != null) && !selectedModelInfo.IsObsolete) && isModelFiltered)
                    {
                        // The category comes from the application placeholder's own category id,
                        // and its IsAuto setting is carried over unchanged.
                        FamilyCategoryInfo familyCategoryInfoObject =
                            FamilyCategoryInfo.Fetch(appFamilyCategoryPlaceholder.FamilyCategoryInfoId);

                        deviceBucket.AddNewFamilyCategoryPlaceholder(familyCategoryInfoObject, selectedModelInfo,
                            appFamilyCategoryPlaceholder.IsAuto);
                    }
                }
            }
        }

        /// <summary>
        /// Shows only models of location country and RF Frequency on Toolbox.
        /// </summary>
        public void FilterModelInfosWithLocationRFFrequencyAndVoltage()
        {
            // The filter parameters are rebuilt on every call, so the toolbox reflects the
            // project's current location, frequency and voltage values.
            var modelFilterParameters = GetModelFilterParameters();
            ProductInfoHelper.FilterModelInfosWithLocationRFFrequencyAndVoltage(modelFilterParameters);
        }

        /// <summary>
        /// Boolean function to check whether the passed model is filtered based on RF Band and Location
        /// </summary>
        /// <param name="modelInfo">Model that needs to be checked to see if it is filtered</param>
        /// <returns></returns>
        public bool IsModelFiltered(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            // A new parameter set is built for each model checked, including a fresh read of the
            // location-override preference, so results follow any change made between calls.
            var modelFilterParameters = GetModelFilterParameters();
            return ProductInfoHelper.IsModelFiltered(modelInfo, modelFilterParameters);
        }


        /// <summary>
        /// Returns the info of the first city in the custom city's state rather than of the custom
        /// city itself; the state must hold at least one city, or the index lookup throws.
        /// </summary>
        private LocationCityInfo GetLocationCityInfoForCustomCity(LocationCity customCity)
        {
            return LocationCityInfo.Fetch(customCity.LocationState.ObservableLocationCities[0].Id);
        }

        /// <summary>
        /// Function to get the list of model filtered for Toolbox display based on Product Mode.
        /// </summary>
        /// <returns>Returns the list of model that needs to be displayed in the toolbox</returns>
        public ReadOnlyCollection<Gulliver.InfoObjects.ModelInfo.ModelInfo> GetFilterModelsForCurrentProductMode(uint categoryId, uint productMode)
        {
            // Passes straight through to the product info singleton; the category and product mode
            // come from the caller, and no project field is used.
            return ProductInfo.Instance.GetFilteredModelsForCurrentProductMode(categoryId, productMode);
        }

        /// <summary>
        /// Function to get the list of model info ids that must not be shown in the toolbox.
        /// </summary>
        /// <returns>Returns the list of model info ids that must not be shown in the toolbox</returns>
        public ReadOnlyCollection<uint> GetModelInfoIdsExcludedForProductMode()
        {
            // Comes from the product info singleton; this project's settings play no part in the
            // result.
            return ProductInfo.Instance.GetModelInfoIdsExcludedForProductMode();
        }


        public TableTopFilterInfo GetTableTopFilterInfo(uint modelInfoID)
        {
            // Delegates to the helper for the given model id; no project state is involved.
            return ProductInfoHelper.GetTableTopFilterInfo(modelInfoID);
        }
        #endregion Additional Methods

        /// <summary>
        /// Gathers the project's location, RF, voltage, transformer, demo and temperature settings
        /// into one object, used by both the toolbox filter and the per-model check.
        /// </summary>
        public ModelFilterParameters GetModelFilterParameters()
        {
            // The override flag is read from the local preference store, not from the project; if
            // the value comes back null, Convert.ToBoolean yields false, so the override counts as
            // disabled.
            var IsLocationOverrideEnabled = Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsLocationOverrideEnabled, PreferenceTypes.Local));
            var modelFilterParameters = new ModelFilterParameters();
            modelFilterParameters.LocationCityInfo = this.LocationCityInfo;
            modelFilterParameters.RfFrequency = this.RfProductFrequency;
            modelFilterParameters.CommonVoltage = this.MostCommonVoltage;
            modelFilterParameters.AlternateVoltage = this.AlternateVoltage;
            modelFilterParameters.TransformerType = this.TransformerPlug;
            modelFilterParameters.IsDemoProject = this.IsDemoProject;
            modelFilterParameters.TemperatureUnitType = this.TemperatureUnits;
            modelFilterParameters.IsLocationOverrideEnabled = IsLocationOverrideEnabled;
            return modelFilterParameters;
        }

        #region Devices Toolbox Inititalization From Reference Info

        /// <summary>
        /// Finds the country's default toolbox for the given design action, copies it into a
        /// project toolbox, and makes sure the copy has buckets; with no matching default, a
        /// generic default toolbox is built for the action.
        /// </summary>
        public DeviceToolbox InitializeDeviceToolboxFromReferenceInfo(DesignAction designActionId)
        {
            IDeviceToolbox defaultDeviceToolbox = null;

            /* For demo project always get the default toolboxes from the first country.
             * For a real project get the default toolbox according to the selected city.             
            */
            if (IsDemoProject)
            {
                // SingleOrDefault returns null when no toolbox matches the action and throws when
                // more than one does, so each action may have at most one default toolbox per
                // product type.
                defaultDeviceToolbox =
                    ((LocationCountryInfo.Fetch(1)).GetDeviceToolboxInfos(GulliverConfiguration.Instance.ProductType))
                        .Where(
                            (defaultToolbox) =>
                                defaultToolbox.ActionId == designActionId)
                        .SingleOrDefault();
            }
            else
            {
                // Reaches the country through the selected city and its state, so the project's
                // city info must resolve before this call.
                defaultDeviceToolbox =
                    (this.LocationCityInfo.LocationStateInfo.LocationCountryInfo
                         .GetDeviceToolboxInfos(GulliverConfiguration.Instance.ProductType))
                        .Where(
                            (defaultToolbox) =>
                                defaultToolbox.ActionId == designActionId)
                        .SingleOrDefault();
            }

            // Stays null only until one of the two branches below assigns it.
            DeviceToolbox projectDeviceToolbox = null;
            if (defaultDeviceToolbox != null)
            {
                // Only the toolbox copy is made here; bucket checks follow.
                projectDeviceToolbox = CreateProjectToolboxFromDeviceToolbox(defaultDeviceToolbox);

                //Some productmodes has toolbox with bucket-Create a project toolbox bucket 
                if ((!projectDeviceToolbox.GetChildDeviceBuckets().Any()))
                {
                    // Two buckets are added, so a copied toolbox that had no buckets always ends
                    // up with exactly two.
                    projectDeviceToolbox.AddNewDeviceBucket();
                    projectDeviceToolbox.AddNewDeviceBucket();
                }
            }
            else
                projectDeviceToolbox = CreateDefaultToolbox(designActionId);

            return projectDeviceToolbox;
        }

        /// <summary>
        /// Method which initializes City Information from Locationcity domain object.
        /// </summary>
        /// <param name="cityInformation">Locationcity object to find default values</param>
        private void InitializeDefaultValuesFromLocationCity(LocationCity cityInformation)
        {
            // Events are suppressed while backing fields are written directly, so the city, state,
            // time zone, coordinates and frequency change without a notification for each field.
            SuppressEvent = true;
            selectedCityName = cityInformation.Name;
            // State and time zone are held as lazy references by id and fetched only on first
            // access.
            selectedState = new ReferenceLazyLoad<uint, ObjectType, LocationState>(cityInformation.LocationState.Id, LocationState.Fetch);
            // The city id is stored as a signed int; elsewhere in this class -1 marks a city that
            // could not be found.
            selectedCityID = Convert.ToInt32(cityInformation.Id);
            timeZone = new ReferenceLazyLoad<uint, ObjectType, LocationTimeZone>(cityInformation.LocationTimeZone.Id, LocationTimeZone.Fetch);
            latitude = cityInformation.Latitude;
            longitude = cityInformation.Longitude;
            // The RF frequency is reset to the city's default whenever the city defaults are
            // applied.
            rfProductFrequency = cityInformation.DefaultRFFrequency;
            SuppressEvent = false;
        }

        #endregion Devices Toolbox Inititalization From Reference Info

        #region Override Methods

        /// <summary>
        /// Initializes object from database.
        /// </summary>
        /// <param name="reader">An instance of an interface for reading fields
        /// from the database.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed for the whole load and are re-enabled only after MarkOld.
            SuppressEvent = true;

            // The cast is applied to the nullable reader result; the null-forgiving operator
            // assumes the column always has a value.
            id = (uint)reader.GetUInt32("ProjectID")!;

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            // The where-used id is applied through SetWhereUsed instead of being stored in a field
            // here.
            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");

            userId = reader.GetString(UserIdProperty);

            // A project has no parent, so its parent reference wraps null.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>((DomainObjectBase)null));

            globalUniqueIdentifier = reader.GetGuid("GUID");

            lastTweakTimestamp = reader.GetNotNullUInt32("LastTweakTimestamp");

            // Only the state id is read now; the state itself is fetched when first used, as it is
            // during the city lookup below.
            selectedState = new ReferenceLazyLoad<uint, ObjectType, LocationState>(reader.GetNotNullUInt32("SelectedStateID"), LocationState.Fetch);
            selectedCityName = reader.GetString("SelectedCityName");
            latitude = reader.GetNotNullInt32("Latitude");
            longitude = reader.GetNotNullInt32("Longitude");

            uint timeZoneId = reader.GetNotNullUInt32("TimeZoneID");
            timeZone = new ReferenceLazyLoad<uint, ObjectType, LocationTimeZone>(timeZoneId, LocationTimeZone.Fetch);
            // Casting a byte to an enum does not check the range, so an unknown stored code loads
            // as an unnamed enum value rather than failing.
            currentIntegrationIdTemplateType = (IntegrationIDTemplateType)(reader.GetByte("CurrentIntgrnIdTemplateType"));

            projectType = (ProjectType)reader.GetByte("ProjectType");
            projectPhase = ProjectPhaseType.FromCode(reader.GetByte("ProjectPhase"));
            reCalculateDeviceNumbering = reader.GetBool("ReCalculateDeviceNumbering");
            rfiID = reader.GetString(RFIIDPRoperty);
            placeFirstSystemName = reader.GetString("PlaceFirstSystemName");
            dateOfRequest = reader.GetDateTime(DateOfRequestPRoperty);
            requestReplyDate = reader.GetDateTime(RequestReplyDatePRoperty);
            // The revision is overwritten only when the column holds a non-empty string; otherwise
            // the field keeps the value it already had.
            if (!string.IsNullOrEmpty(reader.GetString("DocumentRevision")))
            {
                documentRevision = reader.GetString("DocumentRevision");
            }
            isNetworkByBelridor = reader.GetBool("IsNetworkByBelridor");

            mostCommonVoltage = (VoltageTypes)reader.GetInt32("MostCommonVoltage")!;

            mostCommonAmperage = (BreakerSizeTypes)reader.GetByte("MostCommonAmperage");

            alternateVoltage = (VoltageTypes)reader.GetInt32("AlternateVoltage")!;

            alternateAmperage = (BreakerSizeTypes)reader.GetByte("AlternateAmperage");

            lineFrequency = (FrequencyType)reader.GetByte("LineFrequency");
            rfProductFrequency = (RFFrequencyType)reader.GetByte("RfProductFrequency");
            transformerPlug = (Gulliver.InfoObjects.ModelInfo.TransformerType)reader.GetByte("TransformerPlug");

            // The project row sets the global product type, which the toolbox lookup and the model
            // product check log or read afterwards.
            GulliverConfiguration.Instance.SetProductType((ProductType)reader.GetByte("ProductType")!);

            startupAndWarrantyDurationInfo = StartupWarrantyAndDurationInfo.Fetch(reader.GetNotNullUInt32("WarrantyDurationMapId"));
            maintenanceAndServicePlanType = (Gulliver.InfoObjects.ModelInfo.MaintenanceAndServicePlanType)reader.GetNotNullUInt32("MaintenanceAndServicePlanID");
            maintenanceAndServiceDuration = reader.GetNotNullUInt32("MaintenanceAndServiceDuration");
            addOnServiceType = (Gulliver.InfoObjects.ModelInfo.AddOnServiceType)reader.GetNotNullUInt32("AddOnServiceTypeID");

            serviceResponseTimeType = (ServiceResponseTimeType)reader.GetNotNullInt32("ServiceResponseTimeID");

            annualMaintenanceVisit = reader.GetNotNullUInt16("AnnualMaintenanceVisit");
            isProratedYearsSelected = reader.GetBool("IsProratedYearsSelected");

            // The stored byte becomes a demo status, and the boolean demo flag is derived from
            // that status, not read from a column of its own.
            demoModeStatus = (DemoModeStatus)reader.GetByte("IsDemoProject");
            isDemoProject = DemoModeStatus.IsDemoMode();
            temperatureUnits = (TemperatureUnitType)reader.GetByte("TemperatureUnits");
            switchCommand = reader.GetBool("SwitchCommand");

            // The nullable GUID is cast to a plain Guid, so a null value would throw here.
            publishedDatabaseGUID = (Guid)reader.GetNullableGuid("PublishedDatabaseGUID", true)!;

            //TFS 12208 DTS 110580: Empty BelridorLocationCityName causes the Version 11.0.0.11
            //of legacy versions to throw an error while loading the QSE2 file
            //generated (QSE2 10.0.0.2 and earlier does not have the location city name
            //field persisted), we need to see if the the city of the project still exists
            //in the database and if it does, we should populate the location city name 
            //with the name of the city. 

            LocationCity projectLocationCity = SelectedState.ObservableLocationCities.FirstOrDefault(
                delegate(LocationCity city){ return city.InvariantCultureName == selectedCityName; });

            // The city is matched on its invariant-culture name; on a match, the stored name is
            // replaced by the localized name.
            if (projectLocationCity != null)
            {
                selectedCityName = projectLocationCity.Name;
            }
            else
            {
                //  Use the name and try to get location city again
                projectLocationCity = SelectedState.GetApplicationCityByNameAndState(SelectedCityName);
            }

            // -1 records that no city with this name exists in the selected state.
            if (projectLocationCity != null)
                selectedCityID = Convert.ToInt32(projectLocationCity.Id);
            else
                selectedCityID = -1;

            // IF THE TIME ZONE IS NOT SET, TAKE IT FROM THE LOCATION CITY OR
            // FROM THE FIRST CITY IN THE STATE COLLECTION
            if (timeZone.Value == null)
            {
                // Only an unresolved time zone is replaced; a stored one that loads is kept even
                // if it differs from the city's zone.
                this.ResolveTimeZone(projectLocationCity);
            }

            bacnetScaleFactor = reader.GetByte(BACNetScaleFactorPropertiesName);

            // The id is kept only when the column holds a non-empty string; the request id below
            // follows the same rule.
            if (!String.IsNullOrEmpty(reader.GetString("MyProjectsProjectId")))
            {
                myProjectsProjectId = reader.GetString("MyProjectsProjectId");
            }

            if (!String.IsNullOrEmpty(reader.GetString("MyProjectsRequestId")))
            {
                myProjectsRequestId = reader.GetString("MyProjectsRequestId");
            }

            isProcessorAutoFirmwareUpgradeEnabled = reader.GetBool("IsProcessorAutoFirmwareUpgradeEnabled");

            suppressNotificationsForUnactivatedDevices = reader.GetBool("SuppressNotificationsForUnactivatedDevices");
            // Nullable .Value throws when the column is null, so a logging end time must be
            // stored.
            loggingEndTime = reader.GetDateTime("LoggingEndTime")!.Value;
            hoursLogged = Convert.ToDouble(reader.GetString("HoursLogged"));

            // MarkOld runs after every field is set, and the object is cached only once events are
            // back on.
            this.MarkOld();
            this.SuppressEvent = false;
            // Caching makes this instance the one later cache lookups return.
            Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Add(this);
            this.xid = reader.GetString("Xid");
            //xid = null will trigger xid generation.
            if (this.xid == null) this.generateXID(true);

            // Removing before adding keeps a single handler on the shared configuration when the
            // same instance is loaded more than once; removing an unattached handler does nothing.
            GulliverConfiguration.Instance.ConfigPropertyChanged -= GulliverConfiguration_PropertyChanged;
            GulliverConfiguration.Instance.ConfigPropertyChanged += GulliverConfiguration_PropertyChanged;

            // Ensure that dictionaries work for this project
            SpellChecker.SetCustomWordDictionary(this);

            // Project settings are copied into project preferences only when the current
            // application supports global preferences.
            if (GulliverConfiguration.Instance.CurrentApplicationId.IsGlobalPreferenceSupported())
            {
                // The state info id is what is stored for the phone country code preference.
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.CountryCodePhoneLocale, LocationCityInfo.LocationStateInfo.Id);
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.RFPropductFrequency, rfProductFrequency);
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.MostCommonVoltage, mostCommonVoltage);
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.MostCommonAmperage, mostCommonAmperage);
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.AlternateVoltage, alternateVoltage);
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.AlternateAmperage, alternateAmperage);
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.IsDemoModeEnabled, isDemoProject);
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.ProjectOption_TemperatureUnits, temperatureUnits);
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.ProjectOption_CurrencyType, DomainUtilityFunctions.GetCurrencyType());
                // The brightness level comes from a local preference and is cast directly from the
                // stored object before being copied to the project.
                LevelValuesForKeypadBacklightBrightness levelValuesForKeypadBacklightBrightness = (LevelValuesForKeypadBacklightBrightness)Singleton<PreferenceManager>.Instance.GetPreferenceValue("QResiDeviceAdvancedSettings", "KeypadBacklightBrightness", PreferenceTypes.Local);
                Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.KeypadBacklightScale, levelValuesForKeypadBacklightBrightness);

                global::Belridor.Gulliver.DomainObjects.Preferences.PreferenceDomainObjectBase pdobjQSELoadCreation = Singleton<PreferenceManager>.Instance.GetPreference("Design", "AutoCreateLoads", PreferenceTypes.Local);
                // Load creation is copied only when the local preference exists, converted to a
                // boolean.
                if (pdobjQSELoadCreation != null)
                {
                    Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.QSELoadCreation, Convert.ToBoolean(pdobjQSELoadCreation.PreferenceValue));
                }
            }

            // Both fetches come last; the cloud sync details are looked up by the project id read
            // at the start.
            cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(Id);
            myProjectDetails = MyProjectDetails.Fetch();
        }

        /// <summary>
        /// Uses the matched city's time zone when one was found, else the time zone of the first
        /// city in the selected state; First throws when the state has no cities.
        /// </summary>
        private void ResolveTimeZone(LocationCity locationCity)
        {
            if (locationCity != null)
            {
                timeZone = new ReferenceLazyLoad<uint, ObjectType, LocationTimeZone>(locationCity.LocationTimeZone.Id,
                        LocationTimeZone.Fetch);
            }
            else
            {
                //Getting the City Time Zone from the selected state's city collection
                uint cityTimeZoneId = selectedState.Value.GetChildLocationCities().First().LocationTimeZone.Id;
                timeZone = new ReferenceLazyLoad<uint, ObjectType, LocationTimeZone>(cityTimeZoneId,
                    LocationTimeZone.Fetch);
            }
        }

        /// <summary>
        /// Delete implementation - Not implemented as there is no scenario where we delete a project !!!
        /// </summary>
        protected override void DeleteInternal()
        {
            // Every delete request throws NotSupportedException with a localized message naming
            // the operation and class.
            throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.TransactionProviderSupportedOperations, "Deletion", ClassName));
        }

        #region Processor to Project Dirty functionality
        /// <summary>
        /// Loads all processors into the cache, collects those assigned to a processor system, and
        /// records the project against them; with none assigned, only the project id is recorded.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            using (IDBProvider db = DataAccessManager.NewProjectProvider(
                WriterInfo.InfoDictionary[ObjectType.Processor].SelectAllStoredProcedure))
            {
                // Load processors.
                Processor.LoadAllProcessorsFromDB(db.ExecuteReader());
            }

            // Now we need to inform any processors which are not just new objects that they need
            // to be transferred if we have modified this project.
            List<IDomainObject> allProcessors = new List<IDomainObject>();

            // Iterates every processor in the cache, so processors cached before this load are
            // included as well.
            foreach (Processor processorToCheckForAssignment in Cache.GetCache().GetAll(ObjectType.Processor))
            {
                if (processorToCheckForAssignment.ProcessorSystemAssignedTo != null)
                {
                    allProcessors.Add(processorToCheckForAssignment);
                }
            }

            if (allProcessors.Count > 0)
            {
                // Only the first assigned processor is passed, together with the full list; the
                // loop stops after one call.
                foreach (Processor assignedProcessor in allProcessors)
                {
                    if (assignedProcessor.ProcessorSystemAssignedTo != null)
                    {
                        ObjectToProcessorMap.Add(this, allProcessors, assignedProcessor);
                        break;
                    }
                }
            }
            else
            {
                // With no assigned processors the project is recorded by its id alone.
                ObjectToProcessorMap.Add(this.Id);
            }
        }
        #endregion Processor to Project Dirty functionality
        #region Domain Object Initialization handler functions
        /// <summary>
        /// After the base handling, the project's transfer flag is copied to its first domain only;
        /// with no domains loaded, nothing else changes.
        /// </summary>
        protected override void OnNeedsTransferChanged()
        {
            base.OnNeedsTransferChanged();
            if (domains != null && domains.Count > 0)
            {
                Domains[0].NeedsTransfer = this.NeedsTransfer;
            }
        }
        #endregion Domain Object Initialization handler functions
        #endregion Override Methods
    }
}
