/*
 * Numbers faceplate group-colour columns: Name 5, GroupInfo 6, ColorInfo 7, HasTranslucentLid 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum FaceplateSystemGroupColorTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        GroupInfo,
        ColorInfo,
        HasTranslucentLid
    };
}
