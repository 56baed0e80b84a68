/*
 * Numbers window-type columns: Name 5, hembar heights minimum then maximum at 6 and 7, IsDefault
 * 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HyperionWindowTypeTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        MinHembarHeight,
        MaxHembarHeight,
        IsDefault
    }
}
