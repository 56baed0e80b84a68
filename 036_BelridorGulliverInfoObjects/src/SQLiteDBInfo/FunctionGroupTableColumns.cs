/*
 * Numbers function-group columns: the eight shared device members come first, so Name is 8 and
 * IncludeZoneOrShades ends at 13.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum FunctionGroupTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        Name,
        FgType,
        FunctionGroupInfoID,
        FgImage,
        FgText,
        IncludeZoneOrShades,
        // named by 011's writers
        FUNCTION_GROUP_TYPE,
        FUNCTION_GROUP_IMAGE,
        FUNCTION_GROUP_TEXT
    }
}
