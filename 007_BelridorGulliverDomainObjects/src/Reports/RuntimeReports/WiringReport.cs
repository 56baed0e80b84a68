/*
 * Produces a flat DataTable for a wiring report by walking every leaf area under the root area and
 * appending rows for supported keypad stations and panel enclosures. Each reported device opens
 * with a summary row, followed by one row per output, link load or empty output, and usually a
 * subtotal row. Rows are marked with a WiringReportDataRowType plus panel and device Ids, so the
 * order of appends matters. Every row builder writes into the single returnDataTable field, which
 * Execute recreates first. Wattage totals come back as return values, so each summary row created
 * at the start of a block is filled in at its end. Spec-grade panels take their own path, which
 * adds feed, voltage, breaker and per-circuit limit data to the summary and assigns phases by row
 * position.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

/// <summary>
/// Column names shared by InitializeReturnDataTable and every row writer; each string value becomes
/// a column name in the returned table, so changing a value renames that column in the result.
/// </summary>
static class WiringReportColumns
{
    internal const string panelFullPath = "PanelFullPath";
    internal const string panelId = "PanelId";
    internal const string deviceId = "DeviceId";
    internal const string associatedLinkPath = "AssociatedLinkPath";
    internal const string interfaceAddress = "InterfaceAddress";
    internal const string dataRowState = "DataRowState";
    internal const string modelNumber = "ModelNumber";
    internal const string modelAppearance = "ModelAppearance";
    internal const string feed = "Feed";
    internal const string controllableOutputNumber = "ControllableOutputNumber";
    internal const string switchLegName = "SwitchLegName";
    internal const string zoneNumber = "ZoneNumber";
    internal const string zoneName = "ZoneName";
    internal const string loadType = "LoadType";
    internal const string fixture = "Fixture";
    internal const string loadInterface = "Interface";
    internal const string wattage = "Wattage";
    internal const string serialNum = "SerialNum";
    internal const string isModularPanel = "IsModularPanel";
    internal const string feedType = "FeedType";
    internal const string afci = "AFCI";
    internal const string voltage = "Voltage";
    internal const string fixtureWattage = "FixtureWattage";
    internal const string fixtureQuantity = "FixtureQuantity";
    internal const string interfaceQuantity = "InterfaceQuantity";
    internal const string position = "Position";
    internal const string deviceModelAppearance = "DeviceModelAppearance";
    internal const string feedCircuit = "FeedCircuit";
    internal const string isSpecGradePanel = "IsSpecGradePanel";
    internal const string maxInput = "MaxInput";
    internal const string minAIC = "MinAIC";
    internal const string maxLoadCircuit = "MaxLoad/Circuit";
    internal const string breakerSize = "BreakerSize";
    internal const string feeder = "Feeder";
    internal const string totalWattage = "TotalWattage";
    internal const string phase = "Phase";
    internal const string wattageConsumedByDevice = "TotalWattageConsumedByDevice";
}

/// <summary>
/// All working state lives in instance fields that each Execute resets, so one instance builds one
/// report at a time.
/// </summary>
internal class WiringReport : DomainObjectReportBase
{
    #region Private Member Variables
    
    /// <summary>
    /// Localized once per report instance in the report culture; FillSwitchLegData writes it to the
    /// fixture-wattage cell when a switch leg carries more than one fixture wattage.
    /// </summary>
    private readonly string mixedType =
        VisualIdManager.GetManager().GetString(I18NStringKey.Mixed, ReportUtilities.ReportCultureInfo);

    /// <summary>
    /// Target table for every Add* helper; it stays null until Execute creates it, so no helper may
    /// run before Execute.
    /// </summary>
    private DataTable returnDataTable = null;
    /// <summary>
    /// Leaf areas collected by PopulateChildLeafAreas; refilled at the start of each report run.
    /// </summary>
    private List<Area> areaList = new();

    #endregion

    #region Public Methods

    /// <summary>
    /// Recreates the table before anything else, so rows from an earlier Execute on the same
    /// instance never appear in this result; parameters are parsed before the area walk starts.
    /// </summary>
    internal override DataTable Execute(ReportTemplate reportTemplate)
    {
        // Create the return table
        returnDataTable = InitializeReturnDataTable();

        // Now parse parameters
        ParseParameters(reportTemplate);

        // The returned table is the same object as the returnDataTable field that the helpers
        // filled.
        DataTable returnTable = GetWiringReport(reportTemplate);

        return returnTable;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Gets the Wiring report data.
    /// </summary>
    /// <param name="reportTemplate">The report template.</param>
    /// <returns></returns>
    private DataTable GetWiringReport(ReportTemplate reportTemplate)
    {
        // Cleared because the field outlives a single Execute; without this a second run would
        // list every leaf area twice and duplicate all its rows.
        areaList.Clear();
        PopulateChildLeafAreas(RootArea);

        // Within each area, all keypad station rows come before all enclosure rows, and areas
        // follow the depth-first order of PopulateChildLeafAreas.
        foreach (Area area in areaList)
        {
            GetWiringDataForAllSupportedControlStationDevices(area);
            GetWiringDataForAllSupportedEnclosureDevices(area);
        }

        return returnDataTable;
    }

    /// <summary>
    /// Fills in data for all supported control station devices in area.
    /// </summary>
    /// <param name="area">The area.</param>
    private void GetWiringDataForAllSupportedControlStationDevices(Area area)
    {
        foreach (ControlStation station in area.ObservableControlStations)
        {
            // Each station contributes at most one device: the first that is a keypad-kit keypad
            // or one of the three listed station device types. Stations without such a device add
            // no rows.
            ControlStationDevice stationDevice = station.ObservableControlStationDevices.FirstOrDefault(t =>
                t.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.KeypadKitKeypad ||
                t.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType ==
                ControlStationDeviceType.KSW_ZV_241 ||
                t.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.K_AF4R ||
                t.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.K_AF4);

            if (stationDevice != null)
            {
                uint totalWattage = 0;
                DataRow zonableDataRow = null;
                int serialNumber = 1;

                // The summary row is appended before the load rows but its wattage is written
                // after the loop; this works because the DataRow is already in the table and is
                // edited in place.
                DataRow summaryDataRow = AddSummaryRow(stationDevice);

                // Every zone control UI gets a row and a serial number, whether assigned or not.
                // For three UIs with the middle one unassigned, the serials are still 1, 2, 3, and
                // row 2 is an empty placeholder.
                foreach (ZoneControlUI zoneControlUI in stationDevice.GetZoneControlUIs())
                {
                    // Only the first assigned switch leg of the zone is reported and summed; a
                    // zone with none gets the empty placeholder row, like an unassigned UI.
                    SwitchLeg switchLeg = zoneControlUI.AssignedZone?.GetAssignedSwitchLegs().FirstOrDefault();
                    if (switchLeg != null)
                    {
                        zonableDataRow = AddZonableDataRow(switchLeg, switchLeg.IsAssignedToLink);

                        // Smart loads still get a row, but they add nothing to the station total,
                        // matching the 0 W that FillSwitchLegData writes for them.
                        if (!switchLeg.IsSmartLoad)
                        {
                            SwitchLegController switchLegController = switchLeg.SwitchLegControllerAssignedTo;
                            // When the configured product type passes this check and the
                            // controller has a power booster, the load is the booster's draw at
                            // the project's most common voltage for the zone's load type,
                            // multiplied by the chain count. A missing draw counts as 0. For
                            // example, a 12.7 W draw and a chain count of 2 give 25.4, and the
                            // uint cast truncates this to 25. Otherwise the switch leg's own
                            // TotalWattage is added.
                            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
                                switchLegController.PowerBoosterModelInfo != null)
                            {
                                double? tvms = switchLegController.PowerBoosterModelInfo.LoadInterfaceInfo.GetPowerDraw(Project.Fetch().SelectedLocationMostCommonVoltage, switchLeg.AssociatedZone.LoadType, PowerUnitType.Watts);
                                if (!tvms.HasValue)
                                {
                                    tvms = 0;
                                }

                                totalWattage +=
                                    (uint)((switchLegController.PowerBoosterChainCount) * tvms);
                            }
                            else
                            {
                                totalWattage += switchLeg.TotalWattage;
                            }
                        }
                    }
                    else
                    {
                        zonableDataRow = AddEmptyDataRow(stationDevice);
                    }

                    zonableDataRow[WiringReportColumns.serialNum] = serialNumber.ToString();
                    serialNumber++;
                }

                // The subtotal is keyed by the station device Id and is added even when every UI
                // is unassigned, in which case it shows 0 W.
                AddSubTotalRow(stationDevice, totalWattage, stationDevice.Id);

                summaryDataRow[WiringReportColumns.wattage] = VisualIdManager.GetManager().GetString(I18NStringKey.WattVar, totalWattage);
            }
        }
    }

    /// <summary>
    /// Fills in data for all supported enclosure devices in area.
    /// </summary>
    /// <param name="area">The area.</param>
    private void GetWiringDataForAllSupportedEnclosureDevices(Area area)
    {
        // The enclosure type picks the layout: spec-grade panels, DIN rail panels, or all others.
        // Among the others, only enclosures holding a GRX_3DBV or one of the two listed ballast
        // device types are reported, keyed to the first such device.
        foreach (Enclosure enclosure in area.ObservableEnclosures)
        {
            if (enclosure.ModelInfo.EnclosureInfo != null &&
                enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.SPGPNL01)
            {
                AddSpecGradePanelData(enclosure);
            }
            else if (enclosure.ModelInfo.EnclosureInfo != null &&
                     enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DRPPNL01)
            {
                AddDinRailPanelAssignments(enclosure);
            }
            else
            {
                EnclosureDevice deviceForCommunication = enclosure.ObservableEnclosureDevices.FirstOrDefault(t =>
                    t.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GRX_3DBV ||
                    t.ModelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.BALLAST_LFCL ||
                    t.ModelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.GLOBALPRISMBALLAST_LFCL);

                if (deviceForCommunication != null)
                {
                    // Deferred query: Any() and the later SelectMany in
                    // AddPanelDevicesDataForSwitchLegAssignments each enumerate the assignment
                    // groups again.
                    IEnumerable<EnclosureAssignmentGroup> switchLegAssignmentGroup = enclosure.GetAssignmentGroups().Where(p => { return (p as EnclosureAssignmentGroup).AssignmentGroupType == EnclosureAssignmentGroupType.SwitchLegController; });
                    if (switchLegAssignmentGroup.Any())
                    {
                        AddPanelDevicesDataForSwitchLegAssignments(deviceForCommunication, switchLegAssignmentGroup);
                    }

                    // Only the global ballast type also reports its ballast links. An enclosure
                    // with both switch-leg assignments and such links therefore gets two blocks,
                    // each with its own summary row.
                    if (deviceForCommunication.ModelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.GLOBALPRISMBALLAST_LFCL)
                    {
                        // Keeps only link nodes this device owns whose link type is a ballast
                        // type, and maps each to its Link in link-node order. That order sets the
                        // link number shown in the model text.
                        List<Link> links = deviceForCommunication.GetLinkNodes().Where(ln => IsBallastLinkNode(ln)).Select(ln => ln.LinkAssignedTo).ToList();
                        if (links.Any())
                        {
                            AddPanelDevicesDataForLoadAssignmentsOnLink(deviceForCommunication, links);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lists every controller assignment of a spec-grade panel in device-position order, keyed to
    /// the panel's PEDD_PDM or GRX_3DBV device. Unlike the other panel paths it adds no subtotal
    /// row; per-row totals go to the TotalWattage and device-consumption columns instead. The
    /// summary row gets its header data through AddSummaryRow, which recognises the SPGPNL01
    /// enclosure.
    /// </summary>
    private void AddSpecGradePanelData(Enclosure enclosure)
    {
        EnclosureDevice pedd =
            enclosure.GetEnclosureDevices().FirstOrDefault(device =>
                device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.PEDD_PDM
                    or EnclosureDeviceType.GRX_3DBV);

        // Without such a device the whole panel is left out of the report, summary row included.
        if (pedd == null)
        {
            return;
        }

        AddSummaryRow(pedd);

        // Assignments from all groups are flattened into one list. Every entry must be a
        // SwitchLegControllerEnclosureGroupAssignment, or the casts in the sort and the loop throw
        // InvalidCastException. Sorting by DevicePosition fixes the serial numbers, and the serial
        // numbers decide the phases.
        List<object> spgpAssignmentList = enclosure.GetAssignmentGroups()
            .SelectMany<EnclosureAssignmentGroup, object>(p => p.AssignmentList).ToList();
        spgpAssignmentList.Sort((s1, s2) =>
            ((SwitchLegControllerEnclosureGroupAssignment)s1).DevicePosition.CompareTo(((SwitchLegControllerEnclosureGroupAssignment)s2).DevicePosition));

        int serialNumber = 1;
        foreach (SwitchLegControllerEnclosureGroupAssignment groupAssignment in spgpAssignmentList)
        {
            SwitchLegController switchLegController = groupAssignment.SwitchLegController;
            SwitchLeg switchLeg = switchLegController.AssignedSwitchLeg;

            DataRow zonableDataRow = null;
            if (switchLeg != null)
            {
                // The device-consumption cell holds the total utilised wattage of the controller's
                // parent, so controllers on the same device repeat the same figure. The parent
                // must be an EnclosureDevice, because the `as` cast result is used directly.
                zonableDataRow = AddZonableDataRow(switchLeg);
                zonableDataRow[WiringReportColumns.totalWattage] = switchLeg.TotalWattage.ToString();
                zonableDataRow[WiringReportColumns.wattageConsumedByDevice] = (switchLegController.BelridorParent as EnclosureDevice).GetTotalUtilizedWattage();
                zonableDataRow[WiringReportColumns.feedCircuit] = switchLegController.AssignedSwitchLeg.Feed;
            }
            else
            {
                // An unassigned controller still gets a placeholder row, a serial number and a
                // phase, so the circuits after it keep their phase positions.
                zonableDataRow = AddEmptyDataRow(pedd);
            }

            // Handling for Spec-grade panel assignment.
            zonableDataRow[WiringReportColumns.feedType] = enclosure.PowerPanelModelSolution.PowerPanelFeedType;
            zonableDataRow[WiringReportColumns.isSpecGradePanel] = true;
            AddPhaseValuesForEnclosureAssignments(enclosure.PowerPanelModelSolution.PowerPanelFeedType, serialNumber, zonableDataRow);

            zonableDataRow[WiringReportColumns.serialNum] = serialNumber.ToString();
            serialNumber++;
        }
    }

    /// <summary>
    /// Maps a 1-based serial number to a phase label by cycling through the phases of the feed
    /// type. Single phase always gets the A-N label. Two-phase alternates A-N for odd serials and
    /// B-N for even ones. Three-phase cycles A, B, C, so serials 1 to 4 give A, B, C, A. Any other
    /// feed type leaves the phase cell untouched. The default branches are never reached, because
    /// serials start at 1 and a positive remainder is always between 0 and n-1.
    /// </summary>
    private static void AddPhaseValuesForEnclosureAssignments(PowerPanelFeedType powerPanelFeedType, int serialNumber, DataRow zonableDataRow)
    {
        if (powerPanelFeedType == PowerPanelFeedType.SinglePhase)
        {
            zonableDataRow[WiringReportColumns.phase] =
                VisualIdManager.GetManager().GetString(I18NStringKey.SPGPPanelPhaseANStringText);
        }
        else if (powerPanelFeedType == PowerPanelFeedType.TwoPhase)
        {
            switch (serialNumber % 2)
            {
                case 0:
                    zonableDataRow[WiringReportColumns.phase] =
                        VisualIdManager.GetManager().GetString(I18NStringKey.SPGPPanelPhaseBNStringText);
                    break;
                case 1:
                    zonableDataRow[WiringReportColumns.phase] =
                        VisualIdManager.GetManager().GetString(I18NStringKey.SPGPPanelPhaseANStringText);
                    break;
                default:
                    break;
            }
        }
        else if (powerPanelFeedType == PowerPanelFeedType.ThreePhase)
        {
            switch (serialNumber % 3)
            {
                case 0:
                    zonableDataRow[WiringReportColumns.phase] =
                        VisualIdManager.GetManager().GetString(I18NStringKey.SPGP_ThreePhase_C);
                    break;
                case 1:
                    zonableDataRow[WiringReportColumns.phase] =
                        VisualIdManager.GetManager().GetString(I18NStringKey.SPGP_ThreePhase_A);
                    break;
                case 2:
                    zonableDataRow[WiringReportColumns.phase] =
                        VisualIdManager.GetManager().GetString(I18NStringKey.PhaseB);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Reports a DIN rail panel as one block: a summary row keyed to its first enclosure device,
    /// then each device in Position order. A device is reported either through its switch-leg
    /// controllers or through its owned ballast links. The summary wattage is the sum of the
    /// per-device and per-link subtotals.
    /// </summary>
    private void AddDinRailPanelAssignments(Enclosure enclosure)
    {
        // The DIN Rail Panel has no assignments and no devices on it. 
        // So, do not add anything. 
        if (!enclosure.GetAssignmentGroups().Any() &&
            !enclosure.ObservableEnclosureDevices.Any(ed => ed.ObservableLinkNodes.Any(ln => IsBallastLinkNode(ln))))
        {
            return;
        }

        DataRow summaryDataRow = AddSummaryRow(enclosure.ObservableEnclosureDevices[0]);
        summaryDataRow[WiringReportColumns.isModularPanel] = true;
        uint totalWattageForEnclosure = 0;
        // Ordering by Position makes block order follow slot order rather than collection order.
        foreach (EnclosureDevice device in enclosure.ObservableEnclosureDevices.OrderBy(d => d.Position))
        {
            // A device with any switch-leg controller is reported only through those controllers,
            // even if it also owns ballast links.
            if (device.GetSwitchLegControllers().Any())
            {
                totalWattageForEnclosure += AddModularPanelDeviceHavingSwitchlegControllers(device);
            }
            else
            {
                List<LinkNode> ballastLinks = device.GetLinkNodes().Where(ln => IsBallastLinkNode(ln)).ToList();
                // i counts all of the device's ballast links, including empty ones, so the link
                // number (i + 1) in the model text stays tied to link position. If the first link
                // is empty, the second is still labelled 2. Numbering restarts at 1 for each
                // device.
                for (int i = 0; i < ballastLinks.Count; i++)
                {
                    List<IZonable> zonables = ballastLinks[i].LinkAssignedTo.GetAssignedZonablesOrderByAddressOnLink().ToList();
                    if (zonables.Count > 0)
                    {
                        totalWattageForEnclosure += AddModularPanelWithLinks(i, zonables);
                    }
                }
            }
        }

        summaryDataRow[WiringReportColumns.wattage] = VisualIdManager.GetManager().GetString(I18NStringKey.WattVar, totalWattageForEnclosure);
    }

    /// <summary>
    /// True only for a link node that owns its link and whose link type is a ballast type. Both the
    /// DIN rail path and the ballast path use it to decide which links to report.
    /// </summary>
    private bool IsBallastLinkNode(LinkNode linkNode)
    {
        return linkNode.LinkNodeInfo.IsLinkOwner && (linkNode.LinkType).IsLinkTypeBallast();
    }

    /// <summary>
    /// Adds the panel devices data for switch leg assignments.
    /// </summary>
    private void AddPanelDevicesDataForSwitchLegAssignments(EnclosureDevice deviceForCommunication,
        IEnumerable<EnclosureAssignmentGroup> switchLegAssignmentsGroups)
    {
        // The summary row is keyed to the communication device but flagged as modular. Its wattage
        // is set after the loop from the per-device subtotals.
        DataRow zonableDataRow = AddSummaryRow(deviceForCommunication);
        zonableDataRow[WiringReportColumns.isModularPanel] = true;

        uint totalWattageForEnclosure = 0;
        // Sorting by DevicePosition makes each device's block appear in the order of its
        // lowest-positioned assignment.
        List<object> assignedObjects = switchLegAssignmentsGroups.SelectMany<EnclosureAssignmentGroup, object>(p => p.AssignmentList).ToList();
        assignedObjects.Sort((s1, s2) =>
            ((SwitchLegControllerEnclosureGroupAssignment)s1).DevicePosition.CompareTo(((SwitchLegControllerEnclosureGroupAssignment)s2).DevicePosition));
        // Several assignments usually point at controllers on the same device. The Id list makes
        // each device emit its rows and subtotal only once: assignments on devices 7, 7, 9 produce
        // a block for 7, then one for 9.
        List<uint> deviceIDList = new List<uint>();
        foreach (SwitchLegControllerEnclosureGroupAssignment groupAssignment in assignedObjects)
        {
            DomainDeviceBase modularPanelDevice =
                groupAssignment.SwitchLegController.BelridorParent as DomainDeviceBase;

            if (deviceIDList.Contains(modularPanelDevice.Id))
            {
                continue;
            }
            deviceIDList.Add(modularPanelDevice.Id);

            // The helper reports every switch-leg controller on the device, not only those in
            // these assignment groups, and returns the device subtotal.
            uint switchLegAssignmentsWattage =
                AddModularPanelDeviceHavingSwitchlegControllers(modularPanelDevice);

            totalWattageForEnclosure += switchLegAssignmentsWattage;
        }

        zonableDataRow[WiringReportColumns.wattage] =
            VisualIdManager.GetManager().GetString(I18NStringKey.WattVar, totalWattageForEnclosure);
    }

    /// <summary>
    /// Adds the modular panel device having switchleg controllers.
    /// </summary>
    /// <param name="modularPanelDevice">The modular panel device.</param>
    /// <returns> TotalWattage of switchLegController zonable or switchleg associated with result switchLegController </returns>
    private uint AddModularPanelDeviceHavingSwitchlegControllers(DomainDeviceBase modularPanelDevice)
    {
        // Rows follow the device's controller order. DRP CCO assignments get the Color label
        // instead of a serial number and never add wattage. Unassigned controllers on a DRP device
        // get no row at all. For example, controllers that are assigned, CCO, assigned yield
        // serials 1, Color, 2.
        int serialNumber = 1;
        uint totalWattage = 0;

        foreach (SwitchLegController switchLegController in modularPanelDevice.ObservableSwitchLegControllers)
        {
            DataRow zonableDataRow = null;

            SwitchLeg assignedSwitchLeg = switchLegController.AssignedSwitchLeg;

            if (assignedSwitchLeg != null)
            {
                zonableDataRow = AddZonableDataRow(assignedSwitchLeg);
                if (!switchLegController.IsDRPModuleCCOAssignment)
                {
                    uint switchLegAssignementWattage = GetActualTotalWattage(switchLegController, assignedSwitchLeg);
                    totalWattage += switchLegAssignementWattage;
                }
            }
            else
            {
                // On non-DRP devices an unassigned controller keeps its place with an empty row.
                if (modularPanelDevice.DeviceClassType != DeviceClass.DRP)
                {
                    zonableDataRow = AddEmptyDataRow(modularPanelDevice);
                }
            }

            // SwitchLegController for DRP CCO assignment will only have Color entry in excel sheet.
            if (zonableDataRow != null)
            {
                if (switchLegController.IsDRPModuleCCOAssignment)
                {
                    zonableDataRow[WiringReportColumns.serialNum] =
                        VisualIdManager.GetManager().GetString(I18NStringKey.WiringReport_Color);
                }
                else
                {
                    zonableDataRow[WiringReportColumns.serialNum] = serialNumber.ToString();
                    serialNumber++;
                }
            }
        }

        // A subtotal row is always added, even when the total is 0 or the device produced no rows.
        AddSubTotalRow(modularPanelDevice, totalWattage, modularPanelDevice.Id);

        return totalWattage;
    }

    /// <summary>
    /// Returns 0 for loads excluded by IsZonableHasEcoOrDaliLoadType. When the product type passes
    /// the check and the controller has a booster whose interface is not SALOSLV_TP, the result is
    /// the booster draw at the project's most common voltage times the chain count. A draw that is
    /// missing or -1 counts as 0, and a KLV interface adds the switch leg's TotalWattage. For
    /// example, a 40 W draw, chain count 2 and KLV with a 150 W switch leg give 80 + 150 = 230. All
    /// other cases use TotalWattage alone.
    /// </summary>
    private static uint GetActualTotalWattage(SwitchLegController panelDeviceSwlc, SwitchLeg assignedSwitchLeg)
    {
        uint watts = 0;

        if (IsZonableHasEcoOrDaliLoadType(assignedSwitchLeg))
        {
            return watts;
        }

        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
            panelDeviceSwlc.PowerBoosterModelInfo != null &&
            panelDeviceSwlc.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType != InterfaceType.SALOSLV_TP)
        {
            double? tvms = panelDeviceSwlc.PowerBoosterModelInfo.LoadInterfaceInfo.GetPowerDraw(Project.Fetch().SelectedLocationMostCommonVoltage, assignedSwitchLeg.LoadType, PowerUnitType.Watts);
            if (tvms is not null && tvms.Value != -1)
            {
                watts = (uint)((panelDeviceSwlc.PowerBoosterChainCount) * tvms);
            }
            // #113054 - There is circuit level power draw associated on the LowVoltage interface type. 
            // Hence we are adding the Switchleg Total Wattage to the Power booster tvm's.
            if (panelDeviceSwlc.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType == InterfaceType.KLV)
            {
                watts += assignedSwitchLeg.TotalWattage;
            }
        }
        else
        {
            watts = assignedSwitchLeg.TotalWattage;
        }

        return watts;
    }

    /// <summary>
    /// Adds the panel devices data for load assignments on link.
    /// </summary>
    private void AddPanelDevicesDataForLoadAssignmentsOnLink(EnclosureDevice deviceForCommunication, List<Link> links)
    {
        // Builds the link block for a ballast device: one summary row, then the zonable rows and a
        // subtotal for each non-empty link. The summary wattage is set to the sum of those
        // subtotals.
        DataRow zonableDataRow = AddSummaryRow(deviceForCommunication);
        zonableDataRow[WiringReportColumns.isModularPanel] = true;

        uint totalWattageForEnclosure = 0;
        // Empty links are skipped but still use up an index, so the link number passed on reflects
        // the link's place in the list.
        for (int i = 0; i < links.Count; i++)
        {
            IList<IZonable> zonables = links[i].GetAssignedZonablesOrderByAddressOnLink().ToList();
            if (zonables.Count == 0)
            {
                continue;
            }

            uint jSwitchAssignmentsWattage = AddModularPanelWithLinks(i, zonables);

            totalWattageForEnclosure += jSwitchAssignmentsWattage;
        }

        zonableDataRow[WiringReportColumns.wattage] = VisualIdManager.GetManager().GetString(
            I18NStringKey.WattVar, totalWattageForEnclosure);
    }

    /// <summary>
    /// Adds the modular panel rows for the zonables on a link.
    /// </summary>
    /// <param name="devicelinkNum">The device link number.</param>
    /// <param name="zonables">The zonables.</param>
    /// <returns> TotalWattage of zonable or switchleg associated with result zonable </returns>
    private uint AddModularPanelWithLinks(int devicelinkNum, IList<IZonable> zonables)
    {
        // All zonables are assumed to be on one link: the reporting device and the subtotal key
        // come from the first entry, which must exist. Each zonable adds the summed wattage of its
        // fixture assignments, except zonables excluded by IsZonableHasEcoOrDaliLoadType, which
        // covers every non-switch-leg zonable.
        int serialNum = 1;
        uint totalWattage = 0;
        DomainDeviceBase device = FetchEnclosureDeviceFromZonable(zonables[0]);
        // If no owner device is found, no zonable rows are written for this link.
        if (device != null)
        {
            foreach (IZonable zonable in zonables)
            {
                // linkNumber is 1-based: index 0 is shown as link 1 in the model text.
                DataRow zonableDataRow = AddZonableDataRow(zonable, true, devicelinkNum + 1);
                if (!IsZonableHasEcoOrDaliLoadType(zonable))
                {
                    totalWattage +=
                        (uint)zonable.GetFixtureAssignments().Sum(fa => fa.TotalWattage);
                }

                zonableDataRow[WiringReportColumns.serialNum] = serialNum.ToString();
                serialNum++;
            }
        }

        // The subtotal is keyed by the owner link node Id. AddZonableDataRow writes the same Id as
        // deviceId for ballast rows on enclosure devices, so each link's rows and its subtotal
        // share one key.
        AddSubTotalRow(device, totalWattage, FetchOwnerLinkNode(zonables[0]).Id);
        return totalWattage;
    }

    /// <summary>
    /// Walks from the zonable to its controller's parent device, then to that device's link node on
    /// the communications master, to the link, to the link's owning node, and finally to that
    /// node's parent device. Returns null when the link has no owner node; SingleOrDefault throws
    /// if the link has more than one.
    /// </summary>
    private DomainDeviceBase FetchEnclosureDeviceFromZonable(IZonable zonable)
    {
        DomainDeviceBase device = null;
        Link ownerLink = FetchOwnerLinkNode(zonable).LinkAssignedTo;
        LinkNode ownerLinkNode =
            ownerLink.GetAssignedLinkNodes().SingleOrDefault(p => (p as LinkNode).LinkNodeInfo.IsLinkOwner);
        if (ownerLinkNode != null)
        {
            device = ownerLinkNode.BelridorParent as DomainDeviceBase;
        }

        return device;
    }

    /// <summary>
    /// Resolves the link node through which the zonable's controller device reaches the
    /// communications master.
    /// </summary>
    private LinkNode FetchOwnerLinkNode(IZonable zonable)
    {
        return GetDevice(zonable).LinkNodeOnCommunicationsMasterDevice;
    }

    /// <summary>
    /// The device is the parent of the controller the zonable is assigned to. The `as` cast yields
    /// null when that parent is not a DomainDeviceBase.
    /// </summary>
    private DomainDeviceBase GetDevice(IZonable zonable)
    {
        return zonable.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
    }

    /// <summary>
    /// Adds the empty data row.
    /// </summary>
    private DataRow AddEmptyDataRow(DomainDeviceBase device)
    {
        // Placeholder for an output with nothing assigned. It is typed as a switch-leg data row so
        // it sits among the real rows, and every descriptive cell is blank. Enclosure devices show
        // the position-and-model text instead of the plain base model number. The phase and
        // total-wattage cells stay DBNull unless the caller sets them.
        DataRow zonableDataRow = returnDataTable.NewRow();
        zonableDataRow[WiringReportColumns.panelFullPath] = string.Empty;
        zonableDataRow[WiringReportColumns.panelId] = device.BelridorParent.Id;
        zonableDataRow[WiringReportColumns.deviceId] = device.Id;
        zonableDataRow[WiringReportColumns.associatedLinkPath] = string.Empty;
        zonableDataRow[WiringReportColumns.interfaceAddress] = string.Empty;
        zonableDataRow[WiringReportColumns.dataRowState] = WiringReportDataRowType.SwitchLegDataRow;
        zonableDataRow[WiringReportColumns.modelNumber] = device.ModelInfo.BelridorModelNumberBase;
        if (device is EnclosureDevice)
        {
            zonableDataRow[WiringReportColumns.modelNumber] =
                VisualIdManager.GetManager().GetString(I18NStringKey.StringGenerator_GlobalPrism_3_Channel_Dimmer_Ballast_String,
                    ((EnclosureDevice)device).Position,
                    device.ModelInfo.BelridorModelNumberBase);
        }

        zonableDataRow[WiringReportColumns.feed] = string.Empty;
        zonableDataRow[WiringReportColumns.controllableOutputNumber] = string.Empty;
        zonableDataRow[WiringReportColumns.switchLegName] = string.Empty;
        zonableDataRow[WiringReportColumns.zoneNumber] = string.Empty;
        zonableDataRow[WiringReportColumns.zoneName] = string.Empty;
        zonableDataRow[WiringReportColumns.loadType] = string.Empty;
        zonableDataRow[WiringReportColumns.fixture] = string.Empty;
        zonableDataRow[WiringReportColumns.loadInterface] = string.Empty;
        zonableDataRow[WiringReportColumns.wattage] = string.Empty;
        zonableDataRow[WiringReportColumns.isModularPanel] = GetIsModularPanel(device);
        zonableDataRow[WiringReportColumns.serialNum] = string.Empty;
        zonableDataRow[WiringReportColumns.feedCircuit] = string.Empty;
        zonableDataRow[WiringReportColumns.feedType] = string.Empty;
        zonableDataRow[WiringReportColumns.afci] = string.Empty;
        zonableDataRow[WiringReportColumns.voltage] = string.Empty;
        zonableDataRow[WiringReportColumns.fixtureWattage] = string.Empty;
        zonableDataRow[WiringReportColumns.fixtureQuantity] = string.Empty;
        zonableDataRow[WiringReportColumns.interfaceQuantity] = string.Empty;
        SetModelAppearanceAndPosition(device, zonableDataRow);

        zonableDataRow[WiringReportColumns.isSpecGradePanel] = false;
        returnDataTable.Rows.Add(zonableDataRow);
        return zonableDataRow;
    }

    private void SetModelAppearanceAndPosition(DomainDeviceBase device, DataRow emptyDataRow)
    {
        // Position and device appearance are filled only for RPMKits devices, and for DPMKits
        // devices on a modular DIN rail panel. Both branches cast to EnclosureDevice, so those
        // appearances must belong to enclosure devices. All other rows get empty strings.
        emptyDataRow[WiringReportColumns.position] = string.Empty;
        emptyDataRow[WiringReportColumns.deviceModelAppearance] = string.Empty;
        if (device.ModelInfo.ModelAppearance is ModelAppearanceType.RPMKits ||
            (device.ModelInfo.ModelAppearance is ModelAppearanceType.DPMKits && GetIsModularPanel(device)))
        {
            emptyDataRow[WiringReportColumns.position] = ((EnclosureDevice)device).Position;
            emptyDataRow[WiringReportColumns.deviceModelAppearance] =
                device.ModelInfo.ModelAppearance.ToString();
        }
    }

    /// <summary>
    /// Adds the sub total row.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="totalWattage">The total wattage.</param>
    /// <param name="deviceID">The device ID.</param>
    private void AddSubTotalRow(DomainDeviceBase device, uint totalWattage, uint deviceID)
    {
        // Closes a device or link block. deviceID is passed separately because link blocks use the
        // owner link node Id instead of the device Id. DRP devices get the position-and-model
        // text, which requires an EnclosureDevice. Columns not set here, such as position, phase
        // and feed circuit, stay DBNull.
        DataRow zonableDataRow = returnDataTable.NewRow();
        zonableDataRow[WiringReportColumns.panelFullPath] = string.Empty;
        zonableDataRow[WiringReportColumns.panelId] = device.BelridorParent.Id;
        zonableDataRow[WiringReportColumns.deviceId] = deviceID;
        zonableDataRow[WiringReportColumns.associatedLinkPath] = string.Empty;
        zonableDataRow[WiringReportColumns.interfaceAddress] = string.Empty;
        zonableDataRow[WiringReportColumns.dataRowState] = WiringReportDataRowType.SubTotalRow;
        if (device.DeviceClassType == DeviceClass.DRP)
        {
            zonableDataRow[WiringReportColumns.modelNumber] =
                VisualIdManager.GetManager().GetString(I18NStringKey.StringGenerator_GlobalPrism_3_Channel_Dimmer_Ballast_String,
                    ((EnclosureDevice)device).Position,
                    device.ModelInfo.BelridorModelNumberBase);
        }
        else
        {
            zonableDataRow[WiringReportColumns.modelNumber] =
                device.ModelInfo.BelridorModelNumberBase;
        }

        zonableDataRow[WiringReportColumns.feed] = string.Empty;
        zonableDataRow[WiringReportColumns.controllableOutputNumber] = string.Empty;
        zonableDataRow[WiringReportColumns.switchLegName] = string.Empty;
        zonableDataRow[WiringReportColumns.zoneNumber] = string.Empty;
        zonableDataRow[WiringReportColumns.zoneName] = string.Empty;
        zonableDataRow[WiringReportColumns.loadType] = string.Empty;
        zonableDataRow[WiringReportColumns.fixture] = string.Empty;
        zonableDataRow[WiringReportColumns.loadInterface] = string.Empty;
        zonableDataRow[WiringReportColumns.wattage] = VisualIdManager.GetManager().GetString(I18NStringKey.WattVar, totalWattage);
        zonableDataRow[WiringReportColumns.isModularPanel] = false;
        zonableDataRow[WiringReportColumns.serialNum] = string.Empty;
        zonableDataRow[WiringReportColumns.feedType] = string.Empty;
        zonableDataRow[WiringReportColumns.afci] = string.Empty;
        zonableDataRow[WiringReportColumns.voltage] = string.Empty;
        zonableDataRow[WiringReportColumns.fixtureWattage] = string.Empty;
        zonableDataRow[WiringReportColumns.fixtureQuantity] = string.Empty;
        zonableDataRow[WiringReportColumns.interfaceQuantity] = string.Empty;
        zonableDataRow[WiringReportColumns.isSpecGradePanel] = false;

        returnDataTable.Rows.Add(zonableDataRow);
    }

    /// <summary>
    /// Adds the zonable data row.
    /// </summary>
    private DataRow AddZonableDataRow(IZonable zonable, bool isSwitchLegAssignedtoBallast = false, int linkNumber = 0)
    {
        // For ballast links, the reported device is the link's owning device; otherwise it is the
        // device holding the zonable's controller. Either way the device must resolve, because its
        // parent Id is read unconditionally below.
        DomainDeviceBase device = null;
        if (isSwitchLegAssignedtoBallast)
        {
            device = FetchEnclosureDeviceFromZonable(zonable);
        }
        else
        {
            device = GetDevice(zonable);
        }

        DataRow zonableDataRow = returnDataTable.NewRow();

        // Switch legs get full electrical data from FillSwitchLegData. Emitters get only a load
        // type and a fixed 0 W. Any other zonable leaves those cells DBNull.
        if (zonable is SwitchLeg)
        {
            FillSwitchLegData(zonableDataRow, zonable as SwitchLeg, device);
        }
        else if (zonable is Emitter)
        {
            zonableDataRow[WiringReportColumns.loadType] = BelridorEnum.GetValueString(
                    ((Emitter)zonable).LoadType, TextFlavor.CbusReportView, ReportUtilities.ReportCultureInfo);
            zonableDataRow[WiringReportColumns.wattage] = VisualIdManager.GetManager().GetString(I18NStringKey.WattVar, 0);
        }

        zonableDataRow[WiringReportColumns.panelFullPath] =
            string.Empty;
        zonableDataRow[WiringReportColumns.panelId] = device.BelridorParent.Id;

        // On the ballast path with an enclosure device, deviceId is the owner link node Id,
        // matching the subtotal key written by AddModularPanelWithLinks.
        if (isSwitchLegAssignedtoBallast && device is EnclosureDevice)
        {
            zonableDataRow[WiringReportColumns.deviceId] = FetchOwnerLinkNode(zonable).Id;
        }
        else
        {
            zonableDataRow[WiringReportColumns.deviceId] = device.Id;
        }
        zonableDataRow[WiringReportColumns.associatedLinkPath] = string.Empty;
        zonableDataRow[WiringReportColumns.interfaceAddress] = string.Empty;
        zonableDataRow[WiringReportColumns.dataRowState] = WiringReportDataRowType.SwitchLegDataRow;
        zonableDataRow[WiringReportColumns.modelNumber] = device.ModelInfo.BelridorModelNumberBase;
        // DRP ballast rows combine the position-and-model text with the link text for linkNumber.
        // Ballast rows on other enclosures show only the link text. Non-ballast rows on enclosure
        // devices show the position-and-model text. All other devices keep the base model number.
        if (device is EnclosureDevice)
        {
            if (isSwitchLegAssignedtoBallast)
            {
                if (device.BelridorParent is Enclosure enclosure && enclosure.ModelInfo.EnclosureInfo != null &&
                    enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DRPPNL01)
                {
                    zonableDataRow[WiringReportColumns.modelNumber] =
                        VisualIdManager.GetManager().GetString(
                            I18NStringKey.StringGenerator_GlobalPrism_3_Channel_Dimmer_Ballast_String,
                            ((EnclosureDevice)device).Position, device.ModelInfo.BelridorModelNumberBase) + " " +
                        VisualIdManager.GetManager().GetString(
                            I18NStringKey.StringGenerator_GlobalPrism_Switch_Leg_lithstandGPBallast_String,
                            linkNumber);
                }
                else
                {
                    zonableDataRow[WiringReportColumns.modelNumber] =
                        VisualIdManager.GetManager().GetString(
                            I18NStringKey.StringGenerator_GlobalPrism_Switch_Leg_lithstandGPBallast_String,
                            linkNumber);
                }

            }
            else
            {
                zonableDataRow[WiringReportColumns.modelNumber] =
                        VisualIdManager.GetManager().GetString(
                            I18NStringKey.StringGenerator_GlobalPrism_3_Channel_Dimmer_Ballast_String,
                            ((EnclosureDevice)device).Position, device.ModelInfo.BelridorModelNumberBase);
            }
        }

        zonableDataRow[WiringReportColumns.switchLegName] = zonable.Name;
        // Zone number and name are written only when a zone is associated; otherwise those cells
        // stay DBNull.
        if (zonable.AssociatedZone != null)
        {
            zonableDataRow[WiringReportColumns.zoneNumber] = zonable.AssociatedZone.ZoneNumber;
            zonableDataRow[WiringReportColumns.zoneName] = zonable.AssociatedZone.Path.FullPathWithoutRootAreaAndProcessorSystemName;
        }

        // Only the first associated fixture is shown, and First() requires at least one. A fixture
        // that is not user defined is shown with the localized non-dimmable label instead of its
        // name.
        Fixture fixture = zonable.GetAssociatedFixtures().First();

        zonableDataRow[WiringReportColumns.fixture] = fixture.Name;
        if (!fixture.IsUserDefined)
        {
            zonableDataRow[WiringReportColumns.fixture] =
                VisualIdManager.GetManager().GetString(I18NStringKey.NonDimmable);
        }

        zonableDataRow[WiringReportColumns.isModularPanel] = GetIsModularPanel(device);
        zonableDataRow[WiringReportColumns.serialNum] = string.Empty;

        SetModelAppearanceAndPosition(device, zonableDataRow);
        zonableDataRow[WiringReportColumns.isSpecGradePanel] = false;
        returnDataTable.Rows.Add(zonableDataRow);
        return zonableDataRow;
    }

    /// <summary>
    /// Fills the switch leg data.
    /// </summary>
    private void FillSwitchLegData(DataRow switchLegDataRow, SwitchLeg switchleg, DomainDeviceBase device)
    {
        // Maps the AFCI flag to one of two localized strings in the report culture; the map is
        // rebuilt on every call.
        Dictionary<bool, string> booleanTranslation = new Dictionary<bool, string>();
        booleanTranslation.Add(false, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PhysLayout_NoAdvancedDimming, ReportUtilities.ReportCultureInfo));
        booleanTranslation.Add(true, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PhysLayout_withAdvancedDimming, ReportUtilities.ReportCultureInfo));

        // The interface and interface-quantity cells are filled only when the controller has a
        // power booster; otherwise they stay DBNull on zonable rows.
        if (switchleg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo != null)
        {
            // GetString() will return with (N) extension
            // Remove it for TVM report, so that it wont cause issues with the LA-4RSHPS and its mix of SMG2RB and SMG3RM boosters
            string modelNumber = switchleg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo.BelridorModelNumberBase;

            // For enclosures that are not spec-grade and have a SALOSLV_TP booster, the model text
            // is extended with a localized separator and the TVM count from PowerPanelCalculator
            // for this panel position and output. A localized row label and a row number follow.
            // Even output numbers give row 2 and odd ones row 1, so outputs 3 and 4 land in rows 1
            // and 2.
            if (device.BelridorParent is Enclosure enclosure && enclosure.ModelInfo.EnclosureInfo != null
                                                           && enclosure.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.SPGPNL01
                                                           && switchleg.SwitchLegControllerAssignedTo.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType ==
                                                           InterfaceType.SALOSLV_TP)
            {
                // The variable named panelId holds the enclosure device's Position, converted to
                // int.
                var panelId = Convert.ToInt32(((EnclosureDevice)switchleg.ZonableControllerAssignedTo.BelridorParent).Position);
                var areaCount = PowerPanelCalculator.GetTVMCountForPanel((uint)panelId, switchleg.SwitchLegControllerAssignedTo.OutputNumber);
                var tvmRow = switchleg.SwitchLegControllerAssignedTo.OutputNumber % 2 == 0 ? 2 : 1;
                modelNumber = modelNumber + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.TimeBlockDashText) + areaCount + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DigitalControlChart_Row) + tvmRow;
            }

            switchLegDataRow[WiringReportColumns.loadInterface] = modelNumber;

            switchLegDataRow[WiringReportColumns.interfaceQuantity] =
                switchleg.SwitchLegControllerAssignedTo.PowerBoosterChainCount;
        }

        switchLegDataRow[WiringReportColumns.afci] = booleanTranslation[switchleg.AFCI];
        // The feedType cell gets the switch leg's emergency mode type here; the spec-grade path
        // later overwrites it with the panel feed type.
        switchLegDataRow[WiringReportColumns.feedType] = switchleg.EmergencyModeType;
        switchLegDataRow[WiringReportColumns.loadType] = BelridorEnum.GetValueString(switchleg.LoadType, TextFlavor.CbusReportView, ReportUtilities.ReportCultureInfo);
        switchLegDataRow[WiringReportColumns.feed] = switchleg.Feed;
        switchLegDataRow[WiringReportColumns.controllableOutputNumber] = switchleg.ControllableOutputNumber;

        // Smart loads show 0 W, consistent with the keypad path leaving them out of its total.
        if (switchleg.IsSmartLoad)
        {
            switchLegDataRow[WiringReportColumns.wattage] = VisualIdManager.GetManager().GetString(I18NStringKey.WattVar, 0);
        }
        else
        {
            switchLegDataRow[WiringReportColumns.wattage] = VisualIdManager.GetManager().GetString(I18NStringKey.WattVar, switchleg.TotalWattage);
        }

        switchLegDataRow[WiringReportColumns.voltage] =
            BelridorEnum.GetValueString(switchleg.Voltage, typeof(I18NInformationAttribute), null);

        // More than one fixture wattage shows the localized mixed label; exactly one shows that
        // value. Wattage[0] requires at least one entry.
        if (switchleg.Wattage.Count > 1)
        {
            switchLegDataRow[WiringReportColumns.fixtureWattage] = mixedType;
        }
        else
        {
            switchLegDataRow[WiringReportColumns.fixtureWattage] = switchleg.Wattage[0].ToString();
        }

        switchLegDataRow[WiringReportColumns.fixtureQuantity] = switchleg.TotalFixtureQuantity.ToString();
    }

    /// <summary>
    /// Adds the summary row to indicate the device panel name and address, etc.
    /// </summary>
    private DataRow AddSummaryRow(DomainDeviceBase device)
    {
        // Opens a device block with the link description, interface address, panel path and panel
        // Id. The model number defaults to the device's own. Ordinary enclosures replace it with
        // the enclosure's model, and spec-grade panels with the power-panel solution model.
        bool isSpecGradePanelDevice = false;
        DataRow summaryDataRow = returnDataTable.NewRow();
        summaryDataRow[WiringReportColumns.associatedLinkPath] =
            GetAssociatedLinkDescription(device);
        summaryDataRow[WiringReportColumns.interfaceAddress] = GetInterfaceAddressString(device);
        // The parent must be a ProjectDomainObjectBase, because its path is read through the `as`
        // cast result.
        summaryDataRow[WiringReportColumns.panelFullPath] =
            (device.BelridorParent as ProjectDomainObjectBase).Path.FullPathWithoutRootAreaAndProcessorSystemName;
        summaryDataRow[WiringReportColumns.panelId] = device.BelridorParent.Id;
        summaryDataRow[WiringReportColumns.modelNumber] = device.ModelInfo.BelridorModelNumberBase;
        summaryDataRow[WiringReportColumns.modelAppearance] = default(ModelAppearanceType.PNLKits);
        if (device.BelridorParent is Enclosure)
        {
            Enclosure enclosure = device.BelridorParent as Enclosure;
            if (enclosure.ModelInfo.EnclosureInfo != null &&
                enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.SPGPNL01)
            {
                isSpecGradePanelDevice = true;
                AddHeaderDataForSpecGradePanel(summaryDataRow, enclosure);
            }
            else
            {
                summaryDataRow[WiringReportColumns.modelNumber] = enclosure.ModelInfo.BelridorModelNumberBase;
            }

            // Model appearance is overwritten only when the enclosure's appearance is a PNLKits
            // value; otherwise the default is kept.
            if (enclosure.ModelInfo.ModelAppearance is ModelAppearanceType.PNLKits)
            {
                summaryDataRow[WiringReportColumns.modelAppearance] = enclosure.ModelInfo.ModelAppearance;
            }
        }

        summaryDataRow[WiringReportColumns.dataRowState] = WiringReportDataRowType.PanelSummaryDataRow;
        summaryDataRow[WiringReportColumns.deviceId] = device.Id;
        summaryDataRow[WiringReportColumns.controllableOutputNumber] = string.Empty;
        summaryDataRow[WiringReportColumns.switchLegName] = string.Empty;
        summaryDataRow[WiringReportColumns.zoneNumber] = string.Empty;
        summaryDataRow[WiringReportColumns.zoneName] = string.Empty;
        summaryDataRow[WiringReportColumns.loadType] = string.Empty;
        summaryDataRow[WiringReportColumns.fixture] = string.Empty;
        summaryDataRow[WiringReportColumns.loadInterface] = string.Empty;
        summaryDataRow[WiringReportColumns.wattage] = string.Empty;
        summaryDataRow[WiringReportColumns.isModularPanel] = false;
        summaryDataRow[WiringReportColumns.serialNum] = string.Empty;
        summaryDataRow[WiringReportColumns.afci] = string.Empty;
        summaryDataRow[WiringReportColumns.fixtureWattage] = string.Empty;
        summaryDataRow[WiringReportColumns.fixtureQuantity] = string.Empty;
        summaryDataRow[WiringReportColumns.interfaceQuantity] = string.Empty;
        summaryDataRow[WiringReportColumns.phase] = string.Empty;
        summaryDataRow[WiringReportColumns.totalWattage] = string.Empty;
        summaryDataRow[WiringReportColumns.wattageConsumedByDevice] = string.Empty;
        // AddHeaderDataForSpecGradePanel has already set these header cells for spec-grade panels.
        // Blanking them only for other devices keeps those values.
        if (!isSpecGradePanelDevice)
        {
            summaryDataRow[WiringReportColumns.isSpecGradePanel] = false;
            summaryDataRow[WiringReportColumns.feedType] = string.Empty;
            summaryDataRow[WiringReportColumns.maxInput] = string.Empty;
            summaryDataRow[WiringReportColumns.minAIC] = string.Empty;
            summaryDataRow[WiringReportColumns.voltage] = string.Empty;
            summaryDataRow[WiringReportColumns.breakerSize] = string.Empty;
            summaryDataRow[WiringReportColumns.feed] = string.Empty;
            summaryDataRow[WiringReportColumns.feeder] = string.Empty;
            summaryDataRow[WiringReportColumns.maxLoadCircuit] = string.Empty;
        }

        returnDataTable.Rows.Add(summaryDataRow);
        return summaryDataRow;
    }

    /// <summary>
    /// Fills the spec-grade header cells from the enclosure's power-panel solution. MinAIC is a
    /// fixed literal. Voltage is the numeric value of the supported voltage followed by the
    /// localized VAC label. Breaker size is followed by the localized text for the
    /// SPGP_ThreePhase_A key.
    /// </summary>
    private static void AddHeaderDataForSpecGradePanel(DataRow headerRow, Enclosure enclosure)
    {
        headerRow[WiringReportColumns.isSpecGradePanel] = true;
        headerRow[WiringReportColumns.modelNumber] = enclosure.PowerPanelModelSolution.ModelNumber;
        headerRow[WiringReportColumns.feedType] = enclosure.PowerPanelModelSolution.PowerPanelFeedType;
        headerRow[WiringReportColumns.maxInput] = enclosure.PowerPanelModelSolution.InputFeed;
        headerRow[WiringReportColumns.minAIC] = "10kAIC";
        headerRow[WiringReportColumns.voltage] =
            (((VoltageTypes)enclosure.PowerPanelModelSolution.SupportedVoltage).GetValue()).ToString() +
            VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ReportTitle_VoltageVac);
        headerRow[WiringReportColumns.breakerSize] =
            enclosure.PowerPanelModelSolution.BreakerSize +
            VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SPGP_ThreePhase_A);
        headerRow[WiringReportColumns.feed] = BelridorEnum.GetValueString(enclosure.PowerPanelModelSolution.PowerPanelFeed);
        headerRow[WiringReportColumns.feeder] = enclosure.Feeder;

        // The per-circuit limit is the smaller of two figures. One is the largest MaximumPower
        // among the SPGP_KPS01 device's first controller-info lookups, for any voltage the panel
        // supports. The other is voltage value × breaker size × country load-circuit rating / 100.
        // For example, 120, 20 and a rating of 80 give 1920; with a lookup maximum of 2000, 1920
        // is written with the localized VA label. First() requires such a device and Max requires
        // at least one matching lookup.
        List<PowerLookupInfo> voltageSpecificLookups = new();

        var pceDevice = enclosure.GetEnclosureDevices().First(device =>
            device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SPGP_KPS01);
        var spgpLookUp = pceDevice.ModelInfo.SwitchLegControllerInfoList[0].PowerLookupInfos.Count;
        for (var i = 0; i < spgpLookUp; i++)
        {
            if (enclosure.PowerPanelModelSolution.VoltagesSupportedByPowerPanel
                .Contains((int)pceDevice.ModelInfo.SwitchLegControllerInfoList[0].PowerLookupInfos[i].VoltageTypes))
            {
                voltageSpecificLookups.Add(pceDevice.ModelInfo.SwitchLegControllerInfoList[0].PowerLookupInfos[i]);
            }
        }

        var maxPowerForVoltage = voltageSpecificLookups.Max(powerLookUpInfo => powerLookUpInfo.MaximumPower);
        LocationCountryInfo countryInfo = Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo;
        var maxPowerPermittedForPanel = (((VoltageTypes)enclosure.PowerPanelModelSolution.SupportedVoltage).GetValue() * enclosure.PowerPanelModelSolution.BreakerSize) *
                                        ((Convert.ToDouble(countryInfo.LoadCircuitRating)) / 100);
        var maxWattage = maxPowerForVoltage < maxPowerPermittedForPanel ? maxPowerForVoltage : maxPowerPermittedForPanel;
        headerRow[WiringReportColumns.maxLoadCircuit] = string.Format("{0}{1}", maxWattage.ToString(),
            VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ReportTitle_VoltAmpsTotal));
    }

    /// <summary>
    /// Returns an empty string unless the device's link has an owner node located under a
    /// processor. The label is the localized link name followed by the link node number in decimal;
    /// Convert.ToByte throws OverflowException above 255. The label is then formatted together with
    /// the processor's path.
    /// </summary>
    private string GetAssociatedLinkDescription(DomainDeviceBase device)
    {
        string linkDescription = string.Empty;

        Link link = GetAssignedLink(device);
        if (link != null)
        {
            LinkNode ownerLinkNode = link.GetOwnerLinkNode();
            if (ownerLinkNode != null)
            {
                Processor processor =
                    ownerLinkNode.GetAncestorObject(ObjectType.Processor) as Processor;
                if (processor != null)
                {
                    string linkNodeLabel =
                        VisualIdManager.GetManager().GetString(I18NStringKey.LinkName);
                    linkNodeLabel += Convert.ToByte(ownerLinkNode.LinkNodeInfo.LinkNodeInfoNumber).ToString();

                    linkDescription = VisualIdManager.GetManager().GetString(
                        I18NStringKey.DigitalAssignments_LinkDescriptionString,
                        processor.Path.FullPathWithoutRootAreaAndProcessorSystemName,
                        linkNodeLabel);
                }
            }
        }

        return linkDescription;
    }

    /// <summary>
    /// For PNLKits enclosures, the link comes from the enclosure device at the position equal to
    /// the kit's number of DPMs: with 2 DPMs, the device at position 2. If no device is there, the
    /// result is null. All other devices use their own link to the communications master.
    /// </summary>
    private Link GetAssignedLink(DomainDeviceBase device)
    {
        Link assignedLink = null;

        if (device.GetAncestorObject(ObjectType.Enclosure) is Enclosure enclosure &&
            enclosure.ModelAppearance is ModelAppearanceType.PNLKits)
        {
            DomainDeviceBase deviceUsedForCommunications =
                enclosure.GetEnclosureDeviceAtPosition((uint)((ModelAppearanceType.PNLKits)enclosure.ModelAppearance)
                    .NumberOfDPMs());
            if (deviceUsedForCommunications != null)
            {
                assignedLink = deviceUsedForCommunications.LinkToCommunicationsMasterDevice;
            }
        }
        else
        {
            assignedLink = device.LinkToCommunicationsMasterDevice;
        }

        return assignedLink;
    }

    /// <summary>
    /// Only devices in a DRPPNL01 enclosure can be modular; everything else, including a null
    /// device, reports false.
    /// </summary>
    private bool GetIsModularPanel(DomainDeviceBase device)
    {
        bool isModularPanel = false;
        if (device != null && device.BelridorParent is Enclosure enclosure && enclosure.ModelInfo.EnclosureInfo != null &&
            enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DRPPNL01)
        {
            isModularPanel = enclosure.IsModularPanel;
        }

        return isModularPanel;
    }

    /// <summary>
    /// DRPPNL01 and GRX_A4R enclosures always show the localized Native label. Otherwise, when a
    /// communications link exists, an enclosure device with an address shows the address minus 1 in
    /// uppercase hex (address 11 gives "A", 17 gives "10"). Other devices show their serial number
    /// as eight hex digits. Without a link or link node the result is an empty string.
    /// </summary>
    private string GetInterfaceAddressString(DomainDeviceBase device)
    {
        string interfaceAddressString = string.Empty;

        if ((device.BelridorParent is Enclosure enclosure && enclosure.ModelInfo != null &&
             enclosure.ModelInfo.EnclosureInfo != null &&
             (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DRPPNL01 ||
              enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.GRX_A4R)))
        {
            return VisualIdManager.GetManager().GetString(I18NStringKey.Native);
        }

        if (device.LinkToCommunicationsMasterDevice != null)
        {
            LinkNode linkNodeOnDevice = device.LinkNodeToCommunicationsMasterDevice;
            if (linkNodeOnDevice != null)
            {
                if (device is EnclosureDevice && linkNodeOnDevice.AddressOnLink != null)
                {
                    interfaceAddressString = ((uint)linkNodeOnDevice.AddressOnLink - 1).ToString("X1");
                }
                else
                {
                    interfaceAddressString = ConvertUIntToHexDecimalString(device.SerialNumber);
                }
            }
        }

        return interfaceAddressString;
    }

    /// <summary>
    /// Zero returns an empty string; any other serial is padded to eight uppercase hex digits, so
    /// 255 becomes "000000FF".
    /// </summary>
    private string ConvertUIntToHexDecimalString(uint serialNumber)
    {
        string serialNumberString = string.Empty;
        string HEX_DOUBLE_FORMAT = "X8";
        if (serialNumber != 0)
        {
            serialNumberString = serialNumber.ToString(HEX_DOUBLE_FORMAT);
        }

        return serialNumberString;
    }

    /// <summary>
    /// Initializes the return data table.
    /// </summary>
    private static DataTable InitializeReturnDataTable()
    {
        // Defines every column a helper writes, and each constant in WiringReportColumns needs a
        // column here, since a DataRow indexer throws for an unknown column name. Cells a helper
        // skips hold DBNull. The Id columns are typed int while the code assigns uint Ids, so
        // values are converted to the column type on assignment.
        DataTable returnTable = new DataTable();
        returnTable.Columns.Add(WiringReportColumns.panelFullPath, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.panelId, typeof(int));
        returnTable.Columns.Add(WiringReportColumns.deviceId, typeof(int));
        returnTable.Columns.Add(WiringReportColumns.associatedLinkPath, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.interfaceAddress, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.dataRowState, typeof(WiringReportDataRowType));
        returnTable.Columns.Add(WiringReportColumns.modelNumber, typeof(string));
        // Typed by the PNLKits appearance type; AddSummaryRow writes either that type's default or
        // the enclosure's PNLKits value.
        returnTable.Columns.Add(WiringReportColumns.modelAppearance, typeof(ModelAppearanceType.PNLKits));
        returnTable.Columns.Add(WiringReportColumns.feed, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.controllableOutputNumber, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.switchLegName, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.zoneNumber, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.zoneName, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.loadType, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.fixture, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.loadInterface, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.wattage, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.serialNum, typeof(String));
        returnTable.Columns.Add(WiringReportColumns.isModularPanel, typeof(bool));
        returnTable.Columns.Add(WiringReportColumns.feedCircuit, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.feedType, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.afci, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.voltage, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.fixtureWattage, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.fixtureQuantity, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.interfaceQuantity, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.position, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.deviceModelAppearance, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.isSpecGradePanel, typeof(bool));
        returnTable.Columns.Add(WiringReportColumns.maxInput, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.minAIC, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.maxLoadCircuit, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.breakerSize, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.feeder, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.totalWattage, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.wattageConsumedByDevice, typeof(string));
        returnTable.Columns.Add(WiringReportColumns.phase, typeof(string));
        return returnTable;
    }

    /// <summary>
    /// Depth-first walk that appends leaves in child order. The area passed in is never added
    /// itself, even when it is a leaf.
    /// </summary>
    private void PopulateChildLeafAreas(Area rootArea)
    {
        foreach (Area area in rootArea.GetAreas())
        {
            if (area.IsLeaf)
            {
                areaList.Add(area);
            }
            else
            {
                PopulateChildLeafAreas(area);
            }
        }
    }

    /// <summary>
    /// True for every zonable that is not a SwitchLeg, null included, and for switch legs whose
    /// load type passes the DaliOrTSeries or EcoSystem check. Callers count such zonables as 0 W.
    /// </summary>
    private static bool IsZonableHasEcoOrDaliLoadType(IZonable zonable)
    {
        return !(zonable is SwitchLeg) || zonable != null && (((SwitchLeg)zonable).LoadType.IsDaliOrTSeries() ||
               ((SwitchLeg)zonable).LoadType.IsEcoSystem());
    }

    #endregion
}
