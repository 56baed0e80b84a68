/*
 * Loads the reference connection drawing once, in the static constructor, and keeps its named
 * block points as positions relative to the drawing's bounds. GetOutPoint and GetInPoint look up
 * the "O" and "IN" entries; a missing key throws KeyNotFoundException. If loading fails, every
 * later use of the class throws TypeInitializationException.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using System.Collections.Generic;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    public class ConnectionReferenceDXFModelPoints
    {
        private const string OutPointKey = "O";
        private const string InPointKey = "IN";
        private static readonly IDictionary<string, Point> connectionNameToPointMap = null;
        static ConnectionReferenceDXFModelPoints()
        {
            var connectionFormat = Belridor.Gulliver.OneLineDrawLibrary.Factory.DxfDrawFactory.GetInstance().CreatePageModel();
            var connectionComponent = PoEDXFHelper.Instance.LoadReferencePageModel(ref connectionFormat, "", "");
            var points = DxfDrawFactory.GetInstance().ReadBlockPointData(connectionComponent);
            var bounds = PoEDXFHelper.Instance.GetPageModelBounds(connectionFormat);
            connectionNameToPointMap = PoEDXFHelper.GetRelativePoints(points, bounds, 0);

        }

        public static Point GetOutPoint()
        {
            return connectionNameToPointMap[OutPointKey];
        }

        public static Point GetInPoint()
        {
            return connectionNameToPointMap[InPointKey];
        }
    }
}
