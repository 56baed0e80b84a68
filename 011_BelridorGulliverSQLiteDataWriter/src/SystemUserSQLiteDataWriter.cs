/*
 * Builds the column/value map for one SystemUserData record so it can go into the SystemUsers
 * table. Callers get the single shared writer through Instance. SQLiteTable names the target
 * table, and GetDataDictionary supplies the pairs for one record.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class SystemUserSQLiteDataWriter : SQLiteDataWriterBase
{
    #region properties
    /// <summary>
    /// The outer null test skips the lock once the writer exists. The inner test, run under the
    /// lock, stops a second thread that also saw null from building another instance.
    /// </summary>
    public static SystemUserSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new SystemUserSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.SystemUser;

    #endregion properties

    #region methods
    /// <summary>
    /// Input that is not a SystemUserData, null included, yields an empty dictionary, never null.
    /// Keys are enum member names, so SystemUserTableColumns.LoginId becomes the key "LoginId".
    /// </summary>
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> systemUserDataCollection = new();
        if (dataObject is SystemUserData systemUserData)
        {
            systemUserDataCollection.Add(SystemUserTableColumns.ObjectID.ToString(), systemUserData.ObjectID);
            systemUserDataCollection.Add(SystemUserTableColumns.ParentID.ToString(), systemUserData.ParentID);
            systemUserDataCollection.Add(SystemUserTableColumns.ParentType.ToString(), systemUserData.ParentType);
            systemUserDataCollection.Add(SystemUserTableColumns.Etag.ToString(), systemUserData.Etag);
            systemUserDataCollection.Add(SystemUserTableColumns.SortOrder.ToString(), systemUserData.SortOrder);
            systemUserDataCollection.Add(SystemUserTableColumns.LoginId.ToString(), systemUserData.LoginID);
            // The password, salt and algorithm values go into the map exactly as the record holds
            // them, with no hashing or conversion in this method.
            systemUserDataCollection.Add(SystemUserTableColumns.Password.ToString(), systemUserData.Password);
            systemUserDataCollection.Add(SystemUserTableColumns.Role.ToString(), systemUserData.Role);
            systemUserDataCollection.Add(SystemUserTableColumns.Sha256UserPasswordSalt.ToString(), systemUserData.Sha256UserPasswordSalt);
            systemUserDataCollection.Add(SystemUserTableColumns.PassphraseSecurityAlg.ToString(), systemUserData.PassphraseSecurityAlg);
        }

        return systemUserDataCollection;
    }
    #endregion methods

    #region fields
    /// <summary>
    /// objectLock only guards the creation of instance, and instance stays null until Instance is
    /// first read.
    /// </summary>
    private static readonly object objectLock = new();
    private static SystemUserSQLiteDataWriter? instance;
    #endregion fields
}
