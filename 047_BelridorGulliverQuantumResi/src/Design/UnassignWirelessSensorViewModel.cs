/*
 * Shows the devices and sensor connections a wireless sensor or sensor group is assigned to, lets
 * the user tick rows, and unassigns the ticked ones. A UI communication event delivers the sensor.
 * OnSensorSelected stores it and builds a fresh list of unticked rows. The toggle command flips a
 * row's flag and re-checks whether the unassign command can run. The unassign command applies each
 * ticked row and then closes the popup, which drops the list and clears the sensor, so the next
 * event starts from an empty state.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public class UnassignWirelessSensorViewModel : ProcessorSystemAwareViewModelBase
    {
        /// <summary>
        /// Set only from the selection event and reset to null when the popup closes; every list
        /// and unassign step reads it.
        /// </summary>
        private SensorBaseModelView selectedSensor;

        /// <summary>
        /// One row per assignment: the key is a DeviceSensorAssociationModelView or
        /// SensorSensorConnectionAssociationModelView, and the bool is the user's tick. It is null
        /// while no popup is open, which CanExecuteUnAssignSensor allows for.
        /// </summary>
        private ObservableCollection<BelridorKeyValuePair<DomainObjectModelViewBase, bool>> selectedDevicesList;

        private void OnSensorSelected(UICommunicationEventArgs uiEventArgs)
        {
            // The subscription filter has already checked that Data is a SensorBaseModelView, so
            // this cast does not produce null when reached through that event.
            SelectedSensor = uiEventArgs.Data as SensorBaseModelView;
            InitializeSelectedDevicesCollection();
        }

        private void ClosePopup()
        {
            // The list is cleared and dropped before the view closes, and the property change lets
            // bindings release it. Raising CanExecuteChanged afterwards makes the unassign command
            // report false while no list exists.
            if (SelectedDevicesList != null)
            {
                SelectedDevicesList.Clear();
                selectedDevicesList = null;
                RaisePropertyChangedEvent("SelectedDevicesList");
            }
            (UnAssignSelectedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
            base.ClosePopupView("UnassignWirelessSensorView");

            // The sensor is cleared last, after the view has closed, so nothing bound to the list
            // reads a null sensor while the list is still shown.
            SelectedSensor = null;
        }


        /// <summary>
        /// Replaces the backing field rather than the property, so one change notification at the
        /// end publishes the finished list.
        /// </summary>
        private void InitializeSelectedDevicesCollection()
        {
            selectedDevicesList = new ObservableCollection<BelridorKeyValuePair<DomainObjectModelViewBase, bool>>();

            // For wired/Wireless sensors selected from PEGA Enclosure area
            foreach (DeviceSensorAssociationModelView deviceSensorAssociation in SelectedSensor.DeviceSensorAssociationModelView)
            {
                bool okToAdd = true;
                // For SpaceTrackerMicropro sensors, an association is skipped if its grandparent
                // is a Quantum enclosure that already has a row whose key's grandparent is that
                // same enclosure. For example, three associations under one Quantum enclosure
                // produce a single row.
                if (SelectedSensor.SensorTypes == InfoObjects.ModelInfo.SensorTypes.SpaceTrackerMicropro)
                {
                    EnclosureModelView enclosureModelView = deviceSensorAssociation.ParentModelView.ParentModelView as EnclosureModelView;
                    if (enclosureModelView != null)
                    {
                        if (enclosureModelView.EnclosureType == InfoObjects.ModelInfo.EnclosureType.Quantum)
                        {
                            if (selectedDevicesList.Any(deviceList => deviceList.Key.ParentModelView.ParentModelView == enclosureModelView))
                            {
                                okToAdd = false;
                            }
                        }
                    }
                }
                if (okToAdd)
                {
                    selectedDevicesList.Add(new BelridorKeyValuePair<DomainObjectModelViewBase, bool>(deviceSensorAssociation, false));
                }
            }

            // For wireless sensors, additinal logic for selected from Sensor area
            if (SelectedSensor.SensorTypes.IsWireless() && SelectedSensor.SensorSensorConnectionAssociationCollection.Where(sc => (!sc.AssociatedSensorConnection.ParentModelView.Equals(SelectedSensor.ParentModelView))).Count() > 0)
            {
                // Adds only connection associations whose sensor connection sits under a different
                // parent than the sensor itself. The same one-row-per-Quantum-enclosure rule
                // applies, here taking the enclosure as the connection's direct parent.
                foreach (SensorSensorConnectionAssociationModelView svAssociation in SelectedSensor.SensorSensorConnectionAssociationCollection.Where(sc => (!sc.AssociatedSensorConnection.ParentModelView.Equals(SelectedSensor.ParentModelView))))
                {
                    bool okToAdd = true;
                    if (SelectedSensor.SensorTypes == InfoObjects.ModelInfo.SensorTypes.SpaceTrackerMicropro)
                    {
                        EnclosureModelView enclosureModelView = svAssociation.AssociatedSensorConnection.ParentModelView as EnclosureModelView;
                        if (enclosureModelView != null)
                        {
                            if (enclosureModelView.EnclosureType == InfoObjects.ModelInfo.EnclosureType.Quantum)
                            {
                                if (selectedDevicesList.Any(deviceList => deviceList.Key.ParentModelView.ParentModelView == enclosureModelView))
                                {
                                    okToAdd = false;
                                }
                            }
                        }
                    }
                    if (okToAdd)
                    {
                        selectedDevicesList.Add(new BelridorKeyValuePair<DomainObjectModelViewBase, bool>(svAssociation, false));
                    }
                }
            }
            RaisePropertyChangedEvent("SelectedDevicesList");
        }



        public SensorBaseModelView SelectedSensor
        {
            get => selectedSensor;
            private set
            {
                selectedSensor = value;
                RaisePropertyChangedEvent("SelectedSensor");
            }
        }

        public ObservableCollection<BelridorKeyValuePair<DomainObjectModelViewBase, bool>> SelectedDevicesList => selectedDevicesList;


        #region IViewModel Members

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Handles only UnAssignSensorOnMultipleDevices messages from the AssignMoveLoadPopUp
            // context that carry a sensor model view.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSensorSelected, QuantumResiUICommunicationType.UnAssignSensorOnMultipleDevices, args => (args.UIContext == QuantumResiUIContext.AssignMoveLoadPopUp && args.Data is SensorBaseModelView));
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Unassign is gated by CanExecuteUnAssignSensor, which must be re-raised whenever
            // ticks change or the list is dropped.
            UnAssignSelectedCommand = new DelegateCommand<object>(UnAssignSelected, CanExecuteUnAssignSensor);
            UpdateSelectedDevicesListCommand = new DelegateCommand<object>(UpdateSelectedDevicesList);
            CloseUnAssignPopupCommand = new DelegateCommand<object>(CloseUnAssignSensorsPopup);
        }
        #endregion

        public ICommand CloseUnAssignPopupCommand { get; private set; }

        private void CloseUnAssignSensorsPopup(object parameter)
        {
            ClosePopup();
        }

        public ICommand UnAssignSelectedCommand { get; private set; }

        private void UnAssignSelected(object parameter)
        {
            // Only ticked rows are processed. Each key is either a device association or a
            // sensor-connection association.
            foreach (DomainObjectModelViewBase domainObjectModelView in from p in SelectedDevicesList where p.Value select p.Key)
            {
                // For a single sensor, a row that is not a device association is assumed to be a
                // sensor-connection association and is cast directly.
                if (SelectedSensor is SensorModelView)
                {
                    if (domainObjectModelView is DeviceSensorAssociationModelView)
                    {
                        (SelectedSensor as SensorModelView).UnassignDeviceSensorAssociation((DeviceSensorAssociationModelView)domainObjectModelView);
                    }
                    // For wireless sensors, with additinal logic for selected from Sensor area
                    else
                    {
                        ((SensorSensorConnectionAssociationModelView)domainObjectModelView).AssociatedSensorConnection.UnassignSensor((SensorModelView)SelectedSensor);
                    }
                }
                else if (SelectedSensor is SensorGroupModelView)
                {
                    // For a group, the row identifies a processor by the parent of its processor
                    // ancestor. For each child sensor, the first association under that same
                    // processor parent is removed. One ticked row therefore unassigns every child
                    // sensor from that processor.
                    var groupAssignedProcessorModelView = domainObjectModelView.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Processor).ParentModelView;
                    foreach (SensorModelView sensorModelView in (SelectedSensor as SensorGroupModelView).ChildSensors)
                    {
                        if (domainObjectModelView is DeviceSensorAssociationModelView)
                        {
                            sensorModelView.UnassignDeviceSensorAssociation(sensorModelView.DeviceSensorAssociationModelViewCollection.Where(currentDeviceSensorAssociation =>
                                                                            currentDeviceSensorAssociation.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Processor).ParentModelView == groupAssignedProcessorModelView).FirstOrDefault());
                        }
                        if (domainObjectModelView is SensorSensorConnectionAssociationModelView)
                        {
                            sensorModelView.SensorSensorConnectionAssociationCollection.Where(sc => sc.AssociatedSensorConnection.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Processor).ParentModelView == groupAssignedProcessorModelView).FirstOrDefault()
                                                                                      .AssociatedSensorConnection.UnassignSensor(sensorModelView);
                        }
                    }
                }

                // If the clipboard holds the association that was just unassigned, it is cleared
                // so a stale association cannot be pasted.
                if ((CoreInfrastructure.Singleton<Clipboard>.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView) && domainObjectModelView.Equals(CoreInfrastructure.Singleton<Clipboard>.Instance.CurrentClipboardObject as DeviceSensorAssociationModelView))
                {
                    CoreInfrastructure.Singleton<Clipboard>.Instance.ClearClipboard();
                }
                else if ((CoreInfrastructure.Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorSensorConnectionAssociationModelView) && domainObjectModelView.Equals(CoreInfrastructure.Singleton<Clipboard>.Instance.CurrentClipboardObject as SensorSensorConnectionAssociationModelView))
                {
                    CoreInfrastructure.Singleton<Clipboard>.Instance.ClearClipboard();
                }
            }
            // Closing runs even when no rows were ticked, and it resets the sensor and list.
            ClosePopup();
        }
        private bool CanExecuteUnAssignSensor(object sender)
        {
            bool canExecute = false;
            if(SelectedDevicesList != null)
            {
                // True only when a list exists and at least one row is ticked.
                if(SelectedDevicesList.Where(p => p.Value).Count() > 0)
                {
                    canExecute = true;
                }
            }
            return canExecute;
        }

        public ICommand UpdateSelectedDevicesListCommand { get; private set; }

        private void UpdateSelectedDevicesList(object parameter)
        {
            // The command parameter is the row bound in the view. Toggling its flag marks it for
            // unassignment, and the unassign command's enabled state is then refreshed.
            BelridorKeyValuePair<DomainObjectModelViewBase, bool> selectedDevice = (BelridorKeyValuePair<DomainObjectModelViewBase, bool>)parameter;
            selectedDevice.Value = !selectedDevice.Value;
            (UnAssignSelectedCommand as DelegateCommand<object>).RaiseCanExecuteChanged();

        }

    }

}
