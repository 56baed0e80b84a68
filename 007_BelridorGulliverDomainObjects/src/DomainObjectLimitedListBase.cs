/*
 * Adds a capacity ceiling to the ordered project list. Every insertion that goes through the
 * overridable insert path is checked against the stored maximum. An insertion into a full list is
 * rejected with a localized exception. InitializeList empties the list through the base DeleteAll
 * and then stores a new ceiling, which is the only way the limit changes after construction.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// This class represents a DomainObjectListBase that has a limit on the maximum
    /// number of elements in the list.
    /// </summary>
    /// <typeparam name="C">Type of objects in the DomainObjectListBase.</typeparam>
    /// <typeparam name="P">Type of the parent item containing this list.</typeparam>
    public class DomainObjectLimitedListBase<C, P> : DomainObjectListBase<C, P>
        where C : ProjectDomainObjectBase
        where P : ProjectDomainObjectBase
    {
        /// <summary>
        /// This is the maximum number of elements allowed in the list.
        /// </summary>
        private uint maxNumberOfElementsInList;

        /// <summary>
        /// Initializes a new instance of the DomainObjectLimitedListBase class
        /// Sets parent data member and the list name.
        /// </summary>
        /// <param name="listParent">This is the parent under which this list exists.</param>
        /// <param name="listName">This is the name for the list.</param>
        /// <param name="maxNumberOfElementsInList">This is the maximum number of elements that can be in this list.</param>
        internal DomainObjectLimitedListBase(P listParent, string listName, int maxNumberOfElementsInList)
            : base(listParent, listName)
        {
            // In the default unchecked context a negative argument wraps to a very large value,
            // e.g. -1 becomes 4294967295, which leaves the list practically unbounded.
            this.maxNumberOfElementsInList = (uint)maxNumberOfElementsInList;
        }

        /// <summary>
        /// Gets the maximum allowable number of elements in the list.
        /// </summary>
        /// <value>max number of elements in this list.</value>
        public uint MaxNumberOfElementsInList
        {
            get { return this.maxNumberOfElementsInList; }
        }

        /// <inheritdoc />
        protected override void InsertItem(int index, C item)
        {
            // Count must be strictly below the ceiling, so a maximum of 0 rejects every insert and
            // a maximum of 1 admits exactly one item. The check runs before the base class handles
            // moves, so re-inserting an existing member into a full list is rejected as well.
            // LoadItem inserts through Collection<C> directly and never reaches this check.
            if (this.Items.Count < this.maxNumberOfElementsInList)
            {
                base.InsertItem(index, item);
            }
            else
            {
                throw new BelridorException(I18NStringKey.IDX_CANNOT_ADD_MORE_THEN_N_ITEMS);
            }
        }

      /// <summary>
      /// Initilalizes the list is by deleting all the items and setting up a given max
      /// number of elements allowed in the list.
      /// </summary>
      /// <param name="newListMax">
      /// max allowed number of items.
      /// </param>
        public void InitializeList(uint newListMax)
        {
            // Items are deleted while the old ceiling is still in force. The new ceiling is then
            // stored without being compared to anything and applies only to later inserts.
            this.DeleteAll();
            this.maxNumberOfElementsInList = newListMax;
        }
    }
}
