/*
 * Loads the links stored under a link node and creates new plain or power-supply links on request.
 * Fetch reloads the owning node by its id and fills the list from the project database, reusing
 * cached link instances. AddNew and InsertNew share one factory that picks the link class by
 * object type, then append or insert the result. TLinkComparer orders power-supply links by output
 * number.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    internal class TLinkList : DomainObjectListBase<TLink, TLinkNode>
    {
        #region Constructors

        public TLinkList(TLinkNode parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultLinkName);
        }

        #endregion

        #region IDomainObjectList Members

        public override void Fetch()
        {
            // The id is read before the owner is replaced, and FetchTLinks still checks the old
            // owner's IsNew flag and event suppression; the freshly fetched node is assigned only
            // afterwards.
            uint oldId = OwnerOfTheList.Id;
            TLinkNode tLinkNode = TLinkNode.Fetch(oldId);
            FetchTLinks(oldId);
            OwnerOfTheList = tLinkNode;
        }

        #endregion

        #region Private Methods

        private void FetchTLinks(uint tLinkNodeId)
        {
            // An unsaved owner has no stored rows, so no query is run and the list is left
            // unchanged.
            if (OwnerOfTheList.IsNew == false)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ChildTLinksOfTLinkNode"))
                {
                    dbProvider.Add("@InpTLinkNodeId", tLinkNodeId);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // List-changed notifications are turned off for the bulk load and restored at
                    // the end, so adding rows raises no per-item events.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read() == true)
                    {
                        // A link already in the cache is returned as is, so a reload does not
                        // create a second object for the same row.
                        TLink tLink = TLink.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(tLink);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion

        #region Internal Methods

        internal TLink AddNew(ObjectType childObjectType, PowerSupplyOutput powerSupplyOutput)
        {
            // Delegates to the named overload with a generated default name.
            return AddNew(childObjectType, GetNextObjectName(3), powerSupplyOutput);
        }

        internal TLink InsertNew(ObjectType childObjectType, int index, PowerSupplyOutput powerSupplyOutput)
        {
            return InsertNew(childObjectType, index, GetNextObjectName(3), powerSupplyOutput);
        }

        internal TLink AddNew(ObjectType childObjectType, string childName, PowerSupplyOutput powerSupplyOutput)
        {
            TLink tLink = CreateTLinkWithNameAndParent(childObjectType, childName, powerSupplyOutput);
            base.Add(tLink);
            return tLink;
        }

        internal TLink InsertNew(ObjectType childObjectType, int index, string childName, PowerSupplyOutput powerSupplyOutput)
        {
            var tLink = CreateTLinkWithNameAndParent(childObjectType, childName, powerSupplyOutput);
            base.Insert(index, tLink);
            return tLink;
        }

        private TLink CreateTLinkWithNameAndParent(ObjectType childObjectType, string childName, PowerSupplyOutput powerSupplyOutput)
        {
            TLink tLink;

            // Only this type uses powerSupplyOutput; every other type yields a plain TLink and
            // ignores it.
            if (childObjectType == ObjectType.PowerSupplyTLink)
            {
                tLink = PowerSupplyTLink.Create(childName, OwnerOfTheList, powerSupplyOutput);
            }
            else
            {
                tLink = TLink.Create(childName, OwnerOfTheList);
            }
            return tLink;
        }
        #endregion
    }

    public class TLinkComparer: IComparer<TLink>
    {
        public int Compare(TLink link1, TLink link2)
        {
            // Both arguments must be PowerSupplyTLink instances; outputs 2 and 5 give -1, so
            // sorting puts them in ascending output order.
            if ((link1 as PowerSupplyTLink).PowerSupplyOutputNumber > (link2 as PowerSupplyTLink).PowerSupplyOutputNumber)
            {
                return 1;
            }
            if ((link1 as PowerSupplyTLink).PowerSupplyOutputNumber == (link2 as PowerSupplyTLink).PowerSupplyOutputNumber)
            {
                return 0;
            }
            return -1;
        }
    }
}
