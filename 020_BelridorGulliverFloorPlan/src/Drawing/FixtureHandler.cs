/*
 * Places fixtures on a floor-plan canvas by keeping a semi-transparent ghost CompositeShape under
 * the mouse, snapping it, and on a click creating the real shape at the ghost's last snapped
 * position. A FixtureStampParameters value picks what is stamped; selecting it derives the
 * switchleg drawing type, name, controller flag and interface images that both the ghost and the
 * real shape are built from. A canvas state change rebuilds the ghost, mouse moves relocate it,
 * and mouse leave, clean-up and exit take it off the canvas. Chaining further fixtures onto one
 * circuit is delegated to the shared SameCircuitLoadsStampingHandler singleton, which owns the
 * rubber band; Enter, double click, clean-up and exit clear it. FloorConnectionHandlerBase is a
 * separate no-op base for per-floor connection handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Domain = Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing
{

   #region Supporting classes

   /// <summary>
   /// Builds on RectangleHandler: AddDrawingObject is the override through which the base creates
   /// the real shape, stored in the inherited activeDrawingShape field that the click path then
   /// positions and finalizes.
   /// </summary>
   class FixtureHandler : RectangleHandler
   {
      #region Data

      /// <summary>
      /// Static, so it is shared by every FixtureHandler instance. It is set to Cursors.None while
      /// the ghost is shown, so the ghost stands in for the pointer, and it is passed by ref to the
      /// chaining handler, which may replace it.
      /// </summary>
      private static Cursor cursor;
      /// <summary>
      /// Null until the first CreateGhostImage call. Exit disposes it and sets it back to null,
      /// while DeleteGhostImage only takes it off the canvas so it can be shown again later.
      /// </summary>
      private CompositeShape ghostImage = null;
      //Boolean to specify if the ghostImage is rendered on the canvas
      private bool isGhostImageRenederedOnCanvas = false;
      //The last known position of the Ghost image.
      private Point lastKnownPositionOfStamp;
      
      //Fixture Parameters
      private FixtureStampParameters fixtureParameters = null;
      /// <summary>
      /// These three fields are derived in OnSelectedFixtureChanged and read whenever the ghost or
      /// the real shape is created. If a load-only selection is not HVAC, they keep the values from
      /// the previous selection.
      /// </summary>
      private SwitchlegDrawingType switchlegDrawingType;
      private bool hasIntegratedController = false;
      private string fixtureName = null;

      #endregion

      #region FixtureHandler interface

      /// <summary>
      /// <see cref="Drawing.DrawingHandler"/>
      /// </summary>
      public override Cursor Cursor
      {
         get
         {
            return cursor;
         }
      }

      /// <summary>
      /// Replaced with a new dictionary on every template change. It is passed to every drawing
      /// strategy and to the shape creator.
      /// </summary>
      public Dictionary<ProjectDomainObjectBase, CanvasImage> InterfaceImages { get; set; }

      /// <summary>
      /// Sets the object from which a new shape is to be "stamped"
      /// </summary>
      public void SetSelectedFixtureTemplate(FixtureStampParameters value)
      {
         // The value must be stored before OnSelectedFixtureChanged runs, because that method
         // reads it. The ghost is not rebuilt here; it keeps its old look until CreateGhostImage
         // runs from HandleCanvasStateChange.
         fixtureParameters = value;
         OnSelectedFixtureChanged();
      }

      /// <summary>
      /// <see cref="Drawing.DrawingHandler"/>
      /// </summary> 
      public override void Exit(DrawingCanvas canvas)
      {
         // Exit disposes the ghost and clears the field so the next CreateGhostImage starts fresh.
         // CleanUp, by contrast, keeps the object.
         if (this.ghostImage != null)
         {
            DeleteGhostImage(canvas);
            this.ghostImage.Dispose();
            this.ghostImage = null;
         }

         if (canvas != null)
         {
            // Clears the snapping guides so they do not stay on the canvas after the tool is left.
            canvas.ClearSnapping(); 
         }
         // Drops any chaining or rubber-band state before the base exit runs.
         Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();
         base.Exit(canvas);
      }

      #endregion

      #region DrawingHandler overrides

      /// <summary>
      /// <see cref="Drawing.DrawingHandler.AddDrawingObject"/>
      /// </summary>
      protected override IDrawableShape AddDrawingObject(Point referencePoint)
      {
         //The rectangle will be initially of 0,0 and to maintain the origin of shape the referenced point is 
         //set in SinglePointData
         this.activeDrawingShape = DrawingShapeCreator.CreateShapeForGraphicalSwitchLeg( new SinglePointData(false), 
                                                                                          fixtureName, 
                                                                                          this.InterfaceImages, 
                                                                                          this.switchlegDrawingType,
                                                                                          null,
                                                                                          DrawingType.DrawingOnCanvas,
                                                                                          this.hasIntegratedController);

         // Adds the length component for linear fixtures, so the placed shape matches what the
         // ghost showed.
         CreateChildComponent(this.activeDrawingShape);

         CompositeShape compositeShape = this.activeDrawingShape as CompositeShape;
         // SelectedFixture is null when only a load type such as HVAC is selected; the bounds and
         // layer adjustments are then skipped and the shape keeps its defaults.
         if (this.fixtureParameters.SelectedFixture != null)
         {
            Domain.Fixture fixture = this.fixtureParameters.SelectedFixture as Domain.Fixture;
            if (fixture != null && fixture.IsBelridorLight && compositeShape != null)
            {
               // Applies only to a single fixture that has this light flag set; fixture groups
               // never get it.
               compositeShape.ShapeIncludesInBound = ShapeIncludesInBound.Parent;
            }

            //Update the layer type of the shape depending upon the fixture being drawn
            LayerType? layerType = DrawingShapeCreator.GetLayerTypeForFixture(this.fixtureParameters.SelectedFixture);
            // GetLayerTypeForFixture may return no value, and then the shape keeps the layer it
            // was created with.
            if (layerType.HasValue)
            {
               this.activeDrawingShape.LayerType = layerType.Value;
            }            
         }
         return this.activeDrawingShape;
      }

      /// <summary>
      /// <see cref="Drawing.DrawingHandler.HandleCanvasStateChange">
      /// </summary> 
      public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
      {         
         // The flag is reset first because RenderGhostImage sets it to true only when the canvas
         // is loaded, the pointer is inside the canvas and no append target is set. After
         // CreateGhostImage, the flag therefore tells whether the ghost is visible now.
         isGhostImageRenederedOnCanvas = false;
         CreateGhostImage(canvas, opacity);
         if (isGhostImageRenederedOnCanvas)
         {
            cursor = Cursors.None;
            //To incorporate snapping on canvas state change.
            Point referencePointAfterSnappingAdjusted = canvas.SnapObjectOnMove(ghostImage,
                                                                                Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas), 
                                                                                default(Point),
                                                                                null);
            // The snapped point becomes the stamp position. UpdateNewShapePosition moves
            // activeDrawingShape, or the ghost if there is none, so that its snapping-bounds
            // left-top lands on that point.
            lastKnownPositionOfStamp = referencePointAfterSnappingAdjusted;
            UpdateNewShapePosition(lastKnownPositionOfStamp); 
         }
      }

      /// <summary>
      /// <see cref="Drawing.IDrawingHandler.CleanUp"></see>
      /// </summary>
      public override void CleanUp(DrawingCanvas canvas, bool disposing)
      {
         // Unlike Exit, the ghost is only taken off the canvas and is not disposed, so it can be
         // rendered again later.
         if (canvas != null)
         {
            DeleteGhostImage(canvas);            
            canvas.ClearSnapping();
         }
         Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();
      }

      /// <summary>
      /// <see cref="Drawing.DrawingHandler.HandleMouseMove"/>
      /// </summary>
      public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
      {

         // While a drag is in progress with the mouse captured and a shape active, the event is
         // consumed and the ghost does not move.
         if (e.LeftButton == MouseButtonState.Pressed &&
             canvas.IsMouseCaptured &&
             this.activeDrawingShape != null)
         {
            e.Handled = true;
            return;
         }

         // The ghost follows the pointer only while the left button is up.
         if (e.LeftButton == MouseButtonState.Released)
         {
            cursor = Cursors.None;

            Point point = e.GetPosition(canvas);
            
            // Outside the canvas, only the cursor is applied.
            if (ghostImage != null && canvas.IsPointWithinCanvas(point))
            {
               // There are three states. A visible ghost that spills past the canvas is removed
               // together with its snapping guides. A hidden ghost is rendered at the raw pointer.
               // A visible ghost inside the canvas is snapped and moved.
               if (isGhostImageRenederedOnCanvas && !IsGhostImageWithinCanvas(canvas))
               {
                  DeleteGhostImage(canvas);
                  canvas.ClearSnapping();
               }

               else if (!isGhostImageRenederedOnCanvas)
               {
                  RenderGhostImage(canvas);
               }
               else
               {
                  //To incorporate snapping on mouse move.
                  point = canvas.SnapObjectOnMove(ghostImage, point, default(Point), null);
                  // The previous stamp point is passed as the origin, so the ghost shifts by the
                  // offset. For example, a move from (100,50) to a snapped (120,50) shifts it 20
                  // units right.
                  HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { ghostImage }, point, lastKnownPositionOfStamp);
                  // Updating this after the move keeps the next offset correct.
                  lastKnownPositionOfStamp = point;
                  // The rotation transform is applied again after moving the ghost.
                  DrawingUtilityFactory.GetDrawingUtility.SetRotationTranformOnShape(ghostImage);
               }

               ghostImage.RefreshDrawing(); 
            
               // The chaining handler receives the snapped point and may change both the rendered
               // flag and the cursor through ref.
               Singleton<SameCircuitLoadsStampingHandler>.Instance.HandleMouseMove(canvas, point, this.ghostImage, ref this.isGhostImageRenederedOnCanvas, ref cursor);
            }                 
            // The cursor is applied last so that any change made by the chaining handler takes
            // effect.
            canvas.SetCursor(cursor);
         }
      }

      /// <summary>
      /// <see cref="Drawing.DrawingHandler.HandleMouseLeave"/>
      /// </summary>
      public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
      {
         //Delete the Ghost image when panel changes. 
         DeleteGhostImage(canvas);
         // The guides are cleared along with the ghost so that no snapping lines stay on the
         // canvas that was left.
         canvas.ClearSnapping();

         base.HandleMouseLeave(canvas, e);
      }
      
      /// <summary>
      /// <see cref="Drawing.IDrawingHandler.HandleMouseEnter(DrawingCanvas, MouseEventArgs)"/>  
      /// </summary>
      public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
      {
         // These kinds never get a rubber band in HandleMouseSingleClick, so the shared chaining
         // singleton is cleaned up on entry.
         if (this.switchlegDrawingType == SwitchlegDrawingType.Graphical || this.hasIntegratedController)
         {
            Singleton<SameCircuitLoadsStampingHandler>.Cleanup();
         }
         base.HandleMouseEnter(canvas, e);
      }

      /// <summary>
      /// <see cref="Drawing.DrawingHandler.HandleKeyDown"/>
      /// </summary> 
      public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
      {
         // Only Enter is handled here; other keys are neither handled nor passed to the base.
         if (e.Key == Key.Enter)
         {
            // On a restricted canvas, Enter is marked handled only when a rubber band was actually
            // deleted; otherwise the event is left untouched.
            if (canvas.IsRestricted)
            {
               if (Singleton<SameCircuitLoadsStampingHandler>.Instance.DeleteRubberBand(true))
               {
                  HandleEscapeKeyDown(e);
               }
            }
            else
            {
               // The base handles Enter only when there was no rubber band to delete. In either
               // case the chain is then cleared and the event is marked handled.
               if (!Singleton<SameCircuitLoadsStampingHandler>.Instance.DeleteRubberBand(true))
               {
                  base.HandleKeyDown(canvas, e);
               }
 
               HandleEscapeKeyDown(e);
            }
         } 
      }

      /// <summary>
      /// Shared by both Enter paths. It clears the chaining state, forces the ghost to rebuild its
      /// child shapes and redraw, and stops Enter from travelling further.
      /// </summary>
      private void HandleEscapeKeyDown(KeyEventArgs e)
      {
         Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();
         if (this.ghostImage != null)
         {
            this.ghostImage.IsChildShapeRecreationRequired = true;
            this.ghostImage.RefreshDrawing();
         }
         e.Handled = true;
      }

      /// <summary>
      /// <see cref="Drawing.DrawingHandler.HandleMouseClick"/>   
      /// </summary> 
      public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
      {
         // A single click stamps a fixture or appends to a chain, and a double click ends
         // chaining. Higher click counts only refresh the ghost.
         if (e.ClickCount == 1)
         {
            HandleMouseSingleClick(canvas, e);
         }
         else if (e.ClickCount == 2)
         {
            HandleMouseDoubleClick();
         }
         // The ghost is refreshed after every click.
         this.ghostImage.IsChildShapeRecreationRequired = true;
         this.ghostImage.RefreshDrawing();
      }
      #endregion

      #region private functions

      /// <summary>
      /// Update the position for the bounds of the new shape,
      /// so that the shape's reference point is at the point
      /// provided in the second argument
      /// </summary>
      private void UpdateNewShapePosition(Point referencePoint)
      {
         // activeDrawingShape takes precedence; the ghost is used when no shape has been started.
         // For example, bounds with left-top (40,30) and a reference point of (100,80) give
         // Move(60,50).
         IDrawableShape drawableShape = this.activeDrawingShape ?? this.ghostImage;
         if (null != drawableShape)
         {
            RectangleData bounds = drawableShape.GetBounds(ShapeBoundsTypes.Snapping);
            drawableShape.Move(referencePoint.X - bounds.Left, referencePoint.Y - bounds.Top);
         }

      }

      /// <summary>
      /// Passes the current ghost along so the chaining handler can work with it.
      /// </summary>
      public override void InitializeAppendFixtureModeOn(IDrawableShape drawableShape, DrawingCanvas canvas, double opacity)
      {
         Singleton<SameCircuitLoadsStampingHandler>.Instance.InitializeAppendFixtureModeOn(drawableShape, canvas, opacity, this.ghostImage);
      }

      /// <summary>
      /// Floor changes affect only the chaining state held by the singleton.
      /// </summary>
      public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
      {
         Singleton<SameCircuitLoadsStampingHandler>.Instance.OnFloorChanged(oldCanvas, newCanvas);
      }

      /// <summary>
      /// Called from HandleMouseClick, to add the new shape on the canvas
      /// </summary>
      private void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
      {

         // Append mode: a fixture to chain onto is already set. The click raises a
         // connection-added command with a Destination end point in Connect mode, then continues
         // the rubber band from the click point to the ghost's centroid.
         if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend != null)
         {
            Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = false;
            AddNewConnectionShapeCommandParameter param = new AddNewConnectionShapeCommandParameter(this.Type, canvas, EndPointType.Destination, false, ConnectionHandlerMode.Connect);
            canvas.RaiseConnectionShapeAddedCommand(param);
            Singleton<SameCircuitLoadsStampingHandler>.Instance.ContinueRubberBandShape(canvas, e.GetPosition(canvas), this.ghostImage.GetCentroid());
         }
         else
         {
            // Stamp mode: a new fixture shape is created at the click point.
            Point referencePoint = e.GetPosition(canvas);
            StartDrawing(canvas, referencePoint);
            // When the ghost is visible, its snapped position takes precedence over the raw click,
            // so the fixture lands exactly where the preview was.
            Point referencePointAfterAdjustingGhostImage = isGhostImageRenederedOnCanvas ? new Point(lastKnownPositionOfStamp.X, lastKnownPositionOfStamp.Y) : new Point(referencePoint.X, referencePoint.Y);
            UpdateNewShapePosition(referencePointAfterAdjustingGhostImage);
            //After deciding the position of the new shape, adjust it after the shape has been added and has got
            //valid height and width parameters.
            MoveShapeWithInCanvas(canvas);

            // Kept in a local before FinalizeDrawingShape, so the rubber band is attached to the
            // shape just placed.
            IDrawableShape shapeOnWhichToStamp = this.activeDrawingShape;

            Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = false;

            this.FinalizeDrawingShape(canvas);

            //Rubber band must be added on ghost image center in case of auto-snap or on the point of mouse click on canvas.
            if (this.switchlegDrawingType != SwitchlegDrawingType.Graphical && !this.hasIntegratedController && this.fixtureParameters.SelectedFixture != null)
            {
               // The rubber band starts at the ghost's centroid when the ghost is visible,
               // otherwise at the click point. It is added only for a real fixture with a
               // non-graphical switchleg and no integrated controller.
               Point rubberBandReferencePoint = isGhostImageRenederedOnCanvas ?
                                                ghostImage.GetCentroid() :
                                                referencePoint;
               Singleton<SameCircuitLoadsStampingHandler>.Instance.AddRubberBandOn(shapeOnWhichToStamp, canvas, rubberBandReferencePoint);
            }
         }
      }

      /// <summary>
      /// Called from HandleMouseClick, to handle mouse double click.
      /// </summary>
      private void HandleMouseDoubleClick()
      {
         // A double click ends chaining without placing anything.
         Singleton<SameCircuitLoadsStampingHandler>.Instance.ClearFixtureUtility();
      }


      /// <summary>
      /// Create the ghost image of the new shape that will be added on the cavas.
      /// </summary>
      private void CreateGhostImage(DrawingCanvas canvas, double opacity)
      {
         // The old ghost is taken off the canvas and disposed before it is replaced.
         if (this.ghostImage != null)
         {
            this.ghostImage.RemoveFromCanvas();
            this.ghostImage.Dispose();
         }

         this.ghostImage = null;
         // The ghost is a transparent-bordered rectangle that supports only Move, with the opacity
         // taken from the canvas state.
         CompositeShape newGhostImage = new CompositeShape(new Shapes.Rectangle { BorderColor = Colors.Transparent }, new SinglePointData(), UIElementShapeType.Unknown)
         {
            SupportedFeatureType = SupportedFeatureType.Move
         };
         newGhostImage.Opacity = opacity;

         // The strategy is chosen in order. A single fixture with a controller uses its controller
         // model info. A group with a controller uses its first assigned fixture's info, so it
         // assumes at least one assigned fixture. A smart-lamp fixture with SmartLampInfo uses
         // that model info. Anything else gets the plain switchleg strategy.
         var fixture = fixtureParameters.SelectedFixture as Domain.Fixture;

         if (null != fixture && fixture.HasIntegratedController)
         {
               newGhostImage.SetDrawingStrategy(new SwitchLegDeviceCompositeDrawingStrategy(switchlegDrawingType, fixtureName, InterfaceImages, fixture.FixtureControllerModelInfo, DrawingType.DrawingForGhostImage), true);
         }

         else if (fixtureParameters.SelectedFixture is FixtureGroup compositeFixture && compositeFixture.HasIntegratedController)
         {
               var firstAssignedFixture = compositeFixture.ObservableAssignedFixtures[0];
               newGhostImage.SetDrawingStrategy(new SwitchLegDeviceCompositeDrawingStrategy(switchlegDrawingType, fixtureName, InterfaceImages, firstAssignedFixture.FixtureControllerModelInfo,  DrawingType.DrawingForGhostImage), true);
         }
         else if (fixtureParameters.SelectedFixture is Fixture simpleFixture && simpleFixture.LoadType.SupportsSmartLamp() && simpleFixture.SmartLampInfo != null)
         {
               newGhostImage.SetDrawingStrategy(new SwitchLegDrawingStrategy(switchlegDrawingType, fixtureName, InterfaceImages, simpleFixture.SmartLampInfo.ModelInfo, DrawingType.DrawingForGhostImage), true);
         }
         else
         {
            SwitchLegDrawingStrategy switchLegDrawingStrategy = new SwitchLegDrawingStrategy(switchlegDrawingType, fixtureName, InterfaceImages, DrawingType.DrawingForGhostImage);
            newGhostImage.SetDrawingStrategy(switchLegDrawingStrategy, true);
         }

         newGhostImage.RefreshDrawing();

         CreateChildComponent(newGhostImage);

         // The field is assigned before RenderGhostImage because that method reads it.
         this.ghostImage = newGhostImage;

         // This may not render anything; see the conditions in RenderGhostImage.
         RenderGhostImage(canvas);
      }
      
      /// <summary>
      /// Creates the child component of linear fixtures in order to handle the shape adjusting mechanism
      /// </summary>
      /// <param name="shape">Instance of the fixture shape</param>
      private void CreateChildComponent(IDrawableShape shape)
      {
         var compositeFixtureShape = shape as CompositeShape;

         Domain.Fixture fixture = fixtureParameters.SelectedFixture as Domain.Fixture;
         // The length component is added only for a composite shape of a single fixture with a
         // linear load type, a FixtureSize other than Int32.MaxValue, and a product type other
         // than the excluded one.
         if (compositeFixtureShape != null && fixture != null && fixture.LoadType.IsOblaniaLinear() && fixture.FixtureSize != Int32.MaxValue && fixture.FixtureProductType != SmartLampFixtureType.OrlunaFloorWash)
         {
            IDrawingStrategy composite = compositeFixtureShape.DrawingStrategy;
            FixtureLengthShapeComponent newShape = new FixtureLengthShapeComponent(null,
               compositeFixtureShape);

            // The component's length is taken directly from the fixture's FixtureSize.
            newShape.SetLength(fixture.FixtureSize);
            composite.AddChildShapeComponent(newShape);
         }

      }

      /// <summary>
      /// The ghost is not disposed, only removed, and the canvas cursor is reset to null.
      /// </summary>
      private void DeleteGhostImage(DrawingCanvas canvas)
      {
         ghostImage.RemoveFromCanvas();

         if (canvas != null)
         {
            canvas.SetCursor(null);
         }

         isGhostImageRenederedOnCanvas = false;

      }

      private void RenderGhostImage(DrawingCanvas canvas)
      {
         // The position comes from the mouse service rather than from an event, so this also works
         // when called from a canvas state change.
         Point point = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas);

         if (canvas != null)
         {
            // The ghost is not rendered while an append target is set, while the pointer is
            // outside the canvas, or before the canvas is loaded; the rendered flag then stays
            // false.
            if (Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend == null && canvas.IsPointWithinCanvas(point))
            {
               if (canvas.IsLoaded)
               {
                  // The properties are set and the child shapes rebuilt before the ghost is added,
                  // so it appears fully drawn.
                  DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(this.ghostImage);
                  ghostImage.IsChildShapeRecreationRequired = true;
                  ghostImage.RefreshDrawing();
                  canvas.AddShape(this.ghostImage);

                  // Moves the snapping-bounds left-top onto the pointer. Recording the same point
                  // as the stamp position makes later moves offsets from it.
                  HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { ghostImage }, point, this.ghostImage.GetBounds(ShapeBoundsTypes.Snapping).GetLeftTopPoint().Value);
                  lastKnownPositionOfStamp = point;

                  canvas.SetCursor(this.Cursor);
                  isGhostImageRenederedOnCanvas = true;
               }  
            }
         }
      }

      /// <summary>
      /// On core level for the ghost image, check if the ghost image be rendered properly or it's going out
      /// of the canvas bounds depending upon which it will be renedered or deleted
      /// </summary>
      /// <param name="canvas">Canvas on which the image is to be rendered</param>
      private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
      {
         // Only the first child shape is tested. With no children, FirstOrDefault yields null,
         // which is passed on as it is.
         return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, this.ghostImage.ChildShapes.FirstOrDefault()); 
      }
      /// <summary>
      /// FixtureTemplate Changed the event is called when the fixture template is changed in the view 
      /// </summary>
      private void OnSelectedFixtureChanged()
      {
         // Images from the previous selection are discarded.
         this.InterfaceImages = new Dictionary<ProjectDomainObjectBase, CanvasImage>();
         if (this.fixtureParameters.SelectedFixture != null)
         {
            Domain.Fixture fixture = fixtureParameters.SelectedFixture as Domain.Fixture;
            Domain.FixtureGroup fixtureGroup = fixtureParameters.SelectedFixture as Domain.FixtureGroup;

            // A single lighting fixture gets its ballast interface image marked Default, or, when
            // it has none, its system-type icon marked SystemType.
            if (fixture != null && fixture.CurrentLoadTypePropertiesType.IsLighting())
            {
               if (fixture.BallastInterface != null)
               {
                  CanvasImage lightingSwitchlegImage = fixture.BallastInterface.GetCanvasImage();
                  lightingSwitchlegImage.ImageType = CanvasImageType.Default;
                  this.InterfaceImages.Add(fixture, lightingSwitchlegImage);
               }
               CanvasImage lightingSwitchlegSystemTypeImage = SwitchlegDrawingTypeHelper.GetSystemTypeIconImage(fixture);
               if (lightingSwitchlegSystemTypeImage != null && !this.InterfaceImages.ContainsKey(fixture))
               {
                  lightingSwitchlegSystemTypeImage.ImageType = CanvasImageType.SystemType;
                  this.InterfaceImages.Add(fixture, lightingSwitchlegSystemTypeImage);
               }                                              
            }
            else if (fixtureGroup != null)
            {
               // For a group, each assigned lighting fixture that has a ballast interface adds its
               // own image, keyed by that fixture, with the image type left unchanged.
               foreach (Domain.Fixture assignedFixture in fixtureGroup.GetAssignedFixtures().Where(assignedfixture => assignedfixture.CurrentLoadTypePropertiesType.IsLighting() && assignedfixture.BallastInterface != null))
               {                  
                  this.InterfaceImages.Add(assignedFixture, assignedFixture.BallastInterface.GetCanvasImage());
               }
            }
                        
            // The name, drawing type and controller flag come from the fixture itself. Otherwise
            // the cast assumes the selection is a FixtureGroup.
            if (fixture != null)
            { 
               this.switchlegDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(fixture);

               this.fixtureName = fixture.Name;
               this.hasIntegratedController = fixture.HasIntegratedController;
            }
            else
            {
               FixtureGroup selectedFixtureGroup = (FixtureGroup)this.fixtureParameters.SelectedFixture;
               this.switchlegDrawingType = SwitchlegDrawingTypeHelper.GetSwitchlegDrawingType(selectedFixtureGroup);
               this.fixtureName = selectedFixtureGroup.Name;
               this.hasIntegratedController = selectedFixtureGroup.HasIntegratedController;
            }
         }
         else
         {
            // With no fixture, only the HVAC load type sets a drawing type and a localized name;
            // any other load type leaves the previous values in place.
            if (this.fixtureParameters.SelectedLoadType.IsHvac())
            {
               this.switchlegDrawingType = SwitchlegDrawingType.HVAC;
               this.fixtureName = VisualIdManager.GetManager().GetString(I18NStringKey.Hvac);
            }
         } 
      }      
      #endregion     
   }     
   
   /// <summary>
   /// Holds either a fixture with LoadType.None or a load type with a null fixture. Private setters
   /// limit construction to the two factories.
   /// </summary>
   public class FixtureStampParameters
   {
      public ProjectDomainObjectBase SelectedFixture { get; private set; }
      public LoadType SelectedLoadType { get; private set; }

      public static FixtureStampParameters GetFixtureStampParameters(ProjectDomainObjectBase fixture)
      {
         return new FixtureStampParameters() { SelectedFixture = fixture, SelectedLoadType = LoadType.None };
      }

      public static FixtureStampParameters GetFixtureStampParameters(LoadType loadType)
      {
         return new FixtureStampParameters() { SelectedFixture = null, SelectedLoadType = loadType };
      }

      /// <summary>
      /// Two instances are equal when their load types match and their fixtures are both null or
      /// Equals each other. For example, two parameters made from the same fixture are equal.
      /// </summary>
      public override bool Equals(object obj)
      {
         var other = obj as FixtureStampParameters;
         if (other != null)
         {
            return other.SelectedLoadType == this.SelectedLoadType &&
                   (other.SelectedFixture?.Equals(this.SelectedFixture) ?? (this.SelectedFixture == null));
            
         }
         return false;
      }

      public override int GetHashCode()
      {
         // The load type's hash is XORed with the fixture's hash, with a null fixture contributing
         // 0, so the result follows the same fields as Equals.
         return this.SelectedLoadType.GetHashCode() ^ (this.SelectedFixture == null ? 0 : this.SelectedFixture.GetHashCode());
      }
   }

   #region FloorConnectionHandlerBase

   /// <summary>
   /// Keeps an IConnectionHandler for derived handlers; its own hooks do nothing.
   /// </summary>
   class FloorConnectionHandlerBase
   {
      protected IConnectionHandler connectionHandler;
      public FloorConnectionHandlerBase(IConnectionHandler connectionHandler)
      {
         this.connectionHandler = connectionHandler;
      }
      /// <summary>
      /// No-op by default, so a floor change has no effect unless a derived handler overrides this.
      /// </summary>
      public virtual void FloorChanged(DrawingCanvas newCanvas)
      {
      }

      /// <summary>
      /// The ref parameters let an override replace the caller's shapes, last click and movement
      /// state; the base leaves them unchanged.
      /// </summary>
      public virtual void HandleMouseUp(DrawingCanvas canvas,
         ref List<ConnectionShape> activeDrawingShapes, ref IDrawableShape lastClickedShape, ref Point? lastClickedPoint, ref bool shapeMovementInProgress, SupportedFeatureType supportedFeatureType)
      {             
      }

   }
   #endregion


   #endregion
}
