/*
 * Read-only access to staged objects. GetAll yields one ObjectType-keyed map per domain model. The
 * two generic Get overloads return a single staged object of type T within one ObjectType, found
 * either by a caller's predicate or by a numeric object id.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;

namespace Belridor.PCDesigner.SystemSync.OverallProcess
{
    /// <summary>
    /// Internal repository for accessing staged objects organized by domain model type through the ObjectType property.
    /// This repository is designed to centralize access to staged objects created by
    /// various generators and syncing operations.
    /// Objects are initially organized by the domain model (IDomainModelMetaInfo) that owns the object type.
    /// Within each domain model, objects are further organized by their ObjectType.
    /// </summary>
    internal interface IStagedObjectsRepository
    {
        IEnumerable<IReadOnlyDictionary<ObjectType, IEnumerable<IStagedObject>>> GetAll();
        T Get<T>(ObjectType objectType, Func<T, bool> predicate) where T : IStagedObject;
        T Get<T>(ObjectType objectType, uint objectId) where T : IStagedObject;
    }
}
