/*
 * Holds one user's area associations. For an existing user it loads them from the project database
 * through the association cache, and it creates new ones with that user as owner. Loading points
 * OwnerOfTheList at the cached user and suppresses its list-changed events while rows are added.
 * UserAreaAssociationDictionary offers a lookup from area to association built from the list
 * contents.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// List to store all the user area association objects
    /// </summary>
    public class UserAreaAssociationList : DomainObjectListBase<UserAreaAssociation, User>
    {
        /// <summary>
        /// Assigned only by the property below; the same dictionary is returned on every later
        /// read, refilled from the list contents each time.
        /// </summary>
        Dictionary<Area, UserAreaAssociation> userAreaAssociationDictionary;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="listName"></param>
        public UserAreaAssociationList(User parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UserAreaAssociation);
        }

        /// <summary>
        /// returns a dictionary of the areas associated with user as keys and association as values
        /// </summary>
        public Dictionary<Area, UserAreaAssociation> UserAreaAssociationDictionary
        {
            get
            {
                // Each association's Area becomes a key, so two associations with the same area
                // make Dictionary.Add throw. An association with no area gives a null key, which
                // Add also rejects.
                if (userAreaAssociationDictionary == null)
                {
                    userAreaAssociationDictionary = new Dictionary<Area, UserAreaAssociation>();
                }
                userAreaAssociationDictionary.Clear();

                foreach (UserAreaAssociation userAreaAssociationpair in this)
                {
                    userAreaAssociationDictionary.Add(userAreaAssociationpair.Area, userAreaAssociationpair);
                }
                return userAreaAssociationDictionary;
            }
        }

        /// <summary>
        /// This function creates a data structure of user area association objects by fetching everything from the database.
        /// </summary>
        public override void Fetch()
        {
            // The owner is fetched by id before loading and assigned back afterwards, so the list
            // ends up owned by the cached User instance for that id.
            uint parentUserId = OwnerOfTheList.Id;
            User user = User.Fetch(parentUserId);
            FetchUserAreaAssociationList(parentUserId);
            OwnerOfTheList = user;
        }

        /// <summary>
        /// Fetches the user area association list from the database. This method is called by the Fetch method.
        /// </summary>
        /// <param name="parentUserId"></param>
        private void FetchUserAreaAssociationList(uint parentUserId)
        {
            //To avoid the Fetch() of objects when the project is newly created. 
            if (!OwnerOfTheList.IsNew)
            {

                // A new owner has no rows yet, so the query is skipped and the list stays empty.
                // Otherwise each row becomes an association through the cache, so rows that are
                // already loaded reuse their instances.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_UserAreaAssociation"))
                {
                    //Add the required parameters
                    dbProvider.Add("@InpUserID", (uint?)parentUserId);
                    //Execute
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    //Since we add items to the list in the List Load Item method we have to 
                    //prevent the parent from going to dirty mode
                    OwnerOfTheList = User.Fetch(parentUserId);
                    // Suppression covers only the read loop, so the Add calls below do not raise
                    // list-changed on the owner; it is switched back on right after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    //Iterate through
                    while (reader.Read())
                    {
                        UserAreaAssociation userAreaAssociation = UserAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(userAreaAssociation);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds a new domain object to the strongly typed list and also associates it with the Parent domain object it,.e the DomainControl
        /// </summary>
        /// <returns></returns>
        public override UserAreaAssociation AddNew()
        {

            // Each new association gets the default name and the owning user from OwnerOfTheList;
            // its area is assigned afterwards.
            UserAreaAssociation userObject = UserAreaAssociation.Create(OwnerOfTheList);
            this.Add(userObject);
            return userObject;
        }

        /// <summary>
        /// Overloaded method to Insert a new Domain Object at a certain index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override UserAreaAssociation InsertNew(int index)
        {
            // Created the same way as in AddNew, but placed at the given index instead of the end.
            UserAreaAssociation addedObject = UserAreaAssociation.Create(OwnerOfTheList);
            this.Insert(index, addedObject);
            return addedObject;
        }

        /// <summary>
        /// This method creates a new object.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override UserAreaAssociation AddNew(string name)
        {
            UserAreaAssociation userObject = UserAreaAssociation.Create(OwnerOfTheList);
            this.Add(userObject);
            return userObject;
        }

        /// <summary>
        /// Overloaded method to Insert a new Domain Object at a certain index. This method is used for info objects to
        /// establish maps between objects before creating the instances.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override UserAreaAssociation InsertNew(int index, string name)
        {
            UserAreaAssociation addedObject = UserAreaAssociation.Create(OwnerOfTheList);
            this.Insert(index, addedObject);
            return addedObject;
        }
    }
}
