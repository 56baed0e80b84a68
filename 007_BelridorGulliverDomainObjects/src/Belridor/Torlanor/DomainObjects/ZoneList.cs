/*
 * Holds the zones of one area, or for device zones of a load control station device, and keeps
 * their numbers, colours, names and order consistent. New zones take their number from
 * GetNextZoneNumber. InsertItem recalculates the position from the configured sorting path, fires
 * the area and ancestor-area hooks when a zone arrives from elsewhere, and finally calls
 * RenameItemOnMove. Zone numbers stay within 1 to 998: HandleMaxZoneNumberCase hands out the
 * lowest free number when gap filling is requested or the range end is reached, and throws when
 * none is left. SyncNameandZoneNumber builds default names from numbers and searches until neither
 * the number nor the name clashes.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// List class to hold Zone objects
    /// </summary>
    internal class ZoneList : DomainObjectListBase<Zone, ProjectDomainObjectBase>
    {

        /// <summary>
        /// Passed as the caller's index when only the sorting path should decide the position.
        /// CalculateItemIndex returns the caller's index unchanged only for ZoneSortingPaths.None.
        /// </summary>
        private const int invalidIndex = -1;
        // Written here: the digits of the number in a new zone's default name, one as for the alias
        // names renamed below (e.g. "Zone 1").
        private const int InitialObjectNumberForAliasName = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneList" /> class.
        /// </summary>
        /// <param name="parent">Parent object for this list.</param>
        /// <param name="listName">Name of the list.</param>
        public ZoneList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // AddNew and AddNewChromaZone compare the given name against this localized default to
            // decide whether the name and number must be derived.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Zone_Default_Name, null);
        }

        /// <summary>
        /// Gets the next zone number from the item, but does not add for the case when new zone is created, the same number is retained and
        /// incremented only when the zone is actually added to the list.
        /// </summary>
        /// <param name="item">The item to be excluded.</param>
        /// <param name="fillGap">If set to <c>true</c>, gaps check will be performed.</param>
        /// <returns>The zone number to be assigned</returns>
        /// <exception cref="BelridorException">Thrown if adding more than 998 zones</exception>
        internal uint GetNextZoneNumberFromItem(DomainObjectBase item, bool fillGap = true) 
        {
            // Collects every other zone's number and the highest number among zone types that
            // support number updates. The passed item is skipped by reference, so its own current
            // number counts as free.
            uint maxZoneNumber = 0;
            // The array is sized to the full count. When item is in the list, one slot stays 0,
            // which lies outside the 1 to 998 range and so never hides a free number.
            var list = new int[this.Count];
            uint count = 0;

            foreach (Zone listItem in this)
            {
                if (!ReferenceEquals(listItem, item))
                {
                    list[count++] = (int)listItem.ZoneNumber;
                    // Only number-updatable zone types raise the maximum, but every zone's number
                    // goes into the in-use array. Fixed numbers therefore still block gap filling.
                    if (listItem.ObjectType.DoesSupportZoneNumberUpdate())
                    {
                        if (listItem.ZoneNumber > maxZoneNumber)
                        {
                            maxZoneNumber = listItem.ZoneNumber;
                        }
                    }
                }
            }

            maxZoneNumber = maxZoneNumber + 1;

            // Example: other zones numbered 1, 2 and 5 give a next number of 6. With fillGap true
            // the lowest gap, 3, is returned instead; with fillGap false the result stays 6.
            maxZoneNumber = HandleMaxZoneNumberCase(maxZoneNumber, list, fillGap);

            return maxZoneNumber;
        }

        /// <summary>
        /// Gets the next zone number to be used if a new zone has to be added, considering all the existing zones
        /// </summary>
        /// <value>The next zone number.</value>
        /// <exception cref="BelridorException">Thrown if adding more than 998 zones</exception>
        internal uint GetNextZoneNumber
        {
            get
            {
                // Same calculation as GetNextZoneNumberFromItem, but with no excluded item and no
                // gap filling. A new zone gets one above the highest updatable number, and gaps
                // are searched only once that reaches 999.
                uint maxZoneNumber = 0;
                var list = new int[this.Count];
                uint count = 0;

                foreach (Zone item in this)
                {
                    list[count++] = (int)item.ZoneNumber;
                    if (item.ObjectType.DoesSupportZoneNumberUpdate())
                    {
                        if (item.ZoneNumber > maxZoneNumber)
                        {
                            maxZoneNumber = item.ZoneNumber;
                        }
                    }
                }

                maxZoneNumber = maxZoneNumber + 1;

                maxZoneNumber = HandleMaxZoneNumberCase(maxZoneNumber, list, false);

                return maxZoneNumber;
            }
        }

        /// <summary>
        /// Handles case when reached max zone number range, then this method will find the gaps in zone number and returns the first gap
        /// </summary>
        /// <param name="nextNumber">assigned next zone number</param>
        /// <param name="zoneNumbersInUse">already allocated numbers.</param>
        /// <param name="fillgaps">flag to specify of filling gaps of order list</param>
        /// <returns>ZoneNumber available for assignment.</returns>
        /// <exception cref="BelridorException">Thrown if all zone numbers are in use</exception>
        private uint HandleMaxZoneNumberCase(uint nextNumber, int[] zoneNumbersInUse, bool fillgaps) 
        {
            // The in-use numbers are searched only when gap filling is requested or when the next
            // number has run up to 999.
            if (nextNumber == 999 || fillgaps)
            {
                Array.Sort(zoneNumbersInUse);

                // Except keeps the order of the 1 to 998 range, so its first element is the lowest
                // free number. For example, numbers 1, 2 and 4 in use give 3. When all 998 numbers
                // are taken, 999 is kept.
                IEnumerable<int> missing = Enumerable.Range(1, 998).Except(zoneNumbersInUse.AsEnumerable());
                nextNumber = (uint)(missing.Any() ? missing.ElementAt(0) : 999);
            }

            // 999 is never returned; the caller gets a localized range-exceeded error instead.
            if (nextNumber == 999)
            {
                throw new BelridorException(I18NStringKey.ZoneList_Error_RangeExceeded, ExceptionSeverity.Error);
            }

            return nextNumber;
        }

        /// <summary>
        /// Fetch the zones from database, for the particular area which is the owner of the list.
        /// </summary>
        public override void Fetch()
        {
            uint ownerId = this.OwnerOfTheList.Id;
            
            // Suppresses the owner's list-changed events while the zones load, and switches them
            // back on at the end.
            this.OwnerOfTheList.SuppressListChangedEvent = true;
            CacheGetAllChildrenResult cacheStatus = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, Zone.AvailableZoneTypes);
            
            // Any status other than AllObjectsNotLoaded means the cache already holds this owner's
            // zone children, so the list is built from memory.
            if (cacheStatus.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                CreateListFromMemory(cacheStatus, Zone.AvailableZoneTypes.ToArray(), true);
            }
            else if (!OwnerOfTheList.IsNew)
            {
                // The database is only queried for an owner that is not new.
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_ZonesInParent"))
                {
                    db.Add("@ParentID", ownerId);
                    IBelridorDataReader zone = db.ExecuteReader();
                    while (zone.Read())
                    {
                        Zone obj = Zone.CreateNewIfNotInCacheElseReturnCachedVersion(zone);
                        // Skips rows that yield no zone or whose zone has a different parent than
                        // this owner.
                        if (obj != null && obj.BelridorParent.Equals(OwnerOfTheList))
                        {
                            Add(obj);
                        }
                    }
                }
            }

            this.OwnerOfTheList.SuppressListChangedEvent = false;
        }

        /// <summary>
        /// Adding a new Zone
        /// </summary>
        /// <returns>An instance of Zone</returns>
        public override Zone AddNew()
        {
            // Passing the default base name sends the new zone through SyncNameandZoneNumber.
            return this.AddNew(DefaultItemBaseName);
        }

        /// <summary>
        /// Adding a new Zone
        /// </summary>
        /// <param name="name">name of the zone</param>
        /// <returns>An instance of <see cref="Zone"/></returns>
        public override Zone AddNew(string name)
        {
            // The zone number is fixed at creation from GetNextZoneNumber, and the colour comes
            // from the owning area before the zone is added.
            Zone item = Zone.Create(name, (Area)OwnerOfTheList, GetNextZoneNumber);
            item.ZoneColor = GetNextAvailableZoneColorInfo();
            // Only a zone with the default name gets a derived name and number; a name supplied by
            // the caller is kept as given.
            if (name == DefaultItemBaseName)
            {
                this.SyncNameandZoneNumber(item);
            }

            Add(item);
            return item;
        }

        /// <summary>
        /// Adding a new Zone with switch leg assignment.
        /// </summary>
        /// <param name="name">Name of the zone to be added.</param>
        /// <param name="groupId">The group id.</param>
        /// <param name="isLeaf">The is leaf.</param>
        /// <param name="switchLeg">The switch leg.</param>
        /// <returns>An instance of <see cref="Zone"/>.</returns>
        public Zone AddNewAndAssignSwitchLeg(string name, uint groupId, bool isLeaf, SwitchLeg switchLeg)
        {
            // No colour is assigned on this path. The switch leg is attached before the zone
            // enters the list.
            Zone item = Zone.Create(name, (Area)OwnerOfTheList, GetNextZoneNumber, groupId, isLeaf);

            item.AssignItemInternal(switchLeg);

            Add(item);
            return item;
        }

        /// <summary>
        /// Adds a new zone of specified control type
        /// </summary>
        /// <param name="name">Name of the zone to add.</param>
        /// <param name="controlType">Type of the control.</param>
        /// <returns> Newly added zone.</returns>
        public Zone AddNew(string name, ControlType controlType)
        {
            // The zone gets a number and a colour, but the given name is kept without being synced
            // to the number.
            Zone item = Zone.Create(name, (Area)OwnerOfTheList, GetNextZoneNumber);
            item.ZoneColor = GetNextAvailableZoneColorInfo();
            Add(item);
            return item;
        }

        /// <summary>
        /// Inserts a new Zone at the given input index
        /// </summary>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <returns>Newly created <see cref="Zone"/> </returns>
        public override Zone InsertNew(int index)
        {
            // The generated name comes from passing 3 to GetNextObjectName. No colour is assigned
            // on this path.
            return this.InsertNew(index, GetNextObjectName(3));
        }

        /// <summary>
        /// Inserts a new Zone at the given input index
        /// </summary>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <param name="name">name of the zone</param>
        /// <returns>Newly created <see cref="Zone"/></returns>
        public override Zone InsertNew(int index, string name)
        {
            Zone item = Zone.Create(name, (Area)OwnerOfTheList, GetNextZoneNumber);
            // When a sorting path is configured, InsertItem replaces the requested index with a
            // computed one.
            Insert(index, item);
            return item;
        }

        /// <summary>
        /// Inserts the specified item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The Item.</param>
        protected override void InsertItem(int index, Zone item)
        {
            // Reads the parent and the ancestor area before insertion so they can be compared with
            // the state afterwards.
            DomainObjectBase oldParent = item.BelridorParent;
            Area oldAncestorArea = (Area)item.GetAncestorObject(ObjectType.Area);
            // When sorting by name or zone number, the caller's index is discarded and the
            // position is computed; with None it is kept.
            index = this.CalculateItemIndex(index, item);

            Area currentParent = oldParent as Area;
            if (currentParent != null)
            {
                Area newParent = OwnerOfTheList as Area;
                // A zone moving between two different areas is unassociated from the old area
                // before insertion and associated with the new area after it, in that order.
                if (newParent != null && !ReferenceEquals(currentParent, newParent))
                {
                    //// case of move between Areas
                    item.OnAreaUnAssociated(currentParent);
                    base.InsertItem(index, item);
                    item.OnAreaAssociated(newParent);
                }
                else
                {
                    base.InsertItem(index, item);
                }
            }
            else
            {
                //// this is the case of New being moved to the area
                base.InsertItem(index, item);
            }

            // Read after insertion, so it reflects the zone's new position in the parent chain.
            Area currentAncestorArea = (Area)item.GetAncestorObject(ObjectType.Area);

            // If zone is physically being moved, then perform ancestor changed methods
            if (oldAncestorArea.Id != currentAncestorArea.Id || item.IsNew)
            {
                // The ancestor hooks run only when the enclosing area's Id changes or the zone is
                // new, so reordering within the same area skips them. Shade zones are also
                // assigned to a shade group of their new parent area.
                item.OnAncestorAreaUpdated(oldAncestorArea, currentAncestorArea);

                if (item.ObjectType.IsShade())
                {
                    (item as ShadeZone).AssignToShadeGroupInParentArea();
                }
            }

            // The naming and numbering checks run last, once the zone is already in the list. That
            // is why the clash checks must ignore the item itself.
            this.RenameItemOnMove(item, oldParent);
        }

        /// <summary>
        /// Rearranges the zone.
        /// </summary>
        /// <param name="item">The item.</param>
        internal void RearrangeZone(Zone item)
        {
            // Without a sorting path the zone stays where it is.
            if (TorlanorConfiguration.Instance.ZoneSortingPath != ZoneSortingPaths.None)
            {
                this.InsertItemAtNewIndex(item);
            }
        }

        /// <summary>
        /// Inserts the item at new index.
        /// </summary>
        /// <param name="item">The item.</param>
        private void InsertItemAtNewIndex(Zone item)
        {
            // For name and number sorting, CalculateItemIndex ignores invalidIndex, and those are
            // the only paths RearrangeZone lets through. The zone is then inserted again at the
            // computed position.
            int itemIndex = this.CalculateItemIndex(invalidIndex, item);
            this.Insert(itemIndex, item);
        }

        /// <summary>
        /// Calculates the index of the item based on the sorting path configured
        /// </summary>
        /// <param name="oldIndex">index of the item already added</param>
        /// <param name="item">item to be added</param>
        /// <returns>index at which to add next item</returns>
        private int CalculateItemIndex(int oldIndex, Zone item)
        {
            int newIndex;
            // Any sorting path other than the three listed throws NotImplementedException.
            switch (TorlanorConfiguration.Instance.ZoneSortingPath)
            {
                case ZoneSortingPaths.Name:
                    newIndex = this.GetItemIndexByName(item);
                    break;
                case ZoneSortingPaths.ZoneNumber:
                    newIndex = this.GetItemIndexByZoneNumber(item);
                    break;
                case ZoneSortingPaths.None:
                    newIndex = oldIndex;
                    break;
                default:
                    throw new NotImplementedException();
            }

            return newIndex;
        }

        /// <summary>
        /// Gets the index of the item by name.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>index of the added item</returns>
        private int GetItemIndexByName(Zone item)
        {
            // Counts the zones other than item whose names do not sort after item's name, so item
            // lands after any equal names. The comparison is string.CompareTo, which uses the
            // current culture, and the scan stops at the first greater name, so it relies on the
            // list already being sorted. Example: names a, c and d with item b give index 1.
            int itemIndex = 0;
            string itemName = item.Name;
            foreach (Zone zone in this.Items)
            {
                // Skips the item itself, so repositioning a zone that is already in the list does
                // not count it.
                if (!item.Equals(zone))
                {
                    if (itemName.CompareTo(zone.Name) < 0)
                    {
                        break;
                    }
                    else
                    {
                        itemIndex++;
                    }
                }
            }

            return itemIndex;
        }

        /// <summary>
        /// Gets the index of the item by zone number.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>index at which to add next item</returns>
        private int GetItemIndexByZoneNumber(Zone item)
        {
            // Same scan as the name version, but comparing zone numbers. Example: numbers 1, 4 and
            // 7 with item 5 give index 2, and an equal number places item after the existing zone.
            int itemIndex = 0;
            uint itemZoneNumber = item.ZoneNumber;
            foreach (Zone zone in this.Items)
            {
                if (!item.Equals(zone))
                {
                    if (itemZoneNumber.CompareTo(zone.ZoneNumber) < 0)
                    {
                        break;
                    }
                    else
                    {
                        itemIndex++;
                    }
                }
            }

            return itemIndex;
        }

        /// <summary>
        /// Load the specified item into the list
        /// </summary>
        /// <param name="item">Item to be loaded</param>
        public override void LoadItem(Zone item)
        {
            // After the base load, each loaded zone gets a fresh colour from the owning area.
            base.LoadItem(item);
            item.ZoneColor = GetNextAvailableZoneColorInfo();
        }

        /// <summary>
        /// get the next available Zone Color
        /// </summary>
        /// <returns>Next available zone color info.</returns>
        private ZoneColorInfo GetNextAvailableZoneColorInfo()
        {
            // Delegates colour allocation to the owning area; an owner that is not an Area makes
            // the cast throw.
            return ((Area)OwnerOfTheList).GetNextAvailableZoneColorInfo();
        }

        /// <summary>
        /// Adds a shade zone of the specified type
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <returns>Added shadeZone</returns>
        public ShadeZone AddNewShade(ObjectType objectType)
        {
            // Shade zones are created with zone number 999, a value HandleMaxZoneNumberCase never
            // hands out, instead of one from the 1 to 998 range. They also get no colour.
            ShadeZone obj = ShadeZone.Create(objectType, GetNextObjectName(1), (Area)OwnerOfTheList, 999);
            this.Add(obj);
            return obj;
        }

        /// <summary>
        /// Adds a shade zone of the specified type and name
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="name">name of the shade</param>
        /// <returns>Added shadeZone</returns>
        public ShadeZone AddNewShade(ObjectType objectType, string name)
        {
            // Same as the unnamed overload but keeps the caller's name.
            ShadeZone obj = ShadeZone.Create(objectType, name, (Area)OwnerOfTheList, 999);
            this.Add(obj);
            return obj;
        }

        /// <summary>
        /// Adds a shade zone of the specified type and selected Control Port Type
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="name">name of the shade</param>
        /// <param name="controlType">The control Type.</param>
        /// <returns>Added shadeZone</returns>
        public ShadeZone AddNewShade(ObjectType objectType, string name, ControlType controlType)
        {
            ShadeZone obj = ShadeZone.Create(objectType, name, (Area)OwnerOfTheList, 999);
            this.Add(obj);
            return obj;
        }

        /// <summary>
        /// Inserts a shade zone of the specified type at the given input index
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <returns>Newly created <see cref="ShadeZone"/> </returns>
        public ShadeZone InsertNewShade(ObjectType objectType, int index)
        {
            // The generated name comes from passing 1 to GetNextObjectName, as for added shades.
            ShadeZone obj = ShadeZone.Create(objectType, GetNextObjectName(1), (Area)OwnerOfTheList, 999);
            this.Insert(index, obj);
            return obj;
        }

        /// <summary>
        /// Inserts a shade zone of the specified type with provided name at the given input index
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <param name="name">provided name for the shade</param>
        /// <returns>Newly created <see cref="ShadeZone"/> </returns>
        public ShadeZone InsertNewShade(ObjectType objectType, int index, string name)
        {
            ShadeZone obj = ShadeZone.Create(objectType, name, (Area)OwnerOfTheList, 999);
            this.Insert(index, obj);
            return obj;
        }

        /// <summary>
        /// Adds a hvac zone of the specified type
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <returns>Added hvac Zone</returns>
        public HVACZone AddNewHVACZone(ObjectType objectType)
        {
            // The name is generated from InitialObjectNumberForAliasName. HVAC zones take a
            // regular number from GetNextZoneNumber but no colour.
            return this.AddNewHVACZone(objectType, GetNextObjectName(InitialObjectNumberForAliasName));
        }

        /// <summary>
        /// Adds a hvac zone of the specified type and name
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="name">Name of the hvac zone</param>
        /// <returns>Added hvac Zone</returns>
        public HVACZone AddNewHVACZone(ObjectType objectType, string name)
        {
            HVACZone obj = HVACZone.Create(objectType, name, (Area)OwnerOfTheList, this.GetNextZoneNumber);
            this.Add(obj);
            return obj;
        }

        /// <summary>
        /// Inserts a hvac zone of the specified type at the given input index
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <returns>Newly created <see cref="HVACZone"/> </returns>
        public HVACZone InsertNewHVACZone(ObjectType objectType, int index)
        {
            // Insert variant of AddNewHVACZone, using the same name source and numbering.
            HVACZone obj = HVACZone.Create(objectType, GetNextObjectName(InitialObjectNumberForAliasName), (Area)OwnerOfTheList, this.GetNextZoneNumber);
            this.Insert(index, obj);
            return obj;
        }

        /// <summary>
        /// Inserts a hvac zone of the specified type with provided name at the given input index
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <param name="name">provided name for the hvac</param>
        /// <returns>Newly created <see cref="HVACZone"/> </returns>
        public HVACZone InsertNewHVACZone(ObjectType objectType, int index, string name)
        {
            HVACZone obj = HVACZone.Create(objectType, name, (Area)OwnerOfTheList, this.GetNextZoneNumber);
            this.Insert(index, obj);
            return obj;
        }

        /// <summary>
        /// Adds a Phantom Hvac Zone of the specified type
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <returns>Added hvac Zone</returns>
        public PhantomHVACZone AddNewPhantomHVACZone(ObjectType objectType)
        {
            // Phantom HVAC zones are named and numbered the same way as HVAC zones.
            return this.AddNewPhantomHVACZone(objectType, GetNextObjectName(InitialObjectNumberForAliasName));
        }

        /// <summary>
        /// Adds a Phantom hvac zone of the specified type and name
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="name">Name of the Phantom hvac zone</param>
        /// <returns>Added Phantom hvac Zone</returns>
        public PhantomHVACZone AddNewPhantomHVACZone(ObjectType objectType, string name)
        {
            PhantomHVACZone obj = PhantomHVACZone.Create(objectType, name, (Area)OwnerOfTheList, this.GetNextZoneNumber);
            this.Add(obj);
            return obj;
        }

        /// <summary>
        /// Inserts a Phantom hvac zone of the specified type at the given input index
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <returns>Newly created <see cref="PhantomHVACZone"/> </returns>
        public PhantomHVACZone InsertNewPhantomHVACZone(ObjectType objectType, int index)
        {
            PhantomHVACZone obj = PhantomHVACZone.Create(objectType, GetNextObjectName(InitialObjectNumberForAliasName), (Area)OwnerOfTheList, this.GetNextZoneNumber);
            this.Insert(index, obj);
            return obj;
        }

        /// <summary>
        /// Inserts a Phantom hvac zone of the specified type with provided name at the given input index
        /// </summary>
        /// <param name="objectType">Object type</param>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <param name="name">provided name for the Phantom hvac</param>
        /// <returns>Newly created <see cref="PhantomHVACZone"/> </returns>
        public PhantomHVACZone InsertNewPhantomHVACZone(ObjectType objectType, int index, string name)
        {
            PhantomHVACZone obj = PhantomHVACZone.Create(objectType, name, (Area)OwnerOfTheList, this.GetNextZoneNumber);
            this.Insert(index, obj);
            return obj;
        }
     
        /// <summary>
        /// Adds a device zone 
        /// </summary>
        /// <returns>Added device Zone</returns>
        internal DeviceZone AddNewDeviceZone()
        {
            return this.AddNewDeviceZone(GetNextObjectName(InitialObjectNumberForAliasName));
        }

        /// <summary>
        /// Adds the new device zone.
        /// </summary>
        /// <param name="name">Name of the device zone to be added.</param>
        /// <returns>An instance of <see cref="DeviceZone"/></returns>
        internal DeviceZone AddNewDeviceZone(string name)
        {
            // Device zones are owned by a LoadControlStationDevice, so these methods need a list
            // whose owner is one; any other owner makes the cast throw InvalidCastException. No
            // zone number or colour is set here.
            DeviceZone deviceZone = DeviceZone.Create(name, (LoadControlStationDevice)OwnerOfTheList);
            this.Add(deviceZone);
            return deviceZone;
        }

        /// <summary>
        /// Inserts a device zone at the given input index
        /// </summary>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <returns>Newly created <see cref="DeviceZone"/> </returns>
        internal DeviceZone InsertNewDeviceZone(int index)
        {
            return this.InsertNewDeviceZone(index, this.GetNextObjectName(InitialObjectNumberForAliasName));
        }

        /// <summary>
        /// Inserts a device zone at the given input index
        /// </summary>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <param name="name">provided name for the device</param>
        /// <returns>Newly created <see cref="DeviceZone"/> </returns>
        internal DeviceZone InsertNewDeviceZone(int index, string name)
        {
            DeviceZone deviceZone = DeviceZone.Create(name, (LoadControlStationDevice)OwnerOfTheList);
            this.Insert(index, deviceZone);
            return deviceZone;
        }

        /// <summary>
        /// Adds a new chroma zone.
        /// </summary>
        /// <returns>The newly added chroma zone</returns>
        internal ChromaZone AddNewChromaZone()
        {
            // Passing the default base name makes the chroma zone go through
            // SyncNameandZoneNumber, as in AddNew.
            return this.AddNewChromaZone(DefaultItemBaseName);
        }

        /// <summary>
        /// Adds a new chroma zone
        /// </summary>
        /// <param name="name">name of the chroma zone</param>
        /// <returns>An instance of <see cref="ChromaZone"/></returns>
        internal ChromaZone AddNewChromaZone(string name)
        {
            ChromaZone item = ChromaZone.Create(name, (Area)OwnerOfTheList, this.GetNextZoneNumber);
            item.ZoneColor = this.GetNextAvailableZoneColorInfo();
            if (name == DefaultItemBaseName)
            {
                this.SyncNameandZoneNumber(item);
            }

            this.Add(item);
            return item;
        }

        /// <summary>
        /// Inserts a new ChromaZone at the given input index
        /// </summary>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <returns>Newly created <see cref="ChromaZone"/> </returns>
        internal ChromaZone InsertNewChromaZone(int index)
        {
            // The name is generated rather than the default base name, so this path neither
            // colours the zone nor syncs its name and number at creation.
            return this.InsertNewChromaZone(index, this.GetNextObjectName(InitialObjectNumberForAliasName));
        }

        /// <summary>
        /// Inserts a Chroma  zone of the specified type with provided name at the given input index
        /// </summary>
        /// <param name="index">index at which the item has to be inserted</param>
        /// <param name="name">provided name for the chroma zone</param>
        /// <returns>Newly created <see cref="ChromaZone"/> </returns>
        internal ChromaZone InsertNewChromaZone(int index, string name)
        {
            ChromaZone item = ChromaZone.Create(name, (Area)OwnerOfTheList, this.GetNextZoneNumber);
            this.Insert(index, item);
            return item;
        }

        /// <summary>
        /// This method will rename the newly added Zone and sets its number when it moves from an Area with a FloorPlan to an Area without one,
        /// and also checks for name/number collision and appropriate setting will be changed.
        /// </summary>
        /// <param name="item">zone object to be added.</param>
        /// <param name="oldParent">parent to which it was added.</param>
        private void RenameItemOnMove(Zone item, DomainObjectBase oldParent)
        {
            // Nothing changes when the zone stays under the same owner, as when RearrangeZone
            // reinserts it.
            if (!oldParent.Equals(OwnerOfTheList))
            {
                string aliasString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeZone_Default_InformalName);
                // Shade names match the localized shade alias followed by a space and digits.
                // Other zones match zero to two lowercase letters, which includes the empty name.
                string nameRegEx = item.ObjectType.IsShade() ? "^" + Regex.Escape(aliasString.Trim()) + " ([0-9]+)$" : "^[a-z]{0,2}$";
                IgnoreItemDelegate ignoreItemDelegate;
                // Names that match the default pattern are regenerated when a zone leaves an area
                // with a graphical floor plan for an area without one.
                if (OwnerOfTheList is Area && ((Area)oldParent).AssociatedGraphicalFloorPlan != null && ((Area)OwnerOfTheList).AssociatedGraphicalFloorPlan == null && Regex.IsMatch(item.Name, nameRegEx))
                {
                    // The zone is already in this list, so it must be ignored here or it would
                    // clash with its own name.
                    ignoreItemDelegate = itemToIgnore => itemToIgnore.Equals(item);
                    ////// item would be already added hence has to be ignored during rename..
                    if (item.ObjectType.IsShade())
                    {
                        item.Name = this.GetNextObjectName(aliasString, 1, null, ignoreItemDelegate);
                    }
                    else
                    {
                        this.SyncNameandZoneNumber(item);
                    }
                }
                else
                {
                    if (item.ObjectType.IsShade())
                    {
                        // Outside that case, shade zones get a new name only when their current
                        // name is taken.
                        item.Name = this.GetNextAvailableNameIfExistsInList(item);
                    }
                    else
                    {
                        // Zones that carry any HVAC load type are checked for duplicate names
                        // against HVAC zones.
                        if (item.LoadTypes.Any(loadtype => loadtype.IsHvac()))
                        {
                            Project project = Project.Fetch();                            
                            List<Zone> zonesWithinRootArea;
                            // With a template ID, only HVAC zones in leaf areas with the same
                            // template count; without one, every HVAC zone in the project counts.
                            if ((OwnerOfTheList as Area).TemplateID.HasValue)
                            {
                                zonesWithinRootArea = project.GetRootArea().GetAllLeafAreas(false).Where(area => area.TemplateID == (OwnerOfTheList as Area).TemplateID).ToList().SelectMany(t => t.GetZones()).Where(p => p.LoadTypes.Any(loadType => loadType.IsHvac())).ToList();
                            }
                            else
                            {
                                zonesWithinRootArea = project.GetAllHVACZonesInProject();
                            }

                            if (Belridor.Gulliver.DomainObjects.BusinessRules.HVACZoneUniqueName.DoesDuplicateNameExists(item, item.Name, zonesWithinRootArea))
                            {
                                // A clashing name is replaced by a unique name built from the
                                // owner's name. In both branches the zone number is recalculated
                                // with gap filling, excluding the zone itself.
                                item.Name = HVACZone.GetUniqueNameForHVACZone(OwnerOfTheList.Name);
                                item.ZoneNumber = GetNextZoneNumberFromItem(item);
                            }
                            else
                            {
                                item.ZoneNumber = GetNextZoneNumberFromItem(item);
                            }
                        }
                        else
                        {
                            //// syncs the number and name only if name already exists..
                            if (this.Any(child => !child.Equals(item) && string.Compare(child.Name, item.Name, true, I18NManager.InvariantCulture) == 0))
                            {
                                // Other zones are renamed and renumbered only when their name
                                // clashes, compared case-insensitively under the invariant
                                // culture.
                                this.SyncNameandZoneNumber(item);
                            }
                            else
                            {
                                // Without a name clash only the zone number is recalculated.
                                item.ZoneNumber = GetNextZoneNumberFromItem(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the next available name.
        /// if the list has a-z, aa-zz, it returns aaa, ab, ac and so on.
        /// </summary>
        internal string GenerateNextAvailableName
        {
            //// not CurrentCulture, cause zone names are based on sorting..
            //// i.e a < b, if it is a < A => A comes first.
            get { return GenerateExcelColumnStyleNames().ToLowerInvariant(); }
        }

        /// <summary>
        /// Checks whether the name already exists in the list.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="name">The name.</param>
        /// <returns><c>true</c> if name already exists for the zone,<c>false</c> otherwise.</returns>
        private bool NameExistsInList(DomainObjectBase item, string name)
        {
            // Compares case-insensitively under the invariant culture and ignores the item itself,
            // so a zone never clashes with its own name.
            if (this.Any(child => !child.Equals(item) && string.Compare(child.Name, name, true, I18NManager.InvariantCulture) == 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Syncs the nameand zone number.
        /// </summary>
        /// <param name="item">zone item.</param>
        private void SyncNameandZoneNumber(Zone item)
        {
            uint zoneNumberToAssign;

            // The search starts from the lowest free number, gaps included, ignoring item's own
            // number.
            uint iterator = this.GetNextZoneNumberFromItem(item);
            string actualName = string.Empty;

            while (true)
            {
                // The current candidate is tried and the iterator moves on to the next number.
                zoneNumberToAssign = iterator++;

                // A candidate is skipped when any other zone already uses that number.
                if (this.Any(zone => zone.ZoneNumber == zoneNumberToAssign && !(zone == item)) == false)
                {
                    if (!TorlanorConfiguration.Instance.ProductType.SupportsExcelStyleZoneNaming())
                    {
                        // Pads the number to at least two digits: 7 gives the base name followed
                        // by " 07", 12 gives " 12", and 123 stays " 123".
                        actualName = DefaultItemBaseName + " " + zoneNumberToAssign.ToString(new string('0', 2), I18NManager.CurrentCulture);
                    }
                    else
                    {
                        // Products that support spreadsheet-style zone naming use the lowercase
                        // toBase26 form of the number instead.
                        actualName = toBase26((int)zoneNumberToAssign).ToLowerInvariant();
                    }
                    
                    // A free number is accepted only if the name derived from it is also free;
                    // otherwise the loop tries the next number.
                    if (!this.NameExistsInList(item, actualName))
                    {
                        break;
                    }
                }
            }

            // The derived name is kept only below 999; otherwise GenerateNextAvailableName
            // supplies the name.
            if (zoneNumberToAssign < 999)
            {
                item.Name = actualName;
            }
            else
            {
                item.Name = this.GenerateNextAvailableName;
            }

            // Below 999 the stored number is the one the name was derived from. Otherwise it is
            // recomputed without gap filling: one above the highest number-updatable zone other
            // than item. Only when that reaches 999 is the lowest free number used.
            item.ZoneNumber = zoneNumberToAssign < 999 ? zoneNumberToAssign : GetNextZoneNumberFromItem(item, false);
        }
    }
}
