/*
 * Holds the context links of one RFI. It fills itself from the sel_ContextRFIAssociationInObject
 * query with cached or newly built associations, and adds new links to a given Area under a
 * generated name.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Manages the collection of ContextRFIAssociation records mapped to a specific RFI reference document.
    /// </summary>
    public class ContextRFIAssociationList : DomainObjectListBase<ContextRFIAssociation, RFI>
    {
        /// <summary>
        /// Creates a new collection container linked directly to its main RFI wrapper owner.
        /// </summary>
        public ContextRFIAssociationList(RFI parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Context, null);
        }

        /// <summary>
        /// Captures a new linkage between this collection owner and a targeted physical context Area model instance.
        /// </summary>
        internal void AddNewContextRFIAssociation(Area area)
        {
            ContextRFIAssociation objNew = null;
            // Create also registers the new link with the area, so the area side knows about it as
            // soon as it exists.
            objNew = ContextRFIAssociation.Create(GetNextObjectName(3), OwnerOfTheList, area);
            Add(objNew);
        }

        /// <summary>
        /// Fetches associations from the database linked to this owner document.
        /// </summary>
        public override void Fetch()
        {
            // Events go off before the query and back on after the reader is done, so the load is
            // not reported item by item.
            OwnerOfTheList.SuppressListChangedEvent = true;

            using (var provider = DataAccessManager.NewProjectProvider("sel_ContextRFIAssociationInObject"))
            {
                // The owner's Id is the only filter; an owner with no stored links adds nothing.
                provider.Add("@InpParentID", new uint?(OwnerOfTheList.Id));
                IBelridorDataReader objReader = provider.ExecuteReader();

                while (objReader.Read())
                {
                    // Rows already in the cache give the cached instance, so the list shares
                    // objects with other lists that loaded the same Id.
                    ContextRFIAssociation objItem = ContextRFIAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(objReader);
                    Add(objItem);
                }
            }

            OwnerOfTheList.SuppressListChangedEvent = false;
        }
    }
}
