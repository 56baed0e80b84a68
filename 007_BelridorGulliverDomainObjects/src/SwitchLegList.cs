/*
 * Holds the switch legs that belong to one owner, which is an Area for the load and shade methods
 * and a LoadControlStationDevice for the device methods. Fetch fills the list from the cache when
 * any of the child types are already loaded, and otherwise from the database for owners that are
 * not new. The AddNew and InsertNew overloads build plain, shade or device switch legs with
 * generated or given names, and the shade variants then run an auto-link handler. Every insert
 * passes through the InsertItem override, which moves emergency and nightlight modes across Areas
 * and may rename an item that arrives from another parent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Windows;


namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Owner type is ProjectDomainObjectBase, but most creation methods cast OwnerOfTheList to Area
    /// or to LoadControlStationDevice, so calling an overload meant for the other owner kind throws
    /// InvalidCastException.
    /// </summary>
    internal class SwitchLegList : DomainObjectListBase<SwitchLeg, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Localized shade base name, read once in the constructor. GetNextShadeName uses it, and
        /// RenameItemOnMove uses it to recognise default shade names.
        /// </summary>
        private readonly string ShadeName;

        #region Constructor

        public SwitchLegList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // Starts empty. GetNextShadeName swaps in ShadeName only for the length of a single
            // name lookup and then puts this value back.
            DefaultItemBaseName = string.Empty;
            ShadeName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TEXT_SHADE);
        }

        #endregion

        #region IFetchable Members

        /// <summary>
        /// Loads the list for the current owner's id. The owner must already be set, because its Id
        /// is read before any query runs.
        /// </summary>
        public override void Fetch()
        {
            uint parentID = OwnerOfTheList.Id;
            FetchSwitchLegList(parentID);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Fetch the SwitchLeg List
        /// </summary>
        /// <param name="parentID">Id of the owner of the list</param>
        private void FetchSwitchLegList(uint parentID)
        {
            // List-changed events stay suppressed while items are loaded, so filling the list does
            // not look like user edits. They are switched back on at the end on both the cache
            // path and the database path.
            OwnerOfTheList.SuppressListChangedEvent = true;
            // Asks the cache for every child of this owner whose type is one of
            // SwitchLeg.AvailableSwitchLegTypes, so plain, shade and device legs are all covered.
            CacheGetAllChildrenResult cachedSwitchLegListResult = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, SwitchLeg.AvailableSwitchLegTypes);
            // Any status other than AllObjectsNotLoaded means the cache already holds these
            // children, so the list is built from memory and the database is not touched.
            if (ObjectTypeLoadStatus.AllObjectsNotLoaded != cachedSwitchLegListResult.ChildrenCacheStatus)
            {
                CreateListFromMemory(cachedSwitchLegListResult, SwitchLeg.AvailableSwitchLegTypes.ToArray(), true);
            }
            else if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataAccess = DataAccessManager.NewProjectProvider("sel_SwitchLegsInParent"))
                {
                    dataAccess.Add("@ParentID", parentID);

                    // The reader is not disposed on its own here; it lives inside the using block
                    // of the provider that created it.
                    IBelridorDataReader reader = dataAccess.ExecuteReader();

                    while (reader.Read())
                    {
                        bool isNewObject;
                        // Reuses the cached instance for this row if there is one, so a switch leg
                        // already in memory keeps its identity and any unsaved state.
                        SwitchLeg item = SwitchLeg.CreateNewIfNotInCacheElseReturnCachedVersion(reader, false, out isNewObject);

                        // Suppression is set again after each item is created and before Add, so
                        // the Add for every row still runs with events suppressed.
                        OwnerOfTheList.SuppressListChangedEvent = true;

                        // Rows whose item comes back null, or whose cached item now has a
                        // different parent, are skipped. An item moved to another owner in memory
                        // is therefore not pulled back into this list.
                        if (item != null && item.BelridorParent.Equals(OwnerOfTheList))
                        {
                            Add(item);
                        }
                    }
                }
            }
            OwnerOfTheList.SuppressListChangedEvent = false;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// To get the next available shade name in the current Area
        /// </summary>
        /// <returns>The next available shade name</returns>
        private string GetNextShadeName()
        {
            // Saves the base name, swaps in the localized shade name, asks GetNextObjectName for a
            // name starting from 1, then restores the saved base name. Other name lookups on this
            // list keep using the original base.
            string defaultItemBaseName = DefaultItemBaseName;
            DefaultItemBaseName = ShadeName;
            string value = GetNextObjectName(1);
            DefaultItemBaseName = defaultItemBaseName;
            return value;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Sets the back-reference and appends straight to Items rather than through Add. The
        /// InsertItem override, with its mode updates and renaming, is therefore not run for items
        /// added this way.
        /// </summary>
        internal void AddInternal(SwitchLeg switchleg)
        {
            switchleg.ParentList = this;
            Items.Add(switchleg);
        }

        /// <summary>
        /// Adds a new SwitchLeg. Does not invoke AutoLink since we do
        /// not have any linking information at this point.
        /// </summary>
        /// <returns>The newly added SwitchLeg</returns>
        public override SwitchLeg AddNew()
        {

            // Name comes from LoadNameHelper for the parent Area, not from this list's
            // DefaultItemBaseName, so plain switch legs get the first free load name in that Area.
            Area parentArea = (Area)OwnerOfTheList;
            SwitchLeg switchLeg = SwitchLeg.Create(LoadNameHelper.GetFirstAvailableLoadName(parentArea, 1), parentArea);

            Add(switchLeg);

            return switchLeg;
        }

        /// <summary>
        /// Adds a new SwitchLeg with the specified load type.  
        /// Does not invoke AutoLink since we do not have any linking information at this point.
        /// </summary>
        /// <param name="loadType">The specified load type</param>
        /// <returns>The newly added SwitchLeg with the specified load type</returns>
        public SwitchLeg AddNew(LoadType loadType)
        {
            Area parentArea = (Area)OwnerOfTheList;

            // Only picks the name; creating and adding the leg is left to the name-and-type
            // overload below.
            return this.AddNew(LoadNameHelper.GetFirstAvailableLoadName(parentArea, 1), 
                               loadType);
        }

        /// <summary>
        /// Adds a new SwitchLeg with the specified load type.  
        /// Does not invoke AutoLink since we do not have any linking information at this point.
        /// </summary>
        /// <param name="name">The specified name</param>
        /// <param name="loadType">The specified load type</param>
        /// <returns>The newly added SwitchLeg with the specified load type</returns>
        public SwitchLeg AddNew(string name, LoadType loadType)
        {
            // The leg is created against the owning Area and then added. As with the other plain
            // overloads, no auto-link step follows.
            SwitchLeg switchLeg = SwitchLeg.Create(name,
                                                   (Area)OwnerOfTheList,
                                                   loadType);

            Add(switchLeg);

            return switchLeg;
        }

        /// <summary>
        /// Adds a new SwitchLeg to the List at the specified index.
        /// </summary>
        /// <param name="index">Index at which item will be inserted</param>
        /// <returns>Newly added SwitchLeg</returns>
        public override SwitchLeg InsertNew(int index)
        {
            // Same naming as AddNew, but the item goes in at the given index through Insert, and
            // so through the InsertItem override.
            Area parentArea = (Area)OwnerOfTheList;
            SwitchLeg switchLeg = SwitchLeg.Create(LoadNameHelper.GetFirstAvailableLoadName(parentArea, 1), parentArea);

            Insert(index, switchLeg);

            return switchLeg;
        }

        /// <summary>
        /// Adds a new SwitchLeg with the specified name.
        /// </summary>
        /// <param name="name">The specified name</param>
        /// <returns>The newly added SwitchLeg with the specified name</returns>
        public override SwitchLeg AddNew(string name)
        {
            SwitchLeg switchLeg = SwitchLeg.Create(name, (Area)OwnerOfTheList);

            Add(switchLeg);

            return switchLeg;
        }

        /// <summary>
        /// Adds a new SwitchLeg to the List at the specified index with specified name.
        /// </summary>
        /// <param name="index">Index at which item will be inserted</param>
        /// <param name="name">The specified name for the new SwitchLeg</param>
        /// <returns>Newly added SwitchLeg</returns>
        public override SwitchLeg InsertNew(int index, string name)
        {
            SwitchLeg switchLeg = SwitchLeg.Create(name, (Area)OwnerOfTheList);

            Insert(index, switchLeg);

            return switchLeg;
        }

        /// <summary>
        /// Default shade names come from GetNextShadeName, so they use the localized shade base
        /// name.
        /// </summary>
        public ShadeSwitchLeg AddNewShade(ObjectType objectType)
        {
            return AddNewShade(objectType, GetNextShadeName());
        }

        public ShadeSwitchLeg AddNewShade(ObjectType objectType, string name)
        {
            // The leg is added to the list before auto-linking, so it already sits under its Area
            // when the handler connects it.
            ShadeSwitchLeg shadeSwitchLeg = ShadeSwitchLeg.Create(objectType, name, (Area)OwnerOfTheList);

            Add(shadeSwitchLeg);

            // The handler is chosen by the new leg's object type and the project's last used
            // processor. A null handler means no automatic connection is made, and the leg is
            // still returned.
            IAutoLinkConnectiontHandler autoAssignHandler =
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeSwitchLeg.ObjectType,
                                                                           Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor);
            if (autoAssignHandler != null)
            {
                autoAssignHandler.ConnectOnLink(shadeSwitchLeg);
            }

            return shadeSwitchLeg;
        }

        /// <summary>
        /// Name comes from GetNextShadeName; the name overload below does the creation, add and
        /// auto-link.
        /// </summary>
        public ShadeSwitchLeg AddNew(ShadeType shadeType)
        {
            return AddNew(shadeType, GetNextShadeName());
        }
        /// <summary>
        /// Same as the overload above, but passes the fabric on to the Create overload that takes
        /// one.
        /// </summary>
        public ShadeSwitchLeg AddNew(ShadeType shadeType, FabricType fabric)
        {
            return AddNew(shadeType, fabric, GetNextShadeName());
        }

        public ShadeSwitchLeg AddNew(ShadeType shadeType, string name)
        {
            // Creates the shade leg from a ShadeType instead of an ObjectType, then adds and
            // auto-links it the same way as AddNewShade.
            ShadeSwitchLeg shadeSwitchLeg = ShadeSwitchLeg.Create(name, (Area)OwnerOfTheList, shadeType);

            Add(shadeSwitchLeg);

            IAutoLinkConnectiontHandler autoAssignHandler =
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeSwitchLeg.ObjectType,
                                                                           Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor);
            if (autoAssignHandler != null)
            {
                autoAssignHandler.ConnectOnLink(shadeSwitchLeg);
            }

            return shadeSwitchLeg;
        }

        public ShadeSwitchLeg AddNew(ShadeType shadeType, FabricType fabric, string name)
        {
            // Same steps as the overload above, with the fabric passed on to
            // ShadeSwitchLeg.Create.
            ShadeSwitchLeg shadeSwitchLeg = ShadeSwitchLeg.Create(name, (Area)OwnerOfTheList, shadeType, fabric);

            Add(shadeSwitchLeg);

            IAutoLinkConnectiontHandler autoAssignHandler =
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeSwitchLeg.ObjectType,
                                                                           Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor);
            if (autoAssignHandler != null)
            {
                autoAssignHandler.ConnectOnLink(shadeSwitchLeg);
            }

            return shadeSwitchLeg;
        }

        public ShadeSwitchLeg InsertNewShade(ObjectType objectType, int index)
        {
            // Unlike AddNewShade, the default name comes straight from GetNextObjectName with the
            // list's current base name, not from GetNextShadeName.
            return InsertNewShade(objectType, index, GetNextObjectName(1));
        }

        public ShadeSwitchLeg InsertNewShade(ObjectType objectType, int index, string name)
        {
            // Inserts at the given index and then auto-links, in the same order as the add
            // variants.
            ShadeSwitchLeg shadeSwitchLegNew = ShadeSwitchLeg.Create(objectType, name, (Area)OwnerOfTheList);

            Insert(index, shadeSwitchLegNew); 

            IAutoLinkConnectiontHandler autoAssignHandler =
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeSwitchLegNew.ObjectType,
                                                                           Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor);
            if (autoAssignHandler != null)
            {
                autoAssignHandler.ConnectOnLink(shadeSwitchLegNew);
            }

            return shadeSwitchLegNew;
        }

        public ShadeSwitchLeg InsertNew(ShadeType shadeType, int index)
        {
            // Default name comes from GetNextObjectName(1) with the list's current base name, not
            // from the shade base name.
            ShadeSwitchLeg shadeSwitchLegNew = ShadeSwitchLeg.Create(GetNextObjectName(1), (Area)OwnerOfTheList, shadeType);

            Insert(index, shadeSwitchLegNew); 

            IAutoLinkConnectiontHandler autoAssignHandler =
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeSwitchLegNew.ObjectType,
                                                                           Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor);
            if (autoAssignHandler != null)
            {
                autoAssignHandler.ConnectOnLink(shadeSwitchLegNew);
            }

            return shadeSwitchLegNew;
        }

        public ShadeSwitchLeg InsertNew(ShadeType shadeType, FabricType fabric, int index)
        {
            // Default name comes from GetNextObjectName(1) with the list's current base name. The
            // fabric is passed on at creation.
            ShadeSwitchLeg shadeSwitchLegNew = ShadeSwitchLeg.Create(GetNextObjectName(1), (Area)OwnerOfTheList, shadeType, fabric);

            Insert(index, shadeSwitchLegNew);

            IAutoLinkConnectiontHandler autoAssignHandler =
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeSwitchLegNew.ObjectType,
                                                                           Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor);
            if (autoAssignHandler != null)
            {
                autoAssignHandler.ConnectOnLink(shadeSwitchLegNew);
            }

            return shadeSwitchLegNew;
        }

        public ShadeSwitchLeg InsertNew(ShadeType shadeType, FabricType fabric, int index, string name)
        {
            // Caller supplies both the name and the position; creation, insert and auto-link
            // follow the same order as the other shade inserts.
            ShadeSwitchLeg shadeSwitchLegNew = ShadeSwitchLeg.Create(name, (Area)OwnerOfTheList, shadeType, fabric);

            Insert(index, shadeSwitchLegNew);

            IAutoLinkConnectiontHandler autoAssignHandler =
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeSwitchLegNew.ObjectType,
                                                                           Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor);
            if (autoAssignHandler != null)
            {
                autoAssignHandler.ConnectOnLink(shadeSwitchLegNew);
            }

            return shadeSwitchLegNew;
        }

        public ShadeSwitchLeg InsertNew(ShadeType shadeType, int index, string name)
        {
            // Caller-named shade leg inserted at an index. No fabric is passed, so the shorter
            // Create overload is used.
            ShadeSwitchLeg shadeSwitchLegNew = ShadeSwitchLeg.Create(name, (Area)OwnerOfTheList, shadeType);

            Insert(index, shadeSwitchLegNew);

            IAutoLinkConnectiontHandler autoAssignHandler =
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeSwitchLegNew.ObjectType,
                                                                           Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor);
            if (autoAssignHandler != null)
            {
                autoAssignHandler.ConnectOnLink(shadeSwitchLegNew);
            }

            return shadeSwitchLegNew;
        }
        #endregion

        #region DomainObjectList protected Method

        /// <summary>
        /// Runs for every add or insert. It captures the item's parent and ancestor Area before
        /// base.InsertItem reparents it, then compares the ancestors afterwards to detect a move
        /// between Areas.
        /// </summary>
        protected override void InsertItem(int index, SwitchLeg item)
        {
            // Must be read before base.InsertItem; after that call the item reports its new
            // parent.
            DomainObjectBase oldParent = item.BelridorParent;
            Area oldAncestorArea = item.GetAncestorObject(ObjectType.Area) as Area;
            EmergencyMode oldEmergencyMode = null;
            NightLightMode oldNightLightMode = null;

            // If any daisychainable is added to a different Area, then update the Emergency and Nightlight modes.
            if ((object)OwnerOfTheList != (object)oldParent)
            {
                oldEmergencyMode = oldAncestorArea.EmergencyMode;
                oldNightLightMode = oldAncestorArea.NightLightMode;
            }

            base.InsertItem(index, item);

            // Read again after the base insert, so it reflects the Area the item now sits under.
            Area newAncestorArea = item.GetAncestorObject(ObjectType.Area) as Area;

            // Reference comparison of the two Areas. Only a real change of ancestor Area moves the
            // emergency and nightlight modes and raises the ancestor-updated callback.
            if (newAncestorArea != oldAncestorArea)
            {
                item.UpdateEmergencyModeAndNightlightMode(oldEmergencyMode, oldNightLightMode, newAncestorArea);
                item.OnAncestorAreaUpdated(oldAncestorArea, newAncestorArea);
            }

            // Renaming runs last, after the item is under its new parent, so name checks look at
            // the destination.
            RenameItemOnMove(item, oldParent);
        }

        /// <summary>
        /// Lets an owning Area react to the loss of a child. It is skipped when events are
        /// suppressed or when the owner is not an Area, such as a device.
        /// </summary>
        protected override void OnItemRemoved(SwitchLeg switchLeg, bool suppressListchangedEvent)
        {
            if (!(suppressListchangedEvent) && OwnerOfTheList is Area)
            {
                ((Area)OwnerOfTheList).OnChildDaylightableRemoved(switchLeg);          
            }
        }

        /// <summary>
        /// Does nothing when the parent is unchanged. Otherwise it either regenerates a default
        /// name or keeps the name and resolves any collision in the destination.
        /// </summary>
        private void RenameItemOnMove(SwitchLeg item, DomainObjectBase oldParent)
        {
            if (!oldParent.Equals(OwnerOfTheList))
            {
                // Holds the current owner as an Area, which is the destination of the move. It is
                // null when the owner is not an Area.
                Area oldParentArea = OwnerOfTheList as Area;

                // Shade legs count as default-named when the name is the trimmed, regex-escaped
                // shade name, a space, then digits. Other legs count as default-named when the
                // name is digits only. For example, "12" matches the second pattern and "12a" does
                // not.
                string defaultNameRegexPattern = ((item.ObjectType == ObjectType.ShadeSwitchLeg) ? 
                                                  "^" + Regex.Escape(ShadeName.Trim()) + " ([0-9]+)$" : 
                                                  "^[0-9]+$");
                // Fires only when moving from an Area that has a graphical floor plan into an Area
                // that has none, and the name is still a default one. Then a fresh default name is
                // generated instead of keeping the old one.
                if ((oldParent is Area) && 
                    oldParentArea != null &&
                    ((Area)oldParent).AssociatedGraphicalFloorPlan != null && 
                    oldParentArea.AssociatedGraphicalFloorPlan == null && 
                    Regex.IsMatch(item.Name, defaultNameRegexPattern))
                {
                    // Excludes the moving item from the name scan, so its own current name is not
                    // treated as already taken.
                    IgnoreItemDelegate ignoreItem = delegate(IDomainObject itemToIgnore)
                    {
                        return itemToIgnore.Equals(item);
                    };

                    item.Name = (item.ObjectType == ObjectType.ShadeSwitchLeg) ?
                                GetNextObjectName(ShadeName, 1, null, ignoreItem) :
                                LoadNameHelper.GetFirstAvailableLoadName(oldParentArea, itemToIgnore => itemToIgnore.Equals(item));

                    return;
                }

                // In every other case the name is kept unless it clashes. Area owners resolve the
                // clash through LoadNameHelper, and other owners through this list's own
                // GetNextAvailableNameIfExistsInList.
                item.Name = (oldParentArea != null) ?
                    LoadNameHelper.GetNextAvailableNameIfExistsInList(oldParentArea,
                                                                      item.Name,
                        // This returns true if the item Exists in the other list but currently being moved.
                                                                      itemToIgnore => itemToIgnore.Equals(item)) :
                    GetNextAvailableNameIfExistsInList(item);
            }
        }
        #endregion

        #region Public Methods

        internal DeviceSwitchLeg AddNewDeviceSwitchLeg()
        {
            // Device switch legs get their default name from GetNextObjectName starting at 3,
            // using the list's current base name.
            return AddNewDeviceSwitchLeg(GetNextObjectName(3));
        }
        internal DeviceSwitchLeg AddNewDeviceSwitchLeg(string name)
        {
            // The owner must be a LoadControlStationDevice here; an Area owner makes this cast
            // throw.
            DeviceSwitchLeg deviceSwwitchLeg = DeviceSwitchLeg.Create(name, (LoadControlStationDevice)OwnerOfTheList);

            Add(deviceSwwitchLeg);

            return deviceSwwitchLeg;
        }
        internal DeviceSwitchLeg InsertNewDeviceSwitchLeg(int index)
        {
            // Same default naming as AddNewDeviceSwitchLeg, but the leg goes in at the given
            // index.
            return InsertNewDeviceSwitchLeg(index, GetNextObjectName(3));
        }
        internal DeviceSwitchLeg InsertNewDeviceSwitchLeg(int index, string name)
        {
            DeviceSwitchLeg deviceSwwitchLeg = DeviceSwitchLeg.Create(name, (LoadControlStationDevice)OwnerOfTheList);

            Insert(index, deviceSwwitchLeg);

            return deviceSwwitchLeg;
        }
        #endregion
    }
}
