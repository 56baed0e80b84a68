/*
 * Filter for layer items: all, visible only, or hidden only.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Layers
{
    public enum LayerItemState
    {
        All = 0,
        Visible = 1,
        Hidden = 2,
    }
}
