/*
 * Draws one riser item into the DXF page in a fixed order: its text first, then container handling
 * if it has children or the device block if it has none, then a dashed border. Geometry comes from
 * the view data's GetDrawingData callback and is mapped into DXF coordinates with
 * RiserTransformationGroup. Sizes scale with the renderer's RiserGridScaleFactor. For a device, a
 * fresh RiserDxfConfigurationProvider is trimmed to match the device data before the decorator
 * composes the block, so one device's layer choices never affect another's.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.OneLineDrawLibrary;
using Report = Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using System.Drawing;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserDxfDeviceView : RiserDxfViewBase
    {
        RiserViewConfiguration configuration;

        public RiserDxfDeviceView(IRiserViewData riserViewData) : base(riserViewData)
        {
            // Stays null when the configuration is not a RiserViewConfiguration; DrawText checks
            // for that case.
            configuration = riserViewData.DrawingConfiguration as RiserViewConfiguration;

            DrawText(riserViewData);
            if (riserViewData.ChildViewData.Any())
            {
                CreateContainer(riserViewData);
            }
            else
            {
                CreateContent(riserViewData);
            }

            DrawBorder(riserViewData);
        }

        #region  RiserView DxfDrawing
        private void CreateContainer(IRiserViewData riserViewData)
        {
        }

        private void CreateContent(IRiserViewData riserViewData)
        {
            // A leaf node must be a RiserItemViewData; any other type throws InvalidCastException
            // at this cast.
            var data = (RiserItemViewData) riserViewData;
            var drawingData = riserViewData.GetDrawingData();
           
            if (drawingData != null)
            {
                var dxfConfigurationProvider = new RiserDxfConfigurationProvider();
                // The I/O direction layers are removed whenever the device asks for it, regardless
                // of the wiring checks that follow.
                if (data.ShouldOverrideIODirections())
                {
                    dxfConfigurationProvider.OverrideLayers(false, RiserDxfConfigurationProvider.GetIODirectionlayers());
                }
                // When the device shows its specific wiring, the I/O designer layer is removed.
                // Otherwise, the layer returned by GetOblaniaWiringLayer is removed if the device's
                // block contains it.
                if (data.DeviceData.ShowOblaniaWiring)
                {
                    dxfConfigurationProvider.OverrideLayers(false, RiserDxfConfigurationProvider.GetIOWiringLayer());
                }
                else if (ReportUtilities.IsOblaniaLayerPresentInBlock(data.DeviceData.ModelNumber))
                {
                    dxfConfigurationProvider.OverrideLayers(false, RiserDxfConfigurationProvider.GetOblaniaWiringLayer());
                }
                var deviceControlDecorator = new DeviceControlIntentDecorator(data.DeviceData,
                    XMLModelNumberToBlockMapper.Instance,
                    dxfConfigurationProvider,
                    data.DeviceDecoratorStyle);
                // The insertion point is converted to DXF space before insertion; it is the
                // top-left of the bounds unless layout moved it.
                var dxftransformationPoint = RiserTransformationGroup.Transform(drawingData.InsertionPoint);

                // The block is composed against this same page model and scaled by the same grid
                // scale factor as the rest of the riser.
                DxfDrawFactory.GetInstance().InsertComponentInPageModel(deviceControlDecorator.ComposeComponent(dxfPageModel),
                    dxfPageModel,
                    dxftransformationPoint,
                    null,
                    null,
                    Singleton<RiserRenderer>.Instance.RiserGridScaleFactor
                    );
            }
         }

        private void DrawText(IRiserViewData riserViewData)
        {
            
            var drawingData = riserViewData.GetDrawingData() as RiserDrawingData;
            // Text is drawn only if there is drawing data, a configuration with a font, and
            // non-empty text; if any is missing, the text is skipped without error.
            if (drawingData != null && configuration != null && configuration.Font!= null && !string.IsNullOrEmpty(riserViewData.Text))
            {
                using var font = new Font(configuration.Font.FontFamily.Source, (float)configuration.Font.FontSize);
                var dxftransformationPoint = RiserTransformationGroup.Transform(drawingData.TextInsertionPoint);
                
                // Text height is a tenth of the vertical grid scale. For example, scale Y 20 gives
                // height 2, attached middle-left at the text insertion point.
                dxfDrawUtility.DrawText(riserViewData.Text, DxfPageModel, dxftransformationPoint,
                font, 0.1 * Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y, double.NaN, DxfAttachmentPoint.MiddleLeft);
            }
        }

        private void DrawBorder(IRiserViewData riserViewData)
        {
            var drawingData = riserViewData.GetDrawingData() as RiserDrawingData;
           
            // Only visible, titled items get a border; empty text means no border, even when
            // IsBorderVisible is true.
            if (drawingData != null && configuration != null && riserViewData.IsBorderVisible && !string.IsNullOrEmpty(riserViewData.Text))
            {
                var bounds = RiserTransformationGroup.TransformBounds(drawingData.Bounds);
                // Dash width and offset are scaled by the grid factor.
                var dashLengths = GetTransformedDashLengths(Singleton<RiserRenderer>.Instance.RiserGridScaleFactor, configuration.Border.BorderDashWidth, configuration.Border.BorderDashOffset);
                dxfDrawUtility.DrawRectangle(bounds, DxfPageModel, Report.LineType.Dashed, null, dashLengths.ToArray());
            }
        }

        #endregion
    }
}
