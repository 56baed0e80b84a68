/*
 * Validates a lighting circuit in three ordered stages and stops at the first failure. First the
 * summed fixture length is checked against the tightest lens-style limit. Then each cable is
 * checked against the longest catalog cable of its type. Last, fixtures plus cables are checked
 * against the 1200-inch total. The result carries one error code. Only a fixture-length failure
 * with lens styles given also reports the limiting lens style and that limit in feet.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.CyteMex
{
    public static class OblaniaCircuitValidator
    {
        // Rule: Max valid circuit length in inches (Calculation circuit length inches = Linear fixture lengths in inches + Transition cable length inches)
        private const uint maxPossibleCircuitLengthInInches = 1200; // 100 Ft max possible valid circuit length

        public static OblaniaCircuitValidationResult Validate(OblaniaCircuitValidationData oblaniaCircuitValidationData)
        {
            var result = new OblaniaCircuitValidationResult(true, OblaniaErrorCode.None);

            long cumulativeFixtureLength = 0;
            if (oblaniaCircuitValidationData.FixtureLengths != null)
            {
                // The sum is taken as long so many large uint lengths cannot overflow, and a null
                // FixtureLengths counts as 0.
                cumulativeFixtureLength = oblaniaCircuitValidationData.FixtureLengths.Sum(fix => (long)fix);
            }

            // Without lens styles the circuit is held to the None limit, which falls to the
            // 480-inch default, and the result carries no lens style or feet value.
            if (oblaniaCircuitValidationData.LensStyles == null)
            {
                if (cumulativeFixtureLength > GetMaximumValidFixtureLength(OblaniaLightBarLensStyle.None))
                {
                    result = new OblaniaCircuitValidationResult(false, OblaniaErrorCode.CircuitFixtureLengthExceeded);
                }
            }
            else
            {
                var smallestMaxLengthLensStyle = OblaniaLightBarLensStyle.None;
                // Starts above every real limit so the first lens style always replaces it. An
                // empty LensStyles leaves it at uint.MaxValue, so no fixture-length error can
                // occur.
                var maximumValidFixtureLength = uint.MaxValue;
                foreach (OblaniaLightBarLensStyle oblaniaLightBarLensStyle in oblaniaCircuitValidationData.LensStyles)
                {
                    uint maximumValidFixtureLengthForLensStyle = GetMaximumValidFixtureLength(oblaniaLightBarLensStyle);
                    // The strict comparison keeps the first style that reaches the lowest limit:
                    // HPool, Aluminum, AluminumCorner gives Aluminum with 180.
                    if (maximumValidFixtureLengthForLensStyle < maximumValidFixtureLength)
                    {
                        smallestMaxLengthLensStyle = oblaniaLightBarLensStyle;
                        maximumValidFixtureLength = maximumValidFixtureLengthForLensStyle;
                    }
                }

                // Example: fixtures of 96 and 96 inches total 192. With Aluminum present the limit
                // is 180, so the result is CircuitFixtureLengthExceeded with MaxValidLengthInFeet
                // 15.
                if (cumulativeFixtureLength > maximumValidFixtureLength)
                {
                    result = new OblaniaCircuitValidationResult(false, OblaniaErrorCode.CircuitFixtureLengthExceeded, smallestMaxLengthLensStyle, maximumValidFixtureLength);
                }
            }

            if (result.IsValid)
            {
                foreach (var oblaniaCable in oblaniaCircuitValidationData.OblaniaCables)
                {
                    // Each cable is compared with the longest catalog cable of its own type.
                    // Cables of any other type are not checked, and the first cable that is too
                    // long ends the loop.
                    if (oblaniaCable.CableType == OblaniaCableType.JumperCable && oblaniaCable.CableLength > SmartLampDataProvider.SmartLampCables.Where(kc => kc.CableType == oblaniaCable.CableType).Max(kc => kc.CableLength) ||
                    oblaniaCable.CableType == OblaniaCableType.OcularTransition && oblaniaCable.CableLength > SmartLampDataProvider.SmartLampCables.Where(kc => kc.CableType == oblaniaCable.CableType).Max(kc => kc.CableLength) ||
                    oblaniaCable.CableType == OblaniaCableType.Octopus && oblaniaCable.CableLength > SmartLampDataProvider.SmartLampCables.Where(kc => kc.CableType == oblaniaCable.CableType).Max(kc => kc.CableLength))
                    {
                        result = new OblaniaCircuitValidationResult(false, OblaniaErrorCode.OblaniaCableLengthExceeded);
                        break;
                    }
                }

                if (result.IsValid)
                {
                    // Example: fixtures totalling 480 plus cables of 600 and 150 make 1230, which
                    // exceeds 1200 and gives CircuitTotalLengthExceeded.
                    if (oblaniaCircuitValidationData.OblaniaCables.Sum(cable => (long)cable.CableLength) + cumulativeFixtureLength > maxPossibleCircuitLengthInInches)
                    {
                        result = new OblaniaCircuitValidationResult(false, OblaniaErrorCode.CircuitTotalLengthExceeded);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a lens style to its maximum summed fixture length in inches. Aluminum and
        /// AluminumCorner get 180, HPool gets 288, and every other style, None included, gets
        /// 480.
        /// </summary>
        public static uint GetMaximumValidFixtureLength(OblaniaLightBarLensStyle oblaniaLightBarLensStyle)
        {
            uint maxFixtureLength;

            if (oblaniaLightBarLensStyle == OblaniaLightBarLensStyle.Aluminum || oblaniaLightBarLensStyle == OblaniaLightBarLensStyle.AluminumCorner)
            {
                // Precondition : Lowest Max length run associated with any of the lens - Aluminum
                maxFixtureLength = 180; // 15Ft = 180 inches Max length
            }
            else if (oblaniaLightBarLensStyle == OblaniaLightBarLensStyle.HPool)
            {
                // Precondition : Second Lowest Max length run associated with any of the lens - HPool
                maxFixtureLength = 288; // 24 * 12 = 288
            }
            else
            {
                maxFixtureLength = 480; // 40 Ft = 480 inches Max length
            }

            return maxFixtureLength;
        }
    }

    /// <summary>
    /// Input for Validate. The cable checks enumerate OblaniaCables, while a null FixtureLengths
    /// or LensStyles is handled inside Validate.
    /// </summary>
    public class OblaniaCircuitValidationData
    {
        public OblaniaCircuitValidationData(List<OblaniaCable> oblaniaCableDTOs, IEnumerable<uint> fixtureLengths)
        {
            this.OblaniaCables = oblaniaCableDTOs;
            this.FixtureLengths = fixtureLengths;
        }

        public OblaniaCircuitValidationData(List<OblaniaCable> oblaniaCableDTOs, IEnumerable<uint> fixtureLengths, IEnumerable<OblaniaLightBarLensStyle> lensStyles)
            : this(oblaniaCableDTOs, fixtureLengths)
        {
            this.LensStyles = lensStyles;
        }

        public List<OblaniaCable> OblaniaCables { get; }

        public IEnumerable<uint> FixtureLengths { get; }

        public IEnumerable<OblaniaLightBarLensStyle> LensStyles { get; }
    }

    public class OblaniaCircuitValidationResult
    {
        public OblaniaCircuitValidationResult(bool isValid, OblaniaErrorCode errorCode)
        {
            this.IsValid = isValid;
            this.ErrorCode = errorCode;
        }

        public OblaniaCircuitValidationResult(bool isValid, OblaniaErrorCode errorCode, OblaniaLightBarLensStyle SmallestMaxLengthLens, uint maxValidLengthInInches)
            : this(isValid, errorCode)
        {
            this.SmallestMaxLengthLens = SmallestMaxLengthLens;
            // Integer division truncates, so 180 gives 15 and 288 gives 24.
            MaxValidLengthInFeet = maxValidLengthInInches / 12;
        }

        public bool IsValid { get; }

        public OblaniaErrorCode ErrorCode { get; }

        public OblaniaLightBarLensStyle SmallestMaxLengthLens { get; }

        public uint MaxValidLengthInFeet { get; }
    }

    /// <summary>
    /// None marks a valid circuit, and each other value names the first check that failed.
    /// </summary>
    public enum OblaniaErrorCode
    {
        None,
        CircuitTotalLengthExceeded,
        CircuitFixtureLengthExceeded,
        OblaniaCableLengthExceeded
    }
}
