/*
 * Builds the legend for the selected floor plan of the loop layout report, and stores the legend's
 * width, height and column count on that floor plan's graphical sheet. LegendCollection calls five
 * builders in a fixed order: links, devices and loads, shades, cloud annotations, then line
 * annotations. Each builder reads the project's LoopLayoutReport BooleanOptions flags itself, so
 * the next rebuild reflects changed preferences. Device rows go through AddItemToLegendList, which
 * merges equal rows into one quantity, and are then sorted by category order and model number. A
 * change of report page type resets the legend layout of every floor plan in the project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using LoopLayoutReportBooleanOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.LoopLayoutReportBooleanOptions;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Legend view model for the loop layout report; all layout values are read from and written to
    /// the sheet returned by ReportCommonData.SelectedGraphicalFloorPlan, so switching the selected
    /// floor plan switches which stored values are used.
    /// </summary>
    public class LoopLayoutLegendViewModel : GraphicalLegendViewModel
    {
        /// <summary>
        /// Preference group and key under which the report's LoopLayoutReportBooleanOptions flags
        /// are stored as a project preference; every builder below reads the same pair and casts
        /// the result to the flags enum.
        /// </summary>
        const string preferenceGroup = "LoopLayoutReport";
        const string booleanOptionsPreference = "BooleanOptions";

        /// <summary>
        /// Rebuilt from scratch on every get, so repeated reads create new legend objects rather
        /// than reusing earlier ones.
        /// </summary>
        public override ICollection LegendCollection
        {
            get
            {
                // A WPF CompositeCollection is used because the builders return different item
                // types (link, device, shade, annotation and header items), and the legend
                // template can then pick a data template per item type.
                CompositeCollection data = new CompositeCollection();
                // The same selected sheet is passed to every builder so that all five sections
                // describe one floor plan even if the selection changes while the legend is being
                // built.
                GraphicalSheet graphicalFloorPlan = ReportCommonData.SelectedGraphicalFloorPlan;
                foreach (var linkLegendItem in GetLinkLegendItemForFloor(graphicalFloorPlan))
                {
                    data.Add(linkLegendItem);
                }

                foreach (var deviceLegendItem in GetDevicesAndLoadsLegendItemForFloor(graphicalFloorPlan))
                {
                    data.Add(deviceLegendItem);
                }

                foreach (var shadeLegendItem in GetShadeLegendItemForFloor(graphicalFloorPlan))
                {
                    data.Add(shadeLegendItem);
                }

                foreach (var cloudAnnotationLegendItem in GetCloudAnnotationsLegendItemForFloor(graphicalFloorPlan))
                {
                    data.Add(cloudAnnotationLegendItem);
                }

                foreach (var lineAnnotationLegendItem in GetLineAnnotationsLegendItemForFloor(graphicalFloorPlan))
                {
                    data.Add(lineAnnotationLegendItem);
                }

                return data;
            }
        }

        /// <summary>
        /// Width of one legend column, stored per floor plan.
        /// </summary>
        public override double LegendColumnWidth
        {
            get
            {
                GraphicalSheet graphicalFloorPlan = ReportCommonData.SelectedGraphicalFloorPlan;
                // Zero and -1 are treated as "not set". For example, a sheet storing 0 falls back
                // to the title block content width of the current page, while a stored 250 is
                // returned as is.
                if (graphicalFloorPlan.SystemLayoutLegendColumnWidth != 0 &&
                    graphicalFloorPlan.SystemLayoutLegendColumnWidth != -1)
                {
                    return graphicalFloorPlan.SystemLayoutLegendColumnWidth;
                }

                // Fallback value that depends on the currently selected report page, so an unset
                // width follows the page size.
                return GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.TitleBlockContentWidth;
            }
            // The setter always writes the stored value; after that the getter returns it instead
            // of the fallback, unless the value written is 0 or -1.
            set => ReportCommonData.SelectedGraphicalFloorPlan.SystemLayoutLegendColumnWidth = value;
        }

        /// <summary>
        /// Legend height is stored per floor plan; ReportData_PropertyChanged resets it to 0.0 when
        /// the page type changes.
        /// </summary>
        public override double LegendHeight
        {
            get => ReportCommonData.SelectedGraphicalFloorPlan.SystemLayoutLegendHeight;
            set => ReportCommonData.SelectedGraphicalFloorPlan.SystemLayoutLegendHeight = value;
        }

        /// <summary>
        /// Column count is stored per floor plan; ReportData_PropertyChanged resets it to 1 when
        /// the page type changes.
        /// </summary>
        public override int LegendColumnCount
        {
            get => ReportCommonData.SelectedGraphicalFloorPlan.SystemLayoutLegendColumnCount;
            set => ReportCommonData.SelectedGraphicalFloorPlan.SystemLayoutLegendColumnCount = value;
        }

        /// <summary>
        /// Report-wide page data shared through a singleton, so every user of
        /// LoopLayoutReportDataForView sees the same selected page info.
        /// </summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData =>
            Singleton<LoopLayoutReportDataForView>.Instance;

        /// <summary>
        /// Shared singleton that supplies the selected floor plan used by every property and
        /// builder in this class.
        /// </summary>
        protected override IGraphicalReportCommonData ReportCommonData =>
            Singleton<LoopLayoutReportCommonDataForView>.Instance;

        /// <summary>
        /// Reacts only to a change of page type; any other property name is ignored.
        /// </summary>
        protected override void ReportData_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "SelectedFloorPlanReportPageType")
            {
                // Resets every floor plan in the project, not only the selected one, because a
                // legend sized for the old page may not fit the new one: width becomes the new
                // page's title block content width, one column, height 0.0, and position (0, 0).
                foreach (var floorPlan in Project.Fetch().GetFloorPlanGraphicalItems())
                {
                    floorPlan.SystemLayoutLegendColumnWidth =
                        GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.TitleBlockContentWidth;
                    floorPlan.SystemLayoutLegendColumnCount = 1;
                    floorPlan.SystemLayoutLegendHeight = 0.0;
                    floorPlan.SystemLayoutLegendLeft = 0;
                    floorPlan.SystemLayoutLegendTop = 0;
                }
            }
        }


        /// <summary>
        /// Returns one LoopNameLegendItem per link whose colour association appears on this floor,
        /// limited by the link-related flags and sorted by link name.
        /// </summary>
        IEnumerable<object> GetLinkLegendItemForFloor(GraphicalSheet graphicalFloorPlan)
        {
            List<LoopNameLegendItem> linkLegendItems = new List<LoopNameLegendItem>();
            // Read at build time, so each rebuild of LegendCollection uses the current preference.
            LoopLayoutReportBooleanOptions loopLayoutBooleanOptions = (LoopLayoutReportBooleanOptions)
                Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    preferenceGroup, booleanOptionsPreference, PreferenceTypes.Project);
            // When HideSystemLeds is set, none of the QS, QS virtual or ecosystem link types are
            // listed; only the ballast branch controlled by ShowDigitalDevices can still add
            // items.
            bool hideSystemLinkNames = (loopLayoutBooleanOptions & LoopLayoutReportBooleanOptions.HideSystemLeds) ==
                                       LoopLayoutReportBooleanOptions.HideSystemLeds;
            // The ballast link branch below is switched by the ShowDigitalDevices flag.
            bool showBallastLinkNames =
                (loopLayoutBooleanOptions & LoopLayoutReportBooleanOptions.ShowDigitalDevices) ==
                LoopLayoutReportBooleanOptions.ShowDigitalDevices;

            // Each link type has its own show flag. For example, with ShowQsLinks set and
            // ShowQsVirtualLinks clear, only QsLink associations are listed.
            if (!hideSystemLinkNames)
            {
                if ((loopLayoutBooleanOptions & LoopLayoutReportBooleanOptions.ShowQsLinks) ==
                    LoopLayoutReportBooleanOptions.ShowQsLinks)
                {
                    // The filter compares the exact LinkType, so each call collects a single link
                    // type; the three blocks differ only in the type they pass.
                    Func<LinkType, bool> linkFilter = l => l == LinkType.QSLink;
                    GetGraphicalLinkColorAssociations(linkFilter, graphicalFloorPlan)
                        .ForEach((association) =>
                        {
                            linkLegendItems.Add(new LoopNameLegendItem((Link)association.BelridorParent));
                        });
                }

                if ((loopLayoutBooleanOptions & LoopLayoutReportBooleanOptions.ShowQsVirtualLinks) ==
                    LoopLayoutReportBooleanOptions.ShowQsVirtualLinks)
                {
                    Func<LinkType, bool> linkFilter = l => l == LinkType.QsVirtualLink;
                    GetGraphicalLinkColorAssociations(linkFilter, graphicalFloorPlan)
                        .ForEach((association) =>
                        {
                            linkLegendItems.Add(new LoopNameLegendItem((Link)association.BelridorParent));
                        });
                }

                if ((loopLayoutBooleanOptions & LoopLayoutReportBooleanOptions.ShowEcosystemLinks) ==
                    LoopLayoutReportBooleanOptions.ShowEcosystemLinks)
                {
                    Func<LinkType, bool> linkFilter = l => l == LinkType.EcosystemLink;
                    GetGraphicalLinkColorAssociations(linkFilter, graphicalFloorPlan)
                        .ForEach((association) =>
                        {
                            linkLegendItems.Add(new LoopNameLegendItem((Link)association.BelridorParent));
                        });
                }
            }

            // Ballast link associations come from a separate query on the drawn graphical objects
            // and are not filtered by link type.
            if (showBallastLinkNames)
            {
                GetGraphicalLinkColorAssociationsForBallastLink(graphicalFloorPlan).ForEach(association =>
                    linkLegendItems.Add(new LoopNameLegendItem((Link)association.BelridorParent)));
            }

            // The final order comes from this sort by link name, which replaces the order by
            // association name returned by the helpers.
            return linkLegendItems.OrderBy(item => item.Link.Name,
                new AlphaNumericStringComparer(true));
        }

        /// <summary>
        /// Collects the ballast-link colour associations of every graphical object on the sheet;
        /// Distinct collapses an association shared by several objects into one entry before it is
        /// ordered by association name.
        /// </summary>
        IEnumerable<GraphicalLinkColorAssociation> GetGraphicalLinkColorAssociationsForBallastLink(
            GraphicalSheet graphicalFloorPlan) =>
            graphicalFloorPlan.ObservableGraphicalObjects
                .SelectMany(gdo => gdo.GetAssociatedGraphicalLinkColorAssociationsForBallastLink()).Distinct()
                .OrderBy(glca => glca.Name);

        /// <summary>
        /// Walks every graphical object on the sheet and collects the colour associations of the
        /// links that object is part of, keeping only links whose type passes linkTypeFilter.
        /// </summary>
        IEnumerable<GraphicalLinkColorAssociation> GetGraphicalLinkColorAssociations(
            Func<LinkType, bool> linkTypeFilter, GraphicalSheet graphicalFloorPlan)
        {
            List<GraphicalLinkColorAssociation> associations = new List<GraphicalLinkColorAssociation>();
            // Enclosures and other objects expose their links in different ways, hence the two
            // branches below.
            foreach (GraphicalDomainObjectBase item in graphicalFloorPlan.ObservableGraphicalObjects)
            {
                // For an enclosure, links are reached through the link nodes its domain object
                // owns.
                GraphicalEnclosure graphicalEnclosure = item as GraphicalEnclosure;
                if (graphicalEnclosure != null)
                {
                    foreach (var linkNode in graphicalEnclosure.AssociatedDomainObject.GetOwnerLinkNodes())
                    {
                        if (linkNode.LinkAssignedTo.AssociatedGraphicalLinkColorAssociation != null &&
                            linkTypeFilter.Invoke(linkNode.LinkAssignedTo.LinkInfo.LinkType))
                        {
                            associations.Add(linkNode.LinkAssignedTo.AssociatedGraphicalLinkColorAssociation);
                        }
                    }
                }
                else
                {
                    // Any other graphical object reports its assigned links directly.
                    List<Link> links = item.GetLinksAssignedTo().ToList();
                    foreach (var link in links)
                    {
                        if (link.AssociatedGraphicalLinkColorAssociation != null &&
                            linkTypeFilter.Invoke(link.LinkInfo.LinkType))
                        {
                            associations.Add(link.AssociatedGraphicalLinkColorAssociation);
                        }
                    }
                }
            }

            // Links without a colour association have already been skipped; Distinct removes
            // associations reached from more than one object, so each appears once before ordering
            // by name.
            return associations.Distinct().OrderBy(glca => glca.Name);
        }

        /// <summary>
        /// Builds device and load rows from four sources into one list; because every source adds
        /// through AddItemToLegendList, a model number reached from two sources becomes a single
        /// row with a summed quantity.
        /// </summary>
        IEnumerable<DeviceLegendItem> GetDevicesAndLoadsLegendItemForFloor(GraphicalSheet graphicalFloorPlan)
        {
            LoopLayoutReportBooleanOptions currentBooleanOptions =
                (LoopLayoutReportBooleanOptions) Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    preferenceGroup, booleanOptionsPreference, PreferenceTypes.Project);

            List<DeviceLegendItem> legendItems = new List<DeviceLegendItem>();
            // Templates placed on the floor come first, followed by switch-leg interfaces and ELCD
            // items, then smart lamp and emitter ELCD items. The order of these calls does not
            // affect the result, because the rows are merged and then sorted.
            AddDeviceLegends(graphicalFloorPlan, currentBooleanOptions, legendItems);
            AddSwitchlegLegendItem(graphicalFloorPlan, currentBooleanOptions, legendItems);
            AddSmartLampLegendItem(graphicalFloorPlan, currentBooleanOptions, legendItems);
            AddEmitterLegendItem(graphicalFloorPlan, currentBooleanOptions, legendItems);

            // Rows are grouped by control category sort order and then by model number within a
            // category.
            return legendItems.OrderBy(item => item.ItemSortOrder).ThenBy(item => item.ModelNumber);
        }

        /// <summary>
        /// Adds interface, ELCD and remote fixture controller rows for switch legs that are drawn
        /// as connection representatives on this floor.
        /// </summary>
        private void AddSwitchlegLegendItem(GraphicalSheet graphicalFloorPlan,
            LoopLayoutReportBooleanOptions currentBooleanOptions,
            List<DeviceLegendItem> legendItems)
        {
            // HasFlag gives the same test as the masked comparisons used elsewhere for this flag.
            bool hideLeds = currentBooleanOptions.HasFlag(LoopLayoutReportBooleanOptions.HideSystemLeds);

            // Switch legs reached through fixture assignments that can be drawn on the report
            // canvas and that represent their connection.
            List<SwitchLeg> switchlegs = graphicalFloorPlan.GetGraphicalDomainObjects().OfType<GraphicalFixtureAssignment>()
                .Where(go => LoopLayoutReportRenderer.Instance.CanAddGraphicalItemOnCanvas(go)).Where(gfa => ((SinglePointData)gfa.DrawingData).IsConnectionRepresentative)
                .Select(gfa => gfa.AssociatedDomainObject.BelridorParent).OfType<SwitchLeg>().ToList();
            // Switch legs that belong to drawn, representative switch-leg groups are added too;
            // every leg of such a group is included.
            switchlegs.AddRange(graphicalFloorPlan.GetGraphicalDomainObjects().OfType<GraphicalSwitchLegGroup>()
                .Where(go => LoopLayoutReportRenderer.Instance.CanAddGraphicalItemOnCanvas(go))
                .Where(gswlg => ((SinglePointData)gswlg.DrawingData).IsConnectionRepresentative)
                .SelectMany(gswlg => gswlg.AssociatedDomainObject.GetAssociatedSwitchLegs()));

            foreach (SwitchLeg switchLeg in switchlegs)
            {
                // With HideSystemLeds set, a non-smart switch leg is still kept when one of its
                // groups contains a smart-load leg; a leg with no groups, or whose groups have no
                // smart-load leg, is skipped entirely, including its ELCD and controller rows.
                if (hideLeds && !switchLeg.IsSmartLoad)
                {
                    if (switchLeg.GetAssociatedSwitchLegGroups().Count <= 0 ||
                        !switchLeg.GetAssociatedSwitchLegGroups().Any(swlgrp =>
                            swlgrp.GetAssociatedSwitchLegs().Any(swlg => swlg.IsSmartLoad)))
                    {
                        continue;
                    }
                }

                // An interface solution is only counted when it is a separate part, not one
                // contained in the device.
                ModelInfo interfaceModelInfo = switchLeg.GetInterfaceSolution();
                if (interfaceModelInfo != null && !interfaceModelInfo.IsInterfaceContainedInDevice())
                {
                    // Quantity per switch leg is the power booster chain count when the leg's
                    // controller has power booster model info, otherwise 1.
                    int requiredConnectionSlotCount =
                        (switchLeg.SwitchLegControllerAssignedTo != null &&
                         switchLeg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null)
                            ? switchLeg.SwitchLegControllerAssignedTo.PowerBoosterChainCount
                            : 1;
                    // The quantity is scaled by the parent area's multiplier. For example, a chain
                    // count of 3 in an area with MultiplierCount 2 gives 6.
                    requiredConnectionSlotCount *= (switchLeg.BelridorParent as Area).MultiplierCount;
                    // A coupled enclosure interface with optional model infos is not listed
                    // itself, but its dependents still are, through the call below.
                    if (IsSourceModelInfoVisible(interfaceModelInfo))
                    {
                        AddItemToLegendList(legendItems,
                            new DeviceLegendItem(interfaceModelInfo.GetFullBelridorModelNumber(),
                                (uint) requiredConnectionSlotCount,
                                interfaceModelInfo.GetCanvasImage().Image,
                                DeviceTemplateReadOnly.GetControlCategorySortOrder(interfaceModelInfo)));
                    }

                    // Dependent parts (PowConnect line items and coupled enclosure options) get
                    // the same quantity as their interface.
                    AddDepndentModelInfo(legendItems, interfaceModelInfo, (uint) requiredConnectionSlotCount);
                }


                // ELCD rows count 1 per switch leg and are not scaled by the area multiplier.
                if (switchLeg.ELCDModelInfo != null && DomainObjectUtilities.IsELCDVisibleFor(switchLeg))
                {
                    AddItemToLegendList(legendItems, new DeviceLegendItem(GetELCDModelNumber(switchLeg),
                        1,
                        switchLeg.ELCDModelInfo.GetCanvasImage().Image,
                        DeviceTemplateReadOnly.GetControlCategorySortOrder(switchLeg.ELCDModelInfo)));
                }

                // Only the first assigned fixture is inspected; a remote-mounted radio on that
                // fixture with a controller model adds one controller row.
                if (switchLeg.AssignedFixture[0] is LimelightFixture limelightFixture &&
                    limelightFixture.RadioMount == FixtureControllerMountType.Remote &&
                    limelightFixture.FixtureControllerModelInfo != null)
                {
                    AddItemToLegendList(legendItems,
                        new DeviceLegendItem(limelightFixture.FixtureControllerModelInfo.GetFullBelridorModelNumber(),
                            1,
                            limelightFixture.FixtureControllerModelInfo.GetCanvasImage().Image,
                            DeviceTemplateReadOnly.GetControlCategorySortOrder(limelightFixture
                                .FixtureControllerModelInfo)));
                }
            }
        }

        /// <summary>
        /// Adds one ELCD row per emitter drawn on the floor; skipped entirely when HideSystemLeds
        /// is set.
        /// </summary>
        private void AddEmitterLegendItem(GraphicalSheet graphicalFloorPlan,
            LoopLayoutReportBooleanOptions currentBooleanOptions,
            List<DeviceLegendItem> legendItems)
        {
            bool hideLeds = currentBooleanOptions.HasFlag(LoopLayoutReportBooleanOptions.HideSystemLeds);

            if (!hideLeds)
            {
                // Emitters are reached as the parents of fixture assignments that can be drawn on
                // the canvas; emitters without ELCD model info add nothing.
                graphicalFloorPlan.GetGraphicalDomainObjects().OfType<GraphicalFixtureAssignment>()
                    .Where(gfa => LoopLayoutReportRenderer.Instance.CanAddGraphicalItemOnCanvas(gfa))
                    .Select(graphicalSmartLamp => graphicalSmartLamp.AssociatedDomainObject.BelridorParent).OfType<Emitter>()
                    .Where(emitter => emitter.ELCDModelInfo != null).ForEach(emitter =>
                    {
                        AddItemToLegendList(legendItems, new DeviceLegendItem(
                            GetELCDModelNumber(emitter),
                            1,
                            emitter.ELCDModelInfo.GetCanvasImage().Image,
                            DeviceTemplateReadOnly.GetControlCategorySortOrder(emitter.ELCDModelInfo)));
                    });
            }
        }

        /// <summary>
        /// Counts placed device templates on this floor and adds a row per template, along with
        /// extra rows for ELCD, processor and ELI parts found on enclosures.
        /// </summary>
        private void AddDeviceLegends(GraphicalSheet graphicalFloorPlan,
            LoopLayoutReportBooleanOptions currentBooleanOptions,
            List<DeviceLegendItem> legendItems)
        {
            // Which templates are considered depends on the flags: ShowOblaniaDevices adds those
            // templates only when HideSystemLeds is clear; ShowDigitalDevices adds digital
            // templates and, when HideSystemLeds is clear, every remaining template. With
            // ShowDigitalDevices clear, templates that match neither check are never counted.
            List<DeviceTemplateReadOnly> includedTemplatesInReport = new List<DeviceTemplateReadOnly>();

            bool hideSystemLeds = ((currentBooleanOptions & LoopLayoutReportBooleanOptions.HideSystemLeds) ==
                                   LoopLayoutReportBooleanOptions.HideSystemLeds);
            bool showOblaniaDevices =
                (currentBooleanOptions & LoopLayoutReportBooleanOptions.ShowOblaniaDevices) ==
                LoopLayoutReportBooleanOptions.ShowOblaniaDevices;
            bool showDigitalDevices =
                (currentBooleanOptions & LoopLayoutReportBooleanOptions.ShowDigitalDevices) ==
                LoopLayoutReportBooleanOptions.ShowDigitalDevices;

            if (showOblaniaDevices && !hideSystemLeds)
            {
                includedTemplatesInReport.AddRange(Project.Fetch().ObservableDeviceTemplates.Where(x => x.ModelInfo.IsOblaniaDevice()));
            }

            if (showDigitalDevices)
            {
                includedTemplatesInReport.AddRange(Project.Fetch().ObservableDeviceTemplates.Where(t => t.ModelInfo.IsDigitalDevice()));
                if (!hideSystemLeds)
                {
                    includedTemplatesInReport.AddRange(Project.Fetch().ObservableDeviceTemplates.Where(x => !x.ModelInfo.IsOblaniaDevice() && !x.ModelInfo.IsDigitalDevice()));
                }
            }

            // Each template is counted only over its users on this floor plan.
            foreach (DeviceTemplateReadOnly includedTemplateInReport in includedTemplatesInReport)
            {
                IEnumerable<ProjectDomainObjectBase> templateUsers =
                    includedTemplateInReport.GetAssociatedTemplateUsers(graphicalFloorPlan).OfType<ProjectDomainObjectBase>();

                // deviceCount totals the template's instances across areas, while
                // modelInfoCountByArea gathers extra parts per model info so each becomes one row.
                uint deviceCount = 0;
                Dictionary<ModelInfo, int> modelInfoCountByArea = new Dictionary<ModelInfo, int>();

                foreach (var item in templateUsers)
                {
                    // GetDeviceCount returns 0 or 1 per user, scaled by the parent area's
                    // multiplier. For example, three users in an area with multiplier 4 give 12.
                    var parentArea = item.GetAncestorObject(ObjectType.Area) as Area;
                    deviceCount += GetDeviceCount(item, currentBooleanOptions) * (uint) parentArea.MultiplierCount;
                    var enclosure = item as Enclosure;
                    if (enclosure != null)
                    {
                        // An enclosure's ELCD part is counted once per area instance, by the area
                        // multiplier.
                        if (enclosure.ELCDModelInfo != null)
                        {
                            if (modelInfoCountByArea.ContainsKey(enclosure.ELCDModelInfo))
                            {
                                modelInfoCountByArea[enclosure.ELCDModelInfo] += parentArea.MultiplierCount;
                            }
                            else
                            {
                                modelInfoCountByArea.Add(enclosure.ELCDModelInfo, parentArea.MultiplierCount);
                            }
                        }

                        // When the HasJanusProcDisconnectedFromEthernet flag is set, the first
                        // optional model info of the enclosure model is counted as an extra part,
                        // one per enclosure.
                        if (enclosure.HasJanusProcDisconnectedFromEthernet)
                        {
                            var associatedProcModelInfo =  enclosure.ModelInfo.AllAvailableOptionalModelInfoList
                                .Select(id => ModelInfoController.GetController()
                                    .GetModelInfo(id.AvailableOptionalModelInfoId)).FirstOrDefault();
                            if (modelInfoCountByArea.ContainsKey(associatedProcModelInfo))
                            {
                                modelInfoCountByArea[associatedProcModelInfo]++;
                            }
                            else
                            {
                                modelInfoCountByArea.Add(associatedProcModelInfo, 1);
                            }
                        }
                        // The ELI option is taken from the first enclosure device only; an
                        // enclosure with no devices, or whose first device has no option, adds
                        // nothing here.
                        var eliModelInfo =
                            enclosure.GetEnclosureDevices().FirstOrDefault()?.GetAvailableOptionalModelInfoForELI();
                        if (eliModelInfo != null)
                        {
                            if (modelInfoCountByArea.ContainsKey(eliModelInfo))
                            {
                                modelInfoCountByArea[eliModelInfo]++;
                            }
                            else
                            {
                                modelInfoCountByArea.Add(eliModelInfo, 1);
                            }
                        }
                    }
                }

                // Templates with no counted instances on this floor add no rows, including no
                // extra-part or dependent rows.
                if (deviceCount > 0)
                {
                    // The extra ELCD, processor and ELI rows are only added when the template
                    // itself is visible, so a coupled enclosure with options also hides those
                    // rows.
                    if (IsSourceModelInfoVisible(includedTemplateInReport.ModelInfo))
                    {
                        AddItemToLegendList(legendItems,
                            new DeviceLegendItem(includedTemplateInReport.ModelNumber, deviceCount,
                                includedTemplateInReport.LayoutReportImage.Image,
                                DeviceTemplateReadOnly.GetControlCategorySortOrder(includedTemplateInReport
                                    .ModelInfo)));
                        // Each collected extra part becomes its own row with the quantity built up
                        // above.
                        foreach (var item in modelInfoCountByArea)
                        {
                            AddItemToLegendList(legendItems,
                                new DeviceLegendItem(item.Key.GetFullBelridorModelNumber(), (uint) item.Value,
                                    item.Key.GetCanvasImage().Image,
                                    DeviceTemplateReadOnly.GetControlCategorySortOrder(item.Key)));
                        }
                    }

                    // Dependents are added whether or not the template row was shown, using the
                    // template's total count as their quantity.
                    AddDepndentModelInfo(legendItems, includedTemplateInReport.ModelInfo, deviceCount);
                }
            }
        }

        /// <summary>
        /// Adds one ELCD row per smart lamp that can be drawn on the canvas; skipped entirely when
        /// HideSystemLeds is set.
        /// </summary>
        void AddSmartLampLegendItem(GraphicalSheet graphicalFloorPlan,
            LoopLayoutReportBooleanOptions currentBooleanOptions,
            List<DeviceLegendItem> legendItems)
        {
            if (!currentBooleanOptions.HasFlag(LoopLayoutReportBooleanOptions.HideSystemLeds))
            {
                foreach (SmartLamp smartLamp in graphicalFloorPlan.GetGraphicalDomainObjects().OfType<GraphicalSmartLamp>()
                    .Where(go => LoopLayoutReportRenderer.Instance.CanAddGraphicalItemOnCanvas(go))
                    .Select(graphicalSmartLamp => graphicalSmartLamp.AssociatedDomainObject))
                {
                    // Smart lamps without an ELCD model info contribute no row.
                    if (smartLamp.ELCDModelInfo != null)
                    {
                        AddItemToLegendList(legendItems, new DeviceLegendItem(
                            smartLamp.ELCDModelInfo.GetFullBelridorModelNumber(),
                            1,
                            smartLamp.ELCDModelInfo.GetCanvasImage().Image,
                            DeviceTemplateReadOnly.GetControlCategorySortOrder(smartLamp.ELCDModelInfo)));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ELCD model number for a zonable that is an IEmergencyLoad with ELCD model
        /// info, and an empty string otherwise.
        /// </summary>
        private string GetELCDModelNumber(IZonable zonable)
        {
            string modelNumber = string.Empty;
            var modelInfo = (zonable as IEmergencyLoad)?.ELCDModelInfo;
            if (modelInfo != null)
            {
                modelNumber = modelInfo.GetFullBelridorModelNumber();
                // When any associated fixture's controller passes IsHerculesController, the plain
                // model number is wrapped in a localized catalog-number format, so that load gets
                // a row separate from the plain number.
                if (zonable.GetAssociatedFixtures().Any(f => f.FixtureControllerModelInfo?.IsHerculesController() == true))
                {
                    modelNumber = BelridorI18NReader.GetReader().GetInstance().GetString(
                        I18NStringKey.tidTemplateCatalogNumberforHercules, modelNumber);
                }
            }

            return modelNumber;
        }

        /// <summary>
        /// Adds one row per dependent model info of sourceModelInfo, each with usersCount as its
        /// quantity; nothing is added for other enclosure types.
        /// </summary>
        private void AddDepndentModelInfo(List<DeviceLegendItem> deviceLegendItems, ModelInfo sourceModelInfo,
            uint usersCount)
        {
            // This check and GetDependentItems cover the same enclosure types, so dependents are
            // only fetched where they are meant to be listed separately.
            if (AreDependentItemsShowSeperaterly(sourceModelInfo))
            {
                GetDependentItems(sourceModelInfo).ForEach(modelInfo =>
                {
                    AddItemToLegendList(deviceLegendItems,
                        new DeviceLegendItem(modelInfo.GetFullBelridorModelNumber(), usersCount,
                            modelInfo.GetCanvasImage().Image,
                            DeviceTemplateReadOnly.GetControlCategorySortOrder(modelInfo)));
                });
            }
        }

        /// <summary>
        /// Merges a new row into the list: when an existing row is equal under
        /// DeviceLegendItem.Equals, only its quantity is updated by the new row's quantity, so the
        /// legend never shows the same item twice.
        /// </summary>
        private static void AddItemToLegendList(List<DeviceLegendItem> deviceLegendItems,
            DeviceLegendItem newItemToAdd)
        {
            // The search is linear, so each add costs time in proportion to the rows already
            // present.
            DeviceLegendItem matchingItem = deviceLegendItems.FirstOrDefault(x => x.Equals(newItemToAdd));
            if (matchingItem == null)
            {
                deviceLegendItems.Add(newItemToAdd);
                return;
            }

            // The new item object is dropped after its quantity has been passed on.
            matchingItem.UpdateQuantityBy(newItemToAdd.Quantity);
        }

        /// <summary>
        /// Returns 0 or 1 for one template user, as the per-instance count before the area
        /// multiplier is applied.
        /// </summary>
        private uint GetDeviceCount(ProjectDomainObjectBase templateUser,
            LoopLayoutReportBooleanOptions currentBooleanOptions)
        {
            ToolboxPlatformTypes systemPlatformType =
                (templateUser.DefaultAssignedGraphicalObject as IGraphicalDomainObject).GetSystemPlateformType();
            // Users whose platform type is hidden by the flags contribute nothing.
            if (!IsSystemPlatformShown(currentBooleanOptions, systemPlatformType))
            {
                return 0;
            }

            bool hideSystemLeds = ((currentBooleanOptions & LoopLayoutReportBooleanOptions.HideSystemLeds) ==
                                   LoopLayoutReportBooleanOptions.HideSystemLeds);
            // With HideSystemLeds set, a device container or QS DIN rail panel enclosure counts
            // only when it holds at least one ecosystem DALI device.
            if (templateUser is Enclosure enclosure && (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer()
                                        || enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel()) && hideSystemLeds)
            {
                return  enclosure.ObservableEnclosureDevices.Any(d => d.ModelInfo.IsEcosystemDaliDevice()) ? 1u : 0u;
            }
            // Any other visible user counts as one instance.
            return 1;
        }

        /// <summary>
        /// Lists the model infos that are shown as their own rows for a source model: the first
        /// associated line item for PowConnect enclosures, and every optional model info for
        /// coupled enclosures. Any other model returns an empty list.
        /// </summary>
        ICollection<ModelInfo> GetDependentItems(ModelInfo sourceModelInfo)
        {
            List<ModelInfo> dependentsModelInfoList = new List<ModelInfo>();
            if (sourceModelInfo.EnclosureInfo != null)
            {
                // Only index 0 of AssociatedLineItems is used.
                if (sourceModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PowConnect)
                {
                    dependentsModelInfoList.Add(
                        ModelInfoController.GetController().GetModelInfo(sourceModelInfo.AssociatedLineItems[0]));
                }

                if (sourceModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CoupledIFixtureEnclosure ||
                    sourceModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CoupledColorIFixtureEnclosure)
                {
                    dependentsModelInfoList.AddRange(sourceModelInfo.AllAvailableOptionalModelInfoList.Select(id =>
                        ModelInfoController.GetController().GetModelInfo(id.AvailableOptionalModelInfoId)));
                }
            }

            return dependentsModelInfoList;
        }

        /// <summary>
        /// True only for PowConnect and the two coupled fixture enclosure types; models without
        /// enclosure info return false.
        /// </summary>
        bool AreDependentItemsShowSeperaterly(ModelInfo sourceModelInfo)
        {
            if (sourceModelInfo.EnclosureInfo != null)
            {
                if (sourceModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PowConnect)
                {
                    return true;
                }

                if (sourceModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CoupledIFixtureEnclosure ||
                    sourceModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CoupledColorIFixtureEnclosure)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A coupled enclosure that has optional model infos is represented by its options instead
        /// of by itself; every other model, including one without enclosure info, is visible.
        /// </summary>
        bool IsSourceModelInfoVisible(ModelInfo sourceModelInfo)
        {
            if (sourceModelInfo.EnclosureInfo != null)
            {
                if (sourceModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CoupledIFixtureEnclosure ||
                    sourceModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CoupledColorIFixtureEnclosure)
                {
                    if (sourceModelInfo.AllAvailableOptionalModelInfoList.Any())
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the shade section: a callout item, a fabric header with one row per fabric, and
        /// optionally a style header with roller and drapery rows.
        /// </summary>
        private IEnumerable<object> GetShadeLegendItemForFloor(GraphicalSheet graphicalFloorPlan)
        {
            LoopLayoutReportBooleanOptions currentBooleanOptions =
                (LoopLayoutReportBooleanOptions) Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    preferenceGroup, booleanOptionsPreference, PreferenceTypes.Project);

            List<object> legendItems = new List<object>();

            bool hideSystemLeds =
                ((currentBooleanOptions & LoopLayoutReportBooleanOptions.HideSystemLeds) ==
                 LoopLayoutReportBooleanOptions.HideSystemLeds);
            bool showDigitalDevices =
                ((currentBooleanOptions & LoopLayoutReportBooleanOptions.ShowDigitalDevices) ==
                 LoopLayoutReportBooleanOptions.ShowDigitalDevices);

            // Shades appear only when ShowShades and ShowDigitalDevices are both set and
            // HideSystemLeds is clear.
            if ((currentBooleanOptions & LoopLayoutReportBooleanOptions.ShowShades) ==
                LoopLayoutReportBooleanOptions.ShowShades && showDigitalDevices && !hideSystemLeds)
            {
                // All shade fixtures in the project are examined; the floor-plan check happens per
                // fabric group below.
                List<ShadeFixture> shadesFixtures = Project.Fetch().GetShadeFixtures().OfType<ShadeFixture>().ToList();
                List<ShadeFabricLegendItem> shadeLegendItems = new List<ShadeFabricLegendItem>();
                List<ShadeGroupStyle> usedShadeArrangements = new List<ShadeGroupStyle>();

                // Fixtures are grouped by shade type and then by fabric, so each (type, fabric)
                // pair is checked once.
                foreach (var shadeGroup in shadesFixtures.GroupBy(shadeFix => shadeFix.ShadeType))
                {
                    foreach (var groupedOnFabricType in shadeGroup.GroupBy(shadeFix => shadeFix.Fabric))
                    {
                        // A pair counts when at least one of its fixtures is assigned to a shade
                        // drawn on this floor.
                        if (groupedOnFabricType.Any(shadeFixture =>
                                ShadeFixtureIsAssignedToDrawnShade(graphicalFloorPlan, shadeFixture)))
                        {
                            // Fabric rows are unique by fabric only. For example, the same fabric
                            // used under two shade types gives one row, labelled with the first
                            // shade type found.
                            if (!shadeLegendItems.Any(item => item.FabricType == groupedOnFabricType.Key))
                            {
                                shadeLegendItems.Add(new ShadeFabricLegendItem(groupedOnFabricType.Key, shadeGroup.Key));
                            }

                            // A style is recorded for each qualifying pair, so duplicates may
                            // occur; they only feed the Contains checks below.
                            usedShadeArrangements.Add(shadeGroup.Key.GetShadeGroupStyle());
                        }
                    }
                }

                if (shadeLegendItems.Any())
                {
                    // The callout item and fabric header precede the fabric rows, and are only
                    // added when at least one fabric row exists.
                    legendItems.Add(new ShadeCouplerDriveAndEDUCalloutLegendItem());
                    legendItems.Add(new LegendItemHeader(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.tidSpCellTemplParameter)));
                    legendItems.AddRange(shadeLegendItems);

                    // The style header is added when any recorded style is not Undefined.
                    if (usedShadeArrangements.Any(style => style != ShadeGroupStyle.Unknown))
                    {
                        List<ShadeStyleLegendItem> stylelItems = new List<ShadeStyleLegendItem>();
                        legendItems.Add(new LegendItemHeader(
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.tidShadeStyle)));
                        // Only Roller and Drapery get style rows, always in that order whatever
                        // order they were found in.
                        if (usedShadeArrangements.Contains(ShadeGroupStyle.Roller))
                            stylelItems.Add(new ShadeStyleLegendItem(ShadeGroupStyle.Roller));
                        if (usedShadeArrangements.Contains(ShadeGroupStyle.Drapery))
                            stylelItems.Add(new ShadeStyleLegendItem(ShadeGroupStyle.Drapery));
                        legendItems.AddRange(stylelItems);
                    }
                }
            }

            return legendItems;
        }

        /// <summary>
        /// Lists one row per visible cloud annotation template used on this floor, preceded by a
        /// separator.
        /// </summary>
        private IEnumerable<object> GetCloudAnnotationsLegendItemForFloor(GraphicalSheet graphicalFloorPlan)
        {
            List<object> cloudAnnotationLegendItems = new List<object>();
            List<CloudAnnotationLegendItem> cloudAnnotationLegendItemList = new List<CloudAnnotationLegendItem>();
            // Distinct drops a cloud object listed more than once in the sheet's collection.
            foreach (var cloud in graphicalFloorPlan.ObservableGraphicalClouds.Distinct())
            {
                var template = (CloudAnnotationTemplate)cloud.GetAssociatedTemplate();
                // Rows are unique by template name; when two visible templates share a name, the
                // first cloud found sets the description and colour.
                if (template.ReportDisplayState == LayerState.On &&
                    !cloudAnnotationLegendItemList.Any(item => item.Name == template.Name))
                {
                    cloudAnnotationLegendItemList.Add(new CloudAnnotationLegendItem(template.Name,
                        template.Description, template.LineColor));
                }
            }

            // The separator is added only when there is at least one row, so an empty section
            // shows nothing.
            if (cloudAnnotationLegendItemList.Any())
            {
                cloudAnnotationLegendItems.Add(new CloudAnnotationSeparator());
                cloudAnnotationLegendItems.AddRange(cloudAnnotationLegendItemList);
            }

            return cloudAnnotationLegendItems;
        }

        /// <summary>
        /// Lists one row per line annotation template that has a defined annotation type, is used
        /// on this floor and is visible on reports, in the project's template order.
        /// </summary>
        private IEnumerable<object> GetLineAnnotationsLegendItemForFloor(GraphicalSheet graphicalFloorPlan)
        {
            List<LineAnnotationLegendItem> lineAnnotationLegendItemList = new List<LineAnnotationLegendItem>();
            XAMLIconProvider iconProvider = new XAMLIconProvider();
            // Templates whose AnnotationType is Undefined are skipped before any other check.
            foreach (LineAnnotationTemplate annTemplate in Project.Fetch().ObservableAnnotationTemplates
                .OfType<LineAnnotationTemplate>()
                .Where(ann => ann.AnnotationType != AnnotationType.Undefined))
            {
                if (annTemplate.GetAssociatedTemplateUsers(graphicalFloorPlan).Any() &&
                    annTemplate.ReportDisplayState == LayerState.On)
                {
                    // The symbol text comes from the localized attribute on the annotation type,
                    // and the icon is looked up by the type's enum name.
                    var symbol = BelridorEnum.GetValueString(annTemplate.AnnotationType, typeof(I18NInformationAttribute));
                    lineAnnotationLegendItemList.Add(new LineAnnotationLegendItem(annTemplate.Name,
                        iconProvider.GetResource(annTemplate.AnnotationType.ToString()), symbol,
                        new SolidColorBrush(annTemplate.LineColor)));
                }
            }

            return lineAnnotationLegendItemList;
        }

        /// <summary>
        /// True when any fixture assignment of the shade fixture leads to a shade switch leg whose
        /// graphical object is drawn and whose parent is this sheet.
        /// </summary>
        private static bool ShadeFixtureIsAssignedToDrawnShade(GraphicalSheet graphicalFloorPlan,
            ShadeFixture shadeFixture)
        {
            return shadeFixture.GetAllFixtureAssignments().Any(fixA =>
            {
                // The assignment's parent is cast to ShadeSwitchLeg; a default graphical object of
                // another type makes the as-cast null, so that assignment does not match.
                GraphicalShadeSwitchLeg shadeSwitchLag =
                    ((ShadeSwitchLeg) fixA.BelridorParent).DefaultAssignedGraphicalObject as GraphicalShadeSwitchLeg;
                return shadeSwitchLag != null && shadeSwitchLag.IsShadeDrawn &&
                       shadeSwitchLag.BelridorParent == graphicalFloorPlan;
            });
        }

        /// <summary>
        /// Decides whether users of a platform type are counted, from the flags.
        /// </summary>
        private bool IsSystemPlatformShown(LoopLayoutReportBooleanOptions currentBooleanOptions,
            ToolboxPlatformTypes systemPlatformType)
        {
            switch (systemPlatformType)
            {
                // Objects with no platform are always shown.
                case ToolboxPlatformTypes.None:
                    return true;
                // The Oblania platform is controlled by the ShowOblaniaDevices flag alone.
                case ToolboxPlatformTypes.Oblania:
                    return (currentBooleanOptions & LoopLayoutReportBooleanOptions.ShowOblaniaDevices) ==
                           LoopLayoutReportBooleanOptions.ShowOblaniaDevices;
                // Every other platform falls under the ShowDigitalDevices flag.
                default:
                    return (currentBooleanOptions & LoopLayoutReportBooleanOptions.ShowDigitalDevices) ==
                           LoopLayoutReportBooleanOptions.ShowDigitalDevices;
            }
        }
    }
}
