/*
 * Carries a pasted GraphicalArea together with the shapes that should be moved into it, for the
 * paste-area handler. Both are set once in the constructor and are read-only afterwards.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
	using System.Collections.Generic;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to Paste new Area Shape handler.
    /// </summary>
    public class PasteNewAreaShapeCommandParameter
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="PasteNewAreaShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="graphicalArea">Graphical Area that has been pasted.</param>
        /// <param name="childShapesToMoveIn">Children Shape that has to be moved in pasted graphical Area.</param>
        public PasteNewAreaShapeCommandParameter(GraphicalArea graphicalArea, IEnumerable<Shapes.IDrawableShape> childShapesToMoveIn)
        {
            // The area is stored as given. Null is not checked here.
            this.PastedGraphicalArea = graphicalArea;
            // The sequence is stored without being enumerated or copied, so a deferred query is
            // evaluated only when a handler reads it, and again each time it does.
            this.ChildShapesToMoveIn = childShapesToMoveIn;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets Pasted Area Graphical Item.
        /// </summary>
        public GraphicalArea PastedGraphicalArea
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets Collection of Children Shapes to Move In.
        /// </summary>
        public IEnumerable<IDrawableShape> ChildShapesToMoveIn
        {
            get;
            private set;
        }

        #endregion
    }
}
