/*
 * Picks the drawing block name for a processor and places the extra blocks drawn around it on the
 * one-line page. GetBaseComponentName starts from the processor's model appearance value. It
 * appends suffixes for a device reference index and for emergency sensors, then lets the 120V DIN
 * rail keypad and wireless processor rules replace the name outright. GetSubComponents first
 * builds a list of legend points whose layout depends on the enclosure type and model. It then
 * walks the processor's links in order and adds blocks for each link at the point with the same
 * index, alongside enclosure-specific reference, DMX, load, GCU and power-supply blocks.
 */
#region Imports

using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary;
using ModelAppearanceType = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
#endregion

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    /// <summary>
    /// Both overrides read the IOneLineProcessor taken from the wrapped item and use its properties
    /// without a null check, so the item given to the constructor must carry one.
    /// </summary>
    class ProcessorCompositionLogic : DeviceCompositionLogic
    {
        /// <summary>
        /// The un powered wire legend
        /// </summary>
        private const string UnPoweredWireLegend = "UnPoweredWireLegend";

        /// <summary>
        /// The energi tri pak hub horizontal co ordinate
        /// </summary>
        private const double EnergiTriPakHubHorizontalCoOrdinate = 0.79;

        /// <summary>
        /// The energi tri pak hub vertical co ordinate
        /// </summary>
        private const double EnergiTriPakHubVerticalCoOrdinate = 0.61;

        /// <summary>
        /// The link awiring legend horizontal co ordinate
        /// </summary>
        private const double LinkAWiringLegendHorizontalCoOrdinate = 0.64;

        /// <summary>
        /// The link awiring legend vertical co ordinate
        /// </summary>
        private const double LinkAWiringLegendVerticalCoOrdinate = 0.79;

        /// <summary>
        /// The link bwiring legend vertical co ordinate
        /// </summary>
        private const double LinkBWiringLegendVerticalCoOrdinate = 0.42;

        /// <summary>
        /// The my room link awiring legend horizontal co ordinate
        /// </summary>
        private const double myRoomLinkAWiringLegendHorizontalCoOrdinate = 3.25;

        /// <summary>
        /// The my room link awiring legend vertical co ordinate
        /// </summary>
        private const double myRoomLinkAWiringLegendVerticalCoOrdinate = 0.42;

        /// <summary>
        /// The my room link bwiring legend vertical co ordinate
        /// </summary>
        private const double myRoomLinkBWiringLegendVerticalCoOrdinate = 0.05;

        /// <summary>
        /// Shared x position for the four-point column used by Phoenix hubs other than the QP_1L
        /// and QP_2L models, by wired processors other than QS_1L and QS_2L, by QS19R kits (first
        /// two points only) and by keypads.
        /// </summary>
        private const double QP2LinkWiringLegendHorizontalCoordinate = 0.98;

        /// <summary>
        /// Link B x position for the HomeworksProcessor enclosure, whose link A legend uses
        /// LinkAWiringLegendHorizontalCoOrdinate while both share the Energi_TriPak_Hub y values.
        /// </summary>
        private const double QP4LinkBWiringLegendHorizontalCoordinate = 0.58;

        /// <summary>
        /// The A to D y positions step down by 0.463 each (1.439, 0.976, 0.513, 0.05), so links
        /// stack from top to bottom in index order.
        /// </summary>
        private const double QP2LinkAVerticalCoordinate = 1.439;

        private const double QP2LinkBVerticalCoordinate = 0.976;

        private const double QP2LinkCVerticalCoordinate = 0.513;

        private const double QP2LinkDVerticalCoordinate = 0.05;

        /// <summary>
        /// The QSDRP values give the same four points that the 120V DIN rail branch of
        /// GetSubComponents writes as literals, again spaced 0.463 apart (1.6718, 1.2088, 0.7458,
        /// 0.2828).
        /// </summary>
        private const double QSDRPLinkHorizontalCoordinate = 1.0461;

        private const double QSDRPLinkAVerticalCoordinate = 1.6718;

        private const double QSDRPLinkBVerticalCoordinate = 1.2088;

        private const double QSDRPLinkCVerticalCoordinate = 0.7458;

        private const double QSDRPLinkDVerticalCoordinate = 0.2828;

        /// <summary>
        /// Shared x for the one- and two-link layouts (QP_1L, QS_1L, QS_2L and the QS19R_MS
        /// models), with link A at y 0.
        /// </summary>
        private const double QP_1LLinkWiringLegendHorizontalCoordinate = 0.06;

        private const double QP_1LinkAVerticalCoordinate = 0.000;

        private const double QP_2LLinkWiringLegendHorizontalCoordinate = 0.06;

        private const double QP_2LinkAVerticalCoordinate = 0.000;

        /// <summary>
        /// Link B of the QP_2L layouts sits 0.305 below link A; the QS_2L and QS19R_MS2L layouts
        /// place link B with a literal -0.4 instead.
        /// </summary>
        private const double QP_2LinkBVerticalCoordinate = -0.305;

        /// <summary>
        /// Subtracted from a legend point's X by GetComponentLocationForQP2 so the LinkA to LinkD
        /// label sits just left of the wire legend.
        /// </summary>
        private const double LinkSubComponentOffset = 0.06;

        private const double Phoenix1P2L2EVerticalOffset = 0.095;

        /// <summary>
        /// The link aprocessor
        /// </summary>
        private const string LinkAProcessor = "LinkAProcessor";

        /// <summary>
        /// The link bprocessor
        /// </summary>
        private const string LinkBProcessor = "LinkBProcessor";

      
        /// <summary>
        /// The link cprocessor
        /// </summary>
        private const string LinkCProcessor = "LinkCProcessor";

        /// <summary>
        /// The link dprocessor
        /// </summary>
        private const string LinkDProcessor = "LinkDProcessor";

        /// <summary>
        /// The powered wire legend
        /// </summary>
        private const string PoweredWireLegend = "PoweredWireLegend";

        /// <summary>
        /// The wire type block
        /// </summary>
        private const string WireTypeBlockDMX = "WireTypeBlockDMX";

        /// <summary>
        /// The referencetext
        /// </summary>
        private const string RefText = "Ref Text";

        /// <summary>
        /// The power panel link block after proc
        /// </summary>
        private const string PowerPanelLinkBlockAfterProc = "PowerPanelLinkBlockAfterProc";

        /// <summary>
        /// The qs din rail panel DMX reference block
        /// </summary>
        private const string QSDinRailPanelDMXRef = "QSDinRailPanelDMXRef";

        /// <summary>
        /// The load reference block
        /// </summary>
        private const string LoadTypetextblock = "LoadRef";

        /// <summary>
        /// The GCUBox
        /// </summary>
        private const string GCUBox = "GCUBox";

        /// <summary>
        /// The JanusProcessorWithPower
        /// </summary>
        private const string JanusProcessorWithPowerOverEthernet = "JanusProcessor_POEI";

        /// <summary>
        /// The JanusProcessorWithPower Network
        /// </summary>
        private const string JanusProcessorWithPowerOverEthernetWithNetwaork= "JanusProcessor_POEI_NW";

        /// <summary>
        /// The JanusProcessorWithoutPower
        /// </summary>
        private const string JanusProcessorWithoutPowerOverEthernet= "JanusProcessorCeilingMount";

        Interfaces.PageSizeType pageSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessorCompositionLogic"/> class.
        /// </summary>
        /// <param name="oneLineItem">The procLinkGraphicItem.</param>
        /// <param name="pageSize">The page size.</param>
        public ProcessorCompositionLogic(IOneLineItem oneLineItem, PageSizeType pageSize) : base(oneLineItem)
        {
            this.pageSize = pageSize;
        }

        /// <summary>
        /// Gets the base name of the component.
        /// </summary>
        /// <returns>The base name of the component.</returns>
        protected override string GetBaseComponentName()
        {
            var processor = oneLineItem.GetObjectOfType<IOneLineProcessor>();
            string baseName = processor.ModelAppearanceValue;
            // Suffixes build up in order: model appearance "X" with a reference index of 1 gives
            // "XReference", and on a HomeWorksQSNetworkProcessor with emergency sensors it then
            // becomes "XReferenceEmergency".
            if (processor.DeviceReferenceIndex > 0)
            {
                baseName += "Reference";
            }

            if (processor.EnclosureType == EnclosureType.HomeWorksQSNetworkProcessor && processor.EmergencyLightingInterfaceSensors.Any())
            {
                baseName += "Emergency";
            }

            // This replaces the name built so far rather than extending it, so reference and
            // emergency suffixes are dropped for this enclosure.
            if (processor.EnclosureType == EnclosureType.Panel_120V_Din_Rail_Keypad)
            {
                baseName = Get120VDinRailPanelBaseComponent(processor.PanelSize, AthenaDinPanelType.Keypad);
            }

            // Wireless processors also replace the whole name; the network variant is the default
            // and is kept for wireless types that are neither Quantum wireless nor MyRoomXC.
            if (processor.DeviceClassType.IsWirelessPhoenixProcessor())
            {               
                baseName = JanusProcessorWithPowerOverEthernetWithNetwaork;
                if (processor.DeviceClassType.IsQuantumPhoneixWirelessProcessor())
                {
                    // For Quantum wireless: no power gives the ceiling-mount block, power without
                    // reference text gives the plain POEI block, and power with reference text
                    // keeps the _NW block.
                    if (!processor.IsPowerRequired)
                    {
                        baseName = JanusProcessorWithoutPowerOverEthernet;
                    }
                    else if(!processor.IsRefereneceTextRequired)
                    {
                        baseName = JanusProcessorWithPowerOverEthernet;
                    }
                }
                else if (processor.DeviceClassType.IsJanusProcessorMyRoomXC())
                {
                    baseName = JanusProcessorWithPowerOverEthernet;
                }

            }

            return baseName;
        }

        /// <summary>
        /// Gets the sub components.
        /// </summary>
        /// <param name="model">The model.</param>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            var processor = oneLineItem.GetObjectOfType<IOneLineProcessor>();
            // componentLocations collects every placed block in the order added; legendPoints
            // holds one point per link slot, filled by enclosure type below and read by link index
            // in the loop.
            IList<ComponentLocation> componentLocations = new List<ComponentLocation>();

            IList<Point> legendPoints = new List<Point>();
            // The branches are tested in order and only the first match adds points, so an
            // enclosure type that satisfies an earlier test never reaches a later one.
            if (processor.EnclosureType == EnclosureType.EnergiTriPakHub)
            {
                legendPoints.Add(new Point(LinkAWiringLegendHorizontalCoOrdinate, LinkAWiringLegendVerticalCoOrdinate));
                legendPoints.Add(new Point(LinkAWiringLegendHorizontalCoOrdinate, LinkBWiringLegendVerticalCoOrdinate));
            }
            else if (processor.EnclosureType == EnclosureType.Panel_120V_Din_Rail_Keypad || processor.EnclosureType == EnclosureType.Panel_120V_Din_Rail_QS_Lighting)
            {
                // Four link points in one column at x 1.0461, each 0.463 below the previous.
                legendPoints.Add(new Point(1.0461, 1.6718));
                legendPoints.Add(new Point(1.0461, 1.2088));
                legendPoints.Add(new Point(1.0461, 0.7458));
                legendPoints.Add(new Point(1.0461, 0.2828));

                if (processor.ContainsDMX)
                {
                    // Large panels use their own DMX insertion point; every other PanelSize value
                    // takes the standard one.
                    var insertionPoint = processor.PanelSize == PowerPanelSize.Large
                        ? OneLineDrawingConstants.LargeAthenaDinRailPanel120VDMXInputInsertionPoint
                        : OneLineDrawingConstants.AthenaDinRailPanel120VDMXInputInsertionPoint;
                    var dmxReferenceTextcomponentLocation = this.AddComponent(model, QSDinRailPanelDMXRef, insertionPoint);
                    componentLocations.Add(dmxReferenceTextcomponentLocation);
                }

                // The load reference block is drawn only when the panel has at least one switch
                // leg.
                if (processor.SwitchLegsCount > 0)
                {
                    var insertionPoint = processor.PanelSize == PowerPanelSize.Large
                       ? OneLineDrawingConstants.LargeAthenaDinRailPanel120VLoadReferenceInsertionPoint
                        : OneLineDrawingConstants.AthenaDinRailPanel120VLoadReferenceInsertionPoint;
                    var loadTypeTextcomponentLocation = this.AddComponent(model, LoadTypetextblock, insertionPoint);
                    componentLocations.Add(loadTypeTextcomponentLocation);
                }


                // The PoE reference is added for every 120V DIN rail panel, whatever its size or
                // link content, at one fixed point.
                var postReferenceTextcomponentLocation = this.AddComponent(model, "PoEReference", OneLineDrawingConstants.AthenaDinRailPanelPoEReferencePoint);
                componentLocations.Add(postReferenceTextcomponentLocation);

                if (processor.ContainsQSNetworkInterface)
                {
                    var nwkRefTextcomponentLocation = this.AddComponent(model, "NWK_Ethernet_Reference", OneLineDrawingConstants.AthenaDinRailPanelNWK_Ethernet_ReferencePoint);
                    componentLocations.Add(nwkRefTextcomponentLocation);
                }

            }
            else if (processor.EnclosureType.IsQSDinRailPanel())
            {
                // Two link points for the remaining QS DIN rail panels; unlike the 120V branch,
                // their DMX and load blocks use fixed insertion points with no panel size check.
                legendPoints.Add(new Point(0.87, 0.79));
                legendPoints.Add(new Point(0.87, 0.42));
                if (processor.ContainsDMX)
                {
                    ComponentLocation dmxReferenceTextcomponentLocation = this.AddComponent(model, QSDinRailPanelDMXRef, OneLineDrawingConstants.DMXInputInsertionPoint);
                    componentLocations.Add(dmxReferenceTextcomponentLocation);
                }  
                
                if (processor.SwitchLegsCount > 0)
                {
                    ComponentLocation loadTextcomponentLocation = this.AddComponent(model, LoadTypetextblock, OneLineDrawingConstants.QSPanelLoadReferenceInsertionPoint);
                    componentLocations.Add(loadTextcomponentLocation);
                }
            }
            else if (processor.EnclosureType.IsPhoenixLightingHub())
            {
                // Phoenix hubs pick their layout by exact model appearance string: one point for
                // QP_1L, two for QP_2L and QP_2L1E_CPN8369, and four for any other value.
                if (processor.ModelAppearanceValue == "QP_1L")
                {
                    legendPoints.Add(new Point(QP_1LLinkWiringLegendHorizontalCoordinate, QP_1LinkAVerticalCoordinate));
                }
                else if (processor.ModelAppearanceValue == "QP_2L" ||
                    processor.ModelAppearanceValue == "QP_2L1E_CPN8369")
                {
                    legendPoints.Add(new Point(QP_2LLinkWiringLegendHorizontalCoordinate, QP_2LinkAVerticalCoordinate));
                    legendPoints.Add(new Point(QP_2LLinkWiringLegendHorizontalCoordinate, QP_2LinkBVerticalCoordinate));

                }
                else
                {
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkAVerticalCoordinate));
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkBVerticalCoordinate));
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkCVerticalCoordinate));
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkDVerticalCoordinate));
                }

            }
            else if (OneLineUtils.IsHomeworksWiredProc(processor))
            {
                // Wired processors compare against enum names through ToString: QS_1L gets one
                // point, QS_2L two with link B 0.4 below A, QS19R the first two QP2 points, and
                // any other model all four.
                if (processor.ModelAppearanceValue == ModelAppearanceType.Processor.QS_1L.ToString())
                {
                    legendPoints.Add(new Point(QP_1LLinkWiringLegendHorizontalCoordinate, QP_1LinkAVerticalCoordinate));
                }
                else if (processor.ModelAppearanceValue == ModelAppearanceType.Processor.QS_2L.ToString())
                {
                    legendPoints.Add(new Point(QP_1LLinkWiringLegendHorizontalCoordinate, QP_1LinkAVerticalCoordinate));
                    legendPoints.Add(new Point(QP_1LLinkWiringLegendHorizontalCoordinate, -0.4));
                }
                else if(processor.ModelAppearanceValue == ModelAppearanceType.PNLKits.QS19R.ToString())
                {
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkAVerticalCoordinate));
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkBVerticalCoordinate));
                }
                else
                {
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkAVerticalCoordinate));
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkBVerticalCoordinate));
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkCVerticalCoordinate));
                    legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkDVerticalCoordinate));
                }
            }
            else if (processor.EnclosureType == EnclosureType.MyRoom)
            {
                // Same one- and two-point layouts as the wired QS_1L and QS_2L models; other
                // MyRoom models use two points at x 3.25, y 0.42 and 0.05.
                if (processor.ModelAppearanceValue == ModelAppearanceType.MyRoom.QS19R_MS.ToString())
                {
                    legendPoints.Add(new Point(QP_1LLinkWiringLegendHorizontalCoordinate, QP_1LinkAVerticalCoordinate));
                }
                else if (processor.ModelAppearanceValue == ModelAppearanceType.MyRoom.QS19R_MS2L.ToString())
                {
                    legendPoints.Add(new Point(QP_1LLinkWiringLegendHorizontalCoordinate, QP_1LinkAVerticalCoordinate));
                    legendPoints.Add(new Point(QP_1LLinkWiringLegendHorizontalCoordinate, -0.4));
                }
                else
                {
                    legendPoints.Add(new Point(myRoomLinkAWiringLegendHorizontalCoOrdinate, myRoomLinkAWiringLegendVerticalCoOrdinate));
                    legendPoints.Add(new Point(myRoomLinkAWiringLegendHorizontalCoOrdinate, myRoomLinkBWiringLegendVerticalCoOrdinate));
                }

                // The GCU box is drawn at the item origin only for a standalone processor, not for
                // one already inside a container.
                if (!processor.IsPartOfContainer)
                {
                    var insertionPoint = new Point(0.00, 0.00);
                    var gcuComponentLocation = this.AddComponent(model, GCUBox, insertionPoint);
                    componentLocations.Add(gcuComponentLocation);
                }

                // With a power supply attached, its own block is drawn at (1.25, 1.03) using its
                // model appearance enumeration value as the block name. The input power block then
                // goes at x 0.6, with y 2.03 for the SourceNormalEmergency_HomeworksDINCPDontUse
                // device type and 1.78 for any other.
                if (processor.AssociatedPowerSupply != null)
                {
                    var insertionPoint = new Point(1.25, 1.03);
                    var homeworksEnclosureComponentLocation = this.AddComponent(model, processor.AssociatedPowerSupply.ModelAppearanceEnumerationValue, insertionPoint);
                    componentLocations.Add(homeworksEnclosureComponentLocation);

                    var powerSupplyNormalEmergOffset = processor.AssociatedPowerSupply.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SourceNormalEmergency_HomeworksDINCPDontUse ? 2.03 : 1.78;
                    insertionPoint = new Point(0.6, powerSupplyNormalEmergOffset);
                    homeworksEnclosureComponentLocation = this.AddComponent(model, "InputPowerBlocNormalEmergency", insertionPoint);
                    componentLocations.Add(homeworksEnclosureComponentLocation);
                }
            }
            else if (processor.EnclosureType == EnclosureType.HomeworksProcessor)
            {
                // Links A and B use different x values (0.64 and 0.58) but the same y values (0.79
                // and 0.42) as the Energi_TriPak_Hub layout.
                legendPoints.Add(new Point(LinkAWiringLegendHorizontalCoOrdinate, LinkAWiringLegendVerticalCoOrdinate));
                legendPoints.Add(new Point(QP4LinkBWiringLegendHorizontalCoordinate, LinkBWiringLegendVerticalCoOrdinate));
            }

            else if (processor.EnclosureType == EnclosureType.Keypad)
            {
                legendPoints.Clear();
                legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkAVerticalCoordinate));
                legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkBVerticalCoordinate));
                legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkCVerticalCoordinate));
                legendPoints.Add(new Point(QP2LinkWiringLegendHorizontalCoordinate, QP2LinkDVerticalCoordinate));
            }

            else if (processor.EnclosureType == EnclosureType.LightingVisionTouchscreenKeypad)
            {
                // Four points in one column, starting at LVPanelLinkAVerticalPosition and each one
                // LVPanelVerticalFactor lower than the one before.
                legendPoints.Add(new Point(OneLineDrawingConstants.LVPanelWireLegendHorizontalPoistion, OneLineDrawingConstants.LVPanelLinkAVerticalPosition));
                legendPoints.Add(new Point(OneLineDrawingConstants.LVPanelWireLegendHorizontalPoistion, OneLineDrawingConstants.LVPanelLinkAVerticalPosition - 1.0*OneLineDrawingConstants.LVPanelVerticalFactor));
                legendPoints.Add(new Point(OneLineDrawingConstants.LVPanelWireLegendHorizontalPoistion, OneLineDrawingConstants.LVPanelLinkAVerticalPosition - 2.0 * OneLineDrawingConstants.LVPanelVerticalFactor));
                legendPoints.Add(new Point(OneLineDrawingConstants.LVPanelWireLegendHorizontalPoistion, OneLineDrawingConstants.LVPanelLinkAVerticalPosition - 3.0 * OneLineDrawingConstants.LVPanelVerticalFactor));
            }
            else if (processor.EnclosureType.IsEnergyTriPakHub())
            {
                legendPoints.Add(new Point(EnergiTriPakHubHorizontalCoOrdinate, EnergiTriPakHubVerticalCoOrdinate));
            }
            else if(processor.EnclosureType.IsClearConnectTypeXHub())
            {
                // ClearConnect type X hubs get a single point: with power, the reference text flag
                // chooses between the two Ethernet positions; without power the non-Ethernet
                // position is used.
                if(processor.IsPowerRequired)
                {
                    if(processor.IsRefereneceTextRequired)
                    {
                        legendPoints.Add(OneLineDrawingConstants.JanusWithEthernet_LinkWireLegendReferencePosition);
                    }
                    else
                    {
                        legendPoints.Add(OneLineDrawingConstants.JanusWithEthernet_WithoutLinkWireLegendReferencePosition);
                    }
                }
                else
                {
                    legendPoints.Add(OneLineDrawingConstants.JanusWithoutEthernet_LinkWireLegendReferencePosition);
                }
                
            }

            // The loop index i is the link's position in processor.Links, the index into
            // legendPoints and the choice of A to D label, so link order decides where each block
            // lands.
            for (int i = 0; i < processor.Links.Count; i++)
            {
                IOneLineLink currentProcLink = processor.Links[i];

                // Skipped links still use up their index, so the following link keeps its own
                // legend slot rather than shifting up.
                if (currentProcLink.IsShadePowerLink || currentProcLink.LinkType == LinkType.Homeworks)
                {
                    // Ignore Homeworks Row Links and Shade Power Link
                    continue;
                }

                // Link types are tested in this order and only the first match adds a legend
                // block. Power panel links get the panel link block after the processor, and
                // Incandescent_C links get the DMX wire-type block.
                if (currentProcLink.LinkType.IsPowerPanelLink())
                {
                    var panelLinkBlockAfterProcLinkLocation = this.AddComponent(model, PowerPanelLinkBlockAfterProc, legendPoints[i]);
                    componentLocations.Add(panelLinkBlockAfterProcLinkLocation);
                }
                else if (currentProcLink.LinkType == LinkType.Incandescent_C)
                {
                    var dmxTextComponentLocation = this.AddComponent(model, WireTypeBlockDMX, legendPoints[i]);
                    componentLocations.Add(dmxTextComponentLocation);
                }
                else if (currentProcLink.LinkType == LinkType.PowerOverLink
                            || currentProcLink.LinkType == LinkType.PowerOverLink_CurvedWire
                            || currentProcLink.LinkType == LinkType.CommunicationAndPowerLink
                            || (currentProcLink.LinkType.IsHomeWorksQuantumLink() && currentProcLink.Devices.GetFirstRepeaterOnWiredProc() != null))
                {
                    // Finds the first device on the link that draws power from the processor,
                    // either the device itself or, for a control station, any of its control
                    // station devices.
                    IOneLineDevice deviceTakingPowerFromProcLink = OneLineLink.GetAllDevicesOnLink(currentProcLink.Devices).FirstOrDefault(device =>
                            device.IsTakingpowerFromProcessor
                            || ((device is IOneLineControlStation)
                                && ((device as IOneLineControlStation).ControlStationDevices.Any(csd => csd.IsTakingpowerFromProcessor)))) as IOneLineDevice;
                    // Only that first matching device is checked, so later devices on the same
                    // link never change which legend is drawn; any direction other than
                    // DeviceToProcessor counts as powered.
                    if (deviceTakingPowerFromProcLink == null || deviceTakingPowerFromProcLink.PowerDirectionInLink == PowerFlowDirection.DeviceToProcessor)
                    {
                        // no devices or the first device is downstream means wire is unpowered
                        var unPoweredWireComponentLocation = this.AddComponent(model, UnPoweredWireLegend, legendPoints[i]);
                        componentLocations.Add(unPoweredWireComponentLocation);
                    }
                    else // wire is powered
                    {
                        var poweredWireComponentLocation = this.AddComponent(model, PoweredWireLegend, legendPoints[i]);
                        componentLocations.Add(poweredWireComponentLocation);
                    }
                }
                else if (currentProcLink.LinkType == LinkType.LegacyHomeworksBus && currentProcLink.Devices.Count > 0)
                {
                    // Legacy bus links get reference text only when they carry at least one
                    // device; empty ones get no block.
                    var refTextComponentLocation = this.AddComponent(model, RefText, legendPoints[i]);
                    componentLocations.Add(refTextComponentLocation);
                }
                else if (currentProcLink.LinkType.IsHomeWorksQuantumOrPegasusLink())
                {
                    // Reference text is added only when the link has devices or RF shades and no
                    // repeater is found on it.
                    if (currentProcLink.Devices.Any() || currentProcLink.RFShadeCountOnLink > 0)
                    {
                        if (currentProcLink.Devices.GetFirstRepeaterOnWiredProc() == null)
                        {
                            ComponentLocation refTextComponentLocation = null;
                            // Wired processors place the text at this link's own point; any other
                            // processor uses the first point, so every such link's reference text
                            // lands at legendPoints[0].
                            if (OneLineUtils.IsHomeworksWiredProc(processor))
                            {
                                refTextComponentLocation = this.AddComponent(model, RefText, legendPoints[i]);
                            }
                            else
                            {
                                refTextComponentLocation = this.AddComponent(model, RefText, legendPoints[0]);
                            }
                            componentLocations.Add(refTextComponentLocation);
                        }
                    }
                }

                // Provide sub component to two Processor link 
                if ((processor.EnclosureType == EnclosureType.Keypad) ||
                    (processor.EnclosureType.IsPhoenixLightingHub() &&
                    processor.EnclosureType != EnclosureType.Phoenix1P2L2EHub) ||
                    (OneLineUtils.IsHomeworksWiredProc(processor) && currentProcLink.LinkType == LinkType.CommunicationAndPowerLink) ||
                    (currentProcLink.LinkType.IsHomeWorksQuantumLink() && currentProcLink.Devices.GetFirstRepeaterOnWiredProc() != null)
                    )
                {
                    // This label step runs after, and separately from, the legend chain above, so
                    // a link can get both a legend and a LinkA to LinkD label. It applies to
                    // keypads, Phoenix hubs except Phoenix1P2L2EHub, wired processors on
                    // CommunicationAndPowerLink, and Quantum links with a repeater.
                    string linkSubComponent = string.Empty;
                    Point linkWireLegendPoint = legendPoints[i];

                    // Index 0 to 3 maps to the LinkA to LinkD blocks; for i above 3 no case
                    // matches and the name passed on stays empty.
                    switch (i)
                    {
                        case 0: linkSubComponent = LinkAProcessor; break;

                        case 1: linkSubComponent = LinkBProcessor; break;

                        case 2: linkSubComponent = LinkCProcessor; break;

                        case 3: linkSubComponent = LinkDProcessor; break;
                    }

                    var refTextprocLinkBComponentLocation = this.GetComponentLocationForQP2(model, linkSubComponent, linkWireLegendPoint);
                    componentLocations.Add(refTextprocLinkBComponentLocation);

                }
            }

            // Enclosure blocks come first in the result, followed by the per-link blocks in link
            // order.
            return componentLocations.AsReadOnly();
        }

        /// <summary>
        /// Gets the component location for qp 2.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="QP2ProcessorLink">The QP 2 processor link.</param>
        /// <param name="point">The link wire legend point.</param>
        /// <returns>The Component location for QP2</returns>
        private ComponentLocation GetComponentLocationForQP2(IDxfPageModel model, string QP2ProcessorLink, Point point)
        {
            // Only X moves: a legend point at (0.98, 1.439) puts the label at (0.92, 1.439).
            return this.AddComponent(model, QP2ProcessorLink, new Point(point.X - LinkSubComponentOffset, point.Y));
        }
    }
}
