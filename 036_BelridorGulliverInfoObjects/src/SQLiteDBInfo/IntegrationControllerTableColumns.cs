/*
 * Numbers integration-controller columns: the eight shared device members take 0 to 7, the
 * assigned-port members 8 to 11, and IntegrationPortControllerInfoID 12.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum IntegrationControllerTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        AssignedIntegrationPortObjectID,
        IsPasswordProtected,
        AssignedIntegrationPortUsername,
        AssignedIntegrationPortPassword,
        IntegrationPortControllerInfoID
    }
}
