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
