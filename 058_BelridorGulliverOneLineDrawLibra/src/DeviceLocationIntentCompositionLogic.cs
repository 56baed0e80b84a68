/*
 * Builds one drawing block for a device location on a one-line diagram. GetSubComponentsBounds
 * measures the devices first, and that sets the custom-block height reused by
 * CreateCustomDeviceBlock. The summed widths pick a column count, which fixes the wrap width and
 * the one-, two- or three-column text block. GetBaseComponent then stacks the text rows from the
 * bottom up and puts the device blocks and a zigzag wiring line above them. The quantity label
 * goes on top. The result is rebased to bottom centre, and FillBlockAttributes turns the devices'
 * attribute points into that frame.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.Composers;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using WW.Cad.Model;
using WW.Cad.Model.Tables;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Composes a device-location block by overriding the base composition hooks. It relies on
    /// controlIntentItemDecorator wrapping a DeviceLocationControlIntentItem and being a
    /// DeviceControlIntentDecorator.
    /// </summary>
    internal class DeviceLocationIntentCompositionLogic : ControlIntentCompositionLogic
    {
        #region constants
        /// <summary>
        /// Layout distances in drawing units. QuantityBottomMargin is also used as the horizontal
        /// padding added to custom block text width.
        /// </summary>
        private const double QuantityBottomMargin = 0.2;
        private const double DescriptionTopMargin = 0.12;
        private const double DescriptionInBetweenMargin = 0.05;
        private const double CustomDeviceBlockMarginFromFaceplate = -0.085;
        private const double MustacheOffsetY = 0.09;
        private const double MustacheOffsetX = 0.072;
        private const double SingleCustomBlockHeight = 0.7;
        #endregion
        /// <summary>
        /// Shared state between GetSubComponentsBounds, which sets it, and CreateCustomDeviceBlock,
        /// which reads it; null means custom blocks fall back to SingleCustomBlockHeight.
        /// </summary>
        private double? customBlockMaxHeight = null;
        private IModelNumberToBlockNameMapper modelNumberToBlockMapper;
        private const string Vierti2CSingleGangFaceplateModelKey = "LW-S-C2";
        /// <summary>
        /// Text block definitions sized for one, two or three device columns; each contains the
        /// TextPlaceHolder token that is replaced with row text.
        /// </summary>
        private ReportBlockInfo OneColumnTextBlockKey = new ReportBlockInfo("One Column Text Block", "ControlIntentSource");
        private ReportBlockInfo TwoColumnTextBlockKey = new ReportBlockInfo("Two Column Text Block", "ControlIntentSource");
        private ReportBlockInfo ThreeColumnTextBlockKey = new ReportBlockInfo("Three Column Text Block", "ControlIntentSource");
        private string TextPlaceHolder = "{text}";

        public DeviceLocationIntentCompositionLogic(IControlIntentItemDecorator controlIntentDecorator, IModelNumberToBlockNameMapper blockNameMapper, IDxfConfigurationProvider dxfConfiguation)
            : base(controlIntentDecorator, dxfConfiguation)
        {
            modelNumberToBlockMapper = blockNameMapper;
        }

        /// <summary>
        /// Stores the location's own BlockInfo in the inherited blockInfo field and returns it.
        /// When the decorated object is not a device location, the field keeps whatever value it
        /// already held.
        /// </summary>
        protected override ReportBlockInfo GetBaseComponentName()
        {
            if (controlIntentItemDecorator.ObjectToDecorate is DeviceLocationControlIntentItem)
            {
                blockInfo = ((DeviceLocationControlIntentItem)controlIntentItemDecorator.ObjectToDecorate).BlockInfo;
                if (blockInfo != null)
                {
                    // Block and catalog names are filled lazily from the model number only when
                    // either is missing, so already-resolved infos are left untouched.
                    if (string.IsNullOrEmpty(blockInfo.BlockName) || string.IsNullOrEmpty(blockInfo.CatalogName))
                    {
                        modelNumberToBlockMapper.UpdateBlockNameAndCatalog(blockInfo);
                    }
                }
            }
            return blockInfo;
        }

        /// <summary>
        /// Lays out the whole location block bottom-up inside a fresh container. It uses the text
        /// rows from y=0 up to yPointToInsertSubComponent, the device row above them, the optional
        /// quantity label above the tallest device, and a wiring line through the device insertion
        /// points.
        /// </summary>
        protected override IDxfPageComponent GetBaseComponent(IDxfPageModel model, ReportBlockInfo baseName)
        {
            var baseComponent = DxfDrawutility.GetContainerDxfPageComponent("BaseBlock", model);
            var subComponents = new List<ComponentLocation>();
            if (controlIntentItemDecorator.ObjectToDecorate is DeviceLocationControlIntentItem)
            {
                var deviceLocations = (DeviceLocationControlIntentItem)controlIntentItemDecorator.ObjectToDecorate;
                List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder = null;
                var decoratorStyle = ((DeviceControlIntentDecorator)controlIntentItemDecorator).DeviceDecoratorStyle;

                // Bounds are measured before any blocks are built, and the call also refreshes
                // customBlockMaxHeight for any custom blocks created later.
                var subComponentBounds = GetSubComponentsBounds();
                var sumOfSubComponentwidth = subComponentBounds.Sum(bound => bound.Width);
                var componentDisplacement = GetComponentDisplacement(subComponentBounds);
                // Column width is the device row width rounded up to whole fixed columns, so the
                // text wrap width and the horizontal centre (maxColumnWidth / 2) depend on it.
                var maxColumnWidth = GetMaxColumnWidth(sumOfSubComponentwidth + componentDisplacement);
                var deviceDetails = GetDeviceDetails(deviceLocations, maxColumnWidth);
                // Uses the same column count as GetMaxColumnWidth, so the chosen text block
                // matches the wrap width.
                var TextblockNameAndTextPlaceHoldeKeyValuePair = GetTextBlockNameAndTextPlaceHolder(sumOfSubComponentwidth + componentDisplacement);
                Bounds boundOfQuantityTextBlock = null;
                IDxfPageComponent quantityTextBlock = null;
                if (decoratorStyle.QuantityStyle.IsEnabled)
                {
                    // The localized quantity header, a colon and the quantity, upper-cased with
                    // the invariant culture.
                    string quantityText = string.Format("{0}: {1}", VisualIdManager.GetManager().GetString(I18NStringKey.QuantityHeader, ReportUtilities.ReportCultureInfo), deviceLocations.Quantity).ToUpperInvariant();
                    PopulateTextReplacement(ref textReplacementPlaceHolder, TextblockNameAndTextPlaceHoldeKeyValuePair.Value, quantityText);
                    // The text block is measured in a scratch page before being built for this
                    // model, because its height decides the label's y position later.
                    boundOfQuantityTextBlock = GetBoundsOfTextBlock(TextblockNameAndTextPlaceHoldeKeyValuePair.Key, textReplacementPlaceHolder);
                    quantityTextBlock = GetComponentBlock(model, TextblockNameAndTextPlaceHoldeKeyValuePair.Key, textReplacementPlaceHolder, decoratorStyle.QuantityStyle);
                }
                var subBaseComponentDetails = new Dictionary<IDxfPageComponent, Bounds>();
                foreach (var deviceDetail in deviceDetails)
                {
                    // Rows whose layer is disabled or whose text came out empty are skipped, so
                    // model or description rows added unconditionally in GetDeviceDetails can
                    // still drop out here.
                    if (deviceDetail.DxfLayerInfo.IsEnabled && !string.IsNullOrEmpty(deviceDetail.DeviceDetailText))
                    {
                        PopulateTextReplacement(ref textReplacementPlaceHolder, TextblockNameAndTextPlaceHoldeKeyValuePair.Value, deviceDetail.DeviceDetailText);
                        var componentBounds = GetBoundsOfTextBlock(TextblockNameAndTextPlaceHoldeKeyValuePair.Key, textReplacementPlaceHolder);
                        subBaseComponentDetails.Add(GetComponentBlock(model, TextblockNameAndTextPlaceHoldeKeyValuePair.Key, textReplacementPlaceHolder, deviceDetail.DxfLayerInfo), componentBounds);
                    }
                }

                // Total height of the text stack: the row heights plus one gap between each pair.
                // For example, rows of 0.1 and 0.2 give 0.3 + 0.05 = 0.35, and no rows gives 0.
                double yPointToInsertSubComponent = subBaseComponentDetails.Any() ? subBaseComponentDetails.Sum(kvp => kvp.Value.Height) + (subBaseComponentDetails.Count - 1) * DescriptionInBetweenMargin : 0;
                // A location with its own model number is drawn as its own single block (blockInfo
                // from GetBaseComponentName); otherwise the child devices or their ganged
                // faceplate are used.
                if (!string.IsNullOrEmpty(deviceLocations.ModelNumber))
                {
                    var kv = new ComponentLocation() { OneLineItemDxfBlockComponent = GetComponentBlock(model, blockInfo, null, true) };
                    subComponents = new List<ComponentLocation>() { kv };
                }
                else
                {
                    subComponents = GetSubComponents(model).ToList();
                }

                // subComponentBounds must hold at least one entry here, since Max throws on an
                // empty sequence.
                var maxSubComponentHeight = subComponentBounds.Select(s => s.Height).Max();
                if (decoratorStyle.QuantityStyle.IsEnabled)
                {
                    // The label is centred horizontally and sits above the text stack, the tallest
                    // device and its own height plus QuantityBottomMargin.
                    DxfDrawutility.InsertComponentInComponent(quantityTextBlock, baseComponent, new Point(maxColumnWidth / 2, yPointToInsertSubComponent + maxSubComponentHeight + boundOfQuantityTextBlock.Height + QuantityBottomMargin));
                }
                // The largest drop from a block's base point to its bottom edge, so every device's
                // lowest point clears the text stack by DescriptionTopMargin.
                var maxDistanceBetweenPointAndMaxBound = subComponentBounds.Max(bound => Math.Abs(bound.BasePoint.Y - bound.MinY));
                // Starting x for the device row, meant to centre the row inside maxColumnWidth
                // with the base-point offset taken into account.
                var displacement = (maxColumnWidth - sumOfSubComponentwidth + componentDisplacement) / 2;
                var yPointToInsertBaseComponent = yPointToInsertSubComponent + DescriptionTopMargin + maxDistanceBetweenPointAndMaxBound;

                var mustachePoints = new List<Point>();
                // Devices and bounds are paired by index, so both lists must be in the same order.
                for (int subComponentIndex = 0; subComponentIndex < subComponents.Count; subComponentIndex++)
                {
                    var subComponent = subComponents[subComponentIndex];
                    var subComponentBound = subComponentBounds[subComponentIndex];

                    // Shifts by the base point's distance from the block's left edge so that the
                    // block's left edge lands on the running displacement, then advances by its
                    // width.
                    subComponent.Location = new Point(displacement + Math.Abs(subComponentBound.BasePoint.X - subComponentBound.MinX), yPointToInsertBaseComponent);

                    DxfDrawutility.InsertComponentInComponent(subComponent.OneLineItemDxfBlockComponent, baseComponent, subComponent.Location);
                    displacement = displacement + subComponentBound.Width;
                    // Each device adds three points: one down-left, the insertion point and one
                    // down-right. For a device at (1, 2) this gives (0.928, 1.91), (1, 2) and
                    // (1.072, 1.91).
                    mustachePoints.AddRange(new List<Point>() { new Point(subComponent.Location.X - MustacheOffsetX, subComponent.Location.Y - MustacheOffsetY), subComponent.Location, new Point(subComponent.Location.X + MustacheOffsetX, subComponent.Location.Y - MustacheOffsetY) });
                }
                if (mustachePoints.Count > 0 && decoratorStyle != null && decoratorStyle.WiringLayer != null)
                {
                    // The line is extended horizontally by MustacheOffsetX at both ends. For the
                    // example above, that adds (0.856, 1.91) before and (1.144, 1.91) after.
                    mustachePoints.Insert(0, new Point(mustachePoints[0].X - MustacheOffsetX, mustachePoints[0].Y));
                    mustachePoints.Add(new Point(mustachePoints.Last().X + MustacheOffsetX, mustachePoints.Last().Y));
                    DxfDrawutility.DrawLines(mustachePoints.AsReadOnly(), baseComponent, decoratorStyle.WiringLayer);
                }
                foreach (var subComponentDetail in subBaseComponentDetails)
                {
                    // Rows go from the top of the stack downward: each one goes in at the current
                    // y, then y drops by its height plus the gap, ending near 0.
                    DxfDrawutility.InsertComponentInComponent(subComponentDetail.Key, baseComponent, new Point(maxColumnWidth / 2, yPointToInsertSubComponent));
                    yPointToInsertSubComponent -= (subComponentDetail.Value.Height + DescriptionInBetweenMargin);
                }
            }
            // Rebasing must come before FillBlockAttributes, which subtracts the block's base
            // point to express attribute points relative to it.
            DxfDrawutility.ChangeBlockBasePoint(baseComponent, DxfBlockBasepointPositon.BottomCenter);
            FillBlockAttributes(baseComponent, subComponents);
            return baseComponent;
        }

        /// <summary>
        /// Collects named attribute points from every sub block into the base block's frame (sub
        /// point + insertion location − base point) and hands them to the decorator. When several
        /// sub blocks share a key, the first one wins, and the decorator is called even when
        /// nothing was found.
        /// </summary>
        private void FillBlockAttributes(IDxfPageComponent baseComponent, List<ComponentLocation> subComponents)
        {
            var attributeLocations = new Dictionary<string, Point>();
            if (baseComponent != null && baseComponent.Component is DxfBlock)
            {
                var basePointOfBaseComponent = ((DxfBlock)baseComponent.Component).BasePoint;
                foreach (var subComponent in subComponents)
                {
                    var blockAttributeLocations = DxfDrawutility.ReadBlockPointData(subComponent.OneLineItemDxfBlockComponent);
                    foreach (var key in blockAttributeLocations.Keys)
                    {
                        if (!attributeLocations.ContainsKey(key))
                        {
                            attributeLocations.Add(key, new Point(blockAttributeLocations[key].X + subComponent.Location.X + (-basePointOfBaseComponent.X), blockAttributeLocations[key].Y + subComponent.Location.Y - basePointOfBaseComponent.Y));
                        }
                    }
                }

            }
            if (controlIntentItemDecorator is DeviceControlIntentDecorator)
            {
                ((DeviceControlIntentDecorator)controlIntentItemDecorator).FillBlockAttributes(attributeLocations);
            }
        }

        /// <summary>
        /// Draws a placeholder device for custom or generic block infos. It is a rectangle sized to
        /// the label text, wrapped in a gang-position faceplate outline when State names one, with
        /// the label centred inside and the block rebased to bottom centre.
        /// </summary>
        protected override IDxfPageComponent CreateCustomDeviceBlock(IDxfPageModel model, ReportBlockInfo reportBlockInfo)
        {
            IDxfPageComponent customDeviceBlock = null;
            List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder = null;
            string customBlockText = GetCustomBlockText(reportBlockInfo);

            PopulateTextReplacement(ref textReplacementPlaceHolder, TextPlaceHolder, customBlockText);
            var componentBound = GetBoundsOfTextBlock(OneColumnTextBlockKey, textReplacementPlaceHolder);

            // Uses the height of the tallest standard device measured by GetSubComponentsBounds,
            // so placeholders match their neighbours; without one, 0.7 is used.
            var customBlockHeight = customBlockMaxHeight.HasValue ? customBlockMaxHeight.Value : SingleCustomBlockHeight;
            var customBlockWidth = componentBound.Width + QuantityBottomMargin;
            var rect = new Rect(0, 0, customBlockWidth, customBlockHeight);
            var facePlatePoints = GetCustomBlocksFacePlatePolyLinePoints(rect, reportBlockInfo);
            // With a faceplate outline present, the device rectangle shrinks by 0.085 on every
            // side. For example, 0.6 × 0.7 becomes 0.43 × 0.53, offset by 0.085, so it sits inside
            // the outline.
            if (facePlatePoints.Count > 0)
            {
                rect.Inflate(CustomDeviceBlockMarginFromFaceplate, CustomDeviceBlockMarginFromFaceplate);
            }
            facePlatePoints.Add(GetCustomDeviceBlockPolyLinePoints(rect));
            customDeviceBlock = DxfDrawutility.GetCustomBlock(facePlatePoints, model, reportBlockInfo);
            DxfDrawutility.ChangeBlockBasePoint(customDeviceBlock, DxfBlockBasepointPositon.BottomCenter);
            var customTextBlock = GetComponentBlock(model, OneColumnTextBlockKey, textReplacementPlaceHolder, false);
            // Horizontal centre of the block, vertically at the middle plus half the text height.
            Point insertPoint = new Point(customBlockWidth / 2, customBlockHeight / 2 + componentBound.Height / 2);
            DxfDrawutility.InsertComponentInComponent(customTextBlock, customDeviceBlock, insertPoint);
            return customDeviceBlock;
        }

        /// <summary>
        /// Returns either one combined entry or one entry per child. The combined entry is a parent
        /// block (a ganged faceplate, or the location's own block) with every child nested inside
        /// it. Without a parent block, each child with a BlockInfo is its own entry in child order.
        /// </summary>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            var subComponents = new List<ComponentLocation>();
            if (controlIntentItemDecorator.ObjectToDecorate is DeviceLocationControlIntentItem)
            {
                var deviceLocations = (DeviceLocationControlIntentItem)controlIntentItemDecorator.ObjectToDecorate;
                IDxfPageComponent baseComponentToUse = null;
                double xDisplacement = 0;

                // Ganged faceplates are built only for stations on a Vierti2C faceplate system
                // with at least one child. xDisplacement stays 0 for them because insertion points
                // come from fixed tables.
                var isVierti2C = IsVierti2CControlStation(deviceLocations);
                var childDeviceCount = deviceLocations.ChildDevices?.Count ?? 0;
                if (isVierti2C && childDeviceCount > 0)
                {
                    baseComponentToUse = CreateVierti2CGangedFaceplate(model, deviceLocations, childDeviceCount);
                    xDisplacement = 0;
                }
                else if (deviceLocations.BlockInfo != null)
                {
                    baseComponentToUse = GetComponentBlock(model, deviceLocations.BlockInfo, null, false);
                    // The parent's left edge is passed to GetInnerBlockLocationWithOffSet as the
                    // starting offset for nested children.
                    xDisplacement = DxfDrawutility.GetBoundsOfDxfBlock(deviceLocations.BlockInfo, null, dxfConfiguration).MinX;
                }

                var blockInfos = deviceLocations.ChildDevices.Select(d => d.BlockInfo).ToList();
                for (int i = 0; i < blockInfos.Count; i++)
                {
                    var blockInfo = blockInfos[i];
                    if (blockInfo != null)
                    {
                        if (string.IsNullOrEmpty(blockInfo.BlockName) || string.IsNullOrEmpty(blockInfo.CatalogName))
                        {
                            modelNumberToBlockMapper.UpdateBlockNameAndCatalog(blockInfo);
                        }

                        var subComponent = new ComponentLocation() { OneLineItemDxfBlockComponent = GetComponentBlock(model, blockInfo, null, true) };
                        if (baseComponentToUse != null)
                        {
                            // Children nested in a parent are rebased to bottom-left so the fixed
                            // insertion offsets refer to their lower-left corner.
                            DxfDrawutility.ChangeBlockBasePoint(subComponent.OneLineItemDxfBlockComponent, DxfBlockBasepointPositon.BottomLeft);
                            var insertionPoint = GetChildDeviceInsertionPoint(deviceLocations, i, xDisplacement, subComponent.Location, isVierti2C, childDeviceCount);
                            DxfDrawutility.InsertComponentInComponent(subComponent.OneLineItemDxfBlockComponent, baseComponentToUse, insertionPoint);
                        }
                        else
                        {
                            subComponents.Add(subComponent);
                        }
                    }
                }

                // The parent is added once, after all children are nested, so callers see a single
                // composed block.
                if (baseComponentToUse != null)
                {
                    subComponents.Add(new ComponentLocation() { OneLineItemDxfBlockComponent = baseComponentToUse });
                }
            }
            return subComponents.AsReadOnly();
        }

        /// <summary>
        /// Resolves the faceplate model for the station and builds its block. It returns null when
        /// no faceplate model applies, and then GetSubComponents keeps the children as separate
        /// entries.
        /// </summary>
        private IDxfPageComponent CreateVierti2CGangedFaceplate(IDxfPageModel model, DeviceLocationControlIntentItem deviceLocations, int gangCount)
        {
            var faceplateBlockInfo = GetVierti2CGangedFaceplateInfo(deviceLocations, gangCount);
            if (faceplateBlockInfo != null)
            {
                if (string.IsNullOrEmpty(faceplateBlockInfo.BlockName) || string.IsNullOrEmpty(faceplateBlockInfo.CatalogName))
                {
                    modelNumberToBlockMapper.UpdateBlockNameAndCatalog(faceplateBlockInfo);
                }
                return GetComponentBlock(model, faceplateBlockInfo, null, false);
            }
            return null;
        }

        /// <summary>
        /// Returns a model-key-only block info for the station's faceplate, or null when the domain
        /// object is not a ControlStation or its faceplate system is neither Vierti2 variant. The
        /// snap system always uses the single-gang key whatever the gang count.
        /// </summary>
        private ReportBlockInfo GetVierti2CGangedFaceplateInfo(DeviceLocationControlIntentItem deviceLocations, int gangCount)
        {
            var controlStation = deviceLocations.DomainObject as Belridor.Gulliver.DomainObjects.ControlStation;
            if (controlStation != null)
            {
                string modelNumberKey = null;
                if (controlStation.FaceplateSystem == FaceplateSystem.Vierti2Snap)
                {
                    modelNumberKey = Vierti2CSingleGangFaceplateModelKey;
                }
                else if (controlStation.FaceplateSystem == FaceplateSystem.Vierti2Twist)
                {
                    modelNumberKey = GetVierti2CRoundGangModelKey(gangCount);
                }
                if (!string.IsNullOrEmpty(modelNumberKey))
                {
                    return new ReportBlockInfo() { ModelNumberKey = modelNumberKey };
                }
            }
            return null;
        }

        /// <summary>
        /// Counts 2 to 4 map to multi-gang keys; 1 and every other count fall back to the
        /// single-gang key.
        /// </summary>
        private string GetVierti2CRoundGangModelKey(int gangCount)
        {
            switch (gangCount)
            {
                case 1:
                    return Vierti2CSingleGangFaceplateModelKey;
                case 2:
                    return "LW-RAW-C22";
                case 3:
                    return "LW-RAW-C222";
                case 4:
                    return "LW-RAW-C2222";
                default:
                    return Vierti2CSingleGangFaceplateModelKey;
            }
        }

        /// <summary>
        /// Vierti2C children use fixed offsets: one gang uses one fixed point, and more gangs step
        /// right from a first offset. For example, with 4 gangs, device 2 lands at −0.95 + 2 × 0.42
        /// = −0.11. Other parents defer to GetInnerBlockLocationWithOffSet.
        /// </summary>
        private Point GetChildDeviceInsertionPoint(DeviceLocationControlIntentItem deviceLocations, int deviceOrder, double displacement, Point location, bool isVierti2C, int gangCount)
        {
            if (isVierti2C && gangCount > 0)
            {
                if (gangCount == 1)
                {
                    return new Point(-0.150, 0.110);
                }
                else
                {
                    var spacing = GetVierti2CDeviceSpacing(gangCount);
                    return new Point(GetVierti2CFirstDeviceOffset(gangCount) + deviceOrder * spacing, 0.095);
                }
            }
            return GetInnerBlockLocationWithOffSet(deviceLocations.BlockInfo, location, deviceOrder, displacement);
        }

        /// <summary>
        /// Spacing between consecutive devices for 2 to 4 gangs; any other count returns 0, so
        /// every device would share the first offset.
        /// </summary>
        private static double GetVierti2CDeviceSpacing(int gangCount)
        {
            switch (gangCount)
            {
                case 2:
                    return 0.400;
                case 3:
                    return 0.410;
                case 4:
                    return 0.420;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// x of the first device for 2 to 4 gangs; other counts return 0.
        /// </summary>
        private static double GetVierti2CFirstDeviceOffset(int gangCount)
        {
            switch (gangCount)
            {
                case 2:
                    return -0.410;
                case 3:
                    return -0.65;
                case 4:
                    return -0.95;
                default:
                    return 0.0;
            }
        }

        private static bool IsVierti2CControlStation(DeviceLocationControlIntentItem deviceLocations)
        {
            var controlStation = deviceLocations.DomainObject as Belridor.Gulliver.DomainObjects.ControlStation;
            return controlStation != null && (controlStation.FaceplateSystem == FaceplateSystem.Vierti2Snap
                || controlStation.FaceplateSystem == FaceplateSystem.Vierti2Twist);
        }

        /// <summary>
        /// Single-gang faceplate info, used to measure each Vierti2C device slot.
        /// </summary>
        private static ReportBlockInfo GetVierti2CPerDeviceFaceplateInfo()
        {
            return new ReportBlockInfo()
            {
                ModelNumberKey = Vierti2CSingleGangFaceplateModelKey
            };
        }

        /// <summary>
        /// For OnSwitch parents, children step right 0.33 per index from the parent's left edge
        /// plus 0.07. For example, displacement 0.1 and index 2 give 0.83. Other parent types keep
        /// the given location.
        /// </summary>
        private Point GetInnerBlockLocationWithOffSet(ReportBlockInfo blockInfo, Point location, int innerBlockIndex, double displacement)
        {
            if (blockInfo.ReportBlockType == ReportBlockType.OnSwitch)
            {
                return new Point(0.070 + (displacement + (innerBlockIndex * 0.33)), 0.146500);
            }
            return location;
        }

        /// <summary>
        /// Builds the faceplate outline for a placeholder by its gang position. First Of Gang is
        /// open on the right edge, Mid Of Gang is only the top and bottom edges, and End Of Gang is
        /// open on the left edge. Any other state yields no outline, so no margin is applied.
        /// </summary>
        private List<List<Point>> GetCustomBlocksFacePlatePolyLinePoints(Rect rectangle, ReportBlockInfo reportblockInfo)
        {
            var facePlatePolyLinePoints = new List<List<Point>>();
            if (!string.IsNullOrEmpty(reportblockInfo.State))
            {
                if (reportblockInfo.State == "First Of Gang")
                {
                    facePlatePolyLinePoints.Add(new List<Point>() { rectangle.TopRight, rectangle.TopLeft, rectangle.BottomLeft, rectangle.BottomRight });
                }
                else if (reportblockInfo.State == "Mid Of Gang")
                {
                    facePlatePolyLinePoints.Add(new List<Point>() { rectangle.TopLeft, rectangle.TopRight });
                    facePlatePolyLinePoints.Add(new List<Point>() { rectangle.BottomLeft, rectangle.BottomRight });
                }
                else if (reportblockInfo.State == "End Of Gang")
                {
                    facePlatePolyLinePoints.Add(new List<Point>() { rectangle.TopLeft, rectangle.TopRight, rectangle.BottomRight, rectangle.BottomLeft });
                }
            }
            return facePlatePolyLinePoints;
        }

        /// <summary>
        /// A closed outline: the first corner is repeated at the end.
        /// </summary>
        private List<Point> GetCustomDeviceBlockPolyLinePoints(Rect rectangle)
        {
            return new List<Point>() { rectangle.TopLeft, rectangle.TopRight, rectangle.BottomRight, rectangle.BottomLeft, rectangle.TopLeft };
        }

        /// <summary>
        /// Replaces the caller's list with a new one-entry list each time instead of editing it, so
        /// lists already handed to GetComponentBlock are not changed by later rows.
        /// </summary>
        private void PopulateTextReplacement(ref List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder, string textPlaceHolder, string textToReplace)
        {
            textReplacementPlaceHolder = new List<OneLineTextReplacementPlaceHolder>();
            textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, textPlaceHolder, textToReplace));
        }
        /// <summary>
        /// Measures a text block by rendering it into a throwaway page model and reading the page's
        /// content bounds.
        /// </summary>
        private Bounds GetBoundsOfTextBlock(ReportBlockInfo textBlockName, List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder)
        {
            IDxfPageModel pageModel = DxfDrawutility.CreatePageModel();
            IDxfPageComponent textBlock = GetComponentBlock(pageModel, textBlockName, textReplacementPlaceHolder, false);
            DxfDrawutility.AddPageComponentToPage(pageModel, textBlock);
            return DxfDrawutility.GetBoundsOfContentsOfPage(pageModel);
        }

        /// <summary>
        /// Column count is the width divided by the fixed column width, rounded up. For example, a
        /// width of 1.3 columns gives 2 and the two-column block; 0, 1 or 4 and more columns all
        /// use the one-column block.
        /// </summary>
        private KeyValuePair<ReportBlockInfo, string> GetTextBlockNameAndTextPlaceHolder(double subComponentWidth)
        {
            ReportBlockInfo textBlockName = null;
            int fixedDeviceColumnsCount = (int)Math.Ceiling(subComponentWidth / PageProperties.FixedDeviceColumnWidthInArea);
            switch (fixedDeviceColumnsCount)
            {
                default:
                    textBlockName = OneColumnTextBlockKey;
                    break;
                case 2:
                    textBlockName = TwoColumnTextBlockKey;
                    break;
                case 3:
                    textBlockName = ThreeColumnTextBlockKey;
                    break;
            }

            return new KeyValuePair<ReportBlockInfo, string>(textBlockName, TextPlaceHolder);
        }

        /// <summary>
        /// Rounds the width up to whole columns. For example, a width of 1.3 column-widths becomes
        /// exactly 2 column widths, and a zero width gives 0.
        /// </summary>
        private double GetMaxColumnWidth(double subComponentWidth)
        {
            int fixedDeviceColumnsCount = (int)Math.Ceiling(subComponentWidth / PageProperties.FixedDeviceColumnWidthInArea);
            return PageProperties.FixedDeviceColumnWidthInArea * Math.Abs(fixedDeviceColumnsCount);
        }

        /// <summary>
        /// Returns device bounds in child order. For a location with its own BlockInfo it returns
        /// that single bound. Standard blocks are measured before custom ones so
        /// customBlockMaxHeight is known when a placeholder is built, and the SortedDictionary
        /// keyed by original index restores child order afterwards.
        /// </summary>
        private List<Bounds> GetSubComponentsBounds()
        {
            customBlockMaxHeight = null;
            var subComponentBounds = new SortedDictionary<int, Bounds>();
            if (controlIntentItemDecorator.ObjectToDecorate is DeviceLocationControlIntentItem)
            {
                var deviceLocations = (DeviceLocationControlIntentItem)controlIntentItemDecorator.ObjectToDecorate;
                if (deviceLocations.BlockInfo == null)
                {
                    // OrderBy is stable and sorts false before true, so standard blocks come first
                    // in their original order.
                    var blockInfos = deviceLocations.ChildDevices.Select((item, i) => new { Index = i, BlockInfo = item.BlockInfo }).Where(item => item.BlockInfo != null).OrderBy(item => item.BlockInfo.IsCustomBlock);
                    var isVierti2C = IsVierti2CControlStation(deviceLocations);
                    Bounds bound = null;
                    foreach (var blockInfo in blockInfos)
                    {
                        // Set once, at the first custom block, to the greatest height above the
                        // base point among the standard blocks measured so far; with only custom
                        // children it stays null.
                        if (!customBlockMaxHeight.HasValue && blockInfo.BlockInfo.IsCustomBlock && subComponentBounds.Values.Count > 0)
                        {
                            customBlockMaxHeight = subComponentBounds.Values.Max(item => item.MaxY - item.BasePoint.Y);
                        }
                        // Standard devices on a Vierti2C station are measured as a single-gang
                        // faceplate, so each slot is as wide as one gang rather than the bare
                        // device.
                        bound = isVierti2C && !blockInfo.BlockInfo.IsCustomBlock ? GetBounds(GetVierti2CPerDeviceFaceplateInfo()) : GetBounds(blockInfo.BlockInfo);
                        subComponentBounds.Add(blockInfo.Index, bound);
                    }
                }
                else
                {
                    subComponentBounds.Add(0, GetBounds(deviceLocations.BlockInfo));
                }
            }
            return subComponentBounds.Values.ToList();
        }

        /// <summary>
        /// Fills missing block names, then measures custom blocks by building them in a scratch
        /// page and standard blocks from their DXF definition.
        /// </summary>
        private Bounds GetBounds(ReportBlockInfo reportBlockInfo)
        {
            if (string.IsNullOrEmpty(reportBlockInfo.BlockName) || string.IsNullOrEmpty(reportBlockInfo.CatalogName))
            {
                modelNumberToBlockMapper.UpdateBlockNameAndCatalog(reportBlockInfo);
            }

            if (reportBlockInfo.IsCustomBlock)
            {
                var pageModel = DxfDrawutility.CreatePageModel();
                var customBlock = CreateCustomDeviceBlock(pageModel, reportBlockInfo);
                DxfDrawutility.InsertComponentInPageModel(customBlock, pageModel, new Point(0, 0));
                return DxfDrawutility.GetBoundsOfContentsOfPage(pageModel);
            }
            else
            {
                return DxfDrawutility.GetBoundsOfDxfBlock(reportBlockInfo, null, dxfConfiguration);
            }
        }

        /// <summary>
        /// Joins the non-empty child functions with " / " into the localized function text, wrapped
        /// to maxWidth. It returns null when no child has a function, so no row is added.
        /// </summary>
        private DeviceDetails GetDeviceFunctionDetails(DeviceLocationControlIntentItem deviceLocations, double maxWidth)
        {
            var concatenatedDeviceFunctions = string.Join(" / ", deviceLocations.ChildDevices.Where(item => !string.IsNullOrEmpty(item.Function)).Select(item => item.Function));
            if (!string.IsNullOrEmpty(concatenatedDeviceFunctions))
            {
                var decoratorStyle = ((DeviceControlIntentDecorator)controlIntentItemDecorator).DeviceDecoratorStyle;
                return new DeviceDetails(GetWrapText(VisualIdManager.GetManager().GetString(I18NStringKey.FunctionColonSpec, ReportUtilities.ReportCultureInfo, concatenatedDeviceFunctions), maxWidth), decoratorStyle.FunctionStyle);
            }
            return null;
        }

        /// <summary>
        /// Builds text rows in display order: model, description, faceplate, then either the
        /// combined name-with-area row or separate name and location rows, then function. Model and
        /// description rows are added whenever enabled, even if their text is empty.
        /// </summary>
        private IList<DeviceDetails> GetDeviceDetails(DeviceLocationControlIntentItem deviceLocations, double maxWidth)
        {
            var deviceDetails = new List<DeviceDetails>();
            var decoratorStyle = ((DeviceControlIntentDecorator)controlIntentItemDecorator).DeviceDecoratorStyle;
            if (decoratorStyle.ModelNumberStyle.IsEnabled)
            {
                deviceDetails.Add(GetModelNumber(deviceLocations, maxWidth));
            }

            if (decoratorStyle.DescriptionStyle.IsEnabled)
            {
                deviceDetails.Add(GetDeviceDescription(deviceLocations, maxWidth));
            }

            if (decoratorStyle.FaceplateStyle.IsEnabled && !string.IsNullOrEmpty(deviceLocations.FaceplateModelNumber))
            {
                // Faceplate, name and location rows are only upper-cased, not wrapped, because no
                // width is passed to GetWrapText.
                deviceDetails.Add(new DeviceDetails(GetWrapText(VisualIdManager.GetManager().GetString(I18NStringKey.FacePlateColonSpec, ReportUtilities.ReportCultureInfo, deviceLocations.FaceplateModelNumber).ToUpperInvariant()), decoratorStyle.FaceplateStyle));
            }
            if (decoratorStyle.ShouldCombineNameAndLocation)
            {
                if (decoratorStyle.NameStyle.IsEnabled && !string.IsNullOrEmpty(deviceLocations.NameWithParentArea))
                {
                    deviceDetails.Add(new DeviceDetails(GetWrapText(deviceLocations.NameWithParentArea.ToUpperInvariant()), decoratorStyle.NameStyle));
                }
            }
            else
            {
                if (decoratorStyle.NameStyle.IsEnabled && !string.IsNullOrEmpty(deviceLocations.Name))
                {
                    deviceDetails.Add(new DeviceDetails(GetWrapText(deviceLocations.Name.ToUpperInvariant()), decoratorStyle.NameStyle));
                }

                if (decoratorStyle.LocationStyle.IsEnabled && !string.IsNullOrEmpty(deviceLocations.ParentAreaName))
                {
                    deviceDetails.Add(new DeviceDetails(GetWrapText(deviceLocations.ParentAreaName.ToUpperInvariant()), decoratorStyle.LocationStyle));
                }
            }

            if (decoratorStyle.FunctionStyle.IsEnabled)
            {
                var deviceFunctionDetails = GetDeviceFunctionDetails(deviceLocations, maxWidth);
                if (deviceFunctionDetails != null)
                {
                    deviceDetails.Add(deviceFunctionDetails);
                }
            }

            return deviceDetails;
        }

        /// <summary>
        /// Uses the location's own model number if set, else the children's model numbers joined
        /// with " / ". The result is only upper-cased, not wrapped.
        /// </summary>
        private DeviceDetails GetModelNumber(DeviceLocationControlIntentItem deviceLocations, double maxWidth)
        {
            var decoratorStyle = ((DeviceControlIntentDecorator)controlIntentItemDecorator).DeviceDecoratorStyle;
            if (!string.IsNullOrEmpty(deviceLocations.ModelNumber))
            {
                return new DeviceDetails(GetWrapText(deviceLocations.ModelNumber), decoratorStyle.ModelNumberStyle);
            }
            else
            {
                var concatenatedDeviceModelNumber = string.Join(" / ", deviceLocations.ChildDevices.Select(item => item.ModelNumber));
                return new DeviceDetails(GetWrapText(concatenatedDeviceModelNumber), decoratorStyle.ModelNumberStyle);
            }
        }

        /// <summary>
        /// Uses the location's own description if set, else the children's descriptions joined with
        /// " / ", wrapped to maxWidth.
        /// </summary>
        private DeviceDetails GetDeviceDescription(DeviceLocationControlIntentItem deviceLocations, double maxWidth)
        {
            var decoratorStyle = ((DeviceControlIntentDecorator)controlIntentItemDecorator).DeviceDecoratorStyle;
            if (!string.IsNullOrEmpty(deviceLocations.Description))
            {
                return new DeviceDetails(GetWrapText(deviceLocations.Description, maxWidth), decoratorStyle.DescriptionStyle);
            }
            else
            {
                var concatenatedDeviceDescription = string.Join(" / ", deviceLocations.ChildDevices.Select(item => item.Description));
                return new DeviceDetails(GetWrapText(concatenatedDeviceDescription, maxWidth), decoratorStyle.DescriptionStyle);
            }
        }

        /// <summary>
        /// Sums the per-block off-centre amounts for a single block or when the blocks' signs are
        /// mixed or include zero. When several blocks are all off-centre to the same side it
        /// returns 0. For example, 0.4 and −0.6 give −0.2, while 0.4 and 0.2 give 0.
        /// </summary>
        private double GetComponentDisplacement(List<Bounds> subComponentBounds)
        {
            double componentDisplacement = 0;
            List<double> displacements = new List<double>();
            foreach (Bounds bound in subComponentBounds)
            {
                displacements.Add(CalculateDisplacement(bound));
            }

            if (subComponentBounds.Count == 1 || (!displacements.All(displacement => displacement > 0) && !displacements.All(displacement => displacement < 0)))
            {
                componentDisplacement = displacements.Sum();
            }

            return componentDisplacement;
        }

        /// <summary>
        /// Measures how far the base point sits from the block's horizontal centre, positive when
        /// more of the block lies to its right. Width 1 with the base point 0.3 from the left gives
        /// 0.4; 0.8 from the left gives −0.6; exactly centred gives 0.
        /// </summary>
        private double CalculateDisplacement(Bounds bound)
        {
            double displacement = 0;
            var difference = Math.Abs(bound.BasePoint.X - bound.MinX);
            if ((bound.Width - difference) > difference)
            {
                displacement = bound.Width - (2 * difference);
            }
            else if ((bound.Width - difference) < difference)
            {
                var differenceValue = bound.Width - difference;
                displacement = -(bound.Width - (2 * differenceValue));
            }
            return displacement;
        }

        /// <summary>
        /// Upper-cases with the report culture and, when a width is given, wraps to that width in
        /// the default font and data text height. Null or empty input is returned unchanged.
        /// </summary>
        private string GetWrapText(string content, double? maxWidth = null)
        {
            if (!string.IsNullOrEmpty(content))
            {
                content = content.ToUpper(ReportUtilities.ReportCultureInfo);
                if (maxWidth != null && maxWidth.HasValue)
                {
                    content = DxfDrawutility.GenerateWrapText(content.ToUpperInvariant(), maxWidth.Value, PageProperties.DefaultFont, PageProperties.DataTextHeight);
                }
            }
            return content;
        }

        /// <summary>
        /// Placeholder label: the NoDevice string for Generic blocks, Unknown for CustomDeviceBlock blocks,
        /// and an empty string for any other type.
        /// </summary>
        private static string GetCustomBlockText(ReportBlockInfo reportBlockInfo)
        {
            var customBlockText = string.Empty;
            if (reportBlockInfo.ReportBlockType == ReportBlockType.Generic)
            {
                customBlockText = VisualIdManager.GetManager().GetString(I18NStringKey.NoDevice, ReportUtilities.ReportCultureInfo);
            }
            else if (reportBlockInfo.ReportBlockType == ReportBlockType.CustomDeviceBlock)
            {
                customBlockText = VisualIdManager.GetManager().GetString(I18NStringKey.Unknown, ReportUtilities.ReportCultureInfo);
            }
            return customBlockText;
        }
    }
}
