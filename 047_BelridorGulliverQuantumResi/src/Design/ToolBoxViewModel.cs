/*
 * Drives the device toolbox panel for one design action: it loads that action's toolbox, keeps one
 * device bucket and one device entry selected, and enables adding the selected device to the
 * current leaf area. It communicates almost entirely through the event messenger. It listens for
 * picker open and close, drag and drop, area selection, action changes and feature toggles, and it
 * publishes selection, add-device and picker events. Editing runs as a round trip: EditToolBox
 * stores the bucket on ApplicationViewModel and publishes OpenDevicePicker. This instance's own
 * handler then switches it into editing mode, and CloseDevicePicker switches it back. Reset
 * rebuilds the toolbox and hands the new instance back through the same OpenDevicePicker event.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class ToolBoxViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Resolved once, when the type is initialized, and shared by every instance. EditToolBox
        /// uses it as the title of the edit dialog.
        /// </summary>
        private static string toolBoxTitle = languageManager.GetString(I18NStringKey.RG_EditToolBox);

        public override void Initialize()
        {
            base.Initialize();
            IsEditingToolBox = false;

            // The toolbox lookup and per-bucket cleanup are queued to the UI thread and not
            // awaited, so the new-project block below does not wait for them.
            RunOnUIThreadAsync(() =>
            {
                SelectedDeviceToolBox = ProjectModelView.GetInstance.GetDeviceToolboxModelView(this.Action);

                SetSelectedDeviceForAllBuckets();
            });


            // For a new project, both feature-dependent device sets are applied with the numbering
            // flag off. The toggle handlers pass true for that flag instead.
            if (ProjectModelView.GetInstance.IsNew)
            {
                ApplicationViewModel.AddRemoveDevicesAndLegacyTabFromDeviceLocation(false, this.UIContext, PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled);
                ApplicationViewModel.AddRemoveDevicesAndLegacyTabFromDeviceLocation(false, this.UIContext, PreferenceInfoType.GRXAndGXIFeatureEnabled);
            }
        }

        #endregion Fields

        #region Protected Methods

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent(OnOpenDevicePicker, QuantumResiUICommunicationType.OpenDevicePicker);
            SubscribeToUICommunicationEvent(EditToolBoxEnd, QuantumResiUICommunicationType.CloseDevicePicker, null, true);
            SubscribeToUICommunicationEvent(UpdateDeviceColorForToolbox, QuantumResiUICommunicationType.ProjectPropertiesOpened, null, true);

            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(DraggedItemChanged, DragDropCommunicationType.SelectedDraggedItem);
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(MoveDeviceInDeviceBucket, DragDropCommunicationType.CSDDragDrop);            //Listening for the popup loaded event from DevicePickerView. Required to save state of SelectedDeviceBucket when the popup loads.
            SubscribeToUICommunicationEvent(PopUpLoaded, QuantumResiUICommunicationType.DevicePickerLoaded);
            SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(OnDesignActionChanged);
            SubscribeToUICommunicationEvent(ToggleTopExpandCollapseState, QuantumResiUICommunicationType.TopNavExpandCollapseChanged);
            // The filter admits only Design-context selections that carry an AreaModelView, which
            // is what lets OnAreaSelected cast the payload without checking it.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnAreaSelected, uiEventArgs => uiEventArgs.UIContext == UIContext.Design && uiEventArgs.Data is AreaModelView);
            SubscribeToUICommunicationEvent(OnHWIKeypadSupportToggled, QuantumResiUICommunicationType.ToggleHWIKeypadsSupport, args => args.UIContext == QuantumResiUIContext.ProjectProperties);
            SubscribeToUICommunicationEvent(OnGRXAndGXISupportToggled, QuantumResiUICommunicationType.ToggleGRXandGXISupport, args => args.UIContext == QuantumResiUIContext.ProjectProperties);
            SubscribeToUICommunicationEvent(OnDevicePickerDeviceListChanged, QuantumResiUICommunicationType.DevicePickerDeviceListChanged);
        }

        /// <summary>
        /// The payload must be a bool, because it is cast directly. The value is always remembered
        /// in canEnableResetToolboxLink, so an edit session started later can show the link. The
        /// visible flag changes at once only while an edit session is open.
        /// </summary>
        private void OnDevicePickerDeviceListChanged(UICommunicationEventArgs eventArgs)
        {
            if (IsEditingToolBox)
            {
                ShowResetToolboxLink = (bool)eventArgs.Data;
            }
            canEnableResetToolboxLink = (bool)eventArgs.Data;
        }

        /// <summary>
        /// Marks a dragged device entry as selected in this instance's context. Other drag payloads
        /// are ignored.
        /// </summary>
        private void DraggedItemChanged(DragDropEventArgs args)
        {
            if (args.DragDropData.Data is FamilyCategoryPlaceholderModelView placeHolder)
            {
                placeHolder.IsSelected[base.UIContext] = true;
            }
        }

        private void ToggleTopExpandCollapseState(UICommunicationEventArgs eventArgs)
        {
            IsExpanded = (bool)eventArgs.Data;
        }

        private bool isExpanded = true;

        /// <summary>
        /// The setter raises PropertyChanged even when the value is unchanged.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                RaisePropertyChangedEvent("IsExpanded");
            }
        }

        private bool canEnableResetToolboxLink;
        private bool showResetToolboxLink;

        public bool ShowResetToolboxLink
        {
            get { return showResetToolboxLink; }
            set
            {
                showResetToolboxLink = value;
                RaisePropertyChangedEvent("ShowResetToolboxLink");
            }
        }

        /// <summary>
        /// Only AddDeviceCommand has a CanExecute predicate. The other commands are always enabled.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            AddDeviceCommand = new DelegateCommand<object>(AddDevice, CanAddDevice);
            AddNewDeviceBucketCommand = new DelegateCommand<object>(AddNewDeviceBucket);
            EditToolBoxCommand = new DelegateCommand<object>(EditToolBox);
            DeleteFamilyCategoryPlaceholderCommand = new DelegateCommand<object>(DeleteFamilyCategoryPlaceholder);
            ResetToolboxCommand = new DelegateCommand<object>(ResetToolbox);
        }

        /// <summary>
        /// Defaults to DefineControls, and subclasses can override it. It chooses which toolbox is
        /// loaded, prefixes the edit dialog's view name, supplies Name, and filters
        /// OnDesignActionChanged.
        /// </summary>
        protected virtual DesignAction Action
        {
            get { return DesignAction.DefineControls; }
        }

        /// <summary>
        /// First strips models that must not be added to the project (this only has an effect in
        /// the DefineEquipment toolbox), then selects the first remaining entry of each bucket.
        /// Buckets left empty get no selection.
        /// </summary>
        private void SetSelectedDeviceForAllBuckets()
        {
            foreach (var deviceBucket in SelectedDeviceToolBox.DeviceBucketModelViewCollection)
            {
                this.RemoveDeviceFromEquipmentDeviceToolbox(deviceBucket);
                if (deviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count > 0)
                {
                    deviceBucket.FamilyCategoryPlaceholderModelViewCollection[0].IsSelected[UIContext] = true;
                }
            }
        }

        #endregion Protected Methods

        /// <summary>
        /// Reached only from the ProjectProperties context, because of the subscription filter. It
        /// reapplies the device location tabs with the numbering flag set, and announces a legacy
        /// bucket only when the feature ends up enabled.
        /// </summary>
        private void OnHWIKeypadSupportToggled(UICommunicationEventArgs parameter)
        {
            ApplicationViewModel.AddRemoveDevicesAndLegacyTabFromDeviceLocation(addDevices: true, UIContext, PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled);

            if (ProjectModelView.GetInstance.IsHWIKeypadsFeatureEnabled)
            {
                UICommunicationEventArgs updateLegacyDeviceBucket = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.LegacyDeviceBucketAdded);
                EventMessenger.PublishUICommunicationEvent(updateLegacyDeviceBucket);
            }
        }

        private void OnGRXAndGXISupportToggled(UICommunicationEventArgs parameter)
        {
            ApplicationViewModel.AddRemoveDevicesAndLegacyTabFromDeviceLocation(addDevices: true,UIContext, PreferenceInfoType.GRXAndGXIFeatureEnabled);

            if (ProjectModelView.GetInstance.IsGRXAndGXIFeatureEnabled)
            {
                UICommunicationEventArgs updateLegacyDeviceBucket = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.LegacyDeviceBucketAdded);
                EventMessenger.PublishUICommunicationEvent(updateLegacyDeviceBucket);
            }
        }
        /// <summary>
        /// A bucket payload means the edit dialog is opening. A toolbox payload from DefineControls
        /// or DefineEquipment is the rebuilt toolbox published by ResetToolbox. Any other payload,
        /// including null, is ignored.
        /// </summary>
        private void OnOpenDevicePicker(UICommunicationEventArgs args)
        {
            if (args.Data is DeviceBucketModelView)
            {
                OnEditToolBoxStart(args);
            }
            else if (args.UIContext == QuantumResiUIContext.DefineControls || args.UIContext == QuantumResiUIContext.DefineEquipment)
            {
                if (args.Data is DeviceToolboxModelView)
                {
                    OnResetTooBox(args);
                }
            }

        }

        /// <summary>
        /// The reset link appears only if the last device list change reported that a reset is
        /// possible.
        /// </summary>
        private void OnEditToolBoxStart(UICommunicationEventArgs eventArgs)
        {
            IsEditingToolBox = true;
            if (canEnableResetToolboxLink)
            {
                ShowResetToolboxLink = true;
            }
        }

        /// <summary>
        /// Both the action-prefixed view name and the plain name are closed, so the dialog is
        /// dismissed under either registration. Leaving edit mode makes AddDeviceCommand
        /// re-evaluate.
        /// </summary>
        private void EditToolBoxEnd(UICommunicationEventArgs eventArgs)
        {
            ClosePopupView(Action?.ToString() + "EditToolBoxView");
            ClosePopupView("EditToolBoxView");

            IsEditingToolBox = false;

            if (canEnableResetToolboxLink)
            {
                ShowResetToolboxLink = false;
            }
        }

        public string Name
        {
            get { return Action.Label; }
        }

        /// <summary>
        /// Only a real change raises events. It re-queries AddDeviceCommand because CanAddDevice
        /// refuses while editing.
        /// </summary>
        public bool IsEditingToolBox
        {
            get { return isEditingToolBox; }
            set
            {
                if (value != isEditingToolBox)
                {
                    isEditingToolBox = value;
                    AddDeviceCommand.RaiseCanExecuteChanged();
                    RaisePropertyChangedEvent("IsEditingToolBox");
                }
            }
        }

        public bool DevicePickerLoading
        {
            get { return devicePickerLoading; }
            set
            {
                if (value != devicePickerLoading)
                {
                    devicePickerLoading = value;
                    RaisePropertyChangedEvent("DevicePickerLoading");
                }
            }
        }
        /// <summary>
        /// Republishes the current bucket when project properties open, so listeners can refresh
        /// it.
        /// </summary>
        private void UpdateDeviceColorForToolbox(UICommunicationEventArgs eventArgs)
        {
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, SelectedDeviceBucket));
        }

        /// <summary>
        /// Restores the bucket that EditToolBox or AddNewDeviceBucket stored on
        /// ApplicationViewModel before the picker opened. A null stored value leaves the current
        /// selection alone.
        /// </summary>
        private void PopUpLoaded(UICommunicationEventArgs eventArgs)
        {
            if (ApplicationViewModel.Instance.SelectedDeviceBucket != null)
                this.SelectedDeviceBucket = ApplicationViewModel.Instance.SelectedDeviceBucket;
        }
        private DeviceBucketModelView selectedDeviceBucket;
        /// <summary>
        /// Null and filtered-empty buckets never become selected.
        /// </summary>
        public DeviceBucketModelView SelectedDeviceBucket
        {
            get
            {
                return selectedDeviceBucket;
            }
            set
            {
                // Example: with bucket A selected, assigning B clears A's context flag, sets B's,
                // and raises PropertyChanged. The change is published only while editing.
                // Assigning A again does nothing.
                if (selectedDeviceBucket != value && value != null && (value.IsFilteredEmptyDeviceBucket == false))
                {
                    if (selectedDeviceBucket != null)
                        selectedDeviceBucket.IsSelected[base.UIContext] = false;
                    selectedDeviceBucket = value;
                    if (selectedDeviceBucket != null)
                        SelectedDeviceBucket.IsSelected[base.UIContext] = true;
                    RaisePropertyChangedEvent("SelectedDeviceBucket");
                    if (IsEditingToolBox)
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, value));
                }
                else if (value == null)
                {
                    // Null clears the field silently: the old bucket keeps its selected flag and
                    // no PropertyChanged is raised.
                    selectedDeviceBucket = value;
                }
            }
        }

        /// <summary>
        /// Only the class itself assigns this, from Initialize and OnResetTooBox.
        /// </summary>
        public DeviceToolboxModelView SelectedDeviceToolBox
        {
            get
            {
                return selectedDeviceToolBox;
            }
            private set
            {
                if (selectedDeviceToolBox != value)
                {
                    selectedDeviceToolBox = value;
                    if (selectedDeviceToolBox != null)
                    {
                        if (UIContext != null)
                        {
                            selectedDeviceToolBox.IsSelected[UIContext] = true;
                        }
                        // Called without the override flag, so an existing bucket selection
                        // survives a toolbox change. OnDesignActionChanged later replaces a bucket
                        // that is no longer in the toolbox.
                        SetSelectedDeviceBucketAndSelectFirstDevice();
                    }

                    RaisePropertyChangedEvent("SelectedDeviceToolBox");
                }
            }
        }
        private FamilyCategoryPlaceholderModelView selectedFamilyCategoryPlaceholderModelView;
        private bool isEditingToolBox;
        private bool devicePickerLoading;

        /// <summary>
        /// Raises a deselected event for the old entry before the selected event for the new one.
        /// AddDeviceCommand is re-queried even when the value is unchanged.
        /// </summary>
        public FamilyCategoryPlaceholderModelView SelectedFamilyCategoryPlaceholderModelView
        {
            get
            {
                return this.selectedFamilyCategoryPlaceholderModelView;
            }
            set
            {
                if (this.selectedFamilyCategoryPlaceholderModelView != value)
                {
                    if (this.selectedFamilyCategoryPlaceholderModelView != null)
                    {
                        UIEventArgs en = new UIEventArgs(this.UIContext, this.selectedFamilyCategoryPlaceholderModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(en);
                    }
                    this.selectedFamilyCategoryPlaceholderModelView = value;
                    if (this.selectedFamilyCategoryPlaceholderModelView != null)
                    {
                        UIEventArgs en = new UIEventArgs(this.UIContext, this.selectedFamilyCategoryPlaceholderModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(en);
                    }
                }

                AddDeviceCommand.RaiseCanExecuteChanged();
                RaisePropertyChangedEvent("SelectedFamilyCategoryPlaceholderModelView");
            }
        }

        public ICommand AddNewDeviceBucketCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// The new bucket is created in editing mode, selected, and stored on ApplicationViewModel
        /// so PopUpLoaded can restore it. Then the edit dialog opens for it.
        /// </summary>
        private void AddNewDeviceBucket(object args)
        {
            var newDeviceBucket = SelectedDeviceToolBox.AddNewDeviceBucketModelView();
            newDeviceBucket.Mode = ModelViewModes.Editing;
            SelectedDeviceBucket = newDeviceBucket;
            ApplicationViewModel.Instance.SelectedDeviceBucket = SelectedDeviceBucket;
            EditToolBoxCommand.Execute(null);
        }

        public ICommand EditToolBoxCommand
        {
            get;
            private set;
        }

        public ICommand ResetToolboxCommand
        {
            get; private set;
        }

        /// <summary>
        /// The dialog is prepared before OpenDevicePicker is published. This instance also receives
        /// that event, so OnEditToolBoxStart runs through the subscription. A null
        /// SelectedDeviceBucket makes the event a no-op here.
        /// </summary>
        private void EditToolBox(object args)
        {
            string deviceSelectionDialog = Action?.ToString() + "EditToolBoxView";
            
            DialogHandle dialogHandle = PrepareDialog(deviceSelectionDialog);
            ApplicationViewModel.Instance.SelectedDeviceBucket = SelectedDeviceBucket;
            var openDevicePicker = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.OpenDevicePicker, SelectedDeviceBucket);
            EventMessenger.PublishUICommunicationEvent(openDevicePicker);
            DevicePickerLoading = false;
            ShowViewAsModalDialog(dialogHandle, toolBoxTitle);
        }

        /// <summary>
        /// Nothing changes unless the user confirms with OK, and the reset applies only in the
        /// DefineControls and DefineEquipment contexts.
        /// </summary>
        private void ResetToolbox(object args)
        {
            string message = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager.GetManager().GetString(I18NStringKey.VisualId_Resetting_Device_Toolbox);
            string confirmationDialogTitle = languageManager.GetString(I18NStringKey.ResetToolboxConfirmationDialogTitle);
            var messageBoxResult = this.MessageDialogService.ShowOkCancel(message, CustomDialogIcons.Warning, confirmationDialogTitle);
            if (messageBoxResult == CustomDialogResults.OK)
            {
                if (UIContext == QuantumResiUIContext.DefineControls || UIContext == QuantumResiUIContext.DefineEquipment)
                {         
                    // The toolbox is cleared, then rebuilt from reference info. The legacy,
                    // feature-dependent, hospitality and circuit selector buckets are then
                    // re-added, all with their flag set to true.
                    ProjectModelView.GetInstance.IsQSGEcoDaliFeatureEnabled = false;
                    ProjectModelView.GetInstance.ClearToolbox(this.Action);
                    DeviceToolboxModelView deviceToolboxModelView = ProjectModelView.GetInstance.InitializeDeviceToolboxFromReferenceInfo(this.Action);
                    ApplicationViewModel.AddLegacyDeviceBucket(true, this.UIContext);
                    ApplicationViewModel.AddRemoveDevicesAndLegacyTabFromDeviceLocation(true, this.UIContext, PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled);
                    ApplicationViewModel.AddRemoveDevicesAndLegacyTabFromDeviceLocation(true, this.UIContext, PreferenceInfoType.GRXAndGXIFeatureEnabled);                    
                    ApplicationViewModel.AddHospitalityDeviceBucket(true, this.UIContext);
                    ApplicationViewModel.AddCircuitSelectorPanelBucket(true, this.UIContext);
                    // The rebuilt toolbox travels back through OpenDevicePicker, where
                    // OnResetTooBox installs it.
                    var openDevicePickerEvent = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.OpenDevicePicker, deviceToolboxModelView);
                    EventMessenger.PublishUICommunicationEvent(openDevicePickerEvent);
                }
            }
        }

        /// <summary>
        /// The context check keeps an instance for another action from adopting a toolbox that is
        /// not its own.
        /// </summary>
        private void OnResetTooBox(UICommunicationEventArgs eventArgs)
        {
            if (UIContext == eventArgs.UIContext)
            {
                if (eventArgs.Data is DeviceToolboxModelView deviceToolboxModelView)
                {
                    SelectedDeviceToolBox = deviceToolboxModelView;
                    // Re-applies the equipment filtering and first-entry selection to the new
                    // toolbox's buckets.
                    SetSelectedDeviceForAllBuckets();
                }
            }
        }

        public ICommand AddDeviceCommand
        {
            get;
            private set;
        }


        private AreaModelView selectedArea;
        /// <summary>
        /// Every assignment re-queries AddDeviceCommand, because the area decides whether a device
        /// can be added.
        /// </summary>
        public AreaModelView SelectedArea
        {
            get { return selectedArea; }
            set
            {
                selectedArea = value;
                RaisePropertyChangedEvent("SelectedArea");
                RaiseCanExecuteChanged(AddDeviceCommand);
            }
        }

        private void OnAreaSelected(UIEventArgs uiEventArgs)
        {
            SelectedArea = (AreaModelView)uiEventArgs.Data;
        }

        /// <summary>
        /// Example: with a leaf area selected, no edit session open, and a selected entry that has
        /// ModelInfo, this returns true. A non-leaf area, or an open edit dialog, returns false.
        /// </summary>
        protected virtual bool CanAddDevice(object args)
        {
            return selectedArea != null
                   && selectedArea.IsLeaf
                   && !IsEditingToolBox
                   && SelectedFamilyCategoryPlaceholderModelView != null
                   && SelectedFamilyCategoryPlaceholderModelView.ModelInfo != null;
        }

        /// <summary>
        /// The argument must be a FamilyCategoryPlaceholderModelView. It becomes the selected entry
        /// before AddNewDevice is published, so handlers of that event see it. ProcessorLinkUpdated
        /// follows.
        /// </summary>
        private void AddDevice(object args)
        {
            SelectedFamilyCategoryPlaceholderModelView = args as FamilyCategoryPlaceholderModelView;
            SelectedFamilyCategoryPlaceholderModelView.IsSelected[base.UIContext] = true;

            UICommunicationEventArgs addNewDevice = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.AddNewDevice);
            EventMessenger.PublishUICommunicationEvent(addNewDevice);

            UICommunicationEventArgs processorLinkUpdated = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ProcessorLinkUpdated);
            EventMessenger.PublishUICommunicationEvent(processorLinkUpdated);
        }

        private DeviceToolboxModelView selectedDeviceToolBox;

        #region Methods

        /// <summary>
        /// Does nothing when there is no toolbox, or when every bucket is filtered empty. Without
        /// the override, an already selected bucket is kept.
        /// </summary>
        private void SetSelectedDeviceBucketAndSelectFirstDevice(bool overrideCurrentlySelectedBucket = false)
        {
            if (selectedDeviceToolBox == null)
            {
                return;
            }

            DeviceBucketModelViewCollection deviceBuckets = selectedDeviceToolBox.DeviceBucketModelViewCollection;
            if (deviceBuckets != null)
            {
                if (deviceBuckets.FirstOrDefault(dbmv => dbmv.IsFilteredEmptyDeviceBucket == false) != null)
                {
                    if (overrideCurrentlySelectedBucket || SelectedDeviceBucket == null)
                    {
                        // Picks the first bucket that is not filtered empty and marks its first
                        // entry as selected.
                        SelectedDeviceBucket = deviceBuckets.First(dbmv => dbmv.IsFilteredEmptyDeviceBucket == false);
                        if (SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.Count > 0)
                        {
                            SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection[0].IsSelected[UIContext] = true;
                        }
                    }
                }
            }
        }

        #endregion

        public ICommand DeleteFamilyCategoryPlaceholderCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Arguments that are not device entries are ignored.
        /// </summary>
        private void DeleteFamilyCategoryPlaceholder(object args)
        {
            FamilyCategoryPlaceholderModelView familyCategoryPlaceholderModelView = null;
            if (args is FamilyCategoryPlaceholderModelView)
            {
                familyCategoryPlaceholderModelView = args as FamilyCategoryPlaceholderModelView;
                DeleteSelectedFamilyCategoryPlaceHolder(familyCategoryPlaceholderModelView);
            }
        }

        private void DeleteSelectedFamilyCategoryPlaceHolder(FamilyCategoryPlaceholderModelView familyCategoryPlaceholderModelView)
        {
            if (familyCategoryPlaceholderModelView != null)
            {
                // The index is captured before Delete, because the entry leaves the collection.
                int selectedIndex = familyCategoryPlaceholderModelView.Index;

                familyCategoryPlaceholderModelView.Delete();
                // Selection moves to the previous entry, falling back to the last one. Example:
                // deleting index 3 of 5 leaves 4 entries and selects index 2. Deleting index 0
                // gives -1, so the last entry, index 3, is selected. When the bucket empties,
                // nothing is selected.
                selectedIndex--;
                var deviceBucketCount = SelectedDeviceBucket?.FamilyCategoryPlaceholderModelViewCollection.Count ?? 0;
                if (SelectedDeviceBucket != null && deviceBucketCount > 0)
                {
                    if (selectedIndex >= 0 && selectedIndex < deviceBucketCount)
                    {
                        SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection[selectedIndex].IsSelected[base.UIContext] = true;
                        return;
                    }
                    SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection[deviceBucketCount - 1].IsSelected[base.UIContext] = true;
                }
            }
        }

        /// <summary>
        /// Only a drop onto another device entry reorders. The entries are located in
        /// SelectedDeviceBucket, which is assumed to be set.
        /// </summary>
        private void MoveDeviceInDeviceBucket(DragDropEventArgs eventArgs)
        {
            var draggedItem = eventArgs.DragDropData.DraggedItem as FamilyCategoryPlaceholderModelView;
            var dropPosition = eventArgs.DragDropData.DropPosition as FamilyCategoryPlaceholderModelView;
            
            if (dropPosition != null)
            {
                var targetIndex = SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.IndexOf(dropPosition);
                var currentIndex = SelectedDeviceBucket.FamilyCategoryPlaceholderModelViewCollection.IndexOf(draggedItem);
                // The target index is adjusted for the dragged item's own slot. Example: in
                // [A,B,C,D], dropping A (0) before C (2) gives target 1, so the result is
                // [B,A,C,D]. Dropping D (3) after B (1) gives target 2, so the result is
                // [A,B,D,C].
                if (eventArgs.DragDropData.IsBeforeTargetPosition
                    && currentIndex < targetIndex)
                {
                    --targetIndex;
                }
                else if (!eventArgs.DragDropData.IsBeforeTargetPosition
                          && currentIndex > targetIndex)
                {
                    ++targetIndex;
                }

                // A drop that lands on the item's current index is skipped.
                if (targetIndex != currentIndex)
                {
                    SelectedDeviceBucket.MoveFamilyCategoryPlaceholderModelView(targetIndex, draggedItem);
                }
            }
        }

        /// <summary>
        /// Reacts only when this instance's action becomes active. It republishes the selected
        /// entry so listeners can resync.
        /// </summary>
        private void OnDesignActionChanged(UIEventArgs<DesignAction> eventArgs)
        {
            if (eventArgs.Data == Action)
            {
                var familyCategoryPlaceholderModelView = new UIEventArgs(this.UIContext, this.selectedFamilyCategoryPlaceholderModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(familyCategoryPlaceholderModelView);
                // Re-picks the first usable bucket when none is selected, or when the selected one
                // is no longer in this toolbox, for example after a reset.
                if (this.selectedDeviceBucket == null || !this.selectedDeviceToolBox.DeviceBucketModelViewCollection.Contains(this.selectedDeviceBucket))
                {
                    SetSelectedDeviceBucketAndSelectFirstDevice(true); 
                }
            }
        }
        /// <summary>
        /// Takes effect only for the DefineEquipment toolbox. For each family category of models
        /// excluded from the project, it deletes the first entry whose model lists that category.
        /// Each deletion also moves the selection within SelectedDeviceBucket.
        /// </summary>
        protected void RemoveDeviceFromEquipmentDeviceToolbox(DeviceBucketModelView deviceBucket)
        {
            if (SelectedDeviceToolBox.ActionId != DesignAction.DefineEquipment)
                return;

            foreach (FamilyCategoryInfo familyCategoryInfo in Project.Fetch().GetDPMModelsNotToBeAddedInTheProject().SelectMany(m => m.FamilyCategoryInfoList))
            {
                FamilyCategoryPlaceholderModelView p = deviceBucket.FamilyCategoryPlaceholderModelViewCollection.FirstOrDefault(p => p.ModelInfo != null && p.ModelInfo.FamilyCategoryInfoList.Contains(familyCategoryInfo));
                if (p != null)
                    DeleteFamilyCategoryPlaceholder(p);
            }
        }
    }
}
