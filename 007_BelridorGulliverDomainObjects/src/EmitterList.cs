/*
 * Holds the emitters owned by an Area or a smart lamp and loads them from the cache when it has
 * them, else from the project database. New emitters get names that depend on the owner kind.
 * Inserting an emitter that came from another area notifies it and renames it to fit the new area.
 * Removing one tells the owning area, unless list-changed events are suppressed.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Text.RegularExpressions;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a list of <see cref="Emitter"/> DomainObject(Only for internal use - In all DomainObject classes use the
    /// Emitter list type derived from this type)
    /// </summary>
    internal class EmitterList : DomainObjectListBase<Emitter, ProjectDomainObjectBase>
    {
        internal EmitterList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // Sets the localized base name for items, then fetches at once, so a newly built list
            // already holds its emitters.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Emitter, null);
            Fetch();
        }

        /// <summary>
        /// Fetches the entire <see cref="Emitter"/> DomainObjects with Parent ID same as this list's owner.
        /// </summary>
        public override void Fetch()
        {
            // List-changed events on the owner are muted while items are added in bulk, then
            // restored to the previous value rather than forced off.
            bool oldFlag = OwnerOfTheList.SuppressListChangedEvent;
            OwnerOfTheList.SuppressListChangedEvent = true;

            CacheGetAllChildrenResult cacheResult = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.Emitter);

            // Any load status other than AllObjectsNotLoaded is served from the cache. The database is
            // queried only when the cache has never loaded this owner's emitters.
            if (cacheResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                CreateListFromMemory(cacheResult, [ObjectType.Emitter], true);
            }
            else
            {
                // A new owner has no rows yet, so no query is run and the list stays empty.
                if (!OwnerOfTheList.IsNew)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EmittersInParent"))
                    {
                        provider.Add("@ParentID", (uint?)OwnerOfTheList.Id);
                        IBelridorDataReader readers = provider.ExecuteReader();
                        while (readers.Read())
                        {
                            // Reuses the cached Emitter for a row when one exists, so the same
                            // record is not loaded into two objects.
                            Emitter newDomainObject = Emitter.CreateNewIfNotInCacheElseReturnCachedVersion(readers);
                            Add(newDomainObject);
                        }
                    }
                }
            }
            OwnerOfTheList.SuppressListChangedEvent = oldFlag;
        }

        #region Methods
        /// <summary>
        /// Creates a new emitter by setting its name,author
        /// and adds it to the Emitter list.<br></br>
        /// Returns reference of the created emitter.
        /// </summary>
        public override Emitter AddNew()
        {
            Area containerArea = OwnerOfTheList as Area;
            Emitter newEmitteDomainObject;

            if (containerArea != null)
            {
                // Emitters in an Area get the first free load name. Any other owner is assumed to
                // be a SmartLampBase; the cast throws otherwise.
                newEmitteDomainObject = Emitter.Create(LoadNameHelper.GetFirstAvailableLoadName(containerArea,
                                                                                                1), containerArea);
            }
            else
            {
                newEmitteDomainObject = Emitter.Create(GetNextObjectName(3),
                                                       (SmartLampBase)OwnerOfTheList);
            }

            Add(newEmitteDomainObject);
            return newEmitteDomainObject;
        }

        /// <summary>
        /// Creates a new emitter with the specified name
        /// and adds it to the Emitter list.<br></br>
        /// Returns reference of the created Emitter.
        /// </summary>
        /// <param name="name"> The name of the Emitter.
        /// </param>
        public override Emitter AddNew(string name)
        {
            Area containerArea = OwnerOfTheList as Area;
            Emitter newEmitteDomainObject;

            if (containerArea != null)
            {
                newEmitteDomainObject = Emitter.Create(name, containerArea);
            }
            else
            {
                newEmitteDomainObject = Emitter.Create(name, (SmartLampBase)OwnerOfTheList);
            }

            Add(newEmitteDomainObject);
            return newEmitteDomainObject;
        }
        #endregion

        #region Overriden Methods
        protected override void InsertItem(int index, Emitter item)
        {
            Area containerArea = OwnerOfTheList as Area;
            Area oldParentArea = item.BelridorParent as Area;

            // Only a move between two different Areas notifies the emitter and renames it; a first
            // insert or a re-insert in the same area is a plain insert.
            if (containerArea != null &&
                oldParentArea != null &&
                containerArea != oldParentArea)
            {
                // Inserted before the notification and rename, so the emitter already belongs to
                // its new area when its name is checked against that area's emitters.
                base.InsertItem(index, item);
                item.OnAncestorAreaUpdated();
                RenameItemOnMoveBetweenAreas(item, oldParentArea, containerArea);
            }
            else
            {
                base.InsertItem(index, item);
            }
        }

        protected override void OnItemRemoved(Emitter item, bool suppressListchangedEvent)
        {
            // When events are suppressed, as during Fetch or bulk work, the area is not told about
            // the removal.
            if (!suppressListchangedEvent)
            {
                Area containerArea = OwnerOfTheList as Area;

                if (containerArea != null)
                {
                    containerArea.OnChildDaylightableRemoved(item);
                }

            }
        }

        private void RenameItemOnMoveBetweenAreas(Emitter item, Area oldParentArea, Area newParentArea)
        {
            string loadNameRegex = "^[0-9]+$";
            // A purely numeric name such as "12", moving from an area with a floor plan to one
            // without, is replaced by the new area's first free load name. Any other name is kept
            // unless it clashes in the new area, in which case the next free variant is used. In
            // both cases the emitter itself is ignored when checking for clashes.
            if (oldParentArea.AssociatedGraphicalFloorPlan != null && newParentArea.AssociatedGraphicalFloorPlan == null &&
                Regex.IsMatch(item.Name, loadNameRegex))
            {
                item.Name = LoadNameHelper.GetFirstAvailableLoadName(newParentArea, (DomainObjectBase itemToIgnore) => itemToIgnore.Equals(item));
            }
            else
            {
                item.Name = LoadNameHelper.GetNextAvailableNameIfExistsInList(newParentArea, item.Name,
                                                                              (DomainObjectBase itemToIgnore) =>
                                                                              itemToIgnore.Equals(item));
            }
        }
        #endregion
    }
}
