/*
 * Hit-test input pairing SupportedFeatureType flags with shapes to exclude from results.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing;

internal interface IShapeHitTestParameter
{
    SupportedFeatureType SupportedFeatureType { get; }

    IEnumerable<Shapes.IDrawableShape> ShapesToExclude { get; }
}
