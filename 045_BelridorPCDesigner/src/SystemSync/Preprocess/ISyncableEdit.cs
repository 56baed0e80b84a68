/*
 * Describes one edit to be synced by its object type, modification kind and origin, processor or
 * cloud; the generic form adds a typed object id.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.Preprocess;

public enum ModificationSource
{
    Processor,
    Cloud,
}

public interface ISyncableEdit
{
    ObjectType ObjectType { get; }
    EntityModificationType ModificationType { get; }
    ModificationSource Source { get;}
}

public interface ISyncableEdit<out TId> : ISyncableEdit
{
    TId ObjectID { get; }
}
