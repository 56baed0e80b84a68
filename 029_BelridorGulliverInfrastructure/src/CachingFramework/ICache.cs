/*
 * Internal contract for the domain-object cache. Objects are held by strong or weak references and
 * can move between the two with MoveToWeak and MoveAllWeakRefsToStrongRefs. Per-type flags record
 * whether every object of a type has been loaded, and dirty objects are counted and returned for
 * Update. The cache state can be saved in place with Backup and Restore, or as a pair of strong
 * and weak dictionaries through TakeCurrentSnapShot and LoadSnapshot. ICacheResolver supplies the
 * cache that drives a unit of work.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CachingFramework;

internal interface ICache
{
    IWhereUsable CurrentContext { get; set; }

    bool ForceStrongReferencesOnAdd { get; set; }

    bool LoadRuntimeDomainObjects { get; set; }

    void Add(IDomainObject obj);

    bool AreAllObjectsLoaded(ObjectType objectType);

    /// <summary>
    /// In addition to what is returned by the method AreAllObjectsLoaded,
    /// this method also walks the hierarchy and checks if all the run time
    /// domain objects are also loaded. The loading in this method is driven
    /// by the LoadRuntimeDomainObjects property
    /// </summary>
    /// <param name="objectType"></param>
    /// <returns></returns>
    bool AreAllObjectsLoadedWithRuntimeDomainObjects(ObjectType objectType);

    void Backup();

    void Clear();

    int DirtyItemCount();

    IDomainObject Get(ObjectType t, uint id);

    /// <summary>
    /// Tries each listed object type with the same id, for callers that don't know which type the
    /// id belongs to.
    /// </summary>
    IDomainObject Get(ObjectType[] listOfObjectTypesToTry, uint id);

    List<IDomainObject> GetAll(ObjectType t);

    /// <summary>
    /// Gets all the children in one database access
    /// </summary>
    /// <param name="parentID"></param>
    /// <param name="objectType"></param>
    /// <returns></returns>
    CacheGetAllChildrenResult GetAllChildren(uint parentID, ObjectType objectType);

    /// <summary>
    /// Gets all the children in one database access
    /// </summary>
    /// <param name="parentId"></param>
    /// <param name="objectTypes"></param>
    /// <returns></returns>
    CacheGetAllChildrenResult GetAllChildren(uint parentId, System.Collections.ObjectModel.ReadOnlyCollection<ObjectType> objectTypes);

    Dictionary<uint, IDomainObject> GetAllDirtyItems(ObjectType t);

    List<IDomainObject> GetAllDomainObjects();

    List<IDomainObject> GetAllDomainObjectsForDbMerge();

    void LoadSnapshot(StrongReferenceDictionary strongRefDict, WeakReferenceDictionary weakRefDict);

    void MoveAllWeakRefsToStrongRefs();

    void MoveToWeak(IDomainObject obj);

    void Remove(IDomainObject obj);

    void Restore();

    void SetAllObjectsLoaded(ObjectType objectType, bool value);

    void SetAllObjectsLoadedWithRuntimeDomainObjects(ObjectType objectType, bool value);

    int StrongReferencesCount();

    void TakeCurrentSnapShot(out StrongReferenceDictionary strongRefDict, out WeakReferenceDictionary weakRefDict);

    /// <summary>
    /// Like TakeCurrentSnapShot, but also resets the cache after the two dictionaries are handed
    /// out.
    /// </summary>
    void TakeCurrentSnapShotAndReset(out StrongReferenceDictionary strongRefDict, out WeakReferenceDictionary weakRefDict);

    int TotalItemCount();

    void Update();

    int WeakReferencesCount();
}
/// <summary>
/// Used to locate an instance of ICache for driving a unit of work
/// </summary>
internal interface ICacheResolver
{
    ICache ResolveCache();
}
/// <summary>
/// Has three states rather than a bool, so a type with no objects in the database
/// (ObjectsDoNotExist) is kept apart from one whose objects are not yet loaded.
/// </summary>
public enum ObjectTypeLoadStatus
{
    /// <summary>
    /// Objects are not loaded at all for a particular a type
    /// </summary>
    AllObjectsNotLoaded,

    /// <summary>
    /// If all objects have been loaded of a particular type
    /// </summary>
    AllObjectsLoaded,

    /// <summary>
    /// If the database does not contain any objects of a particular type that have to be loaded
    /// </summary>
    ObjectsDoNotExist,
}
