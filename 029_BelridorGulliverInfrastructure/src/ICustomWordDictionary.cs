using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure
{
	/// <summary>
	/// Defines the interface for a custom word dictionary plugin.
	/// </summary>
	public interface ICustomWordDictionary
	{
		/// <summary>
		/// Gets the list of words to ignore during spell checking.
		/// </summary>
		List<string> IgnoredWordsList { get; }

		/// <summary>
		/// Adds a word to the list of words to ignore during spell checking.
		/// </summary>
		/// <param name="word">new word to be added.</param>
		void AddIgnoredWords(string word);
	}
}
