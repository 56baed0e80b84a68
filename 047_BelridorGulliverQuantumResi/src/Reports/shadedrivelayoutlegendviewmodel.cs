/*
 * Builds the shade-drive legend for the selected floor plan: keypad models driving drawn shades
 * with their counts, then shade items for coupler and power-unit callouts, fabrics and shade
 * styles. Legend size and column settings are read from and written to the selected floor plan,
 * and the column width falls back to the page's title-block content width. The floor plan and page
 * info come from singleton report data, which the export subclass swaps for export common data.
 * Changing the page type resets the legend layout on every floor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// View model for shade drive legend region.
/// </summary>
public class ShadeDriveLayoutLegendViewModel : GraphicalLegendViewModel
{
    /// <summary>
    /// Static, so its value is shared by every instance, export ones included;
    /// ShadeFixtureIsAssignedToDrawnShade uses it as the starting value of its out flag.
    /// </summary>
    private static bool isEDUCalloutVisible = false;

    public bool IsEDUCalloutVisible
    {
        get => isEDUCalloutVisible;
        // Raises change notification only when the value actually changes.
        set
        {
            if (isEDUCalloutVisible != value)
            {
                isEDUCalloutVisible = value;
                OnPropertyChanged(nameof(IsEDUCalloutVisible));
            }
        }
    }

    /// <summary>
    /// Legend text collection.
    /// </summary>
    public override ICollection LegendCollection
    {
        // Builds a new collection on every read, device items first and shade items after, so each
        // binding sees current project data. Reading it also updates IsEDUCalloutVisible as a side
        // effect of the shade step.
        get
        {
            CompositeCollection legendCollection = [];
            GraphicalSheet graphicalFloorPlan = ReportCommonData.SelectedGraphicalFloorPlan;

            foreach (DeviceLegendItem legendForFloor in GetDeviceLegendItemForFloor(graphicalFloorPlan))
            {
                legendCollection.Add(legendForFloor);
            }

            foreach (object legendForFloor in GetShadeLegendItemForFloor(graphicalFloorPlan))
            {
                legendCollection.Add(legendForFloor);
            }

            return legendCollection;
        }
    }

    /// <summary>
    /// Currently selected graphical floor plan
    /// </summary>
    public GraphicalSheet SelectedGraphicalFloorPlan { get => ReportCommonData.SelectedGraphicalFloorPlan; }

    /// <summary>
    /// Map to the corresponding LegendColumnWidth property in GraphicalSheet class
    /// </summary>
    public override double LegendColumnWidth
    {
        // A stored width of 0 or -1 counts as unset: a stored 0 returns the selected page's
        // title-block content width, while a stored 250 returns 250.
        get
        {
            GraphicalSheet selectedFloorPlan = SelectedGraphicalFloorPlan;

            if (selectedFloorPlan.ShadeDriveLayoutLegendColumnWidth != 0 && selectedFloorPlan.ShadeDriveLayoutLegendColumnWidth != -1)
            {
                return selectedFloorPlan.ShadeDriveLayoutLegendColumnWidth;
            }
            return GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.TitleBlockContentWidth;
        }
        set { SelectedGraphicalFloorPlan.ShadeDriveLayoutLegendColumnWidth = value; }
    }

    /// <summary>
    /// Map to the corresponding LegendHeight property in GraphicalSheet class
    /// </summary>
    public override double LegendHeight
    {
        get { return SelectedGraphicalFloorPlan.ShadeDriveLayoutLegendHeight; }
        set { SelectedGraphicalFloorPlan.ShadeDriveLayoutLegendHeight = value; }
    }

    /// <summary>
    /// Map to the corresponding LegendColumnCount property in GraphicalSheet class
    /// </summary>
    public override int LegendColumnCount
    {
        get { return SelectedGraphicalFloorPlan.ShadeDriveLayoutLegendColumnCount; }
        set { SelectedGraphicalFloorPlan.ShadeDriveLayoutLegendColumnCount = value; }
    }

    protected override IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<ShadeDriveLayoutReportData>.Instance;
    protected override IGraphicalReportCommonData ReportCommonData => Singleton<ShadeDriveLayoutCommonDataForView>.Instance;
    /// <summary>
    /// When the page type changes, every floor's legend goes back to one column at the new page's
    /// title-block content width, with zero height and position, so a layout sized for the old page
    /// is not kept.
    /// </summary>
    protected override void ReportData_PropertyChanged(PropertyChangeEventArgs e)
    {
        if (e.Value.PropertyName == "SelectedFloorPlanReportPageType")
        {
            foreach (GraphicalSheet floor in Project.Fetch().GetFloorPlanGraphicalItems())
            {
                floor.ShadeDriveLayoutLegendColumnWidth = GraphicalLayoutReportData.SelectedFloorPlanReportPageInfo.TitleBlockContentWidth;
                floor.ShadeDriveLayoutLegendColumnCount = 1;
                floor.ShadeDriveLayoutLegendHeight = 0;
                floor.ShadeDriveLayoutLegendLeft = 0;
                floor.ShadeDriveLayoutLegendTop = 0;
            }
        }
    }

    /// <summary>
    /// For each device template, counts keypads on this floor that are connected to a drawn shade
    /// and weights each by its area's multiplier; two connected keypads in an area with multiplier
    /// 3 give a quantity of 6. Templates with a zero count are left out, and the result is ordered
    /// by control-category sort order, then model number.
    /// </summary>
    private IEnumerable<DeviceLegendItem> GetDeviceLegendItemForFloor(GraphicalSheet graphicalFloorPlan)
    {
        List<DeviceLegendItem> deviceLegendItems = [];
        foreach (DeviceTemplateReadOnly deviceTemplate in Project.Fetch().ObservableDeviceTemplates)
        {
            IEnumerable<ProjectDomainObjectBase> templateUsersForFloor = deviceTemplate.GetAssociatedTemplateUsers(graphicalFloorPlan).OfType<ProjectDomainObjectBase>();
            uint numOfShadeKeypad = 0;
            foreach (ProjectDomainObjectBase templateUserForFloor in templateUsersForFloor)
            {
                if (templateUserForFloor is Enclosure enclosure)
                {
                    // Every enclosure's default graphical object must be a GraphicalEnclosure; the
                    // cast throws otherwise.
                    GraphicalEnclosure gEnclosure = (GraphicalEnclosure)enclosure.DefaultAssignedGraphicalObject;
                    if (gEnclosure.IsConnectedToDrawnShade)
                    {
                        Area parentArea = enclosure.GetAncestorObject(ObjectType.Area) as Area;
                        numOfShadeKeypad += (uint)parentArea.MultiplierCount;
                    }
                }
            }
            if (numOfShadeKeypad > 0)
            {
                AddItemToLegendList(deviceLegendItems,
                            new DeviceLegendItem(deviceTemplate.ModelNumber,
                                                 numOfShadeKeypad,
                                                 deviceTemplate.LayoutReportImage.Image,
                                                 DeviceTemplateReadOnly.GetControlCategorySortOrder(deviceTemplate.ModelInfo)));
            }
        }

        return deviceLegendItems.OrderBy(item => item.ItemSortOrder).ThenBy(item => item.ModelNumber);
    }

    /// <summary>
    /// Merges by Equals: when an equal item is already listed, its quantity grows by the new item's
    /// quantity and no second entry is added.
    /// </summary>
    static private void AddItemToLegendList(List<DeviceLegendItem> deviceLegendItems, DeviceLegendItem newItemToAdd)
    {
        var existingItem = deviceLegendItems.FirstOrDefault(x => x.Equals(newItemToAdd));

        if (existingItem is null)
        {
            deviceLegendItems.Add(newItemToAdd);
        }
        else
        {
            existingItem.UpdateQuantityBy(newItemToAdd.Quantity);
        }
    }

    /// <summary>
    /// Legend order is fixed. The coupler and callout item always comes first. The power-unit
    /// definition follows only when the flag ends up true. The fabric header always appears, even
    /// with no fabrics, followed by the fabric items. A style header with Roller and Drapery items
    /// comes last, only when a known style was found.
    /// </summary>
    private IEnumerable<object> GetShadeLegendItemForFloor(GraphicalSheet graphicalFloorPlan)
    {
        // The flag starts from the letter-size floor plan preference and can then only be raised
        // by shades that report a message.
        IsEDUCalloutVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.DisplaySHDEhandleLift, PreferenceTypes.LetterSizeFloorPlan);
        var isAnyShadeHaveMessage = isEDUCalloutVisible;
        List<object> shadeLegendItemForFloor = [];
        List<ShadeGroupStyle> allValidShadeStylesInProject = [];
        List<ShadeFabricLegendItem> allValidFabricLegendItems = [];

        // Groups project shades by shade type, then by fabric; a fabric group counts when any of
        // its shades sits on a drawn shade leg of this floor.
        foreach (var groupedOnShadeType in Project.Fetch().GetShadeFixtures().OfType<ShadeFixture>().GroupBy(shadeFix => shadeFix.ShadeType))
        {
            foreach (var groupedOnFabricType in groupedOnShadeType.GroupBy(shadeFix => shadeFix.Fabric))
            {
                if (groupedOnFabricType.Any(shadeFixture => ShadeFixtureIsAssignedToDrawnShade(graphicalFloorPlan, shadeFixture, out isAnyShadeHaveMessage)))
                {
                    // Each fabric appears once; when several shade types use it, the first type
                    // seen is stored with it.
                    if (!allValidFabricLegendItems.Any(item => item.FabricType == groupedOnFabricType.Key))
                    {
                        allValidFabricLegendItems.Add(new ShadeFabricLegendItem(groupedOnFabricType.Key, groupedOnShadeType.Key));
                    }
                    // Styles are added once per matching fabric group, so the list can hold
                    // duplicates; only membership is checked below.
                    allValidShadeStylesInProject.Add(groupedOnShadeType.Key.GetShadeGroupStyle());
                }
                // The out value comes from the last fixture Any evaluated, because Any stops at
                // the first assigned one.
                IsEDUCalloutVisible |= isAnyShadeHaveMessage;
            }
        }

        shadeLegendItemForFloor.Add(new ShadeCouplerDriveAndEDUCalloutLegendItem());
        if (IsEDUCalloutVisible)
        {
            shadeLegendItemForFloor.Add(new EDUDefinitionLegendItem());
        }
        shadeLegendItemForFloor.Add(new LegendItemHeader(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeLegendFabricHeader, null)));
        shadeLegendItemForFloor.AddRange(allValidFabricLegendItems);

        if (allValidShadeStylesInProject.Where(style => style != ShadeGroupStyle.Unknown).Any())
        {
            shadeLegendItemForFloor.Add(new LegendItemHeader(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeLegendHeader, null)));
            List<ShadeStyleLegendItem> allValidShadeLegendItems = [];
            // Roller always comes before Drapery, whatever order they were found in; no other
            // style gets an item.
            if (allValidShadeStylesInProject.Contains(ShadeGroupStyle.Roller))
            {
                allValidShadeLegendItems.Add(new ShadeStyleLegendItem(ShadeGroupStyle.Roller));
            }
            if (allValidShadeStylesInProject.Contains(ShadeGroupStyle.Drapery))
            {
                allValidShadeLegendItems.Add(new ShadeStyleLegendItem(ShadeGroupStyle.Drapery));
            }
            shadeLegendItemForFloor.AddRange(allValidShadeLegendItems);
        }

        return shadeLegendItemForFloor;
    }

    /// <summary>
    /// Finds this fixture's switch legs whose graphical leg is drawn and lies on the given floor
    /// plan, and returns whether any exist. The out flag becomes the incoming static flag OR
    /// whether any such leg is in one of the listed validation states. The query is deferred, so it
    /// runs once for the flag and again for the result.
    /// </summary>
    private static bool ShadeFixtureIsAssignedToDrawnShade(GraphicalSheet graphicalFloorPlan, ShadeFixture shadeFixture, out bool isAnyShadeHaveMessage)
    {
        isAnyShadeHaveMessage = isEDUCalloutVisible;

        // Every fixture assignment's parent must be a ShadeSwitchLeg, or the cast throws; legs
        // without a graphical object are dropped by the null check.
        IEnumerable<GraphicalShadeSwitchLeg> graphicalShadeSwitchLegAssociatedToShadeFixture = shadeFixture.GetAllFixtureAssignments()
                                                                                                                                                .Select(fixtureAssignment => (ShadeSwitchLeg)fixtureAssignment.BelridorParent)
                                                                                                                                                .Select(shadeSwitchLeg => shadeSwitchLeg.DefaultAssignedGraphicalObject as GraphicalShadeSwitchLeg)
                                                                                                                                                .Where(graphicalShadeSwitchLeg => graphicalShadeSwitchLeg is not null && graphicalShadeSwitchLeg.IsShadeDrawn && graphicalShadeSwitchLeg.BelridorParent == graphicalFloorPlan);

        isAnyShadeHaveMessage |= graphicalShadeSwitchLegAssociatedToShadeFixture.Any(graphicalShadeSwitchLeg => DoesShadeHaveAnyMessage(graphicalShadeSwitchLeg.ShadeValidationState));

        return graphicalShadeSwitchLegAssociatedToShadeFixture.Any();

        static bool DoesShadeHaveAnyMessage(ShadeValidationState shadeValidationState)
        {
            switch (shadeValidationState)
            {
                case ShadeValidationState.CriticalNoPower:
                case ShadeValidationState.CriticalTooMuchLoad:
                case ShadeValidationState.Warning:
                case ShadeValidationState.WarningHardwiredSideSwitchWarning:
                case ShadeValidationState.Valid:
                    return true;
                default:
                    return false;
            }
        }
    }
}

/// <summary>
/// Export report specific object for shade drive layout legend
/// </summary>
public class ShadeDriveLayoutLegendViewModelForExport : ShadeDriveLayoutLegendViewModel
{
    /// <summary>
    /// Differs only in reading the selected floor plan from export common data; the layout data and
    /// all legend logic are inherited.
    /// </summary>
    protected override IGraphicalReportCommonData ReportCommonData => Singleton<ShadeDriveLayoutCommonDataForExport>.Instance;
}
