/*
 * Holds the function groups that belong to a touchscreen device UI or area UI. Fetch swaps the
 * owner for its cached or loaded version and then, for owners already stored, reads every child
 * row and adds the cached or newly built group for each. The AddNew and InsertNew pairs build a
 * group under the current owner from a template info, named either explicitly or by the designer
 * text of the group type, and place it at the end or at an index.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is a child list that functions as a list of Touchscreen Function Groups.
    /// </summary>
    class TouchscreenFunctionGroupList : DomainObjectListBase<TouchscreenFunctionGroup, ProjectDomainObjectBase>
    {

        #region Constructor
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="parent">Parent object.</param>
        /// <param name="listName">Name of the list.</param>
        public TouchscreenFunctionGroupList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // Base name for new items comes from the localized touchscreen function group string.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Touchscreen_FunctionGroup, null);
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// This will fetch data.
        /// </summary>
        public override void Fetch()
        {
            // The id is taken before the owner is replaced, so the query below uses the id of the
            // owner this list was built with.
            uint parentId = OwnerOfTheList.Id;

            // For device and area UIs the owner is swapped for the instance Fetch returns; for any
            // other owner type it stays as passed in.
            switch(OwnerOfTheList.ObjectType)
            {
                case ObjectType.TouchscreenDeviceUserInterface:
                    OwnerOfTheList = TouchscreenDeviceUserInterface.Fetch(parentId);
                    break;
                case ObjectType.TouchscreenAreaUserInterface:
                    OwnerOfTheList = TouchscreenAreaUserInterface.Fetch(parentId);
                    break;
            }

            FetchTouchscreenFunctionGroupList(parentId);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Fetch methods.
        /// </summary>
        /// <param name="parentId">owner's objid</param>
        private void FetchTouchscreenFunctionGroupList(uint parentId)
        {
            // An owner not yet stored has no child rows, so no query runs and the list is left as
            // it is.
            if (OwnerOfTheList.IsNew == false)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider(StoredProcedureName.sel_TouchscreenFunctionGroups))
                {
                    provider.Add(SqlObjectKeyWord.InpParentID, parentId);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    // List-changed events are held back while rows are added one by one, and
                    // switched back on once the last row is read.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    // Get all the Touchscreen Function Groups that belong to the parent.
                    while (reader.Read() == true)
                    {
                        // A group already in the cache is reused rather than built again, so each
                        // stored group has one in-memory instance.
                        TouchscreenFunctionGroup TouchscreenFunctionGroup =
                            TouchscreenFunctionGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        Add(TouchscreenFunctionGroup);
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        #endregion Private Methods

        #region AddNew / InsertNew
       
        /// <summary>
        /// Adds a group at the end, named by the designer text of its group type from the template
        /// info.
        /// </summary>
        public TouchscreenFunctionGroup AddNew(TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            TouchscreenFunctionGroup TouchscreenFunctionGroup =
                TouchscreenFunctionGroup.Create(
                    BelridorEnum.GetValueString(touchscreenFunctionGroupInfo.TouchscreenFunctionGroupType, TextFlavor.Designer), base.OwnerOfTheList, touchscreenFunctionGroupInfo);
            base.Add(TouchscreenFunctionGroup);

            return TouchscreenFunctionGroup;
        }
        
        /// <summary>
        /// Inserts a new instance of a <see cref="TouchscreenFunctionGroup"/>.
        /// </summary>
        public TouchscreenFunctionGroup InsertNew(int index, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            TouchscreenFunctionGroup TouchscreenFunctionGroup =
                TouchscreenFunctionGroup.Create(
                    BelridorEnum.GetValueString(touchscreenFunctionGroupInfo.TouchscreenFunctionGroupType, TextFlavor.Designer), base.OwnerOfTheList, touchscreenFunctionGroupInfo);
            // Same as AddNew by type name, but places the group at the given index.
            base.Insert(index, TouchscreenFunctionGroup);

            return TouchscreenFunctionGroup;
        }


        /// <summary>
        /// Adds a new instance of a <see cref="TouchscreenFunctionGroup"/>.
        /// </summary>
        public TouchscreenFunctionGroup AddNew(string name, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            // Uses the caller's name as given instead of the group type's text.
            TouchscreenFunctionGroup TouchscreenFunctionGroup =
               TouchscreenFunctionGroup.Create(name, base.OwnerOfTheList, touchscreenFunctionGroupInfo);
            base.Add(TouchscreenFunctionGroup);

            return TouchscreenFunctionGroup;
        }


        /// <summary>
        /// Inserts a new instance of a <see cref="TouchscreenFunctionGroup"/>.
        /// </summary>
        public TouchscreenFunctionGroup InsertNew(int index, string name, TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo)
        {
            TouchscreenFunctionGroup TouchscreenFunctionGroup =
                TouchscreenFunctionGroup.Create(name, base.OwnerOfTheList, touchscreenFunctionGroupInfo);
            base.Insert(index, TouchscreenFunctionGroup);

            return TouchscreenFunctionGroup;
        }
        #endregion AddNew / InsertNew

    }
}
