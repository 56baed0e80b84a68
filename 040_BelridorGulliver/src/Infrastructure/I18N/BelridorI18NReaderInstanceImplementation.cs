/*
 * Looks up localized text by string key through its own resource manager and shapes it for display
 * or for exception messages. Every lookup ends in GetStringForTokenCount. That method reads the
 * text for the given or current UI culture and handles a missing key by throwing or by logging and
 * building a placeholder. It then applies the test-mode marker and swaps in line breaks. Overloads
 * that take values pass the text on to the owning reader's ReplaceTokens, and the exception
 * overloads may prefix the key in brackets. The resource manager is created once from the
 * configured folder and released by Dispose.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    [BelridorLogging]
    public class BelridorI18NReaderInstanceImplementation : IBelridorI18NReaderInstance, IDisposable
    {
        /// <summary>
        /// The owning reader, kept so this instance can call ReplaceTokens.
        /// </summary>
        private readonly BelridorI18NReaderImplementation belridorI18NReaderManager;
        private readonly BelridorInternalResourceManager resourceManager;

        public BelridorI18NReaderInstanceImplementation(BelridorI18NReaderImplementation belridorI18NReaderManager)
        {
            this.belridorI18NReaderManager = belridorI18NReaderManager;
            // The folder path is read once here. A later change to the configured path takes
            // effect only after the cached instance is dropped and rebuilt.
            resourceManager = new BelridorInternalResourceManager(I18NConfiguration.ResourceFolderPath);
        }

        /// <summary>
        /// Returns the string for the particular key in the underlying resx file.  If the key does not exist,
        /// we will return a string saying that the key is missing.  Appends the string key signature to the beginning
        /// of the returned string.
        ///</summary>
        /// <remarks>
        /// See <see cref="GetString(I18NStringKey, CultureInfo)"/> with the CultureInfo
        /// set to User Interface level.
        /// </remarks>
        /// <param name="stringKey"></param>
        /// <returns>the specified resx string</returns>
        public string GetExceptionString(I18NStringKey stringKey)
        {
            return GetExceptionString(stringKey, true);
        }

        /// <summary>
        /// Returns the exception string for the given string key, along with information on tokens.  Additionally,
        /// can instruct the caller to append the string key or not.
        /// </summary>
        /// <param name="stringKey">the unique identifier for this exception</param>
        /// <param name="appendStringKey">whether or not to append the string key signature to the beginning of the returned string</param> 
        /// <param name="locale">the locale to retrieve</param>
        /// <param name="tokenReplacementValues">the replacement values for any tokens embedded in this exception</param>
        /// <returns>the exception string</returns>
        public string GetExceptionString(I18NStringKey stringKey, bool appendStringKey, CultureInfo locale, params object[] tokenReplacementValues)
        {
            // Null values skip token replacement. An ordinary params call with no values passes an
            // empty array instead, so it still goes through ReplaceTokens and fails if the text
            // holds numbered tokens.
            if (tokenReplacementValues == null)
            {
                if (appendStringKey)
                {
                    return AppendStringKey(GetString(stringKey, locale), stringKey);
                }
                return GetString(stringKey, locale);
            }
            else
            {
                if (appendStringKey)
                {
                    return AppendStringKey(GetString(stringKey, locale, tokenReplacementValues), stringKey);
                }
                return GetString(stringKey, locale, tokenReplacementValues);
            }
        }

        /// <summary>
        /// Returns the exception string for the given string key, along with information on tokens.  Additionally,
        /// can instruct the caller to append the string key or not.
        /// </summary>
        /// <param name="stringKey">the unique identifier for this exception</param>
        /// <param name="appendStringKey">whether or not to append the string key signature to the beginning of the returned string</param> 
        /// <param name="tokenReplacementValues">the replacement values for any tokens embedded in this exception</param>
        /// <returns>the exception string</returns>
        public string GetExceptionString(I18NStringKey stringKey, bool appendStringKey, params object[] tokenReplacementValues)
        {
            // A null culture becomes the current UI culture in GetStringForTokenCount.
            return GetExceptionString(stringKey, appendStringKey, null, tokenReplacementValues);
        }

        /// <summary>
        /// Unlike the other exception overloads, this one never prefixes the key.
        /// </summary>
        public string GetExceptionString(I18NStringKey stringKey, CultureInfo locale)
        {
            return GetString(stringKey, locale);
        }

        public string GetExceptionString(I18NStringKey stringKey, Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionSeverity severity)
        {
            // Every severity except BusinessRule gets the key prefix, so business-rule messages
            // show only their text.
            return GetExceptionString(stringKey, (severity != Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionSeverity.BusinessRule));
        }

        public string GetExceptionString(I18NStringKey stringKey, Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionSeverity severity, params object[] tokenReplacementValues)
        {
            return GetExceptionString(stringKey, (severity != Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionSeverity.BusinessRule), tokenReplacementValues);
        }
        
        /// <summary>
        /// Returns the exception string for the given string key, along with information on tokens.  Appends the string key signature to the beginning
        /// of the returned string.
        /// </summary>
        /// <param name="stringKey">the unique identifier for this exception</param>
        /// <param name="tokenReplacementValues">the replacement values for any tokens embedded in this exception</param>
        /// <returns>the exception string</returns>
        public string GetExceptionString(I18NStringKey stringKey, params object[] tokenReplacementValues)
        {
            return GetExceptionString(stringKey, true, tokenReplacementValues);
        }

        public string GetNameAttribute(Type type)
        {
            // Passes the type's namespace-qualified name from ToString as the second argument of
            // the attribute lookup.
            return I18NInformationAttributeBase.GetI18NString<I18NNameAttribute>(type, type.ToString());
        }

        /// <summary>
        /// Retrieves the string resource at the specified culture and I18N string key
        /// </summary>
        /// <param name="stringKey">the string key to retrieve</param>
        /// <param name="locale">the culture to retrieve the string from</param>
        /// <remarks>
        /// Passing an unsupported culture will cause the BelridorI18NResourceManager to use the 
        /// en-US culture info instead.
        /// </remarks>
        /// <returns></returns>
        public string GetString(I18NStringKey stringKey, CultureInfo locale = null)
        {
            return GetStringForTokenCount(stringKey, locale, 0);
        }

        private string GetStringForTokenCount(I18NStringKey stringKey, CultureInfo locale, int placeholderTokenCount)
        {
            // A null key throws with '(null)' as its key text.
            if (stringKey == null)
            {
                throw new InvalidStringKeyException("(null)");
            }

			// A culture without its own file falls back through the resource manager's file
			// search, which ends at en-US.
			string value = resourceManager.GetString(stringKey.Key, locale ?? I18NConfiguration.CurrentUICulture);

            if (value == null)
            {
                // With this configuration flag set, a missing key throws; otherwise the key is
                // logged and replaced by a placeholder.
                if (GulliverCoreConfiguration.Instance.CrashOnMissingI18NStringKeys)
                {
                    throw new InvalidStringKeyException(stringKey.Key);
                }
                
                Log.LogError("Missing string key: {Key}", stringKey.Key);
                // The placeholder holds one token per expected value, so the count check in
                // ReplaceTokens still passes. For key K and two values it is
                // {[missing]K[$@00|TOKEN00@$][$@01|TOKEN01@$]}, which becomes {[missing]K[a][b]}
                // with the values a and b.
                value = BuildMissingStringPlaceholder(stringKey.Key, placeholderTokenCount);
            }

            if (GulliverCoreConfiguration.Instance.IsI18NFeatureBeingTested)
            {
                // Wraps the text in X markers, so 'Save' becomes 'XSaveX'. This happens before
                // line breaks are swapped in and before tokens are filled.
                value = string.Format(CultureInfo.InvariantCulture, "X{0}X", value);
            }

            // Because line breaks are swapped in here, plain GetString calls also get real line
            // breaks, not only the calls routed through ReplaceTokens.
            return ReplaceNewLineToken(value);
        }

        /// <summary>
        /// Retrieves the string resource at the specified culture and I18N string key, replacing any tokens with the 
        /// specified values.  The ith token value provided will replace the token with the ith index in the string resource.
        /// All indices between 0 and n-1 must be found.  If there is a different token with an index already found, the two tokens
        /// must be identical.
        /// 
        /// <remarks>
        /// Passing an unsupported culture will cause the BelridorI18NReaderManager to use the 
        /// en-US culture info instead.
        /// </remarks>
        /// </summary>
        /// <param name="stringKey"></param>
        /// <param name="locale"></param>
        /// <param name="tokenReplacementValues"></param>
        /// <returns></returns>
        public string GetString(I18NStringKey stringKey, CultureInfo locale, params object[] tokenReplacementValues)
        {
            // The value count sizes the placeholder for a missing key; null values count as zero.
            string retString = GetStringForTokenCount(
                stringKey, locale, tokenReplacementValues?.Length ?? 0);

            // ReplaceTokens requires the text to hold exactly one distinct numbered token per
            // value.
            return belridorI18NReaderManager.ReplaceTokens(retString, tokenReplacementValues);
        }

        /// <summary>
        /// Retrieves the string resource from the current culture that is designated for the User Interface and I18N string key, replacing any tokens with the 
        /// specified values.  The ith token value provided will replace the token with the ith index in the string resource.
        /// All indicies between 0 and n-1 must be found.  If there is a different token with an index already found, the two tokens
        /// must be identical.
        /// </summary>
        /// <param name="stringKey"></param>
        /// <param name="tokenReplacementValues"></param>
        /// <returns></returns>
        public string GetString(I18NStringKey stringKey, params object[] tokenReplacementValues)
        {
            // Naming the argument sends null to the culture parameter of the three-argument
            // overload, which then uses the current UI culture.
            return GetString(stringKey, locale: null, tokenReplacementValues);
        }


        #region IDisposable Support
        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the resource manager and the resource sets it has cached.
                resourceManager.Dispose();
            }
        }
        #endregion

        private string AppendStringKey(string stringForAppend, I18NStringKey stringKey)
        {
            // For example, key E1 with the text 'Failed' gives '[E1] : Failed'.
            return "[" + stringKey.Key + "] : " + stringForAppend;
        }

        private static string BuildMissingStringPlaceholder(string stringKey, int tokenCount)
        {
            // The second Select reuses the two-digit text, so the TOKEN name carries the padded
            // index as well.
            return "{[missing]" + stringKey
                + string.Concat(Enumerable.Range(0, tokenCount)
                    .Select(index => index.ToString("0#", CultureInfo.InvariantCulture))
                    .Select(index => $"[$@{index}|TOKEN{index}@$]")) + "}";
        }

        private string ReplaceNewLineToken(string stringValue)
        {
            return Regex.Replace(stringValue, Regex.Escape("$@NEWLINE@$"), Environment.NewLine, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        // Intentionally not making this a LoggingMixin.LoggingExt.<TCategoryName>Log extension due to how this is already wired up
        // and allocations on each request
        private static ILogger<BelridorI18NReaderInstanceImplementation> Log => BelridorLogging<BelridorI18NReaderInstanceImplementation>.Log;
    }
}
