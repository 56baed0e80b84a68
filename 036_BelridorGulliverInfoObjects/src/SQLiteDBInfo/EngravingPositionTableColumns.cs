/*
 * Numbers engraving-position columns: after the shared five, Name is 5, EngravingText 8 and
 * ExtendedObjectID closes at 12.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum EngravingPositionTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        EngravingPosID,
        EngravingStyleID,
        EngravingText,
        IconCharacter,
        IconPosition,
        EngravingOption,
        ExtendedObjectID,
        // named by 011's writers
        EngravingPositionInfoID,
        Xid
    };
}
