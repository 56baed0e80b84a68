/*
 * Reduces a reply address to a lookup pattern. Numeric path segments become "#U32", "@"-prefixed
 * segments become "#STRID", a trailing "/commandprocessor" is dropped, and any "?where=" clause
 * collapses to "#QS". Malformed addresses and malformed clauses throw ArgumentException instead of
 * returning a pattern.
 */
using System;
using System.Text.RegularExpressions;

namespace Belridor.Services.Core.LAPFramework
{
    public static class ResponseTokenizer
    {
        const string QueryStringStart = "?where=";
        const string TokenStringIdentifier = "#STRID";
        const string TokenUint32 = "#U32";
        const string TokenQueryString = "#QS";
        /// <summary>
        /// Requires a leading slash and a last character other than a slash, so "/" alone or
        /// "/zone/" is rejected.
        /// </summary>
        const string ValidUrlRegex = @"^\/.*[^\/]$";
        /// <summary>
        /// The trailing lookahead is optional, so any digit run right after a slash is replaced
        /// whether or not a slash follows it; "/zone/12" becomes "/zone/#U32".
        /// </summary>
        const string TokenIntegerIdentifierPrefixRegex = @"(?<=\/)\d+(?=\/)?";
        const string TokenStringIdentifierPrefixRegex = @"(?<=\/)@.*?(?=\/)";
        const string CommandProcessorSuffixRegex = @"/commandprocessor$";

        internal static string Tokenize(string rawUrl)
        {
            // Splitting on the literal "?where=" yields one part when there is no clause, two
            // parts for one clause, and more when the clause repeats. For example,
            // "/zone/5?where=a" gives "/zone/#U32#QS".
            var splits = rawUrl.Split(new string[] { QueryStringStart }, StringSplitOptions.None);
            if (splits.Length > 2)
            {
                throw new ArgumentException(string.Format("The url was malformed. Only one \"where\" clause is allowed. URL : {0}", rawUrl));
            }

            var result = ParseUrl(splits[0]);

            if (splits.Length == 2)
            {
                result += ParseQueryString(splits[1]);
            }

            return result;
        }


        static string ParseUrl(string rawUrl)
        {
            /* Ensure that the URL is in format "/blah/123" - starts with "/" but does not end in "/" */
            if (!Regex.IsMatch(rawUrl, ValidUrlRegex))
            {
                throw new ArgumentException(string.Format("The url was malformed. URL : {0}", rawUrl));
            }

            /*
             * If the url regular expression can be found after "/" replace it with the appropriate tokens.
             */

            /* Replace unsigned integer Identifiers in URL. I.e "/zone/123/" => "/zone/#U32/" */
            rawUrl = Regex.Replace(rawUrl, TokenIntegerIdentifierPrefixRegex, TokenUint32);

            /* Replace String Identifier in URL. I.e "/zone/@123/" => "/zone/#STRID/" */
            rawUrl = Regex.Replace(rawUrl, TokenStringIdentifierPrefixRegex, TokenStringIdentifier);

            /* Remove "commandprocessor" - "/blah/commandprocessor => /blah" */
            return Regex.Replace(rawUrl, CommandProcessorSuffixRegex, string.Empty);
        }

        static string ParseQueryString(string rawQuery)
        {
            /* Empty query clause is invalid */
            if (rawQuery.Length == 0)
            {
                throw new ArgumentException(string.Format("No query details provided!. Query : {0}", rawQuery));
            }

            /* Trailing OR clause is invalid */
            if (rawQuery.EndsWith("||"))
            {
                throw new ArgumentException(string.Format("Query may not end in ||. Query : {0}", rawQuery));
            }

            /* Do not need query details from the parser. Just append a "#QS" token so that correct parser is identified  */
            return TokenQueryString;
        }
    }
}
