/*
 * Holds the user preference associations that belong to one user. AddNew creates an association
 * for a preference and appends it. Fetch fills the list from the cache or from the project
 * database, with the owner's list-changed events suppressed throughout.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class UserPreferenceAssociationList : DomainObjectListBase<UserPreferenceAssociation, User>
    {
        #region Constructors

        /// <summary>
        /// Constructor for the UserPreferenceAssociationList Class.
        /// </summary>
        /// <param name="parent">parent( user object) of this UserPreferenceAssociationList</param>
        /// <param name="listName">name of this UserPreferenceAssociationList</param>
        public UserPreferenceAssociationList(User parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = "UserPreferenceAssociation";
        }

        #endregion

        #region Methods

        public UserPreferenceAssociation AddNew(UserPreference userPreference)
        {
            // Create also passes the new association to the preference's AssignItemInternal before
            // it is added here.
            var userPreAssocInstance = UserPreferenceAssociation.Create(userPreference, OwnerOfTheList);
            this.Add(userPreAssocInstance);
            return userPreAssocInstance;
        }

        public override void Fetch()
        {
            OwnerOfTheList.SuppressListChangedEvent = true;

            // Check cache
            CacheGetAllChildrenResult cacheGetAllChildrenResult = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.UserPreferenceAssociation);
            // Unless the cache reports this child type as AllObjectsNotLoaded, the list is built
            // from the cached children; otherwise rows are read from the database.
            if (cacheGetAllChildrenResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                // Child collection is wholly in Cache
                CreateListFromMemory(cacheGetAllChildrenResult, new ObjectType[] { ObjectType.UserPreferenceAssociation }, false);
            }
            else
            {
                // For a new user no query runs and the list is left unchanged.
                if (!OwnerOfTheList.IsNew)
                {
                    using (var provider = DataAccessManager.NewProjectProvider("sel_UserPreferenceAssociationsForUser"))
                    {
                        provider.Add("@InpUserID", OwnerOfTheList.Id);
                        var reader = provider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Rows already cached return the cached instance, so the list and the
                            // cache share the same objects.
                            var userPreferenceAssociation = UserPreferenceAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            this.Add(userPreferenceAssociation);
                        }
                    }
                }
            }

            OwnerOfTheList.SuppressListChangedEvent = false;
        }
        #endregion
    }
}
