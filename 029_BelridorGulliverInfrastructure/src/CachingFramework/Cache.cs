/*
 * Keeps domain objects in memory by type and id. Changed objects are held in a strong dictionary
 * and unchanged ones in a weak one, and each object moves between the two as its change events
 * report it dirty or clean. Add files an object, subscribes to its events and records it under its
 * parent; Get, GetAll and GetAllChildren read that state back. Per-type load flags say whether all
 * objects of a type are present, and paths that make an object reclaimable or remove it clear
 * them. Backup, Restore and the snapshot methods swap the two dictionaries wholesale and leave the
 * parent map, flags and event subscriptions as they are.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CachingFramework
{
    internal class Cache : ICache
    {
        /// <summary>
        /// When true, Add and change events keep unchanged objects strongly held instead of letting
        /// them go weak.
        /// </summary>
        private bool forceStrongReferenceOnAdd;
        private IWhereUsable currentContext;
        private const string WhereUsedPropertyName = "WhereUsed";

        /// <summary>
        /// These are the live dictionaries. AddStrong and AddWeak each add to one and remove from
        /// the other, so an object moves between them rather than sitting in both.
        /// </summary>
        private StrongReferenceDictionary strong = new StrongReferenceDictionary();
        private WeakReferenceDictionary weak = new WeakReferenceDictionary();
        /// <summary>
        /// Filled only by Backup and read back only by Restore.
        /// </summary>
        private StrongReferenceDictionary backupStrong = new StrongReferenceDictionary();
        private WeakReferenceDictionary backupWeak = new WeakReferenceDictionary();

        /// <summary>
        /// This is the replaceable strategy behind GetCache. The default resolver always hands out
        /// the same single Cache.
        /// </summary>
        internal static ICacheResolver CacheResolver { get; set; } = new SingletonCacheResolver();

        internal static ICache GetCache()
        {
            return CacheResolver.ResolveCache();
        }

        internal Cache()
        {
        }

        public IWhereUsable CurrentContext
        {
            get => this.currentContext;

            set
            {
                if (this.currentContext != value)
                {
                    this.currentContext = value;
                }
            }
        }

        // We do not separate child classes per object type at this level because we need an object's parent, and the knowledge of all parents does not
        // exist at a child level.  We will separate out child types at the ParentChildrenDictionary level.
        // parentToChildrenMap has a Parent Id as it's key , and a ParentChildrenDictionary as it's value
        // ParentChildrenDictionary breaks down a frameworks children according to their ObjectType. Such that an Area of Space
        // may have children that include Zones, Areas, WindowAreas, and Blinds.  When Children of a given type are retrieved for a given
        // parent, only Concrete DomainObjects with a matching Type are pulled out of the cache.
        // ParentChildrenDictionary has an ObjectType as it's Key, and an IdCollection as it's value.
        // IdCollection is a simple List of IDs for a given type.
        private readonly Dictionary<uint, Dictionary<ObjectType, List<uint>>> parentToChildrenMap = new Dictionary<uint, Dictionary<ObjectType, List<uint>>>();
        /// <summary>
        /// Holds the load flags for each type. A missing entry means neither flag is set, and
        /// Remove deletes the whole entry to clear both at once.
        /// </summary>
        private readonly IDictionary<ObjectType, LoadStatus> areAllObjectsLoaded = new Dictionary<ObjectType, LoadStatus>();

        // This class is needed to be able to have more than one value for allObjectsLoaded related to an obect type.
        private class LoadStatus
        {
            /// <summary>
            /// Written through SetAllObjectsLoaded, and only for types that support load-all.
            /// </summary>
            public bool AllObjectsLoaded { get; set; }

            /// <summary>
            /// Written through SetAllObjectsLoadedWithRuntimeDomainObjects, and only for types that
            /// have runtime domain objects.
            /// </summary>
            public bool RuntimeDomainObjectsLoaded { get; set; }
        }

        /// <summary>
        /// Given a parentID and an ObjectType, this method returns a readonly collection of children IDs. ObjectTypeLoadStatus values associated with the returning collection indicate
        /// if all objects are loaded in this cache and whether or not any children were successfully queried.  If there are children which match the given conditions, the ReadOnlyCollection
        /// will be populated and ObjectTypeLoadStatus will be AllObjectsLoaded; this indicates that it is safe to retrieve objects of a given ObjectType.  If the parent has no children
        /// of the given type the method returns ObjectsDoNotExist and the ReadonlyCollection will be null.  If AllObjectsNotLoaded is returned the ReadonlyCollection will be null;
        /// this indicates that the data is not guaranteed to have been loaded.
        /// </summary>
        /// <param name="parentID">The parentID</param>
        /// <param name="objectType">The ObjectType</param>
        /// <returns>CacheChildrenStatus object</returns>
        public CacheGetAllChildrenResult GetAllChildren(uint parentID, ObjectType objectType)
        {
            if (this.AreAllObjectsLoaded(objectType))
            {
                // If the parent has no entry for this type, the result is ObjectsDoNotExist, even
                // though the type as a whole is loaded.
                if (this.parentToChildrenMap.ContainsKey(parentID) && this.parentToChildrenMap[parentID].ContainsKey(objectType))
                {
                    var returnChildren = new List<uint>(this.parentToChildrenMap[parentID][objectType]);

                    // An empty list that is still present is reported as not loaded rather than
                    // as having no children.
                    if (returnChildren.Count == 0)
                    {
                        return new CacheGetAllChildrenResult(null, ObjectTypeLoadStatus.AllObjectsNotLoaded);
                    }

                    return new CacheGetAllChildrenResult(returnChildren.AsReadOnly(), ObjectTypeLoadStatus.AllObjectsLoaded);
                }

                return new CacheGetAllChildrenResult(null, ObjectTypeLoadStatus.ObjectsDoNotExist);
            }

            return new CacheGetAllChildrenResult(null, ObjectTypeLoadStatus.AllObjectsNotLoaded);
        }

        /// <summary>
        /// Collects the children IDs of the given parent for all of the given object types.
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="objectTypes"></param>
        /// <returns></returns>
        public CacheGetAllChildrenResult GetAllChildren(uint parentId, ReadOnlyCollection<ObjectType> objectTypes)
        {
            // build up children IDs from Cache
            var childIdCollection = new List<uint>();

            // For each objectType calculate all the children
            foreach (var objectType in objectTypes)
            {
                var childrenResult = this.GetAllChildren(parentId, objectType);
                var tempChildIdCollection = childrenResult.ChildIdCollection;
                // One type that is not loaded makes the whole answer not loaded. Example: with
                // types A and B, where A holds ids 7 and 9 and B has no entry, the result is 7 and
                // 9 with AllObjectsLoaded. If B is not loaded, the result is null with
                // AllObjectsNotLoaded.
                if (childrenResult.ChildrenCacheStatus == ObjectTypeLoadStatus.AllObjectsNotLoaded)
                {
                    childIdCollection = null;
                    break;
                }

                if (tempChildIdCollection != null)
                {
                    childIdCollection.AddRange(tempChildIdCollection);
                }
            }

            // check and return back
            if (childIdCollection == null)
            {
                return new CacheGetAllChildrenResult(null, ObjectTypeLoadStatus.AllObjectsNotLoaded);
            }

            // Reached when every type was loaded but none had children; an empty objectTypes also
            // ends here.
            if (childIdCollection.Count == 0)
            {
                return new CacheGetAllChildrenResult(null, ObjectTypeLoadStatus.ObjectsDoNotExist);
            }

            return new CacheGetAllChildrenResult(childIdCollection.AsReadOnly(), ObjectTypeLoadStatus.AllObjectsLoaded);
        }

        /// <summary>
        /// Records obj.Id under its parent and type for GetAllChildren to read. Types without
        /// load-all support are not tracked, and an id that is already listed is not added twice.
        /// </summary>
        private void AddToParentChildMap(IDomainObject obj)
        {
            if (obj.ObjectType.IsLoadAllObjectSupported())
            {
                var parentId = (uint)obj.ParentAsIDomainObjectId;

                if (!this.parentToChildrenMap.ContainsKey(parentId))
                {
                    this.parentToChildrenMap.Add(parentId, new Dictionary<ObjectType, List<uint>>());
                }

                if (!this.parentToChildrenMap[parentId].ContainsKey(obj.ObjectType))
                {
                    this.parentToChildrenMap[parentId].Add(obj.ObjectType, new List<uint>());
                }

                if (!this.parentToChildrenMap[parentId][obj.ObjectType].Contains(obj.Id))
                {
                    this.parentToChildrenMap[parentId][obj.ObjectType].Add(obj.Id);
                }
            }
        }

        // this is where we use this.forceStrongReferenceOnAdd.  By default, all objects added to the cache are either in the strong or weak collections.
        // However, this causes an issues where committed data disappears from the cache.  When this value is set to true all objects will be added as strong references independent of their IsDirty state.
        public void Add(IDomainObject obj)
        {
            // Objects without a valid id are never stored; the caller gets a NullIdException
            // instead.
            if (!obj.HasValidId)
            {
                throw new NullIdException(obj);
            }

            // Handlers are attached only when the object first enters the cache, so repeated Add
            // calls do not subscribe twice.
            if (this.IsInCache(obj) == Status.NotInCache)
            {
                // Dirty objects are held strongly so their edits are not lost, and clean ones
                // weakly so memory can be reclaimed.
                if (obj.IsDirty || this.forceStrongReferenceOnAdd)
                {
                    this.AddStrong(obj);
                }
                else
                {
                    this.AddWeak(obj);
                }

                // We must subscribe to item value changes to reclassify this object into the strong dictionary when it becomes dirty.
                obj.PropertyChanged += this.obj_PropertyChanged;
                obj.PropertyChanging += this.obj_PropertyChanging;
            }
            else
            {
                // For an object already in the cache, only a forced add changes anything: a weak
                // entry is promoted, and a strong entry stays where it is.
                if (this.forceStrongReferenceOnAdd)
                {
                    if (this.IsInCache(obj) == Status.InWeak)
                    {
                        this.AddStrong(obj);
                    }
                }
            }

            // Runs for new and existing objects alike.
            this.AddToParentChildMap(obj);
        }

        private void obj_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            var obj = (IDomainObject)sender;
            // Removing before the change, while Id and parent still hold their old values, lets
            // Remove find the entries filed under them. The handlers stay attached, so a later
            // change event on a dirty object puts it into the strong dictionary again.
            if (e.PropertyName == "Id")
            {
                this.Remove(obj);
            }
        }

        /// <summary>
        /// Adding to one dictionary and removing from the other keeps an object from being held in
        /// both; AddWeak mirrors this.
        /// </summary>
        private void AddStrong(IDomainObject obj)
        {
            this.strong.Add(obj);
            this.weak.Remove(obj);
        }

        private void AddWeak(IDomainObject obj)
        {
            this.weak.Add(obj);
            this.strong.Remove(obj);
        }

        /// <summary>
        /// An object that is not in the strong dictionary is left alone.
        /// </summary>
        public void MoveToWeak(IDomainObject obj)
        {
            if (!obj.HasValidId)
            {
                throw new NullIdException(obj);
            }

            if (this.strong.Contains(obj))
            {
                // Once an object is held weakly it may be reclaimed, so its type can no longer be
                // counted as fully loaded.
                this.SetAllObjectsLoaded(obj.ObjectType, false);
                this.AddWeak(obj);
            }
        }

        // Note: On changed is required to guarantee when the CachingFramework moves an object into the Weak Cache that an object is
        //       reset for where used / where referenced calculations. All where used / where referenced calculations are based on an object
        //       being temporary in the strong portion of the cache.
        internal void obj_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var obj = (IDomainObject)sender;

            // On a WhereUsed change, a strongly held object is re-added in place. The branches
            // below never demote it in that case, even if it is clean.
            if (string.Equals(e.PropertyName, WhereUsedPropertyName) && this.IsInCache(obj) == Status.InStrong)
            {
                this.strong.Remove(obj);
                this.strong.Add(obj);
            }
            else if (obj.IsDirty)
            {
                // This covers weak objects and objects outside the live dictionaries alike. A
                // dirty object that was removed, or that went to the backup, is added to the
                // strong dictionary here.
                if (this.IsInCache(obj) != Status.InStrong)
                {
                    this.AddStrong(obj);
                }
            }
            else if (!this.forceStrongReferenceOnAdd)
            {
                // This step is skipped entirely while ForceStrongReferencesOnAdd is set, so clean
                // objects then stay strong. Demoting an object clears its type's load flag, as in
                // MoveToWeak.
                if (this.IsInCache(obj) != Status.InWeak)
                {
                    this.SetAllObjectsLoaded(obj.ObjectType, false);
                    this.AddWeak(obj);
                }
            }
        }

        /// <summary>
        /// Strongly held objects come first, followed by the targets of weak references that are
        /// still alive. The caller gets a new list.
        /// </summary>
        public List<IDomainObject> GetAll(ObjectType t)
        {
            IDomainObject d;

            List<IDomainObject> l = new List<IDomainObject>();
            Dictionary<uint, IDomainObject> sl = this.strong.GetAll(t);
            // A null result for the type is treated as holding none.
            if (sl != null)
            {
                foreach (IDomainObject m in sl.Values)
                {
                    d = m;
                    if (d != null)
                    {
                        l.Add(d);
                    }
                }
            }

            Dictionary<uint, WeakReference> wl = this.weak.GetAll(t);
            if (wl != null)
            {
                foreach (WeakReference n in wl.Values)
                {
                    // The target can still be reclaimed after IsAlive returns true, so the cast
                    // result is checked again.
                    if (n != null && n.IsAlive)
                    {
                        d = n.Target as IDomainObject;
                        if (d != null)
                        {
                            l.Add(d);
                        }
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// Gets all the dirty(strong ref) items in In memory cache for a specific object type
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public Dictionary<uint, IDomainObject> GetAllDirtyItems(ObjectType t)
        {
            // Get only the dirty items i.e. strong ref ones
            return this.strong.GetAll(t);
        }

        /// <summary>
        /// This method should only be used for one purpose - Exporting runtime runtime (.h2x) file.
        /// Why we need this - Earlier, we are caching each runtime data even if it is get cache. The impact is heavy import h2x but no need for its export.
        /// </summary>
        /// <returns></returns>
        public List<IDomainObject> GetAllDomainObjects()
        {
            // Strong objects are listed first, then weak ones; GetAllDomainObjectsForDbMerge below
            // keeps the same order.
            List<IDomainObject> listOfAllDomainObjects = new List<IDomainObject>();
            listOfAllDomainObjects.AddRange(this.strong.GetAllObjects());
            listOfAllDomainObjects.AddRange(this.weak.GetAllObjects());
            return listOfAllDomainObjects;
        }

        public List<IDomainObject> GetAllDomainObjectsForDbMerge()
        {
            List<IDomainObject> listOfAllDomainObjects = new List<IDomainObject>();
            listOfAllDomainObjects.AddRange(this.strong.GetAllObjectsForDbMerge());
            listOfAllDomainObjects.AddRange(this.weak.GetAllObjectsForDbMerge());
            return listOfAllDomainObjects;
        }

        // Note This method actually reassigns the reference of strong and weak to be backupStrong and backupWeak respectively, because
        // this makes the Cache very performant.
        public void Backup()
        {
            // The live dictionaries become the backup, and fresh empty ones take their place; the
            // parent map, load flags and event handlers are untouched. Objects moved to the backup
            // keep their handlers, so one that turns dirty is added to the new strong dictionary.
            this.backupStrong = this.strong;
            this.backupWeak = this.weak;
            this.strong = new StrongReferenceDictionary();
            this.weak = new WeakReferenceDictionary();
        }

        public void TakeCurrentSnapShotAndReset(out StrongReferenceDictionary strongRefDict, out WeakReferenceDictionary weakRefDict)
        {
            // Hands over the live dictionaries and starts with empty ones. The parent map, the
            // load flags and the handlers of the handed-over objects stay as they are.
            strongRefDict = this.strong;
            weakRefDict = this.weak;
            this.Reset();
        }

        public void TakeCurrentSnapShot(out StrongReferenceDictionary strongRefDict, out WeakReferenceDictionary weakRefDict)
        {
            strongRefDict = this.strong;
            weakRefDict = this.weak;
        }

        public void LoadSnapshot(StrongReferenceDictionary strongRefDict, WeakReferenceDictionary weakRefDict)
        {
            // Only the live dictionaries are replaced, and nothing checks for null. The parent map
            // and load flags are not rebuilt to match.
            this.strong = strongRefDict;
            this.weak = weakRefDict;
        }

        private void Reset()
        {
            this.strong = new StrongReferenceDictionary();
            this.weak = new WeakReferenceDictionary();
        }

        // NOTE: Using this Restore API will blow away anything that gets stored in the cache after Backup() was called.
        public void Restore()
        {
            // Clear runs first, so objects added since Backup lose their handlers and the parent
            // map and load flags are emptied; then the backup becomes live again. The backup
            // fields still refer to the restored dictionaries afterwards, so call Backup again
            // before relying on another Restore.
            this.Clear();
            this.strong = this.backupStrong;
            this.weak = this.backupWeak;
        }

        public int DirtyItemCount()
        {
            // Counts every strongly held object, which under ForceStrongReferencesOnAdd includes
            // clean ones.
            return this.strong.Count();
        }

        public int TotalItemCount()
        {
            return this.StrongReferencesCount() + this.WeakReferencesCount();
        }

        public int StrongReferencesCount()
        {
            return this.strong.Count();
        }

        public int WeakReferencesCount()
        {
            return this.weak.Count();
        }

        public IDomainObject Get(ObjectType t, uint id)
        {
            // The strong dictionary is searched first, then the weak one; the result is null when
            // neither holds the id.
            IDomainObject obj = this.strong.Get(t, id);
            if (obj != null)
            {
                return obj;
            }
            else
            {
                return this.weak.Get(t, id);
            }
        }

        public IDomainObject Get(ObjectType[] listOfObjectTypesToTry, uint id)
        {
            // Types are tried in array order and the first hit wins, so an id found under two
            // types resolves to the earlier type. An empty array gives null.
            foreach (ObjectType objType in listOfObjectTypesToTry)
            {
                var domainObject = this.Get(objType, id);
                if (domainObject != null)
                {
                    return domainObject;
                }
            }

            return null;
        }

        public bool AreAllObjectsLoaded(ObjectType objectType)
        {
            // Returns false for types without load-all support, whatever the stored flag says.
            return objectType.IsLoadAllObjectSupported() && this.areAllObjectsLoaded.ContainsKey(objectType) && this.areAllObjectsLoaded[objectType].AllObjectsLoaded;
        }

        public bool AreAllObjectsLoadedWithRuntimeDomainObjects(ObjectType objectType)
        {
            // Unlike AreAllObjectsLoaded, this check does not look at IsLoadAllObjectSupported.
            return this.areAllObjectsLoaded.ContainsKey(objectType) && this.areAllObjectsLoaded[objectType].RuntimeDomainObjectsLoaded;
        }

        public void SetAllObjectsLoaded(ObjectType objectType, bool value)
        {
            // Calls for types without load-all support are ignored. A new entry starts with
            // RuntimeDomainObjectsLoaded set to false.
            if (objectType.IsLoadAllObjectSupported())
            {
                if (this.areAllObjectsLoaded.ContainsKey(objectType))
                {
                    this.areAllObjectsLoaded[objectType].AllObjectsLoaded = value;
                }
                else
                {
                    this.areAllObjectsLoaded.Add(objectType, new LoadStatus() { AllObjectsLoaded = value });
                }
            }
        }

        public void SetAllObjectsLoadedWithRuntimeDomainObjects(ObjectType objectType, bool value)
        {
            // Calls are ignored unless the type has runtime domain objects. A new entry starts
            // with AllObjectsLoaded set to false.
            if (objectType.HasRuntimeDomainObject())
            {
                if (this.areAllObjectsLoaded.ContainsKey(objectType))
                {
                    this.areAllObjectsLoaded[objectType].RuntimeDomainObjectsLoaded = value;
                }
                else
                {
                    this.areAllObjectsLoaded.Add(objectType, new LoadStatus() { RuntimeDomainObjectsLoaded = value });
                }
            }
        }

        public bool ForceStrongReferencesOnAdd
        {
            get
            {
                return this.forceStrongReferenceOnAdd;
            }

            set
            {
                this.forceStrongReferenceOnAdd = value;
            }
        }

        public bool LoadRuntimeDomainObjects { get; set; }

        public void Clear()
        {
            // Handlers are detached before the dictionaries are emptied, so cleared objects cannot
            // come back in through change events. The backup dictionaries are not touched.
            foreach (IDomainObject obj in this.strong.GetAllObjects())
            {
                obj.PropertyChanged -= this.obj_PropertyChanged;
                obj.PropertyChanging -= this.obj_PropertyChanging;
            }

            this.strong.Clear();

            foreach (IDomainObject obj in this.weak.GetAllObjects())
            {
                obj.PropertyChanged -= this.obj_PropertyChanged;
                obj.PropertyChanging -= this.obj_PropertyChanging;
            }

            this.weak.Clear();

            this.parentToChildrenMap.Clear();
            this.areAllObjectsLoaded.Clear();
        }

        // Update makes sure that you conform to the standards of the weak/strong reference architecture of the caching
        // pattern in the Framework. In otherwords, it changes any dirty objects in the weak container to the strong container.
        // It also does the opposite just to make sure that we maintain a consistency with the cache.
        public void Update()
        {
            // Create Collection of items to move
            IList<IDomainObject> movingStrong = new List<IDomainObject>();
            // Moves are collected first and applied only after both scans, so neither dictionary
            // changes while it is being read.
            foreach (IDomainObject obj in this.weak.GetAllObjects())
            {
                if (obj.IsDirty)
                {
                    movingStrong.Add(obj);
                }
            }

            IList<IDomainObject> movingWeak = new List<IDomainObject>();
            bool isBrokenLink = false;
            foreach (ObjectType objType in this.strong.GetTypes())
            {
                foreach (IDomainObject obj in this.strong.GetAll(objType).Values)
                {
                    if (!obj.IsDirty)
                    {
                        movingWeak.Add(obj);
                        isBrokenLink = true;
                    }
                }

                // isBrokenLink is reset for each type, so only types that lost a strong object
                // have their load flag cleared. Promotions to strong never clear it.
                if (isBrokenLink)
                {
                    isBrokenLink = false;
                    this.SetAllObjectsLoaded(objType, false);
                }
            }

            foreach (IDomainObject obj in movingStrong)
            {
                this.AddStrong(obj);
            }

            foreach (IDomainObject obj in movingWeak)
            {
                this.AddWeak(obj);
            }
        }

        private Status IsInCache(IDomainObject obj)
        {
            if (this.strong.Contains(obj))
            {
                return Status.InStrong;
            }

            if (this.weak.Contains(obj))
            {
                return Status.InWeak;
            }

            return Status.NotInCache;
        }

        /// <summary>
        /// The event handlers stay attached to the object after it is removed.
        /// </summary>
        public void Remove(IDomainObject obj)
        {
            // Cleanup of the parent map and load flags applies only to load-all types, mirroring
            // AddToParentChildMap. Objects of every type are then dropped from both dictionaries.
            if (obj.ObjectType.IsLoadAllObjectSupported())
            {
                // Remove object from our map of object to children. We need to remove before we delete the object so we still have access to the Parent object.
                if (this.parentToChildrenMap.ContainsKey(obj.ParentAsIDomainObjectId.Value))
                {
                    if (this.parentToChildrenMap[obj.ParentAsIDomainObjectId.Value].ContainsKey(obj.ObjectType))
                    {
                        if (this.parentToChildrenMap[obj.ParentAsIDomainObjectId.Value][obj.ObjectType].Contains(obj.Id))
                        {
                            this.parentToChildrenMap[obj.ParentAsIDomainObjectId.Value][obj.ObjectType].Remove(obj.Id);

                            // A type list that becomes empty is dropped, but the parent's own
                            // entry stays even when no types are left.
                            if (this.parentToChildrenMap[obj.ParentAsIDomainObjectId.Value][obj.ObjectType].Count == 0)
                            {
                                this.parentToChildrenMap[obj.ParentAsIDomainObjectId.Value].Remove(obj.ObjectType);
                            }
                        }
                    }
                }

                // Remove the child's parent object
                if (this.parentToChildrenMap.ContainsKey(obj.Id))
                {
                    // Drops the list of this object's own children; the children themselves stay
                    // in the cache.
                    this.parentToChildrenMap.Remove(obj.Id);
                }

                // Remove the object from our AllObjectsLoaded dictionary. This will trigger the cache to retrieve the information about the deleted
                // object the next time it is called
                if (this.areAllObjectsLoaded.ContainsKey(obj.ObjectType))
                {
                    // This check is needed to support DbMerge where we will have a Data/BackUp/Committed Instance of the cache.
                    // Deletion of an object of an object type that has already been persisted to db should not set the AreAll flag to false .
                    // because objects of the deleted type are valid and still exist after the delete has occured.
                    if (!obj.IsDeleted)
                    {
                        // Removes both flags for the type at once, including
                        // RuntimeDomainObjectsLoaded.
                        this.areAllObjectsLoaded.Remove(obj.ObjectType);
                    }
                }
            }

            // Remove object from our Strongly and Weakly typed dictionaries
            if (this.strong.Contains(obj))
            {
                this.strong.Remove(obj);
            }

            if (this.weak.Contains(obj))
            {
                this.weak.Remove(obj);
            }
        }

        public void MoveAllWeakRefsToStrongRefs()
        {
            // The load flags are left unchanged.
            foreach (IDomainObject obj in this.weak.GetAllObjects())
            {
                this.AddStrong(obj);
            }
        }

        private enum Status
        {
            NotInCache,// Default Value
            InStrong,
            InWeak
        }
    }

    /// <summary>
    /// Holds the result of GetAllChildren: the child ids, which are null unless the status is
    /// AllObjectsLoaded, together with that status.
    /// </summary>
    public class CacheGetAllChildrenResult
    {
        private readonly ReadOnlyCollection<uint> childIdList;
        private readonly ObjectTypeLoadStatus childObjectTypeStatus;

        public CacheGetAllChildrenResult(ReadOnlyCollection<uint> childIdList, ObjectTypeLoadStatus childObjectTypeStatus)
        {
            this.childIdList = childIdList;
            this.childObjectTypeStatus = childObjectTypeStatus;
        }

        public ReadOnlyCollection<uint> ChildIdCollection => this.childIdList;

        public ObjectTypeLoadStatus ChildrenCacheStatus => this.childObjectTypeStatus;
    }
}
