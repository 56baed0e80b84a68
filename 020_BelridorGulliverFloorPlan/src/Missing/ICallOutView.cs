/*
 * Written from its implementers (the popup views that the host hands to the canvas) and callers: a view shown in a
 * call-out popup, which the popup closes through Close (the view answers whether it may close).
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public interface ICallOutView
    {
        Func<bool> Close { get; set; }
    }
}
