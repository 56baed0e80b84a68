/*
 * Assembles the non-physical line items of a cloud quote for the current project.
 * CreateNonPhysicalProductDtos first narrows the project's leaf areas using the area filters. It
 * then calls a fixed sequence of builders, each reading project settings, session preferences and
 * the license manager and turning the chosen model infos into DTOs, one DTO per unit of quantity.
 * Every DTO goes through one factory that registers its model number and category in the shared
 * ModelToCategoryMap. Three instance fields pass state between builders within a call, so the call
 * order matters; at the end, excluded model numbers are removed and per-area model counts are
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;
using CollectionExtensions = Belridor.Gulliver.CoreInfrastructure.CollectionExtensions;
using ProductDetailsHelper = Belridor.Gulliver.QuantumResi.PlaceDataServices.ProductDetailsHelper;


namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    /// <summary>
    /// Its fields hold state for the call in progress and are overwritten by each call to
    /// CreateNonPhysicalProductDtos.
    /// </summary>
    public class BelridorCloudLicensesAndServicesDataService : INonPhysicalProductDataService
    {
        /// <summary>
        /// Additional-attribute key under which a ballast load-and-shade-count DTO carries its
        /// manufacturer name; the same key is passed when updating that DTO's sort order.
        /// </summary>
        public const string ManufacturerItemName = "ManufacturerName";

        /// <summary>
        /// Leaf areas the per-area builders iterate, rebuilt by FilterLeafAreas at the start of
        /// each call, so it is only valid after that step. In the filtered case it is a deferred
        /// LINQ query, re-evaluated on every enumeration.
        /// </summary>
        private IEnumerable<Area> filteredLeafAreas;
        /// <summary>
        /// Set when GetQuantumSoftwareLicenses emits the Enterprise Vue license and read by
        /// GetViveSoftwareLicenses, which then skips its own Enterprise Vue entry, so the license
        /// appears at most once per call; cleared at the start of
        /// GetQuantumSelectPackagesAndSoftwareLicenses.
        /// </summary>
        private bool isEnterpriseVueAdded;
        /// <summary>
        /// Package type bundled by GetQuantumSelectPackages; GetQuantumSoftwareLicenses compares it
        /// with several license types and orders one unit fewer of any license the package already
        /// covers. It is assigned only when a package type is found.
        /// </summary>
        private RentaTiawareLicenseType addedQuantumSelectPackageType;

        /// <summary>
        /// By default: all non physical products are selected. Using design options filterDtos, user can remove the selection
        /// </summary>
        public IEnumerable<NonPhysicalProductDto> CreateNonPhysicalProductDtos(Area area, DesignOptionQuoteFilters filterDtos = null)
        {
            // Area filtering must come first, because the license, DMX, load-and-shade and
            // line-item builders iterate filteredLeafAreas, and packages must precede licenses
            // because of the shared fields. The area argument is used only when recording model
            // counts at the end.
            var result = new List<NonPhysicalProductDto>();
            FilterLeafAreas(filterDtos?.AreaFilters);

            result.AddRange(GetStartUpAndWarrantyServices());
            result.AddRange(GetAddOnServices());
            result.AddRange(GetMaintenanceAndServicePlans());
            result.AddRange(GetQuantumSelectPackagesAndSoftwareLicenses());

            // DMX input and load-and-shade licenses are counted per filtered leaf area, so they
            // already reflect the area filters.
            result.AddRange(GetDMXInputLicenses());
            result.AddRange(GetLoadAndShadeCountLicenses());

            //LineItem
            result.AddRange(GetLineItems()); //Software Configuration Services 

            //Just before sending DTOs to cloud, need to check if it is in exclusion list.
            var excludedModelNumbers = filterDtos?.MaterialFilters?.SelectMany(category => category.Children)?
                                                                .Where(material => material.IsIncluded.HasValue && !material.IsIncluded.Value)?
                                                                .Select(material => material.Name);
            // excludedModelNumbers is null when there are no filters or no material filters;
            // otherwise it holds the names of materials whose IsIncluded is explicitly false, and
            // a null IsIncluded counts as included. The query is deferred, so it is re-evaluated
            // for each DTO tested below.
            if (excludedModelNumbers != null && excludedModelNumbers.Any())
            {
                // Drops every DTO whose model number equals an excluded material name; all units
                // of that model go, since each unit is its own DTO.
                result = result.Where(dto => !excludedModelNumbers.Contains(dto.ProductDescription.ModelNumber)).ToList();
            }

            // Records how many DTOs of each model number survived filtering, against the passed
            // area. For example, three DTOs with the same model number give one AddModelCount call
            // with a count of 3. This runs after exclusion, so excluded models are not counted,
            // although the factory had already registered their category.
            result.GroupBy(dto => dto.ProductDescription.ModelNumber).
                ForEach(dtoGrp => Singleton<ModelToCategoryMap>.Instance
                                                              .AddModelCount(area, dtoGrp.Key, dtoGrp.Count()));

            // The list is in builder order, not sorted; ordering data travels in each DTO's
            // ProductCategorySortOrder attribute.
            return result;
        }

        private void FilterLeafAreas(IEnumerable<DesignOptionQuoteFilterDto> areaFilters)
        {
            // Works on the root area of the currently loaded project; filter ids are matched
            // against the domain objects of the leaf areas' default parent floors.
            var rootArea = Project.Fetch().GetRootArea();
            if (areaFilters != null)
            {
                // Sheet-level exclusion applies only when at least one top-level filter is not
                // explicitly included (IsIncluded null or false); if every top-level filter is
                // true, all leaf areas are kept even if some child says otherwise.
                if (areaFilters.Any(filter => !filter.IsIncluded.HasValue || !filter.IsIncluded.Value))
                {
                    // Excluded ids come from child filters whose IsIncluded is explicitly false; a
                    // child with a null value keeps its areas.
                    var excludedSheetIds = areaFilters
                                                .SelectMany(floorFilter => floorFilter.Children)
                                                .Where(sheetFilter => sheetFilter.IsIncluded != null && !(bool)sheetFilter.IsIncluded).Select(sheetFilter => sheetFilter.Id);

                    // A leaf area survives when it has no default parent floor or that floor's
                    // domain object id is not excluded. For example, with child filters A false
                    // and B true, areas whose parent floor object has id A are dropped, while
                    // those under B or with no floor stay.
                    filteredLeafAreas = rootArea.GetAllLeafAreas().Where(area => area.DefaultParentFloor == null || !excludedSheetIds.Contains(area.DefaultParentFloor.AssociatedDomainObject.Id));
                    return;
                }
            }

            // Reached when there are no area filters or all top-level filters are included: every
            // leaf area of the project is used.
            filteredLeafAreas = rootArea.GetAllLeafAreas();
        }

        #region Creation of DTOs

        /// <summary>
        /// Single point where every DTO is made: it registers the model number with its category in
        /// the shared ModelToCategoryMap, builds the DTO, then stores the map's sort order for that
        /// model as a string attribute on the product details.
        /// </summary>
        private NonPhysicalProductDto CreateNonPhysicalProductDto(string modelNumber, string productCategory)
        {
            // A null or empty category falls back to the Bill of Materials category, which is what
            // the ModelInfo overloads pass by default.
            if (string.IsNullOrEmpty(productCategory))
            {
                productCategory = ReportControlCategoryTypeOptions.BillOfMaterials.GetValueString(); // For all types of non-physical devices which are not found in startup and maintenance service plans
            }
            Singleton<ModelToCategoryMap>.Instance.AddModelNumberAndCategory(productCategory, modelNumber);
            // Every DTO is marked non-physical and not QTT-specific; only the model number and
            // category vary.
            var dto = new NonPhysicalProductDto
            {
                ProductDescription = new ProductDetailDto
                {
                    IsPhysicalProduct = false,
                    IsQTTSpecific = false,
                    ModelNumber = modelNumber
                },
                MetaData = new NonSyncableDtoMetaData()
                {
                    ProductCategory = productCategory
                }
            };
            //Adding sort order in additionalAttributes
            ProductDetailsHelper.AddAdditionalAttribute(dto.ProductDescription, "ProductCategorySortOrder",
                Singleton<ModelToCategoryMap>.Instance.GetModelSortOrder(modelNumber).ToString());

            return dto;
        }

        /// <summary>
        /// Uses the model info's base model number formatted with the report culture; the Athena
        /// dashboard builder bypasses this and passes a raw string.
        /// </summary>
        private NonPhysicalProductDto CreateNonPhysicalProductDto(ModelInfo modelInfo, string productCategory = "")
        {
            return CreateNonPhysicalProductDto(modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), productCategory);
        }

        /// <summary>
        /// Emits one separate DTO per unit rather than a quantity field, so a quantity of 4 yields
        /// four DTOs and a quantity of 0 yields an empty list; CreateNonPhysicalProductDtos later
        /// counts DTOs per model number.
        /// </summary>
        private IEnumerable<NonPhysicalProductDto> CreateNonPhysicalProductDto(ModelInfo modelInfo, uint quantity, string productCategory = "")
        {
            var nonPhysicalProductDto = new List<NonPhysicalProductDto>();
            for (int i = 0; i < quantity; i++)
            {
                nonPhysicalProductDto.Add(CreateNonPhysicalProductDto(modelInfo, productCategory));
            }
            return nonPhysicalProductDto;
        }

        /// <summary>
        /// Always uses model info 3385 with the default category, so the DTO falls into Bill of
        /// Materials.
        /// </summary>
        private IEnumerable<NonPhysicalProductDto> CreateNonPhysicalProductDtoForBallastLSC(string manufacturerName, int qty)
        {
            var modelInfo = ModelInfoController.GetController().GetModelInfo(3385);
            var dto = CreateNonPhysicalProductDto(modelInfo);
            // The manufacturer attribute and the sort-order update are applied only when a name is
            // given; without one, the DTO carries just the default sort order.
            if (!string.IsNullOrEmpty(manufacturerName))
            {
                ProductDetailsHelper.AddAdditionalAttribute(dto.ProductDescription, ManufacturerItemName, manufacturerName);
                ProductDetailsHelper.UpdateSortOrder(dto.ProductDescription, ManufacturerItemName, dto.MetaData.ProductCategory);
            }
            // Enumerable.Repeat yields the same DTO instance qty times, unlike the quantity
            // overload, so all units share one object; a negative qty throws
            // ArgumentOutOfRangeException and zero yields nothing.
            return Enumerable.Repeat(dto, qty);
        }
        #endregion

        #region Non Physical products creations

        /// <summary>
        /// Chooses startup fees for each platform present, then appends remote-activation
        /// warranties and the Limelight service; catalog lookups depend on the project's country.
        /// </summary>
        private IEnumerable<NonPhysicalProductDto> GetStartUpAndWarrantyServices()
        {
            var selectedProject = Project.Fetch();
            List<NonPhysicalProductDto> listToReturn = new List<NonPhysicalProductDto>();

            // The three session preferences are unboxed to bool, so each must hold a boolean
            // value; together they select which startup bundle matches.
            var isTrainingPackageSelected = (bool)Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsTrainingPackageSelected, PreferenceTypes.Session);
            var isRemotePrewireSelected = (bool)Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.RemotePrewireVisit, PreferenceTypes.Session);
            var isOnsitePrewireSelected = (bool)Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.OnSitePrewireVisit, PreferenceTypes.Session);

            // The on-site prewire visit model is loaded once and attached after each matched
            // Quantum or Athena startup fee, so a project matching both gets two visit DTOs.
            ModelInfo onsitePrewireVisit = null;
            if (isOnsitePrewireSelected)
                onsitePrewireVisit = ModelInfoController.GetController().GetModelInfo(5189);

            //Certified Quantum Processors startup fee
            if (QuantumLicenseManager.Instance.QuantumProcessorsCount > 0)
            {
                // Picks the first startup info for the country whose prewire, remote prewire and
                // training flags equal the three selections exactly and whose platform flags
                // include QuantumSystem. For example, with only training selected, an info with
                // training true and both prewire flags false matches, but one that also includes
                // prewire does not. If none match, neither the fee nor the prewire visit is added.
                var activeQuantumStartupInfo = QuantumStartupInfo.GetFilteredQuantumStartupInfos(selectedProject.LocationCityInfo.LocationStateInfo.LocationCountryInfo).
                                                    FirstOrDefault(startupInfo => startupInfo.PrewireIncluded == isOnsitePrewireSelected &&
                                                                                  startupInfo.RemotePrewireIncluded == isRemotePrewireSelected &&
                                                                                  startupInfo.TrainingIncluded == isTrainingPackageSelected &&
                                                                                  startupInfo.ModelInfo.ToolboxPlatformTypes.HasFlag(ToolboxPlatformTypes.Quantum))?.ModelInfo;

                if (activeQuantumStartupInfo != null)
                {
                    listToReturn.Add(CreateNonPhysicalProductDto(activeQuantumStartupInfo));

                    if (onsitePrewireVisit != null)
                    {
                        listToReturn.Add(CreateNonPhysicalProductDto(onsitePrewireVisit));
                    }
                }
            }
            //Athena processors (Athena Opt-In) startup fee
            if (QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor)
            {
                // Same exact-match rule as the Quantum startup but requiring the ATHENA platform
                // flag; it is checked independently, so a project with both processor kinds can
                // get both fees.
                var activeAthenaStartupInfo = QuantumStartupInfo.GetFilteredQuantumStartupInfos(selectedProject.LocationCityInfo.LocationStateInfo.LocationCountryInfo).
                                                    FirstOrDefault(startupInfo => startupInfo.PrewireIncluded == isOnsitePrewireSelected &&
                                                                                  startupInfo.RemotePrewireIncluded == isRemotePrewireSelected &&
                                                                                  startupInfo.TrainingIncluded == isTrainingPackageSelected &&
                                                                                  startupInfo.ModelInfo.ToolboxPlatformTypes.HasFlag(ToolboxPlatformTypes.Athena))?.ModelInfo;

                if (activeAthenaStartupInfo != null)
                {
                    listToReturn.Add(CreateNonPhysicalProductDto(activeAthenaStartupInfo));

                    if (onsitePrewireVisit != null)
                    {
                        listToReturn.Add(CreateNonPhysicalProductDto(onsitePrewireVisit));
                    }
                }
            }

            //QSLink standalone startup fee
            if (QuantumLicenseManager.Instance.IsProjectContainsStandaloneQSLink)
            {
                // The standalone QSLink and Vive startup models come from ReportUtilities for the
                // project; a null result adds nothing.
                var modelInfo = ReportUtilities.GetStandaloneStartupServiceModelInfo(selectedProject);

                if (modelInfo != null)
                {
                    listToReturn.Add(CreateNonPhysicalProductDto(modelInfo));
                }
            }

            //QSNetwork Vive Hub startup fee
            if (QuantumLicenseManager.Instance.IsProjectContainsViveDevices)
            {
                var modelInfo = ReportUtilities.GetViveStartupServiceModelInfo(selectedProject);

                if (modelInfo != null)
                {
                    listToReturn.Add(CreateNonPhysicalProductDto(modelInfo));
                }
            }

            //Warranty
            if (selectedProject.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.RemoteStartup)
            {
                // Remote-activation licenses are added only for the RemoteStartup warranty type.
                // Each license info is found with First, which throws if the catalog has no entry
                // of that type, and is kept only when its model id is among the licenses available
                // in the project's country.
                ModelInfo remoteActivationModelInfo = null;
                if (QuantumLicenseManager.Instance.IsProjectContainsMyRoomProcessor)
                {
                    remoteActivationModelInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.First(softwareLicense => softwareLicense.RentaTiawareLicenseType == RentaTiawareLicenseType.RemoteActivationPCServer).ModelInfo;
                    var availableLicenses = ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(selectedProject.LocationCityInfo.LocationStateInfo.LocationCountryInfo);

                    if (availableLicenses.Contains(remoteActivationModelInfo.Id))//Filtering based of license availibility
                    {
                        listToReturn.Add(CreateNonPhysicalProductDto(remoteActivationModelInfo));
                    }
                }
                // The BACnet remote activation depends on whether the project's first domain has
                // any BACnet/IP links; First throws if the project has no domains. Both activation
                // licenses can be added in the same call.
                if (selectedProject.GetDomains().First().GetLinks(LinkType.BACNET_IPLink).Any())
                {
                    remoteActivationModelInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.First(startupInfo => startupInfo.RentaTiawareLicenseType == RentaTiawareLicenseType.BACnetRemoteActivation).ModelInfo;
                    var availableLicenses = ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(selectedProject.LocationCityInfo.LocationStateInfo.LocationCountryInfo);
                    if (availableLicenses.Contains(remoteActivationModelInfo.Id))//Filtering based of license availibility
                    {
                        listToReturn.Add(CreateNonPhysicalProductDto(remoteActivationModelInfo));
                    }
                }
            }
            //LimeLight Service
            if (QuantumLicenseManager.Instance.IsLimelightDevicePresentInProject)
            {
                // The Limelight service is model info 4859, added once per project when any
                // Limelight device is present.
                var modelInfo = ModelInfoController.GetController().GetModelInfo(4859);
                if (modelInfo != null)
                {
                    listToReturn.Add(CreateNonPhysicalProductDto(modelInfo));
                }
            }
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetAddOnServices()
        {
            var selectedProject = Project.Fetch();
            List<NonPhysicalProductDto> listToReturn = new List<NonPhysicalProductDto>();
            // Add-on services come from the country-filtered catalog, ordered by parent type and
            // then sort order, which fixes the order of their DTOs.
            var countryInfo = selectedProject.LocationCityInfo.LocationStateInfo.LocationCountryInfo;

            //Add-on service
            foreach (var serviceInfo in AddOnServiceInfo.GetFilteredServiceInfos(countryInfo).OrderBy(serviceInfo => serviceInfo.AddOnServiceParentType).
                                                                                                ThenBy(serviceInfo => serviceInfo.SortOrder))
            {
                // Treats the service id as a bit mask: the service is chosen when all its bits are
                // set in the project's AddOnServiceType. For example, id 4 with project flags 6
                // gives 4 & 6 = 4, so it is added; id 8 gives 0 and is skipped. An id of 0 would
                // always match.
                if ((serviceInfo.Id & (int)selectedProject.AddOnServiceType) == serviceInfo.Id)
                {
                    // The quantity for each service comes from ReportUtilities, one DTO per unit.
                    listToReturn.AddRange(CreateNonPhysicalProductDto(serviceInfo.ModelInfo, ReportUtilities.GetAddOnServiceQuantity(serviceInfo)));

                    //Adding prewire related services based value
                    if (serviceInfo.AddOnServiceType == AddOnServiceType.PreWire)
                    {
                        // A chosen prewire service may pull in the country's first on-site service
                        // as one extra DTO, when ReportUtilities reports the prewire visit as
                        // required for that model.
                        var onSiteServiceInfo = AddOnServiceInfo.GetFilteredServiceInfos(countryInfo)?.FirstOrDefault(service => service.AddOnServiceType == AddOnServiceType.OnSiteService);
                        if (onSiteServiceInfo != null && ReportUtilities.IsPreWireVisitServiceRequired(onSiteServiceInfo.ModelInfo))
                        {
                            listToReturn.Add(CreateNonPhysicalProductDto(onSiteServiceInfo.ModelInfo));
                        }
                    }
                }
            }

            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetMaintenanceAndServicePlans()
        {
            var project = Project.Fetch();
            var listToReturn = new List<NonPhysicalProductDto>();
            ServicePlanAndDurationInfo servicePlanAndDurationInfo = null;

            // With a custom plan the base plan, extended coverage and SMA items are all skipped,
            // but the maintenance items added after this block still run.
            if (project.MaintenanceAndServicePlanType != MaintenanceAndServicePlanType.Custom)
            {
                //Service plan
                servicePlanAndDurationInfo = ReportUtilities.GetBaseMaintenanceAndServicePlanModelInfo(project);
                // A null base plan adds no DTO, while extended coverage is still checked.
                if (servicePlanAndDurationInfo != null)
                {
                    listToReturn.Add(CreateNonPhysicalProductDto(servicePlanAndDurationInfo.ModelInfo));
                }

                //Extended coverage if any
                var extendedMSPQty = ReportUtilities.GetExtendedMaintenanceAndServicePlanQuantity(project);
                if (extendedMSPQty > 0)
                {
                    // Extended coverage selects the first non-base plan in the country whose
                    // response time equals the project's and adds it in extendedMSPQty units.
                    servicePlanAndDurationInfo = ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).
                                                                FirstOrDefault(servicePlan => servicePlan.ServiceResponseTimeType == project.ServiceResponseTimeType && !servicePlan.IsBasePlan);
                    if (servicePlanAndDurationInfo != null)
                    {
                        listToReturn.AddRange(CreateNonPhysicalProductDto(servicePlanAndDurationInfo.ModelInfo, extendedMSPQty));
                    }
                }
                //SMA service type 
                if (QuantumLicenseManager.Instance.IsSMAServiceSelected)
                {
                    ModelInfo smaServiceType = ModelInfoController.GetController().GetModelInfo(2638); //Q-TR6LT
                    // SMA adds one DTO of model 2638 per unit of the project's software
                    // maintenance duration.
                    listToReturn.AddRange(CreateNonPhysicalProductDto(smaServiceType, project.SoftwareMaintenanceDuration));
                }
            }
            // Runs regardless of plan type, so preventive maintenance and support plan options are
            // quoted even for custom plans.
            listToReturn.AddRange(GetMaintenanceItems());
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetMaintenanceItems()
        {
            var project = Project.Fetch();
            var listToReturn = new List<NonPhysicalProductDto>();

            // License availability is per country; preventive maintenance visits are quoted only
            // when model id 5181 is in that list.
            var availableLicenses = ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo
                .LocationCountryInfo);

            if (availableLicenses.Contains(5181u))
            {
                //N COUNT OF Q-PM
                var preventiveMaintenanceCount = ReportUtilities.GetPreventiveMaintenanceVisitQuantity(project);
                // A zero visit count adds nothing.
                if (preventiveMaintenanceCount > 0)
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(5181);//Q-PVM
                    listToReturn.AddRange(CreateNonPhysicalProductDto(modelInfo, preventiveMaintenanceCount));
                }
            }

            //Added Technology Support Plan Upgrade options here.
            listToReturn.AddRange(GetTechnologySupportPlanOptions());
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetTechnologySupportPlanOptions()
        {
            var project = Project.Fetch();
            var listToReturn = new List<NonPhysicalProductDto>();

            // The technology support plan selection is a session preference unboxed to
            // MaintenanceAndServicePlanType; None skips the plan but not the preventive
            // maintenance and warranty steps below, and tspCount is computed either way.
            var tspWarrantyPlanType = (MaintenanceAndServicePlanType)Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.BelridorCloudTechnologySupportPlan, PreferenceTypes.Session);
            var tspCount = ReportUtilities.GetTechnologySupportPlanQuantity(project);

            if (tspWarrantyPlanType != MaintenanceAndServicePlanType.None)
            {
                // The plan is the first non-base service plan in the country whose response time
                // equals the one mapped from the selected plan type, added in tspCount units.
                var servicePlanAndDurationInfo = ServicePlanAndDurationInfo.GetFilteredServicePlanAndDurationInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).
                                                            FirstOrDefault(servicePlan => servicePlan.ServiceResponseTimeType == tspWarrantyPlanType.GetServiceResponseTimeType() && !servicePlan.IsBasePlan);
                if (servicePlanAndDurationInfo != null)
                {
                    listToReturn.AddRange(CreateNonPhysicalProductDto(servicePlanAndDurationInfo.ModelInfo, tspCount));
                }
            }

            //Preventive Maintenance items for TSP
            var availableLicenses = ProductInfo.Instance.GetListOfAvailableLicensesModelInfoIdsForLocation(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo);
            // Same availability gate as GetMaintenanceItems but with the TSP-specific visit count,
            // so both methods can add model 5181 and their DTOs add up under one model number.
            if (availableLicenses.Contains(5181u))
            {
                var preventiveMaintenanceCountForTSP = ReportUtilities.GetPreventiveMaintenanceVisitQuantityForTSP(project);

                if (preventiveMaintenanceCountForTSP > 0)
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(5181);//Q-PVM
                    listToReturn.AddRange(CreateNonPhysicalProductDto(modelInfo, preventiveMaintenanceCountForTSP));
                }
            }

            //If project has TSP warranty then remote/phone remote warranty will be removed from result list, or else take cares of this option
            var warrantyPhoneOrRemoteWarranty = ReportUtilities.GetWarrantyModelInfoForPhoneOrRemoteStartup(project);
            // ReportUtilities decides whether a phone or remote startup warranty applies; a null
            // result adds nothing.
            if (warrantyPhoneOrRemoteWarranty != null)
            {
                listToReturn.Add(CreateNonPhysicalProductDto(warrantyPhoneOrRemoteWarranty));
            }
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetQuantumSelectPackagesAndSoftwareLicenses()
        {
            var listToReturn = new List<NonPhysicalProductDto>();
            // The Enterprise Vue marker is cleared first so GetViveSoftwareLicenses sees only what
            // this call's Quantum licenses added. Packages must run before Quantum licenses, which
            // read the package type they record.
            isEnterpriseVueAdded = false;

            listToReturn.AddRange(GetQuantumSelectPackages());
            listToReturn.AddRange(GetQuantumSoftwareLicenses());
            listToReturn.AddRange(GetMyRoomSoftwareLicenses());
            listToReturn.AddRange(GetViveSoftwareLicenses());

            listToReturn.AddRange(GetEthernetNetworkForQuantumSystem());
            listToReturn.AddRange(GetEthernetNetworkForMyRoomSystem());

            listToReturn.AddRange(GetAthenaDashboardLicense());
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetQuantumSelectPackages()
        {
            var listToReturn = new List<NonPhysicalProductDto>();

            // With no Quantum processor in the license manager, no package is considered.
            if (QuantumLicenseManager.Instance.QuantumProcessorsCount > 0)
            {
                // Quantum Software Packages - Multiple processor in projects are not bundled
                SoftwareLicenseInfo quantumSelectPackage = null;
                // A package is bundled only for exactly one Quantum processor, no Quantum Vue
                // license and bundling turned on; with two or more processors, licenses are quoted
                // one by one.
                if (QuantumLicenseManager.Instance.QuantumProcessorsCount == 1 && !QuantumLicenseManager.Instance.IsQuantumVueLicenseSelected && QuantumLicenseManager.Instance.BundleLicensesIntoPackage)
                {
                    var quantumSelectPackageType = ReportUtilities.GetQuantumSelectPackageType();

                    // A package type of 0 means none applies; otherwise First looks up the package
                    // entry of that type, throwing if the catalog has none, and the type is
                    // recorded for the license builder.
                    if (quantumSelectPackageType != 0)
                    {
                        quantumSelectPackage = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.First(softwareLicense => softwareLicense.IsPackage && softwareLicense.RentaTiawareLicenseType == quantumSelectPackageType);
                        addedQuantumSelectPackageType = quantumSelectPackageType;
                    }
                    if (quantumSelectPackage != null)
                    {
                        // Package DTOs go in the Licensing category instead of the default.
                        listToReturn.Add(CreateNonPhysicalProductDto(quantumSelectPackage.ModelInfo, ReportControlCategoryTypeOptions.Licensing.GetValueString()));
                    }
                }
            }
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetQuantumSoftwareLicenses()
        {
            var listToReturn = new List<NonPhysicalProductDto>();
            // Counts Quantum processors only in the filtered leaf areas, unlike the package check,
            // which uses the license manager's count; all per-processor quantities below use this
            // filtered count.
            var quantumProcessorsCount = ReportUtilities.GetQuantumProcessorsCount(filteredLeafAreas);
            string productCategory = ReportControlCategoryTypeOptions.Licensing.GetValueString();
            if (quantumProcessorsCount > 0)
            {
                var quantumLicenseMgr = QuantumLicenseManager.Instance;
                uint qty;
                // HasFlag with two combined flags is true only when both Illuminate and EveryWhere
                // base scene control are selected. When that holds and no obsolete license is
                // selected, the base scene control item is looked up with the combined type and
                // the separate Illuminate item further down is skipped.
                bool advSceneSoftwareLicenseEnabled = !quantumLicenseMgr.SelectedRentaTiawareLicenses.IsObsoleteLicensesSelected() &&
                                                      quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.IlluminateSceneControl | RentaTiawareLicenseType.EveryWhereBaseSceneControl);

                // Every where Base Scene Control License
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.EveryWhereBaseSceneControl))
                {
                    // When the bundled package already covers one processor's license, one unit
                    // fewer is ordered. For example, 3 filtered processors with a QuantumEssential
                    // package give 2 DTOs, while a single processor with that package gives 0 and
                    // adds nothing. quantumProcessorsCount is above 0 here, so the subtraction
                    // cannot go below zero.
                    qty = (addedQuantumSelectPackageType == RentaTiawareLicenseType.QuantumEssential ||
                                        addedQuantumSelectPackageType == RentaTiawareLicenseType.NetworkEssential ||
                                        addedQuantumSelectPackageType == RentaTiawareLicenseType.BelridorAthenaTouchEssential ? (quantumProcessorsCount - 1) :
                                                                                quantumProcessorsCount);

                    var licenseType = advSceneSoftwareLicenseEnabled ? RentaTiawareLicenseType.EveryWhereBaseSceneControl | RentaTiawareLicenseType.IlluminateSceneControl :
                                                                       RentaTiawareLicenseType.EveryWhereBaseSceneControl;
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(licenseType).ModelInfo, qty, productCategory));
                }

                // Every where Advanced Scene Control License
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.EveryWhereAdvancedSceneControl))
                {
                    // Advanced scene control, website design, floorplan design and the certified
                    // professional license are ordered once per filtered processor, with no
                    // package deduction.
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.EveryWhereAdvancedSceneControl).ModelInfo, quantumProcessorsCount, productCategory));
                }

                // Website Design License
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.WebsiteDesignLicense))
                {
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.WebsiteDesignLicense).ModelInfo, quantumProcessorsCount, productCategory));
                }

                //Software License - Built-In Graphical Floorplan Design
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.SoftwareLicenseBuiltInGraphicalFloorplanDesign))
                {
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.SoftwareLicenseBuiltInGraphicalFloorplanDesign).ModelInfo, quantumProcessorsCount, productCategory));
                }

                //Enterprise Vue
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.EnterpriseVue))
                {
                    // Enterprise Vue is a single DTO regardless of processor count; setting the
                    // marker stops GetViveSoftwareLicenses from adding it again.
                    listToReturn.Add(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.EnterpriseVue).ModelInfo, productCategory));
                    isEnterpriseVueAdded = true;
                }

                // Reached only when the combined scene control license was not used above, so
                // Illuminate is never quoted twice; the deduction applies only when the package
                // type is IlluminateSceneControl itself.
                if (!advSceneSoftwareLicenseEnabled && quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.IlluminateSceneControl))
                {
                    qty = addedQuantumSelectPackageType == RentaTiawareLicenseType.IlluminateSceneControl ? (quantumProcessorsCount - 1)
                                                                                                        : quantumProcessorsCount;
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.IlluminateSceneControl).ModelInfo, qty, productCategory));
                }

                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.AbstractSceneControl))
                {
                    // Abstract scene control is reduced only for the BelridorAthenaTouchEssential
                    // package; base scene control and QuantumEssential are reduced only for the
                    // QuantumEssential package.
                    qty = addedQuantumSelectPackageType == RentaTiawareLicenseType.BelridorAthenaTouchEssential ? (quantumProcessorsCount - 1) : quantumProcessorsCount;
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.AbstractSceneControl).ModelInfo, qty, productCategory));
                }

                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.BaseSceneControl))
                {
                    qty = addedQuantumSelectPackageType == RentaTiawareLicenseType.QuantumEssential ? (quantumProcessorsCount - 1) : quantumProcessorsCount;
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.BaseSceneControl).ModelInfo, qty, productCategory));
                }

                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.QuantumEssential))
                {
                    qty = addedQuantumSelectPackageType == RentaTiawareLicenseType.QuantumEssential ? (quantumProcessorsCount - 1) : quantumProcessorsCount;
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.QuantumEssential).ModelInfo, qty, productCategory));
                }

                //Human Experience Software License for Personna PC
                if (!quantumLicenseMgr.IsQuantumVueLicenseSelected && quantumLicenseMgr.IsGraphicalFloorPlanViewSelected && quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.HumanExperiencePanel))
                {
                    // One Human Experience license per project, and only without a Quantum Vue
                    // license and with the graphical floor plan view selected.
                    listToReturn.Add(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.HumanExperiencePanel).ModelInfo, productCategory));
                }

                //Personna PC User Licenses
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.PersonnaPC))
                {
                    // User licenses use the counts stored in the license manager, cast to uint,
                    // rather than the processor count.
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.PersonnaPC).ModelInfo, (uint)quantumLicenseMgr.PersonnaPCUserLicenses, productCategory));
                }

                //Mobile Control User Licenses
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.MobileControl))
                {
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.MobileControl).ModelInfo, (uint)quantumLicenseMgr.MobileControlUserLicenses, productCategory));
                }

                //Quantum Ready PRO License
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.CertifiedQuantumProfessional))
                {
                    listToReturn.AddRange(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.CertifiedQuantumProfessional).ModelInfo, quantumProcessorsCount, productCategory));
                }
            }

            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetMyRoomSoftwareLicenses()
        {
            var listToReturn = new List<NonPhysicalProductDto>();
            // Every MyRoom license below is ordered once per MyRoom Plus area among the filtered
            // leaf areas; with none, nothing is added.
            var myRoomPlusAreasCount = ReportUtilities.GetNumberOfMyRoomPlusAreas(filteredLeafAreas);

            string productCategory = ReportControlCategoryTypeOptions.Licensing.GetValueString();
            if (myRoomPlusAreasCount > 0)
            {
                var quantumLicenseMgr = QuantumLicenseManager.Instance;
                //PMS license
                if (quantumLicenseMgr.IsPMSLicensePresent)
                {
                    // The PMS license is found by the type the user selected; FirstOrDefault
                    // returns null when the catalog lacks that type, and the license is then left
                    // out.
                    var licenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == quantumLicenseMgr.SelectedPMSLicenseType);
                    if (licenseInfo != null)
                    {
                        listToReturn.AddRange(CreateNonPhysicalProductDto(licenseInfo.ModelInfo, myRoomPlusAreasCount, productCategory));
                    }
                }

                //Lighting Control Licenses
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.MyRoomPlusAdvanceLightingControl))
                {
                    // Advanced lighting control uses the fixed model info 4109 rather than a
                    // catalog lookup.
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(4109);//Q-RPSCESS
                    listToReturn.AddRange(CreateNonPhysicalProductDto(modelInfo, myRoomPlusAreasCount, productCategory));
                }

                //Door Lock License
                if (quantumLicenseMgr.IsDoorLockLicenseEnabled && quantumLicenseMgr.SelectedDoorLockLicenseType != RentaTiawareLicenseType.None)
                {
                    // Door lock requires both the enabled flag and a selected type other than
                    // None, and is looked up the same way as the PMS license.
                    var licenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == quantumLicenseMgr.SelectedDoorLockLicenseType);

                    if (licenseInfo != null)
                    {
                        listToReturn.AddRange(CreateNonPhysicalProductDto(licenseInfo.ModelInfo, myRoomPlusAreasCount, productCategory));
                    }
                }

                //Human Experience Software Licnese for PCAIO
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.MyRoomPlus))
                {
                    var licenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == RentaTiawareLicenseType.MyRoomPlus);
                    // Here the model info is checked for null as well as the license entry.
                    if (licenseInfo != null && licenseInfo.ModelInfo != null)
                    {
                        listToReturn.AddRange(CreateNonPhysicalProductDto(licenseInfo.ModelInfo, myRoomPlusAreasCount, productCategory));
                    }
                }

                //Belridor Microsoft Teams Edition Software Licnese
                if (quantumLicenseMgr.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.BelridorMicrosoftTeamsEditionSoftwareLicense))
                {
                    var licenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == RentaTiawareLicenseType.BelridorMicrosoftTeamsEditionSoftwareLicense);
                    if (licenseInfo != null && licenseInfo.ModelInfo != null)
                    {
                        listToReturn.AddRange(CreateNonPhysicalProductDto(licenseInfo.ModelInfo, myRoomPlusAreasCount, productCategory));
                    }
                }
            }
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetViveSoftwareLicenses()
        {
            var listToReturn = new List<NonPhysicalProductDto>();
            var productCategory = ReportControlCategoryTypeOptions.Licensing.GetValueString();

            //RadioRa3 Hub License
            if (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.RadioRa3HubSWLicense)) //Vive
            {
                // The RadioRa3 hub license is a single DTO, not tied to any area count.
                var licenseInfo = SoftwareLicenseInfo.GetAllSoftwareLicenseInfo.FirstOrDefault(licenseInfo => licenseInfo.RentaTiawareLicenseType == RentaTiawareLicenseType.RadioRa3HubSWLicense);
                if (licenseInfo != null && licenseInfo.ModelInfo != null)
                {
                    listToReturn.Add(CreateNonPhysicalProductDto(licenseInfo.ModelInfo, productCategory));
                }
            }
            //Vive Hub Enterprise License
            if (!isEnterpriseVueAdded && QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses.HasFlag(RentaTiawareLicenseType.EnterpriseVue))
            {
                // Adds Enterprise Vue only when GetQuantumSoftwareLicenses did not, for example
                // when no Quantum processor remains in the filtered areas; this relies on that
                // builder having run earlier in the same call.
                listToReturn.Add(CreateNonPhysicalProductDto(ReportUtilities.GetSoftwareLicenseInfo(RentaTiawareLicenseType.EnterpriseVue).ModelInfo, productCategory));
            }
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetEthernetNetworkForQuantumSystem()
        {
            var listToReturn = new List<NonPhysicalProductDto>();
            // A null model info from ReportUtilities adds nothing.
            ModelInfo quantumSystemNetwork = ReportUtilities.GetQSNetworkModelInfo();

            if (quantumSystemNetwork != null)
            {
                // Filed under Cables, while the MyRoom network item goes under Licensing.
                listToReturn.Add(CreateNonPhysicalProductDto(quantumSystemNetwork, ReportControlCategoryTypeOptions.Cables.GetValueString())); //Ethernet Network for Quantum System
            }
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetAthenaDashboardLicense()
        {
            var listToReturn = new List<NonPhysicalProductDto>();
            if (QuantumLicenseManager.Instance.IsAthenaDashboardServiceSelected)
            {
                // The selected period is written into the model number instead of producing
                // several DTOs, so only one DTO is added.
                var quantity = QuantumLicenseManager.Instance.SelectedAthenaDashBoardServicePeriod;
                //Q-AD1, Q-AD3, Q-AD5
                var athenaDashboardModelInfo = ModelInfoController.GetController().GetModelInfo(5204);
                // Replaces each '$' in the raw base model number of model info 5204 with the
                // period, so a period of 3 turns every '$' into '3'; the resulting string bypasses
                // the culture-aware overload and is filed under Others.
                listToReturn.Add(CreateNonPhysicalProductDto(athenaDashboardModelInfo.BelridorModelNumberBase.Replace("$", quantity.ToString()), ReportControlCategoryTypeOptions.OtherEquipment.GetValueString()));
            }
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetEthernetNetworkForMyRoomSystem()
        {
            var listToReturn = new List<NonPhysicalProductDto>();
            ModelInfo myRoomSystemNetwork = ReportUtilities.GetMyRoomNetworkModelInfo();
            if (myRoomSystemNetwork != null)
            {
                // Filed under Licensing, unlike the Quantum network item.
                listToReturn.Add(CreateNonPhysicalProductDto(myRoomSystemNetwork, ReportControlCategoryTypeOptions.Licensing.GetValueString())); //Ethernet Network for MyRoom System
            }
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetDMXInputLicenses()
        {
            var listToReturn = new List<NonPhysicalProductDto>();

            // The DMX input model is loaded once and reused for every area.
            var dmxInputLicenseModelInfo = ModelInfoController.GetController().GetModelInfo(4399); //Q-DMX

            // Instance areas are skipped here, unlike the load-and-shade and line-item builders,
            // which iterate all filtered leaf areas.
            foreach (var areaWise in filteredLeafAreas.Where(area => !area.IsInstanceArea))
            {
                var processors = areaWise.GetAllProcessors();
                if (processors.Any())
                {
                    uint quantityOfDMXInputLicenses = 0;
                    processors.ForEach(processor =>
                    {
                        // Counts USB DMX input link nodes across every processor in the area.
                        quantityOfDMXInputLicenses += (uint)processor.GetLinkNodes().Count(ln => ln.LinkType == LinkType.DMXInput);
                    });
                    // Scales the count by the area's multiplier: two processors with one and two
                    // DMX inputs in an area with multiplier 3 give (1 + 2) × 3 = 9 DTOs.
                    quantityOfDMXInputLicenses = (uint)(quantityOfDMXInputLicenses * areaWise.MultiplierCount);
                    if (quantityOfDMXInputLicenses > 0)
                    {
                        listToReturn.AddRange(CreateNonPhysicalProductDto(dmxInputLicenseModelInfo, quantityOfDMXInputLicenses));
                    }
                }
            }

            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetLoadAndShadeCountLicenses()
        {
            List<NonPhysicalProductDto> listToReturn = new List<NonPhysicalProductDto>();
            foreach (var areaWise in filteredLeafAreas)
            {
                // Load-and-shade details are computed per area; each ballast mapping entry yields
                // DTOs carrying that fixture key's manufacturer name.
                var loadCountDetails = ReportUtilities.GetLSCLoadAndBallastCounts(areaWise);
                if (loadCountDetails.LSC_Fixture_BallastCount_Mapping.Count > 0)
                {
                    foreach (var mapping in loadCountDetails.LSC_Fixture_BallastCount_Mapping)
                    {
                        // Each mapping value is cast to int and becomes the repeat count of one
                        // shared DTO.
                        listToReturn.AddRange(CreateNonPhysicalProductDtoForBallastLSC(mapping.Key.ManufacturerName, (int)mapping.Value));
                    }
                }

                if (loadCountDetails.LSC_T_SeriesCount > 0)
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(4853);
                    // T-series, integrated and AWN integrated counts are rounded up, so a count of
                    // 2.5 gives 3 DTOs.
                    listToReturn.AddRange(CreateNonPhysicalProductDto(modelInfo, (uint)Math.Ceiling(loadCountDetails.LSC_T_SeriesCount)));//Round off the value if it is a decimal due to multiplier count
                }

                if (loadCountDetails.LSC_Fixture_DaliCount > 0)
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(5245);
                    // DALI and LL counts use a plain cast to uint.
                    listToReturn.AddRange(CreateNonPhysicalProductDto(modelInfo, (uint)loadCountDetails.LSC_Fixture_DaliCount));
                }

                if (loadCountDetails.LSC_LL_Count > 0)
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(4858);
                    listToReturn.AddRange(CreateNonPhysicalProductDto(modelInfo, (uint)loadCountDetails.LSC_LL_Count));
                }

                if (loadCountDetails.LSC_IntegratedFixtureCount > 0)
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(4837);
                    listToReturn.AddRange(CreateNonPhysicalProductDto(modelInfo, (uint)Math.Ceiling(loadCountDetails.LSC_IntegratedFixtureCount)));
                }

                if (loadCountDetails.LSC_AWNIntegratedFixtureCount > 0)
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(5203);
                    listToReturn.AddRange(CreateNonPhysicalProductDto(modelInfo, (uint)Math.Ceiling(loadCountDetails.LSC_AWNIntegratedFixtureCount)));
                }

                if (loadCountDetails.LSC_ShadeCount > 0)
                {
                    var modelInfo = ModelInfoController.GetController().GetModelInfo(3386);
                    // Shade licenses use model info 3386, next to the ballast model 3385 used
                    // above.
                    listToReturn.AddRange(CreateNonPhysicalProductDto(modelInfo, loadCountDetails.LSC_ShadeCount));
                }
            }
            return listToReturn;
        }

        private IEnumerable<NonPhysicalProductDto> GetLineItems()
        {
            var listToReturn = new List<NonPhysicalProductDto>();

            foreach (var areaWise in filteredLeafAreas)//LineItems associated with areas 
            {
                // Only line items marked Selected whose model ReportUtilities classifies as a
                // software license or service are taken.
                foreach (var li in areaWise.ObservableLineItems.Where(lineItem => lineItem.LineItemPropertiesType == LineItemPropertiesType.Selected && 
                                       ReportUtilities.IsSoftwareLicenseOrService(lineItem.ModelInfo)))
                {
                    // Each line item adds the area's multiplier count of DTOs, so one line item in
                    // an area with multiplier 2 gives 2 DTOs.
                    listToReturn.AddRange(CreateNonPhysicalProductDto(li.ModelInfo,(uint)areaWise.MultiplierCount));
                }
            }
            return listToReturn;
        }

        #endregion
    }
}
