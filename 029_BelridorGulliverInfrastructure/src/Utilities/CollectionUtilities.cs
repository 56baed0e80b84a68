/*
 * Written for the build: 007's keypads (phantom, voice command), its dynamic component numbers and
 * its keypad-buttons rule, and 047's address assignment, take the lowest free number of a range from
 * CollectionUtilities.GetNextAvailableNumber, but the first commit declares the class nowhere. No
 * free number in the range, or the item limit reached, throws BelridorInvalidArgumentException,
 * which the keypad rule turns into "no room for another button".
 */
using System.Numerics;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class CollectionUtilities
    {
        /// <summary>
        /// The lowest number from startNumber to maximumNumber (both included) that usedNumbers does
        /// not hold.
        /// </summary>
        public static T GetNextAvailableNumber<T>(T[] usedNumbers, T startNumber, T maximumNumber) where T : struct, INumber<T>
        {
            var used = new HashSet<T>(usedNumbers);
            for (T number = startNumber; number <= maximumNumber; number++)
            {
                if (!used.Contains(number))
                {
                    return number;
                }
                if (number == maximumNumber)
                {
                    // Stops before the increment, which would wrap at the type's largest value.
                    break;
                }
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.ComponentNumberOutOrrangeErrorMessage);
        }

        public static ushort GetNextAvailableNumber(ushort[] usedNumbers, ushort startNumber, ushort maximumNumber)
        {
            return GetNextAvailableNumber<ushort>(usedNumbers, startNumber, maximumNumber);
        }

        /// <summary>
        /// As the three-argument form, refused as well when usedNumbers already holds maximumCount
        /// numbers.
        /// </summary>
        public static ushort GetNextAvailableNumber(ushort[] usedNumbers, ushort startNumber, ushort maximumNumber, ushort maximumCount)
        {
            if (usedNumbers.Length >= maximumCount)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ComponentNumberOutOrrangeErrorMessage);
            }
            return GetNextAvailableNumber<ushort>(usedNumbers, startNumber, maximumNumber);
        }
    }
}
