/*
 * Numbers field-association columns: FieldIndex 5, Type 6, then the two arguments at 7 and 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum FieldAssociationTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        FieldIndex,
        Type,
        FieldArgument1,
        FieldArgument2
    }
}
