/*
 * A line between two grid cells, each given as a pair of ints, with the items at both ends, a
 * settable line style, and placeholder lists grouped by column.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    public interface IConnectionLine : ITextReplacementContextAware
    {
        KeyValuePair<int, int> FromCell { get; }

        KeyValuePair<int, int> ToCell { get; }

        IOneLineItem FromSource { get; }

        IOneLineItem ToDestination { get; }

        LineType LineType { get; set; }

        int ToGanagedIndex { get; }

        int ReferenceNumber { get; }

        /// <summary>
        /// Key is the column. Value is any value associated with that column.
        /// </summary>
        ConcurrentDictionary<int, IList<OneLineTextReplacementPlaceHolder>> GroupTextReplacementContexts { get;}

        /// <summary>
        /// Takes the column key first, matching GroupTextReplacementContexts, which is keyed by
        /// column, then a placeholder key and its value.
        /// </summary>
        void AddGroupTextReplacement(int key1, string key2, string value);

        /// <summary>
        /// The load-shed zone the line feeds, if any (LetterSizeConnectionHelper reads it).
        /// </summary>
        IOneLineZone LoadShedZone { get; }

        /// <summary>
        /// The page the line's reference points to, if any (LetterSizeConnectionHelper groups by it).
        /// </summary>
        Interfaces.IPage ReferencingPage { get; }
    }
}
