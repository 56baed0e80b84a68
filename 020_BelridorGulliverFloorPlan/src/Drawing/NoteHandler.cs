/*
 * Places graphical text notes and edits their text. A click with no note open creates a zero-size
 * note and starts editing it. A new note has no supported features while it is typed into, so it
 * cannot be selected or moved until it is committed. Committing happens on the next click, Escape,
 * focus leaving the canvas, a note template change, editing another note, or Exit. It gives the
 * note its full feature set, ends editing and clears the active shape. Editing an existing note
 * may temporarily add its text child to the parent composite's children, and committing removes it
 * again.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.FloorPlan.Properties;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Note Handler class
    /// </summary>
    internal class NoteHandler : ShapeHandlerBase
    {
        /// <summary>
        /// Note Annotation Template
        /// </summary>
        private NoteAnnotationTemplate noteTemplate;

        /// <summary>
        /// Gets or Sets the Note Template for Creating Graphical Note
        /// </summary>
        /// <value>The Note Template for the drawing to be drawn</value>
        public NoteAnnotationTemplate NoteTemplate
        {
            get
            {
                return this.noteTemplate;
            }
            set
            {
                // A note being edited is committed before the template changes. The template is
                // therefore only applied to notes created after the change.
                if (noteTemplate != value)
                {
                    CommitShape();
                    this.noteTemplate = value;
                }
            }
        }

        /// <summary>
        /// Gets the default cursor to be drawn on the drawing canvas
        /// </summary>
        /// <value>default cursor of the note drawing</value>
        public override Cursor Cursor
        {
            get
            {
                return cursor;
            }
        }

        /// <summary>
        /// Initialize Cursor for the Note
        /// </summary>
        private static Cursor cursor = InitCursor();

        /// <summary>
        /// Loads the create cursor for the note
        /// </summary>
        /// <returns>Cursor which would be drawn on screen</returns>
        private static Cursor InitCursor()
        {
            MemoryStream stream = new MemoryStream(Resources.NoteText);
            Cursor newCursor = new Cursor(stream);
            stream.Close();
            stream.Dispose();

            return newCursor;
        }

        /// <summary>
        /// Create the drawing of the shape
        /// </summary>
        /// <param name="referencePoint">Point where the drawing is to be created</param>
        /// <returns>The drawn drawing object</returns> 
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // All four edges come from the click point, so the note starts with zero size.
            RectangleData rectData = new RectangleData(referencePoint.Y, referencePoint.X, referencePoint.X, referencePoint.Y);
            this.activeDrawingShape = DrawingShapeCreator.CreateShapeForGraphicalNote(rectData, string.Empty, this.NoteTemplate);
            // None marks the note as newly created; CommitShape grants the full feature set only
            // to shapes still marked None.
            this.activeDrawingShape.SupportedFeatureType = Drawing.SupportedFeatureType.None;
            return this.activeDrawingShape;
        }

        /// <summary>
        /// Adds the newly dragged shape to canvas
        /// </summary>
        /// <param name="shape">Drawing shape to be added</param>
        /// <param name="canvas">Drawing canvas to which the shape is to be added</param>
        protected override void AddShapeInCanvas(IDrawableShape shape, DrawingCanvas canvas)
        {
            // The layer is chosen from the note template as well as the layer type.
            LayerInfo layerInfo = canvas.GetLayerInfo(shape.LayerType, this.NoteTemplate);
            canvas.AddShape(shape, layerInfo);
        }

        /// <summary>
        /// Handler method for the mouse click over the drawing canvas
        /// </summary>
        /// <param name="canvas">The drawing canvas for which the event occurred</param>
        /// <param name="e">The eventargs of the mouse click event</param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // Expects the shape created through AddDrawingObject to be a TextShape, which is cast
            // here so typing can start at once. A click while a note is open only commits it and
            // creates nothing.
            if (activeDrawingShape == null)
            {
                base.HandleMouseClick(canvas, e);
                ((TextShape)this.activeDrawingShape).StartEditing();
            }
            else
            {
                CommitShape();
            }
        }

        /// <summary>
        /// Method to handle the keydown event on graphical note
        /// </summary>
        /// <param name="canvas">current canvas</param>
        /// <param name="e">key event args</param>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // Escape commits the note before the base handler sees the key.
            if (e.Key == Key.Escape)
            {
                this.CommitShape();
            }
            base.HandleKeyDown(canvas, e);
        }
        /// <summary>
        /// Start edit on graphical note
        /// </summary>
        /// <param name="shape">Drawable shape</param>
        public override void StartEditing(IDrawableShape shape)
        {
            // Any note already being edited is committed first, so only one note is ever active in
            // this handler.
            this.CommitShape();
            TextShape editableShape = null;
            CompositeShape compositeShape = shape as CompositeShape;
            if (compositeShape != null)
            {
                // For a composite note, the editable part is the child TextShape on the
                // GraphicalNoteText layer.
                editableShape = compositeShape.ChildShapes.OfType<TextShape>().FirstOrDefault(shapeToCheck => shapeToCheck.LayerType == LayerType.GraphicalNoteText);
                if (editableShape != null && editableShape.IsBringIntoFrontRequired)
                {
                    bool containsInVisual = compositeShape.Children.Contains(editableShape);
                    if (!containsInVisual)
                    {
                        // The text child is added to the composite's visual children for editing,
                        // once only. CommitShape removes it again under the conditions it checks.
                        compositeShape.Children.Add(editableShape);
                    }
                }
            }
            // A shape that is itself a TextShape is edited directly.
            editableShape = editableShape ?? shape as TextShape;
            if (editableShape != null)
            {
                DrawingCanvas canvas = editableShape.GetParentDrawingCanvas();
                activeDrawingShape = editableShape;
                // The no-argument StartEditing is used only when this handler is the canvas's
                // selected handler; otherwise StartEditing(true) is called.
                if (canvas != null && this.Equals(canvas.SelectedHandler))
                {
                    editableShape.StartEditing();
                }
                else
                {
                    editableShape.StartEditing(true);
                }
            }
        }

        /// <summary>
        /// Handles the keyboard focus change
        /// </summary>
        /// <param name="canvas">drawing canvas</param>
        /// <param name="e">current state change arguments</param>
        public override void HandleKeyboardFocusWithinChanged(DrawingCanvas canvas, DependencyPropertyChangedEventArgs e)
        {
            IInputElement keyboardFocusedElement = System.Windows.Input.Keyboard.FocusedElement;
            // Focus leaving the canvas commits the note. The one exception is when focus moved to
            // a context menu opened on the note's own TextBox.
            bool exitCondition = !canvas.IsKeyboardFocusWithin;
            if (exitCondition)
            {
                if (activeDrawingShape != null)
                {
                    ContextMenu focusedContext = keyboardFocusedElement as ContextMenu;
                    if (focusedContext != null)
                    {
                        exitCondition = !focusedContext.PlacementTarget.Equals(((Shapes.TextShape)activeDrawingShape).TextBox);
                    }
                }
            }
            if (exitCondition)
            {
                CommitShape();
            }
            base.HandleKeyboardFocusWithinChanged(canvas, e);
        }
        /// <summary>
        /// End edit of a shape and commit the changes
        /// </summary>
        private void CommitShape()
        {
            if (activeDrawingShape != null)
            {
                // Only new notes have None, so existing notes keep the features they already had.
                if (activeDrawingShape.SupportedFeatureType == Drawing.SupportedFeatureType.None)
                {
                    activeDrawingShape.SupportedFeatureType = Drawing.SupportedFeatureType.Selection | Drawing.SupportedFeatureType.ContextMenu |
                        Drawing.SupportedFeatureType.Move | Drawing.SupportedFeatureType.Delete | Drawing.SupportedFeatureType.Copy | Drawing.SupportedFeatureType.RotateTransform
                        | Drawing.SupportedFeatureType.KeyMovement;
                }
                TextShape editedEditableShape = (TextShape)activeDrawingShape;
                editedEditableShape.EndEditing();
                // The text child added for editing is removed from the composite's children only
                // when the note text layer is in the ALL state.
                if (editedEditableShape.IsBringIntoFrontRequired && editedEditableShape.Parent is CompositeShape &&
                    Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.GraphicalNoteText).LayerState == LayerState.ALL)
                {
                    (editedEditableShape.Parent as CompositeShape).Children.Remove(editedEditableShape);
                }
                activeDrawingShape = null;
            }
        }

        /// <summary>
        /// Exit from handler 
        /// </summary>
        /// <param name="canvas">drawing canvas on which to exit</param>
        public override void Exit(DrawingCanvas canvas)
        {
            // The note is committed before the base exit runs, so exiting the tool keeps the typed
            // text.
            this.CommitShape();
            base.Exit(canvas);
        }
    }
}
