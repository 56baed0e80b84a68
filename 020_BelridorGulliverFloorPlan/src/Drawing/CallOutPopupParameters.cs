/*
 * Carries the settings used to open a callout popup: optional placement bounds, the view to show,
 * the mouse position, which mouse actions the popup handles, and optional callbacks for open and
 * close. The constructor handles mouse down and right click but not mouse up. It puts the mouse
 * position at the origin and leaves both callbacks empty until the caller sets them.
 */
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    [BelridorLogging]
    public class CallOutPopupParameters
    {
        public Rect? PlacementBounds { set; get; }
        public ICallOutView CallOutView { set; get; }
        public Point MousePosition { set; get; }
        public bool HandleMouseDown { set; get; }
        public bool HandleMouseUp { set; get; }
        public bool HandleMouseRightClick { set; get; }

        public System.Action? OnOpenEventCallbackFunc { set; get; }
        public System.Action? OnCloseEventCallbackFunc { set; get; }

        public CallOutPopupParameters(Rect? placementBounds, ICallOutView callOutView)
        {
            PlacementBounds = placementBounds;
            CallOutView = callOutView;
            MousePosition = new Point();
            HandleMouseDown = true;
            HandleMouseUp = false;
            HandleMouseRightClick = true;
            OnOpenEventCallbackFunc = null;
            OnCloseEventCallbackFunc = null;
        }
    }
}
