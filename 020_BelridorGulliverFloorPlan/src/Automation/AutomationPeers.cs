/*
 * Written from their callers (DrawingCanvas.OnCreateAutomationPeer, the layer controller that resets the canvas peer's
 * children, DrawableShapeAutomationPeer's selection container, UIElementContainerShape): UI Automation peers of the
 * canvas, whose children are its drawable shapes and its UI elements, and of a call-out overlay shape.
 */
using System.Windows.Automation.Peers;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Automation
{
    public class DrawingCanvasAutomationPeer : FrameworkElementAutomationPeer
    {
        public DrawingCanvasAutomationPeer(DrawingCanvas canvas) : base(canvas)
        {
        }

        protected override string GetClassNameCore() => nameof(DrawingCanvas);

        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<AutomationPeer> children = base.GetChildrenCore() ?? new List<AutomationPeer>();
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(Owner); index++)
            {
                if (VisualTreeHelper.GetChild(Owner, index) is IDrawableShape shape)
                {
                    children.Add(shape.CreateAutomationPeer());
                }
            }

            return children;
        }
    }

    public class UIElementContainerShapeAutomationPeer : DrawableShapeAutomationPeer
    {
        public UIElementContainerShapeAutomationPeer(UIElementContainerShape shape) : base(shape)
        {
        }

        protected override string GetLocalizedControlTypeCore() => "call-out";
    }
}
