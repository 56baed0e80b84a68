/*
 * Shows the cloud symbol for a group of ports and registers one outgoing connection for each port.
 * Every connection starts at the same point on the cloud drawing, mapped into the nearest Grid
 * ancestor. Each request receives a larger margin, so the lines stay apart. The view also
 * registers itself under id 2 so DXF export can read its placement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportView;

public class PoECloudView : StackPanel, IPoEView
{
    /// <summary>
    /// Starts at one margin rather than zero and grows on every connection-point request.
    /// </summary>
    private double inSideGroupConnectionMargin = PoEReportConfigurationData.PanelConfiguration.ConnectionMargin;

    /// <summary>
    /// Initializes a new instance of the <see cref="PoECloudView"/> class.
    /// </summary>
    /// <param name="ports">PoE ports in the cloud group.</param>
    public PoECloudView(IEnumerable<IPoEPortData> ports)
    {
        DataContext = ports;
        CreateCloudView(ports);
        // The callback converts this view's top-left and bottom-right corners into the coordinates
        // of the enclosing PoEReportPageView.
        Singleton<PoEReportCommonData>.Instance.RegisterDrawingDataForDxfExport(2u, GetDrawingData);
    }

    private PoEDrawingData GetDrawingData()
    {
        UIElement reportPageView = UtilityFunctions.FindParent<PoEReportPageView>(this);
        return new PoEDrawingData(new Rect(UtilityFunctions.TranslatedPoint(this, new Point(), reportPageView), UtilityFunctions.TranslatedPoint(this, new Point(ActualWidth, ActualHeight), reportPageView)));
    }

    private void CreateCloudView(IEnumerable<IPoEPortData> ports)
    {
        HorizontalAlignment = HorizontalAlignment.Left;
        VerticalAlignment = VerticalAlignment.Bottom;

        Canvas cloudDxf = Singleton<PoEDXFHelper>.Instance.GetCloudDxf();
        Viewbox topPanelViewbox = new Viewbox { Child = cloudDxf };
        topPanelViewbox.VerticalAlignment = VerticalAlignment.Top;
        topPanelViewbox.HorizontalAlignment = HorizontalAlignment.Left;
        Children.Add(topPanelViewbox);

        // Just adding space so that the connection point logic doesnt break.
        double margin = PoEReportConfigurationData.PanelConfiguration.ConnectionMargin * ports.Count();
        // Four ports with a margin of 10 reserve 40 on the right.
        Margin = new Thickness(0, 0, margin, 0);

        // Called once per cloud view, before its ports register.
        PoECloudDXFModelPoints.ResetOutConnectionPointNumber();
        foreach (IPoEPortData port in ports)
        {
            Singleton<PoEPageConnectionManager>.Instance.AddOutPutConnectionPort(
                new OutPortConnectionDetail(
                    2u, port.Id, ProvideOutConnectionPoint));
        }
    }

    private ConnectionPointResult ProvideOutConnectionPoint(uint ownerId)
    {
        // Each call hands out the current margin and then advances it: with a margin of 10, the
        // first three calls get 10, 20 and 30. The order of the requests therefore decides which
        // line gets which margin.
        double connectionMargin = inSideGroupConnectionMargin;
        inSideGroupConnectionMargin += PoEReportConfigurationData.PanelConfiguration.ConnectionMargin;

        UIElement mainGrid = UtilityFunctions.FindParent<Grid>(this);

        // TransformToAncestor throws if mainGrid is not an ancestor of this view, so the view must
        // already sit inside a Grid.
        return new ConnectionPointResult(
            TransformToAncestor(mainGrid).Transform(PoECloudDXFModelPoints.GetPoECloudDXFModelPoints()), Rect.Empty, connectionMargin);
    }
}
