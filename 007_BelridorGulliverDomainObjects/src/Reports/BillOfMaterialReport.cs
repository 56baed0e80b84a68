/*
 * Builds the bill-of-materials report data for the current project in one of four layouts: one
 * project-wide group, one group per floor of parent areas, one group per child area, or one group
 * per sheet. A caller runs GenerateReport, which reads the template parameters and preferences,
 * picks the grouping from groupByOption, and routes each non-instance area through the BOM,
 * line-item, lighting-and-shade and DMX-license steps. Every layout also fills a shared "all"
 * group with project-wide items such as room controllers, warranties, dashboard licenses and tape
 * reels. A package calculator is cleared and filled for each output group, then turned into
 * package lines. ApplyFilter later narrows an existing report to the control categories allowed by
 * the preferences.
 */
using Belridor.Gulliver.Infrastructure;
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// This class is responsible for defining the BOM Report and associated linestrings.
    /// </summary>
    internal partial class BillOfMaterialReport : ProjectReportBase
    {
        #region Fields

        /// <summary>
        /// Chosen layout; set only by ParseParameters, so a template without a group-by parameter
        /// leaves the value from the previous run (or the enum default on a new instance).
        /// </summary>
        private ReportGroupBy groupByOption;
        /// <summary>
        /// Control category chosen for the report; no member shown here reads or writes it.
        /// </summary>
        private ReportControlCategoryTypeOptions selectedReportControlCategoryTypeOption;
        /// <summary>
        /// Allowed control categories mapped to their family types; ApplyFilter passes only its
        /// keys to each group's filter.
        /// </summary>
        private Dictionary<ReportControlCategoryTypeOptions, List<FamilyType>> controlCategoryToFamilyType;

        //Pricing Factor Related Fields
        private double shadeDevicePricingFactor;
        /// <summary>
        /// Pricing factors are overwritten only when the template sets a value, so an unset
        /// parameter keeps the earlier value, 0 on a new instance.
        /// </summary>
        private double systemDevicePricingFactor;
        private double nonSystemDevicePricingFactor;

        /// <summary>
        /// Stored per run by GenerateReportInternal and forced to true by ApplyFilter;
        /// applyReportGroupByFilter decides whether the template's group-by value is honoured or
        /// Project is used instead.
        /// </summary>
        private bool applyDeviceFilter = true;
        private bool applyReportGroupByFilter = true;
        private readonly bool showProjectLevelItems = true;

        /// <summary>
        /// Localization keys for the group total labels, cast to I18NStringKey and passed to every
        /// AddReportItemGroup and AddReportItem call.
        /// </summary>
        private const int nullTotalStringID = 12214;
        private const int incompleteTotalStringID = 12213;
        private const int completeTotalStringID = 12212;
        private const int nullTotalCostStringID = 1317;
        private const int completeTotalStringIDForAllRooms = 28153;
        private const int packageOnlyStringID = 14416;
        /// <summary>
        /// Units per multi-pack; GetBomInfoForPicoMultiPack divides each model's count by this
        /// value to split it into whole packs and loose units.
        /// </summary>
        private const int picoHospitalityPackSize = 96;

        /// <summary>
        /// Handset models keyed by model string, each holding a running count and a sample control
        /// station device whose model and color describe the report lines.
        /// </summary>
        private readonly Dictionary<string, BOMReportItemInfo> hospitalityPicoModels = new();

        /// <summary>
        /// Shared container instance; its package calculator is cleared before each group so that
        /// package totals never carry over between groups.
        /// </summary>
        private readonly UnifiedBomQuoteLogicContainer bomLogicContainer = BaseSingletonContainer<UnifiedBomQuoteLogicContainer>.Instance;

        private RentaTiawareLicenseType addedQuantumSelectPackageType;

        private bool displayHWILegacyDevices = false;

        /// <summary>
        /// Passed to every AddReportItemGroup call so that all groups in one report either include
        /// prices or omit them.
        /// </summary>
        private readonly bool includePrices;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Pricing defaults to on; the factors and grouping are not known until GenerateReport or
        /// ApplyFilter parses a template.
        /// </summary>
        public BillOfMaterialReport(bool includePricing = true)
        {
            this.includePrices = includePricing;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Factors as last read from a template; each is 0 until a template sets it.
        /// </summary>
        public double ShadeDevicePricingFactor => shadeDevicePricingFactor;

        public double SystemDevicePricingFactor => systemDevicePricingFactor;

        public double NonSystemDevicePricingFactor => nonSystemDevicePricingFactor;

        /// <summary>
        /// Lazy cache for the disclaimer flag; null means not yet computed for this report
        /// instance.
        /// </summary>
        private bool? showDisclaimerForOblaniaX96Controller;

        private bool ShowDisclaimerForOblaniaX96Controller
        {
            get
            {
                // Computed once on first read and then reused, so later changes to the project are
                // not reflected; true when any switch-leg controller in a OblaniaRWXKit enclosure
                // has a switch leg assigned.
                showDisclaimerForOblaniaX96Controller ??= Project.Fetch().GetRootArea().GetAllEnclosureDevices()
                        .Where(enclDevice => enclDevice.EnclosureDeviceType == EnclosureDeviceType.OblaniaRWXKit)
                        .SelectMany(enclDevice => enclDevice.ObservableSwitchLegControllers)
                        .Any(swlc => swlc.AssignedSwitchLeg != null);

                return showDisclaimerForOblaniaX96Controller.Value;
            }
        }

        #endregion Properties

        #region Methods

        #region Overriden Methods

        /// <summary>
        /// Parses the parameters.
        /// </summary>
        /// <param name="reportTemplate">The report template.</param>
        protected override void ParseParameters(ReportTemplate reportTemplate)
        {
            // Parameters of other types are ignored, and a parameter given twice is applied in
            // template order, so the last one wins.
            foreach (ReportTemplateParameterValue parameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                switch (parameterValue.ReportFunctionParameterInfo.ParameterType)
                {
                    case ReportFunctionParameterType.BOMGroupBy:
                        // With the group-by filter off, the template value is ignored and the
                        // report always falls back to a single project-wide group.
                        if (this.applyReportGroupByFilter)
                        {
                            // Enum.Parse is case-sensitive here and throws ArgumentException when
                            // the stored string names no ReportGroupBy member.
                            this.groupByOption =(ReportGroupBy)Enum.Parse(typeof(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ReportGroupBy), parameterValue.GetValueAsString());
                        }
                        else
                        {
                            this.groupByOption = ReportGroupBy.Project;
                        }
                        break;
                    case ReportFunctionParameterType.SystemDevicePricingFactor:
                        if (parameterValue.HasValueBeenSet())
                        {
                            systemDevicePricingFactor = Convert.ToDouble(parameterValue.GetValueAsString());
                        }

                        break;
                    case ReportFunctionParameterType.NonSystemDevicePricingFactor:
                        if (parameterValue.HasValueBeenSet())
                        {
                            nonSystemDevicePricingFactor = Convert.ToDouble(parameterValue.GetValueAsString());
                        }

                        break;
                    case ReportFunctionParameterType.ShadeDevicePricingFactor:
                        if (parameterValue.HasValueBeenSet())
                        {
                            shadeDevicePricingFactor = Convert.ToDouble(parameterValue.GetValueAsString());
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Sets the preferences for report.
        /// </summary>
        /// <param name="reportTemplate">The report template.</param>
        private void SetPreferencesForReport(ReportTemplate reportTemplate)
        {
            // Template parameters are read first, then the preference data is fetched, then the
            // control categories are computed, all on this instance's fields.
            ParseParameters(reportTemplate);
            FetchBOMPreferenceData();
            GetAvailableControlCategoriesAsPerPreferences();
        }

        #endregion Overriden Methods

        /// <summary>
        /// Generates the report.
        /// </summary>
        /// <param name="reportTemplate">The report template.</param>
        /// <param name="applyDeviceFilter">if set to <c>true</c> [apply device filter].</param>
        /// <param name="applyReportGroupByFilter">if set to <c>true</c> [apply report group by filter].</param>
        /// <param name="areaGroups">The selected area groups.</param>
        /// <returns>Generated Report.</returns>
        public ProjectReportData GenerateReport(ReportTemplate reportTemplate, bool applyDeviceFilter, bool applyReportGroupByFilter, List<AreaGroup> areaGroups)
        {
            return GenerateReportInternal(reportTemplate, applyDeviceFilter, applyReportGroupByFilter, areaGroups);
        }

        /// <summary>
        /// Generates the report.
        /// </summary>
        /// <param name="reportTemplate">The report template.</param>
        /// <param name="applyDeviceFilter">if set to <c>true</c> [apply device filter].</param>
        /// <param name="applyReportGroupByFilter">if set to <c>true</c> [apply report group by filter].</param>
        /// <returns>The Generated Report.</returns>
        public ProjectReportData GenerateReport(ReportTemplate reportTemplate, bool applyDeviceFilter, bool applyReportGroupByFilter)
        {
            // Same as the overload above with no area groups; the Area and Sheet layouts then
            // return null, while SubArea and Project fall back to all project areas.
            return GenerateReportInternal(reportTemplate, applyDeviceFilter, applyReportGroupByFilter, null);
        }

        /// <summary>
        /// Internal method for generating the project report data for a specified report template. 
        /// </summary>
        /// <param name="reportTemplate">The template used.</param>
        /// <param name="applyDeviceFilter">Flag used to indicate the filters specified for bill of materials in the preferences are applied or not.</param>
        /// <param name="applyReportGroupByFilter">Flag used to indicate the filters specified for bill of materials group by preference is applied or not.</param>
        /// <param name="areaGroups">AreaGroups optional param.</param>
        /// <returns>The Project Report Data which contains all the needed functions.</returns>
        private ProjectReportData GenerateReportInternal(ReportTemplate reportTemplate, bool applyDeviceFilter, bool applyReportGroupByFilter, List<AreaGroup> areaGroups)
        {
            // The flags must be stored before SetPreferencesForReport, because ParseParameters
            // reads applyReportGroupByFilter while it sets groupByOption.
            this.applyDeviceFilter = applyDeviceFilter;
            this.applyReportGroupByFilter = applyReportGroupByFilter;

            SetPreferencesForReport(reportTemplate);
            // Captured once per run from the shared setting, so a change made during generation
            // does not affect this report.
            displayHWILegacyDevices = DomainUtilityFunctions.DisplayHWILegacyDevices;

            ProjectReportData projectReportData = null;

            // Each layout builds its own ProjectReportData; an unmatched option falls through to
            // default and the method returns null.
            switch (this.groupByOption)
            {
                case ReportGroupBy.Area:
                    projectReportData = GroupReportItemsByParentArea(areaGroups);
                    break;
                case ReportGroupBy.SubArea:
                    projectReportData = GroupReportItemsByChildArea(areaGroups, RootArea.GetAllTemplatesAndNonTemplatedAreas());
                    break;
                case ReportGroupBy.Project:
                    projectReportData = GroupReportItemsByProject(areaGroups, RootArea.GetAllTemplatesAndNonTemplatedAreas());
                    break;
                case ReportGroupBy.Sheet:
                    projectReportData = GroupReportItemsBySheet(areaGroups);
                    break;
                default:
                    break;
            }
            return projectReportData;
        }

        /// <summary>
        /// Groups the report items by parent area.
        /// </summary>
        /// <param name="areaGroups">The area groups.</param>
        /// <returns>The Project Report Data.</returns>
        private ProjectReportData GroupReportItemsByParentArea(List<AreaGroup> areaGroups)
        {
            // Without area groups there is nothing to group by floor, so the method returns null
            // instead of an empty report.
            if (areaGroups != null)
            {
                // Only groups of type ParentArea are used; the query is lazy and is read again by
                // each later step that enumerates it.
                var parentAreaGroups = areaGroups.Where(g => g.GroupType == AreaGroupType.ParentArea);
                
                ProjectReportData parentAreaProjectReportData = new((I18NStringKey)12210, (I18NStringKey)12211, (I18NStringKey)nullTotalStringID);
                ProjectReportItemGroup allAreasProjectReportItemGroup = parentAreaProjectReportData.AddReportItemGroup(
                    this, ReportItemType.All, (I18NStringKey)incompleteTotalStringID, (I18NStringKey)completeTotalStringID, (I18NStringKey)nullTotalStringID, (I18NStringKey)completeTotalStringIDForAllRooms, this.includePrices);

                // Project-wide items go into the shared "all" group once, before any per-floor
                // group is made.
                AddMyRoomControllers(allAreasProjectReportItemGroup);

                // Warranty and service options are computed over the areas of all parent groups
                // together, not per floor.
                IEnumerable<Area> associatedAreasForAllAreaGroups =
                    parentAreaGroups.SelectMany(areaGroup => areaGroup.ChildAreaGroupAreaAssociations.Select(association => association.AssociatedArea));


                AddStartUpWarrantyAndServiceOptionsToBom(associatedAreasForAllAreaGroups, allAreasProjectReportItemGroup);

                AddAthenaDashboardLicense(allAreasProjectReportItemGroup);

                AddTapeReelsToProject(allAreasProjectReportItemGroup);

                // Parent groups are merged by the floor of their first associated area, so two
                // groups on the same floor produce one report group keyed by that floor.
                var groupedAreasBasedOnFloors = new Dictionary<Area, List<Area>>();
                AreaGroup? nonSheetAreaGroup = null;
                parentAreaGroups.ForEach(group =>
                {
                    var associatedAreasInGroup = group.ObservableAreaGroupAreaAssociations.Select(association => association.AssociatedArea);
                    // A group with no associated areas yields null here and is skipped entirely.
                    var parentAssociatedArea = associatedAreasInGroup.FirstOrDefault();

                    if (parentAssociatedArea != null)
                    {
                        // Only the first area decides the floor; the group's other areas are added
                        // to that floor even if their own floor differs.
                        var parentFloor = parentAssociatedArea.GetParentFloor();

                        if (parentFloor != null)
                        {
                            // TryAdd creates the list only for the first group seen on a floor;
                            // later groups append to the same list.
                            groupedAreasBasedOnFloors.TryAdd(parentFloor, []);
                            groupedAreasBasedOnFloors[parentFloor].AddRange(associatedAreasInGroup);
                        }
                        else
                        {
                            // nonSheetAreaGroup keeps only the first group whose first area has no
                            // parent floor.
                            nonSheetAreaGroup ??= group;
                        }
                    }
                });
              
                // One report group is added per floor, keyed by the floor area, each with its own
                // package calculation.
                foreach (KeyValuePair<Area, List<Area>> keyValuePair in groupedAreasBasedOnFloors)
                {
                    AddReportItemGroup(parentAreaProjectReportData, allAreasProjectReportItemGroup, keyValuePair.Key, keyValuePair.Value);
                }

                // The floorless group is added last, keyed by the AreaGroup itself and using its
                // ChildAreaGroupAreaAssociations.
                if (nonSheetAreaGroup != null)
                {
                    AddReportItemGroup(parentAreaProjectReportData, allAreasProjectReportItemGroup, nonSheetAreaGroup, nonSheetAreaGroup.ChildAreaGroupAreaAssociations.Select(association => association.AssociatedArea));
                }

                return parentAreaProjectReportData;
            }

            return null;
        }

        /// <summary>
        /// Like the parent-area layout, except that each parent group gets its own report group and
        /// no groups are merged.
        /// </summary>
        private ProjectReportData GroupReportItemsBySheet(List<AreaGroup> areaGroups)
        {
            if (areaGroups != null)
            {
                var parentAreaGroups = areaGroups.Where(g => g.GroupType == AreaGroupType.ParentArea);

                ProjectReportData sheetsProjectReportData = new((I18NStringKey)12210, (I18NStringKey)12211, (I18NStringKey)nullTotalStringID);
                ProjectReportItemGroup allAreasProjectReportItemGroup = sheetsProjectReportData.AddReportItemGroup(
                    this, ReportItemType.All, (I18NStringKey)incompleteTotalStringID, (I18NStringKey)completeTotalStringID, (I18NStringKey)nullTotalStringID, (I18NStringKey)completeTotalStringIDForAllRooms, includePrices);

                AddMyRoomControllers(allAreasProjectReportItemGroup);

                IEnumerable<Area> associatedAreasForAllAreaGroups =
                    parentAreaGroups.SelectMany(areaGroup => areaGroup.ChildAreaGroupAreaAssociations.Select(association => association.AssociatedArea));

                AddStartUpWarrantyAndServiceOptionsToBom(associatedAreasForAllAreaGroups, allAreasProjectReportItemGroup);

                AddAthenaDashboardLicense(allAreasProjectReportItemGroup);

                AddTapeReelsToProject(allAreasProjectReportItemGroup);

                foreach (var group in parentAreaGroups)
                {
                    object groupKey = group;
                    // The key is the floor's domain object when the first child area has a default
                    // parent floor; otherwise it is the group itself, for example when the group
                    // has no child areas.
                    if (group.ChildAreaGroupAreaAssociations.Any() && group.ChildAreaGroupAreaAssociations[0].AssociatedArea.DefaultParentFloor != null)
                    {
                        groupKey = group.ChildAreaGroupAreaAssociations[0].AssociatedArea.DefaultParentFloor.AssociatedDomainObject;
                    }
                    // All child areas of the group are passed on; instance areas are removed later
                    // by AddReportItemGroup.
                    IEnumerable<Area> associatedAreasInGroup = group.ChildAreaGroupAreaAssociations.Select(association => association.AssociatedArea);

                    // Each call clears the package calculator, so packages are computed per sheet
                    // group.
                    AddReportItemGroup(sheetsProjectReportData, allAreasProjectReportItemGroup, groupKey, associatedAreasInGroup);
                }
                return sheetsProjectReportData;
            }

            return null;
        }

        /// <summary>
        /// Adds one keyed group and fills it from the given areas; the shared "all" group also
        /// receives lighting-and-shade items and DMX licenses, while BOM and line items go to the
        /// keyed group.
        /// </summary>
        private void AddReportItemGroup(ProjectReportData projectReportData, ProjectReportItemGroup projectReportItemGroupAll, object areaGroupKey, IEnumerable<Area> associatedAreasInGroup)
        {
            var packageCalculator = bomLogicContainer.GetPackageCalculator();
            // The calculator collects package data across every area of this group, so it is
            // cleared first to drop the previous group's data.
            packageCalculator.ClearAll();
            ProjectReportItemGroup paRProjectReportItemGroup = projectReportData.AddReportItemGroup(this, areaGroupKey, 
                (I18NStringKey)incompleteTotalStringID, (I18NStringKey)completeTotalStringID, (I18NStringKey)nullTotalStringID, (I18NStringKey)completeTotalStringID, this.includePrices);

            // Instance areas are skipped; ToList makes a single snapshot of the lazy sequence
            // before the loop.
            var associatedAreas = associatedAreasInGroup.Where(area => !area.IsInstanceArea).ToList();
            foreach (Area areaInGroup in associatedAreas)
            {
                // Gets both the keyed group and the "all" group, together with the calculator that
                // GetPackages reads after the loop.
                GetBomInfoForArea(areaInGroup, paRProjectReportItemGroup, projectReportItemGroupAll, packageCalculator);
                GetLineItemDetailsForArea(areaInGroup, paRProjectReportItemGroup, packageCalculator);
                // Lighting-and-shade items and DMX licenses go to the shared "all" group rather
                // than the keyed group.
                GetLSCBallastAndLSCShadeReportItem(areaInGroup, projectReportItemGroupAll);
                AddDMXInputLicenses(areaInGroup, projectReportItemGroupAll);
            }
            // Packages are turned into lines only after every area has been processed, so one
            // package can draw on several areas.
            GetPackages(packageCalculator, paRProjectReportItemGroup);
        }

        /// <summary>
        /// Groups the report items by child area.
        /// </summary>
        /// <param name="areaGroups">The area groups.</param>
        /// <param name="areaList">The area list.</param>
        /// <returns>The Project Report Data.</returns>
        private ProjectReportData GroupReportItemsByChildArea(List<AreaGroup> areaGroups, List<Area> areaList)
        {
            // An empty project yields null even when area groups are supplied, because only
            // areaList is checked.
            if (areaList.Count == 0)
                return null;

            ProjectReportData packItemsProjectReportData = new((I18NStringKey)12210, (I18NStringKey)12211, (I18NStringKey)nullTotalStringID);
            ProjectReportItemGroup allAreasProjectReportItemGroup = packItemsProjectReportData.AddReportItemGroup(this, ReportItemType.All, (I18NStringKey)incompleteTotalStringID, (I18NStringKey)completeTotalStringID, (I18NStringKey)nullTotalStringID, (I18NStringKey)completeTotalStringIDForAllRooms, this.includePrices);

            AddMyRoomControllers(allAreasProjectReportItemGroup);

            // Without area groups, every area in the project is used; with them, the areas come
            // from all groups regardless of group type.
            IEnumerable<Area> associatedAreasForAllAreaGroups = areaGroups == null? areaList :
                areaGroups.SelectMany(areaGroup => areaGroup.ChildAreaGroupAreaAssociations.Select(association => association.AssociatedArea));
            // Grouping by floor id (with -1 for no floor) keeps each floor's areas next to each
            // other, with floors in order of first appearance; for example, areas on floors A, B,
            // A come out as A, A, B.
            associatedAreasForAllAreaGroups = associatedAreasForAllAreaGroups.GroupBy(area => area.DefaultParentFloor == null? -1 : (int)area.DefaultParentFloor.Id).SelectMany(group => group);

            AddStartUpWarrantyAndServiceOptionsToBom(associatedAreasForAllAreaGroups, allAreasProjectReportItemGroup);

            AddAthenaDashboardLicense(allAreasProjectReportItemGroup);

            AddTapeReelsToProject(allAreasProjectReportItemGroup);

            // The same calculator is reused for each area and cleared at the top of every pass, so
            // packages never span two areas.
            var packageCalculator = bomLogicContainer.GetPackageCalculator();
            foreach (Area areaInGroup in associatedAreasForAllAreaGroups.Where(area => !area.IsInstanceArea).ToList())
            {
                // Each non-instance area gets its own report group, keyed by the area.
                packageCalculator.ClearAll();
                ProjectReportItemGroup projectReportItemGroup = packItemsProjectReportData.AddReportItemGroup(this, areaInGroup, 
                    (I18NStringKey)incompleteTotalStringID, (I18NStringKey)completeTotalStringID, (I18NStringKey)nullTotalStringID, (I18NStringKey)completeTotalStringIDForAllRooms, this.includePrices);
                GetBomInfoForArea(areaInGroup, projectReportItemGroup, allAreasProjectReportItemGroup, packageCalculator);
                GetLineItemDetailsForArea(areaInGroup, projectReportItemGroup, packageCalculator);
                // Packages are computed before the lighting-and-shade and DMX steps, and only from
                // what this area's BOM and line-item steps added.
                GetPackages(packageCalculator, projectReportItemGroup);
                GetLSCBallastAndLSCShadeReportItem(areaInGroup, allAreasProjectReportItemGroup);
                AddDMXInputLicenses(areaInGroup, allAreasProjectReportItemGroup);
            }

            return packItemsProjectReportData;
        }

        /// <summary>
        /// Applies the filter.
        /// </summary>
        /// <param name="reportTemplate">The report template.</param>
        /// <param name="projectReportData">The project report data.</param>
        /// <returns>The Project Report Data.</returns>
        public ProjectReportData ApplyFilter(ReportTemplate reportTemplate, ProjectReportData projectReportData)
        {
            // Both filters are forced on, so the template's group-by value and the device filters
            // take effect no matter how the report was generated.
            applyDeviceFilter = true;
            applyReportGroupByFilter = true;

            // Parsing again refreshes groupByOption, the pricing factors and
            // controlCategoryToFamilyType from this template.
            SetPreferencesForReport(reportTemplate);            

            foreach (var groupKey in projectReportData.GetGroupsKey())
            {
                // Every group, including the "all" group, is filtered in place to the allowed
                // category keys.
                projectReportData.GetItemGroup(groupKey).FilterByReportControlCategoryTypeOptions(controlCategoryToFamilyType.Keys.ToList());
            }
            // Returns the same instance it was given, now modified.
            return projectReportData;
        }

        /// <summary>
        /// Groups the report items by project.
        /// </summary>
        /// <param name="areaGroups">The area groups.</param>
        /// <param name="areaList">The area list.</param>
        /// <returns>The Project Report Data.</returns>
        private ProjectReportData GroupReportItemsByProject(List<AreaGroup> areaGroups, List<Area> areaList)
        {
            // Everything goes into one "all" group with one package calculator, so packages can
            // combine devices from any area.
            if (areaList.Count == 0)
                return null;
            ProjectReportData projectReportData = new((I18NStringKey)12210, (I18NStringKey)12211, (I18NStringKey)nullTotalStringID);
            ProjectReportItemGroup projectReportItemGroup = projectReportData.AddReportItemGroup(
                this, ReportItemType.All, (I18NStringKey)incompleteTotalStringID, (I18NStringKey)completeTotalStringID, (I18NStringKey)nullTotalStringID, (I18NStringKey)completeTotalStringIDForAllRooms, this.includePrices);
            // Cleared once only, because it has to accumulate across all areas until GetPackages
            // runs at the end.
            Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces.IPackageCalculator projectLevelPackageCalculator = bomLogicContainer.GetPackageCalculator();
            projectLevelPackageCalculator.ClearAll();
            AddMyRoomControllers(projectReportItemGroup);

            IEnumerable<Area> associatedAreasForAllAreaGroups = areaGroups == null ? areaList :
                areaGroups.SelectMany(areaGroup => areaGroup.ChildAreaGroupAreaAssociations.Select(association => association.AssociatedArea));

            AddStartUpWarrantyAndServiceOptionsToBom(associatedAreasForAllAreaGroups, projectReportItemGroup);

            AddAthenaDashboardLicense(projectReportItemGroup);

            AddTapeReelsToProject(projectReportItemGroup);

            // Instance areas are skipped for BOM info and DMX licenses, but the line-item loop
            // below covers every area.
            foreach (Area areaInGroup in associatedAreasForAllAreaGroups.Where(area => !area.IsInstanceArea))
            {
                // Null is passed as the "all" group because the project group already is the "all"
                // group.
                GetBomInfoForArea(areaInGroup, projectReportItemGroup, null, projectLevelPackageCalculator);
                AddDMXInputLicenses(areaInGroup, projectReportItemGroup);
            }

            // Runs after all BOM info is gathered and before line items, so the multi-pack lines
            // are based on the counts in hospitalityPicoModels at this point.
            GetBomInfoForPicoMultiPack(projectReportItemGroup);

            // Add line item string for every areas in project to project report item group 
            foreach (Area areaInGroup in associatedAreasForAllAreaGroups)
            {                
                // Unlike the BOM loop above, this also covers instance areas, and it feeds the
                // same project-level calculator.
                GetLineItemDetailsForArea(areaInGroup, projectReportItemGroup, projectLevelPackageCalculator);
                GetLSCBallastAndLSCShadeReportItem(areaInGroup, projectReportItemGroup);
            }

            // Packages come after every area's BOM and line items have been added to the
            // calculator; the link-activation license keys are added last.
            GetPackages(projectLevelPackageCalculator, projectReportItemGroup);
            AddLicenseKeysForLinkActivation(projectReportItemGroup);
            return projectReportData;
        }

        /// <summary>
        /// Splits each collected model count into whole multi-packs and leftover single units; for
        /// example, a count of 200 with a pack size of 96 gives 2 packs plus 8 singles.
        /// </summary>
        private void GetBomInfoForPicoMultiPack(ProjectReportItemGroup projectReportItemGroup)
        {
            foreach (KeyValuePair<string, BOMReportItemInfo> kvp in hospitalityPicoModels)
            {
                // Integer division drops the remainder, so a count of 95 gives 0 packs and only a
                // single-unit line.
                int packCount = kvp.Value.count / picoHospitalityPackSize;

                int remainder = kvp.Value.count % picoHospitalityPackSize;

                if (packCount > 0)
                {
                    // The pack line's model is the key with every "B-T" replaced by "B96-T"; a key
                    // without that text is used unchanged.
                    string packItemModel = kvp.Key.Replace("B-T", "B96-T");
                    string itemDescription = GetDescriptionForPicoMultiPack(kvp.Value.csd);
                    projectReportItemGroup.AddReportItem(ReportItemType.All, packItemModel, itemDescription, kvp.Value.csd.ModelInfo,
                        kvp.Value.csd.ColorInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, GetControlCategory(kvp.Value.csd.ModelInfo), packCount);
                }

                // Leftover units keep the original model key and the model's own description; a
                // count that is an exact multiple of 96 gives no line here.
                if (remainder > 0)
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, kvp.Key, kvp.Value.csd.ModelInfo.Description, kvp.Value.csd.ModelInfo,
                        kvp.Value.csd.ColorInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, GetControlCategory(kvp.Value.csd.ModelInfo), remainder);
                }
            }
        }

        /// <summary>
        /// Gets the description for pico multi pack. 
        /// </summary>
        /// <param name="csd">Control station device instance.</param>
        /// <returns>Returns the proper description string based on csd passed.</returns>
        private static string GetDescriptionForPicoMultiPack(ControlStationDevice csd)
        {
            // Appearances not listed in the switch leave the description empty.
            string newItemDescription = string.Empty;
            var reader = BelridorI18NReader.GetReader().GetInstance();
            var frequency = BelridorEnum.GetValueString(csd.ModelInfo.ControlStationDeviceInfo.RFFrequency);
            // ModelAppearance is cast to the PicoKits enum, and each listed appearance picks its
            // own localized format string, filled in with the model's RF frequency.
            switch ((ModelAppearanceType.PicoKits)csd.ModelInfo.ModelAppearance)
            {
                case ModelAppearanceType.PicoKits.Pico2ButtonRaiseLower:
                    newItemDescription = reader.GetString((I18NStringKey)33376, frequency);
                    break;

                case ModelAppearanceType.PicoKits.Pico3Button:
                    newItemDescription = reader.GetString((I18NStringKey)33377, frequency);
                    break;

                case ModelAppearanceType.PicoKits.Pico4Button:
                    newItemDescription = reader.GetString((I18NStringKey)33378, frequency);
                    break;

                case ModelAppearanceType.PicoKits.Pico3ButtonRaiseLower:
                    newItemDescription = reader.GetString((I18NStringKey)33379, frequency);
                    break;

                case ModelAppearanceType.PicoKits.Pico3ButtonRaiseLowerWithFavoriteScene:
                    newItemDescription = reader.GetString((I18NStringKey)33380, frequency);
                    break;

                case ModelAppearanceType.PicoKits.Pico2ButtonRaiseLowerArrow:
                    newItemDescription = reader.GetString((I18NStringKey)33381, frequency);
                    break;

                case ModelAppearanceType.PicoKits.Pico3ButtonRaiseLowerArrow:
                    newItemDescription = reader.GetString((I18NStringKey)33382, frequency);
                    break;

                case ModelAppearanceType.PicoKits.Pico4ButtonRaiseLowerArrow:
                    newItemDescription = reader.GetString((I18NStringKey)33383, frequency);
                    break;

                case ModelAppearanceType.PicoKits.Pico4ButtonScene:
                    newItemDescription = reader.GetString((I18NStringKey)33384, frequency);
                    break;
            }

            // The result can be an empty string, and the caller passes it on unchanged as the pack
            // line's description.
            return newItemDescription;
        }
        #endregion Methods
    }
}
