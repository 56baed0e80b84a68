/*
 * Lays out one switch and everything it feeds in a two-column grid. Column 1 gets one auto-height
 * row per connected item: a device view when the item is on the same page, or a cross-page
 * reference otherwise. The switch view goes in column 0 of the last row. Margins reserve
 * horizontal space for wires: each connected item is pushed right according to the number of
 * connections, and the group's right margin grows with the number of PoE-port connections. Views
 * nested here find this grid and then the grid above it to share wire coordinates.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportView
{
    public  class PoEProcDeviceGroupView : Grid, IPoEView
    {
        public PoEProcDeviceGroupView(IPoEDeviceData device)
        {
            DataContext = device;
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            // Connected items are added first, so the switch's row comes last and sits below them.
            AddConnectedPowerDrawingProcsAndCrossPageConnectedItems(device);
            AddDeviceView(device);
            double margin = PoEReportConfigurationData.PanelConfiguration.Margin;
            var connectionMargin= PoEReportConfigurationData.PanelConfiguration.ConnectionMargin;
            // Only ports whose connectable is a PoE port count. The right margin is
            // ConnectionMargin times (count + 1); e.g. three such ports with a margin of 10 give
            // 40.
            var count = device.Ports.Count(p => p.PoEConnectable is not null && p.PoEConnectable.ConnectionType == PoEReportConnectionType.PoEPort);
            Margin = new Thickness(margin, margin, connectionMargin * (count+1), margin);
            VerticalAlignment = VerticalAlignment.Bottom;
        }

        private void AddConnectedPowerDrawingProcsAndCrossPageConnectedItems(IPoEDeviceData device)
        {
            var connectedItems = device.GetConnectedItemsForPOEDeviceGroup();
            // One more than the number of items. With 2 items and a ConnectionMargin of 10, each
            // item's left margin becomes 30.
            var totalConnections = connectedItems.Count() + 1;
            foreach (var connectedConnectable in connectedItems)
            {
                FrameworkElement element = null;
                // Items on another page become cross-page references, except BuildingNetwork
                // items, which get no view and no margin. Items on the same page get a processor
                // view.
                if (connectedConnectable.PageNumber != device.ReportPageNumber)
                {
                    if(connectedConnectable.ConnectionType != PoEReportConnectionType.BuildingNetwork)
                        element = AddCrossPageView(connectedConnectable);
                }
                else
                {
                    element = AddProcessorView(connectedConnectable);
                }

                if (element != null)
                {
                    var connectionMargin = PoEReportConfigurationData.PanelConfiguration.ConnectionMargin;
                    var margin = element.Margin;
                    // Only the left margin is replaced; the element's top, right and bottom
                    // margins are kept.
                    element.Margin = new Thickness(connectionMargin * totalConnections, margin.Top, margin.Right, margin.Bottom);
                }
            }
        }

        /// <summary>
        /// Each call adds a new row, and RowDefinitions.Count - 1 is the index of that row.
        /// </summary>
        private FrameworkElement AddProcessorView(IPoEConnectedItem proc)
        {
            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            var control = Singleton<PoEViewGenerator>.Instance.CreateView(proc) as FrameworkElement;
            control.SetValue(RowProperty, RowDefinitions.Count - 1);
            control.SetValue(ColumnProperty, 1);
            Children.Add(control);
            return control;
        }

        private void AddDeviceView(IPoEDeviceData device)
        {
            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            // Added after all connected rows, so it takes the final row in column 0, centred.
            var view = new PoESwitchView(device);
            view.HorizontalAlignment = HorizontalAlignment.Center;
            view.Margin = PoEReportConfigurationData.DeviceLabelMargin;
            view.SetValue(RowProperty, RowDefinitions.Count - 1);
            view.SetValue(ColumnProperty, 0);            
            Children.Add(view);
        }

        private FrameworkElement AddCrossPageView(IPoEConnectedItem connectedItem)
        {
            // Like a processor view, a cross-page reference takes its own new row in column 1.
            RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            var crossPageView = new PoECrossPageReferenceView(connectedItem, false);
            crossPageView.SetValue(RowProperty, RowDefinitions.Count - 1);
            crossPageView.SetValue(ColumnProperty, 1);
            Children.Add(crossPageView);
            return crossPageView;
        }
    }
}
