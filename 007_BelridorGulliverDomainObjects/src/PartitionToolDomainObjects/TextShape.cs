/*
 * A text label placed on the floor plan at one anchor point, held under an area-point shape or a
 * line shape. Create stores the anchor as the label's first point, and later code reads it as
 * Points[0] to hit-test and move the label. CloseToPoint sizes the clickable region from the
 * parent's name at eight units per character. An area's label gets a plain box; a wall's label
 * gets a box turned to the wall's slope, tested with a GDI+ path. The displayed text changes only
 * through SetPropertyInternal, which runs the business-rule pre-check first.
 */
using System.CodeDom.Compiler;
using System.Drawing;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects
{
    public class TextShape : Shape
    {
        private string textToDisplay;

        /// <summary>
        /// Used when loading from the database; it sets the object type but adds no anchor point.
        /// </summary>
        internal TextShape()
            : base()
        {
            ObjectType = ObjectType.TextShape;
        }
        /// <summary>
        /// Holds the five corners of the latest wall-label hit region. CloseToPoint overwrites it
        /// on each call for a line-shape parent.
        /// </summary>
        public PointF[] pointsOfRegionArray = new PointF[5];
        /// <summary>
        /// Creates a new text shape under the given parent.
        /// </summary>
        /// <param name="belridorParent"> can be areaPointShape or LineShape</param>
        /// <param name="point">Creates a new text side based on the point that has been passed</param>
        private TextShape(ProjectDomainObjectBase belridorParent, Point point)
            : base("TextShape", belridorParent, ObjectType.TextShape)
        {
            // This is the label's only point, so Points[0] is the anchor from here on.
            Points.AddNew(point.X, point.Y);
        }

        #region Properties
        
            /// <summary>
            /// Gets/SetsTextToDisplay that is the text in the text shape.
            /// </summary>
            public String TextToDisplay
            {
                get
                {
                    return textToDisplay;
                }
                // The setter is private, so outside code changes the text only through
                // SetPropertyInternal and its rule check.
                private set
                {
                    textToDisplay = value;
                    RaisePropertyChangeAndMarkDirty("TextToDisplay");//Raises property change for WPF Clients
                }
            }

            #endregion

        #region Factory methods

        /// <summary>
        /// Function used by shapeframework to create new text shape
        /// </summary>
        /// <remarks> Note the function is !!not!! fetch function</remarks>
        internal static TextShape Create(ProjectDomainObjectBase belridorParent, Point point)
        {
            return new TextShape(belridorParent, point);
        }
        /// <summary>
        /// Initializes the primitive data types of an object from database 
        /// </summary>
        /// <param name="reader">Reader object from which to read the fields</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // All stored fields are read by the base shape; the label reads no columns of its own
            // here.
            base.InitializeFromDatabase(reader);
            SuppressEvent = true;
            SuppressEvent = false;
            MarkOld();
        }

        #endregion

        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        }

        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
        }
        /// <summary>
        /// SetProperty Implementation
        /// </summary>
        /// <param name="propertyName"> Name of the property to set.</param>
        /// <param name="propertyValue">New value of the property.</param>
        /// <returns>Returns the previous value of the property</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // The business-rule check runs before any property changes, both for the label's own
            // property and for those passed on to the base.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object oldValue;

            switch (propertyName)
            {
                // The value is cast to String, so a non-string value throws an
                // InvalidCastException, while null is accepted.
                case "TextToDisplay":
                    oldValue = TextToDisplay;
                    TextToDisplay = (String)propertyValue;
                    break;
               
                default:
                    // Any other property name is handled by the base shape, which returns the old
                    // value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }
        /// <summary>
        /// Checks if the mouse is clicked near the textshape 
        /// </summary>
        /// <param name="p"> Point which indicates the mouse coordinates on which the mouse is clicked</param>
        /// <returns> return true if close to the textshapes of both area and wall assigned otherwise false </returns>
        public override Boolean CloseToPoint(Point p)
        {
            string text = string.Empty;
            // An area's label box starts at the anchor and is 8 units wide per character of the
            // area name and 10 units high. For example, the name Lobby gives a 40 by 10 box.
            // Rectangle.Contains counts the left and top edges but not the right and bottom ones.
            if (BelridorParent is AreaPointShape)
            {
                 text = ((AreaPointShape)this.BelridorParent).AssociatedArea.Name;
                Rectangle rect = new Rectangle(this.Points[0].X, this.Points[0].Y, text.Length * 8, 10);
                return rect.Contains(p);

            }
           
            else if (BelridorParent is LineShape)
            {
                // If no partition wall is assigned, the text stays empty and the length is 0, so
                // the region has no extent along the wall.
                if (((LineShape)this.BelridorParent).PartitionWallAssignedTo != null)
                {
                     text = ((LineShape)this.BelridorParent).PartitionWallAssignedTo.Name;
                }
                int x1, x2, y1,length,angle;
                length = text.Length * 8;
                angle = 10;
                x1 = ((LineShape)this.BelridorParent).Points[0].X;
                y1 = ((LineShape)this.BelridorParent).Points[0].Y;
                x2 = ((LineShape)this.BelridorParent).Points[1].X;
                // The slope comes from the wall's first two points. For a vertical wall the double
                // division by zero gives an infinite slope whose arctangent is a right angle, so
                // the box then runs up or down.
                double slopeTan = Convert.ToDouble(((LineShape)this.BelridorParent).Points[1].Y - y1) / Convert.ToDouble(x2 - x1);
                // From here on, x1 and y1 hold the label's own anchor, not the wall's start.
                x1 = Points[0].X;
                y1 = Points[0].Y;
                double x, x3, x4, y, y3, y4;
                double radian = -1*( Math.Atan(slopeTan));
               List<PointF> pointsOfRegion = new List<PointF>();
                    pointsOfRegion.Add(new PointF((float)x1 ,(float) y1));
                    // The corners run from the anchor 10 units across the wall, then length units
                    // along it, and back. For a horizontal wall with length 40, the radian is 0
                    // and the corners are (x1, y1), (x1, y1+10), (x1+40, y1+10), (x1+40, y1), and
                    // the anchor again.
                    x = x1 + angle * (Math.Sin(radian));
                    y = y1 + angle * (Math.Cos(radian));
                    x3 = x1 + angle * (Math.Sin(radian)) + (length) * Math.Cos(radian);
                    y4 = y1 - (length) * Math.Sin(radian) + angle * Math.Cos(radian);


                    x4 = x1 + (length) * Math.Cos(radian);
                    y3 = y1 - (length) * Math.Sin(radian);
                    pointsOfRegion.Add(new PointF((float)x,(float) y));
                    pointsOfRegion.Add(new PointF((float)x3, (float)y4));
                    pointsOfRegion.Add(new PointF((float)x4, (float)y3));
                    // Repeating the anchor closes the outline and gives exactly the five points
                    // the shared array holds.
                    pointsOfRegion.Add(new PointF((float)x1,(float) y1));
                    pointsOfRegion.CopyTo(pointsOfRegionArray);
                    byte[] pointTypesOfRegion = new byte[pointsOfRegionArray.Length];
                for (int index = 0; index < pointTypesOfRegion.Length; index++)
                {
                    // Every point is typed as a straight line segment, so the path is a polygon
                    // through the corners.
                    pointTypesOfRegion[index] = (byte)(PathPointType.Line);
                }
                using (GraphicsPath graphicsPath = new GraphicsPath(pointsOfRegionArray, pointTypesOfRegion))
                {
                    // IsVisible tests the click against the interior of the path built from these
                    // corners.
                    return graphicsPath.IsVisible(p);
                }
            }
            // A label under any other kind of parent is never hit.
            return false;
        }

        public override Boolean ContainsPoint(Point p)
        {
            // Compares the anchor with the click by coordinates through ShapePoint.Equals, so only
            // an exact hit on the anchor counts.
            return Points[0].Equals(p);
        }

        /// <summary>
        /// Takes the horizontal and vertical movement and moves the line text accordingly.
        /// </summary>
        /// <param name="dx">Horizontal amount that the shape will move</param>
        /// <param name="dy">Vertical amount that the shape will move</param>
        public override void MoveBy(int dx, int dy)
        {
            // Only the anchor moves and is marked dirty; the parent shape and its points stay
            // where they are.
            Points[0].MoveBy(dx, dy);
        }

    }
}
