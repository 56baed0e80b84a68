/*
 * Implements a stamping tool that places copies of the clipboard items on a drawing canvas. The
 * first canvas state change after the tool is entered builds a translucent composite preview from
 * those items. The preview also gets copies of committed connection lines whose two ends are both
 * on the clipboard, and the system cursor is moved to its centre. Mouse moves shift the preview by
 * the cursor delta, snapping through the shared snapping utility singleton when it has a source,
 * and add the preview to the canvas or remove it depending on whether it fits. A single click
 * groups each non-connection shape by the area it lands in and raises one paste command. The
 * preview, its rendered flag and the snapping source are state shared across these handlers, and
 * Exit clears them.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Tool handler whose fields persist between events: CreateGhostImage fills them,
    /// HandleMouseMove and HandleMouseClick read them, and Exit resets them.
    /// </summary>
    class StampHandler : ShapeHandlerBase
    {
        #region Data Members
        /// <summary>
        /// Point the preview was last moved to. Each move shifts the preview by the difference
        /// between the new cursor position and this point, so CreateGhostImage seeds it with the
        /// preview's centre.
        /// </summary>
        private Point lastKnownPositionOfStamp;
        /// <summary>
        /// True only between RenderGhostImage and DeleteGhostImage. Clicks are ignored while it is
        /// false, and a move re-renders the preview when it is false and the preview fits.
        /// </summary>
        private bool isGhostImageRenederedOnCanvas;
        /// <summary>
        /// Stays null until CreateGhostImage finds copyable clipboard items, and is set back to
        /// null in Exit; HandleMouseMove does nothing while it is null.
        /// </summary>
        private CompositeShape ghostImage;
        /// <summary>
        /// Offset between the snapping source and the preview centre, computed once in
        /// CreateGhostImage outside test mode and passed to SnapObjectOnMove on every move.
        /// </summary>
        private Point mouseOffset;
        #endregion Data Members
        /// <summary>
        /// Shown by RenderGhostImage while the preview is on the canvas; DeleteGhostImage resets
        /// the canvas cursor to null.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                return Cursors.SizeAll;
            }
        }

        /// <summary>
        /// Pastes only on a single click with the preview rendered. Later clicks of a double click
        /// carry a ClickCount above one and are ignored.
        /// </summary>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1 && this.isGhostImageRenederedOnCanvas)
            {
                Dictionary<ProjectDomainObjectBase, List<PasteGraphicalObjectParameter>> areaGroupedObjectToPaste = new Dictionary<ProjectDomainObjectBase, List<PasteGraphicalObjectParameter>>();

                // The sheet owning this canvas is needed only for the warehouse area fallback
                // below.
                GraphicalSheet activeSheet = GraphicalSheet.Fetch((uint)FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(canvas));
                // Maps each pasted area's graphical object to the existing objects lying under its
                // footprint; GetShapesToMoveInArea fills it and CreatePasteParameters reads it.
                Dictionary<GraphicalObjectBase, List<GraphicalObjectBase>> gdoToShapeMapping = new Dictionary<GraphicalObjectBase, List<GraphicalObjectBase>>();

                // The whole paste is abandoned if any area shape in the preview overlaps, and the
                // preview stays in place. All returns true for a preview without area shapes, so
                // such a preview always passes.
                if (!this.ghostImage.ChildShapes.ToList().OfType<AreaShape>().All((shape) =>
                {
                    return !DrawingUtilityFactory.GetDrawingUtility.IsOverlapping(canvas, shape, null);
                }))
                {
                    return;
                }

                // Order matters: the ancestor check below only finds an area that an earlier shape
                // in this loop has already made a key.
                foreach (IDrawableShape shape in this.ghostImage.ChildShapes)
                {
                    // paste shapes in same area.  Areashape which is dropped outside existing area needs to be handle seperately
                    if (!(shape is ConnectionShape))
                    {
                        ProjectDomainObjectBase targetArea = null;
                        // The target is found by hit-testing the shape's centroid against
                        // container shapes. A chair whose centroid falls inside an existing area's
                        // outline is pasted into that area.
                        IDrawableShape shapeOnMouseDrop = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, shape.GetCentroid(), SupportedFeatureType.Container) as IDrawableShape;
                        if (shapeOnMouseDrop != null)
                        {
                            targetArea = ((IGraphicalDomainObject)shapeOnMouseDrop.ParentGraphicalItem).GetAssociatedDomainObject() as Area;
                        }
                      
                        // Nothing is under the centroid and the shape is itself an area, so the
                        // copied area's own domain object becomes the key.
                        if (targetArea == null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                        {
                            targetArea = targetArea ?? (((IGraphicalDomainObject)shape.ParentGraphicalItem).GetAssociatedDomainObject() as Area);
                        }

                        // A non-area shape dropped outside every container reuses its original
                        // ancestor area only if that area is already a key. For example, with area
                        // A processed before an item that belongs to A, the item joins A's group
                        // instead of the warehouse.
                        if (targetArea == null && shape.ParentGraphicalItem.GraphicalItemType != GraphicalItemType.Area)
                        {
                            IGraphicalDomainObject gdo = shape.ParentGraphicalItem as IGraphicalDomainObject;
                            if (gdo != null)
                            {
                                ProjectDomainObjectBase areaForShape = (ProjectDomainObjectBase)((DomainObjectBase)gdo.GetAssociatedDomainObject()).GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area);
                                if (areaGroupedObjectToPaste.ContainsKey(areaForShape))
                                {
                                    targetArea = areaForShape;
                                }
                            }
                        }
                        // Last fallback, so every non-connection shape ends up under some key.
                        targetArea = targetArea ?? activeSheet.GetWarehouseArea();
                        this.GroupObjectsToCopyBasedOnArea(areaGroupedObjectToPaste, shape, targetArea);

                        // Connection shapes of the preview are neither grouped nor hit-tested
                        // here.
                        this.GetShapesToMoveInArea(canvas, shape, gdoToShapeMapping);
                    }
                }

                List<PasteActionCommandParameter> parameters = CreatePasteParameters(areaGroupedObjectToPaste, gdoToShapeMapping);

                // All groups go out together through a single canvas call.
                canvas.RaisePasteShapeCommand(parameters);
            }
        }

        /// <summary>
        /// Creates the list the first time a key is seen, then adds a parameter that pairs the
        /// original graphical item with a clone of the preview shape's data. That data already
        /// carries the position reached by the mouse moves.
        /// </summary>
        private void GroupObjectsToCopyBasedOnArea(Dictionary<ProjectDomainObjectBase, List<PasteGraphicalObjectParameter>> areaGroupedObjectToPaste, IDrawableShape shape, ProjectDomainObjectBase targetArea)
        {
            if (!areaGroupedObjectToPaste.ContainsKey(targetArea))
            {
                areaGroupedObjectToPaste[targetArea] = new List<PasteGraphicalObjectParameter>();
            }

            if (shape.ParentGraphicalItem is IGraphicalDomainObject)
            {
                IShapeData shapedata = shape.GetShapeData().Clone();

                areaGroupedObjectToPaste[targetArea].Add(new PasteGraphicalObjectParameter(shape.ParentGraphicalItem, shapedata));
            }
            else
            {
                areaGroupedObjectToPaste[targetArea].Add(new PasteGraphicalObjectParameter(shape.ParentGraphicalItem, shape.GetShapeData().Clone()));
            }
        }

        /// <summary>
        /// Acts only on area shapes. It collects canvas shapes whose centroid lies in the area's
        /// complete geometry, then stores their parent items under the area's graphical object.
        /// Dictionary.Add throws if the same area item is processed twice.
        /// </summary>
        private void GetShapesToMoveInArea(DrawingCanvas canvas, IDrawableShape shape, Dictionary<GraphicalObjectBase, List<GraphicalObjectBase>> gdoToShapeMapping)
        {
            if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
            {
                AreaShape areaShape = shape as AreaShape;
                var areaShapes = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, areaShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry), SupportedFeatureType.Child, GeometryIntersectionType.ContainCentroid).OfType<IDrawableShape>();
                var hitTestShapes = areaShapes.Where<IDrawableShape>((childShape) =>
                {
                    // Keeps domain-backed shapes that do not have the full SelectableChild flag
                    // set.
                    return childShape.ParentGraphicalItem is GraphicalDomainObjectBase && (childShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) != SupportedFeatureType.SelectableChild;
                }).ToList();
              
                // The preview's own shapes are on the canvas and inside the area's geometry, so
                // they are removed to keep the area from claiming its own copies.
                this.ghostImage.ChildShapes.ForEach((ghostImageShape) =>
                {
                    if (hitTestShapes.Contains(ghostImageShape))
                    {
                        hitTestShapes.Remove(ghostImageShape);
                    }
                });

                gdoToShapeMapping.Add(shape.ParentGraphicalItem, hitTestShapes.Select<IDrawableShape, GraphicalObjectBase>((shap) =>
                {
                    return shap.ParentGraphicalItem;
                }).ToList());
            }
        }

        /// <summary>
        /// For each target area, a group holding any area object yields one
        /// PasteAreaActionCommandParameter. It is built from the group's first object, and the
        /// group's later objects are appended to its ObjectsToPaste. The list of shapes under the
        /// area is attached only when that first object is the area itself. Example: key W with
        /// [area A, chair C] gives one parameter for A carrying A's mapped shapes, with C appended.
        /// Any other group becomes one plain PasteActionCommandParameter holding its whole list.
        /// </summary>
        private static List<PasteActionCommandParameter> CreatePasteParameters(Dictionary<ProjectDomainObjectBase, List<PasteGraphicalObjectParameter>> areaGroupedObjectToPaste, Dictionary<GraphicalObjectBase, List<GraphicalObjectBase>> gdoToShapeMapping)
        {
            List<PasteActionCommandParameter> parameters = new List<PasteActionCommandParameter>();

            foreach (var item in areaGroupedObjectToPaste)
            {
                if (item.Value.Any((copiedData) =>
                {
                    return copiedData.GraphicalObjectToPaste.GraphicalItemType == GraphicalItemType.Area;
                }))
                {
                    // copying area and all the shapes inside it 
                    foreach (PasteGraphicalObjectParameter pasteParam in item.Value)
                    {
                        // Non-area objects, and areas without a mapping, get an empty list.
                        List<GraphicalObjectBase> gdoTransistentToPaste = new List<GraphicalObjectBase>();
                        if (pasteParam.GraphicalObjectToPaste.GraphicalItemType == GraphicalItemType.Area && gdoToShapeMapping.ContainsKey(pasteParam.GraphicalObjectToPaste))
                        {
                            gdoTransistentToPaste = gdoToShapeMapping[pasteParam.GraphicalObjectToPaste];
                        }

                        // Each dictionary key is distinct, so a reference match can only be a
                        // parameter created earlier for this same group.
                        if (parameters.Any((param) =>
                        {
                            return ReferenceEquals(param.TargetArea, item.Key);
                        }))
                        {
                            PasteActionCommandParameter parametersToAdd = parameters.FirstOrDefault((param) =>
                            {
                                return ReferenceEquals(param.TargetArea, item.Key);
                            });

                            parametersToAdd.ObjectsToPaste.Add(pasteParam);
                        }
                        else
                        {
                            parameters.Add(new PasteAreaActionCommandParameter(pasteParam, item.Key, gdoTransistentToPaste));
                        }
                    }
                }
                else
                {
                    parameters.Add(new PasteActionCommandParameter(item.Value, item.Key));
                }
            }

            return parameters;
        }

        /// <summary>
        /// Nothing happens without a preview or when the cursor is outside the canvas. Otherwise
        /// the cursor may be snapped first, and the preview is shifted by the delta from the last
        /// position. Rotation transforms are then re-applied and the intersect regions of area
        /// shapes redrawn, which gives overlap feedback before a click.
        /// </summary>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            var cursorPosition = e.GetPosition(canvas);

            if (this.ghostImage != null && canvas.IsPointWithinCanvas(cursorPosition))
            {
                if (Singleton<SnappingUtility>.Instance.SnappingSource != null)
                {
                    cursorPosition = canvas.SnapObjectOnMove(Singleton<SnappingUtility>.Instance.SnappingSource, cursorPosition, this.mouseOffset);
                }

                HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { this.ghostImage }, cursorPosition, this.lastKnownPositionOfStamp);
                var shapesToBeStamped = this.ghostImage.ChildShapes.ToList();
                shapesToBeStamped.ForEach((shape) =>
                {
                    DrawingUtilityFactory.GetDrawingUtility.SetRotationTranformOnShape(shape);
                });
                shapesToBeStamped.OfType<AreaShape>().ForEach(
                    (shape) =>
                    {
                        DrawingUtilityFactory.GetDrawingUtility.DrawIntersectRegions(canvas, shape);
                    });

                // Stored after snapping, so the next delta is measured from the snapped position.
                this.lastKnownPositionOfStamp = cursorPosition;

                // The position is updated even when the preview is removed here, so it keeps
                // following the mouse and is re-rendered once it fits inside the canvas again.
                if (!IsGhostImageWithinCanvas(canvas))
                {
                    DeleteGhostImage(canvas);
                }
                else if (!this.isGhostImageRenederedOnCanvas)
                {
                    RenderGhostImage(canvas);
                }
            }
        }

        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // Shift+F10 and the Apps key are the Windows keyboard shortcuts for a context menu.
            // WPF reports F10 through SystemKey, and marking both handled suppresses that menu
            // while stamping.
            if ((e.SystemKey == Key.F10 && Keyboard.Modifiers == ModifierKeys.Shift) || (e.Key == Key.Apps))
            {
                e.Handled = true;
            }

            if (e.Key == Key.Escape)
            {
                // Escape counts as handled only if callout popups were removed; otherwise it
                // continues to other handlers.
                e.Handled = canvas.RemoveAllCallOutPopup();
            }
        }
                
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // Handling the right-button release keeps it from reaching further handlers while the
            // tool is active.
            if (e.ChangedButton == MouseButton.Right)
            {
                e.Handled = true;
            }
        }

        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            // The preview is removed on leave and re-rendered by HandleMouseMove once the mouse
            // returns and the preview fits.
            DeleteGhostImage(canvas);
        }

        /// <summary>
        /// Runs only for a visible canvas, or in test mode. The snapping source is saved before
        /// base.Enter and restored after it, so the source chosen before entering reaches
        /// SetSnappingSource whatever base.Enter does to it.
        /// </summary>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (canvas != null)
            {
                if (canvas.IsVisible || UtilityFunctions.IsInTestMode)
                {
                    IDrawableShape lastSnappingSource = Singleton<SnappingUtility>.Instance.SnappingSource;
                    base.Enter(canvas, isSelectionClearRequired);
                    Singleton<SnappingUtility>.Instance.SnappingSource = lastSnappingSource;

                    //This will bring highlighter layer context menu level
                    canvas.BringLayerToTop(LayerType.ContextMenu, null);
                }
            }
        }

        public override void Exit(DrawingCanvas canvas)
        {
            // Clearing the snapping source lets the next stamp session pick its source afresh.
            DeleteGhostImage(canvas);
            this.ghostImage?.Dispose();
            this.ghostImage = null;
            Singleton<SnappingUtility>.Instance.SnappingSource = null;
        }

        /// <summary>
        /// Builds the preview lazily on the first canvas state change after entering. Later scale
        /// or opacity changes leave an existing preview as it is.
        /// </summary>
        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas = null)
        {
            base.HandleCanvasStateChange(scaleLevel, opacity, canvas);

            if (this.ghostImage == null)
            {
                CreateGhostImage(canvas);
            }
        }

        /// <summary>
        /// A floor change does not move or rebuild the preview.
        /// </summary>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            /// Do nothing
        }

        #region Ghost Image Handlng
        /// <summary>
        /// Walks the clipboard, clones each item's drawing data and creates ghost-type shapes with
        /// grouping engines. The method returns at the first item whose type cannot be copied, so
        /// the preview stays null and nothing can be stamped.
        /// </summary>
        private void CreateGhostImage(DrawingCanvas canvas)
        {
            List<IDrawableShape> shapesToStamped = new List<IDrawableShape>();
            Dictionary<GraphicalObjectBase, IDrawableShape> graphicalObjectToGhostShapeMapping = new Dictionary<GraphicalObjectBase, IDrawableShape>();
            foreach (GraphicalObjectBase gdo in Singleton<Clipboard>.Instance.ClipboardData)
            {
                IShapeData gdata;
                if (gdo.GraphicalItemType.CanCopy())
                {
                    gdata = (((IGraphicalObject)gdo).GetDrawingData() as IShapeData).Clone();
                }
                else
                {
                    return;
                }
                IDrawableShape drawableShape = DrawingShapeCreator.CreateShapeFromGraphicalObject(gdo, gdata, DrawingType.DrawingForGhostImage);
                // Positive group ids are shifted by the canvas hash code before fetching the
                // engine, so shapes of one group share an engine for this canvas: id 3 with hash
                // 1000 uses engine 1003. Ids of zero or below are used unchanged.
                int id = drawableShape.GetGroupId();
                if (id > 0)
                {
                    id += canvas.GetHashCode();
                }
                drawableShape.SetGroupingEngine(canvas.GroupingEngineFactory.GetGroupingEngine(id));
                shapesToStamped.Add(drawableShape);
                graphicalObjectToGhostShapeMapping.Add(gdo, drawableShape);
            }

            if (shapesToStamped.Any())
            {
                IList<IDrawableShape> connectionLines = GetGhostConnectionLines(canvas, graphicalObjectToGhostShapeMapping);
                // Connection lines go to the start of the child list, ahead of the shapes they
                // join.
                shapesToStamped.InsertRange(0, connectionLines);

                this.ghostImage = new CompositeShape(null, shapesToStamped, new SinglePointData(), UIElementShapeType.Unknown);
                DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(this.ghostImage);
                // RenderGhostImage runs before the bounds are measured, so the rotation transforms
                // it applies are in place when transformed bounds are read.
                RenderGhostImage(canvas);

                var ghostImageBounds = GetActualBoundsOfGhostImage();

                // An invisible rectangle spanning all constituent shapes becomes the composite's
                // own shape: zero line width and a transparent border.
                Rectangle rectangle = new Rectangle(ghostImageBounds);
                rectangle.LineWidth = 0;
                rectangle.BorderColor = Colors.Transparent;
                DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(rectangle);
                this.ghostImage.Shape = rectangle;
               
                // The preview centre is the starting point for the move deltas.
                lastKnownPositionOfStamp = ghostImageBounds.CenterPoint;

                SetSnappingSource(shapesToStamped);

                // Test mode skips moving the real cursor, so mouseOffset is also left unset there.
                // Elsewhere the screen point is truncated to whole pixels.
                if (!UtilityFunctions.IsInTestMode)
                {
                    Point ptOnScreen = canvas.PointToScreen(ghostImageBounds.CenterPoint);
                    // set cursor to the centroid of the ghost image
                    UtilityFunctions.SetCursorPos((int)ptOnScreen.X, (int)ptOnScreen.Y);

                    if (Singleton<SnappingUtility>.Instance.SnappingSource != null)
                    {
                        this.mouseOffset = Singleton<SnappingUtility>.Instance.GetPointOffset(Singleton<SnappingUtility>.Instance.SnappingSource, ghostImageBounds.CenterPoint);
                    }
                }
            }
        }

        /// <summary>
        /// gets the actual extents of the ghost image. cant rely only on the stored rectangle as there are cases where consittuent shapes will be outside the main rectangle
        /// this function currently ignores connection shapes
        /// </summary>
        /// <returns></returns>
        private RectangleData GetActualBoundsOfGhostImage()
        {
            // Starts from the largest and smallest doubles so the first shape's bounds replace
            // them. If the preview holds only connection shapes, these sentinel values are
            // returned unchanged. Example: bounds (0,0)-(10,5) and (8,2)-(20,30) give left 0, top
            // 0, right 20, bottom 30.
            RectangleData extents = new RectangleData(double.MaxValue, double.MaxValue, double.MinValue, double.MinValue);
            foreach (IDrawableShape shape in this.ghostImage.ChildShapes)
            {
                if (!(shape is ConnectionShape))
                {
                    var transformedBounds = DrawingUtilityFactory.GetDrawingUtility.GetTransformedBounds(shape);
                    Point topLeft = new Point(transformedBounds.Left, transformedBounds.Top);
                    Point bottomRight = new Point(transformedBounds.Right, transformedBounds.Bottom);
                    // if we find a point below the current bottom replace it with that point
                    if (bottomRight.Y > extents.Bottom)
                    {
                        extents.Bottom = bottomRight.Y;
                    }

                    // if we find a point above the current top replace it with that points
                    if (topLeft.Y < extents.Top)
                    {
                        extents.Top = topLeft.Y;
                    }

                    // if we find a point more left than the current left replace it with that points
                    if (topLeft.X < extents.Left)
                    {
                        extents.Left = topLeft.X;
                    }

                    // if we find a point more right than the current right replace it with that points
                    if (bottomRight.X > extents.Right)
                    {
                        extents.Right = bottomRight.X;
                    }
                }
            }

            return extents;
        }

        /// <summary>
        /// For each copied item that has a composite on the canvas, it takes the committed
        /// connections leaving that item whose destination supports Copy and is also on the
        /// clipboard. It rebuilds each from its owner connection and rewires both ends to the ghost
        /// shapes. A T-tap whose branch destination is copied gets a new ghost tap at a placeholder
        /// point plus a branch line to that destination. Example: clipboard A, B, C with line A→B
        /// tapped toward C yields line A'→B' carrying a tap whose line ends at C'.
        /// </summary>
        private IList<IDrawableShape> GetGhostConnectionLines(DrawingCanvas canvas, Dictionary<GraphicalObjectBase, IDrawableShape> graphicalObjectToGhostShapeMapping)
        {
            IList<IDrawableShape> terminationLines = new List<IDrawableShape>();
            ConnectionShape ghostConnectShape = null;
            foreach (var originalData in graphicalObjectToGhostShapeMapping)
            {
                // get the original shape
                IDrawableShape gdoToCopyShape = canvas.GetCompositeShape(originalData.Key);
                IDrawableShape ghostShape = originalData.Value;
                if (gdoToCopyShape != null)
                {
                    foreach (ConnectionShape connShape in canvas.GetConnectionShapesWithGivenSource(gdoToCopyShape).Where((connShape) => { return connShape.IsCommited; }))
                    {
                        // Both the copy flag and clipboard membership are needed, so lines to
                        // items left behind are not previewed.
                        if ((connShape.ConnectionDestination.SupportedFeatureType & SupportedFeatureType.Copy) == SupportedFeatureType.Copy &&
                            graphicalObjectToGhostShapeMapping.ContainsKey(connShape.ConnectionDestination.ParentGraphicalItem))
                        {
                            IDrawableShape destinationShape = graphicalObjectToGhostShapeMapping[connShape.ConnectionDestination.ParentGraphicalItem];
                            ghostConnectShape = DrawingShapeCreator.GetConnectionShape(connShape.GetOwnerConnection());
                            if (ghostConnectShape != null)
                            {
                                ghostConnectShape.ConnectionSource = ghostShape;
                                ghostConnectShape.ConnectionDestination = destinationShape;

                                if (connShape.ChildTTapShapes.Count > 0)
                                {
                                    foreach (TTapShape connTtap in connShape.ChildTTapShapes)
                                    {
                                        ConnectionShape tapConnShape = (ConnectionShape)connTtap.ConnectedShape;
                                        if (graphicalObjectToGhostShapeMapping.ContainsKey(tapConnShape.ConnectionDestination.ParentGraphicalItem))
                                        {
                                            var tapShapeConnectionLine = DrawingShapeCreator.GetConnectionShape(tapConnShape.GetOwnerConnection());
                                            if (tapShapeConnectionLine == null)
                                            {
                                                continue;
                                            }
                                            TTapShape ghostTTap = (TTapShape) DrawingShapeCreator.CreateShapeForGraphicalTTap(new SinglePointData());
                                            ghostTTap.ConnectedShape = tapShapeConnectionLine;
                                            // dont generate terminations for tap shapes
                                            ghostConnectShape.AddChildTTapShape(ghostTTap, false);
                                            ghostTTap.UpdateStyle();
                                            tapShapeConnectionLine.ConnectionSource = ghostTTap;
                                            tapShapeConnectionLine.ConnectionDestination = graphicalObjectToGhostShapeMapping[tapConnShape.ConnectionDestination.ParentGraphicalItem];
                                        }
                                    }
                                }

                                // Only main lines are returned; branch lines are reachable through
                                // the taps added to them.
                                terminationLines.Add(ghostConnectShape);
                            }
                        }
                    }
                }
            }

            return terminationLines;
        }

        /// <summary>
        /// Four steps, in order. A disposed source is dropped, and an existing source is swapped
        /// for the preview shape with the same parent item, which is null if none matches. A source
        /// lacking the Copy feature is then dropped, and a missing source falls back to the first
        /// shape valid for snapping. If none qualifies the source stays null and moves do not snap.
        /// </summary>
        private void SetSnappingSource(IEnumerable<IDrawableShape> shapesToBeStamped)
        {
            // snapping dependnecies
            if (Singleton<SnappingUtility>.Instance.SnappingSource != null && Singleton<SnappingUtility>.Instance.SnappingSource.IsDisposed)
            {
                Singleton<SnappingUtility>.Instance.SnappingSource = null;
            }

            if (Singleton<SnappingUtility>.Instance.SnappingSource != null && Singleton<SnappingUtility>.Instance.SnappingSource.ParentGraphicalItem != null)
            {
                Singleton<SnappingUtility>.Instance.SnappingSource = shapesToBeStamped.FirstOrDefault((shape) =>
                {
                    return Singleton<SnappingUtility>.Instance.SnappingSource.ParentGraphicalItem.Equals(shape.ParentGraphicalItem);
                });
            }

            if (Singleton<SnappingUtility>.Instance.SnappingSource != null && (Singleton<SnappingUtility>.Instance.SnappingSource.SupportedFeatureType & SupportedFeatureType.Copy) == 0)
            {
                Singleton<SnappingUtility>.Instance.SnappingSource = null;
            }

            if (Singleton<SnappingUtility>.Instance.SnappingSource == null)
            {
                Singleton<SnappingUtility>.Instance.SnappingSource = shapesToBeStamped.FirstOrDefault((shape) =>
                {
                    return Singleton<SnappingUtility>.Instance.IsValidForSnap(shape);
                });
            }
        }

        /// <summary>
        /// Resets the cursor and the rendered flag and clears snapping indicators, so a later move
        /// can render the preview again.
        /// </summary>
        private void DeleteGhostImage(DrawingCanvas canvas)
        {
            if (this.ghostImage != null)
            {
                this.ghostImage.RemoveFromCanvas();
            }
            canvas.SetCursor(null);
            this.isGhostImageRenederedOnCanvas = false;
            canvas.ClearSnapping();
        }

        /// <summary>
        /// Child composites are marked for recreation before the preview is added, so they are
        /// rebuilt when it is drawn again after a removal.
        /// </summary>
        private void RenderGhostImage(DrawingCanvas canvas)
        {

            foreach (IDrawableShape shape in this.ghostImage.ChildShapes)
            {
                if (shape is CompositeShape)
                {
                    ((CompositeShape)shape).IsChildShapeRecreationRequired = true;
                }
            }
            canvas.AddShape(this.ghostImage);
            this.ghostImage.RefreshDrawing();
            this.ghostImage.ChildShapes.ToList().ForEach(
                (shape) =>
                {
                    DrawingUtilityFactory.GetDrawingUtility.SetRotationTranformOnShape(shape);
                });
            // Switches to the SizeAll cursor only once the preview is actually on the canvas.
            canvas.SetCursor(Cursor);
            this.isGhostImageRenederedOnCanvas = true;
        }

        /// <summary>
        /// The fit test decides in HandleMouseMove whether the preview is removed or re-rendered.
        /// </summary>
        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, this.ghostImage);
        }
        #endregion Ghost Image Handlng
    }
}
