/*
 * Reads an embedded CSV resource of area names and turns each row into a weighted suggestion,
 * keyed by a cleaned, title-cased name. The weight is the row's third column scaled so that Total
 * maps to Weight. The header line is skipped, and when a name repeats the first row wins. Any
 * error is logged, and the names read before it are still returned. GetNameCount returns the count
 * from the last complete read, so GetNames has to run first.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.Infrastructure.CanvasAssistant
{
    /// <summary>
    /// Loads the name data from the pre-set csv file containing the names.
    /// </summary>
    [BelridorLogging]
    public class CSVNameDataProvider : INameDataProvider
    {
        /// <summary>
        /// Relative weight to use from CSV.
        /// <seealso cref="Total"/>
        /// </summary>
        private const uint Weight = 1000;

        /// <summary>
        /// Max total value in CSV.
        /// <seealso cref="Weight"/>
        /// </summary>
        private const uint Total = 11391;

        /// <summary>
        /// A manifest resource name, not a disk path. If it does not match,
        /// GetManifestResourceStream returns null. The StreamReader constructor then throws, the
        /// general catch logs it, and the result is an empty dictionary.
        /// </summary>
        private readonly string CSVFilePath = "Belridor.Gulliver.Infrastructure.CanvasAssistant.CommonlyUsedAreaNames.csv";

        /// <summary>
        /// Set only after a complete read. It stays 0 before the first call and keeps its previous
        /// value when a read fails.
        /// </summary>
        private int suggestionNameCount;

        public CSVNameDataProvider()
        {
        }

        private static ILogger<CSVNameDataProvider> Log => BelridorLogging<CSVNameDataProvider>.Log;

        public Dictionary<string, SuggestionData> GetNames(object obj = null)
        {
            var currentNames = new Dictionary<string, SuggestionData>();

            try
            {
                using (var reader =
                       new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(CSVFilePath)))
                {
                    // Discards the header line.
                    reader.ReadLine();
                    while (!reader.EndOfStream)
                    {
                        var line = reader.ReadLine();
                        // A plain split on commas. Field 1 holds the name and field 2 the value. A
                        // row with fewer than three fields throws, which ends the read at that
                        // row, logs the error and keeps the names gathered so far. Before it is
                        // used as a key, the name loses every character that is neither a word
                        // character nor whitespace, and is then lowercased, title-cased and
                        // trimmed.
                        var names = line.Split(',');

                        // For example, a value of 2278.2 gives 2278.2 / 11391 * 1000 = 200. A
                        // value equal to Total gives 1000. Convert.ToUInt32 rounds to the nearest
                        // integer, and a negative value throws OverflowException.
                        SuggestionData temp = new SuggestionData(
                            Convert.ToUInt32(Convert.ToDouble(names[2]) / Total * Weight),
                            SuggestionType.CSV);

                        // Remove punctuations.
                        names[1] = Regex.Replace(names[1], @"[^\w\s]", string.Empty);

                        //convert names to title case and add them to a dictionary.
                        currentNames.TryAdd(Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(names[1].ToLower()).Trim(), temp);
                    }
                    // Stores the number of distinct names, which can be lower than the number of
                    // rows, because TryAdd skips duplicates.
                    suggestionNameCount = currentNames.Count;
                }

            }
            catch (FileNotFoundException e)
            {
                // Logged, and the method still returns the dictionary, possibly empty.
                Log.LogError(e, ".csv file could not be found {ErrorMessage}", e.Message);
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "File could not be read {ErrorMessage}", exception.Message);
            }

            //return the dictionary.
            return currentNames;
        }

        /// <summary>
        /// Exact name count, it is being used instead of dictionary.Count() for better performance.
        /// </summary>
        /// <returns>
        /// Returns an int count value of all the names in the CSV file.
        /// </returns>
        public int GetNameCount(object obj = null)
        {
            // Returns the stored count without reading the resource, so it is 0 until GetNames has
            // completed a read.
            return this.suggestionNameCount;
        }
    }
}
