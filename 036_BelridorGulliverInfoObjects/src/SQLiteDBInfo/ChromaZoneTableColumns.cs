/*
 * Written for the build (the first commit lacks this layout): numbers the ChromaZone table's
 * columns, the shared five first, then the columns that the writers and readers name.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum ChromaZoneTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        IntegrationID,
        Name,
        ZoneNumber,
        LevelBACnetID,
        CCTBACnetID,
        ControlType,
        ZoneType,
        DefaultWarmDimCurveId,
        Xid
    }
}
