/*
 * Sorts a drawing's connection lines by the kind of device each one reaches, and decorates them
 * with page-reference text and bend points for multi-page wiring diagrams. The filter methods
 * return lazy LINQ queries over a page's connections, so each condition is evaluated only when a
 * caller enumerates the result. The AddToPageReference overloads funnel into the string-based
 * overload, which writes the "To Page" and "Output" replacements. The AddFromPageReference
 * overloads funnel into the page-number overload, which fills or blanks the "From Page" text.
 * DecorateProcessorLinkToNextPage builds the point list for a processor link, wraps it in a
 * physical-points decorator, and then adds its page and reference text.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects.Reports;
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Static class that has methods to change the result of a connections decorator to conform to specific D-Size requirements.
    /// This is to get the connection bends to appear in the right places so the text fields don't overlap with connection line bends.
    ///
    /// This was separated out so the OneLine DrawCommon class wouldn't become so large. Most behavior is to decorate the connection
    /// so that the text replacement behaviors will inherit or append what is done here.
    /// </summary>
    public static partial class DSizeConnectionHelper2
    {
        /// <summary>
        /// Overwrites both ref values and ignores what the caller passed in. The vertical wire gets
        /// the base processor-zone constant. The horizontal wire gets the default processor-zone
        /// factor plus the index of the loop the ballast zone is assigned to. For example, a zone
        /// on loop index 2 yields the default factor + 2.
        /// </summary>
        internal static void GetFactorForQP2BalastZones(ref double verticalLoadWire, ref double horizontalLoadWire, IOneLineItem destinationLoad)
        {
            verticalLoadWire = OneLineDrawingConstants.BaseVerticalLoadForProcessorZone;
            horizontalLoadWire = OneLineDrawingConstants.DefaultHorizontalFactorForProcessorZones;
            var ballastZone = destinationLoad as IOneLineBallastZone;
            horizontalLoadWire = horizontalLoadWire + HorizontalAndVerticalLoadWiresCalculator.GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned(ballastZone);
        }

        #region Public Decorator Methods
        /// <summary>
        /// Keeps connections whose destination contains a ballast zone, ballast interface or switch
        /// leg, is a hidden ballast reference item, or contains an ELCD whose grandparent is a
        /// ballast zone. Unlike GetBallastZoneConnectionsToNextPages, a processor source is not
        /// excluded here.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetBallastZoneConnectionsFromPreviousPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections
                .Where(connection =>
                    (connection.ToDestination.GetObjectOfType<IOneLineBallastZone>() != null) ||
                    HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(connection.ToDestination) ||
                    (connection.ToDestination.GetObjectOfType<IOneLineBallastInterface>() != null) ||
                    (connection.ToDestination.GetObjectOfType<IOneLineSwitchLeg>() != null) ||
                    ((connection.ToDestination.GetObjectOfType<IOneLineELCD>() != null)
                        && (connection.ToDestination.GetObjectOfType<IOneLineELCD>().Parent.Parent is IOneLineBallastZone)));
        }

        /// <summary>
        /// A destination qualifies when it contains a CCX-connectable object anywhere
        /// GetObjectOfType looks, not only when it is one itself.
        /// </summary>
        internal static IEnumerable<IConnectionLine> GetCCXConnectableConnections(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection => connection.ToDestination.GetObjectOfType<IOneLineCCXConnectable>() != null);
        }
        /// <summary>
        /// Uses the same destination test as GetBallastZoneConnectionsFromPreviousPages, but also
        /// drops any connection whose source contains a processor. Those links go through
        /// GetProcessorLinkConnectionsOfNextPages instead.
        /// </summary>
        internal static IEnumerable<IConnectionLine> GetBallastZoneConnectionsToNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections
                .Where(connection =>
                    ((connection.ToDestination.GetObjectOfType<IOneLineBallastZone>() != null) ||
                    (connection.ToDestination.GetObjectOfType<IOneLineBallastInterface>() != null) ||
                    HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(connection.ToDestination) ||
                    (connection.ToDestination.GetObjectOfType<IOneLineSwitchLeg>() != null) ||
                    ((connection.ToDestination.GetObjectOfType<IOneLineELCD>() != null)
                        && (connection.ToDestination.GetObjectOfType<IOneLineELCD>().Parent.Parent is IOneLineBallastZone)))
                && connection.FromSource.GetObjectOfType<IOneLineProcessor>() == null);
        }
        /// <summary>
        /// Matches triac zones and power boosters, plus ELCDs whose grandparent is a triac zone.
        /// ELCDs under ballast zones belong to the ballast filters instead.
        /// </summary>
        internal static IEnumerable<IConnectionLine> GetTriacZoneConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections
                .Where(connection =>
                    (connection.ToDestination.GetObjectOfType<IOneLineTriacZone>() != null) ||
                    (connection.ToDestination.GetObjectOfType<IOneLinePowerBooster>() != null) ||
                    ((connection.ToDestination.GetObjectOfType<IOneLineELCD>() != null)
                        && (connection.ToDestination.GetObjectOfType<IOneLineELCD>().Parent.Parent is IOneLineTriacZone)));
        }

        /// <summary>
        /// An LKILLI destination counts as a sensor connection only when it is a pico control
        /// station. Non-pico LKILLI items fall to GetQSLinkConnectionsOfNextPages.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetSensorConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                (connection.ToDestination.GetObjectOfType<IOneLineSensor>() != null) ||
                (connection.ToDestination.OneLineItemType == OneLineItemType.Keypad) ||
                (connection.ToDestination.OneLineItemType == OneLineItemType.SCC) ||
                ((connection.ToDestination.OneLineItemType == OneLineItemType.LKILLI) && ((connection.ToDestination as IOneLineControlStation).IsPico)));
        }

        /// <summary>
        /// Takes every device destination except pico LKILLI control stations, which makes it the
        /// counterpart of the pico clause in GetSensorConnectionsOfNextPages.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetQSLinkConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                ((connection.ToDestination.GetObjectOfType<IOneLineDevice>() != null) && ((connection.ToDestination.OneLineItemType != OneLineItemType.LKILLI) || (!(connection.ToDestination as IOneLineControlStation).IsPico))));
        }

        /// <summary>
        /// Unlike the other filters, this one also checks the source, so a line leaving a shade is
        /// matched as well as one reaching it.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetShadeConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                (connection.ToDestination.GetObjectOfType<IOneLineShade>() != null) ||
                (connection.FromSource.GetObjectOfType<IOneLineShade>() != null));
        }

        /// <summary>
        /// Requires a processor source, then excludes four kinds of destination: a DLM listed among
        /// that processor's emergency lighting interface sensors, a keypad, an SCC and a CCX. Any
        /// other destination, including loads, passes.
        /// </summary>
        internal static IEnumerable<IConnectionLine> GetProcessorLinkConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                ((connection.FromSource.GetObjectOfType<IOneLineProcessor>() != null)
                    && !((connection.ToDestination.OneLineItemType == OneLineItemType.DLM
                         && (connection.FromSource as IOneLineProcessor).EmergencyLightingInterfaceSensors.Contains(connection.ToDestination))
                        || (connection.ToDestination.OneLineItemType == OneLineItemType.Keypad)
                        || (connection.ToDestination.OneLineItemType == OneLineItemType.SCC)
                        || (connection.ToDestination.OneLineItemType == OneLineItemType.CCX))));
        }

        /// <summary>
        /// Uses direct type tests on the destination itself rather than GetObjectOfType, so only
        /// the destination's own type is checked. It excludes load-side items (ballast, ELCD,
        /// triac, switch leg, CCX-connectable and hidden ballast references) and the same DLM,
        /// keypad and SCC cases as the next-page processor filter.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetProcessorLinkConnectionsFromPreviousPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                ((connection.FromSource.GetObjectOfType<IOneLineProcessor>() != null)
                    && ((connection.ToDestination is IOneLineBallastInterface) == false)
                    && ((connection.ToDestination is IOneLineELCD) == false)
                    && ((connection.ToDestination is IOneLineBallastZone) == false)
                    && ((connection.ToDestination is IOneLineTriacZone) == false)
                    && ((connection.ToDestination is IOneLineSwitchLeg) == false)
                    && ((connection.ToDestination is IOneLineCCXConnectable) == false)
                    && HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(connection.ToDestination) == false
                    && !((connection.ToDestination.OneLineItemType == OneLineItemType.DLM
                         && (connection.FromSource as IOneLineProcessor).EmergencyLightingInterfaceSensors.Contains(connection.ToDestination))
                        || (connection.ToDestination.OneLineItemType == OneLineItemType.Keypad)
                        || (connection.ToDestination.OneLineItemType == OneLineItemType.SCC))));
        }

        private static IEnumerable<IConnectionLine> GetCompanionLinkConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                (connection.ToDestination.GetObjectOfType<IOneLineCompanion>() != null));
        }
        #endregion Public Decorator Methods

        #region Number To/From Page Reference Methods
        /// <summary>
        /// Adds the To Page text (must be the value, such as PAGE 01) and output text (such as LA1 and RA1 or SERIAL 2 vs SERIAL 1)
        /// if needed.
        /// </summary>
        /// <param name="pageList">The list of pages in this single drawing print.</param>
        /// <param name="connectionLine">The FromSource point</param>
        /// <returns>The connectionLine with the replacement. This is done for convenience if the consumer wants to use
        /// functional syntax.</returns>
        public static IConnectionLine AddToPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine)
        {
            // Passes an empty output text, so the output token is still replaced, but with the
            // template formatted around an empty string.
            return DSizeConnectionHelper2.AddToPageReference(pageList, connectionLine, string.Empty);
        }

        /// <summary>
        /// Adds the To Page text (must be the value, such as PAGE 01) and output text (such as LA1 and RA1 or SERIAL 2 vs SERIAL 1)
        /// if needed.
        /// </summary>
        /// <param name="pageList">The list of pages in this single drawing print.</param>
        /// <param name="connectionLine">The FromSource point</param>
        /// <param name="outputText">The output text to use as a token in To Page Reference.</param>
        /// <returns>The connectionLine with the replacement. This is done for convenience if the consumer wants to use
        /// functional syntax.</returns>
        public static IConnectionLine AddToPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine, string outputText)
        {
            // Formats the page text from the PAGE_TO_PAGE_TEMPLATE key. It passes a null second
            // token, so only the page number is supplied to the template.
            return AddToPageReference(pageList, connectionLine, "To Page {###}", I18NStringKey.PAGE_TO_PAGE_TEMPLATE, outputText, null);
        }

        /// <summary>
        /// Adds the To Page text (must be the value, such as PAGE 01) and output text (such as LA1 and RA1 or SERIAL 2 vs SERIAL 1)
        /// if needed.
        /// </summary>
        /// <param name="pageList">The list of pages in this single drawing print.</param>
        /// <param name="connectionLine">The FromSource point</param>
        /// <param name="replacementText">The label text that represents the replaceable Page number. This allows to replace one line fields.</param>
        /// <param name="toPageText">This value dictates what to use for the PAGE XX section</param>
        /// <param name="outputText">The output text to use as a token in To Page Reference.</param>
        /// <returns>The connectionLine with the replacement. This is done for convenience if the consumer wants to use
        /// functional syntax.</returns>
        public static IConnectionLine AddToPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine, string replacementText, string toPageText, string outputText)
        {
            // The connection must also implement ITextReplacementContextAware, because every
            // replacement below goes through this cast reference.
            var connectionLineDecorator = connectionLine as ITextReplacementContextAware;
            // The running page token is replaced only when the destination cell's column belongs
            // to one of the listed pages. The true argument is passed only for this replacement.
            if (pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(connectionLine.ToCell.Value) >= 0).FirstOrDefault() != null)
            {
                connectionLineDecorator.AddTextReplacement(replacementText, toPageText, true); // This will be the running page text like "PAGE 01" and "PAGE 02"
            }
            // This token is replaced unconditionally, whether or not a destination page was found
            // above.
            connectionLineDecorator.AddTextReplacement("To Page ###", toPageText);
            // The output token is always formatted from PAGE_TO_OUTPUT_TEMPLATE using the report
            // culture, so an empty outputText still produces the template's fixed text.
            connectionLineDecorator.AddTextReplacement("Output {##}", VisualIdManager.GetManager().GetString(I18NStringKey.PAGE_TO_OUTPUT_TEMPLATE, ReportUtilities.ReportCultureInfo, outputText));
            // Returns the same object that was passed in, now carrying the added replacements.
            return connectionLineDecorator as IConnectionLine;
        }

        /// <summary>
        /// Adds the To Page text (must be the value, such as PAGE 01) and output text (such as LA1 and RA1 or SERIAL 2 vs SERIAL 1)
        /// if needed.
        /// </summary>
        /// <param name="pageList">The list of pages in this single drawing print.</param>
        /// <param name="connectionLine">The FromSource point</param>
        /// <param name="replacementText">The label text that represents the replaceable Page number. This allows to replace one line fields.</param>
        /// <param name="toPageTextStringKey">The string key for the text with tokens for page number and second item.</param>
        /// <param name="outputText">The output text to use as a token in To Page Reference.</param>
        /// <returns>The connectionLine with the replacement. This is done for convenience if the consumer wants to use
        /// functional syntax.</returns>
        public static IConnectionLine AddToPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine, string replacementText, I18NStringKey toPageTextStringKey, string outputText, object secondToken)
        {
            // The destination cell's column must lie on one of the listed pages, because
            // PageNumber is read from the first matching page without a check.
            var nextPage = pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(connectionLine.ToCell.Value) >= 0).FirstOrDefault();
            // With no second token, the template gets only the page number. Otherwise it gets the
            // page number followed by the token, for example page 4 and a serial name.
            var toPageString = secondToken == null
                ? VisualIdManager.GetManager().GetString(toPageTextStringKey, ReportUtilities.ReportCultureInfo, nextPage.PageNumber)
                : VisualIdManager.GetManager().GetString(toPageTextStringKey, ReportUtilities.ReportCultureInfo, nextPage.PageNumber, secondToken);
            // Hands the fully formatted page string to the string overload, which applies the
            // replacements.
            return DSizeConnectionHelper2.AddToPageReference(pageList, connectionLine, replacementText, toPageString, outputText);
        }

        /// <summary>
        /// This method is here for convenience in functional programming. It was felt that having the source first is more intuitive not 
        /// for the signature, but for the consumer
        /// </summary>
        internal static IConnectionLine AddFromPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine)
        {
            // Passes false, so a page found for the source cell produces real "From Page" text
            // instead of a blank.
            return DSizeConnectionHelper2.AddFromPageReference(pageList, connectionLine, false);
        }

        /// <summary>
        /// Adds the From Page reference where if the page is null, the situation is shown, but there is no text. The logic is that
        /// this is a proper referenced connection, but it is unreferenced as far as previous pages go.
        /// </summary>
        /// <param name="pageList">The list of pages in this single drawing print.</param>
        /// <param name="connectionLine">The FromSource point</param>
        /// <param name="showEmptyText">If previous page is NULL, we will exit early unless this value is ture.</param>
        /// <returns>The connectionLine with the replacement. This is done for convenience if the consumer wants to use
        /// functional syntax.</returns>
        internal static IConnectionLine AddFromPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine, bool showEmptyText)
        {
            // Looks up the page by the source cell's column, mirroring the To Page lookup that
            // uses the destination cell.
            var nextPage = pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(connectionLine.FromCell.Value) >= 0).FirstOrDefault();
            if (nextPage != null)
            {
                return DSizeConnectionHelper2.AddFromPageReference(nextPage.PageNumber, connectionLine, showEmptyText);
            }
            // When no page holds the source column, -1 is passed, and the page-number overload
            // then writes an empty label.
            return DSizeConnectionHelper2.AddFromPageReference(-1, connectionLine, showEmptyText);
        }

        /// <summary>
        /// Used to add the From Page reference where if the page is null, the situation that we know the from and to is here.
        /// Meaning that it gives us we know where the "To Page xx" section is, but not where the "From Page xx" section is.
        ///
        /// This is used for a variety of situations related to CCX circuits.
        /// </summary>
        /// <param name="pageNumber">The page to place the From Page text</param>
        /// <param name="connectionLine">The FromSource point</param>
        /// <param name="showEmptyText">If previous page is NULL, we will exit early unless this value is ture.</param>
        /// <returns>The connectionLine with the replacement. This is done for convenience if the consumer wants to use
        /// functional syntax.</returns>
        internal static IConnectionLine AddFromPageReference(int pageNumber, IConnectionLine connectionLine, bool showEmptyText = false)
        {
            // No copy is made: the replacement is added to the caller's connection object itself.
            var finalConnectionLine = connectionLine;
            // Sometimes the only way we can tell that we're a CCX next page connection, is because the From Page xx will fail, but we still want to put a From Page xx above CCX1.
            if (pageNumber > 0 && showEmptyText == false)
            {
                finalConnectionLine.AddTextReplacement("From Page ###", VisualIdManager.GetManager().GetString(I18NStringKey.PAGE_FROM_TEMPLATE, ReportUtilities.ReportCultureInfo, pageNumber));
            }
            else
            {
                // The token is still registered with an empty value, so the placeholder text is
                // replaced with nothing rather than left on the drawing.
                finalConnectionLine.AddTextReplacement("From Page ###", string.Empty);
            }
            return finalConnectionLine;
        }
        #endregion Number To/From Page Reference Methods

        #region Private Methods
        #region Characteristics On Certain Connection Lines
        /// <summary>
        /// Returns true only for a dashed line whose source and destination cells match in both Key
        /// and Value, meaning the line starts and ends in the same grid cell.
        /// </summary>
        private static bool IsRFInputTextToBeShown(IConnectionLine connectionLine)
        {
            if (connectionLine.LineType == LineType.Dashed)
            {
                if (connectionLine.FromCell.Key == connectionLine.ToCell.Key)
                {
                    if (connectionLine.FromCell.Value == connectionLine.ToCell.Value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion Characteristics On Certain Connection Lines

        /// <summary>
        /// For each section, adds the connections whose source and destination columns both lie
        /// inside that section. A connection is added once for every section that contains both of
        /// its columns, and connections that cross sections are left out.
        /// </summary>
        private static List<IConnectionLine> GetConnectionsWithInSections(IEnumerable<IConnectionLine> connectionsWithInPage, IDictionary<int, PageSection> SectionToColumnIndexesFromGridMap)
        {
            var connectionsWithInSections = new List<IConnectionLine>();
            foreach (var pageSection in SectionToColumnIndexesFromGridMap.Values)
            {
                connectionsWithInSections.AddRange(connectionsWithInPage.Where(connectionLine => (pageSection.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value) && pageSection.ColumnIndexesFromGrid.Contains(connectionLine.ToCell.Value))));
            }
            return connectionsWithInSections;
        }

        /// <summary>
        /// Methods on the Processor Link are unique because the multicolumn aspect.
        /// </summary>
        /// <param name="pageList">The list of pages to match cells agains</param>
        /// <param name="page">The page connection has/will connect to</param>
        /// <param name="processorLinkConnection">The connection to decorate.</param>
        public static IConnectionLine
            DecorateProcessorLinkToNextPage(
                ReadOnlyCollection<IPage> pageList,
                IPage page,
                IConnectionLine processorLinkConnection,
                int numberOfSensorConnections)
        {
            // Collects the horizontal-branch points in order. The reference point comes first, the
            // second point follows, and any shade-link points are appended after them.
            var processorLinkPoints = new List<Point>();
            var endPointIndexes = new ConnectionEndPointIndexes(page, processorLinkConnection);
            var destinationSection = page.Sections[endPointIndexes.SourceCellSectionIndexInPage];
            var source = processorLinkConnection.FromSource;
            var destinationLoad = processorLinkConnection.ToDestination;
            // Stays 0 for non-device destinations. For a device, it becomes the position of the
            // device's link in the processor's Links list, which assumes the source is a
            // processor. IndexOf yields -1 when the link is not in the list.
            var negPortIndex = 0;
            if (destinationLoad is IOneLineDevice device)
            {
                var connectionLink = device.Link;
                negPortIndex = ((IOneLineProcessor)source).Links.IndexOf(connectionLink);
            }

            // GetStartPoint receives this value by reference alongside the end-point indexes and
            // page to work out where the link starts.
            double subtract = negPortIndex;
            var referencePoint = GetStartPoint(source, destinationLoad, endPointIndexes, ref subtract, page, 0, false);
            // Ballast-side loads, hidden ballast references and information items other than SCC
            // take the up-right multi-column route. This path returns before the load factor, the
            // horizontal points and the page text below are applied.
            if ((source is IOneLineProcessor)
                && ((destinationLoad is IOneLineBallastZone)
                    || (destinationLoad is IOneLineSwitchLeg)
                    || (destinationLoad is IOneLineBallastInterface)
                    || (destinationLoad is IOneLineELCD)
                    || HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(destinationLoad)
                    || ((destinationLoad is OneLineInformationItem) && (destinationLoad.OneLineItemType != OneLineItemType.SCC))))
            {
                // Basically change the order of points, so we will have the multi column effect
                processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, new UpRightConnectionLineCreator().GetConnectionPointsForUpRight(pageList, page, endPointIndexes, processorLinkConnection, false), ReferenceType.BallastProcessorLinkNegativeWirePosition, ConnectionLineType.UpRight);
                return processorLinkConnection; // Get out the the rest of this processor link won't have a first bend.
            }

            // Now we know we won't have ballast zones, etc., so set their load factor here.
            HorizontalAndVerticalLoadWiresCalculator.SetHorizontalLoadFactorForDevice(destinationLoad);

            // Processor link in my current column is use for my horizontal lines, not my companion
            Point secondRefPoint;
            // The first link steps only one unit right of the start point. Any other index,
            // including -1, steps by ProcessorPoint2XFactor, which spaces later links apart
            // horizontally.
            if (negPortIndex == 0)
            {
                secondRefPoint = new Point(referencePoint.X + 1, referencePoint.Y);
            }
            else
            {
                secondRefPoint = new Point(referencePoint.X + OneLineDrawingConstants.ProcessorPoint2XFactor, referencePoint.Y);
            }
            processorLinkPoints.Add(referencePoint);
            processorLinkPoints.Add(secondRefPoint);

            // Devices that are the second on a shade power link need the extra QP4 first-link
            // points. That call may change the point list, the reference point, the connection and
            // the page through its ref arguments.
            if (destinationLoad.IsSecondDeviceOnShadePowerLink)
            {
                CalculatePointsForFirstLinkOfQP4(processorLinkPoints, ref referencePoint, ref processorLinkConnection, ref page, true);
            }
            // Wraps whatever connection the shade step left, so the decorator carries the final
            // point list and the negative-wire reference type.
            processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, processorLinkPoints.AsReadOnly(), ReferenceType.ProcessorLinkNegativeWirePosition, ConnectionLineType.Horizontal);

            // Finds the destination's page by its cell column. Like the To Page overloads, the
            // match's PageNumber is used directly afterwards.
            var nextPage = pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(processorLinkConnection.ToCell.Value) >= 0).FirstOrDefault();
            // The To Page token is set at section level with an empty value, so the processor link
            // carries its page number in group 2 instead.
            AddToSectionReference(processorLinkConnection, "To Page ###", string.Empty);
            // Group 1's {P} token is set straight from the connection's ReferenceNumber.
            processorLinkConnection.AddGroupTextReplacement(1, "{P}", processorLinkConnection.ReferenceNumber.ToString()); // Processors don't utilize location mod checking.
            // Group 2's first text line is filled from the processor-negative template with the
            // destination page's number, giving the page reference for this link.
            processorLinkConnection.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.PAGE_PROCESSOR_LINE_NEGATIVE, ReportUtilities.ReportCultureInfo, nextPage.PageNumber));
            return processorLinkConnection;
        }
        #endregion Private Methods
    }
}
