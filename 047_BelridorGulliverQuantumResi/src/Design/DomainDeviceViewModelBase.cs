/*
 * Provides the shared view model behind screens where designers assign and unassign devices,
 * sensors, thermostat keypads and zones, and where they open the assignment, zone property and
 * wattage summary views. ConfigureCommands and ConfigureEventSubscriptions extend the base class
 * setup by creating the commands and subscribing to popup-close messages. The command handlers
 * then flip popup-state properties that the views bind to. Assignment results go out through
 * EventMessenger as UI communication events, either one item at a time or as one list batched
 * between BeginAssignment and EndAssignment, which share the assignedItems list and the
 * isMultiAssignmentMode flag. The wattage summary fills ItemSource from the selected device group
 * and sums utilized wattage per electrical phase for power panels.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using CoreSingleton = Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.UIFramework.WpfCore.Clipboard>;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Derived view models supply AddDeviceGroupLocation and may override NeedToBringIntoView,
    /// OnBeforeViewAssignments, OnCloseAssignmentViewPopup and CloseAssignmentView. Everything else
    /// here is shared plumbing on top of WhereProgrammedAwareViewModelBase.
    /// </summary>
    public abstract class DomainDeviceViewModelBase : WhereProgrammedAwareViewModelBase
    {
        /// <summary>
        /// Built lazily on the first read of HvacEcoModeCollection and reused afterwards, so every
        /// reader gets the same instance.
        /// </summary>
        private ReadOnlyCollection<byte> hvacEcoModeCollection;
        /// <summary>
        /// Inclusive bounds for the eco mode list. With the step of 1 used by the getter they give
        /// eleven values, 1 through 11.
        /// </summary>
        private const byte HvacMinEcoModeCount = 1;
        private const byte HvacMaxEcoModeCount = 11;
        private bool isAssignedSeeTempKeypadsPopupOpen;
        private ZoneModelView selectedHVACZone;
        private bool isWattageSummaryViewOpen;
        private DeviceGroupModelViewBase selectedDeviceGroupModelView;
        protected const uint StandAloneQSTemplateButtonGroupInfoIdForPartitioning = 70;
        protected const int StandAloneQSTemplateButtonGroupInfoIdForZoneToggle = 2;
        /// <summary>
        /// True only between BeginAssignment and EndAssignment. While it is set,
        /// RefreshSuccessfulAssignment buffers items instead of publishing each one.
        /// </summary>
        private bool isMultiAssignmentMode = false;
        private const int NumberOfSlotsInDRP8 = 14;
        private const int NumberOfSlotsInDRP4 = 9;
        /// <summary>
        /// Both popups start closed. Each flag turns false when its popup is opened and back to
        /// true when a matching close message arrives through the subscriptions in
        /// ConfigureEventSubscriptions.
        /// </summary>
        private bool isAssignMoveLoadsPopupClosed = true;
        private bool isAssignmentViewPopupClosed = true;

        /// <summary>
        /// Buffer for batched assignments. BeginAssignment clears it, so items from an earlier
        /// batch never leak into the next, and EndAssignment publishes it as one payload.
        /// </summary>
        private List<DomainObjectModelViewBase> assignedItems = new List<DomainObjectModelViewBase>();
        /// <summary>
        /// Defaults to true. A derived class can set it to false before EndAssignment to suppress
        /// the batched notification; multi-assignment mode still ends either way.
        /// </summary>
        private bool isFireSuccessfulAssignmentRequired = true;

        /// <summary>
        /// All command properties stay null until ConfigureCommands runs. Their private setters
        /// mean only this class assigns them.
        /// </summary>
        public ICommand OpenZonePropertiesViewCommand { get; private set; }
        public ICommand OpenAssignmentViewCommand { get; private set; }
        public ICommand CutSeeTempKeypadCommand { get; private set; }
        public ICommand UnAssignSeeTempKeypadCommand { get; private set; }
        public ICommand CloseAssignedSeeTempKeypadsViewCommand { get; private set; }
        public ICommand ShowAssignedSeeTempKeypadsCommand { get; private set; }
        public ICommand ShowWattageSummaryViewCommand { get; private set; }
        public ICommand CloseWattageSummaryViewCommand { get; private set; }

        /// <summary>
        /// The getter always returns true. The product types it applies to are declared only
        /// through the attribute.
        /// </summary>
        [ValidProductTypes(ProductTypes = new[] { ProductType.PCDesignerDistributorPricing,
                ProductType.QuickDesigner,
                ProductType.PCDesignerCloud,
                ProductType.PCDesignerHybridCloud})]
        public bool ShowAssignDevicesLoadsLink => true;
        /// <summary>
        /// Read from the configuration singleton on every access. It is not cached and raises no
        /// change notification.
        /// </summary>
        public ProductType CurrentProductType => GulliverConfiguration.Instance.ProductType;

        public bool IsAssignMoveLoadsPopupClosed
        {
            get => this.isAssignMoveLoadsPopupClosed;

            // Each popup and selection setter in this class raises PropertyChanged only when the
            // value actually changes, so assigning the same value twice sends no extra
            // notification.
            set
            {
                if (this.IsAssignMoveLoadsPopupClosed != value)
                {
                    this.isAssignMoveLoadsPopupClosed = value;
                    this.RaisePropertyChangedEvent(nameof(this.IsAssignMoveLoadsPopupClosed));
                }
            }
        }

        public bool IsAssignmentViewPopupClosed
        {
            get => this.isAssignmentViewPopupClosed;

            set
            {
                if (this.isAssignmentViewPopupClosed != value)
                {
                    this.isAssignmentViewPopupClosed = value;
                    this.RaisePropertyChangedEvent(nameof(this.IsAssignmentViewPopupClosed));
                }
            }
        }

        /// <summary>
        /// ShowWattageSummaryView sets this before BuildItemSource runs. The wattage builders read
        /// it and cast it to the concrete enclosure or control station type.
        /// </summary>
        public DeviceGroupModelViewBase SelectedDeviceGroupModelView
        {
            get => this.selectedDeviceGroupModelView;

            set
            {
                if (this.selectedDeviceGroupModelView != value)
                {
                    this.selectedDeviceGroupModelView = value;
                    this.RaisePropertyChangedEvent(nameof(this.SelectedDeviceGroupModelView));
                }
            }
        }

        /// <summary>
        /// ShowAssignedSeeTempKeypads opens this popup. The close command closes it, and so does
        /// UnAssignSeeTempKeypad once the selected zone has no keypads left.
        /// </summary>
        public bool IsAssignedSeeTempKeypadsPopupOpen
        {
            get { return this.isAssignedSeeTempKeypadsPopupOpen; }
            set
            {
                if (this.isAssignedSeeTempKeypadsPopupOpen != value)
                {
                    this.isAssignedSeeTempKeypadsPopupOpen = value;
                    this.RaisePropertyChangedEvent(nameof(this.IsAssignedSeeTempKeypadsPopupOpen));
                }
            }
        }

        // Let's not return Direct wrapped collection. Because It could pollute the UI. Because collection property raises event when changed.
        public ReadOnlyCollection<byte> HvacEcoModeCollection
        {
            // On the first read this builds the bytes 1 to 11 through
            // GetByteCollectionBetweenMinMaxValues with a step of 1. Later reads return the cached
            // instance.
            get
            {
                if (hvacEcoModeCollection == null)
                {
                    hvacEcoModeCollection = GetByteCollectionBetweenMinMaxValues(HvacMinEcoModeCount, HvacMaxEcoModeCount, 1);
                }
                return hvacEcoModeCollection;
            }
        }



        /// <summary>
        /// Used as a set of column names: only the keys matter, every value is added as 0, and
        /// AddToVisibleColumns keeps duplicates out.
        /// </summary>
        public IDictionary<string, long> VisibleColumns { get; private set; }

        #region Constructor
        /// <summary>
        /// The constructor creates the bound collections. BuildItemSource and UpdateVisibleColumns
        /// fill these instances in place and never replace them.
        /// </summary>
        protected DomainDeviceViewModelBase()
        {
            this.DeviceGroupLocations = new ObservableCollection<DomainObjectModelViewBase>();
            // An observable dictionary, so a bound view is notified as column names are added.
            this.VisibleColumns = new ObservableDictionary<string, long>();
            this.ItemSource = new ObservableCollection<object>();
        }
        #endregion

        /// <summary>
        /// The caller passes the context explicitly. The assignment and unassignment events below
        /// always use this view model's own UIContext instead.
        /// </summary>
        protected void FireFilterChangedEvent(object value, UIContext uiContext)
        {
            var args = new UICommunicationEventArgs(uiContext, QuantumResiUICommunicationType.FilterCriteriaChanged, value);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// The outcome depends on the mode. Outside a batch, the item is published at once as
        /// ItemAssignedSuccessfully with the single item as payload. Inside a batch, it is only
        /// appended to assignedItems.
        /// </summary>
        protected void RefreshSuccessfulAssignment(DomainObjectModelViewBase value)
        {
            if (isMultiAssignmentMode)
            {
                // Just record what was assigned to be relayed as single action later once as a whole
                RecordSuccessfulAssignment(value);
            }
            else
            {
                // Single item assignment doesn't have penalty for a notification directly.
                var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ItemAssignedSuccessfully, value);
                EventMessenger.PublishUICommunicationEvent(args);
            }
        }

        private void RecordSuccessfulAssignment(DomainObjectModelViewBase value)
        {
            assignedItems.Add(value);
        }

        /// <summary>
        /// Must be paired with EndAssignment. Clearing first discards anything left from a previous
        /// batch, and every RefreshSuccessfulAssignment call in between is buffered.
        /// </summary>
        protected void BeginAssignment()
        {
            assignedItems.Clear();
            isMultiAssignmentMode = true;
        }

        /// <summary>
        /// The mode is switched off before anything else, so it ends even when no event is sent.
        /// The payload is the whole list, not a single item as on the non-batched path. An empty
        /// batch still publishes an empty list when firing is enabled.
        /// </summary>
        protected void EndAssignment()
        {
            isMultiAssignmentMode = false;
            if (IsFireSuccessfulAssignmentRequired)
            {
                // Fire success only if those assignments warranted for that
                var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ItemAssignedSuccessfully, assignedItems);
                EventMessenger.PublishUICommunicationEvent(args);
            }
        }

        /// <summary>
        /// Unassignments are always published one item at a time. Unlike assignments, they have no
        /// batching path.
        /// </summary>
        protected void FireSuccessfulUnassignmentEvent(DomainObjectModelViewBase value)
        {
            var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ItemUnassignedSuccessfully, value);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Load controller outputs collapse into the single Output column, and every other type
        /// adds a column named after itself. For example, a list holding GrafikEyeOutput and
        /// StandaloneQSOutput yields one Output column, not two.
        /// </summary>
        protected void UpdateVisibleColumns(IList<InputOutputOptionType> optionTypes)
        {
            foreach (var outputOptionType in optionTypes)
            {
                if (IsLoadControllerOutput(outputOptionType))
                {
                    //Load Controller Output IOs is shown as single Output
                    AddToVisibleColumns(InputOutputOptionType.Output.Name);
                }
                else
                {
                    AddToVisibleColumns(outputOptionType.Name);
                }
            }
        }


        /// <summary>
        /// Follows the same rule as the option-type overload, but reads the type from each
        /// accessor.
        /// </summary>
        protected void UpdateVisibleColumns(IList<InputOutputAccessor> accessors)
        {
            foreach (var accessor in accessors)
            {
                if (IsLoadControllerOutput(accessor.Type))
                {
                    //Load Controller Output IOs is shown as single Output
                    AddToVisibleColumns(InputOutputOptionType.Output.Name);
                }
                else
                {
                    AddToVisibleColumns(accessor.Type.Name);
                }
            }
        }

        /// <summary>
        /// Only these two types count as load controller outputs.
        /// </summary>
        private static bool IsLoadControllerOutput(InputOutputOptionType type)
        {
            return type == InputOutputOptionType.GrafikEyeOutput || type == InputOutputOptionType.StandaloneQSOutput;
        }

        /// <summary>
        /// Checking first keeps repeated names away from Add, which in a dictionary rejects
        /// duplicate keys.
        /// </summary>
        private void AddToVisibleColumns(string name)
        {
            if (!VisibleColumns.ContainsKey(name))
            {
                VisibleColumns.Add(name, 0);
            }
        }

        /// <summary>
        /// Changed through DeviceGroupLocations_CollectionChanged, which queues each change on the
        /// dispatcher instead of applying it inline.
        /// </summary>
        public ObservableCollection<DomainObjectModelViewBase> DeviceGroupLocations { get; protected set; }

        /// <summary>
        /// A hook for derived classes to insert a location at the given index. The base does
        /// nothing, so without an override an added location never reaches DeviceGroupLocations.
        /// </summary>
        protected virtual void AddDeviceGroupLocation(int index, DomainObjectModelViewBase deviceGroupLocation) { }

        /// <summary>
        /// Returning false skips the BringNewItemIntoView message for that item.
        /// </summary>
        protected virtual bool NeedToBringIntoView(DomainObjectModelViewBase deviceGroupLocation)
        {
            return true;
        }

        /// <summary>
        /// Replays a change from another collection onto DeviceGroupLocations by queuing the work
        /// at Background dispatcher priority. Add, Move and Remove are handled; Replace and Reset
        /// are ignored. Each add or remove acts on one item only.
        /// </summary>
        protected void DeviceGroupLocations_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs = eventArgs.Value;
            if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                // Only NewItems[0] is taken, so an add notification that carries several items
                // inserts just the first.
                DomainObjectModelViewBase newDeviceGroupLocation = notifyCollectionChangedEventArgs.NewItems[0] as DomainObjectModelViewBase;
                DispatcherOperation operation = EnqueDispatcherOperation(new DeviceGroupLocationOperation<DomainObjectModelViewBase>(AddDeviceGroupLocation), DispatcherPriority.Background, notifyCollectionChangedEventArgs.NewStartingIndex, newDeviceGroupLocation);
                // When the queued operation comes back null, no scroll message is sent. The
                // message is published from Completed, so the view scrolls only after the item has
                // actually been inserted.
                if (operation != null && NeedToBringIntoView(newDeviceGroupLocation))
                {
                    operation.Completed += (sender, args) =>
                    {
                        // The payload is the insertion index from the original notification, not
                        // the item itself.
                        var args2 = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.BringNewItemIntoView, notifyCollectionChangedEventArgs.NewStartingIndex);
                        EventMessenger.PublishUICommunicationEvent(args2);
                    };
                }
            }
            else if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Move)
            {
                // The indices are captured from the notification and applied later. They describe
                // positions as they were at the time of the original change.
                EnqueDispatcherOperation(new Action(() => { DeviceGroupLocations.Move(notifyCollectionChangedEventArgs.OldStartingIndex, notifyCollectionChangedEventArgs.NewStartingIndex); }), DispatcherPriority.Background);
            }
            else if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removes by reference the first old item from the notification.
                EnqueDispatcherOperation(new Action(() => { DeviceGroupLocations.Remove(notifyCollectionChangedEventArgs.OldItems[0] as DomainObjectModelViewBase); }), DispatcherPriority.Background);
            }
        }

        #region Delegates
        /// <summary>
        /// Matches the signature of AddDeviceGroupLocation, so EnqueDispatcherOperation can invoke
        /// it with the index and the item as arguments.
        /// </summary>
        protected delegate void DeviceGroupLocationOperation<T>(int index, T deviceGroupLocation) where T : DomainObjectModelViewBase;
        #endregion

        /// <summary>
        /// ShowAssignedSeeTempKeypads sets this, and so does UnAssignSeeTempKeypad when a whole
        /// zone is unassigned. UnAssignSeeTempKeypad then reads it to decide whether to close the
        /// popup.
        /// </summary>
        public ZoneModelView SelectedHVACZone
        {
            get { return this.selectedHVACZone; }
            set
            {
                if (this.selectedHVACZone != value)
                {
                    this.selectedHVACZone = value;
                    this.RaisePropertyChangedEvent(nameof(this.SelectedHVACZone));
                }
            }
        }
        /// <summary>
        /// Holds mixed item types for the wattage summary, depending on the selected group: device
        /// view models, enclosure position infos or PanelWattageSummaryData rows.
        /// </summary>
        public ObservableCollection<object> ItemSource { get; protected set; }
        public bool IsWattageSummaryViewOpen
        {
            get { return this.isWattageSummaryViewOpen; }
            set
            {
                if (this.isWattageSummaryViewOpen != value)
                {
                    this.isWattageSummaryViewOpen = value;
                    this.RaisePropertyChangedEvent(nameof(this.IsWattageSummaryViewOpen));
                }
            }
        }

        protected bool IsFireSuccessfulAssignmentRequired { get => isFireSuccessfulAssignmentRequired; set => isFireSuccessfulAssignmentRequired = value; }
        /// <summary>
        /// Order matters here. The dialog is prepared, the open message is published and the closed
        /// flag is cleared before OnBeforeViewAssignments runs, so an override sees the popup
        /// already marked open. The modeless dialog is shown last, under a localized title.
        /// </summary>
        protected void ViewAssignmentsInternal(object args)
        {
            DialogHandle view = PrepareDialog(ViewNames.AssignmentView);
            var communicationArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.OpenAssignmentViewPopup, Array.Empty<object>());
            EventMessenger.PublishUICommunicationEvent(communicationArgs);
            IsAssignmentViewPopupClosed = false;
            OnBeforeViewAssignments(args);
            ShowViewAsModelessDialog(view, languageManager.GetString(I18NStringKey.FIND_AND_REPLACE_STRING_21));
        }

        /// <summary>
        /// Receives the command parameter unchanged from ViewAssignmentsInternal.
        /// </summary>
        protected virtual void OnBeforeViewAssignments(object? args) { }
        /// <summary>
        /// Runs only for CloseMoveAssignLoadsPopup messages whose context is AssignMoveLoadPopUp.
        /// </summary>
        private void OnCloseMoveAssignLoadsPopup(object parameter) => IsAssignMoveLoadsPopupClosed = true;

        /// <summary>
        /// An override should still set the flag, or the popup stays marked open and the next
        /// ViewAssignmentsInternal finds it already false.
        /// </summary>
        protected virtual void OnCloseAssignmentViewPopup(object parameter) => IsAssignmentViewPopupClosed = true;

        /// <summary>
        /// Steps from minValue to maxValue inclusive by offset; for example, min 2, max 9 and
        /// offset 3 give 2, 5 and 8. The loop counter is an int, so a maximum of 255 ends the loop
        /// at 256 instead of wrapping around as a byte counter would.
        /// </summary>
        protected ReadOnlyCollection<byte> GetByteCollectionBetweenMinMaxValues(byte minValue, byte maxValue, byte offset)
        {
            Collection<byte> tmpByteCollection = null;
            if (minValue <= maxValue && offset > 0)
            {
                tmpByteCollection = new Collection<byte>();
                for (int i = minValue; i <= maxValue; i += offset)
                {
                    tmpByteCollection.Add(Convert.ToByte(i));
                }
            }
            return new ReadOnlyCollection<byte>(tmpByteCollection);
        }

        /// <summary>
        /// The assignment goes ahead without prompting when the sensor has no connection yet.
        /// Otherwise the result of WarnUserOnPropertyChange decides.
        /// </summary>
        protected bool CanAssignSensor(SensorModelView sensor)
        {
            return sensor.SensorConnectionAssignedTo == null || WarnUserOnPropertyChange(I18NStringKey.WARNING_89);
        }

        /// <summary>
        /// Prompts only when the group's primary sensor is already assigned. Otherwise it allows
        /// the assignment at once.
        /// </summary>
        protected bool CanAssignSensorGroup(SensorGroupModelView sensorGroup)
        {
            return !sensorGroup.IsPrimarySensorAssigned || WarnUserOnPropertyChange(I18NStringKey.WARNING_89);
        }

        /// <summary>
        /// Callers must pass a control station or an enclosure, because every other group is cast
        /// to EnclosureModelView. Only the first device-sensor-association accessor is read, and
        /// each assignment's Value is collected in stored order.
        /// </summary>
        protected static List<DeviceSensorAssociationModelView> GetDeviceSensorAssociations(DeviceGroupModelViewBase deviceModelViewBase)
        {
            var deviceSensorAssociations = new List<DeviceSensorAssociationModelView>();
            IList<InputOutputAccessor> accessors;
            if (deviceModelViewBase is ControlStationModelView)
            {
                accessors = ((ControlStationModelView)deviceModelViewBase).Accessors;
            }
            else
            {
                //Enclosure
                accessors = ((EnclosureModelView)deviceModelViewBase).Accessors;
            }
            foreach (WirelessSensorAssignment wirelessSensorAssignment in accessors.OfType<SensorAccessorForDeviceSensorAssociation>().FirstOrDefault().WirelessSensorAssignmentCollection)
            {
                deviceSensorAssociations.Add(wirelessSensorAssignment.Value);
            }
            return deviceSensorAssociations;
        }
        /// <summary>
        /// Counts the entries whose sensor types contain every bit of sensorTypes. If sensorTypes
        /// has bits A and B, an entry with A, B and C counts, but one with only A does not. Sensor
        /// connections are counted only when the device has no associations at all.
        /// </summary>
        protected int GetMaximumNumberOfSensorCanBeAssignedDevice(SensorTypes sensorTypes, DeviceModelViewBase selectedDeviceModelViewBase)
        {
            int maximumNumberOfSensorCanBeAssignedDevice = 0;
            if (selectedDeviceModelViewBase.DeviceSensorAssociationModelViewCollection.Count != 0)
            {
                maximumNumberOfSensorCanBeAssignedDevice = selectedDeviceModelViewBase.DeviceSensorAssociationModelViewCollection.Count(deviceSensorAssociation => (deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes & sensorTypes) == sensorTypes);
            }
            else
            {
                maximumNumberOfSensorCanBeAssignedDevice = selectedDeviceModelViewBase.SensorConnectionModelViewCollection.Count(sensorConnection => (sensorConnection.SensorConnectionDetailInfo.SensorTypes & sensorTypes) == sensorTypes);
            }
            return maximumNumberOfSensorCanBeAssignedDevice;
        }
        /// <summary>
        /// Uses the same accessor lookup as GetDeviceSensorAssociations, but returns the
        /// assignments themselves sorted by DeviceIndex.
        /// </summary>
        public static List<WirelessSensorAssignment> GetWirelessSensorAssignments(DeviceGroupModelViewBase deviceModelViewBase)
        {
            IList<InputOutputAccessor> accessors;
            if (deviceModelViewBase is ControlStationModelView)
            {
                accessors = ((ControlStationModelView)deviceModelViewBase).Accessors;
            }
            else
            {
                accessors = ((EnclosureModelView)deviceModelViewBase).Accessors;
            }
            return
                accessors.OfType<SensorAccessorForDeviceSensorAssociation>().FirstOrDefault().WirelessSensorAssignmentCollection.OrderBy(assignment => assignment.DeviceIndex).ToList();
        }
        /// <summary>
        /// Accepts only enclosures. It returns the sensor connection accessor's assignments in
        /// stored order, without sorting.
        /// </summary>
        public static List<WirelessSensorConnectionAssignment> GetWirelessSensorConnectionAssignments(DeviceGroupModelViewBase deviceModelViewBase)
        {
            return ((EnclosureModelView)deviceModelViewBase).Accessors.OfType<SensorAccessorForSensorConnection>().FirstOrDefault().WirelessSensorAssignmentCollection.ToList();
        }
        /// <summary>
        /// The base setup runs first. The cut, unassign and view-assignment commands get
        /// can-execute checks, and the rest have none.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            CutSeeTempKeypadCommand = new DelegateCommand<object>(this.CutSeeTempKeypad, this.CanExecuteCutSeeTempKeypad);
            CloseAssignedSeeTempKeypadsViewCommand = new DelegateCommand<object>(this.CloseAssignedSeeTempKeypadsView);
            UnAssignSeeTempKeypadCommand = new DelegateCommand<object>(this.UnAssignSeeTempKeypad, this.CanExecuteUnAssignSeeTempKeypad);
            ShowAssignedSeeTempKeypadsCommand = new DelegateCommand<object>(this.ShowAssignedSeeTempKeypads);
            ShowWattageSummaryViewCommand = new DelegateCommand<object>(this.ShowWattageSummaryView);
            CloseWattageSummaryViewCommand = new DelegateCommand<object>(this.CloseWattageSummaryView);
            OpenAssignmentViewCommand = new DelegateCommand<object>(this.ViewAssignmentsInternal, this.CanExecuteViewAssignment);
            OpenZonePropertiesViewCommand = new DelegateCommand<object>(EditZoneProperties);
        }

        /// <summary>
        /// Each subscription filters by context, so close messages meant for other popups are
        /// ignored.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent(OnCloseMoveAssignLoadsPopup, QuantumResiUICommunicationType.CloseMoveAssignLoadsPopup, args => args.UIContext == QuantumResiUIContext.AssignMoveLoadPopUp);
            SubscribeToUICommunicationEvent(OnCloseAssignmentViewPopup, QuantumResiUICommunicationType.CloseAssignmentViewPopup, args => args.UIContext == QuantumResiUIContext.AssignmentPopUp);
        }

        /// <summary>
        /// Accepts a zone control placeholder or an enclosure assignment. The dialog opens only
        /// when the null-conditional chain reaches a zone, and any other parameter is ignored.
        /// </summary>
        private void EditZoneProperties(object args)
        {
            if (args is ZoneControlUIPlaceHolder zoneControlUIPlaceHolder && zoneControlUIPlaceHolder.ZoneControlUIModelView?.AssignedZone != null)
            {
                OpenAndPublishZonePropertiesView(zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone);
            }
            else if (args is EnclosureAssignment enclosureAssignment && enclosureAssignment.Assignment?.AssignedSwitchLeg?.AssociatedZone != null)
            {
                OpenAndPublishZonePropertiesView(enclosureAssignment.Assignment.AssignedSwitchLeg.AssociatedZone);
            }
        }

        /// <summary>
        /// The zone is published as an ObjectSelectedEvent with the ZoneProperties context before
        /// the dialog is shown. A modal show returns only once the dialog closes, so publishing
        /// afterwards would come too late.
        /// </summary>
        private void OpenAndPublishZonePropertiesView(ZoneModelView zoneModelView)
        {
            DialogHandle view = PrepareDialog(ViewNames.ZonePropertiesView);
            UIEventArgs uiEventArgs = new UIEventArgs(QuantumResiUIContext.ZoneProperties, zoneModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
            ShowViewAsModalDialog(view, languageManager.GetString(I18NStringKey.ZONE_PROPERTIES, null));
        }

        /// <summary>
        /// Any parameter other than a wired device placeholder leaves the command enabled.
        /// </summary>
        private bool CanExecuteViewAssignment(object parameter)
        {
            var toReturn = true;

            if (parameter is WiredDevicePlaceholder wiredDevicePlaceholder)
            {
                // When sensors exist, CanAssignMoreSensor on the first sensor's parent decides.
                // When there are none, the command is enabled unless the connection's default type
                // is a temperature sensor.
                if (wiredDevicePlaceholder.SensorModelViewCollection.Count > 0)
                {
                    // Only the sensor / sensor connection association is planned so far
                    toReturn = ((SensorModelView)wiredDevicePlaceholder.SensorModelViewCollection[0].ParentModelView).CanAssignMoreSensor;
                }
                else
                {
                    // Temperature sensor cannot have sensor, view assignment disallowed.
                    toReturn = wiredDevicePlaceholder.SensorConnectionModelViewBase.SensorConnectionDetailInfo
                        .DefaultSensorType != SensorTypes.TemperatureSensor;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Only HVAC zone control view models can be cut.
        /// </summary>
        private bool CanExecuteCutSeeTempKeypad(object parameter)
        {
            var executeCutSeeTempKeypad = false;
            if (parameter is HVACZoneControlUIModelView)
            {
                executeCutSeeTempKeypad = true;
            }
            return executeCutSeeTempKeypad;
        }

        /// <summary>
        /// Only the clipboard is touched: the keypad view model and this UIContext are stored in
        /// the shared clipboard singleton, and nothing is unassigned here.
        /// </summary>
        private void CutSeeTempKeypad(object parameter)
        {
            if (parameter is HVACZoneControlUIModelView hvacZoneControlUIModelView)
            {
                CoreSingleton.Instance.SetData(hvacZoneControlUIModelView, UIContext);
            }
        }

        protected virtual void CloseAssignmentView()
        {
            ClosePopupView(ViewNames.AssignmentView);
        }

        /// <summary>
        /// Handles either a single keypad or a whole zone. A single keypad always publishes its
        /// unassignment event. For a zone, every keypad is unassigned, but events go out only while
        /// the assignment popup is open.
        /// </summary>
        private void UnAssignSeeTempKeypad(object parameter)
        {
            var zoneControlUIModel = parameter as HVACZoneControlUIModelView;
            var zoneModelView = parameter as ZoneModelView;
            if (zoneControlUIModel != null)
            {
                zoneControlUIModel.UnassignZone();
                FireSuccessfulUnassignmentEvent(zoneControlUIModel);
            }
            else if (zoneModelView != null)
            {
                this.SelectedHVACZone = zoneModelView;
                // ToList takes a snapshot, so the loops do not walk the zone's live collection.
                // The count check below expects that collection to shrink as keypads are
                // unassigned.
                List<ZoneControlUIModelView> zoneControls = SelectedHVACZone.AssociatedZoneControlUIModelViewCollection.ToList();
                zoneControls.ForEach(p =>
                {
                    p.UnassignZone();
                });
                if (!isAssignmentViewPopupClosed)
                {
                    zoneControls.ForEach(zcui =>
                    {
                        FireSuccessfulUnassignmentEvent(zcui);
                    });
                }
            }

            ((DelegateCommand<object>)UnAssignSeeTempKeypadCommand)?.RaiseCanExecuteChanged();

            // Closes the popup once the selected zone has no keypads left. In the single-keypad
            // branch, SelectedHVACZone is the zone set earlier by ShowAssignedSeeTempKeypads.
            if (SelectedHVACZone?.AssociatedZoneControlUIModelViewCollection.Count == 0)
            {
                this.IsAssignedSeeTempKeypadsPopupOpen = false;
            }
        }

        /// <summary>
        /// Matches the two parameter types that UnAssignSeeTempKeypad handles.
        /// </summary>
        private bool CanExecuteUnAssignSeeTempKeypad(object parameter)
        {
            return parameter is HVACZoneControlUIModelView || parameter is ZoneModelView;
        }

        private void CloseAssignedSeeTempKeypadsView(object parameter)
        {
            this.IsAssignedSeeTempKeypadsPopupOpen = false;
        }

        /// <summary>
        /// The flag is set before the zone. A parameter that is not a ZoneModelView leaves
        /// SelectedHVACZone null.
        /// </summary>
        private void ShowAssignedSeeTempKeypads(object args)
        {
            this.IsAssignedSeeTempKeypadsPopupOpen = true;
            this.SelectedHVACZone = args as ZoneModelView;
        }

        /// <summary>
        /// The parameter is cast directly, so it must be a DeviceGroupModelViewBase. The selection
        /// is stored before BuildItemSource reads it, and the view opens only after ItemSource is
        /// filled.
        /// </summary>
        private void ShowWattageSummaryView(object parameter)
        {
            this.SelectedDeviceGroupModelView = (DeviceGroupModelViewBase)parameter;
            this.BuildItemSource();
            this.IsWattageSummaryViewOpen = true;
        }

        private void CloseWattageSummaryView(object parameter)
        {
            this.IsWattageSummaryViewOpen = false;
        }
        /// <summary>
        /// Clears ItemSource and then fills it according to the selected group. A group that
        /// matches none of the cases leaves the summary empty.
        /// </summary>
        private void BuildItemSource()
        {
            this.ItemSource.Clear();
            if (SelectedDeviceGroupModelView is EnclosureModelView)
            {
                EnclosureModelView selectedEnclosureModelView = SelectedDeviceGroupModelView as EnclosureModelView;
                // These cases are checked in order, so an ESN device wins over the spec-grade and
                // RPM checks, and only its first device is listed.
                if (selectedEnclosureModelView.IsESNDevice)
                {
                    this.ItemSource.Add(selectedEnclosureModelView.DeviceModelViewCollection[0]);
                }
                else if (selectedEnclosureModelView.IsSpecGradePanel)
                {
                    BuildWattageSummaryForSpecGradePanel();
                }
                else if (selectedEnclosureModelView.IsRPMPanel)
                {
                    // Positions are added in number order, and the loop stops right after position
                    // 8 has been added. If there is no position 8, every position is added.
                    foreach (var item in selectedEnclosureModelView.EnclosureDevicePositionInfos.OrderBy(p => p.EnclosureDevicePositionNumber).ToList())
                    {
                        this.ItemSource.Add(item);
                        if (item.EnclosureDevicePositionNumber == 8)
                        {
                            break;
                        }
                    }
                }
                else if (selectedEnclosureModelView.EnclosureType == EnclosureType.PNLKitPanel)
                {
                    // Stops after the position whose number equals the panel's NumberOfDPMs. For
                    // example, if that returns 3 and positions run from 1 to 6, only positions 1
                    // to 3 are listed.
                    foreach (var item in selectedEnclosureModelView.EnclosureDevicePositionInfos.OrderBy(p => p.EnclosureDevicePositionNumber).ToList())
                    {
                        this.ItemSource.Add(item);
                        if (((Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.PNLKits)selectedEnclosureModelView.ModelAppearance).NumberOfDPMs() == item.EnclosureDevicePositionNumber)
                        {
                            break;
                        }
                    }
                }
            }
            else if (SelectedDeviceGroupModelView is ControlStationModelView)
            {
                var controlStationModelView = SelectedDeviceGroupModelView as ControlStationModelView;
                // Only single-device groups of the listed module kinds get a row. Any other
                // control station shows an empty summary.
                if (controlStationModelView.DeviceGroupHasOneDevice)
                {
                    if (controlStationModelView.DeviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.WirelessModule
                        || controlStationModelView.DeviceModelViewCollection[0].DeviceClassType.IsDeviceClassForWallboxPowerModule()
                        || controlStationModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.myRoomPlus404PowerModule
                        || controlStationModelView.DeviceModelViewCollection[0].ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.RF8SERPowerModule
                        || controlStationModelView.DeviceModelViewCollection[0].ModelInfo.IsGRXLegacyDevice())
                    {
                        this.ItemSource.Add(controlStationModelView.DeviceModelViewCollection[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Sums TotalUtilizedWattage from the parent enclosure device of each assignment that has a
        /// switch leg, so unassigned slots add nothing. The feed type sets how many rows are added
        /// and how assignments are split among them. A feed type not listed here adds no row.
        /// </summary>
        private void BuildWattageSummaryForSpecGradePanel()
        {
            EnclosureModelView selectedEnclosureModelView = SelectedDeviceGroupModelView as EnclosureModelView;
            var phase = selectedEnclosureModelView.PowerPanelModelSolution.PowerPanelFeedType;
            switch (phase)
            {
                case PowerPanelFeedType.SinglePhase:
                    uint totalWattage = 0;
                    string totalWattageTitle = languageManager.GetString(I18NStringKey.TOTAL_POWER_WATT);
                    // Single phase gives one total over every assigned slot, under the
                    // TOTAL_POWER_WATT label.
                    selectedEnclosureModelView.EnclosureAssignmentCollection.Where(enclosureAssignment => enclosureAssignment.Assignment.AssignedSwitchLeg != null).ToList().ForEach(enclosureAssignment =>
                   {
                       totalWattage += (enclosureAssignment.Assignment.ParentModelView as EnclosureDeviceModelView).TotalUtilizedWattage;
                   });
                    var powerWatts = new PanelWattageSummaryData(totalWattageTitle, totalWattage);
                    this.ItemSource.Add(powerWatts);
                    break;
                case PowerPanelFeedType.SplitPhase:
                    uint totalWattageOnPhaseL1 = 0;
                    uint totalWattageOnPhaseL2 = 0;
                    string totalWattageOnPhaseL1Title = languageManager.GetString(I18NStringKey.TOTAL_POWER_WATT);
                    string totalWattageOnPhaseL2Title = languageManager.GetString(I18NStringKey.TOTAL_POWER_WATT_L2);
                    // Odd indices go to L1 and even ones to L2. For example, indices 1 to 4
                    // carrying 100, 200, 300 and 400 W give L1 = 400 and L2 = 600.
                    selectedEnclosureModelView.EnclosureAssignmentCollection.Where(enclosureAssignment => enclosureAssignment.AssignmentIndexInGroup % 2 == 1 && enclosureAssignment.Assignment.AssignedSwitchLeg != null).ToList().ForEach(enclosureAssignment =>
                   {
                       totalWattageOnPhaseL1 += (enclosureAssignment.Assignment.ParentModelView as EnclosureDeviceModelView).TotalUtilizedWattage;
                   });
                    selectedEnclosureModelView.EnclosureAssignmentCollection.Where(enclosureAssignment => enclosureAssignment.AssignmentIndexInGroup % 2 == 0 && enclosureAssignment.Assignment.AssignedSwitchLeg != null).ToList().ForEach(enclosureAssignment =>
                   {
                       totalWattageOnPhaseL2 += (enclosureAssignment.Assignment.ParentModelView as EnclosureDeviceModelView).TotalUtilizedWattage;
                   });
                    var powerWattsL1 = new PanelWattageSummaryData(totalWattageOnPhaseL1Title, totalWattageOnPhaseL1);
                    var powerWattsL2 = new PanelWattageSummaryData(totalWattageOnPhaseL2Title, totalWattageOnPhaseL2);
                    this.ItemSource.Add(powerWattsL1);
                    this.ItemSource.Add(powerWattsL2);
                    break;
                case PowerPanelFeedType.ThreePhaseWye:
                    uint totalWattageOnPhaseA = 0;
                    uint totalWattageOnPhaseB = 0;
                    uint totalWattageOnPhaseC = 0;
                    string totalWattageOnPhaseATitle = languageManager.GetString(I18NStringKey.TOTAL_POWER_WATT_A);
                    string totalWattageOnPhaseBTitle = languageManager.GetString(I18NStringKey.TOTAL_POWER_WATT_B);
                    string totalWattageOnPhaseCTitle = languageManager.GetString(I18NStringKey.TOTAL_POWER_WATT_C);
                    // Indices rotate through A, B and C by index modulo 3: a remainder of 1 goes
                    // to A, 2 to B and 0 to C. For example, indices 1 to 6 map to A, B, C, A, B,
                    // C.
                    selectedEnclosureModelView.EnclosureAssignmentCollection.Where(enclosureAssignment => enclosureAssignment.AssignmentIndexInGroup % 3 == 1 && enclosureAssignment.Assignment.AssignedSwitchLeg != null).ToList().ForEach(enclosureAssignment =>
                   {
                       totalWattageOnPhaseA += (enclosureAssignment.Assignment.ParentModelView as EnclosureDeviceModelView).TotalUtilizedWattage;
                   });
                    selectedEnclosureModelView.EnclosureAssignmentCollection.Where(enclosureAssignment => enclosureAssignment.AssignmentIndexInGroup % 3 == 2 && enclosureAssignment.Assignment.AssignedSwitchLeg != null).ToList().ForEach(enclosureAssignment =>
                   {
                       totalWattageOnPhaseB += (enclosureAssignment.Assignment.ParentModelView as EnclosureDeviceModelView).TotalUtilizedWattage;
                   });
                    selectedEnclosureModelView.EnclosureAssignmentCollection.Where(enclosureAssignment => enclosureAssignment.AssignmentIndexInGroup % 3 == 0 && enclosureAssignment.Assignment.AssignedSwitchLeg != null).ToList().ForEach(enclosureAssignment =>
                   {
                       totalWattageOnPhaseC += (enclosureAssignment.Assignment.ParentModelView as EnclosureDeviceModelView).TotalUtilizedWattage;
                   });
                    var powerWattsA = new PanelWattageSummaryData(totalWattageOnPhaseATitle, totalWattageOnPhaseA);
                    var powerWattsB = new PanelWattageSummaryData(totalWattageOnPhaseBTitle, totalWattageOnPhaseB);
                    var powerWattsC = new PanelWattageSummaryData(totalWattageOnPhaseCTitle, totalWattageOnPhaseC);
                    this.ItemSource.Add(powerWattsA);
                    this.ItemSource.Add(powerWattsB);
                    this.ItemSource.Add(powerWattsC);
                    break;
                // An ESN feed shows one total over all assigned slots.
                case PowerPanelFeedType.ESN:
                    uint esnTotalWattage = 0;
                    selectedEnclosureModelView.EnclosureAssignmentCollection.Where(enclosureAssignment => enclosureAssignment.Assignment.AssignedSwitchLeg != null).ToList().ForEach(enclosureAssignment =>
                   {
                       esnTotalWattage += (enclosureAssignment.Assignment.ParentModelView as EnclosureDeviceModelView).TotalUtilizedWattage;
                   });
                    // The row is titled with the panel's model number instead of a localized
                    // label.
                    var esnpowerWatts = new PanelWattageSummaryData(selectedEnclosureModelView.PowerPanelModelSolution.ModelNumber, esnTotalWattage);
                    this.ItemSource.Add(esnpowerWatts);
                    break;
            }
        }
    }
}
