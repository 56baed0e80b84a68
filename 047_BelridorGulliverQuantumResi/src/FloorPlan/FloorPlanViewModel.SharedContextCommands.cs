/*
 * Decides which right-click commands apply to the shapes selected on the floor-plan canvas and
 * returns them as a list of menu item view models. One pass over the selection gathers per-feature
 * flags, counters and the set of coverage layers the shapes share, then the flags pick which
 * shared command instances to add, filling in their headers, tags and submenus on the way. Helper
 * methods below read each shape's drawing-strategy data for coverage, inspect its connection info
 * for removal and reordering, and map coverage layer types to their show/hide commands and
 * localized text. The command objects are fields reused across calls, so their headers, tags and
 * submenus are rewritten each time a menu is built.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanViewModel : ViewModelBase
    {
        #region Drawable Shapes

        /// <summary>
        /// Builds the menu list for any selection size: a pattern shape returns early with at most
        /// the remove-connections item; otherwise items are added in a fixed order of reconnect,
        /// remove, reorder, power, emergency, copy, replace, delete and coverage.
        /// </summary>
        private List<CanvasMenuItemViewModel> GenerateCommandsApplicableToBothSingleAndMultipleItems(IList<IDrawableShape> selectedShapes)
        {
            var menuItems = new List<CanvasMenuItemViewModel>();
            // The emergency and coverage flags start true and any shape that fails switches them
            // off, so all shapes must qualify; the other flags start false and any one qualifying
            // shape switches them on.
            bool isSetEmergencyLevelApplicable = true;
            var isCopyApplicable = false;
            var isReplaceCanvasChildItemApplicable = false;
            var isReplaceFixtureApplicable = false;
            var isCoverageApplicable = true;
            var isRemoveConnectionApplicable = false;
            var isReOrderConnectionApplicable = false;
            var IsConnectionPropertiesToBeMainTainedApplicable = false;

            var supportedCoverages = new List<LayerType>();
            var singleLayerCoverageApplicable = false;
            var coverageShapeCount = 0;
            var emergencyCapableDevicesCount = 0;
            // Clears the tag left by an earlier menu, so only the pattern path below leaves a
            // shape in it.
            if (RemoveConnectionsCommand != null)
            {
                RemoveConnectionsCommand.Tag = null;
            }
            foreach (var selectedShape in selectedShapes)
            {
                // The trailing "&& isSetEmergencyLevelApplicable" keeps this flag false for the
                // rest of the loop once any shape has turned it off.
                isSetEmergencyLevelApplicable = ((((GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() && selectedShape.ParentGraphicalItem?.GraphicalItemType != Belridor.Gulliver.DomainObjects.GraphicalItemType.Area) || selectedShape.ParentGraphicalItem?.GraphicalItemType != Belridor.Gulliver.DomainObjects.GraphicalItemType.TwoWayCCOSwitch) && isSetEmergencyLevelApplicable));
                if ((selectedShape.SupportedFeatureType & SupportedFeatureType.Pattern) == SupportedFeatureType.Pattern) {
                    if (RemoveConnectionApplicable(selectedShape)) {
                        RemoveConnectionsCommand.SubMenuItems = GenerateRemoveConnectionCommandForSelectedDevices(selectedShapes);
                        RemoveConnectionsCommand.Tag = selectedShape;
                        menuItems.Add(RemoveConnectionsCommand);
                    }
                    // Any flags gathered from earlier shapes are discarded here, and the remove
                    // item is added only when the pattern's underlying object has connections to
                    // unassign.
                    return menuItems; // We reach here only if we have only pattern selected on the canvas.
                }
                if (selectedShape.ParentGraphicalItem != null)
                {
                    // Counting only while the flag holds lets the later check compare the count
                    // with the selection size; a connection shape never adds to the count, so any
                    // selected connection rules the emergency item out.
                    if (isSetEmergencyLevelApplicable)
                    {
                        if (IsSetAsEmergencySupported(selectedShape.ParentGraphicalItem))
                        {
                            emergencyCapableDevicesCount++;
                        }
                        else
                        {
                            isSetEmergencyLevelApplicable = false;
                        }
                    }
                    // Once any device shape lies on a device-coverage layer this stays true, which
                    // suppresses copy, replace and delete and skips the remove-connection check
                    // for later shapes.
                    if (!singleLayerCoverageApplicable)
                    {
                        singleLayerCoverageApplicable = selectedShape.LayerType.IsLayerForDeviceCoverage();
                    }

                    // Accumulated across shapes, so any one shape that can reorder keeps the
                    // flag on.
                    isReOrderConnectionApplicable = isReOrderConnectionApplicable || CanReOderConnectedDevices(selectedShape);
                    // Re-evaluated on each shape until it turns true; third-party or BACnet HVAC
                    // devices never enable copy.
                    if (!isCopyApplicable)
                    {
                        var graphicalDomainObject = selectedShape.ParentGraphicalItem as IGraphicalDomainObject;
                        bool isHvacDevice = graphicalDomainObject != null && (graphicalDomainObject.IsThirdPartyHVACDevice() || graphicalDomainObject.IsBacNetHVACController());
                        isCopyApplicable = (selectedShape.ParentGraphicalItem.GraphicalItemType.CanCopy() && !isHvacDevice);
                        var areaShapes = selectedShapes.OfType<AreaShape>();
                        // When every selected shape is an area, copy is allowed only for exactly
                        // one area without an associated area; two selected areas give false even
                        // if each could be copied alone.
                        if ((areaShapes.Count() == selectedShapes.Count))
                        {
                            var area = (GraphicalArea)areaShapes.First().ParentGraphicalItem;
                            isCopyApplicable = (areaShapes.Count() == 1 && !area.HasAssociatedArea);
                        }
                    }
                    if (!isReplaceCanvasChildItemApplicable)
                    {
                        var selectedDevice = selectedShape.ParentGraphicalItem as IGraphicalDomainObject;
                        // Requires a device type that passes the Ethernet replace check and is not
                        // a third-party HVAC device; for the product types covered by the first
                        // product check a processor is excluded too, and a null selectedDevice
                        // passes the two null-coalescing tests.
                        isReplaceCanvasChildItemApplicable = ((selectedShape.ParentGraphicalItem.GraphicalItemType.IsDevice() && CanReplaceEthernetDevice(selectedDevice)) &&
                                                             ((!selectedDevice?.IsThirdPartyHVACDevice() ?? true) &&
                                                              ((GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()) ? (!selectedDevice?.IsProcessor() ?? true) : true)));
                    }
                    if (!isReplaceFixtureApplicable)
                    {
                        // Fixture replacement is offered only when the configured product type
                        // shows fixtures on the canvas.
                        isReplaceFixtureApplicable = (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas() &&
                                                        selectedShape.ParentGraphicalItem.IsReplaceableFixture());
                    }
                    if (isCoverageApplicable)
                    {
                        // A shape without coverage strategy data switches coverage off for the
                        // whole selection.
                        if (this.IsCoverageRequired(selectedShape))
                        {
                            ++coverageShapeCount;
                            // The first shape with coverages seeds supportedCoverages; every later
                            // shape must use only layers already in it, so {RF, Occupancy} then
                            // {RF} stays applicable, while {RF} then {Occupancy} turns coverage
                            // off.
                            var coverages = GetCoverageLayerTypes(selectedShape);
                            if (coverages.Any())
                            {
                                foreach (var layerType in coverages)
                                {
                                    if (supportedCoverages.Count > 0 && !supportedCoverages.Contains(layerType))
                                    {
                                        isCoverageApplicable = false;
                                    }
                                }
                                if (isCoverageApplicable)
                                {
                                    // Except keeps duplicates out, so each coverage menu item is
                                    // added at most once.
                                    supportedCoverages.AddRange(coverages.Except(supportedCoverages));
                                }
                            }
                        }
                        else
                        {
                            isCoverageApplicable = false;
                        }
                    }
                    // Checked only until one shape qualifies, since one is enough to offer the
                    // remove submenu for the whole selection.
                    if (!isRemoveConnectionApplicable && !singleLayerCoverageApplicable)
                    {
                        if (RemoveConnectionApplicable(selectedShape))
                        {
                            isRemoveConnectionApplicable = true;
                        }
                    }
                }
                else if (selectedShape is ConnectionShape)
                {
                    var connShape = (ConnectionShape)selectedShape;
                    // Any connection other than a daylight connection is enough to offer removal.
                    if (!isRemoveConnectionApplicable && !IsDaylightConnection(connShape.GetOwnerConnection()))
                    {
                        isRemoveConnectionApplicable = true;
                    }
                    // Only the first connection shape that has a drawing strategy sets the reorder
                    // and property flags.
                    if (!isReOrderConnectionApplicable && connShape.ConnectionDrawingStrategy != null)
                    {
                        isReOrderConnectionApplicable = CanReOderConnectedDevices(connShape);
                        IsConnectionPropertiesToBeMainTainedApplicable = connShape.ConnectionDrawingStrategy.CanEditProperties();
                    }
                }
            }

            // Reconnect needs an all-connection selection in selection mode, and exactly one of
            // those connections may be a candidate: its source is not a T-tap and its strategy is
            // absent or supports reconnecting.
            if (this.SelectedHandlerType == HandlerType.Pointer && selectedShapes.All(shape => shape is ConnectionShape))
            {
                IEnumerable<ConnectionShape> checkReconnectionApplicableForShapes = selectedShapes.OfType<ConnectionShape>();
                IEnumerable<ConnectionShape> reconnectionApplicableShapes = checkReconnectionApplicableForShapes.Where(cs => !(cs.ConnectionSource is TTapShape) && (cs.ConnectionDrawingStrategy == null || cs.ConnectionDrawingStrategy.IsReConnectSupported()));
                if (reconnectionApplicableShapes.Count() == 1)
                {
                    ConnectionShape connShape = reconnectionApplicableShapes.First();
                    // Because && binds tighter than ||, the first check alone is enough; otherwise
                    // every remaining condition must hold: only one selected connection has a
                    // source outside the candidate's dependent shapes, its owner is not a power
                    // supply output, it has a wired link type shown on the canvas, and it is
                    // connected to a processor.
                    if (IsReconnectWiredInputConnetionValid(connShape, null)
                        || (checkReconnectionApplicableForShapes.Count(shape => !connShape.DependentShapes.Contains(shape.ConnectionSource)) == 1)
                            && (!(connShape.GetOwnerConnection() is PowerSupplyOutput))
                            && (connShape.GetOwnerConnection().ConnectionTypes.Any(ct => ct.IsSupportedWiredLinkConnectionOnCanvas())
                            && this.IsConnectedToProcessor(connShape)))
                    {
                        menuItems.Add(ReconnectLinkCommand);
                    }
                }
            }

            if (isRemoveConnectionApplicable)
            {
                // The submenu is rebuilt from the current selection each time the menu opens.
                RemoveConnectionsCommand.SubMenuItems = GenerateRemoveConnectionCommandForSelectedDevices(selectedShapes);
                menuItems.Add(RemoveConnectionsCommand);
            }

            if (isReOrderConnectionApplicable)
            {
                menuItems.Add(ReOrderConnectionCommand);
            }

            // Power commands apply only to a single shape off the device-coverage layers; the
            // options are checked in priority order Power, Unpower, then manual assignment, so at
            // most one of the three is added.
            if (SelectedHandlerType == HandlerType.Pointer
                && selectedShapes.Count == 1
                && !selectedShapes.First().LayerType.IsLayerForDeviceCoverage())
            {
                var lightingDeviceShape = selectedShapes.First();
                PowerAssignmentContextMenuOptions powerAssignmentContextMenuOptions = VerifyPowerAssignment(lightingDeviceShape);
                if (powerAssignmentContextMenuOptions.HasFlag(PowerAssignmentContextMenuOptions.Power))
                {
                    menuItems.Add(DrawPowerCommand);
                }
                else if (powerAssignmentContextMenuOptions.HasFlag(PowerAssignmentContextMenuOptions.Unpower))
                {
                    menuItems.Add(UnpowerCommand);
                }
                else if (powerAssignmentContextMenuOptions.HasFlag(PowerAssignmentContextMenuOptions.AssignPowerDevice))
                {
                    menuItems.Add(ManualPowerAssignmentCommand);
                }

                // This can add ReconnectLinkCommand a second time when the all-connection
                // reconnect check above also added it for the same single shape.
                if (IsReconnectOptionRequired(lightingDeviceShape))
                {
                    menuItems.Add(ReconnectLinkCommand);
                }
            }

            // Every selected shape must be emergency capable; with three shapes and only two
            // counted, no emergency item appears.
            if (isSetEmergencyLevelApplicable && emergencyCapableDevicesCount == selectedShapes.Count)
            {

                // If any selected item is not yet marked, the header offers marking; only a
                // selection already fully marked gets the unmark header.
                if (IsAnySelectedItemNonEmergency)
                {
                    SetEmergencyLevelCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_MarkAsEmergencyMenu);
                }
                else
                {
                    SetEmergencyLevelCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_UnMarkFromEmergencyMenu);
                }
                SetEmergencyLevelCommand.SubMenuItems = GenerateSetAsEmergencyCommandForSelectedShapes(selectedShapes);
                menuItems.Add(SetEmergencyLevelCommand);
            }

            // Copy, replace and delete are withheld whenever a device-coverage shape is in the
            // selection.
            if (!singleLayerCoverageApplicable)
            {
                if (isCopyApplicable)
                {
                    CopyGraphicalItemsCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ToolBarMenuCopy);
                    menuItems.Add(CopyGraphicalItemsCommand);
                }
                if (isReplaceCanvasChildItemApplicable)
                {
                    OpenReplaceCanvasChildItemViewCommand.SubMenuItems = GenerateReplaceCommandForSelectedDevices(selectedShapes);
                    menuItems.Add(OpenReplaceCanvasChildItemViewCommand);
                }
                if (isReplaceFixtureApplicable)
                {
                    OpenReplaceFixtureViewCommand.SubMenuItems = GenerateReplaceCommandForSelectedFixtures(selectedShapes);
                    menuItems.Add(OpenReplaceFixtureViewCommand);
                }
                // Delete appears only if at least one selected shape is not a connection.
                if (selectedShapes.Any(shape => !(shape is ConnectionShape)))
                {
                    menuItems.Add(DeleteShapesCommand);
                }
            }

            // Every selected shape must have been counted as needing coverage, so a selection
            // holding a connection shape gets no coverage items.
            if (isCoverageApplicable && coverageShapeCount == selectedShapes.Count)
            {
                foreach (var coverageType in supportedCoverages)
                {
                    CanvasMenuItemViewModel coverageMenuItemVM = this.GetCanvasMenuItemViewModelFor(coverageType);
                    if (coverageMenuItemVM != null)
                    {
                        // The whole selection is stored on the tag so the command acts on all the
                        // selected shapes.
                        coverageMenuItemVM.Tag = selectedShapes;
                        menuItems.Add(coverageMenuItemVM);
                    }
                }
            }

            return menuItems;
        }

        /// <summary>
        /// Returns false for shapes that give no coverage strategy data, which turns coverage off
        /// for the whole selection in the caller.
        /// </summary>
        private bool IsCoverageRequired(IDrawableShape shape)
        {
            bool isCoverageReq = false;
            var drawingStrategyData = this.GetDeviceDrawingStrategyData(shape);
            if (drawingStrategyData != null)
            {
                isCoverageReq = drawingStrategyData.IsCoverageRequired();
            }
            return isCoverageReq;
        }

        /// <summary>
        /// Falls back to an empty list, which leaves the caller's coverage state unchanged for that
        /// shape.
        /// </summary>
        private IEnumerable<LayerType> GetCoverageLayerTypes(IDrawableShape shape)
        {
            IEnumerable<LayerType> coverageLayerType = new List<LayerType>();
            var drawingStrategyData = this.GetDeviceDrawingStrategyData(shape);
            if (drawingStrategyData != null)
            {
                coverageLayerType = drawingStrategyData.GetCoverageLayerTypes();
            }

            return coverageLayerType;
        }

        /// <summary>
        /// Only composite shapes carry strategy data; every other shape, and any composite whose
        /// data does not implement ICoverageDrawingStrategyData, yields null.
        /// </summary>
        private ICoverageDrawingStrategyData GetDeviceDrawingStrategyData(IDrawableShape shape)
        {
            ICoverageDrawingStrategyData coverageStrategyData = null;
            var compositeShape = shape as CompositeShape;
            if (compositeShape != null)
            {
                // A switch-leg composite also holds child shapes that are not devices, so the
                // first child composite with device strategy data is read, falling back to the
                // composite itself.
                if (compositeShape.DrawingStrategy is SwitchLegDeviceCompositeDrawingStrategy)//Check for two way switchleg case
                {
                    compositeShape = compositeShape.ChildShapes.OfType<CompositeShape>()
                        .FirstOrDefault(childShape => childShape.DrawingStrategy.DrawingStrategyData is DeviceDrawingStrategyData) ?? compositeShape; //Not DeviceShape for two way switchleg fixtureassignment, gets other shapes too
                }

                coverageStrategyData = compositeShape.DrawingStrategy.DrawingStrategyData as ICoverageDrawingStrategyData;
            }

            return coverageStrategyData;
        }

        /// <summary>
        /// True when at least one connected object can be unassigned and has at least one target
        /// that should be unassigned; shapes whose parent is not a graphical domain object give
        /// false.
        /// </summary>
        private bool RemoveConnectionApplicable(IDrawableShape shape)
        {
            if (shape.ParentGraphicalItem is IGraphicalDomainObject iGraphicalDomainObject)
            {
                var connectionInfo = iGraphicalDomainObject.ConnectionInfo;
                if ((shape.SupportedFeatureType & SupportedFeatureType.Pattern) == SupportedFeatureType.Pattern) // override the connection info if RC/Pendant option applicable
                {
                    // For pattern shapes the connections are read from the shape's underlying
                    // domain object instead of from the parent item.
                    connectionInfo = new ConnectionInfo(shape.UnderneathDomainObject);
                }
                return connectionInfo.GetAllConnectedObjects().Any(conn => this.CanUnassign(conn) && conn.ConnectedTo().Any(ct => ShouldUnassignConnection(conn, ct)));
            }
            return false;
        }

        /// <summary>
        /// A connection shape defers to its drawing strategy; a device qualifies when one of its
        /// fixture assignments belongs to a switch leg with more than one assigned graphical object
        /// and graphical data present.
        /// </summary>
        private bool CanReOderConnectedDevices(IDrawableShape shape)
        {
            if (shape is ConnectionShape connectionShape)
            {
                return (connectionShape.ConnectionDrawingStrategy != null && connectionShape.ConnectionDrawingStrategy.CanReorderConnection());
            }

            if (shape.ParentGraphicalItem is IGraphicalDomainObject iGraphicalDomainObject)
            {
                return iGraphicalDomainObject.ConnectionInfo.GetAllConnectedObjects().OfType<FixtureAssignment>().Select(conn => conn.BelridorParent)
                    .OfType<SwitchLeg>().Any(swl => swl.GetAssignedGraphicalObjects().Count > 1 && swl.GraphicalData != null);
            }

            return false;
        }

        /// <summary>
        /// Maps each of the eight coverage layer types to its shared show/hide command; any other
        /// layer type gives null, and the caller then skips that layer.
        /// </summary>
        private CanvasMenuItemViewModel GetCanvasMenuItemViewModelFor(LayerType layerType)
        {
            CanvasMenuItemViewModel coverageMenuItemVm = null;
            switch (layerType)
            {
                case LayerType.RFCoverageLayer:
                    coverageMenuItemVm = this.ShowHideRFRangeCommand;
                    break;
                case LayerType.OccupancyCoverageLayer:
                    coverageMenuItemVm = this.ShowHideOccupancyCoverageCommand;
                    break;
                case LayerType.CCXGatewayCoverageLayer:
                    coverageMenuItemVm = this.ShowHideLimelightGatewayRangeCommand;
                    break;
                case LayerType.CCXDeviceCoverageLayer:
                    coverageMenuItemVm = this.ShowHideLimelightDeviceRangeCommand;
                    break;
                case LayerType.OblaniaGatewayCoverageLayer:
                    coverageMenuItemVm = this.ShowHideOblaniaHubRangeCommand;
                    break;
                case LayerType.OblaniaDeviceCoverageLayer:
                    coverageMenuItemVm = this.ShowHideOblaniaDeviceRangeCommand;
                    break;
                case LayerType.CCXHubCoverageLayer:
                    coverageMenuItemVm = this.ShowHideCCXHubRangeCommand;
                    break;
                case LayerType.CCXLampCoverageLayer:
                    coverageMenuItemVm = this.ShowHideCCXLampRangeCommand;
                    break;

            }
            if (coverageMenuItemVm != null)
            {
                // The header reflects the normal layer controller's current state, so a layer now
                // shown gets the hide text and one now hidden gets the show text.
                var layerState = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.Normal, layerType).LayerState;
                coverageMenuItemVm.Header = (layerState == LayerState.On) ? GetHideCoverageString(layerType) : GetShowCoverageString(layerType);
            }
            return coverageMenuItemVm;
        }

        /// <summary>
        /// Returns null for layer types outside the eight listed; it is only reached for types that
        /// already mapped to a command.
        /// </summary>
        private string GetShowCoverageString(LayerType layerType)
        {
            string coverageStr = null;
            switch (layerType)
            {
                case LayerType.RFCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_ShowRFRangeButton_ToolTip);
                    break;
                case LayerType.OccupancyCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_ShowCoverageButton_ToolTip);
                    break;
                case LayerType.CCXGatewayCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_ShowLimelightGateway_ToolTip);
                    break;
                case LayerType.CCXDeviceCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_ShowLimelightDevice_ToolTip);
                    break;
                case LayerType.OblaniaGatewayCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_ShowOblaniaHub_ToolTip);
                    break;
                case LayerType.OblaniaDeviceCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_ShowOblaniaDevice_ToolTip);
                    break;
                case LayerType.CCXHubCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_ShowCcxHub_ToolTip);
                    break;
                case LayerType.CCXLampCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_ShowCcxLamp_ToolTip);
                    break;
            }
            return coverageStr;
        }

        /// <summary>
        /// Mirrors the show-text lookup with the hide-text keys, and returns null for unlisted
        /// layer types in the same way.
        /// </summary>
        private string GetHideCoverageString(LayerType layerType)
        {
            string coverageStr = null;
            switch (layerType)
            {
                case LayerType.RFCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_HideRFRangeButton_ToolTip);
                    break;
                case LayerType.OccupancyCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_HideCoverageButton_ToolTip);
                    break;
                case LayerType.CCXGatewayCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_HideLimelightGateway_ToolTip);
                    break;
                case LayerType.CCXDeviceCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_HideLimelightDevice_ToolTip);
                    break;
                case LayerType.OblaniaGatewayCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_HideOblaniaHub_ToolTip);
                    break;
                case LayerType.OblaniaDeviceCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_HideOblaniaDevice_ToolTip);
                    break;
                case LayerType.CCXHubCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_HideCcxHub_ToolTip);
                    break;
                case LayerType.CCXLampCoverageLayer:
                    coverageStr = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorPlan_HideCcxLamp_ToolTip);
                    break;
            }
            return coverageStr;
        }
        #endregion Drawable Shapes
    }
}
