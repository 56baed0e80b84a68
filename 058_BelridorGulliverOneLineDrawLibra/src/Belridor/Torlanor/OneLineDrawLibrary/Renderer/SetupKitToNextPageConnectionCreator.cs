/*
 * Lays out a short horizontal stub for a setup kit connection that continues elsewhere, and labels
 * it with a "to page" or section reference. The stub starts at the R side of the source cell,
 * using the effective wire index. It ends on the source row at the section's insertion column on
 * the device row, and is never allowed to run leftward. The returned decorator always uses
 * ReferenceType Horizontal and ConnectionLineType UpRight.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    class SetupKitToNextPageConnectionCreator
    {
        #region Internal Methods

        internal static IConnectionLine DecorateSetupKitToNextPageReferences(ReadOnlyCollection<IPage> pageList,
        IPage page,
        IConnectionLine connectionLine,
        bool firstConnection,
        bool isDeviceOnCurrentPage, bool isConnFromPreviousSection, int sectionNumber)
        {

            List<Point> points = new List<Point>();
            ConnectionTypeData connectionTypeData;
            ConnectionEndPointIndexes sourceRowColumns = new ConnectionEndPointIndexes(page, connectionLine);

            // The wire index comes from the destination, but only the destination type is
            // overridden to R. The index offset stays as computed.
            connectionTypeData = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(connectionLine.ToDestination, connectionLine);
            connectionTypeData.destinationType = DestinationType.R;

            Point point1 = ConnectionPointCalculator.GetPhysicalPoint(sourceRowColumns.SourceCellRowIndexInPage,
                            sourceRowColumns.SourceCellColumnIndexInPage,
                            sourceRowColumns.SourceCellSectionIndexInPage,
                            page, connectionTypeData);


            PageSection section = page.Sections[sourceRowColumns.SourceCellSectionIndexInPage];
            int indexForInsertionPoint = DSizeConnectionHelper2.GetIndexForInsertionPoint(section);
            Point point2 = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, indexForInsertionPoint, sourceRowColumns.SourceCellSectionIndexInPage, page, null);
            point2.Y = point1.Y;

            points.Add(point1);
            // If the insertion column lies left of the source, the end X is clamped to the start,
            // giving a zero-length stub rather than a backward line.
            if (point2.X < point1.X)
                point2.X = point1.X;

            points.Add(point2);


            ReferenceType referenceType = ReferenceType.None;
            // Only the first connection can get a section reference. That needs a line from a
            // previous section whose source is not in the last section on the page. All other
            // cases get a page reference with empty wording values.
            if (firstConnection)
            {
                if (isConnFromPreviousSection && page.Sections.Count > 1 && sourceRowColumns.SourceCellSectionIndexInPage < (page.Sections.Count - 1))
                {
                    string addressAppendString = VisualIdManager.GetManager().GetString(StringKeys.SectionAppender, ReportUtilities.ReportCultureInfo);
                    connectionLine = DSizeConnectionHelper2.AddToSectionReference(connectionLine, "To Page {###} for input {####}", addressAppendString);
                }
                else
                {
                    I18NStringKey sensorKey = I18NStringKey.NoStringKey;
                    connectionLine = DSizeConnectionHelper2.AddToPageReference(pageList, connectionLine, "To Page {###} for input {####}",
                        sensorKey, string.Empty, string.Empty);
                }
            }
            else
            {
                connectionLine = DSizeConnectionHelper2.AddToPageReference(pageList, connectionLine, "To Page {###} for input {####}",
                                                          string.Empty, string.Empty);
            }

            referenceType = ReferenceType.Horizontal;

            return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), referenceType, ConnectionLineType.UpRight);
        }

        #endregion // Internal Methods
    }
}
