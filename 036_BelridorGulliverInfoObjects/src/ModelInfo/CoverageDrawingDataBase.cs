/*
 * Shared shape properties; CoverageDrawingInfo reads ShapeType from the JSON to choose which
 * subclass to deserialize.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class CoverageDrawingDataBase : ICoverageDrawingData
    {
        public ShapeType ShapeType { get; set; }
        public OriginPosition CoverageAlignment { get; set; }
        public bool DependsOnFloorHeight { get; set; }
    }
}
