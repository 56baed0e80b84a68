/*
 * Numbers emergency-mode columns: the five shared members take 0 to 4, so DefaultEmergencyLevel is
 * 6.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum DomainEmergencyModeTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        EmergencySetLevelType,
        DefaultEmergencyLevel
    } 
}
