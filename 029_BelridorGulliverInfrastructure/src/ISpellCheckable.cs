using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure
{
	/// <summary>
	/// Defines the interface for a spell checking plugin.
	/// </summary>
    public interface ISpellCheckable
    {
		/// <summary>
		/// Get all the misspelled word from the list in the text.
		/// </summary>
		/// <param name="text">text to spell check.</param>
		/// <returns>list of errors in the form of start, end indices and actual string where the error was found.</returns>
		IEnumerable<KeyValuePair<int, string>> GetAllSpellingErrors(string text);

		/// <summary>
		/// Gets all suggestions for incorrect spelling.
		/// </summary>
		/// <param name="word">actual misspelled string.</param>
		/// <param name="tagValue">tag of control for which suggestions are required.</param>
		/// <returns>list of suggestions.</returns>
		IEnumerable<string> GetAllSuggestions(string word, object tagValue);

		/// <summary>
		/// Adds a word to the custom dictionary.
		/// </summary>
		/// <param name="word">new word to be added.</param>
		void AddToDictionary(string word);

		/// <summary>
		/// Updates spellcheckable data available following the most recent successful call to GetAllSuggestions
		/// </summary>
		void UpdateSpellCheckable();
    }
}
