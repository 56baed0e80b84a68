/*
 * Holds the links owned by a project or processor system and keeps shared license flags and area
 * assignments in step with the list. Fetch re-reads the owner and then loads its stored links.
 * During that load, the owner's SuppressListChangedEvent flag stops InsertItem from touching
 * license flags. AddNew and InsertNew build links through CreateLink, which picks the link class
 * from the link type. AddNew also swaps DefaultItemBaseName for a few types so that generated
 * names follow the type. Every insertion and removal passes through InsertItem or OnItemRemoved,
 * which update QuantumLicenseManager and place new ownerless links in an area.
 */
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

using Belridor.Gulliver.DomainObjects.Interfaces;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Collection class to act as container to Link objects
    /// </summary>
    internal class LinkList : DomainObjectListBase<Link, ProjectDomainObjectBase>
    {
        /// <summary>
        /// LinkList constructor
        /// </summary>
        /// <param name="parent">Parent ProjectDomainObjectBase Item for this list</param>
        /// <param name="listName">Name of the list</param>
        public LinkList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            ((IRootAreaParent)parent).ValidateAsParentForCurrentProductType();
            // The parent is cast to IRootAreaParent, so a parent that does not implement it throws
            // an InvalidCastException before this base name is set.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Link);
        }

        /// <summary>
        /// Fetch the links related to the parent
        /// </summary>
        public override void Fetch()
        {
            // The id is read before OwnerOfTheList is replaced, so the refreshed owner and the
            // link query both use the same id.
            uint objectID = this.OwnerOfTheList.Id;
            // Only Project and ProcessorSystem owners are re-read; any other type keeps its
            // current owner object.
            switch (this.OwnerOfTheList.ObjectType)
            {
                case ObjectType.Project:
                    OwnerOfTheList = Domain.Fetch(objectID);
                    break;
                case ObjectType.ProcessorSystem:
                    OwnerOfTheList = ProcessorSystem.Fetch(objectID);
                    break;
            }
            FetchLinkList(objectID);
        }

        /// <summary>
        /// Show all links from DB
        /// </summary>
        /// <param name="objectID"></param>
        private void FetchLinkList(uint objectID)
        {
            // A new owner has no stored rows, so no query runs and the list stays as it is.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_LinksInObject"))
                {
                    provider.Add("@ObjectID", objectID);
                    var reader = provider.ExecuteReader();
                    // With suppression on, InsertItem skips license updates for links that come
                    // from storage, and the flag is cleared once the reader is exhausted.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // An already cached link is reused rather than duplicated, and a null
                        // result is simply skipped.
                        Link link = Link.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (link != null)
                        {
                            base.Add(link);
                        }
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Add DomainObjects.Link object with specified LinkInfo in link List
        /// </summary>
        /// <param name="linkInfo"></param>
        /// <returns>returns added link aith default name based on link types</returns>
        public Link AddNew(LinkInfo linkInfo)
        {
            // set the I18N string key based on the type.
            string DefaultItemBaseNameBkp = DefaultItemBaseName;
            // The number passed to GetNextObjectName is 1 for StandaloneQs and 3 for every other
            // type.
            int id = 3;
            // Only StandaloneQs and MyRoomPrime get their own localized base name; other types
            // keep the list default.
            switch (linkInfo.LinkType)
            {

                case LinkType.StandAloneQS:
                    DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PrimeQsLink);
                    id = 1;
                    break;
                case LinkType.MyRoomPrime:
                    DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MyRoomPrimeLink);
                    break;
                default:
                    break;
            }

            Link link = CreateLink(GetNextObjectName(id), linkInfo);
            base.Add(link);
            // The default is restored only after GetNextObjectName has run, so later calls such as
            // InsertNew name links with the plain default again.
            DefaultItemBaseName = DefaultItemBaseNameBkp;
            return link;
        }

        /// <summary>
        /// Add DomainObjects.Link object with specified LinkInfo in link list.
        /// </summary>
        /// <param name="linkInfo">LinkInfo object to determine the link type and specify the appropriate PropertyBideg for the new object</param>
        /// <returns>Returns the newly added Link</returns>
        public Link InsertNew(int index, LinkInfo linkInfo)
        {
            // This overload ignores the link type when naming and always passes 3 with the current
            // DefaultItemBaseName.
            Link link = CreateLink(GetNextObjectName(3), linkInfo);
            base.Insert(index, link);
            return link;
        }

        /// <summary>
        /// Add DomainObjects.Link object with specified LinkInfo in link List
        /// </summary>
        /// <param name="name"></param>
        /// <param name="linkInfo"></param>
        /// <returns>returns added link aith default specified name</returns>
        public Link AddNew(string name, LinkInfo linkInfo)
        {
            Link link = CreateLink(name, linkInfo);
            base.Add(link);
            return link;
        }

        /// <summary>
        /// Add DomainObjects.Link object with specified LinkInfo in link list.
        /// </summary>
        /// <param name="linkInfo">LinkInfo object to determine the link type and specify the appropriate PropertyBideg for the new object</param>
        /// <returns>Returns the newly added Link</returns>
        public Link InsertNew(int index, string name, LinkInfo linkInfo)
        {
            Link link = CreateLink(name, linkInfo);
            base.Insert(index, link);
            return link;
        }

        /// <summary>
        /// Pegasus link types are built as PegasusLink and all others as Link, with the list owner
        /// given as parent in both cases.
        /// </summary>
        private Link CreateLink(string name, LinkInfo linkInfo)
        {
            Link link = null;
            if (linkInfo.LinkType.IsPegasus())
            {
                link = PegasusLink.Create(name, linkInfo, this.OwnerOfTheList);
            }
            else
            {
                link = Link.Create(name, linkInfo, this.OwnerOfTheList);
            }
            return link;
        }

        /// <summary>
        /// Insert an item into the list
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        protected override void InsertItem(int index, Link item)
        {
            // While a fetch has suppression on, loaded links leave the license flags untouched;
            // links added interactively set the flag for their type to true.
            if (!OwnerOfTheList.SuppressListChangedEvent)
            {
                UpdateQuantumLicensesManager(item, true);
            }
            // The link joins the list before area assignment, so AssignLink sees it already
            // contained.
            base.InsertItem(index, item);
            // Auto assign to the available area hierarchies Only for Project(Root Area)/FloorPlan/RfDevice
            if (item.AreaRestrictions > 0 && item.IsNew && item.LinkInfo.LinkType.IsOwnerLess())
            {
                var availableAreas = ((IRootAreaParent)this.OwnerOfTheList).RootArea.GetAvailableAssignableAreasOnLink(item.LinkInfo);
                // The first assignable non-warehouse area is preferred, and the first warehouse
                // area is used only when no other area exists; with no areas at all, the link
                // stays unassigned.
                var availableProjectAreaToAssign = availableAreas.FirstOrDefault(area => !area.IsWarehouseArea) ??
                    availableAreas.FirstOrDefault(area => area.IsWarehouseArea);
                if (availableProjectAreaToAssign != null) availableProjectAreaToAssign.AssignLink(item);
            }
        }

        /// <summary>
        /// Removes particular item from list of links
        /// </summary>
        /// <param name="item"></param>
        /// <param name="suppressListchangedEvent"></param>
        protected override void OnItemRemoved(Link item, bool suppressListchangedEvent)
        {
            // Removal always writes false to the flag for the link's type, whether or not events
            // are suppressed.
            this.UpdateQuantumLicensesManager(item, false);
            base.OnItemRemoved(item, suppressListchangedEvent);
        }

        /// <summary>
        /// Each matched link type maps to one flag that is written directly with isAdded, and types
        /// that match no branch change no flag.
        /// </summary>
        private void UpdateQuantumLicensesManager(Link item, bool isAdded)
        {
            if (item.LinkInfo.LinkType == LinkType.Quantum)
            {
                QuantumLicenseManager.Instance.IsProjectContainsQSLink = isAdded;
            }
            else if (item.LinkInfo.LinkType == LinkType.StandAloneQS)
            {
                QuantumLicenseManager.Instance.IsProjectContainsStandaloneQSLink = isAdded;
            }
            else if (item.LinkInfo.LinkType == LinkType.MyRoomPlus)
            {
                QuantumLicenseManager.Instance.IsProjectContainsMyRoomPlusQSLink = isAdded;
            }
            else if (item.LinkInfo.LinkType == LinkType.MyRoomPrime)
            {
                QuantumLicenseManager.Instance.IsProjectContainsMyRoomPrimeLink = isAdded;
            }
            else if (item.LinkInfo.LinkType == LinkType.DMX)
            {
                QuantumLicenseManager.Instance.IsProjectContainsDMXLink = isAdded;
            }
            else if (item.LinkInfo.LinkType.IsPowerPanelLink())
            {
                QuantumLicenseManager.Instance.IsProjectContainsPowerPanelLink = isAdded;
            }
        }
    }
}
