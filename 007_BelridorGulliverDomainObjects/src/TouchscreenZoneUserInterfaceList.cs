/*
 * Holds the TouchscreenZoneUserInterface objects of one TouchscreenFunctionGroup and builds new
 * ones through TouchscreenZoneUserInterface.Create, so each gets its association, component number
 * and output count before it joins the list. AddNew with only an associated object takes that
 * object's name cut to 19 characters and turns to GetNextObjectName when it clashes with an
 * existing item; the other overloads use a given name as is, or a generated one. Fetch rebuilds
 * the contents from the database row by row through the cache-aware creation path.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// List of TouchscreenZoneUserInterface objects common functionality for a TouchscreenZoneUserInterface list
    /// </summary>    
    internal class TouchscreenZoneUserInterfaceList : DomainObjectListBase<TouchscreenZoneUserInterface, TouchscreenFunctionGroup>
    {
        #region Constructor  
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">The parent object</param>
        /// <param name="listName">The list name</param>
        public TouchscreenZoneUserInterfaceList(TouchscreenFunctionGroup parent, string listName)
            : base(parent, listName)
        {
            // This localized text is the base GetNextObjectName starts from; AddNew may overwrite
            // it with a name-based base on a clash, and that replacement stays for later calls.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.S13796_TouchScreenZoneUserInterface, null);
        }
        #endregion

        /// <summary>
        /// Populate the list with fetched data from database
        /// </summary>
        public override void Fetch()
        {
            // Hold on to the id, because this "Will" be current object when FetchProcessXList is called. 
            // We are about to destroy the contents of this list, in FetchProcessXList
            uint id = OwnerOfTheList.Id;
            // This fetch happens before the reload, so the owner restored afterwards is the group
            // returned for this id at this point, not the one
            // FetchTouchscreenZoneUserInterfaceList assigns.
            TouchscreenFunctionGroup tempTouchscreenFunctionGroup = TouchscreenFunctionGroup.Fetch(id);
            
            // Fetch consumes/destroys the content in this TouchscreenZoneUserInterfaceList
            FetchTouchscreenZoneUserInterfaceList(id);
            
            // Put it back.
            OwnerOfTheList = tempTouchscreenFunctionGroup;
        }

        /// <summary>
        /// Populate the list with fetched data from database for the specified TouchscreenFunctionGroup
        /// </summary>
        /// <param name="parentTouchscreenFunctionGroupId">The id of the parent touchscreen function group</param>
        private void FetchTouchscreenZoneUserInterfaceList(uint parentTouchscreenFunctionGroupId)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TscrZoneUiInTscrFunctionGrp"))
            {
                dbProvider.Add("@TouchscreenFunctionGroupID", parentTouchscreenFunctionGroupId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // The owner is set from a fresh fetch before any row is read, and its list-changed
                // events are held off while rows are added, then turned back on; an empty result
                // adds nothing.
                OwnerOfTheList = TouchscreenFunctionGroup.Fetch(parentTouchscreenFunctionGroupId);
                OwnerOfTheList.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                   // Rows whose ids are already cached yield the cached instance rather than one
                   // read from this row.
                   TouchscreenZoneUserInterface item = TouchscreenZoneUserInterface.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                   base.Add(item);
                }

                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        #region Add/Remove
        /// <summary>
        /// Create a new touchscreen zone user interface and add it to the list
        /// </summary>
        /// <param name="associatedObject">Object being associated.</param>
        /// <returns>Return a touchscreen zone user interface object created</returns>
        public TouchscreenZoneUserInterface AddNew(ProjectDomainObjectBase associatedObject)
        {
            // The display name starts from the associated object's Name, keeping at most 19
            // characters: a 12-character name is used whole, while a 25-character name keeps its
            // first 19 and sets modifieddisplayName. The associated object and its Name must be
            // non-null.
            string displayName;
            bool modifieddisplayName = false;

            /*
            * touchscreen zone user interface name needs to be updated with the display name of the zone/shadegroup it is being created for
            * truncate display name to 19 characters if it is more than 19 characters
            */
            if (associatedObject.Name.Length <= 19)
            {
                displayName = associatedObject.Name;
            }
            else
            {
                modifieddisplayName = true;
                displayName = associatedObject.Name.Substring(0, 19);
            }

            // The clash test runs on the possibly shortened name. On a clash the new base is the
            // first 15 characters of the original name when it was cut, otherwise the whole uncut
            // name; a clashing 25-character name thus gives a 15-character base and a clashing
            // 10-character name a 10-character base.
            if (IsDisplayNameDuplicate(displayName))
            {
                if (modifieddisplayName)
                {
                    DefaultItemBaseName = associatedObject.Name.Substring(0, 15);
                }
                else
                {
                    DefaultItemBaseName = displayName;
                }

                // DefaultItemBaseName keeps this new base after the call, so a later InsertNew
                // without a name calls GetNextObjectName with it still set.
                displayName = GetNextObjectName(3);
            }

            // Without a clash the name is the associated object's name or its 19-character prefix;
            // the constructor also stores it as the initial DisplayZoneName.
            TouchscreenZoneUserInterface newTouchscreenZoneUserInterface = TouchscreenZoneUserInterface.Create(displayName, OwnerOfTheList, associatedObject);
            Add(newTouchscreenZoneUserInterface);
            return newTouchscreenZoneUserInterface;
        }

        /// <summary>
        /// This method checks whether the new name entered for the touchscreen zone user interface is a duplicate within the touchscreen function group 
        /// </summary>
        /// <param name="name">The name to be checked</param>
        /// <returns>True if duplicate else false</returns>
        private bool IsDisplayNameDuplicate(string name)
        {
            bool isDuplicate = false;

            foreach (TouchscreenZoneUserInterface item in Items)
            {
                // The candidate is trimmed and compared with each item's Name ordinally, ignoring
                // case, so "Kitchen " clashes with an existing "KITCHEN"; item names are not
                // trimmed and DisplayZoneName is not examined.
                if (item.Name.Equals(name.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    isDuplicate = true;
                    break;
                }
            }

            return isDuplicate;
        }

        /// <summary>
        /// Inserts a new touchscreen zone user interface into the list at a specified place.
        /// </summary>
        /// <param name="index">Index of where to insert</param>
        /// <param name="associatedObject">Object being associated.</param>
        /// <returns>Return a touchscreen zone user interface object created</returns>  
        public TouchscreenZoneUserInterface InsertNew(int index, ProjectDomainObjectBase associatedObject) 
        {
            // The name comes from GetNextObjectName with the current DefaultItemBaseName, which
            // may still hold a base set by an earlier clashing AddNew.
            TouchscreenZoneUserInterface newTouchscreenZoneUserInterface = TouchscreenZoneUserInterface.Create(GetNextObjectName(3), OwnerOfTheList, associatedObject);
            Insert(index, newTouchscreenZoneUserInterface);
            return newTouchscreenZoneUserInterface;
        }

        /// <summary>
        /// Create a new touchscreen zone user interface and add it to the list
        /// </summary>
        /// <param name="name">Name of the touchscreen zone user interface being added</param>
        /// <param name="associatedObject">Object being associated.</param>
        /// <returns>Return a touchscreen zone user interface object created</returns>
        public TouchscreenZoneUserInterface AddNew(string name, ProjectDomainObjectBase associatedObject)
        {
            // The given name is used as is, with no duplicate check and no 19-character cut.
            TouchscreenZoneUserInterface newTouchscreenZoneUserInterface = TouchscreenZoneUserInterface.Create(name, OwnerOfTheList, associatedObject);
            Add(newTouchscreenZoneUserInterface);
            return newTouchscreenZoneUserInterface;
        }
        
        /// <summary>
        /// Inserts a new touchscreen zone user interface into the list at a specified place.
        /// </summary>
        /// <param name="index">Index of where to insert</param>
        /// <param name="name">Name of the touchscreen zone user interface being inserted</param>
        /// <param name="associatedObject">Object being associated.</param>
        /// <returns>Return a touchscreen zone user interface object created</returns>  
        public TouchscreenZoneUserInterface InsertNew(int index, string name, ProjectDomainObjectBase associatedObject)
        {
            // Same as the named AddNew, but the item is placed at index through Insert instead of
            // appended.
            TouchscreenZoneUserInterface newTouchscreenZoneUserInterface = TouchscreenZoneUserInterface.Create(name, OwnerOfTheList, associatedObject);
            Insert(index, newTouchscreenZoneUserInterface);
            return newTouchscreenZoneUserInterface;
        }
        #endregion
    }
}
