/*
 * Abstract base that fixes the handler type and the target canvas for shape command parameters.
 * Derived classes must pass both through its protected constructor, and neither value can change
 * afterwards.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// The base command parameter class.
    /// </summary>
    public abstract class ShapeActionCommandParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeActionCommandParameter"/> class.
        /// </summary>
        /// <param name="type">
        /// Handler type of the command sending this.
        /// </param>
        /// <param name="floorPlanCanvas">
        /// floorPlanCanvas that this command is performed on.
        /// </param>
        protected ShapeActionCommandParameter(HandlerType type, DrawingCanvas floorPlanCanvas)
        {
            // Both values are stored without checks, so a null canvas is carried through to
            // whichever handler reads FloorPlanCanvas.
            this.Type = type;
            this.FloorPlanCanvas = floorPlanCanvas;
        }

        /// <summary>
        /// Gets Handler Type.
        /// </summary>
        public HandlerType Type
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets FloorPlan Canvas.
        /// </summary>
        public DrawingCanvas FloorPlanCanvas
        {
            get;
            private set;
        }
    }
}
