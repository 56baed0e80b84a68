/*
 * Issues 16-bit sequence numbers that wrap from 65535 back to 1, skipping 0, and compares and
 * finds gaps between numbers in that circular space. The instance counter advances under
 * valueLock, so threads calling GetNextValue concurrently each get a distinct value until the
 * counter wraps. The static helpers keep no state and work on any pair of received numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities
{
    [BelridorLogging]
    public class SequenceNumber {

        // Private Member variables
        private ushort nextValue;
        /// <summary>
        /// Guards nextValue in GetNextValue and Reset.
        /// </summary>
        private Object valueLock;

        #region  Constructors
        /// <summary>
        /// Constructs a sequence number object with a default starting value of 1
        /// </summary>
        public SequenceNumber() 
            : this(1)
        {
        }

        /// <summary>
        /// Constructs a sequence number object with the given starting value
        /// </summary>
        public SequenceNumber(ushort startingValue) {
            // The first GetNextValue call returns startingValue exactly as given.
            nextValue = startingValue;
            valueLock = new Object();
        }
        #endregion

        /// <summary>Resets the sequence number back to the initial value</summary>
        public void Reset() {
            lock (valueLock) {
                // Always goes back to 1, whatever startingValue the object was constructed with.
                nextValue = 1;
            }
        }

        #region Public function calls
        /// <summary>Gets the next sequence number</summary>
        public ushort GetNextValue() {
            ushort returnValue = 0; // never return 0 according to LAP-x specs
            lock (valueLock) {
                // The post-increment returns the current value and advances the field. At 65535
                // the field wraps to 0 and is bumped to 1, so the call after the one returning
                // 65535 returns 1.
                returnValue = this.nextValue++;
                // rollover is handled here
                if (nextValue == 0)
                {
                    // never return 0 according to LAP-x specs
                    nextValue++;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Stateless form of the same step: 5 gives 6, 65535 gives 1, and 0 gives 1.
        /// </summary>
        public static ushort GetNextValue(ushort value)
        {
            ushort nextValue;
            if (value == ushort.MaxValue)
                nextValue = 0;
            else
                nextValue = (ushort)(value + 1);
            if (nextValue == 0)
                nextValue++;
            return nextValue;
        }

        /// <summary>
        /// Compares two serial numbers in a circular sequence space 
        /// </summary>
        /// <param name="left">The left side of the comparison</param>
        /// <param name="right">The right side of the comparison</param>
        /// <returns>
        /// </returns>
        /// -1 - If left is before right
        /// 0  - if left and right are equal
        /// 1  - if left is after right
        public static int Compare(ushort left, ushort right) {
            // Examples: Compare(3, 7) is -1. Compare(65000, 10) calls CompareHelper(10, 65000),
            // which returns 1 because 65000 is at least 58982 and 10 is below 6553; negated, the
            // result is -1, so 65000 counts as before 10.
            if (left == right) {
                return 0;
            }
            if (left < right) {
                return CompareHelper(left, right);
            }
            // Swapping the arguments and negating the result keeps CompareHelper's (smaller,
            // larger) argument order.
            return -1 * CompareHelper(right, left);
        }
        #endregion
        #region Private functions

        /// <summary>Determines the sequence numbers missing between earlier and later.</summary>
        public static IList<ushort> DetermineGapsIfAny(ushort earlier, ushort later)
        {
            // Base case
            if ((earlier == later) || (later == earlier + 1))
                return null;

            // rollover case
            if ((later == 1) && (earlier == ushort.MaxValue))
            {
                // The later == earlier + 1 test above is done in int arithmetic, so 65535 followed
                // by 1 needs this separate check.
                return null;
            }

            List<ushort> list = new List<ushort>();
            // The ushort counter always walks forward and wraps, skipping 0. For example, (5, 9)
            // gives [6, 7, 8] and (65534, 2) gives [65535, 1]. A later value numerically below
            // earlier, such as (9, 5), lists 10 through 65535 and then 1 through 4.
            for(ushort count = (ushort)(earlier+1); count != later; count++) {
                if (count != 0) { // never return 0 according to LAP-x specs
                    list.Add(count);
                }
            }
            return list;
        }

        /// <summary>
        /// The helper function for the compare function. It decides from the positions of the
        /// two values in the range whether the larger value has wrapped around.
        /// </summary>
        /// <param name="smaller"></param>
        /// <param name="larger"></param>
        /// <returns>-1 if the smaller serial number is earlier in the sequence;
        /// 1 if the larger value lies near the top of the range and the smaller near the bottom,
        /// meaning the larger is earlier in the sequence than the smaller. </returns>
        private static int CompareHelper(ushort smaller, ushort larger) {

            // Example: CompareHelper(100, 60000) returns 1, so Compare(100, 60000) reports 100 as
            // after 60000. CompareHelper(100, 50000) returns -1 because 50000 is below 58982.
            const ushort highOverflowThreshold = 58982;
            const ushort lowOverFlowThreshold = 6553;

            if (larger < highOverflowThreshold)
                return -1;
            if (smaller < lowOverFlowThreshold)
                return 1;
            return -1;
        }
        #endregion

        private static ILogger<SequenceNumber> Log
        {
            get { return BelridorLogging<SequenceNumber>.Log; }
        }
    }
}
