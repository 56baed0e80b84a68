/*
 * Shared base for the shade placement handlers: it tracks the selected shade parameters and
 * fixture, holds the preview (ghost) shape's state, and turns the shade layers on for the length
 * of a tool session. Enter saves the graphical shade and shade callout layer states and switches
 * any that are off to HideSimulationMode. Exit removes and disposes the ghost, clears snapping,
 * restores those saved states, and clears the selection so the fixture's change handler is
 * detached. Setting SelectedShadeParameter derives SelectedShadeFixture, whose setter moves the
 * PropertyChanged subscription to the new fixture, while derived handlers build the ghost and
 * react to mouse events.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal abstract class ShadeHandlerBase : ShapeHandlerBase
    {
        /// <summary>
        /// Backing field that owns the PropertyChanged subscription; only the SelectedShadeFixture
        /// setter changes it, so at most one fixture is listened to at a time.
        /// </summary>
        private ShadeFixture _selectedShadeFixture;
        protected IDrawableShape ghostImage;
        /// <summary>
        /// True only while ghostImage is on the canvas; DeleteGhostImage checks it so a ghost that
        /// was never added is not removed.
        /// </summary>
        protected bool isGhostImageRenederedOnCanvas = false;
        protected Cursor cursor;
        /// <summary>
        /// Last snapped position of the preview, kept by derived handlers as the place where the
        /// next shade is stamped.
        /// </summary>
        protected Point lastKnownPositionOfStamp;
        /// <summary>
        /// Layer states saved on Enter and written back on Exit, so a layer the user had turned off
        /// goes back to off.
        /// </summary>
        private LayerState oldShadeLayerState;
        private LayerState oldShadeCalloutLayerState;
        protected abstract void SelectedShadeFixture_PropertyChanged(object sender, PropertyChangedEventArgs e);
        private ShadeParameters _selectedShadeParameter;

        public ShadeFixture SelectedShadeFixture
        {
            get
            {
                return this._selectedShadeFixture;
            }
            private set
            {
                // The reference check keeps a re-assignment of the same fixture from adding a
                // second PropertyChanged subscription.
                if (!ReferenceEquals(value, this._selectedShadeFixture))
                {
                    if (null != this._selectedShadeFixture)
                    {
                        this._selectedShadeFixture.PropertyChanged -= this.SelectedShadeFixture_PropertyChanged;
                    }

                    this._selectedShadeFixture = value;
                    // The hook runs after the field is set but before the new fixture is
                    // subscribed.
                    this.OnSelectedShadeFixtureChanged();

                    if (null != this._selectedShadeFixture)
                    {
                        this._selectedShadeFixture.PropertyChanged += this.SelectedShadeFixture_PropertyChanged;
                    }
                }
            }
        }

        public ShadeParameters SelectedShadeParameter
        {
            get
            {
                return this._selectedShadeParameter;
            }

            set
            {
                // When no parameter is held, any value is taken, including null; otherwise
                // ShadeParameters.Equals decides whether the value is new, and the fixture then
                // follows the parameter or becomes null with it.
                if (null == this._selectedShadeParameter ||
                    !this._selectedShadeParameter.Equals(value))
                {
                    this._selectedShadeParameter = value;
                    SelectedShadeFixture = (null != this._selectedShadeParameter) ? this._selectedShadeParameter.ShadeFixture : null;
                }
            }
        }

        protected virtual void OnSelectedShadeFixtureChanged()
        {
        }

        public virtual void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {

        }

        public virtual void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {

        }

        public virtual void HandleMouseSoftSingleClick(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {

        }

        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (null != canvas)
            {
                // Base Enter runs first: it sets the cursor, may clear the selection, shows the
                // tooltip and clears the snapping source.
                base.Enter(canvas, isSelectionClearRequired);

                LayerInfo shadeLayer = Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.GraphicalShade);
                this.oldShadeLayerState = shadeLayer.LayerState;
                // Only an Off layer is changed; any other state is kept as the user set it.
                if (oldShadeLayerState == LayerState.Off)
                {
                    shadeLayer.LayerState = LayerState.HideSimulationMode;
                }

                shadeLayer = Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.GraphicalShadeCallout);
                this.oldShadeCalloutLayerState = shadeLayer.LayerState;
                if (oldShadeCalloutLayerState == LayerState.Off)
                {
                    shadeLayer.LayerState = LayerState.HideSimulationMode;
                }
                // Apply Grayed layers for both graphical shade and shade calloutlayer

                Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(Type, canvas);
            }
        }

        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            // The ghost is only taken off the canvas, not disposed, so the next mouse move can add
            // it back; snapping is cleared so no guides stay behind.
            DeleteGhostImage(canvas);
            canvas.ClearSnapping();
            base.HandleMouseLeave(canvas, e);
        }

        public override void Exit(DrawingCanvas canvas)
        {
            if (ghostImage != null)
            {
                // Removes the ghost only if it was rendered; it is disposed either way and set to
                // null, so a later build starts fresh.
                DeleteGhostImage(canvas);

                ghostImage.Dispose();
                ghostImage = null;
            }

            if (null != canvas)
            {
                canvas.ClearSnapping();

                base.Exit(canvas);
                // Opacity is reset before the saved layer states are written back, undoing what
                // Enter applied.
                canvas.ResetLayersOpacity();
                Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.GraphicalShade).LayerState = oldShadeLayerState;
                Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.GraphicalShadeCallout).LayerState = oldShadeCalloutLayerState;
                
            }
            // Clearing the parameter also clears SelectedShadeFixture and so unsubscribes from it;
            // this runs even when canvas is null.
            SelectedShadeParameter = null;
        }

        protected virtual void CreateGhostImage(DrawingCanvas canvas, Point destinationPoint, bool recreate = false, bool render = true)
        {
         
        } 


        protected virtual void RenderGhostImage(DrawingCanvas canvas, Point destinationPoint)
        { 
        }

        protected void DeleteGhostImage(DrawingCanvas canvas)
        {
            if (isGhostImageRenederedOnCanvas)
            {
                ghostImage.RemoveFromCanvas();
                // With a null canvas the ghost is still removed, but the cursor is left unchanged.
                if (null != canvas)
                {
                    // The cursor field is cleared before SetCursor, so the canvas gets whatever
                    // the Cursor property yields once no preview hides the pointer.
                    this.cursor = null;
                    canvas.SetCursor(this.Cursor);
                }
                isGhostImageRenederedOnCanvas = false;
            }
        }
        
    }
    public class ShadePopupParameters
    {
        public double Width { get; set; }
        public Action<double> PopupCallback { get; set; }
        public bool IsPopupOpen { get; set; }

        public bool IsPopupOpenedWithDoubleClick { get; set; }
        public bool IsWidthAltered { get; set; }

        public bool IsPopupOpenedForAddingLastFabricPanel { get; set; }
        public Point PopupOpenPosition { get; set; }
        public bool IsMouseCapture { get; set; }


        /// <summary>
        /// Clears the four popup flags only; Width, PopupCallback, PopupOpenPosition and
        /// IsMouseCapture keep their values.
        /// </summary>
        public void Reset()
        {
            IsPopupOpen = false;
            IsPopupOpenedWithDoubleClick = false;
            IsPopupOpenedForAddingLastFabricPanel = false;
            IsWidthAltered = false;            
        }
    }
}
