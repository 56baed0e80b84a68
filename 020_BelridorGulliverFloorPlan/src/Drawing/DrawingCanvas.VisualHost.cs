/*
 * The members of the drawing canvas that 047's report paginators call (FixedPaginator, ReportPaginator), which the
 * first commit's pieces of DrawingCanvas lack: a canvas made without a floor plan, for one report page, and AddVisual,
 * which shows a drawn visual (a page, header or footer) on it. The visual is held by a plain element among the canvas's
 * children, the ones its layers do not own, so GetVisualChild and Count take it as they take any such child.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;

namespace Belridor.Gulliver.FloorPlan.Drawing;

public sealed partial class DrawingCanvas
{
    /// <summary>
    /// A canvas for one report page; its layers are the report's.
    /// </summary>
    public DrawingCanvas()
        : this(LayerControlerType.Report)
    {
    }

    /// <summary>
    /// Shows the visual on this canvas, at the place its own transform gives.
    /// </summary>
    public void AddVisual(Visual visual)
    {
        Children.Add(new HostedVisual(visual));
    }

    /// <summary>
    /// An element that holds one visual as its only child.
    /// </summary>
    private sealed class HostedVisual : FrameworkElement
    {
        private readonly Visual visual;

        public HostedVisual(Visual visual)
        {
            this.visual = visual;
            AddVisualChild(visual);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => visual;
    }
}
