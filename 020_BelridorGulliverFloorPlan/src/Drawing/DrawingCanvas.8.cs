/*
 * Declares the floor-plan canvas's bindable settings and command slots, and implements restricted
 * mode. Restricted mode builds one grey, semi-transparent path that covers the canvas minus the
 * allowed geometries. It adds that path to the canvas as a shape and removes the connection
 * feature from every device shape. While the pointer is over the grey path, the canvas's own leave
 * and enter handlers run in reverse and the cursor is swapped, so work only happens inside the
 * allowed regions. The canvas supplies its own automation peer only when configuration asks for
 * automation.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Automation;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.Configuration;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using IShape = Belridor.Gulliver.FloorPlan.Drawing.Shapes.IShape;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public sealed partial class DrawingCanvas : Canvas, IShape
    {
        #region Dependency property Declarations

        /// <summary>
        /// Active interaction handler; it defaults to HandlerFactory.Default, and every change runs
        /// SelectedHandlerChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedHandlerProperty =
            DependencyProperty.Register("SelectedHandler", typeof(IHandler), typeof(DrawingCanvas),
                new PropertyMetadata(HandlerFactory.Default, SelectedHandlerChanged));

        /// <summary>
        /// This and the other command properties have no default value and no change callback, so
        /// each stays null until a binding or caller sets it.
        /// </summary>
        public static readonly DependencyProperty ResetHandlerCommandProperty =
            DependencyProperty.Register("ResetHandlerCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty NewShapeAddedCommandProperty =
            DependencyProperty.Register("NewShapeAddedCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty ShapeUpdatedCommandProperty =
            DependencyProperty.Register("ShapeUpdatedCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty ShapeRotatedCommandProperty =
            DependencyProperty.Register("ShapeRotatedCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty ShapeEditedCommandProperty =
            DependencyProperty.Register("ShapeEditedCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty OpenPopupCommandProperty =
            DependencyProperty.Register("OpenPopupCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty OpenPopupOnMouseOverCommandProperty =
            DependencyProperty.Register("OpenPopupOnMouseOverCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty AreaShapeAddedCommandProperty =
            DependencyProperty.Register("AreaShapeAddedCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty ShowContextMenuCommandProperty =
            DependencyProperty.Register("ShowContextMenuCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty DeleteSelectedCommandProperty =
            DependencyProperty.Register("DeleteSelectedCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty ZoningCommandProperty =
            DependencyProperty.Register("ZoningCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty DaylightCommandProperty =
            DependencyProperty.Register("DaylightCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty ConnectShapeCommandProperty =
            DependencyProperty.Register("ConnectShapeCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty AreaTemplateAssignmentCommandProperty =
            DependencyProperty.Register("AreaTemplateAssignmentCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty RiserAssignmentCommandProperty =
            DependencyProperty.Register("RiserAssignmentCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty RFIAssignmentCommandProperty =
            DependencyProperty.Register("RFIAssignmentCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty AssignPowerToDeviceCommandProperty =
            DependencyProperty.Register("AssignPowerToDeviceCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty DeviceAssociationCommandProperty =
            DependencyProperty.Register("DeviceAssociationCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty OnMenuSelectedCommandProperty =
            DependencyProperty.Register("OnMenuSelectedCommand",
                typeof(ICommand), typeof(DrawingCanvas));

        /// <summary>
        /// Registered without metadata, so the value is a plain double that starts at 0 and has no
        /// change callback.
        /// </summary>
        public static readonly DependencyProperty ScaleCanvasValueProperty =
            DependencyProperty.Register("ScaleCanvasValue", typeof(double), typeof(DrawingCanvas));

        /// <summary>
        /// Registered without metadata, so the default is null rather than an empty list.
        /// </summary>
        public static readonly DependencyProperty SelectedShapesProperty = DependencyProperty.Register("SelectedShapes",
            typeof(IList<IDrawableShape>), typeof(DrawingCanvas));

        /// <summary>
        /// The default is double.MaxValue rather than an opacity in the 0..1 range, and every
        /// change goes through OnChildOpacityPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ChildOpacityProperty = DependencyProperty.Register("ChildOpacity", typeof(double), typeof(DrawingCanvas), new PropertyMetadata(double.MaxValue, OnChildOpacityPropertyChanged));

        public static readonly DependencyProperty QuickZoomAreaChangeCommandProperty =
      DependencyProperty.Register("QuickZoomAreaChangeCommand", typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty ScaleCanvasToPhysicalRatioProperty = DependencyProperty.Register("ScaleCanvasToPhysicalRatio", typeof(double), typeof(DrawingCanvas));

        public static readonly DependencyProperty PasteShapeCommandProperty =
          DependencyProperty.Register("PasteShapeCommand", typeof(ICommand), typeof(DrawingCanvas));

        public static readonly DependencyProperty ClearDrawingCommandProperty =
            DependencyProperty.Register("ClearDrawingCommand", typeof(ICommand), typeof(DrawingCanvas));


        public static readonly DependencyProperty ClearSelectionCommandProperty =
            DependencyProperty.Register("ClearSelectionCommand", typeof(ICommand), typeof(DrawingCanvas));


        #endregion Dependency property Declarations

        #region Restriction area methods

        /// <summary>
        /// Enter in restricted mode where only given areas are visible.
        /// </summary>
        /// <param name="geometriesToAllow">List of geometries to allow.</param>
        /// <param name="cursor">Cursor to be set while in restricted mode.</param>
        public void EnterRestrictedMode(IEnumerable<Geometry> geometriesToAllow, Cursor cursor)
        {
            // Stored for SetRestrictedCursor, which applies it each time the pointer enters the
            // greyed region.
            restrictedCursor = cursor;

            // Starts from a rectangle the size of the canvas at this moment; if the canvas has not
            // been laid out yet, its size is zero and the mask ends up empty.
            Geometry data = new RectangleGeometry(new Rect(new Point(), new Point(this.ActualWidth, this.ActualHeight)));

            foreach (Geometry geometry in geometriesToAllow)
            {
                // Each allowed geometry is cut out of the mask in turn, so overlapping regions are
                // fine and an empty list leaves the whole canvas grey; for example, a 1000x800
                // canvas with one 200x200 region leaves a grey area of 800000 - 40000 = 760000
                // square units.
                data = Geometry.Combine(data, geometry, GeometryCombineMode.Exclude, null);
            }

            disabledCanvasPathShape = new Path { Data = data, Fill = Brushes.Gray, Opacity = 0.3 };
            // Handlers run in the order they were added. Entering the grey area first runs the
            // canvas's leave handler and then swaps the cursor. Leaving restores the cursor before
            // the canvas's enter handler runs, so the grey area is treated as outside the canvas.
            disabledCanvasPathShape.MouseEnter += new MouseEventHandler(DrawingCanvas_MouseLeave);
            disabledCanvasPathShape.MouseEnter += new MouseEventHandler(SetRestrictedCursor);
            disabledCanvasPathShape.MouseLeave += new MouseEventHandler(RevertRestrictedCursor);
            disabledCanvasPathShape.MouseLeave += new MouseEventHandler(DrawingCanvas_MouseEnter);

            // The path is wrapped as a shape so it can be added through AddShape like any other
            // item; it goes on the ScreenObject layer with no border, no supported features and
            // transparency turned off.
            disableCanvasShape = new UIElementContainerShape(disabledCanvasPathShape, new RectangleData(), null);
            disableCanvasShape.BorderColor = Colors.Transparent;
            disableCanvasShape.LayerType = Belridor.Gulliver.DomainObjects.FloorPlan.LayerType.ScreenObject;
            disableCanvasShape.SupportedFeatureType = SupportedFeatureType.None;
            disableCanvasShape.IsTransparencyAllowed = false;
            this.AddShape(this.disableCanvasShape);

            //Disable the Connections for all the device shapes
            (drawingLayerController.GetVisualCollection(LayerItemState.All)).ForEach(shape =>
            {
                if (shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == Belridor.Gulliver.DomainObjects.GraphicalItemType.Device)
                {
                    shape.SupportedFeatureType &= ~SupportedFeatureType.Connection;
                }
            });
        }

        /// <summary>
        /// Restricted state is defined only by disabledCanvasPathShape being set.
        /// </summary>
        public bool IsRestricted
        {
            get
            {
                return this.disabledCanvasPathShape != null;
            }
        }

        /// <summary>
        /// True means the point lies in the greyed area, not in an allowed region; the IsRestricted
        /// check comes first, so the path is never read while it is null.
        /// </summary>
        bool IsPointInRistrictedArea(Point point)
        {
            return this.IsRestricted && this.disabledCanvasPathShape.Data.FillContains(point);
        }

        void SetRestrictedCursor(object sender, MouseEventArgs e)
        {
            // Remembers the cursor in use before the swap so RevertRestrictedCursor can restore
            // it.
            cursorBeforeRestriction = this.Cursor;
            SetCursor(restrictedCursor);
        }

        void RevertRestrictedCursor(object sender, MouseEventArgs e)
        {
            // Restores the saved cursor and clears it; if a leave arrives without a prior enter,
            // the saved value is null and null is what gets set.
            SetCursor(cursorBeforeRestriction);
            cursorBeforeRestriction = null;
        }
        #endregion Restriction area methods

        #region Dependency Properties

        /// <summary>
        /// A count with default 0 and no change callback.
        /// </summary>
        public static readonly DependencyProperty UnassignedItemsCountProperty =
            DependencyProperty.Register("UnassignedItemsCount", typeof(int), typeof(DrawingCanvas), new PropertyMetadata(0, null));

        #endregion

        #region IShape Members
        internal DrawingCanvasAutomationPeer ExistingAutomationPeer { get; private set; }
       
        /// <summary>
        /// When automation is off, the base peer is returned and ExistingAutomationPeer is left
        /// unchanged. Otherwise each call creates a new peer and stores it there, so other code in
        /// the assembly can reach the latest one.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            if (!GulliverConfiguration.Instance.IsAutomationRequired)
            {
                return base.OnCreateAutomationPeer();
            }
            return ExistingAutomationPeer = new DrawingCanvasAutomationPeer(this);
        }
        #endregion
    }
}
