/*
 * Appends bill-of-materials line items to a report group: software licences under the Spaces
 * category, one Ethernet network entry for each of the Quantum and Spaces categories, and support,
 * preventive maintenance and warranty entries under the TSP category. Each adding method first
 * checks that the category it targets is a key of controlCategoryToFamilyType, so a report without
 * that category gets none of its items. Licence and plan choices are read from shared state
 * (QuantumLicenseManager.Instance, the PreferenceManager singleton, Project.Fetch) rather than
 * passed in, so that state must be set up before the report is built. Every item takes its model
 * number base and description in ReportUtilities.ReportCultureInfo, with nullTotalStringID and
 * nullTotalCostStringID as its total keys. BOMDataProvider separately pairs fixed model ids with a
 * report category for driver counting.
 */
using System;
using System.Linq;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    internal partial class BillOfMaterialReport : ProjectReportBase
    {

        /// <summary>
        /// Pairs a control station device with a count; a default instance holds a null device and
        /// a count of zero.
        /// </summary>
        public struct BOMReportItemInfo
        {
            public ControlStationDevice csd; // Control Station Device
            public int count;                // Count
        }

        // Utility function
        private void AddMyRoomSoftwareLicenses(ProjectReportItemGroup projectReportItemGroup, uint noOfmyRoomPlusArea)
        {
            // Nothing is added unless the report includes Spaces. Every licence below is filed
            // under Spaces with noOfmyRoomPlusArea as its quantity, so with 12 such areas each
            // selected licence is listed with a quantity of 12.
            if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.Spaces))
            {
                // All licence selections in this method are read from this one shared instance.
                QuantumLicenseManager quantumLicenseManager = QuantumLicenseManager.Instance;

                #region TIP-Studio License

                if (quantumLicenseManager.IsPMSLicensePresent)
                {
                    // Finds the catalogue entry for the selected PMS licence type; if no entry
                    // matches, FirstOrDefault gives null and no item is added.
                    var licenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == quantumLicenseManager.SelectedPMSLicenseType);

                    if (licenseInfo != null)
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All, licenseInfo.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), licenseInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), noOfmyRoomPlusArea, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, false, true, ReportControlCategoryTypeOptions.Spaces);
                    }
                }

                #endregion

                #region MyRoomPlus Management Software License

                // SelectedRentaTiawareLicenses is a set of flags. The masked test passes
                // whenever this bit is set, whatever other bits are set, so a selection that also
                // holds ContactorControl adds both items.
                if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.MyRoomPlus) == RentaTiawareLicenseType.MyRoomPlus)
                {
                    // Unlike the other licences, this model is fetched by id from the model
                    // controller rather than from the licence catalogue.
                    ModelInfo myroomPlusSoftwareModelInfo = ModelInfoController.GetController().GetModelInfo(4109);
                    projectReportItemGroup.AddReportItem(ReportItemType.All, myroomPlusSoftwareModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), myroomPlusSoftwareModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), noOfmyRoomPlusArea, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, false, true, ReportControlCategoryTypeOptions.Spaces);
                }

                #endregion MyRoomPlus Management Software License

                #region Door Lock License

                // Needs both the enabled switch and a chosen type, so an enabled door lock licence
                // left at None adds nothing.
                if (quantumLicenseManager.IsDoorLockLicenseEnabled && quantumLicenseManager.SelectedDoorLockLicenseType != RentaTiawareLicenseType.None)
                {
                    var licenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == quantumLicenseManager.SelectedDoorLockLicenseType);

                    if (licenseInfo != null)
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All, licenseInfo.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), licenseInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), noOfmyRoomPlusArea, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, false, true, ReportControlCategoryTypeOptions.Spaces);
                    }
                }

                #endregion Door Lock License

                #region Contactor Control License

                if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.ContactorControl) == RentaTiawareLicenseType.ContactorControl)
                {
                    var licenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == RentaTiawareLicenseType.ContactorControl);

                    // The entry's ModelInfo is also checked here, so a catalogue entry that has no
                    // model adds nothing.
                    if (licenseInfo != null && licenseInfo.ModelInfo != null)
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All, licenseInfo.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), licenseInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), noOfmyRoomPlusArea, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, false, true, ReportControlCategoryTypeOptions.Spaces);
                    }
                }

                #endregion Contactor Control License

                #region DALI LED Drivers License
                if ((quantumLicenseManager.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.DALILEDDrivers) == RentaTiawareLicenseType.DALILEDDrivers)
                {
                    var licenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == RentaTiawareLicenseType.DALILEDDrivers);

                    // Same lookup-and-guard pattern as the contactor licence, but for the DALI LED
                    // drivers flag.
                    if (licenseInfo != null && licenseInfo.ModelInfo != null)
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All, licenseInfo.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), licenseInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), noOfmyRoomPlusArea, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, false, true, ReportControlCategoryTypeOptions.Spaces);
                    }
                }
                #endregion DALI LED Drivers License

            }
        }

        // Utility function
        private void AddSoftwareLicenseToReport(RentaTiawareLicenseType rentaTiawareLicenseType, ProjectReportItemGroup projectReportItemGroup, uint quantity)
        {
            // A quantity of zero, or a report without Spaces, adds nothing. Otherwise the
            // licence's model comes from ReportUtilities.GetSoftwareLicenseInfo and is listed with
            // the caller's quantity.
            if (quantity > 0 && controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.Spaces))
            {
                SoftwareLicenseInfo softwareLicenseInfo = ReportUtilities.GetSoftwareLicenseInfo(rentaTiawareLicenseType);
                projectReportItemGroup.AddReportItem(ReportItemType.All, softwareLicenseInfo.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), softwareLicenseInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), quantity, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, false, true, ReportControlCategoryTypeOptions.Spaces);
            }
        }

        /// <summary>
        /// Adds one network entry with a count of 1 when the report includes Quantum. This
        /// AddReportItem overload takes the ModelInfo itself, then the category, then the count.
        /// </summary>
        private void AddEthernetNetworkForQuantumSystem(ProjectReportItemGroup projectReportItemGroup)
        {
            if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.QuantumFrontEnd))
            {
                ModelInfo networkModelInfo = ReportUtilities.GetQSNetworkModelInfo();
                // When ReportUtilities returns no network model, the report gets no network line
                // for Quantum.
                if (networkModelInfo is not null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, networkModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), networkModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), networkModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.QuantumFrontEnd, 1, false);
                }
            }
        }

        /// <summary>
        /// Mirrors the Quantum method, using the Spaces category and its own network model lookup.
        /// </summary>
        private void AddEthernetNetworkForMyRoomSystem(ProjectReportItemGroup projectReportItemGroup)
        {
            if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.Spaces))
            {
                ModelInfo myRoomNetworkModelInfo = ReportUtilities.GetMyRoomNetworkModelInfo();
                if (myRoomNetworkModelInfo is not null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, myRoomNetworkModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), myRoomNetworkModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), myRoomNetworkModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Spaces, 1, false);
                }
            }
        }

        /// <summary>
        /// Static, because it reads the project and the user's plan preference itself. It then adds
        /// up to three independent TSP items: a matching non-base service plan, an add-on
        /// preventive maintenance item, and a warranty model.
        /// </summary>
        private static void GetTechnologySupportPlanOptions(ProjectReportItemGroup projectReportItemGroup)
        {
            Project project = Project.Fetch();
            // The stored preference value is cast directly to the plan enum, and None turns off
            // the service plan item.
            MaintenanceAndServicePlanType tspWarrantyPlanType = (MaintenanceAndServicePlanType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.UserPreference_TSPPlanType);
            // The quantity is worked out before the plan check, but it is used only by the service
            // plan item.
            uint tspQuantity = ReportUtilities.GetTechnologySupportPlanQuantity(project);

            // Get TSP
            if (tspWarrantyPlanType != MaintenanceAndServicePlanType.None)
            {
                // Plans are filtered to the project's country, reached through its city and state.
                // The first plan that is not a base plan and whose response time equals the
                // preference's mapped response time is taken; if none matches, nothing is added.
                ServicePlanAndDurationInfo servicePlanAndDuration = ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                    .FirstOrDefault(servicePlan => servicePlan.ServiceResponseTimeType == tspWarrantyPlanType.GetServiceResponseTimeType() && !servicePlan.IsBasePlan);
                if (servicePlanAndDuration is not null)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, servicePlanAndDuration.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), servicePlanAndDuration.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), tspQuantity, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, false, ReportControlCategoryTypeOptions.TSP);
                }
            }

            // Get Add-On PM-Sec
            if (ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(5181))
            {
                // Reached only when model 5181 is among the licences available for the project's
                // country; a visit count of zero then adds nothing.
                uint preventiveMaintenanceQty = ReportUtilities.GetPreventiveMaintenanceVisitQuantityForTSP(project);
                if (preventiveMaintenanceQty > 0)
                {
                    // The model id matches the one tested in the availability check above.
                    ModelInfo addOnPreventiveMaintenanceModelInfo = ModelInfoController.GetController().GetModelInfo(5181);
                    projectReportItemGroup.AddReportItem(ReportItemType.All, addOnPreventiveMaintenanceModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), addOnPreventiveMaintenanceModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), preventiveMaintenanceQty, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, true, ReportControlCategoryTypeOptions.TSP);
                }
            }

            // Add Warranty Plan Phonein TSP, Remote Startup TSP
            ModelInfo warrantyModelInfo = ReportUtilities.GetWarrantyModelInfoForPhoneOrRemoteStartup(project);
            // Added whenever ReportUtilities returns a model, regardless of the plan preference.
            // This overload is given no quantity.
            if (warrantyModelInfo is not null)
            {
                projectReportItemGroup.AddReportItem(ReportItemType.All, warrantyModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), warrantyModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.TSP, false);
            }
        }

    }

    /// <summary>
    /// Pairs a model info id with a report category. The private setters mean the values can be set
    /// only inside the struct, through its constructor.
    /// </summary>
    internal struct BOMData
    {
        internal uint ModelInfoId { get; private set; }
        internal ReportControlCategoryTypeOptions ReportControlCategoryTypeOptions { get; private set; }
        internal BOMData(uint modelInfoId, ReportControlCategoryTypeOptions controlCategory)
        {
            // Sets the whole struct to its default before the two properties are assigned, so
            // every field already has a value when the setters run.
            this = default(BOMData);
            ModelInfoId = modelInfoId;
            ReportControlCategoryTypeOptions = controlCategory;
        }
    }

    /// <summary>
    /// Supplies fixed model-id and category pairs, all of them in the TSP category, as a new value
    /// on each call.
    /// </summary>
    internal static class BOMDataProvider
    {
        internal static BOMData GetBallastCountInfoFor(ObjectType objectType)
        {
            BOMData bOMData;
            // Only the electronic low-voltage transformer controller type gets model 3386; every
            // other object type, including an unrelated one, falls through to 3385.
            if (objectType == ObjectType.ElectronicLowVoltageTransformerController)
            {
                bOMData = new BOMData(3386, ReportControlCategoryTypeOptions.TSP);
            }
            else
            {
                bOMData = new BOMData(3385, ReportControlCategoryTypeOptions.TSP);
            }
            return bOMData;
        }
        internal static BOMData GetTSeriesCountInfo()
        {
            // A fixed pair with no input; its model id is 4853.
            return new BOMData(4853, ReportControlCategoryTypeOptions.TSP);
        }
        internal static BOMData GetFixtureDaliCountInfo()
        {
            // A fixed pair with no input; its model id is 5245.
            return new BOMData(5245, ReportControlCategoryTypeOptions.TSP);
        }
        internal static BOMData GetLSC_LL_Count()
        {
            // A fixed pair with no input; its model id is 4858.
            return new BOMData(4858, ReportControlCategoryTypeOptions.TSP);
        }
    }
}
