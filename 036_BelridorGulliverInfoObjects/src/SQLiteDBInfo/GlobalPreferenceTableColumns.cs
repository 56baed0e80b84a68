/*
 * Numbers preference-record columns: after the shared five, RaiseLowerDirection is 5, LowerLevel 6
 * and RaiseLevel 7.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GlobalPreferenceTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        RaiseLowerDirection,
        LowerLevel,
        RaiseLevel
    }
}
