/*
 * Holds the ordered nodes of one link, whose owner is either a plain link or a power-supply link.
 * Fetch first reloads that owner according to its type, then fills the list from the
 * sel_ChildTLinkNodesOfTLink query, keyed by the owner's id as it was before the reload. New nodes
 * come from AddNew or InsertNew. Each takes a name or generates one, builds the node through a
 * single factory call with the current owner as parent, and then appends it or places it at the
 * given index.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Globalization;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Single parent multi child class for Tlink node
    /// </summary>
    internal class TLinkNodeList : DomainObjectListBase<TLinkNode, TLink>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TLinkNodeList"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="listName">Name of the list.</param>
        public TLinkNodeList(TLink parent, string listName)
            : base(parent, listName)
        {
            // The localized TLinkNode string becomes the base name for generated item names. It is
            // also passed into the exception that Fetch raises for an unsupported owner type.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TLinkNode, (CultureInfo)null);
        }

        /// <summary>
        /// Fetches this instance.
        /// </summary>
        public override void Fetch()
        {
            // The id is read before the owner is replaced below, so the node query always uses the
            // id of the owner the list held when Fetch was called.
            uint parentTLinkId = this.OwnerOfTheList.Id;

            // The owner's object type picks which fetch reloads it. Any type other than TLink or
            // PowerSupplyTLink ends here with an exception, and no nodes are loaded.
            if (this.OwnerOfTheList.ObjectType == ObjectType.TLink)
            {
                this.OwnerOfTheList = TLink.Fetch(this.OwnerOfTheList.Id);
            }
            else if (this.OwnerOfTheList.ObjectType == ObjectType.PowerSupplyTLink)
            {
                this.OwnerOfTheList = PowerSupplyTLink.Fetch(this.OwnerOfTheList.Id);
            }
            else
            {
                throw new BelridorInvalidArgumentException(
                    I18NStringKey.ParentLoad933ForListLoad924CannotBeFetchedFromDB,
                    this.OwnerOfTheList.ObjectType, this.DefaultItemBaseName);
            }

            this.FetchTLinkNodes(parentTLinkId);
        }

        /// <summary>
        /// Fetches the TLinkNodes.
        /// </summary>
        /// <param name="parentTLinkId">The parent T link id.</param>
        private void FetchTLinkNodes(uint parentTLinkId)
        {
            // A new owner has no stored nodes, so nothing is queried and the list is left as it
            // is.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataProvider =
                    DataAccessManager.NewProjectProvider("sel_ChildTLinkNodesOfTLink"))
                {
                    dataProvider.Add("@InpTLinkId", new uint?(parentTLinkId));
                    // Change notifications on the owner are switched off while rows are appended,
                    // so each Add does not raise one. They are switched back on once the reader
                    // has no more rows.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    IBelridorDataReader dataReader = dataProvider.ExecuteReader();
                    // Rows are appended in the order the query returns them, so that order becomes
                    // the order of the list.
                    while (dataReader.Read())
                    {
                        TLinkNode tlinkNode = TLinkNode.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        this.Add(tlinkNode);
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds the new.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="device">Domain device base object</param>
        /// <returns>
        /// new linkNode
        /// </returns>
        internal TLinkNode AddNew(ObjectType childObjectType, DomainDeviceBase device)
        {
            // A name is generated and the call passes to the named overload, which appends the
            // node to the end of the list.
            return this.AddNew(childObjectType, this.GetNextObjectName(3), device);
        }

        /// <summary>
        /// Inserts the new.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="index">The index.</param>
        /// <param name="device">Domain device</param>
        /// <returns>
        /// new linkNode
        /// </returns>
        internal TLinkNode InsertNew(ObjectType childObjectType, int index, DomainDeviceBase device)
        {
            // This works like the name-generating AddNew, except that the node goes to the given
            // index instead of the end.
            return this.InsertNew(childObjectType, index, this.GetNextObjectName(3), device);
        }

        /// <summary>
        /// Adds the new.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="childName">Name of the child.</param>
        /// <param name="device">Domain device base obj</param>
        /// <returns>
        /// new linkNode
        /// </returns>
        internal TLinkNode AddNew(ObjectType childObjectType, string childName, DomainDeviceBase device)
        {
            TLinkNode newItem =
                this.CreateTLinkNodeWithNameAndParent(childObjectType, childName, device);
            this.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// Inserts the new.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="index">The index.</param>
        /// <param name="childName">Name of the child.</param>
        /// <param name="device">Domain device base object</param>
        /// <returns>
        /// new linkNode
        /// </returns>
        internal TLinkNode InsertNew(ObjectType childObjectType, int index, string childName, DomainDeviceBase device)
        {
            TLinkNode newItem =
                this.CreateTLinkNodeWithNameAndParent(childObjectType, childName, device);
            // Unlike AddNew, the node is placed at index rather than at the end of the list.
            this.Insert(index, newItem);
            return newItem;
        }

        /// <summary>
        /// Creates the T link node with name and parent.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="childName">Name of the child.</param>
        /// <param name="device">Domain device</param>
        /// <returns>
        /// Instance of Tlink node
        /// </returns>
        private TLinkNode CreateTLinkNodeWithNameAndParent(ObjectType childObjectType, string childName, DomainDeviceBase device)
        {
            // The parent is whatever OwnerOfTheList holds now, which after Fetch is the reloaded
            // owner object.
            TLinkNode tlinkNode = TLinkNode.Create(childName, this.OwnerOfTheList, device);
            return tlinkNode;
        }
    }
}
