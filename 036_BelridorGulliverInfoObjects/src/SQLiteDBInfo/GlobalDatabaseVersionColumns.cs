/*
 * Numbers three version columns with no shared ObjectID block: MajorVersion 0, MinorVersion 1,
 * ReleaseVersion 2.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    /// <summary>
    /// This class is used to save global db version 
    /// </summary>
    public enum GlobalDatabaseVersionColumns
    {
        MajorVersion,
        MinorVersion,
        ReleaseVersion
    }
}
