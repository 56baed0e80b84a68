/*
 * Draws a network switch from its model canvas and registers its ports with the page connection
 * manager. Each port that feeds something gets an out-point provider keyed by the port and its
 * target Id. Each port fed from elsewhere gets an in-point provider. The providers map a port
 * number to a point in the model drawing, then transform it into the grid that holds this switch's
 * group, so all points and wires share that grid's coordinates. The out-point provider also
 * returns a routing margin and, for wires leaving the group, the group's layout slot.
 */
using Belridor.Gulliver.QuantumResi.Reports.Riser;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportView
{
    public  class PoESwitchView : Viewbox, IPoEView
    {
        #region Private Members
        private PoEDeviceType deviceType;
        private bool isPowerRequired;
        /// <summary>
        /// Starts at one ConnectionMargin and grows by one more with each in-group out-point
        /// requested, so each later wire gets a wider clearance and results depend on call order.
        /// </summary>
        private double inSideGroupConnectionMargin = PoEReportConfigurationData.PanelConfiguration.ConnectionMargin;
        /// <summary>
        /// Added to the input point's Y, which moves it down, when an input switch needs power.
        /// </summary>
        private double YOffset = 28;
        #endregion Private Members

        #region Constructor


        public PoESwitchView(IPoEDeviceData deviceData)
        {
            DataContext = deviceData;
            var panelModelcanvas = Singleton<PoEDXFHelper>.Instance.GetPanelModelCanvas(deviceData);
            deviceType = deviceData.DeviceType;
            this.Child = panelModelcanvas;
            isPowerRequired = deviceData.IsPowerRequired;
            AddConnectionPoints(deviceData);
            Singleton<PoEReportCommonData>.Instance.RegisterDrawingDataForDxfExport(deviceData.Id, GetDrawingData);
        }

        private PoEDrawingData GetDrawingData()
        {
            var page = this.FindParent<PoEReportPageView>();
            var drawingRectangle = new Rect(
                                this.TranslatedPoint(new Point(), page),
                                this.TranslatedPoint(new Point(ActualWidth, ActualHeight), page));
            return new PoEDrawingData(drawingRectangle);
        }
        #endregion Constructor

        #region Private Methods
        private void AddConnectionPoints(IPoEDeviceData deviceData)
        {
            // Ports connected to an internal processor get no connection points at all.
            foreach (PoEPortData port in deviceData.Ports)
            {
                if (!port.IsConnectedToInternalProcessor())
                {
                    if (port.PoEConnectable != null)
                    {
                        // Pairs this port's Id with the Id of what it feeds, so the manager can
                        // match it to that item's input port.
                        Singleton<PoEPageConnectionManager>.Instance.AddOutPutConnectionPort(new OutPortConnectionDetail(port.Id, port.PoEConnectable.Id, ProvideOutConnectionPoint));
                    }
                    if (port.ConnectedTo != null)
                    {
                        Singleton<PoEPageConnectionManager>.Instance.AddInputConnectionPort(new InPortConnectionDetail(port.Id, ProvideInConnectionPoint));
                    }
                }
            }
        }

        private ConnectionPointResult ProvideInConnectionPoint(uint ownerID)
        {
            Point point;
            // An input switch uses the same model point as the CCX device and ignores the port
            // number.
            if (deviceType == PoEDeviceType.InputPOESwitch)
            {
                point = PowerDrawingDeviceDXFModelPoints.CCXConnectionPoint;

                if (isPowerRequired)
                {
                    point.Y += YOffset;
                }
            }
            else
            {
                var portNumber = GetPortNumber(ownerID);
                // Emergency switch types have their own port layout in the model drawing.
                if (deviceType == PoEDeviceType.EmergencyPortsSwitch || deviceType == PoEDeviceType.Q_POE_EmergencySwitch)
                {
                    point = PoESwitchDXFModelPoints.GetEmergencyPoESwitchInPoint(portNumber);
                }
                else
                {
                    point = PoESwitchDXFModelPoints.GetPoESwitchInPoint(portNumber);
                }
            }
            
            return new ConnectionPointResult (TransformPoint(point), Rect.Empty, 0);
        }

        private ConnectionPointResult ProvideOutConnectionPoint(uint ownerID)
        {
            double margin = 0;
            Rect row = Rect.Empty;
            var portNumber = GetPortNumber(ownerID);
            Point outPoint;
            // The type comes from this switch's data for every port; an LTEModem uses one fixed
            // out-point.
            PoEDeviceType deviceType = GetOwnerPoEDeviceType(ownerID);
            if (deviceType == PoEDeviceType.LTEModem)
            {
                outPoint = PoESwitchDXFModelPoints.LTEModemOutConnectionPoint;
            }
            else if (deviceType == PoEDeviceType.EmergencyPortsSwitch || deviceType == PoEDeviceType.Q_POE_EmergencySwitch)
            {
                outPoint = PoESwitchDXFModelPoints.GetEmergencyPoESwitchOutPoint(portNumber);
            }
            else
            {
                outPoint = PoESwitchDXFModelPoints.GetPoESwitchOutPoint(portNumber);
            }

            if (PoEPortDataExtensions.IsConnectedWithInPoEDeviceGroup(((IPoEDeviceData)DataContext).GetPortData(portNumber)))
            {
                // For wires that stay inside the group, the margin is the distance from the
                // out-point to the switch's right edge plus the running margin; e.g. width 200, X
                // 180 and running margin 10 give 30, and the next such wire starts from 20.
                margin = (this.ActualWidth - outPoint.X) + inSideGroupConnectionMargin;
                inSideGroupConnectionMargin += PoEReportConfigurationData.PanelConfiguration.ConnectionMargin;            }
            else
            {
                // For wires that leave the group, the group's layout slot in its parent grid goes
                // with the result, and the margin comes from the switch's connection level.
                var parent = this.FindParent<PoEProcDeviceGroupView>() as FrameworkElement;
                if (parent != null)
                {
                    row = LayoutInformation.GetLayoutSlot(parent);
                }
                margin = PoEReportConfigurationData.GetConnectionMarginAtLevelForPage((DataContext as IPoEDeviceData).ConnectionLevel);
            }            
            outPoint = TransformPoint(outPoint);
            return new ConnectionPointResult(outPoint, row, margin);
        }

        private Point TransformPoint(Point point)
        {
            // Requires the switch to sit inside a group view that itself has a Grid ancestor; the
            // group is a Grid, so the search starts from the group to reach the grid above it.
            var parent = this.FindParent<PoEProcDeviceGroupView>().FindParent<Grid>();
            var transFormMatrix = this.TransformToAncestor(parent);
            return transFormMatrix.Transform(point);
        }

        private int GetPortNumber(uint ownerPortID)
        {
            // Finds the port with this Id; its PortNumber selects the point in the model drawing.
            return ((IPoEDeviceData)DataContext).Ports.FirstOrDefault(p => p.Id == ownerPortID).PortNumber;
        }

        private PoEDeviceType GetOwnerPoEDeviceType(uint ownerPortID)
        {
            return ((IPoEDeviceData)DataContext).DeviceType;
        }
        #endregion Private Methods
    }
}
