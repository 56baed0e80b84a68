/*
 * Builds the on-screen view of one powered device, either from that device's own report data or
 * from an item connected to a switch. The constructor picks a drawing canvas by device type, wraps
 * it in a Viewbox, and registers two callbacks with shared singletons. One gives the view's
 * page-relative rectangle for DXF export. The other lets the page connection manager fetch the
 * point where a wire enters the device. Both callbacks read live layout, so they depend on the
 * view already sitting inside a page and having been laid out.
 */
using Belridor.Gulliver.QuantumResi.Reports.Riser;
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportView
{
    public class PoEDeviceView : StackPanel, IPoEView
    {
        /// <summary>
        /// Keys both registrations, the export entry and the input connection port, so a wire aimed
        /// at this Id ends at this view.
        /// </summary>
        private readonly uint Id;
        private readonly PoEDeviceType deviceType;

        /// <summary>
        /// Builds the view from power-drawing device data; the label passed to the canvas is the
        /// parent's name rather than the item's own name.
        /// </summary>
        public PoEDeviceView(IPoEPowerDrawingDeviceData procData)
        {
            Id = procData.Id;
            deviceType = procData.DeviceType;
            DataContext = procData;
            Orientation = Orientation.Horizontal;
            Margin = PoEReportConfigurationData.FloorConfiguration.Margin;
            CreateDeviceView(procData.ModelNumber, procData.ParentName, procData.ParentFullPath);
            // Hands over a method, not a rectangle, so the position is measured when export asks
            // for it rather than at construction.
            Singleton<PoEReportCommonData>.Instance.RegisterDrawingDataForDxfExport(Id, GetDrawingData);
        }

        public PoEDeviceView(IPoEConnectedItem connectedProc)
        {
            Id = connectedProc.Id;
            deviceType = connectedProc.DeviceType;
            DataContext = connectedProc;
            Orientation = Orientation.Horizontal;
            CreateDeviceView(connectedProc.ModelNumber, connectedProc.Name, connectedProc.ParentFullPath);
            Singleton<PoEReportCommonData>.Instance.RegisterDrawingDataForDxfExport(Id, GetDrawingData);
        }

        private PoEDrawingData GetDrawingData()
        {
            // Translates the top-left and bottom-right corners into page coordinates, so any page
            // scaling is included; e.g. a 100x40 view at offset (20,30) with no scaling gives
            // Rect(20,30,100,40).
            var page = this.FindParent<PoEReportPageView>();
            var drawingRectangle = new Rect(
                                this.TranslatedPoint(new Point(), page),
                                this.TranslatedPoint(new Point(ActualWidth, ActualHeight), page));
            return new PoEDrawingData(drawingRectangle);
        }

        private void CreateDeviceView(string modelNumber, string name, string parentFullPath)
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Bottom;
            Canvas canvas = null;

            // Device types not listed here leave the canvas null; the view then holds an empty
            // Viewbox but still registers its input port.
            switch (deviceType)
            {
                case PoEDeviceType.CCX:
                case PoEDeviceType.QP6:
                case PoEDeviceType.QP_1L:
                case PoEDeviceType.QP_2L:
                    canvas = Singleton<PoEDXFHelper>.Instance.GetCanvas(deviceType, name, parentFullPath);
                    break;
                case PoEDeviceType.ScarletMacawTouchScreenKeypad:
                    canvas = Singleton<PoEDXFHelper>.Instance.GetScarletMacawKeypadCanvas(modelNumber, name, parentFullPath);
                    break;
            }

            Viewbox viewBox = new Viewbox();
            if (canvas != null)
            {
                viewBox.Child = canvas;
            }
            viewBox.VerticalAlignment = VerticalAlignment.Stretch;
            viewBox.HorizontalAlignment = HorizontalAlignment.Right;
            Children.Add(viewBox);
            // Runs after the first constructor's own Margin assignment, so this panel margin is
            // the one that remains in both constructors.
            Margin = new Thickness(PoEReportConfigurationData.PanelConfiguration.Margin);
            // The connection manager later calls ProvideInConnectionPoint with this Id to find
            // where the incoming wire ends.
            Singleton<PoEPageConnectionManager>.Instance.AddInputConnectionPort(new InPortConnectionDetail(Id, ProvideInConnectionPoint));
        }

        /// <summary>
        /// Builds a text label using the processor font settings from the report configuration.
        /// </summary>
        private TextBlock CreateTextView(string text)
        {
            return new TextBlock()
            {
                FontSize = PoEReportConfigurationData.ProcConfiguration.FontConfiguration.FontSize,
                FontFamily = PoEReportConfigurationData.ProcConfiguration.FontConfiguration.FontFamily,
                FontWeight = PoEReportConfigurationData.ProcConfiguration.FontConfiguration.FontWeight,
                Text = text
            };
        }

        /// <summary>
        /// The group view is itself a Grid, so inside a group the search skips past it to the grid
        /// that holds the group; otherwise the nearest Grid is used. The model point for the device
        /// type, or (0,0) for an unlisted type, is transformed into that grid's coordinates. Input
        /// points carry an empty row rectangle and a zero margin.
        /// </summary>
        private ConnectionPointResult ProvideInConnectionPoint(uint ownerId)
        {
            var groupView = this.FindParent<PoEProcDeviceGroupView>();
            var viewParent = groupView != null ? groupView.FindParent<Grid>() : this.FindParent<Grid>();
            var transFormMatrix = TransformToAncestor(viewParent);
            Point point = new Point();
            switch (deviceType)
            {
                case PoEDeviceType.CCX:
                    point = PowerDrawingDeviceDXFModelPoints.CCXConnectionPoint;
                    break;
                case PoEDeviceType.QP6:
                    point = PowerDrawingDeviceDXFModelPoints.QP6ConnectionPoint;
                    break;
                case PoEDeviceType.ScarletMacawTouchScreenKeypad:
                    point = PowerDrawingDeviceDXFModelPoints.ScarletMacawKeypadConnectionPoint;
                    break;
                case PoEDeviceType.QP_1L:
                    point = PowerDrawingDeviceDXFModelPoints.QP1LConnectionPoint;
                    break;
                case PoEDeviceType.QP_2L:
                    point = PowerDrawingDeviceDXFModelPoints.QP2LConnectionPoint;
                    break;
            }
            return new ConnectionPointResult(transFormMatrix.Transform(point),
                                             Rect.Empty,
                                             0);
        }
    }
}
