/*
 * Builds a composite floor-plan item from a switch-leg shape and, when a fixture controller is
 * known, a controller device shape plus optional external-controller and sensor indicator icons,
 * all held as direct children of the outer rectangle. Children are built lazily inside
 * RefreshDrawing. When the shape is flagged for recreation, every child is cleared and rebuilt,
 * either from the constructor's arguments or from the parent fixture assignment or switch-leg
 * group, and the outer rectangle is then resized to enclose them all. Snapping bounds, snapping
 * geometry and shape points come from the inner switch leg. On the canvas, a LayerState
 * subscription on the zone layer swaps the controller icon, and transform updates go to the
 * connection lines attached to the parent's composite shape.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ContentAlignment = System.Drawing.ContentAlignment;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// Each instance creates its child shapes and disposes the switch-leg and device shapes itself;
    /// the four child fields are reset together whenever the children are rebuilt.
    /// </summary>
    public class SwitchLegDeviceCompositeDrawingStrategy : DrawingStrategyBase
    {
        #region Constructors / attributes

        /// <summary>
        /// Passes null as the base's first argument. The values kept here are used only when
        /// children are first built without a parent item, so nothing exists to draw until
        /// RefreshDrawing runs.
        /// </summary>
        public SwitchLegDeviceCompositeDrawingStrategy(SwitchlegDrawingType switchlegDrawingType, string fixtureName,
            Dictionary<ProjectDomainObjectBase, CanvasImage> interfaceImages, DrawingType drawingType = DrawingType.DrawingOnCanvas)
            : base(null, drawingType)
        {
            this.switchlegDrawingType = switchlegDrawingType;
            this.fixtureName = fixtureName;
            this.interfaceImages = interfaceImages;
            // Every later branch on report, canvas or ghost-image drawing reads this value.
            this.drawingType = drawingType;
        }

        /// <summary>
        /// Used when a controller model is known without a parent graphical item. That model makes
        /// CreateChildShapesWhenGraphicalItemNotSet add a device shape and any indicator icons.
        /// </summary>
        public SwitchLegDeviceCompositeDrawingStrategy(SwitchlegDrawingType switchlegDrawingType, string fixtureName,
            Dictionary<ProjectDomainObjectBase, CanvasImage> interfaceImages, ModelInfo fixtureControllerModelInfo, DrawingType drawingType)
            : this(switchlegDrawingType, fixtureName, interfaceImages, drawingType)
        {
            this.fixtureControllerModelInfo = fixtureControllerModelInfo;
        }
        #endregion

        #region Private members

        /// <summary>
        /// Picks the layer set whose zone layer state is consulted: the report layers when drawing
        /// for a report, and the floor-plan layers otherwise, including for ghost images. Each read
        /// also overwrites the cached field.
        /// </summary>
        private LayerControlerType LayerControllerType
        {
            get
            {
                if (drawingType == DrawingType.DrawingForReport)
                {
                    layerControllerType = LayerControlerType.Report;
                }
                else
                {
                    layerControllerType = LayerControlerType.FloorPlan;
                }
                return layerControllerType;
            }
        }

        /// <summary>
        /// Override default implementation to use custom drawing strategy for Inner switchleg.
        /// </summary>
        public override IDrawableShape CreateChildShape(GraphicalObjectBase graphicalItem, IDrawingData drawingData, DrawingType drawingType)
        {
            // Enclosures become a full device shape built by CreateDeviceShape; every other item
            // goes to the base factory. Because device placement reads the fixture name shape,
            // switchLegShape must already exist before an enclosure comes through here.
            IDrawableShape shape = null;
            GraphicalEnclosure enclosure = graphicalItem as GraphicalEnclosure;
            if (enclosure != null)
            {
                shape = CreateDeviceShape(enclosure);
            }
            else
            {
                shape = base.CreateChildShape(graphicalItem, drawingData, drawingType);
            }
            return shape;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Refreshes current drawing.
        /// </summary>
        public override void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush)
        {
            //Recreate device shape if required to get new device model
            RecreateChildShapesIfRequired();

            //Update rectangle bounds depending upon child shapes
            UpdateOuterRectangleCoordinatesWithChildShape();

            //Update switchleg shape position as inntial drawing position
            UpdateShapePositionForSinglePointData(switchLegShape, ContentAlignment.MiddleCenter, (SinglePointData)this.Shape.ShapeData);

            //Draw current shape
            RectangleBase rectangeBase = this.Shape.Shape as RectangleBase;
            // The frame is reset from the drawing rectangle that was just resized to enclose all
            // children, so it matches before the rectangle is drawn.
            rectangeBase.BoundingFrame = new Rect(rectangeBase.DrawingRectangle.TopLeft, rectangeBase.DrawingRectangle.BottomRight);
            rectangeBase.Draw(drawingContext);

            // Children are refreshed last, after the recreation and repositioning above have set
            // their positions.
            RefreshChildShapes();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the switch-leg and device shapes are disposed here. Unhooking the zone handler
            // stops the shared layer info from reaching this strategy after disposal.
            if (switchLegShape != null)
            {
                switchLegShape.Dispose();
            }
            if (deviceShape != null)
            {
                deviceShape.Dispose();
            }
            HookZoneLayerPropertyChange(false);
            base.Dispose(disposing);
        }

        public override Point GetCentroid()
        {
            // The centroid comes from the outer rectangle, which spans all children, not from the
            // switch leg alone.
            return Shape.Shape.GetCentroid();
        }

        public override Point GetShapePointFor(ShapePointTypes shapePointType = ShapePointTypes.Default)
        {
            // Points such as the containment point come from the inner switch leg when it exists.
            // Callers therefore get points on the switch leg itself rather than on the outer
            // rectangle that also encloses the device and icons.
            if (switchLegShape != null)
            {
                return switchLegShape.GetShapePointFor(shapePointType);
            }
            return base.GetShapePointFor(shapePointType);
        }

        public override RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType = ShapeBoundsTypes.Default)
        {
            //Return the inner switchleg shape's bounds as snapping Position should remain the same even after hover over switchleg
            if (shapeBoundsType == ShapeBoundsTypes.Snapping && switchLegShape != null)
            {
                return switchLegShape.GetBounds(shapeBoundsType);
            }
            return base.GetBounds(shapeBoundsType);
        }

        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Follows the same rule as GetBounds: snapping geometry comes from the switch leg, so
            // the larger outer rectangle never moves snap targets.
            if (geometryType == ShapeGeometryTypes.Snapping && switchLegShape != null)
            {
                return switchLegShape.GetShapeGeometry(geometryType);
            }
            return base.GetShapeGeometry(geometryType);
        }

        protected override void Shape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.Shape_PropertyChanged(sender, e);

            // A new parent item means the children must be rebuilt from it. The flag is set before
            // the refresh so that RecreateChildShapesIfRequired clears and rebuilds them during
            // that same refresh.
            if (e.PropertyName == "ParentGraphicalItem")
            {
                Shape.IsChildShapeRecreationRequired = true;
                Shape.RefreshDrawing();
            }
        }
        #endregion

        #region Private member functions

        private void AddWarningShapeIfNeeded(GraphicalDomainObjectBase graphicalDomainObjectBase)
        {
            // At most one warning component is added. A null item, an existing warning component,
            // or an item that WarningShapeComponent rejects for this drawing type all skip the
            // add.
            if (graphicalDomainObjectBase != null && !childShapeComponents.OfType<WarningShapeComponent>().Any()
                && WarningShapeComponent.IsValidForWarning(graphicalDomainObjectBase, drawingType))
            {
                IShapeComponent warningShapeComponentForCompositeShape = new WarningShapeComponent(graphicalDomainObjectBase, Shape, true);
                AddChildShapeComponent(warningShapeComponentForCompositeShape);
            }
        }

        /// <summary>
        /// When shape is selected, handle operations required like moving new transformed shape to proper location depending upon 
        /// switchleg drawing strategy and then add transformed shapes as child shapes to composite shape.
        /// </summary>
        /// <param name="oldChildShapes"></param>
        public override void ApplyTransformOnNewChildShapes(IEnumerable<IDrawableShape> oldChildShapes)
        {
            // Only the inner switch leg handles new transformed shapes, and nothing happens
            // without one. Its strategy must be a SwitchLegDrawingStrategy, because the result of
            // the as-cast is called directly.
            if (switchLegShape != null)
            {
                (switchLegShape.DrawingStrategy as SwitchLegDrawingStrategy).ApplyTransformOnNewChildShapes(oldChildShapes);
            }
        }

        public override void HandleTransformUpdate()
        {
            // Does nothing without a parent item or a canvas. The composite is looked up on the
            // canvas by its parent item, and each attached connection is told which of its ends
            // moved so that end is recalculated.
            if (Shape.ParentGraphicalItem != null)
            {
                var parentDrawingCanvas = Shape.GetParentDrawingCanvas();
                if (parentDrawingCanvas != null)
                {
                    var currectShape = parentDrawingCanvas.GetCompositeShape(Shape.ParentGraphicalItem);
                    //Get connection shape for current composite shape
                    //Update connection shape when rotation done for composite shape
                    parentDrawingCanvas.GetConnectionShapesForShape(currectShape).ForEach(connectionShape =>
                    {
                        // Because of the else-if, a connection whose source and destination are
                        // both this shape only has its source end updated.
                        if (connectionShape.ConnectionSource == currectShape)
                        {
                            connectionShape.ConnectionEndPointUpdated(EndPointType.Source);
                        }
                        else if (connectionShape.ConnectionDestination == currectShape)
                        {
                            connectionShape.ConnectionEndPointUpdated(EndPointType.Destination);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Add specified shape component either to child component list
        /// </summary>
        public override void AddChildShapeComponent(IShapeComponent shapeComponent)
        {
            // The Contains check guards only the list. For auto-created components, the
            // positioning and adding below still run on every call.
            if (!childShapeComponents.Contains(shapeComponent))
            {
                childShapeComponents.Add(shapeComponent);
            }
            // Only auto-created components have their shapes positioned and added as children;
            // other components are only recorded. Positioning reads the switch leg's frame, so
            // switchLegShape must exist first.
            if (shapeComponent.IsAutoCreated)
            {
                List<IDrawableShape> childComponentShapes = shapeComponent.GetShapes();
                childComponentShapes.ForEach(c =>
                {
                    Rect rect = ((switchLegShape.Shape as RectangleBase).BoundingFrame);
                    // Offsets are in drawing units. Icons sit 7 above the switch leg's top, and
                    // right-aligned icons have their left edge 8 in from the right side.
                    int margin = 8;
                    int offsetY = 7;
                    Point shapeLocation;
                    if (shapeComponent.GetContentAlignment() == ContentAlignment.TopCenter)
                    {
                        // The X target is the frame's horizontal centre, and the move below lines
                        // up the component's centroid X and top edge with this point. For example,
                        // Left 0, Right 40 and Top 10 give a target of (20, 3).
                        shapeLocation = new Point((rect.Left + rect.Right) / 2, rect.Top - offsetY);
                        Point componentShapeCenterLocation = new Point(c.GetCentroid().X, c.GetShapeData().GetLeftTopPoint().Value.Y);
                        SwitchLegDrawingDataStrategy switchlegDrawingDataStrategy = switchLegShape.DrawingStrategy.DrawingStrategyData as SwitchLegDrawingDataStrategy;
                        if (switchlegDrawingDataStrategy != null && switchlegDrawingDataStrategy.IsDrawingSystemTypeIcon())
                        {
                            var maximumXAlloted = 13.42;//Left top corner x location where icon has been drawn, for UIElementShapeInfo
                            // Applies when a system-type icon is drawn: the target X is raised to
                            // at least 13.42. A target of 9 becomes 13.42, while a target of 20
                            // stays 20.
                            if (maximumXAlloted > shapeLocation.X)
                            {
                                shapeLocation.X = maximumXAlloted;
                            }
                        }
                        // Moves by the difference between the target and the current reference
                        // point, so the component's reference point ends up on the target.
                        c.Move(shapeLocation.X - componentShapeCenterLocation.X, shapeLocation.Y - componentShapeCenterLocation.Y, false);
                    }
                    else
                    {
                        // Every other alignment puts the component's top-left corner at (Right -
                        // 8, Top - 7). With Right 40 and Top 10 that is (32, 3).
                        shapeLocation = new Point(rect.Right - margin, rect.Top - offsetY);
                        c.Move(shapeLocation.X - c.GetShapeData().GetLeftTopPoint().Value.X, shapeLocation.Y - c.GetShapeData().GetLeftTopPoint().Value.Y, false);
                    }

                });
                // The shapes are added only after all of them have been moved, so they join the
                // composite already in place.
                AddShapes(childComponentShapes);
            }
        }

        private void RefreshChildShapes()
        {
            foreach (IDrawableShape childShape in Shape.ChildShapes)
            {
                childShape.RefreshDrawing();
            }
        }


        /// <summary>
        /// Runs only when flagged, and clears the flag after rebuilding. The zone hook is
        /// reattached on every rebuild, but the hook method removes the handler before adding it,
        /// so repeated rebuilds leave a single subscription.
        /// </summary>
        private void RecreateChildShapesIfRequired()
        {
            if (Shape.IsChildShapeRecreationRequired)
            {
                ClearAllChildShapes();
                if (Shape.ParentGraphicalItem == null)
                {
                    // With no parent item, the children come from the constructor's fixture name,
                    // interface images and optional controller model.
                    CreateChildShapesWhenGraphicalItemNotSet();
                }
                else
                {
                    RecreateChildShapes();
                }
                Shape.IsChildShapeRecreationRequired = false;
                HookZoneLayerPropertyChange(true);
            }
        }

        private void CreateChildShapesWhenGraphicalItemNotSet()
        {
            
            // The switch leg is a transparent-bordered rectangle on the Fixture layer that
            // supports every shape transform.
            switchLegShape = new CompositeShape(new Rectangle { BorderColor = System.Windows.Media.Colors.Transparent }, new SinglePointData(), UIElementShapeType.Unknown)
            {
                SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms(),

                // Set LayerType
                LayerType = Gulliver.DomainObjects.FloorPlan.LayerType.Fixture
            };

            // Its strategy is built from the constructor values; it is refreshed next so its
            // fixture name text exists before anything is placed against it.
            switchLegShape.SetDrawingStrategy(new SwitchLegDrawingStrategy(switchlegDrawingType, fixtureName, interfaceImages, drawingType));

            // Updates child shapes of specified element using new data strategy.
            switchLegShape.RefreshDrawing();

            if (fixtureControllerModelInfo != null)
            {
                // The device is centred on the switch leg's containment point, with delta equal to
                // that point minus the frame centre. A frame from (0,0) to (20,10) and a
                // containment point of (50,30) give a move of (40,25).
                deviceShape = CreateDeviceShape(null, fixtureControllerModelInfo);
                Rect dsRect = ((deviceShape.Shape as RectangleBase).BoundingFrame);
                Vector delta = Point.Subtract(switchLegShape.GetShapePointFor(ShapePointTypes.Containment), new Point((dsRect.Right + dsRect.Left) / 2, (dsRect.Bottom + dsRect.Top) / 2));
                deviceShape.Move(delta.X, delta.Y, false);

                // Add device's shape as a child
                Shape.AddShape(deviceShape, ChildRelationType.DirectChild);
                // Indicator icons are built here, after the device shape, so they already exist
                // when they are added below.
                CreateShapesForIntegratedController(fixtureControllerModelInfo);
            }
            // Children are added in this order: device, external-controller icon, switch leg,
            // sensor icon. RecreateChildShapes uses the same order.
            if (externalControllerIcon != null)
            {
                Shape.AddShape(externalControllerIcon, ChildRelationType.DirectChild);
            }
            Shape.AddShape(switchLegShape, ChildRelationType.DirectChild);
            if (sensorIndicatorIcon != null)
            {
                Shape.AddShape(sensorIndicatorIcon, ChildRelationType.DirectChild);
            }
        }

        /// <summary>
        /// Returns a one-item list, and modelInfo must not be null because its methods are called
        /// directly. Models that match either check get a fixed icon name. All other models get the
        /// controller icon, or its alternate variant when the zone layer of the current layer
        /// controller type is off.
        /// </summary>
        private IList<CanvasImage> GetCanvasImage(ModelInfo modelInfo)
        {
            string controllerCanvasIconName = null;
            if (modelInfo.IsOblaniaFixtureController() || modelInfo.IsClearConnectTypeXDevice())
            {
                controllerCanvasIconName = "Invisible_Icon";
            }
            else
            {
                controllerCanvasIconName = "KiwiController";
                if (Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControllerType, LayerType.Zone, null).LayerState == LayerState.Off)
                {
                    controllerCanvasIconName = "KiwiController_GR";
                }
            }
            XAMLIconProvider iconProvider = new XAMLIconProvider();
            CanvasImage canvasImage = iconProvider.GetCanvasImage(new ControlStaticImageParam(controllerCanvasIconName));
            return new List<CanvasImage>() { canvasImage };
        }

        /// <summary>
        /// For a fixture assignment, the switch leg shows that fixture's name and, if set, its
        /// interface image, and the controller is the assignment's auto-associated controller. For
        /// a switch-leg group, no interface images are used.
        /// </summary>
        private void RecreateChildShapes()
        {
            DomainObjectBase fixtureController = null;
            if (Shape.ParentGraphicalItem is GraphicalFixtureAssignment)
            {
                GraphicalFixtureAssignment graphicalFixtureAssignment = Shape.ParentGraphicalItem as GraphicalFixtureAssignment;
                // This local dictionary hides the interfaceImages field, so the constructor's
                // images are not used on this path.
                var interfaceImages = new Dictionary<ProjectDomainObjectBase, CanvasImage>();
                if (graphicalFixtureAssignment.InterfaceOnSwitchLeg != null)
                {
                    interfaceImages.Add(graphicalFixtureAssignment, graphicalFixtureAssignment.InterfaceOnSwitchLeg.GetCanvasImage());
                }
                SwitchlegDrawingType switchlegDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(graphicalFixtureAssignment.AssociatedFixture);

                switchLegShape = DrawingShapeCreator.CreateShapeForGraphicalSwitchLeg(new SinglePointData(), graphicalFixtureAssignment.AssociatedFixtureName, interfaceImages,
                    switchlegDrawingType, DrawingShapeCreator.GetLayerTypeForFixture(graphicalFixtureAssignment.AssociatedFixture), drawingType) as CompositeShape;
                // Set Supported Features
                switchLegShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                // Set the parent graphical item
                switchLegShape.SetParentGraphicalItem(graphicalFixtureAssignment);

                switchLegShape.RefreshDrawing();

                fixtureController = graphicalFixtureAssignment.AssociatedDomainObject.AutoAssociatedController;
            }
            else if (Shape.ParentGraphicalItem is GraphicalSwitchLegGroup)
            {
                GraphicalSwitchLegGroup gSLG = Shape.ParentGraphicalItem as GraphicalSwitchLegGroup;

                SwitchlegDrawingType switchlegDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(gSLG.AssociatedFixtureGroup);
                switchLegShape = DrawingShapeCreator.CreateShapeForGraphicalSwitchLeg(new SinglePointData(), gSLG.AssociatedFixtureGroupName, null, switchlegDrawingType,
                    DrawingShapeCreator.GetLayerTypeForFixture(gSLG.AssociatedFixtureGroup), drawingType) as CompositeShape;

                // Set Supported Features
                switchLegShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                // Set the parent graphical item
                switchLegShape.SetParentGraphicalItem(gSLG);

                switchLegShape.RefreshDrawing();

                // Only the first associated fixture assignment supplies the controller. A group
                // with no assignments gets no controller, so no device shape or indicator icons
                // are made.
                if (gSLG.AssociatedDomainObject.GetAssociatedFixtureAssignments().Any())
                {
                    fixtureController = gSLG.AssociatedDomainObject.GetAssociatedFixtureAssignments().First().AutoAssociatedController;
                }
            }

            // A device shape is made only when the controller has a default graphical object. The
            // indicator icons use the model of that controller, cast to Enclosure.
            if (fixtureController != null && ((ProjectDomainObjectBase)fixtureController).DefaultAssignedGraphicalObject != null)
            {
                GraphicalDomainObjectBase graphicalControllerItem = ((ProjectDomainObjectBase)fixtureController).DefaultAssignedGraphicalObject;

                // Unlike the path without a parent item, this device keeps the placement that
                // CreateDeviceShape gives it beside the fixture name and is not re-centred on the
                // containment point.
                deviceShape = CreateDeviceShape(graphicalControllerItem);
                // Add device's shape as a child
                Shape.AddShape(deviceShape, ChildRelationType.DirectChild);
                CreateShapesForIntegratedController((fixtureController as Enclosure).ModelInfo);
            }

            if (externalControllerIcon != null)
            {
                Shape.AddShape(externalControllerIcon, ChildRelationType.DirectChild);
            }

            Shape.AddShape(switchLegShape, ChildRelationType.DirectChild);

            if (sensorIndicatorIcon != null)
            {
                Shape.AddShape(sensorIndicatorIcon, ChildRelationType.DirectChild);
            }

            // The warning component is added last. AddChildShapeComponent places auto-created
            // components against the switch leg's frame, so the switch leg must exist first.
            AddWarningShapeIfNeeded(Shape.ParentGraphicalItem as GraphicalDomainObjectBase);
        }

        private void HookZoneLayerPropertyChange(bool hook)
        {
            // Only canvas drawings listen to the zone layer; reports and ghost images keep the
            // icon chosen at build time. The handler is always removed first, so hooking twice
            // never adds it twice, and calling with false when nothing was hooked has no effect.
            if (drawingType == DrawingType.DrawingOnCanvas)
            {
                var zoneLayerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControllerType, LayerType.Zone, null);
                if (zoneLayerInfo != null)
                {
                    zoneLayerInfo.PropertyChanged -= ZoneLayerStateChanged;
                    if (hook)
                    {
                        zoneLayerInfo.PropertyChanged += ZoneLayerStateChanged;
                    }
                }
            }
        }

        private void ZoneLayerStateChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only LayerState changes swap the icon; other property changes on the zone layer info
            // are ignored.
            if (e.PropertyName == "LayerState")
            {
                UpdateDeviceShapeImage();
            }
        }

        private void UpdateDeviceShapeImage()
        {
            // Only a device with a parent graphical item is redrawn, meaning one built from a
            // controller's graphical object. A new strategy picks up the icon from GetCanvasImage,
            // and the rebuild flag forces the device to use it. The composite transform is
            // reapplied so the new icon keeps the group's rotation and position before the whole
            // composite is redrawn.
            if (deviceShape != null && deviceShape.ParentGraphicalItem != null)
            {
                var model = (deviceShape.ParentGraphicalItem as GraphicalEnclosure).AssociatedDomainObject.ModelInfo;
                deviceShape.SetDrawingStrategy(new DeviceDrawingStrategy(GraphicalItemType.GraphicalEnclosure, drawingType, model, GetCanvasImage(model)));
                deviceShape.IsChildShapeRecreationRequired = true;
                deviceShape.RefreshDrawing();
                deviceShape.ApplyTransform(Shape.ShapeTransform);
                Shape.RefreshDrawing();
            }
        }

        private CompositeShape CreateDeviceShape(GraphicalDomainObjectBase associatedControllerGDO, ModelInfo controllerModelInfo = null)
        {
            // The device is counted in its parent's bounds and supports every shape transform.
            CompositeShape deviceShape = new CompositeShape(new Rectangle { BorderColor = System.Windows.Media.Colors.Transparent }, new SinglePointData(), UIElementShapeType.Unknown)
            {
                ShapeIncludesInBound = ShapeIncludesInBound.Parent
            };

            //Setting all supported transforms for device shape
            deviceShape.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
            if (drawingType == DrawingType.DrawingForGhostImage)
            {
                // Ghost-image drawings place the device on the Fixture layer.
                deviceShape.LayerType = LayerType.Fixture;
            }
            //Setting  ModelInfo if not provided externally
            if (controllerModelInfo == null && associatedControllerGDO != null)
            {
                // A model passed in explicitly takes precedence; otherwise it is read from the
                // enclosure. At least one of the two must be non-null, because GetCanvasImage uses
                // the model directly.
                controllerModelInfo = (associatedControllerGDO as GraphicalEnclosure).AssociatedDomainObject.ModelInfo;
            }
            deviceShape.SetDrawingStrategy(new DeviceDrawingStrategy(GraphicalItemType.GraphicalEnclosure, drawingType, controllerModelInfo, GetCanvasImage(controllerModelInfo)));

            // Set the parent graphical item
            deviceShape.SetParentGraphicalItem(associatedControllerGDO, true);

            // Refreshed before measuring, so the frame read below reflects the drawn icon.
            deviceShape.RefreshDrawing();

            IDrawableShape fixtureNameShape = GetFixtureNameShape();
            // Transfrom device shape at correct relative position with based on Fixturename shape
            Rect drRect = ((deviceShape.Shape as RectangleBase).BoundingFrame);
            // delta is the fixture name's containment point minus the device frame's centre. A
            // frame from (0,0) to (30,20) and a containment point of (100,40) move the device by
            // (85,30).
            Vector delta = Point.Subtract(fixtureNameShape.GetShapePointFor(ShapePointTypes.Containment), new Point((drRect.Right + drRect.Left) / 2, (drRect.Bottom + drRect.Top) / 2));
            deviceShape.Move(delta.X, delta.Y, false);

            TextShape deviceNameShape = deviceShape.ChildShapes.FirstOrDefault(shape => shape.LayerType == LayerType.DeviceName) as TextShape;
            if (deviceNameShape != null)
            {
                Point fixtureTextShapeCenter = fixtureNameShape.GetBounds().CenterPoint;
                Point devicenameShapeCenter = deviceShape.GetCentroid();
                // Moving by half the centre-to-centre offset puts the name midway between the
                // device and the fixture name. A fixture name centre of (100,60) and a device
                // centroid of (100,40) move it by (0,10).
                deviceNameShape.Move((fixtureTextShapeCenter.X - devicenameShapeCenter.X) / 2, (fixtureTextShapeCenter.Y - devicenameShapeCenter.Y) / 2, false);
            }
            return deviceShape;
        }

        private IDrawableShape GetFixtureNameShape()
        {
            // The switch leg's first TextShape child is treated as the fixture name. First
            // requires the switch leg to be refreshed and to have a text child.
            return switchLegShape.ChildShapes.OfType<TextShape>().First();
        }

        private void UpdateOuterRectangleCoordinatesWithChildShape()
        {
            // Sets the outer rectangle to the union of all child bounds; with no children it is
            // left unchanged. Because the edges start at MaxValue and MinValue, the first child
            // sets every edge. For example, children spanning 0–20 and 15–40 in X give Left 0 and
            // Right 40.
            if (Shape.ChildShapes.Any())
            {
                RectangleData maximumRect = new RectangleData();
                maximumRect.Top = double.MaxValue;
                maximumRect.Bottom = double.MinValue;
                maximumRect.Left = double.MaxValue;
                maximumRect.Right = double.MinValue;

                foreach (var childShape in Shape.ChildShapes)
                {
                    var bounds = childShape.GetBounds();
                    if (bounds.Bottom > maximumRect.Bottom)
                    {
                        maximumRect.Bottom = bounds.Bottom;
                    }

                    if (bounds.Top < maximumRect.Top)
                    {
                        maximumRect.Top = bounds.Top;
                    }

                    if (bounds.Left < maximumRect.Left)
                    {
                        maximumRect.Left = bounds.Left;
                    }

                    if (bounds.Right > maximumRect.Right)
                    {
                        maximumRect.Right = bounds.Right;
                    }
                }

                // The composite's own shape must be a Rectangle for this cast to succeed.
                var outerRectangle = (Rectangle)Shape.Shape;

                outerRectangle.Top = maximumRect.Top;
                outerRectangle.Left = maximumRect.Left;
                outerRectangle.Right = maximumRect.Right;
                outerRectangle.Bottom = maximumRect.Bottom;

                if (deviceShape != null)
                {
                    var deviceDrawingStrategy = deviceShape.DrawingStrategy as DeviceDrawingStrategy;
                    // The device's own name positioning is switched off and driven from here
                    // instead. It uses the enlarged outer rectangle, the composite transform and
                    // the rotation angle, so the name is placed relative to the whole group.
                    deviceDrawingStrategy.CanUpdateDeviceNameShapePosition = false;

                    deviceDrawingStrategy.UpdateDeviceNameShapePosition(Shape.Shape as Rectangle, Shape.ShapeTransform, Shape.ShapeData.RotationAngle);
                }
            }
        }

        private void ClearAllChildShapes()
        {
            // Every child reference is reset together, so a later rebuild cannot reuse a shape
            // that has been removed from the composite.
            Shape.ClearAllChildShapes();
            switchLegShape = null;
            deviceShape = null;

            sensorIndicatorIcon = null;
            externalControllerIcon = null;
        }

        private void CreateShapeForExternalController(ModelInfo modelInfo)
        {
            var iconProvider = new XAMLIconProvider();
            var guImage = iconProvider.GetCanvasImage(new ControlStaticImageParam(modelInfo.GetImageName(ImageType.CanvasDrawing)));

            // The icon is a borderless rectangle the size of the model's canvas image, filled with
            // that image and placed on the composite's layer.
            externalControllerIcon = new Rectangle(new RectangleData(0, 0, guImage.Width, guImage.Height));
            externalControllerIcon.FillBrush = guImage.Image;
            externalControllerIcon.LineWidth = 0;
            externalControllerIcon.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();

            externalControllerIcon.LayerType = Shape.LayerType;
            var fixtureShapeRect = GetFixtureNameShape().GetBounds();
            // The rectangle starts at the origin, so this move puts its top-left corner on the
            // fixture name's top-right corner. A name with Right 50 and Top 20 places it at
            // (50,20).
            externalControllerIcon.Move(fixtureShapeRect.Right, fixtureShapeRect.Top, false);
        }

        private void CreateShapesForIntegratedController(ModelInfo modelInfo)
        {
            // An external-controller icon is made only for controllers mounted outside the
            // fixture.
            if (modelInfo.GetFixtureControllerMountType() == FixtureControllerMountType.ExternalToFixture)
            {
                CreateShapeForExternalController(modelInfo);
            }

            // Only the first sensor entry decides the indicator. Sensor types other than occupancy
            // and vacancy get no icon.
            if (modelInfo.SensorInfoList != null && modelInfo.SensorInfoList.Count > 0)
            {
                var sensorType = modelInfo.SensorInfoList.First().SensorTypes;
                string imageName = string.Empty;
                switch (sensorType)
                {
                    case SensorTypes.Occupancy:
                        imageName = "OccupancySensorIndicator";
                        break;
                    case SensorTypes.Vacancy:
                        imageName = "VacancySensorIndicator";
                        break;
                    default:
                        break;
                }
                if (!string.IsNullOrEmpty(imageName))
                {
                    var iconProvider = new XAMLIconProvider();
                    var guImage = iconProvider.GetCanvasImage(new ControlStaticImageParam(imageName));

                    sensorIndicatorIcon = new Rectangle(new RectangleData(0, 0, guImage.Width, guImage.Height));
                    sensorIndicatorIcon.FillBrush = guImage.Image;
                    sensorIndicatorIcon.LineWidth = 0;
                    sensorIndicatorIcon.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();
                    sensorIndicatorIcon.LayerType |= LayerType.NoAutoConnections;
                    sensorIndicatorIcon.LayerType = Shape.LayerType;

                    var fixtureShapeRect = GetFixtureNameShape().GetBounds();
                    // With an external-controller icon, the sensor's centre goes 10 right of and
                    // 12 below the name's top-right corner, so Right 50 and Top 20 give (60,32).
                    // Otherwise it is centred horizontally on the name's bottom edge.
                    if (externalControllerIcon != null)
                    {
                        int marginFromExternalControllerShape = 10;
                        int marginFromFixtureShape = 12;
                        Vector delta = Point.Subtract(new Point(fixtureShapeRect.Right + marginFromExternalControllerShape,
                            fixtureShapeRect.Top + marginFromFixtureShape), sensorIndicatorIcon.GetCentroid());
                        sensorIndicatorIcon.Move(delta.X, delta.Y, false);
                    }
                    else
                    {
                        Vector delta = Point.Subtract(new Point(fixtureShapeRect.CenterPoint.X, fixtureShapeRect.Bottom),
                            sensorIndicatorIcon.GetCentroid());
                        sensorIndicatorIcon.Move(delta.X, delta.Y, false);
                    }
                }
            }
        }
        #endregion
        #region Private members

        /// <summary>
        /// These child references are rebuilt by RecreateChildShapesIfRequired and cleared by
        /// ClearAllChildShapes. The icon fields stay null when the controller model needs no icon.
        /// </summary>
        private CompositeShape switchLegShape = null;
        private CompositeShape deviceShape = null;
        private Rectangle sensorIndicatorIcon = null;
        private Rectangle externalControllerIcon = null;
        /// <summary>
        /// These constructor values are used only when children are built without a parent
        /// graphical item.
        /// </summary>
        private SwitchlegDrawingType switchlegDrawingType;
        private String fixtureName;
        private Dictionary<ProjectDomainObjectBase, CanvasImage> interfaceImages = null;
        private ModelInfo fixtureControllerModelInfo;
        private LayerControlerType layerControllerType;
        #endregion
    }

}
