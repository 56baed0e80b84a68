/*
 * Numbers door columns: Name comes before IntegrationID at 5 and 6, the reverse of the emitter
 * enum, and RefProgrammingModel ends at 13.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DoorTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        IntegrationID,
        DoorType,
        RefCciSensorConnection,
        PrimaryProcID,
        ExtendedObjectID,
        RefIntegrationDevice,
        UniqueIdForIntegrationDevice,
        RefProgrammingModel,
        // named by 011's writers
        RefSensorConnectionID
    }
}
