/*
 * Shows a numbered reference symbol where a connection continues on another page, for either the
 * outgoing or the incoming end. The constructor stores the direction, builds the symbol, registers
 * the matching port with the connection manager, and registers drawing data under the item's id.
 * The connection callbacks map fixed points of the reference drawing into the coordinates of a
 * containing Grid. Outgoing ends also report a layout rectangle and a level-based margin.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportView;

public class PoECrossPageReferenceView : StackPanel
{
    private bool isOutConnection;

    /// <summary>
    /// Initializes a new instance of the <see cref="PoECrossPageReferenceView"/> class.
    /// </summary>
    /// <param name="connectedItem">The connected Item.</param>
    /// <param name="isOutConnection">True if its an output connection.</param>
    public PoECrossPageReferenceView(IPoEConnectedItem connectedItem, bool isOutConnection)
    {
        // Must be set before CreateCrossPageReferenceView, which reads it to choose the reference
        // key and the port kind.
        this.isOutConnection = isOutConnection;
        DataContext = connectedItem;
        CreateCrossPageReferenceView(connectedItem);
        // Keyed by the connected item's id, whereas the legend and cloud use the fixed ids 1 and
        // 2.
        Singleton<PoEReportCommonData>.Instance.RegisterDrawingDataForDxfExport(connectedItem.Id, GetDrawingData);
    }

    private PoEDrawingData GetDrawingData()
    {
        UIElement reportPageView = UtilityFunctions.FindParent<PoEReportPageView>(this);

        return new PoEDrawingData(new Rect(UtilityFunctions.TranslatedPoint(this, new Point(), reportPageView), UtilityFunctions.TranslatedPoint(this, new Point(ActualWidth, ActualHeight), reportPageView)));
    }

    private void CreateCrossPageReferenceView(IPoEConnectedItem connectedItem)
    {
        HorizontalAlignment = HorizontalAlignment.Left;
        VerticalAlignment = VerticalAlignment.Center;
        Margin = PoEReportConfigurationData.CrossPageConnectionConfiguration.Margin;

        // An outgoing end looks up its number by its own id; an incoming end uses the id it
        // connects to.
        uint referenceNumber = Singleton<PoEReportCommonData>.Instance.GetConnectionReferenceNumber(isOutConnection ? connectedItem.Id : connectedItem.ConnectedToId);
        Viewbox referenceView = CreateReferenceView(referenceNumber.ToString(), connectedItem.GetReferenceText(isOutConnection));

        if (isOutConnection)
        {
            Singleton<PoEPageConnectionManager>.Instance.AddOutPutConnectionPort(
                new OutPortConnectionDetail(
                    connectedItem.Id, connectedItem.ConnectedToId, ProvideOutConnectionPoint));
        }
        else
        {
            Singleton<PoEPageConnectionManager>.Instance.AddInputConnectionPort(
                new InPortConnectionDetail(connectedItem.Id, ProvideInConnectionPoint));
        }

        Children.Add(referenceView);
    }

    private Viewbox CreateReferenceView(string referenceNumber, string referenceText)
    {
        Canvas referenceCanvas = Singleton<PoEDXFHelper>.Instance.GetReferenceCanvas(referenceNumber, referenceText);
        Viewbox reference = new Viewbox();
        // A missing canvas leaves an empty Viewbox, so the view still takes part in layout.
        if (referenceCanvas != null)
        {
            reference.Child = referenceCanvas;
        }

        return reference;
    }

    private ConnectionPointResult ProvideInConnectionPoint(uint ownerId)
    {
        // Incoming ends report no layout rectangle and a margin of zero.
        return new ConnectionPointResult(TransformPointToMainGrid(ConnectionReferenceDXFModelPoints.GetInPoint()), Rect.Empty, 0);
    }

    private ConnectionPointResult ProvideOutConnectionPoint(uint ownerId)
    {
        // The margin depends on the item's connection level; DataContext holds the connected item
        // set in the constructor.
        double connectionMargin = PoEReportConfigurationData.GetConnectionMarginAtLevelForPage((DataContext as IPoEConnectedItem).ConnectionLevel);
        // The layout slot is the space the parent panel allotted to this view.
        Rect refViewRect = LayoutInformation.GetLayoutSlot(this);
        return new ConnectionPointResult(TransformPointToMainGrid(ConnectionReferenceDXFModelPoints.GetOutPoint()), refViewRect, connectionMargin);
    }

    private Point TransformPointToMainGrid(Point point)
    {
        UIElement poeProcDevGroupview = UtilityFunctions.FindParent<PoEProcDeviceGroupView>(this);
        // Inside a PoEProcDeviceGroupView, the Grid above that group view is used; otherwise it is
        // the nearest Grid above this view.
        UIElement mainGrid = poeProcDevGroupview is not null
                        ? UtilityFunctions.FindParent<Grid>(poeProcDevGroupview)
                        : UtilityFunctions.FindParent<Grid>(this);
        // TransformToAncestor throws if mainGrid is not an ancestor of this view.
        return TransformToAncestor(mainGrid).Transform(point);
    }
}
