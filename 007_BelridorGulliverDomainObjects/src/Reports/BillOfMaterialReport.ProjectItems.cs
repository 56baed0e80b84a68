/*
 * Adds the project-level and per-area items to a bill-of-materials report and limits them by the
 * report category preferences. FetchBOMPreferenceData reads the category mask, and
 * GetAvailableControlCategoriesAsPerPreferences turns it into the controlCategoryToFamilyType map.
 * The item adders in this class check that map before adding licenses, services, controllers or
 * packages. Each item goes into a ProjectReportItemGroup with a report category and a quantity.
 * Optional models are found through the first assigned processor's model info, and fixed models
 * through ModelInfoController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Class that generates Bill of Materials report
    /// </summary>
    internal partial class BillOfMaterialReport : ProjectReportBase
    {
        /// <summary>
        /// Adds bridge, network-settings and output-configuration items for the first processor
        /// system of the first domain. It reads that path with [0] indexing, so the domain list and
        /// the processor-system list must be non-empty. The guard only checks that at least one
        /// processor is assigned.
        /// </summary>
        private static void AddLicenseKeysForLinkActivation(ProjectReportItemGroup projectReportItemGroup)
        {
            // Nothing is added unless the product type passes IsQuantumResiOrRadioRa3 and the
            // first processor system has at least one assigned processor; the second check also
            // makes the [0] processor lookup below valid.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
                Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].ObservableAssignedProcessors.Count > 0)
            {
                // Counts link nodes of type DaliLink across every assigned processor; SelectMany
                // flattens each processor's link nodes into one sequence before counting.
                var zeroTenRoomCount =
                    Project.Fetch()
                        .GetDomains()[0]
                        .GetChildProcessorSystems()[0]
                        .ObservableAssignedProcessors.SelectMany(proc => proc.ObservableLinkNodes)
                        .Count(linkNode => linkNode.LinkType == LinkType.Dali);
                // Counts link nodes of type SacnLink across all assigned processors, in the same
                // way.
                var sacnRoomCount =
                    Project.Fetch()
                        .GetDomains()[0]
                        .GetChildProcessorSystems()[0]
                        .ObservableAssignedProcessors.SelectMany(proc => proc.ObservableLinkNodes)
                        .Count(linkNode => linkNode.LinkType == LinkType.SacnLink);
                // Only the first assigned processor's model info is used to resolve optional
                // models, even when several processors are assigned.
                var processorModelInfo = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].ObservableAssignedProcessors[0].ModelInfo;

                // Counts Ethernet link nodes whose assigned link has at least one node parented by
                // an EnclosureDevice of type RadioRA3TouchScreen. The null check on
                // EnclosureDeviceInfo keeps devices without that info from being read.
                var networkSettingsCount =
                    Project.Fetch()
                        .GetDomains()[0]
                        .GetChildProcessorSystems()[0]
                        .ObservableAssignedProcessors.SelectMany(proc => proc.ObservableLinkNodes)
                        .Count(
                            linkNode =>
                            linkNode.LinkType == LinkType.EthernetLink && linkNode.LinkAssignedTo.ObservableAssignedLinkNodes.Any(
                                    node => node.BelridorParent is EnclosureDevice && ((node.BelridorParent as EnclosureDevice).ModelInfo.EnclosureDeviceInfo != null && (node.BelridorParent as EnclosureDevice).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.RadioRA3TouchScreen)));

                // Each call below adds nothing when its count is zero or when the processor model
                // lists no optional model of the requested type.
                AddAdditionalItems(projectReportItemGroup, zeroTenRoomCount, processorModelInfo,AvailableOptionalModelType.ZeroTenVDMXBridge_10_0_Room, ReportControlCategoryTypeOptions.Project_Backboxes_DevicePlates);
                AddAdditionalItems(projectReportItemGroup, zeroTenRoomCount, processorModelInfo, AvailableOptionalModelType.SACNBridge_10_0_Room, ReportControlCategoryTypeOptions.Project_Backboxes_DevicePlates);
                AddAdditionalItems(projectReportItemGroup, networkSettingsCount, processorModelInfo, AvailableOptionalModelType.NetworkSettingsSoftware, ReportControlCategoryTypeOptions.Project_Backboxes_DevicePlates);
                AddAdditionalItems(projectReportItemGroup, sacnRoomCount, processorModelInfo, AvailableOptionalModelType.QSXDMX16UniverseOutputConfiguration, ReportControlCategoryTypeOptions.Project_Backboxes_DevicePlates);
                AddAdditionalItems(projectReportItemGroup, sacnRoomCount, processorModelInfo, AvailableOptionalModelType.SACNBridge_10_0_Room, ReportControlCategoryTypeOptions.Project_Backboxes_DevicePlates);
            }
        }
        /// <summary>
        /// Adds cloud-service items when the license manager reports that the dashboard service or
        /// the SSO service is selected. The two checks are independent, so zero, one or both items
        /// can be added.
        /// </summary>
        private static void AddAthenaDashboardLicense(ProjectReportItemGroup projectReportItemGroup)
        {
            if (QuantumLicenseManager.Instance.IsAthenaDashboardServiceSelected)
            {
                // The selected service period is written into the model number in place of the "$"
                // placeholder; a base of "X-$" with a period that prints as 3 would become "X-3".
                var athenaService = QuantumLicenseManager.Instance.SelectedAthenaDashBoardServicePeriod;
                // Fetches the model info with this fixed id; its description is localized with the
                // report culture.
                var quantumModelInfo = ModelInfoController.GetController().GetModelInfo(5204);
                projectReportItemGroup.AddReportItem (ReportItemType.All,
                    quantumModelInfo.BelridorModelNumberBase.Replace("$", athenaService.ToString()),
                    quantumModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                    (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                    ReportControlCategoryTypeOptions.Project_Cloud_Services);
            }

            if (QuantumLicenseManager.Instance.IsSSoServiceSelected)
            {
                var ssoServerModelInfo = ModelInfoController.GetController().GetModelInfo(5652);
                // Unlike the dashboard item, the SSO model number comes from the culture-aware
                // accessor and has no placeholder replaced.
                projectReportItemGroup.AddReportItem(ReportItemType.All, ssoServerModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    ssoServerModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                    (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                    ReportControlCategoryTypeOptions.Project_Cloud_Services);
            }
        }

        /// <summary>
        /// Adds one report item of the given quantity for the optional model of type
        /// availableOptionType that the processor model offers. The processor's
        /// AvailableOptionalModelInfoList is searched first, and the id found there is resolved to
        /// full model info.
        /// </summary>
        private static void AddAdditionalItems(ProjectReportItemGroup projectReportItemGroup, int quantity, ModelInfo processorModelInfo,AvailableOptionalModelType availableOptionType, ReportControlCategoryTypeOptions reportCategory = ReportControlCategoryTypeOptions.Project_Backboxes_DevicePlates)
        {
            // Zero or negative quantities add nothing, and this also guards the (uint) cast below.
            if (quantity > 0)
            {
                // FirstOrDefault takes the first matching optional entry, so if the processor
                // lists the same type more than once, only the first entry counts.
                var availableOptionalModelInfo = processorModelInfo.AvailableOptionalModelInfoList.FirstOrDefault(a => a.AvailableOptionalModelType == availableOptionType);
                
                if (availableOptionalModelInfo != null)
                {
                    var optionalModelInfo = ModelInfoController.GetController().GetModelInfo(availableOptionalModelInfo.AvailableOptionalModelInfoId);
                    projectReportItemGroup.AddReportItem(ReportItemType.All, optionalModelInfo.BelridorModelNumberBase, optionalModelInfo,
                        null, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                        (uint)quantity, reportCategory);
                }
            }

        }

        /// <summary>
        /// Builds controlCategoryToFamilyType, the map that the adders consult with ContainsKey. It
        /// reads selectedReportControlCategoryTypeOption, so FetchBOMPreferenceData must run first
        /// for the current preference to take effect.
        /// </summary>
        private void GetAvailableControlCategoriesAsPerPreferences()
        {
            if (applyDeviceFilter)
            {
                // Keeps the categories whose flag bits overlap the selected mask. A key with bits
                // 0b0110 and a mask of 0b0100 give a non-zero AND, so that key is kept.
                controlCategoryToFamilyType = BomControlCategoryFamilyTypesMapInfo.ControlCategoryToFamilyTypesMap
                    .Where(k => (k.Key & selectedReportControlCategoryTypeOption) != 0)
                    .ToDictionary(x => x.Key, x => x.Value);
            }
            else
            {
                // Without the filter, a copy of the whole map is made; the Remove calls below then
                // change only this copy and never the shared map.
                controlCategoryToFamilyType = BomControlCategoryFamilyTypesMapInfo.ControlCategoryToFamilyTypesMap.ToDictionary(x => x.Key, x => x.Value);
            }

            // When project-level items are hidden, the three project software categories are
            // removed, so the adders that check them add nothing.
            if (!showProjectLevelItems)
            {
                controlCategoryToFamilyType.Remove(ReportControlCategoryTypeOptions.Project_Settings_Software);
                controlCategoryToFamilyType.Remove(ReportControlCategoryTypeOptions.Project_Software_Licenses);
                controlCategoryToFamilyType.Remove(ReportControlCategoryTypeOptions.Project_Software_License_and_Service);
            }
        }

        /// <summary>
        /// Sets the category mask used by GetAvailableControlCategoriesAsPerPreferences.
        /// </summary>
        private void FetchBOMPreferenceData()
        {
            if (applyDeviceFilter)
            {
                var preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.ReportBOMVisibility, PreferenceTypes.Project);
                // If no project-level preference exists, the mask keeps whatever value it already
                // had.
                if (preference != null)
                {
                    selectedReportControlCategoryTypeOption = (ReportControlCategoryTypeOptions)preference.PreferenceValue;
                }
            }
            else
            {
                // All sets the bit of every category up to BelridorLightAccessories, so each of
                // those keys passes the overlap test.
                selectedReportControlCategoryTypeOption = ReportControlCategoryTypeOptions.All;
            }
        }

        /// <summary>
        /// Maps a model to its report category and returns None when the current preferences filter
        /// that category out.
        /// </summary>
        private ReportControlCategoryTypeOptions GetControlCategory(ModelInfo modelInfo)
        {
            var controlCategory = BomControlCategoryFamilyTypesMapInfo.GetControlCategory(modelInfo);
            return controlCategoryToFamilyType.ContainsKey(controlCategory)
                ? controlCategory
                : ReportControlCategoryTypeOptions.None; // No Control Category
        }

        /// <summary>
        /// Only product types that support Quantum licenses and software get these items. Start-up,
        /// warranty, service and maintenance items also need the license-and-service category.
        /// Packages and software licenses are added for any supported product type, whatever the
        /// filter.
        /// </summary>
        private void AddStartUpWarrantyAndServiceOptionsToBom(IEnumerable<Area> areaList, ProjectReportItemGroup projectReportItemGroup)
        {
            if (GulliverConfiguration.Instance.ProductType.SupportQuantumLicensesAndSoftwares())
            {
                if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.Project_Software_License_and_Service))
                {
                    GetStartUpAndWarranty(projectReportItemGroup);
                    GetServiceType(projectReportItemGroup);
                    GetMaintenanceAndServicePlans(projectReportItemGroup);
                }
                GetQuantumSelectPackagesAndSoftwareLicenses(areaList, projectReportItemGroup);
            }
        }

        /// <summary>
        /// Adds one programming-controller item, quantity 1, when programming jacks are present and
        /// the license-activation category is shown.
        /// </summary>
        private void AddMyRoomControllers(ProjectReportItemGroup projectReportItemGroup)
        {
            var anyProgrammingJacksPresent = false;
            // The links checked are those on the root area's parent, cast to IRootAreaParent; that
            // cast throws if the parent does not implement it.
            var assignToLevel = ((IRootAreaParent)RootArea.BelridorParent).ObservableLinks;

            var areMyRoomProgrammingJacksPresent = assignToLevel.Any(link => link.LinkInfo.LinkType == LinkType.MyRoomProgrammingJack);
            var areEnetJacksPresent = assignToLevel.Any(link => link.LinkInfo.LinkType == LinkType.EthernetProgrammingJack);

            // Jacks count as present when a MyRoom jack link exists. Failing that, when no
            // Ethernet jack link exists, any hospitality enclosure device that has no link to a
            // communications master and could take either jack type also counts.
            anyProgrammingJacksPresent = areMyRoomProgrammingJacksPresent ||
                                         (!areEnetJacksPresent && RootArea.GetAllEnclosureDevices().Any(
                                             enclosureDevice => enclosureDevice.DeviceClassType.IsDfcHospitality() &&
                                                                (CanAssignedToLinkType(enclosureDevice, LinkType.MyRoomProgrammingJack) ||
                                                                 CanAssignedToLinkType(enclosureDevice, LinkType.EthernetProgrammingJack)) &&
                                                                enclosureDevice.LinkToCommunicationsMasterDevice == null));

            if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.Project_Software_License_Activation) && anyProgrammingJacksPresent)
            {
                var myRoomControllerModelInfo = Project.Fetch().MyRoomProgrammingUnit;
                // The item is skipped when the project has no programming unit model set.
                if (myRoomControllerModelInfo != null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, myRoomControllerModelInfo.BelridorModelNumberBase,
                        myRoomControllerModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                        myRoomControllerModelInfo,
                        (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                        1, ReportControlCategoryTypeOptions.Project_Software_License_Activation);
                }
            }
        }

        /// <summary>
        /// Adds DMX input licenses for an area. The quantity is the number of DmxLink nodes across
        /// all its processors times the area's multiplier.
        /// </summary>
        private void AddDMXInputLicenses(Area area, ProjectReportItemGroup projectReportItemGroup)
        {
            // An area with no processors adds nothing; GetAllProcessors is called again below
            // rather than reused.
            if (area.GetAllProcessors().Count != 0)
            {
                var quantityOfDMXInputLicenses = 0u;
                area.GetAllProcessors().ForEach(
                                        processor => quantityOfDMXInputLicenses +=
                                                     (uint)processor.GetLinkNodes().Count(ln => ln.LinkType == LinkType.DmxLink));

                // Two processors with 1 and 2 DMX links and a multiplier of 3 give (1 + 2) × 3 = 9
                // licenses.
                quantityOfDMXInputLicenses = (uint)(quantityOfDMXInputLicenses * area.MultiplierCount);
                // The item is added only when software licenses are shown and the total is above
                // zero.
                if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.Project_Software_Licenses) && quantityOfDMXInputLicenses > 0)
                {
                    // Fetches the DMX input license model by this fixed id.
                    var dmxInputLicenseModelInfo = ModelInfoController.GetController().GetModelInfo(4399);
                    projectReportItemGroup.AddReportItem(ReportItemType.All, dmxInputLicenseModelInfo.BelridorModelNumberBase,
                        dmxInputLicenseModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                        dmxInputLicenseModelInfo,
                        (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                        quantityOfDMXInputLicenses, ReportControlCategoryTypeOptions.Project_Software_Licenses); // Project_Software_Licenses for DMX item
                }
            }
        }

        private static bool CanAssignedToLinkType(EnclosureDevice enclosureDevice, LinkType linkType)
        {
            return enclosureDevice.ModelInfo.CanAssignedToLinkType(linkType);
        }

        /// <summary>
        /// Adds all device-level items for one area in a fixed order: stations, faceplates,
        /// enclosures, enclosure devices, jacks, sensors and load-related items. Only GetEnclosures
        /// also receives the projectReportItemGroupAll group.
        /// </summary>
        private void GetBomInfoForArea(Area area, ProjectReportItemGroup projectReportItemGroup, ProjectReportItemGroup projectReportItemGroupAll, IPackageCalculator packageCalculator)
        {
            GetControlStationDevices(area, projectReportItemGroup, packageCalculator);
            GetFacePlates(area, projectReportItemGroup);
            GetEnclosures(area, projectReportItemGroup, projectReportItemGroupAll, packageCalculator);
            GetEnclosureDevices(area, projectReportItemGroup, packageCalculator);
            GetMyRoomProgrammingJack(area, projectReportItemGroup);
            GetSensors(area, projectReportItemGroup, packageCalculator);
            GetBOMItemsAssociatedWithLoads(area, projectReportItemGroup);
            GetCustomFixturesAssociatedToLoads(area, projectReportItemGroup);
            GetOblaniaFixturesAssociatedToLoads(area, projectReportItemGroup);
        }

        /// <summary>
        /// Adds one item for each MyRoom programming jack link assigned to the area, passing the
        /// area's multiplier to each item. All of these items use the model for the project's
        /// programming jack type.
        /// </summary>
        private static void GetMyRoomProgrammingJack(Area area, ProjectReportItemGroup projectReportItemGroup)
        {
            if (area.GetAssignedLinks(LinkType.MyRoomProgrammingJack).Count != 0)
            {
                // The jack model is looked up once, outside the loop, because every assigned jack
                // shares the project's jack type.
                var programmingJackInfo = ProgrammingJackInfo.GetProgrammingJackInfo(Project.Fetch().GetProgrammingJackType());

                var modelNo = programmingJackInfo.ModelInfo.BelridorModelNumberBase;
                var modelDescription = programmingJackInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);

                foreach (Link assignedLinks in area.GetAssignedLinks(LinkType.MyRoomProgrammingJack))
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, modelNo, modelDescription, programmingJackInfo.ModelInfo,
                                                         (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, 
                                                         ReportControlCategoryTypeOptions.Accessories, area.MultiplierCount);
                }
            }
        }

        /// <summary>
        /// Processes the whole project through the package processor manager from
        /// bomLogicContainer. The processing context carries the filtered category map, so the
        /// package adder can apply the same preferences as the other adders.
        /// </summary>
        private void GetPackages(IPackageCalculator packageCalculator, ProjectReportItemGroup projectReportItemGroup)
        {
            var packageManager = bomLogicContainer.GetDomainObjectProcessorManager<PackageProcessorManager>(packageCalculator);
            var processingContext = new ProcessingContext(); 
            processingContext.ControlCategoryToFamilyType = controlCategoryToFamilyType;
            var packageBomAdder = bomLogicContainer.GetBomAdder<PackageBomAdder>(projectReportItemGroup);
            packageManager.ProcessDomainObject(Project.Fetch(), packageBomAdder, processingContext);

        }
    }
}
