/*
 * Converts between the values a user edits and the 16-bit and 8-bit words a lighting processor
 * uses, and back again. Light levels follow a curve where 0 stays 0 and 1–100 percent maps
 * linearly onto 1–65279. Shade positions map 0–100 straight onto 0–65279, and the 8-bit paths
 * scale to 254 or 255. Words above 65279 are reserved codes: the forward converters return
 * recognised ones unchanged, and the reverse converters return them as their own number or null.
 * Per-object overloads consult ControlTypeMap so DMX loads keep their stored values, and
 * AreaExists and ClearAreas share one lazily filled area table.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    /// <summary>
    /// This class provides all the utilities needed for Item classes.
    /// </summary>
    public static class Utilities
    {
        #region constants

        /// <summary>
        /// Represents the 8-bit processor max value
        /// </summary>
        private const ushort Processor8BitMaxValue = 254;

        /// <summary>
        /// Represents the 8-bit processor max value
        /// </summary>
        private const double Processor8BitMaxValue_Double = 254;

        /// <summary>
        /// Top of the scale used by Get7BitProcessorLevelFromPercentageValue, so 100 percent maps
        /// to 127.
        /// </summary>
        private const ushort Max7BitValue = 127;

        /// <summary>
        /// Q-format scale factor of 2^7, so one processor unit is 1/128 degree and 22.5 is stored
        /// as 2880.
        /// </summary>
        private const int TemperatureDivider = 128;

        /// <summary>
        /// Represents the max number of Ballasts in a DBI.
        /// </summary>
        public const ushort MaxNumberOfBallastsInDBI = 64;

        /// <summary>
        /// Represents the max value that the given processor can process
        /// 65279
        /// </summary>
        public const ushort ProcessorMaxValue = 65279;
        /// <summary>
        /// Top of the scale used by Get8BitProcessorLevelFromPercentageValue. It is one more than
        /// the 254 used by Calculate8BitProcessorLevel, so the two 8-bit converters give different
        /// results for the same percentage.
        /// </summary>
        private const ushort Max8BitValue = 255;

        #region Float Constants
        /// <summary>
        /// This is for calculation purposes.
        /// </summary>
        private const double ProcessorMaxValue_Double = 65279;
        /// <summary>
        /// Represents the processor range used for light levels.
        /// </summary>
        private const double ProcessorMaxLightLevel_Double = 65278;
        #endregion

        /// <summary>
        /// Represents the occupancy min scene value, 
        /// above which we know it is an occupancy scene
        /// </summary>
        public const ushort OccupancyMinSceneLevel = 65296;

        /// <summary>
        /// Represents the occupancy default scene value
        /// </summary>
        public const ushort OccupancyDefaultSceneLevel = 65297;

        /// <summary>
        /// Represents the occupancy max scene value
        /// </summary>
        public const ushort OccupancyMaxSceneLevel = 65312;

        /// <summary>
        /// Represents the unaffected level
        /// Indicates that the zone was not under software control
        /// when the report was sent.  
        /// </summary>
        public const ushort UnaffectedLevel = 65280;

        /// <summary>
        /// Represents the daylighting level
        /// 65281
        /// </summary>
        public const ushort DaylightingLevel = 65281;

        /// <summary>
        /// Reserved code accepted by both IsErrorLevel and GetProcessorLevelErrorCodeAsDouble, so
        /// forward converters return it unchanged and reverse converters report it as 65290.
        /// </summary>
        public const ushort AreaRefreshLevel = 65290;

        /// <summary>
        /// Represents the flashing level
        /// This level is always invalid for a zone.
        /// </summary>
        public const ushort FlashingLevel = 65282;

        /// <summary>
        /// Represents the unknown level
        /// This level is always invalid for a zone, but is meaningfull in the context of a reply to a start/stop
        /// report protocol command.
        /// </summary>
        public const ushort UnknownLevel = 65283;

        public const ushort InitialReading = 65534;

        /// <summary>
        /// Highest ushort value. It is in both reserved lists, so every forward level converter
        /// passes it through and the reverse ones return 65535.
        /// </summary>
        public const ushort UnusedLevel = 65535;

        public const ushort BlinkWarnLevel = 65284;

        /// <summary>
        /// These three DALI codes are in both reserved lists, so level conversions pass them
        /// through unchanged in either direction.
        /// </summary>
        public const ushort DaliSwitchLegEmergencyTestInProgress = 65287;

        public const ushort DaliEmergencySwitchLegEmergencyMode = 65288;

        public const ushort DaliEmergencySwitchLegStoppingTest = 65289;

        /// <summary>
        /// Lies one below OccupancyMinSceneLevel, so IsOccupancySceneLevel does not match it; it
        /// passes through only because both reserved lists name it explicitly.
        /// </summary>
        public const ushort UseOccupancyProgrammingModel = 65295;

        public const ushort SwitchLegLampFailure = 65532;

        /// <summary>
        /// ResetCode, OvertTemp, BackendFailure and AutoReplaced make IsBallastFailed true and are
        /// read back by GetProcessorLevelErrorCodeAsDouble. IsErrorLevel does not list them, so the
        /// forward level converters reject them as out of range.
        /// </summary>
        public const ushort ResetCode = 65530;

        public const ushort OvertTemp = 65531;

        public const ushort BackendFailure = 65533;

        /// <summary>
        /// Listed by IsErrorLevel and by the error-code lookup, and together with DBIMissing it
        /// makes IsMissingInAction true.
        /// </summary>
        public const ushort BallastMissing = 65506;

        /// <summary>
        /// Absent from IsErrorLevel's list, so unlike BallastMissing it is rejected by the forward
        /// converters while still being read back by the reverse ones.
        /// </summary>
        public const ushort DBIMissing = 65507;

        public const ushort AutoReplaced = 65508;

        public const ushort NotAddressed = 65504;

        public const ushort SwitchLegControllerNormalState = 0;

        /// <summary>
        /// Represents the max light level percent supported in 3.0
        /// </summary>
        public const ushort MaxLightLevel = 100;

        /// <summary>
        /// Represents the min light level percent supported in 3.0
        /// </summary>
        public const ushort MinLightLevel = 0;

        /// <summary>
        /// Represents the max color level supported in 3.0
        /// </summary>
        public const ushort MaxColorLevel = 255;

        /// <summary>
        /// Represents the min Color level percent supported in 3.0
        /// </summary>
        public const ushort MinColorLevel = 0;

        /// <summary>
        /// Represents the min pulse rate percent supported in 3.0
        /// </summary>
        public const ushort MinPulseLevel = 1;

        public const ushort MaxPulseLevel = 80;

        //16.1 GROUPLINK - "GroupLink: Changed the values to 0 and 10000 to keep the same precision for the value received from Quantum processor. Earlier it was 0 and 10."
        public const ushort MinQSShadeLevel = 0;

        /// <summary>
        /// CalculateProcessorLevel(objectId, objectType, level) divides shade input by 100, so this
        /// maximum of 10000 becomes 100 percent and then the processor word 65279.
        /// </summary>
        public const ushort MaxQSShadeLevel = 10000;

        /// <summary>
        /// Represents the max level for Fan.
        /// This value corresponds to a UI value of 100 as well but the Processor
        /// will receive only (UI-value/10)
        /// </summary>
        public const ushort MaxFanLevel = 100;

        /// <summary>
        /// Represents the min tilt level percent supported in 3.0
        /// </summary>
        public const ushort MinTiltLevel = 0;

        /// <summary>
        /// Represents the min lift level percent supported in 3.0
        /// </summary>
        public const ushort MinLiftLevel = 0;

        /// <summary>
        /// SliderMinScene..SliderMaxScene is the inclusive range tested by IsSliderScene. Only the
        /// light-level CalculateProcessorLevel(double) passes these values through; the shade and
        /// 8-bit converters reject them.
        /// </summary>
        public const ushort SliderMinScene = 65316;

        public const ushort SliderMaxScene = 65332;

        /// <summary>
        /// Seconds per minute for the override-timeout pair. Dividing on the way back truncates, so
        /// 90 seconds reads as 1 minute.
        /// </summary>
        public const ushort MinutesToSecondsUnitMultiplier = 60;

        public const ushort MinimumHighEndTrim = 35903;

        #endregion constants

        #region private variables

        /// <summary>
        /// Shared cache of every area row. It is filled on the first AreaExists call and kept until
        /// ClearAreas sets it back to null.
        /// </summary>
        private static DataTable areaTable;
        /// <summary>
        /// Scale between CIE x/y fractions and the integers kept in the database: 0.45 is stored as
        /// 4500, and 4500 is read back as 0.45.
        /// </summary>
        public const double MaxCIEColorXYValueForPresetAssignment = 10000;
        public const double MinCIEColorXYValueForPresetAssignment = 0;
        /// <summary>
        /// Sentinel that both CIE conversions return unchanged instead of scaling.
        /// </summary>
        public const int UnaffectedValueForOblaniaLoads = Int32.MinValue;
        public const int DefaultWarmDimCurveId = 1;
        public const int DefaultVibrancy = 25;
        /// <summary>
        /// MinVibrancy..MaxVibrancy is the inclusive 0–100 input range of the percentage-to-7-bit
        /// and percentage-to-8-bit converters; GetSecurityFlashValue also uses MaxVibrancy as its
        /// 100 percent.
        /// </summary>
        public const uint MinVibrancy = 0;
        public const uint MaxVibrancy = 100;
        public const ushort MaxRingIntensityForProcessor = 255;

        public const int DefaultCCTLevelForLumaris = 3000;
        #endregion private variables

        #region constants used in assignment classes

        public const uint SoftWhiteDayNightModeShowID = 201;

        public const uint DaylightDayNightModeShowID = 202;

        public const uint MultiChannelDayNightModeShowID = 203;
        #endregion constants used in assignment classes

        #region power on level constants

        private const int DefaultPowerOnLevelCCTForQuantum = 4000;

        private const int DefaultPowerOnLevelCCTForHWQS = 3000;

        public const bool DefaultPowerOnLevelIsAutoVibrancy = true;

        public const int DefaultPowerOnLevelIntensity = 100;

        public const int MinFadeValue = 0;

        public const int MaxFadeValue = 57600;

        /// <summary>
        /// Default power on CCT level for the current product type
        /// </summary>
        public static int DefaultPowerOnLevelCCT
        {
            // The product type is read from configuration on every access, so a change is seen on
            // the next read. When the product-type check below is false the 4000 constant is
            // returned, otherwise the 3000 constant.
            get
            {
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    return DefaultPowerOnLevelCCTForQuantum;
                }
                return DefaultPowerOnLevelCCTForHWQS;
            }
        }
        #endregion power on level constants

        #region Public Static Methods

        /// <summary>
        /// Calculates the security mode 8-bit 
        /// value to be downloaded to the processor
        /// </summary>
        /// <param name="maxValue"></param>
        /// <param name="minValue"></param>
        /// <returns></returns>
        public static ushort CalculateSecurityMaxMinFlashValue(
            uint maxValue,
            uint minValue)
        {
            // The lower byte is filled first, starting from 0, and the upper byte is then ORed in.
            // Neither value is masked, so each must stay within 0–255 or its extra bits spill into
            // the other byte. Example: max 254 and min 127 give 0xFE7F (65151).
            return SetUpperByte(SetLowerByte(0, minValue), maxValue);
        }

        /// <summary>
        /// Set the upper byte in the given value
        /// with the given byte to set
        /// </summary>
        /// <param name="value"></param>
        /// <param name="byteToSet"></param>
        /// <returns></returns>
        private static ushort SetUpperByte(
            ushort value,
            uint byteToSet)
        {
            const int bitShift = 8;
            // The shift moves byteToSet into bits 8–15. The OR keeps any bits already set in
            // value, and the ushort cast drops anything above bit 15.
            value = (ushort)(value | (byteToSet << bitShift));
            return value;
        }

        /// <summary>
        /// Set the lower byte in the given value
        /// with the given byte to set
        /// </summary>
        /// <param name="value"></param>
        /// <param name="byteToSet"></param>
        /// <returns></returns>
        private static ushort SetLowerByte(
            ushort value,
            uint byteToSet)
        {
            // The OR is not masked, so a byteToSet above 255 also sets bits in the upper byte;
            // callers pass only 0–255.
            value = (ushort)(value | byteToSet);
            return value;
        }

        /// <summary>
        /// Calculates the security mode 8-bit 
        /// value for the given 16-bit processor value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ushort CalculateProcessorSecurityMaxMinFlashValue(
            ushort value)
        {
            ushort securityValueToBeReturned = 0;
            // Each byte of the input is read as a percentage from 0 to 100 and rescaled to 0–254
            // on its own. A byte above 100 is not a reserved code, so Calculate8BitProcessorLevel
            // throws. Example: 0x6432 (upper 100, lower 50) becomes upper 254 and lower 127, which
            // is 0xFE7F.
            uint lowerByte = GetLowerByte(value);
            uint upperByte = GetUpperByte(value);
            lowerByte = Calculate8BitProcessorLevel(lowerByte);
            upperByte = Calculate8BitProcessorLevel(upperByte);
            // The packing starts from 0, so the result holds only the two rescaled bytes.
            securityValueToBeReturned = SetUpperByte(SetLowerByte(
                securityValueToBeReturned, lowerByte), upperByte);
            return securityValueToBeReturned;
        }

        /// <summary>
        /// Returns the upper byte of the given
        /// 16-bit processor value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static uint GetUpperByte(ushort value)
        {
            const int numberOf8BitsToBeLeftShifted = 8;
            // Shifting right by 8 keeps bits 8–15; for example, 0xFE7F gives 254.
            value = (ushort)(value >> numberOf8BitsToBeLeftShifted);
            return value;
        }

        /// <summary>
        /// Returns the lower byte of the given
        /// 16-bit processor value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static uint GetLowerByte(ushort value)
        {
            // The mask keeps bits 0–7; for example, 0xFE7F gives 127.
            value = (ushort)(value & 0xFF);
            return value;
        }

        /// <summary>
        /// This method calculates the 16 bit processor level corresponding
        /// to the given light level
        /// </summary>
        /// <param name="level">Represents the light level shown in UI</param>
        /// <returns>It Calculates the processor value corresponding to the light level
        /// shown in UI</returns>
        public static ushort CalculateProcessorLevel(ushort level)
        {
            // Widening to double and delegating keeps the range checks and reserved-code handling
            // in the double overload only.
            return CalculateProcessorLevel(Convert.ToDouble(level));
        }

        /// <summary>
        /// This method calculates the 16 bit processor level corresponding
        /// to the given light level
        /// </summary>
        /// <param name="level">Represents the light level shown in UI</param>
        /// <returns>It Calculates the processor value corresponding to the light level
        /// shown in UI</returns>
        public static ushort CalculateProcessorLevel(uint level)
        {
            // A uint above 65535 fails in the double overload's conversions to ushort with an
            // OverflowException, not the localized ArgumentException.
            return CalculateProcessorLevel(Convert.ToDouble(level));
        }

        /// <summary>
        /// Calculates 
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static ushort CalculateProcessorLevel(uint objectId, ObjectType objectType, uint level)
        {
            // The ControlTypeMap lookups happen only for these two object types. For DMX switch
            // legs (by load type) and DMX zones (by control type), level is cast straight to
            // ushort without range checks, so only its low 16 bits are kept.
            if (objectType == ObjectType.SwitchLegController)
            {
                LoadType loadType = ControlTypeMap.GetLoadType(objectId);
                if (loadType == LoadType.DMX1ChannelIntegration || loadType == LoadType.DMX3ChannelLighting)
                {
                    // do not need to do recalculate as value in database is same as Processor  
                    return (ushort)level;
                }
            }
            if (objectType == ObjectType.Zone)
            {
                ControlType controlType = ControlTypeMap.GetControlType(objectId);
                if (controlType == ControlType.DMX1ChannelIntegration || controlType == ControlType.DMX3ChannelLighting)
                {
                    // do not need to do recalculate as value in database is same as Processor  
                    return (ushort)level;
                }
            }
            // For shade zones, level is in hundredths of a percent, so it is divided by 100 and
            // scaled linearly. Example: 5000 becomes 50.00 and then 32640.
            if (objectType == ObjectType.ShadeZone)
            {
                return CalculateShadeLevelForProcessor(level / 100d);
            }
            else if (objectType == ObjectType.VenetianBlindZone || objectType == ObjectType.SoftSheerZone)
            {
                // Venetian-blind and soft-sheer zones keep UnaffectedLevel out of the shade path.
                // It falls through to the light-level overload, whose reserved-code check returns
                // 65280 unchanged.
                if (level != UnaffectedLevel)
                {
                    return CalculateShadeLevelForProcessor(level / 100d);
                }
            }
            // All other object types, and the unaffected case above, use the light-level curve
            // with level read as a whole percent.
            return CalculateProcessorLevel(level);
        }

        /// <summary>
        /// The literal 0 selects the byte overload, which passes it on to the double overload; that
        /// returns 0, so this method always yields 0.
        /// </summary>
        public static ushort CalculateProcessorLevelForGPPanel()
        {
            return CalculateProcessorLevel(0);
        }

        /// <summary>
        /// This method calculates the 16 bit processor level corresponding
        /// to the given light level
        /// </summary>
        /// <param name="level">Represents the light level shown in UI</param>
        /// <returns>It Calculates the processor value corresponding to the light level
        /// shown in UI</returns>
        public static ushort CalculateProcessorLevel(byte level)
        {
            return CalculateProcessorLevel(Convert.ToDouble(level));
        }

        /// <summary>
        /// This method calculates the 16 bit processor level corresponding
        /// to the given light level, if the processor value doesn't match the mimimumValue (roof)
        /// processor value.
        /// </summary>
        /// <param name="level">Represents the light level shown in UI</param>
        /// <returns>It Calculates the processor value corresponding to the light level
        /// shown in UI</returns>
        public static ushort CalculateProcessorLevel(byte level, ushort minimumValue)
        {
            // Only a lower bound is applied. Level 1 gives 1, and with minimumValue 600 the result
            // is raised to 600; a minimumValue of 0 leaves every result unchanged.
            ushort processorLevel = CalculateProcessorLevel(Convert.ToDouble(level));
            if (processorLevel < minimumValue)
            {
                processorLevel = minimumValue;
            }
            return processorLevel;
        }

        /// <summary>
        /// This method calculates the 16 bit processor level corresponding
        /// to the given light level
        /// </summary>
        /// <param name="level">Represents the light level shown in UI</param>
        /// <returns>It Calculates the processor value corresponding to the light level
        /// shown in UI</returns>
        public static ushort CalculateProcessorLevel(double level)
        {
            // Negative input is rejected before the reserved-code tests, because those tests
            // convert level to ushort.
            if (level < 0)
            {
                throw new ArgumentException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                                                I18NStringKey.LevelOutofRange));
            }
            // Reserved error codes, occupancy scenes and slider scenes are already processor
            // words, so they are returned unchanged. All three tests convert to ushort, so input
            // above 65535 ends in an OverflowException.
            if (IsErrorLevel(level) || IsOccupancySceneLevel(Convert.ToUInt16(level))
                || IsSliderScene(Convert.ToUInt16(level)))
            {
                return Convert.ToUInt16(level);
            }

            // Anything not reserved and above 100 percent is out of range. This covers 101–65279
            // and any reserved code that IsErrorLevel does not list.
            if (level > 100)
            {
                throw new ArgumentException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                                                I18NStringKey.LevelOutofRange));
            }
            /* First, the incoming level is rounded to the nearest hundreth.  Note the choice of rounding here and then 
            rounding again at the end is intentional.  This allows us to always output values that are exactly 2 digits 
            after the decimal point, and also works around floating point equality testing issues, which is why we don't 
            simply round the incoming value to the nearest integer.*/
            //ROUND IT TO 2 DECIMAL PLACES
            double levelAsDouble = Math.Round(level, 2);
            // 0 stays 0. Positive levels map linearly so that 1 percent is processor word 1 and
            // 100 percent is 65279. Example: 50 gives (49 / 99 × 65278) + 1 = 32310.31, which
            // rounds to 32310.
            double processorLevelAsDouble = 0;
            if (levelAsDouble > 0)
            {
                processorLevelAsDouble = 
                    ((levelAsDouble - 1) / (MaxLightLevel - 1) * ProcessorMaxLightLevel_Double) + 1;
            }
            // Math.Round without a mode rounds halves to the even integer.
            return Convert.ToUInt16(Math.Round(processorLevelAsDouble, 0));
        }

        /// <summary>
        /// This method calculates the 16 bit processor level corresponding
        /// to the given light level. This method is used for overrideTimeout of Shades and Repeaters.
        /// </summary>
        /// <param name="timeoutInMinutes">Represents the timeout in minutes shown in UI</param>
        /// <returns>It Calculates the processor value corresponding to the timeout
        /// shown in UI</returns>
        public static ushort CalculateProcessorLevelForOverrideTimeout(uint timeoutInMinutes)
        {
            //calculate the processor value
            return (ushort)(timeoutInMinutes * MinutesToSecondsUnitMultiplier);
        }

        /// <summary>
        /// This method calculates the 16 bit processor level corresponding
        /// to the given shade level
        /// </summary>
        /// <param name="level">Represents the shade level shown in UI</param>
        /// <returns>It Calculates the processor value corresponding to the shade level
        /// shown in UI</returns>
        public static ushort CalculateShadeLevelForProcessor(double level)
        {
            // Same order as the light-level path: negatives are rejected first, because the
            // reserved-code tests convert to ushort.
            if (level < 0)
            {
                throw new ArgumentException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                                                I18NStringKey.LevelOutofRange));
            }
            // Unlike the light-level path, slider scenes are not passed through here, so they
            // reach the range check and throw.
            if (IsErrorLevel(level) || IsOccupancySceneLevel(Convert.ToUInt16(level)))
            {
                return Convert.ToUInt16(level);
            }

            if (level > 100)
            {
                throw new ArgumentException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                                                I18NStringKey.LevelOutofRange));
            }
            // Maps 0–100 linearly onto 0–65279 after rounding the input to two decimals. Example:
            // 50 gives 32639.5, which rounds to the even 32640.
            return Convert.ToUInt16(
                Math.Round(
                Math.Round(level, 2) * ProcessorMaxValue_Double / 100.0000,
                0));
        }

        /// <summary>
        /// Calculates the processorLevel, given the byteLevel (generally from report protocol).
        /// </summary>
        /// <param name="byteLevel">Level received from the Processor in byte format ( value 0 to 255 )</param>
        /// <returns>Processor Level (UILevel)</returns>
        public static ushort CalculateProcessorLevelFromByteValue(byte byteLevel)
        {
            // Rescales a 0–255 report byte to a percentage and feeds it to the light curve. 255
            // becomes 100 and then 65279; 128 becomes 50.196, rounded to 50.2, giving 32442; byte
            // 0 gives 0.
            return CalculateProcessorLevel(byteLevel * 100 / 255.00000);
        }

        /// <summary>
        /// Calculates the processorLevel percentage, given the byteLevel (generally from report protocol).
        /// </summary>
        /// <param name="byteLevel">Level received from the Processor in byte format ( value 0 to 255 )</param>
        /// <returns>Processor Level Percentage.</returns>
        public static ushort CalculateProcessorShadeLevelFromByteValue(byte byteLevel)
        {

            // Same rescaling, fed into the linear shade path instead: 128 becomes 50.2 and then
            // 32770, and 255 becomes 65279.
            return CalculateShadeLevelForProcessor(byteLevel * 100 / 255.00000);
        }

        /// <summary>
        /// This method calculates the 8-bit processor level corresponding
        /// to the given light level
        /// </summary>
        /// <param name="level">Represents the light level shown in UI</param>
        /// <returns>It Calculates the 8-bit processor value corresponding to the light level
        /// shown in UI</returns>
        public static ushort Calculate8BitProcessorLevel(uint level)
        {
            // Delegates to the double overload, which holds the range check and the rounding.
            return Calculate8BitProcessorLevel(Convert.ToDouble(level));
        }

        /// <summary>
        /// This method calculates the 8-bit processor level corresponding
        /// to the given light level
        /// </summary>
        /// <param name="level">Represents the light level shown in UI</param>
        /// <returns>It Calculates the 8-bit processor value corresponding to the light level
        /// shown in UI</returns>
        public static ushort Calculate8BitProcessorLevel(byte level)
        {
            return Calculate8BitProcessorLevel(Convert.ToDouble(level));
        }

        /// <summary>
        /// This method calculates the 8-bit processor level corresponding
        /// to the given light level
        /// </summary>
        /// <param name="level">Represents the light level shown in UI</param>
        /// <returns>It Calculates the 8-bit processor value corresponding to the light level
        /// shown in UI</returns>
        public static ushort Calculate8BitProcessorLevel(double level)
        {
            // Reserved codes and occupancy scenes pass through unchanged, even though the 8-bit
            // range tops out at 254. Slider scenes are not passed through here.
            if (IsErrorLevel(level) || IsOccupancySceneLevel(Convert.ToUInt16(level)))
            {
                return Convert.ToUInt16(level);
            }

            if (level < 0 || level > 100)
            {
                throw new ArgumentException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                                                I18NStringKey.LevelOutofRange));
            }
            // Maps 0–100 linearly onto 0–254: 50 gives 127, 100 gives 254, and 33 gives 83.82,
            // rounded to 84.
            return Convert.ToUInt16(
                Math.Round(
                Math.Round(level, 2) * Processor8BitMaxValue_Double / 100.0000,
                0));
        }

        /// <summary>
        /// Calculate Color level for given light level
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static ushort CalculateProcessorColorLevel(double level)
        {
            // Colour levels are already on the 0–255 scale, so no rescaling is done. Only the
            // reserved codes IsErrorLevel lists get past the 255 limit; occupancy and slider
            // scenes are rejected.
            if (level < 0)
            {
                throw new ArgumentException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                                                I18NStringKey.LevelOutofRange));
            }

            if (IsErrorLevel(level))
            {
                return Convert.ToUInt16(level);
            }

            if (level > MaxColorLevel)
            {
                throw new ArgumentException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                                                I18NStringKey.LevelOutofRange));
            }
            // Rounding to two places and then converting yields a whole number with halves rounded
            // to even: 127.5 gives 128, and 126.5 gives 126.
            return Convert.ToUInt16(Math.Round(level, 2));
        }

        /// <summary>
        /// Gets the given processor level as double.
        /// </summary>
        /// <param name="processorLevel">Processor Value</param>
        /// <returns>Processor Level in double.</returns>
        internal static double? GetProcessorLevelAsDouble(ushort processorLevel)
        {
            // Reverse of the light curve. Words above 65279 go to the reserved-code lookup, which
            // returns the code itself or null.
            double? returnValue = null;
            if (processorLevel > ProcessorMaxValue)
            {
                returnValue = GetProcessorLevelErrorCodeAsDouble(processorLevel);
            }
            else
            {
                double dLevel = 0;
                if (processorLevel > 0)
                {
                    // Word 0 stays 0; otherwise the result is (word − 1) × 99 / 65278 + 1. So 1
                    // gives 1.00, 65279 gives 100.00, and 32310 gives 49.9995, which rounds to
                    // 50.00.
                    dLevel = ((Convert.ToDouble(processorLevel-1) * 99) / ProcessorMaxLightLevel_Double) + 1;
                }

                dLevel = Math.Round(dLevel, 2);
                returnValue = dLevel;
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the given processor Shade level as double.
        /// </summary>
        /// <param name="processorLevel">Processor Value</param>
        /// <returns>Processor Level in double.</returns>
        internal static double? GetProcessorShadeLevelAsDouble(ushort processorLevel)
        {
            // Reverse of the linear shade mapping, with the same reserved-code handling as the
            // light-level reverse.
            double? returnValue = null;
            if (processorLevel > ProcessorMaxValue)
            {
                returnValue = GetProcessorLevelErrorCodeAsDouble(processorLevel);
            }
            else
            {
                // 32640 gives 50.0008, rounded to 50.00; 65279 gives 100.
                double dLevel = Convert.ToDouble(processorLevel) * 100 / ProcessorMaxValue_Double;

                dLevel = Math.Round(dLevel, 2);
                returnValue = dLevel;
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the Processor's Level as 32 bit unsigned integer.
        /// </summary>
        /// <param name="processorLevel">Processor Level</param>
        /// <returns>Processor's Level as 32 bit unsigned integer.</returns>
        public static uint? GetProcessorLevelAs32BitUnsignedInteger(this ushort processorLevel)
        {
            uint? returnValue = null;

            // Rounds the percentage to a whole number with halves to even. Reserved codes come
            // back as their own numbers, such as 65280, and unrecognised words above 65279 come
            // back as null.
            double? procLevelAsDouble = GetProcessorLevelAsDouble(processorLevel);
            if (procLevelAsDouble != null)
            {
                returnValue = Convert.ToUInt32(Math.Round((double)procLevelAsDouble, 0));
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the shade level as 32 bit unsigned integer.
        /// </summary>
        /// <param name="processorLevel">Processor Level</param>
        /// <returns>Shade Level as 32 bit unsigned integer.</returns>
        public static uint? GetProcessorShadeLevelAs32BitUnsignedInteger(ushort processorLevel)
        {
            uint? returnValue = null;

            // Same rounding applied to the shade percentage, so 32640 gives 50.
            double? procLevelAsDouble = GetProcessorShadeLevelAsDouble(processorLevel);
            if (procLevelAsDouble != null)
            {
                returnValue = Convert.ToUInt32(Math.Round((double)procLevelAsDouble, 0));
            }

            return returnValue;
        }

        /// <summary>
        /// Method converts the processor value to timeout in minutes 
        /// used for overridetimeout of shades and repeaters.
        /// </summary>
        /// <param name="processorValue">Processor value</param>
        /// <returns>Timeout Value in minutes</returns>
        public static ushort GetOverrideTimeOutValueInMinutes(ushort processorValue)
        {
            // Integer division truncates: 90 seconds gives 1 minute, and 59 gives 0.
            return (ushort)(processorValue / MinutesToSecondsUnitMultiplier);
        }

        //15.2 : GroupLink: 2EnducationGroupLink_v94 : Added new API
        public static uint? GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(
            ushort processorLevel)
        {
            // Words 1 to 652 report 1 percent instead of what the curve would round to. For
            // example, 400 would give 1.61 and round to 2, but here returns 1. Word 0 and every
            // word from 653 up use the normal conversion.
            if ((processorLevel < 653) &&
                (processorLevel > 0))
            {
                return 1;
            }
            return GetProcessorLevelAs32BitUnsignedInteger(processorLevel);
        }

        /// <summary>
        /// Object-aware reverse of CalculateProcessorLevel(objectId, objectType, level).
        /// </summary>
        public static uint? GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(
            uint objectId, ObjectType objectType, ushort processorLevel)
        {
            // Mirrors the DMX checks of the forward overload: for these load and control types,
            // the stored word is returned as is, widened to uint.
            if (objectType == ObjectType.SwitchLegController)
            {
                LoadType loadType = ControlTypeMap.GetLoadType(objectId);
                if (loadType == LoadType.DMX1ChannelIntegration || loadType == LoadType.DMX3ChannelLighting)
                {
                    // do not need to do recalculate as value in database is same as Processor  
                    return processorLevel;
                }
            }
            if (objectType == ObjectType.Zone)
            {
                ControlType controlType = ControlTypeMap.GetControlType(objectId);
                if (controlType == ControlType.DMX1ChannelIntegration || controlType == ControlType.DMX3ChannelLighting)
                {
                    // do not need to do recalculate as value in database is same as Processor  
                    return processorLevel;
                }
            }
            // Every other type goes through the overload that handles shade zones before applying
            // the first-level rule.
            return GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(objectType, processorLevel);
        }

        /// <summary>
        /// Splits shade zones from every other object type.
        /// </summary>
        public static uint? GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(
            ObjectType objectType, ushort processorLevel)
        {
            // Shade zones return hundredths of a percent, matching the input scale of the forward
            // object overload. Example: 32640 gives 50.00 and then 5000.
            if (objectType == ObjectType.ShadeZone)
            {
                double? procLevelAsDouble = GetProcessorShadeLevelAsDouble(processorLevel);
                if (procLevelAsDouble != null)
                {
                    // A value above 65279 here can only be a reserved code, since ordinary
                    // percentages are at most 100, so it is returned as its own number rather than
                    // multiplied.
                    if (procLevelAsDouble>ProcessorMaxValue_Double)
                    {
                       return (uint)procLevelAsDouble;
                    }
                    else
                    {
                        // The cast truncates the product instead of rounding it.
                        return (uint)((double)procLevelAsDouble*100);
                    }
                }
                // Null means a word above 65279 that is neither an occupancy scene nor a listed
                // code.
                return null;

            }
            // Non-shade types use the first-level rule on the light curve.
            return GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(processorLevel);
        }



        /// <summary>
        /// Gives the corresponding processor value of the 
        /// given percentage level
        /// Calculation is processorValue = (level/100)*127
		/// processorValue = (level * 127 / 100)
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static uint Get7BitProcessorLevelFromPercentageValue(uint level)
        {
            uint returnLevel = 0;
            double valueMax = 0;
            double percent = 0;
            double calculatedLevel = 0;
            try
            {
                // MinVibrancy is 0, so for uint input only values above 100 take this branch. They
                // give 0 rather than an exception.
                if ((level < MinVibrancy) || (level > MaxVibrancy))
                {
                    returnLevel = 0;
                }
                else
                {
                    percent = Convert.ToDouble(level);
                    valueMax = Convert.ToDouble(Max7BitValue);
                    // 50 gives 63.5, which rounds to the even 64; 100 gives 127.
                    calculatedLevel = (percent * valueMax / 100);
                    returnLevel = Convert.ToUInt32(Math.Round(calculatedLevel, 0));
                }
            }
            catch (Exception ex)
            {
                // Any failure in the conversion is rethrown as a localized exception. It carries
                // the input and the intermediate values, with the original exception as the inner
                // one.
                throw new Exception(
                    BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                    I18NStringKey.Ex_CouldNotConvertLevelToProcessorLevel,
                    level.ToString(), percent.ToString(),
                    calculatedLevel.ToString(), returnLevel.ToString()), ex);
            }
            return returnLevel;
        }


        /// <summary>
        /// Convert the given percentage vibrancy to processor vibrancy
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static uint Get8BitProcessorLevelFromPercentageValue(uint level)
        {
            uint returnLevel = 0;

            // Values above 100 give 0 instead of throwing.
            if ((level < MinVibrancy) || (level > MaxVibrancy))
            {
                returnLevel = 0;
            }
            else
            {
                double percent = Convert.ToDouble(level);
                // Scales to 255: 50 gives 127.5, rounded to the even 128, and 100 gives 255.
                returnLevel = Max8BitValue;
                returnLevel = Convert.ToUInt32(
                Math.Round(
                (percent * Convert.ToDouble(returnLevel) / 100.0000),
                0));
            }
            return returnLevel;
        }

        /// <summary>
        /// Trim the string value and assign the result 
        /// </summary>
        /// <param name="stringValue"></param>
        /// <returns></returns>
        public static string TrimString(string stringValue)
        {

            // Null and empty strings are returned as they came, so a null input gives null back
            // rather than an empty string.
            if (string.IsNullOrEmpty(stringValue))
            {
                return stringValue;
            }
            return stringValue.Trim();
        }

        /// <summary>
        /// Checks if an area exists in DB
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool AreaExists(uint id)
        {
            // The first call loads all areas through the project provider and keeps the table,
            // disposing the provider right after the load. Later calls only filter the cached
            // table, so areas added after that load are not seen until ClearAreas runs.
            if (areaTable == null)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider(
                    "sel_AreaAll"))
                {
                    areaTable = provider.LoadDataTable();
                }
            }

            // Builds a DataTable filter such as "AreaID = 5". The id is a uint, so the expression
            // always holds a plain number.
            DataRow[] dr = areaTable.Select(string.Format("AreaID = {0}", id));
            return dr.Length != 0;
        }

        /// <summary>
        /// Clears the cached table
        /// </summary>
        public static void ClearAreas()
        {
            // The next AreaExists call reloads the table from the database.
            areaTable = null;
        }
        #endregion

        #region Private Static Methods

        /// <summary>
        /// If the processor level is a reserved value, this method checks 
        /// on what it means and returns the value.  
        /// (It basically handles (65280 ... 65535))
        /// </summary>
        /// <param name="processorLevel">Processor Level as an UInt16</param>
        /// <returns>Returns the double for the level.</returns>
        private static double? GetProcessorLevelErrorCodeAsDouble(UInt16 processorLevel)
        {
            // Only words above 65279 can be reserved codes; anything at or below gives null.
            if (processorLevel > ProcessorMaxValue)
            {
                // Occupancy scenes are read back as their own number. Slider scenes are not
                // matched here or in the switch, so they give null.
                if (IsOccupancySceneLevel(processorLevel))
                {
                    return Convert.ToDouble(processorLevel);
                }

                // This list is wider than IsErrorLevel's: it also accepts DBIMissing,
                // AutoReplaced, ResetCode, OvertTemp and BackendFailure. NotAddressed and
                // InitialReading are not listed, so they give null.
                switch (processorLevel)
                {
                    case UnaffectedLevel:
                    case DaylightingLevel:
                    case AreaRefreshLevel:
                    case UseOccupancyProgrammingModel:
                    case UnknownLevel:
                    case FlashingLevel:
                    case UnusedLevel:
                    case SwitchLegLampFailure:
                    case BlinkWarnLevel:
                    case BallastMissing:
                    case DBIMissing:
                    case AutoReplaced:
                    case ResetCode:
                    case OvertTemp:
                    case BackendFailure:
                    case DaliSwitchLegEmergencyTestInProgress:
                    case DaliEmergencySwitchLegEmergencyMode:
                    case DaliEmergencySwitchLegStoppingTest:
                        return Convert.ToDouble(processorLevel);
                    default:
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// This method returns if the level specified in the argument
        /// is of Occupancy Scene
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private static bool IsOccupancySceneLevel(ushort level)
        {
            // Inclusive range 65296–65312; 65295 (UseOccupancyProgrammingModel) falls outside it.
            return ((level <= OccupancyMaxSceneLevel) && (level >= OccupancyMinSceneLevel));
        }

        /// <summary>
        /// Inclusive range 65316–65332, tested only by the light-level
        /// CalculateProcessorLevel(double).
        /// </summary>
        private static bool IsSliderScene(ushort level)
        {
            return ((level <= SliderMaxScene) && (level >= SliderMinScene));
        }

        /// <summary>
        /// Checks if the level is an invalid processor level
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private static bool IsErrorLevel(double level)
        {
            // Words at or below 65279 are never errors, so the switch only ever sees reserved
            // values. The conversion to ushort rounds halves to even, and input above 65535 throws
            // OverflowException.
            if (level > ProcessorMaxValue_Double)
            {

                switch (Convert.ToUInt16(level))
                {
                    case UnaffectedLevel:
                    case DaylightingLevel:
                    case AreaRefreshLevel:
                    case UseOccupancyProgrammingModel:
                    case FlashingLevel:
                    case UnknownLevel:
                    case UnusedLevel:
                    case SwitchLegLampFailure:
                    case BlinkWarnLevel:
                    case BallastMissing:
                    case DaliSwitchLegEmergencyTestInProgress:
                    case DaliEmergencySwitchLegEmergencyMode:
                    case DaliEmergencySwitchLegStoppingTest:
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Get processor level for security mode from processor source data
        /// </summary>
        /// <param name="value">processor source data 16bit</param>
        /// <returns>upper byte and lower byte of source data are converted to 
        /// percentage and shifted to upper byte and lower byte of return value</returns>
        internal static int GetSecurityFlashValue(ushort value)
        {
            // Reverse of the security packing: each byte is scaled back from 0–254 to 0–100 with
            // integer division. Example: 0xFE7F gives upper 100 and lower 50, which is 0x6432
            // (25650).
            int result = 0;

            // lower byte
            uint minVal = (ushort)(value & 0xFF);
            // Truncating division: 127 gives 50, and 128 gives 12800 / 254 = 50.39, also 50.
            minVal = (minVal * MaxVibrancy) / 254;

            //upper byte
            uint maxVal = (ushort)(value >> 8);
            maxVal = (maxVal * MaxVibrancy) / 254;

            // result is 0, so ORing with it changes nothing; the value is just the two rescaled
            // bytes.
            return ((ushort)((ushort)(result | minVal) | ((maxVal) << 8)));
        }

        /// <summary>
        /// Get process level for security mode for blind zones from source data
        /// </summary>
        /// <param name="value">block level for security mode(16 bit unsigned integer)</param>
        /// <returns>actual block level(15 bit percentage value)</returns>
        internal static int GetSecurityShadeLevel(ushort value)
        {
            int blockLevel = 0;

            // Scales a word from 0–65279 onto 0–10000 and truncates: 32640 gives 5000, and 65279
            // gives 10000.
            blockLevel = (int)(((double)value / ProcessorMaxValue_Double) * 10000);

            return blockLevel;
        }

        /// <summary>
        /// Convert temperature(in Celsuis) value to processor readable degree in C 
        /// </summary>
        /// <param name="value">value to be converted(in C)</param>
        /// <returns>converted temperature value in C</returns>
        public static ushort ConvertToProcessorReadableDegrees(double? value)
        {
            // Stores tenths of a degree: 21.5 gives 215. A null input is boxed as null and
            // converts to 0, and negative temperatures throw OverflowException.
            return (Convert.ToUInt16((value * 10)));
        }

        /// <summary>
        /// Convert temperature (value in deg C) value to UI readable 
        /// format in degree C
        /// </summary>
        /// <param name="value">processor readable format</param>
        /// <returns>UI readable format in degree C</returns>
        public static double? ConvertToUIReadableDegrees(ushort? value)
        {
            // Inverse of the tenths scaling: 215 gives 21.5, and null stays null.
            return (value == null) ? (double?)null : value.Value / 10.0;
        }

        /// <summary>
        /// converts I8.7 fixed point fromat to double
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static double ConvertValueFromQ87FormatToDouble(this ushort number)
        {
            // All 16 bits are read as an unsigned magnitude: 2688 gives 21.0.
            return (number / 128.0);
        }

        /// <summary>
        /// Converts  number to Q8.7 fixed point format
        /// consider 2s complement for negative inputs.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static ushort ConvertToQ87Format(this double number)
        {
            //  multiply the input by 2^7
            ushort temp = ushort.Parse(Math.Round(Math.Abs(number*TemperatureDivider)).ToString());
            //  to store the sign of the input, make the msb as 1 if the 
            // number is -ve.
            if (number < 0)
            {
                // The magnitude × 128 is rounded (halves to even) and parsed from its string, so
                // magnitudes above about 511.99 overflow ushort.Parse. The sign is kept as
                // sign-magnitude: −21 becomes 2688 with bit 15 set, which is 35456.
                temp |= 0x8000;
            }
            return temp;
        }

        /// <summary>
        /// Converts any value to percentage
        /// </summary>
        /// <param name="maxValue"></param>
        /// <param name="minValue"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ushort ConvertValueToPercent(
            ushort maxValue, ushort minValue, ushort value)
        {
            // Uses the 0–100 light-level percent range as the output limits.
            return ConvertValueToPercent(
                maxValue, minValue, value,
                MaxLightLevel, MinLightLevel);
        }

        /// <summary>
        /// Convert value between maxValue and minValue to a percentage value between max and min percent.
        /// </summary>
        /// <param name="maxValue"></param>
        /// <param name="minValue"></param>
        /// <param name="value"></param>
        /// <param name="maxPercent"></param>
        /// <param name="minPercent"></param>
        /// <returns></returns>
        public static ushort ConvertValueToPercent(
            ushort maxValue, ushort minValue, ushort value, ushort maxPercent, ushort minPercent)
        {
            // Values at or beyond the bounds clamp to the percent limits. If maxValue equals
            // minValue, every value is caught by one of these two checks, so the division below
            // never divides by zero.
            if (value <= minValue)
            {
                return minPercent;
            }
            if (value >= maxValue)
            {
                return maxPercent;
            }

            // Integer arithmetic truncates. For the range 0–254, value 127 gives 127 × 100 / 254 =
            // 50, and 200 gives 78.74, truncated to 78.
            return Convert.ToUInt16(minPercent + ((value - minValue) * (maxPercent - minPercent) / (maxValue - minValue)));
        }

        /// <summary>
        /// Converts the temperature value to equivalent processor format
        /// </summary>
        /// <param name="value"></param>
        public static Int16 ConvertTemperatureToQFormat(float value)
        {
            // Signed Q-format: 22.5 gives 2880, and −5.5 gives −704. Inputs outside roughly −256
            // to 256 overflow Int16.Parse.
            return Int16.Parse(Math.Round(value * TemperatureDivider).ToString());
        }

        /// <summary>
        /// Converts processor format to actual temperature value
        /// </summary>
        /// <param name="value"></param>
        /// <returns>actual temperature</returns>
        public static float? ConvertTemperatureFromQFormat(Int16? value)
        {
            // Inverse of the Q-format: 2880 gives 22.5, and null stays null. The string round trip
            // turns the double into a float.
            return (value == null) ? (float?)null : float.Parse((value.Value / 128.0).ToString());
        }

        /// <summary>
        /// Converts percentage value to minvalue and maxvalue.
        /// </summary>
        /// <param name="maxValue"></param>
        /// <param name="minValue"></param>
        /// <param name="percent"></param>
        /// <returns></returns>
        public static ushort ConvertPercentToValue(ushort maxValue,
                                                   ushort minValue,
                                                   ushort percent)
        {
            // Integer arithmetic truncates: max 65279, min 0 and percent 50 give 3263950 / 100 =
            // 32639.
            return (ushort)(minValue + percent * (maxValue - minValue) / MaxLightLevel);
        }


        /// <summary>
        /// Converts percentage value to minvalue and maxvalue.
        /// </summary>
        /// <param name="maxValue"></param>
        /// <param name="minValue"></param>
        /// <param name="percent"></param>
        /// <param name="minPercent"></param>
        /// <param name="maxPercent"></param>
        /// <returns></returns>
        public static ushort ConvertPercentToValue(
            ushort maxValue, ushort minValue, ushort percent,
            ushort minPercent, ushort maxPercent)
        {
            // An input that lies within minValue..maxValue is returned unchanged when that range
            // is also the percent range, as scaling would give the same number. Other inputs
            // reach the clamps and the interpolation below.
            if (percent >= minValue && percent <= maxValue && minValue == minPercent && maxValue == maxPercent)
            {
                return percent;
            }

            if (percent <= minPercent)
            {
                return minValue;
            }
            if (percent >= maxPercent)
            {
                return maxValue;
            }
            // Example: max 1000, min 200, and percent 50 on a 0–100 scale give
            // 200 + 50 × 800 / 100 = 600.
            return Convert.ToUInt16(minValue + ((percent - minPercent) * (maxValue - minValue) / (maxPercent - minPercent)));
        }


        #endregion

        #region Error Levels
        /// <summary>
        /// Checks if level is a failure for a ballast and needs attention
        /// </summary>
        /// <param name="level">to check</param>
        /// <returns>true if needs attention</returns>
        public static bool IsMissingInAction(ushort level)
        {
            // True only for the two missing-device codes; every other value, including the other
            // failure codes, gives false.
            return level == BallastMissing || level == DBIMissing;
        }

        /// <summary>
        /// Checks if a ballast has failed and needs immediate attention
        /// </summary>
        /// <param name="level">to check</param>
        /// <returns>true if immediate attention is needed</returns>
        public static bool IsBallastFailed(ushort level)
        {
            var isFailed = false;

            // Only these four failure codes set the flag; every other level, including
            // BallastMissing and DBIMissing, leaves it false.
            switch (level)
            {
                case AutoReplaced:
                case ResetCode:
                case OvertTemp:
                case BackendFailure:
                    isFailed = true;
                    break;
                default:
                    break;
            }

            return isFailed;
        }
        #endregion

        #region Color Assignment

        /// <summary>
        /// Inverse of GetCIE1931DatabaseFriendlyValue.
        /// </summary>
        public static double ConvertFromAssignmentCommandParameterValueToCIE(this int parameterValue)
        {
            double returnValue;
            // The sentinel passes unchanged; other values are divided by 10000, so 4500 gives
            // 0.45.
            if (parameterValue == Utilities.UnaffectedValueForOblaniaLoads)
            {
                returnValue = parameterValue;
            }
            else
            {
                returnValue = (double)parameterValue / MaxCIEColorXYValueForPresetAssignment;
            }
            return returnValue;
        }


        /// <summary>
        /// There are two types of assignment command parameters.  They are CIE15ReportParameter and CIE15CommandParameter.  
        /// Both of these expect 0.0 to 1.0 values.  
        /// However, our database stores this value as an INT instead of float.  
        /// This method converts from a double to an integer for storage in the database.  
        /// </summary>
        /// <param name="cieValue"></param>
        public static int GetCIE1931DatabaseFriendlyValue(this double cieValue)
        {
            // Int32.MinValue is exactly representable as a double, so the equality test matches
            // the sentinel reliably. Other values are multiplied by 10000 and rounded with halves
            // to even, so 0.45 gives 4500.
            if (cieValue == Utilities.UnaffectedValueForOblaniaLoads)
            {
                return (int)cieValue;
            }
            return (int)Math.Round(cieValue * MaxCIEColorXYValueForPresetAssignment);
        }
        #endregion

        #region number
        /// <summary>
        /// Only the eight built-in integer types count; float, double, decimal, char, bool and null
        /// give false. A true result guarantees value is not null.
        /// </summary>
        public static bool IsNumber([NotNullWhen(true)] object? value)
        {
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong;
        }

        /// <summary>
        /// Widens any of the same eight integer types to BigInteger without loss, so ulong values
        /// above long.MaxValue keep their value. Anything else, including null, gives null.
        /// </summary>
        public static BigInteger? AsNumber(object value)
        {
            return value switch
            {
                sbyte value8 => value8,
                byte valueU8 => valueU8,
                short value16 => value16,
                ushort valueU16 => valueU16,
                int value32 => value32,
                uint valueU32 => valueU32,
                long value64 => value64,
                ulong valueU64 => valueU64,
                _ => null,
            };
        }
        #endregion

    }
}
