/*
 * Keeps two lookup tables that tie lighting-control processors to the systems they belong to, and
 * answers id, address, multicast, TCP and certificate queries from them. In database mode, the
 * tables are lists of ProcessorToSystemMapInfo and ProcessorSystemInfo rows read from the project
 * database. In non-database mode, the answers come from a caller-supplied dictionary of
 * SystemDefVO keyed by system address, where a processor's id and its address are treated as the
 * same number. Reads take an upgradeable lock and writes take the write lock of one recursive
 * ReaderWriterLockSlim, so public methods can call each other. Address changes made through
 * SetProcessorValue and SetSystemValue are reported to registered observers before the stored row
 * is changed.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.NetworkFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    /// <summary>
    /// A single shared instance is reached through Instance or InstanceWithoutLoad. Each query
    /// method branches on IsNonDatabaseMode, so the same call can give different answers depending
    /// on which table set is active.
    /// </summary>
    [BelridorLogging]
    public class ProcessorToSystemMap : IDisposable, IObservableProcessorToSystemMap
    {
        /// <summary>
        /// When true, queries read SystemsInfoDictionary and ignore the two row lists.
        /// SetNonDatabaseMode sets it and ResetNonDatabaseMode clears it.
        /// </summary>
        private bool isNonDatabaseMode;
        /// <summary>
        /// These column names double as the property names that SetProcessorValue and
        /// SetSystemValue compare against and pass on to UpdateValue on the stored rows.
        /// </summary>
        public const string processorIdColumnName = "ProcessorID";
        public const string addressOfProcessorInSystemColumnName = "AddressOfProcessorInSystem";
        public const string systemIdColumnName = "ProcessorSystemID";
        public const string ProcessorCertificateColumnName = "ProcessorCertificate";

        public const string addressOfSystemInDomainColumnName = "AddressOfSystemInDomain";
        public const string multicastAddressColumnName = "MulticastAddress";
        public const string TcpAddressColumnName = "TcpAddress";
        public const string TcpPortColumnName = "TcpPort";
        public const string UseTcpColumnName = "UseTcpConnection";


        public const string SubsystemCertificateColumnName = "SubsystemCertificate";       
        public const string ProcessorIPAddressColumnName = "IPAddress";

        /// <summary>
        /// The shared map. Dispose sets it back to null, so the next Instance access builds and
        /// loads a fresh one.
        /// </summary>
        private static ProcessorToSystemMap instance;
        /// <summary>
        /// Guards creation and disposal of the shared instance. It is separate from
        /// readerWriterLock, which guards the table contents.
        /// </summary>
        private static object singletonInstanceLock = new object();

        /// <summary>
        /// Database-mode processor rows. The field stays null until GetProcessorToSystemMapInfos
        /// first creates it, so all access goes through that getter.
        /// </summary>
        private List<ProcessorToSystemMapInfo> processorToSystemMapInfos;
        /// <summary>
        /// Database-mode system rows. It is created lazily by GetProcessorSystemInfos, in the same
        /// way as the processor rows.
        /// </summary>
        private List<ProcessorSystemInfo> processorSystemInfos;
        /// <summary>
        /// Non-database-mode table. The key is the system address, and each SystemDefVO's
        /// Processors keys are byte processor addresses.
        /// </summary>
        private Dictionary<uint, SystemDefVO> systemsInfoDictionary = new Dictionary<uint, SystemDefVO>();

        /// <summary>
        /// Recursion is enabled because public queries call other public queries, and the lazy list
        /// getters take the write lock while an upgradeable read lock is already held on the same
        /// thread.
        /// </summary>
        private ReaderWriterLockSlim readerWriterLock;

        /// <summary>
        /// Observers are notified in the order they were added. The list itself is not guarded by
        /// readerWriterLock.
        /// </summary>
        private List<IProcessorToSystemMapObserver> processorToSystemMapObservers;

        private static ILogger Log

        {
            get
            {
                return BelridorLogging<ProcessorToSystemMap>.Log;
            }
        }

        /// <summary>
        /// Creates only the lock and the observer list. Both row lists stay null until they are
        /// loaded or first requested.
        /// </summary>
        private ProcessorToSystemMap()
        {
            readerWriterLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            processorToSystemMapObservers = new List<IProcessorToSystemMapObserver>();
        }

        /// <summary>
        /// Double-checked creation: the map is fully loaded from the database before it is
        /// published to the static field, so other threads never see a half-filled instance through
        /// this path. A database error in Load propagates here and leaves instance null.
        /// </summary>
        public static ProcessorToSystemMap Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (singletonInstanceLock)
                    {
                        if (instance == null)
                        {
                            ProcessorToSystemMap procToSysMap = new ProcessorToSystemMap();
                            procToSysMap.Load();
                            instance = procToSysMap;
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Assigning null clears the current dictionary in place instead of storing null, so the
        /// getter never returns null.
        /// </summary>
        private Dictionary<uint, SystemDefVO> SystemsInfoDictionary
        {
            get { return systemsInfoDictionary; }
            set
            {
                if (value == null)
                {
                    systemsInfoDictionary.Clear();
                }
                else
                {
                    systemsInfoDictionary = value;
                }
            }
        }

        /// <summary>
        /// In database mode this reports only on the dictionary, which is left empty there, and
        /// says nothing about the row lists.
        /// </summary>
        public bool IsSystemsInfoDictionaryEmpty => (SystemsInfoDictionary.Count == 0);

        public bool IsNonDatabaseMode
        {
            get { return isNonDatabaseMode; }
            private set
            {
                if (isNonDatabaseMode != value)
                { isNonDatabaseMode = value; }
            }
        }

        /// <summary>
        /// Creates the shared map without touching the database, for callers that will switch to
        /// non-database mode or fill rows by hand. If Instance ran first, this returns that
        /// already-loaded map.
        /// </summary>
        public static ProcessorToSystemMap InstanceWithoutLoad
        {
            get
            {
                if (instance == null)
                {
                    lock (singletonInstanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new ProcessorToSystemMap();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Empties both row lists. Each clear takes the write lock on its own, so the two steps are
        /// not atomic together.
        /// </summary>
        private void ClearInternal()
        {
            ClearProcessorToSystemMapInfos();
            ClearSystemInformationInfos();
        }

        /// <summary>
        /// In non-database mode the dictionary key is the system address. In database mode the rows
        /// are scanned for a matching AddressOfSystemInDomain.
        /// </summary>
        public bool ContainsSystem(uint addressOfSystemInDomain)
        {
            // With an infinite timeout, this call waits until the lock is available. Only one
            // thread can hold upgradeable mode at a time, so these queries run one after another
            // rather than in parallel.
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    return SystemsInfoDictionary.ContainsKey(addressOfSystemInDomain);
                }
                else
                {
                    return GetProcessorSystemInfos().Any(sysInfo => sysInfo.AddressOfSystemInDomain == addressOfSystemInDomain);
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Compares against processor addresses, not ids. It goes through
        /// GetProcessorAddressesForSystem, so it returns false for an unknown system.
        /// </summary>
        public bool ContainsProcessor(uint addressOfProcessorInSystem, uint addressOfSystemInDomain)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                return GetProcessorAddressesForSystem(addressOfSystemInDomain).Any(procID => procID == addressOfProcessorInSystem);
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// A null processor throws. Otherwise its Id is passed to the uint overload.
        /// </summary>
        public uint? GetSystemIdForProcessor(IDomainObject processor)
        {
            if (processor == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Processor, new object[] { "processor" });
            }

            return GetSystemIdForProcessor(processor.Id);
        }

        /// <summary>
        /// Returns the system key in non-database mode, or the ProcessorSystemID of the first
        /// matching row in database mode. It returns null when no system holds the processor.
        /// </summary>
        public uint? GetSystemIdForProcessor(uint processorId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    foreach (var systemInfo in SystemsInfoDictionary)
                    {
                        // The processor id is narrowed to byte to match the Processors key, so
                        // only its low eight bits count; for example, 258 looks up key 2.
                        // Dictionary order decides which system wins if more than one matches.
                        if (systemInfo.Value.Processors.ContainsKey((byte)processorId))
                        {
                            return systemInfo.Key;
                        }
                    }

                    return null;                    
                }
                else
                {
                    // Only the first row with this processor id is used.
                    ProcessorToSystemMapInfo processorToSystemMapInfo = GetProcessorToSystemMapInfos().FirstOrDefault(mapInfo => mapInfo.ProcessorID == processorId);
                    if (processorToSystemMapInfo != null)
                    {
                        return processorToSystemMapInfo.ProcessorSystemID;
                    }

                    return null;
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        public uint? GetAddressOfProcessorInSystem(IDomainObject processor)
        {
            if (processor == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Processor, new object[] { "processor" });
            }

            return GetAddressOfProcessorInSystem(processor.Id);
        }

        /// <summary>
        /// Maps a processor id to its address inside its system, or returns null when the processor
        /// is unknown.
        /// </summary>
        public uint? GetAddressOfProcessorInSystem(uint processorId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    foreach (var systemInfo in SystemsInfoDictionary)
                    {
                        if (systemInfo.Value.Processors.ContainsKey((byte)processorId))
                        {
                            // In non-database mode the id is the address, so the input comes back
                            // unchanged once any system contains it.
                            return processorId;
                        }
                    }

                    return null;
                }
                else
                {
                    List<ProcessorToSystemMapInfo> infos = GetProcessorToSystemMapInfos();
                    ProcessorToSystemMapInfo processorToSystemMapInfo = infos.FirstOrDefault(mapInfo => mapInfo.ProcessorID == processorId);
                    if (processorToSystemMapInfo != null)
                    {
                        return processorToSystemMapInfo.AddressOfProcessorInSystem;
                    }
                    // Both messages are written only when the id has no row, recording how many
                    // rows were loaded at the time.
                    Log.LogInformation("GetAddressOfProcessorInSystem(): infos contains {InfoCount} processor system infos", infos.Count());
                    Log.LogInformation("GetAddressOfProcessorInSystem(): procToSysMap should not return null. procToSysMap is NULL for ProcessorID: {ProcessorId}", processorId);
                    return null;
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Non-database mode requires both the system key and the processor key to exist before
        /// returning the processor id itself.
        /// </summary>
        public uint? GetAddressOfProcessorInParticularSystem(uint processorId, uint systemId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    if (SystemsInfoDictionary.ContainsKey(systemId) && SystemsInfoDictionary[systemId].Processors.ContainsKey((byte)processorId))
                    {
                        return processorId;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // This lookup matches on processor id alone and returns the first such row's
                    // address; systemId takes no part in the database branch.
                    ProcessorToSystemMapInfo processorToSystemMapInfo = GetProcessorToSystemMapInfos().FirstOrDefault(mapInfo => mapInfo.ProcessorID == processorId);
                    if (processorToSystemMapInfo != null)
                    {
                        return processorToSystemMapInfo.AddressOfProcessorInSystem;
                    }

                    return null;
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        public IPAddress GetMulticastAddressForSystem(IDomainObject processorSystem)
        {
            if (processorSystem == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Processor, new object[] { "processor system" });
            }

            return GetMulticastAddressForSystem(processorSystem.Id);
        }

        /// <summary>
        /// Returns the system's multicast IP address. The two modes give different results for an
        /// unknown system: IPAddress.Any in non-database mode and null in database mode.
        /// </summary>
        public IPAddress GetMulticastAddressForSystem(uint systemId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    if (SystemsInfoDictionary.ContainsKey(systemId))
                    {
                        return SystemsInfoDictionary[systemId].IPAddr;
                    }
                    else
                    {
                        return IPAddress.Any;                        
                    }
                }
                else
                {
                    ProcessorSystemInfo procSysInfo = GetProcessorSystemInfos().FirstOrDefault(sysInfo => sysInfo.ProcessorSystemID == systemId);
                    if (procSysInfo != null)
                    {
                        // IPAddress.Parse throws a FormatException if the stored multicast string
                        // is not a valid IP address.
                        return IPAddress.Parse(procSysInfo.MulticastAddress);
                    }

                    return null;
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        public ushort? GetAddressOfSystemInDomain(IDomainObject processorSystem)
        {
            if (processorSystem == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Processor, new object[] { "processor system" });
            }

            return GetAddressOfSystemInDomain(processorSystem.Id);
        }

        /// <summary>
        /// Turns a system's database id into its 16-bit domain address, or returns null when the
        /// system is unknown.
        /// </summary>
        public ushort? GetAddressOfSystemInDomain(uint systemId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    // The key is narrowed to ushort and widened back to uint for the lookup, so,
                    // for example, 65537 is looked up as 1 and returned as 1.
                    if (SystemsInfoDictionary.ContainsKey((ushort)systemId))
                    {
                        return (ushort)systemId;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    ProcessorSystemInfo procSysInfo = GetProcessorSystemInfos().FirstOrDefault(sysInfo => sysInfo.ProcessorSystemID == systemId);
                    if (procSysInfo != null)
                    {
                        // Convert.ToUInt16 throws an OverflowException if the stored address is
                        // above 65535.
                        return Convert.ToUInt16(procSysInfo.AddressOfSystemInDomain);
                    }

                    return null;
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Returns processor ids for a system id. In non-database mode these are the byte
        /// Processors keys widened to uint, and an unknown system yields an empty collection rather
        /// than null.
        /// </summary>
        public ReadOnlyCollection<uint> GetProcessorIdsForSystem(uint systemId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    List<uint> procList = new List<uint>();
                    if (SystemsInfoDictionary.ContainsKey(systemId))
                    {
                        foreach (var proc in SystemsInfoDictionary[systemId].Processors)
                        {
                            procList.Add(proc.Key);
                        }
                    }

                    return procList.AsReadOnly();
                }
                else
                {
                    // Each call builds a new list, so later changes to the map do not show up in
                    // the returned collection.
                    return (from sysMapInfo in GetProcessorToSystemMapInfos()
                            where (sysMapInfo.ProcessorSystemID == systemId)
                            select sysMapInfo.ProcessorID).ToList().AsReadOnly();
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// The input is a system address, not an id. In database mode that address is first turned
        /// into the system's ProcessorSystemID, and then the processor rows for that id give their
        /// in-system addresses.
        /// </summary>
        public ReadOnlyCollection<uint> GetProcessorAddressesForSystem(uint systemAddress)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    List<uint> completeProcList = new List<uint>();
                    if (SystemsInfoDictionary.ContainsKey(systemAddress))
                    {
                        foreach (var proc in SystemsInfoDictionary[systemAddress].Processors)
                        {
                            completeProcList.Add(proc.Key);
                            Log.LogInformation("In non-database mode: SystemId: {SystemAddress} has processor: {ProcessorId}", systemAddress, proc.Key);
                        }
                    }

                    return completeProcList.AsReadOnly();
                }
                else
                {
                    // Starts as an empty sequence, so an unknown system address gives an empty
                    // collection.
                    IEnumerable<uint> procAddresses = new List<uint>();
                    ProcessorSystemInfo
                        procSysInfo = (from sysInfo in GetProcessorSystemInfos()
                                       where (sysInfo.AddressOfSystemInDomain == systemAddress)
                                       select sysInfo).FirstOrDefault();

                    uint? systemDomObjId = null;
                    if (procSysInfo != null)
                    {
                        systemDomObjId = procSysInfo.ProcessorSystemID;
                    }

                    if (systemDomObjId.HasValue)
                    {
                        procAddresses = (from sysMapInfo in GetProcessorToSystemMapInfos()
                                         where (sysMapInfo.ProcessorSystemID == systemDomObjId.Value)
                                         select
                                           sysMapInfo.AddressOfProcessorInSystem);
                    }

                    // ToList runs the deferred query while the lock is still held.
                    return procAddresses.ToList().AsReadOnly();
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Collects the domain addresses of the systems that hold the given processors.
        /// </summary>
        public ushort[] GetSystemAddressesForProcessorIds(ReadOnlyCollection<uint> processorIds)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                List<ushort> uniqueSystemAddresses = new List<ushort>();
                if (IsNonDatabaseMode)
                {
                    foreach (var systemInfo in SystemsInfoDictionary)
                    {
                        foreach (var processorId in processorIds)
                        {
                            if (systemInfo.Value.Processors.ContainsKey((byte)processorId) &&
                                !uniqueSystemAddresses.Contains((ushort)systemInfo.Key))
                            {
                                uniqueSystemAddresses.Add((ushort)systemInfo.Key);
                            }
                        }
                    }
                }
                else
                {
                    foreach (uint processorId in processorIds)
                    {
                        ProcessorToSystemMapInfo processorToSystemMapInfo = GetProcessorToSystemMapInfos().FirstOrDefault(sysMapInfo => sysMapInfo.ProcessorID == processorId);
                        if (processorToSystemMapInfo !=  null)
                        {
                            // This nested call takes the upgradeable lock again, which the
                            // recursive policy allows. A system address is added only once, so two
                            // processors in the same system give one entry.
                            if (GetAddressOfSystemInDomain(processorToSystemMapInfo.ProcessorSystemID) is ushort systemAddressOfSystemInDomain &&
                            !uniqueSystemAddresses.Contains(systemAddressOfSystemInDomain))
                            {
                                uniqueSystemAddresses.Add(systemAddressOfSystemInDomain);
                            }
                        }                        
                    }
                }

                // The result is a new array in the order the addresses were first found; an empty
                // input gives an empty array.
                ushort[] systemAddresses = new ushort[uniqueSystemAddresses.Count];
                uniqueSystemAddresses.CopyTo(systemAddresses);
                return systemAddresses;
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Turns system ids into domain addresses. In non-database mode the id already is the
        /// address and is only narrowed to ushort; in database mode each address is looked up and
        /// duplicates are skipped.
        /// </summary>
        public ushort[] GetSystemAddressesForSystemIds(ReadOnlyCollection<uint> systemIds)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                List<ushort> uniqueSystemAddresses = new List<ushort>();
                if (IsNonDatabaseMode)
                {
                    foreach (var systemId in systemIds)
                    {
                        if (SystemsInfoDictionary.ContainsKey(systemId))
                        {
                            uniqueSystemAddresses.Add((ushort)systemId);
                        }
                    }
                }
                else
                {
                    foreach (var systemId in systemIds)
                    {
                        if (GetAddressOfSystemInDomain(systemId) is ushort systemAddressOfSystemInDomain &&
                            !uniqueSystemAddresses.Contains(systemAddressOfSystemInDomain))
                        {
                            uniqueSystemAddresses.Add(systemAddressOfSystemInDomain);
                        }
                    }
                }

                ushort[] systemAddresses = new ushort[uniqueSystemAddresses.Count];
                uniqueSystemAddresses.CopyTo(systemAddresses);
                return systemAddresses;
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Returns the domain address of the system that holds a processor, or null; in database
        /// mode this chains the processor row to GetAddressOfSystemInDomain.
        /// </summary>
        public uint? GetSystemAddressForProcessorId(uint processorId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    foreach (var systemInfo in SystemsInfoDictionary)
                    {
                        if (systemInfo.Value.Processors.ContainsKey((byte)processorId))
                        {
                            return systemInfo.Key;
                        }
                    }

                    return null;
                }
                else
                {
                    List<ProcessorToSystemMapInfo> infos = GetProcessorToSystemMapInfos();
                    ProcessorToSystemMapInfo processorToSystemMapInfo = infos.FirstOrDefault(mapInfo => mapInfo.ProcessorID == processorId);                    
                    if (processorToSystemMapInfo != null)
                    {
                        // The property pattern matches any non-null ushort?, which is then widened
                        // to uint? on return.
                        if (GetAddressOfSystemInDomain(processorToSystemMapInfo.ProcessorSystemID) is { } systemAddressOfSystemInDomain)
                        {
                            return systemAddressOfSystemInDomain;
                        }
                        Log.LogInformation("systemAddress should not be null. systemAddress is NULL");
                    }
                    else
                    {
                        Log.LogInformation("GetSystemAddressForProcessorId(): infos contains {InfoCount} processor system infos", infos.Count());
                        Log.LogInformation("GetSystemAddressForProcessorId(): procSysInfo should not return null. procSysInfo is NULL for ProcessorID: {ProcessorId}", processorId);
                    }
                    return null;
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }
        
        /// <summary>
        /// Finds the system row by domain address and returns its stored subsystem certificate. It
        /// reads only the database-mode rows, so in non-database mode it normally returns null.
        /// </summary>
        public X509Certificate2 GetSubsystemCertificateForSystemAddress(uint addressOfSystemInDomain)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                X509Certificate2 subsystemCertificate = null;

                ProcessorSystemInfo procSysInfo = GetProcessorSystemInfos().Find(sysInfo => { return sysInfo.AddressOfSystemInDomain == addressOfSystemInDomain; });
                if (procSysInfo != null)
                {
                    subsystemCertificate = procSysInfo.SubsystemCertificate;
                }

                return subsystemCertificate;

            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Picks the processor whose IP address equals the system's TCP address, within the same
        /// system. It returns null if the system or such a processor is not found.
        /// </summary>
        public X509Certificate2 GetMasterProcessorCertificateForSystemAddress(uint addressOfSystemInDomain)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                X509Certificate2 systemCertificate = null;

                ProcessorSystemInfo procSysInfo = GetProcessorSystemInfos().Find(sysInfo => { return sysInfo.AddressOfSystemInDomain == addressOfSystemInDomain; });
                if (procSysInfo != null)
                {
                    // The lambda captures procSysInfo, so both the system id and the TCP address
                    // come from the row found above.
                    ProcessorToSystemMapInfo procMapInfo = GetProcessorToSystemMapInfos().Find(sysMapInfo =>
                        sysMapInfo.ProcessorSystemID == procSysInfo.ProcessorSystemID && sysMapInfo.ProcessorIPAddress == procSysInfo.TcpAddress);
                    systemCertificate = procMapInfo?.ProcessorCertificate;
                }

                return systemCertificate;

            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }


        public string GetTcpAddressForSystem(IDomainObject processorSystem)
        {
            if (processorSystem == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Processor, new object[] { "processor" });
            }
            return GetTcpAddressForSystem(processorSystem.Id);
        }

        /// <summary>
        /// Resolves the system's TCP host name or address to one IP address by way of
        /// GetTcpAddressForSystem. No lock is held here; the lookup takes its own lock, and the
        /// name resolution runs outside it.
        /// </summary>
        public IPAddress GetTcpIpAddress(uint systemId)
        {
            string serverName = GetTcpAddressForSystem(systemId);

            IPAddress resolvedDestinationIp = null;

            // A null or empty TCP address makes the result IPAddress.Any without any name lookup.
            if ((serverName != null) && (serverName != string.Empty))
            {
                if (NetworkUtilities.TryResolveDNSName(serverName, out List<IPAddress> addresses, out string errorMessage))
                {
                    // Only the first resolved address is used when the name has several.
                    resolvedDestinationIp = addresses[0];
                }
                else if (errorMessage != string.Empty)
                {
                    // A failed resolution gives IPAddress.Any only when an error message was
                    // reported; if the message is empty, the result stays null.
                    resolvedDestinationIp = IPAddress.Any;
                }
            }
            else
            {
                resolvedDestinationIp = IPAddress.Any;
            }

            return resolvedDestinationIp;
        }

        /// <summary>
        /// Returns the TCP address text for a system id, or null when no row is found.
        /// </summary>
        public string GetTcpAddressForSystem(uint systemId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                // If non-database mode is on but the id is missing, control falls through to the
                // database rows, which in that mode are normally empty, so null comes back.
                if (IsNonDatabaseMode && SystemsInfoDictionary.ContainsKey(systemId))
                {
                    {
                        return SystemsInfoDictionary[systemId].TcpAddress.ToString();
                    }
                }
                else
                {
                    ProcessorSystemInfo procSysInfo = GetProcessorSystemInfos().FirstOrDefault(sysInfo => sysInfo.ProcessorSystemID == systemId);
                    if (procSysInfo != null)
                    {
                        return procSysInfo.TcpAddress;
                    }

                    return null;
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        public int? GetTcpPortForSystem(IDomainObject processorSystem)
        {
            if (processorSystem == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Processor, new object[] { "processor" });
            }
            return GetTcpPortForSystem(processorSystem.Id);
        }

        /// <summary>
        /// Returns the TCP port for a system, or null when the system is unknown or has no port
        /// stored.
        /// </summary>
        public int? GetTcpPortForSystem(uint systemId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                int? tcpPort = null;

                if (IsNonDatabaseMode)
                {
                    if (SystemsInfoDictionary.ContainsKey(systemId))
                    {
                        tcpPort = SystemsInfoDictionary[systemId].TcpPort;
                    }
                }
                else
                {
                    ProcessorSystemInfo procSysInfo = GetProcessorSystemInfos().FirstOrDefault(sysInfo => sysInfo.ProcessorSystemID == systemId);
                    if (procSysInfo != null)
                    {
                        uint? sysTcpPort = procSysInfo.TcpPort;
                        // Convert.ToInt32 throws an OverflowException for a stored port above
                        // int.MaxValue.
                        tcpPort = (sysTcpPort == null) ? null : (new int?(Convert.ToInt32(sysTcpPort.Value)));
                    }
                }

                return tcpPort;
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Starts as false. A matching dictionary entry sets it from the protocol type, and a
        /// matching database row then overrides that value.
        /// </summary>
        public bool GetUseTcpValueSystem(uint systemId)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            bool useTcpValue = false;
            try
            {
                if (IsNonDatabaseMode && SystemsInfoDictionary.ContainsKey(systemId))
                {
                    useTcpValue = SystemsInfoDictionary[systemId].ProtocolType == CommunicationProtocolType.Tcp;
                    Log.LogInformation("GetUseTCPValue: Using ProtocolType from SystemInfosDictionary.");
                }

                // This lookup runs in both modes. In non-database mode the rows are normally
                // empty, so the dictionary value stands.
                ProcessorSystemInfo procSysInfo = GetProcessorSystemInfos().FirstOrDefault(sysInfo => sysInfo.ProcessorSystemID == systemId);
                if (procSysInfo != null)
                {
                    useTcpValue = procSysInfo.UseTcpConnection;
                    Log.LogInformation("GetUseTCPValue: ProcSysInfo not null; using UseTcpConnection value");
                }

                Log.LogInformation("GetUseTCPValue: System ID: {SystemId}, useTcpValue: {UseTcpValue}", systemId, useTcpValue);
                return useTcpValue;
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }


        /// <summary>
        /// In non-database mode the result holds system addresses (the dictionary keys). In
        /// database mode it holds ProcessorSystemIDs.
        /// </summary>
        public ReadOnlyCollection<uint> GetAllSystems()
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    List<uint> resultInNonDatabase = new List<uint>();
                    foreach (var systemInfo in SystemsInfoDictionary)
                    {
                        resultInNonDatabase.Add(systemInfo.Key);
                    }
                    return resultInNonDatabase.AsReadOnly();
                }
                else
                {
                    return (from sysInfo in GetProcessorSystemInfos()
                            select sysInfo.ProcessorSystemID).ToList().AsReadOnly();
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// A null processor is ignored. For the address column, observers are told about the
        /// address change before the stored row changes, so they can still match on the old
        /// address.
        /// </summary>
        public void SetProcessorValue(IDomainObject processor, string propertyName, object propertyValue)
        {
            if (processor == null)
            {
                return;
            }

            ushort? systemAddress = null;
            // The comparison is ordinal and case-sensitive, so only the exact constant text
            // triggers notification.
            if (string.Compare(propertyName, addressOfProcessorInSystemColumnName) == 0)
            {
                readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
                try
                {
                    systemAddress = (ushort?)GetSystemAddressForProcessorId(processor.Id);
                    uint? oldProcessorAddress = GetAddressOfProcessorInSystem(processor);
                    // Observers are skipped when either the processor's system or its current
                    // address is unknown, but the value is still written below.
                    if (systemAddress != null && oldProcessorAddress != null)
                    {
                        // uint.Parse throws for text that is not a valid unsigned number, before
                        // any observer is called or the row is changed.
                        uint newProcessorAddress = uint.Parse(propertyValue.ToString());
                        NotifyProcessorToSystemMapObserversNewProcessorAddress(oldProcessorAddress.Value, newProcessorAddress, systemAddress.Value);
                    }
                }
                finally
                {
                    readerWriterLock.ExitUpgradeableReadLock();
                }
            }

            UpdateValueInProcToSystemInfo(processor, propertyName, propertyValue);
        }

        /// <summary>
        /// Each observer is called in order on the calling thread. An exception from one observer
        /// stops the rest and also stops the update that follows.
        /// </summary>
        private void NotifyProcessorToSystemMapObserversNewProcessorAddress(uint oldProcessorAddress, uint newProcessorAddress, ushort systemAddress)
        {
            foreach (IProcessorToSystemMapObserver observer in processorToSystemMapObservers)
            {
                observer.UpdateNewProcessorAddress(oldProcessorAddress, newProcessorAddress, systemAddress);
            }
        }

        /// <summary>
        /// A null system is ignored. A change of the domain address column is parsed, reported to
        /// observers and then stored.
        /// </summary>
        public void SetSystemValue(IDomainObject processorSystem, string propertyName, object propertyValue)
        {
            if (processorSystem == null)
            {
                return;
            }

            if (string.Compare(propertyName, addressOfSystemInDomainColumnName) == 0)
            {
                ushort newProcessorSystemAddress = ushort.Parse(propertyValue.ToString());
                ushort? oldProcessorSystemAddress = GetAddressOfSystemInDomain(processorSystem);
                // If the system's current address is unknown, the new address is sent as the old
                // one too, so observers receive two equal values.
                NotifyProcessorToSystemMapObserversNewSystemAddress(oldProcessorSystemAddress.GetValueOrDefault(newProcessorSystemAddress), newProcessorSystemAddress);
            }

            UpdateValueInSystemInfo(processorSystem, propertyName, propertyValue);
        }

        private void NotifyProcessorToSystemMapObserversNewSystemAddress(ushort oldprocessorSystemAddress, ushort newprocessorSystemAddress)
        {
            foreach (IProcessorToSystemMapObserver observer in processorToSystemMapObservers)
            {
                observer.UpdateNewSystemAddress(oldprocessorSystemAddress, newprocessorSystemAddress);
            }
        }

        /// <summary>
        /// Does nothing once the shared instance has been disposed, because instance is null then.
        /// Otherwise it changes the first row for the processor under the write lock.
        /// </summary>
        private void UpdateValueInProcToSystemInfo(IDomainObject processor, string propertyName, object propertyValue)
        {
            // The check is against the static instance rather than this object, so a disposed map
            // that a caller still holds also ignores updates.
            if (instance != null)
            {
                readerWriterLock.EnterWriteLock();
                try
                {
                    ProcessorToSystemMapInfo procSysMap = GetProcessorToSystemMapInfos().FirstOrDefault(sysMap => sysMap.ProcessorID == processor.Id);
                    if (procSysMap != null)
                    {
                        Log.LogInformation("UpdateValueInProcToSystemInfo: Updating property '{PropertyName}' the processor {ProcessorAddress} with {PropertyValue}", propertyName, procSysMap.AddressOfProcessorInSystem, propertyValue);
                        procSysMap.UpdateValue(propertyName, propertyValue);
                    }
                }
                finally
                {
                    readerWriterLock.ExitWriteLock();
                }
            }
        }

        private void UpdateValueInSystemInfo(IDomainObject processorSystem, string propertyName, object propertyValue)
        {
            if (instance != null)
            {
                readerWriterLock.EnterWriteLock();
                try
                {
                    ProcessorSystemInfo procSysInfo = GetProcessorSystemInfos().FirstOrDefault(sysInfo => sysInfo.ProcessorSystemID == processorSystem.Id);
                    if (procSysInfo != null)
                    {
                        procSysInfo.UpdateValue(propertyName, propertyValue);
                    }
                }
                finally
                {
                    readerWriterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Loads both row lists from the database, processor rows first. It does nothing in
        /// non-database mode.
        /// </summary>
        private void Load()
        {
            if (!IsNonDatabaseMode)
            {
                LoadProcessorToSystemMapInfos();
                LoadProcessorSystemInfos();
            }
        }

        /// <summary>
        /// Reloads the database rows while holding the write lock, so queries never see the lists
        /// half-empty. In non-database mode it leaves everything as it is.
        /// </summary>
        public void Reset()
        {
            readerWriterLock.EnterWriteLock();
            try
            {
                Load();
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The write lock is taken only if the list exists. Since the lock allows recursion, this
        /// works when called from a load that already holds it.
        /// </summary>
        private void ClearProcessorToSystemMapInfos()
        {
            if (processorToSystemMapInfos != null)
            {
                readerWriterLock.EnterWriteLock();
                try
                {
                    processorToSystemMapInfos.Clear();
                    Log.LogInformation("ProcessorToSystemMapInfos has been cleared");
                }
                finally
                {
                    readerWriterLock.ExitWriteLock();
                }
            }
        }

        private void ClearSystemInformationInfos()
        {
            if (processorSystemInfos != null)
            {
                readerWriterLock.EnterWriteLock();
                try
                {
                    processorSystemInfos.Clear();
                }
                finally
                {
                    readerWriterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Provider for the stored query that returns one row per processor.
        /// </summary>
        private IDBProvider CreateProcessorToSystemMapDBProvider()
        {
            return DataAccessManager.NewProjectProvider("sel_ProcessorSystemMap");

        }

        /// <summary>
        /// Replaces the processor rows with a fresh read. The list is cleared first and the rows
        /// are appended one by one, so an error partway through leaves only the rows read so far.
        /// </summary>
        private void LoadProcessorToSystemMapInfos()
        {
            readerWriterLock.EnterWriteLock();
            try
            {
                ClearProcessorToSystemMapInfos();
                using (IDBProvider dbProvider = CreateProcessorToSystemMapDBProvider())
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrGulliverProduct())
                    {
                        // The parameter is added only for product types that pass
                        // IsQuantumOrGulliverProduct. It is true for client applications and false
                        // for the server application.
                        dbProvider.Add("@FetchAllObjects", GulliverConfiguration.Instance.CurrentApplicationId.IsServerApplication() == false);
                    }
                    var reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        ProcessorToSystemMapInfo info = new ProcessorToSystemMapInfo(reader);
                        GetProcessorToSystemMapInfos().Add(info);

                        Log.LogDebug("ProcessorToSystemMapInfos: Added Processor: {ProcessorAddress} of System: {ProcessorSystemId}.", info.AddressOfProcessorInSystem, info.ProcessorSystemID);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so Instance and Reset fail rather than
                // continue with an incomplete map.
                Log.LogError(ex);
                throw;
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        private IDBProvider CreateSystemInformationDBProvider()
        {
            return DataAccessManager.NewProjectProvider("sel_ProcessorSystemInfo");
        }

        /// <summary>
        /// Same pattern as LoadProcessorToSystemMapInfos, but for the system rows.
        /// </summary>
        private void LoadProcessorSystemInfos()
        {
            readerWriterLock.EnterWriteLock();
            try
            {
                ClearSystemInformationInfos();
                using (IDBProvider dbProvider = CreateSystemInformationDBProvider())
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrGulliverProduct())
                    {
                        dbProvider.Add("@FetchAllObjects", GulliverConfiguration.Instance.CurrentApplicationId.IsServerApplication() == false);
                    }
                    var reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        GetProcessorSystemInfos().Add(new ProcessorSystemInfo(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                throw;
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates the list on first use with double-checked locking, so callers never get null.
        /// </summary>
        private List<ProcessorToSystemMapInfo> GetProcessorToSystemMapInfos()
        {
            if (processorToSystemMapInfos == null)
            {
                // When the caller already holds the upgradeable lock, this moves it to write mode.
                readerWriterLock.EnterWriteLock();
                if (processorToSystemMapInfos == null)
                {
                    processorToSystemMapInfos = new List<ProcessorToSystemMapInfo>();
                }
                readerWriterLock.ExitWriteLock();
            }
            return processorToSystemMapInfos;
        }

        private List<ProcessorSystemInfo> GetProcessorSystemInfos()
        {
            if (processorSystemInfos == null)
            {
                readerWriterLock.EnterWriteLock();
                if (processorSystemInfos == null)
                {
                    processorSystemInfos = new List<ProcessorSystemInfo>();
                }
                readerWriterLock.ExitWriteLock();
            }
            return processorSystemInfos;
        }

        /// <summary>
        /// Adds a processor row without checking for an existing row with the same id; lookups then
        /// return whichever comes first.
        /// </summary>
        public void AddItemToProcessorToSystemInfos(uint processordDomainObjectId, uint addressOfProcessorInSystem, uint systemDomainObjectId)
        {
            readerWriterLock.EnterWriteLock();
            try
            {
                GetProcessorToSystemMapInfos().Add(new ProcessorToSystemMapInfo(processordDomainObjectId, addressOfProcessorInSystem, systemDomainObjectId));
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Adds a system row by hand with no certificate argument, and does not check for
        /// duplicates.
        /// </summary>
        public void AddItemToProcessorSystemInfos(uint systemDomainObjectId, uint addressOfSystemInDomain, string multicastAddress, string tcpAddress, uint? tcpPort, bool useTcpConnection)
        {
            readerWriterLock.EnterWriteLock();
            try
            {
                GetProcessorSystemInfos().Add(new ProcessorSystemInfo(systemDomainObjectId, addressOfSystemInDomain, multicastAddress, tcpAddress, tcpPort, useTcpConnection));
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the shared map if one exists. The next Instance access then creates and loads a
        /// new one.
        /// </summary>
        public static void DisposeInstance()
        {
            lock (singletonInstanceLock)
            {
                if (instance != null)
                {
                    instance.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs under both locks, always in the order singletonInstanceLock then readerWriterLock.
        /// It empties the row lists and clears the static instance even when a different object is
        /// being disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (singletonInstanceLock)
                {
                    readerWriterLock.EnterWriteLock();
                    try
                    {
                        if (processorToSystemMapInfos != null)
                        {
                            processorToSystemMapInfos.Clear();
                        }
                        if (processorSystemInfos != null)
                        {
                            processorSystemInfos.Clear();
                        }
                        // After this, UpdateValueInProcToSystemInfo and UpdateValueInSystemInfo do
                        // nothing until a new instance is created.
                        instance = null;
                    }
                    finally
                    {
                        readerWriterLock.ExitWriteLock();
                    }
                }
            }
        }

        /// <summary>
        /// Does the same as DisposeInstance.
        /// </summary>
        public static void Cleanup()
        {
            lock (singletonInstanceLock)
            {
                if (instance != null)
                {
                    instance.Dispose();
                }
            }
        }

        /// <summary>
        /// Turns a processor address within a given system address into the processor's id, or
        /// returns null if either address is unknown.
        /// </summary>
        public uint? GetProcessorIdFromItsAddress(byte addressOfProcessorInSystem, uint addressofSystemInDomain)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    // In non-database mode the address is returned as the id without checking
                    // whether it exists.
                    return Convert.ToUInt32(addressOfProcessorInSystem);
                }
                else
                {
                    uint? systemId = GetSystemIdFromItsAddress(addressofSystemInDomain);
                    if (systemId.HasValue)
                    {
                        // Both the processor address and the system id must match, since processor
                        // addresses repeat across systems.
                        ProcessorToSystemMapInfo processorToSystemMapInfo = GetProcessorToSystemMapInfos().FirstOrDefault(mapInfo =>
                                (mapInfo.AddressOfProcessorInSystem == addressOfProcessorInSystem) && (mapInfo.ProcessorSystemID == systemId));

                        if (processorToSystemMapInfo != null)
                        {
                            return processorToSystemMapInfo.ProcessorID;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Turns a domain address into a system id. In non-database mode the two are the same
        /// number, and the value is returned without checking.
        /// </summary>
        public uint? GetSystemIdFromItsAddress(uint addressOfSystemInDomain)
        {
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                if (IsNonDatabaseMode)
                {
                    return Convert.ToUInt32(addressOfSystemInDomain);
                }
                else
                {
                    ProcessorSystemInfo procSysInfo = GetProcessorSystemInfos().FirstOrDefault(procSysInfo => procSysInfo.AddressOfSystemInDomain == addressOfSystemInDomain);
                    if (procSysInfo != null)
                    {
                        return procSysInfo.ProcessorSystemID;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Returns each distinct system id once, in the order first found. Processors that belong
        /// to no system are skipped.
        /// </summary>
        public ReadOnlyCollection<uint> GetSystemIdsForProcessorIds(List<uint> processorIds)
        {
            List<uint> uniqueSystemIds = new List<uint>();
            readerWriterLock.TryEnterUpgradeableReadLock(Timeout.Infinite);
            try
            {
                foreach (uint processorId in processorIds)
                {
                    uint? processorSystemId = GetSystemIdForProcessor(processorId);
                    if (processorSystemId.HasValue && !uniqueSystemIds.Contains(processorSystemId.Value))
                    {
                        uniqueSystemIds.Add(processorSystemId.Value);
                    }
                }
            }
            finally
            {
                readerWriterLock.ExitUpgradeableReadLock();
            }

            return new ReadOnlyCollection<uint>(uniqueSystemIds);
        }

        /// <summary>
        /// Switches to caller-supplied data. The database rows are emptied first so that methods
        /// reading them in this mode, such as the certificate lookups, find nothing. A null
        /// argument leaves an empty dictionary.
        /// </summary>
        public void SetNonDatabaseMode(Dictionary<uint, SystemDefVO> systemsVOs)
        {
            ClearInternal();
            IsNonDatabaseMode = true;
            // The dictionary passed in is stored as it is, so later changes by the caller show up
            // in lookups.
            SystemsInfoDictionary = systemsVOs;
        }

        /// <summary>
        /// Empties the supplied dictionary and leaves non-database mode, all under the write lock.
        /// </summary>
        public void ResetNonDatabaseMode()
        {
            readerWriterLock.EnterWriteLock();
            try
            {
                if (SystemsInfoDictionary != null)
                {
                    SystemsInfoDictionary.Clear();
                }
                // Reset takes the write lock again, which the recursive lock policy allows. It
                // runs after IsNonDatabaseMode is cleared, so the database rows are reloaded.
                IsNonDatabaseMode = false;
                Reset();
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// UDP uses the system's multicast address and TCP uses the resolved TCP address. Any other
        /// protocol gives null.
        /// </summary>
        public IPAddress GetAddressForSystemBasedOnProtocol(uint systemId, CommunicationProtocolType communicationProtocolType)
        {
            switch (communicationProtocolType)
            {
                case CommunicationProtocolType.Udp:
                    return GetMulticastAddressForSystem(systemId);
                case CommunicationProtocolType.Tcp:
                    return GetTcpIpAddress(systemId);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adding the same observer twice has no effect, so it is notified only once per change.
        /// </summary>
        public void AddObserver(IProcessorToSystemMapObserver observer)
        {
            if (!processorToSystemMapObservers.Contains(observer))
            {
                processorToSystemMapObservers.Add(observer);
            }
        }

        /// <summary>
        /// Removing an observer that is not registered does nothing.
        /// </summary>
        public void RemoveObserver(IProcessorToSystemMapObserver observer)
        {
            if (processorToSystemMapObservers.Contains(observer))
            {
                processorToSystemMapObservers.Remove(observer);
            }
        }
    }
}
