/*
 * Provides one shared spell checker. Its Hunspell word list is built from the affix and dictionary
 * resources embedded for the current culture's two-letter language code. The list is then extended
 * with a comma-separated word file from the read-only application folder and with the ignored
 * words of an optional ICustomWordDictionary. SpelledCorrectly, GetAllSpellingErrors and
 * GetSuggestions treat every word as correct and offer no suggestions when the word list could not
 * be built. Controls registered in a static list are asked to refresh whenever AddToDictionary
 * adds a word. SetCustomWordDictionary must run before the first Instance access for its words to
 * be loaded.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using WeCantSpell.Hunspell;

namespace Belridor.Gulliver.Infrastructure
{
    /// The SpellChecker is a singleton class with a private instance that is initialized only once
    /// when any other code has it's first reference to an instance of the SpellChecker.
    /// The instance initializer loads the dictionary based on System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName
    /// It then loads the custom dictionary via customWordDictionary. If customWordDictionary has not be initialize in the consumer's project,
    /// the dictionary info will not be loaded from custom dictionary. The data in the custom dictionary are words that are to be ignored for spell check.
    /// (These are native speak words that are meant to be used in our local settings and the default dictionary don't have it.) 
    /// The custom dictionary defines words which are used locally which are not specified withn jn the Hunspell dictionary to ensure that 
    /// these words are not highlighed during spell check runs.
    /// Spell check-able controls register themselves with RegisterSpellCheckable and are refreshed whenever a word
    /// is added to the dictionary. If a control needs to be removed, it must call UnregisterSpellCheckable.

    [BelridorLogging]
    public class SpellChecker : ISpellCheckable, INotifyPropertyChanged
    {
        /// <summary>
        /// Only the first record of the custom word file is read, so its words are split on this
        /// character and may be quoted; for example the line foo,"bar,baz" yields the two words foo
        /// and bar,baz.
        /// </summary>
        private const char CustomDictionaryDelimiter = ',';
        /// <summary>
        /// Upper bound on how many suggestions GetAllSuggestions yields for one word.
        /// </summary>
        private static readonly int MaxSuggestionCount = 5;
        /// <summary>
        /// Static and shared by every instance; registering the same control twice stores it twice,
        /// so it is refreshed twice and needs two unregister calls to be gone.
        /// </summary>
        private static List<ISpellCheckable> spellCheckables = new();
        /// <summary>
        /// Prefix of the embedded resource names; the language code and the .aff or .dic extension
        /// are appended to it.
        /// </summary>
        private const string currentNameSpace = "Belridor.Gulliver.Infrastructure.SpellCheckResources.";
        private readonly WordList hunspell;
        /// <summary>
        /// Read on every use, so the language in effect when the instance is built decides which
        /// resources and word file are loaded; changing the culture later does not reload anything.
        /// </summary>
        private static string language => CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        private static ICustomWordDictionary customWordDictionary;
        private static SpellChecker instance;

        public static SpellChecker Instance
        {
            get
            {
                // The first access runs the constructor, so all resource and file loading happens
                // on that call.
                if (instance == null) { instance = new SpellChecker(); }
                return instance;
            }
        }
        private SpellChecker()
        {
            // Any exception is only logged. If it happens before the word list exists, hunspell
            // stays null and every later check reports words as correct. If it happens in
            // LoadCustomDictionary, the list exists but the custom dictionary's ignored words are
            // never added, because that step comes after.
            try
            {
                string affixFile = currentNameSpace + language + ".aff";
                using Stream affixStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(affixFile);
                string dictionaryFile = currentNameSpace + language + ".dic";
                using Stream dictionaryStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(dictionaryFile);

                hunspell = WordList.CreateFromStreams(dictionaryStream,affixStream);

                LoadCustomDictionary();
                // Skipped when SetCustomWordDictionary has not been called; the words join the
                // same list as those from the word file.
                customWordDictionary?.IgnoredWordsList.ForEach(AddToHunSpell);

            }
            catch(Exception ex)
            {
                Log.LogWarning(ex, "Exception occurred while creating spellchecker instance");
            }
        }

        // Initialize CustomWordDictionary so that the spell check-able controls learn custom words.
        public static void SetCustomWordDictionary(ICustomWordDictionary customWordDictionary)
        {
            // Only affects a later-built instance, plus later AddToDictionary calls, which store
            // new words in it.
            SpellChecker.customWordDictionary = customWordDictionary;
        }

        // This method must be called by the consumer of the API to register spell check 
        // controls, such as a plain textbox or a rich textbox.
        public static void RegisterSpellCheckable(ISpellCheckable spellCheckable)
        {
            spellCheckables.Add(spellCheckable);
        }

        // This method must be called by the consumer of the API to un-register spell check 
        // controls, such as a plain textbox or a rich textbox.
        public static void UnregisterSpellCheckable(ISpellCheckable spellCheckable)
        {
            spellCheckables.Remove(spellCheckable);
        }

        public static bool ContainsSpellchecker(ISpellCheckable spellchecker)
        {
            return spellCheckables.Contains(spellchecker);
        }

        /// <summary>
        /// Returns an empty list when the word list could not be built.
        /// </summary>
        public List<string> GetSuggestions(string textToBeSpellChecked)
        {
            var suggestions = new List<string>();
            if(hunspell != null)
            {
                suggestions = hunspell.Suggest(textToBeSpellChecked).ToList();
            }
            return suggestions;
        }

        /// <summary>
        /// Returns true when the word list could not be built, so nothing gets flagged in that
        /// case.
        /// </summary>
        public bool SpelledCorrectly(string textToBeSpellChecked)
        {
            var spelledCorrectly = true;
            if (hunspell != null)
            {
                spelledCorrectly = hunspell.Check(textToBeSpellChecked);
            }
            return spelledCorrectly;
        }

        /// Used to free all the resources, which would include the 
        /// singleton instance of the SpellChecker class.
        public static void Dispose()
        {
            // After this the next Instance access rebuilds the word list from the resources.
            // Controls must register again, and SetCustomWordDictionary must be called again, or
            // its words are not reloaded.
            spellCheckables.Clear();
            customWordDictionary = null;
            instance = null;
        }

        private void LoadCustomDictionary()
        {
            // The file name is the language code followed by _telneria_cust.txt; a missing or
            // unreadable file throws, and the constructor catches it.
            using var customDictionaryParser = new TextFieldParser(Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, language + "_telneria_cust.txt"));
            customDictionaryParser.HasFieldsEnclosedInQuotes = true;
            customDictionaryParser.SetDelimiters(CustomDictionaryDelimiter.ToString());
            // ReadFields returns null at end of file, so an empty word file adds nothing.
            var fields = customDictionaryParser.ReadFields();

            if (fields == null) return;

            fields.ForEach(AddToHunSpell);
        }

        private static void RefreshAllSpellcheckers()
        {
            // Runs UpdateSpellCheckable on each registered control so that text already shown is
            // checked again against the enlarged word list.
            spellCheckables.ForEach(spellchecker =>
            {
                spellchecker.UpdateSpellCheckable();
            });
        }

        private void AddToHunSpell(string textToBeAdded)
        {
            // When Add reports that the word was not added, the lowercase form is added instead;
            // nothing happens when the word list is null.
            if (hunspell != null && !hunspell.Add(textToBeAdded))
            {
                hunspell.Add(textToBeAdded.ToLower());
            }
        }

        public IEnumerable<KeyValuePair<int, string>> GetAllSpellingErrors(string text)
        {
            IEnumerable<KeyValuePair<int, string>> spellingError = new List<KeyValuePair<int, string>>();
            if (!string.IsNullOrEmpty(text))
            {
                // Where is deferred, so the check runs each time the result is enumerated; a pair
                // is kept when its Value fails SpelledCorrectly. Null or empty text gives an empty
                // sequence.
                spellingError = text.GetPositionAndWordPairsFromSentence().Where(indexWordPair => !SpelledCorrectly(indexWordPair.Value));
            }
            return spellingError;
        }

        public IEnumerable<string> GetAllSuggestions(string word, object tagValue)
        {
            var suggestionBuilder = new StringBuilder(word);
            suggestionBuilder.Remove(word.IndexOf(word), word.Length);
            var wordCount = 0;

            var suggestions = GetSuggestions(word);

            foreach (var subString in suggestions)
            {
                // Suggestions are yielded lazily and stop at MaxSuggestionCount; with eight
                // suggestions only the first five come out.
                if (wordCount == MaxSuggestionCount) { break; }

                suggestionBuilder.Insert(0, subString);
                wordCount++;
                yield return subString;

                suggestionBuilder.Remove(0, subString.Length);
            }
        }

        /// <summary>
        /// This is the API that can be called externally, by clients who do not have direct control to 
        /// create custom dictionary and invoke the AddCustomDictionary. Example-- In SBS client, the spell 
        /// checker is initialized during startup before the login. So the custom dictionary will not be initialized, but
        /// BELRIDOR user as per the SBS ACL rules should be able to invoke this API from SBS startup form directly or indirectly 
        /// and thus the spell checker should not flag the invoker's input as misspell.
        /// 
        /// This will not calling AddToDictionary or LoadCustomDictionary again, because it is used externally. 
        /// This will only add the AddCustomDictionary to durrent spell check instance.
        /// </summary>
        /// <param name="textToBeAdded"></param>

        public void AddToDictionary(string textToBeAdded)
        {
            // Order: the word is stored in the custom dictionary when one is set, then added to
            // the word list, then this instance raises its change, and finally every registered
            // control refreshes.
            customWordDictionary?.AddIgnoredWords(textToBeAdded);
            AddToHunSpell(textToBeAdded);
            UpdateSpellCheckable();
            RefreshAllSpellcheckers();
        }

        public void UpdateSpellCheckable()
        {
            // The property name is the full type name of ISpellCheckable, so listeners must
            // compare against that string.
            OnPropertyChanged(typeof(ISpellCheckable).ToString());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static ILogger<SpellChecker> Log => BelridorLogging<SpellChecker>.Log;
    }
}
