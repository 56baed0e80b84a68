/*
 * Collects the rows for the services section of the one-line report and keeps them in memory.
 * InitializeServiceData first indexes every OnelineBelridorServicesTableInfo by id, then builds one
 * row list per add-on parent type and a separate maintenance and support list. Each row is built
 * from project settings, preferences and the license manager. Every row's display text comes from
 * the table info found under the service's model info id. Both public lists stay null until
 * InitializeServiceData has run, and each later call rebuilds them from scratch.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// To store services related information in memory.
    /// </summary>
    public class OnelineServicesData
    {
        /// <summary>
        /// Model info ids used directly instead of through AddOnServiceInfo. The first two are also
        /// checked against the country's available license ids before their rows are added, and all
        /// three are resolved through ModelInfoController and then looked up in the table info
        /// dictionary.
        /// </summary>
        private const uint SoftwareMaintenanceModelInfoId = 2638;
        private const uint PreventiveMaintenanceVisitModelInfoId = 2253;
        private const uint WarrantyModelNumberForPhoneOrRemoteStartup = 4348;

        /// <summary>
        /// Dictionary of service content , key is the service model info id and value is the info related to this service present in the One line table.
        /// </summary>
        private Dictionary<uint, OnelineBelridorServicesTableInfo> onelineBelridorServiceModelInfoIdToContentMap;

        /// <summary>
        /// Gets the dictionary which contain the list of service item list , grouped according to parent item.
        /// </summary>
        public Dictionary<AddOnServiceParentType, List<ServiceContent>> ServiceParentToServicesContentMap
        {
            // Returns null until InitializeServiceData has run. Keys are written only for Service,
            // Hardware and Software, and a key's list may be empty when the country offers nothing
            // for that parent type.
            get
            {
                return serviceParentToServicesContentMap;
            }
        }
        /// <summary>
        /// Dictionary of service content , key is a parent item , value is a list of services related to it.
        /// </summary>
        private Dictionary<AddOnServiceParentType, List<ServiceContent>> serviceParentToServicesContentMap;

        /// <summary>
        /// List of services under the maintenance and support category.
        /// </summary>
        private List<ServiceContent> maintenanceAndSupportServices;

        /// <summary>
        /// Gets the list of maintenance and support services.
        /// </summary>
        public List<ServiceContent> MaintenanceAndSupportServices
        {
            get
            {
                // Returns null until InitializeServiceData has run. Rows appear in the order
                // AddMaintenanceAndSupportServices adds them.
                return maintenanceAndSupportServices;
            }
        }

        /// <summary>
        /// method to initialize the data class info for the services added in the project.
        /// </summary>
        public void InitializeServiceData()
        {
            // Must come first, because every row builder below reads the dictionary this fills.
            LoadServiceInfos();

            InitializeBelridorServicesData();
        }

        /// <summary>
        /// Method to load all services information from the onelineservicetableinfo.
        /// </summary>
        private void LoadServiceInfos()
        {
            // A fresh dictionary on each call, so ids that were dropped from the table do not
            // linger. If two entries share an id, the later one wins.
            this.onelineBelridorServiceModelInfoIdToContentMap = new Dictionary<uint, OnelineBelridorServicesTableInfo>();
            foreach (var serviceModelInfoCommon in OnelineBelridorServicesTableInfo.GetAllOnelineBelridorServicesTableInfos)
            {
                this.onelineBelridorServiceModelInfoIdToContentMap[serviceModelInfoCommon.Id] = serviceModelInfoCommon;
            }
        }

        /// <summary>
        /// Method to initialize the belridor services  assosciation.
        /// </summary>
        private void InitializeBelridorServicesData()
        {
            // Both collections are replaced rather than cleared, so calling InitializeServiceData
            // again never appends duplicate rows and never changes a list a caller is already
            // holding.
            serviceParentToServicesContentMap = new Dictionary<AddOnServiceParentType, List<ServiceContent>>();
            this.maintenanceAndSupportServices = new List<ServiceContent>();

            // Each call writes only its own key. The maintenance and support rows go into the
            // separate list and never into this dictionary.
            this.AddServicesForParentType(AddOnServiceParentType.Service);
            this.AddServicesForParentType(AddOnServiceParentType.Hardware);
            this.AddServicesForParentType(AddOnServiceParentType.Software);
            this.AddMaintenanceAndSupportServices();
        }

        /// <summary>
        /// Method to add services for a given parent type.
        /// </summary>
        /// <param name="addServiceParentType">The add service parent type type.</param>
        private void AddServicesForParentType(AddOnServiceParentType addServiceParentType)
        {
            Project project = Project.Fetch();
            // Only services offered in the project's country and belonging to this parent type are
            // kept. They are ordered by SortOrder, so rows appear in that order in the report.
            var addOnServiceInfos = AddOnServiceInfo.GetFilteredServiceInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                                                    .Where(addOnService => addOnService.AddOnServiceParentType == addServiceParentType).OrderBy(service => service.SortOrder).ToList();
            // Overwrites any list left for this key, even when no service matches and the list
            // stays empty.
            serviceParentToServicesContentMap[addServiceParentType] = new List<ServiceContent>();

            // The project's combined flags value for its selected services. It is tested bit by
            // bit below.
            var selectedServicesOfProject = project.AddOnServiceType;
            foreach (var service in addOnServiceInfos)
            {
                // Services that are not in the project's AddOnServiceTypes collection produce no
                // row at all. Those that are listed but not selected still get a row, with an
                // empty quantity.
                if (project.AddOnServiceTypes.Contains(service.AddOnServiceType))
                {
                    // A service counts as selected only when all of its flag bits are set. For
                    // example, with a selection of 0b0110, type 0b0100 is selected, while type
                    // 0b1100 is not because bit 0b1000 is missing.
                    bool isSelected = (selectedServicesOfProject & service.AddOnServiceType) == service.AddOnServiceType;
                    OnelineBelridorServicesTableInfo oneLineServiceInfo = this.onelineBelridorServiceModelInfoIdToContentMap[service.ModelInfo.Id];
                    // ModelNumber is the upper-cased service name, then a literal backslash-P,
                    // then the model number base in parentheses. Quantity comes from
                    // GetServiceQuantity only for selected services.
                    serviceParentToServicesContentMap[addServiceParentType].Add(new ServiceContent()
                    {
                        ModelInfoId = oneLineServiceInfo.ModelInfo.Id,
                        Quantity = isSelected ? GetServiceQuantity(service.AddOnServiceType).ToString() : string.Empty,
                        ModelNumber = $"{oneLineServiceInfo.GetServiceName(Reports.ReportUtilities.ReportCultureInfo).ToUpper()}\\P({service.ModelInfo.GetModelInfoBelridorModelNumberBase(Reports.ReportUtilities.ReportCultureInfo)})",
                        Description = oneLineServiceInfo.GetServiceDescription(Reports.ReportUtilities.ReportCultureInfo).ToUpper()
                    });

                    // Applies only to the phone or remote startup service in the Service group. It
                    // can add an extra warranty row directly after the startup row.
                    if (addServiceParentType == AddOnServiceParentType.Service && service.AddOnServiceType == AddOnServiceType.PhoneOrRemoteStartup)
                    {
                        MaintenanceAndServicePlanType maintenancePlanType = (MaintenanceAndServicePlanType)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.MaintenanceSupportAndWarranty, PreferenceTypes.Project);

                        {
                            // The warranty row depends only on the license manager flag, not on
                            // whether startup itself is selected. When added, its quantity is
                            // always "1".
                            if (QuantumLicenseManager.Instance.IsAuditWarrantyServiceSelected)
                            {
                                var modelInfo = ModelInfoController.GetController().GetModelInfo(WarrantyModelNumberForPhoneOrRemoteStartup);
                                OnelineBelridorServicesTableInfo warrantyServiceInfo = this.onelineBelridorServiceModelInfoIdToContentMap[modelInfo.Id];
                                serviceParentToServicesContentMap[addServiceParentType].Add(new ServiceContent()
                                {
                                    ModelInfoId = warrantyServiceInfo.ModelInfo.Id,
                                    Quantity = "1",
                                    ModelNumber = $"{warrantyServiceInfo.GetServiceName(Reports.ReportUtilities.ReportCultureInfo).ToUpper()}\\P({modelInfo.GetModelInfoBelridorModelNumberBase(Reports.ReportUtilities.ReportCultureInfo)})",
                                    Description = warrantyServiceInfo.GetServiceDescription(Reports.ReportUtilities.ReportCultureInfo).ToUpper()
                                });
                            }
                        }
                    }
                    //If VALET_ADDON service is not selected but is available in the project.
                    if (service.AddOnServiceType == AddOnServiceType.ValEtAddOn && !isSelected &&
                        (project.AddOnServiceType & AddOnServiceType.ValEt) == AddOnServiceType.ValEt && !QuantumLicenseManager.Instance.IsQuantumSelectProject)
                    {
                        // Finds the row just added for this add-on, whose quantity is empty
                        // because it is not selected, and sets that quantity to "1". This happens
                        // only when the project has the ValEt bit set and is not a Quantum select
                        // project.
                        serviceParentToServicesContentMap[addServiceParentType].FirstOrDefault(serviceContent => serviceContent.ModelInfoId == oneLineServiceInfo.ModelInfo.Id).Quantity = "1";
                    }
                }
            }
        }

        /// <summary>
        /// Method to add the company and technology support plus service for the given project.
        /// </summary>
        private void AddMaintenanceAndSupportServices()
        {
            Project project = Project.Fetch();
            OnelineBelridorServicesTableInfo serviceContentTableInfo = null;

            // The software maintenance row needs a processor in the project and the id among the
            // licenses available in the project's country. Its quantity is the project's
            // SoftwareMaintenanceDuration, but only when the SMA service is selected.
            if (project.IsProcessorAddedInProject && ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(SoftwareMaintenanceModelInfoId))
            {
                var modelInfo = ModelInfoController.GetController().GetModelInfo(SoftwareMaintenanceModelInfoId);
                serviceContentTableInfo = this.onelineBelridorServiceModelInfoIdToContentMap[modelInfo.Id];
                maintenanceAndSupportServices.Add(new ServiceContent()
                {
                    ModelInfoId = serviceContentTableInfo.ModelInfo.Id,
                    Quantity = QuantumLicenseManager.Instance.IsSMAServiceSelected ? project.SoftwareMaintenanceDuration.ToString() : string.Empty,
                    ModelNumber = $"{serviceContentTableInfo.GetServiceName(Reports.ReportUtilities.ReportCultureInfo).ToUpper()}\\P({modelInfo.GetModelInfoBelridorModelNumberBase(Reports.ReportUtilities.ReportCultureInfo)})".ToUpper(),
                    Description = serviceContentTableInfo.GetServiceDescription(Reports.ReportUtilities.ReportCultureInfo).ToUpper()
                });
            }

            //No preferences for 2 year limited warranty. In DB YEAR2, IS_PRORATED = 0 and BASIC
            AddCommercial2YearLimitedWarranty();

            // Lists every prorated base plan for the country. A row gets quantity "1" only when
            // its response time matches the project's and the project has prorated years selected;
            // all other rows get an empty quantity.
            foreach (var servicePlan in ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                                                                  .Where(servicePlan => servicePlan.IsBasePlan && servicePlan.IsProratedSelected))
            {
                serviceContentTableInfo = this.onelineBelridorServiceModelInfoIdToContentMap[servicePlan.ModelInfo.Id];
                maintenanceAndSupportServices.Add(new ServiceContent()
                {
                    ModelInfoId = serviceContentTableInfo.ModelInfo.Id,
                    Quantity = servicePlan.ServiceResponseTimeType == project.ServiceResponseTimeType && project.IsProratedYearsSelected ? "1" : string.Empty,
                    ModelNumber = $"{serviceContentTableInfo.GetServiceName(Reports.ReportUtilities.ReportCultureInfo).ToUpper()}\\P({servicePlan.ModelInfo.GetModelInfoBelridorModelNumberBase(Reports.ReportUtilities.ReportCultureInfo)})".ToUpper(),
                    Description = serviceContentTableInfo.GetServiceDescription(Reports.ReportUtilities.ReportCultureInfo).ToUpper()
                });
            }

            // Every non-base plan for the country gets a row. Only the plan whose response time
            // matches the project preference, as decided by
            // IsTechnologySupportPlanServiceSelected, gets the GetTSPQuantity number.
            foreach (var technologySupportPlan in ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                                                                            .Where(servicePlan => !servicePlan.IsBasePlan))
            {
                serviceContentTableInfo = this.onelineBelridorServiceModelInfoIdToContentMap[technologySupportPlan.ModelInfo.Id];

                maintenanceAndSupportServices.Add(new ServiceContent()
                {
                    ModelInfoId = serviceContentTableInfo.ModelInfo.Id,
                    Quantity = IsTechnologySupportPlanServiceSelected(technologySupportPlan) ? GetTSPQuantity().ToString() : string.Empty,
                    ModelNumber = $"{serviceContentTableInfo.GetServiceName(Reports.ReportUtilities.ReportCultureInfo).ToUpper()}\\P({technologySupportPlan.ModelInfo.GetModelInfoBelridorModelNumberBase(Reports.ReportUtilities.ReportCultureInfo)})".ToUpper(),
                    Description = serviceContentTableInfo.GetServiceDescription(Reports.ReportUtilities.ReportCultureInfo).ToUpper()
                });
            }

            //If Belridor Preventive Maintenance Visits services are available in the project.
            if (ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).Contains(PreventiveMaintenanceVisitModelInfoId))
            {
                // The preventive maintenance row's quantity comes from
                // GetPreventiveMaintenanceServiceQuantity, fed with the project's
                // AnnualMaintenanceVisit, and only when that service is selected.
                ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(PreventiveMaintenanceVisitModelInfoId);
                serviceContentTableInfo = this.onelineBelridorServiceModelInfoIdToContentMap[modelInfo.Id];
                maintenanceAndSupportServices.Add(new ServiceContent()
                {
                    ModelInfoId = serviceContentTableInfo.ModelInfo.Id,
                    Quantity = QuantumLicenseManager.Instance.IsPreventiveMaintenanceServiceSelected() ? GetPreventiveMaintenanceServiceQuantity(project.AnnualMaintenanceVisit).ToString() : string.Empty,
                    ModelNumber = $"{serviceContentTableInfo.GetServiceName(Reports.ReportUtilities.ReportCultureInfo).ToUpper()}\\P({modelInfo.GetModelInfoBelridorModelNumberBase(Reports.ReportUtilities.ReportCultureInfo)})".ToUpper(),
                    Description = serviceContentTableInfo.GetServiceDescription(Reports.ReportUtilities.ReportCultureInfo).ToUpper()
                });
            }

        }

        /// <summary>
        /// Method to fetch the number of quantities to be displayed given the AddOnServiceType.  The default quantity is 1 service.
        /// </summary>
        /// <param name="addOnServiceType">The service type associated to the service.</param>
        /// <returns>The number of quantities to be displayed on the one line table.</returns>
        private int GetServiceQuantity(AddOnServiceType addOnServiceType)
        {
            // Service types with no quantity preference name, whether null or empty, keep the
            // default of 1.
            string preferenceNameForQuantity = addOnServiceType.GetPreferenceNameForQuantity();
            int serviceQuantity = 1;
            if (!String.IsNullOrEmpty(preferenceNameForQuantity))
            {
                // The preference group and name both come from extension methods on the service
                // type. The stored value is cast straight to int.
                serviceQuantity = (int)PreferenceManager.Instance.GetPreferenceValue(addOnServiceType.GetPreferenceGroupNameForQuantity(), addOnServiceType.GetPreferenceNameForQuantity(), PreferenceTypes.Project);
            }

            return serviceQuantity;
        }

        /// <summary>
        /// Validating Technolgy support service selected or not.
        /// </summary>
        /// <returns></returns>
        private bool IsTechnologySupportPlanServiceSelected(ServicePlanAndDurationInfo technologySupportServicePlan)
        {
            // The plan type is read from the project preference, not from
            // Project.MaintenanceAndServicePlanType.
            MaintenanceAndServicePlanType serviceplanType = (MaintenanceAndServicePlanType)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.MaintenanceSupportAndWarranty, PreferenceTypes.Project);

            // A None plan never selects any plan. Otherwise exactly the plans whose response time
            // equals the one mapped from the preference are selected.
            if (serviceplanType != MaintenanceAndServicePlanType.None && technologySupportServicePlan.ServiceResponseTimeType == serviceplanType.GetServiceResponseTimeType())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to return TSP quantity.
        /// </summary>
        /// <returns></returns>
        private uint GetTSPQuantity()
        {
            // The project preference value is returned as is, except on the Essential plan, which
            // adds 2. For example, a value of 5 gives 5 on other plans and 7 on Essential.
            int annualMaintenanceVisit = (int)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.OnsitePreventativeMaintVisitHourlyTechCost, PreferenceTypes.Project);
            if (Project.Fetch().MaintenanceAndServicePlanType != MaintenanceAndServicePlanType.Essential)
            {
                return (uint)(annualMaintenanceVisit);
            }
            return (uint)(annualMaintenanceVisit + 2);
        }

        /// <summary>
        /// Method to return quantity for preventive maintenance service.
        /// </summary>
        /// <param name="annualMaintenanceVisit">The annual maintenance visit quantity.</param>
        /// <returns>The quantity for preventive maintenance service.</returns>
        private int GetPreventiveMaintenanceServiceQuantity(uint annualMaintenanceVisit)
        {
            // Builds the sum from two independent parts. The first uses the project's own plan
            // type and the passed visit count; the second uses the preference plan type and the
            // onsite preferences. If neither part applies, the result is 0.
            int sumPrevMaintVisit = 0;

            Project project = Project.Fetch();
            MaintenanceAndServicePlanType maintenancePlanType = (MaintenanceAndServicePlanType)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.MaintenanceSupportAndWarranty, PreferenceTypes.Project);

            int onsitePreventativeMaintenanceAndService = (int)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.OnsitePreventativeMaintenanceAndService, PreferenceTypes.Project);
            int onsitePreventativeMaintenanceAndServiceTechCost = (int)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.OnsitePreventativeMaintVisitHourlyTechCost, PreferenceTypes.Project);

            // The adjusted count is used only in the threshold tests below. For example, 12 gives
            // 2 and 3 gives 3.
            uint annualMaintainceVisits = annualMaintenanceVisit > 10 ? annualMaintenanceVisit - 10 : annualMaintenanceVisit;

            uint tempVisit = 0;

            // The parameter itself is changed in place. For example, 12 becomes 2 with tempVisit
            // 1, and 3 becomes 6 with tempVisit 2.
            if (annualMaintenanceVisit > 10)
            {
                annualMaintenanceVisit -= 10;
                tempVisit = 1;
            }
            else
            {
                annualMaintenanceVisit *= 2;
                tempVisit = 2;
            }

            // Essential and Prop add the changed value when the adjusted count is at least 1, so 3
            // adds 6. Infi and Custom subtract tempVisit and need at least 2, so 3 adds 6 − 2 = 4,
            // and 12 adds 2 − 1 = 1.
            if ((project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.Essential || project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.Prop))
            {
                if (annualMaintainceVisits >= 1)
                {
                    sumPrevMaintVisit += (int)annualMaintenanceVisit;
                }
            }
            else if (project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.Infi || project.MaintenanceAndServicePlanType == MaintenanceAndServicePlanType.Custom)
            {
                if (annualMaintainceVisits >= 2)
                {
                    sumPrevMaintVisit += (int)(annualMaintenanceVisit - tempVisit);
                }
            }

            // This part uses the preference plan type. Prop with onsite 3 and cost 4 adds 12. Infi
            // or Custom need onsite of at least 2 and subtract one cost, so 3 and 4 add 12 − 4 =
            // 8.
            if (maintenancePlanType == MaintenanceAndServicePlanType.Prop && onsitePreventativeMaintenanceAndService >= 1)
            {
                sumPrevMaintVisit += (onsitePreventativeMaintenanceAndService * onsitePreventativeMaintenanceAndServiceTechCost);
            }
            else if (maintenancePlanType == MaintenanceAndServicePlanType.Infi || maintenancePlanType == MaintenanceAndServicePlanType.Custom)
            {
                if (onsitePreventativeMaintenanceAndService >= 2)
                {
                    sumPrevMaintVisit += (onsitePreventativeMaintenanceAndService * onsitePreventativeMaintenanceAndServiceTechCost) - onsitePreventativeMaintenanceAndServiceTechCost;
                }
            }
            return sumPrevMaintVisit;
        }

        /// <summary>
        /// Method to add commercial 2 year limited warranty always to project as per WinRepHC20XXXQ031745.
        /// </summary>
        private void AddCommercial2YearLimitedWarranty()
        {
            Project project = Project.Fetch();

            // Picks the first base plan whose response time and prorated flag both match the
            // project. If none matches, no warranty row is added. When one matches, its quantity
            // is always "1".
            var service2YearsLimitedWarrantyForProject = ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                                                                                   .Where(servicePlan => servicePlan.ServiceResponseTimeType == project.ServiceResponseTimeType &&
                                                                                                         servicePlan.IsProratedSelected == project.IsProratedYearsSelected &&
                                                                                                         servicePlan.IsBasePlan).FirstOrDefault();
            if (service2YearsLimitedWarrantyForProject != null)
            {
                var serviceContentTableInfo = this.onelineBelridorServiceModelInfoIdToContentMap[service2YearsLimitedWarrantyForProject.ModelInfo.Id];
                maintenanceAndSupportServices.Add(new ServiceContent()
                {
                    ModelInfoId = serviceContentTableInfo.ModelInfo.Id,
                    Quantity = "1",
                    ModelNumber = $"{serviceContentTableInfo.GetServiceName(Reports.ReportUtilities.ReportCultureInfo).ToUpper()}\\P({service2YearsLimitedWarrantyForProject.ModelInfo.GetModelInfoBelridorModelNumberBase(Reports.ReportUtilities.ReportCultureInfo)})".ToUpper(),
                    Description = serviceContentTableInfo.GetServiceDescription(Reports.ReportUtilities.ReportCultureInfo).ToUpper()
                });
            }
        }

        /// <summary>
        /// Content info for the service.
        /// </summary>
        public class ServiceContent
        {
            /// <summary>
            /// Gets or sets the model info id of the service contained in the table.
            /// </summary>
            public uint ModelInfoId
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the string content for quantity.
            /// </summary>
            public string Quantity
            {
                // An empty string means the service is offered but not selected. Otherwise this
                // holds a number as text.
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the string content for the model number.
            /// </summary>
            public string ModelNumber
            {
                // The upper-cased service name and the model number base in parentheses, joined by
                // a literal backslash-P.
                get;
                set;
            }

            /// <summary>
            ///  Gets or sets the string content for the description.
            /// </summary>
            public string Description
            {
                get;
                set;
            }
        }
    }
}
