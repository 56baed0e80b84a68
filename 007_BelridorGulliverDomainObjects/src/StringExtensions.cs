/*
 * Adds a string extension that deletes every whitespace character by replacing each regex match
 * with an empty string.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public static class StringExtensions
    {
        /// <summary>
        /// Matches a run of one or more whitespace characters, so each run is removed in a single
        /// replacement.
        /// </summary>
        internal const string PatternForWhiteSpace = @"\s+";

        /// <summary>
        /// Remove all whitespace characters from this string
        /// </summary>
        /// <param name="text">The string to remove whitespace from</param>
        /// <returns>a string with all the whitepace characters removed</returns>
        public static string RemoveWhiteSpaces(this string text)
        {
            return Regex.Replace(text, PatternForWhiteSpace, string.Empty);
        }
    }
}
