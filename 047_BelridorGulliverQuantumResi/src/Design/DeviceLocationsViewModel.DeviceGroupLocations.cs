/*
 * Keeps the device-locations screen in step with the selected area and the shared clipboard.
 * Changing the selected area rebuilds the visible list of stations and sensors: the first entry is
 * added and selected at once, and the rest are queued at background priority through
 * AddDeviceGroupLocation, which drops duplicates and entries that no longer belong to the area.
 * Paste and engraving commands read the single clipboard instance; an engraving copy is stored
 * under its own context so that paste checks can tell it apart from an ordinary copy. Other
 * handlers swap fan-coil controllers, clear switch-leg assignments for the selected zone, and warn
 * when a climate zone's controller is not reachable through a processor.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;


using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Routes a paste by the runtime type of the clipboard object: whole stations or sensors go
        /// to the location paste, and a single station device goes to the device paste. Any other
        /// clipboard content is ignored, and the event args are not read.
        /// </summary>
        private void PasteDeviceOrDeviceLocation(UICommunicationEventArgs eventArgs)
        {
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationModelView
                || Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorBaseModelView)
            {
                PasteDeviceLocation(Singleton<Clipboard>.Instance.CurrentClipboardObject);
            }
            else if (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView)
            {
                PasteDevice(Singleton<Clipboard>.Instance.CurrentClipboardObject);
            }
        }

        

        /// <summary>
        /// Opens the paste-special popup only when the clipboard holds one of the three pastable
        /// model-view types. The same clipboard object is handed over whether it is a whole
        /// location or a single device.
        /// </summary>
        private void ShowPasteSpecialPopup(UICommunicationEventArgs eventArgs)
        {
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationModelView
                || Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorBaseModelView
                || Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView)
            {
                ShowPasteSpecialDeviceLocationPopup(Singleton<Clipboard>.Instance.CurrentClipboardObject);
            }
        }

        /// <summary>
        /// Clears the pending assignment only when the cancelled device is the one waiting. A
        /// cancellation for any other device leaves the current pending device in place.
        /// </summary>
        private void OnControlStationDeviceCancellation(ControlStationDeviceModelView device)
        {
            if (this.ControlStationDeviceToBeAssigned == device)
            {
                this.ControlStationDeviceToBeAssigned = null;
            }
        }

        /// <summary>
        /// Sets the expanded flag of every sensor and control station in the selected area to the
        /// same value. The flag is indexed by this view's UI context, so other contexts keep their
        /// own expansion state. Nothing changes while the visible list is empty.
        /// </summary>
        private void ToggleExpandCollapseState(bool newState)
        {
            if (this.DeviceGroupLocations.Count == 0)
            {
                return;
            }
            foreach (var sensorModelView in this.SelectedArea.SensorModelViewCollection)
            {
                sensorModelView.IsExpanded[this.UIContext] = newState;
            }
            foreach (var controlStationModelView in this.SelectedArea.ControlStationModelViewCollection)
            {
                controlStationModelView.IsExpanded[this.UIContext] = newState;
            }
        }

        /// <summary>
        /// The command parameter is not used.
        /// </summary>
        private void RefreshTargetAssignmentType(object parameter)
        {
            this.UpdateTargetAssignmentType();
        }

        /// <summary>
        /// Tells whether a cut sensor, or any child of a cut sensor group, is already among the
        /// ballast sensors assigned on the link of the selected station's current accessor. The
        /// selected device must be a control station whose selected accessor is a
        /// BallastInputAccessor, because the direct cast throws otherwise. Cut objects of any other
        /// type give false.
        /// </summary>
        private bool CheckIfBallastSensorAlreadyAssignedToLink(IContextAware cutObject)
        {
            var csmv = SelectedDeviceModelView as ControlStationModelView;
            var ballastInputAccessor = (BallastInputAccessor)csmv.SelectedAccessor;
            var assignedSensorsOnLink = ballastInputAccessor.AssociatedLink.GetAssignedSensorsOnLink(SensorTypes.Ballast);
            var isBallastAlreadyAssignedInLink = false;

            if (cutObject is SensorModelView)
            {
                isBallastAlreadyAssignedInLink = assignedSensorsOnLink.Contains((SensorModelView)cutObject);
            }
            else if (cutObject is SensorGroupModelView)
            {
                isBallastAlreadyAssignedInLink = ((SensorGroupModelView)cutObject).ChildSensors.Any(sensor => assignedSensorsOnLink.Contains(sensor));
            }

            return isBallastAlreadyAssignedInLink;
        }

        private void UnassignAllSwitchLegAssignedForZone()
        {
            // Each leg is released through whichever side holds it. A leg on a link is unassigned
            // by the leg itself; otherwise its controller drops it. Legs with neither kind of
            // assignment are skipped.
            var assignedSwitchLegs = this.SelectedZone.GetAssignedSwitchLegModelViews();

            foreach (var assignedSwitchLeg in assignedSwitchLegs)
            {
                if (assignedSwitchLeg.IsAssignedToLink)
                {
                    assignedSwitchLeg.UnassignFromLink();
                }
                else if (assignedSwitchLeg.SwitchLegControllerAssignedTo != null)
                {
                    assignedSwitchLeg.SwitchLegControllerAssignedTo.UnassignSwitchLeg();
                }
            }

        }

        

        /// <summary>
        /// Republishes a thermostat control type change as an input power supply change for this UI
        /// context. Listeners of that event type then receive it, and the parameter is not used.
        /// </summary>
        private void OnThermostatControlTypeChanged(object parameter)
        {
            var eventInfo = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.InputPowerSupplyChanged);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventInfo);
        }

        /// <summary>
        /// Values that are not a FanCoilUnitControllerType are ignored. The controller is replaced
        /// only when the selected device's current controller has a different type, so choosing the
        /// type that is already selected does nothing. First throws if no available controller has
        /// the requested type.
        /// </summary>
        private void OnFanCoilUnitControllerChanged(object newValue)
        {
            if (newValue is FanCoilUnitControllerType newFanCoilUnitControllerType)
            {
                //Check if selectedCSDModelView is not null and not deleted and FCU for selectedModelView is not same as new FCU, then update selectedFCU
                if (SelectedCSDModelView != null && !SelectedCSDModelView.IsDeleted && SelectedCSDModelView.SelectedFanCoilUnitController != null
                    && SelectedCSDModelView.SelectedFanCoilUnitController.FanCoilUnitControllerInfo.FanCoilUnitControllerType != newFanCoilUnitControllerType)
                {
                    var fanCoilUnitController = SelectedCSDModelView.AvailableFanCoilUnitControllers.First(f => (f.FanCoilUnitControllerInfo.FanCoilUnitControllerType == newFanCoilUnitControllerType));
                    SelectedCSDModelView.SelectedFanCoilUnitController = fanCoilUnitController;
                }
            }
        }

        /// <summary>
        /// Copy is enabled whenever a station device is selected. The parameter is not used.
        /// </summary>
        private bool CanExecuteCopyEngravingData(object parameter)
        {
            // UPE-15011 : Don't check for button count.
            if (this.SelectedCSDModelView != null)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// Paste is enabled only when four things hold. The clipboard must hold a station device
        /// placed there under the copy-engraving context, so a device copied for an ordinary paste
        /// does not count. A station device must be selected, and it must support button or
        /// faceplate engraving. Finally, the selected device must accept the clipped one through
        /// CanPasteEngraving.
        /// </summary>
        private bool CanExecutePasteEngravingData(object parameter)
        {
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView && Singleton<Clipboard>.Instance.CurrentUIContext == QuantumResiUIContext.CopyEngraving && SelectedCSDModelView != null)
            {
                if (this.SelectedCSDModelView.IsButtonEngravingSupported || this.SelectedCSDModelView.IsFaceplateEngravingSupported)
                {
                    ControlStationDeviceModelView clippedCSDModelView = (ControlStationDeviceModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;
                    if (SelectedCSDModelView.CanPasteEngraving(clippedCSDModelView))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tags the copy with the CopyEngraving context, which CanExecutePasteEngravingData
        /// requires. A null parameter or one that is not a station device leaves the clipboard
        /// unchanged.
        /// </summary>
        private void CopyEngravingData(object parameter)
        {
            if (parameter != null && parameter is ControlStationDeviceModelView)
            {
                Singleton<Clipboard>.Instance.SetData(parameter, QuantumResiUIContext.CopyEngraving);

            }
        }

        private void PasteEngravingData(object parameter)
        {
            // The target is the command parameter when it is a station device; otherwise it falls
            // back to the selected device.
            ControlStationDeviceModelView destinationCSDModelView = parameter as ControlStationDeviceModelView;
            if (destinationCSDModelView == null)
            {
                destinationCSDModelView = SelectedCSDModelView;
            }
            if (destinationCSDModelView != null)
            {
                // Casts the clipboard content directly, so this relies on the clipboard holding a
                // station device, as the can-execute check requires.
                ControlStationDeviceModelView sourceCSDModelView = (ControlStationDeviceModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;
                destinationCSDModelView.PasteEngraving(sourceCSDModelView);
            }
        }

        /// <summary>
        /// Runs directly for the first entry of an area and as a queued background operation for
        /// each later entry. Items already listed, or not belonging to the currently selected area,
        /// are skipped. A queued insert that runs after the area has changed is therefore
        /// discarded, because its item points at the old area.
        /// </summary>
        protected override void AddDeviceGroupLocation(int index, DomainObjectModelViewBase item)
        {
            if (!DeviceGroupLocations.Contains(item))
            {
                if (((item is ControlStationModelView) && (item as ControlStationModelView).AreaModelView == selectedArea) ||
                    (item is SensorModelView && (item as SensorModelView).ParentModelView == selectedArea) ||
                    (item is SensorGroupModelView && (item as SensorGroupModelView).ParentModelView == selectedArea))
                {
                    // Valid indexes run from 0 to Count inclusive; a list of 3 entries accepts 0
                    // through 3. An out-of-range index is only logged, and the accessor and
                    // listener setup below still runs. Because the queued inserts arrive in order
                    // with fixed indexes, one skipped item shifts Count, and every later index can
                    // then fall outside this range.
                    if (index > -1 && index <= DeviceGroupLocations.Count)
                    {
                        DeviceGroupLocations.Insert(index, item);
                    }
                    else
                    {
                        Log.LogInformation("Index {Index} was out of range for Control station device, Id: {DeviceId}, Name: {DeviceName}.", index, item.Id, item.Name);
                    }

                    if (item is ControlStationModelView)
                    {
                        var controlStation = item as ControlStationModelView;

                        // Defaults the station to its first accessor, or to null when it has none.
                        controlStation.SelectedAccessor = (item as ControlStationModelView).Accessors.FirstOrDefault();

                        UpdateVisibleColumnsDictionary(controlStation);
                    }
                    if (item is SensorModelView || item is SensorGroupModelView)
                    {
                        // Removing the handler before adding it keeps a re-added item from
                        // receiving duplicate property-change calls.
                        RemovePropertyChangeListener(item as INotifyPropertyChanged, SelectedSensor_PropertyChanged);
                        AddPropertyChangeListener(item as INotifyPropertyChanged, SelectedSensor_PropertyChanged);
                    }
                }
            }
        }
        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }
            set
            {
                if (selectedArea != value)
                {
                    // Detaches from the old area's collection and drops its pending queued inserts
                    // before the area is switched.
                    if (selectedArea != null && selectedArea.ControlStationSensorModelViewCollection != null)
                    {
                        RemoveCollectionChangeListener(selectedArea.ControlStationSensorModelViewCollection, DeviceGroupLocations_CollectionChanged);
                        ClearDispatcherOperations();
                    }

                    selectedArea = value;

                    RaisePropertyChangedEvent("SelectedArea");
                    // The list is cleared even when the new area is null, so no stale entries
                    // remain.
                    DeviceGroupLocations.Clear();
                    if (selectedArea != null && selectedArea.ControlStationSensorModelViewCollection != null)
                    {
                        int cnt = 0;
                        DomainObjectModelViewBase modelViewBase = null;
                        // The first entry is inserted and selected immediately, so the page has a
                        // selection right away. An empty area leaves nothing selected.
                        if (selectedArea.ControlStationSensorModelViewCollection.Count > 0)
                        {
                            modelViewBase = selectedArea.ControlStationSensorModelViewCollection[cnt];

                            AddDeviceGroupLocation(cnt, modelViewBase);
                            cnt++;
                            SelectedDeviceModelView = modelViewBase;
                        }
                        else
                        {
                            SelectedDeviceModelView = null;
                        }

                        // The remaining entries are queued at Background priority, each with its
                        // own index, so a large area fills in without holding up the UI thread.
                        // For an area of 5 entries, entry 0 is added here and entries 1 to 4 are
                        // queued with indexes 1 to 4.
                        for (int i = cnt; i < selectedArea.ControlStationSensorModelViewCollection.Count; i++)
                        {
                            modelViewBase = selectedArea.ControlStationSensorModelViewCollection[i];
                            EnqueDispatcherOperation(new DeviceGroupLocationOperation<DomainObjectModelViewBase>(this.AddDeviceGroupLocation), DispatcherPriority.Background, i, modelViewBase);
                        }
                        // The change listener is attached after the inserts are queued, so later
                        // edits to the area's collection are followed.
                        AddCollectionChangeListener(selectedArea.ControlStationSensorModelViewCollection, DeviceGroupLocations_CollectionChanged);
                        
                    }
                    else
                    {
                        SelectedDeviceModelView = null;
                    }

                    // The three paste commands are re-queried after every area change.
                    RaiseCanExecuteChanged(PasteDeviceOrEngravingCommand);
                    RaiseCanExecuteChanged(PasteDeviceLocationOrEngravingCommand);
                    RaiseCanExecuteChanged(ShowPasteSpecialDeviceLocationPopupCommand);
                }
            }
        }
        

        public ZoneModelView SelectedZone
        {
            get
            {
                return selectedZone;
            }
            private set
            {
                selectedZone = value;
                RaisePropertyChangedEvent("SelectedZone");

            }
        }



        public ShadeGroupModelView SelectedShadeGroupModelView
        {
            get
            {
                return selectedShadeGroupModelView;
            }
            private set
            {
                selectedShadeGroupModelView = value;
                RaisePropertyChangedEvent("SelectedShadeGroupModelView");

            }

        }
        public SensorModelView SelectedSensor
        {
            get
            {
                return selectedSensor;
            }
            private set
            {
                selectedSensor = value;
                RaisePropertyChangedEvent("SelectedSensor");

                // Default to the sensor display on context switch
                // Device page navigation needs this to set the by default sensor display
                SelectedButtonGroup = null;
            }
        }

        /// <summary>
        /// This is the Command for AssignMoveLoadsCommand
        /// </summary>
        public ICommand AssignMoveLoadsCommand
        {
            get;
            private set;
        }

        private void AssignMoveLoads(object args)
        {
            // Marks the move-loads popup as open, then closes the remote-load assignment dialog
            // and the assignment popup before opening the move-loads view as a modeless dialog.
            IsAssignMoveLoadsPopupClosed = false;
            CloseDialog(ViewNames.AssignRemoteMaestroLoadView);
            ClosePopupView(ViewNames.AssignmentView);
            var handle = PrepareDialog(ViewNames.AssignMoveLoadView);
            ShowViewAsModelessDialog(handle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SMID_Grafik_Eye_Assign_Move_Loads_DialogTitle));

        }

        protected virtual void AssignZone(object parameter)
        {
            // The default assignment is unfiltered; subclasses can override this.
            AssignZone(parameter, AssignmentType.UnFilteredAssignment);
        }

        private void ShowWarningIfHvacZoneNotAssignedOnProcessor(HVACZoneModelView zone)
        {
            // Zones without an assigned controller never trigger the warning.
            if (zone.AssignedController != null)
            {
                bool isZoneAssignedToLink = false;
                // The controller counts as reachable when it is assigned to a link.
                DeviceModelViewBase assignedController = zone.AssignedController as DeviceModelViewBase;

                if(assignedController != null)
                {
                    isZoneAssignedToLink = assignedController.IsAssignedToLink;
                }

                // Warn the user if the zone is not assigned on a processor when it must be.
                if ( !isZoneAssignedToLink && assignedController != null && assignedController.IsAssignableOnEthernet)
                {
                    // A controller that is not on a link but is assignable on Ethernet can still
                    // count, when it is a third-party device that is a LEAP-supported model or
                    // already has a processor assigned. For example, an Ethernet-assignable
                    // third-party controller with ProcessorAssignedTo set raises no warning, while
                    // the same controller with neither condition raises one.
                    ThirdPartyDeviceModelView mv = assignedController as ThirdPartyDeviceModelView;

                    if (mv != null)
                    {
                        isZoneAssignedToLink = (mv.IsLeapSupportedModel || mv.ProcessorAssignedTo != null);
                    }
                }

                if ( !isZoneAssignedToLink)
                {
                    MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetString(I18NStringKey.SMID_Message_When_Assigning_HVAC_Zone));
                }
            }
        }
    }
}
