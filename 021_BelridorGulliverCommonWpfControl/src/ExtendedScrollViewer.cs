/*
 * Passes mouse-wheel scrolling to the base scroll viewer only while its vertical scrollbar is
 * enabled and visible.
 */
using System.Windows.Input;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedScrollViewer : System.Windows.Controls.ScrollViewer
    {
        System.Windows.Controls.Primitives.ScrollBar verticalScrollbar;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            verticalScrollbar = GetTemplateChild("PART_VerticalScrollBar") as System.Windows.Controls.Primitives.ScrollBar;
        }   

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (verticalScrollbar != null && verticalScrollbar.IsEnabled && verticalScrollbar.Visibility == System.Windows.Visibility.Visible)
            {
                // Otherwise the wheel event is left unhandled by this viewer.
                base.OnMouseWheel(e);
            }
        }
    }
}
