/*
 * Wraps page-level block components for floor-plan drawing export into shapes and assigns each one
 * a drawing layer. Each public entry point asks DxfCanvasBlockComposer for a block. Device blocks
 * go on the Devices layer, and shade drives, couplers and callouts go on the Shades layer. For
 * graphical devices, the method also walks the block's sub-components and has
 * DxfCoverageShapeCreator add coverage hatches into them. These hatches are added to the page
 * model as a side effect and are not part of the returned shape. No state is kept between calls;
 * every method is static apart from the two block-name constants.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.DxfCanvasExport;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.FloorPlan.Export
{
    internal class DxfCanvasShapeCreator
    {
        /// <summary>
        /// Fixed block names shared by every shade drive and coupler on a page, so all instances of
        /// each kind go to the composer under one name.
        /// </summary>
        private const string shadeDriveBlockName = "Shade_Drive";
        private const string shadeCouplerBlockName = "Shade_Coupler";

        /// <summary>
        /// Creates the shape for graphical device.
        /// </summary>
        /// <param name="pageModel">The _page model.</param>
        /// <param name="deviceImageInfos">Device image infos.</param>
        /// <param name="areaHeight">The area height.</param>
        /// <param name="coverageScaleFactor">The coverage scale factor.</param>
        /// <param name="isDeviceContainer">Tells whether device is device container or not.</param>
        /// <returns>DxfCanvasShape object.</returns>
        internal static DxfCanvasShape CreateShapeForGraphicalDevice(IDxfPageModel pageModel, IList<DxfCanvasImageInfo> deviceImageInfos, double areaHeight, double coverageScaleFactor, bool isDeviceContainer = false)
        {
            // Stays null when the composer returns no block, and callers then receive null instead
            // of a shape.
            DxfCanvasShape dxfCanvasShape = null;

            // The composer builds one block from all the image infos. Any per-image parts end up
            // in SubPageComponents, which the loop below reads by position.
            var blockComponent = DxfCanvasBlockComposer.GetDxfCanvasBlockComponent(pageModel, deviceImageInfos, areaHeight, isDeviceContainer);
            if (blockComponent != null)
            {
                dxfCanvasShape = new DxfCanvasShape() { PageComponent = blockComponent };
                // Device blocks always land on the Devices layer, separate from the Shades layer
                // used by the shade methods below.
                dxfCanvasShape.DxfCanvasLayerType = DxfCanvasLayerType.Devices;

			}

			// Coverage is only drawn for sub-components that are not references, and this check
			// skips the loop when none qualify.
			if (blockComponent != null && blockComponent.SubPageComponents != null && blockComponent.SubPageComponents.Any(pageComponent => !pageComponent.IsReference))
            {
                // The same index i selects both the sub-component and deviceImageInfos[i], so the
                // composer must keep sub-components in image-info order with at least as many
                // image infos as sub-components.
                for (int i = 0; i < blockComponent.SubPageComponents.Count; i++)
                {
                    if (!blockComponent.SubPageComponents[i].IsReference)
                    {
                        // Passes a one-element list, so each sub-block gets hatches only for the
                        // model of its own image info. It also passes the same areaHeight and
                        // coverageScaleFactor that sized the block.
                        DxfCoverageShapeCreator.CreateCoverageShapeForGraphicalDevice(pageModel, blockComponent.SubPageComponents[i], new List<ModelInfo> { deviceImageInfos[i].ModelInfo }, areaHeight, coverageScaleFactor);
                    }
                }
            }

            // The coverage hatches were written into the sub-blocks through the page model, so the
            // returned shape only wraps the block component.
            return dxfCanvasShape;
        }

        /// <summary>
        /// Creates the shape for custom device.
        /// </summary>
        /// <param name="pageModel">The _page model.</param>
        /// <param name="customControlDeviceTemplate">The custom control device template.</param>
        /// <returns>DxfCanvasShape object.</returns>
        internal static DxfCanvasShape CreateShapeForCustomDevice(IDxfPageModel pageModel, CustomControlDeviceTemplate customControlDeviceTemplate)
        {
            DxfCanvasShape dxfCanvasShape = null;

			// The custom image data is read from the template's parameters under
			// Parameter.CustomControlData and is handed to the composer unchanged.
			IControlCustomImageParam customImageParam = customControlDeviceTemplate.DeviceTemplateParameters.GetProperty<IControlCustomImageParam>(Parameter.CustomControlData);
            // The block name comes from the template's full model number and is passed through
            // GetValidBlockName before use, so the composer receives the adjusted name and not the
            // raw number.
            IDxfPageComponent blockComponent = DxfCanvasBlockComposer.GetDxfCanvasBlockComponentForCustomDevice(pageModel, customImageParam, DxfReportUtility.GetValidBlockName(FullBelridorModelNumber.GetFullBelridorModelNumber(customControlDeviceTemplate)));

            if (blockComponent != null)
            {
                dxfCanvasShape = new DxfCanvasShape() { PageComponent = blockComponent };
                dxfCanvasShape.DxfCanvasLayerType = DxfCanvasLayerType.Devices;
            }

            // Null when the composer produced no block for this template.
            return dxfCanvasShape;
        }

        /// <summary>
        /// Creates the shape for shade drive.
        /// </summary>
        /// <param name="pageModel">The _page model.</param>
        /// <param name="width">The width.</param>
        /// <param name="fillColor">Color of the fill.</param>
        /// <param name="borderWidth">Width of the border.</param>
        /// <param name="borderColor">Color of the border.</param>
        /// <returns>DxfCanvasShape object.</returns>
        internal static DxfCanvasShape CreateShapeForShadeDrive(IDxfPageModel pageModel, double width, string fillColor, double borderWidth, string borderColor)
        {
            DxfCanvasShape dxfCanvasShape = null;

            // Every shade drive uses shadeDriveBlockName, with its width, fill, border width and
            // border colour passed alongside for the composer to draw.
            var blockComponent = DxfCanvasBlockComposer.GetDxfCanvasBlockComponentForShadeDrive(pageModel, width, fillColor, borderWidth, borderColor, shadeDriveBlockName);
            if (blockComponent != null)
            {
                dxfCanvasShape = new DxfCanvasShape() { PageComponent = blockComponent };
                // Shade drives, couplers and callouts all share the Shades layer.
                dxfCanvasShape.DxfCanvasLayerType = DxfCanvasLayerType.Shades;

			}
            return dxfCanvasShape;
        }

        /// <summary>
        /// Creates the shape for shade coupler.
        /// </summary>
        /// <param name="pageModel">The _page model.</param>
        /// <param name="couplerRectangle">The coupler rectangle.</param>
        /// <param name="fillColor">Color of the fill.</param>
        /// <returns>DxfCanvasShape object.</returns>
        internal static DxfCanvasShape CreateShapeForShadeCoupler(IDxfPageModel pageModel, Rect couplerRectangle, string fillColor)
        {
            DxfCanvasShape dxfCanvasShape = null;

            // The coupler's geometry comes entirely from couplerRectangle, with its position and
            // size in page units, filled with fillColor under the shared coupler block name.
            var blockComponent = DxfCanvasBlockComposer.GetDxfCanvasBlockComponentForShadeCoupler(pageModel, couplerRectangle, fillColor, shadeCouplerBlockName);
            if (blockComponent != null)
            {
                dxfCanvasShape = new DxfCanvasShape() { PageComponent = blockComponent };
                dxfCanvasShape.DxfCanvasLayerType = DxfCanvasLayerType.Shades;
			}
            return dxfCanvasShape;
        }

		/// <summary>
		/// Creates the shape for shade callout.
		/// </summary>
		/// <param name="pageModel">The pageModel.</param>
		/// <param name="blockName">The blockName.</param>
		/// <returns>DxfCanvasShape object.</returns>
		internal static DxfCanvasShape CreateShapeForShadeCallout(IDxfPageModel pageModel, string blockName)
        {
            DxfCanvasShape dxfCanvasShape = null;

			// blockName is passed twice, once in each of the two name parameters of this composer
			// overload.
			var blockComponent = DxfCanvasBlockComposer.GetDxfCanvasBlockComponent(pageModel, blockName, blockName);

            if (blockComponent != null)
            {
                dxfCanvasShape = new DxfCanvasShape() { PageComponent = blockComponent };
                dxfCanvasShape.DxfCanvasLayerType = DxfCanvasLayerType.Shades;
            }
            return dxfCanvasShape;
        }

		/// <summary>
		/// Gets bounds of shade callout.
		/// </summary>
		/// <param name="DxfCanvasFloorPlanScaleFactor">The DxfCanvasFloorPlanScaleFactor.</param>
		/// <param name="blockName">The block name.</param>
		/// <returns>Bounds of the shade callout.</returns>
		internal static Bounds GetBoundsOfShadeCallout(double DxfCanvasFloorPlanScaleFactor, string blockName)
        {
            // The argument order here is the reverse of this method's own parameters: block name
            // first, scale factor second.
            return DxfCanvasBlockComposer.GetBoundsOfShadeCallout(blockName, DxfCanvasFloorPlanScaleFactor);
        }
    }
}
