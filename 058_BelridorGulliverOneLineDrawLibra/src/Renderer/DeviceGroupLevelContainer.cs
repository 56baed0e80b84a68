/*
 * Holds a device-group heading's owner id and label along with the ordered diagram columns placed
 * under it. The columns are exposed read-only, so they can grow only through AddColumns.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a Device Group level container.
    /// </summary>
    public class DeviceGroupLevelContainer : OnelineItemsGroupContainer
    {
        /// <summary>
        /// Created empty in the constructor, so Columns never returns null.
        /// </summary>
        private List<Column> columns;

        /// <summary>
        /// Gets the padding to be added for text on group heading.
        /// </summary>
        public double HeaderPadding
        {
            get
            {
                // Fixed padding for the heading text, the same for every container.
                return 0.045;
            }
        }

        /// <summary>
        /// Gets the Container Owner Id.
        /// </summary>
        public uint ContainerOwnerId { get; private set; }

        /// <summary>
        /// Gets the list of columns as ReadOnlyCollection.
        /// </summary>
        public ReadOnlyCollection<Column> Columns
        {
            get
            {
                // Wraps the live list, so columns added later show through a view taken earlier,
                // while callers cannot change the list.
                return this.columns.AsReadOnly();
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="containerOwnerId">Container owner id.</param>
        /// <param name="containerLabel">Container label.</param>
        public DeviceGroupLevelContainer(uint containerOwnerId, string containerLabel)
        {
            this.ContainerOwnerId = containerOwnerId;
            this.ContainerLabel = containerLabel;
            this.columns = new List<Column>();
        }

        /// <summary>
        /// Adds a range of columns to the columns list.
        /// </summary>
        /// <param name="columnsToBeAdded">Enumerable of columns to be added to the list.</param>
        public void AddColumns(IEnumerable<Column> columnsToBeAdded)
        {
            // Appends in the order given and keeps duplicates; a null sequence makes AddRange
            // throw.
            this.columns.AddRange(columnsToBeAdded);
        }
    }
}
