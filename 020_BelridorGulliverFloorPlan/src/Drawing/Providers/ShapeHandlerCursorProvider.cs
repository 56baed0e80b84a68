/*
 * Builds the custom mouse cursors for the floor plan drawing canvas from named XAML icon resources
 * and caches each one. Every public property creates its cursor on first read through
 * GetDrawingCanvasCursor and returns the cached instance after that. ResetFloorPlanCanvasCursors
 * drops all six cursors, so the next read of each property rebuilds it from its resource. A
 * failure while building a cursor is logged and rethrown to the property's caller, which leaves
 * the field null so the next read tries again.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Providers
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Cursor provider for cursors from resource file.
    /// </summary>
    [BelridorLogging]
    public class ShapeHandlerCursorProvider : Singleton<ShapeHandlerCursorProvider>
    {
        /// <summary>
        /// Resource keys passed to XAMLIconProvider; each public property uses exactly one of them.
        /// </summary>
        private const string connectionCursorResourceName = "ConnectionCursor";
        private const string daylightCursorResourceName = "DaylightCursor";
        private const string zoningCursorResournceName = "ZoningCursor";
        private const string addAreaPointCursorResournceName = "AddAreaPointCursor";
        private const string removeAreaPointCursorResournceName = "RemoveAreaPointCursor";
        private const string polylineCursorResournceName = "PolylineCursor";

        /// <summary>
        /// Lazily filled caches; null means the cursor has not been built yet or has been reset.
        /// </summary>
        private Cursor connectionCursor;
        private Cursor daylightCursor;
        private Cursor zoneCursor;
        private Cursor addAreaPointCursor;
        private Cursor removeAreaPointCursor;
        private Cursor polylineCursor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeHandlerCursorProvider"/> class.
        /// </summary>
        private ShapeHandlerCursorProvider()
        {
        }

        /// <summary>
        /// Gets a cursor to represent zone opeaeration.
        /// </summary>
        public Cursor ZoneCursor
        {
            get
            {
                // Every property follows the same pattern: build on the first read, reuse the
                // cached cursor afterwards, and rebuild after a reset.
                if (this.zoneCursor == null)
                {
                    this.zoneCursor = this.GetDrawingCanvasCursor(zoningCursorResournceName);
                }

                return this.zoneCursor;
            }
        }

        /// <summary>
        /// Gets a cursor to represent daylight opeaeration.
        /// </summary>
        public Cursor DaylightCursor
        {
            get
            {
                if (this.daylightCursor == null)
                {
                    this.daylightCursor = this.GetDrawingCanvasCursor(daylightCursorResourceName);
                }

                return this.daylightCursor;
            }
        }

        /// <summary>
        /// Gets a cursor to represent connection operation.
        /// </summary>
        public Cursor ConnectionCursor
        {
            get
            {
                if (this.connectionCursor == null)
                {
                    this.connectionCursor = this.GetDrawingCanvasCursor(connectionCursorResourceName);
                }

                return this.connectionCursor;
            }
        }

        /// <summary>
        /// Gets a cursor to represent area where points can be added.
        /// </summary>
        public Cursor AddAreaPointCursor
        {
            get
            {
                if (this.addAreaPointCursor == null)
                {
                    this.addAreaPointCursor = this.GetDrawingCanvasCursor(addAreaPointCursorResournceName);
                }

                return this.addAreaPointCursor;
            }
        }

        /// <summary>
        /// Gets a cursor to represent area where points can be removed.
        /// </summary>
        public Cursor RemoveAreaPointCursor
        {
            get
            {
                if (this.removeAreaPointCursor == null)
                {
                    this.removeAreaPointCursor = this.GetDrawingCanvasCursor(removeAreaPointCursorResournceName);
                }

                return this.removeAreaPointCursor;
            }
        }

        /// <summary>
        /// Gets a cursor to represent polyline operaeration.
        /// </summary>
        public Cursor PolylineCursor
        {
            get
            {
                if (this.polylineCursor == null)
                {
                    this.polylineCursor = this.GetDrawingCanvasCursor(polylineCursorResournceName);
                }

                return this.polylineCursor;
            }
        }

        /// <summary>
        /// Gets the logger of this class.
        /// </summary>
        private static ILogger<ShapeHandlerCursorProvider> Log => BelridorLogging<ShapeHandlerCursorProvider>.Log;

        /// <summary>
        /// This method set the values of cursor to a default one.
        /// </summary>
        public void ResetFloorPlanCanvasCursors()
        {
            // Nothing is rebuilt here; each cursor is recreated from its resource on the next read
            // of its property.
            this.zoneCursor = null;
            this.daylightCursor = null;
            this.connectionCursor = null;
            this.addAreaPointCursor = null;
            this.removeAreaPointCursor = null;
            this.polylineCursor = null;
        }

        /// <summary>
        /// This method creates a cursor object from the resource.
        /// </summary>
        /// <param name="cursonName">Name of the cursor.</param>
        /// <param name="xHotSpot">X axis of hotspot.</param>
        /// <param name="yHotSpot">Y axis of hotspot.</param>
        /// <returns>New cursor object from the resource.</returns>
        private Cursor GetDrawingCanvasCursor(string cursonName, int? xHotSpot = null, int? yHotSpot = null)
        {
            try
            {
                var provider = new XAMLIconProvider();
                Shapes.Rectangle fillRectangle;

                // The icon is looked up by resource name, and its width and height set the size of
                // the cursor.
                CanvasImage canvasImage = provider.GetCanvasImage(new ControlStaticImageParam(cursonName));
                // Cloning gives the cursor shape its own modifiable copy of the brush, so the
                // icon's brush is not shared with the cursor or changed through it.
                Brush brush = canvasImage.Image.Clone();

                // The rectangle starts at the origin with the icon's size; a 32 by 32 icon gives
                // 0,0 to 32,32.
                fillRectangle = new Shapes.Rectangle(new RectangleData(0, 0, canvasImage.Width, canvasImage.Height))
                {
                    FillBrush = brush,
                    BorderColor = Colors.Transparent
                };

                // The width is captured before the rectangle joins the composite shape so it can
                // be restored afterwards; in the example it is 32.
                var cursonWidth = fillRectangle.Right - fillRectangle.Left;

                // We have created the RectangleData with left as 0 because we need the shape to fit into the driwing bitmap below
                // So there is a separate bounding box calculation which is going to return different dimesions for the cursor shape
                // Which is why we are setting the left and right so that the cursor look maintains aspect ratio
                CompositeShape cursorShape = new CompositeShape(new Shapes.Rectangle() { BorderColor = Colors.Transparent }, new SinglePointData(), UIElementShapeType.Unknown);
                cursorShape.SetDrawingStrategy(new DefaultDrawingStrategy());

                cursorShape.Shape = fillRectangle;
                fillRectangle.Left = 0; // Will ensure that any spreader icon does not get included in the cursor
                fillRectangle.Right = cursonWidth;
                // Redraws after the edges are set again, so the visual matches the 0-to-width
                // extent before it is rendered into a cursor.
                cursorShape.RefreshDrawing();

                var boundingBox = fillRectangle.DrawingRectangle;
                // Renders the composite shape at its drawing-rectangle size with the fixed 0.7
                // argument; with no hotspot given, X falls back to the rectangle's Left, which was
                // just set to 0, and Y to 0, so every cursor built here has its hotspot at the
                // top-left corner.
                return CustomCursor.GetCursor(cursorShape, boundingBox.Width, boundingBox.Height, 0.7, xHotSpot ?? (int)(fillRectangle.Left), yHotSpot ?? 0);
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown unchanged, so the caller still sees the
                // original exception and the cache field stays null.
                Log.LogError(e);
                throw;
            }
        }
    }
}
