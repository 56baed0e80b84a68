/*
 * Shapes whose coverage size is recomputed from a scale factor and, for height-dependent coverage,
 * the area height.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    internal interface ICoverageShape
    {
        // Indication that the shape coverage depends on the area height. Example Motion Sensors, these devices coverage is multiplied with the Height from area for actual coverage radius
        bool CoverageDependsOnHeight { get; }

        void ResetShapeDimensions(double scaleFactor, double areaHeight);

        // The layer the coverage is drawn on
        Belridor.Gulliver.DomainObjects.FloorPlan.LayerType LayerType { get; }
    }
}
