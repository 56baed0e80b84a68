/*
 * Holds the bounding box of a group of one-line items, given by its bottom-left point, height and
 * width, plus an optional label.
 */
using System.Windows;


namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class OnelineItemsGroupContainer
    {
        public Point BottomLeftPoint { get; private set; }

        public double Height { get; private set; }

        public double Width { get; private set; }

        /// <summary>
        /// Can be used to label the container.
        /// </summary>
        public string ContainerLabel { get; set; }

        public void SetAreaBounds(Point bottomLeft, double height, double width)
        {
            BottomLeftPoint = bottomLeft;
            Height = height;
            Width = width;
        }

        /// <summary>
        /// Just sets a new height for this container
        /// </summary>
        public void SetAreaHeight(double height)
        {
            // Changes only the height. BottomLeftPoint and Width keep the values set by
            // SetAreaBounds.
            Height = height;
        }
    }
}
