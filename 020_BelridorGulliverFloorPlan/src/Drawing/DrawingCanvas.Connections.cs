/*
 * Builds and removes the reference-note shapes of a graphical item with their connector lines,
 * draws connection lines between device shapes (routing link lines through a repeater when one
 * exists), finds shapes by graphical item or by connection endpoint, keeps the selection, and
 * raises the command properties that pass add, edit, update, paste, popup and handler-reset
 * requests to the host. Every lookup scans the layers held by drawingLayerController, so creation
 * and lookup share that state. New lines get source and destination, then Commit, then
 * RefreshDrawing, and are registered in the DependentShapes of the shapes they join. Each command
 * raiser does nothing while its command is unset.
 */
#nullable enable
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Reactive.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using ShapeType = Belridor.Gulliver.InfoObjects.ModelInfo.ShapeType;
using Belridor.Gulliver.CoreInfrastructure;
using Point = System.Windows.Point;
using Stack = System.Collections.Generic.Stack<object>;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

#endregion

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Contains Room container and enables drawing rooms on canvas.
    /// </summary>
    public sealed partial class DrawingCanvas : Canvas, IShape
    {
        /// <summary>
        /// Create and Add ReferenceText on to Layer for supplied graphicalDomainObject
        /// </summary>
        /// <param name="graphicalItem"></param>
        /// <param name="graphicalItemShape"></param>
        public void CreateAndAddReferenceText(GraphicalDomainObjectBase graphicalItem,IDrawableShape graphicalItemShape)
        {
            // A null item returns before anything is created; graphicalItemShape itself is not
            // checked.
            if(graphicalItem == null)
            {
                return;
            }
            var notes = graphicalItem.GetGraphicalNotes();
            // Without notes there is nothing to draw, so the layer scan below is skipped.
            if(notes.Count == 0)
            {
                return;
            }
            // The query is deferred: each OfType/FirstOrDefault below runs it again against the
            // current contents of the reference line and text layers. Disposed shapes are filtered
            // out so they are never reused.
            var shapesOnLayer = drawingLayerController.Layers
                .Where(layer => layer.Key.Type.IsLayerForReferenceLine() || layer.Key.Type.IsLayerForReferenceText())
                .SelectMany(item => item.Value.GetVisuals(LayerItemState.All)
                .Where(shape => !shape.IsDisposed));
            
            foreach (var childNotes in notes)
            {
                // A note's reference shape is matched by identity of ParentGraphicalItem with the
                // note; shapes that can exist without a domain object are ignored.
                var referenceShape = (shapesOnLayer.OfType<CompositeShape>()
                    .FirstOrDefault(shape => !shape.CanExistWithoutDomainObject &&
                                             shape.ParentGraphicalItem == childNotes));
                if(referenceShape == null)
                {
                    var layerType = LayerType.ReferenceText;
                    // With no existing shape, one is built from the note's drawing data, tied to
                    // the note, and added to the item shape's DependentShapes so it is kept with
                    // that shape.
                    referenceShape = DrawingShapeCreator.CreateShapeForReferenceText((SinglePointData)childNotes.DrawingData, layerType);
                    referenceShape.ParentGraphicalItem = childNotes;
                    referenceShape.DependeeShape = graphicalItemShape; 
                    referenceShape.RefreshDrawing();
                    graphicalItemShape.DependentShapes.Add(referenceShape);
                }
                    
                //Check connectionShapesExit for the node. And Create ConnectionLine if not available and add onto layer
                var connectionShape = shapesOnLayer.OfType<ConnectionShape>().FirstOrDefault(shape => shape.ConnectionDestination == referenceShape);
                if(connectionShape == null)
                {
                    connectionShape = DrawingShapeCreator.GetConnectionShape();
                    if (connectionShape != null)
                    {
                        var style = DrawingStyleFactory.GetReferenceTextConnectionShapeStyle();
                        connectionShape.LineWidth = style.LineWidth;
                        connectionShape.BorderColor = style.BorderColor;
                        connectionShape.LayerType = LayerType.ReferenceTextConnections;

                        // Each endpoint is assigned and then reported through
                        // ConnectionEndPointUpdated, source before destination, and the line is
                        // committed only once both ends are set.
                        connectionShape.ConnectionSource = graphicalItemShape;
                        connectionShape.ConnectionEndPointUpdated(EndPointType.Source);
                        connectionShape.ConnectionDestination = referenceShape;
                        connectionShape.ConnectionEndPointUpdated(EndPointType.Destination);
                        connectionShape.Commit();

                        // The owner connection is read after the item's cross-floor connections
                        // are attached. With no owner the line supports no features; otherwise it
                        // takes the default feature type of that connection's types.
                        connectionShape.AddConnections(((IGraphicalDomainObject)graphicalItem).GetCrossFloorConnections());
                        var domainConnection = connectionShape.GetOwnerConnection();
                        if (domainConnection == null)
                        {
                            connectionShape.SupportedFeatureType = SupportedFeatureType.None;
                        }
                        else
                        {
                            connectionShape.SupportedFeatureType = domainConnection.ConnectionTypes.GetDefaultSupportedFeatureType();
                        }

                        graphicalItemShape.DependentShapes.Add(connectionShape);

                        // Opacity is worked out before the branch. With animation on, the line
                        // starts at 0 and the fade-in animation carries it to that value;
                        // otherwise it is simply redrawn.
                        var opacity = GetShapeOpacity(1.0, connectionShape);
                        if (canApplyAnimationOnCrossConnectionLine)
                        {
                            connectionShape.Opacity = 0;

                            connectionShape.RefreshDrawing();
                            connectionShape.ApplyAnimation(new ShapeFadeInAnimation(200.0, 5.0, opacity));
                        }
                        else
                        {
                            connectionShape.RefreshDrawing();
                        }
                    }
                    // Power direction arrows are refreshed only on the path where no existing line
                    // was found.
                    connectionShape?.UpdatePowerDirectionArrows();
                }

                // For a TTap item the shape is cast to TTapShape and given the note's connector
                // line; with several notes, the line of the last note processed is the one kept.
                if(graphicalItem.GraphicalItemType == GraphicalItemType.TTap)
                {
                    ((TTapShape)graphicalItemShape).ConnectedShape = connectionShape;
                }

            }
        }

        /// <summary>
        /// Removes ReferenceText on Layer for supplied graphicalDomainObject
        /// </summary>
        /// <param name="graphicalDomainObject"></param>
        public void RemoveReferenceText(GraphicalDomainObjectBase graphicalDomainObject)
        {
            // Only notes of this item decide which shape is removed.
            var notes = graphicalDomainObject.GetGraphicalNotes();
            if(notes.Count == 0)
            {
                return;
            }
            // Only shapes on the reference text, reference text connection and reference line
            // layers whose parent is a GraphicalNote are considered.
            var shapesOnLayer = drawingLayerController.Layers.Where(layer => (layer.Key.Type == LayerType.ReferenceText ||
                                                                        layer.Key.Type == LayerType.ReferenceTextConnections ||
                                                                        layer.Key.Type == LayerType.ReferenceLine))
                                           .SelectMany(item => item.Value.GetVisuals(LayerItemState.All)
                                           .Where(shape => shape.ParentGraphicalItem is GraphicalNote && !shape.IsDisposed));
            if(!shapesOnLayer.Any())
            {
                return;
            }
            // One shape per call is deleted: the first composite shape whose parent is among this
            // item's notes.
            var shapeToDelete = shapesOnLayer.OfType<CompositeShape>()
                .FirstOrDefault(shape => !shape.CanExistWithoutDomainObject && notes.Contains(shape.ParentGraphicalItem));
            shapeToDelete?.DeleteShape();
        }

        /// <summary>
        /// The link's existing connection shape is reused, or one is created and added to the
        /// canvas when none is found. Shapes that are not IDrawableShape are dropped; isForRecreate
        /// picks ReCreateConnectionFor instead of CreateConnections.
        /// </summary>
        public void CreateConnectionsForGivenLink(IConnection connection,List<IShape> linkAssignedShapes, bool isForRecreate = false)
        {
            var crossShape = linkAssignedShapes.OfType<IDrawableShape>().ToList();
            var linkShape = GetLinkConnectionShapeFor(connection);
            if (linkShape == null)
            {
                linkShape = DrawingShapeCreator.CreateLinkConnectionShape(connection);
                AddShape(linkShape);
            }
            if (isForRecreate)
            {
                linkShape.ReCreateConnectionFor(crossShape);
            }
            else
            {
                linkShape.CreateConnections(crossShape);
            }
        }

        /// <summary>
        /// Creates line shape connecting the selected sources, to all element in destinations.
        /// </summary>
        /// <param name="sourceShape">Selected shape</param>
        /// <param name="destinationShapes">element to connect</param>
        public void AddConnections(IShape sourceShape, List<KeyValuePair<IShape, IConnection>> destinationShapes)
        {
            // A source or destination that is not an IDrawableShape becomes null, and
            // AddConnectionBetweenShapes then draws nothing for that pair.
            var connectionSourceShape = sourceShape as IDrawableShape;
            foreach (var destIShape in destinationShapes)
            {
                var connectionDestinationShape = destIShape.Key as IDrawableShape;
                // The source may be replaced per destination by a repeater's shape before the line
                // is drawn.
                AddConnectionBetweenShapes(destIShape.Value, GetUpdatedSourceShapeForConnection(destIShape.Value,
                    connectionSourceShape, connectionDestinationShape), connectionDestinationShape);
            }
        }

        /// <summary>
        /// Adds connection between given shapes
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="connectionSourceShape"></param>
        /// <param name="connectionDestinationShape"></param>
        private void AddConnectionBetweenShapes(IConnection connection, IDrawableShape? connectionSourceShape, IDrawableShape? connectionDestinationShape)
        {
            // No line is drawn when either end is missing or both ends are the same shape.
            if (connectionSourceShape != null && connectionDestinationShape != null && !connectionSourceShape.Equals(connectionDestinationShape))
            {
                var lineShape = DrawingShapeCreator.GetConnectionShape(connection, connectionSourceShape, connectionDestinationShape);
                if (lineShape != null)
                {
                    lineShape.ConnectionSource = connectionSourceShape;
                    lineShape.ConnectionDestination = connectionDestinationShape;
                    // When a connection is given, it is attached to the line; without one, only
                    // the destination endpoint update is reported.
                    if (connection != null)
                    {
                        lineShape.AddConnection(connection);
                    }
                    else
                    {
                        lineShape.ConnectionEndPointUpdated(EndPointType.Destination);
                    }

                    // The layer comes from the domain connection's default when an owner
                    // connection exists; otherwise the layer set by GetConnectionShape stays.
                    var domainConnection = lineShape.GetOwnerConnection();
                    if (domainConnection != null)
                    {
                        lineShape.LayerType = domainConnection.GetDefaultLayerType();
                    }
                    // The line is committed and redrawn before being registered as a dependent of
                    // both endpoint shapes.
                    lineShape.Commit();
                    lineShape.RefreshDrawing();
                    connectionSourceShape.DependentShapes.Add(lineShape);
                    connectionDestinationShape.DependentShapes.Add(lineShape);

                    // Opacity is derived from the canvas ChildOpacity and applied with
                    // OpacityOptions.Full.
                    var opacity = GetShapeOpacity(ChildOpacity, lineShape);
                    lineShape.UpdateOpactity(OpacityOptions.Full, opacity);
                }
            }
        }

        /// <summary>
        /// Gets Updated Source Shape For Creation of Connection
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="connectionSourceShape"></param>
        /// <param name="connectionDestinationShape"></param>
        /// <returns></returns>
        private IDrawableShape GetUpdatedSourceShapeForConnection(IConnection connection, IDrawableShape  connectionSourceShape, IDrawableShape? connectionDestinationShape)
        {
            // Example: a line from device A to device B over a link whose first repeater R has
            // shape SR is drawn SR to B. If B is R's own graphical object, A stays the source. If
            // R has no shape, the source becomes null and no line is drawn. Without a destination,
            // the source is returned unchanged.
            if (connectionDestinationShape != null)
            {
                if (connection is Link link)
                {
                    var repeaterDev = link.GetFirstRepeaterOnCCALink();
                    if (repeaterDev != null && connectionDestinationShape.ParentGraphicalItem != repeaterDev.DefaultAssignedGraphicalObject)
                    {
                        connectionSourceShape = null;
                        var repeaterShape = GetCompositeShape(repeaterDev.DefaultAssignedGraphicalObject);
                        if (repeaterShape != null)
                        {
                            connectionSourceShape = repeaterShape;
                        }
                    }
                }
            }
            return connectionSourceShape;
        }

        /// <summary>
        /// Sets the cursor of the canvas, falling back to the default cursor
        /// </summary>
        /// <param name="cursor"></param>
        public void SetCursor(Cursor cursor)
        {
            // A null cursor falls back to DefaultCursor.
            base.Cursor = cursor ?? DefaultCursor;
        }

        /// <summary>
        /// Gets of selected Graphical Items
        /// </summary>
        /// <returns></returns>
        public IList<GraphicalObjectBase> SelectedGraphicalItems()
        {
            IList<GraphicalObjectBase> graphicalItems = new List<GraphicalObjectBase>();
            // Where is evaluated as ForEach walks the sequence, so the Contains check sees items
            // added for earlier shapes and each parent item appears once. Disposed and standalone
            // shapes are skipped; shapes without a parent are only logged.
            SelectedShapes.Where(shape => !shape.IsDisposed && !shape.CanExistWithoutDomainObject && !graphicalItems.Contains(shape.ParentGraphicalItem))
                .ForEach(shape =>
                {
                    if (shape.ParentGraphicalItem == null)
                    {
                        Log.LogInformation("ParentGraphicalItem Missing for shape type : {ShapeType}", shape.GetType().ToString());
                    }
                    else
                    {
                        graphicalItems.Add(shape.ParentGraphicalItem);
                    }
                });

            return graphicalItems;
        }

        /// <summary>
        /// Selects the specified shapes.
        /// </summary>
        /// <param name="shapes">The shapes to select.</param>
        /// <param name="setFocusOnCanvas">True to give keyboard focus to the canvas.</param>
        internal void SelectShapes(IEnumerable<IDrawableShape> shapes, bool setFocusOnCanvas = true)
        {
            // Except leaves out shapes already selected and duplicates in the input; ToList
            // finishes reading the selection before AddRange changes it.
            ObservableSelectedShapes.AddRange(shapes.Except(ObservableSelectedShapes).ToList());

            if (setFocusOnCanvas)
            {
                Keyboard.Focus(this);
            }
        }

        /// <summary>
        /// Selects shape according to given graphical items
        /// </summary>
        /// <param name="graphicalItems"></param>
        internal void SelectShapes(List<GraphicalObjectBase> graphicalItems)
        {
            // Only shapes that have a parent graphical item are candidates.
            var shapes = drawingLayerController.GetVisualCollection(LayerItemState.All)
                                                    .Where(shape => shape.ParentGraphicalItem != null).ToList();
            IList<IDrawableShape> shapesToSelect = new List<IDrawableShape>();
            foreach (var shape in shapes)
            {
                // A shape qualifies when its item is requested and the Selection bit is set in its
                // SupportedFeatureType flags.
                if (graphicalItems.Contains(shape.ParentGraphicalItem) && (shape.SupportedFeatureType & SupportedFeatureType.Selection) == SupportedFeatureType.Selection)
                {
                    if (!ObservableSelectedShapes.Contains(shape))
                    {
                        shapesToSelect.Add(shape);
                    }
                    // UpdateSelectionInternal is called for each matching shape with the list as
                    // built so far, before the final AddRange adds the whole list.
                    UpdateSelectionInternal(shapesToSelect);
                }
            }
            ObservableSelectedShapes.AddRange(shapesToSelect);
            Keyboard.Focus(this);
        }

        /// <summary>
        /// gets shape of given graphical item
        /// </summary>
        /// <param name="graphicalItem"></param>
        /// <returns></returns>
        public T GetShape<T>(GraphicalObjectBase graphicalItem) where T : IDrawableShape
        {
            // The item is first mapped to its parent graphical domain object, so a child item
            // resolves to its parent's shape. The result is default when no shape matches.
            var gdo = graphicalItem.GetParentGraphicalDomainObject();
            return drawingLayerController.GetVisualCollection(LayerItemState.All)
                .OfType<T>()
                .FirstOrDefault(shape => !shape.CanExistWithoutDomainObject && shape.ParentGraphicalItem == gdo);
        }

        /// <summary>
        /// gets composite shape of given graphical item
        /// </summary>
        /// <param name="graphicalItem"></param>
        /// <returns></returns>
        public IDrawableShape GetCompositeShape(GraphicalObjectBase graphicalItem)
        {
            return GetShape<CompositeShape>(graphicalItem);
        }

        /// <summary>
        /// Gets connection shapes connecting the source shape
        /// </summary>
        /// <param name="sourceShape"></param>
        /// <returns></returns>
        public IEnumerable<ConnectionShape> GetConnectionShapesWithGivenSource(IDrawableShape sourceShape)
        {
            // Scans every layer on each enumeration and matches by source only.
            return drawingLayerController.GetVisualCollection(LayerItemState.All).OfType<ConnectionShape>()
                .Where(shape => shape.ConnectionSource == sourceShape);
        }

        /// <summary>
        /// Gets connection shapes connecting the destination shape
        /// </summary>
        /// <param name="destinationShape"></param>
        /// <returns></returns>
        public IEnumerable<ConnectionShape> GetConnectionShapesWithGivenDestination(IDrawableShape destinationShape)
        {
            // Scans every layer on each enumeration and matches by destination only.
            return drawingLayerController.GetVisualCollection(LayerItemState.All).OfType<ConnectionShape>()
                .Where(shape => shape.ConnectionDestination == destinationShape);
        }

        /// <summary>
        /// Get shapes connecting to given connecter shape
        /// </summary>
        /// <param name="connecterShape"></param>
        /// <returns></returns>
        public IEnumerable<ConnectionShape> GetConnectionShapesForShape(IDrawableShape connecterShape)
        {
            // Matches lines with the shape at either end.
            return drawingLayerController.GetVisualCollection(LayerItemState.All).OfType<ConnectionShape>()
                .Where(shape => shape.ConnectionDestination == connecterShape || shape.ConnectionSource == connecterShape);
        }

        internal void ResetHandler()
        {
            // Resets to the default handler and restores the default cursor; SetHandler leaves the
            // cursor alone.
            RaiseResetHandlerCommand(HandlerFactory.Default);
            Cursor = DefaultCursor;
        }

        internal void SetHandler(HandlerType handlerType)
        {
            RaiseResetHandlerCommand(HandlerFactory.GenerateHandler(handlerType));
        }

        internal void RaiseResetHandlerCommand(IHandler handler)
        {
            // With no ResetHandlerCommand set, the handler change is dropped.
            if (ResetHandlerCommand != null)
            {
                var commandParam = new ResetHandlerCommandParameter(handler);
                ResetHandlerCommand.Execute(commandParam);
            }
        }

        internal void RaiseShapeAddedCommand(IDrawableShape addedShape)
        {
            // Uses the currently selected handler.
            RaiseShapeAddedCommand(addedShape, SelectedHandler);
        }

        internal void RaiseShapeAddedCommand(IDrawableShape? addedShape, IHandler? handler)
        {
            if (NewShapeAddedCommand != null && addedShape != null)
            {
                var commandParam = GetNewShapeCommandParameters(addedShape, handler);
                // After the host handles the command, a shape that still has no parent graphical
                // item was not taken into the project and is deleted, unless it came from an area
                // handler or can exist without a domain object.
                NewShapeAddedCommand.Execute(commandParam);
                
                // the shape was added to a layer, but not added to project, so delete
                if (!handler.Type.IsAreaHandler() && addedShape.ParentGraphicalItem == null && !addedShape.CanExistWithoutDomainObject)
                {
                    DeleteShape(addedShape);
                }
            }
        }

        internal void RaiseConnectionShapeAddedCommand(AddNewConnectionShapeCommandParameter connectionShapeCommandParameter)
        {
            if (ConnectShapeCommand != null)
            {
                // The prepared parameter is passed as it is.
                ConnectShapeCommand.Execute(connectionShapeCommandParameter);
            }
        }

        /// <summary>
        /// Raises PasteShapeCommand
        /// </summary>
        /// <param name="pasteActionParams">List of PasteActionCommandParameters</param>
        internal void RaisePasteShapeCommand(List<PasteActionCommandParameter> pasteActionParams)
        {
            // A null parameter list is ignored.
            if (PasteShapeCommand != null && pasteActionParams != null)
            {
                PasteShapeCommand.Execute(pasteActionParams);
            }
        }

        internal void RaiseOpenPopupCommand(object newGraphicalItems)
        {
            // Only this raiser asks CanExecute before executing.
            if (OpenPopupCommand != null && OpenPopupCommand.CanExecute(newGraphicalItems))
            {
                OpenPopupCommand.Execute(newGraphicalItems);
            }
        }

        /// <summary>
        /// Raises Open popup on mouse over
        /// </summary>
        /// <param name="parameter"></param>
        internal void RaiseOpenMouseOverPopupCommand(object parameter)
        {
            if (OpenPopupOnMouseOverCommand != null)
            {
                // The parameter is forwarded unchanged.
                OpenPopupOnMouseOverCommand.Execute(parameter);
            }
        }

        /// <summary>
        /// Raises AreaShapeAddedCommand.
        /// </summary>
        /// <param name="addedShape"></param>
        /// <param name="handler"></param>
        /// <param name="renameRequired">True if needed to rename the area being added, used when making copy-paste of screen when screen name already exists</param>
        /// <param name="referencePoint"></param>
        internal void RaiseAreaShapeAddedCommand(IDrawableShape? addedShape, IHandler? handler, ref bool renameRequired, Point? referencePoint = null)
        {
            if (AreaShapeAddedCommand != null && addedShape != null)
            {
                var commandParam = GetNewShapeCommandParameters(addedShape, handler, referencePoint);
                AreaShapeAddedCommand.Execute(commandParam);

                // The host reports through RenameRequired on the parameter, which is copied back
                // through the ref argument; when nothing is raised, renameRequired keeps its
                // value.
                renameRequired = ((AddNewAreaShapeCommandParameter)commandParam).RenameRequired;
            }
        }

        /// <summary>
        /// raises shape edited command.
        /// </summary>
        /// <param name="shapeEditCommandParameter"></param>
        internal void RaiseShapeEditCommand(ShapeEditCommandParameter shapeEditCommandParameter)
        {
            if (ShapeEditedCommand != null)
            {
                // The edit parameter is forwarded unchanged.
                ShapeEditedCommand.Execute(shapeEditCommandParameter);
            }
        }

        internal void RaiseShapeUpdatedCommand(IDrawableShape updatedShape, List<IDrawableShape> shapesToExclude, Point clickPosition, bool canGang = true, ShapeUpdateType shapeUpdateType = ShapeUpdateType.None)
        {
            if (ShapeUpdatedCommand != null && updatedShape != null)
            {
                // The parameter bundles the shape, the gang flag, shapes to exclude, the click
                // position and the update type.
                var commandParam = GetUpdateShapeCommandParameters(updatedShape, canGang, shapesToExclude, clickPosition, shapeUpdateType);
                ShapeUpdatedCommand.Execute(commandParam);
            }
        }

        /// <summary>
        /// raises shape updated command.
        /// </summary>
        /// <param name="commandParameter"></param> 
        internal void RaiseShapeUpdatedCommand(ShapeUpdateActionCommandParameter commandParameter)
        {
            if (ShapeUpdatedCommand != null)
            {
                // Overload for callers that already built the update parameter.
                ShapeUpdatedCommand.Execute(commandParameter);
            }
        }
    }
}
