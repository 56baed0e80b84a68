/*
 * How a tracker is drawn: not at all, joined at one of four corners, or full; None, value zero, is
 * the default.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///     Enumerates Styles of Trackers, primarily used by Handlers.
    ///     e.g. KeyMovement handler uses the Dimensions track to move
    ///     the Shape.
    /// </summary>
    public enum TrackerStyle
    {
        None = 0,
        TopLeftJoin = 1,
        TopRightJoin = 2,
        BottomLeftJoin = 3,
        BottomRightJoin = 4,
        Full = 5,
    }
}
