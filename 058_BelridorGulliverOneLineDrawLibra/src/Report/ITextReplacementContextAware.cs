/*
 * Lets an object carry a list of text placeholders, added by key and value. One overload has an
 * overwrite flag that decides what happens when the key already exists.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    public interface ITextReplacementContextAware
    {
        IList<OneLineTextReplacementPlaceHolder> TextReplacementContext { get; }

        void AddTextReplacement(string key, string value);

        /// <summary>
        /// Adds a placeholder for replacing in templates.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="overwrite">If a placeholder with the same key exists, replaces the value</param>
        void AddTextReplacement(string key, string value, bool overwrite);
    }
}
