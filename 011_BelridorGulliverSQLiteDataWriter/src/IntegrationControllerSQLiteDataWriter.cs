/*
 * Builds a row for the IntegrationController table from one controller object. The row holds its
 * identity and ordering, its device and comm-master component numbers, the comm-master device ID,
 * the assigned integration port's object ID, username, password and password-protection flag, and
 * a controller-info ID. One writer is created on first use and shared. A null or mismatched input
 * gives an empty dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Writer for IntegrationController SQLiteData.
    /// </summary>
    public class IntegrationControllerSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Shared lock used for the single creation of the writer.
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Holds the one writer after its first creation.
        /// </summary>
        private static IntegrationControllerSQLiteDataWriter instance;

        public static IntegrationControllerSQLiteDataWriter Instance
        {
            get
            {
                // Returns the existing writer without locking on later reads.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again inside the lock so that two threads that both saw null
                        // create only one writer.
                        if (instance == null)
                        {
                            instance = new IntegrationControllerSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        #region Methods

        /// <summary>
        /// Gets the Data Dictionary form the IDataObject.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Created before the cast, so a failed cast returns it with zero entries.
            Dictionary<string, object> integrationControllerListDB = new Dictionary<string, object>();
            IntegrationControllerData integrationControllerData = dataObject as IntegrationControllerData;
            // A null input or any other type skips all thirteen columns.
            if (integrationControllerData != null)
            {
                integrationControllerListDB.Add(IntegrationControllerTableColumns.ObjectID.ToString(), integrationControllerData.ObjectID);
                integrationControllerListDB.Add(IntegrationControllerTableColumns.ParentID.ToString(), integrationControllerData.ParentID);
                integrationControllerListDB.Add(IntegrationControllerTableColumns.ParentType.ToString(), integrationControllerData.ParentType);
                integrationControllerListDB.Add(IntegrationControllerTableColumns.Etag.ToString(), integrationControllerData.Etag);
                integrationControllerListDB.Add(IntegrationControllerTableColumns.SortOrder.ToString(), integrationControllerData.SortOrder);
                // The controller's component number and the comm-master component number and
                // device ID go into separate columns; this method does not link or check them
                // against each other.
                integrationControllerListDB.Add(IntegrationControllerTableColumns.DeviceComponentNumber.ToString(), integrationControllerData.DeviceComponentNumber);
                integrationControllerListDB.Add(IntegrationControllerTableColumns.CommMasterComponentNumber.ToString(), integrationControllerData.CommMasterComponentNumber);
                integrationControllerListDB.Add(IntegrationControllerTableColumns.CommMasterDeviceID.ToString(), integrationControllerData.CommMasterDeviceID);
                // The assigned port is stored by object ID only; this method does not look up the
                // port object.
                integrationControllerListDB.Add(IntegrationControllerTableColumns.AssignedIntegrationPortObjectID.ToString(), integrationControllerData.AssignedIntegrationPortObjectID);
                // The protection flag and the username and password values are put into the row by
                // this method without change, and nothing here ties the flag to whether the values
                // are empty.
                integrationControllerListDB.Add(IntegrationControllerTableColumns.IsPasswordProtected.ToString(), integrationControllerData.IsPasswordProtected);
                integrationControllerListDB.Add(IntegrationControllerTableColumns.AssignedIntegrationPortUsername.ToString(), integrationControllerData.AssignedIntegrationPortUsername);
                integrationControllerListDB.Add(IntegrationControllerTableColumns.AssignedIntegrationPortPassword.ToString(), integrationControllerData.AssignedIntegrationPortPassword);
                // Controller-info ID is the last of the thirteen columns added when the cast
                // succeeds.
                integrationControllerListDB.Add(IntegrationControllerTableColumns.IntegrationPortControllerInfoID.ToString(), integrationControllerData.IntegrationPortControllerInfoID);
            }
            return integrationControllerListDB;
        }
        #endregion Methods

        #region Properties
        /// <summary>
        /// Names the IntegrationController table as the target of these rows.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.IntegrationController;

        #endregion Properties
    }
}
