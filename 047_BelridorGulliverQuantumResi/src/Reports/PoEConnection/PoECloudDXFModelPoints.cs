/*
 * Reads the cloud network drawing, converts its named block points to positions relative to the
 * page bounds, and returns the next outgoing connection point on each call. A static counter
 * shared by all callers chooses the point: each call advances it, up to a cap, and looks up the
 * block named "C" plus the counter. Callers reset the counter before starting a new set of
 * connection lines; otherwise numbering continues from the last call.
 */
using System.Linq;
using System.Windows;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    using System.Collections.Generic;

    /// <summary>
    /// Contains the Methods needed to get information from PoECloudDXF when making connection lines for PoE
    /// </summary>
    public class PoECloudDXFModelPoints
    {
        /// <summary>
        /// The maximum point number available in the DXF (this is a building network).
        /// </summary>
        private const uint MaxPointNumberForBuildingNetwork = 10;

        /// <summary>
        /// Passed as the vertical offset when block points are converted to positions relative to
        /// the page bounds.
        /// </summary>
        private const double VerticalOffsetForBuildingNetwork = -185;

        /// <summary>
        /// Shared by all calls and starts at zero, meaning no point has been handed out yet.
        /// </summary>
        private static uint OutConnectionPointNumber;

        /// <summary>
        /// This method extracts the point information in the PoECloudDXF and returns it in a way that we can use it to apply scale and offsets
        /// </summary>
        /// <returns>the relative point of the next outer connection, or the default point if it is not found</returns>
        public static Point GetPoECloudDXFModelPoints()
        {
            IDxfPageModel dxfPageModel = DxfDrawFactory.GetInstance().CreatePageModel();
            IDxfPageComponent dxfPageComponent = Singleton<PoEDXFHelper>.Instance.LoadCloudDxf(ref dxfPageModel);
            IDictionary<string, Point> pageModelBlockPoints = DxfDrawFactory.GetInstance().ReadBlockPointData(dxfPageComponent);
            Bounds pageModelBounds = Singleton<PoEDXFHelper>.Instance.GetPageModelBounds(dxfPageModel);

            IDictionary<string, Point> pageModelRelativeBlockPoints = PoEDXFHelper.GetRelativePoints(pageModelBlockPoints, pageModelBounds, VerticalOffsetForBuildingNetwork);

            // The counter is raised before use, so the first call after a reset looks up C1; once
            // it reaches 10, every later call returns C10 again.
            if (OutConnectionPointNumber < MaxPointNumberForBuildingNetwork)
            {
                OutConnectionPointNumber++;
            }

            string pointId = $"C{OutConnectionPointNumber}";

            // If the drawing has no block with that name, the result is the default Point, (0,0).
            Point targetPoint = default;
            if (pageModelRelativeBlockPoints.ContainsKey(pointId))
            {
                targetPoint = pageModelRelativeBlockPoints[pointId];
            }

            return targetPoint;
        }

        public static void ResetOutConnectionPointNumber()
        {
            OutConnectionPointNumber = 0;
        }
    }
}
