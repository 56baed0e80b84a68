/*
 * Works out where connection lines meet the ports of the standard and emergency switch panels,
 * plus the out point of the LTE modem. A static constructor loads each drawing once, reads its
 * named block points and converts them into relative coordinates using the drawing's bounds. The
 * public getters build a point name from a prefix and a port number, look it up in the stored map,
 * and add a fixed vertical offset. Ports 2 and 7 get an extra adjustment.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection;

public class PoESwitchDXFModelPoints
{
    /// <summary>
    /// Set only in the static constructor, from the modem drawing's bounds rather than from a named
    /// block point.
    /// </summary>
    public static Point LTEModemOutConnectionPoint { get; private set; }

    private const string OutPointPrefix = "O";
    private const string InPointPrefix = "IN";
    private const double InPointVerticalOffset = -13.1;
    private const double OutPointVerticalOffset = -13.1;
    private const double ConnectionPointVerticalOffset = -18.1;

    /// <summary>
    /// Added for port 2, and in the emergency panel also for port 7.
    /// </summary>
    private static double OutPointPort2VerticalOffset = 1;
    private const double OutVerticalOffsetLTE = 0.005;

    private static double OutPointPort7VerticalOffset = 1;

    private static readonly IDictionary<string, Point> connectionNameToPointMap;

    private static readonly IDictionary<string, Point> emergencyPanelConnectionNameToPointMap;

    static PoESwitchDXFModelPoints()
    {
        // A static constructor runs once, on first use. If a drawing fails to load here, every
        // later access to the class throws TypeInitializationException.
        IDxfPageModel tmpPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
        IDxfPageComponent pageComponent = Singleton<PoEDXFHelper>.Instance.LoadPanelPageModel(ref tmpPageModel);
        IDictionary<string, Point> blockPointsData = DxfDrawFactory.GetInstance().ReadBlockPointData(pageComponent);
        Bounds bounds = Singleton<PoEDXFHelper>.Instance.GetPageModelBounds(tmpPageModel);
        connectionNameToPointMap = GetRelativePoints(blockPointsData, bounds);

        tmpPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
        pageComponent = Singleton<PoEDXFHelper>.Instance.LoadEmergencyPanelPageModel(ref tmpPageModel);
        blockPointsData = DxfDrawFactory.GetInstance().ReadBlockPointData(pageComponent);
        bounds = Singleton<PoEDXFHelper>.Instance.GetPageModelBounds(tmpPageModel);
        emergencyPanelConnectionNameToPointMap = GetRelativePoints(blockPointsData, bounds);

        tmpPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
        pageComponent = Singleton<PoEDXFHelper>.Instance.LoadLTEModemPageModel(ref tmpPageModel);

        bounds = Singleton<PoEDXFHelper>.Instance.GetPageModelBounds(tmpPageModel);

        // Built from the modem drawing's width and negated height, nudged by OutVerticalOffsetLTE,
        // then made relative with the same bounds.
        LTEModemOutConnectionPoint = Singleton<PoEDXFHelper>.Instance.GetRelativePoint(
            new Point(bounds.Width, -bounds.Height + OutVerticalOffsetLTE), bounds);
    }

    public static Point GetPoESwitchOutPoint(int portNumber)
    {
        string pointName = $"{OutPointPrefix}{portNumber}";
        // Names match the drawing's block points: port 3 becomes "O3". A port with no such point
        // throws KeyNotFoundException.
        Point point = connectionNameToPointMap[pointName];
        double yOffset = OutPointVerticalOffset;
#pragma warning disable S6580
        // Port 2 ends at -13.1 + 1 = -12.1 and port 7 the same; every other port stays at -13.1.
        switch (portNumber)
        {
            case 2:
                yOffset += OutPointPort2VerticalOffset;
                break;
            case 7:
                yOffset += OutPointPort7VerticalOffset;
                break;
        }
#pragma warning restore S6580
        return new Point(point.X, point.Y + yOffset);
    }

    public static Point GetPoESwitchInPoint(int portNumber)
    {
        string pointName = $"{InPointPrefix}{portNumber}";
        // Port 1 looks up "IN1" and always shifts by -13.1.
        Point point = connectionNameToPointMap[pointName];
        return new Point(point.X, point.Y + InPointVerticalOffset);
    }

    public static Point GetEmergencyPoESwitchOutPoint(int portNumber)
    {
        Point point = emergencyPanelConnectionNameToPointMap[$"{OutPointPrefix}{portNumber}"];
        double yOffset = ConnectionPointVerticalOffset;
        // Both ports 2 and 7 add OutPointPort2VerticalOffset, giving -18.1 + 1 = -17.1.
        if (portNumber == 2 || portNumber == 7)
        {
            yOffset += OutPointPort2VerticalOffset;
        }

        return new Point(point.X, point.Y + yOffset);
    }

    public static Point GetEmergencyPoESwitchInPoint(int portNumber)
    {
        Point point = emergencyPanelConnectionNameToPointMap[$"{InPointPrefix}{portNumber}"];
        // Emergency in points use the same -18.1 shift for every port.
        return new Point(point.X, point.Y + ConnectionPointVerticalOffset);
    }

    private static IDictionary<string, Point> GetRelativePoints(IDictionary<string, Point> modelPoints, Bounds bounds)
    {
        Dictionary<string, Point> relativePoints = new Dictionary<string, Point>();
        foreach (string key in modelPoints.Keys)
        {
            // Each named point is converted against the same bounds, and keys are copied
            // unchanged.
            relativePoints[key] = Singleton<PoEDXFHelper>.Instance.GetRelativePoint(modelPoints[key], bounds);
        }
        return relativePoints;
    }
}
