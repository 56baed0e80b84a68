/*
 * Sums the estimated power draw of every load on one switch leg controller at one light level. The
 * loads come from SwitchLegControllerToPowerLookupFunctionMap, and each one carries a power lookup
 * key, a model id and a multiplier. The key picks a curve calculator, and for a few keys the model
 * id chooses among several calculators. Most curves take a 7-bit processor level that Utilities
 * derives from lightLevel, two take an 8-bit level, and two take lightLevel unchanged. Each curve
 * value is scaled by the load's multiplier, a few keys also add a constant term, and the float
 * total is returned.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using RuntimeServerCalculators = global::RuntimeServer.SwitchLegControllerPowerLevelCalculator;
using System.Data;

namespace Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator
{
    /// <summary>
    /// Static class with no fields of its own. Each call gets everything it needs from the lookup
    /// map and the curve calculators.
    /// </summary>
    internal static class SwitchLegControllerPowerCalculator
    {
        /// <summary>
        /// Returns the total estimated power for switchLegControllerId at lightLevel. For each
        /// load, it picks a curve from the load's key (and sometimes its model id), reads the curve
        /// at a level converted from lightLevel, multiplies by the load's multiplier, adds
        /// constantValue, and accumulates the result. If the map yields no loads, the loop body
        /// never runs and 0.0f is returned.
        /// </summary>
        public static float CalculatePowerForSwitchLegController(uint switchLegControllerId, uint lightLevel)
        {
            // power is the running total returned at the end. constantValue is zeroed for each
            // load, and only the 0x10F1, 0x10F2, 0x10F3 and 0x10F4 cases below ever set it otherwise.
            float power = 0.0f, constantValue = 0.0f;
            // Each element describes one load on the leg. The code reads three members from it:
            // PowerLookupFunction picks the curve, ModelId refines the choice for some keys, and
            // Multiplier scales the curve value.
            foreach (var multiplierAndEquationPair in SwitchLegControllerToPowerLookupFunctionMap.GetMultiplierAndPowerLookupFunctionsForSwitchLeg(switchLegControllerId))
            {
                // Reset for every load. A load whose key, or key and model, matches no case below
                // then contributes no curve term, rather than repeating the previous load's value.
                var value = 0.0f;
                constantValue = 0.0f;
                // The cases are constant labels, so the order they are written in has no effect on
                // which one runs. A repeated label would fail to compile, so each key can map to
                // only one branch. Keys with no case leave value at 0.0f. Keys written in decimal
                // (1 to 4 and 5000 to 5006) and in hex (0x1043 upward) share one numeric space.
                switch (multiplierAndEquationPair.PowerLookupFunction)
                {
                    // Keys 2 and 1 are the only curves that receive lightLevel itself, as an
                    // unconverted uint. Every other case converts it first.
                    case 2:
                        value = NonDimPowerCalculator.GetValue(lightLevel);
                        break;
                    // Same as key 2: the raw lightLevel is handed to the curve without the
                    // (ushort) cast or any processor-level conversion.
                    case 1:
                        value =
                        GPCardPowerCalculator.GetValue(lightLevel);
                        break;
                    // From here on, lightLevel is cast to ushort and converted by Utilities into a
                    // 7-bit processor level before lookup. In the default unchecked context, the
                    // cast keeps only the low 16 bits of the uint. These curves therefore take
                    // that converted level, not the percentage value itself.
                    case 3:
                        value =
                           FlourescentDimmingBallastCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    // Key 4 uses the same normalized LED curve that key 0x1099 reuses further
                    // down.
                    case 4:
                        value =
                           NormalizedLedDimmingBallastCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    // Across this run, key 0x10NN maps to DeviceKey0xNNBallastPowerCalculator: the
                    // key's low byte matches the byte in the class name, for example 0x1043 to
                    // DeviceKey0x43. The run has gaps, such as 0x105F, 0x1060, 0x1063, 0x107A,
                    // 0x108F, 0x1093, 0x1096, 0x1098, 0x10A6 to 0x10A8 and 0x10AE. Those keys
                    // match no case and add no curve term.
                    case 0x1043:
                        value = DeviceKey0x43BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1044:
                        value = DeviceKey0x44BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1045:
                        value = DeviceKey0x45BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1046:
                        value = DeviceKey0x46BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1047:
                        value = DeviceKey0x47BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1048:
                        value = DeviceKey0x48BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1049:
                        value = DeviceKey0x49BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x104A:
                        value = DeviceKey0x4ABallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x104B:
                        value = DeviceKey0x4BBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x104C:
                        value = DeviceKey0x4CBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x104D:
                        value = DeviceKey0x4DBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x104E:
                        value = DeviceKey0x4EBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x104F:
                        value = DeviceKey0x4FBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1050:
                        value = DeviceKey0x50BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1051:
                        value = DeviceKey0x51BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1052:
                        value = DeviceKey0x52BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1053:
                        value = DeviceKey0x53BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1054:
                        value = DeviceKey0x54BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1055:
                        value = DeviceKey0x55BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1056:
                        value = DeviceKey0x56BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1057:
                        value = DeviceKey0x57BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1058:
                        value = DeviceKey0x58BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1059:
                        value = DeviceKey0x59BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x105A:
                        value = DeviceKey0x5ABallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x105B:
                        value = DeviceKey0x5BBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x105C:
                        value = DeviceKey0x5CBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x105D:
                        value = DeviceKey0x5DBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x105E:
                        value = DeviceKey0x5EBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    // This jumps from 0x105E to 0x1061. Keys 0x105F and 0x1060 fall through to no
                    // case.
                    case 0x1061:
                        value = DeviceKey0x61BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1062:
                        value = DeviceKey0x62BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1064:
                        value = DeviceKey0x64BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1065:
                        value = DeviceKey0x65BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1066:
                        value = DeviceKey0x66BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1067:
                        value = DeviceKey0x67BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1068:
                        value = DeviceKey0x68BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1069:
                        value = DeviceKey0x69BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x106A:
                        value = DeviceKey0x6ABallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x106B:
                        value = DeviceKey0x6BBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x106C:
                        value = DeviceKey0x6CBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x106D:
                        value = DeviceKey0x6DBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x106E:
                        value = DeviceKey0x6EBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x106F:
                        value = DeviceKey0x6FBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1070:
                        value = DeviceKey0x70BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1071:
                        value = DeviceKey0x71BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1072:
                        value = DeviceKey0x72BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1073:
                        value = DeviceKey0x73BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1074:
                        value = DeviceKey0x74BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1075:
                        value = DeviceKey0x75BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1076:
                        value = DeviceKey0x76BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1077:
                        value = DeviceKey0x77BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1078:
                        value = DeviceKey0x78BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1079:
                        value = DeviceKey0x79BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x107B:
                        value = DeviceKey0x7BBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x107C:
                        value = DeviceKey0x7CBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x107D:
                        value = DeviceKey0x7DBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x107E:
                        value = DeviceKey0x7EBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x107F:
                        value = DeviceKey0x7FBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1080:
                        value = DeviceKey0x80BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1081:
                        value = DeviceKey0x81BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1082:
                        value = DeviceKey0x82BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1083:
                        value = DeviceKey0x83BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1084:
                        value = DeviceKey0x84BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1085:
                        value = DeviceKey0x85BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1086:
                        value = DeviceKey0x86BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1087:
                        value = DeviceKey0x87BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1088:
                        value = DeviceKey0x88BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1089:
                        value = DeviceKey0x89BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x108A:
                        value = DeviceKey0x8ABallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x108B:
                        value = DeviceKey0x8BBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x108C:
                        value = DeviceKey0x8CBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x108D:
                        value = DeviceKey0x8DBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x108E:
                        value = DeviceKey0x8EBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1090:
                        value = DeviceKey0x90BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1091:
                        value = DeviceKey0x91BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1092:
                        value = DeviceKey0x92BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1094:
                        value = DeviceKey0x94BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1095:
                        value = DeviceKey0x95BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x1097:
                        value = DeviceKey0x97BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    // 0x1099 breaks the key-to-class naming pattern. It reuses the normalized LED
                    // curve from key 4 instead of a DeviceKey0x99 calculator.
                    case 0x1099:
                        value = NormalizedLedDimmingBallastCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x109A:
                        value = DeviceKey0x9ABallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x109B:
                        value = DeviceKey0x9BBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x109C:
                        value = DeviceKey0x9CBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x109D:
                        value = DeviceKey0x9DBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x109E:
                        value = DeviceKey0x9EBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x109F:
                        value = DeviceKey0x9FBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10A0:
                        value = DeviceKey0xA0BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10A1:
                        value = DeviceKey0xA1BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10A2:
                        value = DeviceKey0xA2BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10A3:
                        value = DeviceKey0xA3BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10A4:
                        value = DeviceKey0xA4BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10A5:
                        value = DeviceKey0xA5BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10A9:
                        value = DeviceKey0xA9BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10AA:
                        value = DeviceKey0xAABallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10AB:
                        value = DeviceKey0xABBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10AC:
                        value = DeviceKey0xACBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10AD:
                        value = DeviceKey0xADBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10AF:
                        value = DeviceKey0xAFBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10B0:
                        value = DeviceKey0xB0BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    // Key 0x10EF (4335 in decimal) is chosen by model id, and its inner switch has
                    // no default. Only model 4644 or 5765 gets a curve. Any other model leaves
                    // value at 0.0f, so that load adds nothing from a curve. The case sits after
                    // 0x10B0 out of numeric order, which has no effect on matching.
                    case 0x10EF:
                        switch (multiplierAndEquationPair.ModelId)
                        {
                            // First of the two curves for key 0x10EF, used only when ModelId is
                            // exactly 4644.
                            case 4644u:
                                value = HiLumePointOnePercentPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                            // Second curve for key 0x10EF, used only when ModelId is exactly 5765.
                            case 5765u:
                                value = HiLumeOnePercentPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                        }
                        // This break leaves the outer switch. The inner break only ended the
                        // model-id switch.
                        break;
                    // Same shape as 0x10EF: model id chooses between two curves, with no default.
                    // Only ModelId 270680065 or 270680081 produces a value; any other model leaves
                    // 0.0f.
                    case 0x10EE:
                        switch (multiplierAndEquationPair.ModelId)
                        {
                            case 270680065u:
                                value = LBPPointOnePercentBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                            case 270680081u:
                                value = LBPOnePercentBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                        }
                        break;
                    // Keys 0x10BE and 0x10BF return to the DeviceKey naming pattern and convert
                    // lightLevel to a 7-bit level like the main run.
                    case 0x10BE:
                        value = DeviceKey0xBEBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                    case 0x10BF:
                        value = DeviceKey0xBFBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    // Stacked labels let 0x10F1 and 0x10F3 share one calculator, so both keys
                    // produce identical curve and constant values.
                    case 0x10F1:
                    case 0x10F3:
                        value = RuntimeServerCalculators.DeviceKey0xF1BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        // GetConstantPowerValue supplies a fixed term for these keys. When summed
                        // below, it is added after the multiplication, so the load's multiplier
                        // does not scale it.
                        constantValue = RuntimeServerCalculators.DeviceKey0xF1BallastPowerCalculator.GetConstantPowerValue();
                        break;

                    // Key 0x10F2 follows the same pattern as 0x10F1: a curve value plus a
                    // constant, both from the same aliased calculator.
                    case 0x10F2:
                        value = RuntimeServerCalculators.DeviceKey0xF2BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        constantValue = RuntimeServerCalculators.DeviceKey0xF2BallastPowerCalculator.GetConstantPowerValue();
                        break;

                    // Key 0x10F4 also sets both a curve value and a constant from its own aliased
                    // calculator.
                    case 0x10F4:
                        value = RuntimeServerCalculators.DeviceKey0xF4BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        constantValue = RuntimeServerCalculators.DeviceKey0xF4BallastPowerCalculator.GetConstantPowerValue();
                        break;

                    // Unlike its 0x10F1 to 0x10F4 neighbours, key 0x10F6 reads only a curve value
                    // and never assigns constantValue.
                    case 0x10F6:
                        value = RuntimeServerCalculators.DeviceKey0xF6BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    // Key 0x10FD picks one of six curves by model id. Unlike 0x10EF and 0x10EE, it
                    // has a default branch, so every model under this key gets a curve value.
                    case 0x10FD:
                        switch (multiplierAndEquationPair.ModelId)
                        {
                            // Model ids come in adjacent pairs (22912/22913, 22916/22917,
                            // 22920/22921), each pair mapping to a pair of related calculators.
                            // Ids between the pairs, such as 22914, go to the default curve.
                            case 22912u:
                                value = EHDT513ME1RWBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                            case 22913u:
                                value = EHDT513ME2RWBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                            case 22916u:
                                value = EHDT525ME1RWBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                            case 22917u:
                                value = EHDT525ME2RWBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                            case 22920u:
                                value = EHDT549ME1RWBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                            case 22921u:
                                value = EHDT549ME2RWBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                            // Any model id not listed above, including ones added to the map
                            // later, falls back to the generic 0x10FD calculator from the aliased
                            // namespace.
                            default:
                                value = RuntimeServerCalculators.DeviceKey0xFDBallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                                break;
                        }
                        break;

                    // 0xFFFE and 0xFFFF are the only keys that use
                    // Get8BitProcessorLevelFromPercentageValue instead of the 7-bit conversion.
                    // Their curves are read on the scale that conversion produces. Moving one of
                    // them to the 7-bit helper would change the level its curve sees.
                    case 0xFFFE:
                        value = BMFECOT8322771BallastPowerCalculator.GetValue(Utilities.Get8BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    // Same 8-bit conversion as 0xFFFE, feeding a different curve.
                    case 0xFFFF:
                        value = BMFFDBT4322771SBallastPowerCalculator.GetValue(Utilities.Get8BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    // Keys 5000 to 5006 are written in decimal. They lie above 0x10FD (4349) and
                    // below 0xFFFE (65534), so they do not overlap any hex key. Each uses the
                    // 7-bit conversion and maps to one fixed calculator, with no model-id choice.
                    case 5000:
                        value = EHDT514ME110BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    // Keys 5000 to 5005 come in pairs (5000/5001, 5002/5003, 5004/5005), each pair
                    // going to a pair of related calculators.
                    case 5001:
                        value = EHDT514ME210BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    case 5002:
                        value = EHDT528ME110BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    case 5003:
                        value = EHDT528ME210BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    case 5004:
                        value = EHDT554ME110BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    case 5005:
                        value = EHDT554ME210BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;

                    // Key 5006 is the last and unpaired entry in the decimal run.
                    case 5006:
                        value = EHDT836ME110BallastPowerCalculator.GetValue(Utilities.Get7BitProcessorLevelFromPercentageValue((ushort)lightLevel));
                        break;
                }
                // Multiplication binds before the addition, so each load adds value times
                // Multiplier, then constantValue on top. For example, value 12.5, Multiplier 3 and
                // constantValue 0.75 add 12.5 × 3 + 0.75 = 38.25 to power. With constantValue
                // still at 0, a load with value 0.5 and Multiplier 4 adds 2.0. All arithmetic is
                // in float, so long sums carry float rounding.
                power += value * multiplierAndEquationPair.Multiplier+constantValue;
            }
            // This is the sum over every load the map returned. It is 0.0f when there were no
            // loads, or when no load matched a curve or a constant.
            return power;
        }
    }
}
