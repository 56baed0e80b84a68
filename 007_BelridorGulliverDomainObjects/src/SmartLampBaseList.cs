/*
 * Holds the smart lamps of one Area and fills itself on construction, from the cache when the
 * area's children are cached and otherwise from the project database for areas that are not new.
 * Each AddNew or InsertNew overload picks a name (the first available load name when none is
 * given), builds the lamp through one of the two factory switches, connects it to a processor
 * through an auto-link handler, and then adds or inserts it. The InsertItem override renames a
 * lamp that arrives from another area so its name does not clash with names already here. Removing
 * a SmartLamp notifies the owning area of its emitter.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// List of SmartLampBase items whose owner is an Area, reached through OwnerOfTheList.
    /// </summary>
    class SmartLampBaseList:DomainObjectListBase<SmartLampBase,Area>
    {
        public SmartLampBaseList(Area parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = "";
            // Fetch runs inside the constructor, so the owning area must already have its Id and
            // IsNew state when the list is created.
            this.Fetch();
        }

        public override void Fetch()
        {
            bool shouldUpdateUI = OwnerOfTheList.SuppressListChangedEvent;
            OwnerOfTheList.SuppressListChangedEvent = true;

            // Looks up the cached children of this area by its Id, limited to the smart lamp
            // object types.
            CacheGetAllChildrenResult cacheGetAllChildrenResult = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, SmartLampBase.AvailableSmartLampTypes);
            // Any status other than AllObjectsNotLoaded takes the memory path, so the database is
            // read only when nothing about these children is cached.
            if (cacheGetAllChildrenResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                // A new area that is not in the cache takes neither branch and is left with an
                // empty list, since it has no stored rows yet.
                this.CreateListFromMemory(cacheGetAllChildrenResult, SmartLampBase.AvailableSmartLampTypes.ToArray(), true);
            }
            else if (this.OwnerOfTheList.IsNew == false)
            {
                //Fetch from database.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SmartLampsInParent"))
                {
                    dbProvider.Add("@ParentID", OwnerOfTheList.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        // Returns the cached instance when one exists, so one lamp is not built
                        // twice. A null result is skipped, and so is a lamp whose BelridorParent is
                        // a different area, so the list keeps only lamps this area owns.
                        SmartLampBase smartLampbase = SmartLampBase.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if(smartLampbase != null && smartLampbase.BelridorParent.Equals(OwnerOfTheList))
                        this.Add(smartLampbase);
                    }
                }
            }

            OwnerOfTheList.SuppressListChangedEvent = shouldUpdateUI;
        }
        
        /// <summary>
        /// Creates a new smart lamp base of the specified type.
        /// </summary>
        /// <param name="objectType">The type of object that needs to be created.</param>
        /// <param name="name">Name for the new object</param>
        /// <returns>New SmartLampBase</returns>
        private SmartLampBase CreateNewSmartLampBase(ObjectType objectType, string name, Fixture fixture)
        {
            SmartLampBase newSmartLampbase;
 
            // Only SmartLamp and LinearSmartLamp are built. Any other type throws
            // NotSupportedException with a localized message that names the requested type and the
            // owner's type.
            switch (objectType)
            {
                case ObjectType.SmartLamp:
                    newSmartLampbase = SmartLamp.Create(name, this.OwnerOfTheList, fixture);
                    break;
                case ObjectType.LinearSmartLamp:
                    newSmartLampbase = LinearSmartLamp.Create(name, this.OwnerOfTheList, fixture);
                    break;
                default:
                    throw new System.NotSupportedException(stringManager.GetExceptionString(StringKeys.DOMAINOBJECTS_GENERICMESSAGE_OBJECT_TYPE_AND_NOT_SUPPORTED, new object[] { objectType.ToString(), OwnerOfTheList.ObjectType.ToString() }));
            }
            return newSmartLampbase;
        }

        /// <summary>
        /// Builds the lamp from a fixture type rather than a fixture. loadType reaches
        /// SmartLamp.Create only, and a LinearSmartLamp is created without it.
        /// </summary>
        private SmartLampBase CreateNewSmartLampBase(ObjectType objectType, string name, SmartLampFixtureType oblaniaFixtureType, LoadType loadType = LoadType.Primary)
        {
            SmartLampBase newSmartLampbase;
            switch (objectType)
            {
                case ObjectType.SmartLamp:
                    newSmartLampbase = SmartLamp.Create(name, this.OwnerOfTheList, oblaniaFixtureType, loadType);
                    break;
                case ObjectType.LinearSmartLamp:
                    newSmartLampbase = LinearSmartLamp.Create(name, this.OwnerOfTheList, oblaniaFixtureType);
                    break;
                default:
                    throw new System.NotSupportedException(stringManager.GetExceptionString(StringKeys.DOMAINOBJECTS_GENERICMESSAGE_OBJECT_TYPE_AND_NOT_SUPPORTED, new object[] { objectType.ToString(), OwnerOfTheList.ObjectType.ToString() }));
            }
            return newSmartLampbase;
        }

        protected override void InsertItem(int index, SmartLampBase item)
        {
            // Read before base.InsertItem, so the area the lamp came from is still known when the
            // rename check runs after insertion.
            Area oldParent = (Area)item.BelridorParent;
            base.InsertItem(index, item);
            // Renaming happens after the item is in the list, which is why both name helpers are
            // given a predicate that ignores the item itself.
            RenameItemOnMove(item, oldParent);
        }

        private void RenameItemOnMove(SmartLampBase item, Area oldParent)
        {
            // A lamp whose old parent is this area keeps its name, for example a lamp loaded by
            // Fetch, which only adds lamps already parented here.
            if (oldParent.Equals(OwnerOfTheList) == false)
            {
                // Applies only when the lamp leaves an area that has a graphical floor plan for
                // one that has none.
                if (oldParent.AssociatedGraphicalFloorPlan != null && OwnerOfTheList.AssociatedGraphicalFloorPlan == null)
                {
                    // Moving a named SL (i.e. named "1" or "50") from inside a floor plan to outside it needs to be treated as user created - i.e. the old name is discarded. 
                    if (Regex.IsMatch(item.Name, @"^[0-9]+$"))
                    {
                        // A purely numeric name such as "50" is dropped and replaced by the first
                        // available load name in this area. The moving lamp is ignored so that its
                        // own old name does not count as taken.
                        item.Name = LoadNameHelper.GetFirstAvailableLoadName(OwnerOfTheList, (loadBaseToIgnore) => loadBaseToIgnore.Equals(item));
                        return;
                    }
                }

                // Any other moved lamp keeps its name unless another item here already uses it, in
                // which case the helper returns the next available name.
                item.Name = LoadNameHelper.GetNextAvailableNameIfExistsInList(OwnerOfTheList, item.Name, itemToIgnore => itemToIgnore.Equals(item));
            }
        }

        /// <summary>
        /// Adds new smartLampBase of the given object type. 
        /// </summary>
        /// <param name="objectType">The type of smartLampBase object to add:Valid types are SmartLamp, LinearSmartLamp.</param>
        /// <param name="fixture">Fixture</param>
        /// /// A valid item name is generated automatically.         
        /// <returns></returns>
        public SmartLampBase AddNew(ObjectType objectType, Fixture fixture)
        {
            // No name is given, so the first free load name in the owning area is used and the
            // named overload does the rest.
            string name = LoadNameHelper.GetFirstAvailableLoadName(OwnerOfTheList);
            return this.AddNew(objectType, name, fixture);
        }

        /// <summary>
        /// Insert or create new smartLampBase of the given object type. 
        /// </summary>
        /// <param name="objectType">The type of smartLampBase object to insert:Valid types are SmartLamp,LinearSmartLamp </param>
        /// <param name="index">The index where the smartLampBase is to be inserted.</param>
        /// <param name="fixture">Fixture</param>
        /// <returns></returns>
        public SmartLampBase InsertNew(ObjectType objectType, int index, Fixture fixture)
        {
            // Same naming as AddNew. The index is passed on unchanged to Insert.
            string name = LoadNameHelper.GetFirstAvailableLoadName(OwnerOfTheList);
            return this.InsertNew(objectType, index, name, fixture);
        }

        /// <summary>
        /// Adds new smartLampBase of the given object type. 
        /// </summary>
        /// <param name="objectType">The type of smartLampBase object to add:Valid types are SmartLamp, LinearSmartLamp.</param>
        /// <param name="name">The name of the new smartLampBase generated.</param>
        /// <param name="fixture">Fixture</param>
        /// <returns></returns>
        public SmartLampBase AddNew(ObjectType objectType, string name, Fixture fixture)
        {
            SmartLampBase newSmartLampBase = CreateNewSmartLampBase(objectType, name, fixture);
            // The processor comes from the project's auto-assignment manager for this area. The
            // handler is always looked up for ObjectType.SmartLamp, even for a LinearSmartLamp.
            // When no handler is returned, the lamp is added without being connected.
            AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(ObjectType.SmartLamp, Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(this.OwnerOfTheList, ObjectType.SmartLamp))?.ConnectOnLink(newSmartLampBase);
            // The lamp is connected before Add, so InsertItem and any list-changed handlers see a
            // lamp that is already linked.
            this.Add(newSmartLampBase);
            return newSmartLampBase;
        }

        /// <summary>
        /// Inserts a new smartLampBase of the given object type at the specified index in the list.
        /// </summary>
        /// <param name="objectType">The type of smartLampBase object to insert:Valid type is SmartLamp,LinearSmartLamp.</param>
        /// <param name="index">The index where the smartLampBase is to be inserted.</param>
        /// <param name="name">The name of the new smartLampBase generated.</param>
        /// <param name="fixture">Fixture</param>
        /// <returns>The new smartLampBase.</returns>
        public SmartLampBase InsertNew(ObjectType objectType, int index, string name, Fixture fixture)
        {
            // Same creation and auto-link steps as the named AddNew, but the lamp is placed at
            // index instead of being appended.
            SmartLampBase newSmartLampBase = CreateNewSmartLampBase(objectType, name, fixture);
            AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(ObjectType.SmartLamp, Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(this.OwnerOfTheList, ObjectType.SmartLamp))?.ConnectOnLink(newSmartLampBase);
            this.Insert(index, newSmartLampBase);
            return newSmartLampBase;
        }

        /// <summary>
        /// Adds new smartLampBase of the given object type. 
        /// </summary>
        /// <param name="objectType">The type of smartLampBase object to add:Valid types are SmartLamp, LinearSmartLamp.</param>
        /// <param name="oblaniaFixtureType">Fixture type</param>
        /// <param name="processor">Connect processor</param>
        /// <param name="loadType">Load type of the smart lamp. Default value is LoadType.Primary.</param>
        /// <returns>The new smartLampBase.</returns>
        public SmartLampBase AddNew(ObjectType objectType, SmartLampFixtureType oblaniaFixtureType, Processor processor, LoadType loadType = LoadType.Primary)
        {
            // Generates the first free load name, then passes the fixture type, processor and load
            // type to the named overload.
            string name = LoadNameHelper.GetFirstAvailableLoadName(OwnerOfTheList);
            return this.AddNew(objectType, name, oblaniaFixtureType, processor, loadType);
        }

        /// <summary>
        /// Insert or create new SmartLampBase of the given object type. 
        /// </summary>
        /// <param name="objectType">The type of smartLampBase object to insert:Valid types are SmartLamp,LinearSmartLamp </param>
        /// <param name="index">The index where the smartLampBase is to be inserted.</param>
        /// <param name="oblaniaFixtureType">Fixture type</param>
        /// <returns></returns>
        public SmartLampBase InsertNew(ObjectType objectType, int index, SmartLampFixtureType oblaniaFixtureType)
        {
            string name = LoadNameHelper.GetFirstAvailableLoadName(OwnerOfTheList);
            // This path has no processor or load type, so the named overload links through the
            // auto-assigned processor and the lamp is created with LoadType.Primary.
            return this.InsertNew(objectType, index, name, oblaniaFixtureType);
        }

        /// <summary>
        /// Adds new smartLampBase of the given object type. 
        /// </summary>
        /// <param name="objectType">The type of smartLampBase object to add:Valid types are SmartLamp, LinearSmartLamp.</param>
        /// <param name="name">The name of the new smartLampBase generated.</param>
        /// <param name="oblaniaFixtureType">Fixture type</param>
        /// <param name="processor">Connect processor</param>
        /// <param name="loadType">Load type of the smart lamp. Default value is LoadType.Primary.</param>
        /// <returns>The new smartLampBase.</returns>
        public SmartLampBase AddNew(ObjectType objectType, string name, SmartLampFixtureType oblaniaFixtureType, Processor processor, LoadType loadType = LoadType.Primary)
        {
            SmartLampBase newSmartLampBase = CreateNewSmartLampBase(objectType, name, oblaniaFixtureType, loadType);
            // An explicit processor takes precedence. Only a null processor falls back to the
            // processor that the project auto-assigns to this area.
            if (processor != null)
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(ObjectType.SmartLamp, processor)?.ConnectOnLink(newSmartLampBase);
            else
                AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(ObjectType.SmartLamp, Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(this.OwnerOfTheList, ObjectType.SmartLamp))?.ConnectOnLink(newSmartLampBase);
            this.Add(newSmartLampBase);
            return newSmartLampBase;
        }

        /// <summary>
        /// Inserts a new smartLampBase of the given object type at the specified index in the list.
        /// </summary>
        /// <param name="objectType">The type of smartLampBase object to insert:Valid type is SmartLamp,LinearSmartLamp.</param>
        /// <param name="index">The index where the smartLampBase is to be inserted.</param>
        /// <param name="name">The name of the new smartLampBase generated.</param>
        /// <param name="oblaniaFixtureType">Fixture type</param>
        /// <returns>The new smartLampBase.</returns>
        public SmartLampBase InsertNew(ObjectType objectType, int index, string name, SmartLampFixtureType oblaniaFixtureType)
        {
            // The load type parameter is not supplied here, so a SmartLamp gets the factory's
            // default of LoadType.Primary.
            SmartLampBase newSmartLampBase =  CreateNewSmartLampBase(objectType, name, oblaniaFixtureType);
            AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(ObjectType.SmartLamp, Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(this.OwnerOfTheList, ObjectType.SmartLamp))?.ConnectOnLink(newSmartLampBase);
            this.Insert(index, newSmartLampBase);
            return newSmartLampBase;
        }

        #region overrides
        protected override void OnItemRemoved(SmartLampBase smartLampBase, bool suppressListchangedEvent)
        {
            Area daylightableOwner = this.OwnerOfTheList;
            // Notifies the owner only when events are not suppressed, an owner exists, the lamp is
            // not deleted, and its type is exactly SmartLamp. A LinearSmartLamp never triggers the
            // call.
            if (!suppressListchangedEvent && daylightableOwner != null && !smartLampBase.IsDeleted && smartLampBase.ObjectType == ObjectType.SmartLamp)
            {
                // The cast is valid because the type check above admits only ObjectType.SmartLamp.
                // The owner receives the lamp's Emitter rather than the lamp itself.
                daylightableOwner.OnChildDaylightableRemoved(((SmartLamp)smartLampBase).Emitter);
            }
        }
        #endregion
    }
}
