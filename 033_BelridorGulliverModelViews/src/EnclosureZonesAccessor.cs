/*
 * Builds and keeps current, per link of an enclosure, the ordered list of zone assignments shown
 * for it, and reports zone and switch-leg limits that depend on the enclosure device type. The
 * table is keyed by the 1-based position of each link group among the enclosure's assignment
 * groups. It is built lazily on first read and rebuilt whenever a zone assignment changes its
 * zone. Several accessors can exist for the same enclosure, one per link view, and a change made
 * through one rebuilds all of them and raises change notifications so bound views refresh. Counts
 * of assigned zones and switch legs are read from the enclosure model view rather than computed
 * here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public partial class EnclosureZonesAccessor : InputOutputAccessor
    {
        /// <summary>
        /// Loop numbers this accessor totals over in TotalAssignedZonesOnDevice; each must be a key
        /// of AssignedZones or the sum throws.
        /// </summary>
        private readonly int[] loops;

        /// <summary>
        /// Key used for the current link's collection and for its switch-leg count; it must match
        /// the 1-based link index that RebuildZoneAssignments assigns.
        /// </summary>
        private readonly int currentLoop;
        /// <summary>
        /// output/input assignments assigned to each loop
        /// </summary>
        private ObservableDictionary<int, ObservableCollection<ZoneAssignment>> zoneAssignmentCollectionDictionary;

        /// <summary>
        /// Zone limits returned by MaximumZones for each device family; ESN16S types choose between
        /// the two Eco values by link-node count.
        /// </summary>
        private const int MaxZonesForESNDali = 16;
        private const int MaxZonesForESN2Eco = 100;
        private const int MaxZonesForESN1Eco = 64;

        /// <summary>
        /// Switch-leg limits returned by MaximumSwitchLegs: 3 for the listed PowPac types and 64
        /// for every other type.
        /// </summary>
        private const int MaxSwitchLegsForEachLoop = 64;
        private const int MaxZonesForPowPakEco = 9;
        private const int MaxSwitchLegsForPowPacFCJEco = 3;
        private const int maxZonesFowPowPakSingleZone = 1;
        /// <summary>
        /// Cached link node for assignment; it stays null until a non-owner link node exists, so
        /// the property retries the lookup on each read until one is found.
        /// </summary>
        private LinkNodeModelView linkNode;

        /// <summary>
        /// Takes the first link node of the enclosure's first device that is not the link owner,
        /// and leaves null when every node is an owner.
        /// </summary>
        private void GetLinkNodeForAssignment()
        {
            EnclosureModelView enclosureModelView = Data as EnclosureModelView;
            linkNode = enclosureModelView.DeviceModelViewCollection[0].LinkNodeModelViewCollection.FirstOrDefault(t => !t.IsLinkOwner);
        }
        /// <summary>
        /// Data must be set before the lookup, since GetLinkNodeForAssignment reads it; loopIndex
        /// selects the current link and loopNumbers lists the loops whose zones are totalled.
        /// </summary>
        public EnclosureZonesAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType, int loopIndex, params int[] loopNumbers)
            : base(optionType)
        {
            Data = enclosure;
            loops = loopNumbers;
            currentLoop = loopIndex;
            GetLinkNodeForAssignment();
        }
        public LinkNodeModelView LinkNodeForAssignment
        {
            get
            {
                if(linkNode == null)
                {
                    GetLinkNodeForAssignment();
                }
                return linkNode;
            }
        }

        public ObservableDictionary<int, ObservableCollection<ZoneAssignment>> ZoneAssignmentCollectionDictionary
        {
            get
            {
                // Assigning the field before RebuildZoneAssignments matters: the rebuild reads
                // this property again, and because the field is already set it gets the same empty
                // dictionary instead of recursing.
                if (zoneAssignmentCollectionDictionary == null)
                {
                    zoneAssignmentCollectionDictionary = new ObservableDictionary<int, ObservableCollection<ZoneAssignment>>();
                    RebuildZoneAssignments();
                }

                return zoneAssignmentCollectionDictionary;
            }
        }

        public ObservableCollection<ZoneAssignment> ZoneAssignmentsForCurrentLoop
        {
            get
            {
                // Expects an entry for currentLoop; with only one link group on the enclosure,
                // only key 1 exists.
                return ZoneAssignmentCollectionDictionary[currentLoop];
            }
        }
        public int MaximumSwitchLegs
        {
            get
            {
                // PowPacECOSwitch, PowPacECOSwitchNew and PowPacFCJECO share the limit of 3; every
                // other type falls through to 64.
                switch (((EnclosureModelView)Data).Enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.PowPacECOSwitch:
                    case EnclosureDeviceType.PowPacECOSwitchNew:
                    case EnclosureDeviceType.PowPacFCJECO:
                        {
                            return MaxSwitchLegsForPowPacFCJEco;
                        }
                }

                return MaxSwitchLegsForEachLoop;
            }
        }

        public int MaximumZones
        {
            get
            {

                switch (((EnclosureModelView)Data).Enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                {
                    case EnclosureDeviceType.PowPakECOSwitch:
                        return MaxZonesForPowPakEco;

                    case EnclosureDeviceType.PowPakECOSwitchDimmer:
                    case EnclosureDeviceType.PowPakECODimmer:
                        return maxZonesFowPowPakSingleZone;

                    case EnclosureDeviceType.ESN4LDALI:
                    case EnclosureDeviceType.EcolamerESN4LDALI:
                    case EnclosureDeviceType.ESN6LDALI:
                        return MaxZonesForESNDali;

                    case EnclosureDeviceType.ESN16S:
                    case EnclosureDeviceType.ESN16SEnable:
                        // For ESN16S types the limit depends on the first device's link-node
                        // count: 4 or more nodes give 100, and 3 or fewer give 64.
                        if (((EnclosureModelView)Data).DeviceModelViewCollection[0].LinkNodeModelViewCollection.Count > 3)
                        {
                            return MaxZonesForESN2Eco;
                        }
                        return MaxZonesForESN1Eco;
                }
                // Any device type not listed above reports a limit of 0.
                return 0;
            }
        }

        public Dictionary<int, int> AssignedSwitchLegs
        {
            get
            {
                return ((EnclosureModelView)Data).NumberOfAssignedSwitchLegs;
            }
        }

        public int AssignedSwitchLegsForCurrentLoop
        {
            get
            {
                // The Dictionary indexer throws KeyNotFoundException when the enclosure has no
                // count for currentLoop.
                return AssignedSwitchLegs[currentLoop];
            }
        }

        public Dictionary<int, int> AssignedZones
        {
            get
            {
                return ((EnclosureModelView)Data).NumberOfAssignedZones;
            }
        }

        public int TotalAssignedZonesOnDevice
        {
            get
            {
                // Sums assigned zones over the constructor's loops; with loops 1 and 2 holding 5
                // and 7 zones, the total is 12.
                int totalZones = 0;
                foreach (int loop in loops)
                {
                    totalZones += AssignedZones[loop];
                }
                return totalZones;
            }
        }

        /// <summary>
        /// Only a change of AssignZoneModelView alters which zones sit on a link, so every other
        /// property change is ignored.
        /// </summary>
        private void ZoneAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AssignZoneModelView")
            {
                // Rebuilding rewrites zone addresses and the empty row, so the lists and counts
                // are re-announced afterwards.
                RebuildZoneAssignments();

                OnPropertyChanged("ZoneAssignmentCollectionDictionary");
                OnPropertyChanged("AssignedSwitchLegs");
                OnPropertyChanged("AssignedSwitchLegsForCurrentLoop");
                OnPropertyChanged("AssignedZones");
                OnPropertyChanged("TotalAssignedZonesOnDevice");

                // Update all accessors when zoneAssignment is updated using any accessor
                foreach (InputOutputAccessor accessor in (Data as EnclosureModelView).Accessors)
                {
                    EnclosureZonesAccessor enclosureZonesAccessor = accessor as EnclosureZonesAccessor;
                    // This accessor was already rebuilt above, so it is skipped; accessors of
                    // other kinds in the list are left alone.
                    if(accessor != this && enclosureZonesAccessor!=null)
                    {
                        enclosureZonesAccessor.RebuildZoneAssignments();
                         enclosureZonesAccessor.OnPropertyChanged("ZoneAssignmentCollectionDictionary");
                         enclosureZonesAccessor.OnPropertyChanged("AssignedSwitchLegs");
                         enclosureZonesAccessor.OnPropertyChanged("AssignedSwitchLegsForCurrentLoop");
                         enclosureZonesAccessor.OnPropertyChanged("AssignedZones");
                         enclosureZonesAccessor.OnPropertyChanged("TotalAssignedZonesOnDevice");
                    }
                }
            }
        }
        private void AssignedSwitchLegCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only when insert or remove number of assigned switch legs will be changed
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
            {
                OnPropertyChanged("AssignedSwitchLegs");
                OnPropertyChanged("AssignedSwitchLegsForCurrentLoop");
            }
        }

        /// <summary>
        /// Walks the enclosure's assignment groups in order and, for each link group, replaces the
        /// collection under its 1-based link index. Each collection holds one row per zone on the
        /// link, plus one empty row while the link is below the device's per-loop zone maximum.
        /// Non-link groups are skipped and do not advance the index.
        /// </summary>
        private void RebuildZoneAssignments()
        {
            EnclosureModelView enclosureModelView = (EnclosureModelView)Data;
            ReadOnlyCollection<EnclosureAssignmentGroup> assignmentGroups = enclosureModelView.Enclosure.GetAssignmentGroups();
            EnclosureDevice enclosureDevice = enclosureModelView.Enclosure.GetEnclosureDevices().FirstOrDefault();
            // Counts only link groups, so the second link group gets key 2 even if other kinds of
            // group come between.
            int linkIndex = 1;

            foreach (EnclosureAssignmentGroup assignmentGroup in assignmentGroups)
            {
                ObservableCollection<ZoneAssignment> zoneAssignmentColl = new ObservableCollection<ZoneAssignment>();

                if (assignmentGroup.AssignmentGroupType == EnclosureAssignmentGroupType.LinkEnclosureGroupAssignment)
                {
                    if (ZoneAssignmentCollectionDictionary.ContainsKey(linkIndex) == true)
                    {
                        // Empties the old collection through RemoveZoneAssignmentFromDictionary,
                        // always taking the first item; the loop ends only if each call shrinks
                        // the collection.
                        while (ZoneAssignmentCollectionDictionary[linkIndex].Count > 0)
                        {
                            RemoveZoneAssignmentFromDictionary(linkIndex, 0);
                        }
                    }
                    // it is link assignment
                    // create zone assignment for zone(s) in link
                    ZoneAssignment zoneAssignment = null;
                    // A link group is expected to hold a LinkEnclosureGroupAssignment as its first
                    // assignment; otherwise the cast throws InvalidCastException.
                    LinkEnclosureGroupAssignment linkEnclosureGroupAssignment = (LinkEnclosureGroupAssignment)assignmentGroup.Assignments[0];
                    Link assignedLink = linkEnclosureGroupAssignment.Link;
                    LinkModelView assignedLinkModelView = ModelViewCache.GetModelView<LinkModelView>((assignedLink));

                    int zoneIndexOnLink = 1; // Zone location on Link starts from 1
                    foreach (Zone assignedZone in assignedLink.GetAssignedZones())
                    {
                        // Rewrites each zone's AddressOnLink to its position in GetAssignedZones,
                        // so addresses run 1 to n without gaps.
                        assignedZone.AddressOnLink = (uint)zoneIndexOnLink;
                        // The row index follows the collection size, so a link with three zones
                        // gets rows 1, 2 and 3.
                        int zoneIndex = zoneAssignmentColl.Count + 1; // ZoneAssignment index starts from 1
                        zoneAssignment = CreateZoneAssignment(zoneIndex, enclosureDevice, assignedZone, assignedLinkModelView);

                        zoneAssignmentColl.Add(zoneAssignment);
                        zoneIndexOnLink++;
                    }

                    // create empty output zone-assignment for device if possible
                    if (linkEnclosureGroupAssignment.Link.GetAssignedZones().Count < enclosureDevice.GetMaximumZoneCountOnEachLoop())
                    {
                        int zoneIndex = zoneAssignmentColl.Count + 1;
                        zoneAssignment = CreateZoneAssignment(zoneIndex, enclosureDevice, null, assignedLinkModelView);
                        zoneAssignmentColl.Add(zoneAssignment);
                    }
                    if (ZoneAssignmentCollectionDictionary.ContainsKey(linkIndex))
                    {
                        // The key then refers to a new collection instance, which is why callers
                        // raise ZoneAssignmentCollectionDictionary afterwards.
                        ZoneAssignmentCollectionDictionary[linkIndex].Clear();
                        ZoneAssignmentCollectionDictionary[linkIndex] = zoneAssignmentColl;
                    }
                    else
                    {
                        ZoneAssignmentCollectionDictionary.Add(linkIndex, zoneAssignmentColl);
                    }
                    linkIndex++;
                }
            }
        }

        /// <summary>
        /// Builds one row, and a null zone gives the empty row. The zone view is set before this
        /// accessor's handlers are attached, so filling the row cannot trigger a rebuild through
        /// them.
        /// </summary>
        private ZoneAssignment CreateZoneAssignment(int index, EnclosureDevice enclosureDevice, Zone zone, LinkModelView linkModelView)
        {
            ZoneAssignment zoneAssignment = new ZoneAssignment(index, linkModelView);
            zoneAssignment.AssignedToEnclosureDevice = ModelViewCache.GetModelView<EnclosureDeviceModelView>(enclosureDevice);
            if (zone != null)
            {
                zoneAssignment.AssignZoneModelView = GetZoneModelView(zone);
            }

            AttachEventHandlersToZoneAssignment(zoneAssignment);

            return zoneAssignment;
        }

        private static ZoneModelView GetZoneModelView(Zone zone)
        {
            return ModelViewCache.GetModelView<ZoneModelView>(zone);
        }

        private void zone_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On IsDeleted the table is rebuilt from each link's current assigned zones, and the
            // counts are re-announced.
            if (e.PropertyName == "IsDeleted")
            {
                RebuildZoneAssignments();

                OnPropertyChanged("ZoneAssignmentCollectionDictionary");
                OnPropertyChanged("AssignedSwitchLegs");
                OnPropertyChanged("AssignedSwitchLegsForCurrentLoop");
                OnPropertyChanged("AssignedZones");
                OnPropertyChanged("TotalAssignedZonesOnDevice");
            }
        }

        /// <summary>
        /// Gets or sets Object that will be exposed in this accessor
        /// </summary>
        public override object Data { get; protected set; }

        /// <summary>
        /// Initialize valid input/output options 
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
            // The list is created only once; every option below is appended to it.
            if (dataOptions == null)
            {
                dataOptions = new List<DeviceDataOptions>();
            }

            // Only output-loop and link accessors add columns; other option types add none.
            if (Type.Equals(InputOutputOptionType.OutputLoop) ||
                Type.Equals(InputOutputOptionType.OutputLoop1) ||
                Type.Equals(InputOutputOptionType.OutputLoop2) ||
                 Type.Equals(InputOutputOptionType.Link))
            {
                dataOptions.Add(DeviceDataOptions.ZoneNumber);
                dataOptions.Add(DeviceDataOptions.Name);
                dataOptions.Add(DeviceDataOptions.LoadType);
                dataOptions.Add(DeviceDataOptions.Fixture);
                dataOptions.Add(DeviceDataOptions.Voltage);
                dataOptions.Add(DeviceDataOptions.FixtureQty);
                dataOptions.Add(DeviceDataOptions.TotalWattage);
                dataOptions.Add(DeviceDataOptions.Interface);
                dataOptions.Add(DeviceDataOptions.InterfaceQuantity);
                dataOptions.Add(DeviceDataOptions.Emergency);

                // The product type chooses between a single Wattage column and separate lamp
                // quantity and lamp wattage columns.
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    dataOptions.Add(DeviceDataOptions.Wattage);
                }
                else
                {
                    dataOptions.Add(DeviceDataOptions.LampQuantity);
                    dataOptions.Add(DeviceDataOptions.LampWattage);
                }
            }
        }
    }
}
