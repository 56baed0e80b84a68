/*
 * Written from its callers (DrawingCanvas's call-out popups, UIElementContainerShape): the frame of a call-out that the
 * canvas shows as an overlay shape. It holds the host's view as its child, placed at the bounds it is opened for, and
 * keeps the mouse presses it is told to handle from reaching the canvas under it. The canvas closes only the
 * call-outs that allow it (CanClose); the overlay shape mirrors its selection into IsSelected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class CallOutPopup : Border
    {
        public CallOutPopup()
        {
        }

        public CallOutPopup(Rect placementBounds)
        {
            PlacementBounds = placementBounds;
        }

        /// <summary>Where the call-out is opened, in canvas coordinates.</summary>
        public Rect PlacementBounds { get; }

        public bool HandleMouseDown { get; set; }

        public bool HandleMouseUp { get; set; }

        public bool HandleMouseRightClick { get; set; }

        public bool CanClose { get; set; } = true;

        public bool IsSelected { get; set; }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            e.Handled |= HandleMouseDown;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            e.Handled |= HandleMouseUp;
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            e.Handled |= HandleMouseRightClick;
        }
    }
}
