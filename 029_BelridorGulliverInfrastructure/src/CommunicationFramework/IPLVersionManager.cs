/*
 * Keeps, for each system address, the protocol version of every processor in it, and derives one
 * version per system as the lowest of its processors' versions. The single instance is built
 * lazily, filled from ProcessorToSystemMap with every processor at Version1, and registered as an
 * observer of that map. Callers change processor versions and addresses, then call
 * CalculateProcessorSystemVersionMap so that GetVersionForSystem reflects the change.
 * GetVersionForSystem reads only the per-system map, so changes to the processor map alone are not
 * seen by readers. Separate lock objects guard the two maps, while Reload serializes full rebuilds
 * on the instance lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    /// <summary>
    /// Global version manager for IPL.
    /// Tracks the communication version of each processor and the resulting version of each system.
    /// </summary>
    public class IPLVersionManager : IProcessorToSystemMapObserver
    {
        #region Public Members
        
        public const CommunicationManager.VersionNumber MAX_VERSION_SUPPORTED = CommunicationManager.VersionNumber.Version3;
        private static IPLVersionManager instance;
        /// <summary>
        /// Guards creation of the instance and full reloads.
        /// </summary>
        private static object instancLockObject = new object();
        /// <summary>
        /// Guards processorSystemVersionMap, the derived version of each system.
        /// </summary>
        private static object processorSystemVersionMapLockObject =new Object();
        /// <summary>
        /// Guards processorVersionMap, which maps system address to processor address to version.
        /// </summary>
        private static object processorVersionMapLockObject = new Object();
        public const CommunicationManager.VersionNumber MIN_VERSION_SUPPORTED = CommunicationManager.VersionNumber.Version1;

        #endregion
        /// <summary>
        /// Singleton instance
        /// </summary>
        /// <returns></returns>
        public static IPLVersionManager Instance
        {
            get
            {
                // Double-checked: the outer test skips the lock once the instance exists, and the
                // inner test stops two threads that both passed the outer one from creating two
                // instances.
                if (instance == null)
                {
                    lock (instancLockObject)
                    {
                        if (instance == null)
                        {
                            instance = new IPLVersionManager();
                            // Registered only once, when first built; Cleanup undoes this.
                            ProcessorToSystemMap.Instance.AddObserver(instance);
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Updates the version stored for the specified processor based on the communication with the processor.
        ///  We should call this method only when we encounter a reset magic message/acknowledgement
        /// </summary>
        /// <param name="subAddress"> subnet address of the processor </param>
        /// <param name="procAddress"> processor address </param>
        /// <param name="newVersion"> version to be updated </param>
        public void UpdateProcessorVersion(UInt16 subAddress, uint procAddress, CommunicationManager.VersionNumber newVersion)
        {
            // Only processors already in the map are changed; an unknown system or processor is
            // ignored, and the system version is not recomputed here.
            lock (processorVersionMapLockObject)
            if (processorVersionMap.Keys.Contains(subAddress) && processorVersionMap[subAddress].Keys.Contains(procAddress))
            {
                processorVersionMap[subAddress][procAddress] = newVersion;
            }
        }

        /// <summary>
        /// Designer and IPL will behave at the lowest version.
        /// Returns the lowest version of the processors in the given system.
        /// </summary>
        /// <param name="sysAddress"> address of the system whase version has to returned </param>
        /// <returns></returns>
        public CommunicationManager.VersionNumber GetVersionForSystem(uint sysAddress)
        {
             lock (processorSystemVersionMapLockObject)
            {
                // A system missing from the map, for example one never loaded, is treated as
                // Version1.
                if (processorSystemVersionMap.Keys.Contains(sysAddress))
                {
                    return processorSystemVersionMap[sysAddress];
                }
                // By default it will use the lowest version (V1).
                return CommunicationManager.VersionNumber.Version1;
            }
        }

        /// <summary>
        /// Updating the DevicePort link after transferring multiple systems will have different
        /// system addresses before and after port linking. This function takes proper care of this scenario.
        /// </summary>
        /// <param name="oldSystemAddress"> System Address before port linking </param>
        /// <param name="newSystemAddress"> System Address after port linking </param>
        public void UpdateNewSystemAddress(UInt16 oldSystemAddress, UInt16 newSystemAddress)
        {
            // Takes only the processor map lock; the per-system map keeps the old address's
            // version until the next recalculation.
            lock (processorVersionMapLockObject)
            {
                // Same address: start the system with an empty processor map.
                // Otherwise move the entry to the new address if that address is not yet known.
                if (oldSystemAddress == newSystemAddress)
                {
                    // This discards any processor versions already stored for that address.
                    processorVersionMap[newSystemAddress] = new Dictionary<uint, CommunicationManager.VersionNumber>();
                }
                else
                {
                    // If the new address is already known, or the old one is not, nothing changes,
                    // so an existing entry at the new address is never overwritten.
                    if (processorVersionMap.Keys.Contains(oldSystemAddress) && !processorVersionMap.Keys.Contains(newSystemAddress))
                    {
                        // Updating the list if there is a change
                        processorVersionMap[newSystemAddress] = processorVersionMap[oldSystemAddress];

                        /* Deleting old system info and map entry*/
                        processorVersionMap.Remove(oldSystemAddress);
                    }
                }
            }
        }
        
        /// <summary>
        /// When we need to change the processor address this function should be called.
        /// </summary>
        /// <param name="oldprocessorAddress"> old processor address </param>
        /// <param name="newprocessorAddress"> new processor address </param>
        /// <param name="systemAddress"> system of the processor </param>
        public void UpdateNewProcessorAddress(uint oldprocessorAddress, uint newprocessorAddress, UInt16 systemAddress)
        {
            lock (processorVersionMapLockObject)
            {
                if (processorVersionMap.Keys.Contains(systemAddress))
                {
                    // Adding new processor after PA-ing for the in the system.
                    if (!processorVersionMap[systemAddress].Keys.Contains(newprocessorAddress))
                    {
                        // A new address gets Version1. An address already present keeps its
                        // version unless the old address below supplies one. Example: {5:
                        // Version3}, moving 5 to 7 adds 7 at Version1, then copies Version3 onto 7
                        // and removes 5, leaving {7: Version3}.
                        processorVersionMap[systemAddress].Add(newprocessorAddress, CommunicationManager.VersionNumber.Version1);
                    }

                    // Updating the list if there is a change
                    if (oldprocessorAddress != newprocessorAddress && processorVersionMap[systemAddress].Keys.Contains(oldprocessorAddress))
                    {
                        processorVersionMap[systemAddress][newprocessorAddress] = processorVersionMap[systemAddress][oldprocessorAddress];

                        /* Deleting old processor entry*/
                        processorVersionMap[systemAddress].Remove(oldprocessorAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the version map. Used when no link is present and after link closure.
        /// </summary>
        public static void Reload()
        {
            // Rebuilds both maps from ProcessorToSystemMap, which resets every processor to
            // Version1 and discards versions learned so far.
            lock (instancLockObject)
            {
                 Instance.LoadVersionMaps();
            }
        }

        #region Private Members

        private Dictionary<UInt16, Dictionary<uint, CommunicationManager.VersionNumber>> processorVersionMap;
        private Dictionary<uint, CommunicationManager.VersionNumber> processorSystemVersionMap;
        
        #endregion Private Members

        /// <summary>
        /// Private so only Instance creates it; both maps must exist before LoadVersionMaps fills
        /// them.
        /// </summary>
        private IPLVersionManager()
        {
            processorVersionMap = new Dictionary<UInt16, Dictionary<uint, CommunicationManager.VersionNumber>>();
            processorSystemVersionMap = new Dictionary<uint, CommunicationManager.VersionNumber>();
            LoadVersionMaps();
        }

        /// <summary>
        /// The method to load version map from processortoSystemMap
        /// </summary>
        private void LoadVersionMaps()
        {
            // Order matters: the system versions are computed from the processor map, so that map
            // must be rebuilt first.
            this.InitializeProcessorVersionMap();
            this.CalculateProcessorSystemVersionMap();
        }

        /// <summary>
        /// The map is initialized with the default version (V1) for all
        /// the processors in the system.
        /// </summary>
        private void InitializeProcessorVersionMap()
        {
            lock (processorVersionMapLockObject)
            {
                // Cleared first so processors and systems no longer in ProcessorToSystemMap drop
                // out.
                processorVersionMap.Clear();
                // Getting the system id's from the system to processor map.
                List<UInt16> systems = ProcessorToSystemMap.Instance.GetSystemAddressesForSystemIds(ProcessorToSystemMap.Instance.GetAllSystems()).ToList();

                foreach (UInt16 system in systems)
                {
                    Dictionary<uint, CommunicationManager.VersionNumber> procVerData = new Dictionary<uint, CommunicationManager.VersionNumber>();
                    // Each system is added even if it has no processors, so it still gets an entry
                    // in the system map.
                    processorVersionMap.Add(system, procVerData);

                    // Adding all processors to the map with a default version of V1
                    foreach (UInt32 proc in ProcessorToSystemMap.Instance.GetProcessorAddressesForSystem(system))
                    {
                        processorVersionMap[system].Add(proc, CommunicationManager.VersionNumber.Version1);
                    }
                }
            }

        }
        
        /// <summary>
        /// Calculates the version for the all the systems which contains 
        /// minimum of all versions in the map for the respective systems.
        /// </summary>
        public void CalculateProcessorSystemVersionMap()
        {

            lock (processorSystemVersionMapLockObject)
            {
                // Cleared first, so a system removed from the processor map loses its entry and
                // falls back to Version1 in GetVersionForSystem.
                processorSystemVersionMap.Clear();
                CommunicationManager.VersionNumber lowestVersion;
                lock (processorVersionMapLockObject)
                foreach (UInt16 systemID in processorVersionMap.Keys)
                {
                    // Starting with the Max version, find the min in this system
                    lowestVersion = CommunicationManager.VersionNumber.Version3;
                    // VersionNumber values grow with the version (0x00, 0x20, 0x40), so the
                    // numeric comparison finds the oldest. Example: processors at Version3,
                    // Version1 and Version2 give Version1, while a system with no processors keeps
                    // the starting Version3.
                    foreach (CommunicationManager.VersionNumber verNum in processorVersionMap[systemID].Values)
                    {
                        if (lowestVersion > verNum)
                        {
                            lowestVersion = verNum;
                        }
                    }
             
                    processorSystemVersionMap[systemID] = lowestVersion;
                }
            }
        }

        /// <summary>
        /// Cleanup the process to System Map Observer. This is used only from Integration Tests.
        /// </summary>
        public static void Cleanup()
        {
            // Detaching from the map and dropping the instance lets the next Instance access build
            // and register a fresh one with newly loaded maps.
            if (instance != null)
            {
                ProcessorToSystemMap.Instance.RemoveObserver(instance);
                instance = null;
            }
        }

        /// <summary>
        /// Used to set the communication version of all processor in system to new value.
        /// </summary>
        /// <param name="versionNumber"></param>
        public void SetVersionOfCommunication(CommunicationManager.VersionNumber versionNumber)
        {
            lock (processorSystemVersionMapLockObject)
            {
                // Keys are copied first because the dictionary is cleared and then refilled. Only
                // systems already present get the new version, and the processor map is untouched,
                // so the next CalculateProcessorSystemVersionMap replaces these values.
                List<uint> tempArray = new List<uint>();
                tempArray.AddRange(processorSystemVersionMap.Keys);
                processorSystemVersionMap.Clear();
                foreach (uint key in tempArray)
                {
                    processorSystemVersionMap[key] = versionNumber;
                }
            }
        }
    }
}
