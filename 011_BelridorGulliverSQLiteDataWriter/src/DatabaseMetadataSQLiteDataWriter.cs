/*
 * Maps a DatabaseMetadata object to the seven DatabaseMetadata columns, keyed by
 * DatabaseMetadataColumns member names, through a shared writer created on first access. It has no
 * ObjectID or parent columns: the row is keyed by DatabaseMetadataID and holds transfer and
 * configuration-revision values.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DatabaseMetadataSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static DatabaseMetadataSQLiteDataWriter instance;
        /// <inheritdoc/>
        public static DatabaseMetadataSQLiteDataWriter Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second, inside the
                // lock, keeps a thread that was waiting from overwriting the instance.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DatabaseMetadataSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <inheritdoc/>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.DatabaseMetadata;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The dictionary is built before the cast, so a null or non-DatabaseMetadata argument
            // gets it back empty.
            Dictionary<string, object> databaseMetadataData = new Dictionary<string, object>();
            DatabaseMetadata data = dataObject as DatabaseMetadata;
            if (data != null)
            {
                // DatabaseMetadataID is the identifying column here instead of ObjectID. Every
                // value is copied without change, including TransferGuid.
                databaseMetadataData.Add(DatabaseMetadataColumns.DatabaseMetadataID.ToString(), data.DatabaseMetadataID);
                databaseMetadataData.Add(DatabaseMetadataColumns.DatabaseAnalyzedByProcessor.ToString(), data.DatabaseAnalyzedByProcessor);
                databaseMetadataData.Add(DatabaseMetadataColumns.TransferGuid.ToString(), data.TransferGuid);
                databaseMetadataData.Add(DatabaseMetadataColumns.DatabaseStatus.ToString(), data.DatabaseStatus);
                // ConfigurationStateRevision and the revision verified at transfer are stored side
                // by side. This method does not compare them or require them to match.
                databaseMetadataData.Add(DatabaseMetadataColumns.ConfigurationStateRevision.ToString(), data.ConfigurationStateRevision);
                databaseMetadataData.Add(DatabaseMetadataColumns.ConfigurationStateRevisionVerifiedAtTransfer.ToString(), data.ConfigurationStateRevisionVerifiedAtTransfer);
                databaseMetadataData.Add(DatabaseMetadataColumns.LastTransferGuiVersion.ToString(), data.LastTransferGuiVersion);
            }

            return databaseMetadataData;
        }
    }
}
