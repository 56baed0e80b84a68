/*
 * Optional point hit-test hook for strategies, matching IDrawableShape.PointHitTestCore. As in WPF
 * hit testing, the returned HitTestResult describes the hit, so a composite's small parts can
 * count as hits on the shape.
 */
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// Implement the hit test core to support custom hit test behavior for drawing strategies.
    /// Mostly used when a shape has multiple child shape composition.
    /// Example: ApplianceDrawingStrategy implementes this interface to check if the small portion shape included in the composite shape are also hit tested.
    /// </summary>
    public interface IHitTestCore
    {
        HitTestResult PointHitTestCore(PointHitTestParameters hitTestParameters);
    }
}
