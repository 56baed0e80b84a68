/*
 * Keeps the line items that belong to one Area. Fetch reads the area's rows through the
 * sel_LineItemsInArea stored procedure and adds each line item, reusing one already cached, while
 * list-change events on the area are suppressed. AddNew and InsertNew build unsaved items owned by
 * the list's area, named either by the caller or from a localized base name.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Class representing Line Item List per Area
    /// </summary>
    internal class LineItemList : DomainObjectListBase<LineItem, Area>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineItemList"/> class.
        /// </summary>
        /// <param name="parent">Area that owns the LineItemList</param>
        /// <param name="listName">LineItemList name</param>
        public LineItemList(Area parent, string listName)
            : base(parent, listName)
        {
            // This localized text is the base that GetNextObjectName uses for the generated names
            // in AddNew and InsertNew.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Strings_Default_LineItem_Name, null);
        }

        /// <summary>
        /// Fetches Line Item list for the current Area from database.
        /// </summary>
        public override void Fetch()
        {
            uint ownerId = OwnerOfTheList.Id;
            // FetchLineItemList replaces OwnerOfTheList with an area it fetches itself, so this
            // instance is put back afterwards and the list ends with the area fetched here as its
            // owner.
            Area ownerArea = Area.Fetch(ownerId);           // Old Owner of the List
            this.FetchLineItemList(ownerId);
            OwnerOfTheList = ownerArea;          // Restoring back Old Owner of the List
        }

        /// <summary>
        /// Fetches LineItem objects for the Area from database.
        /// </summary>
        /// <param name="parentAreaId">Area identifier</param>
        private void FetchLineItemList(uint parentAreaId)
        {
            // A new, unsaved area has no rows yet, so nothing is queried and the list stays as it
            // is.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_LineItemsInArea"))
                {
                    provider.Add("@AreaID", (uint?)parentAreaId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    // The owner is swapped for the fetched area before any rows are added, so
                    // items are added under that instance.
                    OwnerOfTheList = Area.Fetch(parentAreaId);
                    // Each Add would otherwise raise a list-changed event on the area; the flag is
                    // cleared again once all rows are in.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // A row whose line item is already cached yields that same instance rather
                        // than a second object.
                        LineItem lineItem = LineItem.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(lineItem);
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds a new LineItem to the LineItemList. This method does not Persist the LineItem.
        /// </summary>
        /// <returns>New LineItem object.</returns>
        public override LineItem AddNew()
        {
            // The generated name and the list's area as owner are fixed at creation, and Add
            // appends the item at the end.
            LineItem newLineItem = LineItem.Create(this.GetNextObjectName(3), OwnerOfTheList);
            Add(newLineItem);
            return newLineItem;
        }

        /// <summary>
        /// Adds a new LineItem at the given index to the LineItemList. This method does not Persist the LineItem.
        /// </summary>
        /// <param name="index">Index at which the new object will be placed.</param>
        /// <returns>New LineItem object.</returns>
        public override LineItem InsertNew(int index)
        {
            LineItem newLineItem = LineItem.Create(this.GetNextObjectName(3), OwnerOfTheList);
            Insert(index, newLineItem);
            return newLineItem;
        }

        /// <summary>
        /// Adds a new LineItem, with the specified name, to the LineItemList. This method does not Persist the LineItem.
        /// </summary>
        /// <param name="name">name of the new LineItem</param>
        /// <returns>New LineItem object.</returns>
        public override LineItem AddNew(string name)
        {
            // The given name is used as it is; no uniqueness check happens here.
            LineItem newLineItem = LineItem.Create(name, OwnerOfTheList);
            Add(newLineItem);
            return newLineItem;
        }

        /// <summary>
        /// Adds a new LineItem, with the specified name, at the given index to the LineItemList. This method does not Persist the LineItem.
        /// </summary>
        /// <param name="index">New object's index in the list.</param>
        /// <param name="name">name of the new LineItem</param>
        /// <returns>New LineItem object.</returns>
        public override LineItem InsertNew(int index, string name)
        {
            LineItem newLineItem = LineItem.Create(name, OwnerOfTheList);
            Insert(index, newLineItem);
            return newLineItem;
        }
    }
}
