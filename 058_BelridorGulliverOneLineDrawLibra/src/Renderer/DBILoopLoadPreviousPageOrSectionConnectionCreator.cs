/*
 * Builds the four-point UpRight wire path for a load zone whose controller loop sits on an earlier
 * page or section, then picks a reference type and labels the line to match. Connect turns grid
 * cell indexes into physical page points and lifts the source point above the destination's
 * section. It then bends the path at a fixed horizontal offset down to the destination's height.
 * The first zone in a DBI device gets EOLType1 labels that name the source page and display name;
 * other zones get section or page references. The incoming line is wrapped in a decorator that
 * carries the points.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

internal class DBILoopLoadPreviousPageOrSectionConnectionCreator : ConnectionLineCreatorBase
{
    /// <summary>
    /// Returns the decorated line; isFromPreviousSection chooses a section reference over a page
    /// reference, and isFirstConnection both triggers the hand-off to the next section or page and
    /// controls the same-page section text.
    /// </summary>
    internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool isFromPreviousSection, bool isFirstConnection, int connectionWireIndex, ConnectionEndPointIndexes connectionEndPointIndexes)
    {
        var cellValuePoints = new List<Point>();
        IOneLineItem oneLineItem = connectionLine.ToDestination;
        var fromCell = connectionLine.FromSource;
        // EOL remains the type unless one of the branches below sets EOLType1 or Legacy.
        ReferenceType connectionType = ReferenceType.EOL;
        IConnectionLine updatedConnectionLine = null!;

        // Null when the destination is not a zone held by a processor; the source loop is then
        // taken from the item's parent instead.
        IOneLineBallastZone? ballastZoneFromProcessor = DSizeConnectionHelper2.GetZoneInOneLineItem(connectionLine.ToDestination);

        HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(connectionLine.ToDestination);

        // Extra columns placed before this column for interface or ELCD items are subtracted, so
        // the index counts only regular columns; for example, destination column 5 with 2 extra
        // columns before it gives 3.
        int actualRegularColumnIndex = connectionEndPointIndexes.DestinationCellColumnIndexInPage - DSizeConnectionHelper2.NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage);
        if (actualRegularColumnIndex < 0)
        {
            actualRegularColumnIndex = 0;
        }

        Point sourcePhysicalPointInPage = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, actualRegularColumnIndex, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page);

        // The source point is raised above the page's top-left cell by the height above the
        // destination's section, so the wire enters from the top.
        double heightReference = DSizeConnectionHelper2.GetHeightAboveCurrentSection(connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, connectionLine);
        sourcePhysicalPointInPage.Y = OneLineDrawingConstants.DPageTopLeftCellPointY - heightReference;

        // point5 and point6 form the vertical run at a fixed offset from the source: across at the
        // raised height, then down to the destination's Y.
        var point5 = new Point(sourcePhysicalPointInPage.X + OneLineDrawingConstants.DBILoadConnectionReferencePoint, sourcePhysicalPointInPage.Y);
        Point destinationPhysicalPointInPage = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.D));
        var point6 = new Point(point5.X, destinationPhysicalPointInPage.Y);

        // A first DBI zone keeps the source at the destination's column; otherwise, when the
        // previous column's zone belongs to the same loop, the source X moves one regular column
        // left and the type becomes Legacy.
        if (DSizeConnectionHelper2.IsFirstZoneInDBIDevice(oneLineItem))
        {
            connectionType = ReferenceType.EOLType1;
        }
        else if (DSizeConnectionHelper.CheckIfPreviousColumnZoneIsFromSameLoop(oneLineItem, connectionEndPointIndexes, actualRegularColumnIndex, page))
        {
            actualRegularColumnIndex--;
            // After stepping back one column, extra columns before that column are removed as
            // well, and the result is clamped at 0 again.
            actualRegularColumnIndex -= DSizeConnectionHelper2.NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, actualRegularColumnIndex);
            if (actualRegularColumnIndex < 0)
            {
                actualRegularColumnIndex = 0;
            }

            sourcePhysicalPointInPage.X = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, actualRegularColumnIndex, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page).X;
            connectionType = ReferenceType.Legacy;
        }

        // Points are added in path order from source to destination, and the same list goes to the
        // hand-off below and to the decorator.
        cellValuePoints.Add(sourcePhysicalPointInPage);
        cellValuePoints.Add(point5);
        cellValuePoints.Add(point6);
        cellValuePoints.Add(destinationPhysicalPointInPage);

        if (isFirstConnection || DSizeConnectionHelper2.IsFirstZoneInDBIDevice(oneLineItem))
        {
            // Picks the processor's ecosystem loop that contains the zone; First throws if no loop
            // contains it.
            IOneLineLoop? sourceItemLoop = ballastZoneFromProcessor != null ? ((ballastZoneFromProcessor.Parent as IOneLineProcessor)!).EcosystemLoops.First(ecos => ecos.Zones.Contains(ballastZoneFromProcessor)) : oneLineItem.Parent as IOneLineLoop;

            // isFirstConnection is always passed as true here, even when this branch runs only
            // because the item is the first DBI zone.
            DSizeConnectionHelper2.AddConnectionToNextSectionOrPage(connectionLine, page, null, sourceItemLoop, cellValuePoints, pageList, itemExistInFirstColumn: true);
        }

        if (connectionType == ReferenceType.EOLType1)
        {
            // The source page is the one whose grid columns include the source cell; its page
            // number is used below only when it differs from this page.
            IPage fromPage = pageList.FirstOrDefault(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(connectionLine.FromCell.Value) >= 0)!;
            if (fromPage == page)
            {
                int columnIndexFromSource = page.Sections.FirstOrDefault(currentSection => currentSection.Value.ColumnIndexesFromGrid.IndexOf(connectionLine.FromCell.Value) >= 0).Key;
                // Group 2 shows "same page" or the source page number, and group 3 shows the
                // source display name with its second line blanked.
                connectionLine.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.LBL_SAME_PAGE, ReportUtilities.ReportCultureInfo));
            }
            else
            {
                connectionLine.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.LBL_INFO_PAGE_NUMBER_NW, ReportUtilities.ReportCultureInfo, fromPage.PageNumber));
            }

            connectionLine.AddGroupTextReplacement(3, "Text Line 1", connectionLine.FromSource.DisplayName);
            connectionLine.AddGroupTextReplacement(3, "Text Line 2", string.Empty);
            updatedConnectionLine = new ConnectionLinePhysicalPointsDecorator(
                connectionLine,
                cellValuePoints.AsReadOnly(),
                connectionType,
                ConnectionLineType.UpRight);
        }
        else
        {
            if (isFromPreviousSection)
            {
                // Same-page section text is added only for the first connection; later connections
                // get an empty string.
                string sectionInformation = isFirstConnection ? VisualIdManager.GetManager().GetString(I18NStringKey.LBL_SAME_PAGE, ReportUtilities.ReportCultureInfo) : string.Empty;
                DSizeConnectionHelper2.AddToSectionReference(connectionLine, "From Page ###", sectionInformation);
            }
            else
            {
                // The line returned here is the one wrapped below; a destination reference is
                // added only for connections after the first.
                connectionLine = DSizeConnectionHelper2.AddFromPageReference(pageList, connectionLine, showEmptyText: !isFirstConnection);
            }

            updatedConnectionLine = new ConnectionLinePhysicalPointsDecorator(
                connectionLine,
                cellValuePoints.AsReadOnly(),
                connectionType,
                ConnectionLineType.UpRight);
        }

        return updatedConnectionLine;
    }
}
