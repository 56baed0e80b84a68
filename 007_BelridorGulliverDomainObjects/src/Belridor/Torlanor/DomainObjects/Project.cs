/*
 * Holds the part of the project object that creates child items, applies transformer plugs, keeps
 * service-plan options consistent, counts undefined items per floor and reconciles faceplate
 * colours. Every public Add method runs a command object, casts its result back to Project and
 * picks the new child out of the relevant collection by position. The plug methods share
 * filteredTransformerPlugs: the refresh rebuilds it from the location's plug list, and applying a
 * plug then reads it. The service-plan helpers each adjust a few related properties and call one
 * another in a fixed order. The count helpers read stored-procedure rows and add each count to a
 * floor sheet id.
 */
using System.Collections.Concurrent;
using System.Windows;
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.SQLiteDataReaders;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        #region public ColorSwatchTemplate AddNewColorSwatchTemplate(int cctColor, int vibrancy, bool isAutoVibrancyOn)

        /// <summary>
        /// Add new ColorSwatchTemplate to Project ChildColorSwatchTempaltes collection
        /// </summary>
        /// <param name="cctColor"></param>
        /// <param name="vibrancy"></param>
        /// <param name="isAutoVibrancyOn"></param>
        /// <returns></returns>
        public ColorSwatchTemplate AddNewColorSwatchTemplate(int cctColor, int vibrancy, bool isAutoVibrancyOn)
        {
            // The command's Execute result is cast back to Project, and the new swatch is taken as
            // the last entry of ChildColorSwatchTemplates, so this relies on the command appending
            // rather than inserting.
            Project project = (Project)new AddNewColorSwatchCommand(this, cctColor, vibrancy, isAutoVibrancyOn).Execute();
            return project.ChildColorSwatchTemplates.Last<ColorSwatchTemplate>();
        }

        #endregion 

        #region public ColorSwatchTemplate AddNewColorSwatchTemplate(string colorSwatchName, int cctColor, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)

        /// <summary>
        /// Add new ColorSwatchTemplate to Project ChildColorSwatchTempaltes collection
        /// </summary>
        /// <param name="colorSwatchName"></param>
        /// <param name="cctColor"></param>
        /// <param name="cie1931x"></param>
        /// <param name="cie1931y"></param>
        /// <param name="vibrancy"></param>
        /// <param name="isAutoVibrancyOn"></param>
        /// <returns></returns>
        public ColorSwatchTemplate AddNewColorSwatchTemplate(string colorSwatchName, int cctColor, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)
        {
            // Same pattern as the overload above, but it also passes a name and CIE 1931 x/y
            // chromaticity with the CCT value; the returned swatch is again the last one in the
            // collection.
            Project project = (Project)new AddNewColorSwatchCommand(this, colorSwatchName, cctColor, cie1931x, cie1931y, vibrancy, isAutoVibrancyOn).Execute();
            return project.ChildColorSwatchTemplates.Last<ColorSwatchTemplate>();
        }

        #endregion 

        #region public ColorSwatchTemplate AddNewColorSwatchTemplate(string colorSwatchName, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)

        /// <summary>
        /// Add new ColorSwatchTemplate to Project ChildColorSwatchTempaltes collection
        /// </summary>
        /// <param name="colorSwatchName"></param>
        /// <param name="cie1931x"></param>
        /// <param name="cie1931y"></param>
        /// <param name="vibrancy"></param>
        /// <param name="isAutoVibrancyOn"></param>
        /// <returns></returns>
        public ColorSwatchTemplate AddNewColorSwatchTemplate(string colorSwatchName, double cie1931x, double cie1931y, int vibrancy, bool isAutoVibrancyOn)
        {
            // This overload gives chromaticity coordinates but no CCT value; the added swatch is
            // read back as the last element.
            Project project = (Project)new AddNewColorSwatchCommand(this, colorSwatchName, cie1931x, cie1931y, vibrancy, isAutoVibrancyOn).Execute();
            return project.ChildColorSwatchTemplates.Last();
        }

        #endregion 

        /// <summary>
        /// Adds a new ReportTemplate
        /// </summary>
        /// <param name="reportfunction"></param>
        public ReportTemplate AddNewReportTemplate(ReportFunctionInfo reportfunction)
        {
            // The new template is read as the final element of ReportTemplates (index Count - 1),
            // so it assumes the command appended it.
            var obj = (Project)new AddNewReportTemplateChildCommand(this, reportfunction).Execute();
            return obj.ReportTemplates[obj.ReportTemplates.Count - 1];
        }


        #region public ReportTemplate AddNewReportTemplate(string name, ReportFunctionInfo reportfunction) 

        /// <summary>
        /// Named variant of AddNewReportTemplate; the name goes to the command after the report
        /// function, and the result is again the last template in the list.
        /// </summary>
        public ReportTemplate AddNewReportTemplate(string name, ReportFunctionInfo reportfunction)
        {
            var obj = (Project)new AddNewReportTemplateChildCommand(this, reportfunction, name).Execute();
            return obj.ReportTemplates[obj.ReportTemplates.Count - 1];
        }


        #endregion 
        /// <summary>
        /// Delete all ReportTemplate
        /// </summary>
        public void RemoveReportTemplates()
        {
            // When childReportTemplates is null there is nothing to delete, and the call does
            // nothing.
            if (this.childReportTemplates != null)
            {
                this.childReportTemplates.DeleteAll();
            }
        }

        /// <summary>
        /// Called with the report function alone; the template is created directly on
        /// ReportTemplates and returned as a DomainObjectBase.
        /// </summary>
        internal DomainObjectBase AddNewReportTemplateInternal(ReportFunctionInfo reportfunction)
        {
            return this.ReportTemplates.AddNew(reportfunction);
        }

        /// <summary>
        /// The name is passed to AddNew ahead of the report function, the reverse of this method's
        /// own parameter order.
        /// </summary>
        internal DomainObjectBase AddNewReportTemplateInternal(ReportFunctionInfo reportfunction, string name)
        {
            return this.ReportTemplates.AddNew(name, reportfunction);
        }

        private void SetPreferencesBasedOnProductType()
        {
            // The preference is forced to true only when the configuration's IsMyRoomProject flag
            // is set and the preference already exists; in every other case it is left unchanged.
            if (TorlanorConfiguration.Instance.IsMyRoomProject && Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.HideFeaturesPreference))
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.HideFeaturesPreference, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Boolean, true);
            }
        }

        #region private void ApplyPlugToAllDevices()

        /// <summary>
        /// Method to apply configured plug to all the plug configurable devices according to the filter if filter exist if filter doesn't exist it will also remove the configured plug if any.
        /// </summary>
        private void ApplyPlugToAllDevices()
        {
            //Get Transformer Plug Model detail.
            TransformerPlugModelDetail transformerPlugInfo = FilteredTransformerPlugs.FirstOrDefault(f => f.TransformerType == TransformerPlug);
            // Only tabletop control stations and custom gangbox enclosures with at least one
            // available option are kept, because the loops below always work on
            // ChildAvailableOptions[0].
            IEnumerable<DomainDeviceBase> devicesToBeConsidered = GetAllDevicesWithPlugAttached().Where(p => p.ChildAvailableOptions.Count > 0);// Get all tabletops device and custum gangsbox device only.

            // If configured filter exist.
            if (transformerPlugInfo != null)
            {
                // The matching plug is found by comparing each filtered plug's TransformerType
                // with the project's TransformerPlug, so an empty FilteredTransformerPlugs always
                // leads to the removal branch.
                foreach (DomainDeviceBase device in devicesToBeConsidered)
                {
                    // The first option is reassigned only when its model differs from the plug
                    // model, so devices that already carry the right plug are not touched.
                    if(!(device.ChildAvailableOptions[0].AvailableOptionalModelInfo).Equals(transformerPlugInfo.TransformerPlugModel))
                    {
                        device.ChildAvailableOptions[0].AvailableOptionalModelInfo = transformerPlugInfo.TransformerPlugModel;
                    }
                }
            }
            // If configured filter doesn't exist.
            else
            {
                // With no matching plug, the first available option of every considered device is
                // deleted, which removes any plug set earlier.
                foreach (DomainDeviceBase device in devicesToBeConsidered)
                {
                    device.ChildAvailableOptions[0].Delete();
                }
            }
        }
        #endregion

        #region private List<DomainDeviceBase> GetAllDevicesWithPlugAttached()


        /// <summary>
        /// This method return all the enclosure device and table tops.
        /// </summary>
        /// <returns></returns>
        private List<DomainDeviceBase> GetAllDevicesWithPlugAttached()
        {
            List<DomainDeviceBase> devicesWithPlugAttached = new List<DomainDeviceBase>();
            // Only the root area of the first domain, Domains[0], is searched. Control stations
            // count only when they have ControlStationDeviceInfo and their type reports
            // IsTableTop.
            devicesWithPlugAttached.AddRange(
                    Domains[0].RootArea
                        .GetAllControlStationDevices()
                        .Where(device => device.ModelInfo.ControlStationDeviceInfo != null && device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsTableTop() == true)
                        .ToList());
            // Enclosure devices are added after the control stations, and only those whose
            // EnclosureDeviceType is CUSTOM_GANGBOX; the returned list keeps that order.
            devicesWithPlugAttached.AddRange(
                    Domains[0].RootArea
                        .GetAllEnclosureDevices()
                        .Where(device => device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CUSTOM_GANGBOX)
                        .ToList());

            return devicesWithPlugAttached;
        }


        #endregion

        #region private void RefreshFilteredTransformerPlugs()

        /// <summary>
        /// This method is used to filter transformer as per filter in each model info.
        /// </summary>
        private void RefreshFilteredTransformerPlugs()
        {
            // The list is replaced rather than cleared, so any earlier reference to the old list
            // keeps its previous contents.
            filteredTransformerPlugs = new List<TransformerPlugModelDetail>();
            List<TransformerPlugModelDetail> plugs = null;
            // Demo projects draw on AllTransformerPlugs for the location city, while other
            // projects use that city's TransformerPlugs.
            if (IsDemoProject)
            {
                plugs = LocationCityInfo.AllTransformerPlugs;
            }
            else
            {
                plugs = LocationCityInfo.TransformerPlugs;
            }
            // Plugs with a null TransformerPlugModel are skipped, and the rest are kept only when
            // IsModelFiltered returns true for their model.
            foreach (var plug in plugs)
            {
                if (plug.TransformerPlugModel != null)
                {
                    if (IsModelFiltered(plug.TransformerPlugModel))
                    {
                        filteredTransformerPlugs.Add(plug);
                    }

                }
            }
        }

        #endregion

        private void UpdateMaintenanceAndServicePlanIfRequired()
        {
            // A rental-system startup type forces the matching rental service plan and returns
            // early, so the add-on pruning below never runs in that case.
            if (StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.UNSUPPORTED_FULLY_FUNCTIONAL_RENTAL_CONTROL_SYSTEM)
            {
                MaintenanceAndServicePlanType = MaintenanceAndServicePlanType.UNSUPPORTED_FULLY_FUNCTIONAL_RENTAL_SERVICE_PLAN;
                return;
            }
            // Otherwise the plan is reset to NONE, and add-on types are pruned only when the
            // selected state supports all service types.
            MaintenanceAndServicePlanType = MaintenanceAndServicePlanType.None;
            if (SelectedState.SupportsAllServiceType)
                UpdateAddOnServiceTypeIfRequired();
        }

        private void UpdateWarrantyAndServiceOptionsIfRequired()
        {
            // For a standard package, the response time, duration and prorated flag are copied
            // from the package itself before the follow-up checks run.
            if (MaintenanceAndServicePlanType.IsStandardPackage())
            {
                ServiceResponseTimeType = MaintenanceAndServicePlanType.GetServiceResponseTimeType();
                MaintenanceAndServiceDuration = MaintenanceAndServicePlanType.GetMaintenanceAndServiceDuration();
                IsProratedYearsSelected = MaintenanceAndServicePlanType.GetIsProratedYearsSelected();
            }
            // Runs after the package values are copied, so the one-year bump below also applies to
            // a duration that came from a package.
            UpdateMaintenanceAndServiceDuartionIfRequired();
            UpdateAddOnServiceTypeIfRequired();
        }

        private void UpdateServiceResponseTimeIfRequired()
        {
            // The response time is always taken from the current plan type, with no check on
            // whether the plan is a standard package.
            ServiceResponseTimeType = MaintenanceAndServicePlanType.GetServiceResponseTimeType();
        }

        private void UpdateMaintenanceAndServiceDuartionIfRequired()
        {
            // Example: with PRIORITY_RESPONSE_1_YEAR, or with prorated years selected, a duration
            // of 1 becomes 2; durations of 0 or 2 and above are left as they are.
            if (ServiceResponseTimeType == ServiceResponseTimeType.PRIORITY_RESPONSE_1_YEAR || IsProratedYearsSelected)
            {
                if (MaintenanceAndServiceDuration == 1u)
                {
                    MaintenanceAndServiceDuration = 2u;
                }
            }
        }

        private void UpdateAddOnServiceTypeIfRequired()
        {
            // AddOnServiceType is a flag set. Each enum value that is missing from
            // AddOnServiceTypes has its bit cleared. For example, if A|B is selected and only A is
            // allowed, the result is A. The None value is never cleared, because ANDing with None
            // gives None.
            foreach (AddOnServiceType addOnServiceType in Enum.GetValues(typeof(AddOnServiceType)))
            {
                if (!this.AddOnServiceTypes.Contains(addOnServiceType))
                {
                    // The bit is cleared only when it is currently set, so the property is
                    // assigned only when its value actually changes.
                    if ((AddOnServiceType & addOnServiceType) != AddOnServiceType.None)
                    {
                        AddOnServiceType = AddOnServiceType & ~addOnServiceType;
                    }
                }
            }
        }

        private void UpdateIsProratedSelectedIfRequired()
        {
            // Example: if GetMaximumProratedYears returned 5 and the duration were 6 with prorated
            // selected, the flag would be cleared; a duration equal to the maximum keeps it.
            if (MaintenanceAndServiceDuration > ServicePlanAndDurationInfo.GetMaximumProratedYears() && IsProratedYearsSelected)
                IsProratedYearsSelected = false;
        }

        private void GulliverConfiguration_PropertyChanged(ConfigPropertyChangedEventArgs e)
        {
            // Listeners are told that ProductType changed and the project is marked dirty before
            // the product information switches over.
            this.RaisePropertyChangeAndMarkDirty("ProductType");
            ChangeProductType(TorlanorConfiguration.Instance.ProductType);
        }

        public static ProductType ChangeProductType(ProductType newProductType)
        {
            // Cached model info is cleared before ProductInfo switches, so later lookups do not
            // reuse entries cached under the previous product type; the product type returned by
            // ProductInfo is passed back to the caller.
            ClearModelInfoCachedData();
            return ProductInfo.Instance.ChangeProductType(newProductType);
        }

        private ProjectType GetDefaultProductType()
        {
            ProjectType newProjectType = ProjectType.SOFTWITCH;
            // Both branches assign a value, so the result is set by the switch: the three listed
            // product types map to the same project type, and every other product type maps to
            // DIMMING.
            switch (TorlanorConfiguration.Instance.ProductType)
            {
                case Belridor.Gulliver.Infrastructure.Configuration.ProductType.RadioRA2:
                case Belridor.Gulliver.Infrastructure.Configuration.ProductType.QSForMyRoom:
                case Belridor.Gulliver.Infrastructure.Configuration.ProductType.RadioRA3ForMyRoom:
                    newProjectType = ProjectType.BELRIDOR_EQ;
                    break;
                default:
                    newProjectType = ProjectType.DIMMING;
                    break;
            }
            return newProjectType;
        }

        private void GetFixtureCountOnSheetMapping(string storedProcedure, Belridor.Gulliver.DomainObjects.FloorPlan.FixtureContextualCount fixtureContextualCount)
        {
            // Every row gives a parent id, a fixture count and a fixture assignment id; the counts
            // are added to fixtureContextualCount per assignment and per floor sheet.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider(storedProcedure))
            {
                IBelridorDataReader dr = provider.ExecuteReader();
                uint areaId = 0;
                uint assignmentId = 0;
                uint count = 0;
                while (dr.Read())
                {
                    areaId = dr.GetNotNullUInt32("PARENTID");
                    count = dr.GetNotNullUInt32("FIXTURECOUNT");
                    assignmentId = dr.GetNotNullUInt32("FIXTUREASSIGNMENTID");
                    // Rows flagged ISFLOOR already carry the floor's id, so their count is
                    // recorded directly against it.
                    if (dr.GetBool("ISFLOOR"))
                    {
                        fixtureContextualCount.UpdateContextualCount(assignmentId, areaId, count);
                    }
                    else
                    {
                        // For rows that are not floors, the area is fetched and its count is
                        // credited to the area's DefaultParentFloor sheet id.
                        Area area = Belridor.Gulliver.DomainObjects.Area.Fetch(areaId);
                        if (area != null)
                        {
                            GraphicalSheet floorPlan = area.DefaultParentFloor;
                            // A row is dropped without error when its area cannot be fetched or
                            // the area has no parent floor.
                            if (floorPlan != null)
                            {
                                fixtureContextualCount.UpdateContextualCount(assignmentId, floorPlan.Id, count);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads undefined fixture counts into UndefinedFixtureAssignmentsCountOnFloors through the
        /// shared row-to-floor mapping.
        /// </summary>
        private void GetCountOnSheetMapping()
        {
            GetFixtureCountOnSheetMapping("SEL_UNDEFINEDFIXTURECOUNT", UndefinedFixtureAssignmentsCountOnFloors);
        }

        /// <summary>
        /// Same mapping as the general fixture count, but it reads the HVAC procedure into its own
        /// count object.
        /// </summary>
        private void GetHVACFixtureCountOnSheetMapping()
        {
            GetFixtureCountOnSheetMapping("SEL_UNDEFINEDHVACFIXTURECOUNT", UndefinedHVACFixtureAssignmentsCountOnFloors);
        }

        private void GetShadeCountOnSheetMapping()
        {
            // Works like the fixture mapping, but there is no assignment id, and counts are summed
            // straight into UndefinedShadeCountOnFloors keyed by floor sheet id.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("SEL_UNDEFINEDSHADECOUNT"))
            {
                IBelridorDataReader dr = provider.ExecuteReader();
                uint areaId = 0;
                uint count = 0;
                while (dr.Read())
                {
                    areaId = dr.GetNotNullUInt32("PARENTID");
                    count = dr.GetNotNullUInt32("SHADECOUNT");
                    // A floor row adds to its own id; for any other area, the count is added to
                    // its default parent floor, and rows with no fetchable area or floor are
                    // skipped.
                    if (dr.GetBool("ISFLOOR"))
                    {
                        UndefinedShadeCountOnFloors[areaId] += count;
                    }
                    else
                    {
                        Area area = Belridor.Gulliver.DomainObjects.Area.Fetch(areaId);
                        if (area != null)
                        {
                            GraphicalSheet floorPlan = area.DefaultParentFloor;
                            if (floorPlan != null)
                            {
                                UndefinedShadeCountOnFloors[floorPlan.Id] += count;
                            }
                        }
                    }
                }
            }
        }

        #region Utility methods

        /// <summary>
        /// Get a list of DPM MOdels that cannot be used because of project filters.
        /// </summary>
        public IEnumerable<ModelInfo> GetDPMModelsNotToBeAddedInTheProject()
        {
            // The result is an empty list when the modules are not filtered for this project.
            var modelInfo = new List<ModelInfo>();

            // The two listed model ids are checked only when IsDPMModulesFiltered is true, and
            // each is added only when IsModelFiltered returns true for it.
            if (IsDPMModulesFiltered())
            {
                AddNotSupportedDPMModule(HWQS_ESN_Dali, ref modelInfo);
                AddNotSupportedDPMModule(LQSE_2DALUNV_D, ref modelInfo);
            }
            return modelInfo;
        }
        #endregion

        private void AddNotSupportedDPMModule(uint modelInfoId, ref List<ModelInfo> modelInfoList)
        {
            // The model info is looked up by id through the shared ModelInfoController before the
            // project's filter is applied to it.
            var deviceModelInfo = ModelInfoController.GetController().GetModelInfo(modelInfoId);
            if (IsModelFiltered(deviceModelInfo))
            {
                modelInfoList.Add(deviceModelInfo);
            }
        }

        private bool IsDPMModulesFiltered()
        {
            // Filtering applies only when the project's city resolves to a country for which
            // IsUSAOrCanada is true and the user check in DomainUtilityFunctions returns false.
            return LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsUSAOrCanada() && !DomainUtilityFunctions.IsBelridorUser();
        }

        private void OnLocationPropertiesChange()
        {
            // The shared ProjectAstronomicProperties instance is cleaned up first, and listeners
            // are then told to re-read SunriseTime and SunsetTime.
            Singleton<ProjectAstronomicProperties>.Cleanup();
            OnPropertyChanged("SunriseTime");
            OnPropertyChanged("SunsetTime");
        }

        /// <summary>
        /// To reset the Project transferGuid and RevState, during Save As scenario
        /// </summary>
        public void ResetTransferGuid()
        {
            // Both the transfer guid and the config revision state are emptied, so the saved copy
            // no longer carries the source project's values.
            transferGuid = Guid.Empty;
            configRevState = String.Empty;
        }

        #region public ContactInformation AddNewContactInformation()

        public ContactInformation AddNewContactInformation()
        {
            // The contact is read back as the last element of ChildContactInformations after the
            // generic AddNewChildCommand runs.
            Project obj = (Project)new AddNewChildCommand(this, ObjectType.ContactInformation).Execute();
            return obj.ChildContactInformations[obj.ChildContactInformations.Count - 1];
        }

        #endregion 

        #region public ContactInformation AddNewContactInformation(string name)

        public ContactInformation AddNewContactInformation(string name)
        {
            Project obj = (Project)new AddNewChildCommand(this, ObjectType.ContactInformation, name).Execute();
            return obj.ChildContactInformations[obj.ChildContactInformations.Count - 1];
        }

        #endregion 

        #region public ContactInformation AddNewContactInformation(int index)

        public ContactInformation AddNewContactInformation(int index)
        {
            // Index overloads read the contact back at the requested index, so the command is
            // expected to insert at exactly that position.
            Project obj = (Project)new AddNewChildCommand(this, ObjectType.ContactInformation, index).Execute();
            return obj.ChildContactInformations[index];
        }

        #endregion 

        #region public ContactInformation AddNewContactInformation(int index, string name)

        public ContactInformation AddNewContactInformation(int index, string name)
        {
            Project obj = (Project)new AddNewChildCommand(this, ObjectType.ContactInformation, name, index).Execute();
            return obj.ChildContactInformations[index];
        }

        #endregion 

        /// <summary>
        /// Moves the contact through MoveChildCommand without giving a target index.
        /// </summary>
        public void MoveContactInformation(ContactInformation child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Passes an explicit target index to MoveChildCommand.
        /// </summary>
        public void MoveContactInformation(int index, ContactInformation child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }      

        #region public GraphicalSheet AddNewGraphicalSheetAndAssociatedArea(string name)

        public GraphicalSheet AddNewGraphicalSheetAndAssociatedArea(string name)
        {
            // No image path and no page number are given, with 96 pixels per inch; the new sheet
            // is taken as the last of ChildGraphicalSheets.
            Project obj = (Project)new AddNewGraphicalSheetCommand(this, name, default(string), default(int?), 96).Execute();
            return obj.ChildGraphicalSheets[obj.ChildGraphicalSheets.Count - 1];
        }

        #endregion     

        public GraphicalSheet AddNewGraphicalSheetAndAssociatedArea(string name, int floorPlanImagePageNumber, string floorPlanImagePath, double floorPlanImagePixelPerInch)
        {
            Project obj = (Project)new AddNewGraphicalSheetCommand(this, name, floorPlanImagePath, floorPlanImagePageNumber, floorPlanImagePixelPerInch).Execute();
            return obj.ChildGraphicalSheets[obj.ChildGraphicalSheets.Count - 1];
        }

        #region public GraphicalSheet AddNewGraphicalSheet(string name, ProjectDomainObjectBase associatedDomainObject, int floorPlanImagePageNumber, string floorPlanImagePath)

        /// <summary>
        /// Links the sheet to the given domain object instead of to a new area, and passes the
        /// image path, page and resolution to the command.
        /// </summary>
        public GraphicalSheet AddNewGraphicalSheet(string name, ProjectDomainObjectBase associatedDomainObject, int floorPlanImagePageNumber, string floorPlanImagePath, double floorPlanImagePixelPerInch)
        {
            Project obj = (Project)new AddNewGraphicalSheetCommand(this, name, associatedDomainObject, floorPlanImagePath, floorPlanImagePageNumber, floorPlanImagePixelPerInch).Execute();
            return obj.ChildGraphicalSheets[obj.ChildGraphicalSheets.Count - 1];
        }

        #endregion  

        #region public GraphicalSheet AddNewGraphicalSheet(string name, ProjectDomainObjectBase associatedDomainObject)

        public GraphicalSheet AddNewGraphicalSheet(string name, ProjectDomainObjectBase associatedDomainObject)
        {
            Project obj = (Project)new AddNewGraphicalSheetCommand(this, name, associatedDomainObject).Execute();
            return obj.ChildGraphicalSheets[obj.ChildGraphicalSheets.Count - 1];
        }

        #endregion 

        #region public GraphicalSheet AddNewGraphicalSheet(string name, ProjectDomainObjectBase associatedDomainObject, IImageData imageData)

        public GraphicalSheet AddNewGraphicalSheet(string name, ProjectDomainObjectBase associatedDomainObject, IImageData imageData)
        {
            Project obj = (Project)new AddNewGraphicalSheetCommand(this, name, imageData, associatedDomainObject).Execute();
            return obj.ChildGraphicalSheets[obj.ChildGraphicalSheets.Count - 1];
        }

        #endregion 

        #region public GraphicalSheet AddNewGraphicalSheetAndAssociatedArea()

        public GraphicalSheet AddNewGraphicalSheetAndAssociatedArea()
        {
            // The parameterless form lets the command choose every value; the new sheet is again
            // read back as the last sheet.
            Project obj = (Project)new AddNewGraphicalSheetCommand(this).Execute();
            return obj.ChildGraphicalSheets[obj.ChildGraphicalSheets.Count - 1];
        }

        #endregion 

        private FaceplateSystemGroupColor AddNewFacePlateSystemGroupColor(FaceplateSystemGroupInfo faceplateSystemGroupInfo, int index)
        {
            // The position in the sorted default list is passed to the command as an index, and
            // the result is read from the end of ChildFacePlateSystemGroupColors.
            Project obj = (Project)new AddFacePlateSystemGroupColorCommand(this, faceplateSystemGroupInfo, index).Execute();
            return obj.ChildFacePlateSystemGroupColors[obj.ChildFacePlateSystemGroupColors.Count - 1];
        }

        private FaceplateSystemGroupColor AddNewFacePlateSystemGroupColor(FaceplateSystemGroupInfo faceplateSystemGroupInfo)
        {
            Project obj = (Project)new AddFacePlateSystemGroupColorCommand(this, faceplateSystemGroupInfo).Execute();
            return obj.ChildFacePlateSystemGroupColors[obj.ChildFacePlateSystemGroupColors.Count - 1];
        }

        private void CreateDefaultFacePlateSystemGroupColors()
        {
            // Takes the product's full map of group id to optional override-filter id and narrows
            // it for the project's state and demo flag.
            var defaultFacePlateSystemGroupColorsIDsDictionary = ProductInfo.Instance.FaceplateSystemGroupInfoIds;
            var defaultFaceplateSystemGroupInfoIDs = GetFilteredDefaultFacePlateSystemGroupColors(defaultFacePlateSystemGroupColorsIDsDictionary, this.SelectedState, this.IsDemoProject);

            // Sorting by DisplayInfo.SortOrder fixes the indexes that are later given to the
            // command for missing colours.
            defaultFaceplateSystemGroupInfoIDs.Sort((g1, g2) => g1.DisplayInfo.SortOrder.CompareTo(g2.DisplayInfo.SortOrder));

            // Colours whose group is not in the default list are deleted first, so the collection
            // ends up holding only the defaults.
            ChildFacePlateSystemGroupColors.Where(p => defaultFaceplateSystemGroupInfoIDs.Contains(p.FaceplateSystemGroupInfo) == false).ToList().ForEach(p => p.Delete());
            foreach (var faceplateSystemGroupInfo in defaultFaceplateSystemGroupInfoIDs.AsReadOnly())
            {
                // SingleOrDefault throws when two colours share a group, so the collection must
                // hold at most one colour per group.
                var faceplateSysGrpColor = ChildFacePlateSystemGroupColors.SingleOrDefault(faceplateSysGrpColor => (faceplateSysGrpColor.FaceplateSystemGroupInfo == faceplateSystemGroupInfo));
                if (faceplateSysGrpColor == null)
                {
                    // Only missing groups are added, at their index in the sorted list; colours
                    // that already exist are kept as they are.
                    AddNewFacePlateSystemGroupColor(faceplateSystemGroupInfo, defaultFaceplateSystemGroupInfoIDs.IndexOf(faceplateSystemGroupInfo));
                }
            }
            // Colour defaults and then translucent-lid defaults are loaded from preferences, after
            // the collection matches the defaults.
            InitializeColorDefaultValuesFromPreference();
            // Default transculent lid value from preference.
            InitializeHasTransculentLidDefaultValuesFromPreference();
        }

        /// <summary>
        /// Appens the default FPP SGC to the existing list if those FPP SGC are not present.
        /// </summary>
        private void AddExtraFaceplateSystemGroupColorsWhichIsApplicableForProject()
        {
            // Unlike CreateDefaultFacePlateSystemGroupColors, this never deletes or reorders; it
            // only appends default groups that are missing.
            var projectFilteredDefaultFaceplateSystemGroupInfoIDs = GetFilteredDefaultFacePlateSystemGroupColors(ProductInfo.Instance.FaceplateSystemGroupInfoIds, this.SelectedState, this.IsDemoProject);
            foreach (var faceplateSystemGroupInfo in projectFilteredDefaultFaceplateSystemGroupInfoIDs)
            {
                // Groups are compared by FaceplateSystemGroupInfo, so each missing group is added
                // once, at the end of the collection.
                if (childFacePlateSystemGroupColors.Select(c => c.FaceplateSystemGroupInfo).Contains(faceplateSystemGroupInfo) == false)
                {
                    AddNewFacePlateSystemGroupColor(faceplateSystemGroupInfo);
                }
            }
        }

        private static List<FaceplateSystemGroupInfo> GetFilteredDefaultFacePlateSystemGroupColors(Dictionary<uint, int?> faceplateSystemGroupInfoIDsDictionary, LocationState locationState, bool isDemoProject)
        {
            List<FaceplateSystemGroupInfo> defaultFaceplateSystemGroupInfoIDs = new List<FaceplateSystemGroupInfo>();
            // Keys are visited in dictionary order; the caller sorts the result when order
            // matters.
            foreach (var faceplateSystemGroupInfoId in faceplateSystemGroupInfoIDsDictionary.Keys)
            {
                var overrideFilterInfoId = faceplateSystemGroupInfoIDsDictionary[faceplateSystemGroupInfoId];
                // A group with no override-filter id is always included.
                if (overrideFilterInfoId == null)
                {
                    defaultFaceplateSystemGroupInfoIDs.Add(FaceplateSystemGroupInfo.Fetch(faceplateSystemGroupInfoId));
                    continue;
                }
                // The override id is converted to ushort, and Convert.ToUInt16 throws
                // OverflowException for values outside 0 to 65535.
                var overrideFilterInfo = OverrideFilterInfo.Fetch(Convert.ToUInt16(overrideFilterInfoId.Value));
                // For non-demo projects, the override flag is resolved for the state's country,
                // with no toolbox platform given.
                if (isDemoProject == false)
                {
                    var overrideFlagType = overrideFilterInfo.GetOverrideFlagType(locationState.LocationCountry.Id, ToolboxPlatformTypes.None);
                    // None, Add and Override keep the group; Remove drops it, and any other flag
                    // also leaves it out, because nothing is added for it.
                    if (overrideFlagType == OverrideFlagType.None || overrideFlagType == OverrideFlagType.Add || overrideFlagType == OverrideFlagType.Override)
                    {
                        defaultFaceplateSystemGroupInfoIDs.Add(FaceplateSystemGroupInfo.Fetch(faceplateSystemGroupInfoId));
                    }
                    else if (overrideFlagType == OverrideFlagType.Remove)
                    {
                        continue;
                    }
                }
                else
                {
                    // Demo projects include every group whatever its override filter says.
                    defaultFaceplateSystemGroupInfoIDs.Add(FaceplateSystemGroupInfo.Fetch(faceplateSystemGroupInfoId));
                }
            }
            return defaultFaceplateSystemGroupInfoIDs;
        }
    }
}
