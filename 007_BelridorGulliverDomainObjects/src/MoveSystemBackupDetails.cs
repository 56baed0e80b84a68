/*
 * Holds one record of move-system backup data: a place Guid, an XID and a processor system name.
 * It moves that record to and from the project database. Create builds an instance in memory, Save
 * writes it through the ins_MoveSystemBackupDetails command, Fetch reads back the first row of
 * sel_MoveSystemBackupDetails, and ClearData runs del_MoveSystemBackupDetails. The setters are
 * private, so values come only from Create or Fetch and cannot be changed from outside afterwards.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public class MoveSystemBackupDetails
    {
        #region private members

        private Guid placeId;

        private string processorSystemName;

        private string xid;

        #endregion private members

        #region public properties

        /// <summary>
        /// Gets the place id.
        /// </summary>
        /// <value>The place id.</value>
        public Guid PlaceId
        {
            get { return this.placeId; }

            // The equality check only skips a redundant assignment; no notification or dirty
            // tracking is attached, so the setter behaves like a plain assignment.
            private set
            {
                if (this.placeId != value)
                {
                    this.placeId = value;
                }
            }
        }

        /// <summary>
        /// Gets the Processor System Name.
        /// </summary>
        /// <value>The Processor System Name.</value>
        public string ProcessorSystemName
        {
            get { return this.processorSystemName; }

            private set
            {
                if (this.processorSystemName != value)
                {
                    this.processorSystemName = value;
                }
            }
        }

        /// <summary>
        /// Gets the XID.
        /// </summary>
        public string Xid
        {
            get { return this.xid; }
            private set
            {
                if (this.xid != value)
                {
                    this.xid = value;
                }
            }
        }

        #endregion public properties

        #region internal methods

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            // Opens a project-database provider for the insert command; the using block disposes
            // it even when ExecuteNonQuery throws.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("ins_MoveSystemBackupDetails"))
            {
                dbProvider.AddWithValue("@PlaceId", PlaceId);
                dbProvider.AddWithValue("@Xid", Xid);
                dbProvider.AddWithValue("@ProcessorSystemName", ProcessorSystemName);

                // ExecuteNonQuery reports no affected-row count, so Save gives the caller no sign of whether
                // a row was written.
                dbProvider.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates MoveSystemBackupDetails with the guid,xId and processor system name.
        /// </summary>
        /// <param name="placeId">The GUID of the  place.</param>
        /// <param name="xId">The Device XID.</param>
        /// <param name="processorSystemName">Name of the processor system.</param>
        /// <returns>instance of MoveSystemBackupDetails</returns>
        public static MoveSystemBackupDetails Create(Guid placeId, string xId, string processorSystemName)
        {
            // The object initializer can reach the private setters because it runs inside the
            // class.
            return new MoveSystemBackupDetails { PlaceId = placeId, Xid = xId, ProcessorSystemName = processorSystemName };
        }

        /// <summary>
        /// Fetches this instance.
        /// </summary>
        /// <returns>A MoveSystemBackupDetails Object</returns>
        public static MoveSystemBackupDetails Fetch()
        {
            MoveSystemBackupDetails moveSystemBackupDetails = null;
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_MoveSystemBackupDetails"))
            {
                PCDesigner.DatabaseAccessServices.IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                // Only the first row is read and any further rows are ignored; with no rows the
                // method returns null, so callers must check for null.
                if (dataReader.Read())
                {
                    moveSystemBackupDetails = new MoveSystemBackupDetails();
                    moveSystemBackupDetails.PlaceId = dataReader.GetGuid("PlaceID");
                    moveSystemBackupDetails.Xid = dataReader.GetString("Xid");
                    moveSystemBackupDetails.ProcessorSystemName = dataReader.GetString("ProcessorSystemName");
                }
            }
            return moveSystemBackupDetails;
        }

        /// <summary>
        /// Clears the Data.
        /// </summary>
        public static void ClearData()
        {
            // No parameters are passed, so the call clears the stored data without needing an
            // instance or any of its values.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_MoveSystemBackupDetails"))
            {
                dbProvider.ExecuteNonQuery();
            }
        }
        #endregion internal methods
    }
}
