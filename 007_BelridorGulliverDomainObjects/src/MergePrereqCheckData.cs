/*
 * Collects, for one project file, the addresses, identifiers and flags that a merge is checked
 * against, each key mapped to the object that owns it along with its full path. The dictionary
 * properties create an empty dictionary on first read, so callers can add entries without checking
 * for null. Assigning null through a setter is allowed, and the next read replaces it with a new
 * empty dictionary. DomainObjectWithFullPath pairs an object with a path string, and neither can
 * be changed from outside after construction.
 */
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;
using System.Net;
using DomainObjects = Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects
{
    public class MergePrereqCheckData
    {
        public string FileName { get; set; }
        /// <summary>
        /// IPAddress compares by address value, so two separate instances holding the same address
        /// map to one key.
        /// </summary>
        private Dictionary<IPAddress, DomainObjectWithFullPath> multiCastAddresses;
        public Dictionary<IPAddress, DomainObjectWithFullPath> MultiCastAddresses
        {
            get
            {
                // Created on first read; every lazy dictionary property below follows the same
                // pattern.
                if (multiCastAddresses == null)
                {
                    multiCastAddresses = new Dictionary<IPAddress, DomainObjectWithFullPath>();
                }
                return multiCastAddresses;
            }
            set
            {
                multiCastAddresses = value;
            }
        }

        private Dictionary<uint, DomainObjectWithFullPath> systemAddresses;
        public Dictionary<uint, DomainObjectWithFullPath> SystemAddresses
        {
            get
            {
                if (systemAddresses == null)
                {
                    systemAddresses = new Dictionary<uint, DomainObjectWithFullPath>();
                }
                return systemAddresses;
            }
            set
            {
                systemAddresses = value;
            }
        }
        /// <summary>
        /// Unlike the lazy dictionaries, this one is created up front, so assigning null leaves it
        /// null on later reads.
        /// </summary>
        public Dictionary<IPAddress, string> IPAddresses { get; set; } = new Dictionary<IPAddress, string>();
        public int BaseAddress { get; set; }
        public bool IsCommissioned { get; set; }
        public uint NumProcessorsInSystem { get; set; }
        /// <summary>
        /// Adding a duplicate uint key with Add throws ArgumentException, while the indexer
        /// overwrites the earlier owner.
        /// </summary>
        Dictionary<uint, DomainObjectWithFullPath> integrationIds;
        Dictionary<uint, DomainObjectWithFullPath> bacNetIds;
        public Dictionary<uint, DomainObjectWithFullPath> IntegrationIds
        {
            get
            {
                if (integrationIds == null)
                {
                    integrationIds = new Dictionary<uint, DomainObjectWithFullPath>();
                }
                return integrationIds;
            }
            set
            {
                integrationIds = value;
            }
        }
        public Dictionary<uint, DomainObjectWithFullPath> BacNetIds
        {
            get
            {
                if (bacNetIds == null)
                {
                    bacNetIds = new Dictionary<uint, DomainObjectWithFullPath>();
                }
                return bacNetIds;
            }
            set
            {
                bacNetIds = value;
            }
        }
        /// <summary>
        /// String keys use the default comparer, which is ordinal and case-sensitive.
        /// </summary>
        Dictionary<string, DomainObjectWithFullPath> subnetAddressRFChannelMaps;
        public Dictionary<string, DomainObjectWithFullPath> SubnetAddressRFChannelMaps
        {
            get
            {
                if (subnetAddressRFChannelMaps == null)
                {
                    subnetAddressRFChannelMaps = new Dictionary<string, DomainObjectWithFullPath>();
                }
                return subnetAddressRFChannelMaps;
            }
            set
            {
                subnetAddressRFChannelMaps = value;
            }
        }
        /// <summary>
        /// Login IDs that differ only in letter case are kept as separate keys.
        /// </summary>
        Dictionary<string, DomainObjectWithFullPath> systemUserloginIDs;
        public Dictionary<string, DomainObjectWithFullPath> SystemUserLoginIDs
        {
            get
            {
                if (systemUserloginIDs == null)
                {
                    systemUserloginIDs = new Dictionary<string, DomainObjectWithFullPath>();
                }
                return systemUserloginIDs;
            }
            set
            {
                systemUserloginIDs = value;
            }
        }
    }

    public class DomainObjectWithFullPath
    {
        /// <summary>
        /// Neither argument is checked for null; both are stored exactly as given.
        /// </summary>
        public DomainObjectWithFullPath(ProjectDomainObjectBase domainObject, string fullPath)
        {
            DomainObject = domainObject;
            FullPath = fullPath;
        }

        public ProjectDomainObjectBase DomainObject { get; private set; }
        public string FullPath { get; private set; }
    }
}
