/*
 * Bundles what an add-shape handler needs on top of the handler type and canvas from the base
 * class: the new shape, an optional parent to place it in, child shapes to put inside it, a
 * custom-popup flag and free-form command data. Every constructor chains down to the two-argument
 * one, so ChildrenShapes is always a fresh, non-null list and IsCustomPopupRequested starts false
 * whichever overload is used. The other overloads then add the shape, then the parent and
 * children, and finally the command data, each setting only its own values.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;

    using Shapes;

    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to add new device handler.
    /// </summary>
    public class AddNewShapeCommandParameter : ShapeActionCommandParameter
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="type">
        /// HandlerType identifier of the command sending this.
        /// </param>
        /// <param name="floorPlanCanvas">
        /// floorPlanCanvas that this command is performed on.
        /// </param>
        public AddNewShapeCommandParameter(HandlerType type, DrawingCanvas floorPlanCanvas)
            : base(type, floorPlanCanvas)
        {
            // The list is created here, at the bottom of the constructor chain, so every overload
            // gets its own list and handlers can enumerate ChildrenShapes without a null check.
            // The five-argument constructor relies on this list already existing when it calls
            // AddRange.
            this.ChildrenShapes = new List<IDrawableShape>();
            // Starts false explicitly. Callers may switch it on later through the public setter.
            this.IsCustomPopupRequested = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="type">
        /// HandlerType identifier of the command sending this.
        /// </param>
        /// <param name="newShape">
        /// The NEW shape that has to be added to the parent.
        /// </param>
        /// <param name="floorPlanCanvas">
        /// floorPlanCanvas that this command is performed on.
        /// </param>
        public AddNewShapeCommandParameter(
            HandlerType type,
            IDrawableShape newShape,
            DrawingCanvas floorPlanCanvas)
            : this(type, floorPlanCanvas)
        {
            // This runs after the canvas constructor, so the child list already exists. The shape
            // is stored as passed, including null.
            this.CurrentShape = newShape;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="type">
        /// HandlerType identifier of the command sending this.
        /// </param>
        /// <param name="newShape">
        /// The NEW shape that has to be added to the parent.
        /// </param>
        /// <param name="parentShape">
        /// The parent shape in which new shape/s has to be added.
        /// </param>
        /// <param name="childShapes">
        /// The child shape/s that has to be added into new shape.
        /// </param>
        /// <param name="floorPlanCanvas">
        /// floorPlanCanvas that this command is performed on.
        /// </param>
        public AddNewShapeCommandParameter(
            HandlerType type, 
            IDrawableShape newShape, 
            IDrawableShape parentShape, 
            List<IDrawableShape> childShapes, 
            DrawingCanvas floorPlanCanvas)
            : this(type, newShape, floorPlanCanvas)
        {
            // The parent is null when this is reached through the overload that takes children but
            // no parent.
            this.ParentShape = parentShape;
            // AddRange copies the caller's items into this object's own list instead of keeping
            // the caller's list. For example, passing two shapes gives ChildrenShapes.Count of 2,
            // and adding a third to the original list afterwards leaves it at 2. A null
            // childShapes makes AddRange throw ArgumentNullException.
            this.ChildrenShapes.AddRange(childShapes);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="type">
        /// HandlerType identifier of the command sending this.
        /// </param>
        /// <param name="newShape">
        /// The NEW shape that has to be added to the parent.
        /// </param>
        /// <param name="parentShape">
        /// The parent shape in which new shape has to be added.
        /// </param>
        /// <param name="floorPlanCanvas">
        /// floorPlanCanvas that this command is performed on.
        /// </param>
        public AddNewShapeCommandParameter(
            HandlerType type, 
            IDrawableShape newShape, 
            IDrawableShape parentShape,
            DrawingCanvas floorPlanCanvas)
            : this(type, newShape, parentShape, new List<IDrawableShape>(), floorPlanCanvas)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="type">
        /// HandlerType identifier of the command sending this.
        /// </param>
        /// <param name="newShape">
        /// The NEW shape that has to be added to the parent.
        /// </param>
        /// <param name="childShapes">
        /// The child shape/s that has to be added into new shape.
        /// </param>
        /// <param name="floorPlanCanvas">
        /// floorPlanCanvas that this command is performed on.
        /// </param>
        public AddNewShapeCommandParameter(
            HandlerType type,
            IDrawableShape newShape,
            List<IDrawableShape> childShapes,
            DrawingCanvas floorPlanCanvas)
            : this(type, newShape, null, childShapes, floorPlanCanvas)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="type">
        /// HandlerType identifier of the command sending this.
        /// </param>
        /// <param name="newShape">
        /// The NEW shape that has to be added to the parent.
        /// </param>
        /// <param name="parentShape">
        /// The parent shape in which new shape has to be added.
        /// </param>
        /// <param name="floorPlanCanvas">
        /// floorPlanCanvas that this command is performed on.
        /// </param>
        /// <param name="commandData">
        /// The command Data required to process the Commands using AddNewShapeCommandParameter.
        /// </param>
        public AddNewShapeCommandParameter(
            HandlerType type,
            IDrawableShape newShape,
            IDrawableShape parentShape,
            DrawingCanvas floorPlanCanvas,
            object commandData)
            : this(type, newShape, parentShape, floorPlanCanvas)
        {
            // This is set last, after the parent overload has passed an empty child list. It is
            // the only constructor that fills CommandData, which otherwise stays null unless
            // assigned through its public setter.
            this.CommandData = commandData;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets Current Shape.
        /// </summary>
        public IDrawableShape CurrentShape
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets ParentShape
        /// </summary>
        public IDrawableShape ParentShape
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets List of Children shapes.
        /// </summary>
        public List<IDrawableShape> ChildrenShapes
        {
            // The private setter keeps this list reference fixed, but the list itself is mutable,
            // so handlers can still add or remove items.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether is custom popup requested.
        /// </summary>
        public bool IsCustomPopupRequested
        {
            // Unlike the shape properties, this flag has a public setter and may change after
            // construction.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the command data.
        /// </summary>
        public object CommandData
        {
            // Because this is typed as object, a handler has to cast it to whatever type its
            // sender stored.
            get;
            set;
        }
        #endregion
    }
}
