/*
 * Keeps an ordered list of shade slots for an enclosure integrator, capped at 96. Each
 * DeviceAssignment pairs a device, or null for a free slot, with the link it sits on. The list is
 * created lazily. When a node is added, the link-node handler inserts an assignment at the
 * position given by the node's address on the link and trims the trailing free slot once the link
 * fills. When a full link loses a node, it adds a free slot back. Either way it then renumbers
 * every entry from 1 and signals AssignedQedShades.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public partial class QedShadeAccessor : InputOutputAccessor
    {
        #region Constructor

        public QedShadeAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType) : base(optionType)
        {
            Data = enclosure;
        }

        #endregion

        #region Members

        private const int MaxQedShadeOnQ96Integrator = 96;
        private ObservableCollection<DeviceAssignment> deviceAssignmentCollection = null;
        #endregion

        #region Properties

        /// <summary>
        /// Fixed at 96 whatever the enclosure.
        /// </summary>
        public int MaximumQedShades
        {
            get { return MaxQedShadeOnQ96Integrator; }
        }
        
        public int AssignedQedShades
        {
            // Counts only slots holding a device; free slots have a null Assignment.
            get { return DeviceAssignmentCollection.Where(p => p.Assignment != null).Count(); }
        }

        public ObservableCollection<DeviceAssignment> DeviceAssignmentCollection
        {
            get
            {
                // Reading this from anywhere, including the handler below, builds the collection
                // on demand.
                if (deviceAssignmentCollection == null)
                {
                    deviceAssignmentCollection = new ObservableCollection<DeviceAssignment>();
                    BuildDeviceAssignmentCollection();
                }
                return deviceAssignmentCollection;
            }
        }
        #endregion

        #region Support Methods

        private void LinkNodeModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            LinkNodeModelView linkNode;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first added node is handled.
                    linkNode = (LinkNodeModelView) e.NewItems[0];
                    LinkModelView link = linkNode.LinkAssignedTo;
                    // The assignment's device is the cached enclosure device model view of the
                    // node's domain parent.
                    DeviceAssignment assignment = new DeviceAssignment((DeviceModelViewBase) (ModelViewCache.GetModelView
                                                                            <EnclosureDeviceModelView>((IDomainObject) (linkNode.DomainObject.BelridorParent)))
                                                                       ,link);
                    // The insert position is the number of nodes on the same link with a lower
                    // address; for example, nodes at addresses 1, 4 and 7 give a new node at 5 the
                    // index 2.
                    int indexToInsert =
                        link.LinkNodeModelViewCollection.Where(p => (p.AddressOnLink < linkNode.AddressOnLink)).ToList().Count;
                    deviceAssignmentCollection.Insert(indexToInsert, assignment);

                    int assignmentCount = deviceAssignmentCollection.Count;
                    // When the list is now one longer than the link's maximum, the last entry is
                    // dropped; with a maximum of 4, a fifth entry is removed.
                    if (assignmentCount-1 == link.MaximumNumberOfDevices)
                    {
                        deviceAssignmentCollection.RemoveAt(assignmentCount-1);
                    }
                    SetAutoNumberForDeviceAssignments();
                    OnPropertyChanged("AssignedQedShades");
                    break;

                case NotifyCollectionChangedAction.Remove:
                    linkNode = (LinkNodeModelView) e.OldItems[0];
                    // Matched by comparing the id of the node's parent model view with each
                    // assigned device's id.
                    DeviceAssignment assignmentToRemove =
                        deviceAssignmentCollection.Where(p => p.Assignment != null && p.Assignment.Id == linkNode.ParentModelView.Id).
                            ToList().FirstOrDefault();
                    LinkModelView linkAssignedFor = assignmentToRemove.LinkModelView;
                    deviceAssignmentCollection.Remove(assignmentToRemove);
                    
                    // Add empty space if the link is full
                    if (linkAssignedFor.LinkNodeModelViewCollection.Count == linkAssignedFor.MaximumNumberOfDevices)
                    {
                        DeviceAssignment device = new DeviceAssignment(null, linkAssignedFor);
                        deviceAssignmentCollection.Add(device);
                    }
                    SetAutoNumberForDeviceAssignments();
                    OnPropertyChanged("AssignedQedShades");
                    break;
            }
        }

        /// <summary>
        /// Numbers entries 1, 2, 3 and so on in list order, so AutoIndex follows the current
        /// positions after every insert or removal.
        /// </summary>
        private void SetAutoNumberForDeviceAssignments()
        {
            int autoCounter = 1;            
            foreach (var deviceAssignment in DeviceAssignmentCollection)
            {
                deviceAssignment.AutoIndex = autoCounter++;
            }            
        }

        protected override void InitializeInputOutputOptions()
        {
        }

        public override object Data { get; protected set; }

        #endregion
    }
}
