/*
 * Swaps a legacy power panel for the compatible model listed in
 * AthenaLegacyPanelInterfaceStrategy's conversion map when a connection ties the panel to a
 * processor link or QS link. ConvertToCompatibleLegacyPanel is the entry point. It finds the panel
 * end and any TTap end of the connection and works out the link type. It then saves the old
 * panel's settings, switch legs and TTap children, replaces the device on the floor plan, and
 * restores them onto the new panel. The GetLinkType overloads, IsAssignedOnLink and the
 * IsAthenaQSLink checks decide which end is the panel and which kind of link is involved, reading
 * the connection's objects and the shared floor-plan canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Helper class to convert legacy panel to compatible legacy panel
    /// </summary>
    [BelridorLoggingAttribute] // Attribute to enable the class/object logging using ILogger.
    public static partial class LegacyPanelConverter
    {
        /// <summary>
        /// Checks if the domain object is a legacy power panel.
        /// </summary>
        /// <param name="domainObjectBase">The domain object to check.</param>
        /// <returns>True if it's a legacy power panel, otherwise False.</returns>
        public static bool IsLegacyPanel(ProjectDomainObjectBase domainObjectBase)
        {
            // Only an Enclosure flagged IsLegacyPanel counts; any other type, and null, gives
            // false.
            if (domainObjectBase is Enclosure enclosure && enclosure.IsLegacyPanel)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the legacy panel to a compatible legacy panel if the link being established is a compatible Legacy Panel PowerPanel Link.
        /// </summary>
        /// <param name="connectionShape">The connection shape.</param>
        /// <returns>True if conversion succeeds, otherwise False.</returns>
        public static bool ConvertToCompatibleLegacyPanel(ConnectionShape connectionShape)
        {
            // Stays false unless every step of the swap finishes; the catch below also returns
            // false.
            bool isPanelupdated = false;
            try
            {
                GraphicalObjectBase panel = GetLegacyPanel(connectionShape);
                TTapShape ttShape = GetTTapShape(connectionShape);
                LinkType linkType = GetLinkType(connectionShape);

                Log.LogInformation("ConvertToCompatibleLegacyPanel : Linktype {LinkType} LegacyPanel {LegacyPanel} TTapShape {TTapShape}", linkType, panel?.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator.ToString(), ttShape?.ToString());

                // Only processor and QS links trigger a swap; NoLink leaves the panel as it is.
                bool isAssignedOnProcOrQSLink = linkType switch { LinkType.ProcessorLink or LinkType.QSLink => true , _ => false };
 
                if (panel != null && isAssignedOnProcOrQSLink)
                {
                    Enclosure existingLegacyPowerPanel = (panel as IGraphicalDomainObject).GetAssociatedDomainObject() as Enclosure;
                    // A panel with any device that already has a link node of this link type is
                    // not swapped, so a panel already on such a link is left alone.
                    if (existingLegacyPowerPanel != null && !existingLegacyPowerPanel.ObservableEnclosureDevices.Any(dev => dev.GetLinkNodes().Any(link => link.LinkType == linkType)))
                    {
                        // Records which end of the connection holds the panel, because the panel
                        // shape is replaced and that same end must later be pointed at the new
                        // shape.
                        bool connectionSource = panel == connectionShape.ConnectionSource.ParentGraphicalItem;
                        // Copies the TTap children now, because replacing the device and
                        // recreating connections can change the live collection; UpdateTTShape
                        // puts back any that go missing.
                        List<TTapShape> tTapChildItems = ttShape != null ? ttShape.ParentConnectionShape.ChildTTapShapes.ToList() : new List<TTapShape>();
                        // powerPanelConversionMap contains mapping of legacyPanel to compatible legacypanel.
                        if (!AthenaLegacyPanelInterfaceStrategy.powerPanelConversionMap.TryGetValue((existingLegacyPowerPanel.ModelInfo as ModelInfoObjectBase).Id, out uint compatibleLegacyPanelModelId))
                        {
                            // A model with no entry in the conversion map cannot be swapped;
                            // returning here skips the final log line.
                            return false;
                        }
                        ModelInfo newPanel = ModelInfoController.GetController().GetModelInfo(compatibleLegacyPanelModelId);

                        Log.LogInformation("ConvertToCompatibleLegacyPanel : replacing panel oldModelInfoId : {OldModelInfoId} with newModelInfoId : {NewModelInfoId}", (existingLegacyPowerPanel.ModelInfo as ModelInfoObjectBase).Id, (newPanel as ModelInfoObjectBase).Id);

                        // The emergency flag, a clone of the model solution and the unassigned
                        // switch legs are all taken from the old panel before ReplaceDevice runs,
                        // and the new panel is then filled from these saved values.
                        bool isEmergency = existingLegacyPowerPanel.IsEmergency;
                        // Copy over the powerpanelmodelSolution from existing legacyPanel.
                        PowerPanelModelSolution powerPanelModelSolution = existingLegacyPowerPanel.PowerPanelModelSolution.CloneInternal();
                        // Unassign all SwitchLegs on existing Legacy panels.
                        List<List<SwitchLeg>> switchLegs = AthenaLegacyPanelInterfaceStrategy.UnassignAllSwitchleg(existingLegacyPowerPanel);
                        // Replace Old Panel With New Compatible Panel.
                        GraphicalDomainObjectBase newPanelDeviceBase = ReplaceDevice(panel, newPanel);
                        // The replacement is read back as a GraphicalEnclosure over an Enclosure;
                        // if it is not one, the cast gives null, the following calls throw, and
                        // the catch returns false.
                        Enclosure newLegacyPowerPanel = ((newPanelDeviceBase as GraphicalEnclosure).GetAssociatedDomainObject() as Enclosure);

                        // Update the new panel's powerpanelmodel and ModelSolution from the old panel.
                        AthenaLegacyPanelInterfaceStrategy.UpdatePowerPanelModel(newLegacyPowerPanel, powerPanelModelSolution, isEmergency, existingLegacyPowerPanel.Feeder);

                        // Connect switchlegs from the old panel to the new panel.
                        AthenaLegacyPanelInterfaceStrategy.AssignAllSwitchleg(newLegacyPowerPanel, switchLegs);
                        // Recreate the connections for the new panel.
                        newPanelDeviceBase.RecreateAllConnections();
                        // Update child TTShape for legacy panel.
                        UpdateTTShape(ttShape, tTapChildItems);

                        // Point the connection at the new panel's shape.
                        IDrawableShape drawableShape = (FloorPlanViewCommonData.GetInstance().FloorPlanCanvas as DrawingCanvas).GetCompositeShape(newPanelDeviceBase);
                        // Only the end that held the old panel changes. For example, with the
                        // panel as source, ConnectionSource becomes the new shape and
                        // ConnectionDestination keeps its value.
                        connectionShape.ConnectionSource = connectionSource ? drawableShape : connectionShape.ConnectionSource;
                        connectionShape.ConnectionDestination = connectionSource ? connectionShape.ConnectionDestination : drawableShape;
                        isPanelupdated = true;
                    }
                }
                Log.LogInformation("ConvertToCompatibleLegacyPanel : isPanelupdated {IsCompatible}", isPanelupdated);
                return isPanelupdated;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown partway through the swap, is logged and
                // reported to the caller as false.
                Log.LogError(ex, "Failed to convert to compatible LegacyPanel");
                return false;
            }
        }

        /// <summary>
        /// Helper method to update the TT Shape's child TT Shapes.
        /// </summary>
        /// <param name="ttShape">The TT shape</param>
        /// <param name="tTapShapes">The source/destination of the connection if a TT Tap is being used.</param>
        private static void UpdateTTShape(TTapShape ttShape, List<TTapShape> tTapShapes)
        {
            // A null TTap means the connection had no TTap end, so there is nothing to restore.
            if (ttShape != null)
            {
                System.Collections.ObjectModel.ReadOnlyCollection<TTapShape> childShapes = ttShape.ParentConnectionShape.ChildTTapShapes;
                for (int index = 0; index < tTapShapes.Count; index++)
                {
                    // A saved child counts as present if it is the same object, or has the same
                    // ParentGraphicalItem and Parent; a missing child is inserted at its saved
                    // index. Example: with saved [A, B, C] and current [A, C], B is inserted at
                    // index 1.
                    if (childShapes.FirstOrDefault((TTapShape shape) => shape == tTapShapes[index] || shape.ParentGraphicalItem == tTapShapes[index].ParentGraphicalItem && shape.Parent == tTapShapes[index].Parent) == null)
                    {
                        ttShape.ParentConnectionShape.InsertChildTTapShape(tTapShapes[index], index);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the legacy panel from the connection shape.
        /// </summary>
        /// <param name="connectionShape">The connection shape.</param>
        /// <returns>The legacy panel if found, otherwise null.</returns>
        private static GraphicalObjectBase GetLegacyPanel(ConnectionShape connectionShape)
        {
            // When the destination is a TTap, or a device on a link such as a processor, the panel
            // must be the source; otherwise the destination is taken as the panel. Only that one
            // end is tested, so null means that end is not a legacy panel.
            if (connectionShape.ConnectionDestination is TTapShape || IsAssignedOnLink(connectionShape.ConnectionDestination?.UnderneathDomainObject))
            {
                if (!IsLegacyPanel((connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject()))
                {
                    return null;
                }
                return connectionShape.ConnectionSource.ParentGraphicalItem;
            }
            else
            {
                if (!IsLegacyPanel((connectionShape.ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject()))
                {
                    return null;
                }
                return connectionShape.ConnectionDestination.ParentGraphicalItem;
            }
        }

        /// <summary>
        /// Gets the TTShape.
        /// </summary>
        /// <param name="connectionShape">The connection shape.</param>
        /// <returns>The TT shape if found, otherwise null.</returns>
        private static TTapShape GetTTapShape(ConnectionShape connectionShape)
        {
            TTapShape tt = null;
            // The destination takes precedence, so if both ends are TTap shapes the destination
            // one is returned.
            if (connectionShape.ConnectionDestination is TTapShape tTapShape1)
            {
                tt = tTapShape1;
            }
            else if (connectionShape.ConnectionSource is TTapShape tTapShape2)
            {
                tt = tTapShape2;
            }
            return tt;
        }

        /// <summary>
        /// Replaces a device with another model info.
        /// </summary>
        /// <param name="deviceToBeReplaced">The object of the device to be replaced.</param>
        /// <param name="modelInfo">The model information of the replacement device..</param>
        /// <returns>The replaced device.</returns>
        private static GraphicalDomainObjectBase ReplaceDevice(GraphicalObjectBase deviceToBeReplaced, ModelInfo modelInfo)
        {
            // The template for the new model and the old composite shape's data go to the parent
            // floor, which swaps the canvas child and returns the replacements; the first one is
            // taken as the new device.
            DeviceTemplateReadOnly template = DeviceTemplateFactory.Instance.GetTemplate(modelInfo, true);
            DrawingCanvas floorPlanCanvas = FloorPlanViewCommonData.GetInstance().FloorPlanCanvas as DrawingCanvas;
            IDrawableShape composingShape = floorPlanCanvas.GetCompositeShape(deviceToBeReplaced);

            GraphicalDomainObjectBase returnValue = (GraphicalDomainObjectBase)((ProjectDomainObjectBase)composingShape.ParentGraphicalItem).DefaultParentFloor.ReplaceCanvasChildItem(composingShape.GetShapeData(), composingShape.ParentGraphicalItem, template)[0];

            // The new device is added to the canvas, selected, and has its connections redrawn
            // before it is returned.
            IDrawableShape addedShape = floorPlanCanvas.AddGraphicalItem(returnValue, null) as IDrawableShape;
            floorPlanCanvas.UpdateSelection(true, addedShape);
            FloorPlanRenderer.Instance.RecreateConnectionsForShape(addedShape.GetParentDrawingCanvas(), returnValue);
            return returnValue;
        }

        /// <summary>
        /// Gets the LinkType of the connection being formed.
        /// </summary>
        /// <param name="connectionShape">The connection shape.</param>
        /// <returns>The LinkType.</returns>
        private static LinkType GetLinkType(ConnectionShape connectionShape) 
        {
            // Checks run in order: a TTap on an Athena QS link at either end wins, then the
            // destination if it is on a link, then the source, else NoLink. A TTap on a non-Athena
            // processor falls through to the later checks.
            TTapShape tTapShape = connectionShape.ConnectionDestination as TTapShape;
            if (tTapShape != null && IsAthenaQSLink(tTapShape) || connectionShape.ConnectionSource is TTapShape tTapShape2 && IsAthenaQSLink(tTapShape2))
            {
                return LinkType.QSLink;
            }
            else if (IsAssignedOnLink(connectionShape.ConnectionDestination?.UnderneathDomainObject))
            {
                return GetLinkType(connectionShape.ConnectionDestination);
            }
            else if (IsAssignedOnLink(connectionShape.ConnectionSource?.UnderneathDomainObject))
            {
                return GetLinkType(connectionShape.ConnectionSource);
            }
            return LinkType.NoLink;
        }

        /// <summary>
        /// Gets the LinkType of the DrawableShape.
        /// </summary>
        /// <param name="shape">The drawablehape.</param>
        /// <returns>The LinkType.</returns>
        private static LinkType GetLinkType(IDrawableShape shape) 
        {
            // For a processor enclosure, ProcessorLink wins over QsLink, and QsLink is only
            // considered when the model has the Athena platform bit. A processor matching neither
            // returns NoLink without reaching the branches below.
            Enclosure processor = shape?.UnderneathDomainObject as Enclosure;

            if (processor != null && processor.IsProcessor) // if the shape is anchored to a processor, check its LinkInfo.LinkType from LinkInfoList
            {
                if (processor.GetChildProcessors().Any( proc  => proc.GetLinkNodes().Any(linkNode => linkNode.LinkNodeInfo.LinkInfoList.Any(link => link.LinkType == LinkType.ProcessorLink))))
                {
                    return LinkType.ProcessorLink;
                }
                // The bitwise test needs only the Athena bit set; other platform bits may also be
                // present.
                if ((processor.ModelInfo.ToolboxPlatformTypes & ToolboxPlatformTypes.Athena) == ToolboxPlatformTypes.Athena)
                {
                    if (processor.GetChildProcessors().Any(processor => processor.GetLinkNodes().Any(link => link.LinkType == LinkType.QSLink)))
                    {
                        return LinkType.QSLink;
                    }
                }
            }
            else if (shape is TTapShape tt && IsAthenaQSLink(tt)) // if shape is a tt-shape only, check the link itself
            {
                return LinkType.QSLink;
            }
            else if ((shape?.UnderneathDomainObject is ControlStation || shape?.UnderneathDomainObject is Enclosure)) // recursively get the LinkType from the control station or the panel shape
            {
                // Control stations and non-processor enclosures are judged by the links their
                // domain object is assigned to.
                return GetLinkType(shape.UnderneathDomainObject);
            }

            return LinkType.NoLink;
        }

        /// <summary>
        /// Gets the LinkType of the DomainObject.
        /// </summary>
        /// <param name="projectDomainObjectBase">The domain object.</param>
        /// <returns>The LinkType.</returns>
        private static LinkType GetLinkType(ProjectDomainObjectBase projectDomainObjectBase)
        {
            // A null object yields an empty sequence and therefore NoLink.
            IEnumerable<Link> links = projectDomainObjectBase?.GetLinksAssignedTo() ?? Array.Empty<Link>();

            // ProcessorLink is checked first, so an object on both kinds of link reports
            // ProcessorLink.
            if (links.Any(link => link.LinkInfo.LinkType == LinkType.ProcessorLink)) 
            {
                return LinkType.ProcessorLink;
            }
            if (links.Any(IsAthenaQSLink))
            {  
                return LinkType.QSLink;
            }
            return LinkType.NoLink;
        }

        /// <summary>
        /// Checks if the TT Tap Shape is anchored to a Athena QS Link.
        /// </summary>
        /// <param name="tt">The TTapShape object.</param>
        /// <returns>True if yes, otherwise false.</returns>
        public static bool IsAthenaQSLink(TTapShape tt)
        {
            // The TTap qualifies only when the owner of its connection is a Processor inside an
            // Enclosure with the Athena platform bit. After that, any Link among the parent
            // connection shape's connections with IsQSLink set is enough.
            if ((tt.ParentConnectionShape.GetOwnerConnection().ConnectionOwner as Processor) is Processor processor
                && (processor.BelridorParent as Enclosure) is Enclosure enclosure && ((enclosure.ModelInfo.ToolboxPlatformTypes & ToolboxPlatformTypes.Athena) == ToolboxPlatformTypes.Athena))
            {
                return tt.ParentConnectionShape.Connections.Any(conn => (conn as Link) is Link link && link.IsQSLink);
            }
            return false;
        }

        /// <summary>
        /// Checks if the Link is an Athena QS Link.
        /// </summary>
        /// <param name="link">The Link object.</param>
        /// <returns>True if yes, otherwise false.</returns>
        public static bool IsAthenaQSLink(Link link)
        {
            // Uses the same owner test as the TTap overload, but the answer comes from this link's
            // own LinkInfo.LinkType rather than from IsQSLink.
            if ((link.ConnectionOwner as Processor) is Processor processor
               && (processor.BelridorParent as Enclosure) is Enclosure enclosure && ((enclosure.ModelInfo.ToolboxPlatformTypes & ToolboxPlatformTypes.Athena) == ToolboxPlatformTypes.Athena))
            {
                return link.LinkInfo.LinkType == LinkType.QSLink;
            }
            return false;
        }

        /// <summary>
        /// Checks if the device is assigned on a link or if it is a processor or has children processors.
        /// </summary>
        /// <param name="device">The device to be checked.</param>
        /// <returns>True if yes, otherwise false.</returns>
        private static bool IsAssignedOnLink(ProjectDomainObjectBase device)
        {
            // A processor enclosure always counts. Other enclosures and control stations count
            // when any of their devices has a link node on a controlling processor. Any other
            // type, and null, gives false.
            bool isAssigned = false;
            if (device is Enclosure enclosure)
            {
                if (enclosure.IsProcessor)
                {
                    isAssigned = true;
                }
                else
                {
                    isAssigned = enclosure.ObservableEnclosureDevices.Any(dev => dev.LinkNodeOnControllingProcessor != null);
                }
            }
            else if (device is ControlStation controlStation)
            {
                isAssigned = controlStation.ObservableControlStationDevices.Any(dev => dev.LinkNodeOnControllingProcessor != null);
            }
            return isAssigned;
        }

        // Logger used by BelridorLogging attribute.
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
    }
}
