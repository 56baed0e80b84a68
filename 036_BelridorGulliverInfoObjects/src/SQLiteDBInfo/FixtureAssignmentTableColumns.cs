/*
 * After the shared five come RefFixtureID at 5, NumberOfFixtures at 6 and ExtendedObjectID at 7.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum FixtureAssignmentTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,        
            RefFixtureID,
            NumberOfFixtures,
            ExtendedObjectID,
            // named by 011's writers
            Xid
    }
}
