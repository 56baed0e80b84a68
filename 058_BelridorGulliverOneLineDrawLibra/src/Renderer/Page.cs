/*
 * Models one printable page of the diagram: its size and number, the connection lines and links
 * drawn on it, and its sections keyed by index. Grid columns reach the page through
 * AddColumnIndexFromGrid, which creates a section on first use. Whole sections arrive through
 * AddSection, which also adds their height to HeightUsed so that CanPageAccommodateSection can
 * refuse a section that would overflow the page. GetAllDecoratorsOnPage collects the drawn items
 * from every section's columns, and the text replacement list holds the placeholders that are
 * filled in for page titles.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class Page : GridBase, IPage, ITextReplacementContextAware
    {
        private List<IConnectionLine> connections;

        private ConcurrentDictionary<int, PageSection> sections;

        /// <summary>
        /// The grid dimensions come from the page size type before the constructor body runs.
        /// </summary>
        public Page(PageSizeType pageSizeType, int pageNumber) : base(PageSizeTypeExtension.GetDimensions(pageSizeType))
        {
            PageSizeType = pageSizeType;
            connections = new List<IConnectionLine>();
            sections = new ConcurrentDictionary<int, PageSection>();
            PageNumber = pageNumber;
            OnelineLinks = new List<IOneLineLink>();
            // The list must exist before the AddTextReplacement call below, because that call
            // searches it.
            TextReplacementContext = new List<OneLineTextReplacementPlaceHolder>();
            //We need to add the placeholders here so the DropDown on the Define Template can recognize and display the place holders.
            AddTextReplacement("One-Line Diagram", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineDiagram), true);
        }
        public PageSizeType PageSizeType { get; private set; }

        public int PageNumber { get; private set; }

        public ReadOnlyCollection<IConnectionLine> Connections => connections.AsReadOnly();

        public ConcurrentDictionary<int, PageSection> Sections => sections;

        /// <summary>
        /// Indexes of the grid columns placed on this page, gathered from all of its sections
        /// </summary>
        public ReadOnlyCollection<int> ColumnIndexesFromGrid 
        { 
            // Builds a new list on every read by joining each section's indexes in turn.
            // Duplicates across sections are kept, and nothing is sorted.
            get
            {
                List<int> indexes = new List<int>();
                foreach (var section in sections.Values)
                {
                    indexes.AddRange(section.ColumnIndexesFromGrid);
                }
                return indexes.AsReadOnly();
            }
        }

        /// <summary>
        /// A page takes every row of the grid columns it covers, row for row: rows 0 to its row count less one
        /// </summary>
        public ReadOnlyCollection<int> RowIndexesFromGrid => Enumerable.Range(0, NumberOfRows).ToList().AsReadOnly();

        public void AddConnection(IConnectionLine connection)
        {
            connections.Add(connection);
        }

        public void AddColumnIndexFromGrid(int column)
        {
            // Sends the column to section key 0, which is the default value for int.
            AddColumnIndexFromGrid(column, default);
        }

        public void AddColumnIndexFromGrid(int column, int sectionIndex)
        {
            PageSection section = null;

            // A missing key leaves section null, and that triggers the creation of a section
            // below.
            sections.TryGetValue(sectionIndex, out section);
            //If there is no section create one
            if (null == section)
            {
                if (PageSizeType == PageSizeType.D)
                {
                    section = new PageSection(PageSizeType.D);
                }
                else
                {
                    section = new PageSection(PageSizeType.Letter, this);
                }
                //add the section
                sections.TryAdd(sectionIndex, section);
            }
            //Then add a column to that section.
            section.AddColumnIndexFromGrid(column);
            // Every call stores the page's IndexOfLastUsedColumn plus one as the section's last
            // used column. The value follows the page-level index, not the column argument.
            section.SetIndexOfLastUsedColumn(IndexOfLastUsedColumn + 1);
        }

        public IList<IOneLineLink> OnelineLinks { get; set; }

        public double HeightUsed {  get; set; }

        /// <summary>
        /// True if the section still fits into the remaining height of this page
        /// </summary>
        public bool CanPageAccommodateSection(PageSection section)
        {
            // The test uses <=, so a section that fills the remaining height exactly still fits.
            return (HeightUsed + section.SectionHeight) <= OneLineDrawingConstants.TotalPageHeight;
        }

        /// <summary>
        /// Will add a section to this page
        /// </summary>
        public void AddSection(PageSection pageSection)
        {
            // The key is the current section count, so sections added only through this method are
            // numbered 0, 1, 2 in the order they arrive.
            sections.TryAdd(sections.Count, pageSection);
            pageSection.Page = this;
            HeightUsed += pageSection.SectionHeight;
        }

        public IList<PhysicalPositionAwareDecorator> GetAllDecoratorsOnPage()
        {
            List<PhysicalPositionAwareDecorator> itemsOnPage = new List<PhysicalPositionAwareDecorator>();
            var test = Sections.SelectMany(sectionOfPage => sectionOfPage.Value.Columns).ToList().AsReadOnly();

            foreach (var column in test)
            {
                for (var i = 0; i < column.RowCount; i++)
                {
                    // A row without content returns null and is skipped. Any other row adds all of
                    // its decorators.
                    if (column.GetColumnContent(i) != null)
                        itemsOnPage.AddRange(column.GetColumnContent(i));
                }
                    
            }
            return itemsOnPage;
        }

        public IList<OneLineTextReplacementPlaceHolder> TextReplacementContext { get; private set; }
        public void AddTextReplacement(string key, string value)
        {
           AddTextReplacement( key, value,false );
        }

        public void AddTextReplacement(string key, string value, bool overwrite)
        {
            // A key is never stored twice. If an entry already holds this key, it is left
            // untouched when overwrite is false, and only its TextToReplace is assigned when
            // overwrite is true.
            var keyValue = TextReplacementContext.FirstOrDefault(k => k.TextPlaceHolder.Equals(key));

            if (!keyValue.Equals(default(OneLineTextReplacementPlaceHolder)))
            {
                if(overwrite)
                {
                    var index = TextReplacementContext.IndexOf(keyValue);
                    keyValue.TextToReplace = value;
                    TextReplacementContext[index] = keyValue;
                }
                return;
            }
            // A new entry takes the current count as its index, so the first placeholder gets 0
            // and the next gets 1.
            keyValue = new OneLineTextReplacementPlaceHolder(TextReplacementContext.Count, key, value);
            TextReplacementContext.Add(keyValue);
        }
    }
}
