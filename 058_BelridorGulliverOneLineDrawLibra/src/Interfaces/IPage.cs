/*
 * Describes one physical page produced by splitting a grid. A page is itself a grid and carries
 * text placeholders, plus its size, number, how far down it is filled, the grid columns it covers,
 * its connections and its sections. Sections sit in a concurrent dictionary keyed by int.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    /// <summary>
    /// This represents a physcial page.
    /// </summary>
    public interface IPage : IGridBase, ITextReplacementContextAware
    {
        PageSizeType PageSizeType { get; }

        int PageNumber { get; }
        
        /// <summary>
        /// How far down down the page are we. Increasing values represent further down the page
        /// </summary>
        double HeightUsed { get; set; }
        
        /// <summary>
        /// Gets if the page is valid true or false.
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="columnNumber"></param>
        /// <returns></returns>
        bool IsCellValid(int rowNumber, int columnNumber);

        /// <summary>
        /// The list of real columns in the grid that are used for this page. e.g. For a page break between Column 3 and 4, bck bone block page 2 should have columns 3, 4 and 5 because of ganging information in column 6.
        /// </summary>
        ReadOnlyCollection<int> ColumnIndexesFromGrid { get; }

        /// <summary>
        /// The rows of the grid that this page holds (LetterSizeConnectionHelper reads their lowest and highest).
        /// </summary>
        ReadOnlyCollection<int> RowIndexesFromGrid { get; }

        /// <summary>
        /// List of connections on this page
        /// </summary>
        ReadOnlyCollection<IConnectionLine> Connections { get; }

        /// <summary>
        /// Collections objects for this page, if any.
        /// </summary>
        ConcurrentDictionary<int, Renderer.PageSection> Sections { get; }

        /// <summary>
        /// OnelineLinks is a settable list, unlike the read-only Connections and column indexes.
        /// </summary>
        IList<IOneLineLink> OnelineLinks { get; set; }

        /// <summary>
        /// Connections and ColumnIndexesFromGrid are exposed as ReadOnlyCollection, so
        /// AddConnection and AddColumnIndexFromGrid are the members through which they change.
        /// </summary>
        void AddConnection(IConnectionLine collectionLine);

        void AddColumnIndexFromGrid(int column);

        /// <summary>
        /// Call this check before AddSection, which takes the same section type.
        /// </summary>
        bool CanPageAccommodateSection(Renderer.PageSection section);

        void AddSection(Renderer.PageSection pageSection);
    }
}
