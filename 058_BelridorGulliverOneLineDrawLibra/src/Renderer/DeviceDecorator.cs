/*
 * Decorates general one-line devices: it picks a symbol offset for each item type when
 * constructed, then fills the drawing's text placeholders. The constructor fixes the two readonly
 * offsets that the overriding properties return. FillTextReplacementContext reads the wrapped
 * IOneLineDevice and builds backbox and function text in fields. It replaces labels and voltages
 * that depend on the type, then composes the {Text} description for every type. It also writes
 * back to the device. FillInsertionPointOfOneLineItem turns a cell corner into the device's
 * insertion point and records its page.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

public class DeviceDecorator : PhysicalPositionAwareDecorator
{
    /// <summary>
    /// Set at the start of FillTextReplacementContext, possibly overwritten by the wall-station
    /// branch, then read by the closing description list.
    /// </summary>
    private string backBoxSize;

    /// <summary>
    /// Only ECI_9102 and WALLSTATION get a non-empty value; every other path leaves it empty before
    /// the closing description uses it.
    /// </summary>
    private string function;
    /// <summary>
    /// Readonly, so only the constructor sets these; item types the switch does not list keep 0 for
    /// both.
    /// </summary>
    private readonly double verticalOffsetFromInsertionPoint;
    private readonly double horizontalOffsetFromInsertionPoint;

    public DeviceDecorator(
        IOneLineItem objToDecorate,
        PageSizeType pageSizeType
    ) : base(objToDecorate, pageSizeType)
    {
        // A case that sets only one offset leaves the other at its default 0, e.g. HVAC_DEVICE
        // ends with vertical 0 and horizontal -0.6.
        switch (OneLineItemType)
        {
            case OneLineItemType.WALLSTATION:
            case OneLineItemType.TDACT:
            case OneLineItemType.THINLINE_DIMMER:
                verticalOffsetFromInsertionPoint = -0.002;
                horizontalOffsetFromInsertionPoint = 0.006;
                break;
            case OneLineItemType.Keypad:
            case OneLineItemType.GRAFIKEYE_CONTROL_UNIT:
            case OneLineItemType.ECI_9102:
            case OneLineItemType.DRYCONTACTINTERFACE:
            case OneLineItemType.QSWS2:
            case OneLineItemType.NETWORKDEVICE:
                verticalOffsetFromInsertionPoint = -0.002;
                horizontalOffsetFromInsertionPoint = -0.605;
                break;
            case OneLineItemType.DaylightingSensor:
                verticalOffsetFromInsertionPoint = -0.002;
                horizontalOffsetFromInsertionPoint = -0.460;
                break;
            case OneLineItemType.OCCUPANCYBILDER:
                var oneLineDevice = objToDecorate.GetObjectOfType<IOneLineDevice>();
                // A null device or any other enclosure falls through to -0.002; the mesh-network
                // enclosure gets 0.95 and keeps horizontal 0.
                if (oneLineDevice?.EnclosureType == EnclosureType.EiosEnclosureMeshNetworkDevice)
                {
                    verticalOffsetFromInsertionPoint = 0.95;
                    break;
                }
                verticalOffsetFromInsertionPoint = -0.002;
                break;
            case OneLineItemType.SCENESELECTOR:
            case OneLineItemType.DLI:
            case OneLineItemType.SERIAL_INTERFACE:
                horizontalOffsetFromInsertionPoint = 0;
                break;
            case OneLineItemType.HVAC_DEVICE:
                horizontalOffsetFromInsertionPoint = -0.6;
                break;
            case OneLineItemType.LIGHTSENSOR:
                verticalOffsetFromInsertionPoint = -0.002;
                break;
            case OneLineItemType.OUTLINEKEYPAD:
                verticalOffsetFromInsertionPoint = -0.002;
                horizontalOffsetFromInsertionPoint = -0.018;
                break;
        }
    }

    public override double VerticalOffsetFromInsertionPoint => verticalOffsetFromInsertionPoint;

    public override double HorizontalOffsetFromInsertionPoint => horizontalOffsetFromInsertionPoint;

    public override void FillTextReplacementContext()
    {
        var device = this.GetObjectOfType<IOneLineDevice>();

        // A zero size gives empty text rather than a formatted width; other sizes are formatted
        // through BACKBOXWIDTH_NO_DECIMAL in the report culture.
        if (device.BackboxSize == 0)
        {
            backBoxSize = string.Empty;
        }
        else
        {
            backBoxSize = VisualIdManager.GetManager().GetString(GulliverStrings.BACKBOXWIDTH_NO_DECIMAL,
                ReportUtilities.ReportCultureInfo, device.BackboxSize);
        }

        // These five types get an early five-part description without the faceplate; the closing
        // {Text} replacement at the end of the method still runs for them too.
        if (device.OneLineItemType == OneLineItemType.DRYCONTACTINTERFACE ||
            device.OneLineItemType == OneLineItemType.NETWORKDEVICE ||
            device.OneLineItemType == OneLineItemType.GRAFIKEYE_CONTROL_UNIT ||
            device.OneLineItemType == OneLineItemType.ECI_9102 ||
            device.OneLineItemType == OneLineItemType.Keypad)
        {
            if (device.OneLineItemType == OneLineItemType.ECI_9102)
            {
                // The explicit cast relies on ECI_9102 devices implementing
                // IOneLineContactClosureInterface.
                var contactClosureInterface = (IOneLineContactClosureInterface)device;
                function = contactClosureInterface.Function;
            }
            else
            {
                function = string.Empty;
            }

            var parameters = new List<OneLineItemDescriptionParameter>
            {
                new(device.ModelNumber),
                new($"{device.AreaName} - {device.DisplayName}"),
                new(device.Description),
                new(function),
                new(backBoxSize),
            };
            AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));
        }

        // Literal English labels such as "To Ethernet by Others" are the keys matched in the
        // drawing and are swapped for strings in ReportCultureInfo.
        switch (device.OneLineItemType)
        {
            case OneLineItemType.GRAFIKEYE_CONTROL_UNIT:
                AddTextReplacement("To Ethernet by Others",
                    BelridorI18NReader.GetReader().GetInstance().GetString(GulliverStrings.NETWORK_ROOMVIEW_CONNECTION, ReportUtilities.ReportCultureInfo));
                // Get voltage information from Grafik Eye
                AddTextReplacement("{inpv1}", device.Voltage);

                var nwkDevice = device.GetObjectOfType<IOneLineNWKDevice>();
                // Only a device assigned to its own power supply adds that supply's model number
                // and description.
                if (nwkDevice.IsAssignedToDeviceSpecificPowerSupply)
                {
                    var powerSupplyDetails = new List<OneLineItemDescriptionParameter>
                    {
                        new (nwkDevice.NWKSpecificPowerSupplyDevice.ModelNumber),
                        new (nwkDevice.NWKSpecificPowerSupplyDevice.Description),
                    };
                    AddTextReplacement("Text", GenerateOneLineDescription(powerSupplyDetails));
                }
                break;
            case OneLineItemType.HVAC_DEVICE:
                AddTextReplacement("{Text}",
                    BelridorI18NReader.GetReader().GetInstance().GetString(GulliverStrings.CLIMATE_CONTROL_1, ReportUtilities.ReportCultureInfo)
                        .ToUpper());
                break;
            case OneLineItemType.ECI_9102:
                AddTextReplacement("To Contact Closures by Others",
                    BelridorI18NReader.GetReader().GetInstance().GetString(GulliverStrings.CONTACT_CLOSURE_CONNECTION, ReportUtilities.ReportCultureInfo));
                break;
            case OneLineItemType.DRYCONTACTINTERFACE:
                AddTextReplacement("To DMX by Others",
                    BelridorI18NReader.GetReader().GetInstance().GetString(GulliverStrings.INTERFACE_CONNECTIONTO_DMX, ReportUtilities.ReportCultureInfo));
                break;
            case OneLineItemType.NETWORKDEVICE:
                AddTextReplacement("{HVAC}",
                    VisualIdManager.GetManager().GetString(GulliverStrings.HVAC_LINETO_HVAC, ReportUtilities.ReportCultureInfo));
                break;
            case OneLineItemType.SCENESELECTOR:
                // Scene selectors pass area and display name as separate parameters instead of the
                // joined "Area - Name" form, and fill {Feed} from Voltage.
                var parameters = new List<OneLineItemDescriptionParameter>
                {
                    new(device.ModelNumber),
                    new(device.AreaName),
                    new(device.DisplayName),
                    new(device.Description),
                };
                AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));
                AddTextReplacement("{Feed}", device.Voltage);
                break;
            case OneLineItemType.DLI:
            case OneLineItemType.SERIAL_INTERFACE:
                // Needs both a link and a processor as the link's parent; otherwise no {Ref} text
                // is added.
                if (device.Link != null)
                {
                    if (device.Link.Parent is IOneLineProcessor parentProcessor)
                    {
                        var referenceText = GetCCAConnectionReferenceText(device, parentProcessor);
                        AddTextReplacement("{Ref}", referenceText);
                    }
                }

                break;
        }

        // For these types, devices fed by a transformer show its input voltage, and all others
        // show their own voltage; circuit and dimension labels are emptied.
        if (device.OneLineItemType == OneLineItemType.WALLSTATION ||
            device.OneLineItemType == OneLineItemType.OCCUPANCYBILDER ||
            device.OneLineItemType == OneLineItemType.TDACT ||
            device.OneLineItemType == OneLineItemType.THINLINE_DIMMER ||
            device.OneLineItemType == OneLineItemType.OUTLINEKEYPAD ||
            device.OneLineItemType == OneLineItemType.LIGHTSENSOR)
        {
            if (device.IsPoweredByTransformer)
            {
                AddTextReplacement("{inpv1}", device.TransformerInputVoltage);
            }
            else
            {
                AddTextReplacement("{inpv1}", device.Voltage);
            }

            AddTextReplacement("CKT{#####}", string.Empty);
            AddTextReplacement("Dimensions", string.Empty);
            AddTextReplacement("{Eco Loop#}",
                BelridorI18NReader.GetReader().GetInstance().GetString(GulliverStrings.ECO_LOOP_ADDRESS, ReportUtilities.ReportCultureInfo));
            // For these types the closing description keeps only model, area and name, and
            // description; Faceplate is cleared on the device object itself.
            if (device.OneLineItemType == OneLineItemType.TDACT ||
                device.OneLineItemType == OneLineItemType.THINLINE_DIMMER ||
                device.OneLineItemType == OneLineItemType.OCCUPANCYBILDER ||
                device.OneLineItemType == OneLineItemType.OUTLINEKEYPAD ||
                device.OneLineItemType == OneLineItemType.LIGHTSENSOR)
            {
                backBoxSize = string.Empty;
                device.Faceplate = string.Empty;
                function = string.Empty;
                AddTextReplacement("To DMX by Others",
                    BelridorI18NReader.GetReader().GetInstance().GetString(GulliverStrings.INTERFACE_CONNECTIONTO_DMX, ReportUtilities.ReportCultureInfo));
            }
            else
            {
                // Only WALLSTATION reaches here: its backbox text is rebuilt, and its function
                // becomes the localized OMITTED string.
                backBoxSize = VisualIdManager.GetManager().GetString(GulliverStrings.BACKBOXWIDTH_NO_DECIMAL,
                    ReportUtilities.ReportCultureInfo, device.BackboxSize);

                _ = (IOneLineGrafikEye)device;
                function =
                    BelridorI18NReader.GetReader().GetInstance().GetString(GulliverStrings.OMITTED, ReportUtilities.ReportCultureInfo);
            }
        }

        // A device number of exactly "#0" is blanked on the device; other values stay.
        if (device.DeviceNumber.Equals("#0"))
        {
            device.DeviceNumber = string.Empty;
        }

        // Runs for every type after the branches above, using whatever backBoxSize, function and
        // Faceplate they left, so a TDACT ends with the last three entries empty.
        List<OneLineItemDescriptionParameter> descriptionDetails =
        [
            new(device.ModelNumber),
            new($"{device.AreaName} - {device.DisplayName}"),
            new(device.Description),
            new(function),
            new(backBoxSize),
            new(device.Faceplate),
        ];
        AddTextReplacement("{Text}", GenerateOneLineDescription(descriptionDetails));
    }

    /// <summary>
    /// Builds the {Ref} text for a device on a processor's link. If a repeater is found among the
    /// link's devices, the text names that repeater and the processor's area. Otherwise it names
    /// the processor's localized type and a path of area, backslash and display name, e.g.
    /// "Lobby\Proc 1". Both forms use REFERENCE_PROCESSOR_REPEATER.
    /// </summary>
    private string GetCCAConnectionReferenceText(IOneLineDevice oneLineDevice, IOneLineProcessor parentProcessor)
    {
        string refText;
        var repeaterOnWiredProc = OneLineUtils.GetFirstRepeaterOnWiredProc(oneLineDevice.Link.Devices);
        if (repeaterOnWiredProc != null)
        {
            var handleString = GulliverStrings.REFERENCE_PROCESSOR_REPEATER;
            var displayName = repeaterOnWiredProc.DisplayName;
            refText = VisualIdManager.GetManager().GetString(handleString, ReportUtilities.ReportCultureInfo, displayName, ((IOneLineDevice)parentProcessor).AreaName);
        }
        else
        {
            // The key is looked up again through VisualIdManager to get the type text.
            var parentType = parentProcessor.DeviceClassType.GetStringKeyForProcessor();
            var text = $"{((IOneLineDevice)parentProcessor).AreaName}\\{((IOneLineItem)parentProcessor).DisplayName}";

            refText = VisualIdManager.GetManager()
                .GetString(GulliverStrings.REFERENCE_PROCESSOR_REPEATER, ReportUtilities.ReportCultureInfo, [VisualIdManager.GetManager().GetString(parentType), text]);
        }

        return refText;
    }

    /// <summary>
    /// Starts from the cell corner, adds DeviceInsertionPoint.X and subtracts
    /// DeviceInsertionPoint.Y, so corner (10, 20) with insertion point (a, b) gives (10 + a, 20 -
    /// b). Mesh-network enclosures then add QSShadePowerSupply30PanelInsertionPointOffset on both
    /// axes. The result and pageNumber go to the base properties.
    /// </summary>
    public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
    {
        var insertionPoint = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
        insertionPoint.X += OneLineDrawingConstants.DeviceInsertionPoint.X;
        insertionPoint.Y -= OneLineDrawingConstants.DeviceInsertionPoint.Y;

        // A null device from GetObjectOfType compares unequal, so it gets no extra offset.
        if (ObjToDecorate.GetObjectOfType<IOneLineDevice>()?.EnclosureType == EnclosureType.EiosEnclosureMeshNetworkDevice)
        {
            insertionPoint.X += OneLineDrawingConstants.QSShadePowerSupply30PanelInsertionPointOffset.X;
            insertionPoint.Y += OneLineDrawingConstants.QSShadePowerSupply30PanelInsertionPointOffset.Y;
        }

        InsertionPoint = insertionPoint;
        PageNumber = pageNumber;
    }
}
