/*
 * Orders area full paths one segment at a time, so that each area sorts ahead of its sub-areas and
 * each level is in alphanumeric order. The explicit IComparer<string> implementation forwards to
 * the static ComparePath, which callers can also use directly.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class that is used to compare the full path of the area(e.g. area-1/sub-area-1).
    /// </summary>
    public class AreaFullPathComparer : System.Collections.Generic.IComparer<string>
    {
        /// <summary>
        /// Compares the two areaFullPathName.
        /// </summary>
        /// <param name="stringX">AreaFullPathName that is to be compared</param>
        /// <param name="stringY">Another AreaFullPathName that is to be compared</param>
        /// <returns>
        /// An integer indicating the result of comparison of two areaFullPathName.
        /// </returns>
        int IComparer<string>.Compare(string? stringX, string? stringY)
        {
            // The null-forgiving operators only silence warnings; a null argument throws when
            // ComparePath calls Trim.
            return ComparePath(stringX!, stringY!);
        }
               
        /// <summary>
        /// Compares two path strings.
        /// </summary>
        /// <param name="stringX">Path-String that is to be compared.</param>
        /// <param name="stringY">Another Path-String that to be compared.</param>
        /// <returns>An Integer indicating the result of comparison.</returns>
        public static int ComparePath(string stringX, string stringY)
        {
            int m_CompareValue = 0;
            // Only the whole string is trimmed, so spaces around a separator stay inside the
            // segments.
            string[] xPathItems = stringX.Trim().Split(new string[] { PathProvider.Separator }, System.StringSplitOptions.None);
            string[] yPathItems = stringY.Trim().Split(new string[] { PathProvider.Separator }, System.StringSplitOptions.None);

            for (int i = 0; m_CompareValue == 0 && (i < xPathItems.Length && i < yPathItems.Length); i++)
            {
                // The first unequal segment decides the result, and later segments are not
                // compared.
                m_CompareValue = new AlphaNumericStringComparer(true).CompareAlphaNumericStrings(xPathItems[i], yPathItems[i]);
            }

            // When all shared segments match, the path with fewer segments sorts first, so a
            // parent comes before its children.
            if (m_CompareValue == 0 && xPathItems.Length != yPathItems.Length)
            {
                m_CompareValue = xPathItems.Length > yPathItems.Length ? 1 : -1;
            }

            return m_CompareValue;
        }
    }
}
