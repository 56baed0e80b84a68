/*
 * Keeps the project's users. It loads every user row from the project database through the user
 * cache and creates new users through the User.Create overloads. Fetch refetches the project by
 * id, loads rows while the project's list-changed events are suppressed, and restores the owner
 * afterwards. Inserting or removing a user also updates the root area of the project's first
 * domain, so that area's alert wrappers follow the user list.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    internal class UserList : DomainObjectListBase<User, Project>
    {
        public UserList(Project parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.User);
        }

        /// <summary>
        /// This function creates a data structure of user objects by fetching everything from the database.
        /// </summary>
        public override void Fetch()
        {
            // Same pattern as the association lists: the project is fetched by id before the load
            // and assigned back as owner afterwards.
            uint parentProjectId = OwnerOfTheList.Id;
            Project project = Project.Fetch(parentProjectId);
            FetchUserList(parentProjectId);
            OwnerOfTheList = project;
        }

        /// <summary>
        /// Fetches the user list from the database. This method is called by the Fetch method.
        /// </summary>
        /// <param name="parentProjectId"></param>
        private void FetchUserList(uint parentProjectId)
        {
            //To avoid the Fetch() of objects when the project is newly created. 
            if (!OwnerOfTheList.IsNew)
            {

                // sel_UserAll takes no parameter, so parentProjectId is used only to refetch the
                // project. Each row goes through the user cache and is placed with LoadItem rather
                // than Add.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_UserAll"))
                {
                    //Execute
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    //Since we add items to the list in the List Load Item method we have to 
                    //prevent the parent from going to dirty mode
                    OwnerOfTheList = Project.Fetch(parentProjectId);
                    // Events are suppressed only while the rows are read and switched back on
                    // right after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    //Iterate through
                    while (reader.Read())
                    {
                        User user = User.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        LoadItem(user);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds a new domain object to the strongly typed list and also associates it with the Parent domain object it,.e the DomainControl
        /// </summary>
        /// <returns></returns>
        public override User AddNew()
        {
            // The name comes from GetNextObjectName, and the project is the owner.
            User userList = User.Create(GetNextObjectName(3), OwnerOfTheList);
            Add(userList);
            return userList;
        }

        /// <summary>
        /// This method creates a new object.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override User AddNew(string name)
        {
            User user = User.Create(name, OwnerOfTheList);
            Add(user);
            return user;
        }

        /// <summary>
        /// This method creates a new object.
        /// </summary>
        /// <returns></returns>
        public User AddNew(string loginId, string password, string emailAddress, UserRoleEnum userRole)
        {
            // These overloads differ only in which account details they pass to User.Create; each
            // one adds the new user through Add and returns it.
            User user = User.Create(loginId, password, emailAddress, userRole, OwnerOfTheList);
            Add(user);
            return user;
        }

        /// <summary>
        /// This method creates a new object.
        /// </summary>
        /// <returns></returns>
        public User AddNew(string loginId, string password, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole)
        {
            User user = User.Create(loginId, password, emailAddress, contextName, contextType, userRole, OwnerOfTheList);
            Add(user);
            return user;
        }

        /// <summary>
        /// This method creates a new object.
        /// </summary>
        /// <returns></returns>
        internal User AddNew(
            string loginId,
            string password,
            string passcode,
            string emailAddress,
            string contextName,
            PrincipalContextEnum contextType,
            UserRoleEnum userRole,
            GulliverApplicationId accessType
        )
        {
            User user = User.Create(loginId, password, passcode, emailAddress, contextName, contextType, userRole, OwnerOfTheList, accessType);
            Add(user);
            return user;
        }

        /// <summary>
        /// Do all generic related things for this operation.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        protected override void InsertItem(int index, User item)
        {
            //Do basic InsertItem.
            base.InsertItem(index, item);

            // The parent is read from the inserted user and cast to Project, so a user whose
            // parent is not a Project makes the cast throw. Only the first domain's root area is
            // updated, with true marking an insert.
            Project item_BelridorParent = (Project)item.BelridorParent;

            //only a single domain is supported and so ok till a better solution is availablle
            item_BelridorParent.GetDomains()[0].RootArea.UpdateAreaAlertWrappers(item, true);
        }

        /// <summary>
        /// This function removes the item at the given index.
        /// </summary>
        /// <param name="index"></param>
        protected override void RemoveItem(int index)
        {
            //Remove the item at the index
            User item = this[index];

            // The user was read from the index before this call, because afterwards that index
            // holds the next user or is out of range.
            base.RemoveItem(index);

            // Same first-domain root-area update as InsertItem, with false marking the user as
            // removed.
            Project item_BelridorParent = (Project)item.BelridorParent;

            //only a single domain is supported and so ok till a better solution is availablle
            item_BelridorParent.GetDomains()[0].RootArea.UpdateAreaAlertWrappers(item, false);
        }
    }
}
