/*
 * Kind of update a handler applied to shapes; None, value zero, is the default of an unset field.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///     Enumerates the types of operations performed with Shapes,
    ///     using a Handler.
    /// </summary>
    public enum ShapeUpdateType
    {
        None = 0,
        DropOnArea = 1,
        DropOnDeviceContainer = 2,
        Redraw = 3,
        FixtureCircuitReorder = 4,
    }
}
