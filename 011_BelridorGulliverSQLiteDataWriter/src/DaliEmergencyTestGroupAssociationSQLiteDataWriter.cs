/*
 * Maps a DaliEmergencyTestGroupAssociationData object to three DaliEmergencyTestGroupAssociation
 * columns: the referenced group ID and the controller's ID and type. It writes no ObjectID,
 * ParentID or e_tag, so each row holds only the link it records.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaliEmergencyTestGroupAssociationSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static DaliEmergencyTestGroupAssociationSQLiteDataWriter instance;

        /// <summary>
        /// Singleton built on first access. The inner null check, made under the lock, means only
        /// one instance is assigned when threads race on that first access.
        /// </summary>
        public static DaliEmergencyTestGroupAssociationSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaliEmergencyTestGroupAssociationSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.DaliEmergencyTestGroupAssociation;

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null or mismatched argument leaves data null and produces an empty dictionary with
            // none of the three keys.
            DaliEmergencyTestGroupAssociationData data = dataObject as DaliEmergencyTestGroupAssociationData;
            Dictionary<string, object> casetaControllerData = new Dictionary<string, object>();
            if (data != null)
            {
                // Keys come from the enum member names through ToString(). The referenced group ID
                // and the controller ID and type are copied without change.
                casetaControllerData.Add(DaliEmergencyTestGroupAssociationTableColumns.RefDaliEmergencyGroupID.ToString(), data.RefDaliEmergencyGroupID);
                casetaControllerData.Add(DaliEmergencyTestGroupAssociationTableColumns.ControllerID.ToString(), data.ControllerID);
                casetaControllerData.Add(DaliEmergencyTestGroupAssociationTableColumns.ControllerType.ToString(), data.ControllerType);
            }

            return casetaControllerData;
        }
    }
}
