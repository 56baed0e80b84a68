/*
 * Turns one floor-plan sheet into a DXF page model. ImportFloorPlan must run first. It works out
 * the scale factor and canvas size from the sheet, saves the rendered plan as a JPEG and links it
 * in, or draws a plain outline if no image was saved. Each later AddGraphicalItem call builds a
 * block for an enclosure, control station, sensor or drawn shade. It places the block with the
 * stored scale factor and canvas height, so items added before the import land at scale 1.0
 * against a zero-height canvas. InsertLegendData and SetLayerState then add the legend at the
 * plan's far corner and copy the visibility of the range layers.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Export;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.DxfCanvasExport;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
   [BelridorLogging]
   public class DxfCanvas : ICanvas
   {
      /// <summary>
      /// All page-model changes go through this factory instance: creating the page, inserting
      /// blocks, images, rectangles and layer states.
      /// </summary>
      private IDxfDraw dxfDrawUtility = DxfDrawFactory.GetInstance();

      private const double FeetToInches = 12;
      private const double InchesToMillimeter = 25.4;

      /// <summary>
      /// Stays zero until SetDxfCanvasSize runs inside ImportFloorPlan; point placement and the
      /// image scale both read it.
      /// </summary>
      private Size dxfCanvasSize = new Size(0.0, 0.0);
      /// <summary>
      /// Chosen once per canvas. It fixes the page model's unit, the legend's unit and whether the
      /// scale factor is multiplied by InchesToMillimeter.
      /// </summary>
      private readonly MeasurementUnit dxfDrawingUnit;
      /// <summary>
      /// Starts at 1.0 and is replaced only when the sheet's image has a canvas scale set; every
      /// placed block, point and length uses it.
      /// </summary>
      public double DxfCanvasFloorPlanScaleFactor { get; private set; }

      public IDxfPageModel DxfPageModel { get; private set; }

      public DxfCanvas() : this(MeasurementUnit.Inch)
      { }

      /// <summary>
      /// The page model is created here in the chosen unit, so changing the unit later would need a
      /// new canvas.
      /// </summary>
      public DxfCanvas(MeasurementUnit drawingUnit)
      {
         dxfDrawingUnit = drawingUnit;
         DxfPageModel = dxfDrawUtility.CreatePageModel(dxfDrawingUnit);
         DxfCanvasFloorPlanScaleFactor = 1.0;
      }

      /// <summary>
      /// Builds the block for the item and, if there is one, inserts it at its computed location
      /// and rotation on the layer named by its layer type, scaled by the floor-plan factor. Items
      /// that give no block (areas, undrawn shades, unhandled types) are only logged and null is
      /// returned.
      /// </summary>
      public IShape AddGraphicalItem(GraphicalObjectBase graphicalItem, ILayerOwner layerOwner = null)
      {
         DxfCanvasShape dxfShapeObject = CreateBlockForGraphicalObject(DxfPageModel, graphicalItem);
         if (dxfShapeObject is not null)
         {
            dxfDrawUtility.InsertComponentInPageModel(dxfShapeObject.PageComponent,
                DxfPageModel, dxfShapeObject.Location,
                dxfShapeObject.DxfCanvasLayerType.GetValueString(), dxfShapeObject.RotationAngle,
                new ScaleFactor(DxfCanvasFloorPlanScaleFactor));
         }
         else
            Log.LogInformation("{DeviceType} device with name: {DeviceName} was not added to canvas for export to DXF", graphicalItem.GraphicalItemType, graphicalItem.Name);

         return dxfShapeObject;
      }

      public void AddConnections(IShape sourceShape, List<KeyValuePair<IShape, IConnection>> destinationShapes)
      { }

      public void CreateConnectionsForGivenLink(IConnection connection, List<IShape> linkAssignedShapes, bool isForRecreate = false)
      { }

      /// <summary>
      /// Sets the canvas size before the image is handled, because the image scale below divides
      /// that size by the image's pixel size.
      /// </summary>
      public void ImportFloorPlan(GraphicalSheet graphicalFloorPlan, string floorPlanImageOutputPath)
      {
         SetDxfCanvasSize(graphicalFloorPlan);
         Size? planImageSize = null;
         string floorPlanImagePath = null;
         SaveFloorPlanImageForDxfCanvas(graphicalFloorPlan, floorPlanImageOutputPath, out planImageSize, out floorPlanImagePath);
         // Both outputs are checked because a failure after the path was chosen leaves a path but
         // no size.
         if (planImageSize is not null && !string.IsNullOrEmpty(floorPlanImagePath))
         {
            // Per-axis scale from image pixels to drawing units; for example a 480-unit-wide
            // canvas over a 2400-pixel-wide image gives 0.2.
            Size size = new Size(dxfCanvasSize.Width / planImageSize.Value.Width, dxfCanvasSize.Height / planImageSize.Value.Height);
            dxfDrawUtility.InsertImageExternalReference(floorPlanImagePath, DxfPageModel, planImageSize.Value, size,
                             DxfCanvasLayerType.FloorPlan.GetValueString());
         }
         else
         {
            // Without a saved image, the plan's extent is still shown as a rectangle from the
            // origin to the canvas size.
            dxfDrawUtility.DrawRectangle(new Rect(0.0, 0.0, dxfCanvasSize.Width, dxfCanvasSize.Height), DxfPageModel, OneLineDrawLibrary.Report.LineType.Solid);
         }
      }

      /// <summary>
      /// Returns the size the composer reports for the legend it wrote into the page model.
      /// </summary>
      public Size InsertLegendData(GraphicalSheet graphicalFloorPlan)
      {
         var legendPageProperties = new LegendPageProperties(dxfDrawingUnit);
         var legendTableDecorator = new LegendTableDecorator(graphicalFloorPlan, legendPageProperties);
         // The insertion point is the sheet's full width and height in drawing units, so the
         // legend is placed against the plan's far corner. It uses the current scale factor, so it
         // belongs after ImportFloorPlan.
         legendTableDecorator.ResetInsertionPoint(
             new Point(DXFShapeHelper.GetValueInSelectedUnits(graphicalFloorPlan.Size.Width, DxfCanvasFloorPlanScaleFactor),
             DXFShapeHelper.GetValueInSelectedUnits(graphicalFloorPlan.Size.Height, DxfCanvasFloorPlanScaleFactor)));

         var legendComposer = new LegendComposer();
         return legendComposer.Compose(DxfPageModel, legendTableDecorator);
      }

      /// <summary>
      /// Each DXF range layer is shown only when the matching floor-plan layer is Visible in the
      /// shared LayerInfoManager. Any other state hides it, so the export follows the view's
      /// current settings.
      /// </summary>
      public void SetLayerState()
      {
         var rfRangeLayerState = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.RFRange, null).LayerState == LayerState.On;
         var limelightRangeLayerState = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.LLRanges, null).LayerState == LayerState.On;
         var oblaniaRangeLayerState = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.OblaniaNetRanges, null).LayerState == LayerState.On;
         var occupancyRangeLayerState = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.OccupancyRanges, null).LayerState == LayerState.On;
         var ccxHubRangeLayerState = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.CCXHubRange, null).LayerState == LayerState.On;

         dxfDrawUtility.SetLayerState(DxfPageModel, DxfCanvasLayerType.RFRange.GetValueString(), rfRangeLayerState);
         dxfDrawUtility.SetLayerState(DxfPageModel, DxfCanvasLayerType.LimelightRange.GetValueString(), limelightRangeLayerState);
         dxfDrawUtility.SetLayerState(DxfPageModel, DxfCanvasLayerType.OblaniaNetRange.GetValueString(), oblaniaRangeLayerState);
         dxfDrawUtility.SetLayerState(DxfPageModel, DxfCanvasLayerType.OccupancyRange.GetValueString(), occupancyRangeLayerState);
         dxfDrawUtility.SetLayerState(DxfPageModel, DxfCanvasLayerType.CCXHubRange.GetValueString(), ccxHubRangeLayerState);
      }

      #region HELPER METHODS

      /// <summary>
      /// Chooses the block by item type. Areas, areas with range and any type not listed fall
      /// through and return null.
      /// </summary>
      private DxfCanvasShape CreateBlockForGraphicalObject(IDxfPageModel pageModel, GraphicalObjectBase graphicalItem)
      {
         DxfCanvasShape dxfShapeObject = null;
         List<DxfCanvasImageInfo> deviceImageInfos = new List<DxfCanvasImageInfo>();
         // The area height and the floor's physical-to-canvas ratio are passed on only for device
         // blocks; the shade path uses the canvas scale factor instead.
         double areaHeight = FloorPlanScaleFactorProvider.GetAreaHeight(graphicalItem);
         double floorPlanPhysicalToCanvasRatio = FloorPlanUtilities.GetFloorScaleFactor(graphicalItem.DefaultParentFloor);

         switch (graphicalItem.GraphicalItemType)
         {
            case GraphicalItemType.Enclosure:

               var graphicalEnclosure = (graphicalItem as GraphicalEnclosure);

               // The enclosure's own model comes first in the list. It is flagged emergency when
               // any device inside it is an emergency controller.
               deviceImageInfos.Add(new DxfCanvasImageInfo() { ModelInfo = graphicalEnclosure.AssociatedDomainObject.ModelInfo, IsEmergency = graphicalEnclosure.AssociatedDomainObject.GetEnclosureDevices().Any(device => device.IsEmergencyController) });
               var isDeviceContainer = graphicalEnclosure.IsDeviceContainer();
               if (isDeviceContainer)
               {
                  // For a device container, each contained device is added after the enclosure
                  // entry and marked as inside the panel.
                  deviceImageInfos.AddRange(graphicalEnclosure.AssociatedDomainObject.ObservableEnclosureDevices.Select(d => new DxfCanvasImageInfo() { ModelInfo = d.ModelInfo, IsEmergency = d.IsEmergencyController, InsideThePanel = true }));
               }

               dxfShapeObject = CreateShapeForGraphicalDevice(pageModel, graphicalEnclosure.DrawingData, deviceImageInfos, areaHeight, floorPlanPhysicalToCanvasRatio, isDeviceContainer);
               break;

            case GraphicalItemType.ControlStation:
               var graphicalControlstation = (graphicalItem as GraphicalControlStation);
               // A custom control is drawn only from the template of the first device in the
               // station. Other stations list every device's model.
               if (graphicalControlstation.IsCustomControl())
               {
                  dxfShapeObject = CreateShapeForCustomDevice(pageModel, graphicalControlstation.DrawingData, (CustomControlDeviceTemplate)(graphicalControlstation.AssociatedDomainObject.ObservableControlStationDevices[0].AssociatedTemplate));
               }
               else
               {
                  deviceImageInfos.AddRange(graphicalControlstation.AssociatedDomainObject.ObservableControlStationDevices.Select(d => new DxfCanvasImageInfo() { ModelInfo = d.ModelInfo, IsEmergency = d.IsEmergencyController }));
                  dxfShapeObject = CreateShapeForGraphicalDevice(pageModel, graphicalControlstation.DrawingData, deviceImageInfos, areaHeight, floorPlanPhysicalToCanvasRatio);
               };
               break;

            case GraphicalItemType.Sensor:
               var graphicalSensor = (graphicalItem as GraphicalSensor);
               deviceImageInfos.Add(new DxfCanvasImageInfo() { ModelInfo = graphicalSensor.AssociatedDomainObject.ModelInfo });
               dxfShapeObject = CreateShapeForGraphicalDevice(pageModel, graphicalSensor.DrawingData, deviceImageInfos, areaHeight, floorPlanPhysicalToCanvasRatio);
               break;

            case GraphicalItemType.ShadeSwitchLeg:
               var graphicalSwitchLeg = graphicalItem as GraphicalShadeSwitchLeg;
               // Undrawn shades give no block and are skipped by AddGraphicalItem.
               if (graphicalSwitchLeg.IsShadeDrawn)
               {
                  DXFShadeDrawingCreator creator = new DXFShadeDrawingCreator(graphicalSwitchLeg, DxfCanvasFloorPlanScaleFactor);
                  dxfShapeObject = creator.CreateShapeForDrawnShade(pageModel);
               }
               break;

            case GraphicalItemType.Area:
               break;

            case GraphicalItemType.GraphicalAreaWithRange:
               break;
         }
         return dxfShapeObject;
      }

      /// <summary>
      /// Only single-point drawing data is placed; any other drawing data, or a null result from
      /// the creator, gives null.
      /// </summary>
      private DxfCanvasShape CreateShapeForGraphicalDevice(IDxfPageModel pageModel, IDrawingData drawingData, IList<DxfCanvasImageInfo> deviceImageInfos, double areaHeight, double coverageScaleFactor, bool isDeviceContainer = false)
      {
         DxfCanvasShape dxfCanvasShape = null;
         if (drawingData is SinglePointData)
         {
            var singlePointData = (SinglePointData)drawingData;
            dxfCanvasShape = DxfCanvasShapeCreator.CreateShapeForGraphicalDevice(pageModel, deviceImageInfos, areaHeight, coverageScaleFactor, isDeviceContainer);
            if (dxfCanvasShape != null)
            {
               // The location depends on dxfCanvasSize.Height, so it is only right after
               // ImportFloorPlan has set the canvas size.
               dxfCanvasShape.Location = DXFShapeHelper.GetDxfPoint(singlePointData.Point, DxfCanvasFloorPlanScaleFactor, dxfCanvasSize.Height);
               // Reverses the sense of rotation: a stored angle of 90 becomes 270, and 0 becomes
               // 360.
               dxfCanvasShape.RotationAngle = 360 - singlePointData.RotationAngle;
            }
         }
         return dxfCanvasShape;
      }

      /// <summary>
      /// Places a custom-control block the same way as a device block, but the symbol comes from
      /// the template rather than model images.
      /// </summary>
      private DxfCanvasShape CreateShapeForCustomDevice(IDxfPageModel pageModel, IDrawingData drawingData, CustomControlDeviceTemplate customControlDeviceTemplate)
      {
         DxfCanvasShape dxfCanvasShape = null;
         if (drawingData is SinglePointData)
         {
            var singlePointData = (SinglePointData)drawingData;
            dxfCanvasShape = DxfCanvasShapeCreator.CreateShapeForCustomDevice(pageModel, customControlDeviceTemplate);
            if (dxfCanvasShape != null)
            {
               dxfCanvasShape.Location = DXFShapeHelper.GetDxfPoint(singlePointData.Point, DxfCanvasFloorPlanScaleFactor, dxfCanvasSize.Height);
               dxfCanvasShape.RotationAngle = 360 - singlePointData.RotationAngle;
            }
         }
         return dxfCanvasShape;
      }

      private DxfCanvasShape CreateShapeForGraphicalArea(IDxfPageModel pageModel, IDrawingData drawingData, string name)
      {
         if (drawingData is RectangleData)
         {
            var rectangleData = (RectangleData)drawingData;
            Rect areaRect = new Rect(DXFShapeHelper.GetDxfPoint(new Point(rectangleData.Left, rectangleData.Bottom), DxfCanvasFloorPlanScaleFactor, dxfCanvasSize.Height),
                             new Size(DXFShapeHelper.GetValueInSelectedUnits(rectangleData.Right - rectangleData.Left, DxfCanvasFloorPlanScaleFactor),
                                      DXFShapeHelper.GetValueInSelectedUnits(rectangleData.Bottom - rectangleData.Top, DxfCanvasFloorPlanScaleFactor)));

            dxfDrawUtility.DrawRectangle(areaRect, pageModel, OneLineDrawLibrary.Report.LineType.Solid);
         }
         return null;
      }

      /// <summary>
      /// Both outputs start as null and stay null when the renderer has no image. Errors during
      /// encoding or saving are caught and logged, so the caller sees missing outputs instead of an
      /// exception.
      /// </summary>
      private void SaveFloorPlanImageForDxfCanvas(GraphicalSheet graphicalFloorPlan, string imageOutputPath, out Size? imageSize, out string floorPlanImagePath)
      {
         imageSize = null;
         floorPlanImagePath = null;
         var floorPlanImageResult = FloorPlanRenderer.Instance.TryToGetFloorPlanImage(graphicalFloorPlan);
         if (floorPlanImageResult.ImageSource != null)
         {
            System.Drawing.Image imageFromStream = null;
            try
            {
               // The WPF bitmap is encoded to JPEG in memory and read back as a System.Drawing
               // bitmap, whose pixel size becomes the reported image size.
               JpegBitmapEncoder encoder = new JpegBitmapEncoder();
               BitmapFrame frame = BitmapFrame.Create((BitmapSource)floorPlanImageResult.ImageSource);
               encoder.Frames.Add(frame);
               using (var outStream = new MemoryStream())
               {
                  encoder.Save(outStream);
                  using (var streamBitmap = new System.Drawing.Bitmap(outStream))
                  {
                     imageFromStream = new System.Drawing.Bitmap(streamBitmap);
                  }
               }
               if (imageFromStream != null)
               {
                  floorPlanImagePath = GetFloorPlanImagePath(graphicalFloorPlan, imageOutputPath);
                  // An existing file at the same path is reused and not overwritten, although the
                  // size is still taken from the newly rendered image.
                  if (!File.Exists(floorPlanImagePath))
                  {
                     using (var floorPlanImage = new System.Drawing.Bitmap(imageFromStream))
                     {
                        floorPlanImage.Save(floorPlanImagePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                     }
                  }
                  imageSize = new System.Windows.Size(imageFromStream.Size.Width, imageFromStream.Size.Height);
               }
            }
            catch
            {
               Log.LogInformation("Failed to save Dxf canvas floor plan image.");
            }
            finally
            {
               imageFromStream?.Dispose();
            }
         }
      }

      /// <summary>
      /// The file name is the parent floor's name, a hyphen and the sheet name, with a .jpg
      /// extension. Sheets with the same floor and sheet names therefore share one file. The output
      /// folder is created if it is missing.
      /// </summary>
      private string GetFloorPlanImagePath(GraphicalSheet graphicalFloorPlan, string imageOutputPath)
      {
         FileInfo fileInfo = new FileInfo(graphicalFloorPlan.DrawingData.ImagePath);
         FloorPlanImage floorPlanImage = graphicalFloorPlan.DrawingData as FloorPlanImage;
         string pageNumber = floorPlanImage.PageNumber.ToString();
         var floorPlanImagePath = Path.Combine(imageOutputPath, $"{graphicalFloorPlan.AssociatedDomainObject.GetParentFloor().Name}-{graphicalFloorPlan.Name}{".jpg"}");
         if (!Directory.Exists(imageOutputPath))
         {
            Directory.CreateDirectory(imageOutputPath);
         }
         return floorPlanImagePath;
      }

      /// <summary>
      /// The scale factor is recomputed only when the sheet's drawing data is a floor-plan image
      /// with a canvas scale value. Otherwise the current factor, 1.0 on a new canvas, is used to
      /// size the canvas.
      /// </summary>
      private void SetDxfCanvasSize(GraphicalSheet graphicalFloorPlan)
      {
         var floorPlanImageTemp = graphicalFloorPlan.DrawingData as FloorPlanImage;
         if (floorPlanImageTemp != null)
         {
            if (floorPlanImageTemp.ScaleCanvasValue != null)
            {
               // The factor is a fixed constant divided by the sheet's canvas-to-physical ratio,
               // then multiplied by 12 (FeetToInches).
               DxfCanvasFloorPlanScaleFactor = Convert.ToDouble(0.010416666666666666) / floorPlanImageTemp.ScaleCanvasToPhysicalRatio * FeetToInches;
               if (dxfDrawingUnit == MeasurementUnit.Millimeter)
               {
                  // For millimetre drawings the inch-based factor is multiplied by 25.4, so a
                  // factor of 2 becomes 50.8.
                  DxfCanvasFloorPlanScaleFactor *= InchesToMillimeter;
               }
            }
         }
         dxfCanvasSize = new Size(DXFShapeHelper.GetValueInSelectedUnits(graphicalFloorPlan.Size.Width, DxfCanvasFloorPlanScaleFactor), DXFShapeHelper.GetValueInSelectedUnits(graphicalFloorPlan.Size.Height, DxfCanvasFloorPlanScaleFactor));
      }

      public Size GetCanvasSize()
      {
         return dxfCanvasSize;
      }

      /// <summary>
      /// Static accessor that gets the shared logger from BelridorLogging for every log call in this
      /// class.
      /// </summary>
      private static Microsoft.Extensions.Logging.ILogger<DxfCanvas> Log => BelridorLogging<DxfCanvas>.Log;
      #endregion
   }
}
