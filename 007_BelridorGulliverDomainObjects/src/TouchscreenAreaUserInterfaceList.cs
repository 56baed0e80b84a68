/*
 * Holds the screens of one TouchscreenDeviceUserInterface and creates new ones through
 * TouchscreenAreaUserInterface.Create. Fetch loads the owner first and then reads its screens
 * through the cache-aware factory, holding back list-change events until every row is added.
 * AddNew(Area) derives a display name of at most 19 characters from the area name. When that name
 * clashes case-insensitively with an existing item's Name, it changes DefaultItemBaseName and asks
 * for a numbered name. The other add and insert overloads take the name as given.
 */
using System;
using System.Globalization;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a list of TouchscreenAreaUserInterface.
    /// </summary>	

    internal class TouchscreenAreaUserInterfaceList :
        DomainObjectListBase<TouchscreenAreaUserInterface, TouchscreenDeviceUserInterface>
    {

        #region Constructors
        /// <summary>
        /// Activates the TouchscreenAreaUserInterfaceList.
        /// </summary>
        /// <param name="parent">The TouchscreenDeviceUserInterface that contains this TouchscreenAreaUserInterfaceList</param>
        /// <param name="listName">Name of the list, usually the same as the generic type. Should be the same as the name of the property.</param>
        public TouchscreenAreaUserInterfaceList(TouchscreenDeviceUserInterface parent, string listName)
            : base(parent, listName)
        {
            // Localized default base name, fetched with a null culture. AddNew(Area) overwrites
            // this value when it has to number a duplicate, and the new value stays in place for
            // later numbered names in this list.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(
                                          (I18NStringKey)I18NStringKey.StringLiteral_ObjectTreeView_Node_TouchscreenArea,
                                          (CultureInfo)null);//: "TouchscreenArea";
        }
        #endregion

        #region Fetch Methods
        /// <summary>
        /// Fetches the list from the database.
        /// </summary>
        /// <returns>void</returns>
        public override void Fetch()
        {
            //Get the parent id
            uint parentTouchscreenDeviceUserInterfaceId = OwnerOfTheList.Id;

            //Fetch processor before the list.  This is needed for Cache speed improvements.
            TouchscreenDeviceUserInterface processor = TouchscreenDeviceUserInterface.Fetch(parentTouchscreenDeviceUserInterfaceId);

            FetchTouchscreenAreaUserInterfaceList(parentTouchscreenDeviceUserInterfaceId);

            // The owner is set to the fetched instance after the items have been read.
            OwnerOfTheList = processor;
        }

        private void FetchTouchscreenAreaUserInterfaceList(uint parentTouchscreenDeviceUserInterfaceId)
        {
            // A new owner has no rows in the database yet, so no query is made and the list keeps
            // what it already holds.
            if (OwnerOfTheList.IsNew)
            {
                return;
            }

            using (IDBProvider dataObject = DataAccessManager.NewProjectProvider("sel_TscrAreaUiInTscrDeviceUi"))
            {
                dataObject.Add("@TouchscreenDeviceUiID", parentTouchscreenDeviceUserInterfaceId);
                IBelridorDataReader reader = dataObject.ExecuteReader();
                //Fetch processor before the list.  This is needed for Cache speed improvements.
                OwnerOfTheList = TouchscreenDeviceUserInterface.Fetch(parentTouchscreenDeviceUserInterfaceId);

                //throw the child list change event once the list is fully loaded
                OwnerOfTheList.SuppressListChangedEvent = true;

                // Each row goes through the cache-aware factory, so screens already loaded
                // elsewhere are reused instead of rebuilt.
                while (reader.Read())
                {
                    var itemFromDatabase = TouchscreenAreaUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    Add(itemFromDatabase);
                }
                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
        #endregion

        #region List Methods

        /// <summary>
        /// Adds a new TouchscreenAreaUserInterface to the list.
        /// </summary>
        /// <param name="associatedArea"></param>
        /// <returns></returns>
        public TouchscreenAreaUserInterface AddNew(Area associatedArea)
        {
            //We need to set the default display name to be 19 chars max. 
            //This method is overloaded, and adding several overrides makes using the 
            //overloads confusing.  By shortening the name if 19 chars, we still ensure
            //the internal propery "Name" is set properly to the full length, and the
            //Display Name is not > 19 chars.
            string validDisplayName;
            bool truncatedBaseName = false;
            // Example: a 25-character area name becomes its first 19 characters and sets
            // truncatedBaseName, while a 12-character name is used whole.
            if (associatedArea.Name.Length <= 19)
            {
                validDisplayName = associatedArea.Name;
            }
            else
            {
                truncatedBaseName = true;
                validDisplayName = associatedArea.Name.Substring(0, 19);

            }

            //This method will always check to see if there is a
            //display name duplicate, over-riding the standard naming
            //convention of adding " 1, 2..." to the duplicate.
            //In the case where the Name is > 19, the auto increment needs
            //to happen to avoid a loop.    
            if (IsDisplayNameDuplicate(validDisplayName))
            {
                // On a clash, a long area name is cut to 16 characters as the numbering base,
                // leaving 3 of the 19 characters free. A short name is used whole.
                if (truncatedBaseName)
                {
                    DefaultItemBaseName = associatedArea.Name.Substring(0, 16);
                }
                else
                {
                    DefaultItemBaseName = validDisplayName;
                }

                // The numbered name comes from the list base class, and this call follows the
                // assignment to DefaultItemBaseName above. Its result replaces the clashing
                // display name.
                validDisplayName = GetNextObjectName(2); //add a + 1
            }


            //Add the new TouchscreenAreaUserInterface to the list.
            var newItem = TouchscreenAreaUserInterface.Create(validDisplayName, OwnerOfTheList, associatedArea);
            Add(newItem);

            return newItem;
        }


        /// <summary>
        /// Checks the name of all items in the list.  (Case insensitive)
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool IsDisplayNameDuplicate(string name)
        {
            // Compares against each item's Name, which SetPropertyInternal keeps equal to its
            // display name. OrdinalIgnoreCase makes Lobby and LOBBY a clash, and an empty list
            // returns false.
            const StringComparison compareType = StringComparison.OrdinalIgnoreCase;
            bool isDuplicate = false;

            foreach (var tsAreaUi in Items)
            {
                if (tsAreaUi.Name.Equals(name, compareType))
                {
                    isDuplicate = true;
                    break;
                }
            }

            return isDuplicate;
        }


        /// <summary>
        /// Inserts a new TouchscreenAreaUserInterface object at index in the list.
        /// </summary>
        public TouchscreenAreaUserInterface InsertNew(int index, Area associatedArea)
        {
            //Add the new TouchscreenAreaUserInterface to the list.
            var newItem = TouchscreenAreaUserInterface.Create(associatedArea.Name, OwnerOfTheList, associatedArea);
            // Unlike AddNew(Area), the full area name is used here, with no truncation and no
            // duplicate check.
            Insert(index, newItem);

            return newItem;
        }

        /// <summary>
        /// Adds a new TouchscreenAreaUserInterface object to the list  with the given name.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="associatedArea"></param>
        public TouchscreenAreaUserInterface AddNew(string name, Area associatedArea)
        {
            // The caller's name is used as given, with no length or duplicate handling in this
            // method.
            TouchscreenAreaUserInterface newItem = TouchscreenAreaUserInterface.Create(name, OwnerOfTheList, associatedArea);
            Add(newItem);

            return newItem;
        }

        /// <summary>
        /// Inserts a new TouchscreenAreaUserInterface object at index in the list with the given name.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="name"></param>
        /// <param name="associatedArea"></param>
        public TouchscreenAreaUserInterface InsertNew(int index, string name, Area associatedArea)
        {
            TouchscreenAreaUserInterface newItem = TouchscreenAreaUserInterface.Create(name, OwnerOfTheList, associatedArea);
            Insert(index, newItem);

            return newItem;
        }
        #endregion
    }
}
