/*
 * Numbers nightlight-mode columns; begin and end each take a time then an offset, so
 * NightlightEndsOffset is 10 and DefaultNightlightLevel 11.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DomainNightlightModeTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        NightlightSetLevelType,
        NightlightOperationType,
        NightlightBeginsTime,
        NightlightBeginsOffset,
        NightlightEndsTime,
        NightlightEndsOffset,
        DefaultNightlightLevel
    }
}
