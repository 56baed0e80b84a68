/*
 * Holds one user's macro associations. For an existing user it loads them from the project
 * database through the association cache, and it creates a new one for a given preset. Loading
 * points OwnerOfTheList at the cached user and suppresses its list-changed events while rows are
 * added.
 */
using System.Collections.Generic;
using System.Text;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Xml.Serialization;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// List to store all the user macro association objects
    /// </summary>
    public class UserMacroAssociationList : DomainObjectListBase<UserMacroAssociation, User>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="listName"></param>
        public UserMacroAssociationList(User parent, string listName) : base(parent, listName) 
        {
            // Unlike the other lists, the default base name is read in the invariant culture.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UserMacroAssociation, I18NManager.InvariantCulture);
        }

        /// <summary>
        /// This function creates a data structure of user macro association objects by fetching everything from the database.
        /// </summary>
        public override void Fetch()
        {
            // Unlike the area list, Fetch leaves OwnerOfTheList as the user fetched inside the
            // helper.
            uint parentUserId = OwnerOfTheList.Id;
            FetchUserMacroAssociationList(parentUserId);
        }

        /// <summary>
        /// Fetches the user macro association list from the database. This method is called by the Fetch method.
        /// </summary>
        /// <param name="parentUserId"></param>
        private void FetchUserMacroAssociationList(uint parentUserId)
        {
            //To avoid the Fetch() of objects when the project is newly created. 
            if (!OwnerOfTheList.IsNew)
            {
                // New owners skip the query. Otherwise each row selected by user id goes through
                // the association cache, so associations that are already loaded are reused, and
                // events are suppressed only for the read loop.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_UserMacroAssnInUser"))
                {
                    //Add the required parameters
                    dbProvider.Add("@InpUserID", (uint?)parentUserId);
                    //Execute
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    //Since we add items to the list in the List Load Item method we have to 
                    //prevent the parent from going to dirty mode
                    OwnerOfTheList = User.Fetch(parentUserId);
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    try
                    {
                        //Iterate through
                        while (reader.Read())
                        {
                            UserMacroAssociation userMacroAssociation = UserMacroAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            this.Add(userMacroAssociation);
                        }
                    }
                    finally
                    {
                        OwnerOfTheList.SuppressListChangedEvent = false;
                    }
                }
            }
        }

        public UserMacroAssociation AddNew(Preset macroPreset)
        {
            // Both the preset and the owning user are passed to UserMacroAssociation.Create, and
            // the result is appended to this list.
            UserMacroAssociation userObject = UserMacroAssociation.Create(macroPreset, OwnerOfTheList);
            this.Add(userObject);
            return userObject;
        }
    }
}
