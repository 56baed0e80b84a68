/*
 * Carries the shapes selected now, the shapes selected on the previous floor, and the zoning
 * action to perform, to the zoning add/remove handler. All three are set once in the constructor.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;

    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to Zoning add/remove handler.
    /// </summary>
    public class ZoningCommandParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoningCommandParameters"/> class.
        /// </summary>
        /// <param name="selectedShapes">The currently selected shape for Zoning operation.</param>
        /// <param name="previousFloorSelectedShapes">The previous selected shapes for Zoning operation.</param>
        /// <param name="actionType">The action type.</param>
        public ZoningCommandParameters(IEnumerable<IDrawableShape> selectedShapes, IEnumerable<IDrawableShape> previousFloorSelectedShapes, ZoningActionType actionType)
        {
            // The sequences are stored without being enumerated or copied, so a deferred query is
            // evaluated whenever a handler reads it.
            this.SelectedShapes = selectedShapes;
            this.ActionType = actionType;
            // Neither sequence is checked for null, so an empty or null previous-floor selection
            // reaches the handler unchanged.
            this.PreviousFloorSelectedShapes = previousFloorSelectedShapes;
        }

        /// <summary>
        /// Gets previous selected shapes for Zoning operation.
        /// </summary>
        public IEnumerable<IDrawableShape> PreviousFloorSelectedShapes { get; private set; }

        /// <summary>
        /// Gets currently selected shape for Zoning operation.
        /// </summary>
        public IEnumerable<IDrawableShape> SelectedShapes { get; private set; }

        /// <summary>
        /// Gets Zoning Action Type.
        /// </summary>
        public ZoningActionType ActionType { get; private set; }
    }
}
