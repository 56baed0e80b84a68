/*
 * Places the connection lines of a one-line grid onto one printed page and fills in their
 * page-reference text. AddConnectionsOnDSizePage takes the grid's connections and first removes
 * those produced for shade power panels. It then splits the rest by the page's grid columns into
 * three groups: lines wholly on the page, lines arriving from another page, and lines leaving for
 * a later column. Each group goes to its own add routine, and lines within the page are further
 * split by section. The AddToPageReference and AddFromPageReference overloads find the page that
 * holds one end of a line and write localized page and output text into the line's placeholders,
 * changing the line itself. The panel calculators return offset factors chosen by enclosure type,
 * panel type and size, falling back to 0.0.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class LetterSizeConnectionHelper
    {
        /// <summary>
        /// Keeps connections whose destination resolves to a ballast zone, ballast interface or
        /// switch leg; a connection that matches several of these kinds still appears only once.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetBallastZoneConnectionsOfNextPages(
            IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                (connection.ToDestination.GetObjectOfType<IOneLineBallastZone>() != null) ||
                (connection.ToDestination.GetObjectOfType<IOneLineBallastInterface>() != null) ||
                (connection.ToDestination.GetObjectOfType<IOneLineSwitchLeg>() != null)
            );
        }

        /// <summary>
        /// Keeps connections whose destination resolves to a triac zone or a power booster.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetTriacZoneConnectionsOfNextPages(
            IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                (connection.ToDestination.GetObjectOfType<IOneLineTriacZone>() != null) ||
                (connection.ToDestination.GetObjectOfType<IOneLinePowerBooster>() != null)
            );
        }

        /// <summary>
        /// Sensors are matched by object type, while the two Grasshopper kinds are matched by
        /// OneLineItemType rather than by object type.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetSensorConnectionsOfNextPages(
            IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                (connection.ToDestination.GetObjectOfType<IOneLineSensor>() != null) ||
                (connection.ToDestination.OneLineItemType == OneLineItemType.Grasshopper) ||
                (connection.ToDestination.OneLineItemType == OneLineItemType.GRAsshopperE)
                );
        }

        /// <summary>
        /// Any destination that resolves to an IOneLineDevice qualifies.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetQSLinkConnectionsOfNextPages(
            IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                (connection.ToDestination.GetObjectOfType<IOneLineDevice>() != null)
                );
        }

        /// <summary>
        /// Unlike the other filters, this one tests the source end: every connection leaving a
        /// processor is kept, whatever its destination.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetProcessorLinkConnectionsOfNextPages(
            IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                (connection.FromSource.GetObjectOfType<IOneLineProcessor>() != null)
                );
        }

        /// <summary>
        /// Keeps connections whose destination resolves to a companion.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetCompanionLinkConnectionsOfNextPages(
            IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>
                (connection.ToDestination.GetObjectOfType<IOneLineCompanion>() != null)
                );
        }

        /// <summary>
        /// Fills the to-page label with an empty output text.
        /// </summary>
        private static IConnectionLine AddToPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine)
        {
            return AddToPageReference(pageList, connectionLine, string.Empty);
        }

        /// <summary>
        /// Uses the default "To Page {###}" placeholder and the ThreeDigitCode string key, with
        /// only the page number as the format argument.
        /// </summary>
        private static IConnectionLine AddToPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine, string outputText)
        {
            return AddToPageReference(pageList, connectionLine, "To Page {###}", I18NStringKey.ThreeDigitCode,
                outputText, null);
        }

        /// <summary>
        /// Writes already formatted to-page text into the line's placeholders and fills the Output
        /// placeholder with outputText.
        /// </summary>
        private static IConnectionLine AddToPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine, string replacementText,
            string toPageText, string outputText)
        {
            // connectionCopy holds the same reference as connectionLine, so every replacement
            // below changes the caller's line, which is also the returned value.
            var connectionCopy = connectionLine;
            // The replacement for replacementText is added only when some page owns the
            // destination column; the first such page is the one tested.
            if (pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(connectionLine.ToCell.Value) >= 0)
                .FirstOrDefault() != null)
            {
                connectionCopy.AddTextReplacement(replacementText, toPageText, true);
            }
            // The plain "To Page ###" placeholder receives the same text as replacementText, so a
            // template that uses either form is filled.
            connectionCopy.AddTextReplacement("To Page ###", toPageText);
            // The Output placeholder is always filled, even when outputText is empty, using the
            // localized Output string formatted with outputText in the report culture.
            connectionCopy.AddTextReplacement("Output {##}",
                VisualIdManager.GetManager().GetString(I18NStringKey.Output, ReportUtilities.ReportCultureInfo, outputText));

            return connectionCopy;
        }
        #pragma warning disable
        /// <summary>
        /// Finds the page whose columns contain the destination cell and formats its number through
        /// toPageTextStringKey in the report culture. The caller is expected to pass a line whose
        /// destination column lies on one of the pages in pageList.
        /// </summary>
        private static IConnectionLine AddToPageReference(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine, string replacementText,
            I18NStringKey toPageTextStringKey, string outputText, object secondToken)
        {
            var pageThatContainsXpansion = pageList.Where(
                currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(connectionLine.ToCell.Value) >= 0)
                .FirstOrDefault();

            object[] toPageText;
            // With no secondToken the string key receives only the page number. For example, a
            // destination on page 4 gives the arguments {4}, and the same destination with
            // secondToken "B" gives {4, "B"}.
            if (secondToken == null)
            {
                toPageText = new object[] {
                    pageThatContainsXpansion.PageNumber
                };
            }
            else
            {
                toPageText = new object[] {
                    pageThatContainsXpansion.PageNumber, secondToken
                };
            }
            // The formatted text goes through the string overload, which repeats the page lookup
            // to decide whether replacementText is applied.
            return AddToPageReference(pageList, connectionLine, replacementText, VisualIdManager.GetManager().GetString(toPageTextStringKey, ReportUtilities.ReportCultureInfo, toPageText), outputText);
        }

        /// <summary>
        /// Shows the page number whenever the source page is found.
        /// </summary>
        private static IConnectionLine AddFromPageReference(ReadOnlyCollection<IPage> listOfPages, IConnectionLine connectionLine)
        {
            return AddFromPageReference(listOfPages, connectionLine, false);
        }

        private static IConnectionLine AddFromPageReference(ReadOnlyCollection<IPage> listOfPages, IConnectionLine connectionLine, bool showEmptyText)
        {
            // The page is found by the source column (FromCell), not the destination, and the
            // first page that lists it is used.
            var pageOfConnectionCell = listOfPages.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(connectionLine.FromCell.Value) >= 0).FirstOrDefault();

            // A source column that lies on no page becomes -1, which the next overload treats the
            // same way as a hidden label.
            if (pageOfConnectionCell != null)
                return AddFromPageReference(pageOfConnectionCell.PageNumber, connectionLine, showEmptyText);
            else
                return AddFromPageReference(-1, connectionLine, showEmptyText);
        }

        /// <summary>
        /// Writes the localized FromPage text for a positive page number unless showEmptyText is
        /// set; otherwise the placeholder is replaced with an empty string, so no literal "From
        /// Page ###" remains. For example, page 3 with showEmptyText false gives FromPage formatted
        /// with 3, while page 3 with showEmptyText true, page 0 or page -1 all clear the label.
        /// </summary>
        private static IConnectionLine AddFromPageReference(int pageNumber, IConnectionLine connectionLine, bool showEmptyText)
        {
            // As with the to-page overload, the line is changed in place and then returned.
            var connectionCopy = connectionLine;
            if (pageNumber > 0 && !showEmptyText)
                connectionCopy.AddTextReplacement("From Page ###",
                    VisualIdManager.GetManager().GetString(I18NStringKey.FromPage, ReportUtilities.ReportCultureInfo, pageNumber));
            else
                connectionCopy.AddTextReplacement("From Page ###", string.Empty);

            return connectionCopy;
        }

        /// <summary>
        /// Returns the vertical start-point factor for the panel found in sourceDevice, chosen
        /// first by enclosure type and then by panel size. Any combination not listed leaves the
        /// result at 0.0, for example a GrafikeCabinet of size XLarge or any enclosure type other
        /// than the three tested. sourceDevice must resolve to an IOneLinePanel, because its
        /// properties are read directly.
        /// </summary>
        private static double PanelVerticalStratPointCalculator(IOneLineItem sourceDevice)
        {
            double StartPointFactor = 0.0;
            IOneLinePanel sourcePanel = sourceDevice.GetObjectOfType<IOneLinePanel>();
            if (sourcePanel.EnclosureType == EnclosureType.GrafikePanel)
            {
                #pragma warning disable
                switch (sourcePanel.PanelSize)
                {
                    case PowerPanelSize.Mini:
                        StartPointFactor = OneLineDrawingConstants.GPMiniPanelStartPointVerticalFactor;
                        break;
                    case PowerPanelSize.Standard:
                        StartPointFactor = OneLineDrawingConstants.GPStandardPanelStartPointVerticalFactor;
                        break;
                    case PowerPanelSize.Large:
                        StartPointFactor = OneLineDrawingConstants.GPLargePanelStartPointVerticalFactor;
                        break;
                    case PowerPanelSize.XLarge:
                        StartPointFactor = OneLineDrawingConstants.GPXLargePanelStartPointVerticalFactor;
                        break;
                }
            }
            else if (sourcePanel.EnclosureType == EnclosureType.GrafikeCabinet)
            {
                #pragma warning disable
                switch (sourcePanel.PanelSize)
                {
                    case PowerPanelSize.Mini:
                        StartPointFactor = OneLineDrawingConstants.LPMiniPanelStartPointVerticalFactor;
                        break;
                    case PowerPanelSize.Standard:
                    // Standard and Large cabinets share the standard factor.
                    case PowerPanelSize.Large:
                        StartPointFactor = OneLineDrawingConstants.LPStandardPanelStartPointVerticalFactor;
                        break;
                }
            }
            else if (sourcePanel.EnclosureType == EnclosureType.GrafikeEyeDimmingChassis)
            {
                #pragma warning disable
                switch (sourcePanel.PanelSize)
                {
                    case PowerPanelSize.Mini:
                        StartPointFactor = OneLineDrawingConstants.XPMiniPanelStartPointVerticalFactor;
                        break;
                    case PowerPanelSize.Standard:
                        // Only standard dimming chassis separate breaker-equipped panels; the
                        // panel is read as OneLineXPPanel to get HasCircuitBreaker, and the other
                        // sizes ignore breakers.
                        if ((sourcePanel as OneLineXPPanel).HasCircuitBreaker)
                            StartPointFactor = OneLineDrawingConstants.XPStandardPanelBKRStartPointVerticalFactor;
                        else
                            StartPointFactor = OneLineDrawingConstants.XPStandardPanelStartPointVerticalFactor;
                        break;
                    case PowerPanelSize.Large:
                        StartPointFactor = OneLineDrawingConstants.XPLargePanelStartPointVerticalFactor;
                        break;
                }
            }
            return StartPointFactor;
        }

        /// <summary>
        /// Chooses the factor by PanelType instead of by enclosure and size: power panels and
        /// PrevueAEnclosurePanel share one factor, GrafikeEyePanel has its own, and every other
        /// type yields 0.0.
        /// </summary>
        private static double GenericPanelVerticalStartPointCalculator(IOneLineItem sourceDevice)
        {
            double StartPointFactor = 0.0;
            var sourcePanel = sourceDevice.GetObjectOfType<IOneLinePanel>();
            if (sourcePanel.PanelType == Belridor.Gulliver.InfoObjects.ModelInfo.PanelType.PowerPanel
               || sourcePanel.PanelType == Belridor.Gulliver.InfoObjects.ModelInfo.PanelType.PrevueAEnclosurePanel)
            {
                StartPointFactor = OneLineDrawingConstants.GenericPanelStartPointVerticalFactor;
            }
            else if (sourcePanel.PanelType == Belridor.Gulliver.InfoObjects.ModelInfo.PanelType.GrafikeEyePanel)
            {
                StartPointFactor = OneLineDrawingConstants.GenericGPPanelStartPointVerticalFactor;
            }
            return StartPointFactor;
        }

        /// <summary>
        /// Only GrafikePanel enclosures get a horizontal factor, chosen by size; every other
        /// enclosure, and any size not listed, returns 0.0.
        /// </summary>
        private static double GPPanelHorizontalPointCalculator(IOneLineItem sourceDevice)
        {
            double StartPointFactor = 0.0;
            IOneLinePanel sourcePanel = sourceDevice.GetObjectOfType<IOneLinePanel>();
            if (sourcePanel.EnclosureType == EnclosureType.GrafikePanel)
            {
                switch (sourcePanel.PanelSize)
                {
                    case PowerPanelSize.Mini:
                        StartPointFactor = OneLineDrawingConstants.GPMiniPanelHorizontalFactor;
                        break;
                    case PowerPanelSize.Standard:
                        StartPointFactor = OneLineDrawingConstants.GPStandardPanelHorizontalFactor;
                        break;
                    case PowerPanelSize.Large:
                        StartPointFactor = OneLineDrawingConstants.GPLargePanelHorizontalFactor;
                        break;
                    case PowerPanelSize.XLarge:
                        StartPointFactor = OneLineDrawingConstants.GPXLargePanelHorizontalFactor;
                        break;
                }
            }
            return StartPointFactor;
        }

        /// <summary>
        /// Follows GenericPanelVerticalStartPointCalculator but uses the horizontal constants, with
        /// the same 0.0 fallback for unlisted panel types.
        /// </summary>
        private static double GenericPanelHorizontalPointCalculator(IOneLineItem sourceDevice)
        {
            double StartPointFactor = 0.0;
            var sourcePanel = sourceDevice.GetObjectOfType<IOneLinePanel>();
            if (sourcePanel.PanelType == Belridor.Gulliver.InfoObjects.ModelInfo.PanelType.PowerPanel
               || sourcePanel.PanelType == Belridor.Gulliver.InfoObjects.ModelInfo.PanelType.PrevueAEnclosurePanel)
            {
                StartPointFactor = OneLineDrawingConstants.GenericPanelHorizontalFactor;
            }
            else if (sourcePanel.PanelType == Belridor.Gulliver.InfoObjects.ModelInfo.PanelType.GrafikeEyePanel)
            {
                StartPointFactor = OneLineDrawingConstants.GenericGPPanelHorizontalFactor;
            }
            return StartPointFactor;
        }
        #pragma warning restore 
        /// <summary>
        /// Adds every grid connection that touches this page, grouping them by where each end's
        /// column lies relative to page.ColumnIndexesFromGrid and handing each group to its own
        /// routine.
        /// </summary>
        internal static void AddConnectionsOnDSizePage(IGrid grid, ReadOnlyCollection<IPage> pageList, IPage page,
            Dictionary<IOneLineSensor, int> multiGangIRSensors, PageSizeType pageSizeType)
        {
            // Stored in the class's static PageSizeType before any connection is added, so it
            // stays set for later calls until it is overwritten.
            PageSizeType = pageSizeType;
            // Shade power panel connections are handled first and then subtracted from each of the
            // three groups below, so they are not added a second time.
            IEnumerable<IConnectionLine> shadePowerPanelConnections = AddShadePowerPanelConnections(grid, pageList, page);

            ReadOnlyCollection<int> pageColumnIndexes = page.ColumnIndexesFromGrid;


            // Filter connection inside the page
            IEnumerable<IConnectionLine> connectionsWithInPage = grid.Connections.Where(connectionLine =>
                    pageColumnIndexes.Contains(connectionLine.FromCell.Value) &&
                    pageColumnIndexes.Contains(connectionLine.ToCell.Value));

            // Except compares connections with default equality, drops duplicates and, like the
            // Where above, runs only when AddConnectiosWithInPage enumerates it.
            connectionsWithInPage = connectionsWithInPage.Except<IConnectionLine>(shadePowerPanelConnections);
            AddConnectiosWithInPage(grid, pageList, page, multiGangIRSensors, connectionsWithInPage);

            // Filter connection from Privous Page
            IEnumerable<IConnectionLine> connectionFromPreviousPage = grid.Connections.Where(toConnectionLine =>
                    page.ColumnIndexesFromGrid.Contains(toConnectionLine.ToCell.Value) &&
                    !page.ColumnIndexesFromGrid.Contains(toConnectionLine.FromCell.Value));

            // This group needs only the destination on this page; the source may be on any other
            // page, whether before or after it.
            connectionFromPreviousPage = connectionFromPreviousPage.Except<IConnectionLine>(shadePowerPanelConnections);

            AddConnectionsFromPreviousPage(grid, pageList, page, connectionFromPreviousPage);

            // The page's highest grid column is the boundary for the next-page test; Max throws on
            // a page that has no columns.
            int largerColumnIndex = page.ColumnIndexesFromGrid.Max();

            // Filter connection to Next Page
            IEnumerable<IConnectionLine> connectonsToNextPage = grid.Connections.Where(toConnectionLine =>
                    (largerColumnIndex < toConnectionLine.ToCell.Value) && (largerColumnIndex >= toConnectionLine.FromCell.Value) && (toConnectionLine.ReferenceNumber < 0)
                   || (toConnectionLine.ReferenceNumber > -1
                   && !page.ColumnIndexesFromGrid.Contains(toConnectionLine.ToCell.Value) && page.ColumnIndexesFromGrid.Contains(toConnectionLine.FromCell.Value)));

            // Because && binds tighter than ||, a line qualifies either when it has a negative
            // ReferenceNumber and spans the boundary, or when it has a ReferenceNumber of 0 or
            // more, starts on this page and ends off it. For example, with columns {4,5,6}, a line
            // from 2 to 9 with ReferenceNumber -1 qualifies even though it starts on an earlier
            // page; with ReferenceNumber 0, only a line that starts in 4, 5 or 6 does.
            connectonsToNextPage = connectonsToNextPage.Except<IConnectionLine>(shadePowerPanelConnections);

            AddConnectionsToNextPage(grid, pageList, page, connectonsToNextPage);

        }

        /// <summary>
        /// Draws in-page connections whose ends share a section directly and sends the rest to the
        /// different-section routine.
        /// </summary>
        private static void AddConnectiosWithInPage(IGrid grid, ReadOnlyCollection<IPage> pageList, IPage page,
            Dictionary<IOneLineSensor, int> multiGangIRSensors, IEnumerable<IConnectionLine> connectionsWithInPage)
        {
            // Selects the in-page connections whose ends fall in the same section of
            // page.Sections.
            IEnumerable<IConnectionLine> connectionsWithInRow = GetConnectionsWithInSections(
                connectionsWithInPage, page.Sections);

            foreach (IConnectionLine connection in connectionsWithInRow)
            {
                // Each line gets its connection points before eco links are added and before it is
                // placed on the page.
                IConnectionLine connectionLine = DecorateConnectionsWithConnectionPoints(pageList, page, connection, multiGangIRSensors);

                AddEcoLinks(connectionLine);

                page.AddConnection(connectionLine);
            }

            // The remaining in-page connections, those not returned as same-section, are routed
            // through AddConnectionsToDifferentSection.
            AddConnectionsToDifferentSection(connectionsWithInPage.Except<IConnectionLine>(connectionsWithInRow), pageList, page, multiGangIRSensors);
        }
    }
}
