/*
 * Controls how opaque the plan's shapes appear, per layer and per feature, keeps the selection in
 * step with clicks and deletions, and builds the parameter objects that the add, delete, update
 * and zoom commands consume. The command builders share one pattern. They ask the drawing utility
 * for shapes at a point or inside a geometry, filtered by SupportedFeatureType flags, and package
 * the parent or children they find together with the affected shape. Parent lookups try device
 * containers first, then plain containers. A ganged container that is found replaces the plain
 * container. Child lookups count a shape as inside when its centroid lies within the geometry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.FloorPlan.Drawing;

/// <summary>
/// Drawing canvas.
/// </summary>
public sealed partial class DrawingCanvas
{
    /// <summary>
    /// Sets the layer opacity.
    /// </summary>
    /// <param name="transparencyLevel">Transparency level.</param>
    /// <param name="layerType">Layer type.</param>
    public void SetLayerOpacity(double transparencyLevel, LayerType layerType, OpacityOptions opacityOption = OpacityOptions.Full)
    {
        // Applies the same option and level to every shape in the layer's visual collection, with
        // no filtering by feature.
        foreach(IDrawableShape shape in drawingLayerController.GetVisualCollection(layerType))
            shape.UpdateOpactity(opacityOption, transparencyLevel);
    }

    /// <summary>
    /// sets the opacity of the shapes that pertains to that feature
    /// </summary>
    /// <param name="transparencyLevel">the level of opacity</param>
    /// <param name="layerType">type of layer on which the opacity will be set</param>
    /// <param name="opacityOption">the options of opacity that will be set</param>
    /// <param name="supportedFeatureType">the feature for which the shapes will be set</param>
    public void SetLayerOpacity(double transparencyLevel, LayerType layerType, OpacityOptions opacityOption, SupportedFeatureType supportedFeatureType)
    {
        // The flag test keeps a shape only when it has every bit of supportedFeatureType set, not
        // just one of them; with a filter of Container and Child combined, a shape flagged only
        // Container is skipped.
        foreach (IDrawableShape shape in drawingLayerController.GetVisualCollection(layerType).Where(shape => (shape.SupportedFeatureType & supportedFeatureType) == supportedFeatureType))
            shape.UpdateOpactity(opacityOption, transparencyLevel);
    }

    /// <summary>
    /// Resets the opacity to Full (1).
    /// </summary>
    public void ResetLayersOpacity()
    {
        // Walks the collection for LayerItemState.All, so every shape's opacity is reset whatever
        // its layer state.
        foreach (IDrawableShape shape in drawingLayerController.GetVisualCollection(LayerItemState.All))
        {
            // The transparent rectangle is not set to full; it gets the background layer opacity
            // stored for this controller type, and the cast requires that layer info to be a
            // BackgroundLayerInfo.
            if (shape == transparentRectangle)
                transparentRectangle.Opacity = ((BackgroundLayerInfo)LayerInfoManager.Instance.GetLayerInfo(drawingLayerController.ControllerType, LayerType.Background)).LayerOpacity;
            else
            {
                // Shapes that allow transparency take ChildOpacity here and others take 1; the
                // next call runs afterwards, so background and border end at 1 even when the shape
                // as a whole took ChildOpacity.
                shape.UpdateOpactity(OpacityOptions.Full, shape.IsTransparencyAllowed ? ChildOpacity : 1);
                shape.UpdateOpactity(OpacityOptions.Background | OpacityOptions.Border, 1);
            }
       }
    }

    /// <summary>
    /// Deletes the shape.
    /// </summary>
    /// <returns><c>true</c>, if shape was deleted, <c>false</c> otherwise.</returns>
    /// <param name="shape">Shape.</param>
    public bool DeleteShape(IDrawableShape shape)
    {
        // The return value comes only from the layer controller; the shape leaves the selection
        // even when the removal reports false.
        bool isShapeDeleted = drawingLayerController.Remove(shape);
 
        // Keeps the selection from holding a shape that was just taken off the canvas.
        SelectedShapes.Remove(shape);
 
        return isShapeDeleted;
    }

    /// <summary>
    /// This method adds the given shape to the selection.
    /// </summary>
    /// <param name="isControlPressed">Indicates whether the control key is pressed or not</param>
    /// <param name="selectedShapes">The new shape to be added the selection</param>
    public void UpdateSelection(bool isControlPressed, IList<IDrawableShape> selectedShapes)
    {
        // A plain click replaces the whole selection with the given shapes, while a Ctrl click
        // appends them to what is already selected.
        if (!isControlPressed)
        {
            ClearSelection();
            SelectShapes(selectedShapes, true);
        }
        else
            AppendSelection(selectedShapes, true);
    }

    /// <summary>
    /// Updates the selection.
    /// </summary>
    /// <param name="isControlPressed">If set to <c>true</c> is control pressed.</param>
    /// <param name="currentShape">Current shape.</param>
    public void UpdateSelection(bool isControlPressed, IDrawableShape currentShape)
    {
        // Wraps the single shape in a one-item list so both overloads follow the same path; a null
        // shape becomes a list holding one null entry.
        UpdateSelection(isControlPressed, new List<IDrawableShape>() { currentShape });
    }

    /// <summary>
    /// Gets the new shape command parameters.
    /// </summary>
    /// <returns>The new shape command parameters.</returns>
    /// <param name="addedShape">Added shape.</param>
    /// <param name="handler">Graphics Command Type</param>
    /// <param name="referencePoint">Reference point</param>
    private AddNewShapeCommandParameter GetNewShapeCommandParameters(IDrawableShape addedShape, IHandler handler, Point? referencePoint = null)
    {
        // Each handler type decides which parent or children the add command needs; fixtures,
        // smart lights, devices and shades hit-test the new shape's centroid against Container
        // shapes.
        switch (handler.Type)
        {
            case HandlerType.Fixture:
            case HandlerType.SmartLight:
                IDrawableShape fixtureParentShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(this, addedShape.GetCentroid(), SupportedFeatureType.Container) as IDrawableShape;
                return new AddNewShapeCommandParameter(handler.Type, addedShape, fixtureParentShape ,this);
            case HandlerType.Device:
                IDrawableShape deviceParentShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(this, addedShape.GetCentroid(), SupportedFeatureType.Container) as IDrawableShape;
                // For collection containers, a ganged container that intersects the new shape's
                // complete geometry takes precedence over the container at the centroid; the new
                // shape itself is excluded from that test, and when nothing intersects, the
                // centroid result is kept.
                if(((DeviceHandler)handler).DeviceType == GraphicalItemType.CollectionContainer)
                {
                    IDrawableShape gangedContainer = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeInGeometry(this, addedShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry), SupportedFeatureType.GangedContainer, new[] { addedShape }, GeometryIntersectionType.Intersect) as IDrawableShape;
                    deviceParentShape = gangedContainer ?? deviceParentShape;
                }
                return new AddNewDeviceShapeCommandParameter(handler.Type, addedShape, deviceParentShape, this);
            // Area shapes carry no parent but the children whose centroid lies in the new area's
            // complete geometry, minus those flagged SelectableChild, together with the optional
            // reference point.
            case HandlerType.AreaPolygon:
            case HandlerType.AreaRectangle:
            case HandlerType.AreaEllipse:
                IEnumerable<IDrawableShape> childShapes = GetChildShapes(addedShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry)).Where(childShape => !((childShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild));
                return new AddNewAreaShapeCommandParameter(handler.Type, addedShape, childShapes.ToList(), this, referencePoint);
            // Shades also carry panel info, which is null unless the shape is a composite drawn by
            // the shade switch leg strategy.
            case HandlerType.DrawShade:
            case HandlerType.StampShade:
                IDrawableShape shadeParentShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(this, addedShape.GetCentroid(), SupportedFeatureType.Container) as IDrawableShape;
                return new AddNewShapeCommandParameter(handler.Type, addedShape, shadeParentShape, this, this.GetShadePanelInfo(addedShape));
            default:
                // Any other handler type gets neither a parent nor children.
                return new AddNewShapeCommandParameter(handler.Type, addedShape, this);
        }
    }
    /// <summary>
    /// Fetches the panel widths of the fabric panels
    /// </summary>
    /// <param name="shape">the shape for which the panel widths need to be fetched</param>
    /// <returns>the panel widths of the fabric panels</returns>
    private object GetShadePanelInfo(IDrawableShape shape)
    {
        // Only a CompositeShape whose strategy is ShadeSwitchLegDrawingStrategy yields fabric
        // panel widths; every other shape gives null.
        if (shape is CompositeShape compositeShape && compositeShape.DrawingStrategy is ShadeSwitchLegDrawingStrategy shadeStrategy)
            return shadeStrategy.GetShadeFabricPanelsWidths();
        
            return null;
    }

    /// <summary>
    /// Gets the delete shape command parameters.
    /// </summary>
    /// <returns>The delete shape command parameters.</returns>
    /// <param name="shapes">Shapes.</param>
    public DeleteShapeCommandParameter GetDeleteShapeCommandParameters(List<IDrawableShape> shapes)
    {
        // parentMap records, per domain object Id, the first deletable shape seen for it, so later
        // shapes of the same object can merge their children into that shape's entry.
        Dictionary<int , IDrawableShape> parentMap = new Dictionary<int, IDrawableShape>();
        // Maps every deletable shape to the child shapes that the delete command receives along
        // with it.
        Dictionary<IDrawableShape, List<IDrawableShape>> shapesMap = new Dictionary<IDrawableShape, List<IDrawableShape>>();
        // Shapes without the Delete flag are dropped without notice; an empty or fully filtered
        // input gives a parameter with an empty map.
        IEnumerable<IDrawableShape> shapesToBeDeleted = shapes.Where(item => (item.SupportedFeatureType & SupportedFeatureType.Delete) == SupportedFeatureType.Delete);

        foreach (IDrawableShape shape in shapesToBeDeleted)
        {
            if(shape.ParentGraphicalItem is IGraphicalDomainObject)
            {
                // Shapes whose parent item is a graphical domain object are grouped by the Id of
                // the domain object behind it, which is cast to int.
                int parentId = (int)((IGraphicalDomainObject)shape.ParentGraphicalItem).GetAssociatedDomainObject().Id;
               
                IEnumerable<IDrawableShape> childShapes = GetChildShapes(shape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry)).Where(childShape => !((childShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild));

                // When two shapes A and B map to the same domain object Id 7, A's list gets the
                // children of both A and B, and B is added with an empty list; a shape listed
                // twice in the input would make the Add calls throw.
                if (parentMap.ContainsKey(parentId))
                {
                    shapesMap[parentMap[parentId]].AddRange(childShapes);
                    //storing areas with empty shapes list to be exluded later while sorting out shapes to be exluded
                    shapesMap.Add(shape,new List<IDrawableShape>());
                }
                else
                {
                    shapesMap.Add(shape, childShapes.ToList());
                    parentMap.Add(parentId, shape);
                }
            }
            else
            {
                // Shapes without a graphical domain parent keep every child inside them,
                // SelectableChild ones included, unlike the branch above.
                IEnumerable<IDrawableShape> childShapes = GetChildShapes(shape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry));
                shapesMap.Add(shape, childShapes.ToList());
            }
        }
        return new DeleteShapeCommandParameter(shapesMap);
    }

    /// <summary>
    /// Gets the shape command parameters.
    /// </summary>
    /// <returns>The shape command parameters.</returns>
    /// <param name="shapes">Shapes.</param>
    public ShapeCommandParameters GetShapeCommandParameters(IList<IDrawableShape> shapes)
    {
        return new ShapeCommandParameters(shapes);
    }
    /// <summary>
    /// Raises the quick zoom area query EventArgs
    /// </summary>
    /// <param name="rectangle">the area over which to zoom</param>
    /// <param name="zoomOperation">THe zoom in type</param>
    public void RaiseQuickZoomAreaChangeCommand(Rect rectangle, ZoomOperation zoomOperation)
    {
        // With no command bound, the zoom request is dropped without effect.
        if(QuickZoomAreaChangeCommand != null)
        {
            QuickZoomAreaCommandParameters commandParams = new QuickZoomAreaCommandParameters()
                {
                    Rectangle = rectangle,
                    ZoomOperation = zoomOperation
                };
            QuickZoomAreaChangeCommand.Execute(commandParams);
        }
    }

    /// <summary>
    /// Gets the shape update event args.
    /// </summary>
    /// <returns>The shape update event arguments.</returns>
    /// <param name="updatedShape">Updated shape.</param>
    /// <param name="canGang">If set to <c>true</c> can gang.</param>
    /// <param name="shapesToExclude"></param>
    private ShapeUpdateActionCommandParameter GetUpdateShapeCommandParameters(IDrawableShape updatedShape, bool canGang, List<IDrawableShape> shapesToExclude, Point clickPosition, ShapeUpdateType shapeUpdateType = ShapeUpdateType.None)
    {
        // Shapes with no parent item take the default case, whose parameter carries only the
        // shape.
        GraphicalItemType parentType = updatedShape.ParentGraphicalItem != null ? updatedShape.ParentGraphicalItem.GraphicalItemType : GraphicalItemType.None;

        switch (parentType)
        {
            case GraphicalItemType.Area:
                // Gathers all canvas shapes whose parent is an area, then keeps those assigned to
                // the same area domain object as the updated shape, so that every shape of that
                // area contributes its children.
                IEnumerable<IDrawableShape> allAreaShape = this.drawingLayerController.GetVisualCollection(LayerItemState.All).Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area);
                Area area = ((GraphicalArea)updatedShape.ParentGraphicalItem).AssociatedDomainObject;
                IEnumerable<IDrawableShape> groupSourceShapes = allAreaShape.Where(shape => area.AssignedGraphicalObjectReadOnlyCollection.Contains(shape.ParentGraphicalItem));
                List<IDrawableShape> groupSourceShapesChild = new List<IDrawableShape>();
                foreach (IDrawableShape shape in groupSourceShapes)
                    groupSourceShapesChild.AddRange(this.GetChildShapes(shape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry)).Where(selectedShape => !((selectedShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild)));

                // When the updated shape's data equals the drawing data of the area's default
                // assigned object, the command gets null in place of the shape, though the
                // gathered children are still passed.
                bool isDefaultShape = ((IShapeData)((IGraphicalObject)area.DefaultAssignedGraphicalObject).GetDrawingData()).IsValueEqualTo(updatedShape.GetShapeData());
                return new ShapeUpdateActionCommandParameter(isDefaultShape ? null : updatedShape, groupSourceShapesChild.ToList(), shapeUpdateType);

            // Equipment and misc items look up their parent at the click position and pass no gang
            // flag.
            case GraphicalItemType.EquipmentFrameBox:
            case GraphicalItemType.EquipmentController:
            case GraphicalItemType.EquipmentDimmer:
            case GraphicalItemType.Misc:
                IDrawableShape firstParentShapeShape = GetFirstParentShapeOnPoint(updatedShape, shapesToExclude, clickPosition);
                return new ShapeUpdateActionCommandParameter(updatedShape, firstParentShapeShape);

            // Control stations and collection containers use the same click-based lookup but also
            // pass canGang.
            case GraphicalItemType.ControlStation:
            case GraphicalItemType.CollectionContainer:
                firstParentShapeShape = GetFirstParentShapeOnPoint(updatedShape, shapesToExclude, clickPosition);
                return new ShapeUpdateActionCommandParameter(updatedShape, firstParentShapeShape, canGang);

            // Shades look up their parent at their own centroid rather than at the click position.
            case GraphicalItemType.ShadeSwitchLeg:
                firstParentShapeShape = GetFirstParentShapeOnPoint(updatedShape, shapesToExclude, updatedShape.GetCentroid());
                return new ShapeUpdateActionCommandParameter(updatedShape, firstParentShapeShape, canGang);
            default:
                return new ShapeUpdateActionCommandParameter(updatedShape);
        }

    }

    /// <summary>
    /// Gets the update shape command parameters when multiple shape gets movedd.
    /// </summary>
    /// <param name="shapes">the shapes that gets moved</param>
    /// <param name="parentDeviceContainerShape">the device container shape on which the shape gets moved</param>
    /// <param name="canGang">the canGang property of the shapes</param>
    /// <returns>the shape update command parameters for the given shapes</returns>
    private ShapeUpdateActionCommandParameter GetUpdateShapeCommandParameters(List<IDrawableShape> shapes, IDrawableShape parentDeviceContainerShape, bool canGang)
    {
        // The update type stays DropOnArea unless a device container with a parent item was
        // supplied.
        ShapeUpdateType updateType = ShapeUpdateType.DropOnArea;

        Dictionary<int, IEnumerable<IDrawableShape>> parentMap = new Dictionary<int, IEnumerable<IDrawableShape>>();

        if(parentDeviceContainerShape != null && parentDeviceContainerShape.ParentGraphicalItem != null)
        {
            updateType = ShapeUpdateType.DropOnDeviceContainer;
            // On a device container, every shape that needs a domain object goes under the
            // container item's Id, and shapes that can exist without one are left out.
            parentMap.Add((int)parentDeviceContainerShape.ParentGraphicalItem.Id, shapes.Where(shape => !shape.CanExistWithoutDomainObject).ToList());
        }
        else
        {
            // The mouse position is read once, so every moved shape is tested against the same
            // point, and the moved shapes themselves are excluded from the device container and
            // ganged container hit tests.
            Point clickPosition = ServiceLocator.Instance.GetMouseOperationService().GetPosition(this);

            Dictionary<int, int> parentIdMap = new Dictionary<int, int>(); 
            // Shapes are grouped by the parent found for each of them; a null key means no parent
            // was found.
            foreach (IGrouping<IDrawableShape, IDrawableShape> group in shapes.GroupBy(shape => this.GetFirstParentShapeOnPoint(shape, shapes, clickPosition)))
            {
                // Shapes that can exist without a domain object are left out of each group's list,
                // so a group may end up empty.
                IList<IDrawableShape> groupShapes = group.Where(shape => !shape.CanExistWithoutDomainObject).ToList();

                if (group.Key != null)
                {
                    int parentId = (int)group.Key.ParentGraphicalItem.Id;
                    // Several shapes can draw one area; groups whose parents share an area domain
                    // object Id are merged under the first parent item Id seen, so with area 12
                    // drawn by items 40 and 41, shapes dropped on either end up under key 40.
                    if(group.Key.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                    {
                        int areaDOId = (int) ((GraphicalArea)group.Key.ParentGraphicalItem).AssociatedDomainObject.Id;

                        if(parentIdMap.ContainsKey(areaDOId))
                            ((List<IDrawableShape>)parentMap[parentIdMap[areaDOId]]).AddRange(groupShapes);
                        else
                        {
                            parentMap.Add(parentId, groupShapes);
                            parentIdMap.Add(areaDOId, parentId);
                        }
                    }
                    else
                    {
                        parentMap.Add(parentId, groupShapes);
                    }
                }
                else
                {
                    //-1 parent identifies that the shape is added in none
                    parentMap.Add(-1, groupShapes);
                }
            }
        }
        // Keys in the map are parent item Ids, with -1 marking shapes dropped outside any parent.
        return new ShapeUpdateActionCommandParameter(parentMap, canGang, updateType);
    }

    /// <summary>
    /// Gets parent shape on which given shape is dropped
    /// </summary>
    /// <param name="shape">shape which is dropped</param>
    /// <param name="clickPosition">position of cursor at time of drop</param>
    /// <returns>drop shape</returns>
    private IDrawableShape GetFirstParentShapeOnPoint(IDrawableShape shape, IEnumerable<IDrawableShape> shapesToExclude, Point clickPosition)
    {
        // A device container under the click point wins first, ignoring the excluded shapes.
        IDrawableShape firstParentShapeShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(this, clickPosition ,SupportedFeatureType.DeviceContainer, shapesToExclude) as IDrawableShape;

        if (firstParentShapeShape == null)
        {
            // The fallback tests the shape's own containment point rather than the click point,
            // and excludes no shapes.
            firstParentShapeShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(this, shape.GetShapePointFor(ShapePointTypes.Containment), SupportedFeatureType.Container) as IDrawableShape;

            // For control stations, a ganged container under the click point replaces the
            // container found above; if none is found, that container is kept.
            if (shape.ParentGraphicalItem is GraphicalControlStation)
            {
                IDrawableShape firstGangedContainerShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(this, clickPosition, SupportedFeatureType.GangedContainer, shapesToExclude) as IDrawableShape;
                firstParentShapeShape = firstGangedContainerShape ?? firstParentShapeShape;
            }
        }
        return firstParentShapeShape;
    }

    /// <summary>
    /// Returns shapes flagged Child whose centroid lies inside the geometry, dropping results that
    /// are not IDrawableShape; the area add, delete and area update builders each filter further
    /// for SelectableChild.
    /// </summary>
    private IEnumerable<IDrawableShape> GetChildShapes(Geometry geometry)
    {
        return DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(this, geometry, SupportedFeatureType.Child, GeometryIntersectionType.ContainCentroid).OfType<IDrawableShape>();
    }
}
