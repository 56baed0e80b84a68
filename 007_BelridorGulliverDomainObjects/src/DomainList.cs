/*
 * Holds the domains of one project. Fetch loads them from the project database, reusing cached
 * domains, and the AddNew and InsertNew overloads create domains owned by the list's project and
 * add them, either at the end or at a given position.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain List object.
    /// </summary>
    internal class DomainList : DomainObjectListBase<Domain, Project>
	{
		#region Constructor

        /// <summary>
        /// Constructor for DomainList.
        /// </summary>
        /// <param name="parent">Parent project.</param>
        /// <param name="listName">Name of the list.</param>
        public DomainList(Project parent, string listName)
            : base(parent, listName)
		{
			// Localized base name for items of this list.
			DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Domain);
		}

		#endregion

		 #region Public methods

        /// <summary>
        /// Fetches list of Domains.
        /// </summary>
        public override void Fetch()
        {
            uint projectId = OwnerOfTheList.Id;
            // A project not yet saved has no domain rows, so nothing is read and the list is left
            // as it is.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DomainsInProject"))
                {
                    provider.Add("@ProjectID", projectId);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    // The owner is replaced by the instance Project.Fetch returns for the same id
                    // before the rows are added.
                    OwnerOfTheList = Project.Fetch(projectId);
                    // List-changed events are held off while the rows are added and are turned
                    // back on after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // A cached domain is reused when one exists, so reloading never creates a
                        // second object for the same id.
                        Domain item = Domain.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(item);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Creates a new Domain, adds to list and returns it.
        /// </summary>
        /// <returns>New Domain.</returns>
        public override Domain AddNew()
        {
            // The name comes from GetNextObjectName for the domain object type, and the owner is
            // the list's project.
            Domain newDomain = Domain.Create(GetNextObjectName(ObjectType.Domain), OwnerOfTheList);
            base.Add(newDomain);
            return newDomain;
        }

        /// <summary>
        /// Creates new Domain, inserts it in the list at the specified position and returns it.
        /// </summary>
        /// <param name="index">Position to be inserted.</param>
        /// <returns>New Domain.</returns>
        public override Domain InsertNew(int index)
        {
            Domain newDomain = Domain.Create(GetNextObjectName(ObjectType.Domain), OwnerOfTheList);
            // The new domain goes in at index; the valid range is decided by the base list's
            // Insert.
            base.Insert(index, newDomain);
            return newDomain;
        }

        /// <summary>
        /// Creates new Domain with the given name, adds it to the list and returns it.
        /// </summary>
        /// <param name="name">Name for new Domain.</param>
        /// <returns>New Domain.</returns>
        public override Domain AddNew(string name)
        {
            // The given name is used as it is, with no generated name.
            Domain newDomain = Domain.Create(name, OwnerOfTheList);
            base.Add(newDomain);
            return newDomain;
        }

        /// <summary>
        /// Creates new Domain, inserts it in the list at the specified position and returns it.
        /// </summary>
        /// <param name="index">Position to be inserted.</param>
        /// <param name="name">Name for new Domain.</param>
        /// <returns>New Domain.</returns>
        public override Domain InsertNew(int index, string name)
        {
            Domain newDomain = Domain.Create(name, OwnerOfTheList);
            base.Insert(index, newDomain);
            return newDomain;
        }
        #endregion
	}
}
