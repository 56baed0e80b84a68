/*
 * Carries the shape being edited and optional command data to an edit handler, along with the
 * handler type and canvas from the base class. The three-argument constructor chains to the
 * four-argument one with null command data. Unlike the add-shape parameter, both CurrentShape and
 * CommandData have public setters, so a handler can replace the edited shape or its data after
 * construction.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to edit Shape handler.
    /// </summary>
    public class ShapeEditCommandParameter : ShapeActionCommandParameter
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeEditCommandParameter"/> class.
        /// </summary>
        /// <param name="type">
        /// HandlerType identifier of the command sending this.
        /// </param>
        /// <param name="floorPlanCanvas">
        /// floorPlanCanvas that this command is performed on.
        /// </param>
        /// <param name="editedShape">
        /// The currently edited shape that goes to edit.
        /// </param>
        /// <param name="commandData">
        /// Any Command Related data.
        /// </param>
        public ShapeEditCommandParameter(HandlerType type, DrawingCanvas floorPlanCanvas, IDrawableShape editedShape, object commandData)
            : base(type, floorPlanCanvas)
        {
            // The shape is stored as passed, including null.
            this.CurrentShape = editedShape;
            // This is typed as object, so the receiving handler casts it to the type its sender
            // used. It is null when the shorter constructor was called.
            this.CommandData = commandData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeEditCommandParameter"/> class.
        /// </summary>
        /// <param name="type">
        /// HandlerType identifier of the command sending this.
        /// </param>
        /// <param name="floorPlanCanvas">
        /// floorPlanCanvas that this command is performed on.
        /// </param>
        /// <param name="editedShape">
        /// The currently edited shape that goes to edit.
        /// </param>
        public ShapeEditCommandParameter(HandlerType type, DrawingCanvas floorPlanCanvas, IDrawableShape editedShape)
            : this(type, floorPlanCanvas, editedShape, null)
        {
        }
        #endregion

        /// <summary>
        /// Gets or sets Current Shape.
        /// </summary>
        public IDrawableShape CurrentShape
        {
            get;
            // The public setter means the value read at handling time may differ from the one
            // passed to the constructor.
            set;
        }

        /// <summary>
        /// Gets or sets Any Command Data.
        /// </summary>
        public object CommandData
        {
            // Like CurrentShape, this can be reassigned after construction.
            get;
            set;
        }

    }
}
