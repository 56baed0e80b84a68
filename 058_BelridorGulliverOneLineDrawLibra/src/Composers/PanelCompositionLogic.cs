/*
 * Composes power panels for the one-line drawing. GetBaseComponentName maps the item type together
 * with panel size, panel type or enclosure to a panel block name. GetSubComponents adds symbols
 * only for QS panels: a DMX input reference, a load reference, PoE and network references. It then
 * always adds QS link tap blocks. AddQsLink chooses the left and right tap blocks from the
 * device's position on its link, and places both at the single point returned by
 * CalculateLocationForPanels. That point is chosen from the enclosure type, not the item type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class PanelCompositionLogic : DeviceCompositionLogic
    {
        /// <summary>
        /// Block names for GRAFIK (GP), LP and XP panels, one per supported size.
        /// </summary>
        private const string MiniGPPanel = "MiniGPPanel";
        private const string StandardGPPanel = "StandardGPPanel";
        private const string LargeGPPanel = "LargeGPPanel";
        private const string ExtraLargeGPPanel = "ExtraLargeGPPanel";
        private const string MiniLPPanel = "MiniLPPanel";
        private const string StandardLPPanel = "StandardLPPanel";
        private const string MiniXPPanel = "MiniXPPanel";
        private const string StandardXPPanelWithBKR = "StandardXPPanelWithBKR";
        private const string StandardXPPanel = "StandardXPPanel";
        private const string LargeXPPanel = "LargeXPPanel";
        private const string XLargeXPPanel = "XLargeXPPanel";

        /// <summary>
        /// Blocks used for generic panels, chosen by PanelType.
        /// </summary>
        private const string GenericCCPPanel = "GenericCCPPanel";
        private const string GenericXPPanel = "GenericXPPanel";
        private const string GenericGPPanel = "GenericGPPanel";

        /// <summary>
        /// The standard QS DIN rail panel block and the DMX input reference block that
        /// GetSubComponents adds.
        /// </summary>
        private const string StandardQSDinRailPanel = "StandardQSDinRailPanel";
        private const string QSDinRailPanelDMXRef = "QSDinRailPanelDMXRef";
        private const string LoadTypetextblock = "LoadRef";

        public PanelCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem) { }

        /// <summary>
        /// Returns an empty name for any item type not tested here, and for any size or type that
        /// has no case in the chosen branch.
        /// </summary>
        protected override string GetBaseComponentName()
        {
            string baseComponentName = string.Empty;
            IOneLinePanel panel = oneLineItem.GetObjectOfType<IOneLinePanel>();
            PowerPanelSize panelSize;
            // GRAFIK panels map each of the four sizes to its own block.
            if (oneLineItem.OneLineItemType == OneLineItemType.GrafikPanel)
            {
                panelSize = panel.PanelSize;
                switch (panelSize)
                {
                    case PowerPanelSize.Mini:
                        baseComponentName = MiniGPPanel;
                        break;
                    case PowerPanelSize.Standard:
                        baseComponentName = StandardGPPanel;
                        break;
                    case PowerPanelSize.Large:
                        baseComponentName = LargeGPPanel;
                        break;
                    case PowerPanelSize.ExtraLarge:
                        baseComponentName = ExtraLargeGPPanel;
                        break;
                    default:
                        break;
                }
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.LightingRadioPowr)
            {
                panelSize = panel.PanelSize;
                switch (panelSize)
                {
                    case PowerPanelSize.Mini:
                        baseComponentName = MiniLPPanel;
                        break;
                    // LP panels have no large block, so Large reuses the standard one. ExtraLarge
                    // has no case and yields an empty name.
                    case PowerPanelSize.Standard:
                    case PowerPanelSize.Large:
                        baseComponentName = StandardLPPanel;
                        break;

                    default:
                        break;
                }
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.XPPanel)
            {
                panelSize = panel.PanelSize;
                switch (panelSize)
                {
                    case PowerPanelSize.Mini:
                        baseComponentName = MiniXPPanel;
                        break;
                    case PowerPanelSize.Standard:
                        // Only the Standard XP size has a breaker variant. The other sizes ignore
                        // HasCircuitBreaker.
                        baseComponentName = (panel as OneLineXPPanel).HasCircuitBreaker ? StandardXPPanelWithBKR : StandardXPPanel;
                        break;
                    case PowerPanelSize.Large:
                        baseComponentName = LargeXPPanel;
                        break;
                    case PowerPanelSize.ExtraLarge:
                        baseComponentName = XLargeXPPanel;
                        break;
                    default:
                        break;
                }
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.GreenPowerGenericPanel)
            {
                // Generic panels are keyed on PanelType, not size. A type other than CCP, XP or
                // GPPanel yields an empty name.
                switch (panel.PanelType)
                {
                    case PanelType.CCPPanel:
                        baseComponentName = GenericCCPPanel;
                        break;
                    case PanelType.XPPanel:
                        baseComponentName = GenericXPPanel;
                        break;
                    case PanelType.GPPanel:
                        baseComponentName = GenericGPPanel;
                        break;

                    default:
                        break;
                }
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.QSDinRailPanel)
            {
                // QS DIN rail items are keyed on the enclosure. Enclosure types other than the
                // four listed leave the name empty.
                switch (panel.EnclosureType)
                {
                    case EnclosureType.QSDinRailPanel:
                        baseComponentName = StandardQSDinRailPanel;
                        break;
                    case EnclosureType.NSC:
                    case EnclosureType.LVFlushEnclosure:
                        // For NSC and LV flush enclosures, the model appearance value is used
                        // directly as the block name.
                        baseComponentName = panel.ModelAppearanceValue;
                        break;
                    case EnclosureType.ATHENADinRailPanel120V:
                        var oneLineQSPanel = panel as IOneLineQSPanel;
                        // The 120V Athena DIN panel block depends on both size and Athena panel
                        // type, and the helper called here makes that choice.
                        baseComponentName = Get120VDinRailPanelBaseComponent(oneLineQSPanel.PanelSize, oneLineQSPanel.AthenaDinPanelType);
                        break;
                }
            }
            return baseComponentName;
        }

        /// <summary>
        /// Adds the tap blocks that join the panel to its QS link. By default they are the "QS
        /// Link" left and right blocks. Single T-tap devices use the L-shaped T-tap blocks instead.
        /// Every tap added by one call is placed at the same insertion point.
        /// </summary>
        protected override void AddQsLink(IOneLineDevice oneLineDevice, List<ComponentLocation> list, IDxfPageModel model)
        {
            string qsLinkRightComponentName = "QS Link right";
            string qsLinkLeftComponentName = "QS Link left";

            if (oneLineDevice.IsSingleTTapDevice)
            {
                qsLinkLeftComponentName = "TTap ILshaped1";
                qsLinkRightComponentName = "TTap Lshaped1";
            }
            ComponentLocation qsLinkTapLocation;
            // The point is taken from the panel's enclosure. Enclosures with no match in
            // CalculateLocationForPanels get (0,0).
            Point qsLinkInsertionPoint = CalculateLocationForPanels(oneLineDevice);

            // This branch handles a device that reaches a link needing T-taps either indirectly or
            // without being in the link's own device list. It always draws a left tap. It adds a
            // right tap when the position is anything other than Intermediate or None. The early
            // return skips the position switch below, so taps are never drawn twice.
            if (oneLineDevice.Link != null && oneLineDevice.Link.RequiresTTapLink && (oneLineDevice.IsIndirectlyPlacedOnLink || !oneLineDevice.Link.Devices.Contains(oneLineDevice)))
            {
                qsLinkTapLocation = AddComponent(model, qsLinkLeftComponentName, qsLinkInsertionPoint);
                list.Add(qsLinkTapLocation);
                if (oneLineDevice.DevicePositionOnLink != DevicePositionOnLink.InMiddleOnLink && oneLineDevice.DevicePositionOnLink != DevicePositionOnLink.None)
                {
                    qsLinkTapLocation = AddComponent(model, qsLinkRightComponentName, qsLinkInsertionPoint);
                    list.Add(qsLinkTapLocation);
                }
                return;
            }

            // For a device placed directly on its link, the tap blocks follow its position. First
            // draws a right tap. Intermediate draws a left tap. Last draws both, right then left.
            // None draws nothing, except as noted below.
            switch (oneLineDevice.DevicePositionOnLink)
            {
                case DevicePositionOnLink.FirstOnLink:
                    // When the link's parent is a SubUnit, the first device also gets a left tap,
                    // so the link enters from the left.
                    if (oneLineDevice.Link.Parent.OneLineItemType == OneLineItemType.SubUnit)
                    {
                        qsLinkTapLocation = AddComponent(model, qsLinkLeftComponentName, qsLinkInsertionPoint);
                        list.Add(qsLinkTapLocation);
                    }
                    qsLinkTapLocation = AddComponent(model, qsLinkRightComponentName, qsLinkInsertionPoint);
                    list.Add(qsLinkTapLocation);
                    break;

                case DevicePositionOnLink.InMiddleOnLink:
                    qsLinkTapLocation = AddComponent(model, qsLinkLeftComponentName, qsLinkInsertionPoint);
                    list.Add(qsLinkTapLocation);
                    break;

                case DevicePositionOnLink.LastOnlink:
                    qsLinkTapLocation = AddComponent(model, qsLinkRightComponentName, qsLinkInsertionPoint);
                    list.Add(qsLinkTapLocation);
                    ComponentLocation location = AddComponent(model, qsLinkLeftComponentName, qsLinkInsertionPoint);
                    list.Add(location);
                    break;
                // A device with no position on the link gets a left tap only when the link's
                // parent is a SubUnit.
                case DevicePositionOnLink.None:
                    if (oneLineDevice.Link != null && oneLineDevice.Link.Parent.OneLineItemType == OneLineItemType.SubUnit)
                    {
                        qsLinkTapLocation = AddComponent(model, qsLinkLeftComponentName, qsLinkInsertionPoint);
                        list.Add(qsLinkTapLocation);
                    }
                    break;
            }
        }

        /// <summary>
        /// The non-QS panel symbols are added first, then the link taps. Items that are not QS
        /// panels skip them entirely and get only the link taps.
        /// </summary>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            List<ComponentLocation> list = new List<ComponentLocation>();

            IOneLineDevice oneLineDevice = oneLineItem.GetObjectOfType<IOneLineDevice>();
            IOneLineQSPanel oneLineQSPanel = oneLineItem.GetObjectOfType<IOneLineQSPanel>();

            if (oneLineQSPanel != null)
            {
                if (oneLineQSPanel.ContainsDMX)
                {
                    Point dmxInputLocation;

                    //Handle Athena 120V Dinrail enclosure
                    if (oneLineQSPanel.EnclosureType == EnclosureType.ATHENADinRailPanel120V)
                    {

                        // Large 120V Athena DIN panels have their own DMX point. Other sizes share
                        // the standard Athena point.
                        dmxInputLocation = (oneLineQSPanel.PanelSize == PowerPanelSize.Large) ?
                            OneLineDrawingConstants.LargeAthenaDinRailPanel120VDMXInputInsertionPoint : OneLineDrawingConstants.AthenaDinRailPanel120VDMXInputInsertionPoint;
                    }
                    else if (oneLineQSPanel.EnclosureType == EnclosureType.LVFlushEnclosure)
                    {
                        // LV flush enclosures use the large Athena DMX point for every panel size.
                        dmxInputLocation = OneLineDrawingConstants.LargeAthenaDinRailPanel120VDMXInputInsertionPoint;
                    }
                    else if (oneLineQSPanel.ModelAppearanceValue.IsLVPanel())
                    {
                        // LV panels are recognised from the model appearance value, not the
                        // enclosure type. That check runs only after the enclosure tests above.
                        dmxInputLocation = OneLineDrawingConstants.LVPanelDMXInputInsertionPoint;
                    }
                    else
                    {
                        dmxInputLocation = OneLineDrawingConstants.DMXInputInsertionPoint;
                    }
                    ComponentLocation dmxInputLocationLocation = AddComponent(model, QSDinRailPanelDMXRef, dmxInputLocation);
                    list.Add(dmxInputLocationLocation);
                }

                // A load reference is added only when the panel has at least one switch leg. Zero
                // switch legs means no LoadRef block.
                if (oneLineQSPanel.SwitchLegsCount > 0)
                {
                    Point loadReferenceInsertionPoint = OneLineDrawingConstants.QSPanelLoadReferenceInsertionPoint;

                    // Only 120V Athena and LV flush enclosures move the load reference by size:
                    // Large and Mini have their own points, and every other size uses the regular
                    // Athena point. All other enclosures keep the default QS panel point.
                    if (oneLineQSPanel.EnclosureType == EnclosureType.ATHENADinRailPanel120V || oneLineQSPanel.EnclosureType == EnclosureType.LVFlushEnclosure)
                    {
                        if (oneLineQSPanel.PanelSize == PowerPanelSize.Large)
                        {
                            loadReferenceInsertionPoint = OneLineDrawingConstants.LargeAthenaDinRailPanel120VLoadReferenceInsertionPoint;
                        }
                        else if (oneLineQSPanel.PanelSize == PowerPanelSize.Mini)
                        {
                            loadReferenceInsertionPoint = OneLineDrawingConstants.MiniAthenaDinRailPanel120VLoadReferenceInsertionPoint;
                        }
                        else
                        {
                            loadReferenceInsertionPoint = OneLineDrawingConstants.AthenaDinRailPanel120VLoadReferenceInsertionPoint;
                        }
                    }

                    ComponentLocation loadTypetextblock = AddComponent(model, LoadTypetextblock, loadReferenceInsertionPoint);
                    list.Add(loadTypetextblock);
                }

                // The PoE and network references use fixed Athena DIN rail points whatever the
                // enclosure or size.
                if(oneLineQSPanel.ContainsPoE)
                {
                    ComponentLocation pOEReference = AddComponent(model, "PoEReference", OneLineDrawingConstants.AthenaDinRailPanelPoEReferencePoint);
                    list.Add(pOEReference);
                }

                if(oneLineQSPanel.ContainsQSNetworkInterface)
                {
                    ComponentLocation networkReference = AddComponent(model, "NWK_Ethernet_Reference", OneLineDrawingConstants.AthenaDinRailPanelNWK_Ethernet_ReferencePoint);
                    list.Add(networkReference);
                }
            }
            // Link taps are added last, for every panel, including panels that are not QS panels.
            AddQsLink(oneLineDevice, list, model);
            return list.AsReadOnly();
        }

        /// <summary>
        /// Finds the QS link tap point for the panel's enclosure. GRAFIK and GRAFIK Eye 6x
        /// enclosures choose the point by size. LP and XP enclosures use one point each. Generic
        /// panels choose by PanelType. QS DIN rail and LV flush enclosures share one point.
        /// </summary>
        private Point CalculateLocationForPanels(IOneLineDevice oneLineDevice)
        {
            // This (0,0) value is returned unchanged when no branch or case matches.
            Point startingPoint = new Point(0,0);
            IOneLinePanel panel = oneLineDevice.GetObjectOfType<IOneLinePanel>();
            if (panel.EnclosureType == EnclosureType.GRAFIK ||
                panel.EnclosureType == EnclosureType.GRAFIKEye6x)
            {
                switch (panel.PanelSize)
                {
                    case PowerPanelSize.Mini:
                        startingPoint = OneLineDrawingConstants.QSLinkInsertionPointForGPMiniPanel;
                        break;
                    case PowerPanelSize.Standard:
                        startingPoint = OneLineDrawingConstants.QSLinkInsertionPointForGPStandardPanel;
                        break;
                    case PowerPanelSize.Large:
                        startingPoint = OneLineDrawingConstants.QSLinkInsertionPointForGPLargePanel;
                        break;
                    case PowerPanelSize.ExtraLarge:
                        startingPoint = OneLineDrawingConstants.QSLinkInsertionPointForGPXLargePanel;
                        break;
                    default:
                        break;
                }
            }
            else if (panel.EnclosureType == EnclosureType.LightingRadioPOWER)
            {
               startingPoint = OneLineDrawingConstants.QSLinkInsertionPointForLPPanel;
            }
            else if (panel.EnclosureType == EnclosureType.XP)
            {
                startingPoint = OneLineDrawingConstants.QSLinkInsertionPointForXPanel;
            }
            else if (panel.EnclosureType == EnclosureType.GreenPowerGenericPanel)
            {
                switch (panel.PanelType)
                {
                    case PanelType.CCPPanel:
                    case PanelType.XPPanel:
                        startingPoint = OneLineDrawingConstants.QSLinkInsertionPointForGenericPanel;
                        break;
                    case PanelType.GPPanel:
                        startingPoint = OneLineDrawingConstants.QSLinkInsertionPointForGenericGPPanel;
                        break;
                    default:
                        break;
                }
            }
            else if (panel.EnclosureType.IsQSDinRailPanel() || panel.EnclosureType == EnclosureType.LVFlushEnclosure)
            {
                startingPoint = OneLineDrawingConstants.QSDINPanelInsertionPoint;
            }
            else if (panel.EnclosureType == EnclosureType.NSC && oneLineDevice.EnclosureDeviceType == EnclosureDeviceType.Panel1stbyLIT)
            {
                startingPoint = OneLineDrawingConstants.QSLinkInsertionPointForLPPanel;
            }

            return startingPoint;
        }
    }
}
