/*
 * Represents one connection between two grid cells. It holds the cell coordinates, the items found
 * in those cells when the line was built, a line style, an index, a reference number and two sets
 * of text placeholders. The chained constructors fill in defaults down to the full constructor,
 * which resolves both end items from the grid once and creates empty placeholder collections.
 * AddTextReplacement keeps at most one entry per placeholder key in a flat list, while
 * AddGroupTextReplacement appends to per-group lists keyed by an integer without checking for
 * repeated keys.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    /// <summary>
    /// Connection Line
    /// </summary>
    public class ConnectionLine : IConnectionLine, ITextReplacementContextAware
    {
        /// <summary>
        /// Connection Line default constructure
        /// </summary>
        public ConnectionLine()
        {

        }

        /// <summary>
        /// Connection Line Constructor
        /// </summary>
        /// <param name="fromCellRow">From Cell Row</param>
        /// <param name="fromCellColumn">From Cell Column</param>
        /// <param name="toCellRow">To Cell Row</param>
        /// <param name="toCellColumn">To Cell Column</param>
        /// <param name="grid">grid</param>
        public ConnectionLine(int fromCellRow, int fromCellColumn, int toCellRow, int toCellColumn, IGrid grid) : this(fromCellRow, fromCellColumn, toCellRow, toCellColumn, grid, LineType.Solid)
        {

        }

        /// <summary>
        /// Connection Line constructor
        /// </summary>
        /// <param name="fromCellRow">From Cell Row</param>
        /// <param name="fromCellColumn">From Cell Column</param>
        /// <param name="toCellRow">To Cell Row</param>
        /// <param name="toCellColumn">To Cell Column</param>
        /// <param name="grid">grid</param>
        /// <param name="connLineType">Connect Line type</param>
        public ConnectionLine(int fromCellRow, int fromCellColumn, int toCellRow, int toCellColumn, IGrid grid, LineType connLineType) : this(fromCellRow, fromCellColumn, toCellRow, toCellColumn, grid, connLineType, 0)
        {

        }

        /// <summary>
        /// Connection Line Constructor
        /// </summary>
        /// <param name="fromCellRow">From Cell Row</param>
        /// <param name="fromCellColumn">From Cell Column</param>
        /// <param name="toCellRow">To Cell Row</param>
        /// <param name="toCellColumn">To Cell Column</param>
        /// <param name="grid">grid</param>
        /// <param name="connLineType">Connect Line Type</param>
        /// <param name="toGanagedIndex">To Ganaged Index</param>
        public ConnectionLine(int fromCellRow, int fromCellColumn, int toCellRow, int toCellColumn, IGrid grid, LineType connLineType, int toGanagedIndex) : this(fromCellRow, fromCellColumn, toCellRow, toCellColumn, grid, connLineType, toGanagedIndex, -1)
        {

        }

        /// <summary>
        /// Connection Line Constructor
        /// </summary>
        /// <param name="fromCellRow">From Cell Row</param>
        /// <param name="fromCellColumn">From Cell Column</param>
        /// <param name="toCellRow">To Cell Row</param>
        /// <param name="toCellColumn">To Cell Column</param>
        /// <param name="grid">grid</param>
        /// <param name="connLineType">Connect Line Type</param>
        /// <param name="toGanagedIndex">To Ganaged Index</param>
        /// <param name="referenceNumber">Reference Number for the lines</param>
        public ConnectionLine(int fromCellRow, int fromCellColumn, int toCellRow, int toCellColumn, IGrid grid, LineType connLineType, int toGanagedIndex, int referenceNumber)
        {
            // Cells are stored as row/column pairs, with the row as Key and the column as Value.
            FromCell = new KeyValuePair<int, int>(fromCellRow, fromCellColumn);
            ToCell = new KeyValuePair<int, int>(toCellRow, toCellColumn);
            // End items are looked up only here, so later changes to the grid do not update
            // FromSource or ToDestination.
            FromSource = grid.GetFirstOrDefaultOneLineItem(fromCellRow, fromCellColumn);
            ToDestination = grid.GetFirstOrDefaultOneLineItem(toCellRow, toCellColumn);
            // Both placeholder collections start empty, and the add methods below rely on them
            // already existing.
            TextReplacementContext = new List<OneLineTextReplacementPlaceHolder>();
            // When the shorter overloads are used, the defaults reaching here are LineType.Solid,
            // ToGanagedIndex 0 and ReferenceNumber -1.
            LineType = connLineType;
            ToGanagedIndex = toGanagedIndex;
            ReferenceNumber = referenceNumber;
            GroupTextReplacementContexts = new ConcurrentDictionary<int, IList<OneLineTextReplacementPlaceHolder>>();
        }


        /// <summary>
        /// From Cell
        /// </summary>
        public virtual KeyValuePair<int, int> FromCell { get; private set; }

        /// <summary>
        /// To Cell
        /// </summary>
        public virtual KeyValuePair<int, int> ToCell { get; private set; }

        /// <summary>
        /// From Source
        /// </summary>
        public virtual IOneLineItem FromSource { get; internal set; }

        /// <summary>
        /// To Destination
        /// </summary>
        public virtual IOneLineItem ToDestination { get; internal set; }

        /// <summary>
        /// Line Type
        /// </summary>
        public virtual LineType LineType { get; set; }

        /// <summary>
        /// To Ganaged Index
        /// </summary>
        public virtual int ToGanagedIndex { get; private set; }

        /// <summary>
        /// Reference Number
        /// </summary>
        public virtual int ReferenceNumber { get; private set; }

        /// <summary>
        /// Group Text Replacement Context
        /// </summary>
        public virtual ConcurrentDictionary<int, IList<OneLineTextReplacementPlaceHolder>> GroupTextReplacementContexts { get; set; }

        public virtual IOneLineZone LoadShedZone { get; set; }

        public virtual Interfaces.IPage ReferencingPage { get; set; }

        /// <summary>
        /// Adds Group Text Replacement
        /// </summary>
        /// <param name="key1">first key</param>
        /// <param name="key2">second key</param>
        /// <param name="value">value</param>
        public void AddGroupTextReplacement(int key1, string key2, string value)
        {
            // The group list is created on first use of key1, so callers need not register a group
            // before adding to it.
            if (!GroupTextReplacementContexts.ContainsKey(key1))
            {
                GroupTextReplacementContexts.TryAdd(key1, new List<OneLineTextReplacementPlaceHolder>());
            }
            // Each entry's index is the group's count at the moment of adding, so within a group
            // entries are numbered 0, 1, 2 in add order. Example: two adds under key 3 get indexes
            // 0 and 1. A repeated key2 in the same group is kept as a separate entry.
            GroupTextReplacementContexts[key1].Add(new OneLineTextReplacementPlaceHolder(GroupTextReplacementContexts[key1].Count, key2, value));
        }

        /// <summary>
        /// Text Replacement Contex of the connection line
        /// </summary>
        public virtual IList<OneLineTextReplacementPlaceHolder> TextReplacementContext { get; private set; }

        /// <summary>
        /// Add Text Replacement
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        public void AddTextReplacement(string key, string value)
        {
            // Without the overwrite flag, an existing value for the key is left as it is.
            AddTextReplacement(key, value, false);
        }

        /// <summary>
        /// Add Text Replacement
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="value">value</param>
        public void AddTextReplacement(string key, string value, bool overwrite)
        {
            // The key is matched with string Equals, so the comparison is exact and
            // case-sensitive.
            var current = TextReplacementContext.FirstOrDefault(k => k.TextPlaceHolder.Equals(key));
            // A lookup result equal to the default value means no entry has this key yet.
            if (!current.Equals(default(OneLineTextReplacementPlaceHolder)))
            {
                // With overwrite false, an existing key leaves the list unchanged.
                if (overwrite)
                {
                    var position = TextReplacementContext.IndexOf(current);
                    current.TextToReplace = value;
                    TextReplacementContext[position] = current;
                }
            }
            else
            {
                // New entries take the list count as their index, so indexes run 0 to n-1 in
                // insertion order, and a key never gets a second entry.
                current = new OneLineTextReplacementPlaceHolder(TextReplacementContext.Count, key, value);
                TextReplacementContext.Add(current);
            }
        }
    }
}
