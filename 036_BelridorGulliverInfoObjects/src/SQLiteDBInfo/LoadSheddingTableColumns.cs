/*
 * Numbers load-shedding columns after the five shared members: Name 5, RefProgrammingModelID 6.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LoadSheddingTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        RefProgrammingModelID,
        // named by 011's writers
        ProgrammingModelID
    }
}
