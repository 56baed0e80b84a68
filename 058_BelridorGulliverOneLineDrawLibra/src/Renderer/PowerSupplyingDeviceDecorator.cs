/*
 * Positions a standalone power-supplying device on a one-line drawing page and supplies the values
 * that replace placeholders in its symbol text. The constructor picks a horizontal offset by item
 * type, and the overridden property exposes it. FillTextReplacementContext treats the decorated
 * object as a standalone power pack. It blanks the circuit tag and fills in the voltage. It builds
 * the description from the integrated zone for Powermod items and from the pack's own fields
 * otherwise, then adds a reference to the linked processor or its first repeater.
 * FillInsertionPointOfOneLineItem turns a cell's bottom-left corner into the device's insertion
 * point, with separate rules for D-size pages.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class PowerSupplyingDeviceDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// Stays 0 for every item type not named in the constructor's switch, so those items get no
        /// horizontal shift.
        /// </summary>
        private readonly double horizontalOffsetFromInsertionPoint;

        public PowerSupplyingDeviceDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
            // Only the two low-voltage types and the flush-mounted sensor get a nonzero offset;
            // the switch has no default branch.
            switch (objToDecorate.OneLineItemType)
            {
                case OneLineItemType.OlRadiorainLowVoltageType1:
                case OneLineItemType.OlRadiorainLowVoltageType2:
                    horizontalOffsetFromInsertionPoint = -0.52;
                    break;
                case OneLineItemType.OlQsigFlushMountedQsagateSensor:
                    horizontalOffsetFromInsertionPoint = -0.03;
                    break;
            }
        }

        public override double HorizontalOffsetFromInsertionPoint => horizontalOffsetFromInsertionPoint;

        public override void FillTextReplacementContext()
        {
            var standalonePowerPack = this.GetObjectOfType<IOneLineStandalonePowerPack>();
            // The circuit placeholder is replaced with an empty string, so no circuit number
            // prints for these devices.
            AddTextReplacement("CKT{#####}", string.Empty);
            AddTextReplacement("{inpv1}", standalonePowerPack.Voltage);
            var descriptionParameters = new List<OneLineItemDescriptionParameter>();
            // Powermod items take most of their description from the integrated zone; all other
            // types use the pack's model number, area and display name, and description.
            if (standalonePowerPack.OneLineItemType == OneLineItemType.OlPowermod)
            {
                var integratedZone = standalonePowerPack.IntegratedZone;
                // A Powermod without an integrated zone throws here instead of producing a partial
                // description.
                ArgumentNullException.ThrowIfNull(integratedZone, nameof(integratedZone));
                // The zone entry lists the load numbers in parentheses, e.g. zone "Lobby" with
                // loads "1" and "2" gives "Lobby (1, 2)", and null load numbers give "Lobby ()".
                descriptionParameters.AddRange(new[]
                {
                    new OneLineItemDescriptionParameter(standalonePowerPack.AreaName ?? string.Empty),
                    new OneLineItemDescriptionParameter($"{integratedZone.ZoneName} ({string.Join(", ", standalonePowerPack.LoadNumbers ?? Enumerable.Empty<string>())})"),
                    new OneLineItemDescriptionParameter(ZoneDecorator.GetLoadTypeText(integratedZone, false)),
                    new OneLineItemDescriptionParameter(integratedZone.ModelNumber),
                    new OneLineItemDescriptionParameter(integratedZone.FixtureType)
                });
            }
            else
            {
                descriptionParameters.AddRange(new[]
                {
                    new OneLineItemDescriptionParameter(standalonePowerPack.ModelNumber),
                    new OneLineItemDescriptionParameter($"{standalonePowerPack.AreaName} - {standalonePowerPack.DisplayName}"),
                    new OneLineItemDescriptionParameter(standalonePowerPack.Description ?? string.Empty)
                });
            }
            AddTextReplacement("{Text}", GenerateOneLineDescription(descriptionParameters));

            // With no link, or when the link's parent is not a processor, no {Ref} replacement is
            // added.
            if (standalonePowerPack.Link != null)
            {
                if (standalonePowerPack.Link.Parent is IOneLineProcessor processor)
                {
                    // A repeater found on the link's devices takes precedence, and the reference
                    // then names the repeater and the processor's area.
                    var repeater = OneLineUtils.GetFirstRepeaterOnWiredProc(standalonePowerPack.Link.Devices);
                    if (repeater != null)
                    {
                        AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(I18NStringKey.DEVICE_TEXT_REF, ReportUtilities.ReportCultureInfo, repeater.DisplayName, processor.AreaName ?? string.Empty));
                    }
                    else
                    {
                        // Without a repeater, the reference uses the localized label for the
                        // processor's class plus area and name joined by a backslash, e.g. "Floor
                        // 1\Proc 2".
                        var refValue = processor.DeviceClassType.GetStringKeyForProcessor();
                        string procAreaName = processor.AreaName + @"\" + processor.DisplayName;
                        AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(I18NStringKey.DEVICE_TEXT_REF, ReportUtilities.ReportCultureInfo, VisualIdManager.GetManager().GetString(refValue), procAreaName));
                    }
                }
            }
        }

        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            var tempInsertionPoint = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
            IOneLineStandalonePowerPack oneLineDevice = this.GetObjectOfType<IOneLineStandalonePowerPack>();
            // On D pages the Y offsets are subtracted, while on other page sizes they are added,
            // so the two cases move the point in opposite vertical directions from the cell
            // corner.
            if (PageSizeType == PageSizeType.D)
            {
                bool canPlaceOverDevice = CanPlaceOverDevice(oneLineDevice);
                if (!canPlaceOverDevice)
                {                   
                    tempInsertionPoint.X += OneLineDrawingConstants.DeviceInsertionPoint.X;
                    tempInsertionPoint.Y -= OneLineDrawingConstants.DeviceInsertionPoint.Y;    
                }
                else
                {
                    // Enclosed partition power supplies use the load insertion offsets, so their
                    // text sits inside the device.
                    tempInsertionPoint.X += OneLineDrawingConstants.LoadInsertionPointX;
                    tempInsertionPoint.Y -= OneLineDrawingConstants.LoadInsertionPointY;
                }
            }
            else
            {
                if (oneLineDevice.OneLineItemType == OneLineItemType.OlLinkPowerPack)
                {
                    tempInsertionPoint.X += OneLineDrawingConstants.HorizontalOffsetForPowerPack;
                    // Link power packs reuse the partition power supply vertical constant but move
                    // only half of it.
                    tempInsertionPoint.Y += OneLineDrawingConstants.VerticalOffsetForPartitionPowerSupply / 2;
                }
                else if (oneLineDevice.OneLineItemType == OneLineItemType.OlPartitionPowerSupply)
                {
                    tempInsertionPoint.X += OneLineDrawingConstants.HorizontalOffsetForPartitionPowerSupply;
                    tempInsertionPoint.Y += OneLineDrawingConstants.VerticalOffsetForPartitionPowerSupply;
                }
                else
                {
                    tempInsertionPoint.X += OneLineDrawingConstants.DeviceInsertionPoint.X;
                    tempInsertionPoint.Y += OneLineDrawingConstants.DeviceInsertionPoint.Y;
                }
            }

            InsertionPoint = tempInsertionPoint;
            PageNumber = pageNumber;
        }

        /// <summary>
        /// Returns true only for enclosure devices whose enclosure type is PartitionPowerSupply;
        /// every other device, enclosed or not, gets false.
        /// </summary>
        private bool CanPlaceOverDevice(IOneLineStandalonePowerPack oneLineDevice)
        {
            bool CanPlaceOverDevice = false;
            if (oneLineDevice.IsEnclosureDevice)
            {
                //For Partition power supply, put text inside
                if (oneLineDevice.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.PartitionPowerSupply)
                {
                    CanPlaceOverDevice = true;
                }
            }
            return CanPlaceOverDevice;
        }
    }
}
