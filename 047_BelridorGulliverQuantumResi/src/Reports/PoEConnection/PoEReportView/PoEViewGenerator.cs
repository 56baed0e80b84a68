/*
 * Turns report data objects into WPF views for one printable page of the power-over-Ethernet
 * connection report. CreateView dispatches on each object's DataType. A page request builds a grid
 * whose columns follow connection levels, then lays out each floor in turn: power-sourcing devices
 * are stacked bottom-up in their level's column, connected items go above them, and a floor-name
 * row and a separator row follow. Once all floors are placed, ports wired to the building network
 * are gathered into one cloud view and the legend is attached. Per-level connection counts are
 * computed at the start of a page and kept in a field that every margin calculation for that page
 * reads, so a page must be started before any floor is laid out.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportView
{
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

    /// <summary>
    /// View Generator for PoE report.
    /// </summary>
    public class PoEViewGenerator : Singleton<PoEViewGenerator>, IPoEViewGenerator
    {
        /// <summary>
        /// Dictionary for connection level and connection count.
        /// </summary>
        private Dictionary<int, int> connectionLevelAndConnectionCountMap;
        /// <summary>
        /// Private constructor for PoE view generator.
        /// </summary>
        private PoEViewGenerator()
        {
        }

        /// <summary>
        /// Creates PoE view.
        /// </summary>
        /// <param name="viewData">view data.</param>
        /// <returns>PoE view.</returns>
        public IPoEView CreateView(IPoEViewData viewData)
        {
            IPoEView view = null;
            // Each case casts to the interface that matches its DataType. A type not listed here,
            // such as the PoEPort type that port data reports, reaches the default branch and
            // throws.
            switch (viewData.DataType)
            {
                case PoEViewDataType.Page:
                    view = this.CreatePageView((IPoEPageData)viewData);
                    break;
                case PoEViewDataType.Legend:
                    view = this.CreateLegendView((IPoELegendData)viewData);
                    break;
                case PoEViewDataType.Floor:
                    view = this.CreateFloorView((IPoEFloorData)viewData);
                    break;
                case PoEViewDataType.PoEDevice:
                    view = this.CreateDeviceView((IPoEDeviceData)viewData);
                    break;
                case PoEViewDataType.PowerDrawingDevice:
                    view = this.CreateProcView((IPoEPowerDrawingDeviceData)viewData);
                    break;
                case PoEViewDataType.PoEConnectedItem:
                    view = this.CreateConnectedItemView((IPoEConnectedItem)viewData);
                    break;
                default:
                    throw new System.NotImplementedException();
            }

            return view;
        }

        /// <summary>
        /// Creates a page view.
        /// </summary>
        /// <param name="poePageData">Page data.</param>
        /// <returns>Page view.</returns>
        private IPoEView CreatePageView(IPoEPageData poePageData)
        {
            // This runs first, so every view placed below is positioned against this page's
            // freshly reset margin state in the shared configuration.
            PoEReportConfigurationData.ResetConnectionMarginForPage();
            PoEReportPageView pageView = new PoEReportPageView(poePageData);
            
            // The map from connection level to its largest connection count lives in an instance
            // field because GetMargin reads it for every device and item. It must be assigned
            // before any floor is laid out, and the next page replaces it.
            this.connectionLevelAndConnectionCountMap = PoEPageDataExtensions.GetMaxConnectionPerConnectionLevel(poePageData);
            pageView.BeginInit();
            var minMaxLevels = PoEPageDataExtensions.CalculateMinMaxLevelsInPage(poePageData);
            // Column 0 holds the cloud and column 1 the floor names. Each level from minLevel to
            // maxLevel gets column level - minLevel + 2. For levels 1 to 3 that is 3 - 1 + 3 = 5
            // columns, with the levels in columns 2, 3 and 4.
            pageView.AddColumns((minMaxLevels.maxLevel - minMaxLevels.minLevel) + 3);
            // Floors are laid out in the order given, and each call appends its own rows below the
            // previous floor's separator.
            foreach (IPoEFloorData poeFloorData in poePageData.Floors)
            {
                this.AddFloorDevicesToPage(pageView, poeFloorData, minMaxLevels.minLevel);
            }

            // This runs after all floors, so the cloud's row, counted back from the final bottom
            // row, lands on the last floor.
            this.AddPoECloudToView(pageView, poePageData.Floors);
            pageView.EndInit();
            // The legend is built through CreateView, which routes the legend data to
            // CreateLegendView. This happens after EndInit, once the grid is complete.
            pageView.Legend.Content = this.CreateView(new PoELegendViewData(poePageData));
            return pageView;
        }

        /// <summary>
        /// Creates the view for Legend to be shown on report view.
        /// </summary>
        /// <param name="legendData">Legend data.</param>
        /// <returns> Legend view.</returns>
        private IPoEView CreateLegendView(IPoELegendData legendData)
        {
            return new PoELegendView(legendData);
        }

        /// <summary>
        /// Creates a floor view to be shown on report.
        /// </summary>
        /// <param name="floorData">Floor data.</param>
        /// <returns>Floor view.</returns>
        private IPoEView CreateFloorView(IPoEFloorData floorData)
        {
            return new PoEFloorView(floorData);
        }

        /// <summary>
        /// Creates Proc device view to be shown over page view.
        /// </summary>
        /// <param name="deviceData">Device data.</param>
        /// <returns>Proc device group view.</returns>
        private IPoEView CreateDeviceView(IPoEDeviceData deviceData)
        {
            return new PoEProcDeviceGroupView(deviceData);
        }

        /// <summary>
        /// Creates a proc device view to be shown over page view.
        /// </summary>
        /// <param name="procData"> Proc data.</param>
        /// <returns>Proc device view.</returns>
        private IPoEView CreateProcView(IPoEPowerDrawingDeviceData procData)
        {
            return new PoEDeviceView(procData);
        }

        /// <summary>
        /// Creates a view for a connected item.
        /// </summary>
        /// <param name="connectedItemData">Connected item data.</param>
        /// <returns>Connected item view.</returns>
        private IPoEView CreateConnectedItemView(IPoEConnectedItem connectedItemData)
        {
            IPoEView view;
            // Only power-drawing devices get a view here; any other connection type throws.
            if (connectedItemData.ConnectionType == PoEReportConnectionType.PowerDrawingDevice)
            {
                view = new PoEDeviceView(connectedItemData);
            }
            else
            {
                throw new System.NotImplementedException();
            }

            return view;
        }

        /// <summary>
        /// Adds devices on the floor to page.
        /// </summary>
        /// <param name="pageView">Page view where floor devices are to be added.</param>
        /// <param name="poeFloorData">Floor data whic is to be added.</param>
        /// <param name="startLevel">Start level for the devices.</param>
        private void AddFloorDevicesToPage(PoEReportPageView pageView, IPoEFloorData poeFloorData, int startLevel)
        {
            // Groups are keyed by the byte connection level and sorted ascending, so First and
            // Last in CalculateRowCountOnFloor give the lowest and highest level.
            var orderedDevices = (from d in poeFloorData.PoEDevices
                                  group d by d.ConnectionLevel into g
                                  orderby g.Key
                                  select g);

            // Connected items are grouped the same way so they can be stacked in the same level
            // columns as the devices.
            var allConnectedItems = (from p in poeFloorData.GetAllConnectedItems()
                                     group p by p.ConnectionLevel into g
                                     orderby g.Key
                                     select g);

            // Enough rows are added up front for the tallest level column, with devices and
            // connected items counted together.
            int rowCount = this.CalculateRowCountOnFloor(orderedDevices, allConnectedItems);
            pageView.AddRows(rowCount);

            // Maps a column to the row index just above its last filled row, so connected items
            // can continue stacking upward where the devices stopped.
            Dictionary<int, int> levelBottomRow = new Dictionary<int, int>();

            foreach (var levelGroup in orderedDevices)
            {
                // This uses the same mapping as the column count in CreatePageView: with
                // startLevel 1, a level 3 device goes to column 4.
                int column = levelGroup.Key - startLevel + 2;
                int rowNumber = pageView.RowCount; // This is the row number at the bottom of the page view.

                // The device with the highest input-owner ID takes the bottom row, and each
                // following device sits one row higher.
                foreach (var device in (
                    from device in levelGroup
                    orderby device.getInputOwnerID() descending
                    select device))
                {
                    var view = pageView.AddViewToPage(device, rowNumber - 1, column);
                    // Indents by the margin of the level below this one. For example, with a
                    // ConnectionMargin of 10 and a map entry of 3 for level 1, a level 2 device
                    // moves 3 * 10 + 10 = 40 to the right of its own margin.
                    double curMargin = this.GetMargin(device.ConnectionLevel - 1);
                    view.Margin = new System.Windows.Thickness(
                        view.Margin.Left + curMargin,
                        view.Margin.Top,
                        view.Margin.Right,
                        view.Margin.Bottom);
                    rowNumber--;
                }

                // Records the next free row above this column's devices. With 4 rows and 2
                // devices, rows 3 and 2 are used and 2 is stored, so the first connected item goes
                // into row 1.
                levelBottomRow[column] = rowNumber;
            }

            // Connected items are shifted by the proc configuration's left margin, on top of the
            // level margin that devices also get.
            double invisibleMargin = PoEReportConfigurationData.ProcConfiguration.Margin.Left;
            foreach (var levelGroup in allConnectedItems)
            {
                int column = levelGroup.Key - startLevel + 2;

                // A level that has connected items but no devices on this floor starts stacking
                // from the bottom row.
                if (!levelBottomRow.ContainsKey(column))
                {
                    levelBottomRow[column] = pageView.RowCount;
                }

                int rowNumber = levelBottomRow[column];
                foreach (var p in levelGroup)
                {
                    System.Windows.FrameworkElement view = null;
                    if (p is IPoEConnectedItem)
                    {
                        IPoEConnectedItem item = (IPoEConnectedItem)p;
                        // Items leading to the building network get no view and take no row here;
                        // the cloud built by AddPoECloudToView stands for them instead.
                        if (item.ConnectionType != PoEReportConnectionType.BuildingNetwork)
                        {
                            // Other connected items are drawn as cross-page reference views, with
                            // true passed as the second argument.
                            view = new PoECrossPageReferenceView(item, true);
                            pageView.AddViewToPage(view, rowNumber - 1, column);
                        }
                    }
                    else
                    {
                        // Anything that is not an IPoEConnectedItem is handed to the page as data,
                        // and the page returns the view it created for it.
                        view = pageView.AddViewToPage(p, rowNumber - 1, column);
                    }

                    // A row is used up only when a view was placed, so a skipped building-network
                    // item leaves no gap in the stack.
                    if (view != null)
                    {
                        double curMargin = this.GetMargin(p.ConnectionLevel - 1);
                        view.Margin = new System.Windows.Thickness(
                            view.Margin.Left + curMargin + invisibleMargin,
                            view.Margin.Top,
                            view.Margin.Right,
                            view.Margin.Bottom);
                        rowNumber--;
                    }
                }

                levelBottomRow[column] = rowNumber;
            }

            // One row is appended below the tallest column to hold the floor name.
            pageView.AddRows(1);

            // Add floor name to the leftmost column and the row which is second from the bottom.
            pageView.AddViewToPage(poeFloorData, pageView.RowCount - 1, 1).Margin = PoEReportConfigurationData.FloorConfiguration.Margin;

            // Add floor separator in the bottom row to the first column.
            System.Windows.Shapes.Path separator = new System.Windows.Shapes.Path();
            separator.Stroke = PoEReportConfigurationData.FloorConfiguration.FloorSeparatorConfiguration.Color;
            separator.StrokeThickness = PoEReportConfigurationData.FloorConfiguration.FloorSeparatorConfiguration.Thickness;
            separator.Stretch = System.Windows.Media.Stretch.Fill;
            // A unit-length horizontal line stretched with Fill scales to the width of the cells
            // it occupies, so the separator runs across its whole span.
            separator.Data = new System.Windows.Media.LineGeometry(new System.Windows.Point(0, 0), new System.Windows.Point(1, 0));
            pageView.AddRows(1);
            pageView.AddViewToPage(separator, pageView.RowCount - 1, 1);
            // The span is set after the element is placed, using the page's full column count.
            separator.SetValue(System.Windows.Controls.Grid.ColumnSpanProperty, pageView.ColumnCount);
        }

        /// <summary>
        /// Adds PoE cloud to the view.
        /// </summary>
        /// <param name="pageView">View on which PoE cloud is to be added.</param>
        /// <param name="poeFloorsData">All floor data on the view.</param>
        private void AddPoECloudToView(PoEReportPageView pageView, IEnumerable<IPoEFloorData> poeFloorsData)
        {
            // Ports are collected across every floor on the page because a single cloud stands for
            // the building network on the whole page.
            List<IPoEPortData> devicesReferringToBuildingNetwork = new List<IPoEPortData>();
            foreach (IPoEFloorData poeFloorData in poeFloorsData)
            {
                // Devices are walked in the same level and input-owner order used for layout, so
                // ports are collected in the order their devices appear.
                var orderedDevices = (from d in poeFloorData.PoEDevices
                                      group d by d.ConnectionLevel into g
                                      orderby g.Key
                                      select g);

                foreach (var levelGroup in orderedDevices)
                {
                    foreach (var device in (
                        from device in levelGroup
                        orderby device.getInputOwnerID() descending
                        select device))
                    {
                        foreach (var port in device.Ports)
                        {
                            // A port with no connection fails the null check and is skipped.
                            if (port.ConnectedTo != null && port.ConnectedTo.ConnectionType == PoEReportConnectionType.BuildingNetwork)
                            {
                                devicesReferringToBuildingNetwork.Add(port);
                            }
                        }
                    }
                }
            }

            // When no port reaches the building network, no cloud is added.
            if (devicesReferringToBuildingNetwork.Any())
            {
                PoECloudView view = new PoECloudView(devicesReferringToBuildingNetwork);
                // Column 0 is reserved for the cloud. RowCount - 3 skips the last floor's
                // separator row and floor-name row, landing on that floor's bottom device row.
                pageView.AddViewToPage(view, pageView.RowCount - 3, 0);
            }
        }

        /// <summary>
        /// This method returns the Proclink margin acording to proclink number.
        /// </summary>
        /// <param name="connectinLevel">proc link info.</param>
        /// <returns>proclink margin.</returns>
        private double GetMargin(int connectinLevel)
        {
            double margin = 0.0;
            // This reads the map set by CreatePageView, so it is only meaningful while a page is
            // being built. A level with no entry gets one ConnectionMargin; an entry of c adds c
            // more, giving (c + 1) * ConnectionMargin in total.
            if (this.connectionLevelAndConnectionCountMap.ContainsKey(connectinLevel))
            {
                margin = this.connectionLevelAndConnectionCountMap[connectinLevel] * PoEReportConfigurationData.PanelConfiguration.ConnectionMargin;
            }

            margin += PoEReportConfigurationData.PanelConfiguration.ConnectionMargin;
            return margin;
        }

        private int CalculateRowCountOnFloor(
            IOrderedEnumerable<IGrouping<byte, IPoEDeviceData>> orderedDevices,
            IOrderedEnumerable<IGrouping<byte, IPoEConnectionLevelSupported>> allConnectedItems)
        {
            // Because both groupings are sorted by level, the first key is the lowest. An empty
            // grouping contributes Int32.MaxValue, so it never wins the minimum.
            int minLevel1 = orderedDevices.Any() ? orderedDevices.First().Key : System.Int32.MaxValue;
            int minLevel2 = allConnectedItems.Any() ? allConnectedItems.First().Key : System.Int32.MaxValue;
            int minLevel = System.Math.Min(minLevel1, minLevel2);

            // An empty grouping contributes 0 to the maximum. When both are empty the range runs
            // from MaxValue to 0, the loop never runs, and the floor needs 0 rows.
            int maxLevel1 = orderedDevices.Any() ? orderedDevices.Last().Key : 0;
            int maxLevel2 = allConnectedItems.Any() ? allConnectedItems.Last().Key : 0;
            int maxLevel = System.Math.Max(maxLevel1, maxLevel2);

            int maxRowCside = 0;
            // Every level in the range is visited, including levels with no devices or items, and
            // a level's row count is its devices plus its connected items.
            while (minLevel <= maxLevel)
            {
                int levelRowCount = 0;

                // For device side.
                var levelDevice = orderedDevices.FirstOrDefault(g => g.Key == minLevel);
                if (levelDevice != null)
                {
                    levelRowCount = levelDevice.Count();
                }

                // For connectedItem side.
                var levelConnectedItem = allConnectedItems.FirstOrDefault(g => g.Key == minLevel);
                if (levelConnectedItem != null)
                {
                    levelRowCount += levelConnectedItem.Count();
                }

                // The tallest level wins. With 2 devices at level 1, and 1 device plus 3 items at
                // level 2, the counts are 2 and 4, so the floor gets 4 rows.
                if (levelRowCount > maxRowCside)
                {
                    maxRowCside = levelRowCount;
                }

                minLevel++;
            }

            return maxRowCside;
        }
    }
}
