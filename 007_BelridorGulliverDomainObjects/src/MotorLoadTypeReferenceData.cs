/*
 * Lazily built, cached lookup tables that turn motor timing settings into display strings mapped
 * back to stored values, for filling option lists. One shared instance holds four tables. Each
 * getter builds its table on the first call, formats keys with I18NManager.CurrentCulture, and
 * returns the same object on every later call. Time-to-off and jog-time keys are computed from
 * indexes 1 to 44. Interlock delay and jog-to-latch keys come from each enum member's GetEnumValue
 * text, skipping None.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This acts as the logical place to put enumerated/OCF type reference value data that is applicable to the project as 
    /// a whole such as jog time, time to off, and latch down delay values.
    /// </summary>
    public class MotorLoadTypeReferenceData
    {
        private static MotorLoadTypeReferenceData instance;
        /// <summary>
        /// Each table stays null until its getter first runs and is then reused, so every caller
        /// receives the same collection and changes made to it are seen by all.
        /// </summary>
        private Dictionary<string, byte> timeToOffValues;
        private Dictionary<string, int> interlockDelayValueDescription;
        private Dictionary<string, byte> jogTimeValues;
        private SortedList<string, int> jogToLatchTimeValueDescription;

        /// <summary>
        /// The byte defaults are table values, not display keys: DefaultTimeToOff 8 maps to the key
        /// 82 (8 × 1024 / 100 = 81.92, rounded up), and DefaultJogTime 1 maps to 0.08.
        /// </summary>
        internal const byte DefaultTimeToOff = 8;
        internal const InterlockDelay DefaultInterlockDelay = InterlockDelay.PointFiveSixSeconds;
        internal const byte DefaultJogTime = 1;
        internal const JogToLatchTime DefaultJogToLatchTime = JogToLatchTime.OnePointSevenSeconds;

        private const int TimeToOffFactor = 1024; //Only used for the function CalculateTimeToOffValues
        private const int JogTimeFactor = 80; //Only used for the function CalculateJogTimeValues

        /// <summary>
        /// Both loops run from 1 to 44 inclusive, giving 44 entries per table.
        /// </summary>
        internal const int MaximumNumberOfTimeToOffValues = 44;

        internal const int MaximumNumberOfJogTimeValues = 44;

        private MotorLoadTypeReferenceData()
        {
        }

        /// <summary>
        /// Returns the singleton instance of the class.
        /// </summary>
        public static MotorLoadTypeReferenceData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MotorLoadTypeReferenceData();
                }
                return instance;
            }
        }
        
        private float CalculateTimeToOffValuesInFloat(byte value)
        {
            // Division by 100f keeps the fraction; for example, 3 gives 3072 / 100 = 30.72.
            return ((value * TimeToOffFactor) / 100f);
        }

        /// <summary>
        /// Returns a Dictionary or key-value map, which maps the String representation of the TimeToOff value to the byte presentation of the TimeToOff value
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, byte> GetTimeToOffValues()
        {
            if(timeToOffValues == null)
            { 
                timeToOffValues = new Dictionary<string, byte>();
                for (byte index = 1; index <= MaximumNumberOfTimeToOffValues; index++)
                {
                    float timeToOffValue = CalculateTimeToOffValuesInFloat(index);
                    // Keys are rounded up to whole numbers. Consecutive values differ by 10.24, so
                    // keys never collide: 1 gives 11, 2 gives 21 and 44 gives 451 (from 450.56).
                    timeToOffValues.Add((Math.Ceiling(timeToOffValue)).ToString(I18NManager.CurrentCulture), index);
                }
            }

            return timeToOffValues;
        }

        /// <summary>
        /// Returns a Dictionary or key-value map, which maps the String representation of the InterlockDelay
        /// enumerated type info to the int representation of the InterlockDelay values, excluding the singleton
        /// "None" value.
        /// </summary>
        /// <returns>The interlock delay values as a Dictionary&lt;string, int&gt;
        /// </returns>
        public Dictionary<string, int> GetInterlockDelayValues()
        {
            if (interlockDelayValueDescription == null)
            {
                interlockDelayValueDescription = new Dictionary<string, int>();
                // Dictionary.Add throws if two members share the same GetEnumValue text.
                foreach (InterlockDelay interlockDelayValue in Enum.GetValues(typeof(InterlockDelay)))
                {
                    if (interlockDelayValue != InterlockDelay.None)
                    {
                        interlockDelayValueDescription.Add(interlockDelayValue.GetEnumValue().ToString(I18NManager.CurrentCulture), 
                                                           (int)interlockDelayValue);
                    }
                }
            }

            return interlockDelayValueDescription;
        }

        /// <summary>
        /// Calculate the values for the JogTime values 1-44.  Formula = value * 80/1000.
        /// </summary>
        public Dictionary<string, byte> GetJogTimeValues()
        {
            if (jogTimeValues == null)
            {
                jogTimeValues = new Dictionary<string, byte>();
                for (byte index = 1; index <= MaximumNumberOfJogTimeValues; index++)
                {
                    // The float cast keeps the fraction that integer division would drop: index 5
                    // gives 400 / 1000 = 0.4, and index 44 gives 3.52.
                    float jogTimeValue = ((float)index * JogTimeFactor) / 1000;
                    // Keys are unrounded float text in the culture current at the first call. The
                    // decimal separator depends on that culture, and later culture changes do not
                    // rebuild the table.
                    jogTimeValues.Add(jogTimeValue.ToString(I18NManager.CurrentCulture), index);
                }
            }
            return jogTimeValues;
        }

        /// <summary>
        /// Returns a Dictionary or key-value map, which maps the String representation of the JogToLatchTime
        /// enumerated type info to the int representation of the JogToLatchTime values, excluding the singleton
        /// "None" value.
        /// </summary>
        /// <returns>The jog to latch time values as a Dictionary&lt;string, int&gt;
        /// </returns>
        public SortedList<string, int> GetJogToLatchTimeValues()
        {
            if (jogToLatchTimeValueDescription == null)
            {
                // Keys are kept ordered by AlphaNumericStringComparer, so enumeration follows that
                // comparer rather than insertion or ordinal order.
                jogToLatchTimeValueDescription = new SortedList<string, int>(new AlphaNumericStringComparer());
                foreach (JogToLatchTime jogToLatchTimeValue in Enum.GetValues(typeof(JogToLatchTime)))
                {
                    if (jogToLatchTimeValue != JogToLatchTime.None)
                    {
                        // As with interlock delays, duplicate display texts would make Add throw.
                        jogToLatchTimeValueDescription.Add(jogToLatchTimeValue.GetEnumValue().ToString(I18NManager.CurrentCulture),
                                                          (int)jogToLatchTimeValue);
                    }
                }
            }

            return jogToLatchTimeValueDescription;
        }
    }
}
