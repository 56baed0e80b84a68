/*
 * Holds only the five shared members, 0 to 4; the trailing comma adds none.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HyperionAreaParametersSQLiteDataWriterTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        // named by 011's writers
        ID
    }
}
