/*
 * Creates rectangle shapes of a fixed size at the clicked point and shows its own cursor while the
 * tool is active.
 */
using System.Windows;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.IO;
using System.Windows.Input;
using Belridor.Gulliver.FloorPlan.Properties;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// This Handler class is used to create the rectangle Shapes
    /// </summary>
    internal class RectangleHandler : ShapeHandlerBase
    {
        private static Cursor cursor;
        public override Cursor Cursor
        {
            get { return cursor; }
        }

        /// <summary>
        /// Static Constructor
        /// </summary>
        static RectangleHandler()
        {
            // The cursor is built once for the type from embedded resource bytes and shared by
            // every instance.
            MemoryStream stream = new MemoryStream(Resources.Rectangle);
            cursor = new Cursor(stream);
            stream.Close();
            stream.Dispose();
        }

        /// <summary>
        /// This method will create the Rectangle Element accoding to the 
        /// references points passed in parameters
        /// </summary>
        /// <param name="referencePoint">This is the Reference point passed to create rectangle shape.</param>
        /// <returns>The Rectangle Element object created.</returns>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // A click at (50, 30) passes (50, 30, 70, 50), giving a shape 20 units across each way
            // that is also kept in activeDrawingShape.
            double x = referencePoint.X;
            double y = referencePoint.Y;
            activeDrawingShape = new Rectangle(x, y, x + 20, y + 20);
            return activeDrawingShape;
        }
    }
}
