/*
 * Keeps a lazily built, ordered copy of one output loop's enclosure assignments from an enclosure
 * model view and raises property-change notifications so bound counters stay current. The
 * constructors set per-loop sensor limits from the enclosure type, the first device's class, or a
 * link. They also subscribe to the enclosure's assignment collection and to each assignment. Adds
 * and removes whose device position matches this loop flow through the collection-changed handler
 * into the add/remove helpers. Those helpers insert assignments by their index in the group, keep
 * one empty placeholder slot while loads remain below the per-loop cap, and adjust the available
 * sensor counts.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// The enclosure passed to the constructor is stored in Data, and every method casts Data back
    /// to EnclosureModelView.
    /// </summary>
    public class SwitchLegAccessor : InputOutputAccessor
    {
        /// <summary>
        /// Every loop number this accessor reports on; AssignedSwitchLegs and AssignedZones produce
        /// one dictionary entry per element.
        /// </summary>
        private readonly int[] loops;
        /// <summary>
        /// The single loop (1-based) whose assignments populate the observable collection and feed
        /// the Assigned* counts.
        /// </summary>
        private readonly int loopIndex;
        
        /// <summary>
        /// Hard cap on assigned switch legs per loop; it drives CanAssignLoads and limits how many
        /// entries the observable collection may hold.
        /// </summary>
        public const int MaxSwitchLegsForEachLoop = 64;
        public const int MaxBallastCountForQP2LightingHub = 64;
        internal const int MaxDaylightCountForQP2LightingHub = 16;
        internal const int MaxOccupancyCountForQP2LightingHub = 32;
        internal const int MaxPicoIRCountForQP2LightingHub = 64;

        /// <summary>
        /// Device classes compared against the enclosure's first device; a match raises only the
        /// occupancy limit, to MaxOccupancyCountForFullOccupancyDevices.
        /// </summary>
        private const DeviceClass FullOccupancyDeviceClassA = (DeviceClass)0x09130101;
        private const DeviceClass FullOccupancyDeviceClassB = (DeviceClass)0x092F0101;
        private const DeviceClass FullOccupancyDeviceClassC = (DeviceClass)0x092E0101;
        private const uint MaxOccupancyCountForFullOccupancyDevices = 64;

        private LinkNodeModelView linkNode;
        /// <summary>
        /// Null means not yet computed; the first read of any of the three getters runs
        /// InitializeSensorCounts, which fills all three.
        /// </summary>
        private uint? maxAvailableOccupancySensorCount = null;
        private uint? maxAvailableDaylightSensorCount = null;
        private uint? maxAvailableInfraredSensorCount = null;
        /// <summary>
        /// Per-loop ceilings for the available sensor counts; they stay 0 unless a constructor
        /// branch or the link overload assigns them.
        /// </summary>
        internal uint maxAllowedInfraRedSensorCountPerLoop;
        internal uint maxAllowedOccupancySensorCountPerLoop;
        internal uint maxAllowedDayLightSensorCountPerLoop;
        /// <summary>
        /// Backing store for ObservableEnclosureAssignment; null triggers a rebuild on the next
        /// access, which the Reset handling relies on for DIN rail Quantum panels.
        /// </summary>
        private ObservableCollection<EnclosureAssignment> observableEnclosureAssignment;

        /// <summary>
        /// Convenience overload that passes a null custom name.
        /// </summary>
        public SwitchLegAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType, int loopNumber, params int[] loopNumbers)
            :this (enclosure, optionType,loopNumber,null,loopNumbers)
        {
            
        }

        /// <summary>
        /// Assumes the enclosure has at least one device, because DeviceModelViewCollection[0] is
        /// indexed for non-QP2 enclosures and always in GetLinkNodeForAssignment.
        /// </summary>
        public SwitchLegAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType, int loopNumber, string customName, params int[] loopNumbers)
            : base(optionType,customName)
        {
            Data = enclosure;
            loops = loopNumbers;
            loopIndex = loopNumber;

            // QP2 lighting hubs get fixed limits for all three sensor kinds; other enclosures keep
            // 0 for any limit not set below.
            if (enclosure.EnclosureType == EnclosureType.EnclosureTypeQP2LightingHub)
            {
                maxAllowedDayLightSensorCountPerLoop = MaxDaylightCountForQP2LightingHub;
                maxAllowedInfraRedSensorCountPerLoop = MaxPicoIRCountForQP2LightingHub;
                maxAllowedOccupancySensorCountPerLoop = MaxOccupancyCountForQP2LightingHub;
            }
            else if (enclosure.DeviceModelViewCollection[0].DeviceClassType == FullOccupancyDeviceClassA
                || enclosure.DeviceModelViewCollection[0].DeviceClassType == FullOccupancyDeviceClassB
                || enclosure.DeviceModelViewCollection[0].DeviceClassType == FullOccupancyDeviceClassC)
            {
                maxAllowedOccupancySensorCountPerLoop = MaxOccupancyCountForFullOccupancyDevices;
            }

            // Subscribing last means the limits above are already set before any assignment event
            // can reach IncrementSensorCount.
            GetLinkNodeForAssignment();
            SubscribeEnclosureAssignmentPropertyChange();
        }

        /// <summary>
        /// Runs the whole chain above first, including subscriptions, and then overwrites all three
        /// limits with the link's maximums, so the link values win over type-based ones.
        /// </summary>
        public SwitchLegAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType, LinkModelView link, int loopNumber, params int[] loopNumbers)
            : this(enclosure, optionType,loopNumber,loopNumbers)
        {
            maxAllowedDayLightSensorCountPerLoop = link.MaximumNumberOfDaylightSensors;
            maxAllowedInfraRedSensorCountPerLoop = link.MaximumNumberOfWallCtrlsAndIRSensors;
            maxAllowedOccupancySensorCountPerLoop = link.MaximumNumberOfOccVacSensors;
        }
        
        /// <summary>
        /// Calculates the available sensor count from other assignments on the device
        /// after an instance of switch leg accessor is created.
        /// </summary>
        private void InitializeSensorCounts()
        {
            // Resetting to 0 gives the nullable fields a value, which IncrementSensorCount
            // requires before it will count anything.
            ResetSensorCount();
            // EnclosureAssignments may build the observable collection here. Each assignment with
            // a sensor connection adds 1, capped at that kind's per-loop limit.
            foreach (EnclosureAssignment enclosureAssignement in EnclosureAssignments)
            {
                IncrementSensorCount(enclosureAssignement);
            }
        }
        
        /// <summary>
        /// Writing through the setters raises PropertyChanged for all three counts, even when they
        /// were already 0.
        /// </summary>
        private void ResetSensorCount()
        {
            MaxAvailableDaylightSensorCount = 0;
            MaxAvailableInfraredSensorCount = 0;
            MaxAvailableOccupancySensorCount = 0;
        }

        /// <summary>
        /// Returns a new list on every read, so callers can enumerate it while the live collection
        /// changes, but edits to it are not reflected back.
        /// </summary>
        public List<EnclosureAssignment> EnclosureAssignments
        {
            get { return ObservableEnclosureAssignment.ToList(); }
        }

        /// <summary>
        /// Device type - Enclosure/DRPM
        /// </summary>
        public DeviceClass? DeviceClassType
        {
            get
            {
                // Null when Data is not an enclosure or the enclosure has no devices.
                return ((EnclosureModelView)Data)?.DeviceModelViewCollection.FirstOrDefault()?.DeviceClassType;
            }
        }

        /// <summary>
        /// The live collection bound by the UI; it is built on first read from the loop's
        /// assignments ordered by AssignmentIndexInGroup.
        /// </summary>
        public ObservableCollection<EnclosureAssignment> ObservableEnclosureAssignment
        {
            get
            {
                // A null field covers both first use and the Reset case where the field was
                // cleared to force a rebuild.
                if (observableEnclosureAssignment == null)
                {
                    PopuplateEnclosureAssignmentCollection();
                }

                return observableEnclosureAssignment;
            }
        }

        /// <summary>
        /// Same value as MaxSwitchLegsForEachLoop, whatever the enclosure type.
        /// </summary>
        public int MaximumLoads { get { return MaxSwitchLegsForEachLoop; } }
        /// <summary>
        /// Returns the ballast constant regardless of enclosure type; only the daylight, occupancy
        /// and Pico/IR getters below check for QP2 and return 0 otherwise.
        /// </summary>
        public int MaxBallastsForQP2AndESN
        {
            get
            {
                return MaxBallastCountForQP2LightingHub;
            }
        }

        /// <summary>
        /// For a QP2 hub this returns 16; any other enclosure gets 0.
        /// </summary>
        public int MaxDaylightForQP2
        {
            get
            {
                bool isQp2 = ((EnclosureModelView)Data).EnclosureType == EnclosureType.EnclosureTypeQP2LightingHub;
                return isQp2 ? MaxDaylightCountForQP2LightingHub : 0;
            }
        }
        
        public int MaxOccupancyForQP2
        {
            get
            {
                bool isQp2 = ((EnclosureModelView)Data).EnclosureType == EnclosureType.EnclosureTypeQP2LightingHub;
                return isQp2 ? MaxOccupancyCountForQP2LightingHub : 0;
            }
        }

        public int MaxPicoIRForQP2
        {
            get
            {
                bool isQp2 = ((EnclosureModelView)Data).EnclosureType == EnclosureType.EnclosureTypeQP2LightingHub;
                return isQp2 ? MaxPicoIRCountForQP2LightingHub : 0;
            }
        }
        /// <summary>
        /// Casts the first device to EnclosureDeviceModelView and asks it for its per-loop zone
        /// limit; a device of another type makes the cast throw.
        /// </summary>
        public virtual int MaximumZones
        {
            get
            {
                return ((EnclosureDeviceModelView)((EnclosureModelView)Data).DeviceModelViewCollection[0]).EnclosureDevice.GetMaximumZoneCountOnEachLoop();
            }
        }
        /// <summary>
        /// Set once in the constructor: the first link node on the first device that is not the
        /// link owner, or null if every node owns its link.
        /// </summary>
        public LinkNodeModelView LinkNodeForAssignment
        {
            get
            {
                return linkNode;
            }
        }

        /// <summary>
        /// Key = Loop, Value = Assigned Switch Leg Count
        /// </summary>
        public Dictionary<int, int> AssignedSwitchLegs
        {
            get
            {
                // Example: loops {1, 2} with 3 and 0 legs assigned gives {1:3, 2:0}. A DIN rail
                // Quantum panel counts its own observable collection for every key, so each entry
                // holds the same number.
                var getAssignedSwitchLegs = new Dictionary<int, int>();
                
                foreach (var loop in loops)
                    getAssignedSwitchLegs[loop] = GetNumberOfAssignedSwitchLegs(loop);
                
                return getAssignedSwitchLegs;
            }
        }

        /// <summary>
        /// The number of assigned loads that are currently being used.
        /// </summary>
        public int AssignedLoadCount
        {
            get
            {
                // Counts only entries whose assignment has a switch leg; empty placeholder slots
                // are not counted.
                return GetNumberOfAssignedSwitchLegs(loopIndex);
            }
        }
        /// <summary>
        /// The number of assigned occupancy sensors.
        /// </summary>
        public int AssignedOccupancySensors
        {
            get
            {
                return GetNumberOfAssignedOccSensors(loopIndex);
            }
        }

        /// <summary>
        /// The number of assigned daylight sensors.
        /// </summary>
        public int AssignedDaylightSensors
        {
            get
            {
                return GetNumberOfAssignedDaylightSensors(loopIndex);
            }
        }

        /// <summary>
        /// The number of assigned Pico/IR sensors.
        /// </summary>
        public int AssignedPicoIRSensors
        {
            get
            {
                return GetNumberOfAssignedPicoIRSensors(loopIndex);
            }
        }

        /// <summary>
        /// The number of zones assigned to this enclosure
        /// </summary>
        public int AssignedZonesCount
        {
            get
            {
                // Counts distinct zones on this accessor's loop; AssignedZones below does the same
                // for every loop in loops.
                return GetNumberOfAssignedZones(LoopIndex);
            }
        }

        public Dictionary<int,int> AssignedZones
        {
            get
            {
                // Rebuilt on every read; UpdateProperties raises AssignedZones after each
                // assignment change so bindings re-read it.
                var getAssignedZones = new Dictionary<int, int>();
                foreach (var loop in loops)
                {
                    getAssignedZones[loop] = GetNumberOfAssignedZones(loop);
                }
                return getAssignedZones;
            }
        }
        /// <summary>
        /// The value is a running count that IncrementSensorCount and DecrementSensorCount keep
        /// between 0 and the daylight per-loop limit.
        /// </summary>
        public uint MaxAvailableDaylightSensorCount
        {
            get
            {
                // The first read of any of the three counts initializes all three, because
                // InitializeSensorCounts resets and recounts each of them.
                if (!maxAvailableDaylightSensorCount.HasValue)
                {
                    InitializeSensorCounts();
                }
                // Safe to unwrap here, because InitializeSensorCounts always assigns a value
                // through ResetSensorCount.
                return maxAvailableDaylightSensorCount.Value;
            }
            set
            {
                // Setting the field directly also marks the count as initialized, so a later read
                // skips InitializeSensorCounts.
                maxAvailableDaylightSensorCount = value;
                OnPropertyChanged(nameof(MaxAvailableDaylightSensorCount));
            }
        }
        
        public uint MaxAvailableInfraredSensorCount
        {
            get
            {
                if (!maxAvailableInfraredSensorCount.HasValue)
                {
                    InitializeSensorCounts();
                }

                return maxAvailableInfraredSensorCount.Value;
            }
            set
            {
                maxAvailableInfraredSensorCount = value;
                OnPropertyChanged(nameof(MaxAvailableInfraredSensorCount));
            }
        }

        public uint MaxAvailableOccupancySensorCount
        {
            get
            {
                if (!maxAvailableOccupancySensorCount.HasValue)
                {
                    InitializeSensorCounts();
                }

                return maxAvailableOccupancySensorCount.Value;
            }
            set
            {
                maxAvailableOccupancySensorCount = value;
                OnPropertyChanged(nameof(MaxAvailableOccupancySensorCount));
            }
        }

        /// <summary>
        /// Returns the loop index this instance was initialized with.
        /// </summary>
        public int LoopIndex
        {
            get { return this.loopIndex; }
        }
        
        /// <summary>
        /// Becomes false once 64 legs are assigned on the loop. That stops new placeholder slots
        /// from being added and lets RemoveEmptyAssignmentIfCannotAssignMoreLoads drop the last
        /// one.
        /// </summary>
        public virtual bool CanAssignLoads
        {
            get
            {
                return AssignedLoadCount < MaxSwitchLegsForEachLoop;
            }
        }

        /// <summary>
        /// Uses Data as EnclosureModelView without a null check, so the constructor's Data
        /// assignment must come first.
        /// </summary>
        private void GetLinkNodeForAssignment()
        {
            var enclosure = Data as EnclosureModelView;
            // FirstOrDefault leaves linkNode null when every node is a link owner.
            linkNode = enclosure.DeviceModelViewCollection[0].LinkNodeModelViewCollection.FirstOrDefault(t => !t.IsLinkOwner);
        }

        /// <summary>
        /// Covers both later changes to the enclosure's collection and every assignment already in
        /// it.
        /// </summary>
        private void SubscribeEnclosureAssignmentPropertyChange()
        {
            var enclosure = Data as EnclosureModelView;

            // This handler filters by DevicePosition in UpdateEnclosureAssignments, so several
            // accessors on one enclosure can share the same collection.
            enclosure.EnclosureAssignmentCollection.CollectionChanged += EnclosureAssignmentCollection_CollectionChanged;

            // Subscribes every existing assignment, including those on other loops, so their
            // Assignment changes also reach EnclosureAssignment_PropertyChanged.
            foreach (var enclosureAssignement in enclosure.EnclosureAssignmentCollection)
            {
                SubscribePropertyChanged(enclosureAssignement);
            }
        }

        /// <summary>
        /// Event which gets fired when a new enclosure assignment is added.
        /// This will help us to update the prefix and when we use sensor switching.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Details about the event.</param>
        protected void EnclosureAssignmentCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move and Replace actions fall through the switch and change nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Only the first item of NewItems or OldItems is handled, so a change that
                        // carries several items updates just one of them.
                        var enclosureAssignmentAdded = e.NewItems[0] as EnclosureAssignment;
                        UpdateEnclosureAssignments(enclosureAssignmentAdded, e.Action);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    {
                        var enclosureAssignmentRemoved = e.OldItems[0] as EnclosureAssignment;
                        UpdateEnclosureAssignments(enclosureAssignmentRemoved, e.Action);
                    }
                    break;

                // The Reset branch touches only this accessor's copy; subscriptions on the old
                // assignments are not removed here.
                case NotifyCollectionChangedAction.Reset:
                    {
                        var enclosure = (EnclosureModelView)Data;

                        // Nulling the field makes the next ObservableEnclosureAssignment read
                        // rebuild it from the enclosure, while the QS DIN rail case below empties
                        // the existing collection in place.
                        if (enclosure.EnclosureType == EnclosureType.EnclosureTypeDINRailPanelQuantum)
                        {
                            observableEnclosureAssignment = null;
                        }
                        else if (observableEnclosureAssignment != null && enclosure.EnclosureType.IsQSDinRailPanel())
                        {
                            observableEnclosureAssignment.Clear();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing until the counts have been initialized (HasValue), so assignment changes
        /// before the first read are picked up by the later full recount instead.
        /// </summary>
        private void IncrementSensorCount(EnclosureAssignment enclosureAssignment)
        {
            // Unassigned placeholder slots never add to the counts, even when they carry sensor
            // connections.
            if (enclosureAssignment.Assignment != null)
            {
                if (enclosureAssignment.OccupancySensorConnection != null && maxAvailableOccupancySensorCount.HasValue)
                {
                    // Example: with a limit of 32 and a current value of 31, the count becomes 32;
                    // at 32 it stays 32. A limit of 0 keeps the value at 0.
                    MaxAvailableOccupancySensorCount = maxAvailableOccupancySensorCount < maxAllowedOccupancySensorCountPerLoop ? maxAvailableOccupancySensorCount.Value + 1 : maxAllowedOccupancySensorCountPerLoop;
                }
                if (enclosureAssignment.DaylightSensorConnection != null && maxAvailableDaylightSensorCount.HasValue)
                {
                    MaxAvailableDaylightSensorCount = maxAvailableDaylightSensorCount < maxAllowedDayLightSensorCountPerLoop ? maxAvailableDaylightSensorCount.Value + 1 : maxAllowedDayLightSensorCountPerLoop;
                }
                if (enclosureAssignment.InfraredSensorConnection != null && maxAvailableInfraredSensorCount.HasValue)
                {
                    MaxAvailableInfraredSensorCount = maxAvailableInfraredSensorCount < maxAllowedInfraRedSensorCountPerLoop ? maxAvailableInfraredSensorCount.Value + 1 : maxAllowedInfraRedSensorCountPerLoop;
                }
            }
        }

        /// <summary>
        /// Called after the assignment has left the observable collection, so the counts below no
        /// longer include it.
        /// </summary>
        private void DecrementSensorCount(EnclosureAssignment enclosureAssignment)
        {
            if (enclosureAssignment.Assignment != null)
            {
                if (enclosureAssignment.OccupancySensorConnection != null)
                {
                    // Example: with an occupancy limit of 32 and 31 remaining assignments that
                    // have an occupancy connection, 31 < 32 and the available count drops by one.
                    if (this.ObservableEnclosureAssignment.Where(enclosureAssignmentToCheck => enclosureAssignmentToCheck.OccupancySensorConnection != null).Count() < maxAllowedOccupancySensorCountPerLoop)
                    {
                        // Floors at 0 because the counts are unsigned and subtracting from 0 would
                        // wrap. Reading through the getter may first trigger initialization.
                        MaxAvailableOccupancySensorCount = MaxAvailableOccupancySensorCount > 0 ? MaxAvailableOccupancySensorCount - 1 : 0;
                    }
                }
                
                if (enclosureAssignment.DaylightSensorConnection != null)
                {
                    if (this.ObservableEnclosureAssignment.Where(enclosureAssignmentToCheck => enclosureAssignmentToCheck.DaylightSensorConnection != null).Count() < maxAllowedDayLightSensorCountPerLoop)
                    {
                        MaxAvailableDaylightSensorCount = MaxAvailableDaylightSensorCount > 0 ? MaxAvailableDaylightSensorCount - 1 : 0;
                    }
                }
                
                if (enclosureAssignment.InfraredSensorConnection != null)
                {
                    if (this.ObservableEnclosureAssignment.Where(enclosureAssignmentToCheck => enclosureAssignmentToCheck.InfraredSensorConnection != null).Count() < maxAllowedInfraRedSensorCountPerLoop)
                    {
                        MaxAvailableInfraredSensorCount = MaxAvailableInfraredSensorCount > 0 ? MaxAvailableInfraredSensorCount - 1 : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the enclosure assignment to the observable enclosure assignment collection by checkin priorities.
        /// </summary>
        /// <param name="enclosureAssignment">Enclosure assignment.</param>
        private void AddEnclosureAssignmentToCollection(EnclosureAssignment enclosureAssignment)
        {
            // Does nothing before the collection has been built; the lazy build will then read the
            // assignment straight from the enclosure.
            if (enclosureAssignment != null && this.observableEnclosureAssignment != null)
            {
                // AssignmentIndexInGroup is 1-based; for example, 3 becomes position 2. A value of
                // 0 gives -1 and falls through to Add.
                var index = (int)enclosureAssignment.AssignmentIndexInGroup - 1;

                EnclosureAssignment emptyEnclosureAssignment = null;
                if (enclosureAssignment.Assignment != null)
                {
                    // The trailing placeholder is taken out before inserting and appended again
                    // afterwards, so the empty slot stays last.
                    emptyEnclosureAssignment = GetEmptyEnclosureAssignment();
                    this.observableEnclosureAssignment.Remove(emptyEnclosureAssignment);
                }

                // When the collection already holds 64 entries, the new assignment is not added
                // and the removed placeholder is not restored.
                if (EnclosureAssignments.Count < MaxSwitchLegsForEachLoop)
                {
                    // Positions past the end are appended, so assignments arriving out of order
                    // still land at the tail.
                    if (index >= 0 && index < this.observableEnclosureAssignment.Count)
                    {
                        this.observableEnclosureAssignment.Insert(index, enclosureAssignment);
                    }
                    else
                    {
                        this.observableEnclosureAssignment.Add(enclosureAssignment);
                    }

                    // CanAssignLoads is checked after the insert, so the assignment that fills the
                    // 64th leg leaves no placeholder behind.
                    if (emptyEnclosureAssignment != null && CanAssignLoads)
                    {
                        this.observableEnclosureAssignment.Add(emptyEnclosureAssignment);
                    }
                }
            }
        }

        private EnclosureAssignment GetEmptyEnclosureAssignment()
        {
            // Takes the last unassigned entry; Remove with the null result when none exists leaves
            // the collection unchanged.
            return this.observableEnclosureAssignment.LastOrDefault(enclosureAssignmentToCheck => enclosureAssignmentToCheck.Assignment == null);
        }

        private void RemoveEnclosureAassignmentFromCollection(EnclosureAssignment removedEnclosureAssignment)
        {
            // Assignments that were never in this copy, such as those skipped by the 64-entry cap,
            // are ignored.
            if (removedEnclosureAssignment != null && observableEnclosureAssignment != null && observableEnclosureAssignment.Contains(removedEnclosureAssignment))
            {
                observableEnclosureAssignment.Remove(removedEnclosureAssignment);

                // Removing a leg may free capacity; if the collection now has no empty slot, one
                // unassigned entry is fetched from the enclosure and appended.
                if (CanAssignLoads)
                {
                    var firstEmptyEnclosureAssignment = observableEnclosureAssignment.FirstOrDefault(enclosureAssignment => enclosureAssignment.Assignment == null);
                    if (firstEmptyEnclosureAssignment == null)
                    {
                        EnclosureAssignment enclosureAssignment;

                        var enclosure = Data as EnclosureModelView;

                        // DIN rail Quantum panels look up the slot through the device owning the
                        // removed assignment's link, via its first link node, instead of through
                        // the loop list.
                        if (enclosure != null && enclosure.EnclosureType == EnclosureType.EnclosureTypeDINRailPanelQuantum)
                        {
                            // Assumes the removed assignment has a link with at least one node
                            // whose device is an EnclosureDeviceModelView.
                            enclosureAssignment = this.GetEnclosureAssignmentForDRPM((EnclosureDeviceModelView)removedEnclosureAssignment.LinkModelView.LinkNodeModelViewCollection[0].DeviceModelView)
                                .FirstOrDefault(enclosureAssingment => enclosureAssingment.Assignment == null);
                        }
                        else
                        {
                            // An enclosure loop with no unassigned entry leaves the collection
                            // without a placeholder.
                            enclosureAssignment = GetEnclosureAssignment(loopIndex).FirstOrDefault(enclosureAssingment => enclosureAssingment.Assignment == null);
                        }
                        if (enclosureAssignment != null)
                        {
                            observableEnclosureAssignment.Add(enclosureAssignment);
                        }
                    }
                }
            }
        }

        // For 16 EO , obdservable is being manupulated by both loop prop changes in T35X-2029,
        // so rebuilding collection clearing at load init time
        internal void ResetEnclosureAssignmentCollection()
        {
            // ToList snapshots the entries so unsubscribing cannot disturb the enumeration of the
            // collection about to be cleared.
            ObservableEnclosureAssignment.ToList().ForEach(enclosureAssignment => UnsubscribePropertyChanged(enclosureAssignment));
            // Clear keeps the field non-null, so the lazy getter will not rebuild it; callers
            // refill it through the add path.
            ObservableEnclosureAssignment.Clear();
            // Counts go back to 0 and stay initialized, so later increments count from zero rather
            // than triggering a full recount.
            ResetSensorCount();
        }

        private void SubscribePropertyChanged(EnclosureAssignment enclosureAssignment)
        {
            // Paired with UnsubscribePropertyChanged; both the assignment and its sensor
            // collection are detached when the assignment leaves the loop.
            enclosureAssignment.PropertyChanged += this.EnclosureAssignment_PropertyChanged;
            SubscribeSensorModelViewCollectionPropertyChanged(enclosureAssignment);
        }

        private void SubscribeSensorModelViewCollectionPropertyChanged(EnclosureAssignment enclosureAssignment)
        {
            enclosureAssignment.SubscribeSensorModelViewCollectionPropertyChanged(this);
        }
        
        /// <summary>
        /// Public so that EnclosureAssignment can attach it when this accessor passes itself in
        /// SubscribeSensorModelViewCollectionPropertyChanged.
        /// </summary>
        public void SensorModelViewCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A sensor selection changes only the sensor counts, so the switch-leg and zone
            // notifications are skipped.
            if (e.PropertyName == "SelectedItem")
            {
                this.OnPropertyChanged("AssignedOccupancySensors");
                this.OnPropertyChanged("AssignedDaylightSensors");
                this.OnPropertyChanged("AssignedPicoIRSensors");
            }
        }

        private void UnsubscribePropertyChanged(EnclosureAssignment enclosureAssignment)
        {
            // The removal path calls this before taking the assignment out of the collection, so
            // no further property changes from it reach this accessor.
            enclosureAssignment.PropertyChanged -= this.EnclosureAssignment_PropertyChanged;
            UnsubscribeSensorModelViewCollection(enclosureAssignment);
        }

        private void UnsubscribeSensorModelViewCollection(EnclosureAssignment enclosureAssignment)
        {
            enclosureAssignment.UnSubscribeSensorModelViewCollectionPropertyChanged(this);
        }
        /// <summary>
        /// Event which gets raised when an enclosure assignment changes.
        /// This will help us to update status of the ENclosure.
        /// </summary>
        /// <param name="sender">Enclosure Assignment.</param>
        /// <param name="e">Details about the property which changed.</param>
        protected void EnclosureAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Assignment matter; every other property change on an assignment is
            // ignored.
            if (e.PropertyName == "Assignment")
            {
                var enclosureAssignment = sender as EnclosureAssignment;

                // An assignment cleared to null adds nothing here, because IncrementSensorCount
                // skips entries whose Assignment is null.
                IncrementSensorCount(enclosureAssignment);

                // All sensor model view collection will be null while device is discovered.
                // Since we are not updating available sensor count while device is discovered,
                // we will subscribe to property changed event of sensor model view collection
                // when we assigning the loads.
                if (enclosureAssignment.Assignment != null)
                {
                    // Detaching before attaching again ties the sensor-collection handler to the
                    // collection the new assignment now has.
                    UnsubscribeSensorModelViewCollection(enclosureAssignment);
                    SubscribeSensorModelViewCollectionPropertyChanged(enclosureAssignment);
                }

                // Notifications go out before the placeholder check, so bound counters already
                // reflect the new load count.
                UpdateProperties();
                // If this assignment filled the 64th leg, the lone empty slot is removed from the
                // view.
                RemoveEmptyAssignmentIfCannotAssignMoreLoads();
            }
        }
        /// <summary>
        /// Retrieves the enclosure assingment collection and makes a clone
        /// that this class uses internally.
        /// </summary>
        private void PopuplateEnclosureAssignmentCollection()
        {
            // Copies the loop list sorted by AssignmentIndexInGroup; the field is assigned before
            // the next call so its getter access does not recurse here.
            observableEnclosureAssignment = new ObservableCollection<EnclosureAssignment>(this.GetEnclosureAssignment(loopIndex).OrderBy(enclosureAssignment => enclosureAssignment.AssignmentIndexInGroup));
            // A loop that is already full shows no placeholder from the start.
            RemoveEmptyAssignmentIfCannotAssignMoreLoads();
        }
        /// <summary>
        /// This method will remove the empty assignment if device cannot assign more loads.
        /// Example: In QSNE device, DIMMING switch will have additional entry of dummy assignment,
        ///          Since we will never be assigning devices to this entry.
        /// </summary>
        private void RemoveEmptyAssignmentIfCannotAssignMoreLoads()
        {
            // Acts only when the loop is full; below 64 legs the empty slots stay.
            if (!CanAssignLoads)
            {
                var emptyEnclosureAssignments = ObservableEnclosureAssignment.Where(ea => ea.Assignment == null);
                // Exactly one empty entry is removed; when there are two or more, all of them are
                // kept.
                if (emptyEnclosureAssignments.Count() == 1)
                {
                    this.observableEnclosureAssignment.Remove(emptyEnclosureAssignments.First());
                }
            }
        }

        /// <summary>
        /// Raises property changed event.
        /// </summary>
        private void UpdateProperties()
        {
            //WPF GUI listens for changes to this property and updates the counter,
            //hence need to raise this event every time an assignment is changed (added/removed)
            this.OnPropertyChanged("AssignedSwitchLegs");
            this.OnPropertyChanged("AssignedLoadCount");
            this.OnPropertyChanged("AssignedZonesCount");
            this.OnPropertyChanged("AssignedZones");
            this.OnPropertyChanged("EnclosureAssignments");
            this.OnPropertyChanged("AssignedOccupancySensors");
            this.OnPropertyChanged("AssignedDaylightSensors");
            this.OnPropertyChanged("AssignedPicoIRSensors");
        }

        /// <summary>
        /// Returns the number of switch legs assigned to this enclosure.
        /// </summary>
        /// <param name="outputLoopIndex">Index of the output loop</param>
        /// <returns>Number of switch legs assigned to this enclosure.</returns>
        private int GetNumberOfAssignedSwitchLegs(int outputLoopIndex)
        {
            List<EnclosureAssignment> enclosureAssignment;
            // DIN rail Quantum panels count this accessor's own collection and ignore
            // outputLoopIndex, while other enclosures count the requested loop's list.
            var enclosure = Data as EnclosureModelView;
            if (enclosure != null && enclosure.EnclosureType == EnclosureType.EnclosureTypeDINRailPanelQuantum)
            {
                enclosureAssignment = this.ObservableEnclosureAssignment.ToList();
            }
            else
            {
                enclosureAssignment = this.GetEnclosureAssignment(outputLoopIndex);
            }

            // Counts assignments that have a switch leg; an assignment without one is not a load.
            return enclosureAssignment.Where(enclosureAssignment => enclosureAssignment.Assignment != null && enclosureAssignment.Assignment.AssignedSwitchLeg != null).Count();
        }

        /// <summary>
        /// Returns the number of occupancy sensors assigned to this enclosure.
        /// </summary>
        /// <param name="outputLoopIndex">Index of the output loop</param>
        /// <returns>Number of occupancy sensors assigned to this enclosure.</returns>
        private int GetNumberOfAssignedOccSensors(int outputLoopIndex)
        {
            List<EnclosureAssignment> enclosureAssignment;
            var enclosure = Data as EnclosureModelView;
            if (enclosure != null && enclosure.EnclosureType == EnclosureType.EnclosureTypeDINRailPanelQuantum)
            {
                enclosureAssignment = this.ObservableEnclosureAssignment.ToList();
            }
            else
            {
                enclosureAssignment = this.GetEnclosureAssignment(outputLoopIndex);
            }

            // A sensor connection counts only when it holds at least one sensor model view, so
            // empty connections are excluded.
            return enclosureAssignment.Where(enclosureAssignment => enclosureAssignment.Assignment != null && enclosureAssignment.OccupancySensorConnection != null && enclosureAssignment.OccupancySensorConnection.SensorModelViewCollection.Count > 0).Count();
        }

        /// <summary>
        /// Returns the number of daylight sensors assigned to this enclosure.
        /// </summary>
        /// <param name="outputLoopIndex">Index of the output loop</param>
        /// <returns>Number of daylight sensors assigned to this enclosure.</returns>
        private int GetNumberOfAssignedDaylightSensors(int outputLoopIndex)
        {
            // Unlike the switch-leg, occupancy and zone counts, this count always reads the loop
            // list, even for DIN rail Quantum panels.
            return this.GetEnclosureAssignment(outputLoopIndex).Where(enclosureAssignment => enclosureAssignment.Assignment != null && enclosureAssignment.DaylightSensorConnection != null && enclosureAssignment.DaylightSensorConnection.SensorModelViewCollection.Count > 0).Count();
        }

        /// <summary>
        /// Returns the number of Pico/IR sensors assigned to this enclosure.
        /// </summary>
        /// <param name="outputLoopIndex">Index of the output loop</param>
        /// <returns>Number of Pico/IR sensors assigned to this enclosure.</returns>
        private int GetNumberOfAssignedPicoIRSensors(int outputLoopIndex)
        {
            return this.GetEnclosureAssignment(outputLoopIndex).Where(enclosureAssignment => enclosureAssignment.Assignment != null && enclosureAssignment.InfraredSensorConnection != null && enclosureAssignment.InfraredSensorConnection.SensorModelViewCollection.Count > 0).Count();
        }
        /// <summary>
        /// Returns the number of zones assigned to this enclosure.
        /// </summary>
        /// <param name="outputLoopIndex">Index of the output loop</param>
        /// <returns>Number of zones assigned to this enclosure.</returns>
        private int GetNumberOfAssignedZones(int outputLoopIndex)
        {
            List<EnclosureAssignment> enclosureAssignment;
            // Used only to collect distinct zones; Contains compares entries with Equals.
            ObservableCollection<ZoneModelView> zoneCollection = new ObservableCollection<ZoneModelView>();
            var enclosure = Data as EnclosureModelView;
            if (enclosure != null && enclosure.EnclosureType == EnclosureType.EnclosureTypeDINRailPanelQuantum)
            {
                enclosureAssignment = this.ObservableEnclosureAssignment.ToList();
            }
            else
            {
                enclosureAssignment = this.GetEnclosureAssignment(outputLoopIndex);
            }

            // Example: three assigned legs, two in zone A and one in zone B, return 2; legs
            // without a zone add nothing.
            foreach (EnclosureAssignment ea in enclosureAssignment)
            {
                if (ea.Assignment != null && ea.Assignment.AssignedSwitchLeg != null)
                {
                    ZoneModelView zone = ea.Assignment.AssignedSwitchLeg.AssociatedZone;
                    if (zone != null && !zoneCollection.Contains(zone))
                    {
                        zoneCollection.Add(zone);
                    }
                }
            }
            return zoneCollection.Count;
        }
        /// <summary>
        /// Returns the enclosure assignment from the data(enclosure model view).
        /// </summary>
        /// <param name="outputLoopIndex">Output loop index.</param>
        /// <returns>List of enclosure assignments.</returns>
        private List<EnclosureAssignment> GetEnclosureAssignment(int outputLoopIndex)
        {
            // Stays null for loop indexes outside 1 through 8.
            List<EnclosureAssignment> enclosureAssignents = null;
            var enclosure = Data as EnclosureModelView;

            // Loops 1 and 2 have dedicated properties, and loops 3 through 8 go through a 0-based
            // lookup.
            switch(outputLoopIndex)
            {
                case 1:
                    enclosureAssignents = enclosure.EnclosureAssignmentsOnLoop1;
                    break;

                case 2:
                    enclosureAssignents = enclosure.EnclosureAssignmentsOnLoop2;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    // Converts to 0-based; for example, loop 5 asks for index 4.
                    enclosureAssignents = enclosure.GetEnclosureAssignmentsOnLoop(outputLoopIndex - 1);
                    break;
            }

            return enclosureAssignents;
        }

        protected List<EnclosureAssignment> GetEnclosureAssignmentForDRPM(EnclosureDeviceModelView enclosureDeviceMV)
        {
            // Starts as an empty list, so loop indexes other than 1 and 2 return no entries
            // instead of null.
            List<EnclosureAssignment> enclosureAssignents = new List<EnclosureAssignment>();
            var enclosure = Data as EnclosureModelView;

            // Loop 1 maps to index 0 and loop 2 to index 1 of the enclosure's per-device lookup.
            switch (loopIndex)
            {
                case 1:
                    enclosureAssignents = enclosure.GetEnclosureAssignmentsForDevices(0, enclosureDeviceMV);
                    break;

                case 2:
                    enclosureAssignents = enclosure.GetEnclosureAssignmentsForDevices(1, enclosureDeviceMV);
                    break;
            }

            return enclosureAssignents;
        }

        protected void SetEnclosureAssignmentForDRPM(EnclosureDeviceModelView enclosureDeviceMV)
        {
            // Replaces the collection outright without changing subscriptions or sensor counts.
            observableEnclosureAssignment = new ObservableCollection<EnclosureAssignment>(this.GetEnclosureAssignmentForDRPM(enclosureDeviceMV));
            // Checks the count of entries, not of assigned legs; at most one entry is trimmed per
            // call.
            if (EnclosureAssignments.Count > MaxSwitchLegsForEachLoop)
            {
                // Example: with 65 entries whose entry at index 65 in the group is empty, that
                // entry is removed, leaving 64.
                var emptyEnclosureAssignment = observableEnclosureAssignment.FirstOrDefault(enclosureAssignmentToCheck => enclosureAssignmentToCheck.Assignment == null && enclosureAssignmentToCheck.AssignmentIndexInGroup > MaxSwitchLegsForEachLoop);
                if (emptyEnclosureAssignment != null)
                {
                    this.observableEnclosureAssignment.Remove(emptyEnclosureAssignment);
                }
            }

        }

        /// <summary>
        /// Virtual so a derived accessor can route assignments by other rules than DevicePosition.
        /// </summary>
        protected virtual void UpdateEnclosureAssignments(EnclosureAssignment enclosureAssignment, NotifyCollectionChangedAction action)
        {
            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    // DevicePosition is compared with the 1-based loop index, so assignments for
                    // other loops are ignored.
                    if (enclosureAssignment.DevicePosition == LoopIndex)
                        AddEnclosureAssignmentAndUpdateProperties(enclosureAssignment);
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    if (enclosureAssignment.DevicePosition == LoopIndex)
                        RemoveEnclosureAssignmentAndUpdateProperties(enclosureAssignment);

                    break;
                }
            }
        }

        protected void AddEnclosureAssignmentAndUpdateProperties(EnclosureAssignment enclosureAssignment)
        {
            // The collection is updated before the sensor count, so a later DecrementSensorCount
            // sees this entry in its collection count.
            AddEnclosureAssignmentToCollection(enclosureAssignment);
            // Subscribes even when the 64-entry cap kept the assignment out of the collection.
            SubscribePropertyChanged(enclosureAssignment);
            // Counted only when the sensor counts are already initialized; otherwise the next read
            // recounts everything.
            IncrementSensorCount(enclosureAssignment);
            UpdateProperties();
        }

        protected void RemoveEnclosureAssignmentAndUpdateProperties(EnclosureAssignment removedAssignment)
        {
            // Detached first so a property change raised while the assignment is being removed
            // does not reach this accessor's handler.
            UnsubscribePropertyChanged(removedAssignment);
            RemoveEnclosureAassignmentFromCollection(removedAssignment);
            // Must follow the removal, because the decrement guard counts the sensor connections
            // still in the collection.
            DecrementSensorCount(removedAssignment);
            UpdateProperties();
        }

        /// <summary>
        /// Checks if the input sensor type is compatible with enclosure assignment
        /// </summary>
        /// <param name="enclosureAssignment">Enclosure assingment to check sensor types on</param>
        /// <param name="sensorTypes">Sensor types to find</param>
        /// <returns>True if any of the input sensor type is compatible to enclosure assignment; False otherwise</returns>
        public static bool IsSensorCompatibleToEnclosureAssignment(EnclosureAssignment enclosureAssignment, SensorTypes sensorTypes)
        {
            // The checks run in order occupancy, Pico/IR, daylight; the first match sets the
            // result to true.
            bool isSensorCompatibleToEnclosureAssignment = false;

            // SensorTypes is tested as flags, so a value combining several kinds matches if any
            // one of them has a connection on the assignment.
            if ((sensorTypes & SensorTypes.Occupancy) > 0 && enclosureAssignment.OccupancySensorConnection != null)
                isSensorCompatibleToEnclosureAssignment = true;
            else if ((sensorTypes & SensorTypes.Pico) > 0 && enclosureAssignment.InfraredSensorConnection != null)
                isSensorCompatibleToEnclosureAssignment = true;
            else if ((sensorTypes & SensorTypes.LightLevel) > 0 && enclosureAssignment.DaylightSensorConnection != null)
                isSensorCompatibleToEnclosureAssignment = true;

            return isSensorCompatibleToEnclosureAssignment;
        }

        /// <summary>
        /// Left empty, so this accessor defines no input/output options of its own.
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
        }

        /// <summary>
        /// Assigned only in the constructor; every method reads it back as an EnclosureModelView.
        /// </summary>
        public override object Data { get; protected set; }
    }
}
