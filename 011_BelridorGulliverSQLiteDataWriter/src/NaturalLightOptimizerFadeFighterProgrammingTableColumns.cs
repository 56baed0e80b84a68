/*
 * Lists the fade-fighter programming table's columns, which hold a facade ID and view,
 * fade-fighter and privacy stage IDs.
 */
namespace Belridor.Gulliver.SQLiteDataWriters
{
    enum NaturalLightOptimizerFadeFighterProgrammingTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        FacadeID,
        ViewStageID,
        FadeFighterStageID,
        PrivacyStageID,
    }
}
