/*
 * Produces the display number of a power supply output. When the enclosure holds more than one
 * power-supply-output device, the number is prefixed with the supply's 1-based position.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

public static class PowerSupplyOutputExtensionMethods
{
    public const string PositionBasedOutputNumberFormat = "{0}-{1}";

    public static string GetFormattedOutputNumber(this PowerSupplyOutput powerSupplyOutput)
    {
        string formattedNumber = powerSupplyOutput.OutputNumber.ToString();
        EnclosureDevice powerSupply = powerSupplyOutput.BelridorParent as EnclosureDevice;
        // If the output's parent is not an EnclosureDevice inside an Enclosure, the plain output
        // number is returned.
        if(powerSupply is null || powerSupply.BelridorParent is not Enclosure powerSupplyEnclosure)
        {
            return formattedNumber;
        }

        var powerSupplyOutputFunctionalDevices = powerSupplyEnclosure.GetEnclosureDevices();
        if (powerSupplyOutputFunctionalDevices.Count(e => e.EnclosureDeviceType == EnclosureDeviceType.PowerSupplyOutput) > 1)
        {
            // The index counts every enclosure device, not only power supply outputs. For example,
            // a supply at index 1 with output 3 gives "2-3".
            int index = powerSupplyOutputFunctionalDevices.IndexOf(powerSupply);
            return string.Format(PositionBasedOutputNumberFormat, index + 1, formattedNumber);
        }

        return formattedNumber;
    }
}
