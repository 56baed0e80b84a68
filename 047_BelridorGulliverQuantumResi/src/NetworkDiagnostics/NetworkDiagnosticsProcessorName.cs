/*
 * Builds the names that identify a processor in diagnostics. ShortName gives a localized location
 * label from its area and device group. It uses the location form whenever the processor has
 * enclosure model info. Otherwise it adds the processor's own name when
 * DeviceModelViewBase.DisplayNameIncludesDeviceName reports true for its class and name.
 * TerminalName joins the converter's display name with the IP address and the hex serial number,
 * each wrapped in bracket strings looked up by numeric id. LocationName adds the processor index
 * only when the device group holds more than one device.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Converters;
using System;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public static class NetworkDiagnosticsProcessorName
{
    /// <summary>
    /// One converter instance is shared by every TerminalName call.
    /// </summary>
    private static readonly ProcessorDisplayNameConverter TerminalNameConverter = new ProcessorDisplayNameConverter();
    private const int OpeningBracketStringId = 33473;
    private const int ClosingBracketStringId = 19721;
    private const int SerialNumberLabelStringId = 33410;

    public static string ShortName(ProcessorModelView processor)
    {
        if (ProcessorDisplayNameConverter.TryGetEnclosureModelInfo(processor, out _))
        {
            return LocationName(processor);
        }

        return DeviceModelViewBase.DisplayNameIncludesDeviceName(processor.DeviceClassType, processor.Name)
            ? NetworkDiagnosticsStrings.Get(
                stringKey: "networkDiagnostics.processorName.shortNameWithName",
                tokenReplacementValues: [
                    processor.AreaModelView.Name,
                    processor.DeviceGroupModelView.Name,
                    processor.Name])
            : LocationName(processor);
    }

    public static string TerminalName(ProcessorModelView processor)
    {
        // If the converter returns null or something other than a string, the name falls back to
        // DisplayName.
        string name = TerminalNameConverter.Convert(
            processor,
            typeof(string),
            null,
            CultureInfo.CurrentUICulture) as string
            ?? processor.DisplayName;
        // With no IP address the brackets still appear around an empty string, so every terminal
        // name has the same three-part shape.
        string address = InTerminalBrackets(processor.IPAddress?.ToString() ?? string.Empty);
        string serialNumber = InTerminalBrackets(TerminalString(SerialNumberLabelStringId) + processor.SerialNumberHex);

        return name + address + serialNumber;
    }

    private static string LocationName(ProcessorModelView processor)
    {
        string area = processor.AreaModelView.Name;
        string group = processor.DeviceGroupModelView.Name;

        // A lone device in its group is named by area and group alone, and the index is added only
        // to tell siblings apart.
        if (processor.DeviceGroupModelView.DeviceModelViewCollection.Count > 1)
        {
            return NetworkDiagnosticsStrings.Get(
                stringKey: "networkDiagnostics.processorName.shortNameWithDevice",
                area,
                group,
                processor.Index);
        }

        return NetworkDiagnosticsStrings.Get("networkDiagnostics.processorName.shortName", area, group);
    }

    private static string InTerminalBrackets(string text) => TerminalString(OpeningBracketStringId) + text + TerminalString(ClosingBracketStringId);

    private static string TerminalString(int stringId) => VisualIdManager.GetManager().GetString((I18NStringKey)stringId);
}
