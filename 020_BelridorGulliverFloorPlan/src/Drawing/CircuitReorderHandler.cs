/*
 * Runs a click-to-number mode for the fixtures on one circuit connection. On Enter it picks the
 * pending connection (one needing reordering, otherwise one awaiting circuit order confirmation),
 * dims the canvas, gives each of the circuit's fixture shapes an order-number component and
 * collects them in activeDrawingOrderShapes. StartEditing gives the connection's fixture end
 * number 1 and clears the others. Each later click hands out nextOrder and increments it, and
 * clicking a numbered shape rewinds to that number. Escape undoes the last number, and Enter or
 * double-click asks to leave. A complete order is raised as a FixtureCircuitReorder update;
 * otherwise uncommitted connections are deleted. The owning ConnectionHandler must be set before
 * each Enter, because Exit detaches it.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal class CircuitReorderHandler : ShapeHandlerBase
    {
        /// <summary>
        /// Shared by all instances and built once in the static constructor.
        /// </summary>
        private static Cursor cursor;

        /// <summary>
        /// Shapes carrying an order component in this session. Clicks are accepted only on these
        /// (see CanSelectShape), and the list grows when another floor is shown.
        /// </summary>
        private IList<IContainerShape> activeDrawingOrderShapes;
        /// <summary>
        /// The connection being reordered. Its IsCommited flag decides whether
        /// ProcessConnectionCommit must run before the order is committed.
        /// </summary>
        private ConnectionShape connectionShape;

        /// <summary>
        /// Number for the next clicked fixture. StartEditing sets it to 1 and UpdateOrderOfShape
        /// post-increments it, so after k shapes are numbered it holds k+1.
        /// </summary>
        private ushort nextOrder;
        /// <summary>
        /// Count of fixture objects in the circuit, not of shapes on this canvas. With 3 fixtures,
        /// numbering the third makes nextOrder 4 &gt; 3, which counts as complete.
        /// </summary>
        private ushort maximumOrder;

        /// <summary>
        /// The connection's fixture end; it always receives number 1 in StartEditing.
        /// </summary>
        private IContainerShape selectedShapeForFirstOrder;

        private ConnectionHandler ownerHandler;

        public override Cursor Cursor
        {
            get { return cursor; }
        }

        /// <summary>
        /// True from StartEditing until ExitReorderingMode actually exits; key handling and floor
        /// changes change orders only while it is set.
        /// </summary>
        public bool IsInEditinMode
        {
            get;
            private set;
        }

        static CircuitReorderHandler()
        {
            // The stream is needed only while the Cursor is constructed from the embedded
            // resource, so it is closed right after.
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(Properties.Resources.Connection); //lgtm [cs/useless-expression]
            cursor = new Cursor(memoryStream);
            memoryStream.Close();
            memoryStream.Dispose();
        }

        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            // Enter depends on ownerHandler, and Exit nulls it, so SetOwnerHanlder must be called
            // again before every session.
            if (ownerHandler == null)
            {
                throw new Exception("Please set an owner handler");
            }

            if (canvas is not null)
            {
                // Set to empty first because UpdateOpacityAndGetConnectionOrderShapes checks
                // membership in this list; its result then replaces it.
                activeDrawingOrderShapes = [];

                canvas.SetCursor(Cursor);
                canvas.ClearSelection();
                canvas.RemoveAllCallOutPopup();
                activeDrawingOrderShapes = UpdateOpacityAndGetConnectionOrderShapes(canvas);

            }
        }

        internal void SetOwnerHanlder(ConnectionHandler handler)
        {
            ownerHandler = handler;
        }

        /// <summary>
        /// Dims the canvas layers and chooses the connection. It treats whichever end's parent is a
        /// GraphicalFixtureAssignment as the fixture side and the other end as the device. It
        /// restores full opacity to the device and circuit shapes, and attaches a number component
        /// only to fixture shapes not already active. The result holds just the newly decorated
        /// shapes, so a floor change never decorates a shape twice.
        /// </summary>
        private IList<IContainerShape> UpdateOpacityAndGetConnectionOrderShapes(DrawingCanvas canvas)
        {
            List<IContainerShape> shapesWithOrdersOnCanvas = new List<IContainerShape>();

            Singleton<Layers.LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(Type, canvas);

            // Connections still needing reordering take priority over those only awaiting
            // confirmation.
            connectionShape = Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresReordering).FirstOrDefault();

            if (connectionShape == null)
            {
                connectionShape = Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresCircuitOrderConfirmation).FirstOrDefault();
            }

            GraphicalObjectBase deviceGDO = null;
            GraphicalFixtureAssignment deviceSiblingGFA = null;

            if (connectionShape.ConnectionDestination.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                deviceGDO = connectionShape.ConnectionSource.ParentGraphicalItem;
                deviceSiblingGFA = (GraphicalFixtureAssignment)connectionShape.ConnectionDestination.ParentGraphicalItem;
                selectedShapeForFirstOrder = connectionShape.ConnectionDestination as IContainerShape;
            }
            else
            {
                deviceGDO = connectionShape.ConnectionDestination.ParentGraphicalItem;
                deviceSiblingGFA = (GraphicalFixtureAssignment)connectionShape.ConnectionSource.ParentGraphicalItem;
                selectedShapeForFirstOrder = connectionShape.ConnectionSource as IContainerShape;
            }

            List<GraphicalObjectBase> allFixtureGDOs = new List<GraphicalObjectBase>();
            allFixtureGDOs.AddRange(GetAllSiblingGDO(deviceSiblingGFA));
            // Circuit size comes from the sibling fixture objects, so completion can require
            // numbering shapes on other floors too.
            maximumOrder = (ushort)allFixtureGDOs.Count;

            //Update Opacity of shapes of circuits GDO and current device GDO to opacity 1
            List<IDrawableShape> shapes = canvas.DrawingLayerController.GetVisualCollection(LayerItemState.All)
                .Where(shape => shape.ParentGraphicalItem == deviceGDO || allFixtureGDOs.Contains(shape.ParentGraphicalItem)).ToList();

            // The fixture end is added even when the layer query misses it, so it still gets a
            // number component and becomes selectable.
            if (!shapes.Contains(selectedShapeForFirstOrder as IDrawableShape))
            {
                shapes.Add(selectedShapeForFirstOrder as IDrawableShape);
            }

            shapes.ForEach(shape =>
            {
                IContainerShape connectedShape = shape as IContainerShape;

                // Device shapes are not in allFixtureGDOs, so they only regain full opacity and
                // never get a number.
                if (!activeDrawingOrderShapes.Contains(connectedShape) && allFixtureGDOs.Contains(shape.ParentGraphicalItem))
                {
                    connectedShape.AddShapeComponent(new FixtureOrderNumberShapeComponent((GraphicalFixtureAssignment)shape.ParentGraphicalItem, connectedShape));
                    shapesWithOrdersOnCanvas.Add(connectedShape);
                }

                shape.UpdateOpactity(OpacityOptions.Full);
            });

            return shapesWithOrdersOnCanvas;
        }

        private IEnumerable<GraphicalObjectBase> GetAllSiblingGDO(GraphicalFixtureAssignment gfa)
        {
            // With a chain owner, the circuit is all of its sorted objects. Without one, the
            // circuit is just this fixture, which makes maximumOrder 1.
            IGraphicalData owner = ChainConnectionsCreator.GetChainConnectionOwner(gfa);

            if (owner != null)
            {
                return owner.GetSortedGraphicalObjects().OfType<GraphicalObjectBase>(); //also in case  links switching but all the devices or sensores are not moved
            }

            return new List<GraphicalObjectBase> { gfa };
        }

        private bool IsReorderingComplete()
        {
            // The Any() check keeps an empty session from counting as complete, even when
            // nextOrder exceeds a maximumOrder of 0.
            return activeDrawingOrderShapes.Any() && nextOrder > maximumOrder;
        }

        internal void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // Exit runs only if ExitReorderingMode agrees: immediately when complete, otherwise
            // only after the user confirms closing in the dialog.
            if (ExitReorderingMode(canvas))
            {
                Exit(canvas);
            }

            e.Handled = true;
        }

        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            if (IsInEditinMode)
            {
                bool shouldExit = false;
                if (e.Key == Key.Escape)
                {
                    // Escape undoes one step. With numbers 1..3 given, nextOrder is 4, so the
                    // shape numbered 3 is cleared and nextOrder becomes 3. With nothing numbered,
                    // Escape asks to leave instead.
                    if (activeDrawingOrderShapes.Any(shape => shape.GetShapeAllComponents().OfType<IOrderShapeComponent>().First().Order.HasValue))
                    {
                        ResetOrderOfShape(activeDrawingOrderShapes.First(shape => shape.GetShapeAllComponents().OfType<IOrderShapeComponent>().First().Order == (nextOrder - 1)));
                        nextOrder--;
                    }
                    else
                    {
                        shouldExit = true;
                    }
                }
                else if (e.Key == Key.Enter)
                {
                    shouldExit = true;
                }

                if (shouldExit && ExitReorderingMode(canvas))
                {
                    Exit(canvas);
                }
            }

            // Escape is kept from the base handler so that it acts only as undo or exit here;
            // other keys are still forwarded.
            if (e.Key != Key.Escape)
            {
                base.HandleKeyDown(canvas, e);
            }

            e.Handled = true;

        }

        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // If the new floor is null the session ends on the old canvas. Otherwise the new
            // floor's fixtures join the current session.
            if (oldCanvas != newCanvas)
            {
                if (newCanvas is not null)
                {
                    IList<IContainerShape> connectionOrderShapes = UpdateOpacityAndGetConnectionOrderShapes(newCanvas);

                    if (IsInEditinMode)
                    {
                        connectionOrderShapes.ForEach(shape =>
                        {
                            // reset is already done for first shape during event which triggers the floor change
                            if (shape != selectedShapeForFirstOrder)
                            {
                                // Newly decorated shapes are cleared so they start unnumbered and
                                // wait for a click, like the rest of the circuit.
                                ResetOrderOfShape(shape);
                            }

                            activeDrawingOrderShapes.Add(shape);
                        });

                        // Tells the owner the circuit spans floors whenever this floor added
                        // fixture shapes.
                        ownerHandler.IsAcrossFloor = connectionOrderShapes.Any();
                    }
                    else
                    {
                        connectionOrderShapes.ForEach(shape =>
                        {
                            activeDrawingOrderShapes.Add(shape);
                        });
                    }

                    return;
                }

                Exit(oldCanvas);
            }
        }

        public override void ExitAllCallOutPopup()
        {
            if (!IsInEditinMode)
            {
                // Outside editing mode there are no numbers to lose, so closing popups forces a
                // confirmation exit without a dialog and leaves the handler.
                DrawingCanvas canvas = Singleton<ConnectionData>.Instance.Canvas;

                //we need to exit from editing mode in
                //order to confirm the circuit order
                ExitReorderingMode(canvas, true);
                Exit(canvas);
            }
        }

        private void ResetOrderOfShape(IContainerShape shapeToRemove)
        {
            // A null order marks the shape as unnumbered, which is what HandleMouseClick checks
            // before assigning nextOrder.
            shapeToRemove.GetShapeAllComponents().OfType<IOrderShapeComponent>().First().UpdateOrder(null);
        }

        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(canvas);

            // Only shapes in activeDrawingOrderShapes that have a parent item are hit; if none is
            // found, the event source is tried under the same rule.
            IContainerShape containerShape = GetFirstEnabledShapeOnPoint(canvas, point, SupportedFeatureType.Selection | SupportedFeatureType.Connection);

            if (containerShape == null)
            {
                containerShape = ((e.Source) is IDrawableShape drawableShape && CanSelectShape(drawableShape)) ? e.Source as IContainerShape : null;
            }

            if (containerShape != null)
            {
                IOrderShapeComponent orderComponent = containerShape.GetShapeAllComponents().OfType<IOrderShapeComponent>().First();

                if (!orderComponent.Order.HasValue)
                {
                    UpdateOrderOfShape(containerShape);

                    // Numbering the last fixture ends the session at once; Exit forces
                    // ExitReorderingMode, which commits because the order is complete.
                    if (IsReorderingComplete())
                    {
                        Exit(canvas);
                    }
                }
                else
                {
                    // Clicking a numbered shape rewinds to it. With 1..5 given, clicking shape 3
                    // clears 3, 4 and 5 and sets nextOrder to 3, so the same shape gets 3 again on
                    // its next click. Clicking shape 1 clears every number.
                    nextOrder = orderComponent.Order.Value;
                    activeDrawingOrderShapes.Where(shape =>
                    {
                        IOrderShapeComponent shapeOrderComponent = shape.GetShapeAllComponents().OfType<IOrderShapeComponent>().First();
                        return shapeOrderComponent.Order.HasValue && shapeOrderComponent.Order.Value >= nextOrder;
                    }).ForEach(shape =>
                    {
                        ResetOrderOfShape(shape);
                    });
                }
            }

            e.Handled = true;
        }

        public override void StartEditing(IDrawableShape shape)
        {
            // The shape argument is not used. Numbering always restarts from the connection's
            // fixture end, which leaves nextOrder at 2.
            if (!IsInEditinMode)
            {
                nextOrder = 1;
                IsInEditinMode = true;

                UpdateOrderOfShape(selectedShapeForFirstOrder);

                // current shape is already updated after the user double clicked
                //on it. so update the remaining ones
                activeDrawingOrderShapes.Where(s => s != selectedShapeForFirstOrder).ForEach(otherShape =>
                {
                    ResetOrderOfShape(otherShape);
                });
            }
        }

        private void UpdateOrderOfShape(IContainerShape shape)
        {
            // The post-increment moves nextOrder one past the number just given.
            shape.GetShapeAllComponents().OfType<IOrderShapeComponent>().First().UpdateOrder(nextOrder++);
        }

        private IContainerShape GetFirstEnabledShapeOnPoint(DrawingCanvas canvas, Point referencePoint, SupportedFeatureType supportedFeatureShapeToSearch)
        {
            return DrawingUtilityFactory.GetDrawingUtility.GetAllShapesOnPoint(canvas, referencePoint, supportedFeatureShapeToSearch).OfType<IDrawableShape>().
                 Where(shape => shape.ParentGraphicalItem != null && CanSelectShape(shape)).FirstOrDefault() as IContainerShape;
        }

        private bool CanSelectShape(IDrawableShape shape)
        {
            IContainerShape container = shape as IContainerShape;

            // Anything outside the session's numbered shapes, including device shapes, is ignored
            // by clicks.
            return activeDrawingOrderShapes.Contains(container);
        }

        public override void Exit(DrawingCanvas canvas)
        {
            // A forced exit runs before the components are removed, because
            // CommitNewConnectionOrder reads the orders from those components.
            if (IsInEditinMode)
            {
                ExitReorderingMode(canvas, true);
            }

            //First remove all the shape components
            activeDrawingOrderShapes.ForEach(shape =>
            {
                shape.RemoveShapeComponents(shape.GetShapeAllComponents().OfType<IOrderShapeComponent>().ToList());
            });

            activeDrawingOrderShapes.Clear();
            selectedShapeForFirstOrder = null;

            base.Exit(canvas);
            ResetOpacityForCanvas(canvas);

            // Any connection still marked for confirmation is dropped from the connection data
            // when the handler leaves.
            Singleton<ConnectionData>.Instance.GetAndClearConnectionShapes(ConnectionDataState.RequiresCircuitOrderConfirmation);

            if (ownerHandler != null)
            {
                // The owner is reset and then released, which is why a new owner must be set
                // before the next Enter.
                ownerHandler.ResetChildReorderingHanlder();
                ownerHandler.ResetForSameFloorConnection();
                ownerHandler = null;
            }

            connectionShape = null;

            if (canvas is not null && canvas.IsMouseCaptured)
            {
                HandleLostMouseCapture(canvas);
            }

            // Counters return to zero so that IsReorderingComplete cannot carry over into the next
            // session.
            nextOrder = 0;
            maximumOrder = 0;
        }

        // This function should only be called when
        // we have visited all the component and can confirm
        // the connection order. So, the assumption is that
        // the coreect connection order is already set before calling
        // this function
        private void CommitNewConnectionOrder(DrawingCanvas canvas)
        {
            if (IsReorderingComplete())
            {
                // Maps each fixture to its zero-based position, so order 1 becomes 0. Each active
                // shape needs a distinct fixture assignment; ToDictionary throws on duplicate
                // keys.
                Dictionary<GraphicalFixtureAssignment, ushort> shapesOrderMap = activeDrawingOrderShapes.ToDictionary(
                    a => (GraphicalFixtureAssignment)((IDrawableShape)a).ParentGraphicalItem,
                    b => (ushort)(b.GetShapeAllComponents().OfType<IOrderShapeComponent>().First().Order.Value - 1));

                // The first active shape serves as the update's source shape, and the whole order
                // map travels in an ExpandoObject under ShapesOrderMap.
                ShapeUpdateActionCommandParameter param = new ShapeUpdateActionCommandParameter(activeDrawingOrderShapes.First() as IDrawableShape);

                dynamic expando = new System.Dynamic.ExpandoObject();
                expando.ShapesOrderMap = shapesOrderMap;

                param.CommandData = expando;
                param.ShapeUpdateType = ShapeUpdateType.FixtureCircuitReorder;

                canvas.RaiseShapeUpdatedCommand(param);
            }
        }

        private static void ResetToConfirmatioMode()
        {
            // Connections waiting for reordering are moved to the confirmation state, so the
            // reordering step is not requested again for them.
            Singleton<ConnectionData>.Instance.GetAndClearConnectionShapes(ConnectionDataState.RequiresReordering).ToList().ForEach(shape =>
            {
                Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.RequiresCircuitOrderConfirmation, shape);
            });
        }

        private void ResetOpacityForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                canvas.ResetLayersOpacity();
            }
        }

        /// <summary>
        /// Returns whether the mode was left. The dialog appears only when the order is incomplete
        /// and the exit is not forced, and its first state means close. On exit, a complete order
        /// commits the connection if needed and then the order. An incomplete order deletes the
        /// uncommitted connections.
        /// </summary>
        private bool ExitReorderingMode(DrawingCanvas canvas, bool forceExit = false)
        {
            bool hasExited = true;

            bool isReorderingCompleted = IsReorderingComplete();
            if (!isReorderingCompleted && !forceExit)
            {
                hasExited = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowDualStateMessageBox(
                                   VisualIdManager.GetManager().GetString(DevicesSR.OrderReorderingRules),
                                   VisualIdManager.GetManager().GetString(DevicesSR.Close, I18NManager.CurrentUICulture),
                                   VisualIdManager.GetManager().GetString(DevicesSR.Reorder, I18NManager.CurrentUICulture),
                                   VisualIdManager.GetManager().GetString(CoreInfrastructure.DevicesSR.NextTrip),
                                   CustomDialogIcons.Confirmation) == DualStateDialogResult.StateOne;
            }

            if (hasExited)
            {
                this.IsInEditinMode = false;
                ResetToConfirmatioMode(); //reset the connection data state

                if (isReorderingCompleted)
                {
                    // The connection is committed before CommitNewConnectionOrder raises the order
                    // update.
                    if (!connectionShape.IsCommited)
                    {
                        //this will commit the device cluster which are across floors
                        ownerHandler.ProcessConnectionCommit(canvas, [connectionShape], false);
                    }

                    CommitNewConnectionOrder(canvas);
                }
                else
                {
                    //we can delete here because activeDrawingOrderShapes are
                    // mostly modified shapes and were not commited. They
                    // should be discarded anyway. None will be committed
                    Singleton<ConnectionData>.Instance.GetAndClearConnectionShapes(ConnectionDataState.RequiresCircuitOrderConfirmation, ConnectionDataState.Failed).ForEach(shape =>
                    {
                        // Committed or already disposed connections are only removed from the
                        // connection data, never deleted.
                        if (!shape.IsCommited && !shape.IsDisposed)
                        {
                            shape.DeleteShape();
                        }
                    });

                    //clean up connections which were not resolved
                    Singleton<ConnectionData>.Instance.CleanUp();
                }
            }

            return hasExited;
        }
    }
}
