/*
 * Holds the list of selected shapes handed to a handler, exposed read-only. It is also the base
 * class of DevicePowerAssignmentParameters.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// It is used to encapsulate data need to pass to the handler for executing assign global timeclock
    /// </summary>
    public class ShapeCommandParameters
    {
        /// <summary>
        /// Assigned only in the constructor and never replaced.
        /// </summary>
        private IList<IDrawableShape> selectedShapes; 

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeCommandParameters"/> class.
        /// </summary>
        /// <param name="shapes">A colection of drawable shapes that are selected.</param>
        public ShapeCommandParameters(IList<IDrawableShape> shapes)
        {
            this.selectedShapes = shapes;
        }

        /// <summary>
        /// Gets a colection of drawable shapes that are selected.
        /// </summary>
        public IList<IDrawableShape> SelectedShapes
        {
            get
            {
                // The getter returns the same list reference the caller passed in, so a handler
                // that edits SelectedShapes changes the caller's list.
                return this.selectedShapes;
            }
        }
    }
}
