/*
 * Builds the ballast link schedule DataTable: Execute creates the columns, then
 * GetBallastLinkScheduleReport walks each qualifying link, splits its zonables into row groups
 * with GetZoneGroupedZonables, and folds the zonables of a group into ZoneData rows whenever
 * GetExistingZoneDataforZonable finds one with equal area, zone, voltage, load type, interface,
 * link node, emergency mode and fixture. A second pass recounts rows that belong to a fixture
 * group. All rows are then sorted by controller path and each becomes one DataRow. returnDataTable
 * and stringManager are shared by these methods, so Execute must run InitializeReturnDataTable
 * first. The file also holds CellColorValueProvider, a cell value wrapper for color results.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using VisualIdManager = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;

/// <summary>
/// Report generator class to generate BallastLinkSchedule report
/// </summary>
internal class BallastLinkScheduleReport: DomainObjectReportBase
{
    /// <summary>
    /// Shared localized-string reader; the NONE and NOT_ASSIGNED texts it returns are also used as
    /// markers that are compared later, so each marker is always read with the same culture
    /// argument it was stored with.
    /// </summary>
    IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    /// <summary>
    /// Replaced by InitializeReturnDataTable on every Execute call, then filled by
    /// GetBallastLinkScheduleReport; this same instance is returned to the caller.
    /// </summary>
    private DataTable returnDataTable;
    /// <summary>
    /// Column names of the result table; each constant is used both when the column is declared and
    /// when a row value is written, so a rename changes the column name seen by whoever reads the
    /// table.
    /// </summary>
    private const string ZoneName = "ZoneName";
    private const string Voltage = "Voltage";
    private const string AreaFullPath = "AreaFullPath";
    private const string LoadType = "LoadType";
    private const string Interface = "Interface";
    private const string Emergency = "Emergency";
    private const string Fixture = "Fixture";
    private const string FixtureQuantity = "FixtureQuantity";
    private const string DeviceFullPath = "DeviceFullPath";
    private const string TableTitle = "TableTitle";
    private const string LinkNodeID = "LinkNodeID";
    private const string ModelInfo = "ModelInfo";
    private const string FixtureGroupID = "FixtureGroupID";
    private const string BallastCount = "BallastCount";
    /// <summary>
    /// Matched literally against fixture names when building a multiple-fixture text; such a name
    /// is shown as the localized override-fixtures text instead.
    /// </summary>
    private const string OverrideFixture = "Override Fixture";
    /// <summary>
    /// Separator for the displayed device path only; the sort path uses PathProvider.Separator so
    /// ordering follows AreaFullPathComparer.
    /// </summary>
    private const string PathSepeartor = "\\";
    //Holds whether the ballast row is merged with the next or not
    private const string IsBallastMerged = "IsBallastMerged";
    private const string ZoneSortOrder = "ZoneSortOrder";

    /// <summary>
    /// Perform checks on passed template and invoke appropriate
    /// report generator method. This it the main method called
    /// by ReportGenerators.RuntimeReportsManager.GetDataTable
    /// </summary>
    /// <param name="reportTemplate">Report template</param>
    /// <returns>DataTime representing report data</returns>
    internal override DataTable Execute(ReportTemplate reportTemplate)
    {
        // The table must exist before rows are filled, and a fresh one per call keeps rows of an
        // earlier run out of the result.
        InitializeReturnDataTable();

        GetBallastLinkScheduleReport();

        return returnDataTable;
    }

    /// <summary>
    /// This is the main method that generates BallastLinkSchedule report for the project
    /// </summary>
    private void GetBallastLinkScheduleReport()
    {
        var zoneDataList = new List<ZoneData>();
        // Links from every domain that ReportUtilities accepts for the loop schedule report; a
        // link without an owning link node is skipped below.
        var linkCollection = Project.Fetch().GetDomains().SelectMany(domain => domain.GetLinks().Where(ln => ReportUtilities.IsValidForLoopScheduleReport(ln)));
        foreach (var link in linkCollection)
        {
            var linkNode = link.GetOwnerLinkNode();
            if (linkNode == null) continue;

            // The link node's parent is taken as the controller; it supplies the limits, paths,
            // model info and title of every row on this link.
            var controller = (DomainDeviceBase)linkNode.BelridorParent;
           // OrderBy on a bool puts unmerged row groups first and merged ones after, keeping the
           // original order within each because LINQ OrderBy is stable.
           var mergedRowDataList = GetZoneGroupedZonables(link).OrderBy(data => data.IsMerged);

            foreach (var mergedRowData in mergedRowDataList)
            {
                IEnumerable<IZonable> switchLegsOfZoneAssignedOnLink = mergedRowData.Zonables;
                // Rows are matched only within one merged-row group, so equal loads in different
                // groups still get separate rows.
                List<ZoneData> zoneDataOfLinkNodeList = new List<ZoneData>();
                var switchLegGroups = new List<SwitchLegGroup>();
                var ballastCount = mergedRowData.BallastCount;
                foreach (var switchLeg in switchLegsOfZoneAssignedOnLink)
                {
                    var swl = switchLeg as SwitchLeg;
                    ZoneData zoneData = GetExistingZoneDataforZonable(switchLeg, zoneDataOfLinkNodeList);
                    // Only the first associated switch leg group is collected; the list feeds the
                    // fixture-group recount after this loop.
                    var switchLegGroup = swl?.GetAssociatedSwitchLegGroups().FirstOrDefault();
                    
                    if (switchLegGroup != null)
                    {
                        switchLegGroups.Add(switchLegGroup);
                    }

                    // No matching row yet: build a full row from this zonable. Otherwise the
                    // existing row only counts one more fixture, ballast and interface.
                    if (zoneData == null)
                    {
                        zoneData = new ZoneData();
                        zoneData.sortOrder = mergedRowData.SortOrder;
                        // This overload also sets powerInterfaceQuantity to 1 when the switch leg
                        // or its first fixture has a ballast interface, so the counter includes
                        // this first zonable.
                        string powerInterface = CalculateZonableInterface(switchLeg, zoneData);

                        // The zonable's parent must be an Area, or the cast throws.
                        zoneData.areaFullPath = ((Area)switchLeg.BelridorParent).ReportName;
                        // Zonables without a zone get the localized not-assigned text, which
                        // GetExistingZoneDataforZonable then accepts as a match for any zonable
                        // without a zone in the same area.
                        zoneData.zoneName = switchLeg.AssociatedZone != null ? switchLeg.AssociatedZone.Name : stringManager.GetString(I18NStringKey.NOT_ASSIGNED, ReportUtilities.ReportCultureInfo);
                        // Switch legs of multiple load types show their wiring control type text
                        // instead of a load type name.
                        if (swl != null && swl.IsSwitchLegOfMultiLoadType)
                        {
                            zoneData.loadType = BelridorEnum.GetValueString(swl.WiringControlType, TextFlavor.Default, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
                        }
                        else
                        {
                            zoneData.loadType = GetLoadTypeName(switchLeg);
                        }
                        // A missing interface is stored as the localized NONE text; the row writer
                        // compares against that same text to decide whether to append a quantity.
                        zoneData.powerInterface = powerInterface == null ? stringManager.GetString(I18NStringKey.NONE, null) : powerInterface;
                        // Voltage, like the fixture below, comes from the first fixture
                        // assignment, so every zonable here needs at least one assignment.
                        zoneData.voltage = BelridorEnum.GetValueString(switchLeg.GetFixtureAssignments()[0].AssignedFixture.Voltage, typeof(I18NInformationAttribute), null);
                        zoneData.emergency = (switchLeg.GetEmergencyModeType().IsEmergencyModeType() ? stringManager.GetString(I18NStringKey.EMERGENCY_REPORT_TITLE, ReportUtilities.ReportCultureInfo) : stringManager.GetString(I18NStringKey.NORMAL, ReportUtilities.ReportCultureInfo));
                        Fixture fixture = switchLeg.GetFixtureAssignments()[0].AssignedFixture;

                        // Multiple-fixture loads list every assigned fixture; a user-defined
                        // single fixture shows its name and description; any other fixture shows
                        // the localized override-fixture text.
                        if (swl != null && swl.IsMultipleFixtureLoad)
                        {

                            zoneData.fixture = fixture.Name;

                            // Example: assignments A then B, neither described, give A, then A
                            // followed by the AND text and B; A is not added again because the
                            // first check compares each name with the text built so far.
                            foreach (var fixtureAssignment in switchLeg.GetFixtureAssignments())
                            {
                                if (!zoneData.fixture.Equals(fixtureAssignment.AssignedFixture.Name))
                                {

                                    if (fixtureAssignment.AssignedFixture.Name.Equals(OverrideFixture))
                                    {
                                        zoneData.fixture += VisualIdManager.GetManager().GetString(I18NStringKey.AND) + " " + stringManager.GetString(I18NStringKey.OVERRIDE_FIXTURES, ReportUtilities.ReportCultureInfo);
                                    }
                                    else
                                    {
                                        zoneData.fixture += VisualIdManager.GetManager().GetString(I18NStringKey.AND) + " " + fixtureAssignment.AssignedFixture.Name;

                                    }
                                }
                                // A description is appended for each assignment that has one, the
                                // first included, wrapped in the localized prefix and suffix.
                                if (!string.IsNullOrEmpty(fixtureAssignment.AssignedFixture.FixtureDescription))
                                {
                                    zoneData.fixture += " " + stringManager.GetString(I18NStringKey.FIXTURE_DESCRIPTION_PREFIX, null) + fixtureAssignment.AssignedFixture.FixtureDescription + stringManager.GetString(I18NStringKey.FIXTURE_DESCRIPTION_SUFFIX, null);
                                }

                            }

                        }
                        else if (fixture.IsUserDefined)
                        {
                            zoneData.fixture = fixture.Name;

                            if (!string.IsNullOrEmpty(fixture.FixtureDescription))
                            {
                                zoneData.fixture += " " + stringManager.GetString(I18NStringKey.FIXTURE_DESCRIPTION_PREFIX, null) + fixture.FixtureDescription + stringManager.GetString(I18NStringKey.FIXTURE_DESCRIPTION_SUFFIX, null);
                            }
                        }
                        else
                        {
                            zoneData.fixture = stringManager.GetString(I18NStringKey.OVERRIDE_FIXTURE, ReportUtilities.ReportCultureInfo);
                        }

                        int maximumNumberOfZonesPerLoop;
                        int maximumNumberOfBallastsOnEachLoop;
                        // Enclosure devices report their own per-loop limits, and a ballast limit
                        // of zero falls back to the link's maximum number of link nodes. Other
                        // controllers use their zone-control UI count and the link's maximum
                        // loads.
                        if (controller is EnclosureDevice enclosure)
                        {
                            maximumNumberOfZonesPerLoop = enclosure.GetMaximumZoneCountOnEachLoop();
                            maximumNumberOfBallastsOnEachLoop = enclosure.GetMaximumNumberOfBallastsOnEachLoop();
                            if (maximumNumberOfBallastsOnEachLoop == 0)
                            {
                                maximumNumberOfBallastsOnEachLoop = (int)link.GetMaximumNumberOfLinkNodes();
                            }
                        }
                        else
                        {
                            maximumNumberOfZonesPerLoop = controller.ObservableZoneControlUIs.Count;
                            maximumNumberOfBallastsOnEachLoop = (int)linkNode.LinkAssignedTo.MaximumNumberOfLoads;
                        }

                        // Starts from the summed fixture counts of all assignments; each later
                        // matching zonable adds only one.
                        zoneData.fixtureQuantity = (uint)switchLeg.GetFixtureAssignments().Sum(fa => fa.NumberOfFixtures);
                        zoneData.ballastCount = ballastCount;
                        zoneData.isBallastMerged = mergedRowData.IsMerged;

                        // The controller's parent's parent must be an Area; the controller's
                        // parent supplies the name shown in the path.
                        var areaFullpath = ((Area)controller.BelridorParent.BelridorParent).ReportName;
                        var controllerName = ((ProjectDomainObjectBase)controller.BelridorParent).Name;

                        // Third-party panels show the device name with the parent's name in
                        // parentheses and sort by the device name; other controllers show and sort
                        // by the parent's name.
                        if (controller.BelridorParent is Enclosure && ((Enclosure)controller.BelridorParent).IsThirdPartyPanel)
                        {
                            zoneData.deviceSortPath = areaFullpath + PathProvider.Separator + controller.Name;
                            zoneData.deviceFullPath = areaFullpath + PathSepeartor + controller.Name + " (" + controllerName + ")";
                        }
                        else
                        {
                            zoneData.deviceSortPath = areaFullpath + PathProvider.Separator + controllerName;
                            zoneData.deviceFullPath = areaFullpath + PathSepeartor + controllerName;
                        }
                        // Title prefix: the virtual lighting link text, or the DALI link-type text
                        // plus the schedule label; other link types start empty.
                        zoneData.tableTitle = linkNode.LinkType == LinkType.VIRTUAL_LIGHTING_LINK ? stringManager.GetString(I18NStringKey.VIRTUAL_LIGHTING_BALLAST_LINK, ReportUtilities.ReportCultureInfo) + " " :
                        linkNode.LinkType.IsDaliLink() ? (BelridorEnum.GetValueString(linkNode.LinkType, TextFlavor.Default, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo) + " " + stringManager.GetString(I18NStringKey.BALLAST_LINK_SCHEDULE_REPORT, ReportUtilities.ReportCultureInfo) + " ") : "";
                        // The link node's number in its group is added only when the controller
                        // has more than one digital link, so its tables can be told apart.
                        if (controller.GetDigitalLinks().Count() > 1)
                            zoneData.tableTitle += linkNode.LinkNodeInfo.NumberInGroup + " ";
                        zoneData.modelInfo = controller.ModelInfo.ToString();


                        // Third-party enclosure devices replace the whole prefix with the device
                        // display name and take model info from the parent enclosure.
                        if(controller is EnclosureDevice && ((EnclosureDevice)controller).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyDevice)
                        {
                            zoneData.tableTitle = controller.DisplayName;
                            zoneData.modelInfo = ( (Enclosure)controller.BelridorParent).ModelInfo.ToString();
                        }
                        // Counts distinct controller devices among the zonables on this link; it
                        // fills the third placeholder of the localized title.
                        var linksAssignedOnTheController = linkNode.LinkAssignedTo.GetAssignedZonablesOnLink().Select(z => z.GetControllerDevice()).Distinct().Count();
                        // Appended with four values: zones assigned on the link, the zone limit,
                        // that controller count and the ballast limit.
                        zoneData.tableTitle += stringManager.GetString(I18NStringKey.Gulliver_BallastLinkScheduleReport_TableTitle, ReportUtilities.ReportCultureInfo, linkNode.LinkAssignedTo.GetAssignedZones().Count, maximumNumberOfZonesPerLoop, linksAssignedOnTheController, maximumNumberOfBallastsOnEachLoop);
                        zoneData.linkNodeID = linkNode.Id;

                        // switchLegGroup can be non-null only when swl is, so swl is set here; the
                        // first fixture must then have an associated fixture group, since its Id
                        // is read directly.
                        if (switchLegGroup != null && swl.LoadType.IsSmartLoadType())
                        {
                            zoneData.fixtureGroupId = fixture.AssociatedFixtureGroup.Id;
                        }
                        zoneDataOfLinkNodeList.Add(zoneData);
                    }
                    else
                    {
                        // Each further matching zonable counts as one fixture whatever its own
                        // assignment count; in a merged group the ballast count stays at the
                        // group's controller count.
                        zoneData.fixtureQuantity++;
                        if (!mergedRowData.IsMerged)
                        {
                            zoneData.ballastCount++;
                        }
                        // powerInterface holds either a model number or the NONE text, so one is
                        // added per matching zonable; the total is shown only when the text is not
                        // NONE.
                        if (zoneData.powerInterface != null)
                        {
                            ++zoneData.powerInterfaceQuantity;
                        }
                    }
                }

                // Second pass for fixture-group rows: the quantity becomes the number of distinct
                // collected switch leg groups tied to the row's fixture group, replacing the
                // per-zonable count. Zero, the uint default, means no group.
                zoneDataOfLinkNodeList.ForEach(zoneData =>
                {
                    if (zoneData.fixtureGroupId > 0)
                    {
                        zoneData.fixtureQuantity = (uint)switchLegGroups.Where(swlg => swlg.AssociatedFixtureGroup.Id == zoneData.fixtureGroupId).Distinct().Count();
                        if (!mergedRowData.IsMerged)
                        {
                            // Unless merged, ballasts become the number of switch legs in the
                            // group that belong to any switch leg group of that fixture group.
                            zoneData.ballastCount = (uint)switchLegsOfZoneAssignedOnLink.OfType<SwitchLeg>().Where(swl => swl.GetAssociatedSwitchLegGroups().Count > 0 && swl.GetAssociatedSwitchLegGroups().Any(swlg => swlg.AssociatedFixtureGroup.Id == zoneData.fixtureGroupId)).Count();
                        }
                    }
                });     
                // Rows of every group and link go into one list before sorting.
                zoneDataList.AddRange(zoneDataOfLinkNodeList);
            }

        }
        // Sorted by device sort path so rows of one controller sit together; List.Sort is not
        // stable, so rows with equal paths may change order, and ZoneSortOrder still carries the
        // group order.
        zoneDataList.Sort(delegate (ZoneData zoneDataX, ZoneData zoneDataY)
        {
            return AreaFullPathComparer.ComparePath(zoneDataX.deviceSortPath, zoneDataY.deviceSortPath);
        });
        foreach (ZoneData zoneData in zoneDataList)
        {
            DataRow row = returnDataTable.NewRow();
            returnDataTable.Rows.Add(row);
            row[AreaFullPath] = zoneData.areaFullPath;
            row[ZoneName] = zoneData.zoneName;
            row[LoadType] = zoneData.loadType;
            // Example: interface model X counted by three zonables shows X followed by the prefix,
            // 3 and the suffix; the NONE text is shown alone.
            row[BallastLinkScheduleReport.Interface] = zoneData.powerInterface == stringManager.GetString(I18NStringKey.NONE, null) ?  zoneData.powerInterface :
                zoneData.powerInterface +stringManager.GetString(I18NStringKey.FIXTURE_DESCRIPTION_PREFIX, null) + zoneData.powerInterfaceQuantity.ToString() + stringManager.GetString(I18NStringKey.FIXTURE_DESCRIPTION_SUFFIX, null);
            row[Voltage] = zoneData.voltage;
            row[Emergency] = zoneData.emergency;
            row[Fixture] = zoneData.fixture;
            row[FixtureQuantity] = zoneData.fixtureQuantity;
            row[DeviceFullPath] = zoneData.deviceFullPath;
            row[TableTitle] = zoneData.tableTitle;
            row[LinkNodeID] = zoneData.linkNodeID;
            row[ModelInfo] = zoneData.modelInfo;
            // Zero for rows without a fixture group.
            row[FixtureGroupID] = zoneData.fixtureGroupId;
            row[BallastCount] = zoneData.ballastCount;
            row[IsBallastMerged] = zoneData.isBallastMerged;
            // The row group's position as numbered by GetZoneGroupedZonables.
            row[ZoneSortOrder] = zoneData.sortOrder;
        }
    }

    /// <summary>
    /// Column types must match the ZoneData values written later: uint for quantities, IDs, counts
    /// and order, bool for the merge flag.
    /// </summary>
    private void InitializeReturnDataTable()
    {
        returnDataTable = new DataTable();
        returnDataTable.Columns.Add(ZoneName, typeof(string));
        returnDataTable.Columns.Add(Voltage, typeof(string));
        returnDataTable.Columns.Add(AreaFullPath, typeof(string));
        returnDataTable.Columns.Add(LoadType, typeof(string));
        returnDataTable.Columns.Add(BallastLinkScheduleReport.Interface, typeof(string));
        returnDataTable.Columns.Add(Emergency, typeof(string));
        returnDataTable.Columns.Add(BallastLinkScheduleReport.Fixture, typeof(string));
        returnDataTable.Columns.Add(FixtureQuantity, typeof(uint));
        returnDataTable.Columns.Add(DeviceFullPath, typeof(string));
        returnDataTable.Columns.Add(TableTitle, typeof(string));
        returnDataTable.Columns.Add(LinkNodeID, typeof(uint));
        returnDataTable.Columns.Add(ModelInfo, typeof(string));
        returnDataTable.Columns.Add(FixtureGroupID, typeof(uint));
        returnDataTable.Columns.Add(BallastCount, typeof(uint));
        returnDataTable.Columns.Add(IsBallastMerged, typeof(bool));
        returnDataTable.Columns.Add(ZoneSortOrder, typeof(uint));
    }

    /// <summary>
    /// Mutable per-row accumulator; as a class, the instance returned by
    /// GetExistingZoneDataforZonable is updated in place inside its list.
    /// </summary>
    private class ZoneData
    {
        public string zoneName;
        public string voltage;
        public string areaFullPath;
        public string loadType;
        public string powerInterface;
        /// <summary>
        /// Starts at 1 when an interface exists and grows with each matching zonable.
        /// </summary>
        public uint powerInterfaceQuantity;
        public string emergency;
        public string fixture;
        public uint fixtureQuantity;
        /// <summary>
        /// Joined with PathProvider.Separator for sorting; deviceFullPath uses a backslash for
        /// display.
        /// </summary>
        public string deviceSortPath;
        public string deviceFullPath;
        public string tableTitle;
        public uint linkNodeID;
        public string modelInfo;
        /// <summary>
        /// Zero when no fixture group applies.
        /// </summary>
        public uint fixtureGroupId;
        public uint ballastCount;
        public bool isBallastMerged;
        public uint sortOrder;
    }
    /// <summary>
    /// Returns the first row equal to the zonable on area, zone, voltage, load type, interface
    /// text, link node, emergency text and fixture text, recomputing each value from the zonable,
    /// or null when none match. Fixture text here covers only the first assignment: a user-defined
    /// name plus description, or the override-fixture text.
    /// </summary>
    private ZoneData GetExistingZoneDataforZonable(IZonable zonable, List<ZoneData> zoneDataList)
    {
        Fixture fixture = zonable.GetFixtureAssignments()[0].AssignedFixture;
        string zoneFixtureStringValue = null;

        if (fixture.IsUserDefined)
        {
            zoneFixtureStringValue = fixture.Name;
            if (!string.IsNullOrEmpty(fixture.FixtureDescription))
            {
                zoneFixtureStringValue += " " + stringManager.GetString(I18NStringKey.FIXTURE_DESCRIPTION_PREFIX, null) + fixture.FixtureDescription + stringManager.GetString(I18NStringKey.FIXTURE_DESCRIPTION_SUFFIX, null);
            }
        }
        else
        {
            zoneFixtureStringValue = stringManager.GetString(I18NStringKey.OVERRIDE_FIXTURE, ReportUtilities.ReportCultureInfo);
        }

        foreach (ZoneData zoneData in zoneDataList)
        {
            if (zoneData.areaFullPath == ((Area)zonable.BelridorParent).ReportName)
            {
                // A row whose zone is the not-assigned text matches only a zonable without a
                // zone.
                if ((zonable.AssociatedZone != null && zoneData.zoneName == zonable.AssociatedZone.Name) ||
                    (zonable.AssociatedZone == null && zoneData.zoneName == stringManager.GetString(I18NStringKey.NOT_ASSIGNED, ReportUtilities.ReportCultureInfo)))
                {
                    if (zoneData.voltage == BelridorEnum.GetValueString(zonable.GetFixtureAssignments()[0].AssignedFixture.Voltage, typeof(I18NInformationAttribute), null))
                    {
                        if (zoneData.loadType == GetLoadTypeName(zonable))
                        {
                            // The one-argument CalculateZonableInterface is used here, so no row
                            // counter is touched while matching.
                            if (zoneData.powerInterface == (CalculateZonableInterface(zonable) == null ? stringManager.GetString(I18NStringKey.NONE, null) : CalculateZonableInterface(zonable)))
                            {
                                // The zonable's ballast link must have an owning link node; its ID
                                // ties the row to one link.
                                if (zoneData.linkNodeID == zonable.GetAssociatedBallastLink().GetOwnerLinkNode().Id)
                                {                              
                                    if (zoneData.emergency == (zonable.GetEmergencyModeType().IsEmergencyModeType() ? stringManager.GetString(I18NStringKey.EMERGENCY_REPORT_TITLE, ReportUtilities.ReportCultureInfo) : stringManager.GetString(I18NStringKey.NORMAL, ReportUtilities.ReportCultureInfo))) {
                                        if (zoneData.fixture == zoneFixtureStringValue)
                                        {                                            
                                            return zoneData;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// ReportUtilities lists load type names for this single zonable; when more than one comes back
    /// for a switch leg, its own LoadType enum text is used instead. First throws if the list is
    /// empty.
    /// </summary>
    private string GetLoadTypeName(IZonable zonable)
    {
        string returnString = string.Empty;
        var loadTypeList = ReportUtilities.GetLoadTypesNameList(new List<IZonable> { zonable });
        var swl = zonable as SwitchLeg;
        if (loadTypeList.Count > 1 && swl != null)
        {
            returnString = BelridorEnum.GetValueString(swl.LoadType, TextFlavor.Default, typeof(I18NInformationAttribute), ReportUtilities.ReportCultureInfo);
        }
        else
        {
            returnString = loadTypeList.First();
        }

        return returnString;
    }

    /// <summary>
    /// Used when a row is created: seeds the interface counter, then returns the same model number
    /// as the one-argument form.
    /// </summary>
    private string CalculateZonableInterface(IZonable zonable, ZoneData zoneData)
    {
        SwitchLeg switchLeg = zonable as SwitchLeg;
        if (zonable.GetFixtureAssignments()[0].AssignedFixture.BallastInterface != null
            || switchLeg?.BallastInterface != null)
        {
            zoneData.powerInterfaceQuantity = 1;
        }

        return CalculateZonableInterface(zonable);
    }

    /// <summary>
    /// The switch leg's own ballast interface wins over the first fixture's; null when neither has
    /// one.
    /// </summary>
    private string CalculateZonableInterface(IZonable zonable)
    {
        string powerInterface = null;
        SwitchLeg switchLeg = zonable as SwitchLeg;
        if (switchLeg != null && switchLeg.BallastInterface != null)
        {
            powerInterface = switchLeg.BallastInterface.BelridorModelNumberBase;
        }
        else if (zonable.GetFixtureAssignments()[0].AssignedFixture.BallastInterface != null)
        {
            powerInterface = zonable.GetFixtureAssignments()[0].AssignedFixture.BallastInterface.BelridorModelNumberBase;
        }
        return powerInterface;
    }

    /// <summary>
    /// Builds a grouping key: the zones are ordered by hash code, their hash codes are concatenated
    /// into one string, and that string's hash is returned as text. Equal zone sets give equal
    /// keys, groups with no zones share one key, and since string.GetHashCode differs between
    /// processes the key only has meaning during this run.
    /// </summary>
    private string GetZone(IEnumerable<IZonable> zonables)
    {
        List<Zone> geakZones = new List<Zone>();

        if (zonables.Count() > 1)
        {
            // Null zones are dropped in both branches; a single zonable adds its zone only when it
            // has one.
            geakZones.AddRange(zonables.Select(swl => swl.AssociatedZone).Where(zone => zone != null));
        }
        else if(zonables.Any() && zonables.First().AssociatedZone != null)
        {
            geakZones.Add(zonables.First().AssociatedZone);
        }

        return string.Concat(geakZones.OrderBy(zone => zone.GetHashCode()).Select(zone => zone.GetHashCode())).GetHashCode().ToString();
    }

    /// <summary>
    /// Groups the link's zonables by controller device, then joins controller groups that produce
    /// the same GetZone key into one MergeRowData; rowOrder numbers the groups in the order GroupBy
    /// yields them.
    /// </summary>
    private List<MergeRowData> GetZoneGroupedZonables(Link link)
    {
        List<MergeRowData> orderedZonableList = new List<MergeRowData>();
        uint rowOrder = 0;

        foreach (var groupedZonables in link.GetAssignedZonablesOnLink().GroupBy(z => z.GetControllerDevice()).GroupBy(swls => GetZone(swls)))
        {
            var zonables = groupedZonables.SelectMany(g=> g.AsEnumerable());
            // Every controller must be an EnclosureDevice or the cast throws; if any has more than
            // one link node, the group is merged and its ballast count is its number of distinct
            // controllers, e.g. two controllers sharing a zone set give 2.
            if (zonables.Any(zonable => ((EnclosureDevice)zonable.GetControllerDevice()).GetLinkNodes().Count > 1))
            {
                var controllers = (uint)zonables.Select(zonable => zonable.GetControllerDevice()).Distinct().Count();
                orderedZonableList.Add(new MergeRowData(groupedZonables.Key, controllers, true, rowOrder, zonables.ToList()));
                rowOrder++;
            }
            else
            {
                // Unmerged groups start at one ballast; the row builder adds one per further
                // matching zonable.
                orderedZonableList.Add(new MergeRowData(groupedZonables.Key, 1, false, rowOrder, zonables.ToList()));
                rowOrder++;
            }
          
        }
        return orderedZonableList;
    }

    /// <summary>
    /// Read-only description of one row group: the GetZone key (kept as zoneName), starting ballast
    /// count, merge flag, order and zonables.
    /// </summary>
    private struct MergeRowData
    {
        private string zoneName;
        private uint ballastCount;
        private List<IZonable> zonables;
        private bool isMerged;
        private uint sortOrder;

        public string ZoneName
        {
            get { return zoneName; }
        }

        public uint BallastCount
        {
            get { return ballastCount; }
        }

        public List<IZonable> Zonables
        {
            get { return zonables; }
        }

        public bool IsMerged
        {
            get { return isMerged; }
        }

        public uint SortOrder
        {
            get { return sortOrder; }
        }

        public MergeRowData(string zoneName, uint ballastCount, bool isMerged, uint sortOrder, List<IZonable> zonables) : this()
        {
            this.zoneName = zoneName;
            this.ballastCount = ballastCount;
            this.zonables = zonables;
            this.isMerged = isMerged;
            this.sortOrder = sortOrder;
        }
    }

}

/// <summary>
/// Wraps a color display result so a report cell can return it as an object array; two providers
/// are equal when ReportUtilities.AreEqual accepts their arrays, and the hash comes from the
/// wrapped result.
/// </summary>
public class CellColorValueProvider : ICellValueProvider
{
    private readonly IColorDisplayValueResult colorValueResult;

    internal CellColorValueProvider(IColorDisplayValueResult result)
    {
        colorValueResult = result;
    }

    public object GetValue()
    {
        return colorValueResult.GetValueAsObjectArray();
    }

    public override bool Equals(object obj)
    {
        var other = obj as CellColorValueProvider;
        if (other == null)
        {
            return false;
        }

        // The other provider's array is read through its GetValue, so both sides are taken from
        // their results at call time.
        return ReportUtilities.AreEqual(colorValueResult.GetValueAsObjectArray(), other.GetValue());
    }

    public override int GetHashCode()
    {
        return colorValueResult.GetHashCode();
    }
}
