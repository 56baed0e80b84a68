/*
 * Numbers licence columns: FeatureID 5, ProcessorID 6, two parameters at 7 and 8, Keylength 9,
 * GeneratedTime 10.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LicenseTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        FeatureID,
        ProcessorID,
        Parameter1,
        Parameter2,
        Keylength,
        GeneratedTime
    };
}
