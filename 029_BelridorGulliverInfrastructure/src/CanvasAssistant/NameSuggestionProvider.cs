/*
 * Keeps one shared table of area names, each with a weight and a source type, and turns it into a
 * sorted list of suggestions. Providers feed names into the table through AddNameSuggestions,
 * where a repeated name adds its weight to the stored one. After every change the table is
 * re-sorted into a list, highest weight first and then by name. FilterAreaNameSuggestions reads
 * only that sorted list. Reset keeps only the CSV-typed entries, and GetSelectedSuggestionType
 * reports where an entry came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.CanvasAssistant
{
    /// <summary>
    /// Responsible for providing list of suggestions to show to the user
    /// </summary>
    public sealed class NameSuggestionProvider
    {
        /// <summary>
        /// Max number of suggestions to show.
        /// </summary>
        const int maxFilteredSuggestions = 10;

        /// <summary>
        /// Lazy creates the single instance on first use of Instance, and its default mode runs the
        /// constructor only once even if threads race.
        /// </summary>
        private static readonly Lazy<NameSuggestionProvider> instance = new Lazy<NameSuggestionProvider>(() => new NameSuggestionProvider());
        public static NameSuggestionProvider Instance { get => instance.Value; }

        /// <summary>
        /// PDF file source to read names from.
        /// </summary>
        public string PdfSource { get; set; }

        /// <summary>
        /// List of name suggestions in reordered form.
        /// </summary>
        private List<string> nameSuggestions;

        /// <summary>
        /// UI display names with their suggestion data.
        /// </summary>
        /// <remarks>
        /// Use Dictionary so there are no duplicates, and the dictionary will able to combine
        /// weights when pdfs are combined. Using dictionary we have name count deduplication and weighted sorting.
        /// </remarks>
        private Dictionary<string, SuggestionData> nameDictionary = new Dictionary<string, SuggestionData>();
        private const string customSuggestionType = "Custom";

        /// <summary>
        /// Name suggestion provider to read Names from PDF. For UX, this class manages name history and modified name scenario.
        /// </summary>
        private NameSuggestionProvider()
        {
            // The instance starts out seeded from CSVNameDataProvider, so suggestions exist before
            // any PDF is added.
            AddNameSuggestions(new CSVNameDataProvider());
        }

        /// <summary>
        /// Reorders the suggestions by weights and names
        /// </summary>
        private void ReorderSuggestions()
        {
            // Equal weights fall back to the name's default string order, so the list comes out as
            // Office (3), Kitchen (1), Lobby (1).
            var sortedDictionary = from name in nameDictionary orderby name.Value.Weight descending ,name.Key select name;

            //Get reordered list of suggestion names
            nameSuggestions = (from name in sortedDictionary select name.Key).ToList();
        }

        /// <summary>
        ///  Add name data to the name suggestion list from given name data provider.
        /// </summary>
        /// <param name="dataProvider">NameDataProvider instance from which to add names to suggestion list.</param>
        /// <param name="obj">Object from which to read the names.</param>
        public void AddNameSuggestions(INameDataProvider dataProvider, object obj = null)
        {
            //Add names from the given provider to the exisiting name dictionary
            var names = dataProvider.GetNames(obj);
            if (names == null)
            {
                return;
            }
            foreach (var suggestion in names)
            {
                if (!nameDictionary.TryAdd(suggestion.Key, suggestion.Value))
                {
                    var weight = nameDictionary[suggestion.Key].Weight + suggestion.Value.Weight;
                    // SuggestionData is read-only, so a new instance replaces the entry and takes
                    // the incoming type; a stored CSV entry of weight 2 merged with a PDF entry of
                    // weight 1 becomes a PDF entry of weight 3.
                    nameDictionary[suggestion.Key] = new SuggestionData(weight, suggestion.Value.SuggestionType);
                }
            }

            //Reorder suggestion dictionary
            ReorderSuggestions();
        }

        /// <summary>
        /// (UX.3.1) Filter the names list to show based on user input.
        /// </summary>
        /// <param name="userInput">user input</param>
        /// <param name="existingNames">list of existing names to remove from suggestions, if any</param>
        /// <returns>filtered list of names</returns>
        public List<string> FilterAreaNameSuggestions(string userInput, List<string> existingNames = null)
        {
            List<string> filteredSuggestions = new List<string>();
            // Null, empty or blank input yields no suggestions rather than the whole list.
            if (string.IsNullOrWhiteSpace(userInput))
            {
                return new List<string>();
            }

            // Matching is a case-insensitive substring test on the trimmed input, so " off"
            // matches Office and Back Office, and the weight order of the sorted list is kept.
            if (nameSuggestions != null)
            {
                //Get matching names from original list
                filteredSuggestions.AddRange(nameSuggestions.Where(name => name.ToUpper().Contains(userInput.ToUpper().Trim())));
            }

            //Remove duplicates
            var namesToDisplay = filteredSuggestions.Distinct().ToList();

            //Remove existing user defined names
            if (existingNames == null)
            {
                existingNames = new List<string>();
            }
            // Existing names are removed only on an exact, case-sensitive match, so Office stays
            // in when the existing name is office.
            namesToDisplay.RemoveAll(existingNames.Contains);

            // At most ten names are returned, and because order is kept these are the
            // highest-weighted matches.
            if (namesToDisplay.Count >= maxFilteredSuggestions)
            {
                return namesToDisplay.Slice(0, maxFilteredSuggestions);
            }
            return namesToDisplay;
        }

        /// <summary>
        /// Get type of name selected from suggestions
        /// </summary>
        /// <param name="areaName">Area name</param>
        /// <param name="isCustomName">Is this a custom name?</param>
        /// <returns></returns>
        public string GetSelectedSuggestionType(string areaName, bool isCustomName)
        {
            // A non-custom name that is not in the table gives Unknown.
            if (!isCustomName)
            {
                return nameDictionary.GetValueOrDefault(areaName, new SuggestionData(0, SuggestionType.Unknown)).SuggestionType.ToString();
            }
            return customSuggestionType;
        }

        /// <summary>
        /// Reset name suggestion display.
        /// </summary>
        public void Reset()
        {
            //Remove PDFInformation
            nameDictionary = nameDictionary.Where(name => name.Value.SuggestionType == SuggestionType.CSV).ToDictionary(x => x.Key, x => x.Value);
            // Only entries whose type is CSV survive, so names last added by a PDF provider are
            // dropped, and rebuilding the list stops filtering from offering them.
            ReorderSuggestions();
        }
    }
}
