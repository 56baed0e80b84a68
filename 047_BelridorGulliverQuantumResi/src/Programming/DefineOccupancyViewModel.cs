/*
 * Runs the occupancy-programming screen. The screen keeps either one selected leaf area or one
 * selected occupancy sensor, and SelectedOccupancyGroupModelView exposes the group of whichever is
 * selected as the target for copy, paste and clear. Selection comes in through SelectedItemChanged
 * and through published selection events. Unless areas without sensors are shown, it is narrowed
 * to leaf areas that hold sensors, and the chosen area is persisted across views with base-class
 * helpers. Copy puts the group on the shared clipboard singleton. Paste is gated by
 * CanPasteProgrammableItem, and after it runs, deselect and select events are published for the
 * old and new programming.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using OccupancyControlType = Belridor.Gulliver.DomainObjects.Area.OccupancyControlType;


namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DefineOccupancyViewModel : DefaultDefineProgramViewModel
    {
        #region Local_Members
        /// <summary>
        /// Backing field for the timeout popup flag; its setter only notifies when the value
        /// actually changes.
        /// </summary>
        private bool isSensorTimeoutPopupVisible = false;
        /// <summary>
        /// When false, area selection and navigation are narrowed to leaf areas that have at least
        /// one sensor descendant.
        /// </summary>
        private bool isAreasWithoutSensorVisible = false;
        /// <summary>
        /// Filled by FillSensorTimeoutCollection with the integers 0 to 300, which is 301 entries.
        /// </summary>
        private ObservableCollection<int> sensorTimeoutCollection = new ObservableCollection<int>();
        /// <summary>
        /// Backing field for EnableOccSensorProgramming; every change of it is published to other
        /// views as a UI communication event.
        /// </summary>
        private bool enableOccSensorProgramming = false;
        /// <summary>
        /// Kept exclusive with SelectedArea: the SelectedSensor setter always sets SelectedArea to
        /// null.
        /// </summary>
        private OccupancySensorModelView selectedSensor;

        #endregion

        #region CommandProperties

        /// <summary>
        /// These commands are assigned in ConfigureCommands and stay null until that override has
        /// run.
        /// </summary>
        public System.Windows.Input.ICommand ShowSensorTimeoutPopUpCommand { get; private set; }
        public System.Windows.Input.ICommand ConfigureAllAreasPopupCommand { get; private set; }
        public System.Windows.Input.ICommand CloseSensorTimeoutPopUpCommand { get; private set; }
        public System.Windows.Input.ICommand ShowHideAreaWithoutSensorCommand { get; private set; }
        public System.Windows.Input.ICommand DefineAreasToDependOnPopupCommand { get; private set; }
        public System.Windows.Input.ICommand CopyOccupancyProgrammingCommand { get; private set; }
        public System.Windows.Input.ICommand PasteOccupancyProgrammingCommand { get; private set; }
        /// <summary>
        /// Unlike the commands above, these three have public setters, but ConfigureCommands still
        /// assigns them.
        /// </summary>
        public ICommand ClearOccupancyProgrammingCommand { get; set; }
        public ICommand EnableDisableInFixtureSensorCommand { get; set; }
        public ICommand OpenInFixtureSensorSensitivityPopupCommand { get; set; }
        #endregion
        #region Properties

        public override bool IsWhereProgrammedCommandAllowed
        {
            get
            {
                // False while a sensor is selected, because selecting a sensor leaves SelectedArea
                // null.
                return SelectedArea != null && SelectedArea.IsLeaf && base.IsWhereProgrammedCommandAllowed;
            }
        }

        /// <summary>
        /// Disable or Enable In Fixture Sensor Mode
        /// </summary>
        public bool IsEnableDisableInFixtureSensorAllowed
        {
            get
            {
                return SelectedSensor != null
                    && SelectedSensor.IsInFixtureSensor == true
                    && FeatureFlagType.InFixtureSensorInOccupancy.IsFeatureFlagEnabled();
            }
        }

        /// <summary>
        /// In Fixture Sensor Sensitivity Popup UI is enable on In Fixture Sensor Selection or 
        /// atleast 1 In Fixture Sense is present at the Area
        /// </summary>
        public bool IsInFixtureSensorSensitivityPopupAllowed
        {
            get
            {
                // The feature flag is required in both cases. With an area selected, one
                // in-fixture sensor anywhere in its SensorsAndCSDSensorsModelViewCollection is
                // enough. Only one branch can hold at a time, because area and sensor selection
                // are exclusive.
                return FeatureFlagType.InFixtureSensorInOccupancy.IsFeatureFlagEnabled()
                    && ((SelectedSensor != null && SelectedSensor.IsInFixtureSensor == true)
                    || (SelectedArea != null && SelectedArea.SensorsAndCSDSensorsModelViewCollection.Any(x=>x.IsInFixtureSensor==true)));
            }
        }


        public ObservableCollection<int> SensorTimeoutCollection
        {
            get { return this.sensorTimeoutCollection; }
        }

        public bool IsSensorTimeoutPopupVisible
        {
            get
            {
                return this.isSensorTimeoutPopupVisible;
            }
            set
            {
                // The equality guard keeps repeated assignments of the same value from raising
                // redundant change notifications.
                if (this.isSensorTimeoutPopupVisible != value)
                {
                    this.isSensorTimeoutPopupVisible = value;
                    this.RaisePropertyChangedEvent("IsSensorTimeoutPopupVisible");
                }
            }
        }

        public bool IsAreasWithoutSensorVisible
        {
            get
            {
                return this.isAreasWithoutSensorVisible;
            }
            set
            {
                // This setter has no equality guard, so assigning the current value still reruns
                // the selection rules in AreaWithoutSensorVisibilityChanged and still raises the
                // notification.
                this.isAreasWithoutSensorVisible = value;
                AreaWithoutSensorVisibilityChanged(this.isAreasWithoutSensorVisible);
                this.RaisePropertyChangedEvent("IsAreasWithoutSensorVisible");
            }
        }

        public ProductType CurrentProductType
        {
            get
            {
                // Read from the configuration singleton on every get; no change notification is
                // raised for it here.
                return GulliverConfiguration.Instance.ProductType;
            }
        }

        public bool EnableOccSensorProgramming
        {
            get
            {
                return this.enableOccSensorProgramming;
            }
            set
            {
                if (this.enableOccSensorProgramming != value)
                {
                    this.enableOccSensorProgramming = value;
                    this.OnPropertyChanged("EnableOccSensorProgramming");
                    // Disabling programming deselects any selected sensor. The SelectedSensor
                    // setter then publishes the deselect event and persists nothing, because the
                    // new value is null.
                    if (!this.enableOccSensorProgramming)
                    {
                        if (SelectedSensor != null)
                        {
                            AreaModelView owningArea = (AreaModelView)SelectedSensor.GetAncestorObject(ObjectType.Area);
                            SelectedSensor = null;
                            SelectedArea = owningArea;
                        }
                       
                    }
                    // Published on every change, both enabling and disabling, and carries the new
                    // value as data.
                    UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.OccupancyProgrammingEnabled, value);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                }
            }
        }

        public OccupancySensorModelView SelectedSensor
        {
            get { return this.selectedSensor; }
            private set
            {
                if (this.selectedSensor != value)
                {
                    // The previous sensor is deselected in this UI context and announced before
                    // the new one is stored, so listeners see the deselect event before the select
                    // event.
                    if (this.selectedSensor != null)
                    {
                        this.selectedSensor.IsSelected[this.UIContext] = false;
                        UIEventArgs args = new UIEventArgs(UIContext, this.selectedSensor);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);
                    }
                    this.selectedSensor = value;
                    if (this.selectedSensor != null)
                    {
                        this.selectedSensor.IsSelected[this.UIContext] = true;
                        UIEventArgs args = new UIEventArgs(UIContext, this.selectedSensor);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                        // Records the sensor's owning area with the base helper, so the area can
                        // be restored when the user returns to this view.
                        PersistAreaAcrossView((AreaModelView)SelectedSensor.GetAncestorObject(ObjectType.Area));
                    }
                    // Runs on every change, including to null, which keeps sensor and area
                    // selection exclusive.
                    SelectedArea = null;
                    this.OnPropertyChanged("SelectedSensor");
                    // The group is derived from the current selection, so it is re-announced
                    // together with the sensor.
                    this.OnPropertyChanged("SelectedOccupancyGroupModelView");
                    // Whether paste is possible depends on the selected target, so the command
                    // re-queries its CanExecute.
                    RaiseCanExecuteChanged<object>(this.PasteOccupancyProgrammingCommand);
                }
            }
        }

        public OccupancyGroupModelView SelectedOccupancyGroupModelView
        {
            get
            {
                // The area takes precedence over the sensor. The result is null when neither is
                // selected, and callers such as paste and clear then have no target.
                OccupancyGroupModelView occupancyGroupModelView = null;
                if (this.SelectedArea != null)
                {
                    occupancyGroupModelView = SelectedArea.OccupancyGroupModelView;
                }
                else if (this.SelectedSensor != null)
                {
                    occupancyGroupModelView = SelectedSensor.OccupancyGroupModelView;
                }
                return occupancyGroupModelView;
            }
        }
        #endregion

        #region Methods

        #region Public Methods
        public override void Initialize()
        {
            // The base runs first; then this screen marks itself as the occupancy action, which
            // SelectFirstLeafArea compares with the application's selected action.
            base.Initialize();
            this.currentProgramAction = ProgramAction.ProgramOccupancy;
            // Appends the values to the existing collection without clearing it first.
            FillSensorTimeoutCollection();
        }
        #endregion

        #region Protected/Private Methods
        protected override void ConfigureCommands()
        {
            // Base commands are configured first, then the occupancy-specific ones are added.
            base.ConfigureCommands();
            ShowSensorTimeoutPopUpCommand = new DelegateCommand<object>(ShowSensorTimeoutPopup);
            CloseSensorTimeoutPopUpCommand = new DelegateCommand<object>(CloseSensorTimeoutPopup);
            ConfigureAllAreasPopupCommand = new DelegateCommand<object>(ShowConfigureAllAreas);
            
            DefineAreasToDependOnPopupCommand = new DelegateCommand<AreaModelView>(DefineAreaDependency);
            CopyOccupancyProgrammingCommand = new DelegateCommand<object>(CopyOccupancyProgramming);
            // Paste is the only command here with a CanExecute predicate. It is refreshed after
            // copy, after selection or control-type changes, and in RaiseCommandCanExecute.
            PasteOccupancyProgrammingCommand = new DelegateCommand<object>(PasteProgrammableItem, CanPasteProgrammableItem);
            ClearOccupancyProgrammingCommand = new DelegateCommand<object>(this.ClearCustomProgrammingAndEngraving);
            // The parameter is expected to be a SensorModelView, whose parent model view holds the
            // in-fixture mode.
            EnableDisableInFixtureSensorCommand = new DelegateCommand<SensorModelView>(EnableDisableInFixtureSensor);
            OpenInFixtureSensorSensitivityPopupCommand = new DelegateCommand<object>(OpenInFixtureSensorSensitivityPopup);
    }

        private void ClearCustomProgrammingAndEngraving(object obj)
        {
            // The conditions short-circuit from left to right, so the confirmation dialog only
            // appears when CanClearExecute reports that clearing is possible.
            if (SelectedOccupancyGroupModelView != null && SelectedOccupancyGroupModelView.CanClearExecute() && this.ConfirmFromUser() && SelectedOccupancyGroupModelView.ProgrammingModelView != null)
            {
                SelectedOccupancyGroupModelView.ProgrammingModelView.ClearPresetAssignments();
                // If the group that was just cleared is the object on the clipboard, the clipboard
                // is emptied too, so its cleared programming cannot be pasted elsewhere.
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject == this.SelectedOccupancyGroupModelView)
                {
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
            }
        }

        private bool ConfirmFromUser()
        {
            // Only an OK result counts as confirmation; any other dialog result leaves the default
            // of false.
            bool confirmedByUser = false;
            string title = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LANG_CLEAR_OCC_DIALOGUE_TITLE);
            string clearOccupancyConfirmation = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LANG_CLEAR_OCC_DIALOGUE_CONTENT);
            var userClicked = this.MessageDialogService.ShowOkCancel(clearOccupancyConfirmation, CustomDialogIcons.Question, title);
            if (userClicked == CustomDialogResults.OK)
            {
                confirmedByUser = true;
            }
            return confirmedByUser;
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Switching the application view persists and deselects the current area (see
            // OnProjectModeChange).
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectModeChange, QuantumResiUICommunicationType.SwitchApplicationView);
            // Reacts only when the action-change request is in the Programming context and names
            // occupancy programming.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivateActionChangeRequested, QuantumResiUICommunicationType.ActivateActionChangeRequested, args => args.UIContext == UIContext.Programming && args.Data == ProgramAction.ProgramOccupancy);
            // Only modifications reported from the occupancy-programming context refresh the
            // selected sensor.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCurrentSelectedOccupancyProgrammingModified, QuantumResiUICommunicationType.OccupancyProgrammingModified, args => args.UIContext == QuantumResiUIContext.ProgrammingOccupancy);
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            // Only a deselection of the Program tab at application level is handled here; the base
            // handler runs for every deselection afterwards.
            if (eventArguments.UIContext == UIContext.Application && eventArguments.Data == ApplicationMainTab.Program)
            {
                ObjectDeSelectedEventhandler(eventArguments);
            }
            base.OnObjectDeSelected(eventArguments);
        }

        /// <summary>
        /// Handles three sources of selection. A Program-tab selection reruns area selection, an
        /// occupancy control-type change clears a stale clipboard, and a subsystem tree selection
        /// re-picks an area. The base handler always runs afterwards.
        /// </summary>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            if (eventArguments.UIContext == UIContext.Application && eventArguments.Data == ApplicationMainTab.Program)
            {
                this.ObjectSelectedEventhandler(eventArguments);
            }
            else if (eventArguments.UIContext == QuantumResiUIContext.ProgrammingOccupancy && eventArguments.Data is OccupancyControlType)
            {
                OnOccupancyControlTypeChanged(eventArguments);
            }
            else if (eventArguments.UIContext == QuantumResiUIContext.SubsystemSelectorTreeView
                && eventArguments.Data is AreaModelView)
            {
                OnSelectedSubsystemChanged(eventArguments);
            }
            base.OnObjectSelected(eventArguments);
        }

        protected override void SelectFirstLeafArea()
        {
            // If occupancy is already the application's current action, the persisted area is
            // restored; otherwise the first leaf area that has a sensor is chosen.
            if (ApplicationViewModel.Instance.SelectedProgramAction == this.currentProgramAction)
            {
                UpdateSelectedArea();
            }
            else
            {
                SelectFirstLeafAreaWithOccupancySensor();
            }
        }

        protected override void OnSelectedAreaChanged()
        {
            // Refreshes the where-programmed availability and command state, and the derived
            // group, whenever the area changes.
            RaisePropertyChangedEvent("IsWhereProgrammedCommandAllowed");
            RaiseCanExecuteChanged<object>(OpenWhereProgrammedWindowCommand);
            this.OnPropertyChanged("SelectedOccupancyGroupModelView");
        }

        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            // Ignores the command parameter and always opens the window for the selected area's
            // occupancy group. IsWhereProgrammedCommandAllowed requires a selected area before
            // this can run.
            base.OpenWhereProgrammedWindow(SelectedArea.OccupancyGroupModelView);
        }

        protected void OpenInFixtureSensorSensitivityPopup(object parameter)
        {
            // Act as clicked area;
            var dialogHandle = PrepareDialog("InFixtureSensorSensitivityPopupView");
            // A SensorModelView parameter is replaced by its parent enclosure device. Any other
            // parameter is passed through an AreaModelView cast, so a parameter of neither type
            // publishes null data.
            UIEventArgs areaArgs = null;
            var sensorModelView = parameter as SensorModelView;
            if (sensorModelView != null)
            {
               areaArgs = new UIEventArgs(QuantumResiUIContext.EditSensorSettings, sensorModelView.ParentModelView as EnclosureDeviceModelView);
            }
            else
            {
               areaArgs = new UIEventArgs(QuantumResiUIContext.EditSensorSettings, parameter as AreaModelView);
            }

            // The selection is published in the EditSensorSettings context before the modal dialog
            // is shown.
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(areaArgs);
            ShowViewAsModalDialog(dialogHandle, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DLG_INFIXTURESENSOR_SENSITIVITY_TITLE));
        }

        private void ObjectSelectedEventhandler(UIEventArgs obj)
        {
            // A Program-tab selection reruns the area selection rules of SelectFirstLeafArea.
            SelectFirstLeafArea();
        }

        private void OnProjectModeChange(UICommunicationEventArgs obj)
        {
            // The area is persisted before it is deselected in this UI context, so the stored
            // selection survives the view switch.
            this.PersistSelectedAreaAcrossView();
            if (this.SelectedArea != null)
            {
                this.SelectedArea.IsSelected[this.UIContext] = false;
            }
        }

        private void OnActivateActionChangeRequested(UICommunicationEventArgs obj)
        {
            this.PersistSelectedAreaAcrossView();
        }

        private void ObjectDeSelectedEventhandler(UIEventArgs obj)
        {
            // A selected sensor already persisted its owning area in the SelectedSensor setter, so
            // the area is persisted here only when no sensor is selected.
            if (this.SelectedSensor == null)
            {
                this.PersistSelectedAreaAcrossView();
            }
        }

        private void OnOccupancyControlTypeChanged(UIEventArgs args)
        {
            //reset clipboard if user copped OCC data of the area
            if (this.SelectedArea != null && EqualityComparer<object>.Default.Equals(Singleton<Clipboard>.Instance.CurrentClipboardObject, this.SelectedArea.OccupancyGroupModelView))
            {
                Singleton<Clipboard>.Instance.ClearClipboard();
            }
            this.RaiseCanExecuteChanged<object>(PasteOccupancyProgrammingCommand);
        }

        private void OnCurrentSelectedOccupancyProgrammingModified(UICommunicationEventArgs obj)
        {
            // Only a selected sensor is refreshed here; a selected area is not notified by this
            // handler.
            if (this.SelectedSensor != null)
            {
                this.SelectedSensor.HasOccupancyProgrammingChanged();
            }
        }

        private void EnableDisableInFixtureSensor(SensorModelView sensor)
        {
            // The in-fixture mode is switched on the enclosure device that is the sensor's parent,
            // not on the sensor model view.
            EnclosureDeviceModelView sensorProxy = sensor.ParentModelView as EnclosureDeviceModelView;
            sensorProxy.EnclosureDevice.EnableDisableInFixtureSensorMode();
        }

        private void ShowSensorTimeoutPopup(object parameter)
        {
            IsSensorTimeoutPopupVisible = true;
        }

        private void CloseSensorTimeoutPopup(object parameter)
        {
            IsSensorTimeoutPopupVisible = false;
        }

        private void CopyOccupancyProgramming(object args)
        {
            // The clipboard entry is tagged with the DefineProgramOccupancy context, and
            // CanPasteProgrammableItem compares the clipboard's context with this view's
            // UIContext.
            Singleton<Clipboard>.Instance.SetData(this.SelectedOccupancyGroupModelView, QuantumResiUIContext.DefineProgramOccupancy);
            RaiseCanExecuteChanged<object>(this.PasteOccupancyProgrammingCommand);
        }

        private bool CanPasteProgrammableItem(object sender)
        {
            bool canPaste = false;

            // Paste requires a clipboard object from a matching UI context that is an occupancy
            // group.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is OccupancyGroupModelView)
            {
                OccupancyGroupModelView occupancyGroupModelView = (OccupancyGroupModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;
                // A target group must exist, and it must differ from the copied group, so a group
                // cannot be pasted onto itself.
                canPaste = this.SelectedOccupancyGroupModelView != null
                                && !this.SelectedOccupancyGroupModelView.Equals(occupancyGroupModelView);
                if (canPaste)
                {
                    // With a sensor selected and a sensor-based source, sensor types decide. With
                    // an area selected and an area-based source, control types decide. Any mixed
                    // pairing, such as a selected sensor and a source group with no sensor, leaves
                    // canPaste false.
                    if (this.SelectedSensor != null && occupancyGroupModelView.AssociatedOccupancySensorModelView != null)//checks for null sensors
                    {
                        canPaste = this.IsSensorTypeCompatible(occupancyGroupModelView.AssociatedOccupancySensorModelView.SensorInfo.SensorTypes, this.SelectedOccupancyGroupModelView.AssociatedOccupancySensorModelView.SensorInfo.SensorTypes);
                    }
                    else if (this.SelectedArea != null && occupancyGroupModelView.FirstAssignedArea != null)
                    {
                        // The control types must be equal. For example, a source area set to
                        // Either cannot be pasted into a target area with another control type.
                        canPaste = this.SelectedArea.AreaOccupancySettings.AreaOccupancyControlType.Equals(occupancyGroupModelView.GetAssociatedArea().AreaOccupancySettings.AreaOccupancyControlType);
                        if (canPaste)
                        {
                            // Even when both areas are set to Either, a source area that has an
                            // occupancy sensor cannot be pasted into a target that has only
                            // vacancy sensors.
                            if (this.SelectedArea.AreaOccupancySettings.AreaOccupancyControlType == OccupancyControlType.Either
                            && occupancyGroupModelView.GetAssociatedArea().AreaOccupancySettings.AreaHasOccupancySensor && this.SelectedArea.AreaOccupancySettings.AreaHasOnlyVacancySensor)
                                canPaste = false;
                        }
                    }
                    else
                    {
                        canPaste = false;
                    }
                }
            }
            return canPaste;
        }

        private bool IsSensorTypeCompatible(SensorTypes sourceSensorType, SensorTypes destinationSensorType)
        {
            // Compatible unless the source type reports an occupancy sensor and the destination
            // reports a vacancy sensor. For example, occupancy to occupancy gives true, vacancy to
            // occupancy gives true, and occupancy to vacancy gives false.
            bool result = true;
            //If Copied Occupancy data is of a sensor type(OCC Only) and that corresponding OCC data is getting pasted to a Vacancy only sensor 
            //Should not allow
            //Except this all other combinations(source - destination should be allowed)

            if (sourceSensorType.IsOccupancySensor() && destinationSensorType.IsVacancySensor())
            {
                result = false;
            }
          
            return result;
        }

        private void PasteProgrammableItem(object args)
        {
            try
            {
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is OccupancyGroupModelView)
                {
                    OccupancyGroupModelView copiedOccupancyGroupModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as OccupancyGroupModelView;
                    // When the target already holds programming, the user is warned. Only an
                    // explicit No answer cancels the paste.
                    if (this.SelectedOccupancyGroupModelView.ProgrammingModelView.IsProgrammed())
                    {
                        string message = ViewModelBase.languageManager.GetString(I18NStringKey.LANG_WARN_OVERWRITE_CURRENT_PROGRAMMING);
                        if (this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question) == CustomDialogResults.No)
                        {
                            return;
                        }
                    }
                    ProgrammingModelView oldProgrammingModel = null;
                    ProgrammingModelView newProgrammingModel = null;

                    if (copiedOccupancyGroupModelView != null)
                    {
                        // The target's programming is read both before and after the paste, so the
                        // events can name the programming model in place before and after
                        // PasteProgrammableItemIn.
                        oldProgrammingModel = this.SelectedOccupancyGroupModelView.ProgrammingModelView;
                        copiedOccupancyGroupModelView.PasteProgrammableItemIn(this.SelectedOccupancyGroupModelView);
                        newProgrammingModel = this.SelectedOccupancyGroupModelView.ProgrammingModelView;
                    }
                    // Runs after the paste has been applied, so listeners move from the old
                    // programming model to the new one.
                    PublishPasteCompletedEvent(oldProgrammingModel, newProgrammingModel);

                    // Refreshes the programmed indicator on whichever side is selected: the
                    // sensor, or else the area through its HasSensorProgrammed notification.
                    if (this.SelectedSensor != null)
                    {
                        this.SelectedSensor.HasOccupancyProgrammingChanged();
                    }
                    else if (this.SelectedArea != null)
                    {
                        this.SelectedArea.NotifyPropertyChange("HasSensorProgrammed");
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                this.MessageDialogService.ShowError(preValidationException.Message);
            }
        }

        private void PublishPasteCompletedEvent(ProgrammingModelView oldProgrammingModel, ProgrammingModelView newProgrammingModel)
        {
            // The old programming is deselected first, then the pasted programming is selected,
            // both in the occupancy-programming context.
            UIEventArgs args = new UIEventArgs(QuantumResiUIContext.ProgrammingOccupancy, oldProgrammingModel);
            EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);
            ProgrammingModelView pastedProgrammingModel = newProgrammingModel;
            // For simple conditional programming, the first conditional state's programming is
            // selected instead of the container. Index 0 needs at least one state in
            // ConditionalStateModelViewCollection.
            if (newProgrammingModel.ObjectType == ObjectType.SimpleConditionalProgrammingModel)
            {
                pastedProgrammingModel = ((SimpleConditionalProgrammingModelView)newProgrammingModel).ConditionalStateModelViewCollection[0].ProgrammingModelView;
            }
            args = new UIEventArgs(QuantumResiUIContext.ProgrammingOccupancy, pastedProgrammingModel);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }

        private void ShowConfigureAllAreas(object args)
        {
            // Prepares the configure-all-areas view and shows it as a modal dialog with a
            // localised title.
            var dialogHandle = PrepareDialog("ConfigureAllAreasView");
            ShowViewAsModalDialog(dialogHandle, ViewModelBase.languageManager.GetString(I18NStringKey.DLG_CONFIGURE_ALL_TITLE));
        }

        private void DefineAreaDependency(AreaModelView args)
        {
            var dialogHandle = PrepareDialog("DefineDependentAreaView");
            // A UI state query is published in this context with null data before the dependency
            // dialog opens asynchronously. The AreaModelView command parameter is not used.
            EventMessenger.PublishEvent<UIStateQueryEvent, UIEventArgs>(new UIEventArgs(this.UIContext, null));
            ShowViewAsModalDialogAsync(dialogHandle, ViewModelBase.languageManager.GetString(I18NStringKey.DLG_DEFINE_AREA_CONTROL_BUTTON_FUNCTIONALITY_TITLE));
        }


        protected override bool CanSelectNextArea(object sender)
        {
            // Next-area navigation is possible only when a later leaf with sensors exists; deleted
            // leaves are skipped on the way.
            return this.SelectedArea != null && this.GetNextLeafAreaWithOccupancySensor(this.SelectedArea) != null;
        }

        protected override void RaiseCommandCanExecute()
        {
            // Refreshes the base commands, then the paste command, whose availability depends on
            // selection and clipboard state.
            base.RaiseCommandCanExecute();
            ((DelegateCommand<object>)this.PasteOccupancyProgrammingCommand).RaiseCanExecuteChanged();
        }

        protected override bool CanClearClipboard()
        {
            // Adds a condition to the base check: the clipboard may not be cleared while it holds
            // a SensorProxy object.
            return base.CanClearClipboard() &&
                !(Singleton<Clipboard>.Instance.CurrentClipboardObject as DomainObjectModelViewBase).ObjectType.Equals(ObjectType.SensorProxy);
        }

        protected override void SelectNextArea(object parameter)
        {
            // Moves to the next leaf that has sensors. At the last such leaf the selection stays
            // where it is.
            if (this.SelectedArea != null)
            {
                AreaModelView nextArea = this.GetNextLeafAreaWithOccupancySensor(this.SelectedArea);
                if (nextArea != null)
                {
                    this.SelectedArea = nextArea;
                }
            }
        }

        protected override bool CanSelectPreviousArea(object sender)
        {
            // Previous-area navigation skips leaves without sensors, but unlike the forward search
            // it does not check IsDeleted.
            return this.SelectedArea != null && this.GetPreviousLeafAreaWithOccupancySensor(this.SelectedArea) != null;
        }

        protected override void SelectPreviousArea(object parameter)
        {
            // Moves to the previous leaf that has sensors. At the first such leaf the selection
            // stays where it is.
            if (this.SelectedArea != null)
            {
                AreaModelView previousArea = this.GetPreviousLeafAreaWithOccupancySensor(this.SelectedArea);
                if (previousArea != null)
                {
                    this.SelectedArea = previousArea;
                }
            }
        }

        protected override void SelectedItemChanged(object parameter)
        {
            // Null selections are ignored, and so are model views of any type other than Area or
            // OccupancySensor.
            if (parameter == null)
            {
                return;
            }

            DomainObjectModelViewBase modelView = (DomainObjectModelViewBase)parameter;

            switch (modelView.ObjectType)
            {


                case ObjectType.Area:
                    this.OnAreaSelected((AreaModelView)modelView);
                    break;
                case ObjectType.OccupancySensor:
                    this.OnSensorSelected((OccupancySensorModelView)modelView);
                    break;

                default:
                    break;
            }
        }

        private void OnAreaSelected(AreaModelView areaModelView)
        {
            // The sensor is cleared first, so choosing an area always ends any sensor selection.
            this.SelectedSensor = null;
            if (!areaModelView.IsLeaf)
            {
                // A non-leaf area is replaced by a leaf. That is the next leaf with sensors when
                // its descendants have sensors and areas without sensors are hidden; otherwise it
                // is the next leaf of any kind.
                if (areaModelView.DescendantSensorObjectCount > 0 && !this.IsAreasWithoutSensorVisible)
                {
                    areaModelView = this.GetNextLeafAreaWithOccupancySensor(areaModelView);
                }
                else
                {
                    areaModelView = areaModelView.GetNextLeafNode();
                }
            }
            // If no replacement leaf exists, the area selection is left unchanged, although the
            // sensor has already been cleared.
            if (areaModelView != null)
            {
                this.UpdateSelectedArea(areaModelView);
            }
        }

        private void OnSensorSelected(OccupancySensorModelView sensorModelView)
        {

            // The area is cleared before the sensor is set; the sensor setter clears the area
            // again as part of keeping the two exclusive.
            this.SelectedArea = null;
            this.SelectedSensor = sensorModelView;
        }

        private void ExpandAllParentAreas(AreaModelView areaModelView)
        {
            // Walks up the parent chain recursively and expands each ancestor in this UI context,
            // so the selected area becomes visible in the tree.
            AreaModelView parent = areaModelView.ParentModelView as AreaModelView;
            if (parent != null)
            {
                parent.IsExpanded[this.UIContext] = true;
                this.ExpandAllParentAreas(parent);
            }
        }

        private void OnSelectedSubsystemChanged(UIEventArgs args)
        {
            AreaModelView selectedArea = args.Data as AreaModelView;
            // An area with sensor descendants is narrowed to its next leaf with sensors if it is
            // not a leaf itself. The result is then applied through UpdateSelectedArea.
            if (selectedArea.DescendantSensorObjectCount > 0)
            {
                if (!selectedArea.IsLeaf)
                {
                    selectedArea = this.GetNextLeafAreaWithOccupancySensor(selectedArea);
                }
                this.UpdateSelectedArea(selectedArea);
            }
            else
            {
                // For an area without sensors, either the first leaf of the root is selected, when
                // areas without sensors are shown, or the selection is cleared.
                if (this.IsAreasWithoutSensorVisible)
                {
                    this.SelectedArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetNextLeafNode();
                }
                else
                {
                    this.SelectedArea = null;
                }
            }
        }

        private void AreaWithoutSensorVisibilityChanged(bool isAreaVisible)
        {
            // Showing areas without sensors only fills an empty selection with the root's first
            // leaf. Hiding them moves off a selected area that has no sensors to the first leaf
            // with sensors.
            if (isAreaVisible)
            {
                if (this.SelectedArea == null)
                {
                    this.SelectedArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetNextLeafNode();
                }
            }
            else
            {
                if (this.SelectedArea != null && this.SelectedArea.DescendantSensorObjectCount == 0)
                {
                    this.SelectFirstLeafAreaWithOccupancySensor();
                }
            }
        }

        private AreaModelView GetNextLeafAreaWithOccupancySensor(AreaModelView areaModelView)
        {
            // Recurses once per skipped leaf, passing over leaves with no sensor descendants or
            // marked deleted. It returns null when the tree has no further such leaf.
            AreaModelView nextLeafNode = areaModelView.GetNextLeafNode();
            if (nextLeafNode != null)
            {
                if (nextLeafNode.DescendantSensorObjectCount == 0 || nextLeafNode.IsDeleted)
                {
                    nextLeafNode = this.GetNextLeafAreaWithOccupancySensor(nextLeafNode);
                }
            }
            return nextLeafNode;
        }

        private AreaModelView GetPreviousLeafAreaWithOccupancySensor(AreaModelView areaModelView)
        {
            // Recurses backwards over leaves with no sensor descendants and returns null when it
            // passes the first leaf.
            AreaModelView previousLeaf = areaModelView.GetPreviousLeafNode();
            if (previousLeaf != null && previousLeaf.DescendantSensorObjectCount == 0)
            {
                previousLeaf = this.GetPreviousLeafAreaWithOccupancySensor(previousLeaf);
            }
            return previousLeaf;
        }

        private void UpdateSelectedArea()
        {
            AreaModelView selectedAreaFromView = this.SelectedArea;
            // A stored id greater than zero names a persisted area, which is why the cast to uint
            // is made only after that check.
            if (ViewStateManager.Instance.SelectedAreaId > 0)
            {
                AreaModelView selectAreaFromCache = ModelViewCache.GetModelView((uint)ViewStateManager.Instance.SelectedAreaId, typeof(AreaProxy)) as AreaModelView;
                // The cached area replaces the current one when they differ, when nothing is
                // selected, or when the current area is an instance area.
                if (selectedAreaFromView != selectAreaFromCache || selectedAreaFromView == null || (selectedAreaFromView != null && selectedAreaFromView.IsInstanceArea))
                {
                    // A cached area that is not a leaf, is deleted, or is an instance area is
                    // replaced by the base class's next leaf after it.
                    if (selectAreaFromCache != null && (!selectAreaFromCache.IsLeaf || selectAreaFromCache.IsDeleted || selectAreaFromCache.IsInstanceArea))
                    {
                        this.SelectedArea = this.GetNextLeafArea(selectAreaFromCache);
                    }
                    else
                    {
                        this.SelectedArea = selectAreaFromCache;
                    }
                }
            }

            if (this.SelectedArea == null)
            {
                // Falls back to the base class's first-leaf selection when no persisted area could
                // be applied.
                base.SelectFirstLeafArea();
            }

            // A restored leaf without sensors turns on the display of such areas so that the
            // selection stays visible. The setter's rules keep this area, because SelectedArea is
            // not null.
            if (this.SelectedArea != null && this.SelectedArea.IsLeaf && this.SelectedArea.DescendantSensorObjectCount == 0)
            {
                this.IsAreasWithoutSensorVisible = true;
            }
            if (this.SelectedArea != null)
            {
                this.ExpandAllParentAreas(this.SelectedArea);
            }

            // IsSelected is set only when this UI context is already present in the area's
            // selection map and currently false.
            if (this.SelectedArea != null && this.SelectedArea.IsSelected.ContainsContext(this.UIContext) && !this.SelectedArea.IsSelected[this.UIContext])
            {
                this.SelectedArea.IsSelected[this.UIContext] = true;
            }

            // When the selection ends on the same area it started with, the select event and group
            // notification are published here explicitly so that listeners refresh.
            if (this.SelectedArea != null && this.SelectedArea == selectedAreaFromView)
            {
                UIEventArgs args = new UIEventArgs(this.UIContext, this.SelectedArea);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                this.OnPropertyChanged("SelectedOccupancyGroupModelView");
            }
        }

        private void SelectFirstLeafAreaWithOccupancySensor()
        {
            AreaModelView selectedAreaFromView = this.SelectedArea;
            if (!this.IsAreasWithoutSensorVisible)
            {
                // With areas without sensors hidden, the current area is kept only if it is a leaf
                // with sensors; otherwise the search restarts from the root.
                if (this.SelectedArea == null || (this.SelectedArea != null && (!this.SelectedArea.IsLeaf || this.SelectedArea.DescendantSensorObjectCount == 0)))
                {
                    AreaModelView rootArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                    this.SelectedArea = this.GetNextLeafAreaWithOccupancySensor(rootArea);
                }
            }
            else if (this.IsAreasWithoutSensorVisible && this.SelectedArea == null)
            {
                base.SelectFirstLeafArea();
            }

            if (this.SelectedArea != null)
            {
                this.ExpandAllParentAreas(this.SelectedArea);
            }

            // As in UpdateSelectedArea, an unchanged selection is re-announced through an explicit
            // ObjectSelectedEvent.
            if (this.SelectedArea != null && this.SelectedArea == selectedAreaFromView)
            {
                UIEventArgs args = new UIEventArgs(this.UIContext, this.SelectedArea);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
            }
        }
        private void FillSensorTimeoutCollection()
        {
            // The loop bound is inclusive, so the values run from 0 through 300.
            for (int index = 0; index <= 300; index++)
            {
                this.sensorTimeoutCollection.Add(index);
            }

        }

        #endregion

        #endregion
    }
}
