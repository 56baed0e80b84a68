/*
 * Contract for producing loop name shapes: one overload builds them under a parent shape from its
 * devices and a fixture shape configuration, and the other returns one shape per zonable, keyed by
 * that zonable.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing;

internal interface ILoopNameShapeGenerator
{
    IEnumerable<LoopNameShape> GetLoopNameShapes(
        Shapes.IDrawableShape parentShape,
        IEnumerable<DomainObjects.DomainDeviceBase> devices,
        Configuration.FixtureShapeConfiguration loopNameConfiguration);

    Dictionary<DomainObjects.IZonable, LoopNameShape> GetLoopNameShapes(
        IEnumerable<DomainObjects.IZonable> zonables);

    void Clear();

    /// <summary>
    /// Receives the old loop name shapes as well as the parent, the same pattern as
    /// IDrawingStrategy.ApplyTransformOnNewChildShapes.
    /// </summary>
    void ApplyTransformOnNewLoopShapes(
        Shapes.IDrawableShape parentShape,
        IEnumerable<Shapes.IDrawableShape> oldLoopNameShapes);

    void UpdatePointDataForFixtureLoopNameContainerShape(
        Shapes.IDrawableShape parentShape,
        List<SwitchLegChildShapesInfo> childShapes,
        Configuration.FixtureShapeConfiguration loopNameOnFixtureConfig);

    void UpdatePointDataForFixtureLoopNameContainerShape(
        Shapes.IDrawableShape parentShape,
        Configuration.FixtureShapeConfiguration loopNameOnFixtureConfig);
}
