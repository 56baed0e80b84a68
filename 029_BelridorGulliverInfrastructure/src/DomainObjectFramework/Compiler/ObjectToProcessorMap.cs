/*
 * Keeps an in-memory map from each design object id to its controller processor rows, one of which
 * may be flagged as master, and writes that map back to the project database. The data lives in a
 * lazily created singleton whose dictionary is filled by the sel_ObjectToProcessorMapAll procedure
 * on first use. All static readers and writers share one static reader/writer lock. Removals only
 * flag rows as deleted. Save or Update later turns every row into SQL batched into transactions,
 * and only after that are the deleted rows dropped from memory. The compiler clears the map before
 * a compile and does a clean save after it.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    /// <summary>
    /// Compiler processor and data-row owner holding the map; rows it creates get this instance as
    /// their owner, and their SQL is collected through WriteDataRow.
    /// </summary>
    [BelridorLogging]
    public class ObjectToProcessorMap : CompilerProcessorBase, IDisposable, IBelridorDataRowOwner
    {
        #region Constants
        private const string objectToProcessorMapDataTableName = "ObjectToProcessorMap";
        private const string domainObjectIdColumnName = "DomainObjectID";
        private const string isMasterColumnName = "IsMaster";
        private const string processorIdColumnName = "ProcessorID";
        #endregion
       
        #region Private Members
        /// <summary>
        /// Static, so one lock guards every access through the static API. The writer lock of
        /// ReaderWriterLock is reentrant for its holding thread, which the nested calls rely on:
        /// Add reaching Remove, and Save reaching RemoveDataRow.
        /// </summary>
        private static readonly ReaderWriterLock readerWriterLock = new ReaderWriterLock();
        /// <summary>
        /// Created on first access by Instance or InstanceWithoutLoad; set back to null by Reset
        /// and Dispose so that the next access builds a fresh map.
        /// </summary>
        private static ObjectToProcessorMap instance;        
        /// <summary>
        /// Outer key is the domain object id; each value holds that object's rows, looked up by
        /// processor id. Processor id 0 serves as a placeholder for an object that has no real
        /// processor yet.
        /// </summary>
        private Dictionary<uint, ObjectToProcessorMapData> objectToProcessorHash;
        private const uint invalidDomainObjectID = 0;
        /// <summary>
        /// Checked by SaveObjectToProcessorMapTable, which returns early while it is false and
        /// resets it after a successful write.
        /// </summary>
        private bool needsSave;

        /// <summary>
        /// Accumulates the SQL text of the current save batch; it is emptied after each executed
        /// batch and at the end of every save.
        /// </summary>
        private StringBuilder batchScript;

        #endregion

        #region Constructors
        private ObjectToProcessorMap()
        {

        }
        #endregion

        #region Singleton
        /// <summary>
        /// First access constructs the instance and calls Load, so callers get a map already read
        /// from the database. Construction and Load run under the writer lock, after a second null
        /// check, so threads that find no instance at once create and load it only once.
        /// </summary>
        public static ObjectToProcessorMap Instance
        {
            get
            {
                if (instance == null)
                {
                    LockCookie lockCookie = new LockCookie();
                    bool lockWasHeld = readerWriterLock.IsReaderLockHeld;
                    if (lockWasHeld)
                    {
                        lockCookie = readerWriterLock.UpgradeToWriterLock(Timeout.Infinite);
                    }
                    else
                    {
                        readerWriterLock.AcquireWriterLock(Timeout.Infinite);
                    }
                    try
                    {
                        if (instance == null)
                        {
                            instance = new ObjectToProcessorMap();
                            Load();
                        }
                    }
                    finally
                    {
                        if (lockWasHeld)
                        {
                            readerWriterLock.DowngradeFromWriterLock(ref lockCookie);
                        }
                        else
                        {
                            readerWriterLock.ReleaseWriterLock();
                        }
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// Returns or creates the instance without calling Load. Load and Clear use it so that they
        /// never recurse back into Instance and Load.
        /// </summary>
        public static ObjectToProcessorMap InstanceWithoutLoad
        {
            get
            {
                if (instance == null)
                {
                    instance = new ObjectToProcessorMap();
                }
                return instance;
            }
        }
        #endregion
        /// <summary>
        /// Created on demand with an initial capacity 100 characters above the configured
        /// SQLBatchScriptSize, the threshold at which SaveObjectToProcessorMapTable flushes a
        /// batch.
        /// </summary>
        public StringBuilder BatchScript
        {
            get
            {
                if (batchScript == null)
                {
                    batchScript = new StringBuilder(GulliverConfiguration.Instance.SQLBatchScriptSize + 100);
                }
                return batchScript;
            }
        }
        /// <summary>
        /// First access creates the dictionary and fills it from the database. Any member reaching
        /// the map through this property can therefore trigger a database read.
        /// </summary>
        private Dictionary<uint, ObjectToProcessorMapData> ObjectToProcessorHash
        {
            get
            {
                System.Diagnostics.Debug.Assert(readerWriterLock != null);
                if (objectToProcessorHash == null)
                {
                    objectToProcessorHash = new Dictionary<uint, ObjectToProcessorMapData>();
                    LoadObjectToProcessorHash();
                }
                return objectToProcessorHash;
            }
        }

        /// <summary>
        /// Reads every stored row and adds it through AddObjectToProcessorHash with isNew false.
        /// Loaded rows are therefore not marked as new, while rows created by Add are.
        /// </summary>
        private void LoadObjectToProcessorHash()
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ObjectToProcessorMapAll"))
            {
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    var domainObjectId = reader.GetNotNullUInt32(domainObjectIdColumnName);
                    var processorId = reader.GetNotNullUInt32(processorIdColumnName);
                    // A NULL IsMaster column is read as not master.
                    var isMaster = reader.GetNullableBool(isMasterColumnName);
                    if (isMaster.HasValue)
                    {
                        AddObjectToProcessorHash(domainObjectId, processorId, isMaster.Value, false);
                    }
                    else
                    {
                        AddObjectToProcessorHash(domainObjectId, processorId, false, false);
                    }
                }
            }
        }
        /// <summary>
        /// Merges one object/processor pair into the dictionary. It creates the object's row set if
        /// needed, adds a new row or updates IsMaster on an existing row, and registers the set
        /// under the object id only when it was not there yet.
        /// </summary>
        private void AddObjectToProcessorHash(uint domainObjectId, uint processorId, bool isMaster, bool isNew)
        {
            ObjectToProcessorMapData processorData;

            if (objectToProcessorHash.ContainsKey(domainObjectId))
            {
                processorData = objectToProcessorHash[domainObjectId];                
            }
            else
            {
                processorData = new ObjectToProcessorMapData();
            }

            // Mapping to placeholder processor 0 when the object already has rows first flags all
            // of its rows as deleted through Remove. For example, if object 7 has processors 3 and
            // 5, adding processor 0 marks rows 3 and 5 deleted and then adds row 0. A brand-new
            // row set has no values, so this never fires for it.
            if (processorId == 0 && processorData.Values.Any())
            {
                Remove(domainObjectId);
            }

            // A row for the same processor that already exists, including one flagged deleted, is
            // not replaced; only its IsMaster flag is overwritten.
            if (!processorData.ContainsKey(processorId))
            {
                processorData.Add(new ObjectToProcessorMapDataRow(this, domainObjectId, processorId, isMaster, isNew));
            }
            else
            {
                // Processor id 0 skips Remove above when it is the object's first row, so a later
                // real processor is added next to the placeholder row.
                processorData[processorId].IsMaster = isMaster;
            }
            if (!objectToProcessorHash.ContainsKey(domainObjectId))
            {
                objectToProcessorHash.Add(domainObjectId, processorData);                
            }
        }

        #region Static Methods
        /// <summary>
        /// Throws on a null object or processor, then maps the pair by id as a non-master row.
        /// </summary>
        public static void Add(IDomainObject domainObject, IDomainObject processor)
        {
            if (domainObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "domainObject");
            }
            if (processor == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "processor");
            }
            ObjectToProcessorMap.Add(domainObject.Id, processor.Id);
        }

        public static void Add(uint domainObjectId, uint processorId)
        {
            //Assume not master if only processor id is provided - define a specific order to apply a master among several processors.
            Add(domainObjectId, processorId, false);
        }

        public static void Add(IDomainObject domainObject, IDomainObject processor, bool isMaster)
        {
            if (domainObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "domainObject");
            }
            if (processor == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "processor");
            }
            ObjectToProcessorMap.Add(domainObject.Id, processor.Id, isMaster);
        }

        /// <summary>
        /// Core single-pair add under the writer lock. The write goes through Instance, so the map
        /// is loaded first if no instance exists yet.
        /// </summary>
        public static void Add(uint domainObjectId, uint processorId, bool isMaster)
        {
            readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                // Contains ignores rows flagged deleted. A pair whose row is deleted therefore
                // falls through to AddObjectToProcessorHash, which finds the existing row and only
                // updates its IsMaster.
                if (!Contains(domainObjectId, processorId))
                {
                    // Processor id 0 is accepted but logged, because it is the placeholder that
                    // GetProcessorIds and GetMasterProcessorId hide.
                    if (processorId == 0)
                    {

                        Log.LogInformation("default processor id 0 is mapped for object {DomainObjectId}", domainObjectId);
                    }

                    Instance.AddObjectToProcessorHash(domainObjectId, processorId, isMaster, true);
                }
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }
        /// <summary>
        /// A null domain object is not checked here. It is rejected by the per-processor Add, which
        /// always runs at least once because the collection must contain the master.
        /// </summary>
        public static void Add(IDomainObject domainObject, ICollection<IDomainObject> processors, IDomainObject masterProcessor)
        {
            if (processors == null) {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "processors");
            }
            
            if (masterProcessor == null) {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "masterProcessor");
            }
            
            // Collection membership here uses the collection's own Contains, so the master has to
            // match one of the listed objects under that comparison.
            if (!processors.Contains(masterProcessor))
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_ObjectToProcessorMapMasterNotInCollection);
            }
            //For the collection case, enforce that one processor is marked as the master.
            uint masterProcessorId = masterProcessor.Id;
            foreach (IDomainObject processor in processors)
            {
                if (processor.Id == masterProcessorId)
                {
                    //The master is true only if it matches the given master processor id.
                    ObjectToProcessorMap.Add(domainObject, processor, true);
                }
                else
                {
                    ObjectToProcessorMap.Add(domainObject, processor, false);
                }
            }
        }

        public static void Add(IDomainObject domainObject, ICollection<uint> processorIds, uint masterProcessorId)
        {
            if (domainObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "domainObject");
            }
            ObjectToProcessorMap.Add(domainObject.Id, processorIds, masterProcessorId);
        }

        /// <summary>
        /// A null master id is rejected before delegating, so only a real master id reaches the
        /// overload that checks membership.
        /// </summary>
        public static void Add(IDomainObject domainObject, ICollection<uint> processorIds, uint? masterProcessorId)
        {
            if (!masterProcessorId.HasValue)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "masterProcessorId");
            }
            ObjectToProcessorMap.Add(domainObject, processorIds, masterProcessorId.Value);
        }

        /// <summary>
        /// Example: ids {4, 9} with master 9 add (object, 4, not master) and (object, 9, master). A
        /// master missing from the list throws before anything is added, and an empty list always
        /// throws because it cannot contain the master.
        /// </summary>
        public static void Add(uint domainObjectId, ICollection<uint> processorIds, uint masterProcessorId)
        {
            if (processorIds == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "processorIds");
            }
            //For the collection case, enforce that one processor is marked as the master.
            if (!processorIds.Contains(masterProcessorId))
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_ObjectToProcessorMapMasterNotInCollection);
            }
            foreach (uint processorId in processorIds)
            {
                if (processorId == masterProcessorId)
                {
                    //The master is true only if it matches the given master processor id.
                    ObjectToProcessorMap.Add(domainObjectId, processorId, true);
                }
                else
                {
                    ObjectToProcessorMap.Add(domainObjectId, processorId, false);
                }
            }
        }

        public static void Add(IDomainObject domainObject)
        {
            //It is not allowed to pass an invalid domain object.
            ObjectToProcessorMap.Add(domainObject.Id);
        }

        /// <summary>
        /// Registers an object that has no processor by giving it a placeholder row with processor
        /// 0. Nothing is added when the object already has any non-deleted row, so this call never
        /// adds to an object that already has real processors.
        /// </summary>
        public static void Add(uint domainObjectId)
        {
            //There is no security check because only the creator of a domain object should call this method.
            readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                if (!Contains(domainObjectId))
                {
                    Instance.AddObjectToProcessorHash(domainObjectId, 0, false, true);
                }
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }

        public static void Remove(IDomainObject domainObject)
        {
            if (domainObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_ObjectToProcessorMap_NullDomainObject);
            }
            Remove(domainObject.Id);
        }

        /// <summary>
        /// Flags every row of the object as deleted rather than taking the rows out of the
        /// dictionary. Readers skip flagged rows, and the rows are physically dropped only after
        /// the next save writes them.
        /// </summary>
        public static void Remove(uint domainObjectId)
        {
            //Purge all the data for the object from the map.
            readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                if (Instance.ObjectToProcessorHash.ContainsKey(domainObjectId))
                {
                    uint processorId = 0;
                    // Walks from the last index down to index 0, looking each row up by its
                    // processor id. An unknown object id does nothing.
                    int count = Instance.ObjectToProcessorHash[domainObjectId].Values.Count() - 1;
                    for (int i = count; i >= 0; i--)
                    {
                        processorId = Instance.ObjectToProcessorHash[domainObjectId].Values.ElementAt(i).ProcessorId;
                        // MarkDeleted only flags the row, so the number of rows does not change
                        // while the loop runs.
                        Instance.ObjectToProcessorHash[domainObjectId][processorId].MarkDeleted();
                    }
                }
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Empties only the in-memory dictionary under the writer lock; the database table is
        /// untouched until the next save.
        /// </summary>
        public static void Clear()
        {
            readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                ClearObjectToProcessorMapTable();
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }

        public static bool Contains(IDomainObject domainObject, IDomainObject processor)
        {
            if (domainObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "domainObject");
            }
            if (processor == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "processor");
            }
            return ObjectToProcessorMap.Contains(domainObject.Id, processor.Id);
        }

        /// <summary>
        /// True only when the object has a row for this processor and that row is not flagged
        /// deleted.
        /// </summary>
        public static bool Contains(uint domainObjectId, uint processorId)
        {
            bool lockAcquired = false;
            // When the calling thread already holds the writer lock, as inside Add, no reader lock
            // is taken, and the finally block releases only what this method acquired.
            if (!readerWriterLock.IsWriterLockHeld)
            {
                readerWriterLock.AcquireReaderLock(Timeout.Infinite);
                lockAcquired = true;
            }
            try
            {
                if (Instance.ObjectToProcessorHash.ContainsKey(domainObjectId))
                {
                    return (Instance.ObjectToProcessorHash[domainObjectId].ContainsKey(processorId) && 
                            !Instance.ObjectToProcessorHash[domainObjectId][processorId].IsDeleted);
                }
                return false;
            }
            finally
            {
                if (lockAcquired)
                {
                    readerWriterLock.ReleaseReaderLock();
                }
            }
        }

        public static bool Contains(IDomainObject domainObject)
        {
            if (domainObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "domainObject");
            }
            return ObjectToProcessorMap.Contains(domainObject.Id);
        }

        /// <summary>
        /// True when the object has at least one row not flagged deleted. A placeholder row with
        /// processor 0 counts, so an object registered through Add(uint) is reported as mapped.
        /// </summary>
        public static bool Contains(uint domainObjectId)
        {
            bool lockAcquired = false;
            if (!readerWriterLock.IsWriterLockHeld)
            {
                readerWriterLock.AcquireReaderLock(Timeout.Infinite);
                lockAcquired = true;
            }
            try
            {
                if (Instance.ObjectToProcessorHash.ContainsKey(domainObjectId))
                {
                    // An object whose rows are all flagged deleted, but not yet removed by a save,
                    // reports false.
                    return Instance.ObjectToProcessorHash[domainObjectId].Values.Any(p => !p.IsDeleted);
                }
                return false;
            }
            finally
            {
                if (lockAcquired)
                {
                    readerWriterLock.ReleaseReaderLock();
                }
            }
        }
       
        /// <summary>
        /// Unlike GetProcessorIds, this keeps placeholder id 0. An object registered through
        /// Add(uint) alone yields [0] here and an empty list from GetProcessorIds.
        /// </summary>
        internal static List<uint> GetMappedProcessorIds(uint domainObjectId)
        {
            readerWriterLock.AcquireReaderLock(Timeout.Infinite);
            try
            {                
                var mappedIds = from d in Instance.ObjectToProcessorHash
                                where (d.Key == domainObjectId)
                                from rec in d.Value.Values
                                where !rec.IsDeleted
                                select rec.ProcessorId;

                return mappedIds.ToList();
            }
            finally
            {
                readerWriterLock.ReleaseReaderLock();
            }
        }

        public static ReadOnlyCollection<uint> GetProcessorIds(IDomainObject domainObject)
        {
            if (domainObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "domainObject");
            }
            return ObjectToProcessorMap.GetProcessorIds(domainObject.Id);
        }

        /// <summary>
        /// Returns a read-only list of the object's live, non-placeholder processor ids. It is
        /// empty, not null, for an unknown object or when only the placeholder row exists.
        /// </summary>
        public static ReadOnlyCollection<uint> GetProcessorIds(uint domainObjectId)
        {
            readerWriterLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                List<uint> processorIds = new List<uint>();
                if (Instance.ObjectToProcessorHash.ContainsKey(domainObjectId))
                {
                    processorIds = (from k in (from rec in Instance.ObjectToProcessorHash[domainObjectId].Values
                                 where !rec.IsDeleted && rec.ProcessorId != 0
                                 select rec) select k.ProcessorId).ToList();
                }
                return processorIds.AsReadOnly();
            }
            finally
            {
                readerWriterLock.ReleaseReaderLock();
            }
        }

        public static uint? GetMasterProcessorId(IDomainObject domainObject)
        {
            if (domainObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Authoring_System_NullDomainObject, "domainObject");
            }
            return ObjectToProcessorMap.GetMasterProcessorId(domainObject.Id);
        }

        /// <summary>
        /// Returns the id of a live, non-placeholder row flagged master, or null when there is
        /// none.
        /// </summary>
        public static uint? GetMasterProcessorId(uint domainObjectId)
        {
            readerWriterLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                if (Instance.ObjectToProcessorHash.ContainsKey(domainObjectId))
                {
                    // When several live rows carry the master flag, the first one in the row set's
                    // enumeration order is returned.
                    ObjectToProcessorMapDataRow dataRow = Instance.ObjectToProcessorHash[domainObjectId].Values.FirstOrDefault(p => !p.IsDeleted && p.IsMaster && p.ProcessorId != 0);
                    return (dataRow != null) ? dataRow.ProcessorId : (uint?)null;
                }
                return null;
            }
            finally
            {
                readerWriterLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Takes no master flag from this map. It resolves the system at the given address through
        /// ProcessorToSystemMap and picks the processor of that system with the lowest address. Any
        /// exception is logged and rethrown, and the reader lock is always released.
        /// </summary>
        public static uint? GetMasterProcessorIDInSubsystem(ushort systemAddress)
        {
            uint? ret = null;

            readerWriterLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                uint? systemId = ProcessorToSystemMap.Instance.GetSystemIdFromItsAddress(systemAddress);
                if (systemId.HasValue)
                {
                    ReadOnlyCollection<uint> processors = ProcessorToSystemMap.Instance.GetProcessorIdsForSystem(systemId.Value);
                    uint? lowestAddress = null;

                    // The running minimum starts from the first processor's address. If that
                    // address is null, the check below never passes and the method returns null.
                    if (processors.Count > 0)
                    {
                        lowestAddress = ProcessorToSystemMap.Instance.GetAddressOfProcessorInSystem(processors[0]);
                    }
                    foreach (uint pId in processors)
                    {
                        uint? address = ProcessorToSystemMap.Instance.GetAddressOfProcessorInSystem(pId);
                        // The comparison uses <=, so on equal addresses the later processor wins.
                        // Example: processors 10, 11, 12 at addresses 4, 2, 2 return 12.
                        if (address != null && lowestAddress != null && address <= lowestAddress)
                        {
                            lowestAddress = address;
                            ret = pId;
                        }
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw;
            }
            finally
            {
                readerWriterLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Clean save: deletes every stored row first, then writes the whole map, under the writer
        /// lock.
        /// </summary>
        public static void Save()
        {
            readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                SaveObjectToProcessorMapTable(true);
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Incremental save: writes each row's SQL without first deleting the stored table.
        /// </summary>
        public static void Update()
        {
            readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                SaveObjectToProcessorMapTable(false);
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Rebuilds the dictionary from the database under the writer lock. A thread that already
        /// holds a reader lock is upgraded and later downgraded back, so it keeps its reader lock
        /// on return.
        /// </summary>
        public static void Load()
        {
            LockCookie cookie = new LockCookie();
            bool writerLockSetByMe = false;
            // IsReaderLockHeld is checked because requesting the writer lock while holding a
            // reader lock would make the thread wait on its own lock.
            if (readerWriterLock.IsReaderLockHeld)
            {
                cookie = readerWriterLock.UpgradeToWriterLock(Timeout.Infinite);
                writerLockSetByMe = true;
            }
            else
            {
                readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            }
            try
            {
                // Clearing before the read prevents entries, including unsaved ones, from
                // surviving a reload. Reaching the dictionary through the property may itself read
                // the table first when it did not exist yet.
                ClearObjectToProcessorMapTable();
                InstanceWithoutLoad.LoadObjectToProcessorHash();
            }
            finally
            {
                if (writerLockSetByMe)
                {
                    readerWriterLock.DowngradeFromWriterLock(ref cookie);
                }
                else
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Drops the singleton under the writer lock; the next access through Instance constructs a
        /// new map and loads it from the database.
        /// </summary>
        public static void Reset()
        {
            readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                if (instance != null)
                {
                    instance = null;
                }
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Uses InstanceWithoutLoad so that clearing during Load never recurses into Instance and
        /// Load.
        /// </summary>
        private static void ClearObjectToProcessorMapTable()
        {
            InstanceWithoutLoad.ObjectToProcessorHash.Clear();
        }
        /// <summary>
        /// Wraps the current batch text in BEGIN TRANSACTION and COMMIT TRANSACTION, so each
        /// executed batch commits or fails as one unit.
        /// </summary>
        private static void MakeBatchOneTransaction()
        {
            Instance.InsertDataRow(0, "BEGIN TRANSACTION" + System.Environment.NewLine);
            Instance.WriteDataRow("COMMIT TRANSACTION");
        }
        private void InsertDataRow(int index, string line)
        {
            BatchScript.Insert(index, line);
        }
        /// <summary>
        /// Returns early unless NeedsSave is set. Otherwise every row is asked to save, each pass
        /// appends SQL to BatchScript, and a batch is executed each time the script reaches the
        /// configured size. Rows flagged deleted are collected along the way and removed from
        /// memory only after all batches run.
        /// </summary>
        private static void SaveObjectToProcessorMapTable(bool cleanSave)
        {
            if (!Instance.NeedsSave)
            {
                return;
            }
            try
            {
                // The delete-all procedure runs on its own provider before the batches, so a clean
                // save rewrites the table from the in-memory rows.
                if (cleanSave)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_ObjectToProcessorMapAll"))
                    {
                        dbProvider.ExecuteNonQuery();
                    }
                }


                int batchNumber = 1;

                // To store data rows that are completely deleted
                List<ObjectToProcessorMapDataRow> deletedRows = new List<ObjectToProcessorMapDataRow>();

                // One text-command provider is shared by every batch of this save.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider(GulliverConfiguration.Instance.ProjectDatabaseStorageType, CommandType.Text))
                {
                    foreach (uint domainObjectId in Instance.ObjectToProcessorHash.Keys)
                    {
                        foreach (ObjectToProcessorMapDataRow processorData in Instance.ObjectToProcessorHash[domainObjectId].Values)
                        {
                            uint processorId = processorData.ProcessorId;
                            Instance.ObjectToProcessorHash[domainObjectId][processorId].Save();
                            // Add dataRow to a list if it has been marked as as deleted
                            if (Instance.ObjectToProcessorHash[domainObjectId][processorId].IsDeleted)
                            {
                                deletedRows.Add(Instance.ObjectToProcessorHash[domainObjectId][processorId]);
                            }
                        }
                        // Size is checked only after all rows of one object are written, so an
                        // object's rows always stay in one batch and a batch can exceed the
                        // threshold by that object's SQL.
                        if (Instance.BatchScript.Length >= GulliverConfiguration.Instance.SQLBatchScriptSize)
                        {
                            Log.LogInformation("Executing Batch {BatchCount}, Start Time: {StartTime}", batchNumber, DateTime.Now.ToLongTimeString());
                            MakeBatchOneTransaction();
                            DataAccessManager.ExecuteScript(dbProvider, Instance.BatchScript);
                            Instance.BatchScript.Clear();
                            Log.LogInformation("Executing Batch {BatchCount}, Finish Time: {FinishTime}", batchNumber, DateTime.Now.ToLongTimeString());
                            batchNumber++;
                        }
                    }
                    // Whatever remains below the threshold is sent as a final batch; the start and
                    // finish messages are logged even when nothing is left to run.
                    Log.LogInformation("Executing Batch {BatchCount}, Start Time: {StartTime}", batchNumber, DateTime.Now.ToLongTimeString());
                    if (Instance.BatchScript.Length > 0)
                    {
                        MakeBatchOneTransaction();
                        DataAccessManager.ExecuteScript(dbProvider, Instance.BatchScript);
                    }
                    Log.LogInformation("Executing Batch {BatchCount}, Finish Time: {FinishTime}", batchNumber, DateTime.Now.ToLongTimeString());
                }

                // Handle fully deleted data rows
                foreach (ObjectToProcessorMapDataRow dataRow in deletedRows)
                {
                    ((IBelridorDataRowOwner)Instance).RemoveDataRow(dataRow);
                }

                // The flag is cleared only after every batch has run and the deleted rows are
                // gone. If an exception escapes earlier, the flag stays set and a later save will
                // try again.
                Instance.NeedsSave = false;
                // Release the memory consumed by deletedRow data
                deletedRows = null;
                Log.LogInformation("Finished Executing Batches, Finish Time: {FinishTime}", DateTime.Now.ToLongTimeString());
            }
            finally
            {
                // Runs even when execution throws, so SQL left from a failed save is never carried
                // into the next one.
                Instance.BatchScript.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Processor that resets this map prior to compiling.
        /// </summary>
        public override void OnBeforeCompile()
        {
            // Empties the in-memory map before compiling, so the compile rebuilds the mapping
            // through the Add calls.
            Clear();
        }

        /// <summary>
        /// Processor that saves this map after the project has successfully been compiled.
        /// </summary>
        public override void OnAfterCompile()
        {
            // Uses the clean save, so the stored table is replaced by the map built during the
            // compile.
            Save();
        }

        /// <summary>
        /// A description of what this compiler processor does.
        /// </summary>
        public override string Description
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Authoring_Compiler_ObjectToProcessorMapDescription);
            }
        }


        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Clears the dictionary reference and the static instance, so a later Instance call builds
        /// and loads a new map; the lock and BatchScript are left as they are.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // If this is a call to Dispose, dispose all managed resources.
                if (objectToProcessorHash != null)
                {
                    objectToProcessorHash = null;
                }
                instance = null;
            }
        }

        /// <summary>
        /// Does nothing when no instance exists. Otherwise it disposes under the writer lock so
        /// that no reader sees the map half torn down.
        /// </summary>
        public static void Cleanup()
        {
            if (instance != null)
            {
                readerWriterLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    instance.Dispose();
                }
                finally
                {
                    readerWriterLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Drops a saved row from its object's row set and removes the object's entry once no rows
        /// remain. Save calls it while already holding the writer lock, which is reentrant here.
        /// Rows of other types are ignored.
        /// </summary>
        void IBelridorDataRowOwner.RemoveDataRow(BelridorDataRow dataRow)
        {
            readerWriterLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                ObjectToProcessorMapDataRow OTPMapDataRow = (dataRow as ObjectToProcessorMapDataRow);
                if (OTPMapDataRow != null)
                {
                    uint domainObjectId = OTPMapDataRow.ObjectId;
                    uint processorId = OTPMapDataRow.ProcessorId;
                    Instance.ObjectToProcessorHash[domainObjectId].Remove(processorId);
                    // Keeps the invariant that an object id present in the dictionary always has
                    // at least one row.
                    if (!(Instance.ObjectToProcessorHash[domainObjectId].Values.Any()))
                    { Instance.ObjectToProcessorHash.Remove(domainObjectId); }
                    OTPMapDataRow = null;
                }
            }
            finally
            {
                readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Appends one statement as its own line to the current batch script. The size check in
        /// SaveObjectToProcessorMapTable measures the text added through here.
        /// </summary>
        public void WriteDataRow(string sqlStatement)
        {
            BatchScript.AppendLine(sqlStatement);
        }

        /// <summary>
        /// The setter assigns only when the value changes.
        /// </summary>
        public bool NeedsSave
        {
            get
            {
                return needsSave;
            }
            set
            {
                if (needsSave != value)
                {
                    needsSave = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Logger shared by all static members, taken from the BelridorLogging wrapper for this
        /// type.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<ObjectToProcessorMap> Log => BelridorLogging<ObjectToProcessorMap>.Log;
    }
}
