/*
 * Draws a label or note on the floor-plan canvas as FormattedText inside a padded, optionally
 * rounded and filled rectangle, and lets it be edited in place. Each change to text, size, colour
 * or typeface rebuilds the FormattedText. RefreshLayout then derives Right and Bottom from its
 * measured size, the padding and any minimum width, while Left and Top stay fixed. During editing,
 * a TextBox bound to Text sends each keystroke through the Text setter into the parent item's
 * property named by PropertyNameOfGraphicalItem. Changes to that property flow back through
 * parentGraphicalItem_PropertyChanged. EndEditing undoes what StartEditing set up, and Dispose
 * calls it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Behaviours;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using RoutedEventArgs = System.Windows.RoutedEventArgs;
using TextBox = System.Windows.Controls.TextBox;
using TextChangedEventArgs = System.Windows.Controls.TextChangedEventArgs;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

public class TextShape : RectangleBase
{
    private string text;
    private Brush textForegroundBrush;
    /// <summary>
    /// Measured and drawn text, rebuilt by every setter that changes text, size, brush or typeface;
    /// it stays null when the shape is created with null text by the first or last constructor.
    /// </summary>
    private FormattedText formattedText;
    /// <summary>
    /// Arial at regular style is used unless a constructor passes a typeface.
    /// </summary>
    private Typeface textTypeFace = new(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
    private double fontSize = 10.0;
    private Thickness textPadding;
    private Color textForegroundColor;
    /// <summary>
    /// Key of the canvas resource that styles the edit box; only the last constructor replaces it.
    /// </summary>
    private string style = "EditableTextShapeStyle";
    private TextBox textBox;
    private FontWeight fontWeight = FontWeights.Normal;
    private TextAlignment textAlignment;
    /// <summary>
    /// True only while OnTextChanged writes the new text into the parent item, so repositioning
    /// reached in the meantime leaves the edit box where it is.
    /// </summary>
    private bool isNameUpdateInProgress;
    /// <summary>
    /// True while OnTextChanged restores the old text after the parent item rejected a value.
    /// </summary>
    private bool isTextRevertInProgress;
    /// <summary>
    /// Opacity the shape had when editing began, restored by EndEditing when the shape sits inside
    /// a CompositeShape.
    /// </summary>
    private double opacityCopy;
    private ProjectDomainObjectBase underneathDomainObject;
    /// <summary>
    /// Lower bound on the full width used by RefreshLayout; null means the width follows only the
    /// text and the padding.
    /// </summary>
    private double? minWidth;

    public TextShape(string text, double left, double top, Color textForegroundColor, Thickness textPadding, double fontSize = 10d, Typeface? textTypeFace = null)
    {
        // Left and Top are set before InitializeTextShape, so RefreshLayout can derive Right and
        // Bottom from them.
        Left = left;
        Top = top;
        this.fontSize = fontSize;
        this.textForegroundColor = textForegroundColor;

        if(textTypeFace != null)
        {
            this.textTypeFace = textTypeFace;
        }

        InitializeTextShape(text, textPadding);
    }

    public TextShape(RectangleData rectangleData, string text, Color textForegroundColor, Thickness textPadding, double fontSize = 10d, Typeface? textTypeFace = null) : base(rectangleData)
    {
        // Text is assigned before the font size and colour are stored, so the FormattedText built
        // here uses size 10 and no brush. InitializeTextShape then finds the text unchanged and
        // rebuilds the FormattedText with the real values.
        Text = text;
        this.fontSize = fontSize;
        this.textForegroundColor = textForegroundColor;
        if (textTypeFace != null)
        {
            this.textTypeFace = textTypeFace;
        }

        InitializeTextShape(text, textPadding);
    }


    public TextShape(string text, double left, double top, Color textForegroundColor, Thickness textPadding, double fontSize, CornerRadius radius
        , Typeface textTypeFace, string style, TextAlignment textAlignment)
    {
        Left = left;
        Top = top;
        this.textForegroundColor = textForegroundColor;
        this.textTypeFace = textTypeFace;
        CornerRadius = radius;
        this.fontSize = fontSize;
        InitializeTextShape(text, textPadding);
        // style and textAlignment are set after InitializeTextShape because they are read only
        // when editing starts or the label is re-centred. This is the only constructor that sets
        // textAlignment, so shapes from the others keep Left alignment and are never centred.
        this.style = style;
        this.textAlignment = textAlignment;
    }

    #region Geometry Updates
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            // Equal text is ignored, so when the parent echoes a value just written back through
            // its property-changed event, no second write happens.
            if(text != value)
            {
                string newText = value;
                string oldText = text;
                text = newText;

                // FormattedText cannot change its text, so a new one is built. The weight is set
                // again because the constructor does not take it. Bounds are not resized here;
                // Draw and OnTextChanged run RefreshLayout.
                formattedText = new FormattedText(text,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    textTypeFace,
                    fontSize,
                    textForegroundBrush, 1);

                formattedText.SetFontWeight(fontWeight);
                // Runs after the field holds the new text, so the parent receives it and a failure
                // can restore oldText.
                OnTextChanged(oldText, newText);
            }
        }
    }

    public double? MinWidth
    {
        get
        {
            return this.minWidth;
        }
        set
        {
            var padding = this.TextPadding;
            if (this.minWidth != value)
            {
                // Inner width is the current box minus the horizontal padding.
                var currentWidth = this.Right - this.Left - padding.Left - padding.Right;
                // Setting null, or a value not above the inner width, changes nothing, because the
                // lifted comparison with null is false.
                if (currentWidth < value)
                {
                    this.minWidth = value;

                    if (this.FormattedText != null)
                    {
                        double prevWidth = this.FormattedText.Width;
                        // Half the shortfall goes to each side. With text width 30, padding 2 and
                        // 2 and MinWidth 50, the padding becomes 12 and 12, and RefreshLayout then
                        // makes the box 30 + 24 = 54 wide.
                        if (prevWidth < this.minWidth)
                        {
                            // Center the text
                            this.TextPadding = new Thickness(padding.Left + (this.minWidth.Value - prevWidth) / 2
                                , padding.Top, padding.Right + (this.minWidth.Value - prevWidth) / 2, padding.Bottom);
                        }

                        this.RefreshLayout();
                    }
                }
            }
        }
    }

    public override bool IsResizable => false;

    public double FontSize
    {
        get
        {
            return fontSize;
        }
        set
        {
            if(fontSize != value)
            {
                fontSize = value;

                // Only the FormattedText is rebuilt; Right and Bottom catch up at the next
                // RefreshLayout, which Draw always runs.
                formattedText = new FormattedText(text,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    textTypeFace,
                    fontSize,
                    textForegroundBrush, 1);

                formattedText.SetFontWeight(fontWeight);
            }
        }
    }

    public FontWeight FontWeight
    {
        get
        {
            return fontWeight;
        }
        set
        {
            if(fontWeight != value)
            {
                fontWeight = value;
                // Applied to the existing FormattedText, and the bounds are then resized at once.
                formattedText.SetFontWeight(fontWeight);
                this.RefreshLayout();
            }
        }
    }

    public Thickness TextPadding
    {
        get
        {
            return textPadding;
        }
        set
        {
            // Only stored; the padding takes effect at the next RefreshLayout or Draw.
            if(textPadding != value)
            {
                textPadding = value;
            }
        }
    }

    public FormattedText FormattedText => formattedText;

    public Color TextForegroundColor
    {
        get
        {
            return textForegroundColor;
        }
        set
        {
            if(textForegroundColor != value)
            {
                textForegroundColor = value;
                // The brush is passed into the FormattedText, so both are rebuilt together.
                textForegroundBrush = new SolidColorBrush(textForegroundColor);
                formattedText = new FormattedText(text,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    textTypeFace,
                    fontSize,
                    textForegroundBrush, 1);
                formattedText.SetFontWeight(fontWeight);
            }
        }
    }


    public Typeface TextTypeFace
    {
        get
        {
            return textTypeFace;
        }
        set
        {
            if(textTypeFace != value)
            {
                textTypeFace = value;

                formattedText = new FormattedText(text,
                    CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    textTypeFace,
                    fontSize,
                    textForegroundBrush, 1);

                // The FontWeight property is applied after the rebuild, so it overrides the weight
                // carried by the typeface.
                formattedText.SetFontWeight(fontWeight);
            }
        }
    }
    #endregion

    /// <summary>
    /// Reset to false by InitializeTextShape; while true, text changes are written to the parent
    /// item and StartEditing opens the edit box.
    /// </summary>
    public bool IsEditable { get; set; }

    /// <summary>
    /// Name of the parent item's property that edits write through SetProperty and that is read
    /// back by reflection.
    /// </summary>
    public string PropertyNameOfGraphicalItem { get; set; }

    [DefaultValue(false)]
    public bool IsBringIntoFrontRequired { get; set; }
    [DefaultValue(false)]
    public bool IsChildShape { get; set; }

    /// <summary>
    /// Editable shapes show their own text; the others show the base label.
    /// </summary>
    public override string Label => this.IsEditable ? this.Text : base.Label;

    /// <summary>
    /// The edit box while editing is active; null otherwise.
    /// </summary>
    internal TextBox TextBox
    {
        get
        {
            return this.textBox;
        }
    }

    [DefaultValue(true)]
    public bool IsUsingLabel { get; set; }

    public override GraphicalObjectBase? ParentGraphicalItem
    {
        get
        {
            // Falls back to the parent shape's item, so a label nested in another drawable shape
            // resolves the same domain item.
            if(base.ParentGraphicalItem == null && base.Parent is IDrawableShape parentShape)
            {
                return parentShape.ParentGraphicalItem;
            }

            return base.ParentGraphicalItem;
        }
        set
        {
            base.ParentGraphicalItem = value;
        }
    }

    public override ProjectDomainObjectBase? UnderneathDomainObject
    {
        get
        {
            // A value set internally takes precedence; otherwise the base lookup is used.
            if(this.underneathDomainObject != null)
            {
                return this.underneathDomainObject;
            }
            return base.UnderneathDomainObject;
        }
        internal set
        {
            this.underneathDomainObject = value;
        }
    }

    private void InitializeTextShape(string text, Thickness textPadding)
    {
        // With null text nothing is set up: the brush, padding and FormattedText stay unset and
        // the bounds are not sized.
        if(text != null)
        {
            Text = text;
            // The brush exists only from here on, so the FormattedText is rebuilt below even when
            // the Text setter has just built one.
            textForegroundBrush = new SolidColorBrush(textForegroundColor);
            this.textPadding = textPadding;

            formattedText = new FormattedText(text,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                textTypeFace,
                fontSize,
                textForegroundBrush, 1);
            formattedText.SetFontWeight(fontWeight);

            BorderColor = Colors.Transparent;
            this.RefreshLayout();
            this.IsEditable = false;
        }
    }

    private void OnTextChanged(string oldText, string newText)
    {
        // Only editable labels with a parent item write back. The label is re-centred first
        // because its width follows the new text.
        if (this.IsEditable && this.ParentGraphicalItem != null)
        {
            try
            {
                this.UpdateLabelPosition();
                this.isNameUpdateInProgress = true;
                this.ParentGraphicalItem.SetProperty(this.PropertyNameOfGraphicalItem, newText);
                this.isNameUpdateInProgress = false;
            }
            catch (Exception)
            {
                // Restoring the old text runs this method again and writes the old value back to
                // the parent. The exception is rethrown so that the caller, such as the edit box
                // binding, sees the failure.
                if (!this.isTextRevertInProgress)
                {
                    this.isTextRevertInProgress = true;
                    try
                    {
                        this.Text = oldText;
                    }
                    finally
                    {
                        this.isTextRevertInProgress = false;
                    }
                }
                throw;
            }
        }
    }

    protected override void parentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Editable labels mirror the named property of the sender.
        if (this.IsEditable)
        {
            if (e.PropertyName == this.PropertyNameOfGraphicalItem)
            {
                // The property is read by reflection and cast to string; a property that is not
                // found is ignored.
                PropertyInfo propertyInfo = sender.GetType().GetProperty(this.PropertyNameOfGraphicalItem);
                if (propertyInfo != null)
                {
                    this.RefreshText((string)propertyInfo.GetValue(sender, null));
                }
            }
        }
        else
        {
            // Non-editable labels follow a Name change only when IsUsingLabel is set, and they
            // show base.Label.
            if (e.PropertyName == "Name" && this.IsUsingLabel)
            {
                this.RefreshText(this.Label);
            }
        }
        // Recreated drawing data is handled for editable and non-editable labels alike, and the
        // base handler always runs last.
        if (e.PropertyName == "DrawingDataReCreated" && this.ParentGraphicalItem != null)
        {
            this.ReCreateShape();
        }

        base.parentGraphicalItem_PropertyChanged(sender, e);
    }

    internal void ReCreateShape()
    {
        DrawingCanvas canvas = this.GetParentDrawingCanvas();
        // Only notes on a canvas are rebuilt. A temporary shape is created from the parent item
        // and the current shape data, its size, colour and text are copied, and the using
        // statement then disposes it.
        if (canvas != null && this.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Note)
        {
            using var shape = (TextShape)DrawingShapeCreator.CreateShapeFromGraphicalObject(this.ParentGraphicalItem, this.ShapeData, DrawingType.DrawingOnCanvas);
            this.FontSize = shape.FontSize;
            this.TextForegroundColor = shape.TextForegroundColor;
            this.Text = shape.Text;
            this.RefreshDrawing();
        }
    }

    public override void Draw(DrawingContext drawingContext, Brush fillBrush)
    {
        if (drawingContext == null)
        {
            throw new ArgumentNullException(nameof(drawingContext));
        }

        if(Text != null)
        {
            // Bounds are recomputed on every draw, so padding, font size or minimum width changes
            // that skipped a layout refresh show up here.
            this.RefreshLayout();

            // The background follows the FillBrush property; the fillBrush argument is only passed
            // on to the base Draw.
            if (FillBrush!=null)
            {
                this.DrawRoundedRectangle(drawingContext, FillBrush, BorderPen, new Rect(Left, Top, Right - Left, Bottom - Top), CornerRadius);
            }

            //Text rendering
            Point pos = new Point(Left + this.textPadding.Left, Top + this.textPadding.Top);
            // Text starts inside the padding; for example, Left 100, Top 50 and padding 4 draw it
            // at (104, 54).
            drawingContext.DrawText(this.formattedText, pos);

        }
        base.Draw(drawingContext, fillBrush);
    }

    private void DrawRoundedRectangle(DrawingContext dc, Brush brush, Pen pen,  Rect rect, CornerRadius cornerRadius)
    {
        StreamGeometry geometry = new StreamGeometry();
        using (StreamGeometryContext ctx = geometry.Open())
        {
            // Segments are stroked only when a pen is given, and the figure is filled only when a
            // brush is given.
            var extractPen = pen is not null;
            // Traces the outline clockwise. For a 100 by 20 rect at the origin with every radius
            // 4, it starts at (0,4), arcs to (4,0), runs to (96,0), arcs to (100,4), goes down to
            // (100,16), arcs to (96,20), runs to (4,20), arcs to (0,16) and closes. A zero radius
            // makes each arc end where it starts, which leaves a square corner.
            ctx.BeginFigure(rect.TopLeft + new Vector(0, cornerRadius.TopLeft), brush is not null, true);
            // The X and Y radii are equal, so each arc is circular and the rotation angle argument
            // does not change its shape.
            ctx.ArcTo(new Point(rect.TopLeft.X + cornerRadius.TopLeft, rect.TopLeft.Y), new Size(cornerRadius.TopLeft, cornerRadius.TopLeft),40, false, SweepDirection.Clockwise, extractPen, true);
            ctx.LineTo(rect.TopRight - new Vector(cornerRadius.TopRight, 0), extractPen, true);
            ctx.ArcTo(new Point(rect.TopRight.X, rect.TopRight.Y + cornerRadius.TopRight), new Size(cornerRadius.TopRight, cornerRadius.TopRight), 40, false, SweepDirection.Clockwise, extractPen, true);
            ctx.LineTo(rect.BottomRight - new Vector(0, cornerRadius.BottomRight), extractPen, true);
            ctx.ArcTo(new Point(rect.BottomRight.X - cornerRadius.BottomRight, rect.BottomRight.Y), new Size(cornerRadius.BottomRight, cornerRadius.BottomRight), 40, false, SweepDirection.Clockwise, extractPen, true);
            ctx.LineTo(rect.BottomLeft + new Vector(cornerRadius.BottomLeft, 0), extractPen, true);
            ctx.ArcTo(new Point(rect.BottomLeft.X, rect.BottomLeft.Y - cornerRadius.BottomLeft), new Size(cornerRadius.BottomLeft, cornerRadius.BottomLeft), 40, false, SweepDirection.Clockwise, extractPen, true);
            ctx.Close();
        }
        dc.DrawGeometry(brush,pen,geometry);
    }

    private void RefreshLayout()
    {
        // Example: text 40 by 12, padding 3 on every side and MinWidth 60 give a width of 46,
        // raised to 60, and a height of 18. Left and Top stay; Right and Bottom move.
        // formattedText must already exist.
        double width = this.formattedText.Width + this.textPadding.Left + this.textPadding.Right;
        if (this.minWidth.HasValue && this.minWidth.Value > width)
        {
            width = this.minWidth.Value;
        }
        double height = this.formattedText.Height + this.textPadding.Top + this.textPadding.Bottom;
        Right = Left + width;
        Bottom = Top + height;
    }

    public override void UpdatePosition(Point point)
    {
        // The point is not used; the shape redraws at its current bounds.
        this.RefreshDrawing();
    }

    internal void RefreshText(string text)
    {
        // The setter skips equal text, yet the drawing is refreshed either way.
        Text = text;
        this.RefreshDrawing();
    }

    internal void StartEditing(bool isAutoCommitOnFocusLost = false)
    {
        DrawingCanvas canvas = this.GetParentDrawingCanvas();
        // Nothing happens unless the shape is on a canvas and editable.
        if (canvas != null && this.IsEditable)
        {
            this.IsSelected = false;
            textBox = new TextBox();
            // Styled from the canvas resource named by the style field.
            textBox.Style = canvas.FindResource(this.style) as Style;
            this.SetTextBoxProperties();
            canvas.Children.Add(textBox);
            textBox.Focus();
            textBox.MinWidth = 10;

            // Placed at the shape's drawing rectangle, so the box covers the text it replaces.
            Canvas.SetLeft(textBox, DrawingRectangle.Left);
            Canvas.SetTop(textBox, DrawingRectangle.Top);

            // The shape is hidden while the box shows, and its old opacity is kept for EndEditing.
            opacityCopy = Opacity;
            Opacity = 0;

            // A shape with no parent item is reported to the canvas as newly added when editing
            // begins.
            if (this.ParentGraphicalItem == null)
            {
                canvas.RaiseShapeAddedCommand(this);
            }

            // With auto-commit, losing keyboard focus or pressing a commit key ends editing
            // through the note handler.
            if (isAutoCommitOnFocusLost)
            {
                textBox.LostKeyboardFocus += textBlock_LostFocusOrRightButtonClickOrLostKeyboardFocus;
                textBox.PreviewKeyDown += textBox_PreviewKeyDown;
            }
            // For child shapes, a right-button press or release in the box also ends editing.
            if (this.IsChildShape)
            {
                textBox.PreviewMouseRightButtonDown += this.textBlock_LostFocusOrRightButtonClickOrLostKeyboardFocus;
                textBox.PreviewMouseRightButtonUp += this.textBlock_LostFocusOrRightButtonClickOrLostKeyboardFocus;
            }
            // One-shot handler that lets a box sized for empty text grow once typing starts.
            textBox.TextChanged += this.textBox_TextChanged;
        }
    }

    private void SetTextBoxProperties()
    {
        // With PropertyChanged as the trigger, each keystroke is written to Text and, for editable
        // labels, on into the parent item.
        ValidatableBinding textBinding = new ValidatableBinding("Text")
        {                
            Source = this,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            RevertBackToOriginalValueOnException = false
        };

        textBox.SetBinding(TextBox.TextProperty, textBinding);

        TextBoxBehavior.SetIsTripleClickEnabled(this.textBox, true);
        textBox.SelectAll();
        double defaultWidth = 50.0;
        // Empty text gets a fixed box 50 wide and FontSize × 96 / 72 high, so size 10 gives a
        // height of about 13.3.
        double defaultHeight = (this.FontSize * 96d / 72d);
        if (string.IsNullOrEmpty(this.Text))
        {
            this.textBox.Width = defaultWidth;
            this.textBox.Height = defaultHeight;
        }
        textBox.Foreground = this.textForegroundBrush;

        textBox.FontSize = this.FontSize;
        textBox.FontFamily = this.TextTypeFace.FontFamily;
        textBox.FontStyle = this.TextTypeFace.Style;
        textBox.FontWeight = this.TextTypeFace.Weight;
        textBox.Text = this.Text;
    }

    private void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Commit keys are Escape, Return unless the box accepts returns, Shift+F10 or
        // Ctrl+Shift+F10 (reported in SystemKey because F10 is a system key), and the Apps key.
        if (e.Key == Key.Escape
           || e.Key == Key.Return && !((TextBox)sender).AcceptsReturn
           || (e.SystemKey == Key.F10 && (Keyboard.Modifiers == ModifierKeys.Shift || Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift)))
           || e.Key == Key.Apps)
        {
            DrawingCanvas drawingCanvas = this.GetParentDrawingCanvas();
            // Exiting the note handler and focusing the canvas ends the edit from the keyboard.
            HandlerFactory.GenerateHandler(HandlerType.Note).Exit(drawingCanvas);
            drawingCanvas.Focus();
        }
    }

    private void textBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (this.textBox != null)
        {
            // NaN restores automatic sizing, and the handler then removes itself so this runs once
            // per edit.
            this.textBox.Width = double.NaN;
            this.textBox.Height = double.NaN;

            this.textBox.TextChanged -= this.textBox_TextChanged;
        }
    }

    private double GetParentShapeCentroid()
    {
        DrawingCanvas drawingCanvas = this.GetParentDrawingCanvas();
        // double.MaxValue marks that no canvas or composite shape was found, and
        // UpdateTextPosition then leaves the position alone.
        double centroidX = double.MaxValue;
        if (drawingCanvas != null && this.ParentGraphicalItem != null)
        {
            // The centre comes from the composite shape of the domain object above the parent
            // item, so ParentGraphicalItem must be set.
            GraphicalObjectBase graphicalObjectBase = this.ParentGraphicalItem.GetParentGraphicalDomainObject();
            IDrawableShape shape = drawingCanvas.GetCompositeShape(graphicalObjectBase);
            if (shape != null)
            {
                centroidX = shape.GetCentroid().X;
            }
        }
        return centroidX;
    }

    private void UpdateLabelPosition()
    {
        // The width is recomputed first because the centring uses it.
        this.RefreshLayout();
        this.UpdateTextPosition();
    }

    private void UpdateTextPosition(bool refreshRequired = false)
    {
        // Only centre-aligned labels move, and only when a centroid was found.
        if (this.textAlignment == TextAlignment.Center)
        {
            double centroidX = this.GetParentShapeCentroid();
            if (centroidX != double.MaxValue)
            {
                double width = Right - Left;
                // Example: centroid X 200 and width 60 give Left 170 and Right 230; the width is
                // kept.
                double leftX = centroidX - width / 2;
                if (Left != leftX)
                {
                    Left = leftX;
                    Right = Left + width;

                    if (this.textBox != null)
                    {
                        // While the parent item is being updated the edit box stays put. Otherwise
                        // it follows the text, and an empty box is placed just left of the
                        // centroid.
                        if (!this.isNameUpdateInProgress)
                        {
                            if (string.IsNullOrEmpty(this.Text))
                            {
                                Canvas.SetLeft(this.textBox, centroidX - 5.0);
                            }
                            else
                            {
                                Canvas.SetLeft(this.textBox, this.DrawingRectangle.Left);
                            }
                        }
                    }

                    // Redraws only when asked, and only when Left actually changed.
                    if (refreshRequired)
                    {
                        this.RefreshDrawing();
                    }
                }
            }
        }
    }

    protected override void OnVisualParentChanged(DependencyObject oldParent)
    {
        base.OnVisualParentChanged(oldParent);
        // Editable labels re-centre when their visual parent changes, since the centroid can only
        // be found once a canvas is reachable.
        if (this.IsEditable)
        {
            this.UpdateTextPosition(true);
        }
    }

    private void textBlock_LostFocusOrRightButtonClickOrLostKeyboardFocus(object sender, RoutedEventArgs e)
    {
        DrawingCanvas drawingCanvas = this.GetParentDrawingCanvas();
        // Reuses the note handler already generated, creating one if none exists, and exits it on
        // the canvas.
        IHandler handler = HandlerFactory.GetGeneratedHandler(HandlerType.Note);
        if (handler == null)
        {
            handler = HandlerFactory.GenerateHandler(HandlerType.Note);
        }

        handler.Exit(drawingCanvas);
    }

    internal void EndEditing()
    {
        DrawingCanvas canvas = this.GetParentDrawingCanvas();
        // Acts only while an edit box exists. Clearing textBox at the end makes later calls,
        // including the one from Dispose, do nothing.
        if (this.textBox != null)
        {
            if (canvas != null)
            {
                canvas.Children.Remove(textBox);
                // A label left with empty text is deleted through the canvas.
                if (string.IsNullOrEmpty(this.Text))
                {
                    canvas.RaiseDeleteShapeCommand(this);
                }

                // Inside a CompositeShape the saved opacity comes back; elsewhere the canvas's
                // ChildOpacity is used.
                if (VisualTreeHelper.GetParent(this) is CompositeShape)
                {
                    this.Opacity = this.opacityCopy;
                }
                else
                {
                    this.Opacity = canvas.ChildOpacity;
                }
            }

            // Trimming goes through the Text setter, so a changed value is also written to the
            // parent item.
            this.Text = this.Text.Trim();
            // The rotation transform is reapplied from the shape data's angle around its rotation
            // point.
            this.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(ShapeData.RotationAngle, this.GetShapePointFor(ShapePointTypes.Rotation)));

            if (this.textBox != null)
            {
                this.textBox.PreviewKeyDown -= textBox_PreviewKeyDown;
                this.textBox.LostKeyboardFocus -= textBlock_LostFocusOrRightButtonClickOrLostKeyboardFocus;
                this.textBox.PreviewMouseRightButtonDown -= textBlock_LostFocusOrRightButtonClickOrLostKeyboardFocus;
                this.textBox.PreviewMouseRightButtonUp -= textBlock_LostFocusOrRightButtonClickOrLostKeyboardFocus;
                this.textBox = null;
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Ends any active edit first, so the box leaves the canvas and its handlers are unhooked.
        this.EndEditing();
        base.Dispose(disposing);
    }

    public override void Undo()
    {
        base.Undo();
        IShapeData shapeData;
        // The drawing data is read from the parent item by type: fixture assignment, switch-leg
        // group or note. Any other type throws, and so does a missing parent item.
        switch (this.ParentGraphicalItem.GraphicalItemType)
        {
            case GraphicalItemType.FixtureAssignment:
                shapeData = ((GraphicalFixtureAssignment)ParentGraphicalItem).DrawingData;
                break;
            case GraphicalItemType.SwitchLegGroup:
                shapeData = ((GraphicalSwitchLegGroup)ParentGraphicalItem).DrawingData;
                break;
            case GraphicalItemType.Note:
                shapeData = ((GraphicalNote)this.ParentGraphicalItem).DrawingData;
                break;
            default:
                throw new NotSupportedException();
        }
        // The data must be RectangleData. Cached tracker rectangles are dropped and the rotation
        // is reapplied from the restored angle before redrawing.
        this.UpdateShapeData((RectangleData)shapeData);
        this.trackerRectangles = null;
        this.ApplyTransform(DrawingStyleFactory.GetShapeRotationTransform(this.GetShapeData().RotationAngle, this.GetShapePointFor(ShapePointTypes.Rotation)));
        this.RefreshDrawing();
    }

    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
    {
        // Hit Test should always be performed with composite shape
        HitTestResult hitTestResult = base.HitTestCore(hitTestParameters);
        // A hit on a child label is reported against the composite shape of the domain object
        // above its parent item, so selection acts on the whole composite.
        if (hitTestResult != null && this.IsChildShape)
        {
            hitTestResult = new PointHitTestResult(this.GetParentDrawingCanvas().GetCompositeShape(this.ParentGraphicalItem.GetParentGraphicalDomainObject()) as Visual, hitTestParameters.HitPoint);
        }
        return hitTestResult;
    }

    protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
    {
        GeometryHitTestResult hitTestResult = base.HitTestCore(hitTestParameters);
        // Hit Test should always be performed with composite shape
        if (hitTestResult != null && this.IsChildShape)
        {
            // For geometry hits the composite's own test decides; when no composite is found, the
            // child reports no hit.
            IDrawableShape shape = this.GetParentDrawingCanvas().GetCompositeShape(this.ParentGraphicalItem);
            if (shape != null)
            {
                return shape.GeometryHitTestCore(hitTestParameters);
            }
            hitTestResult = null;
        }

        return hitTestResult;
    }

    public override void StartRevertableOperation()
    {
        // Labels whose parent item is a group start no revertable operation; all others use the
        // base behaviour.
        if (this.ParentGraphicalItem == null || this.ParentGraphicalItem.GraphicalItemType != GraphicalItemType.SwitchLegGroup)
        {
            base.StartRevertableOperation();
        }
    }

    public override string ToString()
    {
        // Returns the text, which is null for a shape created without text.
        return this.Text;
    }
}
