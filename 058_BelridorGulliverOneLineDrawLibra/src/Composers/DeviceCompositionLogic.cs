/*
 * Chooses the drawing block for a generic one-line device and builds its link connectors, and
 * serves as the base that the device-specific composers override. GetBaseComponentName picks a
 * block name from the item type, the enclosure device type or the enclosure type, and falls back
 * to the base class name. GetSubComponents turns the device's place on its link into connector
 * blocks through AddQsLink, which subclasses also call directly before adding their own blocks.
 * Every block comes from AddComponent, and the returned list keeps the order of those calls.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.ObjectModel;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class DeviceCompositionLogic : CompositionLogic
    {
        /// <summary>
        /// Block names returned by Get120VDinRailPanelBaseComponent, chosen from panel type and
        /// size.
        /// </summary>
        private const string ALPD4C = "ALPD4C";
        private const string ALPD8C = "ALPD8C";
        private const string ALPD8B = "ALPD8B";
        private const string ALPD2S = "ALPD2S";
        private const string ALPD6S = "ALPD6S";
        private const string ALPD10S = "ALPD10S";
        /// <summary>
        /// Block added at the repeater RF link reference point for RepeaterPlug and
        /// RepeaterWiredHardLink items.
        /// </summary>
        private const string RefText = "Ref Text";
        /// <summary>
        /// Block name returned for devices whose enclosure device type is ISCRemoteInfraredOutput.
        /// </summary>
        private const string RFIO = "RFIO";

        public DeviceCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        /// <summary>
        /// Checks run in order and the first match wins. For DINRailPowerPack,
        /// RepeaterWiredHardLink and QSWxbPanel items, the device's ModelAppearanceValue is itself
        /// the block name, and this check comes before any enclosure check.
        /// </summary>
        protected override string GetBaseComponentName()
        {
            if (this.oneLineItem.OneLineItemType == OneLineItemType.DINRailPowerPack ||
                this.oneLineItem.OneLineItemType == OneLineItemType.RepeaterWiredHardLink ||
                this.oneLineItem.OneLineItemType == OneLineItemType.QSWxbPanel)
            {
                return this.oneLineItem.GetObjectOfType<IOneLineDevice>().ModelAppearanceValue;
            }
            // The null-conditional lets items without an IOneLineDevice fall through to the
            // remaining checks.
            if (this.oneLineItem.GetObjectOfType<IOneLineDevice>()?.EnclosureDeviceType == EnclosureDeviceType.ISCRemoteInfraredOutput)
            {
                return DeviceCompositionLogic.RFIO;
            }
            // The as-cast yields null for any other device class, so only OneLineShadePowerPanel
            // devices with a ShadePowerPanel30 enclosure reach the position-specific name.
            OneLineShadePowerPanel device = this.oneLineItem.GetObjectOfType<IOneLineDevice>() as OneLineShadePowerPanel;
            if (device is not null && device.EnclosureType == EnclosureType.ShadePowerPanel30)
            {
                // The panel's Position is appended after an underscore, so each position maps to
                // its own block name.
                return $"QSShadePowerSupply30Panel_{device.Position}";
            }
            return base.GetBaseComponentName();
        }

        /// <summary>
        /// Repeaters always get the reference text block first and get link connectors only when
        /// IsFirstRepeaterOnWiredProc holds; every other device goes straight to AddQsLink. For
        /// example, a repeater that is not the first on its wired processor yields a one-entry list
        /// holding only the reference text.
        /// </summary>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            IOneLineDevice device = this.oneLineItem.GetObjectOfType<IOneLineDevice>();
            System.Collections.Generic.List<ComponentLocation> list = [];

            if (device.OneLineItemType == OneLineItemType.RepeaterPlug || device.OneLineItemType == OneLineItemType.RepeaterWiredHardLink)
            {
                list.Add(this.AddComponent(model, DeviceCompositionLogic.RefText, OneLineDrawingConstants.RepeaterRFLinkReferenceInsertionPoint));
                if (device.IsFirstRepeaterOnWiredProc())
                {
                    this.AddQsLink(device, list, model);
                }
            }
            else
            {
                this.AddQsLink(device, list, model);
            }
            return list.AsReadOnly();
        }

        /// <summary>
        /// Maps a DIN-rail panel type and size to an ALPD block name and returns an empty string
        /// when no case matches. Breaker ignores size, and Control gives
        /// ALPD8C for Eight8PPanelType and ALPD4C for any other size. Satellite accepts only the
        /// 10S, 6S and 2S sizes, so a Satellite with Eight8PPanelType returns empty.
        /// </summary>
        protected string Get120VDinRailPanelBaseComponent(PowerPanelSize panelSize, AthenaDinPanelType panelType)
        {
            string panel = string.Empty;
            switch (panelType)
            {
                // 8P ALPD Panels
                case AthenaDinPanelType.Breaker:
                    panel = DeviceCompositionLogic.ALPD8B;
                    break;
                case AthenaDinPanelType.Control:
                    panel = panelSize == PowerPanelSize.Eight8PPanelType ? DeviceCompositionLogic.ALPD8C : DeviceCompositionLogic.ALPD4C;
                    break;
                case AthenaDinPanelType.Satellite:
                    switch (panelSize)
                    {
                        // 10S ALPD Panels
                        case PowerPanelSize.Ten10SPanelType:
                            panel = DeviceCompositionLogic.ALPD10S;
                            break;
                        // 6S ALPD Panels
                        case PowerPanelSize.Six6SPanelType:
                            panel = DeviceCompositionLogic.ALPD6S;
                            break;
                        // 2S ALPD Panels
                        case PowerPanelSize.Two2SPanelType:
                            panel = DeviceCompositionLogic.ALPD2S;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return panel;
        }

        /// <summary>
        /// Appends left and right link connector blocks for a device to the caller's list, placing
        /// both at the same insertion point. Which connectors appear depends on whether the device
        /// sits directly on its link and on DevicePositionOnLink. A First device gets a right
        /// connector, plus a left one for trim-circuit parents or DALI links; a Middle device gets
        /// right then left; a Last device gets left only. TrimSensor30Pro devices never get
        /// connectors.
        /// </summary>
        protected virtual void AddQsLink(IOneLineDevice oneLineDevice, System.Collections.Generic.List<ComponentLocation> list, IDxfPageModel model)
        {
            string linkRight = string.Empty;
            string linkLeft = string.Empty;

            // Single T-tap devices use the T-tap shaped blocks in place of the plain left and
            // right link blocks, and the placement rules below are the same for both pairs.
            if (oneLineDevice.IsSingleTTapDevice)
            {
                linkLeft = "TTap ILshaped1";
                linkRight = "TTap Lshaped1";
            }
            else
            {
                linkLeft = "QS Link left";
                linkRight = "QS Link right";
            }

            // Point is a value struct, so the ShadePowerPanel30 adjustment below changes only this
            // local copy and leaves the constant as it was. The item-type checks come before the
            // enclosure check, so a shade panel with one of those item types keeps its item-type
            // point.
            Point point = OneLineDrawingConstants.QSLinkInsertionPoint;
            if (oneLineDevice.OneLineItemType == OneLineItemType.ACPowerPack)
            {
                point = OneLineDrawingConstants.QSLinkLeftInsertionPoint;
            }
            else if (oneLineDevice.OneLineItemType == OneLineItemType.DINRailPowerPack)
            {
                point = OneLineDrawingConstants.QSLinkLeftInsertionPointForDINRail;
            }
            else if (oneLineDevice.OneLineItemType == OneLineItemType.RepeaterWiredHardLink)
            {
                point = OneLineDrawingConstants.RepeaterQSLinkRefInsertionPoint;
            }
            else if (oneLineDevice.EnclosureType == EnclosureType.ShadePowerPanel30)
            {
                // Subtracts only the offset's Y: a base Y of 10 with an offset Y of 2 gives 8, and
                // X stays unchanged.
                point.Y -= OneLineDrawingConstants.QSShadePowerSupply30PanelInsertionPointOffset.Y;
            }

            if (oneLineDevice.OneLineItemType != OneLineItemType.TrimSensor30Pro)
            {
                // A device placed indirectly, or not listed in its link's Devices, always gets a
                // left connector. It also gets a right one when its position is neither Last nor
                // Unknown.
                if (oneLineDevice.IsIndirectlyPlacedOnLink || !oneLineDevice.Link.Devices.Contains(oneLineDevice))
                {
                    ComponentLocation leftLink2 = this.AddComponent(model, linkLeft, point);
                    list.Add(leftLink2);
                    if (oneLineDevice.DevicePositionOnLink != DevicePositionOnLink.LastOnlink && oneLineDevice.DevicePositionOnLink != DevicePositionOnLink.Unknown)
                    {
                        ComponentLocation rightLink2 = this.AddComponent(model, linkRight, point);
                        list.Add(rightLink2);
                    }
                }
                else
                {
                    switch (oneLineDevice.DevicePositionOnLink)
                    {
                        case DevicePositionOnLink.FirstOnLink:
                            // This check reads the composer's own item type. A wired repeater gets
                            // only a left connector, and only if it is the first repeater on its
                            // wired processor; otherwise the break leaves the list unchanged.
                            if (oneLineItem.OneLineItemType == OneLineItemType.RepeaterWiredHardLink)
                            {
                                if (!oneLineDevice.IsFirstRepeaterOnWiredProc())
                                {
                                    break;
                                }
                                ComponentLocation repLeft = this.AddComponent(model, linkLeft, point);
                                list.Add(repLeft);
                            }
                            else
                            {
                                // A non-repeater first device also gets a left connector when the
                                // link's parent is a TrimCircuit or the link is a DALI link, and
                                // it always gets a right connector after that.
                                if (oneLineDevice.Link.Parent.OneLineItemType == OneLineItemType.TrimCircuit || oneLineDevice.Link.LinkType == LinkType.Dali)
                                {
                                    ComponentLocation leftLink = this.AddComponent(model, linkLeft, point);
                                    list.Add(leftLink);
                                }
                                ComponentLocation rightLink3 = this.AddComponent(model, linkRight, point);
                                list.Add(rightLink3);
                            }
                            break;
                        case DevicePositionOnLink.InMiddleOnLink:
                            {
                                // Middle devices connect on both sides, and the right connector is
                                // added before the left one.
                                ComponentLocation rightLink4 = this.AddComponent(model, linkRight, point);
                                list.Add(rightLink4);
                                ComponentLocation leftLink3 = this.AddComponent(model, linkLeft, point);
                                list.Add(leftLink3);
                                break;
                            }
                        case DevicePositionOnLink.LastOnlink:
                            {
                                ComponentLocation leftLink2 = this.AddComponent(model, linkLeft, point);
                                list.Add(leftLink2);
                                break;
                            }
                        // An Unknown position never yields a right connector: it follows the First
                        // rules without the right-side block, so a non-repeater on an ordinary
                        // non-DALI link under a non-TrimCircuit parent gets nothing.
                        case DevicePositionOnLink.Unknown:
                            {
                                if (oneLineItem.OneLineItemType == OneLineItemType.RepeaterWiredHardLink)
                                {
                                    if (oneLineDevice.IsFirstRepeaterOnWiredProc())
                                    {
                                        ComponentLocation leftLink3 = this.AddComponent(model, linkLeft, point);
                                        list.Add(leftLink3);
                                    }
                                }
                                else
                                {
                                    if (oneLineDevice.Link.Parent.OneLineItemType == OneLineItemType.TrimCircuit || oneLineDevice.Link.LinkType == LinkType.Dali)
                                    {
                                        ComponentLocation leftLink2 = this.AddComponent(model, linkLeft, point);
                                        list.Add(leftLink2);
                                    }
                                }

                                break;
                            }
                        default:
                            break;
                    }
                }
            }
        }
    }
}
