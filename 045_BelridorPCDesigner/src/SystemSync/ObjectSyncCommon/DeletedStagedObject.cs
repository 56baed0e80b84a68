/*
 * Marks a staged object as deleted during sync. Its ModificationType is always Delete, and the
 * orchestrator finds these objects by their type when deciding whether to save between batches.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon
{
    /// <summary>
    /// Represents a staged object that has been deleted in the sync process.
    /// </summary>
    internal record DeletedStagedObject : IStagedObject
    {
        public uint ObjectId { get; set; }
        public string? ExtendedObjectId { get; set; }
        public ObjectType ObjectType { get; set; }

        public EntityModificationType ModificationType => EntityModificationType.Delete;

        public DeletedStagedObject(uint objectId, string? xid, ObjectType objectType)
        {
            ObjectId = objectId;
            ExtendedObjectId = xid;
            ObjectType = objectType;
        }

        /// <summary>
        /// Returns 0 rather than null for every deleted object.
        /// </summary>
        public uint? GetParentId() => 0;
    }
}
