/*
 * Loads and creates the remote-area associations owned by one project object. Fetch runs a query
 * keyed by the owner's id, takes each association from the cache-aware factory, and keeps only
 * those still parented to this owner, with the owner's list-changed events suppressed during the
 * load. AddNewRemoteAreaAssociation creates an association for a given area with a generated name
 * and adds it. The localized default item base name is read once, when the list is built.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Remote Area List
    /// </summary>
    public class RemoteAreaAssociationList : DomainObjectListBase<RemoteAreaDomainObjectAssociation, ProjectDomainObjectBase>
    {


        /// <summary>
        /// Constructor to create an list with given parent
        /// </summary>
        /// <param name="parent">Parent of list</param>
        /// <param name="listName">Name of the list</param>
        public RemoteAreaAssociationList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {        
            // The base name is looked up at construction, so it follows the culture current at
            // that moment.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString (I18NStringKey.RemoteAreaContainerDefaultName,null);
        }


        #region implementation of IFetch

        /// <summary>
        /// Populate the list with a series of RemoteAreaDO objects represented in db.
        /// </summary>
        public override void Fetch()
        {
            // List-changed events on the owner stay off for the whole load and are switched back
            // on only after the provider is disposed.
            OwnerOfTheList.SuppressListChangedEvent = true;
            try
            {
                using (var dbProvider = DataAccessManager.NewProjectProvider("sel_RemoteAreaAssociationInObject"))
                {
                    dbProvider.Add("@InpParentID", OwnerOfTheList.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row yields the cached association when one exists; the check below adds
                        // only non-null ones whose parent is this owner, so rows that no longer match
                        // the in-memory parent are left out.
                        RemoteAreaDomainObjectAssociation newRemoteAreaDONArea =
                            RemoteAreaDomainObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        //Modified to support Undo functionality 
                        if (newRemoteAreaDONArea != null && newRemoteAreaDONArea.BelridorParent == OwnerOfTheList)
                            Add(newRemoteAreaDONArea);
                    }
                }
            }
            finally
            {
                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
        internal void AddNewRemoteAreaAssociation(Area area)
        {
            // The association is created with the owner as its parent and the given area, then
            // added to this list.
            var item = RemoteAreaDomainObjectAssociation.Create(GetNextObjectName(3), OwnerOfTheList, area);
            Add(item);
        }
        #endregion

    }
}
