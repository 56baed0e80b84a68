/*
 * Adds the startup and warranty, maintenance and service plan, and software license lines of the
 * bill of materials to a ProjectReportItemGroup. It works from the project returned by
 * Project.Fetch and from the QuantumLicenseManager singleton. Each method checks which processors,
 * devices and options the project has, looks up the matching catalog model or license, and adds a
 * line with its base model number and description in the report culture. License quantities depend
 * on the instance field addedQuantumSelectPackageType, which AddQuantumSelectPackages sets, so
 * GetQuantumSelectPackagesAndSoftwareLicenses calls it before AddQuantumSoftwareLicenses.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Hot Bill of Material/ RA3 Bill of Material report.
    /// </summary>
    partial class BillOfMaterialReport : ProjectReportBase
    {
        #region Private Methods

        /// <summary>
        /// Gets the project report items for Startup and Warranty Report Item group.
        /// </summary>
        /// <param name="projectReportItemGroup">Project Report items for Startup and Warranty Report Item group.</param>
        private static void GetStartUpAndWarranty(ProjectReportItemGroup projectReportItemGroup)
        {
            // The three RA3 preferences read below are unboxed with a direct bool cast, so each
            // preference must hold a boolean value or the cast throws. Together they form the key
            // that picks one startup package out of the country's list.
            Project project = Project.Fetch();
            bool isTrainingPackageSelected = (bool)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.IsTrainingPackageSelected, PreferenceTypes.RA3);
            bool isRemotePrewireSelected = (bool)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.IsRemotePrewireSelected, PreferenceTypes.RA3);
            bool isOnsitePrewireSelected = (bool)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.IsOnsitePrewireSelected, PreferenceTypes.RA3);

            // The onsite prewire model is looked up once here and reused for both the Quantum and
            // the RA3 branches; it stays null when onsite prewire is not selected, which
            // suppresses its line in both places.
            ModelInfo onsitePrewireModelInfo = null;
            if (isOnsitePrewireSelected)
            {
                // The model is fetched by a fixed catalog id, so it does not depend on the
                // project's country the way the startup packages do.
                onsitePrewireModelInfo = ModelInfoController.GetController().GetModelInfo(5189);
            }

            // Quantum startup applies only when the license manager counts at least one Quantum
            // processor.
            if (QuantumLicenseManager.Instance.QuantumProcessorsCount > 0)
            {
                // The startup package must match all three selected options exactly and carry the
                // Quantum platform flag; for example, training selected with neither prewire
                // selected matches only a package with TrainingIncluded true and both prewire
                // flags false. FirstOrDefault returns the first match in the filtered list's
                // order, and the null-conditional yields null when nothing matches.
                ModelInfo quantumStartupModelInfo =
                       QuantumStartupInfo.GetFilteredQuantumStartupInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                       .FirstOrDefault(startupInfo => startupInfo.PrewireIncluded == isOnsitePrewireSelected
                       && startupInfo.RemotePrewireIncluded == isRemotePrewireSelected
                       && startupInfo.TrainingIncluded == isTrainingPackageSelected
                       && startupInfo.ModelInfo.ToolboxPlatformTypes.HasFlag(ToolboxPlatformTypes.Quantum))?.ModelInfo;

                // With no matching package, neither the startup line nor the onsite prewire line
                // is added for this platform.
                if (quantumStartupModelInfo != null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, quantumStartupModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                            quantumStartupModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Startup, false);

                    // The onsite prewire line is added right after the platform's startup package,
                    // and only when that package was found.
                    if (onsitePrewireModelInfo != null)
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All, onsitePrewireModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                            onsitePrewireModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Startup, false);
                    }
                }
            }

            // The RA3 branch is independent of the Quantum branch, so a project with both kinds of
            // processor gets a startup line for each.
            if (QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor)
            {
                // This is the same country-filtered lookup as the Quantum one, except that the
                // required platform flag is RA3.
                ModelInfo ra3StartupModelInfo =
                       QuantumStartupInfo.GetFilteredQuantumStartupInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                       .FirstOrDefault(startupInfo => startupInfo.PrewireIncluded == isOnsitePrewireSelected
                       && startupInfo.RemotePrewireIncluded == isRemotePrewireSelected
                       && startupInfo.TrainingIncluded == isTrainingPackageSelected
                       && startupInfo.ModelInfo.ToolboxPlatformTypes.HasFlag(ToolboxPlatformTypes.RA3))?.ModelInfo;

                if (ra3StartupModelInfo != null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, ra3StartupModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                        ra3StartupModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Startup, false);

                    // As in the Quantum branch, the prewire line depends on a matching RA3 startup
                    // package having been found.
                    if (onsitePrewireModelInfo != null)
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All, onsitePrewireModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                            onsitePrewireModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Startup, false);
                    }
                }
            }
            // The standalone QS Link startup model is chosen by ReportUtilities from the project;
            // it may return null, in which case nothing is added.
            if (QuantumLicenseManager.Instance.IsProjectContainsStandaloneQSLink)
            {
                //Fetch the service plans based on country and Standlone QS Link kit
                ModelInfo standaloneQsLinkStartupModelInfo = ReportUtilities.GetStandaloneStartupServiceModelInfo(project);
                // Only a resolved model produces a line; this branch does not depend on the
                // prewire or training preferences.
                if (standaloneQsLinkStartupModelInfo != null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, standaloneQsLinkStartupModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                        standaloneQsLinkStartupModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Startup, false);
                }
            }
            // Vive devices get their own startup service line, resolved through ReportUtilities in
            // the same way as the QS Link kit.
            if (QuantumLicenseManager.Instance.IsProjectContainsViveDevices)
            {
                //Fetch the service plans based on country and Standlone Vive Hub kit
                ModelInfo viveHubStartupModelInfo = ReportUtilities.GetViveStartupServiceModelInfo(project);
                if(viveHubStartupModelInfo != null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, viveHubStartupModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                       viveHubStartupModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Startup, false);
                }
                
            }

            // Third-party startup and warranty adds startup package licenses in place of a catalog
            // startup package, one per processor family that is present.
            if (project.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.ThirdPartyStartupAndWarranty)
            {
                // The variable is reused for the MyRoom license and then the Vive license; each
                // branch assigns it before use.
                SoftwareLicenseInfo softwareLicense = null;
                if (QuantumLicenseManager.Instance.IsProjectContainsMyRoomProcessor)
                {
                    // First throws when the catalog has no license of this type, so the MyRoom
                    // startup package license must exist in SoftwareLicenseInfo.
                    softwareLicense = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.First(softwareLicense =>
                    softwareLicense.RentaTiawareLicenseType == RentaTiawareLicenseType.MyRoomStartUpPackageLicense);

                    // The license is listed only when its model id appears in the country's list
                    // of available license model ids.
                    if (ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(softwareLicense.ModelInfo.Id))
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All, softwareLicense.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                        softwareLicense.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Startup, false);
                    }
                }

                // Only the first domain's links are checked, and First requires the project to
                // have at least one domain; one LQSDualContactorModule link is enough to add the
                // Vive startup license.
                if (project.GetDomains().First().GetLinks(LinkType.LQSDualContactorModule).FirstOrDefault() != null)
                {
                    // As with MyRoom, the Vive startup package license must be present in the
                    // catalog or First throws.
                    softwareLicense = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.First(softwareLicense =>
                    softwareLicense.RentaTiawareLicenseType == RentaTiawareLicenseType.ViveStartUpPackageLicense);

                    if (ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(softwareLicense.ModelInfo.Id))
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All, softwareLicense.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                        softwareLicense.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Startup, false);
                    }
                }
            }
            
            // Limelight devices add a fixed catalog model, whatever the startup and warranty type
            // or country.
            if (QuantumLicenseManager.Instance.IsLimelightDevicePresentInProject)
            {
                // The model comes from a fixed id and is added only if the controller resolves it.
                ModelInfo wifiEnablementModelInfo = ModelInfoController.GetController().GetModelInfo(4859);

                if (wifiEnablementModelInfo != null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, wifiEnablementModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                            wifiEnablementModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Startup, false);
                }
            }
        }

        /// <summary>
        /// Gets the project report items fo the Maintenance and Service Plans Report Item group.
        /// </summary>
        /// <param name="projectReportItemGroup">Bill of Materials Report Item group.</param>
        private static void GetMaintenanceAndServicePlans(ProjectReportItemGroup projectReportItemGroup)
        {
            // The base plan, an extended plan, the SMA line and the preventive maintenance lines
            // are added in that order, all under the Startup category.
            Project project = Project.Fetch();
            // One variable holds the base plan first and is then reused for the extended plan
            // lookup.
            ServicePlanAndDurationInfo servicePlanAndDurationInfo = null;

            //Base Service Plan
            servicePlanAndDurationInfo = ReportUtilities.GetBaseMaintenanceAndServicePlanModelInfo(project);

            // A null base plan adds nothing and does not stop the extended plan from being
            // considered.
            if (servicePlanAndDurationInfo != null)
            {
                projectReportItemGroup.AddReportItem(ReportItemType.All, servicePlanAndDurationInfo.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    servicePlanAndDurationInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                    ReportControlCategoryTypeOptions.Startup, false);
            }

            //Extended Service Plan
            uint extendedServicePlanQuantity = ReportUtilities.GetExtendedMaintenanceAndServicePlanQuantity(project);
            // The extended plan is the first country-filtered plan that is not a base plan and
            // whose response time matches the project's, and its line carries the quantity
            // computed by ReportUtilities; a quantity of zero skips the lookup entirely.
            if (extendedServicePlanQuantity > 0)
            {
                //Fetch the service plans based on country

                servicePlanAndDurationInfo = ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                    .FirstOrDefault(servicePlan => servicePlan.ServiceResponseTimeType == project.ServiceResponseTimeType &&
                    !servicePlan.IsBasePlan);

                if (servicePlanAndDurationInfo != null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, servicePlanAndDurationInfo.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                        servicePlanAndDurationInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), extendedServicePlanQuantity, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                        false, ReportControlCategoryTypeOptions.Startup);
                }
            }

            //SMA for Standalone QS Link kit

            if (QuantumLicenseManager.Instance.IsSMAServiceSelected)
            {
                // When SMA service is selected, a fixed catalog model is listed with the project's
                // SoftwareMaintenanceDuration as its quantity.
                ModelInfo sMAForStandaloneQSLink = ModelInfoController.GetController().GetModelInfo(2638);
                projectReportItemGroup.AddReportItem(ReportItemType.All, sMAForStandaloneQSLink.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    sMAForStandaloneQSLink.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), project.SoftwareMaintenanceDuration, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                    false, ReportControlCategoryTypeOptions.Startup);
            }
            //Preventive Maintenance

            AddMaintenanceReportItem(projectReportItemGroup);
        }

        /// <summary>
        /// Add Maintenance ReportItem to projectReportItemGroup
        /// </summary>
        /// <param name="projectReportItemGroup"></param>
        private static void AddMaintenanceReportItem(ProjectReportItemGroup projectReportItemGroup)
        {
            // Preventive maintenance visits are listed only when the fixed license model id is
            // available in the project's country and ReportUtilities reports at least one visit.
            Project project = Project.Fetch();
            if (ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(5181u))
            {
                // The visit quantity becomes the line's quantity, so two visits give a single line
                // with quantity 2.
                uint maintenanceVisitQuantity = ReportUtilities.GetPreventiveMaintenanceVisitQuantity(project);
                if (maintenanceVisitQuantity > 0)
                {
                    // This is the same fixed id as in the availability check above, now resolved
                    // to its model for the line's number and description.
                    ModelInfo perpetualLicenseMaintenanceVisitModelInfo = ModelInfoController.GetController().GetModelInfo(5181);
                    projectReportItemGroup.AddReportItem(ReportItemType.All, perpetualLicenseMaintenanceVisitModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                               perpetualLicenseMaintenanceVisitModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), maintenanceVisitQuantity, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                               true, ReportControlCategoryTypeOptions.Startup);
                }
            }

            // Technology support plan options are added whether or not the maintenance visit line
            // was added.
            GetTechnologySupportPlanOptions(projectReportItemGroup);
        }

        /// <summary>
        /// Quantum Select Packages and Software Licenses
        /// </summary>
        /// <param name="areaList"></param>
        /// <param name="projectReportItemGroup"></param>
        private void GetQuantumSelectPackagesAndSoftwareLicenses(IEnumerable<Area> areaList, ProjectReportItemGroup projectReportItemGroup)
        {
            // These three counts are taken from the given areas, while the select package step
            // below uses the license manager's own processor count.
            uint quantumProcessorsCount = ReportUtilities.GetQuantumProcessorsCount(areaList);
            uint viveProcessorsCount = ReportUtilities.GetViveProcessorsCount(areaList);
            uint myRoomPlusProcessorsCount = ReportUtilities.GetNumberOfMyRoomPlusAreas(areaList);
            
            // The package decision reads QuantumLicenseManager.QuantumProcessorsCount;
            // AddQuantumSelectPackages acts only when that count is exactly 1.
            if (QuantumLicenseManager.Instance.QuantumProcessorsCount > 0)
            {
                AddQuantumSelectPackages(projectReportItemGroup, QuantumLicenseManager.Instance.QuantumProcessorsCount);
            }
            // Quantum licenses are added only for a positive area-based count, which also keeps
            // the totalProcessors - 1 quantities in AddQuantumSoftwareLicenses from going below
            // zero.
            if (quantumProcessorsCount > 0)
            {
                AddQuantumSoftwareLicenses(projectReportItemGroup, quantumProcessorsCount);
            }
            // MyRoom licenses are counted per MyRoom Plus area and skipped when there are none.
            if (myRoomPlusProcessorsCount > 0)
            {
                AddMyRoomSoftwareLicenses(projectReportItemGroup, myRoomPlusProcessorsCount);
            }
            // Vive licenses and the two Ethernet network lines are added unconditionally here; any
            // gating happens inside those methods.
            AddViveSoftwareLiceses(projectReportItemGroup, viveProcessorsCount);
            AddEthernetNetworkForQuantumSystem(projectReportItemGroup);
            AddEthernetNetworkForMyRoomSystem(projectReportItemGroup);
        }

        

        /// <summary>
        /// Method to Add Vive Software Licenses
        /// </summary>
        /// <param name="projectReportItemGroup"></param>
        /// <param name="viveProcessorsCount"></param>
        private void AddViveSoftwareLiceses(ProjectReportItemGroup projectReportItemGroup, uint viveProcessorsCount)
        {
            // Vive license lines are added only when the report maps the SoftwareLicense control
            // category.
            if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.SoftwareLicense))
            {
                QuantumLicenseManager quantumLicenseManager = QuantumLicenseManager.Instance;
                // Each license flag is tested with a mask, so the line is added only when every
                // bit of that flag is set in the selected licenses.
                if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.ViveOnlineSoftwareLicense) == RentaTiawareLicenseType.ViveOnlineSoftwareLicense)
                {
                    // FirstOrDefault plus the null checks below mean a missing catalog entry or
                    // model skips the line instead of throwing.
                    SoftwareLicenseInfo softwareLicenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == RentaTiawareLicenseType.ViveOnlineSoftwareLicense);
                    if (softwareLicenseInfo != null && softwareLicenseInfo.ModelInfo != null)
                    {
                        // The online license uses the raw BelridorModelNumberBase rather than the
                        // culture-specific number, and its quantity is the Vive processor count
                        // from the areas.
                        projectReportItemGroup.AddReportItem(ReportItemType.All, softwareLicenseInfo.ModelInfo.BelridorModelNumberBase,
                    softwareLicenseInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), viveProcessorsCount, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                    false, true, ReportControlCategoryTypeOptions.SoftwareLicense);
                    }
                }
                // The Vive local license is always added with quantity 1, regardless of how many
                // Vive processors there are.
                if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.ViveLocaliSoftwareLicense) == RentaTiawareLicenseType.ViveLocaliSoftwareLicense)
                {
                    AddSoftwareLicenseToReport(RentaTiawareLicenseType.ViveLocaliSoftwareLicense, projectReportItemGroup, 1);
                }
            }
        }

        /// <summary>
        /// Adds Quantum Select Package to the report
        /// </summary>
        /// <param name="projectReportItemGroup"></param>
        /// <param name="processorsCount"></param>
        private void AddQuantumSelectPackages(ProjectReportItemGroup projectReportItemGroup, int processorsCount)
        {
            // A select package is considered only for a project with exactly one processor, no
            // Quantum Vue license selected and bundling of licenses into packages turned on.
            QuantumLicenseManager quantumLicenseManager = QuantumLicenseManager.Instance;
            SoftwareLicenseInfo softwareLicenseInfo = null;
            if (processorsCount == 1 && !quantumLicenseManager.IsQuantumVueLicenseSelected && quantumLicenseManager.BundleLicensesIntoPackage)
            {
                // ReportUtilities decides which package type applies, and None means that no
                // package is added.
                RentaTiawareLicenseType selectPackageType = ReportUtilities.GetQuantumSelectPackageType();
                if (selectPackageType != RentaTiawareLicenseType.None)
                {
                    // The catalog must contain a package entry of the chosen type, or First
                    // throws.
                    softwareLicenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.First(softwareLicense => softwareLicense.IsPackage
                     && softwareLicense.RentaTiawareLicenseType == selectPackageType);
                    // Recording the package type lets AddQuantumSoftwareLicenses subtract the one
                    // processor whose license the package already covers.
                    addedQuantumSelectPackageType = selectPackageType;
                }
                

                // The package line needs both a resolved license and the SoftwareLicense category
                // in the report, and it always has quantity 1.
                if (softwareLicenseInfo != null && controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.SoftwareLicense))
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, softwareLicenseInfo.ModelInfo.BelridorModelNumberBase,
                    softwareLicenseInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (uint)1, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                    false, true, ReportControlCategoryTypeOptions.SoftwareLicense);
                }
            }
        }

        /// <summary>
        /// Add Quantum Software Licenses
        /// </summary>
        /// <param name="projectReportItemGroup"></param>
        private void AddQuantumSoftwareLicenses(ProjectReportItemGroup projectReportItemGroup, uint totalProcessors)
        {
            // Each selected license flag adds one line through AddSoftwareLicenseToReport, with a
            // quantity based on totalProcessors, a fixed 1, or a user license count.
            QuantumLicenseManager quantumLicenseManager = QuantumLicenseManager.Instance;

            uint quantityOfSoftwareLicense;
            // The union case holds only when no obsolete licenses are selected and both the
            // LibraryStandard and the LQSDualContactorModule bits are set; in that case the two
            // are listed as one combined license type.
            bool libraryProfessionalsUnionSelected = !quantumLicenseManager.SelectedRentaTiawareLicenses.IsObsoleteLicensesSelected() && (quantumLicenseManager.SelectedRentaTiawareLicenses & (RentaTiawareLicenseType.LibraryStandard | RentaTiawareLicenseType.LQSDualContactorModule)) == (RentaTiawareLicenseType.LibraryStandard | RentaTiawareLicenseType.LQSDualContactorModule);
            
            //SOP/TOP
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.LibraryStandard) == RentaTiawareLicenseType.LibraryStandard)
            {
                // One processor is subtracted when the recorded select package is
                // QuantumPulseStandard, LibraryStandard or MyRoomStandard; for example, 3
                // processors with a MyRoomStandard package give 2 licenses, and with no package
                // they give 3.
                quantityOfSoftwareLicense = addedQuantumSelectPackageType != RentaTiawareLicenseType.QuantumPulseStandard && addedQuantumSelectPackageType != RentaTiawareLicenseType.LibraryStandard && addedQuantumSelectPackageType != RentaTiawareLicenseType.MyRoomStandard ?
                    totalProcessors : (totalProcessors - 1);
                // In the union case the combined flag value is passed as the license type, so the
                // LQSDualContactor step below is skipped to avoid listing it again.
                RentaTiawareLicenseType softwareLicenseType = libraryProfessionalsUnionSelected ? RentaTiawareLicenseType.LibraryStandard | RentaTiawareLicenseType.LQSDualContactorModule : RentaTiawareLicenseType.LibraryStandard;
                AddSoftwareLicenseToReport(softwareLicenseType, projectReportItemGroup, quantityOfSoftwareLicense);
            }
            //Browser-based Appliance
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.RemoteWPCConnect) == RentaTiawareLicenseType.RemoteWPCConnect)
            {
                // The browser-based appliance license is counted per processor, with no package
                // deduction.
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.RemoteWPCConnect, projectReportItemGroup, totalProcessors);

            }
            //Software Technology Agreement
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.SoftwareTechnologyAgreement) == RentaTiawareLicenseType.SoftwareTechnologyAgreement)
            {
                // The Software Technology Agreement is also counted per processor without
                // deduction.
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.SoftwareTechnologyAgreement, projectReportItemGroup, totalProcessors);
            }
            // The Vive subscription license is likewise one per processor.
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.ViveSoftwareSubscriptionLicense) == RentaTiawareLicenseType.ViveSoftwareSubscriptionLicense)
            {
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.ViveSoftwareSubscriptionLicense, projectReportItemGroup, totalProcessors);
            }
            // The Vive local license is listed with quantity 1.
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.ViveLocaliSoftwareLicense) == RentaTiawareLicenseType.ViveLocaliSoftwareLicense)
            {
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.ViveLocaliSoftwareLicense, projectReportItemGroup, 1);
            }
            //LQSDualContactor
            if (!libraryProfessionalsUnionSelected && (quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.LQSDualContactorModule) == RentaTiawareLicenseType.LQSDualContactorModule)
            {
                // Without the union, the dual contactor module is listed on its own, and one is
                // subtracted only when the recorded package is that same type; for example, 4
                // processors with that package give 3.
                quantityOfSoftwareLicense = addedQuantumSelectPackageType == RentaTiawareLicenseType.LQSDualContactorModule ? (totalProcessors - 1) : totalProcessors;
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.LQSDualContactorModule, projectReportItemGroup, quantityOfSoftwareLicense);
            }
            //MyRoom
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.MyRoomStandard) == RentaTiawareLicenseType.MyRoomStandard)
            {
                // MyRoomStandard is reduced by one only when the package is MyRoomStandard itself.
                quantityOfSoftwareLicense = (
                    addedQuantumSelectPackageType == RentaTiawareLicenseType.MyRoomStandard) ? (totalProcessors - 1) : totalProcessors;
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.MyRoomStandard, projectReportItemGroup, quantityOfSoftwareLicense);
            }

            //Quantum Pulse Essentials
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumPulseEssentials) == RentaTiawareLicenseType.QuantumPulseEssentials)
            {
                // Quantum Pulse Essentials is reduced by one when the recorded package is
                // QuantumPulseStandard, not Essentials.
                quantityOfSoftwareLicense = (addedQuantumSelectPackageType == RentaTiawareLicenseType.QuantumPulseStandard) ? (totalProcessors - 1) : totalProcessors;
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.QuantumPulseEssentials, projectReportItemGroup, quantityOfSoftwareLicense);
            }
            //Quantum Pulse Standard
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumPulseStandard) == RentaTiawareLicenseType.QuantumPulseStandard)
            {
                // Quantum Pulse Standard gets the same deduction when the package is
                // QuantumPulseStandard.
                quantityOfSoftwareLicense = (addedQuantumSelectPackageType == RentaTiawareLicenseType.QuantumPulseStandard) ? (totalProcessors - 1) : totalProcessors;
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.QuantumPulseStandard, projectReportItemGroup, quantityOfSoftwareLicense);
            }
            //Quantum Vue

            if(!quantumLicenseManager.IsQuantumVueLicenseSelected && quantumLicenseManager.IsGraphicalFloorPlanViewSelected && (quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumVue) == RentaTiawareLicenseType.QuantumVue)
            {
                // The Quantum Vue line, with quantity 1, requires the license manager's
                // IsQuantumVueLicenseSelected to be false, graphical floor plan view to be
                // selected and the QuantumVue bit to be set.
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.QuantumVue, projectReportItemGroup, 1);
            }
            
            //Persona PC User Pack
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.PersonnaPC) == RentaTiawareLicenseType.PersonnaPC)
            {
                // The Persona PC user pack quantity is the license manager's user license count
                // cast to uint, not a processor count.
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.PersonnaPC, projectReportItemGroup, (uint)quantumLicenseManager.PersonnaPCUserLicenses);
            }
            //MobileControlUser
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.MobileControl) == RentaTiawareLicenseType.MobileControl)
            {
                // Mobile control user licenses likewise take their quantity from the license
                // manager's count.
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.MobileControl, projectReportItemGroup, (uint)quantumLicenseManager.MobileControlUserLicenses);
            }
            //Customer Commissioning Pack
            if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.AthenaRepeaterBridgesCCPackSoftwareLicense) == RentaTiawareLicenseType.AthenaRepeaterBridgesCCPackSoftwareLicense)
            {
                // The customer commissioning pack is counted per processor, with no package
                // deduction.
                AddSoftwareLicenseToReport(RentaTiawareLicenseType.AthenaRepeaterBridgesCCPackSoftwareLicense, projectReportItemGroup, totalProcessors);
            }
        }

        
        #endregion Private Methods
    }
}
