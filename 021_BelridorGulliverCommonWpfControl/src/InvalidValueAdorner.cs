/*
 * Draws a rounded outline around a UI element, with a small message box beneath it showing a
 * validation message. Constructing an instance adds it to the given adorner layer at once, and
 * Detach removes it again. All instances share one static, frozen pen whose brush each constructor
 * replaces; Detach puts the brush back to black.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class InvalidValueAdorner  : Adorner
    {
        #region Constructors / Destructors

        /// <summary>
        /// Frozen so the shared pen cannot be changed while in use; every later change therefore
        /// goes through a clone.
        /// </summary>
        static InvalidValueAdorner()
        {
            pen = new Pen();
            pen.Brush = System.Windows.Media.Brushes.Black;
            pen.Thickness = 2;
            pen.Freeze();
        }

        public InvalidValueAdorner(UIElement adornedElement, AdornerLayer adornerLayer)
            : this(adornedElement, adornerLayer, System.Windows.Media.Brushes.Black, new Thickness())
        {
            // Intentionally left blank.
        }

        public InvalidValueAdorner(UIElement adornedElement, AdornerLayer adornerLayer, Thickness adornerPadding)
            : this (adornedElement, adornerLayer, System.Windows.Media.Brushes.Black, adornerPadding)
        {
        }

        public InvalidValueAdorner(UIElement adornedElement, AdornerLayer adornerLayer, Brush borderColor)
            : this (adornedElement, adornerLayer, borderColor, new Thickness())
        {
            // Intentionally left blank.
        }

        public InvalidValueAdorner(UIElement adornedElement, AdornerLayer adornerLayer, Brush borderColor, Thickness adornerPadding)
            : base(adornedElement)
        {
            // A frozen pen cannot be edited, so a clone gets the new brush and replaces the shared
            // pen. Because the pen is static, every instance draws with the brush of the most
            // recently built one on its next render.
            if (InvalidValueAdorner.pen.IsFrozen == true)
            {
                Pen newPen = InvalidValueAdorner.pen.Clone();

                newPen.Brush = borderColor;

                InvalidValueAdorner.pen = newPen;

                InvalidValueAdorner.pen.Freeze();
            }
            else
            {
                InvalidValueAdorner.pen.Brush = borderColor;
            }

            this.adornerPadding = adornerPadding;

            InitializeInvalidValueAdorner(adornerLayer);
        }

        private void InitializeInvalidValueAdorner(AdornerLayer adornerLayer)
        {
            this.adornerLayer = adornerLayer;
            // Hit testing is turned off so mouse input passes through the outline to the adorned
            // element.
            IsHitTestVisible = false;
            // Adds itself to the layer during construction, so a new instance is shown without any
            // further call.
            this.adornerLayer.Add(this);
        }

        #endregion

        #region Properties / Events

        /// <summary>
        /// Setting this does not request a redraw by itself; the new text appears the next time the
        /// adorner renders.
        /// </summary>
        public string MessageText { get { return messageText; } set { messageText = value; } }

        #endregion

        #region Methods

        /// <summary>
        /// Overriden method to render the outline rectangle and validation
        /// message around the UI element when the view model is invalid.
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            Size renderedSize = AdornedElement.RenderSize;
            // Shifts all drawing up and left by the padding, so the outline starts outside the
            // element.
            drawingContext.PushTransform(new TranslateTransform(
                adornerPadding.Left * -1, adornerPadding.Top * -1));

            // The outline is the element's size plus the padding. Example: a 100 x 20 element with
            // padding 2 on every side gives a 104 x 24 outline, covering -2..102 by -2..22 in
            // element coordinates.
            Rect r = new(new Size(
                    AdornedElement.RenderSize.Width + adornerPadding.Left + adornerPadding.Right,
                    AdornedElement.RenderSize.Height + adornerPadding.Top + adornerPadding.Bottom));

            //  Draw the validation rectangle around the UI element.
            drawingContext.DrawRoundedRectangle(null, pen, r, 3, 3);

            //  Construct the message box around the UI element.
            FormattedText formattedText = new(messageText, CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface("Arial"), 10, new SolidColorBrush(Color.FromRgb(0, 0, 0)), 1);
            // The message box starts 3 to the right of the outline and 2 above its bottom edge. It
            // is five units wider than the text and as tall as the outline. With zero padding on a
            // 100 x 20 element and text 60 wide, it spans 3..68 horizontally and 18..38
            // vertically.
            drawingContext.DrawRoundedRectangle(new SolidColorBrush(Color.FromRgb(255, 250, 240)),
                    new Pen(pen.Brush.Clone(), 0.5), new Rect(r.X + 3, r.Bottom - 2, formattedText.Width + 5, r.Height), 3, 3);
            drawingContext.DrawText(formattedText, new Point(6, renderedSize.Height));
        }

        public void Detach()
        {
            if (pen.IsFrozen == true)
            {
                Pen newPen = InvalidValueAdorner.pen.Clone();

                newPen.Brush = Brushes.Black;

                InvalidValueAdorner.pen = newPen;

                InvalidValueAdorner.pen.Freeze();
            }
            else
            {
                pen.Brush = Brushes.Black;
            }

            // Uses the same layer the constructor added the adorner to.
            adornerLayer.Remove(this);
        }

        #endregion

        #region Data Members

                private static Pen pen;

        private AdornerLayer adornerLayer;

        private Thickness adornerPadding;

        /// <summary>
        /// Defaults to the localized invalid-value message, read when the instance is created.
        /// </summary>
        private string messageText =
            BelridorI18NReader.GetReader().GetInstance().GetString
            (I18NStringKey.VALIDATION__MESSAGE__INVALID_VALUE, null);

        #endregion
    }
}
