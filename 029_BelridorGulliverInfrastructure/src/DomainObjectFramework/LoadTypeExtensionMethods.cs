/*
 * Classifies LoadType enum values through static extension methods, nearly all of them pure switch
 * or equality tests over fixed member lists. Many predicates are built from smaller ones (IsDALI
 * from IsDALIType6 and IsDALIType8, IsSmartLoadType from IsEcoSystem and IsDaliOrTSeries,
 * GetDimmingCurve from several), so changing a base list changes every composite above it.
 * Abreviation, HardwareLoadType and IsValidWithCurrentChannel read attributes on the enum fields
 * by reflection, and IsValidWithCurrentChannel also reads the current user from UserManager. Text
 * comes from BelridorEnum and BelridorI18NReader; every other method returns a flag, enum, count or
 * byte and keeps no state between calls.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    ///     Extension Methods for LoadType
    /// </summary>
    public static class LoadTypeExtensionMethods
    {
        /// <summary>
        /// Get the display name based on whether it's a domestic or commercial device
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <param name="isDomesticLocation">Whether this is a domestic device or not</param>
        /// <returns>The desired display name</returns>
        static public string GetDisplayName(this LoadType loadType, bool isDomesticLocation)
        {
            // Looks up the DISPLAY flavour of the member's I18NInformationAttribute text through
            // BelridorEnum, passing null as the locale; GetLoadTypeString reads the DESCRIPTION
            // flavour of the same attribute.
            return BelridorEnum.GetValueString(loadType, TextFlavor.Display, typeof(I18NInformationAttribute), null);
        }

        /// <summary>
        /// Checks if the load type is valid to read remote parameters (load type aggregation devices)
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>Boolean indicating whether or not the device is to be updated with this device</returns>
        public static bool IsNeededPhaseControlLoadTypeForTransfer(this LoadType loadType)
        {
            // Only these four members return true; every other value, Unknown included, falls out
            // of the switch to false. LEDZeroToTenVolt, LEDZeroToTenVoltElecOff and
            // FluorescentDimmingZeroToTenVolt are also accepted by IsZeroToTenVoltLoad, while
            // PulseWidthModulated is not.
            switch (loadType)
            {
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDZeroToTenVoltElecOff:
                case LoadType.FluorescentDimmingZeroToTenVolt:
                case LoadType.PulseWidthModulated:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the load type is an HVAC load type
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>The desired boolean</returns>
        public static bool IsHvac(this LoadType loadType)
        {
            // True for exactly two members. DoesSupportEmergency and
            // IsLoadTypeSupportedOnEditFixture both reject what this accepts. The same two members
            // are the only ones with nonzero defaults from the four Get...SetPointDefault methods
            // and the only ones mapped to the HeatingVentilationAirConditioning properties type.
            return ((loadType == LoadType.HeatingVentilationAirConditioning) || (loadType == LoadType.HoneywellThermostat));
        }

        /// <summary>
        /// Determines if the load type is DALI Emergency
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>The desired boolean</returns>
        public static bool IsDALIEmergency(this LoadType loadType)
        {
            // The three emergency members are folded into IsDALIType6, so they also count as DALI
            // and as smart. Only DALIEmergencyTenPercent and DaliEmergencyUnit pass
            // IsLoadTypeSupportDaliEmergencyTest; DaliEmergency is excluded there.
            return ((loadType == LoadType.DaliEmergency) || (loadType == LoadType.DaliEmergencyUnit) || (loadType == LoadType.DALIEmergencyTenPercent));
        }

        /// <summary>
        /// Returns true for DALICCTOnly and three DALI intensity types. All four also pass IsDALI:
        /// DALICCTOnly through IsDALIType8 and the other three through IsDALIType6.
        /// </summary>
        public static bool IsLoadTypeForFixtureLSC_DaliCount(this LoadType loadType)
        {
            return (loadType == LoadType.DALICCTOnly || loadType == LoadType.DALITenPercent || loadType == LoadType.LEDDALI || loadType == LoadType.LEDDALILinear);
        }
        /// <summary>
        /// Determines if the load type is supported as separate D6 device
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>The desired boolean</returns>
        public static bool IsDALIType6(this LoadType loadType)
        {
            // IsDALIEmergency is evaluated first and short-circuits the rest, so adding a member
            // to that helper also adds it here, giving ten members in all. DALICCTOnly is not in
            // this list; it is the only member of IsDALIType8, so the two sets do not overlap and
            // IsDALI is exactly their union.
            return (loadType.IsDALIEmergency() ||
                    loadType == LoadType.DaliFluorescent ||
                    loadType == LoadType.DALITenPercent ||
                    loadType == LoadType.LEDDALI ||
                    loadType == LoadType.DaliFluorescentLogarithmicScale ||
                    loadType == LoadType.LEDDALIWhiteTune ||
                    loadType == LoadType.LEDDALILinearWhiteTune ||
                    loadType == LoadType.LEDDALILinear);
        }

        public static bool IsDALI(this LoadType loadType)
        {
            // Union of the two DALI sets: the ten IsDALIType6 members plus DALICCTOnly, eleven in
            // all. IsDaliOrTSeries, IsSmartLoadType, GetDimmingCurve and
            // IsLoadTypeDimmableForAreaFunctions all build on this, so moving a member in either
            // underlying list moves it in all of them.
            return (loadType.IsDALIType6() || loadType.IsDALIType8());
        }
        /// <summary>
        /// Determines if the load type is supported for DALI D8 only devices
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>The desired boolean</returns>
        public static bool IsDALIType8(this LoadType loadType)
        {
            // DALICCTOnly is the single member. SupportsEmitter tests the same value, so
            // SupportsSwitchLeg returns false for it, and IsLoadTypeWhiteTunableForAreaFunctions
            // accepts it through this test.
            return (loadType == LoadType.DALICCTOnly);
        }

        public static bool DoesSupportEmergency(this LoadType loadType)
        {
            // Negated checks are joined with &&, so a type is refused if any one group claims it:
            // OblaniaLinear and KNET through IsLegacyOblania, OrlunaFloorWashFixture, and the two HVAC
            // types. Every other value, Unknown included, returns true. SupportsEmergencyMode is a
            // separate, longer deny list and does not call this method.
            return (!loadType.IsLegacyOblania() &&
                    !loadType.IsOrlunaFloorWashFixture() &&
                    !loadType.IsHvac());
        }

        /// <param name="loadType">The loadtype instance calling this method</param>
        public static bool IsWhiteTuningSmartLamp(this LoadType loadType)
        {
            // The flag starts false and only the six listed members set it; the default case
            // leaves it false. These six are exactly the set IsTapeLightLoad accepts.
            // SupportsSmartLamp accepts the same six plus Oblania, so Oblania counts as a smart lamp
            // but not as a white-tuning one.
            bool isWhiteTuningSmartLamp = false;
            switch (loadType)
            {
                case LoadType.LumarisSoftWhiteTune:
                case LoadType.LumarisDaylightWhiteTune:
                case LoadType.LumarisColorTunableLight:
                case LoadType.LumarisTunableWhite:
                case LoadType.BelridorDynamic:
                case LoadType.RaniaLowLumenTape:
                    isWhiteTuningSmartLamp = true;
                    break;
                default:
                    break;
            }

            return isWhiteTuningSmartLamp;
        }

        public static bool IsColorTemperatureSupported(this LoadType loadType)
        {
            // Union of three groups: the six white-tuning lamps, OblaniaLinear plus the seven
            // SupportsSmartLamp members, and the six wired white-tune types of IsColorTempLoad.
            // For example, Oblania fails the first test but passes IsOblaniaLinearOrSmartLamp, and
            // LEDDALIWhiteTune passes only the last.
            return loadType.IsWhiteTuningSmartLamp() ||
                    loadType.IsOblaniaLinearOrSmartLamp() ||
                    loadType.IsColorTempLoad();
        }

        /// <summary>
        /// Determines if the load type is T-Series
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>The desired boolean</returns>
        public static bool IsTSeries(this LoadType loadType)
        {
            // Only TSeriesIllumination and TSeriesHPI. IsDaliOrTSeries and IsDaliType6OrTSeries
            // add these two to the DALI sets.
            if ((loadType == LoadType.TSeriesIllumination) ||
                (loadType == LoadType.TSeriesHPI))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the load type is valid to program as a DayLight zone control for a seetouch room
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>The desired boolean</returns>
        public static bool SupportsDaylighting(this LoadType loadType)
        {
            // Three exclusions are joined with &&: CcoMaintainedLighting, any of the four
            // IsDMXLoad members, and OblaniaLinear or KNET through IsLegacyOblania. Every other value
            // returns true, including shade, fan and HVAC types, because none of them is tested
            // here.
            return ((loadType != LoadType.CcoMaintainedLighting) && (!loadType.IsDMXLoad()) && (!loadType.IsLegacyOblania()));
        }

        /// <summary>
        /// Determines if the load type supports the DALI emergency test
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>The desired boolean</returns>
        public static bool IsLoadTypeSupportDaliEmergencyTest(this LoadType loadType)
        {
            // A subset of IsDALIEmergency: DaliEmergency passes that helper but returns false
            // here.
            return (
                loadType == LoadType.DALIEmergencyTenPercent
                || loadType == LoadType.DaliEmergencyUnit);
        }

        /// <summary>
        /// This method is a combination of Dali and TSeries
        /// </summary>
        public static bool IsDaliOrTSeries(this LoadType loadType)
        {
            // Used as the first gate in GetDimmingCurve and IsLoadTypeDimmableForAreaFunctions,
            // and as half of IsSmartLoadType, so these thirteen members are treated alike in all
            // three.
            return (loadType.IsDALI() || loadType.IsTSeries());
        }

        /// <summary>
        /// This method is a combination of Dali D6 and TSeries
        /// </summary>
        public static bool IsDaliType6OrTSeries(this LoadType loadType)
        {
            // Same result as IsDaliOrTSeries except for DALICCTOnly, which only IsDALIType8
            // contains and which therefore returns false here.
            return (loadType.IsDALIType6() || loadType.IsTSeries());
        }

        /// <summary>
        /// Determines if the load type is EcoSystem type.
        /// </summary>
        /// <param name="loadType">The set load type instance.</param>
        /// <returns>
        /// Boolean indicator if the load type is EcoSystem type.
        /// </returns>
        public static bool IsEcoSystem(this LoadType loadType)
        {
            // Seven members, HomeWorksDigital among them, so IsSmartLoadType treats
            // HomeWorksDigital as smart. GetDimmingCurve tests HomeWorksDigital before calling
            // this method, so HomeWorksDigital gets the linear-perceived curve while the other six
            // get linear power.
            return (loadType == LoadType.EcoSystemBallastModule) ||
                    (loadType == LoadType.EcoSystemFluorescent) ||
                    (loadType == LoadType.EcoSystemNonDimmed) ||
                    (loadType == LoadType.LEDEcoSystem) ||
                    (loadType == LoadType.HomeWorksDigital) ||
                    (loadType == LoadType.LEDEcoSystemWhiteTune) ||
                    (loadType == LoadType.LEDEcoSystemPointOnePercent);
        }
        /// <summary>
        /// Determines if the load type is EcoSystem type for Enclosures.
        /// </summary>
        /// <param name="loadType">The set load type instance.</param>
        /// <returns>
        /// Boolean indicator if the load type is EcoSystem type.
        /// </returns>
        public static bool IsEcoSystemForEnclosures(this LoadType loadType)
        {
            // A four-member subset of IsEcoSystem: EcoSystemBallastModule, EcoSystemNonDimmed and
            // LEDEcoSystemPointOnePercent pass IsEcoSystem but return false here.
            switch (loadType)
            {
                case LoadType.EcoSystemFluorescent:
                case LoadType.LEDEcoSystem:
                case LoadType.HomeWorksDigital:
                case LoadType.LEDEcoSystemWhiteTune:
                    return true;

            }
            return false;
        }

        /// <summary>
        /// Determines if the load type indicate as ECO System Ballast or Non Dim in QSG.
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>The desired boolean</returns>
        public static bool IsEcoSystemLoadForQSGEco(this LoadType loadType)
        {
            // Compares the hardware load type, not the value itself. HardwareLoadType returns the
            // HardwareLoadType recorded in the member's LoadTypeAttribute, or the value unchanged
            // when there is none, so a member whose attribute maps to EcoSystemBallastModule or
            // EcoSystemNonDimmed passes even though it is neither of them. Each HardwareLoadType
            // call does its own reflection lookup.
            if ((loadType.HardwareLoadType() == LoadType.EcoSystemBallastModule) ||
                (loadType.HardwareLoadType() == LoadType.EcoSystemNonDimmed))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the load type is LED type.
        /// </summary>
        /// <param name="loadType">The set load type instance.</param>
        /// <returns>
        /// Boolean indicator if the load type is LED type.
        /// </returns>
        public static bool IsLEDLoadType(this LoadType loadType)
        {
            // Twenty members, including HomeWorksDigital, LEDConstantVoltage and every LED
            // white-tune variant. AutoDetect variants, DMX types and the smart lamps are not
            // listed and return false. IsLEDOrAutoDetectLoadType is a separate list that adds the
            // AutoDetect and HiLumeASeries driver members.
            switch (loadType)
            {
                case LoadType.HomeWorksDigital:
                case LoadType.LEDEcoSystem:
                case LoadType.LEDDALI:
                case LoadType.LEDForwardPhase:
                case LoadType.LEDHiLume:
                case LoadType.LEDBelridorASeries:
                case LoadType.LEDNonDim:
                case LoadType.LEDReversePhase:
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDZeroToTenVoltElecOff:
                case LoadType.LEDThreeWire:
                case LoadType.LEDConstantVoltage:
                case LoadType.LEDEcoSystemWhiteTune:
                case LoadType.LEDZeroToTenVoltWhiteTune:
                case LoadType.LEDDALIWhiteTune:
                case LoadType.LEDDALILinearWhiteTune:
                case LoadType.LEDDALILinear:
                case LoadType.LEDEcoSystemPointOnePercent:
                case LoadType.LEDLinearPerceivedWhiteTune:
                case LoadType.LEDLinearPerceived:
                    return true;
            }
            return false;
        }



        /// <summary>
        ///  Determines if the load type is supported for Limelight
        /// </summary>
        /// <param name="loadType">load type instance.</param>
        public static bool IsLoadTypeForLimelight(this LoadType loadType)
        {

            // Only LEDZeroToTenVolt, LEDZeroToTenVoltElecOff and the switched LEDNonDim return
            // true.
            switch (loadType)
            {
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDNonDim:
                case LoadType.LEDZeroToTenVoltElecOff:
                    return true;
            }
            return false;
        }


        /// <summary>
        ///  Determines if the load type can be wt-only load
        /// </summary>
        /// <param name="loadType">load type instance.</param>
        public static bool IsIntensityLoadTypeForWhiteTune(this LoadType loadType)
        {

            // None of the six IsColorTempLoad members is listed, while DMX1ChannelLighting and
            // four Lumaris types are. IsIntensityLoadTypeOnlyForWhiteTune depends on this list:
            // its equality test can pass only for a member that appears here.
            switch (loadType)
            {
                case LoadType.LEDHiLume:
                case LoadType.LEDBelridorASeries:
                case LoadType.LEDNonDim:
                case LoadType.LEDReversePhase:
                case LoadType.LEDDALI:
                case LoadType.LEDForwardPhase:
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDThreeWire:
                case LoadType.LEDEcoSystem:
                case LoadType.DMX1ChannelLighting:
                case LoadType.LEDEcoSystemPointOnePercent:
                case LoadType.LEDDALILinear:
                case LoadType.LEDLinearPerceived:
                case LoadType.LumarisSoftWhiteTune:
                case LoadType.LumarisTunableWhite:
                case LoadType.LumarisDaylightWhiteTune:
                case LoadType.LumarisColorTunableLight:
                case LoadType.LEDZeroToTenVoltElecOff:
                case LoadType.LEDConstantVoltage:
                    return true;
            }
            return false;
        }

        /// <summary>
        ///  Determines if the load type is for white tune.
        /// </summary>
        /// <param name="loadType">load type instance.</param>
        public static bool IsIntensityLoadTypeOnlyForWhiteTune(this LoadType loadType)
        {
            // LEDLinearPerceived is in the IsIntensityLoadTypeForWhiteTune list, so the
            // conjunction reduces to equality with LEDLinearPerceived, and any other value fails
            // the right-hand test. IsLoadTypeSupportedOnEditFixture uses this to exclude
            // LEDLinearPerceived.
            return (loadType.IsIntensityLoadTypeForWhiteTune() && (loadType == LoadType.LEDLinearPerceived));
        }

        /// <summary>
        /// This method checks whether the given load type supports switch legs or not.
        ///    Eg: DCL supports only one switch leg load type.
        /// </summary>       
        /// <returns>Returns a boolean indicating the support for switch leg or not.</returns>
        public static bool SupportsSwitchLeg(this LoadType loadType)
        {
            // False when the type is DALICCTOnly (through SupportsEmitter) or one of the seven
            // smart lamps. Everything else returns true, including shade, fan and Unknown.
            // Example: Oblania fails through SupportsSmartLamp, while LEDDALI passes.
            return (!loadType.SupportsEmitter() &&
                    !loadType.SupportsSmartLamp());
        }

        /// <summary>
        ///  Check if it supports emitter
        /// </summary>
        public static bool SupportsEmitter(this LoadType loadType)
        {
            // DALICCTOnly is the only emitter type, the same member IsDALIType8 accepts.
            return (loadType == LoadType.DALICCTOnly);
        }

        /// <summary>
        ///  Check if it suports smart lamp
        /// </summary>
        public static bool SupportsSmartLamp(this LoadType loadType)
        {
            // The seven smart-lamp members: the six white-tuning lamps plus Oblania. This set feeds
            // SupportsSwitchLeg, IsOblaniaLinearOrSmartLamp, IsBelridorLight,
            // RequiredLoadTypePropertiesType (OblaniaLighting) and GetDimmingCurve (linear
            // perceived), so adding a member here changes the result of all of them.
            switch (loadType)
            {
                case LoadType.LumarisSoftWhiteTune:
                case LoadType.LumarisDaylightWhiteTune:
                case LoadType.LumarisColorTunableLight:
                case LoadType.LumarisTunableWhite:
                case LoadType.RaniaLowLumenTape:
                case LoadType.Oblania:
                case LoadType.BelridorDynamic:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        ///  Check if it requires modified halogen notification.
        /// </summary>
        public static bool LoadRequiresModifiedHalogenNotification(this LoadType loadType)
        {
            // Oblania and LumarisSoftWhiteTune only; every other type returns false.
            if ((loadType == LoadType.Oblania) || (loadType == LoadType.LumarisSoftWhiteTune))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  Check if it is Kenta Linear or Smart Lamp
        /// </summary>
        public static bool IsOblaniaLinearOrSmartLamp(this LoadType loadType)
        {
            // Adds OblaniaLinear to the seven SupportsSmartLamp members, giving eight;
            // IsColorTemperatureSupported uses this union.
            return (loadType.IsOblaniaLinear()
                        || loadType.SupportsSmartLamp());
        }

        /// <summary>
        ///  Check if it is Belridor Light
        /// </summary>
        public static bool IsBelridorLight(this LoadType loadType)
        {
            // Nine members: the seven smart lamps, OblaniaLinear and OrlunaFloorWashFixture. KNET is
            // not included, although IsLegacyOblania counts it.
            return (loadType.SupportsSmartLamp()
                        || loadType.IsOblaniaLinear()
                        || loadType.IsOrlunaFloorWashFixture());
        }

        /// <summary>
        ///  Check if it is Oblania Linear or Oblania
        /// </summary>
        public static bool IsOblaniaLinearOrOblania(this LoadType loadType)
        {
            // Unlike IsLegacyOblania, this pairs OblaniaLinear with Oblania rather than with KNET.
            return (loadType == LoadType.OblaniaLinear
                        || loadType == LoadType.Oblania);
        }

        /// <summary>
        /// Function to check if the Load type is Rani or LowLumen Tape
        /// </summary>
        public static bool IsRania(this LoadType loadType)
        {
            // BelridorDynamic and RaniaLowLumenTape. This test alone selects the BlackBody strategy
            // in GetCctMixingStrategy, and it is one branch of
            // IsLoadTypeWhiteTunableForAreaFunctions.
            if ((loadType == LoadType.BelridorDynamic) || (loadType == LoadType.RaniaLowLumenTape))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  Check if it is Oblania Linear
        /// </summary>
        public static bool IsOblaniaLinear(this LoadType loadType)
        {
            return (loadType == LoadType.OblaniaLinear);
        }

        /// <summary>
        ///  Check if it is Orluna Floor Wash
        /// </summary>
        public static bool IsOrlunaFloorWashFixture(this LoadType loadType)
        {
            return (loadType == LoadType.OrlunaFloorWashFixture);
        }

        /// <summary>
        ///  Check if it is Lumaris SoftWhiteTune
        /// </summary>
        public static bool IsLumarisOrMultiChannelWhiteTune(this LoadType loadType)
        {
            // Three members: LumarisSoftWhiteTune and LumarisDaylightWhiteTune through
            // IsLumarisWhiteTune, and LumarisColorTunableLight through IsMultiChannelWhiteTune.
            // LumarisTunableWhite is not included.
            return (loadType.IsLumarisWhiteTune()
                        || loadType.IsMultiChannelWhiteTune());
        }

        /// <summary>
        ///  Determines if the loadType is for multi channel WhiteTune.
        /// </summary>
        public static bool IsMultiChannelWhiteTune(this LoadType loadType)
        {
            // LumarisColorTunableLight alone; IsLoadTypeColorTunableForAreaFunctions tests the
            // same single member.
            return (loadType == LoadType.LumarisColorTunableLight);
        }

        /// <summary>
        ///  Check if it supports Tape Light Assistant
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        public static bool LoadSupportsTapeLightAssistant(this LoadType loadType)
        {
            // Four of the six IsTapeLightLoad members. LumarisDaylightWhiteTune and
            // LumarisSoftWhiteTune pass IsTapeLightLoad but return false here.
            switch (loadType)
            {
                case LoadType.BelridorDynamic:
                case LoadType.LumarisColorTunableLight:
                case LoadType.LumarisTunableWhite:
                case LoadType.RaniaLowLumenTape:
                    return true;
            }
            return false;
        }

        /// <summary>
        ///  Check if it requires Firmware Update Notification.
        /// </summary>
        public static bool LoadRequiresFWUNotification(this LoadType loadType)
        {
            // BelridorDynamic and LumarisTunableWhite only.
            if ((loadType == LoadType.BelridorDynamic) || (loadType == LoadType.LumarisTunableWhite))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///  Check if it is Lumaris SoftWhiteTune or Lumaris Daylight WhiteTune
        /// </summary>
        public static bool IsLumarisWhiteTune(this LoadType loadType)
        {
            return (loadType == LoadType.LumarisSoftWhiteTune || loadType == LoadType.LumarisDaylightWhiteTune);
        }

        public static bool IsValidSmartLightsLoadType(this LoadType loadType)
        {
            // The four Lumaris members. IsDayNightModeSupported tests the same four, and
            // GetSmartLightShortenedText returns a nonempty code for exactly these.
            return (loadType == LoadType.LumarisSoftWhiteTune || loadType == LoadType.LumarisDaylightWhiteTune || loadType == LoadType.LumarisColorTunableLight || loadType == LoadType.LumarisTunableWhite);
        }
        public static bool IsTapeLightLoad(this LoadType loadType)
        {
            // Holds the same six members as IsWhiteTuningSmartLamp, written as a separate list.
            switch (loadType)
            {
                case LoadType.LumarisDaylightWhiteTune:
                case LoadType.LumarisSoftWhiteTune:
                case LoadType.BelridorDynamic:
                case LoadType.LumarisColorTunableLight:
                case LoadType.LumarisTunableWhite:
                case LoadType.RaniaLowLumenTape:
                    return true;
            }
            return false;
        }

        /// <summary>
        ///  Check if day/night mode is supported
        /// </summary>
        public static bool IsDayNightModeSupported(this LoadType loadType)
        {
            return loadType == LoadType.LumarisSoftWhiteTune || loadType == LoadType.LumarisDaylightWhiteTune || loadType == LoadType.LumarisColorTunableLight || loadType == LoadType.LumarisTunableWhite;
        }

        /// <summary>
        ///  Check if it is Legacy Oblania
        ///  i.e returns true if it is a OblaniaLinear or KNET
        /// </summary>
        public static bool IsLegacyOblania(this LoadType loadType)
        {
            // OblaniaLinear or KNET. DoesSupportEmergency and SupportsDaylighting use it as an
            // exclusion, and RequiredLoadTypePropertiesType uses it to return OblaniaLighting.
            return (loadType.IsOblaniaLinear()
                        || loadType.IsLegacyKNET());
        }

        /// <summary>
        ///  Check if it is Legacy KNET
        /// </summary>
        public static bool IsLegacyKNET(this LoadType loadType)
        {
            return (loadType == LoadType.KNET);
        }

        /// <summary>
        /// Determines if the Load type is Zero to Ten Volt.
        /// </summary>
        /// <returns>True if Load type is Zero to Ten Volt, Fluorescent Dimming Zero to Ten Volt or
        /// Ten to Zero Volt Fluorescent</returns>
        public static bool IsZeroToTenVoltLoad(this LoadType loadType)
        {
            // Six members, including TenToZeroVoltFluorescent and the white-tune variant
            // LEDZeroToTenVoltWhiteTune. PulseWidthModulated is not one of them.
            switch (loadType)
            {
                case LoadType.FluorescentDimmingZeroToTenVolt:
                case LoadType.TenToZeroVoltFluorescent:
                case LoadType.ZeroToTenVoltFluorescent:
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDZeroToTenVoltWhiteTune:
                case LoadType.LEDZeroToTenVoltElecOff:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the Load type is Smart.
        /// </summary>
        /// <returns>True if Load type is Smart i.e., is either DALI,Eco-System or T-Series.</returns>
        public static bool IsSmartLoadType(this LoadType loadType)
        {
            // Smart means IsEcoSystem or IsDaliOrTSeries: the seven EcoSystem types, the eleven
            // DALI types and the two T-Series types. Example: HomeWorksDigital is smart through
            // IsEcoSystem, while LEDZeroToTenVolt matches neither and is not.
            if ((loadType.IsEcoSystem()) ||
                (loadType.IsDaliOrTSeries()))
            {
                return true;
            }
            return false;
        }

        // check if given load type is not Smart or Shade
        /// <summary>
        /// Determines if the Load type is not Smart and not Shade.
        /// </summary>
        /// <returns>True if Load type is not Smart and not Shade.</returns>
        public static bool IsNonSmartAndNonShadeLoadType(this LoadType loadType)
        {
            // True only when both tests fail. A shade type such as QSShade is not smart but still
            // returns false, while Unknown passes both tests and returns true.
            return ((!loadType.IsSmartLoadType()) &&
                    (!loadType.IsShadeLoadType()));
        }

        /// <summary>
        /// Returns Abbreviation of Load Type.
        /// </summary>
        public static string Abreviation(this LoadType loadType)
        {
            // Reads the LoadTypeAttribute on the enum field whose name matches the value. loadType
            // must be a declared member, because GetField looks the field up by the name ToString
            // produces. When the member has no attribute, the member name itself is returned.
            Object[] attributes = typeof(LoadType).GetField(loadType.ToString()).GetCustomAttributes(typeof(LoadTypeAttribute), false);


            if (attributes != null && attributes.Length > 0)
            {
                return ((LoadTypeAttribute)attributes[0]).Abbrevation;
            }
            return loadType.ToString();
        }

        /// <summary>
        /// Returns hardware LoadType
        /// </summary>
        public static LoadType HardwareLoadType(this LoadType loadType)
        {
            // Uses the same reflection lookup as Abreviation. A member without a LoadTypeAttribute
            // maps to itself, so the result differs from the input only when the attribute says
            // so; IsEcoSystemLoadForQSGEco relies on this mapping.
            Object[] attributes = typeof(LoadType).GetField(loadType.ToString()).GetCustomAttributes(typeof(LoadTypeAttribute), false);

            if (attributes != null && attributes.Length > 0)
            {
                return ((LoadTypeAttribute)attributes[0]).HardwareLoadType;
            }
            return loadType;
        }

        /// <summary>
        /// Returns the corresponding type of color temperature mixing strategy
        /// for different Loadtypes.
        /// </summary>
        /// <param name="loadType"></param>
        /// <returns>Returns the corresponding CctMixingStrategy</returns>
        public static CctMixingStrategy GetCctMixingStrategy(this LoadType loadType)
        {
            // Only the two IsRania members get BlackBody. Every other value, tunable or not, gets
            // Linear, so this result alone does not show whether a load is tunable.
            return loadType.IsRania() ?
                 CctMixingStrategy.BlackBody : CctMixingStrategy.Linear;
        }

        /// <summary>
        /// true if load type is shade
        /// otherwise false
        /// </summary>
        /// <param name="loadtype"></param>
        /// <returns></returns>
        public static bool IsShadeLoadType(this LoadType loadtype)
        {
            // Five members. GetShadeSpecificFixtureObjectType and RequiredLoadTypePropertiesType
            // name the same five explicitly, so a member added only here would still map to
            // ObjectType.Unknown and LoadTypePropertiesType.Unknown in those methods.
            switch (loadtype)
            {
                case LoadType.Qed:
                case LoadType.QSShade:
                case LoadType.VenetianBlind:
                case LoadType.HorizontalSheerBlind:
                case LoadType.SawDust:
                    return true;
            }
            return false;
        }

        /// <summary>
        ///  Required Load Types Properties Type
        /// </summary>
        public static LoadTypePropertiesType RequiredLoadTypePropertiesType(this LoadType loadType)
        {
            // Order matters. This first switch catches types the final lighting fallback would
            // miss, such as DMX3ChannelLighting, DMX1ChannelIntegration and SpectrumLighting, and
            // also claims the six white-tune variants before any later test.
            // OrlunaFloorWashFixture is handled here because IsLegacyOblania and SupportsSmartLamp
            // below do not include it.
            switch (loadType)
            {
                case LoadType.DMX3ChannelLighting:
                case LoadType.DMX1ChannelIntegration:
                case LoadType.LEDLinearPerceivedWhiteTune:
                case LoadType.LEDLinearPerceived:
                case LoadType.LEDDALILinear:
                case LoadType.LEDDALILinearWhiteTune:
                case LoadType.LEDZeroToTenVoltWhiteTune:
                case LoadType.DMX1ChannelLightingWhiteTune:
                case LoadType.LEDEcoSystemWhiteTune:
                case LoadType.LEDDALIWhiteTune:
                case LoadType.SpectrumLighting:
                    return LoadTypePropertiesType.Lighting;
                case LoadType.OrlunaFloorWashFixture:
                    return LoadTypePropertiesType.OblaniaLighting;
            }
            // Legacy Oblania (OblaniaLinear, KNET) and the seven smart lamps all map to OblaniaLighting.
            // Example: Oblania is in neither switch and reaches this result through
            // SupportsSmartLamp.
            if (loadType.IsLegacyOblania() || loadType.SupportsSmartLamp())
            {
                return LoadTypePropertiesType.OblaniaLighting;
            }
            // Device-class groups. Fan, FanSpeedQuiet and FanExhaust map to Fan; Motor, Relay and
            // NonDimmedMotor share the motor type; Qed and SawDust share QedShade while QSShade
            // gets its own; both blind types map to VenetianBlind.
            switch (loadType)
            {
                case LoadType.CcoMaintainedIntegration:
                case LoadType.CcoPulsed:
                    return LoadTypePropertiesType.ContactClosureOutput;
                case LoadType.Fan:
                case LoadType.FanSpeedQuiet:
                case LoadType.FanExhaust:
                    return LoadTypePropertiesType.Fan;
                case LoadType.Motor:
                case LoadType.Relay:
                case LoadType.NonDimmedMotor:
                    return LoadTypePropertiesType.HighVoltage3WireMotor;
                case LoadType.Qed:
                case LoadType.SawDust:
                    return LoadTypePropertiesType.QedShade;
                case LoadType.QSShade:
                    return LoadTypePropertiesType.QSShade;
                case LoadType.HeatingVentilationAirConditioning:
                case LoadType.HoneywellThermostat:
                    return LoadTypePropertiesType.HeatingVentilationAirConditioning;
                case LoadType.VenetianBlind:
                case LoadType.HorizontalSheerBlind:
                    return LoadTypePropertiesType.VenetianBlind;
                case LoadType.Receptacle20A:
                    return LoadTypePropertiesType.Receptacle;
            }
            // Fallback for ordinary lighting: any type in the remote-assignable list returns
            // Lighting, and that list includes LoadType.Unknown and AutoDetect. Only values
            // outside every group above reach the final Unknown, for example Eco18 or the two
            // T-Series members.
            if (loadType.IsRemoteAssignableLightingLoadType())
            {
                return LoadTypePropertiesType.Lighting;
            }
            return LoadTypePropertiesType.Unknown;
        }

        /// <summary>
        ///  Checks if the load is lighting type
        /// </summary>
        public static bool IsRemoteAssignableLightingLoadType(this LoadType loadType)
        {
            // Covers incandescent, fluorescent, low-voltage, non-dimmed, EcoSystem, DALI,
            // zero-to-ten-volt, phase-control LED and AutoDetect members, plus Unknown itself.
            // Shade, fan, motor, HVAC, receptacle, DMX3ChannelLighting, DMX1ChannelIntegration,
            // Oblania and the smart lamps are absent and return false.
            // RequiredLoadTypePropertiesType and IsLoadAssignableOnGrafikTDevice both fall back to
            // this list.
            switch (loadType)
            {
                case LoadType.Unknown:
                case LoadType.Incandescent:
                case LoadType.FluorescentDimmingBallast:
                case LoadType.NeonColdCathode:
                case LoadType.NonDimmed:
                case LoadType.ElectronicLowVoltage:
                case LoadType.MagneticLowVoltage:
                case LoadType.TuWireFluorescent:
                case LoadType.ZeroToTenVoltFluorescent:
                case LoadType.PulseWidthModulated:
                case LoadType.Tridonic1Fluorescent:
                case LoadType.DaliFluorescent:
                case LoadType.AutoDetect:
                case LoadType.NonDimmedIncandescent:
                case LoadType.NonDimmedFluorescent:
                case LoadType.NonDimmedNeonColdCathode:
                case LoadType.NonDimmedElectronicLowVoltage:
                case LoadType.NonDimmedMagneticLowVoltage:
                case LoadType.EcoSystemFluorescent:
                case LoadType.TridonicFluorescentLogarithmicScale:
                case LoadType.DaliFluorescentLogarithmicScale:
                case LoadType.TenToZeroVoltFluorescent:
                case LoadType.NonDimmed4060:
                case LoadType.NonDimmedLOFO:
                case LoadType.Eco10:
                case LoadType.EcoSystemNonDimmed:
                case LoadType.CcoMaintainedLighting:
                case LoadType.EcoSystemBallastModule:
                case LoadType.NonDimmedMetalHalide:
                case LoadType.DaliEmergency:
                case LoadType.DaliEmergencyUnit:
                case LoadType.DMX1ChannelLighting:
                case LoadType.HomeWorksDigital:
                case LoadType.LEDLinearPerceivedWhiteTune:
                case LoadType.LEDLinearPerceived:
                case LoadType.LEDEcoSystemPointOnePercent:
                case LoadType.LEDDALILinear:
                case LoadType.LEDDALILinearWhiteTune:
                // New load types based on Unknown Version Dimming Curve Support
                case LoadType.FluorescentDimmingZeroToTenVolt:
                case LoadType.FluorescentDimmingTuWire:
                case LoadType.FluorescentDSI:
                case LoadType.IncandescentHalogenNonDim:
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDThreeWire:
                case LoadType.LEDDALI:
                case LoadType.LEDEcoSystem:
                case LoadType.LEDForwardPhase:
                case LoadType.LEDNonDim:
                case LoadType.LEDReversePhase:
                case LoadType.DALITenPercent:
                case LoadType.DALIEmergencyTenPercent:
                case LoadType.AutoDetectWithLedDriver:
                case LoadType.AutoDetectWithCfl:
                case LoadType.CREE_LR_LED_LOAD_TYPE:
                case LoadType.LEDHiLume:
                case LoadType.LEDBelridorASeries:
                case LoadType.HiLumeASeriesLTELEDDriver2Wire:
                case LoadType.HiLumeASeriesL3DLEDDriver3Wire:
                case LoadType.LEDConstantVoltage:
                case LoadType.LEDZeroToTenVoltWhiteTune:
                case LoadType.DMX1ChannelLightingWhiteTune:
                case LoadType.LEDEcoSystemWhiteTune:
                case LoadType.LEDDALIWhiteTune:
                case LoadType.DALICCTOnly:
                case LoadType.LEDZeroToTenVoltElecOff:
                    // End unknown version
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the load type can be assigned to Fan Speed or Generic Lighting zones in a TGD
        /// </summary>
        public static bool IsLoadAssignableOnGrafikTDevice(this LoadType loadType)
        {
            // Fan, FanExhaust and NonDimmedMotor are accepted before the lighting list is
            // consulted. FanSpeedQuiet, Motor and Relay appear in neither place and return false.
            switch (loadType)
            {
                // Include the Fan load types which are bit more specific than Generic Lighting zone
                case LoadType.Fan:
                case LoadType.FanExhaust:
                case LoadType.NonDimmedMotor:
                    return true;
            }
            if (loadType.IsRemoteAssignableLightingLoadType())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the load type is dimmable
        /// </summary>
        /// <returns>Returns a boolean specifying if the load type is dimmable.
        /// TRUE if the load type is dimmable otherwise returns FALSE.
        /// </returns>
        public static bool IsLoadTypeDimmable(this LoadType loadType)
        {
            // Both case groups return true, so splitting them has no effect on the result. Fans,
            // motors, CCO outputs, shades and HeatingVentilationAirConditioning count as dimmable
            // here, while BelridorDynamic, RaniaLowLumenTape, KNET, LEDNonDim and
            // HoneywellThermostat are not listed and return false. No member of IsLoadTypeSwitched
            // appears in either group, so no type is both dimmable and switched under these two
            // methods.
            switch (loadType)
            {
                case LoadType.Unknown:
                case LoadType.Incandescent:
                case LoadType.FluorescentDimmingBallast:
                case LoadType.NeonColdCathode:
                case LoadType.ElectronicLowVoltage:
                case LoadType.Fan:
                case LoadType.Motor:
                case LoadType.MagneticLowVoltage:
                case LoadType.TuWireFluorescent:
                case LoadType.ZeroToTenVoltFluorescent:
                case LoadType.PulseWidthModulated:
                case LoadType.Tridonic1Fluorescent:
                case LoadType.DaliFluorescent:
                case LoadType.AutoDetect:
                case LoadType.CcoMaintainedIntegration:
                case LoadType.CcoPulsed:
                case LoadType.EcoSystemFluorescent:
                case LoadType.Qed:
                case LoadType.TridonicFluorescentLogarithmicScale:
                case LoadType.DaliFluorescentLogarithmicScale:
                case LoadType.TenToZeroVoltFluorescent:
                case LoadType.Eco10:
                case LoadType.QSShade:
                case LoadType.EcoSystemBallastModule:
                case LoadType.DaliEmergency:
                case LoadType.DaliEmergencyUnit:
                case LoadType.DMX1ChannelLighting:
                case LoadType.DMX3ChannelLighting:
                case LoadType.DMX1ChannelIntegration:
                case LoadType.HeatingVentilationAirConditioning:
                // New load types based on Unknown Version Dimming Curve Support
                case LoadType.FluorescentDimmingZeroToTenVolt:
                case LoadType.FluorescentDimmingTuWire:
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDThreeWire:
                case LoadType.LEDForwardPhase:
                case LoadType.LEDReversePhase:
                case LoadType.AutoDetectWithLedDriver:
                case LoadType.AutoDetectWithCfl:
                case LoadType.LEDZeroToTenVoltWhiteTune:
                case LoadType.DMX1ChannelLightingWhiteTune:
                case LoadType.SawDust:
                case LoadType.LEDZeroToTenVoltElecOff:
                    // End Unknown version
                    return true;
                case LoadType.VenetianBlind:
                case LoadType.HorizontalSheerBlind:
                case LoadType.HomeWorksDigital:
                case LoadType.LumarisDaylightWhiteTune:
                case LoadType.OrlunaFloorWashFixture:
                case LoadType.OblaniaLinear:
                case LoadType.Oblania:
                case LoadType.LEDLinearPerceivedWhiteTune:
                case LoadType.LEDLinearPerceived:
                case LoadType.LEDEcoSystemPointOnePercent:
                case LoadType.LEDDALILinear:
                case LoadType.LEDDALILinearWhiteTune:
                case LoadType.FluorescentDSI:
                case LoadType.LEDDALI:
                case LoadType.LEDEcoSystem:
                case LoadType.DALITenPercent:
                case LoadType.DALIEmergencyTenPercent:
                case LoadType.FanSpeedQuiet:
                case LoadType.CREE_LR_LED_LOAD_TYPE:
                case LoadType.LEDHiLume:
                case LoadType.LEDBelridorASeries:
                // We do not support configuring the LED CV load types, but they are allowed in database so do not allow them to crash
                case LoadType.LEDConstantVoltage:
                case LoadType.LEDEcoSystemWhiteTune:
                case LoadType.LEDDALIWhiteTune:
                case LoadType.LumarisSoftWhiteTune:
                case LoadType.LumarisColorTunableLight:
                case LoadType.LumarisTunableWhite:
                    // End Unknown version
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Checks if the load type is switched
        /// </summary>
        /// <returns>Returns a boolean specifying if the load type is switched.
        /// TRUE if the load type is switched otherwise returns FALSE.
        /// </returns>
        public static bool IsLoadTypeSwitched(this LoadType loadType)
        {
            // Non-dimmed lighting plus CcoMaintainedLighting, Receptacle20A, FanExhaust, Relay and
            // NonDimmedMotor. GetLoadTypeString and IsBallastDriverSupported both branch on this
            // result.
            switch (loadType)
            {
                case LoadType.NonDimmed:
                case LoadType.NonDimmedIncandescent:
                case LoadType.NonDimmedFluorescent:
                case LoadType.NonDimmedNeonColdCathode:
                case LoadType.NonDimmedElectronicLowVoltage:
                case LoadType.NonDimmedMagneticLowVoltage:
                case LoadType.NonDimmed4060:
                case LoadType.NonDimmedLOFO:
                case LoadType.EcoSystemNonDimmed:
                case LoadType.CcoMaintainedLighting:
                case LoadType.NonDimmedMetalHalide:
                case LoadType.Receptacle20A:
                case LoadType.IncandescentHalogenNonDim:
                // New Unknown Version Dimming Curve Based load type
                case LoadType.LEDNonDim:
                case LoadType.FanExhaust:
                case LoadType.Relay:
                case LoadType.NonDimmedMotor:
                    // End Unknown
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the load type is CCO load
        /// </summary>
        /// <returns>Returns a boolean specifying if the load type is CCO load.
        /// TRUE if the load type is CCO otherwise returns FALSE.
        /// </returns>
        public static bool IsCCOLoadType(this LoadType loadType)
        {
            // The three CCO members; IsNonAdaptiveLoadType lists all three as well.
            if ((loadType == LoadType.CcoMaintainedIntegration)
                || (loadType == LoadType.CcoPulsed)
                || (loadType == LoadType.CcoMaintainedLighting))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the load type supports non adaptive phaisng firmware
        /// </summary>
        /// <returns>Returns a boolean specifying if the load type supports only non adaptive phasing firmware.
        /// TRUE if the load type supports only non adaptive phasing firmware otherwise returns FALSE.
        /// </returns>
        public static bool IsNonAdaptiveLoadType(this LoadType loadType)
        {
            // Fans, motors, relays, the CCO outputs and Receptacle20A; every lighting type returns
            // false.
            switch (loadType)
            {
                case LoadType.Fan:
                case LoadType.Motor:
                case LoadType.CcoMaintainedIntegration:
                case LoadType.CcoPulsed:
                case LoadType.CcoMaintainedLighting:
                case LoadType.Receptacle20A:
                case LoadType.FanSpeedQuiet:
                case LoadType.FanExhaust:
                case LoadType.Relay:
                case LoadType.NonDimmedMotor:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the load type has UVRs in Ballast Driver interface.
        /// </summary>
        /// <returns>Returns a boolean specifying if the load type has UVRs in Ballast Driver interface.
        /// TRUE if the load type has UVRs in Ballast Driver interface otherwise returns FALSE.
        /// </returns>
        public static bool IsBallastDriverSupported(this LoadType loadType)
        {
            // The flag starts true, so unlisted types are supported by default, and then two
            // independent steps can clear it. Example: LEDZeroToTenVolt passes both and stays
            // true; LEDNonDim is not in the switch but is switched, so the second step clears it;
            // NonDimmed is cleared by both. Unknown is in neither group and returns true.
            bool isBallastDriverSupported = true;

            switch (loadType)
            {
                case LoadType.Incandescent:
                case LoadType.FluorescentDimmingBallast:
                case LoadType.NeonColdCathode:
                case LoadType.NonDimmed:
                case LoadType.ElectronicLowVoltage:
                case LoadType.MagneticLowVoltage:
                    isBallastDriverSupported = false;
                    break;
            }
            if (loadType.IsLoadTypeSwitched())
            {
                isBallastDriverSupported = false;
            }
            return isBallastDriverSupported;
        }

        public static bool IsDMXLoad(this LoadType loadType)
        {
            // The four DMX members. GetChannelCount returns nonzero for exactly these, and
            // SupportsDaylighting excludes them.
            if ((loadType == LoadType.DMX1ChannelLighting) ||
                (loadType == LoadType.DMX3ChannelLighting) ||
                (loadType == LoadType.DMX1ChannelLightingWhiteTune) ||
                (loadType == LoadType.DMX1ChannelIntegration))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Minimum Cool Set point Default
        /// </summary>
        public static byte GetMinCoolSetPointDefault(this LoadType loadType)
        {
            // Only the two HVAC members have set-point defaults; every other type gets 0 from all
            // four methods. Each member's range keeps its minimum below its maximum:
            // HeatingVentilationAirConditioning gives cool 60 to 90 and heat 50 to 80, and
            // HoneywellThermostat gives cool 50 to 99 and heat 40 to 90.
            switch (loadType)
            {
                case LoadType.HeatingVentilationAirConditioning:
                    return (byte)60;
                case LoadType.HoneywellThermostat:
                    return (byte)50;
                default:
                    return (byte)0;
            }
        }
        /// <summary>
        /// Get Max Cool Set point Default
        /// </summary>
        public static byte GetMaxCoolSetPointDefault(this LoadType loadType)
        {
            switch (loadType)
            {
                case LoadType.HeatingVentilationAirConditioning:
                    return (byte)90;
                case LoadType.HoneywellThermostat:
                    return (byte)99;
                default:
                    return (byte)0;
            }
        }
        /// <summary>
        /// Get Min Heat Set point Default
        /// </summary>
        public static byte GetMinHeatSetPointDefault(this LoadType loadType)
        {
            // For both HVAC members the heat minimum is 10 below the cool minimum (50 against 60,
            // 40 against 50). The heat maximum is 10 below the cool maximum only for
            // HeatingVentilationAirConditioning (80 against 90); for HoneywellThermostat it is 90
            // against 99.
            switch (loadType)
            {
                case LoadType.HeatingVentilationAirConditioning:
                    return (byte)50;
                case LoadType.HoneywellThermostat:
                    return (byte)40;
                default:
                    return (byte)0;
            }
        }
        /// <summary>
        /// Get Max Heat Set point Default
        /// </summary>
        public static byte GetMaxHeatSetPointDefault(this LoadType loadType)
        {
            switch (loadType)
            {
                case LoadType.HeatingVentilationAirConditioning:
                    return (byte)80;
                case LoadType.HoneywellThermostat:
                    return (byte)90;
                default:
                    return (byte)0;
            }
        }

        /// <summary>
        /// Determines if it is dimmable post v4.0
        /// </summary>
        public static bool IsLoadTypeDimmableForAreaFunctions(this LoadType loadType)
        {
            // DALI and T-Series types are accepted before the list below is consulted, so all
            // eleven DALI members, including the emergency ones and DALICCTOnly, return true here.
            if (loadType.IsDaliOrTSeries()) // Dali
            {
                return true;
            }
            // Compared with IsLoadTypeDimmable, this list leaves out fans, motors, CCO, shade and
            // HVAC types, Oblania, OblaniaLinear and the two Lumaris white-tune lamps, and it adds
            // BelridorDynamic and RaniaLowLumenTape.
            switch (loadType) // non Dali
            {
                case LoadType.Incandescent:
                case LoadType.FluorescentDimmingBallast:
                case LoadType.NeonColdCathode:
                case LoadType.ElectronicLowVoltage:
                case LoadType.MagneticLowVoltage:
                case LoadType.PulseWidthModulated:
                case LoadType.AutoDetect:
                case LoadType.EcoSystemFluorescent:
                case LoadType.TenToZeroVoltFluorescent:
                case LoadType.DMX1ChannelLighting:
                case LoadType.DMX3ChannelLighting:
                case LoadType.OrlunaFloorWashFixture:
                case LoadType.LEDEcoSystemPointOnePercent:
                case LoadType.FluorescentDimmingZeroToTenVolt: // New Version
                case LoadType.FluorescentDimmingTuWire:
                case LoadType.FluorescentDSI:
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDThreeWire:
                case LoadType.LEDEcoSystem:
                case LoadType.LEDForwardPhase:
                case LoadType.LEDReversePhase:
                case LoadType.CREE_LR_LED_LOAD_TYPE:
                case LoadType.LEDHiLume:
                case LoadType.LEDBelridorASeries:
                case LoadType.LEDConstantVoltage:
                case LoadType.LEDZeroToTenVoltElecOff:
                case LoadType.BelridorDynamic:
                case LoadType.LumarisColorTunableLight:
                case LoadType.LumarisTunableWhite:
                case LoadType.RaniaLowLumenTape:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines if the Load type is switched post v4.0
        /// </summary>
        public static bool IsLoadTypeSwitchedForAreaFunctions(this LoadType loadType)
        {
            // A subset of IsLoadTypeSwitched. NonDimmed, NonDimmed4060, NonDimmedLOFO,
            // CcoMaintainedLighting, Receptacle20A, FanExhaust, Relay and NonDimmedMotor pass that
            // method but return false here.
            switch (loadType) // non Dali
            {
                case LoadType.NonDimmedIncandescent:
                case LoadType.NonDimmedFluorescent:
                case LoadType.NonDimmedNeonColdCathode:
                case LoadType.NonDimmedElectronicLowVoltage:
                case LoadType.NonDimmedMagneticLowVoltage:
                case LoadType.EcoSystemNonDimmed:
                case LoadType.NonDimmedMetalHalide:
                case LoadType.IncandescentHalogenNonDim:
                case LoadType.LEDNonDim:
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Determines if it is White Tunable post v4.0
        /// </summary>
        public static bool IsLoadTypeWhiteTunableForAreaFunctions(this LoadType loadType)
        {
            // Union of the six IsColorTempLoad types, DALICCTOnly, the two IsRania members,
            // LumarisTunableWhite, OrlunaFloorWashFixture and LumarisColorTunableLight.
            // LumarisSoftWhiteTune and LumarisDaylightWhiteTune are not included, although
            // IsWhiteTuningSmartLamp accepts them.
            return loadType.IsColorTempLoad() || loadType.IsDALIType8() || loadType.IsRania()
                || loadType == LoadType.LumarisTunableWhite || loadType == LoadType.OrlunaFloorWashFixture
                || loadType == LoadType.LumarisColorTunableLight;
        }

        /// <summary>
        /// Determines if it is supports RGBx color
        /// </summary>
        public static bool IsLoadTypeColorTunableForAreaFunctions(this LoadType loadType)
        {
            return loadType == LoadType.LumarisColorTunableLight;
        }

        /// <summary>
        /// Determines if it is LEDCV
        /// </summary>
        public static bool IsLEDCV(this LoadType loadType)
        {
            // Only LEDConstantVoltage sets the flag. GetDimmingCurve and the product-specific
            // SupportsBallastInterfaces overload both use this test.
            bool isLEDCV = false;
            switch (loadType)
            {
                case LoadType.LEDConstantVoltage:
                    isLEDCV = true;
                    break;
                default:
                    break;
            }
            return isLEDCV;
        }

        /// <summary>
        /// Identify if load types supports Ballast Interfaces
        /// </summary>
        public static bool SupportsBallastInterfaces(this LoadType loadType)
        {
            // The result starts false and only the listed members set it. HomeWorksDigital, the
            // DALI types and every EcoSystem type except LEDEcoSystemPointOnePercent are not
            // listed.
            bool isSupportedType = false;

            switch (loadType)
            {
                case LoadType.FluorescentDimmingZeroToTenVolt:
                case LoadType.FluorescentDimmingBallast:
                case LoadType.NonDimmedElectronicLowVoltage:
                case LoadType.NonDimmedFluorescent:
                case LoadType.NonDimmedMagneticLowVoltage:
                case LoadType.NonDimmedNeonColdCathode:
                case LoadType.Incandescent:
                case LoadType.ElectronicLowVoltage:
                case LoadType.MagneticLowVoltage:
                case LoadType.NeonColdCathode:
                case LoadType.NonDimmedMetalHalide:
                case LoadType.IncandescentHalogenNonDim:
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDThreeWire:
                case LoadType.LEDForwardPhase:
                case LoadType.LEDReversePhase:
                case LoadType.LEDNonDim:
                case LoadType.LEDConstantVoltage:
                case LoadType.LEDEcoSystemPointOnePercent:
                case LoadType.LEDZeroToTenVoltElecOff:
                case LoadType.LEDZeroToTenVoltWhiteTune:
                case LoadType.FluorescentDimmingTuWire:
                    isSupportedType = true;
                    break;
            }
            return isSupportedType;
        }
        /// <summary>
        /// Identify if load types supports Ballast Interfaces based on product type
        /// </summary>
        public static bool SupportsBallastInterfaces(this LoadType loadType, ProductType productType)
        {
            bool isSupportedType = false;

            // For LuxIQ and WallStyleGrx the general list is bypassed, and only LEDConstantVoltage
            // and LEDEcoSystemPointOnePercent return true. Both also appear in the general list,
            // so for these products the accepted set only narrows. Example: LEDZeroToTenVolt
            // returns true for any other product but false for LuxIQ.
            if ((productType == ProductType.LuxIQ) || (productType == ProductType.WallStyleGrx))
            {
                isSupportedType = IsLEDCV(loadType) || (loadType == LoadType.LEDEcoSystemPointOnePercent);
            }
            else
            {
                // Any other product type uses the one-argument list unchanged.
                isSupportedType = SupportsBallastInterfaces(loadType);
            }
            return isSupportedType;
        }

        /// <param name="locale"></param>
        public static string GetLoadTypeString(this LoadType loadType, System.Globalization.CultureInfo locale = null)
        {
            // Order matters: Receptacle20A is also accepted by IsLoadTypeSwitched, so testing it
            // first keeps the receptacle label from being replaced by the generic switched label.
            if (IsReceptacleLoad(loadType))
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RECEPTACLE_20A_LABEL, locale);
            }
            if (loadType.IsLoadTypeSwitched())
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SWITCHED_LOAD_LABEL, locale);
            }
            // FluorescentDimmingBallast and FluorescentDimmingTuWire share one label. Every
            // remaining type falls through to the DESCRIPTION text of its
            // I18NInformationAttribute, and the same locale argument, possibly null, is passed to
            // each lookup.
            if (loadType == LoadType.FluorescentDimmingBallast || loadType == LoadType.FluorescentDimmingTuWire)
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FLUORESCENT3WIRE_LABEL, locale);
            }
            return BelridorEnum.GetValueString(loadType, TextFlavor.Description, typeof(I18NInformationAttribute), locale);
        }
        /// <summary>
        /// Returns if load type supports emergency mode
        /// </summary>
        public static bool SupportsEmergencyMode(this LoadType loadType)
        {
            // The default is true, so any unlisted type, Unknown included, supports emergency
            // mode. OblaniaLinear and OrlunaFloorWashFixture return false here, and they are exactly
            // the two members SupportsEmergencyOnlyWithEmergencyController accepts. Oblania is not
            // listed and returns true.
            switch (loadType)
            {
                case LoadType.Fan:
                case LoadType.Motor:
                case LoadType.CcoMaintainedIntegration:
                case LoadType.CcoPulsed:
                case LoadType.CcoMaintainedLighting:
                case LoadType.DMX1ChannelLighting:
                case LoadType.DMX3ChannelLighting:
                case LoadType.DMX1ChannelIntegration:
                case LoadType.Receptacle20A:
                case LoadType.OrlunaFloorWashFixture:
                case LoadType.KNET:
                case LoadType.OblaniaLinear:
                case LoadType.FanSpeedQuiet:
                case LoadType.FanExhaust:
                case LoadType.DMX1ChannelLightingWhiteTune:
                    return false;
                default:
                    return true;
            }
        }

        /// returns if load type supports emergency only with emergency controller
        public static bool SupportsEmergencyOnlyWithEmergencyController(this LoadType loadType)
        {
            // Both members return false from SupportsEmergencyMode, so this method singles out the
            // two cases that method refuses.
            return (loadType == LoadType.OblaniaLinear || loadType == LoadType.OrlunaFloorWashFixture);
        }

        /// <summary>
        /// Returns if a load supports Nightlight or not
        /// </summary>
        public static bool SupportsNightlight(this LoadType loadType)
        {
            // Deny list with a default of true. Compared with SupportsEmergencyMode it adds Oblania
            // and the four Lumaris lamps, and it drops CcoMaintainedLighting, DMX1ChannelLighting
            // and DMX1ChannelLightingWhiteTune, which therefore support nightlight.
            switch (loadType)
            {
                case LoadType.Fan:
                case LoadType.Motor:
                case LoadType.CcoMaintainedIntegration:
                case LoadType.CcoPulsed:
                case LoadType.DMX3ChannelLighting:
                case LoadType.DMX1ChannelIntegration:
                case LoadType.Receptacle20A:
                case LoadType.LumarisDaylightWhiteTune:
                case LoadType.LumarisSoftWhiteTune:
                case LoadType.OrlunaFloorWashFixture:
                case LoadType.KNET:
                case LoadType.OblaniaLinear:
                case LoadType.Oblania:
                case LoadType.FanSpeedQuiet:
                case LoadType.FanExhaust:
                case LoadType.LumarisColorTunableLight:
                case LoadType.LumarisTunableWhite:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns if a load supports Vibrancy or not
        /// </summary>
        public static bool SupportsVibrancy(this LoadType loadType)
        {
            // Only Oblania returns true; OblaniaLinear does not.
            return (loadType == LoadType.Oblania);
        }

        /// <summary>
        /// This Function is used to get Channel Count for the given loadtype value
        /// </summary>
        public static int GetChannelCount(this LoadType loadtype)
        {
            // Three for DMX3ChannelLighting, one for the other three DMX members and zero for
            // everything else, so the nonzero cases match IsDMXLoad exactly.
            switch (loadtype)
            {
                case LoadType.DMX3ChannelLighting:
                    return 3;
                case LoadType.DMX1ChannelLighting:
                case LoadType.DMX1ChannelIntegration:
                case LoadType.DMX1ChannelLightingWhiteTune:
                    return 1;

            }
            return 0;
        }

        /// <summary>
        /// This function gives the object type of shade specific load type.
        /// </summary>
        public static ObjectType GetShadeSpecificFixtureObjectType(this LoadType loadType)
        {
            // Qed, QSShade and SawDust map to ShadeFixture, and the two blind types map to
            // VenetianBlindFixture. Any non-shade value, Unknown included, gives
            // ObjectType.Unknown.
            switch (loadType)
            {
                case LoadType.Qed:
                case LoadType.QSShade:
                case LoadType.SawDust:
                    return ObjectType.ShadeFixture;
                case LoadType.VenetianBlind:
                case LoadType.HorizontalSheerBlind:
                    return ObjectType.VenetianBlindFixture;
                default:
                    break;
            }
            return ObjectType.Unknown;
        }
        /// <summary>
        /// Returns if the load type is Tunable White Color Temp
        /// </summary>
        public static bool IsColorTempLoad(this LoadType loadType)
        {
            // The six wired white-tune variants. None of them is in
            // IsIntensityLoadTypeForWhiteTune, and all six return Lighting from the first switch
            // of RequiredLoadTypePropertiesType.
            switch (loadType)
            {
                case LoadType.LEDZeroToTenVoltWhiteTune:
                case LoadType.DMX1ChannelLightingWhiteTune:
                case LoadType.LEDEcoSystemWhiteTune:
                case LoadType.LEDDALIWhiteTune:
                case LoadType.LEDLinearPerceivedWhiteTune:
                case LoadType.LEDDALILinearWhiteTune:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Is this a Linear Dimming Curve Load Type
        /// </summary>
        public static bool IsLinearLoad(this LoadType loadType)
        {
            // Depends entirely on GetDimmingCurve, and either linear-perceived curve, intensity or
            // color, counts. Example: LEDDALILinear is in IsDALIType6, reaches the inner switch
            // and gets the intensity linear-perceived curve, so it is linear; LEDDALI gets linear
            // power and is not.
            DimmingCurveType dimmingCurveType = loadType.GetDimmingCurve();
            return (dimmingCurveType == DimmingCurveType.DIMMING_CURVE__INTENSITY_LINEAR_PERCEIVED
                        || dimmingCurveType == DimmingCurveType.DIMMING_CURVE__COLOR_LINEAR_PERCEIVED);
        }

        /// <summary>
        /// Add any new load types that have a dimming curve other than the default that you are adding
        /// Default: DIMMING_CURVE__INTENSITY_LINEAR_POWER
        /// Always return a valid Dimming Curve (Even if the Load Type does not support dimming)
        /// </summary>
        public static DimmingCurveType GetDimmingCurve(this LoadType loadType)
        {
            // Starts as intensity linear power and keeps that value for any type no branch claims,
            // such as Incandescent or LEDZeroToTenVolt. The branches are tried in order and the
            // first match wins.
            DimmingCurveType dimmingCurveType = DimmingCurveType.DIMMING_CURVE__INTENSITY_LINEAR_POWER;
            if ((loadType.IsDaliOrTSeries()) ||
                (loadType.IsLEDCV()) ||
                (loadType == LoadType.LEDLinearPerceived) ||
                (loadType == LoadType.LEDLinearPerceivedWhiteTune))
            {
                // In the DALI, T-Series and LED constant-voltage branch, DALICCTOnly and
                // LEDDALILinear get intensity linear perceived and LEDDALILinearWhiteTune gets
                // color linear perceived. All remaining members, such as LEDDALI, TSeriesHPI or
                // LEDConstantVoltage, get intensity linear power.
                switch (loadType)
                {
                    case LoadType.LEDLinearPerceivedWhiteTune:
                    case LoadType.LEDDALILinearWhiteTune:
                        dimmingCurveType = DimmingCurveType.DIMMING_CURVE__COLOR_LINEAR_PERCEIVED;
                        break;
                    case LoadType.LEDLinearPerceived:
                    case LoadType.LEDDALILinear:
                    case LoadType.DALICCTOnly:
                        dimmingCurveType = DimmingCurveType.DIMMING_CURVE__INTENSITY_LINEAR_PERCEIVED;
                        break;
                    default:
                        dimmingCurveType = DimmingCurveType.DIMMING_CURVE__INTENSITY_LINEAR_POWER;
                        break;
                }
            }
            else if ((loadType == LoadType.HomeWorksDigital) || loadType.SupportsSmartLamp())
            {
                // HomeWorksDigital is tested before IsEcoSystem, which also contains it, so it
                // gets linear perceived instead of the EcoSystem linear-power curve. The seven
                // smart lamps also land here.
                dimmingCurveType = DimmingCurveType.DIMMING_CURVE__INTENSITY_LINEAR_PERCEIVED;
            }
            else if (loadType.IsEcoSystem())
            {
                dimmingCurveType = DimmingCurveType.DIMMING_CURVE__INTENSITY_LINEAR_POWER;
            }

            return dimmingCurveType;
        }

        /// <summary>
        /// Whether the Min,Max,Pretty,Low End,Hi End Values of the specified TrimType can be calibrated
        /// depending on the load type
        /// </summary>
        public static bool IsTrimSettingsSupportedByLoadType(this LoadType loadType)
        {
            // Only LEDEcoSystem and LEDEcoSystemPointOnePercent return true.
            switch (loadType)
            {
                case LoadType.LEDEcoSystem:
                case LoadType.LEDEcoSystemPointOnePercent:
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// Determines if the load type is invalid for QS Grafik and Standalone device.
        /// </summary>
        /// <param name="loadType">load type instance.</param>
        public static bool IsLoadTypeInvalidForQuantumOrStandAlone(this LoadType loadType)
        {
            // Three members. IsObsoleteLoadTypeForQuantumOrStandAlone lists the same three plus
            // Eco18, so every type invalid here is also obsolete there, while Eco18 is obsolete
            // without being invalid.
            bool isLoadTypeInvalidForQuantumOrStandAlone = false;

            switch (loadType)
            {
                case LoadType.TridonicFluorescentLogarithmicScale:
                case LoadType.Tridonic1Fluorescent:
                case LoadType.AutoDetect:
                    isLoadTypeInvalidForQuantumOrStandAlone = true;
                    break;
            }

            return isLoadTypeInvalidForQuantumOrStandAlone;
        }

        /// <summary>
        /// Determines if the load type is obsolete for QS Grafik and Standalone device.
        /// </summary>
        /// <param name="loadType">load type instance.</param>
        public static bool IsObsoleteLoadTypeForQuantumOrStandAlone(this LoadType loadType)
        {
            bool isObsoleteLoadTypeForQuantumOrStandAlone = false;

            switch (loadType)
            {
                case LoadType.TridonicFluorescentLogarithmicScale:
                case LoadType.Tridonic1Fluorescent:
                case LoadType.AutoDetect:
                case LoadType.Eco18:
                    isObsoleteLoadTypeForQuantumOrStandAlone = true;
                    break;
            }

            return isObsoleteLoadTypeForQuantumOrStandAlone;
        }

        /// <summary>
        /// Determines if the load type is invalid for Dali Load Control Device.
        /// </summary>
        /// <param name="loadType">load type instance.</param>
        public static bool IsDaliLoadTypeInvalidForQuantumOrStandAlone(this LoadType loadType)
        {
            // DaliEmergency and DaliEmergencyUnit. DALIEmergencyTenPercent, the third
            // IsDALIEmergency member, is not rejected.
            bool isDaliLoadTypeInvalidForQuantumOrStandAlone = false;

            switch (loadType)
            {
                case LoadType.DaliEmergency:
                case LoadType.DaliEmergencyUnit:
                    isDaliLoadTypeInvalidForQuantumOrStandAlone = true;
                    break;
            }

            return isDaliLoadTypeInvalidForQuantumOrStandAlone;
        }

        /// <summary>
        /// Determines if the load type is RECEPTACLE.
        /// </summary>
        /// <param name="loadType">load type instance.</param>
        public static bool IsReceptacleLoad(this LoadType loadType)
        {
            // Only Receptacle20A. GetLoadTypeString and IsLoadTypeSupportedOnEditFixture use this
            // test.
            bool isReceptacleLoad = false;

            switch (loadType)
            {
                case LoadType.Receptacle20A:
                    isReceptacleLoad = true;
                    break;
            }
            return isReceptacleLoad;
        }

        /// <summary>
        /// Determines does the load type support zoning
        /// </summary>


        public static bool DoesLoadTypeSupportZoning(this LoadType loadType)
        {
            // DaliEmergencyUnit is the only type that refuses zoning; everything else, Unknown
            // included, returns true.
            bool doesLoadTypeSupportZoning = true;
            if (loadType == LoadType.DaliEmergencyUnit)
            {
                doesLoadTypeSupportZoning = false;
            }
            return doesLoadTypeSupportZoning;
        }

        /// <summary>
        /// Determines if the smart load type support fixture Group
        /// </summary>
        public static bool DoesSmartLoadSupportFixtureGroup(this LoadType smartLoadType)
        {
            // The default is true and the argument is not checked for being smart, so a non-smart
            // type such as Incandescent also returns true. The five listed members,
            // DaliEmergencyUnit and DALICCTOnly among them, return false.
            bool doesLoadSupportFixtureGroup = true;
            switch (smartLoadType)
            {
                case LoadType.EcoSystemNonDimmed:
                case LoadType.EcoSystemBallastModule:
                case LoadType.DaliEmergencyUnit:
                case LoadType.LEDEcoSystemPointOnePercent:
                case LoadType.DALICCTOnly:
                    doesLoadSupportFixtureGroup = false;
                    break;
                default:
                    break;
            }

            return doesLoadSupportFixtureGroup;
        }

        /// <summary>
        /// Determines if a load type is LED or AutoDetect
        /// </summary>
        public static bool IsLEDOrAutoDetectLoadType(this LoadType loadType)
        {
            // LED drivers plus AutoDetect, AutoDetectWithLedDriver and AutoDetectWithCfl. It
            // leaves out the white-tune variants, LEDNonDim, LEDDALILinear and LEDLinearPerceived,
            // all of which IsLEDLoadType accepts.
            bool isLEDOrAutoDetectLoadType = false;
            switch (loadType)
            {
                case LoadType.AutoDetect:
                case LoadType.HomeWorksDigital:
                case LoadType.LEDEcoSystemPointOnePercent:
                case LoadType.LEDZeroToTenVolt:
                case LoadType.LEDThreeWire:
                case LoadType.LEDDALI:
                case LoadType.LEDEcoSystem:
                case LoadType.LEDForwardPhase:
                case LoadType.LEDReversePhase:
                case LoadType.AutoDetectWithLedDriver:
                case LoadType.AutoDetectWithCfl:
                case LoadType.LEDHiLume:
                case LoadType.LEDBelridorASeries:
                case LoadType.HiLumeASeriesLTELEDDriver2Wire:
                case LoadType.HiLumeASeriesL3DLEDDriver3Wire:
                case LoadType.LEDConstantVoltage:
                case LoadType.LEDZeroToTenVoltElecOff:
                    isLEDOrAutoDetectLoadType = true;
                    break;
            }
            return isLEDOrAutoDetectLoadType;
        }

        /// <summary>
        /// This method determines whether the load type is supported on Edit Fixture Panel.
        /// </summary>
        /// <param name="loadType"></param>
        /// <param name="productType"></param>
        public static bool IsLoadTypeSupportedOnEditFixture(this LoadType loadType, ProductType productType)
        {
            // All clauses are joined with &&, so any one of them excludes the type: shades,
            // SpectrumLighting, the two HVAC types, the six IsColorTempLoad types and
            // LEDLinearPerceived. Receptacle20A is excluded only when
            // ProductTypeExtensionMethods.IsReceptacleDeviceWithLoadSupported returns true for
            // productType; for other products it passes.
            return ((!IsShadeLoadType(loadType)) &&
                        (loadType != LoadType.SpectrumLighting) &&
                        (!IsHvac(loadType)) &&
                        ((!IsColorTempLoad(loadType)) && !IsIntensityLoadTypeOnlyForWhiteTune(loadType)) &&
                        ((!ProductTypeExtensionMethods.IsReceptacleDeviceWithLoadSupported(productType) || !IsReceptacleLoad(loadType)))
                   );
        }

        /// <summary>
        /// Preferences mapping object
        /// </summary>
        public static LoadTypePreferences GetPreferences(this LoadType loadType)
        {
            // All six slots start as Unknown and each case fills only the slots that apply, so an
            // unlisted type yields an object with every slot Unknown. Dimmed types fill the four
            // level slots (manual override, high end, low end, voltage compensation); switched
            // types fill the manual-override and emergency switch slots.
            PreferenceInfoType manualOverrideLevelPreference = PreferenceInfoType.Unknown;
            PreferenceInfoType highEndPreference = PreferenceInfoType.Unknown;
            PreferenceInfoType lowEndPreference = PreferenceInfoType.Unknown;
            PreferenceInfoType voltageCompensationPreference = PreferenceInfoType.Unknown;
            PreferenceInfoType manualOverrideLevelSwitchPreference = PreferenceInfoType.Unknown;
            PreferenceInfoType emergencyLevelSwitchPreference = PreferenceInfoType.Unknown;

            switch (loadType)
            {
                case LoadType.AutoDetect:
                    manualOverrideLevelPreference = PreferenceInfoType.AutoDetect_ManualOverride;
                    highEndPreference = PreferenceInfoType.AutoDetect_HighEnd;
                    lowEndPreference = PreferenceInfoType.AutoDetect_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.AutoDetect_VoltageCompensation;
                    break;
                // The DMX types set only voltage compensation, so their other five slots stay
                // Unknown.
                case LoadType.DMX1ChannelIntegration:
                    voltageCompensationPreference = PreferenceInfoType.DMX1ChannelIntigration_VoltageCompensation;
                    break;
                case LoadType.DMX1ChannelLighting:
                    voltageCompensationPreference = PreferenceInfoType.DMX1ChanneLight_VoltageCompensation;
                    break;
                case LoadType.DMX3ChannelLighting:
                    voltageCompensationPreference = PreferenceInfoType.DMX3ChannelLight_VoltageCompensation;
                    break;
                case LoadType.ElectronicLowVoltage:
                    manualOverrideLevelPreference = PreferenceInfoType.ELV_ManualOverride;
                    highEndPreference = PreferenceInfoType.ELV_HighEnd;
                    lowEndPreference = PreferenceInfoType.ELV_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.ELV_VoltageCompensation;
                    break;
                case LoadType.FluorescentDimmingZeroToTenVolt:
                    manualOverrideLevelPreference = PreferenceInfoType.Fluorescent010_ManualOverride;
                    highEndPreference = PreferenceInfoType.Fluorescent010_HighEnd;
                    lowEndPreference = PreferenceInfoType.Fluorescent010_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.Fluorescent010_VoltageCompensation;
                    break;
                case LoadType.FluorescentDimmingBallast:
                    manualOverrideLevelPreference = PreferenceInfoType.Fluorescent3Wire_ManualOverride;
                    highEndPreference = PreferenceInfoType.Fluorescent3Wire_HighEnd;
                    lowEndPreference = PreferenceInfoType.Fluorescent3Wire_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.Fluorescent3Wire_VoltageCompensation;
                    break;
                case LoadType.TenToZeroVoltFluorescent:
                    manualOverrideLevelPreference = PreferenceInfoType.Fluorescent100_ManualOverride;
                    highEndPreference = PreferenceInfoType.Fluorescent100_HighEnd;
                    lowEndPreference = PreferenceInfoType.Fluorescent100_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.Fluorescent100_VoltageCompensation;
                    break;
                case LoadType.PulseWidthModulated:
                    manualOverrideLevelPreference = PreferenceInfoType.PulseWidthModulated_ManualOverride;
                    highEndPreference = PreferenceInfoType.PulseWidthModulated_HighEnd;
                    lowEndPreference = PreferenceInfoType.PulseWidthModulated_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.PulseWidthModulated_VoltageCompensation;
                    break;
                case LoadType.FluorescentDimmingTuWire:
                    manualOverrideLevelPreference = PreferenceInfoType.FluorescentTuWire_ManualOverride;
                    highEndPreference = PreferenceInfoType.FluorescentTuWire_HighEnd;
                    lowEndPreference = PreferenceInfoType.FluorescentTuWire_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.FluorescentTuWire_VoltageCompensation;
                    break;
                case LoadType.Incandescent:
                    manualOverrideLevelPreference = PreferenceInfoType.Incandescent_ManualOverride;
                    highEndPreference = PreferenceInfoType.Incandescent_HighEnd;
                    lowEndPreference = PreferenceInfoType.Incandescent_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.Incandescent_VoltageCompensation;
                    break;
                case LoadType.LEDThreeWire:
                    manualOverrideLevelPreference = PreferenceInfoType.LED3Wire_ManualOverride;
                    highEndPreference = PreferenceInfoType.LED3Wire_HighEnd;
                    lowEndPreference = PreferenceInfoType.LED3Wire_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.LED3Wire_VoltageCompensation;
                    break;
                case LoadType.LEDZeroToTenVolt:
                    manualOverrideLevelPreference = PreferenceInfoType.LED010_ManualOverride;
                    highEndPreference = PreferenceInfoType.LED010_HighEnd;
                    lowEndPreference = PreferenceInfoType.LED010_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.LED010_VoltageCompensation;
                    break;
                case LoadType.LEDZeroToTenVoltElecOff:
                    manualOverrideLevelPreference = PreferenceInfoType.LEDZeroToTenVoltElecOff_Manual_Override;
                    highEndPreference = PreferenceInfoType.LEDZeroToTenVoltElecOff_High_End;
                    lowEndPreference = PreferenceInfoType.LEDZeroToTenVoltElecOff_Low_End;
                    voltageCompensationPreference = PreferenceInfoType.LEDZeroToTenVoltElecOff_Voltage_Compensation;
                    break;
                case LoadType.LEDForwardPhase:
                    manualOverrideLevelPreference = PreferenceInfoType.LEDForward_ManualOverride;
                    highEndPreference = PreferenceInfoType.LEDForward_HighEnd;
                    lowEndPreference = PreferenceInfoType.LEDForward_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.LEDForward_VoltageCompensation;
                    break;
                case LoadType.LEDReversePhase:
                    manualOverrideLevelPreference = PreferenceInfoType.LEDReversed_ManualOverride;
                    highEndPreference = PreferenceInfoType.LEDReversed_HighEnd;
                    lowEndPreference = PreferenceInfoType.LEDReversed_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.LEDReversed_VoltageCompensation;
                    break;
                case LoadType.MagneticLowVoltage:
                    manualOverrideLevelPreference = PreferenceInfoType.MLV_ManualOverride;
                    highEndPreference = PreferenceInfoType.MLV_HighEnd;
                    lowEndPreference = PreferenceInfoType.MLV_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.MLV_VoltageCompensation;
                    break;
                case LoadType.NeonColdCathode:
                    manualOverrideLevelPreference = PreferenceInfoType.Neon_ManualOverride;
                    highEndPreference = PreferenceInfoType.Neon_HighEnd;
                    lowEndPreference = PreferenceInfoType.Neon_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.Neon_VoltageCompensation;
                    break;
                case LoadType.DALITenPercent:
                    manualOverrideLevelPreference = PreferenceInfoType.FluorescentDALI_ManualOverride;
                    highEndPreference = PreferenceInfoType.FluorescentDALI_HighEnd;
                    lowEndPreference = PreferenceInfoType.FluorescentDALI_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.FluorescentDALI_VoltageCompensation;
                    break;
                case LoadType.LEDDALI:
                    manualOverrideLevelPreference = PreferenceInfoType.LEDDALI_ManualOverride;
                    highEndPreference = PreferenceInfoType.LEDDALI_HighEnd;
                    lowEndPreference = PreferenceInfoType.LEDDALI_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.LEDDALI_VoltageCompensation;
                    break;
                case LoadType.EcoSystemFluorescent:
                    manualOverrideLevelPreference = PreferenceInfoType.FluorescentEcoSystem_ManualOverride;
                    highEndPreference = PreferenceInfoType.FluorescentEcoSystem_HighEnd;
                    lowEndPreference = PreferenceInfoType.FluorescentEcoSystem_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.FluorescentEcoSystem_VoltageCompensation;
                    break;
                case LoadType.LEDEcoSystem:
                    manualOverrideLevelPreference = PreferenceInfoType.LEDEcoSystem_ManualOverride;
                    highEndPreference = PreferenceInfoType.LEDEcoSystem_HighEnd;
                    lowEndPreference = PreferenceInfoType.LEDEcoSystem_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.LEDEcoSystem_VoltageCompensation;
                    break;
                case LoadType.HomeWorksDigital:
                    manualOverrideLevelPreference = PreferenceInfoType.HomeWorksDigital_ManualOverride;
                    highEndPreference = PreferenceInfoType.HomeWorksDigital_HighEnd;
                    lowEndPreference = PreferenceInfoType.HomeWorksDigital_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.HomeWorksDigital_VoltageCompensation;
                    break;
                case LoadType.LEDHiLume:
                    manualOverrideLevelPreference = PreferenceInfoType.LEDHiLumen_ManualOverride;
                    highEndPreference = PreferenceInfoType.LEDHiLumen_HighEnd;
                    lowEndPreference = PreferenceInfoType.LEDHiLumen_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.LEDHiLumen_VoltageCompensation;
                    break;
                // LEDEcoSystemPointOnePercent shares the LEDCV preference values with
                // LEDConstantVoltage.
                case LoadType.LEDEcoSystemPointOnePercent:
                case LoadType.LEDConstantVoltage:
                    manualOverrideLevelPreference = PreferenceInfoType.LEDCV_ManualOverride;
                    highEndPreference = PreferenceInfoType.LEDCV_HighEnd;
                    lowEndPreference = PreferenceInfoType.LEDCV_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.LEDCV_VoltageCompensation;
                    break;
                case LoadType.LEDBelridorASeries:
                    manualOverrideLevelPreference = PreferenceInfoType.LEDASeries_ManualOverride;
                    highEndPreference = PreferenceInfoType.LEDASeries_HighEnd;
                    lowEndPreference = PreferenceInfoType.LEDASeries_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.LEDASeries_VoltageCompensation;
                    break;
                // Switched types leave the four level slots Unknown. IncandescentHalogenNonDim and
                // NonDimmedIncandescent map to the same IncandescentSwitched values.
                case LoadType.IncandescentHalogenNonDim:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.IncandescentSwitched_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.IncandescentSwitched_ElectronicBypass;
                    break;
                case LoadType.NonDimmedFluorescent:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.FluorescentSwitched_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.FluorescentSwitched_ElectronicBypass;
                    break;
                case LoadType.Relay:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.Relay_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.Relay_ElectronicBypass;
                    break;
                case LoadType.NonDimmedElectronicLowVoltage:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.ELVSwitched_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.ELVSwitched_ElectronicBypass;
                    break;
                case LoadType.LEDNonDim:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.LEDSwitched_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.LEDSwitched_ElectronicBypass;
                    break;
                case LoadType.NonDimmedMagneticLowVoltage:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.MLVSwitched_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.MLVSwitched_ElectronicBypass;
                    break;
                case LoadType.NonDimmedMotor:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.MotorSwitched_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.MotorSwitched_ElectronicBypass;
                    break;
                case LoadType.NonDimmedMetalHalide:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.HPSSwitched_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.HPSSwitched_ElectronicBypass;
                    break;
                case LoadType.NonDimmedNeonColdCathode:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.NeonSwitched_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.NeonSwitched_ElectronicBypass;
                    break;
                case LoadType.NonDimmedIncandescent:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.IncandescentSwitched_ManualOverride;
                    emergencyLevelSwitchPreference = PreferenceInfoType.IncandescentSwitched_ElectronicBypass;
                    break;
                // FanExhaust and CcoMaintainedLighting fill only the manual-override switch slot;
                // their emergency switch slot stays Unknown.
                case LoadType.FanExhaust:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.FanEx_ManualOverride;
                    break;
                case LoadType.CcoMaintainedLighting:
                    manualOverrideLevelSwitchPreference = PreferenceInfoType.CCOMaintainedLighting_ManualOverride;
                    break;
                // DALICCTOnly mixes both kinds: it fills the emergency switch slot plus high end,
                // low end and voltage compensation, while ManualOverrideLevelPreference stays
                // Unknown.
                case LoadType.DALICCTOnly:
                    emergencyLevelSwitchPreference = PreferenceInfoType.DaliIntensityCCT_Emergency;
                    highEndPreference = PreferenceInfoType.DaliIntensityCCT_HighEnd;
                    lowEndPreference = PreferenceInfoType.DaliIntensityCCT_LowEnd;
                    voltageCompensationPreference = PreferenceInfoType.DaliIntensityCCT_VoltageCompensation;
                    break;
            }
            // A new LoadTypePreferences is built on every call, so each caller receives its own
            // object.
            return new LoadTypePreferences()
                    {
                        ManualOverrideLevelPreference = manualOverrideLevelPreference,
                        HighEndPreference = highEndPreference,
                        LowEndPreference = lowEndPreference,
                        VoltageCompensationPreference = voltageCompensationPreference,
                        ManualOverrideLevelSwitchPreference = manualOverrideLevelSwitchPreference,
                        EmergencyLevelSwitchPreference = emergencyLevelSwitchPreference
                    };
        }

        /// <summary>
        /// This method returns dependent load type.
        /// For ex: LEDLinearPerceived returns LEDLinearPerceivedWhiteTune
        /// Returns Unknown for all the unspecific load types.
        /// </summary>
        public static LoadType GetDependentLoadType(this LoadType loadType)
        {
            // The mapping is a two-member pair, so applying it twice returns the starting value:
            // LEDLinearPerceived gives LEDLinearPerceivedWhiteTune, which gives
            // LEDLinearPerceived. Every other value, the DALI linear types included, maps to
            // Unknown.
            LoadType dependentLoadType = LoadType.Unknown;

            switch (loadType)
            {
                case LoadType.LEDLinearPerceivedWhiteTune:
                    dependentLoadType = LoadType.LEDLinearPerceived;
                    break;
                case LoadType.LEDLinearPerceived:
                    dependentLoadType = LoadType.LEDLinearPerceivedWhiteTune;
                    break;
                default:
                    dependentLoadType = LoadType.Unknown;
                    break;
            }
            return dependentLoadType;
        }

        /// <summary>
        /// Checks user's channel to decide which loadtypes are valid
        /// </summary>
        /// <param name="loadType">The loadtype instance calling this method</param>
        /// <returns>True if loadtype isvalid</returns>
        public static bool IsValidWithCurrentChannel(this LoadType loadType)
        {
            // Reads the current user from the shared UserManager instance on every call, so the
            // answer depends on the logged-in user and not only on loadType.
            ChannelTypes channel = UserManager.Instance.GetCurrentUser().ChannelTypes;
            bool isValidWithCurrentChannel = true;

            // A Commercial user skips the attribute check entirely and accepts every type.
            if (channel != ChannelTypes.CommAll) // Filtering is necessary
            {
                // Looks up the enum member by name and reads its ChannelAttribute; a member
                // without the attribute stays valid for every channel.
                MemberInfo[] memInfo = loadType.GetType().GetMember(loadType.ToString());
                if (memInfo != null && memInfo.Length > 0)
                {
                    ChannelAttribute attr = Attribute.GetCustomAttribute(memInfo[0], typeof(ChannelAttribute)) as ChannelAttribute;
                    if (attr != null)
                    {
                        // ChannelTypes is used as flags: the type is valid when its allowed
                        // channels share at least one bit with the user's channel. Example: an
                        // attribute allowing channels A and B accepts a user on B, because the AND
                        // keeps B's bit and is nonzero, and it rejects a user on a third channel
                        // C.
                        isValidWithCurrentChannel = ((attr.ChannelTypes & channel) != (ChannelTypes)0);
                    }
                }
            }

            return isValidWithCurrentChannel; // Default case when user is Commercial
        }

        /// <summary>
        /// Check for load types that are not supported by BOM calculator
        /// </summary>        
        public static bool IsBallastValidForBOM(this LoadType loadType)
        {
            // The default is true; only PulseWidthModulated, TenToZeroVoltFluorescent and the two
            // Tridonic fluorescent members are refused.
            switch (loadType)
            {
                case LoadType.PulseWidthModulated:
                case LoadType.TenToZeroVoltFluorescent:
                case LoadType.Tridonic1Fluorescent:
                case LoadType.TridonicFluorescentLogarithmicScale:

                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Get the smart light shortened names
        /// </summary>
        /// <param name="loadType"></param>
        /// <returns></returns>
        public static string GetSmartLightShortenedText(this LoadType loadType)
        {
            // Returns a fixed short code for each of the four Lumaris members that
            // IsValidSmartLightsLoadType accepts, and string.Empty for every other type, including
            // BelridorDynamic and RaniaLowLumenTape.
            switch (loadType)
            {
                case LoadType.LumarisDaylightWhiteTune:
                    return "LDWT";
                case LoadType.LumarisSoftWhiteTune:
                    return "LSWT";
                case LoadType.LumarisColorTunableLight:
                    return "LCT";
                case LoadType.LumarisTunableWhite:
                    return "LTW";
                default:
                    return string.Empty;
            }
        }
    }
}
