/*
 * Draws a small rounded badge showing a fixture assignment's 1-based position among its switch
 * leg's sorted graphical objects, with the number centred on a filled background. The badge and
 * text shapes are built lazily on the first GetShapes call, and the same two instances are
 * returned from then on. Later order changes go through the private Order setter into Refresh,
 * which widens or narrows the background between one-digit and two-digit sizes and re-centres the
 * text. Disposal removes both shapes from the owning composite shape and nulls them, so a later
 * GetShapes would build them again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Shape component for rendering order number within fixture
    /// </summary>
    internal class FixtureOrderNumberShapeComponent : ShapeComponentBase<GraphicalFixtureAssignment>, IOrderShapeComponent
    {
        /// <summary>
        /// Null when the assignment is not in its switch leg's sorted list, or when the number is
        /// hidden; null renders empty text at single-digit width.
        /// </summary>
        private ushort? order;
        private Rectangle backgroundShape;
        private TextShape textShape;
        /// <summary>
        /// The height also uses the single-digit width, so the badge is 11 by 11 for one digit and
        /// 14 by 11 for two or more.
        /// </summary>
        private const double textShapeWidthWithSingleDigit = 11;
        private const double textShapeWidthWithDoubleDigit = 14;
        private const double orderTextHeight = 9.5;
        public override List<IDrawableShape> GetShapes()
        {
            List<IDrawableShape> shapes = [];

            // Both shapes are created together and nulled together in RemoveChildShapes, so this
            // block runs only on first use or after disposal.
            if (backgroundShape == null && textShape == null)
            {
                var width = textShapeWidthWithSingleDigit;
                var height = textShapeWidthWithSingleDigit;
                // For example, order 9 gives "9" and width 11, while 12 gives "12" and width 14;
                // three digits also get 14, because only length greater than 1 is tested.
                if (order.HasValue && order.ToString().Length > 1)
                {
                    width = textShapeWidthWithDoubleDigit;
                }
                // A corner radius of 5.5 is half the 11-unit height, so a one-digit badge is round
                // and a wider one has rounded ends; the layer cast requires the container to be a
                // CompositeShape.
                backgroundShape = new(0, 0, width, height)
                {
                    SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms(),
                    CornerRadius = new CornerRadius(5.5),
                    FillBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffde9eff")),
                    LineWidth = 0,
                    LayerType = ((CompositeShape)containerShape).LayerType
                };
                Typeface typeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
                // The text starts in an empty rectangle and is moved onto the badge centre below,
                // once its own centroid is known.
                var data = new RectangleData();
                textShape = new TextShape(data, order.HasValue ? order.ToString() : string.Empty, System.Windows.Media.Colors.White, new Thickness(0), orderTextHeight, typeface);
                textShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                var point = backgroundShape.GetCentroid();

                // get the shape center
                var center = textShape.GetCentroid();
                // The difference between the two centroids moves the text centre exactly onto the
                // badge centre; false skips a redraw because nothing is drawn yet.
                var moveX = point.X - center.X;
                var moveY = point.Y - center.Y;
                textShape.Move(moveX, moveY, false);
                textShape.LayerType = backgroundShape.LayerType;
            }
            shapes.Add(backgroundShape);
            shapes.Add(textShape);
            return shapes;
        }

        /// <summary>
        /// Fixture assignment order in fixture. Can be null when order number is hidden from UI
        /// </summary>
        public ushort? Order
        {
            get
            {
                return order;
            }
            private set
            {
                // Refresh runs only on a real change, so setting the same order again, or null
                // again, does nothing.
                int? orderCurrent = order;
                int? orderNew = value;
                if (orderCurrent != orderNew)
                {
                    order = value;
                    Refresh();
                }
            }
        }
        public FixtureOrderNumberShapeComponent(GraphicalFixtureAssignment ownerFixtureAssignment, IContainerShape ownerCompositeShape) : base(ownerFixtureAssignment, ownerCompositeShape, false)
        {
            // The owner's parent must be a SwitchLeg; for example, an assignment third in the
            // sorted list gets index 2 and order 3. The field is set directly because no shapes
            // exist yet to refresh.
            var graphicalFixtureAssignments = ((SwitchLeg)ownerFixtureAssignment.GetAssociatedDomainObject().BelridorParent).GraphicalData.GetSortedGraphicalObjects().ToList();
            if (graphicalFixtureAssignments.Contains(ownerFixtureAssignment))
            {
                order = (ushort)(graphicalFixtureAssignments.IndexOf(ownerFixtureAssignment) + 1);
            }
            else
            {
                order = null;
            }
        }

        /// <summary>
        /// Update order number
        /// </summary>
        /// <param name="order">Order number</param>
        public void UpdateOrder(ushort? order)
        {
            // Goes through the private setter, so an unchanged value skips the refresh.
            this.Order = order;
        }


        public override System.Drawing.ContentAlignment GetContentAlignment()
        {
            // Reports bottom-right alignment for placing the badge within its owner.
            return System.Drawing.ContentAlignment.BottomRight;
        }

        private void Refresh()
        {
            // Before GetShapes has built the shapes there is nothing to update; the stored order
            // is used when they are built.
            if (this.textShape != null)
            {
                var width = textShapeWidthWithSingleDigit;
                string text = string.Empty;
                if (order.HasValue)
                {
                    text = order.ToString();
                    if (order.ToString().Length > 1)
                    {
                        width = textShapeWidthWithDoubleDigit;
                    }
                }
                var rectangle = this.backgroundShape.GetBounds();
                // The background is rebuilt only when the width class changes: 9 to 10 grows it
                // from 11 to 14, while 10 to 11 keeps 14 and skips the rebuild. The left edge is
                // kept, so it grows to the right.
                if (rectangle.Right - rectangle.Left != width)
                {
                    backgroundShape.UpdateShapeData(new RectangleData(rectangle.Top, rectangle.Left, rectangle.Left + width, rectangle.Bottom));
                    backgroundShape.RefreshDrawing();
                }
                this.textShape.RefreshText(text);
                var point = this.backgroundShape.GetCentroid();
                var center = this.textShape.GetCentroid();
                var moveX = point.X - center.X;
                var moveY = point.Y - center.Y;
                // The new text can change the text bounds, so the text is centred again, this time
                // with a redraw.
                this.textShape.Move(moveX, moveY, true);
            }
        }
        protected override void OnDispose()
        {
            // Child shapes are taken off the container before the base disposal runs.
            RemoveChildShapes();
            base.OnDispose();
        }
        private void RemoveChildShapes()
        {
            var compositeShape = this.containerShape as CompositeShape;
            if (textShape != null)
            {
                compositeShape.RemoveShape(textShape);
                compositeShape.RemoveShape(backgroundShape);

                // Children is also checked directly so that neither shape stays listed there after
                // RemoveShape.
                if (compositeShape.Children.Contains(textShape))
                {
                    compositeShape.Children.Remove(textShape);
                }
                if (compositeShape.Children.Contains(backgroundShape))
                {
                    compositeShape.Children.Remove(backgroundShape);
                }

                this.textShape.DeleteShape();
                this.backgroundShape.DeleteShape();
                // Nulling both fields is what lets a later GetShapes rebuild the badge.
                this.textShape = null;
                this.backgroundShape = null;
            }
        }

        public override bool IsValid()
        {
            return true;
        }
    }
}
