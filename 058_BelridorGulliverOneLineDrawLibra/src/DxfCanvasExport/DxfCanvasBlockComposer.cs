/*
 * Builds DXF block references for lighting-device images in the catalog keyed by
 * DxfCanvasCatalogKey. GetDxfCanvasBlockComponent picks a layout from the list it receives: one
 * device becomes a single block, a container request places mapped devices at the anchor device's
 * anchor points, and several devices are ganged left to right inside a container block. Each
 * device has two names. The catalog block name comes from the model's image for the chosen image
 * type, and the report block name comes from the model number base plus an emergency or
 * inside-panel suffix. Custom devices, shade drives and shade couplers are drawn as shapes through
 * the same draw factory.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Drawing;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.OneLineDrawLibrary.DxfCanvasExport
{
    /// <summary>
    ///     This class provides services for composing Dxf blocks from given Model information which 
    ///     contains images to display.
    /// </summary>
    public static class DxfCanvasBlockComposer
    {
        /// <summary>
        /// Catalog key used for every block reference and bounds query in this class, so all device
        /// blocks must live in that one catalog.
        /// </summary>
        private const string DxfCanvasCatalogKey = "DxfCanvasSource";

        /// <summary>
        /// Keeps the report block name of an emergency device apart from the normal block of the
        /// same model number base.
        /// </summary>
        private const string ModelNumberSuffixForEmergencyBlocks = "_Emg";

        public const string DefaultFontStyle = "Arial";
        public const float DefaultFontSize = 12;

        /// <summary>
        /// Shared static font passed with CustomTextHeight into GetCustomBlock for custom device
        /// text. It is bold at 12 points, the same size as DefaultFontSize.
        /// </summary>
        public static Font DefaultBoldFont = new Font(DefaultFontStyle, 12.0f, System.Drawing.FontStyle.Bold);

        /// <summary>
        /// Appended to the joined names of the mapped devices to name the block that holds an
        /// anchor device and its mapped devices.
        /// </summary>
        private const string Container = "_Container";

        private const double CustomTextHeight = 8;

        /// <summary>
        ///     This method creates Dxf block from given dxf page model
        /// </summary>
        /// <param name="pageModel">
        ///     Dxf page model
        /// </param>
        /// <param name="baseName">
        ///     Base name to insert in report
        /// </param>
        /// <param name="blockNameInReport">
        ///     Block name to insert in modelspace of report
        /// </param>
        /// <returns>
        ///     Dxf Block created
        /// </returns>
        public static IDxfPageComponent GetDxfCanvasBlockComponent(IDxfPageModel pageModel, string baseName, string blockNameInReport)
        {
            // The report name is passed through GetValidBlockName before use, while baseName is
            // paired with the catalog key to find the source block.
            return DxfDrawFactory.GetInstance().GetDxfBlockReference(pageModel, new ReportBlockInfo(baseName, DxfCanvasCatalogKey), DxfReportUtility.GetValidBlockName(blockNameInReport));
        }

        /// <param name="isDeviceContainer"> Specifies if single device with anchors is being represented by using a container. It is necessary to differentiate this case and call the appropirate method 
        /// as GetDxfDeviceBlockComponenet uses container internally to handle single device with anchor point</param>
        public static IDxfPageComponent GetDxfCanvasBlockComponent(IDxfPageModel pageModel, IList<DxfCanvasImageInfo> deviceImageInfos, double areaHeight, bool isDeviceContainer = false)
        {
            IDxfPageComponent result = null;
            // A one-item list always takes the single-device path, even when isDeviceContainer is
            // true, so the container path is reached only with two or more items.
            if (deviceImageInfos.Count == 1)
            {
                result = GetDxfDeviceBlockComponent(pageModel, deviceImageInfos[0], areaHeight);
            }
            else if (isDeviceContainer)
            {
                result = GetDxfDeviceContainerBlockComponent(pageModel, deviceImageInfos);
            }
            else if (deviceImageInfos.Count > 1)
            {
                result = GetDxfCanvasGangedBlockComponent(pageModel, deviceImageInfos, areaHeight);
            }
            // Stays null when the list is empty and isDeviceContainer is false.
            return result;
        }

        public static IDxfPageComponent GetDxfCanvasBlockComponentForCustomDevice(IDxfPageModel pageModel, IControlCustomImageParam customControlParam, string customBlockName)
        {
            IDxfDraw dxfDrawObj = DxfDrawFactory.GetInstance();
            IDxfPageComponent dxfCanvasLibraryBlockComponent = dxfDrawObj.GetCustomBlock(pageModel, customControlParam, customBlockName, CustomTextHeight, DefaultBoldFont);
            // Moving the base point to the centre lets callers place the custom block by its
            // middle.
            dxfDrawObj.ChangeBlockBasePoint(dxfCanvasLibraryBlockComponent, DxfBlockBasepointPositon.Centre);
            return dxfCanvasLibraryBlockComponent;
        }
        public static IDxfPageComponent GetDxfCanvasBlockComponentForShadeDrive(IDxfPageModel pageModel, double width, string fillColor, double borderWidth, string borderColor, string shadeDriveBlockName)
        {
            IDxfDraw dxfDrawObj = DxfDrawFactory.GetInstance();
            IDxfPageComponent dxfCanvasLibraryBlockComponent = dxfDrawObj.GetTwoConcentricCircleBlock(pageModel, width, fillColor, borderWidth, borderColor, shadeDriveBlockName);
            return dxfCanvasLibraryBlockComponent;
        }

        public static IDxfPageComponent GetDxfCanvasBlockComponentForShadeCoupler(IDxfPageModel pageModel, Rect couplerRectangle, string fillColor, string shadeCouplerBlockName)
        {
            IDxfDraw dxfDrawObj = DxfDrawFactory.GetInstance();
            IDxfPageComponent dxfCanvasLibraryBlockComponent = dxfDrawObj.GetRectangularBlock(pageModel, couplerRectangle, fillColor, shadeCouplerBlockName);
            return dxfCanvasLibraryBlockComponent;
        }

        public static Bounds GetBoundsOfShadeCallout(string shadeCalloutBlockName, double DxfCanvasFloorPlanScaleFactor)
        {
            IDxfDraw dxfDrawObj = DxfDrawFactory.GetInstance();
            // Bounds are scaled by the given factor, unlike the unscaled bounds queries used for
            // layout below.
            return dxfDrawObj.GetBoundsOfDxfBlock(DxfCanvasCatalogKey, shadeCalloutBlockName, new ScaleFactor(DxfCanvasFloorPlanScaleFactor));
        }

        #region Private Methods
        private static IDxfPageComponent GetDxfDeviceBlockComponent(IDxfPageModel pageModel, DxfCanvasImageInfo deviceImageInfo, double areaHeight)
        {
            // The area height is part of the name, so the same device at different heights gives
            // separate report blocks. For example, model base "ABC" at height 2.5 gives
            // "ABC_H_2.5".
            string blockNameInReport = GetDeviceBlockNameInReport(deviceImageInfo) + "_H_" + areaHeight;
            string blockName = GetBlockName(deviceImageInfo);
            IDxfPageComponent dxfBlockRef = GetDxfCanvasBlockComponent(pageModel, blockName, blockNameInReport);
            dxfBlockRef.AddSubPageComponent(dxfBlockRef);

            return dxfBlockRef;
        }

        /// <summary>
        ///  This method creates block quivavalnet to container containing the anchor device and its mapped devices
        /// </summary>
        private static IDxfPageComponent GetDxfDeviceContainerBlockComponent(IDxfPageModel pageModel, IList<DxfCanvasImageInfo> deviceImageInfos)
        {
            // Anchor points always come from the first device, which is the anchor device. The
            // remaining items are the devices mapped onto it.
            ModelInfo deviceModelInfo = deviceImageInfos[0].ModelInfo;

            string blockName = GetBlockName(deviceImageInfos[0]);
            string blockNameInReport = GetDeviceBlockNameInReport(deviceImageInfos[0]);

            IDxfPageComponent canvasLibraryBlockComponent = null;
            IDxfDraw exportService = DxfDrawFactory.GetInstance();

            IList<Point> anchorPoints = deviceModelInfo.GetCanvasImage().AnchorPoints;
            // With no anchor points, no container is made and only the first device's block is
            // returned.
            if (anchorPoints.Count > 0)
            {
                // The base block's catalog bounds are used both to centre the base device and to
                // turn anchor coordinates into container coordinates.
                Bounds bndBaseDeviceBlock = exportService.GetBoundsOfDxfBlock(DxfCanvasCatalogKey, blockName);

                string combinedDeviceContainerKey = string.Empty;

                // The container name joins the report names of the mapped devices only, from index
                // 1 on. With mapped names "A" and "B_Emg" the raw key is "AB_Emg", then it is
                // validated and "_Container" is appended.
                deviceImageInfos.Skip(1).ToList().ForEach(item =>
                {
                    combinedDeviceContainerKey += GetDeviceBlockNameInReport(item);
                });

                //create container
                canvasLibraryBlockComponent = exportService.GetContainerDxfPageComponent(DxfReportUtility.GetValidBlockName(combinedDeviceContainerKey) + Container, pageModel, true);

                //Add base block
                Point anchorPoint = new Point((bndBaseDeviceBlock.MinX + bndBaseDeviceBlock.Width / 2.0), (bndBaseDeviceBlock.MinY + bndBaseDeviceBlock.Height / 2.0));
                // The base device is inserted at the centre of its own bounds. For example, MinX 0
                // and Width 10 give x = 5.
                IDxfPageComponent deviceCanvasLibraryBlockComponent = GetDxfCanvasBlockComponent(pageModel, blockName, blockNameInReport);
                exportService.InsertComponentInComponent(deviceCanvasLibraryBlockComponent, canvasLibraryBlockComponent, anchorPoint);

                //import devices in container 
                int mappedDeviceBlockIndex = 0;
                foreach (DxfCanvasImageInfo imageInfo in deviceImageInfos.Skip(1))
                {
                    blockName = GetBlockName(imageInfo);
                    blockNameInReport = GetDeviceBlockNameInReport(imageInfo);

                    // The anchor X is measured from the block's left edge and the anchor Y
                    // downward from its top edge. With MaxY 20 and an anchor Y of 4, the device
                    // lands at y = 16. Anchors pair with mapped devices in list order.
                    anchorPoint = new Point(bndBaseDeviceBlock.MinX + anchorPoints[mappedDeviceBlockIndex].X, bndBaseDeviceBlock.MaxY - anchorPoints[mappedDeviceBlockIndex].Y);

                    deviceCanvasLibraryBlockComponent = GetDxfCanvasBlockComponent(pageModel, blockName, blockNameInReport);
                    exportService.InsertComponentInComponent(deviceCanvasLibraryBlockComponent, canvasLibraryBlockComponent, anchorPoint);

                    // Because of the check below, mapped devices beyond the number of anchor
                    // points are never placed, and the index never goes past anchorPoints.
                    ++mappedDeviceBlockIndex;

                    //Devices which are not adjacent must have a larger area than the area it occupies. This larger area is encoded as additional anchor points
                    //This check will prevents us from importing the additional anchor points as blocks at corners which will look like a new devices has been added
                    if (mappedDeviceBlockIndex >= anchorPoints.Count)
                        break;
                }

                //reset the block point to center so further translations can applied from center
                exportService.ChangeBlockBasePoint(canvasLibraryBlockComponent, DxfBlockBasepointPositon.Centre);
            }
            else
            {
                // The fallback keeps the base names computed above, so any mapped devices in the
                // list are ignored.
                canvasLibraryBlockComponent = GetDxfCanvasBlockComponent(pageModel, blockName, blockNameInReport);
            }
            return canvasLibraryBlockComponent;
        }

        private static IDxfPageComponent GetDxfCanvasGangedBlockComponent(IDxfPageModel pageModel, IList<DxfCanvasImageInfo> deviceImageInfos, double areaHeight)
        {
            string blockName, blockNameInReport;

            // Ends as the reference of the last device inserted. The method returns the container,
            // not this reference.
            IDxfPageComponent dxfBlockRef = null;
            IDxfPageComponent containerBlockRef;
            IDxfDraw drawUtility = DxfDrawFactory.GetInstance();

            Point targetPoint;
            double totalWidth = 0;
            List<Bounds> bndDevices = new List<Bounds>();


            List<KeyValuePair<string, string>> blockDetails = new List<KeyValuePair<string, string>>();

            string blockNameDxfPageModal = string.Empty;


            // The first pass gathers every name and bound before the container is made, because
            // the container's name depends on all the devices.
            foreach (DxfCanvasImageInfo deviceImageInfo in deviceImageInfos)
            {
                blockName = GetBlockName(deviceImageInfo);
                blockNameInReport = GetDeviceBlockNameInReport(deviceImageInfo) + "_H_" + areaHeight;

                blockDetails.Add(new KeyValuePair<string, string>(blockName, blockNameInReport));

                Bounds bnd = drawUtility.GetBoundsOfDxfBlock(DxfCanvasCatalogKey, blockName);

                bndDevices.Add(bnd);
                blockNameDxfPageModal += blockNameInReport;
            }

            // The container name joins every device's report name, each already carrying "_H_" and
            // the area height, so a different order or set of devices makes a different block.
            containerBlockRef = drawUtility.GetContainerDxfPageComponent(DxfReportUtility.GetValidBlockName(blockNameDxfPageModal), pageModel, true);

            for (int i = 0; i < blockDetails.Count; ++i)
            {
                // Devices sit side by side, each centred at the running width plus half its own
                // width and at half its own height. Widths 4 and 6 put the centres at x = 2 and x
                // = 7, and totalWidth ends at 10.
                targetPoint = new Point(totalWidth + bndDevices[i].Width / 2, bndDevices[i].Height / 2);
                dxfBlockRef = GetDxfCanvasBlockComponent(pageModel, blockDetails[i].Key, blockDetails[i].Value);
                containerBlockRef.AddSubPageComponent(dxfBlockRef);

                //add to the position
                drawUtility.InsertComponentInComponent(dxfBlockRef, containerBlockRef, targetPoint);

                totalWidth += bndDevices[i].Width;
            }

            // The base point is the horizontal middle of the row at half the smallest device
            // height. Widths 4 and 6 with heights 3 and 5 give (5, 1.5).
            drawUtility.ChangeBlockBasePoint(containerBlockRef, new Point(totalWidth / 2, bndDevices.Min(bnd => bnd.Height) / 2));

            return containerBlockRef;
        }
        #endregion

        #region HelperMethods
        private static string GetDeviceBlockNameInReport(DxfCanvasImageInfo deviceImageInfo)
        {
            // Emergency wins over inside-panel when both flags are set, the same precedence
            // GetBlockName uses. The inside-panel suffix is the literal text shown, spaces
            // included.
            string imageName = deviceImageInfo.ModelInfo.BelridorModelNumberBase;
            if (deviceImageInfo.IsEmergency)
            {
                imageName += ModelNumberSuffixForEmergencyBlocks;
            }
            else if (deviceImageInfo.InsideThePanel)
            {
                imageName += "Inside the panel";
            }
            return imageName;
        }

        private static string GetBlockName(DxfCanvasImageInfo deviceImageInfos)
        {
            // Returns the catalog source block name for the chosen image type, not the name used
            // in the report.
            string imageName = string.Empty;

            if (deviceImageInfos.IsEmergency)
            {
                imageName = deviceImageInfos.ModelInfo.GetImageName(ImageType.CanvasEmergency);
            }
            else if (deviceImageInfos.InsideThePanel)
            {
                imageName = deviceImageInfos.ModelInfo.GetImageName(ImageType.CanvasInsideTheEnclosure);
            }
            else
            {
                imageName = deviceImageInfos.ModelInfo.GetImageName(ImageType.CanvasDrawing);
            }

            return imageName;
        }
        #endregion
    }

    /// <summary>
    /// This structure defines a Dxf canvas image info
    /// </summary>
    public struct DxfCanvasImageInfo
    {
        /// <summary>
        /// Model info
        /// </summary>
        public ModelInfo ModelInfo { get; set; }
        /// <summary>
        /// Flag indicating whether emergency image is to be used for block creation
        /// </summary>
        public bool IsEmergency { get; set; }
        /// <summary>
        /// Flag indicating whether normal image inside panel is to be used for block creation
        /// </summary>
        public bool InsideThePanel { get; set; }
    }
}
