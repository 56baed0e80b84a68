/*
 * Numbers line-item columns: Name 5, Quantity 6, LineItemPropertiesType 7, then ModelNumber, Color
 * and Description, and UnitCost last at 11.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LineItemTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        Quantity,
        LineItemPropertiesType,
        ModelNumber,
        Color,
        Description,
        UnitCost
    }
}
