/*
 * Holds the fixture assignments that belong to one project item and fills that list on demand.
 * Fetch takes the children from the cache when the cache can supply them. Otherwise it reads them
 * from the project database, but only for owners that are already saved. AddNew creates an
 * assignment through the factory, appends it and hands it back. Both constructors set the same
 * localized default base name for items.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Factory;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// DoaminObjectListBase for ObjectType 'FixtureAssignment'.
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject" />
    internal class FixtureAssignmentList : DomainObjectListBase<FixtureAssignment, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Default Constructor that is being used by Fetch Function
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="listName"></param>
        /// <remarks>We need to that Fetching of FixtureAssignment needs to fetch the FixtureAssignmentList for proper configuration of the Object tree </remarks>
        public FixtureAssignmentList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // Sets the default item base name to the localized fixture-assignment text, so items
            // in this list get localized names.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FIXTURE_ASSIGNMENT_NAME);
        }

        /// <summary>
        /// <see cref="FixtureAssignmentList.FixtureAssignmentList(ProjectDomainObjectBase, string, OnItemsClearHandler{FixtureAssignment})"/>
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="listName"></param>
        /// <param name="onFixtureAssignmentListClear"></param>
        public FixtureAssignmentList(ProjectDomainObjectBase parent, string listName, OnItemsClearHandler<FixtureAssignment> onFixtureAssignmentListClear)
            : base(parent, listName, onFixtureAssignmentListClear)
        {
            // Sets the same localized base name as the other constructor; the only difference is
            // the clear handler passed to the base.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FIXTURE_ASSIGNMENT_NAME);
        }

        /// <summary>
        /// Fetch all FixtureAssignments in this "List".
        /// </summary>
        public override void Fetch()
        {
            // List-changed events on the owner are held off while items are added one at a time,
            // and switched back on at the end of Fetch.
            OwnerOfTheList.SuppressListChangedEvent = true;
            // Asks the cache for every FixtureAssignment child of the owner; the returned status
            // says whether the cache can answer.
            CacheGetAllChildrenResult childrenList = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.FixtureAssignment);
            // Any status other than AllObjectsNotLoaded means the cached children are used and the
            // database is not read.
            if (childrenList.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                CreateListFromMemory(childrenList, new ObjectType[] { ObjectType.FixtureAssignment }, true);
            }
            else
            {
                // An owner that is still new has nothing stored yet, so no database call is made
                // and the list stays as it is.
                if (OwnerOfTheList.IsNew == false)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_FixtureAsnmtsInParent"))
                    {
                        // The query is limited to rows whose parent is the owner's id.
                        dbProvider.Add("@InpParentID", OwnerOfTheList.Id);
                        IBelridorDataReader loadDataReader = dbProvider.ExecuteReader();
                        while (loadDataReader.Read())
                        {
                            // Returns the cached object when one exists for the row, so the same
                            // assignment is not held as two separate instances.
                            FixtureAssignment fixtureAssignment = FixtureAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(loadDataReader);
                            Add(fixtureAssignment);
                        }
                    }
                }
            }
            OwnerOfTheList.SuppressListChangedEvent = false;
        }

        /// <summary>
        /// Adds an new FixtureAssignment object to this list.
        /// </summary>
        /// <returns>Returns an new FixtureAssignment object.</returns>
        public override FixtureAssignment AddNew()
        {
            // The factory builds the assignment, named by GetNextObjectName, with the owner as
            // parent. It is added here, so the object returned is the one held in the list.
            FixtureAssignment fixtureAssignment = DomainObjectFactory.CreateFixtureAssignment(GetNextObjectName(3), OwnerOfTheList);
            Add(fixtureAssignment);
            return fixtureAssignment;
        }
    }
}
