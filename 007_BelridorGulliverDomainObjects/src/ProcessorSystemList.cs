/*
 * Keeps the processor systems owned by a domain or area, and gives each new system a name, a
 * multicast address and a system number that no other system in the same domain already holds.
 * Fetch reloads the owner and fills the list from the database with change events suppressed.
 * Every AddNew and InsertNew overload that picks its own address first calls
 * ParseProcessorSystemsList, which scans all processor systems of the owner's domain into two
 * shared fields. Only after that does it call GetNextAvailableSystemAddress and
 * GetNextAvailableSystemNumber, which read those fields. Removing a system from an area owner
 * notifies that area.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Net;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects {
    internal class ProcessorSystemList : DomainObjectListBase<ProcessorSystem, ProjectDomainObjectBase> {
        /// <summary>
        /// Only the first two octets of this address are used: every generated address gets them as
        /// its prefix, and only in-use addresses with the same prefix count as taken.
        /// </summary>
        private IPAddress initialDefaultAddress = IPAddress.Parse("239.0.38.1");
        /// <summary>
        /// Third octet given to a generated address when no system in the domain yet uses the
        /// prefix.
        /// </summary>
        private uint defaultValueOfThirdOctet = 38;

        public ProcessorSystemList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName) {
                DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProcessorSystem, null);
            }

        /// <summary>
        /// Number returned for the first system when the domain has no systems at all.
        /// </summary>
        private const uint firstProcessorSystemNumber = 2;
        /// <summary>
        /// Maps a third octet to the fourth octets already in use under the prefix; every
        /// ParseProcessorSystemsList call rebuilds it from scratch.
        /// </summary>
        private Dictionary<uint, List<uint>> thirdAndLastOctetForSystemAddressesInUse;
        /// <summary>
        /// System numbers of every system in the domain, whatever its address; sorted in place when
        /// the next number is chosen.
        /// </summary>
        private List<uint> systemNumbersInUse;

        /// <summary>
        /// Captures the id before the owner is replaced by a freshly fetched Domain or Area, then
        /// loads that id's systems; any other owner type throws before the database is touched.
        /// </summary>
        public override void Fetch() {
            uint parentId = OwnerOfTheList.Id;
            switch (OwnerOfTheList.ObjectType) {
                case ObjectType.Domain:
                    OwnerOfTheList = Domain.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.Area:
                    OwnerOfTheList = Area.Fetch(OwnerOfTheList.Id);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.PARENT_NOT_SUPPORTED_BY_METHODNAME, new object[] { OwnerOfTheList.ObjectType, DefaultItemBaseName });
            }
            FetchProcessorSystemList(parentId);
        }

        private void FetchProcessorSystemList(uint parentId) {
            // A new owner has no stored rows yet, so nothing is queried.
            if (!OwnerOfTheList.IsNew) {
                using (var dataBaseProvider = DataAccessManager.NewProjectProvider("sel_ProcessorSystemsInParent")) {
                    dataBaseProvider.Add("@ParentID", parentId);

                    var reader = dataBaseProvider.ExecuteReader();
                    // Events stay off while the rows are added one by one and are switched back on
                    // after the last row.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read()) {
                        // Rows already in the cache come back as the cached object rather than a
                        // second copy.
                        ProcessorSystem system = ProcessorSystem.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(system);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }

            }

        }

        /// <summary>
        /// Parsing must come first because the address and number helpers only read what it
        /// collected; the arguments are then evaluated left to right, address before number.
        /// </summary>
        public override ProcessorSystem AddNew() {
            ParseProcessorSystemsList();
            var item = ProcessorSystem.Create(GetNextObjectName(3), GetNextAvailableSystemAddress(), GetNextAvailableSystemNumber(), OwnerOfTheList);
            base.Add(item);
            return item;
        }

        public override ProcessorSystem InsertNew(int index) {
            ParseProcessorSystemsList();
            var item = ProcessorSystem.Create(GetNextObjectName(3), GetNextAvailableSystemAddress(), GetNextAvailableSystemNumber(), OwnerOfTheList);
            base.Insert(index, item);
            return item;
        }

        public override ProcessorSystem AddNew(string name) {
            ParseProcessorSystemsList();
            var item = ProcessorSystem.Create(name, GetNextAvailableSystemAddress(), GetNextAvailableSystemNumber(), OwnerOfTheList);
            base.Add(item);
            return item;
        }

        public override ProcessorSystem InsertNew(int index, string name) {
            ParseProcessorSystemsList();
            var item = ProcessorSystem.Create(name, GetNextAvailableSystemAddress(), GetNextAvailableSystemNumber(), OwnerOfTheList);
            base.Insert(index, item);
            return item;
        }

        /// <summary>
        /// Takes the address and number as given, with no parse and no check against systems
        /// already in use.
        /// </summary>
        public ProcessorSystem AddNew(string name, IPAddress multicastAddress, uint addressOfSystemInDomainOneBased) {
            var item = ProcessorSystem.Create(name, multicastAddress, addressOfSystemInDomainOneBased, OwnerOfTheList);
            base.Add(item);
            return item;
        }

        protected override void InsertItem(int index, ProcessorSystem item) {
            base.InsertItem(index, item);

        }

        protected override void RemoveItem(int index) {
            base.RemoveItem(index);
        }

        /// <summary>
        /// Only an Area owner is told; a Domain owner gets no call, and a suppressed removal tells
        /// nobody.
        /// </summary>
        protected override void OnItemRemoved(ProcessorSystem item, bool suppressListchangedEvent) {
            if (!suppressListchangedEvent) {
                Area area = OwnerOfTheList as Area;
                if(area != null) { 
                    area.OnChildProcessorSystemRemoved();
                }
            }
        }

        private uint GetNextAvailableSystemNumber() {
            return GetNextAvailableSystemNumber(systemNumbersInUse, 1000);
        }

        /// <summary>
        /// Joins the prefix to a "third.fourth" pair: a domain holding prefix.40.1 and prefix.40.2
        /// gets prefix.40.3. ParseProcessorSystemsList must have run first, since this reads the
        /// dictionary that call builds.
        /// </summary>
        internal IPAddress GetNextAvailableSystemAddress() {
            return IPAddress.Parse(GetFirstTwoOctets(initialDefaultAddress) + "." + GetNextAvailableNumber(255));
        }

        private IPAddress GetRandomizeMulticaseAddress(Random random, ProjectDomainObjectBase parent) {
            // To avoid repeating address and addressUniqueness fails, #20735: Connectivity issue: appears after "Paste" processor, #20737
            int value1 = random.Next(0, 255);
            int value2 = random.Next(0, 255);
            int value3 = random.Next(0, 255);

            IPAddress newIPAddress = IPAddress.Parse("239." + value1.ToString() + "." + value2.ToString() + "." + value3.ToString());
            ReadOnlyCollection<ProcessorSystem> items = new ReadOnlyCollection<ProcessorSystem>(new List<ProcessorSystem>()); // default is an empty collection;

            switch (parent.ObjectType) {
                case ObjectType.Domain:
                    items = ((Domain)parent).GetChildProcessorSystems();
                    break;
                case ObjectType.Area:
                    items = ((Area)parent).GetChildProcessorSystems();
                    break;
            }
            foreach (ProcessorSystem item in items) {
                if (item.MulticastAddress == newIPAddress) {
                    return GetRandomizeMulticaseAddress(random, parent); // randomly generated IP exists, regenerate and retest.
                }
            }
            return newIPAddress;
        }

        private void ParseProcessorSystemsList() {
            thirdAndLastOctetForSystemAddressesInUse = new Dictionary<uint, List<uint>>();
            systemNumbersInUse = new List<uint>();
            uint thirdAndLastOctect;

            // The scan covers the whole domain, not only this owner, so a new system in one area
            // can't reuse an address or number taken in a sibling area.
            foreach (ProcessorSystem system in OwnerOfTheList.Domain.GetChildProcessorSystems()) {
                if (null != system) {

                    // Addresses outside the prefix are not recorded as taken, but their system
                    // numbers still are.
                    if (GetFirstTwoOctets(system.MulticastAddress) == GetFirstTwoOctets(initialDefaultAddress)) {
                        thirdAndLastOctect = system.MulticastAddress.GetAddressBytes()[2];

                        if (!thirdAndLastOctetForSystemAddressesInUse.ContainsKey(thirdAndLastOctect)) {
                            thirdAndLastOctetForSystemAddressesInUse.Add(thirdAndLastOctect, new List<uint> { });
                        }

                        thirdAndLastOctetForSystemAddressesInUse[thirdAndLastOctect].Add(system.MulticastAddress.GetAddressBytes()[3]);
                    }
                    systemNumbersInUse.Add(system.AddressOfSystemInDomainOneBased);
                }
            }
        }

        /// <summary>
        /// Starts from the highest number in use plus one, and steps once past a number listed in
        /// ProcessorSystem.InvalidSystemNumbersOneBased; {2, 3, 7} gives 8. Only when that result
        /// exceeds maxValue does it scan upward from 1 for the lowest number that is neither used
        /// nor invalid. If every number is taken, the value above maxValue is returned.
        /// </summary>
        private uint GetNextAvailableSystemNumber(List<uint> systemNumbersInUse, uint maxValue) {
            systemNumbersInUse.Sort();
            uint number = firstProcessorSystemNumber;

            if (systemNumbersInUse.Count > 0) {
                number = systemNumbersInUse.Last() + 1;
                if (ProcessorSystem.InvalidSystemNumbersOneBased.Contains(number)) {
                    number++;
                }
                if (number > maxValue) {
                    for (uint i = 1; i <= maxValue; i++) {
                        if (!systemNumbersInUse.Contains(i) && !ProcessorSystem.InvalidSystemNumbersOneBased.Contains(i)) {
                            number = i;
                            break;
                        }
                    }
                }
            }
            return number;
        }

        /// <summary>
        /// Same rule for fourth octets: highest plus one, and when that passes maxValue, the first
        /// gap found by expecting the sorted values to run 1, 2, 3 and so on. {1, 2, 255} gives
        /// 256, so the scan sees 255 at index 2 and returns 3. An empty array gives 1.
        /// </summary>
        private uint GetNextAvailableNumber(uint[] arr, uint maxValue) {
            Array.Sort(arr);
            uint number = 1;

            if (arr.Length > 0) {
                number = arr[arr.Length - 1] + 1;
                if (number > maxValue) {
                    for (uint i = 0; i < arr.Length; i++) {
                        if (arr[i] != (i + 1)) {
                            number = i + 1;
                            break;
                        }
                    }
                }
            }
            return number;
        }

        /// <summary>
        /// Walks the third octets in dictionary order and takes the first one with fewer than
        /// maxValue fourth octets in use, returning its next free fourth octet. When all are full,
        /// it opens a new third octet one above the highest, with fourth octet 1. With no prefixed
        /// address at all, it uses the default third octet with 1.
        /// </summary>
        private string GetNextAvailableNumber(uint maxValue) {
            uint[] arr;
            uint number = 1;
            uint firstNumer = defaultValueOfThirdOctet;

            foreach (uint value in thirdAndLastOctetForSystemAddressesInUse.Keys) {
                arr = thirdAndLastOctetForSystemAddressesInUse[value].ToArray();
                if (arr.Length < maxValue) {
                    number = GetNextAvailableNumber(arr, maxValue);
                    return value + "." + number;
                }
            }

            arr = thirdAndLastOctetForSystemAddressesInUse.Keys.ToArray();
            Array.Sort(arr);

            if (arr.Length > 0) {
                firstNumer = arr[arr.Length - 1] + 1;
            }

            return firstNumer + "." + number;
        }

        private string GetFirstThreeOctets(IPAddress ipaddress) {
            string[] arr = ipaddress.ToString().Split('.');
            return arr[0] + "." + arr[1] + "." + arr[2];
        }

        /// <summary>
        /// Splits the dotted text form, so the address must be IPv4.
        /// </summary>
        private string GetFirstTwoOctets(IPAddress ipaddress) {
            string[] arr = ipaddress.ToString().Split('.');
            return arr[0] + "." + arr[1];
        }
    }
}
