/*
 * Lays out the stub of a wire that leaves a sensor, or a device tied to a sensor, and continues on
 * another page or section, then attaches the matching "to page" text. The route depends on how the
 * sensor is wired. A wired sensor linked to a control station device or QSM goes vertical then
 * right. A line from a standalone power pack may detour through the next column gap. Anything else
 * goes straight right. Every route ends at the section's insertion column on the device row.
 * Whether that end lies too close to the right margin picks the reference style, and the sensor
 * position and section layout pick the reference wording.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static class SensorToNextPageConnectionCreator
    {
        #region Internal Methods

        /// <summary>
        /// Only the first sensor of a group, or any line from a standalone power pack, gets the
        /// counter-aware or section wording. Later sensors get the plain page reference. The
        /// returned decorator always carries ReferenceType SensorNextPageOnRightSide or Horizontal.
        /// </summary>
        internal static IConnectionLine DecorateSensorToNextPageReferences(ReadOnlyCollection<IPage> pageList,
            IPage page,
            IConnectionLine connectionLine,
            int numberOfSensorConnections,
            bool firstSensor,
            bool IsDeviceOnCurrentPage, bool isConnFromPreviousSection, int sectionNumber)
        {

            List<Point> points = new List<Point>();
            IOneLineSensor sensor = connectionLine.ToDestination as IOneLineSensor;

            ConnectionLineType connectionLineType = ConnectionLineType.UpRight;

            // Here storing source row and columns
            ConnectionEndPointIndexes sourceRowColumns = new ConnectionEndPointIndexes(page, connectionLine);

            PageSection section = page.Sections[sourceRowColumns.SourceCellSectionIndexInPage];
            bool isNextPageonRight = false;
            int deviceRowIndex = OneLineDrawingConstants.DeviceRowIndex;

            // When the destination is not a sensor, the sensor is taken from the wired gang of a
            // control station, or else from the destination's parent. The code below expects a
            // sensor to be found, and a null here throws at the DevicesConnectedTo access.
            if (sensor == null)
            {
                if (connectionLine.ToDestination.OneLineItemType == OneLineItemType.ControlStation)
                {
                    sensor = ((IOneLineControlStation)connectionLine.ToDestination).ControlStationDevices[connectionLine.ToGanagedIndex].OneLineSensor;
                }
                else
                {
                    sensor = connectionLine.ToDestination.Parent as IOneLineSensor;
                }
            }
            IOneLineItem itemConnectedFrom = connectionLine.FromSource;
            ConnectionTypeData connectionTypeData = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(sensor, connectionLine);

            // 1. Check when the destination is connected to any sensor, in this case sensor will be connected to either control station or qsm
            IOneLineItem connectedTo = null;
            // Only the first device the sensor is connected to decides the route. A sensor with no
            // connections falls through to the power pack or straight branch.
            if (sensor.DevicesConnectedTo.Count > 0)
                connectedTo = sensor.DevicesConnectedTo[0];

            ReferenceType referenceType;
            // First check if its linked;
            if (!sensor.IsWireLess
                && connectedTo != null
                && (connectedTo is IOneLineControlStationDevice || connectedTo is IOneLineQSM) && !(itemConnectedFrom is IOneLineStandalonePowerPack))
            { // this will be the case when sensor is directly connected to control station or QSM
                connectionTypeData.destinationType = DestinationType.T;

                // Calculated point where the sensor will connect to
                Point point1 = ConnectionPointCalculator.GetPhysicalPoint(sourceRowColumns.SourceCellRowIndexInPage,
                    sourceRowColumns.SourceCellColumnIndexInPage,
                    sourceRowColumns.SourceCellSectionIndexInPage,
                    page, connectionTypeData);

                Point point2 = ConnectionPointCalculator.GetPhysicalPoint(deviceRowIndex, sourceRowColumns.SourceCellColumnIndexInPage, sourceRowColumns.SourceCellSectionIndexInPage, page, null);
                // The second point keeps the source X and moves to the helper's intermediate Y
                // (flag false), giving a pure vertical first segment.
                point2.Y = DSizeConnectionHelper.GetIntermediatePointLocation(sourceRowColumns, connectionTypeData, page, false);
                Point point3 = ConnectionPointCalculator.GetPhysicalPoint(deviceRowIndex, DSizeConnectionHelper2.GetIndexForInsertionPoint(section), sourceRowColumns.SourceCellSectionIndexInPage, page, null);
                point3.Y = point2.Y;

                points.Add(point1);
                point2.X = point1.X;
                points.Add(point2);

                // If the insertion column lies left of the vertical run, the end is pushed one
                // load spacing to its right so the horizontal segment still runs rightward.
                if (point3.X < point2.X)
                    point3.X = point2.X + OneLineDrawingConstants.SpaceBetweenTwoLoads;
                points.Add(point3);
            }

            // Check if the item connected from is a standalone powerpack
            else if (itemConnectedFrom.OneLineItemType == OneLineItemType.StandalonePowerPack)
            {
                ConnectionTypeData connectionTypeDataForVerticalLoadLine = new ConnectionTypeData(DestinationType.R, 1);
                Point sensorDestinationNextPageStartPoint = ConnectionPointCalculator.GetPhysicalPoint(sourceRowColumns.SourceCellRowIndexInPage,
                     sourceRowColumns.SourceCellColumnIndexInPage,
                     sourceRowColumns.SourceCellSectionIndexInPage,
                     page,
                     connectionTypeDataForVerticalLoadLine);
                sensorDestinationNextPageStartPoint.Y = DSizeConnectionHelper.GetIntermediatePointLocation(sourceRowColumns, connectionTypeDataForVerticalLoadLine, page, true);

                points.Add(sensorDestinationNextPageStartPoint);
                // The gap route needs a column to the right of the source inside the section. With
                // MaxColumnsInPage 6, source column 2 gives 3 % 6 = 3 and uses the gap, while
                // source column 5 gives 6 % 6 = 0 and goes straight to the insertion point.
                if ((sourceRowColumns.SourceCellColumnIndexInPage + 1) % section.MaxColumnsInPage != 0)
                {
                    Point startPoint = ConnectionPointCalculator.GetPhysicalPoint(sourceRowColumns.SourceCellRowIndexInPage, sourceRowColumns.SourceCellColumnIndexInPage + 1,
                             sourceRowColumns.SourceCellSectionIndexInPage, page, null);
                    startPoint.X += (connectionTypeDataForVerticalLoadLine.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads;
                    startPoint.Y = sensorDestinationNextPageStartPoint.Y;
                    Point point2 = new Point(startPoint.X, DSizeConnectionHelper.GetIntermediatePointLocation(sourceRowColumns,
                        connectionTypeDataForVerticalLoadLine, page, false));

                    points.Add(startPoint);
                    points.Add(point2);

                    Point endPoint = ConnectionPointCalculator.GetPhysicalPoint(deviceRowIndex, DSizeConnectionHelper2.GetIndexForInsertionPoint(section),
                        sourceRowColumns.SourceCellSectionIndexInPage, page, null);
                    endPoint.Y = point2.Y;
                    // The end is shifted by the first-column partition power supply factor, which
                    // happens only on this gap route.
                    endPoint.X = endPoint.X + OneLineDrawingConstants.HorizontalFactorForFirstColumnForPartitionPowerSupply;

                    points.Add(endPoint);
                }
                else
                {
                    Point endPoint = ConnectionPointCalculator.GetPhysicalPoint(deviceRowIndex,
                        DSizeConnectionHelper2.GetIndexForInsertionPoint(section),
                        sourceRowColumns.SourceCellSectionIndexInPage,
                        page, null);
                    endPoint.Y = sensorDestinationNextPageStartPoint.Y;
                    // The end X is clamped so the straight segment never runs leftward from the
                    // start.
                    if (endPoint.X < sensorDestinationNextPageStartPoint.X)
                        endPoint.X = sensorDestinationNextPageStartPoint.X;
                    points.Add(endPoint);
                }

            }
            else
            {
                // The straight route marks the line Horizontal and starts from the R side of the
                // source using the effective wire index.
                connectionLineType = ConnectionLineType.Horizontal;

                connectionTypeData.destinationType = DestinationType.R;

                Point point1 = ConnectionPointCalculator.GetPhysicalPoint(sourceRowColumns.SourceCellRowIndexInPage,
                    sourceRowColumns.SourceCellColumnIndexInPage,
                    sourceRowColumns.SourceCellSectionIndexInPage,
                    page, connectionTypeData);

                points.Add(point1);

                Point point2 = ConnectionPointCalculator.GetPhysicalPoint(deviceRowIndex, DSizeConnectionHelper2.GetIndexForInsertionPoint(section), sourceRowColumns.SourceCellSectionIndexInPage, page, null);
                point2.Y = point1.Y;
                // The same leftward clamp as the other routes, keeping the stub at least zero
                // length.
                if (point2.X < point1.X)
                    point2.X = point1.X;

                points.Add(point2);
            }

            // The side is decided from the final point only. If the to-page block would pass
            // QSLinkRightMargin, the reference is placed in the right-side style.
            if (points.Last().X + OneLineDrawingConstants.InputToPageBlockWidth > OneLineDrawingConstants.QSLinkRightMarginX)
                isNextPageonRight = true;

            referenceType = ReferenceType.None;
            if (firstSensor || itemConnectedFrom.OneLineItemType == OneLineItemType.StandalonePowerPack)
            {
                // A section reference replaces the page reference only when the line comes from a
                // previous section and the source is not in the last section on the page.
                if (isConnFromPreviousSection && page.Sections.Count > 1 && sourceRowColumns.SourceCellSectionIndexInPage < (page.Sections.Count - 1))
                {
                    string addressAppendString = VisualIdManager.GetManager().GetString(StringKeys.SectionAppender, ReportUtilities.ReportCultureInfo);
                    connectionLine = DSizeConnectionHelper2.AddToSectionReference(connectionLine, "To Page {###} for input {####}", addressAppendString);
                }
                else
                {
                    I18NStringKey sensorKey = I18NStringKey.NoStringKey;
                    object sensorValue = string.Empty;
                    // With more than one sensor connection the counter key is used and the value
                    // is null. A single connection gets no key and an empty value.
                    if (numberOfSensorConnections > 1)
                    {
                        sensorKey = I18NStringKey.SensorInputWithCounter;
                        sensorValue = null;
                    }


                    connectionLine = DSizeConnectionHelper2.AddToPageReference(pageList, connectionLine, "To Page {###} for input {####}",
                        sensorKey, string.Empty, sensorValue);
                }
            }
            else
            {
                connectionLine = DSizeConnectionHelper2.AddToPageReference(pageList, connectionLine, "To Page {###} for input {####}",
                                                          string.Empty, string.Empty);
            }

            if (isNextPageonRight)
                referenceType = ReferenceType.SensorNextPageOnRightSide;
            else
                referenceType = ReferenceType.Horizontal;

            return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), referenceType, connectionLineType);
        }

        #endregion // Internal Methods
    }
}
