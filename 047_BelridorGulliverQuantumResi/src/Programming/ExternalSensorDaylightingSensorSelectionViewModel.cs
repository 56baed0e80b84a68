/*
 * Drives a daylighting-sensor selection screen: the chosen area yields its daylight sensors, one
 * is the primary selection, and at most one other sensor is its secondary pairing. Changes cascade
 * through the property setters: setting the area selects its first daylight sensor, and setting
 * the primary publishes deselect/select events and works out the secondary from the primary's
 * regions. Setting the secondary attaches listeners so a deleted sensor, deleted region or cleared
 * Sensor2 drops the pairing. Next/Previous commands walk the area's sensor list, and their
 * CanExecute is re-raised after every area or sensor change. The area id is saved to the view
 * state when the view, action or Program tab changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ExternalSensorDaylightingSensorSelectionViewModel : ViewModelBase
    {
        #region Variables

        private AreaModelView selectedArea;

        /// <summary>
        /// Backing field for SelectedDaylightingSensorModelView, the primary sensor.
        /// </summary>
        private SensorModelView selectedDeviceModelView;
        private SensorModelView selectedSecondaryDaylightingSensor;

        private bool showHide;
        /// <summary>
        /// Within this class this flag is only ever reset to false, on each primary change and when
        /// the pairing is removed; true can only come through the public setter.
        /// </summary>
        private bool averageWithAnotherSensor;

        /// <summary>
        /// Payloads that are not SensorModelView, including null, leave the current primary
        /// unchanged.
        /// </summary>
        private void PrimarySensorChanged(DomainObjectModelViewBase modelView)
        {
            var sensor = modelView as SensorModelView;
            if (sensor != null)
            {
                SelectedDaylightingSensorModelView = sensor;
            }
        }

        /// <summary>
        /// Pairing is accepted only if there is a primary and the candidate is a different sensor.
        /// The candidate is assigned to every region whose Sensor1 is the primary.
        /// SelectedSecondaryDaylightingSensor is set only after the whole loop runs without a
        /// PreValidationException.
        /// </summary>
        protected void SelectedSecondaryItemChanged(DomainObjectModelViewBase modelView)
        {
            var secondarySensor = modelView as SensorModelView;
            if (secondarySensor != null && !secondarySensor.Equals(SelectedDaylightingSensorModelView) && SelectedDaylightingSensorModelView != null)
            {
                var currentRegions = SelectedDaylightingSensorModelView.AssignedDaylightingRegionsModelViewCollection.Where(region => region.Sensor1.Equals(SelectedDaylightingSensorModelView));

                try
                {
                    foreach (var region in currentRegions)
                    {
                        region.AssignSensor(secondarySensor);
                    }

                    SelectedSecondaryDaylightingSensor = secondarySensor;
                }
                catch (PreValidationException ex)
                {
                    // A rejected assignment is reported to the user and leaves the secondary
                    // property as it was.
                    this.MessageDialogService.ShowError(ex.Message);
                }

            }
        }

        /// <summary>
        /// Undoes the pairing on every region whose Sensor1 is the primary, then clears the
        /// secondary, which detaches its listeners, and resets both UI flags. The parameter is
        /// unused and is there only for the command signature.
        /// </summary>
        protected void RemoveSecondarySensor(object parameter)
        {
            if (SelectedDaylightingSensorModelView != null)
            {
                var selectedRegions = SelectedDaylightingSensorModelView.AssignedDaylightingRegionsModelViewCollection.Where(region => region.Sensor1.Equals(SelectedDaylightingSensorModelView));
                // The local keeps the same sensor going to every region, even if
                // SelectedSecondaryDaylightingSensor changes during the loop, for example through
                // region_PropertyChanged.
                var secondarySensor = SelectedSecondaryDaylightingSensor;

                foreach (var region in selectedRegions)
                {
                    region.UnassignSensor(secondarySensor);
                }

                SelectedSecondaryDaylightingSensor = null;
                AverageWithAnotherSensor = false;
                ShowHide = false;

            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Routes by context: an area picked in the daylighting area tree changes the area, and any
        /// selection in the ProgramDaylighting context goes to the sensor handler. Other contexts
        /// are ignored.
        /// </summary>
        private void OnObjectSelected(UIEventArgs args)
        {
            if (args.UIContext == QuantumResiUIContext.ProgramDaylightingAreaTree && args.Data is AreaModelView)
            {
                OnSelectedAreaChanged(args);
            }
            else if (args.UIContext == QuantumResiUIContext.ProgramDaylighting)
            {
                this.OnSelectSensorModelView(args);
            }
        }

        private void OnSelectedAreaChanged(UIEventArgs args)
        {
            SelectedArea = args.Data as AreaModelView;

        }

        /// <summary>
        /// Reselects the area's first sensor when the daylighting action becomes active, and raises
        /// the property change explicitly because the setter raises it only when the sensor
        /// actually changes.
        /// </summary>
        private void OnProgramActionChanged(UIEventArgs<ProgramAction> args)
        {
            RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
            SelectFirstDaylightSensorInTheArea();
            this.RaisePropertyChangedEvent("SelectedDaylightingSensorModelView");
        }

        /// <summary>
        /// Runs after a daylight sensor is assigned or unassigned. It only re-raises notifications,
        /// so the current primary stays selected.
        /// </summary>
        private void RefreshProgrammingView(UICommunicationEventArgs args)
        {
            this.RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
            this.RaisePropertyChangedEvent("SelectedArea");
            this.RaisePropertyChangedEvent("AreasCollectionView");
        }
        #endregion

        #region Commands

        /// <summary>
        /// IndexOf gives -1 when there is no primary or it is not in this area, so the first sensor
        /// (index 0) is chosen. With three sensors and the primary at index 2, 3 &gt; 3 fails and
        /// the selection stays put.
        /// </summary>
        protected void SelectNextDevice(object parameter)
        {
            if (SelectedArea != null)
            {
                var list = GetDaylightSensorsForArea(SelectedArea);

                int current = list.IndexOf(SelectedDaylightingSensorModelView);

                if (list.Count > current + 1)
                {
                    SelectedDaylightingSensorModelView = list[current + 1];
                }
            }
        }

        /// <summary>
        /// An index of -1 or 0 fails the check, so there is no step back from the first sensor or
        /// from no sensor.
        /// </summary>
        protected void SelectPreviousDevice(object parameter)
        {
            if (SelectedArea != null)
            {
                var list = GetDaylightSensorsForArea(SelectedArea);

                int current = list.IndexOf(SelectedDaylightingSensorModelView);

                if (current > 0)
                {
                    SelectedDaylightingSensorModelView = list[current - 1];
                }
            }
        }

        /// <summary>
        /// Uses the same test as SelectNextDevice, so the button is enabled exactly when a step
        /// would happen. An empty list gives -1 and 0 &gt; 0, which is false.
        /// </summary>
        protected bool CanSelectNextDevice(object sender)
        {
            if (SelectedArea != null)
            {
                List<SensorModelView> sensors = GetDaylightSensorsForArea(SelectedArea);
                int current = sensors.IndexOf(SelectedDaylightingSensorModelView);

                if (sensors.Count > current + 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors SelectPreviousDevice: it is true only when the primary is found past index 0.
        /// </summary>
        protected bool CanSelectPreviousDevice(object sender)
        {
            if (SelectedArea != null)
            {
                int current = GetDaylightSensorsForArea(SelectedArea).IndexOf(SelectedDaylightingSensorModelView);

                if (current > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// CanExecute is re-checked only when
        /// RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand runs, which each area and
        /// primary change does.
        /// </summary>
        protected override void ConfigureCommands()
        {
            this.SelectNextDeviceCommand = new DelegateCommand<object>(SelectNextDevice, CanSelectNextDevice);
            this.SelectPreviousDeviceCommand = new DelegateCommand<object>(SelectPreviousDevice, CanSelectPreviousDevice);
            this.PrimarySensorChangedCommand = new DelegateCommand<DomainObjectModelViewBase>(PrimarySensorChanged);
            this.SecondarySensorChangedCommand = new DelegateCommand<DomainObjectModelViewBase>(SelectedSecondaryItemChanged);
            this.RemoveSecondarySensorCommand = new DelegateCommand<object>(RemoveSecondarySensor);
            base.ConfigureCommands();
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnProjectModeChange, QuantumResiUICommunicationType.SwitchApplicationView);
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            // The area is saved only for an action-change request in the Programming context
            // targeting daylighting sensors.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivateActionChangeRequested, QuantumResiUICommunicationType.ActivateActionChangeRequested,
                args => args.UIContext == UIContext.Programming && args.Data == ProgramAction.ProgramDaylightingSensors);
            // Also saves the area when the Program main tab is deselected at application level.
            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                OnObjectDeSelected,
                args => args.UIContext == UIContext.Application && args.Data == ApplicationMainTab.Program);
            this.SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(this.OnProgramActionChanged, args => args.Data == ProgramAction.ProgramDaylightingSensors);
            // Refreshes only for assignment events whose payload is a daylight SensorModelView.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.RefreshProgrammingView,
                QuantumResiUICommunicationType.ItemAssignedSuccessfully,
                args =>
                {
                    var sensor = args.Data as SensorModelView;
                    return sensor!=null && sensor.IsDaylightSensor;
                },
                true);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.RefreshProgrammingView,
                QuantumResiUICommunicationType.ItemUnassignedSuccessfully,
                args =>
                {
                    var sensor = args.Data as SensorModelView;
                    return sensor!=null && sensor.IsDaylightSensor;
                },
                true);
        }
        #endregion

        /// <summary>
        /// Read through the application singleton on every get, so raising its change notification
        /// makes bindings pick up the current root area's collection.
        /// </summary>
        public IEnumerable AreasCollectionView
        {
            get
            {
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.TemplatedAndNonTemplatedAreaCollection;
            }
        }

        /// <summary>
        /// Order matters: the area change is announced, then command state is refreshed, then the
        /// first daylight sensor is selected, which sets the primary, its secondary and the
        /// commands again.
        /// </summary>
        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }

            internal set
            {
                if (value != selectedArea)
                {
                    selectedArea = value;
                    this.RaisePropertyChangedEvent("SelectedArea");
                    RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
                    SelectFirstDaylightSensorInTheArea();
                }
            }
        }

        public bool ShowHide
        {
            get
            {
                return this.showHide;
            }

            set
            {
                if (this.showHide != value)
                {
                    this.showHide = value;
                    this.RaisePropertyChangedEvent("ShowHide");
                }
            }
        }

        public bool AverageWithAnotherSensor
        {
            get
            {
                return averageWithAnotherSensor;
            }

            set
            {
                if (this.averageWithAnotherSensor != value)
                {
                    this.averageWithAnotherSensor = value;
                    this.RaisePropertyChangedEvent("AverageWithAnotherSensor");
                }
            }
        }

        /// <summary>
        /// A real change deselects the old sensor for this UIContext and publishes
        /// ObjectDeSelectedEvent. It then stores the new value, resets both flags, resolves the
        /// secondary and marks the new sensor selected. ObjectSelectedEvent is published even when
        /// the new value is null.
        /// </summary>
        public SensorModelView SelectedDaylightingSensorModelView
        {
            get
            {
                return selectedDeviceModelView;
            }

            set
            {
                if (selectedDeviceModelView != value)
                {
                    if (selectedDeviceModelView != null)
                    {
                        selectedDeviceModelView.IsSelected[UIContext] = false;
                        var selectedEvent = new UIEventArgs(this.UIContext, selectedDeviceModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(selectedEvent);
                    }

                    SelectedSecondaryDaylightingSensor = null;

                    // The field must be set before SelectSecondaryDaylightingSensor, which reads
                    // the new primary's regions.
                    selectedDeviceModelView = value;
                    ShowHide = false;
                    AverageWithAnotherSensor = false;

                    if (selectedDeviceModelView != null)
                    {
                        SelectSecondaryDaylightingSensor();
                        selectedDeviceModelView.IsSelected[UIContext] = true;
                    }

                    var newEvent = new UIEventArgs(this.UIContext, selectedDeviceModelView);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(newEvent);
                    this.RaisePropertyChangedEvent("SelectedDaylightingSensorModelView");
                    RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();

                }
                // Raised on every set, even when the value is unchanged.
                this.RaisePropertyChangedEvent("SelectedLocation");
            }
        }

        /// <summary>
        /// Falls back to the area when no sensor is selected, and is null when neither is set.
        /// </summary>
        public DomainObjectModelViewBase SelectedLocation
        {
            get
            {
                return SelectedDaylightingSensorModelView != null ? SelectedDaylightingSensorModelView : (DomainObjectModelViewBase)SelectedArea;
            }
        }

        /// <summary>
        /// The detach calls must run while the field still holds the old sensor, because they look
        /// the region up through the current property value. The attach calls run after the new
        /// value is stored.
        /// </summary>
        public SensorModelView SelectedSecondaryDaylightingSensor
        {
            get
            {
                return selectedSecondaryDaylightingSensor;
            }
            set
            {
                if (selectedSecondaryDaylightingSensor != value)
                {
                    //Detach property changed events for previous sensor
                    if (selectedSecondaryDaylightingSensor != null)
                    {
                        RemovePropertyChangeListener(selectedSecondaryDaylightingSensor, selectedSecondaryDaylightingSensor_PropertyChanged);
                        DettachDaylightingRegionPropertyChangedEventHandler();
                    }

                    selectedSecondaryDaylightingSensor = value;

                    //Attach property changed events for new sensor
                    if (selectedSecondaryDaylightingSensor != null)
                    {
                        AddPropertyChangeListener(selectedSecondaryDaylightingSensor, selectedSecondaryDaylightingSensor_PropertyChanged);
                        AttachDaylightingRegionPropertyChangedEventHandler();
                    }

                    RaisePropertyChangedEvent("SelectedSecondaryDaylightingSensor");
                }
            }
        }

        /// <summary>
        /// Looks in the secondary's region collection for the first region pairing this secondary
        /// (Sensor2) with the current primary (Sensor1). Only that one region is watched. Removing
        /// before adding keeps a single subscription if the handler was already attached.
        /// </summary>
        private void AttachDaylightingRegionPropertyChangedEventHandler()
        {
            var regionModel = SelectedSecondaryDaylightingSensor.AssignedDaylightingRegionsModelViewCollection
                .Where(p => p.Sensor2 == this.SelectedSecondaryDaylightingSensor && p.Sensor1 == this.SelectedDaylightingSensorModelView).ToList().FirstOrDefault();

            if (regionModel != null)
            {
                RemovePropertyChangeListener(regionModel, region_PropertyChanged);
                AddPropertyChangeListener(regionModel, region_PropertyChanged);
            }
        }

        #region Dettach Daylight Event Handler- On Next Or Previous button click 
        /// <summary>
        /// Uses the same lookup as the attach method, so it finds a region only if the current
        /// primary and secondary still match it.
        /// </summary>
        private void DettachDaylightingRegionPropertyChangedEventHandler()
        {
            var regionModel = SelectedSecondaryDaylightingSensor.AssignedDaylightingRegionsModelViewCollection
                .Where(p => p.Sensor2 == this.SelectedSecondaryDaylightingSensor && p.Sensor1 == this.SelectedDaylightingSensorModelView).ToList().FirstOrDefault();
            if (regionModel != null)
            {
                RemovePropertyChangeListener(regionModel, region_PropertyChanged);
            }

        }
        #endregion
        /// <summary>
        /// A null payload clears the primary. A non-null payload that is not a sensor is ignored.
        /// </summary>
        protected void OnSelectSensorModelView(UIEventArgs<object> args)
        {
            if (args.Data != null)
            {
                var deviceGroup = args.Data as SensorModelView;
                if(deviceGroup !=null)
                {
                    SelectedDaylightingSensorModelView = deviceGroup;
                }
            }
            else
            {
                SelectedDaylightingSensorModelView = null;
            }
        }

        /// <summary>
        /// Drops the pairing when the watched region raises IsDeleted (whatever its value) or its
        /// Sensor2 becomes null. Because of the &amp;&amp;, the DaylightingRegionModelView cast is
        /// evaluated only for Sensor2 changes.
        /// </summary>
        private void region_PropertyChanged(PropertyChangeEventArgs e)
        {
            bool isRegionExisting = true;
            bool isNoSecondSensorConnection = (e.Value.PropertyName == "Sensor2" && (e.Sender as DaylightingRegionModelView).Sensor2 == null);
            if (e.Value.PropertyName == "IsDeleted")
            {
                isRegionExisting = false;
            }
            else if (isNoSecondSensorConnection)
            {
                isRegionExisting = false;
            }

            if (!isRegionExisting)
            {
                SelectedSecondaryDaylightingSensor = null;
                ShowHide = false;
                AverageWithAnotherSensor = false;
            }
        }

        /// <summary>
        /// A deleted secondary only clears the property, which detaches listeners; the UI flags
        /// stay as they are. A connection change that leaves the sensor not participating in
        /// daylighting runs the full removal, which also unassigns it from the regions.
        /// </summary>
        private void selectedSecondaryDaylightingSensor_PropertyChanged(PropertyChangeEventArgs e)
        {
            bool removeSensor = false;

            if (e.Value.PropertyName == "IsDeleted")
            {
                SelectedSecondaryDaylightingSensor = null;
            }

            if (e.Value.PropertyName == "SensorConnectionAssignedTo")
            {
                var sensor = e.Sender as SensorModelView;
                if (sensor!=null && sensor.IsDaylightSensorNotParticipatingInDaylighting)
                {
                    removeSensor = true;
                }
            }

            if(removeSensor)
            {
                RemoveSecondarySensor(null);
            }
        }

        private void OnProjectModeChange(UICommunicationEventArgs obj)
        {
            SaveSelectedArea();
        }
        private void OnActivateActionChangeRequested(UICommunicationEventArgs obj)
        {
            SaveSelectedArea();
        }
        private void OnObjectDeSelected(UIEventArgs obj)
        {
            SaveSelectedArea();
        }

        /// <summary>
        /// Saves only when the product type supports area saving and the Program tab is current. If
        /// no area is selected, 0 is stored.
        /// </summary>
        private void SaveSelectedArea()
        {
            if (GulliverConfiguration.Instance.ProductType.IsAreaSaveSupported() && (ApplicationViewModel.Instance.SelectedTab == ApplicationMainTab.Program))
            {
                ViewStateManager.Instance.SelectedAreaId = (uint)(SelectedArea != null ? SelectedArea.Id : 0);
            }
        }
        protected void RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand()
        {
            this.RaiseCanExecuteChanged<object>(this.SelectNextDeviceCommand);
            this.RaiseCanExecuteChanged<object>(this.SelectPreviousDeviceCommand);
        }
        /// <summary>
        /// Builds a new filtered list on each call, so navigation always works from the area's
        /// current collection. The order of sensors in the list follows that collection.
        /// </summary>
        internal static List<SensorModelView> GetDaylightSensorsForArea(AreaModelView area)
        {
            return area.SensorsAndCSDSensorsModelViewCollection.Where(s => s is SensorModelView && s.IsDaylightSensor).Select(s => (SensorModelView)s).ToList();
        }
        /// <summary>
        /// Counts with the same filter as GetDaylightSensorsForArea without building a list.
        /// </summary>
        internal static int GetDaylightSensorsCountForArea(AreaModelView area)
        {
            return area.SensorsAndCSDSensorsModelViewCollection.Count(sensor => sensor is SensorModelView && sensor.IsDaylightSensor);
        }
        /// <summary>
        /// An area with no daylight sensors, or no area at all, clears the primary, and the primary
        /// setter then publishes deselection.
        /// </summary>
        private void SelectFirstDaylightSensorInTheArea()
        {
            if (SelectedArea != null && GetDaylightSensorsForArea(SelectedArea).Count > 0)
            {
                SelectedDaylightingSensorModelView = GetDaylightSensorsForArea(SelectedArea)[0];
            }
            else
            {
                SelectedDaylightingSensorModelView = null;
            }
        }
        /// <summary>
        /// Collects the Sensor2 of every region whose Sensor1 is the primary. It is called only
        /// when there is a primary. Regions with Sensor2 S5 and S5 give S5, S5 and S6 give null,
        /// and no regions gives null. Distinct counts a null Sensor2 as a value, so S5 and null
        /// together also give null.
        /// </summary>
        private void SelectSecondaryDaylightingSensor()
        {
            var selectedDaylightSensors = SelectedDaylightingSensorModelView.AssignedDaylightingRegionsModelViewCollection.Where(p => p.Sensor1 == this.SelectedDaylightingSensorModelView)
                                            .ToList()
                                            .Select(p => p.Sensor2);


            SelectedSecondaryDaylightingSensor = selectedDaylightSensors.Distinct().Count() > 1 ? null : selectedDaylightSensors.FirstOrDefault();
        }

        /// <summary>
        /// All five commands are created in ConfigureCommands and are null before it runs.
        /// </summary>
        public ICommand SelectPreviousDeviceCommand { get; private set; }
        public ICommand SelectNextDeviceCommand { get; private set; }
        public ICommand PrimarySensorChangedCommand { get; private set; }
        public ICommand SecondarySensorChangedCommand { get; private set; }

        public ICommand RemoveSecondarySensorCommand { get; private set; }
    }
}
