/*
 * Which trackers a line shows: none, its ends, or its middle.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    internal enum LineTrackerStyle
    {
        None = 0,
        Ends = 1,
        Middle = 2,
    }
}
