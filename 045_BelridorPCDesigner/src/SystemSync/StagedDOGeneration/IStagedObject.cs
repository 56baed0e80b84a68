/*
 * Common contract for staged objects: settable numeric and extended ids, a modification kind, and
 * a nullable parent id.
 */
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.StagedDOGeneration
{
    public interface IStagedObject
    {
        uint ObjectId { get; set; }
        string ExtendedObjectId { get; set; }
        EntityModificationType ModificationType { get; }
        uint? GetParentId();
    }
}
