/*
 * Tells a composite shape whether coverage is needed, builds its coverage drawings for a graphical
 * sheet, and lists coverage info keyed by LayerType.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public interface ICoverageDrawingStrategyData
    {
        List<FloorPlan.Drawing.Shapes.IDrawableShape> GetCoverageDrawings(
            FloorPlan.Drawing.Shapes.CompositeShape shape,
            GraphicalSheet graphicalFloorPlan);

        bool IsCoverageRequired();

        IEnumerable<LayerType> GetCoverageLayerTypes();

        Dictionary<LayerType, IList<CoverageInfo>> GetCoverageInfos();
    }
}
