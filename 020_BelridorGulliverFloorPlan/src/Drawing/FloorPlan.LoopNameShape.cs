/*
 * Groups the parts of one loop name label on the floor plan: a text shape, the boundary shape
 * drawn around it and the link it belongs to. All three are passed to the constructor once and
 * exposed only through read-only properties, so the grouping cannot be changed after the object is
 * created.
 */
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// This class hold reference of Loop Name shapes(text and the boundary)
    /// </summary>
    internal class LoopNameShape
    {
        #region Fields
        /// <summary>
        /// Text Shape
        /// </summary>
        private TextShape textShape;

        /// <summary>
        /// Boundary Shape
        /// </summary>
        private IDrawableShape polygonShape;

        // Link
        private Link link;
        #endregion

        #region Properties

        /// <summary>
        /// Text Shape
        /// </summary>
        public TextShape TextShape
        {
            get { return textShape; }
        }

        /// <summary>
        /// Boundary Shape
        /// </summary>
        public IDrawableShape ContainerShape
        {
            get { return polygonShape; }
        }

        /// <summary>
        /// Link reference
        /// </summary>
        public Link Link
        {
            get { return link; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="textShape"></param>
        /// <param name="polygonShape"></param>
        /// <param name="link"></param>
        public LoopNameShape(TextShape textShape, IDrawableShape polygonShape, Link link)
        {
            // No null checks are made, so a null text, boundary or link is stored as given and the
            // properties return it unchanged.
            this.textShape = textShape;
            this.polygonShape = polygonShape;
            this.link = link;
        }
        #endregion
    }
}
