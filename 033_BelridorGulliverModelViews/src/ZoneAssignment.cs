/*
 * Keeps one numbered address on a link paired with the zone that occupies it. The constructor
 * subscribes to the link's AssignedZoneNodes collection. Additions and removals there, plus later
 * property changes on each watched zone, decide which zone sits at Index. From that zone it also
 * reports the ballast interface in use and how many switch legs share it. Subscriptions stay live
 * until RemoveAllZoneAssignmentEventHandlers is called, so an instance that is being discarded
 * needs that call first.
 */
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging()]
    public class ZoneAssignment : ModelViewBase
    {
        private int index;
        private LinkModelView linkModelView;
        private ZoneModelView zoneModelView;

        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                // Raises a change notification only when the address actually changes.
                if (index != value)
                {
                    index = value;
                    OnPropertyChanged("Index");
                }
            }
        }

        public LinkModelView LinkModelView
        {
            get
            {
                return linkModelView;
            }
            set
            {
                // Moves the collection subscription from the old link to the new one, so only one
                // link drives this slot at a time; no change notification is raised for this
                // property.
                if (linkModelView != value)
                {
                    linkModelView.AssignedZoneNodes.CollectionChanged -= new NotifyCollectionChangedEventHandler(LinkModelViewAssignedZoneNodes_CollectionChanged);
                    linkModelView = value;
                    linkModelView.AssignedZoneNodes.CollectionChanged += new NotifyCollectionChangedEventHandler(LinkModelViewAssignedZoneNodes_CollectionChanged);
                }
            }
        }

        public ZoneModelView AssignZoneModelView
        {
            get
            {
                return zoneModelView;
            }
            set
            {
                // Setting this also raises AssignUpdate, so bindings on that name refresh whenever
                // the occupant changes.
                if (zoneModelView != value)
                {
                    zoneModelView = value;
                    OnPropertyChanged("AssignZoneModelView");
                    OnPropertyChanged("AssignUpdate");
                }
            }
        }
        public EnclosureDeviceModelView AssignedToEnclosureDevice { get; set; }

        public ZoneAssignment(int index, LinkModelView linkModelView)
        {
            // Fields are set directly, so no change notifications fire during construction; the
            // handler attached here is the one RemoveAllZoneAssignmentEventHandlers later
            // detaches.
            this.InitializeMyself();
            this.index = index;
            this.linkModelView = linkModelView;
            this.linkModelView.AssignedZoneNodes.CollectionChanged += new NotifyCollectionChangedEventHandler(LinkModelViewAssignedZoneNodes_CollectionChanged);
        }

        internal void RemoveAllZoneAssignmentEventHandlers()
        {

            // Detaches the property handler from every zone now on the link, skipping null
            // entries, and then detaches from the link's collection itself.
            foreach (ZoneModelView assignedZone in this.linkModelView.AssignedZoneNodes)
            {
                if (assignedZone != null)
                {
                    assignedZone.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(AssignedZoneOnLink_PropertyChanged);
                }
            }
            linkModelView.AssignedZoneNodes.CollectionChanged -= new NotifyCollectionChangedEventHandler(LinkModelViewAssignedZoneNodes_CollectionChanged);
        }

        private void LinkModelViewAssignedZoneNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ZoneModelView assignedZone in e.NewItems)
                    {
                        // A zone with no address yet, or one already at this Index, claims the
                        // slot; if one event adds several such zones, the last one wins. Example:
                        // with Index 5, new zones addressed null and 7 result in only the first
                        // being claimed and watched.
                        if (assignedZone.AddressOnLink == null || (assignedZone.AddressOnLink != null && ((long?)assignedZone.AddressOnLink) == Index))
                        {
                            this.AssignZoneModelView = assignedZone;
                            assignedZone.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AssignedZoneOnLink_PropertyChanged);
                        }
                    }
                    break;
                // Only Add and Remove are handled; Replace, Move and Reset leave the assignment as
                // it is.
                case NotifyCollectionChangedAction.Remove:
                    foreach (ZoneModelView assignedZone in e.OldItems)
                    {
                        if (((long?)assignedZone.AddressOnLink) == Index)
                        {
                            // A zone that leaves the link while still alive has its own
                            // address cleared before the slot is emptied; a deleted zone
                            // only loses its handler.
                            if (!assignedZone.IsDeleted)
                            {
                                assignedZone.AddressOnLink = null;
                                this.AssignZoneModelView = null;
                            }
                            assignedZone.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(AssignedZoneOnLink_PropertyChanged);
                        }
                    }
                    break;
            }
        }

        private void AssignedZoneOnLink_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ZoneModelView zoneModelView = (ZoneModelView)sender;
            // Reacts only while the zone both holds this address and is still on the link: an
            // AddressOnLink change claims the slot, and an IsDeleted change empties it.
            if (((long?)zoneModelView.AddressOnLink) == Index && LinkModelView.AssignedZoneNodes.Contains(zoneModelView))
            {
                if (e.PropertyName == "AddressOnLink")
                    this.AssignZoneModelView = zoneModelView;
                if (e.PropertyName == "IsDeleted")
                    this.AssignZoneModelView = null;
            }
        }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo SelectedInterfaceSolution
        {
            get
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo selectedInterfaceSolution = null;

                // Prefers the ballast interface of the fixture assigned through the first switch
                // leg's fixture schedule, then the switch leg's own interface; the result is null
                // when no zone is assigned or the zone has no compatible interfaces.
                if (this.zoneModelView != null && zoneModelView.CompatibleBallastInterfaceModelInfos.Count > 0)
                {
                    if (this.zoneModelView.FirstSwitchLegModelView.ContainsFixtureScheduleWithBallastInterfaceAssigned)
                        selectedInterfaceSolution = this.zoneModelView.FirstSwitchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.BallastInterface;
                    else if (this.zoneModelView.FirstSwitchLegModelView.BallastInterface != null)
                        selectedInterfaceSolution = this.zoneModelView.FirstSwitchLegModelView.BallastInterface;
                }
                return selectedInterfaceSolution;
            }
        }

        public int SelectedInterfaceCount
        {
            get 
            {
                int count = 0;

                // Both branches count the zone's assigned switch legs, so the result is that count
                // whenever either interface source is present, under the same guards as
                // SelectedInterfaceSolution, and 0 otherwise.
                if (this.zoneModelView != null && zoneModelView.CompatibleBallastInterfaceModelInfos.Count > 0)
                {
                    if (this.zoneModelView.FirstSwitchLegModelView.ContainsFixtureScheduleWithBallastInterfaceAssigned)
                        count = this.zoneModelView.GetAssignedSwitchLegModelViews().Count();
                    else if (this.zoneModelView.FirstSwitchLegModelView.BallastInterface != null)
                        count = this.zoneModelView.GetAssignedSwitchLegModelViews().Count();
                }
                return count;
            }
        }

        private static Microsoft.Extensions.Logging.ILogger<ZoneAssignment> Log => BelridorLogging<ZoneAssignment>.Log;
    }
}
