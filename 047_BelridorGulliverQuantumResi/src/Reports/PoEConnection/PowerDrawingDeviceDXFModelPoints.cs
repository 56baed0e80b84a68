/*
 * Computes, once per run, where connection lines meet the input of each powered device symbol. The
 * static constructor loads each device drawing into a new page model and reads its block point
 * named "IN". It converts that point into coordinates scaled by 96 relative to the drawing's
 * bounds, then adds a device-specific offset. CCX uses the point as read.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection;

public class PowerDrawingDeviceDXFModelPoints
{
    public static Point CCXConnectionPoint { get; private set; }

    public static Point QP6ConnectionPoint { get; private set; }

    public static Point QP1LConnectionPoint { get; private set; }

    public static Point QP2LConnectionPoint { get; private set; }

    public static Point ScarletMacawKeypadConnectionPoint { get; private set; }

    private const string InPoint = "IN";

    /// <summary>
    /// These offsets are added after GetRelativeInPoint has scaled by 96, so they are in scaled
    /// units.
    /// </summary>
    private const double QP6InPointVerticalOffset = -35.1;

    private const double QP_1LInPointVerticalOffset = -55.8;

    private const double QP_2LInPointVerticalOffset = -55.1;

    private const double ScarletMacawInPointVerticalOffset = -60.3;

    private const double ScarletMacawInPointHorizontalOffset = 1;

    static PowerDrawingDeviceDXFModelPoints()
    {
        IDxfPageModel tmpPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
        IDxfPageComponent pageComponent = Singleton<PoEDXFHelper>.Instance.LoadPageModel(PoEReportData.PoEDeviceType.CCX, ref tmpPageModel);
        // CCX keeps its IN point unshifted.
        CCXConnectionPoint = GetBlockPoint(tmpPageModel, pageComponent);

        // Quantum power to ccx connected through QP6 | The in point is normal in the psu icon, and a bit offset in the main block.
        tmpPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
        pageComponent = Singleton<PoEDXFHelper>.Instance.LoadPageModel(PoEReportData.PoEDeviceType.QP6, ref tmpPageModel);
        Point point = GetBlockPoint(tmpPageModel, pageComponent);
        QP6ConnectionPoint = new Point(point.X, point.Y + QP6InPointVerticalOffset);

        tmpPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
        pageComponent = Singleton<PoEDXFHelper>.Instance.LoadScarletMacawKeypadPageModel(ref tmpPageModel);
        Point inUPoint = GetBlockPoint(tmpPageModel, pageComponent);
        // Only the keypad also shifts horizontally: +1 in X and -60.3 in Y.
        ScarletMacawKeypadConnectionPoint = new Point(inUPoint.X + ScarletMacawInPointHorizontalOffset, inUPoint.Y + ScarletMacawInPointVerticalOffset);

        tmpPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
        pageComponent = Singleton<PoEDXFHelper>.Instance.LoadPageModel(PoEReportData.PoEDeviceType.QP_1L, ref tmpPageModel);
        Point qp1LPoint = GetBlockPoint(tmpPageModel, pageComponent);
        QP1LConnectionPoint = new Point(qp1LPoint.X, qp1LPoint.Y + QP_1LInPointVerticalOffset);

        tmpPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
        pageComponent = Singleton<PoEDXFHelper>.Instance.LoadPageModel(PoEReportData.PoEDeviceType.QP_2L, ref tmpPageModel);
        Point qp2LPoint = GetBlockPoint(tmpPageModel, pageComponent);
        QP2LConnectionPoint = new Point(qp2LPoint.X, qp2LPoint.Y + QP_2LInPointVerticalOffset);
    }

    private static Point GetBlockPoint(IDxfPageModel procPageModel, IDxfPageComponent pageComponent)
    {
        // The drawing must define a block point named "IN"; if it does not, the lookup fails.
        IDictionary<string, Point> pointsData = DxfDrawFactory.GetInstance().ReadBlockPointData(pageComponent);
        Bounds bounds = Singleton<PoEDXFHelper>.Instance.GetPageModelBounds(procPageModel);
        return GetRelativeInPoint(pointsData[InPoint], bounds);
    }

    private static Point GetRelativeInPoint(Point inPoint, Bounds bounds)
    {
        // With MinX 2, MinY -1 and Height 3, an IN point at (2.5, 0) gives X = 0.5 × 96 = 48 and Y
        // = (0 + 1 + 3) × 96 = 384.
        return new Point((inPoint.X - bounds.MinX) * 96, (inPoint.Y - bounds.MinY + bounds.Height) * 96);
    }
}
