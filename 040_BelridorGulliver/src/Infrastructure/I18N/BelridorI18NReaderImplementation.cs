/*
 * Holds the lazily built reader instance and fills numbered placeholder tokens in localized text.
 * GetInstance creates one instance bound to this reader under a double-checked lock.
 * UnloadCachedData drops that instance, so the next call builds a new one with fresh resources.
 * ReplaceTokens scans text for tokens of the form $@NN|description@$ or $@NEWLINE@$. It checks
 * that the numbered indices match the supplied values exactly, then replaces the newline tokens
 * and each numbered token with its value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    public class BelridorI18NReaderImplementation : IBelridorI18NReader
    {
        /// <summary>
        /// True from the first GetInstance call until UnloadCachedData clears it.
        /// </summary>
        public bool IsI18NManagerCacheLoaded { get { return cachedInstance != null; } }

        private IBelridorI18NReaderInstance cachedInstance = null;
        private readonly object cacheLock = new object();

        /// <summary>
        /// Gets a new instance of the belridorI18NReader which is tied to the current resource manager cache
        /// </summary>
        /// <returns>a new instance of the singleton IBelridorI18NReaderInstance</returns>
        public IBelridorI18NReaderInstance GetInstance()
        {
            // The unlocked check keeps the common path free of the lock. The second check inside
            // the lock stops two racing threads from each building an instance.
            IBelridorI18NReaderInstance instance = cachedInstance;
            if (instance == null)
            {
                lock (cacheLock)
                {
                    if (cachedInstance == null)
                    {
                        // The instance receives this reader so it can call ReplaceTokens.
                        cachedInstance = new BelridorI18NReaderInstanceImplementation(this);
                    }
                    instance = cachedInstance;
                }
            }

            return instance;
        }
        
        public string ReplaceTokens(string stringWithTokens, params object[] tokenReplacementValues)
        {
            // set up basic variables
            if (stringWithTokens == null)
            {
                return null;
            }
            // information about the encountered tokens
            IDictionary<int, string> tokenReplacementKVPs = new Dictionary<int, string>();
            int tokenStartIndex = 0;

            // main loop -- loop until there are no more tokens
            do
            {
                // grab the start index of the token
                tokenStartIndex = stringWithTokens.IndexOf("$@", tokenStartIndex);

                // if this is a negative index, there are no more tokens
                if (tokenStartIndex < 0)
                {
                    break;
                }

                // get the end index of the token (tokens END in the traditional sense: end).  look for the ending bracket from just after the starting bracket forward
                int tokenEndIndex = stringWithTokens.IndexOf("@$", tokenStartIndex + 2);
                if (tokenEndIndex < 0)
                {
                    // Messages are formatted in en-US, LCID 1033, whatever the user's culture.
                    throw new BelridorException(string.Format(new CultureInfo(1033), "The current string '{0}' has unclosed tokens.  All tokens beginning with $@ must end with an @$.", stringWithTokens), null, ApplicationLayer.Unknown);
                }

                tokenEndIndex += 2;  // step over the @$ -- cannot just search for $ b/c this is the same character that the token markers use

                // grab the token.  start at the token start index and take the substring of the length of the token (hence, subtract the start index)
                string token = stringWithTokens.Substring(tokenStartIndex, tokenEndIndex - tokenStartIndex);

                // newline token
                if (token.ToUpper(CultureInfo.InvariantCulture) == "$@NEWLINE@$")
                {
                    // A bare newline token is only stepped over during the scan. It is replaced
                    // after validation and takes no value.
                    tokenStartIndex = tokenEndIndex;
                    continue;
                }

                // token parameters
                if (Regex.IsMatch(token, @"\$\@[0-9][0-9]\|newline\@\$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
                {
                    // Rejects a numbered newline such as $@01|NEWLINE@$, matched in any letter
                    // case.
                    throw new BelridorException(string.Format(new CultureInfo(1033), "The current string '{0}' has a newline token with an index {1}'.  Newline tokens must not have indices.", stringWithTokens, token), null, ApplicationLayer.Unknown);
                }

                int index;
                // A numbered token needs a two-digit index at characters 2-3 and a pipe at
                // character 4; for example, $@01|NAME@$ gives index 1.
                if (token.Substring(4, 1) != "|" || !int.TryParse(token.Substring(2, 2), out index))
                {
                    throw new BelridorException(string.Format(new CultureInfo(1033), "The current string '{0}' has a malformed token '{1}'.  All non-newline tokens must include a numerical index.", stringWithTokens, token), null, ApplicationLayer.Unknown);
                }

                // Drops the five leading characters and the two closing ones. For $@01|NAME@$ (11
                // characters) this takes 4 characters from position 5, giving 'NAME'.
                string tokenDescription = token.Substring(5, token.Length - 7);

                // now we know that we have a valid token.  Search through the existing tokens.  If we have 1 other of the same description, make sure the indexes are the same
                // if we have an equal numerical index to a different token, make sure it has the same description
                foreach (int idx in tokenReplacementKVPs.Keys)
                {
                    if (idx != index)
                    {
                        if (tokenReplacementKVPs.Contains(new KeyValuePair<int, string>(idx, "$@" + idx.ToString("0#") + "|" + tokenDescription + "@$")))
                        {
                            throw new BelridorException(string.Format(new CultureInfo(1033), "The current string '{0}' contains one token with the two different indices ('{1}', '{2}').  All tokens with the same description must be identical.", stringWithTokens, tokenReplacementKVPs[idx], token), null, ApplicationLayer.Unknown);
                        }
                    }
                }


                // Indices are zero-based positions in the value array, so with two values only 00
                // and 01 pass.
                if (index >= tokenReplacementValues.Length)
                {
                    throw new BelridorException(string.Format(new CultureInfo(1033), "The current string '{0}' has an index {1} that is outside the range of the replacement value array.", stringWithTokens, index, tokenReplacementValues.Length - 1), null, ApplicationLayer.Unknown);
                }
                
                // make sure there aren't two different tokens for the same index
                if (!tokenReplacementKVPs.Keys.Contains(index))
                {
                    // The same token may appear several times. A repeat with the same index must
                    // match the first text ignoring case, and every occurrence is filled by the
                    // one value.
                    tokenReplacementKVPs.Add(index, token);
                }
                else if (tokenReplacementKVPs[index].ToUpper(CultureInfo.InvariantCulture) != token.ToUpper(CultureInfo.InvariantCulture))
                {
                    throw new BelridorException(string.Format(new CultureInfo(1033), "The current string '{0}' two different tokens ('{1}', '{2}') with the same index.  All tokens with the same index must be identical.", stringWithTokens, tokenReplacementKVPs[index], token), null, ApplicationLayer.Unknown);
                }

                tokenStartIndex = tokenEndIndex;
            } while (tokenStartIndex >= 0);


            // Every value must be used: the count of distinct indices must equal the count of
            // values.
            if (tokenReplacementKVPs.Count != tokenReplacementValues.Length)
            {
                throw new BelridorException(string.Format(new CultureInfo(1033), "The current string '{0}' requires {1} token(s), but {2} was/were specified.", stringWithTokens, tokenReplacementKVPs.Count, tokenReplacementValues.Length), null, ApplicationLayer.Unknown);
            }

            if (tokenReplacementKVPs.Count > 0 && !tokenReplacementKVPs.Keys.Contains(0))
            {
                throw new BelridorException(string.Format(new CultureInfo(1033), "The current string '{0}' has tokens, but none have index zero.", stringWithTokens), null, ApplicationLayer.Unknown);
            }
            string retString = stringWithTokens;

            // Newline tokens in any letter case become the platform line break before the numbered
            // tokens are filled.
            retString = Regex.Replace(retString, Regex.Escape("$@NEWLINE@$"), System.Environment.NewLine, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            foreach (KeyValuePair<int, string> kvp in tokenReplacementKVPs)
            {
                // For example, 'Moved $@00|QTY@$ to $@01|BIN@$' with values 3 and 'B7' becomes
                // 'Moved 3 to B7'. Each value is turned into text by its own ToString; a null
                // value gives empty text.
                string value = (tokenReplacementValues[kvp.Key] ?? string.Empty).ToString();
                // because we are executing a regular expression, we must put double $ to reference a single dollar along side $1 references
                value = value.Replace("$", "$$");
                // The token text is escaped so it matches literally, and every occurrence is
                // replaced in any letter case.
                retString = Regex.Replace(retString, Regex.Escape(kvp.Value), value, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }

            return retString;
        }
        
        /// <summary>
        /// Only drops the reference, under the lock. The next GetInstance builds a new instance,
        /// and with it a new resource manager that reloads files on demand.
        /// </summary>
        internal void UnloadCachedData()
        {
            lock (cacheLock)
            {
                cachedInstance = null;
            }
        }
    }
}
