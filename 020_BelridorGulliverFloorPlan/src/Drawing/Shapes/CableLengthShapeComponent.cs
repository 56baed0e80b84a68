/*
 * Shows a cable length label for a graphical domain object, with a light grey background and
 * bottom-right alignment. The length comes from the object's cable data when that data is present.
 * A positive length is drawn in black and a length of zero or less in light red. RemoveChildShapes
 * drops the references to the label's text, background and arrow shapes.
 */
using System.Drawing;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    internal class CableLengthShapeComponent : LengthShapeComponent<GraphicalDomainObjectBase>
    {
        #region Constructor(s)
        /// <summary>
        /// Creates an instance of <cref>CableLengthShapeComponent</cref>
        /// </summary>
        /// <param name="graphicalDomainObjectBase">Represents a <cref>GraphicalDomainObjectBase</cref> object</param>
        public CableLengthShapeComponent(GraphicalDomainObjectBase graphicalDomainObjectBase)
            : base(graphicalDomainObjectBase, null)
        {
            this.backgroundColor = System.Windows.Media.Color.FromRgb(192, 192, 192);
            OblaniaCableData oblaniaCableData = graphicalDomainObjectBase.GetOblaniaCableData();
            if (oblaniaCableData != null && oblaniaCableData.OblaniaCableInfo != null)
            {
                // The cast to int drops any fractional part; when the cable data or its info is
                // null, no length is set here.
                this.SetLength((int)oblaniaCableData.OblaniaCableInfo.CableLength);
            }
        }
        #endregion Constructor(s)

        public override ContentAlignment GetContentAlignment()
        {
            return ContentAlignment.BottomRight;
        }

        #region Class member function overriding
        protected override void UpdateLengthTextShape(int length)
        {
            base.UpdateLengthTextShape(length);
            // The base update runs first, and the colour is then chosen from the same length
            // value.
            if (length > 0)
            {
                this.foregroundColor = System.Windows.Media.Colors.Black;
            }
            else
            {
                this.foregroundColor = System.Windows.Media.Color.FromRgb(255, 144, 144);
            }
        }
        #endregion Class member function overriding

        #region Class member function(s)
        internal void RemoveChildShapes()
        {
            this.shape = null;
            this.backgroundShape = null;
            this.leftArrow = null;
            this.rightArrow = null;
        }
        #endregion Class member function(s)

        /// <summary>
        /// Reports valid in every case, whatever the length.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }
    }
}
