/*
 * Hosts a CallOutPopup as a rectangle-shaped overlay on the floor plan that needs no domain
 * object. The popup is kept positioned at the shape's drawing rectangle, and the shape is sized to
 * match it. When the popup loads or resizes, the shape's right and bottom edges follow the popup's
 * actual size and the drawing is refreshed. An optional callback is then invoked. On load the
 * shape is also moved back inside the parent canvas. The popup's selection and enabled state
 * mirror the visual parent's IsSelected and IsMouseDirectlyOver, through a PropertyChanged
 * subscription that is moved whenever the parent changes.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Automation;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class UIElementContainerShape : Rectangle
    {
        private CallOutPopup containerPopup;
        private System.Action layoutUpdateCallback;

        /// <summary>
        /// Gets the UIElement container object which is a child of this shape.
        /// </summary>
        public CallOutPopup Container
        {
            get { return containerPopup; }
        }

        /// <summary>
        /// Adopts an existing popup, with no layout callback and no Loaded or SizeChanged handlers.
        /// Its size and position are therefore not synced automatically the way the other
        /// constructor's are.
        /// </summary>
        public UIElementContainerShape(CallOutPopup containerPopup)
            : base(new RectangleData())
        {
            this.SupportedFeatureType = SupportedFeatureType.None;
            this.CanExistWithoutDomainObject = true;
            this.containerPopup = containerPopup;
            uiChildren.Add(containerPopup);
        }

        /// <summary>
        /// Constructor for <see cref="UIElementContainerShape"/>
        /// </summary>
        public UIElementContainerShape(UIElement child, RectangleData shapeData, System.Action layoutUpdateCallback)
            : base(shapeData)
        {
            this.layoutUpdateCallback = layoutUpdateCallback;
            // Place the container popup which contains the individual items
            this.containerPopup = new CallOutPopup();
            this.containerPopup.HandleMouseDown = false;
            this.containerPopup.Child = child;
            this.containerPopup.Loaded += ContainerPopup_Loaded;
            this.containerPopup.SizeChanged += ContainerPopup_SizeChanged;
            //Indicate that this shape can exist without domain object, since this drawing will be only used as an overlay
            CanExistWithoutDomainObject = true;
            uiChildren.Add(containerPopup);
        }

        /// <summary>
        /// Keeps Left and Top and moves only the right and bottom edges, so the shape grows or
        /// shrinks from its top-left corner to the popup's actual size.
        /// </summary>
        void ContainerPopup_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //raise propety change notification for floor plan canvas to update dock panels
            this.Right = this.Left + this.containerPopup.ActualWidth;
            this.Bottom = this.Top + this.containerPopup.ActualHeight;
            RefreshDrawing();
            OnLayoutUpdated();
        }

        private void ContainerPopup_Loaded(object sender, RoutedEventArgs e)
        {
            // The popup is pinned to the drawing rectangle's top-left before the size is applied,
            // so a later Move re-pins it through MoveInternal.
            Canvas.SetLeft(containerPopup, DrawingRectangle.Left);
            Canvas.SetTop(containerPopup, DrawingRectangle.Top);
            this.Right = this.Left + this.containerPopup.ActualWidth;
            this.Bottom = this.Top + this.containerPopup.ActualHeight;
            DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
            if (drawingCanvas != null)
            {
                // Each edge outside the canvas triggers a Move back inside by the overshoot. The
                // right and bottom checks are skipped while the canvas width or height is still 0,
                // that is, before it has been measured.
                if (this.Left < 0)
                {
                    this.Move(-this.Left, 0, false);
                }
                if (this.Top < 0)
                {
                    this.Move(0, -this.Top, false);
                }
                if (drawingCanvas.ActualWidth > 0 && this.Right > drawingCanvas.ActualWidth)
                {
                    this.Move(drawingCanvas.ActualWidth - this.Right, 0, false);
                }
                if (drawingCanvas.ActualHeight > 0 && this.Bottom > drawingCanvas.ActualHeight)
                {
                    this.Move(0, drawingCanvas.ActualHeight - this.Bottom, false);
                }
            }
            RefreshDrawing();
            OnLayoutUpdated();
        }

        private void OnLayoutUpdated()
        {
            if (this.layoutUpdateCallback != null)
            {
                this.layoutUpdateCallback();
            }
        }

        /// <summary>
        /// Does nothing unless the parent is a Shape&lt;IShapeData&gt;. With null event args, which
        /// is the initial sync from OnVisualParentChanged, the selection is copied and the method
        /// returns. A parent IsSelected change is copied only when it differs from the popup's.
        /// </summary>
        private void UpdateChildProperties(PropertyChangedEventArgs e)
        {
            Shape<IShapeData> shape = this.Parent as Shape<IShapeData>;
            if (shape != null)
            {
                if (e == null || (e.PropertyName == "IsSelected" && containerPopup.IsSelected != shape.IsSelected))
                {
                    containerPopup.IsSelected = shape.IsSelected;
                    return;
                }
                if (e == null || e.PropertyName == "IsMouseDirectlyOver")
                {
                    // The popup is enabled only while the pointer is directly over the parent
                    // shape.
                    containerPopup.IsEnabled = shape.IsMouseDirectlyOver;
                }
            }
        }

        private void Parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateChildProperties(e);
        }

        protected override void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            // The bounding frame is offset before the base move, and the popup is re-pinned after
            // it, so the popup tracks the updated drawing rectangle.
            this.BoundingFrame = this.BoundingFrame.GetUpdatedRectWithOffset(deltaX, deltaY);
            base.MoveInternal(deltaX, deltaY, refreshDrawing);
            Canvas.SetLeft(containerPopup, DrawingRectangle.Left);
            Canvas.SetTop(containerPopup, DrawingRectangle.Top);
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            System.ComponentModel.INotifyPropertyChanged parentWithEvent = this.Parent as System.ComponentModel.INotifyPropertyChanged;
            if (this.Parent != null && parentWithEvent != null)
            {
                // Subscribes to the new parent and unsubscribes from the old one. Removal works
                // with a freshly created handler because delegates with the same target and method
                // compare equal, so repeated re-parenting leaves no stale subscriptions.
                parentWithEvent.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Parent_PropertyChanged);
            }
            System.ComponentModel.INotifyPropertyChanged oldParentWithEvent = oldParent as System.ComponentModel.INotifyPropertyChanged;
            if (oldParentWithEvent != null)
            {
                oldParentWithEvent.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Parent_PropertyChanged);
            }
            UpdateChildProperties(null);
        }

        /// <summary>
        /// Only the Full option changes the popup's opacity. Any running animation is stopped
        /// first, even when the option leaves opacity untouched.
        /// </summary>
        public override void UpdateOpactity(OpacityOptions opacityOption, double opacityLevel)
        {
            this.StopAnimation();
            if ((opacityOption & OpacityOptions.Full) == OpacityOptions.Full)
            {
                this.containerPopup.Opacity = opacityLevel;
            }
        }

        protected override void Dispose(bool disposing)
        {
            //Reset the child UIElement object. It will get cleared by GC later
            containerPopup.Child = null;
            base.Dispose(disposing);
        }

        public override UIElementContainerShapeAutomationPeer CreateAutomationPeer()
        {
            return new UIElementContainerShapeAutomationPeer(this);
        }
    }

}
