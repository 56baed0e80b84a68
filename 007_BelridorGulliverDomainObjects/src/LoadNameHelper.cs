/*
 * Builds unique load names in an Area by collecting the numbers already used after a base name
 * among the area's loads and taking the lowest free positive number. The public overloads differ
 * only in base name, padding width and which loads a filter skips. Each ends in the private
 * GetFirstAvailableLoadName, which gathers the numbers, asks FindMissingNumber for a gap and
 * formats the result through the localized LoadNameWithNumberPaddedZero string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public static class LoadNameHelper
    {
        public static string GetNextAvailableNameIfExistsInList(Area area, string itemName, Func<DomainObjectBase, bool> filterDelegate)
        {
            if (area != null)
            {
                // A clash is tested case-insensitively in invariant culture, and loads for which
                // filterDelegate returns true are ignored. A null area, or a name with no clash,
                // returns itemName unchanged.
                if (area.GetLoads().Any(child => (!filterDelegate(child) && string.Compare(child.Name, itemName, true, I18NManager.InvariantCulture) == 0)))
                {
                    // An all-digit name such as "12" is renumbered with an empty base. The filter
                    // is not passed on, so the number search counts every load.
                    return GetFirstAvailableLoadName(area, Regex.IsMatch(itemName, "^[0-9]+$") ? string.Empty : itemName, 1);
                }
            }
            return itemName;
        }

        public static string GetFirstAvailableLoadName(Area area)
        {
            return GetFirstAvailableLoadName(area, defaultBaseName, 1);
        }

        /// <summary>
        /// Unlike the other overloads, this tests for an exact, case-sensitive match of the whole
        /// base name, and on a clash it numbers from defaultBaseName rather than from baseName.
        /// </summary>
        internal static string GetFirstAvailableLoadName(Area area, String baseName)
        {
            foreach (DomainObjectBase child in area.GetLoads())
            {
                if (baseName.Equals(child.Name))
                {
                    return GetFirstAvailableLoadName(area, defaultBaseName, 1);
                }
            }
            return baseName;
        }

        public static string GetFirstAvailableLoadName(Area area, Func<DomainObjectBase, bool> filterDelegate)
        {
            return GetFirstAvailableLoadName(area, defaultBaseName, 1, filterDelegate);
        }

        internal static string GetFirstAvailableLoadName(Area area, int numberLength)
        {
            return GetFirstAvailableLoadName(area, defaultBaseName, numberLength);
        }

        static string defaultBaseName = string.Empty;

        private static string GetFirstAvailableLoadName(Area area, string baseName, int numberLength, Func<DomainObjectBase, bool> filterDelegate = null)
        {
            // Parse the numbers
            uint firstUnusedNumber = 0;
            List<uint> numbers = new List<uint>();
            foreach (DomainObjectBase area1 in area.GetLoads())
            {
                if (area1.Name.StartsWith(baseName, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (filterDelegate != null && filterDelegate(area1))
                    {
                        continue;
                    }
                    double parsedValue;
                    // The rest of the name is parsed as a double in the current culture. "Hall"
                    // alone is skipped, "Hall3" yields 3 and "Hall2.7" is truncated to 2. Zero,
                    // negatives and repeats are not added, which keeps the list distinct for
                    // FindMissingNumber.
                    if (double.TryParse(area1.Name.Substring(baseName.Length), out parsedValue))
                    {
                        if (parsedValue > 0 && !numbers.Contains((uint)parsedValue))
                        {
                            numbers.Add((uint)parsedValue);
                        }
                    }
                }
            }
            numbers.Sort();
            uint? missingNumber = FindMissingNumber(numbers);
            if (missingNumber != null)
            {
                firstUnusedNumber = missingNumber.Value;
            }
            else
            {
                // With no gap the next number follows the largest, so [1, 2, 3] gives 4, and an
                // empty list gives 1.
                firstUnusedNumber = (uint)(numbers.Count > 0 ? (numbers.Last() + 1) : 1);
            }
            // A result of uint.MaxValue throws NotSupportedException instead of producing a name.
            if (firstUnusedNumber == uint.MaxValue)
            {
                throw new NotSupportedException();
            }
            IBelridorI18NReaderInstance belridorI18NReader = BelridorI18NReader.GetReader().GetInstance();
            // numberLength sets the minimum digit count, so 3 turns 7 into "007". A value of 0 or
            // less formats the number without padding.
            if (numberLength > 0)
            {
                return belridorI18NReader.GetString(I18NStringKey.LoadNameWithNumberPaddedZero, new object[] { baseName, firstUnusedNumber.ToString(new string('0', numberLength), I18NManager.CurrentCulture) });
            }
            else
            {
                return belridorI18NReader.GetString(I18NStringKey.LoadNameWithNumberPaddedZero, new object[] { baseName, firstUnusedNumber.ToString(I18NManager.CurrentCulture) });
            }
        }

        /// <summary>
        /// Binary search over a sorted, distinct list: a half whose value span differs from its
        /// index span holds a gap. For [1, 2, 4, 5], the span from 2 to 5 covers 3 over 2 indexes,
        /// so the search moves right. It then finds 2 and 4 adjacent and returns 3. A list without
        /// gaps returns null.
        /// </summary>
        private static uint? FindMissingNumber(List<uint> sortedNumbers)
        {
            // Find the first missing number in a list of numbers
            var firstNumberInList = sortedNumbers.FirstOrDefault();
            // A list that does not start at 1 has 1 free. An empty list reads 0 here, skips the
            // loop and returns null.
            if (firstNumberInList > 1)
                return 1;
            int firstIndex = 0;
            int lastIndex = sortedNumbers.Count - 1;
            int middleIndex = (firstIndex + lastIndex) / 2;
            while (firstIndex < lastIndex)
            {
                if ((sortedNumbers[middleIndex] - sortedNumbers[firstIndex]) != (middleIndex - firstIndex))
                {
                    if ((middleIndex - firstIndex == 1) && (sortedNumbers[middleIndex] - sortedNumbers[firstIndex]) > 1)
                        return sortedNumbers[firstIndex] + 1;
                    else
                        lastIndex = middleIndex;
                }
                else if ((sortedNumbers[lastIndex] - sortedNumbers[middleIndex]) != (lastIndex - middleIndex))
                {
                    if ((lastIndex - middleIndex == 1) && (sortedNumbers[lastIndex] - sortedNumbers[middleIndex]) > 1)
                        return sortedNumbers[middleIndex] + 1;
                    else
                        firstIndex = middleIndex;
                }
                else
                {
                    return null;  // In case list doesn't have missing numbers
                }
                middleIndex = (firstIndex + lastIndex) / 2;
            }
            return null;
        }
    }
}
