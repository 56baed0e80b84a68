/*
 * Keeps one shared object per project that holds the project's history of application and database
 * version operations. SaveVersionHistoryRecord builds a record from an ApplicationVersion and the
 * current local time. It inserts the record through the insert stored procedure and then drops the
 * cached list. Reads load every row lazily through the select procedure on first use. The list is
 * returned newest first, written to an IWriter capped at MAX_VERSION_HISTORY_RECORDS entries, and
 * can be saved back as a whole. ClearVersionHistoryManager must run between projects so that the
 * next Instance access builds a fresh object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Globalization;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is a singleton business object to store the version history of a project.
    /// </summary>
    public class VersionHistoryManager : DomainObjectBase
    {
        #region VerisonHistoryRecord

        /// <summary>
        /// One row of version history: the database and GUI versions reached, the product type, the
        /// kind of operation and when it happened. Properties have private setters, so values come
        /// only from the constructor or from InitializeFromDatabase.
        /// </summary>
        public sealed class VersionHistoryRecord
        {
            /// <summary>
            /// Used only by WriteProperties. The invariant culture keeps the month-day-year text
            /// the same on every machine locale, while Save sends the full DateTime to the
            /// database.
            /// </summary>
            const String dateTimeFormat = "MM-dd-yyyy";
            /// <summary>
            /// parameter less constructor for db fetch.
            /// </summary>
            internal VersionHistoryRecord()
            {

            }

            /// <summary>
            /// Copies the three DB and three GUI version parts and the product type out of
            /// versionInfo. NextObjectId is not assigned here, so it stays zero for records made
            /// this way.
            /// </summary>
            internal VersionHistoryRecord(ApplicationVersion versionInfo, VersionOperationTypes typeOfOperation, DateTime dateOfVersionOperation)
            {
                ToDBMajorVersion = versionInfo.DBVersion.MajorVersion;
                ToDBMinorVersion = versionInfo.DBVersion.MinorVersion;
                ToDBReleaseVersion = versionInfo.DBVersion.ReleaseVersion;
                ToGuiMajorVersion = versionInfo.GUIVersion.MajorVersion;
                ToGuiMinorVersion = versionInfo.GUIVersion.MinorVersion;
                ToGuiReleaseVersion = versionInfo.GUIVersion.ReleaseVersion;
                VersionProductType = versionInfo.VersionProductType;
                VersionOperationDate = dateOfVersionOperation;
                OperationType = typeOfOperation;
            }

            public byte ToDBMajorVersion { get; private set; }

            public byte ToDBMinorVersion { get; private set; }

            public ushort ToDBReleaseVersion { get; private set; }

            public byte ToGuiMajorVersion { get; private set; }

            public byte ToGuiMinorVersion { get; private set; }

            public ushort ToGuiReleaseVersion { get; private set; }

            public VersionOperationTypes OperationType { get; private set; }

            public ProductType VersionProductType { get; private set; }

            public DateTime VersionOperationDate { get; private set; }

            /// <summary>
            /// Assigned only when a row is read from the database, and written and saved along with
            /// the rest of the record.
            /// </summary>
            internal uint NextObjectId { get; private set; }

            internal void WriteProperties(IWriter writer)
            {
                writer.Write("ToDBMajorVersion", ToDBMajorVersion);
                writer.Write("ToDBMinorVersion", ToDBMinorVersion);
                writer.Write("ToDBReleaseVersion", ToDBReleaseVersion);
                writer.Write("ToGuiMajorVersion", ToGuiMajorVersion);
                writer.Write("ToGuiMinorVersion", ToGuiMinorVersion);
                writer.Write("ToGuiReleaseVersion", ToGuiReleaseVersion);
                writer.Write("ProductType", (byte)VersionProductType);
                // The date goes out as MM-dd-yyyy text, which drops the time of day; the database
                // parameter in Save keeps the full value.
                writer.Write("ConversionTimeStamp", VersionOperationDate.ToString(dateTimeFormat, CultureInfo.InvariantCulture));
                writer.Write("VersionOperationType", (int)OperationType);
                writer.Write("NextObjectId", NextObjectId);
            }

            internal void Save(IDBProvider provider)
            {
                // Clearing first makes each ExecuteNonQuery carry only this record's parameters
                // when one provider is shared across several records, as SaveVersionHistory does.
                provider.ClearParameters();

                provider.Add("@ToDBMajorVersion", ToDBMajorVersion);
                provider.Add("@ToDBMinorVersion", ToDBMinorVersion);
                provider.Add("@ToDBReleaseVersion", ToDBReleaseVersion);

                provider.Add("@ToGUIMajorVersion", ToGuiMajorVersion);
                provider.Add("@ToGUIMinorVersion", ToGuiMinorVersion);
                provider.Add("@ToGUIReleaseVersion", ToGuiReleaseVersion);

                // Enums are sent as numbers, the product type as a byte and the operation type as
                // an int, matching the casts in InitializeFromDatabase.
                provider.Add("@ProductType", (byte)VersionProductType);
                provider.Add("@VersionOperationType", (int)OperationType);
                provider.Add("@ConversionTimeStamp", VersionOperationDate);
                provider.Add("@NextObjectId", NextObjectId);
                
                provider.ExecuteNonQuery();
            }

            /// <summary>
            /// Reads by column name; the byte and int read back for ProductType and
            /// VersionOperationType are cast to the enums in the same numeric forms Save and
            /// WriteProperties use.
            /// </summary>
            internal void InitializeFromDatabase(IBelridorDataReader reader)
            {
                ToDBMajorVersion = reader.GetByte("ToDBMajorVersion");
                ToDBMinorVersion = reader.GetByte("ToDBMinorVersion");
                ToDBReleaseVersion = reader.GetNotNullUInt16("ToDBReleaseVersion");
                ToGuiMajorVersion = reader.GetByte("ToGuiMajorVersion");
                ToGuiMinorVersion = reader.GetByte("ToGuiMinorVersion");
                ToGuiReleaseVersion =  reader.GetNotNullUInt16("ToGuiReleaseVersion");
                VersionProductType = (ProductType)reader.GetByte("ProductType");
                VersionOperationDate = reader.GetNotNullDateTime("ConversionTimeStamp");
                OperationType = (VersionOperationTypes)reader.GetInt32("VersionOperationType").Value;
                NextObjectId = reader.GetNotNullUInt32("NextObjectId");
            }
        }

        #endregion VerisonHistoryRecord

        #region data members
        
        /// <summary>
        /// Upper bound on how many records WriteProperties emits; older entries past it are left
        /// out of the written output but are not removed from the database.
        /// </summary>
        public const int MAX_VERSION_HISTORY_RECORDS = 1700; 

        /// <summary>
        /// Cached rows in fetch order; null means not loaded yet, and the VersionHistory property
        /// refills it on the next access.
        /// </summary>
        IList<VersionHistoryRecord> versionHistory;
        /// <summary>
        /// Created lazily by Instance and set back to null by ClearVersionHistoryManager.
        /// </summary>
        static VersionHistoryManager instance = null;
        const string InsertStoredProcedueName = "ins_versionHistory";
        const string FetchAllStoredProcedueName = "sel_allVersionHistory";
        const uint ProjectIdValue = 1;
        const uint DefaultSortOrder = 0;
        #endregion data members

        /// <summary>
        /// private constructor for hiding from the outside world
        /// </summary>
        /// <param name="idVersionHistory">id for the singleton project</param>
        /// <remarks>As the singleton version history is not dependent on the database at all, hence there is no data layer opaqueness kept. </remarks>
        private VersionHistoryManager(uint idVersionHistory)
        {
            id = idVersionHistory;
            ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.VersionHistory;
            Name = (ObjectType).ToString();
        }

        /// <summary>
        /// static variable that gives the access to the version histroy manager.
        /// </summary>
        public static VersionHistoryManager Instance
        {
            get
            {
                // The id comes from IdFetcher and the object is added to the cache once, at
                // creation; later accesses return the same object until ClearVersionHistoryManager
                // runs.
                if (instance == null)
                {
                    instance = new VersionHistoryManager(IdFetcher.GetFetcher().NextId());
                    Cache.GetCache().Add(instance);
                }
                return instance;
            }
        }

        /// <summary>
        /// static method used from two types of work flow ( when opening PcDesigner for fresh and when saving)
        /// modifies the single instance of versionHistoryManager and saves in to the database
        /// </summary>
        /// <param name="versionInfo">versionInfo of a project.</param>
        /// <param name="oerationType">kind of operation last performed on the project by producing the corresponding version info.</param>
        public static void SaveVersionHistoryRecord(ApplicationVersion versionInfo, VersionOperationTypes oerationType)
        {
            // The timestamp is local time taken at the moment of the call.
            VersionHistoryRecord versionHistoryRecord = new VersionHistoryRecord(versionInfo, oerationType, DateTime.Now);

            // A new provider for the insert procedure is opened for this one record and disposed
            // right after the insert.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider(InsertStoredProcedueName))
            {
                versionHistoryRecord.Save(provider);
            }

            // need to reset the data member to null to get latest version history when this record has been saved.
            Instance.ResetVersionHistory();
        }

        /// <summary>
        /// gets the version history, latest operation first.
        /// </summary>
        /// <returns>operations history in readonly format.</returns>
        public ReadOnlyCollection<VersionHistoryManager.VersionHistoryRecord> GetVersionHistory()
        {
            // Sorts a copy of the cached list newest first. The LINQ sort is stable, so records
            // with equal dates keep fetch order. Because it is a new list, callers cannot change
            // the cache. An empty history gives an empty collection.
            return VersionHistory.OrderByDescending(r => r.VersionOperationDate).ToList().AsReadOnly();
        }

        /// <summary>
        /// prepares for a next version history instance for next project.
        /// </summary>
        internal static void ClearVersionHistoryManager()
        {
            // Only the static reference is dropped; the next Instance access builds a new object
            // with a fresh id.
            instance = null; // this is a hack.
        }

        /// <summary>
        /// total count of operations history
        /// </summary>
        private int OperationsCount
        {
            get
            {
                // Reading the count loads the history from the database if it is not loaded yet.
                return VersionHistory.Count;
            }
        }

        /// <summary>
        /// initializes version history instance.
        /// </summary>
        private IList<VersionHistoryManager.VersionHistoryRecord> VersionHistory
        {
            get
            {
                if (versionHistory == null)
                {
                    // Runs on first access and again after ResetVersionHistory has set the list to
                    // null.
                    FetchVersionHistory();
                }
                return versionHistory;
            }
        }

        /// <summary>
        /// fetches the version history from the data base. internally calls initializefromdatabase to initialize individual 
        /// members.
        /// </summary>
        private void FetchVersionHistory()
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider(FetchAllStoredProcedueName))
            {
                // Rows are appended in the order the select procedure returns them. That order,
                // not date order, is what WriteProperties slices.
                IBelridorDataReader reader = provider.ExecuteReader();
                versionHistory = new List<VersionHistoryRecord>();
                while (reader.Read())
                {
                    VersionHistoryRecord versionHistoryRecord = new VersionHistoryRecord();
                    versionHistoryRecord.InitializeFromDatabase(reader);
                    versionHistory.Add(versionHistoryRecord);
                }
            }
        }

        /// <summary>
        /// Reset certain members of the instance to force fetch from the database.
        /// </summary>
        internal void ResetVersionHistory()
        {
            versionHistory = null;
        }

        // Written here, the members DomainObjectBase requires: the manager has no row of its own
        // (its records are read by FetchVersionHistory on first use), no child objects, and is sent to no
        // processor, as the application objects are not.
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            ResetVersionHistory();
        }

        protected override void DeleteDescendants()
        {
        }

        public override void CompileProcessorsToTransferTo()
        {
        }

        /// <summary>
        /// writes properties as per the base class and the derived class requirements for the 
        /// version history.
        /// </summary>
        /// <param name="writer">object that records the properties.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Keeps only the last MAX_VERSION_HISTORY_RECORDS entries in list order. For example,
            // with 1750 records firstRecord is 50, the count written is 1700, and indices 50
            // through 1749 follow. With 1700 or fewer records, firstRecord is 0 and all of them
            // are written.
            int firstRecord = OperationsCount > MAX_VERSION_HISTORY_RECORDS ? OperationsCount - MAX_VERSION_HISTORY_RECORDS : 0;
            
            writer.Write("Id", Id);
            writer.Write("ObjectType", unchecked((ushort)Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.VersionHistory));
            writer.Write("OperationsCount", OperationsCount - firstRecord);
            for (int i = firstRecord; i < OperationsCount; i++)
            {
                VersionHistory[i].WriteProperties(writer);
            }
        }

        /// <summary>
        /// Save version history instance to database after ptzerverit.
        /// [changed in new version such that version history saved only once after opening PcDesigner and not after every ptzerverit operation]
        /// </summary>
        public void SaveVersionHistory()
        {
            // Does nothing unless the history has already been loaded. Each cached record goes to
            // the same insert procedure through one shared provider, and Save clears its
            // parameters before every record.
            if (versionHistory != null)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider(InsertStoredProcedueName))
                {
                    foreach (VersionHistoryRecord version in versionHistory)
                    {
                        version.Save(provider);
                    }
                }
            }
        }
    }
}
