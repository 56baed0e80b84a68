/*
 * Manages selection and editing for dynamic keypad devices. It tracks which element of the
 * device's touchscreen UI tree is selected: a touchscreen keypad, a place tile function group or a
 * load control. The button being programmed lives in the base class's SelectedProgrammableItem and
 * is exposed two ways, as a configurable touch button or as one of the device's bottom three hard
 * buttons. Tree clicks, collection changes and parent property changes go through the
 * GetNextAvailableElementInDynamicKeypad overloads, which walk function group, area, device and
 * then global groups to find the first selectable element. Setting SelectedDynamicKeypadElement
 * moves listeners, publishes deselect and select events and refreshes the copy and paste commands.
 * Layout changes are checked against the device's button-and-label limit, and pastes run inside an
 * AssignableObjectValueCalculator Begin/Commit pair.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.Windows.Input;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    /// <summary>
    /// Accepts only devices that IsDeviceTypeSupported reports as dynamic keypads. The selected
    /// element is kept in selectedDynamicKeypadElement, and the selected button stays in the
    /// inherited SelectedProgrammableItem, so both button properties below are views over that
    /// single value.
    /// </summary>
    public class DynamicKeypadButtonSelectorViewModel : ProgrammableButtonSelectorViewModel
    {
        #region commands

        /// <summary>
        /// Bound to SelectedTouchKeypadChanged. It takes the clicked tree node (keypad, function
        /// group, area or device UI) and turns it into the first selectable element beneath or
        /// around it.
        /// </summary>
        public ICommand SelectedTouchKeypadChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs OpenConfigurationPage, which shows the keypad configuration view as a modal dialog
        /// for the selected device.
        /// </summary>
        public ICommand OpenConfigurationPageCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs SelectedRowConfigurationChanged. The parameter is an ArrayList holding a
        /// SelectedRowConfiguration followed by a TouchscreenAudioKeypadRowConfigurationType, and
        /// the handler only checks the proposed row layout against the button limit.
        /// </summary>
        public ICommand SeletedRowConfigurationChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs ShowDKPConfigInformationPopUp. Nothing shown here sets the flag back to false, so
        /// hiding the popup relies on the public setter of IsConfigureDKPInformationPopupVisible.
        /// </summary>
        public ICommand ShowDKPConfigInformationPopUpCommand
        {
            get;
            private set;
        }

        #endregion

        #region override methods

        /// <summary>
        /// When the newly selected button has no programming model yet, one is created from the
        /// project's designated programming model type. Both derived button properties are then
        /// re-raised, because each of them reads the same SelectedProgrammableItem.
        /// </summary>
        protected override void OnProgrammableItemChanged()
        {
            base.OnProgrammableItemChanged();

            // The check is skipped for buttons that already have a programming model, so their
            // existing model type is kept.
            if (SelectedProgrammableItem != null && SelectedProgrammableItem.ProgrammingModelView == null)
            {
                KeypadButtonModelView keypadButtonModelView = SelectedProgrammableItem as KeypadButtonModelView;
                PreferenceManagerModelView preferenceManager = PreferenceManagerModelView.GetInstance;
                PreferenceDomainObjectBase projectPreferenceDomainObj = preferenceManager.GetProjectPreference(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.Programming_DefaultProgrammingModel);
                // Assignable is used when the project has no preference stored for the designated
                // programming model type.
                ProgrammingModelType programmingModelType = ProgrammingModelType.Assignable;

                if (projectPreferenceDomainObj != null)
                {
                    // The preference value is stored untyped and is cast straight to the enum.
                    programmingModelType = (ProgrammingModelType)projectPreferenceDomainObj.PreferenceValue;
                }

                keypadButtonModelView.SetProgrammingModel(programmingModelType);

                // A null IsIRButton counts as not IR. Only IR buttons skip the hold setup for the
                // programming model type.
                if (!keypadButtonModelView.IsIRButton.HasValue || !keypadButtonModelView.IsIRButton.Value)
                {
                    keypadButtonModelView.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
                }
            }

            // One of these two properties becomes null whenever the other gets a value, so both
            // must be raised together for the hard-button and touch-button views to stay
            // consistent.
            this.OnPropertyChanged("SelectedDynamicKeypadHardButton");
            this.OnPropertyChanged("SelectedDynamicKeypadConfigurableButton");
        }

        protected override void OnSelectedDeviceChanged()
        {
            // Runs first so SelectedDevice already refers to the new device before the listeners
            // and the initial element are set up for it.
            base.OnSelectedDeviceChanged();
            if (SelectedDevice != null)
            {
                // Subscribes to the new device's area collection so that adding or removing an
                // area re-runs SetDynamicKeypadElement. OnBeforeSelectedDeviceChanged removes this
                // subscription from the old device.
                this.AddCollectionChanged();
            }

            this.SetDynamicKeypadElement();
        }

        #endregion

        #region event handling

        /// <summary>
        /// Backing field for IsConfigureDKPInformationPopupVisible.
        /// </summary>
        private bool configureDKPInformationPopupVisible;

        ///<summary>
        /// It handles the touch keypad's PropertyChanged
        ///</summary>
        private void CurrentTouchKeypad_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // This handler is attached only for the duration of clipboardTouchKeypad.PasteKeypad
            // in PerformPasteDevice. Only a change of keypad layout is acted on.
            if (eventArgs.Value.PropertyName == "TouchscreenKeypadInfo")
            {
                (SelectedDevice as DynamicKeypadModelView).ResetEngravingDataForCurrentTouchKeypad();
                // After engraving is reset, the first button of the device's current keypad is
                // selected, so the selection belongs to the new layout.
                // SelectedTouchscreenKeypadInfo is then raised so bound views show the pasted
                // layout.
                this.SelectedDynamicKeypadConfigurableButton = (SelectedDevice as DynamicKeypadModelView).CurrentTouchscreenKeypadModelView.KeypadButtonModelViewCollection[0];
                this.RaisePropertyChangedEvent("SelectedTouchscreenKeypadInfo");
            }
        }

        /// <summary>
        /// It handles the touch screen area's CollectionChanged
        /// </summary>
        private void TouchScreenAreaUserInterfaceModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // Any change to the area collection throws away the current element and selects again
            // from the whole device.
            this.SetDynamicKeypadElement();
        }

        /// <summary>
        ///  It sets DynamicKeypad Element.
        /// </summary>
        private void SetDynamicKeypadElement()
        {
            // Selects the first available element of the device through the device-level search.
            // If that element is a keypad with buttons, its first button is selected as well. If
            // no element is found and no hard button is selected yet, the first of the bottom
            // three hard buttons is selected. Example: a device with no keypads, no place tiles
            // and no global keypads gives a null element, so BottomThreeButtons[0] becomes the
            // programmable item.
            if (this.SelectedDevice != null)
            {
                var tsDeviceUserInterface = ((DynamicKeypadModelView)this.SelectedDevice).TouchscreenDeviceUserInterfaceModelView;
                // When the device has no touchscreen UI, the element is not changed here. During a
                // device switch it is already null because OnBeforeSelectedDeviceChanged cleared
                // it.
                if (tsDeviceUserInterface != null)
                {
                    this.SelectedDynamicKeypadElement = this.GetNextAvailableElementInDynamicKeypad(tsDeviceUserInterface);
                    if (this.SelectedDynamicKeypadElement is TouchscreenKeypadUserInterfaceModelView)
                    {
                        TouchscreenKeypadUserInterfaceModelView currentKeypad = (TouchscreenKeypadUserInterfaceModelView)this.SelectedDynamicKeypadElement;

                        if (currentKeypad.KeypadButtonModelViewCollection != null && currentKeypad.KeypadButtonModelViewCollection.Count > 0)
                        {
                            this.SelectedDynamicKeypadConfigurableButton = currentKeypad.KeypadButtonModelViewCollection[0];
                        }
                    }
                }

                if (this.SelectedDynamicKeypadElement == null)
                {
                    // A hard button that is already selected is kept, so selecting again does not
                    // jump back to the first hard button.
                    if (this.SelectedDynamicKeypadHardButton == null)
                    {
                        if (SelectedDevice != null)
                        {
                            if (((DynamicKeypadModelView)this.SelectedDevice).BottomThreeButtons.Count > 0)
                            {
                                this.SelectedDynamicKeypadHardButton = ((DynamicKeypadModelView)this.SelectedDevice).BottomThreeButtons[0];
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs while SelectedDevice still refers to the old device. The area listener is therefore
        /// removed from the same collection it was added to. Clearing the element also deselects it
        /// and publishes the deselect event. Always returns true, so this override never vetoes a
        /// device change.
        /// </summary>
        protected override bool OnBeforeSelectedDeviceChanged(DeviceModelViewBase newDevice)
        {
            if (SelectedDevice != null)
            {
                this.RemoveCollectionChanged();
            }

            this.SelectedDynamicKeypadElement = null;
            return true;
        }

        protected override void ConfigureCommands()
        {
            // The base commands, including CopyCSDCommand and PasteCSDCommand, are created first.
            // The SelectedDynamicKeypadElement setter casts those two commands to
            // DelegateCommand<DeviceModelViewBase> to raise CanExecuteChanged.
            base.ConfigureCommands();
            this.SelectedTouchKeypadChangedCommand = new DelegateCommand<ModelViewBase>(this.SelectedTouchKeypadChanged);
            this.OpenConfigurationPageCommand = new DelegateCommand<object>(this.OpenConfigurationPage);
            this.SeletedRowConfigurationChangedCommand = new DelegateCommand<object>(SelectedRowConfigurationChanged);
            this.ShowDKPConfigInformationPopUpCommand = new DelegateCommand<object>(ShowDKPConfigInformationPopUp);
        }

        public override bool IsDeviceTypeSupported(DomainObjectModelViewBase tobeSelectedDevice)
        {
            var device = tobeSelectedDevice as DeviceModelViewBase;
            // The base rules must pass as well. The is check on DeviceType guards the cast to
            // ControlStationDeviceType, and only DYNAMIC_KEYPAD devices are accepted.
            return base.IsDeviceTypeSupported(tobeSelectedDevice) && device != null && device.DeviceType is ControlStationDeviceType && (ControlStationDeviceType)device.DeviceType == ControlStationDeviceType.DynamicKeypad;
        }

        public bool IsConfigureDKPInformationPopupVisible
        {
            get
            {
                return this.configureDKPInformationPopupVisible;
            }
            set
            {
                // The event is raised only when the value actually changes, so setting it to true
                // twice notifies once.
                if (configureDKPInformationPopupVisible != value)
                {
                    configureDKPInformationPopupVisible = value;
                    this.RaisePropertyChangedEvent("IsConfigureDKPInformationPopupVisible");
                }
            }
        }

        /// <summary>
        /// Holds a TouchscreenKeypadUserInterfaceModelView, a place tile
        /// TouchscreenFunctionGroupModelView, a DynamicKeypadLoadControlModelView, or null. The
        /// private setter of SelectedDynamicKeypadElement keeps it in step with IsSelected and with
        /// the parent listeners.
        /// </summary>
        private ModelViewBase selectedDynamicKeypadElement;

        /// <summary>
        /// True only while the SelectedDynamicKeypadElement setter runs.
        /// SelectedRowConfigurationChanged ignores row-configuration notifications that arrive
        /// while the selection is being swapped.
        /// </summary>
        private bool isSelectedDKPElementChanging;

        public ModelViewBase SelectedDynamicKeypadElement
        {
            get
            {
                return this.selectedDynamicKeypadElement;
            }

            private set
            {
                // Assigning the current value does nothing: no events, no listener changes and no
                // IsSelected update.
                if (this.selectedDynamicKeypadElement != value)
                {
                    // De-selecting previous keypad
                    if (this.selectedDynamicKeypadElement != null)
                    {
                        // IsSelected is kept per UI context, so only this view model's context is
                        // cleared.
                        this.selectedDynamicKeypadElement.IsSelected[this.UIContext] = false;
                    }

                    // Computed before the field changes, so the deselect event carries the
                    // outgoing element's load control, or null for a function group that is not a
                    // place tile.
                    ModelViewBase dynamicKeypadLoadControl = this.GetDynamicKeypadLoadControl();
                    UIEventArgs selectedObject = new UIEventArgs(this.UIContext, dynamicKeypadLoadControl);
                    EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(selectedObject);

                    // Must run before the field is overwritten, because it reads
                    // selectedDynamicKeypadElement to find which parent to unsubscribe from.
                    this.RemovePropertyChangeEventHandlerToFunctionGroup();

                    // Set before any events or device updates, so row-configuration callbacks
                    // raised by them are ignored. It is cleared at the very end.
                    this.isSelectedDKPElementChanging = true;
                    this.selectedDynamicKeypadElement = value;

                    if (this.selectedDynamicKeypadElement != null)
                    {
                        this.selectedDynamicKeypadElement.IsSelected[this.UIContext] = true;
                    }

                    // The device's CurrentTouchscreenKeypadModelView follows the selection only
                    // for a keypad or for null. A load control or place tile group leaves the
                    // device's current keypad unchanged. Only this branch publishes the select
                    // event, while the deselect event above is always published.
                    if (this.SelectedDevice != null)
                    {
                        if (this.selectedDynamicKeypadElement is TouchscreenKeypadUserInterfaceModelView)
                        {
                            (this.SelectedDevice as DynamicKeypadModelView).CurrentTouchscreenKeypadModelView = (TouchscreenKeypadUserInterfaceModelView)this.selectedDynamicKeypadElement;
                        }
                        else if (this.selectedDynamicKeypadElement == null)
                        {
                            (this.SelectedDevice as DynamicKeypadModelView).CurrentTouchscreenKeypadModelView = null;
                        }

                        ((DelegateCommand<DeviceModelViewBase>)this.CopyCSDCommand).RaiseCanExecuteChanged();

                        // Recomputed for the new element, since the earlier value was taken from
                        // the old one.
                        dynamicKeypadLoadControl = this.GetDynamicKeypadLoadControl();
                        UIEventArgs newSelectedObject = new UIEventArgs(this.UIContext, dynamicKeypadLoadControl);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(newSelectedObject);
                    }

                    // Attached after the field changes so it subscribes to the new element's
                    // parent, which ParentModelView_PropertyChanged then watches for deletion.
                    this.BindPropertyChangeEventHandlerToFunctionGroup();

                    this.RaisePropertyChangedEvent("SelectedDynamicKeypadElement");
                    // Both of these derive from the selected element, so they are raised with it.
                    this.RaisePropertyChangedEvent("SelectedTouchscreenKeypadInfo");
                    this.RaisePropertyChangedEvent("IsKeyPadSelected");

                    ((DelegateCommand<DeviceModelViewBase>)this.PasteCSDCommand).RaiseCanExecuteChanged();

                    // Only reached inside the change branch, so the flag is never left true by an
                    // equal assignment.
                    this.isSelectedDKPElementChanging = false;
                }
            }
        }

        public bool IsKeyPadSelected
        {
            get
            {
                // True only for a touchscreen keypad. Load controls, place tile groups and null
                // all give false.
                return this.SelectedDynamicKeypadElement is TouchscreenKeypadUserInterfaceModelView;
            }
        }

        public TouchscreenKeypadInfo SelectedTouchscreenKeypadInfo
        {
            get
            {
                // Null whenever the selection is not a keypad, so bound layout pickers show
                // nothing for load controls and tiles.
                TouchscreenKeypadUserInterfaceModelView tsKeypadUI = this.SelectedDynamicKeypadElement as TouchscreenKeypadUserInterfaceModelView;
                if (tsKeypadUI == null)
                {
                    return null;
                }

                return tsKeypadUI.TouchscreenKeypadInfo;
            }

            set
            {
                TouchscreenKeypadUserInterfaceModelView tsKeypadUI = this.SelectedDynamicKeypadElement as TouchscreenKeypadUserInterfaceModelView;
                // Ignores null values, an unchanged layout, and selections that are not keypads.
                if (tsKeypadUI != null && value != null && tsKeypadUI.TouchscreenKeypadInfo != value)
                {
                    // The loss check compares the current layout with the requested one. The
                    // yes/no dialog appears only when it reports something other than None,
                    // because the condition below short-circuits.
                    ProgrammingLostType programmingLostType = tsKeypadUI.TouchscreenKeypadInfo.IsProgrammingLost(value);
                    String warningMsg = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DynamicKeypadConfigure_DC_Warning_PasteKeypad);

                    if (programmingLostType == ProgrammingLostType.None || this.MessageDialogService.ShowYesNo(warningMsg, CustomDialogIcons.Question) == CustomDialogResults.Yes)
                    {
                        TouchscreenDeviceUserInterfaceModelView tsDeviceUserInterface = tsKeypadUI.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterfaceModelView;
                        // Example: the device totals 40 buttons and labels, the current layout
                        // uses 10 and the new one uses 16, which gives 46. The layout is applied
                        // only if 46 is at most MaxNumberOfTouchButtonsAndLabels. Otherwise the
                        // user is told and the value is left unchanged.
                        if (this.GetTotalButtonsForKeypadInfoForNewKeypadInfo(value) <= tsDeviceUserInterface.MaxNumberOfTouchButtonsAndLabels)
                        {
                            tsKeypadUI.TouchscreenKeypadInfo = value;
                        }
                        else
                        {
                            string maxButtonWarningMsg = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DynamicKeypadConfigure_DC_Incompatible_Keypad_Configuration);
                            this.MessageDialogService.ShowInformation(maxButtonWarningMsg);

                            /* When the Select button is disabled, reverting the Keypad Information combobox to its original value is also needed. 
                             * UpdateCommands updates the UI before this code runs, completely missing the revert step. 
                             * Triggering ForcePropertyChangedEvent asynchronously gives the UI a chance to update before the this code executes.
                             */
                            this.RunOnUIThreadAsync(() => this.OnPropertyChanged("SelectedTouchscreenKeypadInfo"));
                        }

                        // Runs whether the layout was applied or rejected, so the first button of
                        // the keypad becomes the programmable item in both cases.
                        this.SelectedDynamicKeypadConfigurableButton = tsKeypadUI.KeypadButtonModelViewCollection[0];

                        this.RaisePropertyChangedEvent("SelectedTouchscreenKeypadInfo");
                    }
                    else
                    {
                        // If the user declines, the property is re-raised at Render priority after
                        // the binding finishes, so the bound control goes back to the unchanged
                        // layout.
                        this.RaisePropertyChangedEventAsync("SelectedTouchscreenKeypadInfo", System.Windows.Threading.DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Computes the device total as it would be after a layout swap. It starts from the
        /// device's TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons, removes the count for the
        /// selected keypad's current layout and adds the count for keypadInfo. It returns 0 when no
        /// keypad is selected.
        /// </summary>
        private int GetTotalButtonsForKeypadInfoForNewKeypadInfo(TouchscreenKeypadInfo keypadInfo)
        {
            int totalButtonCount = 0;
            TouchscreenKeypadUserInterfaceModelView tsKeypadUI = this.SelectedDynamicKeypadElement as TouchscreenKeypadUserInterfaceModelView;
            if (tsKeypadUI != null)
            {
                TouchscreenDeviceUserInterfaceModelView tsDeviceUserInterface = tsKeypadUI.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterfaceModelView;
                totalButtonCount = tsDeviceUserInterface.TotalButtonsAndLabelsPlusMaxEnergyKeypadButtons;
                totalButtonCount -= tsDeviceUserInterface.GetTotalButtonAndLabelCountForTouchscreenKeypadInfo(tsKeypadUI.TouchscreenKeypadInfo);
                totalButtonCount += tsDeviceUserInterface.GetTotalButtonAndLabelCountForTouchscreenKeypadInfo(keypadInfo);
            }

            return totalButtonCount;
        }

        public KeypadButtonModelView SelectedDynamicKeypadConfigurableButton
        {
            get
            {
                // If SelectedProgrammableItem is not a KeypadButtonModelView, both casts give null
                // and this returns null. A button listed in BottomThreeButtons also returns null
                // here.
                bool isHardButton = IsHardButton(this.SelectedProgrammableItem as KeypadButtonModelView);
                return isHardButton ? null : this.SelectedProgrammableItem as KeypadButtonModelView;
            }

            set
            {
                // Both this setter and the hard-button setter write the same
                // SelectedProgrammableItem, so assigning one replaces the other's selection.
                this.SelectedProgrammableItem = value;
            }
        }

        public KeypadButtonModelView SelectedDynamicKeypadHardButton
        {
            get
            {
                bool isHardButton = IsHardButton(this.SelectedProgrammableItem as KeypadButtonModelView);
                // Mirrors the configurable-button getter: it returns the item only when it is one
                // of the device's bottom three buttons.
                return isHardButton ? this.SelectedProgrammableItem as KeypadButtonModelView : null;
            }

            set
            {
                this.SelectedProgrammableItem = value;
            }
        }

        private void AddCollectionChanged()
        {
            // Needs SelectedDevice to be a DynamicKeypadModelView with a touchscreen UI. It is
            // called only after the base switches to a non-null device.
            var tsDeviceUserInterface = ((DynamicKeypadModelView)this.SelectedDevice).TouchscreenDeviceUserInterfaceModelView;
            this.AddCollectionChangeListener(tsDeviceUserInterface.TouchScreenAreaUserInterfaceModelViewCollection, TouchScreenAreaUserInterfaceModelViewCollection_CollectionChanged);
        }

        private void RemoveCollectionChanged()
        {
            // Must run against the same device that AddCollectionChanged used, which is why it is
            // called before the base changes SelectedDevice.
            var tsDeviceUserInterface = ((DynamicKeypadModelView)this.SelectedDevice).TouchscreenDeviceUserInterfaceModelView;
            this.RemoveCollectionChangeListener(tsDeviceUserInterface.TouchScreenAreaUserInterfaceModelViewCollection, TouchScreenAreaUserInterfaceModelViewCollection_CollectionChanged);
        }

        //Bind to the selected keypad's container's PropertyChanged event
        private void BindPropertyChangeEventHandlerToFunctionGroup()
        {
            // Only keypads and load controls get a parent listener. A place tile function group
            // selected by itself has no listener, so deleting it does not move the selection
            // through this path.
            if (selectedDynamicKeypadElement is TouchscreenKeypadUserInterfaceModelView)
            {
                AddPropertyChangeListener((selectedDynamicKeypadElement as TouchscreenKeypadUserInterfaceModelView).ParentModelView, this.ParentModelView_PropertyChanged);
            }
            else if (selectedDynamicKeypadElement is DynamicKeypadLoadControlModelView)
            {
                AddPropertyChangeListener((selectedDynamicKeypadElement as DynamicKeypadLoadControlModelView).ParentModelView, this.ParentModelView_PropertyChanged);
            }
        }

        //Unsubscribing the PropertyChanged event
        private void RemovePropertyChangeEventHandlerToFunctionGroup()
        {
            // Reads the field that is about to be replaced, so it must run before the setter
            // assigns the new value.
            if (selectedDynamicKeypadElement is TouchscreenKeypadUserInterfaceModelView)
            {
                RemovePropertyChangeListener((selectedDynamicKeypadElement as TouchscreenKeypadUserInterfaceModelView).ParentModelView, this.ParentModelView_PropertyChanged);
            }
            else if (selectedDynamicKeypadElement is DynamicKeypadLoadControlModelView)
            {
                RemovePropertyChangeListener((selectedDynamicKeypadElement as DynamicKeypadLoadControlModelView).ParentModelView, this.ParentModelView_PropertyChanged);
            }
        }

        // Gets the Load Control Model of the Keypad Element
        private ModelViewBase GetDynamicKeypadLoadControl()
        {
            // A function group maps to its load control only when it is a place tile group. Other
            // function groups give null. Every other element, including keypads and null, is
            // returned as it is.
            ModelViewBase dynamicKeypadLoadControl = null;

            if (this.SelectedDynamicKeypadElement is TouchscreenFunctionGroupModelView)
            {
                TouchscreenFunctionGroupModelView baseFunctionGroup = (TouchscreenFunctionGroupModelView)this.SelectedDynamicKeypadElement;
                if (baseFunctionGroup.FunctionGroupType == TouchscreenFunctionGroupType.PlaceTileFunctionGroup)
                {
                    dynamicKeypadLoadControl = baseFunctionGroup.DynamicKeypadLoadControlModelView;
                }
            }
            else
            {
                dynamicKeypadLoadControl = this.SelectedDynamicKeypadElement;
            }

            return dynamicKeypadLoadControl;
        }

        private void ParentModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            // When the group that owns the selected keypad or load control is deleted, or stops
            // including zones or shades, the selection moves to the next available element. The
            // search runs within the same area, falling back to the device, or across the whole
            // device, depending on what the group's parent is.
            string propertyName = e.Value.PropertyName;

            if (propertyName == "IsDeleted" || propertyName == "IncludeZoneOrShades")
            {
                TouchscreenFunctionGroupModelView baseFunctionGroup = e.Sender as TouchscreenFunctionGroupModelView;
                DomainObjectModelViewBase container = null;
                if (this.SelectedDynamicKeypadElement is TouchscreenKeypadUserInterfaceModelView)
                {
                    container = ((TouchscreenKeypadUserInterfaceModelView)this.SelectedDynamicKeypadElement).ParentModelView;
                }
                else if (this.SelectedDynamicKeypadElement is DynamicKeypadLoadControlModelView)
                {
                    container = ((DynamicKeypadLoadControlModelView)this.SelectedDynamicKeypadElement).ParentModelView;
                }

                // Changes raised by any group other than the current element's parent are ignored.
                if (container == baseFunctionGroup)
                {
                    // Set the Keypad selection to its's parent
                    if (!baseFunctionGroup.IncludeZoneOrShades || baseFunctionGroup.IsDeleted)
                    {
                        // An area parent searches its function groups first and checkInParent
                        // allows a fallback to the whole device. A device parent searches all
                        // areas and then the global groups.
                        if (baseFunctionGroup.ParentModelView is TouchscreenAreaUserInterfaceModelView)
                        {
                            TouchscreenAreaUserInterfaceModelView tsAreaUserInterface = (TouchscreenAreaUserInterfaceModelView)baseFunctionGroup.ParentModelView;
                            this.SelectedDynamicKeypadElement = this.GetNextAvailableElementInDynamicKeypad(tsAreaUserInterface, true);
                        }
                        else if (baseFunctionGroup.ParentModelView is TouchscreenDeviceUserInterfaceModelView)
                        {
                            TouchscreenDeviceUserInterfaceModelView tsDeviceUserInterface = (TouchscreenDeviceUserInterfaceModelView)baseFunctionGroup.ParentModelView;
                            this.SelectedDynamicKeypadElement = this.GetNextAvailableElementInDynamicKeypad(tsDeviceUserInterface);
                        }
                    }
                }
            }
        }

        protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            ProgramAction programAction = eventArgs.Data;
            // When a dynamic keypad switches to ProgramDevices, the current load control is
            // published again as selected under this view model's context. The base then handles
            // the action.
            if (this.SelectedDevice is DynamicKeypadModelView && (programAction == ProgramAction.ProgramDevices))
            {
                ModelViewBase dynamicKeypadLoadControl = this.GetDynamicKeypadLoadControl();
                UIEventArgs selectedObject = new UIEventArgs(this.UIContext, dynamicKeypadLoadControl);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectedObject);
            }

            base.OnProgramActionChanged(eventArgs);
        }

        /// <summary>
        /// Search order for one function group: its first keypad, then its load control if
        /// IncludeZoneOrShades is set, then the group itself if it is a place tile that is not
        /// deleted. If none is found and checkInParent is true, the whole device is searched.
        /// Example: a place tile with no keypads and IncludeZoneOrShades false returns the group
        /// itself.
        /// </summary>
        private ModelViewBase GetNextAvailableElementInDynamicKeypad(TouchscreenFunctionGroupModelView tsFunctionGroup, bool checkInParent)
        {
            ModelViewBase dynamicKeypadElement = null;

            if (tsFunctionGroup.TouchScreenKeypadUserInterfaceModelViewCollection.Count > 0)
            {
                dynamicKeypadElement = tsFunctionGroup.TouchScreenKeypadUserInterfaceModelViewCollection[0];
            }
            else if (tsFunctionGroup.IncludeZoneOrShades)
            {
                dynamicKeypadElement = tsFunctionGroup.DynamicKeypadLoadControlModelView;
            }

            // Also covers a load control that is null while IncludeZoneOrShades is true.
            if (dynamicKeypadElement == null && tsFunctionGroup.FunctionGroupType == TouchscreenFunctionGroupType.PlaceTileFunctionGroup && !tsFunctionGroup.IsDeleted)
            {
                dynamicKeypadElement = tsFunctionGroup;
            }

            // The area and device loops pass false here, so the search never climbs back to the
            // device from inside its own device-wide walk.
            if (dynamicKeypadElement == null && checkInParent == true)
            {
                TouchscreenDeviceUserInterfaceModelView tsDeviceUserInterface = (TouchscreenDeviceUserInterfaceModelView)tsFunctionGroup.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface);
                dynamicKeypadElement = GetNextAvailableElementInDynamicKeypad(tsDeviceUserInterface);
            }

            // Runs for every result, so an element equal to the current selection gets its
            // IsSelected flag restored even though the setter will skip it.
            this.SetFocusToDynamicKeypadElementOnClickOfParentNode(dynamicKeypadElement);

            return dynamicKeypadElement;
        }

        /// <summary>
        /// Walks the area's function groups in order and stops at the first one that yields an
        /// element. With checkInParent it falls back to the device that the area's ParentModelView
        /// is cast to.
        /// </summary>
        private ModelViewBase GetNextAvailableElementInDynamicKeypad(TouchscreenAreaUserInterfaceModelView tsAreaUserInterface, bool checkInParent)
        {
            ModelViewBase dynamicKeypadElement = null;

            foreach (var functionGroup in tsAreaUserInterface.TouchScreenFunctionGroupModelViewCollection)
            {
                dynamicKeypadElement = GetNextAvailableElementInDynamicKeypad(functionGroup, false);

                if (dynamicKeypadElement != null)
                {
                    break;
                }
            }

            if (dynamicKeypadElement == null && checkInParent == true)
            {
                dynamicKeypadElement = GetNextAvailableElementInDynamicKeypad((TouchscreenDeviceUserInterfaceModelView)tsAreaUserInterface.ParentModelView);
            }

            this.SetFocusToDynamicKeypadElementOnClickOfParentNode(dynamicKeypadElement);

            return dynamicKeypadElement;
        }

        /// <summary>
        /// Walks the areas in order without any parent fallback. If no area yields an element, the
        /// device's global function groups are tried. Can return null.
        /// </summary>
        private ModelViewBase GetNextAvailableElementInDynamicKeypad(TouchscreenDeviceUserInterfaceModelView tsDeviceUserInterface)
        {
            ModelViewBase dynamicKeypadElement = null;

            foreach (var tsAreaUserInterface in tsDeviceUserInterface.TouchScreenAreaUserInterfaceModelViewCollection)
            {
                dynamicKeypadElement = GetNextAvailableElementInDynamicKeypad(tsAreaUserInterface, false);
                if (dynamicKeypadElement != null)
                {
                    break;
                }
            }

            if (dynamicKeypadElement == null)
            {
                dynamicKeypadElement = GetSelectedElementWithGlobalFunctionGroups(tsDeviceUserInterface);
            }

            return dynamicKeypadElement;
        }

        /// <summary>
        /// Only the first function group that is Global or PlaceTileFunctionGroup, in collection
        /// order, is considered. Example: if a Global group with no keypads comes before a
        /// PlaceTile group, the Global group is chosen, null is returned and the PlaceTile group is
        /// never reached.
        /// </summary>
        private ModelViewBase GetSelectedElementWithGlobalFunctionGroups(TouchscreenDeviceUserInterfaceModelView tsDeviceUserInterface)
        {
            ModelViewBase dynamicKeypadElement = null;
            TouchscreenFunctionGroupModelView globalTsFunctionGroup = null;
            if (tsDeviceUserInterface != null && tsDeviceUserInterface.TouchScreenFunctionGroupModelViewCollection.Count > 0)
            {
                foreach (var tsFunctionGroup in tsDeviceUserInterface.TouchScreenFunctionGroupModelViewCollection)
                {
                    if (tsFunctionGroup.FunctionGroupType == TouchscreenFunctionGroupType.Global || tsFunctionGroup.FunctionGroupType == TouchscreenFunctionGroupType.PlaceTileFunctionGroup)
                    {
                        globalTsFunctionGroup = tsFunctionGroup; break;
                    }
                }

                if (globalTsFunctionGroup != null)
                {
                    switch (globalTsFunctionGroup.FunctionGroupType)
                    {
                        case TouchscreenFunctionGroupType.PlaceTileFunctionGroup:
                            dynamicKeypadElement = globalTsFunctionGroup;
                            break;
                        case TouchscreenFunctionGroupType.Global:
                            if (globalTsFunctionGroup.TouchScreenKeypadUserInterfaceModelViewCollection.Count > 0)
                            {
                                dynamicKeypadElement = globalTsFunctionGroup.TouchScreenKeypadUserInterfaceModelViewCollection[0];
                            }
                            break;
                    }
                }
            }

            return dynamicKeypadElement;
        }

        /// <summary>
        /// The function will set's the focus to the keypad element when we click on the parent node of the previously selected node.
        /// </summary>
        private void SetFocusToDynamicKeypadElementOnClickOfParentNode(ModelViewBase dynamicKeypadElement)
        {
            // Acts only when the found element is already selected. In that case the setter's
            // equality check skips all of its work, so the selected flag is set here directly.
            if (dynamicKeypadElement != null && this.selectedDynamicKeypadElement == dynamicKeypadElement)
            {
                dynamicKeypadElement.IsSelected[this.UIContext] = true;
            }
        }

        private void SelectedTouchKeypadChanged(ModelViewBase dynamicKeypadElement)
        {
            // Null values and objects that are not domain objects skip the switch and are assigned
            // as they are.
            if (dynamicKeypadElement != null && dynamicKeypadElement is DomainObjectModelViewBase)
            {
                switch ((dynamicKeypadElement as DomainObjectModelViewBase).ObjectType)
                {
                    case ObjectType.TouchscreenKeypadUserInterface:
                        // A keypad node is selected directly. Every other node type is resolved to
                        // its first available element, with parent fallback for groups and areas.
                        this.SelectedDynamicKeypadElement = dynamicKeypadElement as DomainObjectModelViewBase;
                        break;
                    case ObjectType.TouchscreenFunctionGroup:
                        this.SelectedDynamicKeypadElement = this.GetNextAvailableElementInDynamicKeypad(dynamicKeypadElement as TouchscreenFunctionGroupModelView, true);
                        break;
                    case ObjectType.TouchscreenAreaUserInterface:
                        this.SelectedDynamicKeypadElement = this.GetNextAvailableElementInDynamicKeypad(dynamicKeypadElement as TouchscreenAreaUserInterfaceModelView, true);
                        break;
                    case ObjectType.TouchscreenDeviceUserInterface:
                        this.SelectedDynamicKeypadElement = this.GetNextAvailableElementInDynamicKeypad(dynamicKeypadElement as TouchscreenDeviceUserInterfaceModelView);
                        break;
                    default:
                        // Any other domain object type clears the element and leads to the
                        // hard-button fallback below.
                        this.SelectedDynamicKeypadElement = null;
                        break;
                }
            }
            else
            {
                this.SelectedDynamicKeypadElement = dynamicKeypadElement;
            }

            // When nothing selectable is found, the first of the bottom three hard buttons becomes
            // the programmable item. Unlike SetDynamicKeypadElement, this replaces any hard button
            // already selected.
            if (this.SelectedDynamicKeypadElement == null)
            {
                if (SelectedDevice != null)
                {
                    if (((DynamicKeypadModelView)this.SelectedDevice).BottomThreeButtons.Count > 0)
                    {
                        this.SelectedDynamicKeypadHardButton = ((DynamicKeypadModelView)this.SelectedDevice).BottomThreeButtons[0];
                    }
                }
            }
        }

        private void OpenConfigurationPage(object sender)
        {
            // The dialog is prepared before the event is published. The device is announced under
            // the DynamicKeypad UI context, not this view model's UIContext, and then the view is
            // shown modally.
            DialogHandle dialogHandle = this.PrepareDialog("DynamicKeypadConfigurationView");

            UIEventArgs selectedDeviceEventArgs = new UIEventArgs(QuantumResiUIContext.DynamicKeypad, this.SelectedDevice);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectedDeviceEventArgs);

            this.ShowViewAsModalDialog(dialogHandle, DynamicKeypadButtonSelectorViewModel.languageManager.GetString(I18NStringKey.DynamicKeypadConfigurationDialogTitle),false);
        }

        private void ShowDKPConfigInformationPopUp(object parameter)
        {
            this.IsConfigureDKPInformationPopupVisible = true;
        }

        private void SelectedRowConfigurationChanged(object parameter)
        {
            // Ignored while the selected element is being swapped, because row configurations
            // raised by the outgoing or incoming keypad do not belong to a user edit.
            if (!this.isSelectedDKPElementChanging)
            {
                ArrayList arrayList = parameter as ArrayList;
                // Requires at least two non-null entries: the row configuration first and the
                // configuration type second.
                if (arrayList != null && arrayList.Count >= 2 && arrayList[0] != null && arrayList[1] != null)
                {
                    SelectedRowConfiguration selectedRowConfiguration = arrayList[0] as SelectedRowConfiguration;
                    TouchscreenAudioKeypadRowConfigurationType configurationType = (TouchscreenAudioKeypadRowConfigurationType)arrayList[1];
                    if (selectedRowConfiguration != null)
                    {
                        // The selection is expected to be an audio keypad here, since the cast is
                        // direct.
                        TouchscreenAudioKeypadUserInterfaceModelView touchKeypad = (TouchscreenAudioKeypadUserInterfaceModelView)this.SelectedDynamicKeypadElement;
                        int newConfigButtonCount = touchKeypad.GetTotalButtonAndLabelCountForNewConfiguration(selectedRowConfiguration, configurationType);
                        TouchscreenDeviceUserInterfaceModelView touchUIDevice = touchKeypad.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface) as TouchscreenDeviceUserInterfaceModelView;
                        // A new total equal to the maximum is allowed. Only a larger one warns,
                        // and the row is then refreshed asynchronously so its ConfigurationType
                        // binding shows the unchanged value. This method never applies the
                        // configuration itself.
                        if (newConfigButtonCount > touchUIDevice.MaxNumberOfTouchButtonsAndLabels)
                        {
                            string maxButtonWarningMsg = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DynamicKeypadConfigure_DC_Incompatible_Keypad_Configuration);
                            this.MessageDialogService.ShowInformation(maxButtonWarningMsg);

                            /* When the Select button is disabled, reverting the Keypad Information combobox to its original value is also needed. 
                             * SelectorViewbase.UpdateCommands updates the UI before this code runs, completely missing the revert step. 
                             * Triggering ForcePropertyChangedEvent asynchronously gives the UI a chance to update before the this code executes.
                             */
                            this.RunOnUIThreadAsync(() => selectedRowConfiguration.OnPropertyChanged("ConfigurationType"));
                        }
                    }
                }
            }
        }

        private bool IsHardButton(KeypadButtonModelView buttonModelView)
        {
            // A button is a hard button exactly when it is in the selected device's
            // BottomThreeButtons. Everything else, null included, is treated as a touch button.
            return (this.SelectedDevice as DynamicKeypadModelView).BottomThreeButtons.Contains(buttonModelView);
        }

        /// <summary>
        /// The device's own buttons are searched before the selected keypad's buttons. The first
        /// one whose component number matches wins. If nothing matches, the selection is left
        /// unchanged.
        /// </summary>
        public void KeypadButtonSelected(uint componentNumber)
        {
            foreach (KeypadButtonModelView keypadButton in this.SelectedDevice.KeypadButtonModelViewCollection)
            {
                if (componentNumber == keypadButton.ComponentNumber)
                {
                    this.SelectedProgrammableItem = keypadButton;
                    return;
                }
            }

            if (this.SelectedDynamicKeypadElement is TouchscreenKeypadUserInterfaceModelView)
            {
                foreach (KeypadButtonModelView keypadButton in ((TouchscreenKeypadUserInterfaceModelView)this.SelectedDynamicKeypadElement).KeypadButtonModelViewCollection)
                {
                    if (componentNumber == keypadButton.ComponentNumber)
                    {
                        this.SelectedProgrammableItem = keypadButton;
                        return;
                    }
                }
            }
        }

        protected override void CopyDevice(DeviceModelViewBase selectedDevice)
        {
            // Copies the selected element, not the selectedDevice argument, under the Programming
            // context. With no element selected nothing is copied and the paste command is not
            // refreshed.
            if (this.SelectedDynamicKeypadElement != null)
            {
                Singleton<Clipboard>.Instance.SetData(this.SelectedDynamicKeypadElement, UIContext.Programming);
                ((DelegateCommand<DeviceModelViewBase>)this.PasteCSDCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Returns true as soon as any button has a programming model that reports being
        /// programmed. An empty button collection gives false.
        /// </summary>
        private bool IsProgrammed(TouchscreenKeypadUserInterfaceModelView touchscreenKeypadUserInterfaceModelView)
        {
            foreach (ProgrammableItemModelViewBase programmableItemModelViewBase in touchscreenKeypadUserInterfaceModelView.KeypadButtonModelViewCollection)
            {
                if (programmableItemModelViewBase.ProgrammingModelView != null && programmableItemModelViewBase.ProgrammingModelView.IsProgrammed())
                {
                    return true;
                }
            }

            return false;
        }

        protected override void PerformPasteDevice(DeviceModelViewBase selectedDevice)
        {

            // Two clipboard kinds are handled: a single touchscreen keypad is pasted onto the
            // current keypad, and a whole control station device is added as a compatible keypad.
            // Any other clipboard object is ignored.
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null)
            {
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is TouchscreenKeypadUserInterfaceModelView)
                {
                    DynamicKeypadModelView dynamicKeypadModelView = (DynamicKeypadModelView)this.SelectedDevice;
                    var selectedTouchkeypad = dynamicKeypadModelView.CurrentTouchscreenKeypadModelView;
                    var clipboardTouchKeypad = Singleton<Clipboard>.Instance.CurrentClipboardObject as TouchscreenKeypadUserInterfaceModelView;

                    // If there is no selected TS keypad, it means user has already deleted all the ts function group. So add it as new in the same area as previous clipboard TS keypad
                    if (selectedTouchkeypad == null)
                    {
                        TouchscreenDeviceUserInterfaceModelView propOwnerTsDevice = (TouchscreenDeviceUserInterfaceModelView)clipboardTouchKeypad.GetAncestorObject(ObjectType.TouchscreenDeviceUserInterface);
                        // The clipboard keypad's whole device UI is pasted so the device gets a
                        // function group again.
                        dynamicKeypadModelView.TouchscreenDeviceUserInterfaceModelView.PasteDevice(propOwnerTsDevice);

                        // The pasted device's first area must hold exactly one function group
                        // whose type matches the clipboard keypad's group, because Single is used.
                        // Its first keypad then becomes the selection.
                        this.SelectedDynamicKeypadElement = dynamicKeypadModelView.TouchscreenDeviceUserInterfaceModelView.TouchScreenAreaUserInterfaceModelViewCollection[0].TouchScreenFunctionGroupModelViewCollection.Single(p => p.FunctionGroupType == ((TouchscreenFunctionGroupModelView)clipboardTouchKeypad.GetAncestorObject(ObjectType.TouchscreenFunctionGroup)).FunctionGroupType).TouchScreenKeypadUserInterfaceModelViewCollection[0];
                        selectedTouchkeypad = this.SelectedDynamicKeypadElement as TouchscreenKeypadUserInterfaceModelView;
                    }

                    // Asks before overwriting a keypad that has programmed buttons. Answering No
                    // ends the paste without changing anything.
                    if (this.SelectedDynamicKeypadElement != null && this.IsProgrammed(selectedTouchkeypad))
                    {
                        string confirmationMessage = DynamicKeypadButtonSelectorViewModel.languageManager.GetString(I18NStringKey.Programming_PasteKeypad_Message);
                        if (this.MessageDialogService.ShowYesNo(confirmationMessage, CustomDialogIcons.Question) == CustomDialogResults.No)
                        {
                            return;
                        }
                    }

                    // Attached only around PasteKeypad, so a layout change during the paste resets
                    // engraving and reselects the first button. It is detached right afterwards so
                    // later layout edits do not trigger it.
                    this.AddPropertyChangeListener(selectedTouchkeypad, this.CurrentTouchKeypad_PropertyChanged);

                    // Begin and Commit bracket the paste so the changes to assignable values are
                    // handled as one batch.
                    Singleton<AssignableObjectValueCalculator>.Instance.Begin();

                    clipboardTouchKeypad.PasteKeypad(selectedTouchkeypad);

                    Singleton<AssignableObjectValueCalculator>.Instance.Commit();

                    this.RemovePropertyChangeListener(selectedTouchkeypad, this.CurrentTouchKeypad_PropertyChanged);
                }
                else if (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView)
                {
                    ControlStationDeviceModelView copiedCSD = Singleton<Clipboard>.Instance.CurrentClipboardObject as ControlStationDeviceModelView;

                    Singleton<AssignableObjectValueCalculator>.Instance.Begin();

                    // The new keypad is added to the function group of the selected keypad, so
                    // this path expects a keypad to be selected.
                    TouchscreenKeypadUserInterfaceModelView newCurrentTsKeypad = ((this.SelectedDynamicKeypadElement as TouchscreenKeypadUserInterfaceModelView).GetAncestorObject(ObjectType.TouchscreenFunctionGroup) as TouchscreenFunctionGroupModelView).AddCompatibleTouchscreenKeypadUserInterface(copiedCSD);

                    Singleton<AssignableObjectValueCalculator>.Instance.Commit();

                    (this.SelectedDevice as DynamicKeypadModelView).CurrentTouchscreenKeypadModelView = newCurrentTsKeypad;
                    // Goes through the setter so listeners, IsSelected and the select event follow
                    // the newly added keypad before its first button is selected.
                    this.SelectedDynamicKeypadElement = newCurrentTsKeypad;
                    this.SelectedDynamicKeypadConfigurableButton = (this.SelectedDevice as DynamicKeypadModelView).CurrentTouchscreenKeypadModelView.KeypadButtonModelViewCollection[0];
                    this.RaisePropertyChangedEvent("SelectedTouchscreenKeypadInfo");
                }
            }
        }

        protected override void ClearCustomProgrammingAndEngraving(ProgrammableItemModelViewBase programmableItem)
        {
            // Only keypad buttons are handled, and nothing happens for other programmable items.
            KeypadButtonModelView keypadButton = programmableItem as KeypadButtonModelView;
            if (keypadButton != null)
            {
                bool isHardButton = IsHardButton(keypadButton);
                // A hard button qualifies only if CanClearExecute allows it. A touch button also
                // qualifies when only its default engraving has changed, so engraving alone can be
                // cleared.
                if (programmableItem.CanClearExecute() || (keypadButton != null && !isHardButton && keypadButton.IsDefaultEngravingChanged)) //Condition for clearing actions only, or Assigned Action + Engraving, or engraving only (only for TouchKepad - not valid for Hard buttons)
                {
                    if (ConfirmFromUser(I18NStringKey.ButtonSelectorView_ClearCommand_Warning))
                    {
                        if (programmableItem.ProgrammingModelView != null)
                        {
                            programmableItem.ProgrammingModelView.ClearPresetAssignments();
                            // If the cleared item is in the clipboard, the whole clipboard is
                            // emptied so that a later paste does not use the cleared button.
                            if (Singleton<Clipboard>.Instance.ClipboardData.Contains(programmableItem))
                            {
                                Singleton<Clipboard>.Instance.ClearClipboard();
                            }
                        }
                        
                        // Engraving is reset for touch buttons even when there was no programming
                        // model to clear.
                        if (keypadButton != null && !isHardButton)//Reset engraving for Touch Keypad Buttons only. Not valid for hard buttons.
                        {
                            keypadButton.ResetEngraving();                            
                        }
                    }
                }
            }
        }
    }
}
