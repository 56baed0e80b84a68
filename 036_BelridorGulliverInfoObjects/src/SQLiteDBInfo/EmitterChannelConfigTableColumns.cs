/*
 * Numbers channel-config columns; Name at 1 pushes ParentID to 2 and SortOrder to 5.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum EmitterChannelConfigTableColumns
    {
        ObjectID,
        Name,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        ChannelConfigType,
        CctMixingStrategyID,
        ExtendedObjectID,
        // named by 011's writers
        CctMixingStrategy,
        Xid
    }
}
