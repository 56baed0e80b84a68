/*
 * Holds the emergency test groups that belong to one Domain. Fetch loads them from the project
 * database through the stored procedure keyed by domain id, reusing cached group objects, and
 * leaves OwnerOfTheList pointing at the fetched Domain. The AddNew and InsertNew overloads create
 * a group parented to the owning domain. The group is named either by the caller or by
 * GetNextObjectName, and is placed at the end or at a given index.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// DaliEmergencyTestGroupList
    /// </summary>
    internal class DaliEmergencyTestGroupList : DomainObjectListBase<DaliEmergencyTestGroup, Domain>
    {
        #region Constructors/Factory/Cloning

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="parent">The parent domain object for the PodGroup list</param>
        /// <param name="listName">List name for the objects.</param>
        public DaliEmergencyTestGroupList(Domain parent, string listName)
            : base(parent, listName)
        {
            // The default item base name comes from the localized ImpactGroup string, so it
            // follows the language active when the list is built.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ImpactGroup);
        }

        #endregion

        #region Database Utilities

        /// <summary>
        /// Fetch the DaliEmergencyTestGroupList Objects from DB
        /// </summary>
        public override void Fetch()
        {
            // The id is read before the owner is replaced, because both the load and the
            // reassignment below rely on it.
            uint parentDomainId = this.OwnerOfTheList.Id;
            Domain domain = Domain.Fetch(parentDomainId);
            FetchDaliEmergencyTestGroupList(parentDomainId);
            // Runs after the load, so the owner ends up as the fetched Domain even when the owner
            // was new and no rows were read.
            OwnerOfTheList = domain;
        }

        /// <summary>
        /// Gets the DaliEmergencyTestGroupList by domainId and inserts the each DaliEmergencyTestGroup 
        /// in to the DaliEmergencyTestGroupList object
        /// </summary>
        /// <param name="parentDomainId">Domain Id</param>
        private void FetchDaliEmergencyTestGroupList(uint parentDomainId)
        {
            // Since this is a new object, there is no parent to retrieve.
            if (!this.OwnerOfTheList.IsNew)
            {
                // Rows are read only for an owner that already exists; a new domain keeps an empty
                // list.
                using (IDBProvider statementProvider = DataAccessManager.NewProjectProvider("sel_DaliEmgncyTestGrpsInDomain"))
                {
                    // Add parameter
                    statementProvider.Add("@DomainID", parentDomainId);

                    // Fetch from DB
                    IBelridorDataReader reader = statementProvider.ExecuteReader();
                    // The owner is swapped for the fetched Domain before events are suppressed, so
                    // suppression applies to the instance the list now points at.
                    this.OwnerOfTheList = Domain.Fetch(parentDomainId);
                    // List-changed events are turned off while rows are added, and are set back to
                    // false afterwards rather than to their earlier value.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        // Returns the cached group for the row's id when one exists, so repeated
                        // fetches do not create duplicate instances.
                        DaliEmergencyTestGroup fixturePodGroup = DaliEmergencyTestGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(fixturePodGroup);
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create and add a new <see cref="DaliEmergencyTestGroup"/> to the domain
        /// </summary>
        /// <returns><see cref="DaliEmergencyTestGroup"/> object</returns>
        public override DaliEmergencyTestGroup AddNew()
        {
            // Named by GetNextObjectName and parented to the owning domain before being appended.
            DaliEmergencyTestGroup daliEmergencyTestGroup = DaliEmergencyTestGroup.Create(this.GetNextObjectName(), this.OwnerOfTheList);
            this.Add(daliEmergencyTestGroup);

            return daliEmergencyTestGroup;
        }

        /// <summary>
        /// Inserts a new item to a specified index of the list
        /// </summary>
        /// <param name="index">Index at which the new item is to be inserted</param>
        /// <returns>Inserted Pod Group</returns>
        public override DaliEmergencyTestGroup InsertNew(int index)
        {
            DaliEmergencyTestGroup daliEmergencyTestGroup = DaliEmergencyTestGroup.Create(this.GetNextObjectName(), this.OwnerOfTheList);
            // Created the same way as in AddNew, but placed at the given index instead of the end.
            this.Insert(index, daliEmergencyTestGroup);
            return daliEmergencyTestGroup;
        }


        /// <summary>
        /// Create and add a new <see cref="DaliEmergencyTestGroup"/> to the domain
        /// </summary>
        /// <returns><see cref="DaliEmergencyTestGroup"/> object</returns>
        public override DaliEmergencyTestGroup AddNew(string name)
        {
            // The caller's name is used as given, with no uniqueness step here.
            DaliEmergencyTestGroup daliEmergencyTestGroup = DaliEmergencyTestGroup.Create(name, this.OwnerOfTheList);
            this.Add(daliEmergencyTestGroup);

            return daliEmergencyTestGroup;
        }

        /// <summary>
        /// Inserts a new item to a specified index of the list.
        /// </summary>
        /// <param name="index">Index at which the new item is to be inserted</param>
        /// <param name="name">Name of the Pod Group</param>
        /// <returns>Inserted Pod Group</returns>
        public override DaliEmergencyTestGroup InsertNew(int index, string name)
        {
            DaliEmergencyTestGroup daliEmergencyTestGroup = DaliEmergencyTestGroup.Create(name, this.OwnerOfTheList);
            this.Insert(index, daliEmergencyTestGroup);
            return daliEmergencyTestGroup;
        }

        #endregion Public Methods
    }
}
