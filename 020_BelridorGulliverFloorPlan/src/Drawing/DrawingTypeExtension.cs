/*
 * Maps each DrawingType to flags that tell the renderer how to treat a drawing. The flags say
 * whether to place it at an absolute position, add it to a layer, keep its connections and show
 * fixture quantity, and whether it is drawn on canvas or for a report. Each is a switch
 * expression, so any value not named in a case falls to the default arm.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Extension methods for <see cref="DrawingType"/>.
    /// </summary>
    public static class DrawingTypeExtension
    {
        /// <summary>
        /// Determines whether [should draw at absolute position] [the specified drawing type].
        /// </summary>
        /// <param name="drawingType">Type of the drawing.</param>
        /// <returns>
        ///   <c>true</c> if [should draw at absolute position] [the specified drawing type]; otherwise, <c>false</c>.
        /// </returns>
        public static bool ShouldDrawAtAbsolutePosition(this DrawingType drawingType)
        {
          // Drawing, DrawingForReport and DrawingForPlatform give true here, and also in
          // ShouldAddToLayer and ShowFixtureQuantity. The three checks agree but are separate
          // methods, so each can change alone.
          return drawingType switch
          {
            DrawingType.Drawing or DrawingType.DrawingForReport or DrawingType.DrawingForPlatform => true,
            _ => false,
          };
        }

        /// <summary>
        /// Determines whether [should add to layer] [the specified drawing type].
        /// </summary>
        /// <param name="drawingType">Type of the drawing.</param>
        /// <returns>
        ///   <c>true</c> if [should add to layer] [the specified drawing type]; otherwise, <c>false</c>.
        /// </returns>
        public static bool ShouldAddToLayer(this DrawingType drawingType)
        {
          return drawingType switch
          {
            DrawingType.Drawing or DrawingType.DrawingForReport or DrawingType.DrawingForPlatform => true,
            _ => false,
          };
        }

        /// <summary>
        /// Preserves connections.
        /// </summary>
        /// <param name="drawingType">Type of the drawing.</param>
        /// <returns></returns>
        public static bool PreserveConnections(this DrawingType drawingType)
        {
          // This check is inverted: connections are kept for every type except DrawingOfCopy and
          // DrawingForPlatform.
          return drawingType switch
          {
            DrawingType.DrawingOfCopy or DrawingType.DrawingForPlatform => false,
            _ => true,
          };
        }

        /// <summary>
        /// Shows the fixture quantity.
        /// </summary>
        /// <param name="drawingType">Type of the drawing.</param>
        /// <returns></returns>
        public static bool ShowFixtureQuantity(this DrawingType drawingType)
        {
          return drawingType switch
          {
            DrawingType.Drawing or DrawingType.DrawingForReport or DrawingType.DrawingForPlatform => true,
            _ => false,
          };
        }

        /// <summary>
        /// Check that drawing is for report or for canvas
        /// </summary>
        /// <param name="drawingType">Type of the drawing.</param>
        /// <returns></returns>
        public static bool DrawingOnCanvasOrForReport(this DrawingType drawingType)
        {
          // Unlike the checks above, DrawingForPlatform gives false here.
          return drawingType switch
          {
            DrawingType.Drawing or DrawingType.DrawingForReport => true,
            _ => false,
          };
        }
    }
}
