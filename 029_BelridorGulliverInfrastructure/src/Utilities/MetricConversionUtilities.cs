/*
 * Converts lengths between inches and centimeters and between feet and meters by multiplying or
 * dividing by a fixed factor; none of the methods rounds its result.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class MetricConversionUtilities
    {
        /// <summary>
        /// Both factors are exact by definition: 1 in = 2.54 cm and 1 ft = 0.3048 m.
        /// </summary>
        public const double InchesToCentimeterFactor = 2.54;
        public const double FeetToMeterFactor = 0.3048;

        public const int PrecisionForConversion = 3;
        public const int PrecisionForCentimeterToInch = 6;

        /// <summary>
        /// Converts value in inches to centimeters
        /// </summary>
        /// <param name="inches"></param>
        /// <returns></returns>
        public static double ConvertInchesToCentimeters(double inches)
        {
            return inches * InchesToCentimeterFactor;
        }

        /// <summary>
        /// converts value in centimeters to inches
        /// </summary>
        /// <param name="centimeters"></param>
        /// <returns></returns>
        public static double ConvertCentimetersToInches(double centimeters)
        {
            // Dividing by the same factor reverses ConvertInchesToCentimeters, e.g. 25.4 cm gives
            // about 10 in, though binary floating point can leave a tiny difference in the last
            // digits.
            return centimeters / InchesToCentimeterFactor;
        }

        /// <summary>
        /// Converts value in feet to meters
        /// </summary>
        /// <param name="feet"></param>
        /// <returns></returns>
        public static double ConvertFeetToMeters(this double feet)
        {
            // For example 3 ft gives 0.9144 m, and ConvertMetersToFeet divides by the same factor
            // to go back.
            return feet * FeetToMeterFactor;
        }

        /// <summary>
        /// converts value in meters to feet
        /// </summary>
        /// <param name="meters"></param>
        /// <returns></returns>
        public static double ConvertMetersToFeet(double meters)
        {
            return meters / FeetToMeterFactor;
        }
    }
}
