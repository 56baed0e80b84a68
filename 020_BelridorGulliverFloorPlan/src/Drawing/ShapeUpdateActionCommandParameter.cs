/*
 * Describes a shape update in one of two forms: a single current shape with an optional parent and
 * child list, or a map from parent ids to groups of child shapes. The single-shape constructors
 * all route through Initialize, which sets every single-shape property together. The map
 * constructor sets only the map, the update type and CanGang, and leaves CurrentShape, ParentShape
 * and ChildrenShapes null. Defaults differ between the paths: Initialize uses ShapeUpdateType.None
 * while the map path uses DropOnArea. ShapeUpdateType and CommandData stay writable after
 * construction.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to update shape
    /// handler.
    /// </summary>
    public class ShapeUpdateActionCommandParameter
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeUpdateActionCommandParameter"/> class.
        /// </summary>
        /// <param name="currentShape">
        /// The currently updated shape goes to update.
        /// </param>
        public ShapeUpdateActionCommandParameter(IDrawableShape currentShape)
        {
            // A new empty list is supplied, so ChildrenShapes is not null on this path. Through
            // the Initialize defaults, the parent stays null, CanGang is true and the update type
            // is None.
            this.Initialize(currentShape, null, new List<IDrawableShape>());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeUpdateActionCommandParameter"/> class.
        /// </summary>
        /// <param name="currentShape">
        /// The initially created shape goes to update.
        /// </param>
        /// <param name="parentShape">
        /// The parent shape in which new shape has to be added.
        /// </param>
        public ShapeUpdateActionCommandParameter(IDrawableShape currentShape, IDrawableShape parentShape)
        {
            // Same defaults as the one-argument form, with the parent stored as well.
            this.Initialize(currentShape, parentShape, new List<IDrawableShape>());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeUpdateActionCommandParameter"/> class.
        /// </summary>
        /// <param name="currentShape">
        /// The Parent shape where update action happens.
        /// </param>
        /// <param name="childShapes">
        /// The Submittal Child Shapes for the current Shape
        /// </param>
        /// <param name="shapeUpdateType">
        /// The type of shape update based on the Update method.
        /// </param>
        public ShapeUpdateActionCommandParameter(
            IDrawableShape currentShape,
            List<IDrawableShape> childShapes,
            ShapeUpdateType shapeUpdateType = ShapeUpdateType.None)
        {
            // Only the update type is passed by name, skipping canGang so its default of true
            // still applies. The caller's child list is stored as is, so a null list leaves
            // ChildrenShapes null.
            this.Initialize(currentShape, null, childShapes, shapeUpdateType: shapeUpdateType);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeUpdateActionCommandParameter"/> class.
        /// </summary>
        /// <param name="currentShape">
        /// The currently updated shape goes to update.
        /// </param>
        /// <param name="parentShape">
        /// The parent shape in which new shape has to be added.
        /// </param>
        /// <param name="childShapes">
        /// The child shapes of the current shape.
        /// </param>
        public ShapeUpdateActionCommandParameter(IDrawableShape currentShape, IDrawableShape parentShape, List<IDrawableShape> childShapes)
        {
            // The child list is kept by reference, not copied. CanGang is true and the update type
            // is None.
            this.Initialize(currentShape, parentShape, childShapes);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeUpdateActionCommandParameter"/> class.
        /// </summary>
        /// <param name="currentShape">
        /// The currently updated shape goes to update.
        /// </param>
        /// <param name="parentShape">
        /// The parent shape in which new shape has to be added.
        /// </param>
        /// <param name="canGang">
        /// Is it designed for Binding?
        /// </param>
        public ShapeUpdateActionCommandParameter(IDrawableShape currentShape, IDrawableShape parentShape, bool canGang)
        {
            // This is the only single-shape overload that can set CanGang to false. It still gets
            // an empty child list.
            this.Initialize(currentShape, parentShape, new List<IDrawableShape>(), canGang);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeUpdateActionCommandParameter"/> class.
        /// </summary>
        /// <param name="parentToChildShapesMap">
        /// A dictionary of parent ids and the corresponding child shapes (usually a group of devices and loads).
        /// </param>
        /// <param name="canGang">
        /// Is it designed for Binding?
        /// </param>
        /// <param name="shapeUpdateType">
        /// The type of shape update based on the Update method.
        /// </param>
        public ShapeUpdateActionCommandParameter(
            Dictionary<int, IEnumerable<IDrawableShape>> parentToChildShapesMap,
            bool canGang,
            ShapeUpdateType shapeUpdateType = ShapeUpdateType.DropOnArea)
        {
            // The map is stored by reference. The single-shape properties are never set on this
            // path and stay null.
            this.ParentToChildShapesMap = parentToChildShapesMap;
            // The update type defaults to DropOnArea here, whereas every single-shape overload
            // starts at None. For example, calling this with a map and true yields DropOnArea with
            // CanGang true.
            this.ShapeUpdateType = shapeUpdateType;
            // CanGang is a required argument on this path, with no default.
            this.CanGang = canGang;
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
        /// Gets ParentShape.
        /// </summary>
        public IDrawableShape ParentShape
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets Children Shapes.
        /// </summary>
        public List<IDrawableShape> ChildrenShapes
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether can Gang.
        /// </summary>
        public bool CanGang
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets Mapping between each device/load and the parent.
        /// </summary>
        public Dictionary<int, IEnumerable<IDrawableShape>> ParentToChildShapesMap
        {
            // Keys are int ids. The map is filled only by the map constructor and is null
            // otherwise.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets Shape Update Type.
        /// </summary>
        public ShapeUpdateType ShapeUpdateType
        {
            get;
            // The public setter lets a handler change the update type after construction.
            set;
        }

        /// <summary>
        /// Gets or sets the command data.
        /// </summary>
        public object CommandData
        {
            // No constructor sets this, so it is null until a caller assigns it.
            get;
            set;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The initialize method to set double encapsulated properties. 
        /// </summary>
        /// <param name="currentShape">The currently updated shape goes to update.</param>
        /// <param name="parentShape">The parent shape in which new shape has to be added.</param>
        /// <param name="childShapes">The child shape/s that has to be added into new shape.</param>
        /// <param name="canGang">The flag to represent is the shape designed for Binding.</param>
        /// <param name="shapeUpdateType">The type of shape update based on the Update method.</param>
        private void Initialize(
            IDrawableShape currentShape,
            IDrawableShape parentShape,
            List<IDrawableShape> childShapes,
            bool canGang = true,
            ShapeUpdateType shapeUpdateType = ShapeUpdateType.None)
        {
            // All five single-shape values are set in one place, so every single-shape overload
            // leaves the object in the same shape. ParentToChildShapesMap is not touched and stays
            // null.
            this.CurrentShape = currentShape;
            this.ParentShape = parentShape;
            this.ChildrenShapes = childShapes;
            // Defaults to true. Only the bool overload passes a different value.
            this.CanGang = canGang;
            this.ShapeUpdateType = shapeUpdateType;
        }
        #endregion
    }
}
