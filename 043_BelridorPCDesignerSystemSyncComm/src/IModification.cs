/*
 * The common read-only shape of a processor or cloud change record, generic over its ID and type,
 * with the kind of change.
 */
namespace Belridor.PCDesigner.SystemSyncCommon
{
    public interface IModification<out TObjectId, out TObjectType>
    {
        TObjectId ObjectID { get; }
        TObjectType ObjectType { get; }
        EntityModificationType ModificationType { get; }
    }

    public enum EntityModificationType
    {
        Update = 1,
        Create = 2,
        Delete = 3,
        // members named by 047, written here; numbers not in the first commit
        Modify = 4
    }
}
