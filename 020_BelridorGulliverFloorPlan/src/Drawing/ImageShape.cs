/*
 * Shows an image on the canvas as a rectangle shape that cannot be resized. Its bounds come either
 * from the image's own width and height at a given top-left corner, or from stored rectangle data.
 * Drawing paints the image into the shape's rectangle and then lets the base rectangle draw on top
 * of it.
 */
using System;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using System.Windows;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Color = System.Windows.Media.Color;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// To draw image on canvas
    /// </summary>
    public class ImageShape : RectangleBase
    {
        private ImageSource image;

        /// <summary>
        /// Initialize the instance of ImageShape
        /// </summary>
        /// <param name="image">Image to be displayed</param>
        /// <param name="left">Left position of the image</param>
        /// <param name="top">Top position of the image</param>
        public ImageShape(ImageSource image, double left, double top)
        {
            Left = left;
            Top = top;
            // With a null image only Left and Top are set. Right and Bottom keep their defaults
            // from the base class, and Draw then paints nothing for the image. Example: a 200 by
            // 100 image at (10, 20) gives Right 210 and Bottom 120.
            if (image != null)
            {
                this.image = image;
                this.Right = Left + this.image.Width;
                this.Bottom = Top + this.image.Height;
            }
        }

        /// <summary>
        /// Initialize the instance of ImageShape
        /// </summary>
        /// <param name="rectangleData">RectangleData of the Image</param>
        /// <param name="image">Image to be displayed</param>
        public ImageShape(RectangleData rectangleData, ImageSource image) : base(rectangleData)
        {
            // The bounds come from rectangleData, not from the image size, so a stored shape keeps
            // its saved rectangle.
            this.image = image;
        }

        /// <summary>
        /// Image to be displayed
        /// </summary>
        public System.Windows.Media.ImageSource Image
        {
            get { return image; }
            private set
            {
                image = value;
                RefreshDrawing();
            }
        }
        /// <summary>
        /// Gets whether this shape can be resized
        /// </summary>
        public override bool IsResizable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Draw the image
        /// </summary>
        /// <param name="drawingContext">Context required to Draw</param>
        /// <param name="fillBrush">Brush required to fill the drawing inside</param>
        public override void Draw(DrawingContext drawingContext, System.Windows.Media.Brush fillBrush)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }

            if (image != null)
            {
                // The image is stretched into DrawingRectangle, so it fills whatever bounds the
                // shape holds.
                drawingContext.DrawImage(image, DrawingRectangle);
            }

            // The base draw runs after the image, so anything it paints appears above the image.
            base.Draw(drawingContext, fillBrush);
        }

        /// <summary>
        /// Update the position of the image
        /// </summary>
        /// <param name="point">Upated position</param>
        public override void UpdatePosition(Point point)
        {
            // Only redraws the shape; its bounds are left as they are.
            RefreshDrawing();
        }

        /// <summary>
        /// Undo the last change of the image
        /// </summary>
        public override void Undo()
        {
            base.Undo();
            // The cached tracker rectangles are discarded after the base undo has restored the
            // bounds, then the shape is redrawn.
            trackerRectangles = null;
            RefreshDrawing();
        }
    }
}
