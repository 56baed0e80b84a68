/*
 * Reads the text of a loaded PDF document and splits it into lines. The lines that pass
 * IsNameValid become title-cased area names typed PDF, each weighted 1 per distinct source line.
 * GetNames builds that weighted table for INameDataProvider callers, while GetNameCount only
 * counts the valid lines. Both methods log any exception, and they return null or zero instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CanvasAssistant
{
    /// <summary>
    /// This class is responsible for reading area name suggestions
    /// from the text of a PDF document.
    /// </summary>
    [BelridorLogging]
    public partial class PDFNameDataProvider : INameDataProvider
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Default weightage given to suggestions from PDF names.
        /// </summary>
        const uint PDFWeight = 1;

        /// <summary>
        /// Max characters in the name recognised for suggestion
        /// </summary>
        const int maxChars = 30;

        /// <summary>
        /// Delimiters for spliting text from PDF
        /// </summary>
        readonly string[] delimiters = { "\r\n", "\r", "\n" };

        /// <summary>
        /// Read names from the given PDF source.
        /// </summary>
        /// <param name="obj">obj to read names from</param>
        /// <returns>names with their suggestion data, or null if the PDF could not be read</returns>
        public Dictionary<string, SuggestionData> GetNames(object obj = null)
        {
            // This stays null when obj is not an ABCPDFDoc, so callers get null both for a wrong
            // argument and for a read failure.
            Dictionary<string, SuggestionData> results = null;
            try
            {
                ABCPDFDoc doc = obj as ABCPDFDoc;
                if (doc != null)
                {
                    results = new Dictionary<string, SuggestionData>();

                    //Read text from PDF. UnMapped is used to avoid getting overlapping texts, which would give duplicates
                    var page = doc.GetText(ABCPDFConstants.TextType.UnMapped, false);
                    // Each line break ends one entry and entries are trimmed; "\r\n" is listed
                    // first so Split treats a Windows line break as one separator, not two with an
                    // empty entry between.
                    var suggestions = page.Split(delimiters, StringSplitOptions.TrimEntries);
                    // Exact duplicate lines collapse here, so a label printed ten times still
                    // counts once.
                    var uniqueSuggestions = new HashSet<string>(suggestions.Where(name => IsNameValid(name)));
                    foreach (var line in uniqueSuggestions)
                    {
                        var textInfo = Thread.CurrentThread.CurrentCulture.TextInfo;
                        // Lowering first makes ToTitleCase recapitalise every word, so OFFICE,
                        // office and Office all become Office; the result depends on the current
                        // thread's culture.
                        var title = textInfo.ToTitleCase(line.ToLower()).Trim();
                        SuggestionData suggestionData = new SuggestionData(PDFWeight, SuggestionType.PDF);
                        // Case variants that passed the HashSet as separate lines meet here, so
                        // OFFICE and office give Office with weight 2.
                        if (!results.TryAdd(title, suggestionData))
                        {
                            var weight = results[title].Weight + PDFWeight;
                            results[title] = new SuggestionData(weight, SuggestionType.PDF);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // Any failure, including one from GetText, throws away the partial results.
                Log.LogError(e, "File could not be read {ErrorMessage}", e.Message);
                results = null;
            }
            return results;

        }
        public int GetNameCount(object obj = null)
        {
            int nameCount = 0;
            try
            {
                ABCPDFDoc doc = obj as ABCPDFDoc;
                if (doc != null)
                {
                    var page = doc.GetText(ABCPDFConstants.TextType.UnMapped, false);
                    var suggestions = page.Split(delimiters, StringSplitOptions.TrimEntries);
                    // Unlike GetNames, this counts a repeated line each time it appears, so the
                    // count can exceed the number of names GetNames returns.
                    nameCount = suggestions.Count(name => IsNameValid(name));
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "File could not be read, 0 suggestions found {ErrorMessage}", e.Message);
            }
            return nameCount;
        }
    }
}
