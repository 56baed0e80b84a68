/*
 * Holds a device image brush with its display size and derives a scaled bounding frame from it,
 * plus four anchor points for the PD4 brush key. Both are computed once in the constructor from
 * Width and Height, so they match the size given there.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class CanvasImage
    {
        public string BrushKey { get; private set; }
        public Brush Image { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
        public Rect BoundingFrame { get; private set; }
        public IList<Point> AnchorPoints { get; private set; }
        public CanvasImageType ImageType { get; set; }

        public CanvasImage(Brush deviceImage, double width, double height)
            : this(string.Empty, deviceImage, width, height)
        {
        }

        public CanvasImage(string brushKey, Brush deviceImage, double width, double height)
        {
            this.BrushKey = brushKey;
            this.Image = deviceImage;
            this.Width = width;
            this.Height = height;
            this.ImageType = CanvasImageType.Unknown;

            // Only DrawingBrush images get a bounding frame; other brushes keep a default Rect.
            var drawingBrush = this.Image as DrawingBrush;
            if (drawingBrush != null)
            {
                // The scales map the drawing's own bounds onto the requested size; for example,
                // bounds 10 wide drawn 20 wide give scaleX 2.
                var scaleX = this.Width / drawingBrush.Drawing.Bounds.Width;
                var scaleY = this.Height / drawingBrush.Drawing.Bounds.Height;
                this.BoundingFrame = GetScaledBoundingFrame(drawingBrush, scaleX, scaleY);
            }     
            SetAnchorPoints(brushKey);
        }

        private Rect GetScaledBoundingFrame(DrawingBrush drawingBrush, double scaleX, double scaleY)
        {
            Rect boundingFrame = GetBoundingFrameFromDrawingBrush(drawingBrush);
            boundingFrame.Scale(scaleX, scaleY);
            return boundingFrame;
        }

        public static Rect GetBoundingFrameFromDrawingBrush(DrawingBrush drawingBrush)
        {
            return GetBoundingFrameFromDrawingGroup(drawingBrush.Drawing as DrawingGroup);
        }

        /// <summary>
        /// Written here from its caller: the frame is the bounds of the drawing named BoundingFrame
        /// (the transparent rectangle the icon providers add to an icon), searched through the nested groups. A
        /// group without one gives its own bounds, and no group gives an empty Rect.
        /// </summary>
        private static Rect GetBoundingFrameFromDrawingGroup(DrawingGroup drawingGroup)
        {
            if (drawingGroup == null)
            {
                return Rect.Empty;
            }
            Drawing boundingFrame = FindBoundingFrame(drawingGroup);
            return boundingFrame != null ? boundingFrame.Bounds : drawingGroup.Bounds;
        }

        private static Drawing FindBoundingFrame(DrawingGroup drawingGroup)
        {
            foreach (Drawing child in drawingGroup.Children)
            {
                if (AutomationProperties.GetName(child) == "BoundingFrame")
                {
                    return child;
                }
                Drawing nested = child is DrawingGroup childGroup ? FindBoundingFrame(childGroup) : null;
                if (nested != null)
                {
                    return nested;
                }
            }
            return null;
        }

        /// <summary>
        /// Points sit a quarter of the size in from each edge and 0.23 further inward. Example: 20
        /// by 40 gives (5.23, 10.23), (14.77, 10.23), (5.23, 29.77) and (14.77, 29.77). They are
        /// stored bottom-left, bottom-right, top-left, top-right, and any other key leaves the list
        /// empty.
        /// </summary>
        private void SetAnchorPoints(string brushKey)
        {
            this.AnchorPoints = new List<Point>();
            if (brushKey.Equals("PD4"))
            {
                short division = 4;
                double movement = 0.23;

                double height = this.Height / division;
                double width = this.Width / division;

                List<Point> lPoints = new List<Point>();
                lPoints.Add(new Point(width + movement, height + movement));
                lPoints.Add(new Point(this.Width - width - movement, lPoints[0].Y));
                // '0.23' is kept to support old generated Caseta projects
                lPoints.Add(new Point(lPoints[0].X, this.Height - height - movement));
                lPoints.Add(new Point(lPoints[1].X, lPoints[2].Y));

                this.AnchorPoints.Add(lPoints[2]);
                this.AnchorPoints.Add(lPoints[3]);
                this.AnchorPoints.Add(lPoints[0]);
                this.AnchorPoints.Add(lPoints[1]);
            }
        }
    }
}
