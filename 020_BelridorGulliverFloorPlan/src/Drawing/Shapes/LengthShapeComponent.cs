/*
 * Abstract base for a length label that shows a segment length in inches as bold text between a
 * left and a right arrow, over a filled rectangle. The four shapes are created lazily by
 * CreateSizeShape on the first GetShapes call, using the current Length and the container's layer.
 * SetLength updates the text and then stores the value, and subclasses can override both shape
 * creation and text updating.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    abstract class LengthShapeComponent<T> : ShapeComponentBase<T> where T : GraphicalDomainObjectBase
    {
        private const double FontSize = 8.5;
        protected TextShape shape;
        protected Rectangle backgroundShape;
        protected Polygon leftArrow;
        protected Polygon rightArrow;

        /// <summary>
        /// These colours are protected fields, so a subclass can change them before the shapes are
        /// created; afterwards they are not reapplied.
        /// </summary>
        protected Color foregroundColor = System.Windows.Media.Colors.Black;
        protected Color backgroundColor = Color.FromRgb(237, 125, 15);

        protected LengthShapeComponent(T graphicalDomainObjectBase, IContainerShape containerShape) : base(graphicalDomainObjectBase, containerShape, false)
        {
        }

        /// <summary>
        /// Length in inches; it is 0 until SetLength is called.
        /// </summary>
        public int Length { get; protected set; }

        public override List<IDrawableShape> GetShapes()
        {
            List<IDrawableShape> shapes = [];

            // Built once; if an override of CreateSizeShape leaves the text shape null, an empty
            // list is returned.
            if (shape == null)
            {
                CreateSizeShape();
            }
            if (shape != null)
            {
                shapes.Add(backgroundShape);
                shapes.Add(shape);
                shapes.Add(leftArrow);
                shapes.Add(rightArrow);
            }
            return shapes;
        }

        protected virtual void CreateSizeShape()
        {
            // Without a container the shapes stay on the Unknown layer.
            LayerType layerType = LayerType.Unknown;
            if (containerShape != null)
                layerType = ((IDrawableShape)containerShape).LayerType;

            SupportedFeatureType supportedFeatures = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();

            Typeface typeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
            // The text uses the current Length, so a SetLength call made before the first
            // GetShapes is reflected here.
            shape = new TextShape(new RectangleData(), GetText(Length), foregroundColor, new Thickness(0), FontSize, typeface);
            shape.SupportedFeatureType = supportedFeatures;
            shape.LayerType = layerType;

            // Each arrow is a thin chevron 2 units wide and 4 tall; this one points left and the
            // next one points right.
            leftArrow = new Polygon(new Point[] { new Point(1.75, 0), new Point(0, 2), new Point(1.75, 4), new Point(2, 3.75), new Point(0.45, 2), new Point(2, 0.25) });
            leftArrow.SupportedFeatureType = supportedFeatures;
            leftArrow.LayerType = layerType;
            leftArrow.FillColor = foregroundColor;
            leftArrow.LineWidth = 0;

            rightArrow = new Polygon(new Point[] { new Point(0, 0.25), new Point(1.55, 2), new Point(0, 3.75), new Point(0.25, 4), new Point(2, 2), new Point(0.25, 0) });
            rightArrow.SupportedFeatureType = supportedFeatures;
            rightArrow.LayerType = layerType;
            rightArrow.FillColor = foregroundColor;
            rightArrow.LineWidth = 0;

            Thickness padding = new Thickness(1, 1, 1, 1);

            // Layout runs left to right: a 1-unit left margin, then the text 1 unit past the
            // arrow's right edge and 1 unit down, then the right arrow 1 unit past the text.
            leftArrow.Move(1, 0, false);
            var rectLeftArrow = leftArrow.GetBounds();
            shape.Move(rectLeftArrow.Right + padding.Left, padding.Top, false);
            var rectText = shape.GetBounds();
            rightArrow.Move(rectText.Right + padding.Right, 0, false);
            var rectRightArrow = rightArrow.GetBounds();

            // Vertical centring uses bounds measured before these moves; the earlier moves of each
            // arrow were horizontal only, so their centres are still valid.
            leftArrow.Move(0, rectText.CenterPoint.Y - rectLeftArrow.CenterPoint.Y, false);
            rightArrow.Move(0, rectText.CenterPoint.Y - rectRightArrow.CenterPoint.Y, false);

            // The background spans from the origin to 1 unit past the right arrow and 1 unit below
            // the text, which gives a 1-unit margin on every side.
            backgroundShape = new Rectangle(0, 0, rectRightArrow.Right + 1, rectText.Bottom + padding.Bottom);
            backgroundShape.SupportedFeatureType = supportedFeatures;
            backgroundShape.LayerType = layerType;
            backgroundShape.FillColor = backgroundColor;
            backgroundShape.LineWidth = 0;
        }


        /// <summary>
        /// Set the length of the segment in inches
        /// </summary>
        /// <param name="length">Length of the segment in inches</param>
        public void SetLength(int length)
        {
            // A length of 0 always re-applies the text, even when unchanged. The text is updated
            // before Length is stored, so an override sees the old value in the property and the
            // new one in its argument.
            if (this.Length != length || length == 0)
            {
                UpdateLengthTextShape(length);
                Length = length;
            }
        }
        private string GetText(int length)
        {
            // Zero or negative lengths show the localized no-cut-size string; for example, 48
            // shows as 48 followed by an inch mark.
            string text = VisualIdManager.GetManager().GetString(I18NStringKey.NoCutSize);
            if (length > 0)
            {
                text = string.Format("{0}\"", length);
            }
            return text;
        }
        protected virtual void UpdateLengthTextShape(int length)
        {
            var text = GetText(length);

            // Before the shapes exist there is nothing to update; CreateSizeShape later reads
            // Length directly.
            if (shape != null)
            {
                shape.Text = text;
            }
        }
    }
}
