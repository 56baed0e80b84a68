/*
 * Named voltage sets over VoltageTypes that the catalogue compares a model's voltages with: 120 V,
 * and the 120/277 V mix of a dual-voltage model (ModelInfoExtensionMethods.IsDualVoltageSupported).
 * Declared nowhere in the first commit; written from its caller.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class VoltageType
    {
        public const VoltageTypes Voltage120 = VoltageTypes.OneHundredTwentyVolts;
        public const VoltageTypes VoltageMix = VoltageTypes.OneHundredTwentyVolts | VoltageTypes.TwoHundredSeventySevenVolts;
        // a demo project's mixed voltages: every voltage (033 compares MostCommonVoltage with this set as VoltageType.ALL)
        public const VoltageTypes MixedVoltage = VoltageTypes.All;
    }
}
