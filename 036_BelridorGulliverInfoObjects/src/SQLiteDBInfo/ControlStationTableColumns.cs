/*
 * Written for the build (the first commit lacks this layout): numbers the ControlStation table's
 * columns, the shared five first (the writer names the etag column e_tag), then the columns that
 * the writers and readers name.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum ControlStationTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        e_tag,
        SortOrder,
        ColorInfoId,
        CustomSortOrder,
        Name,
        BoxNumber,
        ShadeGroupCount,
        HasTranslucentCover,
        UsePicoPedestal,
        PicoAdapterKitRequired,
        XId,
        ExtendedObjectID
    }
}
