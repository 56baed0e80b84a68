/*
 * Presents one port of a network power switch and what it connects to. The port it is assigned to
 * and its assigned connectable (a processor, a control station device or another port) are
 * resolved lazily to model views and cached in fields. Those fields are cleared when the domain
 * object reports the link gone. Assignment changes refresh the enclosing enclosure's lists of
 * available ports. The enclosure is found at initialization as the parent of the parent switch
 * view, and assign and unassign calls go straight to the domain port.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    public class PoEPortModelView : DomainObjectModelViewBase, IPoEPortConnectableModelView, IParentModelViewType<PoESwitchModelView, PoESwitch>
    {
        /// <summary>
        /// Cached views. Null means not yet resolved, or cleared after the domain reported the
        /// assignment removed.
        /// </summary>
        private PoEPortModelView poEPortAssignedTo;
        private IPoEPortConnectableModelView assignedPoEPortConnectable;
        private EnclosureModelView parentEnclosureModelView;

        #region properties

        public PoEPort PoEPort
        {
            get { return (PoEPort)DomainObject; }
        }

        public string PortNumber
        {
            get
            {
                // An emergency port shows its number followed by the localized Emergency word in
                // parentheses; other ports show only the number.
                return PoEPort.IsEmergency ?
                    $"{PoEPort.Number} ({ProjectModelView.GetI18NString(I18NStringKey.Emergency)})"
                    : PoEPort.Number.ToString();
            }
        }

        public string DisplayName
        {
            get
            {
                return PoEPort.DisplayName;
            }
        }

        public bool IsEmergency
        {
            get { return PoEPort.IsEmergency; }
        }

        public bool IsConnectedToBuildingNetwork
        {
            get { return PoEPort.IsConnectedToBuildingNetwork; }
            set
            {
                PoEPort.IsConnectedToBuildingNetwork = value;
            }
        }

        public bool IsReserved
        {
            get { return PoEPort.IsReserved; }
        }

        public bool HasIncomingConnection
        {
            get { return PoEPort.HasIncomingConnection; }
        }

        public PoEPortModelView PoEPortAssignedTo
        {
            get
            {
                // Resolved on first read. The cached field is reset only in
                // DomainObject_PropertyChanged, when the domain value becomes null.
                if (poEPortAssignedTo == null && PoEPort.PoEPortAssignedTo != null)
                {
                    poEPortAssignedTo = ModelViewCache.GetModelView<PoEPortModelView>(PoEPort.PoEPortAssignedTo);
                }
                return poEPortAssignedTo;
            }
        }

        public IPoEPortConnectable PoEPortConnectable
        {
            get { return PoEPort; }
        }

        public bool CanConnectToPoEPort
        {
            get { return PoEPort.AllowMoreConnectable; }
        }

        public IPoEPortConnectableModelView AssignedPoEPortConnectable
        {
            get
            {
                if (assignedPoEPortConnectable == null && PoEPort.AssignedPoEPortConnectable != null)
                {
                    // Type tests pick the view class: processor first, then control station
                    // device. Any other connectable is looked up as a port view.
                    if (PoEPort.AssignedPoEPortConnectable is Processor)
                    {
                        assignedPoEPortConnectable = ModelViewCache.GetModelView<ProcessorModelView>(PoEPort.AssignedPoEPortConnectable);
                    }
                    else if (PoEPort.AssignedPoEPortConnectable is ControlStationDevice)
                    {
                        assignedPoEPortConnectable = ModelViewCache.GetModelView<ControlStationDeviceModelView>(PoEPort.AssignedPoEPortConnectable);
                    }
                    else
                    {
                        assignedPoEPortConnectable = ModelViewCache.GetModelView<PoEPortModelView>(PoEPort.AssignedPoEPortConnectable);
                    }
                }
                return assignedPoEPortConnectable;
            }
        }

        public DeviceGroupModelViewBase ParentDeviceModelView
        {
            get { return parentEnclosureModelView; }
        }

        #endregion properties

        #region initialize

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            // This port's parent is the switch view, and the switch's parent is taken as the
            // enclosure. Any other grandparent type leaves the field null.
            parentEnclosureModelView = ParentModelView.ParentModelView as EnclosureModelView;
        }

        #endregion initialize

        #region nonPropertiesMethods

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notifications for this view are raised before the base handler runs.
            switch (e.PropertyName)
            {
                case "PoEPortAssignedTo":
                    // Only a cleared assignment resets the cache and refreshes the enclosure's
                    // port lists. A new assignment just raises PoEPortAssignedTo.
                    if (PoEPort.PoEPortAssignedTo == null)
                    {
                        poEPortAssignedTo = null;
                        UpdateParentAvailablePoEPorts();
                    }
                    OnPropertyChanged("PoEPortAssignedTo");
                    break;
                case "AssignedPoEPortConnectable":
                    if (PoEPort.AssignedPoEPortConnectable == null)
                    {
                        assignedPoEPortConnectable = null;
                    }
                    // Unlike the port assignment, the enclosure's port lists are refreshed on
                    // every change of the connectable, whether it is set or cleared.
                    UpdateParentAvailablePoEPorts();
                    OnPropertyChanged("AssignedPoEPortConnectable");
                    break;
                case "AllowMoreConnectable":
                    OnPropertyChanged("CanConnectToPoEPort");
                    break;
                case "HasIncomingConnection":
                case "IsConnectedToBuildingNetwork":
                    OnPropertyChanged(e.PropertyName);
                    break;
            }
            
            base.DomainObject_PropertyChanged(sender, e);
        }

        private void UpdateParentAvailablePoEPorts()
        {
            // Skipped when the enclosure view is deleted. Otherwise the change is raised for both
            // available-port lists.
            if (!ParentDeviceModelView.IsDeleted)
            {
                ParentDeviceModelView.OnPropertyChanged("AvailablePoEPorts");
                ParentDeviceModelView.OnPropertyChanged("AvailablePoEPortsForBuildingNetwork");
            }
        }

        /// <summary>
        /// Both calls pass the connectable's domain object to the port, which performs the actual
        /// change and reports it back through DomainObject_PropertyChanged.
        /// </summary>
        public void UnassignPoEPortConnectable(IPoEPortConnectableModelView poEPortConnectable)
        {
            PoEPort.UnassignPoEPortConnectable(poEPortConnectable.PoEPortConnectable);
        }

        public void AssignPoEPortConnectable(IPoEPortConnectableModelView poEPortConnectable)
        {
            PoEPort.AssignPoEPortConnectable(poEPortConnectable.PoEPortConnectable);
        }

        #endregion
    }
}
