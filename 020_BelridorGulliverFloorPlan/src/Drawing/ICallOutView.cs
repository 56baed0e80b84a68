/*
 * Written from its implementers (the popup views that the host hands to the canvas) and callers: a view shown in a
 * call-out popup, which the popup closes through Close (the view answers whether it may close). It is a view
 * (047's popup views give IView.DataContext for it).
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public interface ICallOutView : Belridor.Gulliver.UIFramework.WpfCore.IView
    {
        Func<bool> Close { get; set; }
    }
}
