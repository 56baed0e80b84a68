/*
 * Builds the on-page wiring that links devices and loads sitting in different sections of one
 * letter-size page. AddConnectionsToDifferentSection picks the wires whose destination column
 * falls in the second or third section. It passes them to AddConnectionsToNextSection, which sorts
 * them by kind (triac zones, ballast zones, sensors, setup kits, processor links, companion links
 * and QS links). Each wire is turned into a positioned reference line and added to the page.
 * AddEcoLinks then attaches a loop-number legend to ballast and QS link lines when the source is
 * an enclosure sensor or a GRAFIK Eye. The Decorate helpers compute the wire's points from grid
 * columns and attach localized "To Page"/"From Page" texts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

public static partial class LetterSizeConnectionHelper
{
    /// <summary>
    /// Sets a loop-number WireLegend on a line that must already be a
    /// ConnectionLinePhysicalPointsDecorator, because its first point is the anchor for the label.
    /// Only one of the two branches below applies to a given line; when neither matches, the line
    /// is left unchanged.
    /// </summary>
    private static void AddEcoLinks(IConnectionLine decoratedConnectionLine)
    {
        // Both casts yield null unless the source has that type, so the null checks below decide
        // which branch runs.
        var sensor = decoratedConnectionLine.FromSource as IOneLineESN;
        var _grafikEye = decoratedConnectionLine.FromSource as IOneLineGrafikEye;
        if (decoratedConnectionLine.ToDestination != null && (decoratedConnectionLine.ToDestination.OneLineItemType == OneLineItemType.IRZone || decoratedConnectionLine.ToDestination.OneLineItemType == OneLineItemType.VLTZone))
        {
            // Only MAXIMUS, MAXIMUSIIEC and DALI enclosures wired to an IR or VLT zone get a
            // numbered loop label here.
            if (sensor != null && (sensor.ESNType == EnclosureDeviceType.MAXIMUS || (sensor.ESNType == EnclosureDeviceType.MAXIMUSIIEC || sensor.ESNType.IsDALIDevice())))
            {
                WireLegend wireLegend = new WireLegend();
                wireLegend.WireLegendType = WireLegendType.LoopNumber;
                var loopIndex = 0;
                var currentZone = decoratedConnectionLine.ToDestination as IOneLineZone;
                var switchLeg = decoratedConnectionLine.ToDestination as IOneLineSwitchLeg;
                // A wire that ends on a switch leg is matched through the zone that owns the leg.
                if (currentZone == null && switchLeg != null)
                {
                    currentZone = switchLeg.Parent as IOneLineZone;
                }
                if (currentZone != null && sensor.EnclosureLoops.Count > 0)
                {
                    foreach (var enclosureLoop in sensor.EnclosureLoops)
                    {
                        foreach (var zone in enclosureLoop.Zones)
                        {
                            // A label is placed only when the destination zone is the first zone
                            // of a loop. For example, with loops [A, B] and [C], zone C gives
                            // "Loop 2", zone A gives "Loop 1", and zone B gives no label.
                            if (zone.ID == currentZone.ID && enclosureLoop.Zones.IndexOf(zone) == 0)
                            {
                                loopIndex = sensor.EnclosureLoops.IndexOf(enclosureLoop) + 1;
                                wireLegend.Description = $"Loop {loopIndex}";
                                var physicalPointOnReferenceWire = ((ConnectionLinePhysicalPointsDecorator)decoratedConnectionLine).Points[0];
                                wireLegend.Location = physicalPointOnReferenceWire;
                                // Loops 1 and 2 are shifted away from the wire start, and modular
                                // panels use the non-US vertical offset for loop 1. Loop numbers
                                // from 3 up keep the raw first point of the wire.
                                if (loopIndex == 1)
                                {
                                    wireLegend.Location = new Point(physicalPointOnReferenceWire.X + OneLineDrawingConstants.LoopNumberBlockXOffset, physicalPointOnReferenceWire.Y + (sensor.IsModularPanel ? OneLineDrawingConstants.LoopNumberBlockFirstLinkYOffsetForNonUS : OneLineDrawingConstants.LoopNumberBlockFirstLinkYOffset));
                                }
                                else if (loopIndex == 2)
                                {
                                    wireLegend.Location = new Point(physicalPointOnReferenceWire.X + OneLineDrawingConstants.LoopNumberBlockXOffset, physicalPointOnReferenceWire.Y + OneLineDrawingConstants.LoopNumberBlockSecondLinkYOffset);
                                }
                                ((ConnectionLinePhysicalPointsDecorator)decoratedConnectionLine).WireLegend = wireLegend;
                                // The break leaves only the inner scan of this loop's zones; later
                                // loops are still examined.
                                break;
                            }
                        }
                    }
                }
                // Once a matching sensor feeds an IR/VLT zone, the GRAFIK Eye branch is skipped
                // even if no legend was set.
                return;
            }
        }

        // A GRAFIK Eye line gets a fixed "Loop 1" label, and only on the wire that leads to its
        // first ballast zone or that zone's first switch leg.
        if (decoratedConnectionLine.ToDestination != null && _grafikEye != null)
        {
            var ballastZone = decoratedConnectionLine.ToDestination as IOneLineBallastZone;
            var ballastInterface = decoratedConnectionLine.ToDestination as IOneLineBallastInterface;
            if (ballastZone != null || ballastInterface != null)
            {
                WireLegend wireLegend = new WireLegend();
                wireLegend.WireLegendType = WireLegendType.LoopNumber;
                var loopIndex = 1;
                wireLegend.Description = $"Loop {loopIndex}";
                var physicalPointOnReferenceWire = ((ConnectionLinePhysicalPointsDecorator)decoratedConnectionLine).Points[0];
                // The label sits at the QSG offset from the first point, whichever destination
                // kind the wire has.
                wireLegend.Location = new Point(physicalPointOnReferenceWire.X + OneLineDrawingConstants.LoopNumberBlockXOffset, physicalPointOnReferenceWire.Y + OneLineDrawingConstants.QSGLoopNumberBlockSecondLinkYOffset);

                if (ballastZone != null)
                {
                    // Only ballast zones with at least one switch leg assigned to a link are
                    // labelled. Others fall through to the interface check.
                    if (ballastZone.ChildSwitchLegs.Any(switchleg => switchleg.IsAssignedToLink))
                    {
                        // "First" means the first IOneLineBallastZone in the GRAFIK Eye's Zones
                        // order, compared by reference.
                        var ballast = _grafikEye.Zones.FirstOrDefault(zone => zone is IOneLineBallastZone);
                        if (ballast != null && ballast == ballastZone)
                        {
                            ((ConnectionLinePhysicalPointsDecorator)decoratedConnectionLine).WireLegend = wireLegend;
                        }
                        // The return keeps the interface check from also running for this wire.
                        return;
                    }
                }
                if (ballastInterface != null)
                {
                    // A ballast interface qualifies only through a parent switch leg that is
                    // assigned to a link.
                    if (ballastInterface.Parent is IOneLineSwitchLeg switchLeg && switchLeg.IsAssignedToLink)
                    {
                        var ballast = _grafikEye.Zones.FirstOrDefault(zone => zone is IOneLineBallastZone);
                        // This requires both the first ballast zone and its first child switch
                        // leg, so at most one interface wire per GRAFIK Eye is labelled.
                        if (ballast != null && ballast == switchLeg.Parent as IOneLineZone && ballast.ChildSwitchLegs[0] == switchLeg)
                        {
                            ((ConnectionLinePhysicalPointsDecorator)decoratedConnectionLine).WireLegend = wireLegend;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Section keys are zero-based: key 1 is the second section and key 2 the third. Wires ending
    /// in the first section are not handled here, and neither are those beyond the third section.
    /// </summary>
    private static void AddConnectionsToDifferentSection(IEnumerable<IConnectionLine> connectionsWithInPageToDifferentSections, ReadOnlyCollection<IPage> pageList, IPage page, Dictionary<IOneLineSensor, int> multiGangIRSensors)
    {
        PageSection section = null;
        page.Sections.TryGetValue(1, out section);
        if (page.Sections.TryGetValue(1, out section))
        {
            var columnIndexesFromGridForSecondSection = section.ColumnIndexesFromGrid;
            // The filter is lazy and re-runs each time a callee enumerates it. ToCell.Value throws
            // if a wire has no destination cell.
            var connectionsWithDestinationInSecondSection = connectionsWithInPageToDifferentSections.Where(cl => columnIndexesFromGridForSecondSection != null && columnIndexesFromGridForSecondSection.Contains(cl.ToCell.Value));
            // The to-next-section pass gets the one-based number of the target section. The
            // from-previous-section pass gets the number of the section before it.
            AddConnectionsToNextSection(connectionsWithDestinationInSecondSection, pageList, page, 2);
            AddConnectionsFromPreviousSection(connectionsWithDestinationInSecondSection, pageList, page, 1);
        }

        page.Sections.TryGetValue(2, out section);
        if (page.Sections.TryGetValue(2, out section))
        {
            var columnIndexesFromGridForThirdSection = section.ColumnIndexesFromGrid;
            var connectionsWithDestinationInThirdSection = connectionsWithInPageToDifferentSections.Where(cl => columnIndexesFromGridForThirdSection != null && columnIndexesFromGridForThirdSection.Contains(cl.ToCell.Value));
            AddConnectionsToNextSection(connectionsWithDestinationInThirdSection, pageList, page, 3);
            AddConnectionsFromPreviousSection(connectionsWithDestinationInThirdSection, pageList, page, 2);
        }
    }

    /// <summary>
    /// Collects wires whose source and destination columns both lie in the same section. A wire can
    /// be added once per section whose column list contains both of its cells.
    /// </summary>
    private static List<IConnectionLine> GetConnectionsWithInSections(IEnumerable<IConnectionLine> connectionsWithInPage, IDictionary<int, PageSection> SectionToColumnIndexesFromGridMap)
    {
        var connectionsWithInSections = new List<IConnectionLine>();
        foreach (var pageSection in SectionToColumnIndexesFromGridMap.Values)
        {
            connectionsWithInSections.AddRange(connectionsWithInPage.Where(connectionLine => pageSection.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value) && pageSection.ColumnIndexesFromGrid.Contains(connectionLine.ToCell.Value)));
        }
        return connectionsWithInSections;
    }

    /// <summary>
    /// Adds each kind of outgoing reference in a fixed order. The triac, ballast, sensor and
    /// setup-kit decorators receive a "first connection" flag that this order determines.
    /// </summary>
    private static void AddConnectionsToNextSection(IEnumerable<IConnectionLine> toNextSectionConnections, ReadOnlyCollection<IPage> pageList, IPage page, int sectionNumber)
    {
        // True means no reference of the current group has been added yet, so the next decorator
        // call is treated as the first.
        var isWireReferenceAddedToPageBefore = true;
        // Keeps one wire per zone according to IConnectionLineZoneComparer, and drops wires that
        // end on control stations.
        var triacZoneConnectionsOfNextPages = GetTriacZoneConnectionsOfNextPages(toNextSectionConnections)
            .Distinct(IConnectionLineZoneComparer.Instance).Where(conn => !(conn.ToDestination is IOneLineControlStation));
        foreach (var triacZoneConnectionOfNextPage in triacZoneConnectionsOfNextPages)
        {
            var referenceWithPageNumber = DecorateTriacZoneToNextPageReferences(pageList,
                page,
                triacZoneConnectionOfNextPage, true, sectionNumber);
            page.AddConnection(referenceWithPageNumber);
            isWireReferenceAddedToPageBefore = false;
        }
        var ballastConnectionToNextPages = GetBallastZoneConnectionsToNextPages(toNextSectionConnections);
        if (ballastConnectionToNextPages.Count() > 0)
        {
            // Only one reference is drawn per ballast source device, built from the first wire of
            // its group.
            foreach (var ballastConns in ballastConnectionToNextPages.GroupBy(conn => conn.FromSource.ID))
            {
                var ballastConnFromSource = ballastConns.Take(1).FirstOrDefault();
                var referenceWithPageNumber = DecorateBallastZoneToNextSection(pageList, page,
                ballastConnFromSource, !isWireReferenceAddedToPageBefore, true, sectionNumber);
                // The decorated ballast line may receive a GRAFIK Eye loop label before it is
                // added to the page.
                AddEcoLinks(referenceWithPageNumber);
                page.AddConnection(referenceWithPageNumber);
                isWireReferenceAddedToPageBefore = false;
            }
        }
        var SensorConnectionsOfNextPages = GetSensorConnectionsOfNextPages(toNextSectionConnections);
        int sensorConnectionsCount = SensorConnectionsOfNextPages.Count();
        // Sensors start a fresh first-connection sequence regardless of the triac and ballast
        // passes.
        isWireReferenceAddedToPageBefore = true;

        foreach (var sensorConnectionsOfNextPage in SensorConnectionsOfNextPages)
        {
            var referenceWithPageNumber = DecorateSensorToNextPageReferences(pageList,
                page,
                sensorConnectionsOfNextPage, sensorConnectionsCount,
                isWireReferenceAddedToPageBefore, true, true, sectionNumber);
            page.AddConnection(referenceWithPageNumber);
            isWireReferenceAddedToPageBefore = false;
        }
        // Setup kits reuse the sensor flag, so a setup kit counts as first only when no sensor
        // reference was added.
        var eSNSetupKitsConnectionsOfNextPages = GetESNSetupKitConnectionsOfNextPages(toNextSectionConnections);
        foreach (var setupKitConnectionsOfNextPage in eSNSetupKitsConnectionsOfNextPages)
        {
            var referenceWithPageNumber = DecorateSetupKitToNextPageReferences(pageList,
                page,
                setupKitConnectionsOfNextPage, isWireReferenceAddedToPageBefore, true, true, sectionNumber);
            page.AddConnection(referenceWithPageNumber);
            isWireReferenceAddedToPageBefore = false;
        }
        // Processor links take no first-connection flag or section number.
        var processorLinkConnectionsOfNextPages = GetProcessorLinkConnectionsOfNextPages(toNextSectionConnections);
        foreach (var processorLinkConnectionsOfNextPage in processorLinkConnectionsOfNextPages)
        {
            var referenceWithPageNumber = DecorateProcessorLinkToNextSection(pageList,
                page,
                processorLinkConnectionsOfNextPage);
            page.AddConnection(referenceWithPageNumber);
        }
        var companionLinkConnectionsOfNextPages = GetCompanionLinkConnectionsOfNextPages(toNextSectionConnections);
        int companionLinkConnectionsCount = companionLinkConnectionsOfNextPages.Count();
        // Companion links track their first connection with their own flag.
        var isWireReferenceAtPageEndPointsAdded = true;

        foreach (var companionLinkConnectionsOfNextPage in companionLinkConnectionsOfNextPages)
        {
            var referenceWithPageNumber = DecorateCompanionToNextPageReferences(pageList,
                page,
                companionLinkConnectionsOfNextPage, companionLinkConnectionsCount,
                isWireReferenceAtPageEndPointsAdded, true, true, sectionNumber);
            page.AddConnection(referenceWithPageNumber);
            isWireReferenceAtPageEndPointsAdded = false;
        }

        // Only QS links leaving an enclosure sensor, GRAFIK Eye or GRAFIK Eye cabinet get a
        // section reference.
        var qsLinkConnectionsOfNextPages = GetQSLinkConnectionsOfNextPages(toNextSectionConnections)
                        .Where(connection => (connection.FromSource is IOneLineESN) || (connection.FromSource is IOneLineGrafikEye) || connection.FromSource is IOneLineGrafikEyeCabinet);
        foreach (var qsLinkConnection in qsLinkConnectionsOfNextPages)
        {
            var referenceWithPageNumber = DecorateQSLinkToNextSection(page, qsLinkConnection);
            AddEcoLinks(referenceWithPageNumber);
            page.AddConnection(referenceWithPageNumber);
        }
    }

    /// <summary>
    /// Draws a setup-kit wire from the enclosure sensor rightwards to the last used column of the
    /// sensor's section, and labels its end with a section or page reference.
    /// </summary>
    private static IConnectionLine DecorateSetupKitToNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool firstConnection, bool isDeviceOnCurrentPage, bool isConnFromPreviousSection, int sectionNumber)
    {
        var points = new List<Point>();
        var setupKit = connectionLine.ToDestination as IOnelineESNSetupKit;
        var esn = connectionLine.FromSource;
        var connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

        // The horizontal ratio feeds the vertical factor, so each setup kit sits on its own wire
        // height.
        double horizontalWireRatio = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(setupKit, esn);

        double verticalFactor = GetVerticalFactor(setupKit, esn, horizontalWireRatio);
        double horizontalFactorForSource = OneLineDrawingConstants.RightMostHorizontalLoadWireForDevice;

        // The start point is at the device's rightmost load-wire offset in the source column.
        var physicalPointOfSource = ConnectionPointCalculator.GetPhysicalPoint(
                OneLineDrawingConstants.DeviceRowIndex,
                connectionEndPointIndexes.SourceCellColumnIndexInPage,
                horizontalFactorForSource,
                verticalFactor,
                connectionEndPointIndexes.SourceCellSectionIndexInPage);
        var lastUsedColumnInPage = page.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage];
        // The end point uses the same vertical factor, so the two points form a horizontal run to
        // the section's last used column.
        var physicalPointOfSourceCell = ConnectionPointCalculator.GetPhysicalPoint(
                        OneLineDrawingConstants.DeviceRowIndex,
                        lastUsedColumnInPage.IndexOfLastUsedColumn,
                        OneLineDrawingConstants.ToPageInsertionLoadWire,
                        verticalFactor,
        connectionEndPointIndexes.SourceCellSectionIndexInPage);

        points.Add(physicalPointOfSource);
        points.Add(physicalPointOfSourceCell);
        ReferenceType type = ReferenceType.DeeperInArchitecture;
        // A first connection from a previous section gets a section reference only on a
        // multi-section page when the source is in section 0 or 1. Otherwise the line stays
        // unreferenced. A first connection without that flag gets a keyed page reference, and
        // later connections get an unkeyed one.
        if (firstConnection)
        {
            if (isConnFromPreviousSection)
            {
                if (page.Sections.Count > 1 && connectionEndPointIndexes.SourceCellSectionIndexInPage < 2)
                {
                    string textForSection = VisualIdManager.GetManager().GetString(I18NStringKey._24451, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
                    connectionLine = AddToSectionReference(connectionLine, "To Page {###} for input {####}", textForSection);
                }
            }
            else
            {
                var keyForToPageForInput = I18NStringKey._16835;
                connectionLine = AddToPageReference(pageList, connectionLine, "To Page {###} for input {####}", keyForToPageForInput, string.Empty, string.Empty);
            }
        }
        else
        {
            connectionLine = AddToPageReference(pageList, connectionLine, "To Page {###} for input {####}", string.Empty, string.Empty);
        }
        // The reference type applied is always DeeperInPage.
        type = ReferenceType.DeeperInPage;
        return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), type, ConnectionLineType.UpRight);
    }

    /// <summary>
    /// Builds the incoming end of a processor link in the destination section: a short horizontal
    /// wire with "From Page" text groups naming the source section, the source device and the link
    /// number.
    /// </summary>
    private static IConnectionLine DecorateProcessorLinkFromPreviousSection(IPage page, IConnectionLine processorLinkConnection)
    {
        // When the destination column directly follows the source column, the wire is drawn by the
        // QS link routine instead.
        if (processorLinkConnection.ToCell.Value == processorLinkConnection.FromCell.Value + 1)
        {
            return DecorateQSLinkFromPreviousSection(page, processorLinkConnection);
        }
        var points = new List<Point>();
        var connectionEndPointIndexes = new ConnectionEndPointIndexes(page, processorLinkConnection);

        // The destination anchor starts at -1. A control station shifts it by one device gap per
        // position of its first active device, so an active device at index 2 gives -1 + 2 ×
        // GapBetweenControlStationDevice.
        double horizontalFactorForDestination = -1;
        if (processorLinkConnection.ToDestination != null && processorLinkConnection.ToDestination.OneLineItemType == OneLineItemType.ControlStation)
        {
            var controlStation = processorLinkConnection.ToDestination.GetObjectOfType<IOneLineControlStation>();
            var count = controlStation.ControlStationDevices.IndexOf(controlStation.ControlStationDevices.Where(device => device.IsActive).FirstOrDefault());
            horizontalFactorForDestination += OneLineDrawingConstants.GapBetweenControlStationDevice * count;
        }
        else if (processorLinkConnection.ToDestination != null && processorLinkConnection.ToDestination.OneLineItemType == OneLineItemType.TTap)
        {
            // A T-tap uses a fixed offset in place of the -1 default.
            horizontalFactorForDestination = OneLineDrawingConstants.HorizontalOffsetForTTap;
        }
        var physicalPointOnDestination = ConnectionPointCalculator.GetPhysicalPoint(
            OneLineDrawingConstants.DeviceRowIndex, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
            horizontalFactorForDestination, OneLineDrawingConstants.HorizontalLineVerticalFactor,
            connectionEndPointIndexes.DestinationCellSectionIndexInPage);

        // Both points share row and vertical factor, so the wire is horizontal, from the reference
        // position to the destination anchor.
        var physicalPointOnWireJustEnding = ConnectionPointCalculator.GetPhysicalPoint(
            OneLineDrawingConstants.DeviceRowIndex, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
            OneLineDrawingConstants.FromProcessorReferenceHorizontalFactor, OneLineDrawingConstants.HorizontalLineVerticalFactor,
            connectionEndPointIndexes.DestinationCellSectionIndexInPage);
        points.Add(physicalPointOnWireJustEnding);
        points.Add(physicalPointOnDestination);

        processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, points.AsReadOnly(), ReferenceType.PageToPageReferenceFromRoot, ConnectionLineType.UpRight);

        // Takes the key of the section that holds the source column. If none holds it, the default
        // pair's key 0 is used.
        var fromPage = page.Sections.Where(currentSection => currentSection.Value.ColumnIndexesFromGrid.IndexOf(processorLinkConnection.FromCell.Value) >= 0).FirstOrDefault().Key;

        processorLinkConnection.AddGroupTextReplacement(3, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey._19394, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo));
        // The section key is zero-based, so one is added for the displayed number.
        processorLinkConnection.AddGroupTextReplacement(3, "Text Line 2", VisualIdManager.GetManager().GetString(I18NStringKey._19392, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, fromPage + 1));
        AddToSectionReference(processorLinkConnection, "From Page ###", string.Empty);
        // Group 4's {P} placeholder is replaced with the line's ReferenceNumber.
        processorLinkConnection.AddGroupTextReplacement(4, "{P}", processorLinkConnection.ReferenceNumber.ToString());
        // This cast requires the destination to be an IOneLineDevice.
        string processorLinkNumber = ((IOneLineDevice)processorLinkConnection.ToDestination).Link.LinkNumber;
        processorLinkConnection.AddGroupTextReplacement(5, "Text Line 1", WrapText(processorLinkConnection.FromSource.DisplayName, 150));
        processorLinkConnection.AddGroupTextReplacement(5, "Text Line 2", processorLinkNumber);
        // For a single-T-tap destination, the labelled line is added to the page here. A second,
        // one-point horizontal line is returned to mark the on-page wire.
        if (processorLinkConnection.ToDestination is IOneLineDevice && (processorLinkConnection.ToDestination as IOneLineDevice).IsSingleTTapDevice)
        {
            page.AddConnection(processorLinkConnection);
            var pointOnPageWire = new List<Point>();
            var physicalPointOnWireEnding = ((ConnectionLinePhysicalPointsDecorator)processorLinkConnection).Points.First();
            // Point is a struct, so shifting X changes only this copy and not the first point
            // stored in the labelled line.
            physicalPointOnWireEnding.X += OneLineDrawingConstants.BaseVerticalFactorForSensorPowerSupply;
            pointOnPageWire.Add(physicalPointOnWireEnding);
            return new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, pointOnPageWire.AsReadOnly(), ReferenceType.PageToPageReferenceOnPageWire, ConnectionLineType.Horizontal);
        }
        return processorLinkConnection;
    }
}
