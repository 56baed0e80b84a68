/*
 * Containers for the one-line diagram layout. CellContent gathers the items placed in one cell,
 * and Group records a group type together with the column numbers associated with it. Both expose
 * read-only views over lists they own, so callers add entries only through AddItem and
 * AddAssociatedGroupItem.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class CellContent : ICellContent
    {
        #region Public Methods

        /// <summary>
        /// The items held by the cell.
        /// </summary>
        private List<IOneLineItem> items;

        /// <summary>
        /// Initializes a new instance of the CellContent class.
        /// </summary>
        public CellContent()
        {
            this.items = new List<IOneLineItem>();
        }

        /// <summary>
        /// Gets the items held by the cell.
        /// </summary>
        public ReadOnlyCollection<IOneLineItem> Items
        {
            // The view wraps the live list, so items added later also appear in a view already
            // handed out.
            get { return this.items.AsReadOnly(); }
        }

        #endregion
        public void AddItem(IOneLineItem item)
        {
            this.items.Add(item);
        }

    }

    public class Group : IGroup
    {
        #region Fields

        /// <summary>
        /// The _associatedGroupItems.
        /// </summary>
        private List<int> associatedGroupItems;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the Group class.
        /// </summary>
        /// <param name="groupType">groupType value</param>
        public Group(GroupType groupType)
        {
            this.GroupType = groupType;
            this.associatedGroupItems = new List<int>();
        }

        /// <summary>
        /// Gets a value indicating GroupType.
        /// </summary>
        public GroupType GroupType { get; private set; }

        /// <summary>
        /// Gets a value indicating AssociatedGroupItems.
        /// </summary>
        public ReadOnlyCollection<int> AssociatedGroupItems
        {
            get 
            {
                // Reading this property sorts the stored list in place, so afterwards
                // IndexOfAssociatedGroupItem returns sorted positions. Example: after adding 5
                // then 2, IndexOf(2) is 1, but it becomes 0 once this getter has run.
                this.associatedGroupItems.Sort();
                return this.associatedGroupItems.AsReadOnly(); 
            }
        }

        /// <summary>
        /// Adds new AssociatedGroupItem.
        /// </summary>
        /// <param name="column">column</param>
        public void AddAssociatedGroupItem(int column)
        {
            // No duplicate check is made, so the same column can be recorded twice.
            this.associatedGroupItems.Add(column);
        }

        /// <summary>
        /// Returns whether column is Associated.
        /// </summary>
        /// <param name="column">column</param>
        /// <returns>true if associated</returns>
        public bool ContainsAssociatedGroupItem(int column)
        {
            return this.associatedGroupItems.Contains(column);
        }

        /// <summary>
        /// Returns index of associated column
        /// </summary>
        /// <param name="column">column</param>
        /// <returns>index</returns>
        public int IndexOfAssociatedGroupItem(int column)
        {
            // Returns -1 when the column is absent.
            return this.associatedGroupItems.IndexOf(column);
        }
        #endregion
    }
}
