using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using System.Threading;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Engraving;
using Belridor.Gulliver.QuantumResi.Common.GroupProgramming;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.RealisticControls;
using EngravingHelper = Belridor.Gulliver.QuantumResi.Common.Engraving.EngravingHelper;
using Belridor.Gulliver.CoreInfrastructure.MicroWebControls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Extends the shared programmable-button selector with keypad and CCI specifics; most state
    /// here is plain fields plus properties that are recomputed on demand, so after state changes
    /// the code re-raises PropertyChanged for the derived properties by hand.
    /// </summary>
    public class DeviceButtonSelectorViewModel : ProgrammableButtonSelectorViewModel
    {
        /// <summary>
        /// Combined with the application's read-only files folder in
        /// OpenIRRemoteInputNumberHelpDocument to build the full path of the help file.
        /// </summary>
        private const string IRRemotes_InputNumbers_PDF = "IRRemotes_InputNumbers.pdf";

        #region Public Commands

        /// <summary>
        /// The parameter is a ButtonInfoId, not a component number; the command does anything only
        /// while the IR display mode is active.
        /// </summary>
        public ICommand SelectedKeypadButtonChangedCommand { get; private set; }
        /// <summary>
        /// The parameter is matched against SensorConnectionDetailInfo.SensorConnectionNumber,
        /// which differs from the SensorComponentNumber used by SensorInputSelected.
        /// </summary>
        public ICommand SelectedSensorChangedCommand { get; private set; }
        public ICommand ClearTemplateProgrammingCommand { get; private set; }
        /// <summary>
        /// Acts on every non-instance leaf area of the project, not just the selected device, and
        /// asks for confirmation first.
        /// </summary>
        public ICommand ClearProgrammingFromAllKeypadsCommand { get; private set; }
        public ICommand OpenIRRemoteInputNumberHelpDocumentCommand { get; private set; }
        /// <summary>
        /// Opens the help file only when the IR view is already showing; otherwise it first
        /// switches the view to IR.
        /// </summary>
        public ICommand StandAloneModeCommand { get; private set; }
        /// <summary>
        /// Copy and paste are the only commands with CanExecute predicates that depend on the
        /// display mode; RaiseCanExecuteOfCommands refreshes both.
        /// </summary>
        public ICommand CopyCSDCCIProgrammingCommand { get; private set; }
        public ICommand PasteCSDCCIProgrammingCommand { get; private set; }
        public ICommand ClearCSDCCIProgrammingCommand { get; private set; }
        /// <summary>
        /// Enabled only when the selected item is not a CCI input with attached sensors (see
        /// CanClearCCIInputProgramming).
        /// </summary>
        public ICommand ClearCCIInputProgrammingCommand { get; private set; }

        #endregion

        /// <summary>
        /// Created together with the input data provider only for devices whose class supports
        /// PStore engraving, and disposed with it on every device change and on OnDispose.
        /// </summary>
        private EngravingHelper engravingHelper;
        private IMicroWebControlDataProvider engravingInputDataProvider;

        public IMicroWebControlDataProvider EngravingInputDataProvider
        {
            get { return engravingInputDataProvider; }
            // Raising the change lets bindings pick up the provider that is created for each newly
            // selected device.
            private set
            {
                engravingInputDataProvider = value;
                this.RaisePropertyChangedEvent("EngravingInputDataProvider");
            }
        }

        public EngravingHelper EngravingHelper
        {
            get { return engravingHelper; }
            private set
            {
                engravingHelper = value;
                this.RaisePropertyChangedEvent("EngravingHelper");
            }
        }

        /// <summary>
        /// The base call runs first so SelectedDevice already refers to the new device; everything
        /// below resets per-device state in a fixed order before the new selections are made.
        /// </summary>
        protected override void OnSelectedDeviceChanged()
        {
            base.OnSelectedDeviceChanged();

            if (SelectedDevice != null)
            {
                // Must be set before InitializeOnDeviceChange, because the function selection it
                // triggers reads this flag to skip the clear-custom-programming and standalone
                // confirmations for a freshly selected device.
                isDeviceChanged = true;
                SelectedProgrammableItem = null;
                // Writing the backing fields directly bypasses the setters, so no
                // ObjectDeSelectedEvent is published and no listener is touched for the outgoing
                // group, and the next assignment through the SelectedButtonGroupModelView setter
                // always counts as a change.
                this.selectedButtonGroupModelView = null;
                this.selectedProgrammingFunction = null;

                // Clearing the cache makes the next read of AllButtonGroupCollection rebuild it
                // from the new device.
                this.allButtonGroupCollection = null;
                this.CustomButtonComponentNumber = 0;
                // Selects the device's first button group, which rebuilds the available
                // programming functions, and then selects the first usable button or input.
                InitializeOnDeviceChange();

                // These properties are computed from SelectedDevice on every read, so bindings
                // must be told that the device behind them has changed.
                this.RaisePropertyChangedEvent("DeviceDisplayModeList");
                this.RaisePropertyChangedEvent("DoesSupportDualFunction");
                this.RaisePropertyChangedEvent("AllButtonGroupCollection");
                this.RaisePropertyChangedEvent("SelectedDevicePuckButtonModelViewCollection");
                this.RaisePropertyChangedEvent("CanShowGroupProgrammingToggle");
                this.RaisePropertyChangedEvent("IsGroupProgrammed");
                this.RaisePropertyChangedEvent("IsButtonNameForIntegrationSupported");
                this.RaisePropertyChangedEvent("IsButtonNameAllowedForEditing");
                this.RaisePropertyChangedEvent("IsButtonNameVisibleForLowerAndRaiseButton");
                this.RaisePropertyChangedEvent("IsMultiLineEngraving");
                // Checked after InitializeOnDeviceChange, since IsGHOToggleButton looks at the
                // programmable item that was just selected.
                if (IsGHOToggleButton)
                {
                    SelectedToggleButtonPosition = ToggleButtonPosition.Down;
                }

                // DeviceDisplayModeList always contains BUTTON, so this picks the first allowed
                // mode in enum order; going through the property publishes the matching
                // programming type to listeners.
                if (DeviceDisplayModeList.Length > 0)
                {
                    SelectedDisplayMode = (ControlStationDisplayMode)DeviceDisplayModeList.GetValue(0);
                }
                // Runs on every device change, and new instances are created only when the device
                // is a control station whose DeviceClassType reports IsPStoreEngravingSupported.
                DisposePreviousEngravingInputProviderAndHelper();
                ControlStationDeviceModelView controlStationDevice = SelectedDevice as ControlStationDeviceModelView;
                if (controlStationDevice != null && controlStationDevice.DeviceClassType.IsPStoreEngravingSupported())
                {
                    EngravingInputDataProvider = EngravingInputProviderContainer.GetPStoreEngravingInputDataProvider();
                    EngravingHelper = new EngravingHelper(EngravingInputDataProvider, controlStationDevice);
                }
                // Paired with the removal in OnBeforeSelectedDeviceChanged, so only the currently
                // selected device reports ModelInfo, button collection and PersonalizationId
                // changes to SelectedDeviceProperty_Changed.
                AddPropertyChangeListener(this.SelectedDevice, this.SelectedDeviceProperty_Changed);
                // When editing was still active, the setter closes the icon viewer and restores
                // default engraving on the newly selected device.
                IsEditingEngraving = false;
                // Copy and paste availability depends on the device's CCI inputs, so it is
                // re-evaluated for the new device.
                RaiseCanExecuteOfCommands();
            }
        }

        /// <summary>
        /// Shared by the device change and OnDispose, so the provider and helper are released on
        /// either path.
        /// </summary>
        private void DisposePreviousEngravingInputProviderAndHelper()
        {
            if (EngravingInputDataProvider != null)
            {
                EngravingInputDataProvider.Dispose();
                EngravingInputDataProvider = null;
            }

            if (EngravingHelper != null)
            {
                EngravingHelper.Dispose();
                EngravingHelper = null;
            }
        }

        protected override void OnDispose()
        {
            DisposePreviousEngravingInputProviderAndHelper();
            base.OnDispose();
        }

        /// <summary>
        /// The casts rely on ConfigureCommands having created both commands as
        /// DelegateCommand&lt;DeviceModelViewBase&gt;.
        /// </summary>
        void RaiseCanExecuteOfCommands()
        {
            ((DelegateCommand<DeviceModelViewBase>)CopyCSDCCIProgrammingCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<DeviceModelViewBase>)PasteCSDCCIProgrammingCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Setting isDeviceChanged here means the next device selection again skips the
        /// confirmation dialogs; clearing the group goes through the setter, so the old group's
        /// listener is removed and ObjectDeSelectedEvent is published.
        /// </summary>
        protected override void OnDeSelectDeviceModelView(UIEventArgs args)
        {
            base.OnDeSelectDeviceModelView(args);

            this.isDeviceChanged = true;
            this.SelectedButtonGroupModelView = null;
            this.selectedProgrammingFunction = null;
        }

        /// <summary>
        /// Runs after the base has stored the new item; it creates the item's programming model if
        /// missing, refreshes the CCI sensor listener, and keeps the button-group selection
        /// consistent with the chosen button.
        /// </summary>
        protected override void OnProgrammableItemChanged()
        {
            base.OnProgrammableItemChanged();

            if (SelectedProgrammableItem != null)
            {               
                // Uses the current group's programming type, so in standalone mode no model is
                // created for keypad buttons.
                SetProgrammingModel();

                // On a CCI enclosure the selected item is cast to
                // ContactClosureInputSensorConnectionModelView; removing before adding keeps a
                // single subscription when the same item is re-selected.
                if (this.SelectedDevice != null && this.SelectedDevice.EnclosureDeviceInfo != null && this.SelectedDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CCI)            
                {                    
                    RemoveCollectionChangeListener(((ContactClosureInputSensorConnectionModelView)SelectedProgrammableItem).SensorModelViewCollection, OnProgrammableItem_SensorCollection_Changed);
                    AddCollectionChangeListener(((ContactClosureInputSensorConnectionModelView)SelectedProgrammableItem).SensorModelViewCollection, OnProgrammableItem_SensorCollection_Changed);                     
                }
                // Whether the input can be cleared depends on its sensor collection, which differs
                // from item to item.
                RaiseCanExecuteChanged<ProgrammableItemModelViewBase>(this.ClearCCIInputProgrammingCommand);
                KeypadButtonModelView newButton = SelectedProgrammableItem as KeypadButtonModelView;

                // Selecting a button that belongs to another group switches the group too, which
                // rebuilds AvailableProgrammingFunctions for that group.
                if (newButton != null && newButton.ButtonGroupAssignedTo != SelectedButtonGroupModelView)
                {
                    SelectedButtonGroupModelView = newButton.ButtonGroupAssignedTo;
                }

                this.RaisePropertyChangedEvent("IsButtonNameForIntegrationSupported");
                this.RaisePropertyChangedEvent("IsButtonNameAllowedForEditing");
                this.RaisePropertyChangedEvent("IsButtonNameVisibleForLowerAndRaiseButton");
                this.RaisePropertyChangedEvent("IsMultiLineEngraving");
                this.RaisePropertyChangedEvent("IsGHOToggleButton");
            }
        }

        /// <summary>
        /// Walks every keypad button of the group's parent device, not only the group's own
        /// buttons; buttons that already have a model are left unchanged by
        /// SetProgrammingModelForProgrammableItem.
        /// </summary>
        private void SetProgrammingModelForAllButtons(ButtonGroupProgrammingType programmingType)
        {            
            ControlStationDeviceModelView controlStationDeviceModelView = this.SelectedButtonGroupModelView.ParentModelView as ControlStationDeviceModelView;
            if (controlStationDeviceModelView != null)
            {
                foreach (var button in controlStationDeviceModelView.KeypadButtonModelViewCollection)
                {
                    SetProgrammingModelForProgrammableItem(button, programmingType);
                }
            }
        }

        /// <summary>
        /// Applies the model for the selected item using the selected group's current programming
        /// type.
        /// </summary>
        private void SetProgrammingModel()
        {            
            this.SetProgrammingModelForProgrammableItem(SelectedProgrammableItem, SelectedButtonGroupProgrammingType);
        }

        /// <summary>
        /// Creates a programming model only when the item has none, so existing programming is
        /// never replaced; keypad buttons get a model chosen by physical button type (for example,
        /// HiBeam gets OnOffRaiseLower with PresetController LED logic), except in standalone mode,
        /// where they get none.
        /// </summary>
        private void SetProgrammingModelForProgrammableItem(IProgrammableItemModelView programmableItem, ButtonGroupProgrammingType buttonGroupProgrammingType)
        {
            if (programmableItem != null && programmableItem.ProgrammingModelView == null)
            {
                // Keypad buttons under Manual fall through both branches and keep a
                // null model.
                if (programmableItem is KeypadButtonModelView && buttonGroupProgrammingType != ButtonGroupProgrammingType.Manual)
                {
                    ProgrammingModelType programmingModelType;

                    switch (((KeypadButtonModelView)programmableItem).PhysicalButtonType)
                    {
                        case PhysicalButtonType.HiBeam:
                            programmableItem.SetProgrammingModel(ProgrammingModelType.OnOffRaiseLower, LedLogicType.PresetController);
                            break;
                        case PhysicalButtonType.LowBeam:
                            programmableItem.SetProgrammingModel(ProgrammingModelType.OnOffLowRaise, LedLogicType.PresetController);
                            break;
                        case PhysicalButtonType.GHOShownAsSceneRaiseButton:
                        case PhysicalButtonType.TClickShownAsSceneRaiseButton:
                            programmableItem.SetProgrammingModel(ProgrammingModelType.SceneRaiseLower,LedLogicType.PresetController);
                            break;
                        case PhysicalButtonType.GHOShownAsSceneLowerButton:
                        case PhysicalButtonType.TClickShownAsSceneLowerButton:
                            programmableItem.SetProgrammingModel(ProgrammingModelType.SceneLowerRaise, LedLogicType.PresetController);
                            break;
                        case PhysicalButtonType.LargeSwitchTop:
                        case PhysicalButtonType.LargeSwitchBottom:
                        // For these types the project's standard model is used, except that
                        // AdvancedToggle becomes FavoriteAndOff; a preference of AdvancedToggle
                        // therefore gives FavoriteAndOff, while any other preference is used as it
                        // is.
                        case PhysicalButtonType.ShadesLower:
                            {
                                programmingModelType = GetProgrammingModelFromProjectPreference();
                                if (programmingModelType == ProgrammingModelType.AdvancedToggleProgrammingModel)
                                {
                                    programmingModelType = ProgrammingModelType.FavoriteAndOff;
                                }
                                programmableItem.SetProgrammingModel(programmingModelType);                                
                                break;
                            }
                        // Always FavoriteAndOff, whatever the project preference says.
                        case PhysicalButtonType.KeypadStandaloneSaveButton:
                            programmableItem.SetProgrammingModel(ProgrammingModelType.FavoriteAndOff);                            
                            break;
                        // Ordinary buttons: non-IR buttons take AdvancedToggle with
                        // AdvancedMultiStage LED logic on slider stations, or the project
                        // preference elsewhere, which here may be AdvancedToggle; IR buttons
                        // always take FavoriteAndOff.
                        default:
                            {
                                KeypadButtonModelView keypadButton = programmableItem as KeypadButtonModelView;
                                // A null IsIRButton counts as not IR.
                                if (!keypadButton.IsIRButton.HasValue || !keypadButton.IsIRButton.Value)
                                {
                                    if (programmableItem.ParentModelView is SliderControlStationDeviceModelView)
                                    {
                                        programmingModelType = ProgrammingModelType.AdvancedToggleProgrammingModel;
                                        programmableItem.SetProgrammingModel(programmingModelType, LedLogicType.AdvancedMultiStage);
                                    }
                                    else
                                    {
                                        programmingModelType = GetProgrammingModelFromProjectPreference();
                                        programmableItem.SetProgrammingModel(programmingModelType);                                        
                                    }
                                    // Copies the remembered reverse-LED choice onto each new
                                    // non-IR model, then derives whether hold is allowed from the
                                    // chosen model type.
                                    programmableItem.ProgrammingModelView.UseReverseLedLogic = this.RememberedIsReversedLogicUsed;
                                    programmableItem.ProgrammingModelView.SetAllowHoldForProgrammingModelType();                                    
                                }
                                else if (keypadButton.IsIRButton.HasValue && keypadButton.IsIRButton.Value)
                                {
                                    // IR buttons skip the reverse-LED setting; only the hold rule
                                    // is applied.
                                    programmableItem.SetProgrammingModel(ProgrammingModelType.FavoriteAndOff);                                    
                                    programmableItem.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
                                }
                                break;
                            }
                    }
                }
                else if (programmableItem is SensorConnectionModelViewBase)
                {
                    DeviceButtonSelectorViewModel.SetProgrammingModelForSensorConnection(programmableItem);
                }
            }
        }
        
        /// <summary>
        /// Every input gets AdvancedToggle; hold is configured only when a model view actually
        /// results from the call.
        /// </summary>
        private static void SetProgrammingModelForSensorConnection(IProgrammableItemModelView programmableItem)
        {
            programmableItem.SetProgrammingModel(ProgrammingModelType.AdvancedToggleProgrammingModel);
            if (programmableItem.ProgrammingModelView != null) programmableItem.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
        }

        /// <summary>
        /// Falls back to FavoriteAndOff when the project has no standard-programming-model
        /// preference; a stored value is cast straight to the enum.
        /// </summary>
        private static ProgrammingModelType GetProgrammingModelFromProjectPreference()
        {
            ProgrammingModelType programmingModelType = ProgrammingModelType.FavoriteAndOff;

            PreferenceDomainObjectBase preference = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.Programming_DefaultProgrammingModel);
            if (preference != null)
            {
                programmingModelType = (ProgrammingModelType)preference.PreferenceValue;
            }
            return programmingModelType;
        }

        /// <summary>
        /// Runs before the selection moves and only detaches the sensor-collection listener from
        /// the outgoing CCI input; it always returns true, so it never vetoes the change.
        /// </summary>
        protected override bool OnBeforeProgrammableItemChanged(IProgrammableItemModelView newValue)
        {
            if (SelectedProgrammableItem != null && this.SelectedDevice != null && this.SelectedDevice.EnclosureDeviceInfo != null && this.SelectedDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CCI)
            {                
                RemoveCollectionChangeListener(((ContactClosureInputSensorConnectionModelView)SelectedProgrammableItem).SensorModelViewCollection, OnProgrammableItem_SensorCollection_Changed);                
            }
            return true;
        }

        /// <summary>
        /// A device is accepted only when the base accepts it and it is either a control station
        /// outside the excluded families, or an enclosure device whose type is DALI_PULSE_COUNTER;
        /// every other enclosure type is rejected.
        /// </summary>
        public override bool IsDeviceTypeSupported(DomainObjectModelViewBase tobeSelectedDevice)
        {
            ControlStationDeviceModelView controlStationDeviceModelView = tobeSelectedDevice as ControlStationDeviceModelView;
            EnclosureDeviceModelView enclosureDeviceModelView = tobeSelectedDevice as EnclosureDeviceModelView;
            
            bool isSupported = base.IsDeviceTypeSupported(tobeSelectedDevice) && (
                                (controlStationDeviceModelView != null && IsDeviceTypeSupported(controlStationDeviceModelView)) ||
                                (enclosureDeviceModelView != null && (EnclosureDeviceType)enclosureDeviceModelView.DeviceType == EnclosureDeviceType.DALI_PULSE_COUNTER)
                                );
           
            return isSupported;
        }

        /// <summary>
        /// Only the first family category decides; a model with no family categories counts as
        /// supported.
        /// </summary>
        private bool IsDeviceTypeSupported(ControlStationDeviceModelView controlStationDeviceModelView)
        {            
            bool isSupported = true;
            if (controlStationDeviceModelView.ModelInfo.FamilyCategoryInfoList.Count > 0)
            {                
                switch (controlStationDeviceModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType)
                {
                    // The contact-closure and interface families listed here are rejected by this
                    // selector.
                    case FamilyType.DryContact:                        
                    case FamilyType.ContactClosureInput:
                    case FamilyType.ContactClosureOutput:
                    case FamilyType.QSInputOutputInterface:
                    case FamilyType.WirelessContactClosureInput:
                    case FamilyType.PowPakContactClosureOutput:
                        {
                            isSupported = false;
                            break;
                        }                        
                    default:
                        {
                            break;
                        }
                }
            }
            return isSupported;
        }

        /// <summary>
        /// Both subscriptions filter on this view model's UIContext, so popups raised by other
        /// screens are ignored; the open request also requires the event data to be a keypad
        /// button.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnKeyPadButtonDoubleClick,
                                                QuantumResiUICommunicationType.OpenEngravingSelectorPopup,
                                                args => ((UIEventArgs<object>)args).Data is KeypadButtonModelView && ((UIEventArgs<object>)args).UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(CloseIconSelectorPopup,
                                                QuantumResiUICommunicationType.CloseEngravingSelectorPopup,
                                                args => ((UIEventArgs<object>)args).UIContext == UIContext);
        }

        /// <summary>
        /// Watches for the application-level Program tab selection so the CCI input selection can
        /// be re-evaluated when the user enters programming.
        /// </summary>
        protected override void OnObjectSelected(UIEventArgs args)
        {
            base.OnObjectSelected(args);

            if (((UIEventArgs<object>)args).UIContext == UIContext.Application)
            {
                ApplicationMainTab applicationMainTab = ((UIEventArgs<object>)args).Data as ApplicationMainTab;
                if (applicationMainTab != null && applicationMainTab == ApplicationMainTab.Program)
                {
                    OnSelectingProgramTab(args);
                }
            }
        }

        /// <summary>
        /// The base commands are created first; the generic parameter of each command fixes the
        /// type the view must bind as CommandParameter, for example uint? for IR buttons and uint
        /// for sensors.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SelectedKeypadButtonChangedCommand = new DelegateCommand<uint?>(SelectedKeypadButtonChanged);
            SelectedSensorChangedCommand = new DelegateCommand<uint>(SelectedSensorChanged);
            ClearTemplateProgrammingCommand = new DelegateCommand<DeviceModelViewBase>(ClearTemplateProgramming);
            ClearProgrammingFromAllKeypadsCommand = new DelegateCommand<ButtonGroupProgrammingType>(ClearTemplateProgrammingFromAllKeypads);
            OpenIRRemoteInputNumberHelpDocumentCommand = new DelegateCommand<object>(OpenIRRemoteInputNumberHelpDocument);
            StandAloneModeCommand = new DelegateCommand<DeviceModelViewBase>(ChangeStandAloneMode);
            this.CopyCSDCCIProgrammingCommand = new DelegateCommand<DeviceModelViewBase>(this.CopyCSDCCIProgramming, CanExecuteCSDCCICopyCommad);
            this.PasteCSDCCIProgrammingCommand = new DelegateCommand<DeviceModelViewBase>(this.PasteCSDCCIProgramming, CanExecuteCSDCCIPasteCommad);
            this.ClearCSDCCIProgrammingCommand = new DelegateCommand<DeviceModelViewBase>(ClearCSDCCIProgramming);
            this.ClearCCIInputProgrammingCommand = new DelegateCommand<ProgrammableItemModelViewBase>(this.ClearCustomCCIInputProgramming, CanClearCCIInputProgramming);
        }

        /// <summary>
        /// Returns false only when the selected item is a CCI input that already has at least one
        /// sensor attached; with no selection or a non-CCI item it returns true.
        /// </summary>
        private bool CanClearCCIInputProgramming(object sender)
        {
            bool result = true;
            var contactClosureInputSensorConnectionModelView = (this.SelectedProgrammableItem as ContactClosureInputSensorConnectionModelView);

            if (contactClosureInputSensorConnectionModelView != null && contactClosureInputSensorConnectionModelView.SensorModelViewCollection.Any())
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Paste is allowed only when the clipboard holds a control-station device copied in the
        /// CCI programming context, both devices have CCI inputs, the CCI view is showing, and the
        /// source has a different Id than the target; the base CanExecuteCopyPasteAtDevice then
        /// decides.
        /// </summary>
        private bool CanExecuteCSDCCIPasteCommad(object sender)
        {
            bool result = false;

            if (Singleton<Clipboard>.Instance.CurrentUIContext == QuantumResiUIContext.CCIProgramming &&
                Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView)
            {
                ControlStationDeviceModelView source = (ControlStationDeviceModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;

                if (IsCCIAvailable && this.SelectedDisplayMode == ControlStationDisplayMode.CCI && IsCCIAvailableOnDevice(source))
                {
                    if (!this.SelectedDevice.Id.Equals(source.Id))
                    {
                        result = this.CanExecuteCopyPasteAtDevice;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copy needs only CCI inputs on the current device, the CCI view, and the base copy-paste
        /// permission.
        /// </summary>
        private bool CanExecuteCSDCCICopyCommad(object sender)
        {
            bool result = false;
            
            if (IsCCIAvailable && this.SelectedDisplayMode == ControlStationDisplayMode.CCI)
            {
                result = this.CanExecuteCopyPasteAtDevice;
            }

            return result;
        }

        /// <summary>
        /// The clipboard holds the selected device itself with the CCI context tag; programming
        /// models are created for its CCI inputs that lack one so paste has a model to read from,
        /// and paste availability is then refreshed.
        /// </summary>
        private void CopyCSDCCIProgramming(DeviceModelViewBase device)
        {
            if (this.SelectedDevice != null)
            {
                Singleton<Clipboard>.Instance.SetData(this.SelectedDevice, QuantumResiUIContext.CCIProgramming);

                // Set the presetassignment for copied device
                foreach (SensorConnectionModelViewBase cciSensorConnection in this.SelectedDevice.CCISensorConnectionModelViewCollection)
                {
                    if (cciSensorConnection.ProgrammingModelView == null)
                    {
                        DeviceButtonSelectorViewModel.SetProgrammingModelForSensorConnection(cciSensorConnection);
                    }
                }
                ((DelegateCommand<DeviceModelViewBase>)PasteCSDCCIProgrammingCommand).RaiseCanExecuteChanged();                
            }
        }

        /// <summary>
        /// The parameter is only checked for null; the target is always SelectedDevice, and inputs
        /// are paired by position up to the shorter list, so a 4-input source pasted onto a 6-input
        /// target fills inputs 1 to 4 and leaves 5 and 6 as they were.
        /// </summary>
        private void PasteCSDCCIProgramming(DeviceModelViewBase selectedDevice)
        {
            try
            {
                if (selectedDevice != null && Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView)
                {
                    ControlStationDeviceModelView source = (ControlStationDeviceModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject;

                    // Pasting a device onto itself does nothing.
                    if (!source.Equals(this.SelectedDevice))
                    {
                        // Asks before overwriting only when some CCI input on the target is
                        // already programmed; answering No leaves everything unchanged.
                        if (DoesDeviceHasCCIProgramming()) //overwrite
                        {
                            string message = languageManager.GetString(I18NStringKey.OverwriteCCIProgrammingConfirmationMessage);

                            if (this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning) == CustomDialogResults.No)
                            {
                                return;
                            }
                        }

                        if (this.SelectedDevice.CCISensorConnectionModelViewCollection.Any())
                        {
                            int sourceDeviceCount = source.CCISensorConnectionModelViewCollection.Count();
                            int currentDeviceCount = this.SelectedDevice.CCISensorConnectionModelViewCollection.Count();
                            int pasteCount = (sourceDeviceCount <= currentDeviceCount) ? sourceDeviceCount : currentDeviceCount;

                            for (int i = 0; i < pasteCount; i++)
                            {
                                SensorConnectionModelViewBase currentSensorConnection = this.SelectedDevice.CCISensorConnectionModelViewCollection.ElementAt(i);
                                SensorConnectionModelViewBase sourceSensorConnection = source.CCISensorConnectionModelViewCollection.ElementAt(i);

                                // A pair is pasted only when both sides are contact-closure input
                                // connections; other pairs at that position are skipped silently.
                                if (currentSensorConnection.ObjectType == sourceSensorConnection.ObjectType &&
                                    currentSensorConnection.ObjectType == ObjectType.ContactClosureInputSensorConnection)
                                {
                                    this.PasteProgramming(sourceSensorConnection, currentSensorConnection);
                                }
                            }
                        }
                    }
                }
            }
            catch (PreValidationException ex)
            {
                this.MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// True when any CCI connection has a model that reports IsProgrammed; inputs without a
        /// model count as unprogrammed.
        /// </summary>
        private bool DoesDeviceHasCCIProgramming()
        {
            bool hasCCIProgramming = this.SelectedDevice.CCISensorConnectionModelViewCollection.Any(cciSensorConnection => cciSensorConnection.ProgrammingModelView != null && cciSensorConnection.ProgrammingModelView.IsProgrammed());
            return hasCCIProgramming;
        }

        /// <summary>
        /// Works as a toggle driven by the selected group's current type; the command parameter is
        /// not read.
        /// </summary>
        private void ChangeStandAloneMode(DeviceModelViewBase selectedDevice)
        {
            if (SelectedButtonGroupProgrammingType != ButtonGroupProgrammingType.Manual) //enter into stand alone mode
            {
                SelectProgrammingFunctionOnStandAloneMode();
            }
            else //exit from stand alone mode
            {
                SelectProgrammingFunctionOnExitStandAloneMode();
            }
        }

        /// <summary>
        /// The first assignment goes through the non-standalone path of the setter, where
        /// SetCustomProgrammingFunction may ask for confirmation, marks the station as manually
        /// programmed and switches the group to Manual; the second assignment then takes
        /// the standalone path, where UpdateTemplate puts the previous function back as the
        /// displayed selection.
        /// </summary>
        private void SelectProgrammingFunctionOnStandAloneMode()
        {
            var oldProgrammingFunction = SelectedProgrammingFunction;
            SelectedProgrammingFunction = StandAloneProgTemplate;
            SelectedProgrammingFunction = oldProgrammingFunction;
            // Finally marks every group in AllButtonGroupCollection as standalone, not only the
            // selected one.
            UpdateProgrammingFunctionType(ButtonGroupProgrammingType.Manual);
        }

        /// <summary>
        /// Writes the same programming type to every group of the selected device.
        /// </summary>
        private void UpdateProgrammingFunctionType(ButtonGroupProgrammingType buttonGroupProgrammingType)
        {
            foreach (var buttonGroup in this.AllButtonGroupCollection)
            {
                buttonGroup.ButtonGroupProgrammingType = buttonGroupProgrammingType;
            }
        }

        /// <summary>
        /// Leaving standalone returns to button-by-button when the group allows no templates or the
        /// current function is a custom template, and to the group's template otherwise; the field
        /// is cleared first so the setter never treats the new value as unchanged.
        /// </summary>
        private void SelectProgrammingFunctionOnExitStandAloneMode()
        {
            if (SelectedButtonGroupModelView != null)
            {
                if (SelectedButtonGroupModelView.AllowableTemplateInfos.Count == 0 ||
                    SelectedProgrammingFunction is ButtonGroupCustomTemplate)
                {
                    this.selectedProgrammingFunction = null;
                    // Setting the group type before assigning the function sends the setter down
                    // the non-standalone path and, because the type is already button-by-button,
                    // skips the template-leaving steps in SetCustomProgrammingFunction.
                    SelectedButtonGroupModelView.ButtonGroupProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
                    UpdateProgrammingFunctionType(ButtonGroupProgrammingType.ButtonByButton);
                    SelectedButtonGroupModelView.ButtonByButtonProgTemplate.ProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
                    SelectedProgrammingFunction = SelectedButtonGroupModelView.ButtonByButtonProgTemplate;
                    // The buttons had no models while in standalone mode, so they are created now
                    // for the whole device.
                    SetProgrammingModelForAllButtons(ButtonGroupProgrammingType.ButtonByButton);                    
                }
                else
                {
                    this.selectedProgrammingFunction = null;
                    // With the type already set to Template, the setter's
                    // clear-custom-programming confirmation (which only fires from
                    // ButtonByButton) is not shown.
                    SelectedButtonGroupModelView.ButtonGroupProgrammingType = ButtonGroupProgrammingType.Template;
                    UpdateProgrammingFunctionType(ButtonGroupProgrammingType.Template);
                    SelectedProgrammingFunction = SelectedButtonGroupModelView.TemplateButtonGroupInfo;
                }
            }
        }

        /// <summary>
        /// Returns a new template on every call, or null when the device is not a control station
        /// or cannot be manually programmed; because it is a fresh object, the setter's reference
        /// comparison always sees it as a new value.
        /// </summary>
        private ButtonGroupCustomTemplate GetStandAloneProgrammingMode()
        {
            ControlStationDeviceModelView controlStationDeviceModelView = this.SelectedDevice as ControlStationDeviceModelView;
            ButtonGroupCustomTemplate standAloneProgrammingMode = null;
            if (controlStationDeviceModelView != null && controlStationDeviceModelView.CanBeManuallyProgrammed)
            {
                standAloneProgrammingMode = new ButtonGroupCustomTemplate(ButtonGroupProgrammingType.Manual);
            }
            return standAloneProgrammingMode;
        }

        /// <summary>
        /// Detaches from the outgoing device before the base switches, so a deselected device no
        /// longer drives this view model.
        /// </summary>
        protected override bool OnBeforeSelectedDeviceChanged(DeviceModelViewBase newDevice)
        {
            if (SelectedDevice != null)
            {
                RemovePropertyChangeListener(SelectedDevice, SelectedDeviceProperty_Changed);
            }

            return base.OnBeforeSelectedDeviceChanged(newDevice);
        }
        
        /// <summary>
        /// Opened by the engraving-popup event for a keypad button, and closed by the close event
        /// or when engraving editing ends.
        /// </summary>
        private bool isIconViewerOpen;

        public bool IsIconViewerOpen
        {
            get { return isIconViewerOpen; }
            // Raises a change on every assignment, even when the value is the same.
            set
            {
                isIconViewerOpen = value;
                this.OnPropertyChanged("IsIconViewerOpen");
            }
        }

        private void OnKeyPadButtonDoubleClick(UICommunicationEventArgs args)
        {
            this.IsIconViewerOpen = true;
        }

        private void CloseIconSelectorPopup(UICommunicationEventArgs args)
        {
            this.IsIconViewerOpen = false;
        }

        /// <summary>
        /// Backing field for IsEditingEngraving; OnSelectedDeviceChanged resets it to false for
        /// each new device.
        /// </summary>
        private bool isEditingEngraving;

        public bool IsEditingEngraving
        {
            get { return this.isEditingEngraving; }
            set
            {
                // Only a real change has effects; ending the edit closes the icon viewer, notifies
                // bindings, then restores the device's default engraving and refreshes its
                // engraving rule line.
                if (this.isEditingEngraving != value)
                {
                    this.isEditingEngraving = value;

                    if (!value)
                        IsIconViewerOpen = false;

                    this.OnPropertyChanged("IsEditingEngraving");

                    if (!this.isEditingEngraving)
                    {
                        this.SelectedDevice.SetDefaultEngraving();
                        this.SelectedDevice.RefreshEngravingRuleLine();
                    }
                }
            }
        }

        /// <summary>
        /// Position of the selected button within the device's IRKeypadButtonModelViewCollection,
        /// set by SelectedKeypadButtonChanged; IndexOf gives -1 for a button that is not in that
        /// collection.
        /// </summary>
        private int selectedIRDatagridIndex;
        public int SelectedIRDatagridIndex
        {
            get { return this.selectedIRDatagridIndex; }
            set
            {
                this.selectedIRDatagridIndex = value;
                this.RaisePropertyChangedEvent("SelectedIRDatagridIndex");
            }
        }

        /// <summary>
        /// Recomputed by CheckIfRemoteZoneAssigned whenever a programming function is set or device
        /// programming starts; the setter raises only on a change.
        /// </summary>
        private bool isRemoteZoneAssigned;
        public bool IsRemoteZoneAssigned
        {
            get { return isRemoteZoneAssigned; }
            set
            {
                if (isRemoteZoneAssigned != value)
                {
                    isRemoteZoneAssigned = value;
                    this.RaisePropertyChangedEvent("IsRemoteZoneAssigned");
                }
            }
        }

        /// <summary>
        /// Lazy cache, reset to null on a device change and on ModelInfo, ShadeGroupCount or IR
        /// button collection changes, then rebuilt by the getter.
        /// </summary>
        private ReadOnlyCollection<ButtonGroupModelView> allButtonGroupCollection;

        public ReadOnlyCollection<ButtonGroupModelView> AllButtonGroupCollection
        {
            get
            {
                if (this.allButtonGroupCollection == null)
                {
                    this.allButtonGroupCollection = this.FillAllButtonGroupCollection();
                }

                return this.allButtonGroupCollection;
            }
        }

        /// <summary>
        /// True only when the product supports template programming and the device has more than
        /// one child button group; a device with 2 groups gives true, one with 1 group gives false.
        /// </summary>
        public bool DoesSupportDualFunction
        {
            get 
            {
                return GulliverConfiguration.Instance.ProductType.IsTemplateProgrammingSupportedForProduct()
                    && this.SelectedDevice.ChildButtonGroupModelViewCollection.Count > 1;
            }
        }

        private ControlStationDisplayMode selectedDisplayMode;

        /// <summary>
        /// Each real change publishes the programming type that views should use: BUTTON publishes
        /// the selected group's own type, while IR and CCI always publish ButtonByButton;
        /// the event goes out before the field changes, so listeners still read the old mode.
        /// </summary>
        public ControlStationDisplayMode SelectedDisplayMode
        {
            get
            {
                return this.selectedDisplayMode;
            }

            set
            {
                if (this.selectedDisplayMode != value)
                {
                    switch (value)
                    {
                        // With no selected group, switching to BUTTON publishes nothing.
                        case ControlStationDisplayMode.BUTTON:
                            {
                                if (this.SelectedButtonGroupModelView != null)
                                {
                                    var uiEventArgs = new UIEventArgs(this.UIContext, this.SelectedButtonGroupModelView.ButtonGroupProgrammingType);
                                    this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                                }
                                break;
                            }
                        case ControlStationDisplayMode.IR:
                        case ControlStationDisplayMode.CCI:
                            {
                                var uiEventArgs = new UIEventArgs(UIContext, ButtonGroupProgrammingType.ButtonByButton);
                                this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    this.selectedDisplayMode = value;
                    this.RaisePropertyChangedEvent("SelectedDisplayMode");
                    // Raised copy paste clear is triggered when toggle between CCI & IR/BUTTON.
                    RaiseCanExecuteOfCommands();
                }
            }
        }

        /// <summary>
        /// CCI availability for the selected device, used by the copy and paste predicates and by
        /// DeviceDisplayModeList.
        /// </summary>
        private bool IsCCIAvailable
        {
            get
            {
                return IsCCIAvailableOnDevice(SelectedDevice);
            }
        }

        /// <summary>
        /// False for null, for non-control-station devices, for devices with no sensor connections,
        /// and for models whose control-station type is DRY_CONTACT.
        /// </summary>
        private bool IsCCIAvailableOnDevice(DeviceModelViewBase device)
        {
            if (device == null || !(device is ControlStationDeviceModelView) ||
                device.SensorConnectionModelViewCollection.Count <= 0 ||
                device.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.DRY_CONTACT)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Custom QS keypads report IR from their actual button set, other devices from their model
        /// info; no selected device gives false.
        /// </summary>
        private bool IsIRAvailable
        {
            get
            {
                ControlStationDeviceModelView controlStationDevice = this.SelectedDevice as ControlStationDeviceModelView;
                bool isIRAvailableOnDevice;

                if (controlStationDevice != null && controlStationDevice.IsCustomQSKeypad)
                {
                    isIRAvailableOnDevice = controlStationDevice.HasIRButton;
                }
                else
                {
                    isIRAvailableOnDevice = this.SelectedDevice != null && this.SelectedDevice.ModelInfo.HasIRButton;
                }

                return isIRAvailableOnDevice;
            }
        }

        /// <summary>
        /// Builds the allowed modes in enum order: BUTTON always, IR and CCI only when the device
        /// has them; under standalone or template programming only BUTTON is returned, so a CCI and
        /// IR capable device lists all three in button-by-button mode but only BUTTON once a
        /// template is chosen.
        /// </summary>
        public Array DeviceDisplayModeList
        {
            get
            {
                List<ControlStationDisplayMode> allowedDisplayModes = new List<ControlStationDisplayMode>();

                foreach (ControlStationDisplayMode mode in Enum.GetValues(typeof(ControlStationDisplayMode)))
                {
                    if ( ( mode.Equals(ControlStationDisplayMode.CCI) && this.IsCCIAvailable ) || 
                         ( mode.Equals(ControlStationDisplayMode.IR) && this.IsIRAvailable ) || mode.Equals(ControlStationDisplayMode.BUTTON) )
                    {

                        // Modes before BUTTON are skipped by continue, and the loop stops after
                        // adding BUTTON, so modes after it are dropped as well.
                        if (this.SelectedButtonGroupProgrammingType == ButtonGroupProgrammingType.Manual ||
                             this.SelectedButtonGroupProgrammingType == ButtonGroupProgrammingType.Template)
                        {
                            if (mode != ControlStationDisplayMode.BUTTON) //Change recall mode to Button when after enabling manual mode.
                                continue;
                            allowedDisplayModes.Add(mode);
                            break;
                        }
                        allowedDisplayModes.Add(mode);
                    }
                }
                return allowedDisplayModes.ToArray();
            }
        }

        /// <summary>
        /// Computed on each read from the selected device; the class re-raises it whenever the
        /// device, item or function changes.
        /// </summary>
        public bool IsButtonNameForIntegrationSupported
        {
            get
            {
                return ButtonNameIntegrationHelper.IsButtonNameForIntegrationSupported(this.SelectedDevice);
            }
        }

        /// <summary>
        /// True only for ButtonByButton; standalone and template programming both count as
        /// not custom.
        /// </summary>
        public bool IsCustomSelectedProgrammingFunction
        {
            get
            {
                bool isCustomProgrammingFunction = false;
                if (this.SelectedButtonGroupModelView.ButtonGroupProgrammingType == ButtonGroupProgrammingType.ButtonByButton)
                {
                    isCustomProgrammingFunction = true;
                }
                return isCustomProgrammingFunction;
            }
        }

        /// <summary>
        /// Delegates to ButtonNameIntegrationHelper with the selected device; re-raised on device
        /// and item changes.
        /// </summary>
        public bool IsButtonNameAllowedForEditing
        {
            get
            {
                return ButtonNameIntegrationHelper.IsButtonNameAllowedForEditing(this.SelectedDevice);
            }
        }

        /// <summary>
        /// Depends on both the device and the selected button, so it is re-raised in
        /// OnProgrammableItemChanged too.
        /// </summary>
        public bool IsButtonNameVisibleForLowerAndRaiseButton
        {
            get
            {
                return ButtonNameIntegrationHelper.IsButtonNameVisibleForLowerAndRaiseButton(this.SelectedDevice, this.SelectedProgrammableItem);
            }
        }

        public bool IsMultiLineEngraving
        {
            get
            {
                return ButtonNameIntegrationHelper.IsMultiLineEngraving(this.SelectedDevice);
            }
        }

        private ButtonGroupModelView selectedButtonGroupModelView;

        /// <summary>
        /// A change detaches from the old group and publishes its deselection, stores the new
        /// group, rebuilds its programming functions (which may change the group's programming
        /// type), attaches the property listener, and publishes the selection; null only deselects.
        /// </summary>
        public ButtonGroupModelView SelectedButtonGroupModelView
        {
            get
            {
                return this.selectedButtonGroupModelView;
            }

            set
            {
                if (this.selectedButtonGroupModelView != value)
                {
                    if (this.selectedButtonGroupModelView != null)
                    {
                        RemovePropertyChangeListener(this.selectedButtonGroupModelView, ButtonGroupModelView_PropertyChanged);
                        var deselectedEventArgs = new UIEventArgs(this.UIContext, this.selectedButtonGroupModelView);
                        this.EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deselectedEventArgs);
                    }

                    this.selectedButtonGroupModelView = value;

                    if (this.selectedButtonGroupModelView != null)
                    {
                        // Runs before the listener is attached, so function changes made while
                        // rebuilding are not echoed back through
                        // ButtonGroupModelView_PropertyChanged.
                        this.SetAvailableProgrammingFunctions();
                        // Removing before adding keeps a single subscription if this group was
                        // already being listened to.
                        RemovePropertyChangeListener(this.selectedButtonGroupModelView, ButtonGroupModelView_PropertyChanged);
                        AddPropertyChangeListener(this.selectedButtonGroupModelView, ButtonGroupModelView_PropertyChanged);
                        var selectedEventArgs = new UIEventArgs(this.UIContext, this.SelectedButtonGroupModelView);
                        this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectedEventArgs);
                    }

                    // These derived properties all read the selected group, so they are refreshed
                    // after every change.
                    this.RaisePropertyChangedEvent("SelectedButtonGroupProgrammingType");
                    this.RaisePropertyChangedEvent("SelectedButtonGroupModelView");
                    this.RaisePropertyChangedEvent("CanShowGroupProgrammingToggle");
                    this.RaisePropertyChangedEvent("IsGroupProgrammed");
                }
            }
        }

        /// <summary>
        /// Reads false whenever the toggle is hidden, and a null ToggleGroupProgramming also reads
        /// false; the setter writes through only for a selected group and a differing value, so
        /// storing false over null still counts as a change.
        /// </summary>
        public bool IsGroupProgrammed
        {
            get
            {
                if (this.CanShowGroupProgrammingToggle)
                {
                    ButtonGroupModelView buttonGroup = this.SelectedButtonGroupModelView;
                    return buttonGroup != null && buttonGroup.ToggleGroupProgramming.GetValueOrDefault();
                }
                return false;
            }

            set
            {
                if (this.SelectedButtonGroupModelView != null && this.SelectedButtonGroupModelView.ToggleGroupProgramming != value)
                {
                    this.SelectedButtonGroupModelView.ToggleGroupProgramming = value;
                    this.RaisePropertyChangedEvent("IsGroupProgrammed");

                    // Turning the toggle on builds a group programmer for the selected keypad
                    // button (a non-button selection passes null) and adds group programming when
                    // one is returned; turning it off does nothing more here.
                    if (value)
                    {
                        var groupProgrammer = GroupProgrammerFactory.Build(this.SelectedProgrammableItem as KeypadButtonModelView);
                        if (groupProgrammer != null)
                        {
                            groupProgrammer.AddGroupProgramming();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shown only when the product supports group programming, the group is not
        /// template-programmed and the selected group itself supports group programming.
        /// </summary>
        public bool CanShowGroupProgrammingToggle
        {
            get
            {
                if (GulliverConfiguration.Instance.ProductType.IsGroupProgrammingSupported() &&
                    this.SelectedButtonGroupProgrammingType != ButtonGroupProgrammingType.Template)
                {
                    return this.SelectedButtonGroupModelView != null && this.SelectedButtonGroupModelView.IsGroupProgrammingSupported;
                }
                return false;
            }
        }

        /// <summary>
        /// Used only in the IR view; the first button whose ButtonInfoId matches is selected and
        /// its IR grid row is tracked, and re-choosing the current button re-publishes
        /// ObjectSelectedEvent so listeners refresh without a selection change.
        /// </summary>
        private void SelectedKeypadButtonChanged(uint? buttonInfoId)
        {
            if ((this.SelectedDisplayMode == ControlStationDisplayMode.IR) && buttonInfoId != null && this.SelectedDevice != null)
            {
                foreach (KeypadButtonModelView button in this.SelectedDevice.KeypadButtonModelViewCollection)
                {
                    if (button.ButtonInfoId != null && buttonInfoId == button.ButtonInfoId.Value)
                    {
                        if (button != SelectedProgrammableItem)
                        {
                            SelectedProgrammableItem = button;
                            this.SelectedIRDatagridIndex = this.SelectedDevice.IRKeypadButtonModelViewCollection.ToList().IndexOf(button);
                        }
                        else
                        {
                            var uiEventArgs = new UIEventArgs(this.UIContext, this.SelectedProgrammableItem);
                            this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Selects the first sensor connection with the given connection number; with no match the
        /// selection is left as it was.
        /// </summary>
        private void SelectedSensorChanged(uint sensorConnectionNumber)
        {
            foreach (SensorConnectionModelViewBase sensorConnection in this.SelectedDevice.SensorConnectionModelViewCollection)
            {
                if (sensorConnection.SensorConnectionDetailInfo.SensorConnectionNumber == sensorConnectionNumber)
                {
                    SelectedProgrammableItem = sensorConnection;
                    break;
                }
            }
        }

        /// <summary>
        /// Component number of the selected button or input; the setter raises only on a change.
        /// </summary>
        private uint selectedComponentNumber;

        public uint SelectedComponentNumber
        {
            get
            {
                return this.selectedComponentNumber;
            }

            set
            {
                if (this.selectedComponentNumber != value)
                {
                    this.selectedComponentNumber = value;
                    this.RaisePropertyChangedEvent("SelectedComponentNumber");
                }
            }
        }

        /// <summary>
        /// Starts a background thread that only marshals back to the UI thread, so the selection
        /// happens asynchronously after this call returns; the number is boxed as uint and must be
        /// unboxed as exactly that type.
        /// </summary>
        public void KeypadButtonSelected(uint componentNumber)
        {
            ParameterizedThreadStart selectKeypadButton = new ParameterizedThreadStart(this.SelectKeypadButton);
            Thread thread = new Thread(selectKeypadButton) { IsBackground = true };
            thread.Start(componentNumber);
        }

        /// <summary>
        /// Mirrors template changes made on the group itself into the selected function, which
        /// reruns the setter's template logic.
        /// </summary>
        private void ButtonGroupModelView_PropertyChanged(PropertyChangeEventArgs args)
        {
            if (args.Value.PropertyName == "TemplateButtonGroupInfo")
            {
                this.SelectedProgrammingFunction = this.SelectedButtonGroupModelView.TemplateButtonGroupInfo;
            }
            else if (args.Value.PropertyName == "ButtonByButtonProgTemplate")
            {
                this.SelectedProgrammingFunction = this.SelectedButtonGroupModelView.ButtonByButtonProgTemplate;
            }
        }

        /// <summary>
        /// Selects the first keypad button with a matching component number, but only when a device
        /// is selected, the first button group is not in standalone mode and the BUTTON view is
        /// showing.
        /// </summary>
        private void SelectKeypadButton(object componentNumber)
        {
            RunOnUIThreadAsync(new Action(() =>
            {
                if (this.SelectedDevice != null &&
                    this.AllButtonGroupCollection[0].ButtonGroupProgrammingType != ButtonGroupProgrammingType.Manual &&
                    this.SelectedDisplayMode == ControlStationDisplayMode.BUTTON)
                {
                    foreach (KeypadButtonModelView button in this.SelectedDevice.KeypadButtonModelViewCollection)
                    {
                        if ((uint)componentNumber == button.ComponentNumber)
                        {
                            this.SelectedComponentNumber = button.ComponentNumber;
                            this.SelectedProgrammableItem = button;
                            break;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Synchronous counterpart for inputs, matching on SensorComponentNumber and storing the
        /// number before selecting the input.
        /// </summary>
        public void SensorInputSelected(uint componentNumber)
        {
             foreach (SensorConnectionModelViewBase sensorconnection in this.SelectedDevice.SensorConnectionModelViewCollection)
             {
                if (componentNumber == sensorconnection.SensorComponentNumber)
                {
                    this.SelectedComponentNumber = componentNumber;
                    this.SelectedProgrammableItem = sensorconnection;

                    break;
                }
             }
        }

        /// <summary>
        /// Holds the group's allowable templates followed by its button-by-button template; rebuilt
        /// by SetAvailableProgrammingFunctions whenever the group changes.
        /// </summary>
        CompositeCollection availableProgrammingFunctions;

        public CompositeCollection AvailableProgrammingFunctions
        {
            get
            {
                // A first read with no cached collection builds one, which also selects a
                // programming function as a side effect.
                if (this.availableProgrammingFunctions == null)
                {
                    this.SetAvailableProgrammingFunctions();
                }

                return this.availableProgrammingFunctions;
            }
            
            private set
            {
                if (this.availableProgrammingFunctions != value)
                {
                    this.availableProgrammingFunctions = value;
                    this.RaisePropertyChangedEvent("AvailableProgrammingFunctions");
                }
            }
        }

        private object selectedProgrammingFunction;
        /// <summary>
        /// Set on device change and deselection and cleared at the end of
        /// SetAvailableProgrammingFunctions; while it is set, choosing a template or entering
        /// standalone asks for no confirmation.
        /// </summary>
        private bool isDeviceChanged;

        public object SelectedProgrammingFunction
        {
            get
            {
                return this.selectedProgrammingFunction;
            }

            set
            {
                // Runs before any early return, so the remote-zone flag is refreshed on every
                // assignment, even a rejected one.
                CheckIfRemoteZoneAssigned();
                // Outside standalone the value is compared by reference, since both operands are
                // object, and is then applied as a template or a custom function; in standalone
                // the value is only displayed through UpdateTemplate.
                if (this.SelectedButtonGroupModelView.ButtonGroupProgrammingType != ButtonGroupProgrammingType.Manual)
                {
                    if (value != this.selectedProgrammingFunction)
                    {
                        TemplateButtonGroupInfo templateButtonGroupInfo = value as TemplateButtonGroupInfo;
                        if (templateButtonGroupInfo != null)
                        {
                            // Moving from button-by-button to a template in the BUTTON view asks
                            // before discarding custom programming, unless the device was just
                            // selected.
                            if (!this.isDeviceChanged && selectedDisplayMode == ControlStationDisplayMode.BUTTON
                                && this.SelectedButtonGroupModelView.ButtonGroupProgrammingType == ButtonGroupProgrammingType.ButtonByButton)
                            {
                                if (!ConfirmationForClearCustomProgramming())
                                {
                                    // On refusal the field briefly takes the rejected value, and a
                                    // queued dispatcher call restores the old one and raises the
                                    // change, so the bound selector returns to the previous entry
                                    // after the current binding update finishes.
                                    var lastSelectedProgrammingFunction = selectedProgrammingFunction;
                                    selectedProgrammingFunction = value;
                                    base.Dispatcher.BeginInvoke(new ThreadStart(() =>
                                    {
                                        selectedProgrammingFunction = lastSelectedProgrammingFunction;
                                        RaisePropertyChangedEvent("SelectedProgrammingFunction");
                                    }));

                                    return;
                                }
                                else
                                {
                                    ((ButtonGroupCustomTemplate)selectedProgrammingFunction).Description = VisualIdManager.GetManager().GetString(I18NStringKey.CustomProgrammingFunctionDescription);
                                }
                            }
                            // Choosing a template clears the station's manual-programming flag
                            // before the group is switched to Template.
                            ControlStationDeviceModelView control = this.SelectedButtonGroupModelView.ParentModelView as ControlStationDeviceModelView;
                            if (control != null)
                            {
                                control.IsManuallyProgrammed = false;
                            }

                            this.SelectedButtonGroupModelView.ButtonGroupProgrammingType = ButtonGroupProgrammingType.Template;
                            this.SelectedButtonGroupModelView.TemplateButtonGroupInfo = templateButtonGroupInfo;
                        }
                        else if(!SetCustomProgrammingFunction(value as ButtonGroupCustomTemplate))
                        {
                            // SetCustomProgrammingFunction returns false only when the user
                            // declines entering standalone, and its own queued refresh restores
                            // the display.
                            return;
                        }

                        this.selectedProgrammingFunction = value;

                        // Template mapping runs only for products that support template
                        // programming and only when the group has not just been put into
                        // standalone.
                        if (GulliverConfiguration.Instance.ProductType.IsTemplateProgrammingSupportedForProduct() &&
                             this.SelectedButtonGroupModelView.ButtonGroupProgrammingType != ButtonGroupProgrammingType.Manual)
                        {
                            this.UpdateTemplate(this.selectedProgrammingFunction);
                        }

                        this.RaisePropertyChangedEvent("SelectedButtonGroupProgrammingType");
                        this.RaisePropertyChangedEvent("SelectedProgrammingFunction");
                        this.RaisePropertyChangedEvent("DeviceDisplayModeList");
                        this.RaisePropertyChangedEvent("CanShowGroupProgrammingToggle");
                        this.RaisePropertyChangedEvent("IsGroupProgrammed");
                        this.RaisePropertyChangedEvent("IsButtonNameForIntegrationSupported");
                        this.RaisePropertyChangedEvent("IsCustomSelectedProgrammingFunction");

                        // Listeners receive the function, then the group's programming type, then
                        // a request to select the group's template model view on the device
                        // programming screen.
                        var uiEventArgs = new UIEventArgs(this.UIContext, this.SelectedProgrammingFunction);
                        this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);

                        var uiEventArgsForProgrammingType = new UIEventArgs(this.UIContext, this.SelectedButtonGroupModelView.ButtonGroupProgrammingType);
                        this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgsForProgrammingType);

                        var args = new UICommunicationEventArgs(QuantumResiUICommunicationType.SelectDeviceAtDeviceProgrammingScreen, this.SelectedButtonGroupModelView.ButtonGroupTemplateModelView);
                        this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                    }
                }
                else
                {
                    // In standalone only the displayed function and its mapped function template
                    // change; the group's programming type stays Manual.
                    this.UpdateTemplate(value);
                    this.RaisePropertyChangedEvent("SelectedProgrammingFunction");

                    var uiEventArgs = new UIEventArgs(this.UIContext, this.SelectedButtonGroupModelView.ButtonGroupProgrammingType);
                    this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                }
            }
        }

        /// <summary>
        /// A template value is stored on the group and mapped to a function template; a custom
        /// value is stored and mapped unless it is flagged IsNonMappedOther; null changes nothing.
        /// </summary>
        private void UpdateTemplate(object changedProgrammingFunction)
        {
            if (changedProgrammingFunction != null)
            {
                TemplateButtonGroupInfo templateInfo = changedProgrammingFunction as TemplateButtonGroupInfo;
                if (templateInfo != null)
                {
                    SelectedButtonGroupModelView.TemplateButtonGroupInfo = templateInfo;
                    this.selectedProgrammingFunction = templateInfo;
                    UpdateFunctionTemplate(templateInfo);
                }
                else
                {                    
                    ButtonGroupCustomTemplate templateInfoCustom = changedProgrammingFunction as ButtonGroupCustomTemplate;
                    this.selectedProgrammingFunction = templateInfoCustom;
                    if (!templateInfoCustom.IsNonMappedOther)
                    {
                        UpdateFunctionTemplate(templateInfoCustom);
                    }
                }
            }
        }

        /// <summary>
        /// Only for devices that support function templates: a template with a mapped function
        /// template uses that mapping; any other value falls back to the group's "other" standalone
        /// template if the group has one.
        /// </summary>
        private void UpdateFunctionTemplate(object selectedProgTemplate)
        {
            if (selectedProgTemplate != null && this.SelectedDevice.IsFunctionTemplateSupported)
            {
                TemplateButtonGroupInfo mappedProgrammingTemplate = selectedProgTemplate as TemplateButtonGroupInfo;
                if (mappedProgrammingTemplate != null && selectedButtonGroupModelView.DoesMappedFunctionTempExist(mappedProgrammingTemplate))
                {
                    selectedButtonGroupModelView.StandAloneQSTemplateButtonGroupInfo = selectedButtonGroupModelView.GetMappedFunctionTemplate(mappedProgrammingTemplate);
                }
                else
                {
                    StandAloneQSTemplateButtonGroupInfo otherTemplate =
                        selectedButtonGroupModelView.AllowableStandaloneQSTemplateInfosForThisButtonGroup.FirstOrDefault(temp => temp.IsOther);
                    if (otherTemplate != null)
                    {
                        selectedButtonGroupModelView.StandAloneQSTemplateButtonGroupInfo = otherTemplate;
                    }
                }
                //Raised to update hash value to controller for Teaching mode.
                OnPropertyChanged("StandAloneQSTemplateButtonGroupInfo");
            }
        }

        /// <summary>
        /// Returns true without a dialog when no keypad button on the device is programmed;
        /// otherwise the user must press Continue in the OK/Cancel warning.
        /// </summary>
        bool ConfirmationForClearCustomProgramming()
        {
            bool confirmToClearCustomProgramming = false;
            string dataLossMessage = languageManager.GetString(I18NStringKey.ClearCustomProgrammingDataLossMessage);
            if (!IsDeviceProgrammed || MessageDialogService.ShowOkCancel(dataLossMessage, CustomDialogIcons.Warning,
                                                  languageManager.GetString(I18NStringKey.ContinueButtonText)) == CustomDialogResults.OK)
            {
                confirmToClearCustomProgramming = true;
            }
            return confirmToClearCustomProgramming;
        }

        public ButtonGroupProgrammingType SelectedButtonGroupProgrammingType
        {
            get
            {
                // With no selected group the result is the enum's zero value.
                ButtonGroupProgrammingType buttonGroupProgrammingType = 0;
                if (this.SelectedButtonGroupModelView != null)
                {
                    buttonGroupProgrammingType = this.SelectedButtonGroupModelView.ButtonGroupProgrammingType;
                }
                return buttonGroupProgrammingType;
            }
        }

        /// <summary>
        /// Returns the first custom template in the list whose ProgrammingType matches, or null; a
        /// null list falls back to AvailableProgrammingFunctions, which builds it on first use.
        /// </summary>
        private object GetCustomProgrammingFunction(ButtonGroupProgrammingType programmingType, CompositeCollection programmingFunctions)
        {
            object customProgrammingFunction = null;
            if (programmingFunctions == null)
            {
                programmingFunctions = AvailableProgrammingFunctions;
            }
            if (programmingFunctions != null)
            {
                foreach (object availableProgrammingFunction in programmingFunctions)
                {
                    ButtonGroupCustomTemplate template = availableProgrammingFunction as ButtonGroupCustomTemplate;
                    if (template != null && template.ProgrammingType == programmingType)
                    {
                        customProgrammingFunction = template;
                        break;
                    }
                }
            }
            return customProgrammingFunction;
        }

        /// <summary>
        /// Public lookup over the current available functions.
        /// </summary>
        public object GetCustomProgrammingFunction(ButtonGroupProgrammingType programmingType)
        {
            return GetCustomProgrammingFunction(programmingType, null);
        }

        /// <summary>
        /// Reset to 0 on device change; SelectButtonForCustomKeypad sets it to 0 and then to the
        /// chosen number, so bindings see a change even when the number is the same as before.
        /// </summary>
        private uint customButtonComponentNumber;
        public uint CustomButtonComponentNumber
        {
            get
            {
                return this.customButtonComponentNumber;
            }

            set
            {
                if (this.customButtonComponentNumber != value)
                {
                    this.customButtonComponentNumber = value;
                    this.OnPropertyChanged("CustomButtonComponentNumber");
                }
            }
        }

        /// <summary>
        /// Returns a new collection of the device's puck buttons on each read; it is re-raised on
        /// device change.
        /// </summary>
        public ObservableCollection<KeypadButtonModelView> SelectedDevicePuckButtonModelViewCollection
        {
            get
            {
                return new ObservableCollection<KeypadButtonModelView>(this.SelectedDevice.KeypadButtonModelViewCollection.Where(
                    button => button.IsPuckButton));
            }
        }

        /// <summary>
        /// True only when the selected item is a keypad button whose physical type passes
        /// IsGreatHOrnedOwlToggleButtonType.
        /// </summary>
        public bool IsGHOToggleButton
        {
            get
            {
                var keypadButton = this.SelectedProgrammableItem as KeypadButtonModelView;
                return keypadButton != null && keypadButton.PhysicalButtonType.IsGreatHOrnedOwlToggleButtonType();
            }
        }

        /// <summary>
        /// Reset to Down (off) when a newly selected device starts on such a toggle button; the
        /// setter raises on every assignment.
        /// </summary>
        private ToggleButtonPosition selectedToggleButtonPosition;
        public ToggleButtonPosition SelectedToggleButtonPosition
        {
            get
            {
                return this.selectedToggleButtonPosition;
            }

            set
            {
                this.selectedToggleButtonPosition = value;
                this.OnPropertyChanged("SelectedToggleButtonPosition");
            }
        }

        /// <summary>
        /// Picks the first child button group, then the first keypad button that is not a
        /// NonMappedOtherButton (null if every button is one), and falls back to the first
        /// programmable input for devices with sensor connections but no buttons.
        /// </summary>
        private void InitializeOnDeviceChange()
        {
            if (SelectedDevice != null)
            {
                if (this.SelectedDevice.ChildButtonGroupModelViewCollection.Count > 0)
                {
                    this.SelectedButtonGroupModelView = this.SelectedDevice.ChildButtonGroupModelViewCollection[0];
                }

                if (this.SelectedDevice.KeypadButtonModelViewCollection.Count > 0)
                {
                    this.SelectedProgrammableItem = this.SelectedDevice.KeypadButtonModelViewCollection.FirstOrDefault(keypad => keypad.PhysicalButtonType != PhysicalButtonType.NonMappedOtherButton); 
                }
                else if (this.SelectedDevice.SensorConnectionModelViewCollection.Count > 0)
                {
                    SelectedProgrammableItem = this.GetFirstProgrammableInput();
                }
            }
        }

        /// <summary>
        /// Only keypad buttons are checked; programmed CCI inputs do not make the device count as
        /// programmed for the clear-custom-programming confirmation.
        /// </summary>
        private bool IsDeviceProgrammed
        {
            get
            {
                bool isDeviceProgrammed = false;
                foreach (KeypadButtonModelView button in this.SelectedDevice.KeypadButtonModelViewCollection)
                {
                    if (button.ProgrammingModelView != null && 
                        button.ProgrammingModelView.IsProgrammed())
                    {
                        isDeviceProgrammed = true;
                        break;
                    }
                }
                return isDeviceProgrammed;
            }
        }

        /// <summary>
        /// Each read creates a new template through GetStandAloneProgrammingMode.
        /// </summary>
        private ButtonGroupCustomTemplate StandAloneProgTemplate
        {
            get{ return this.GetStandAloneProgrammingMode();}
        }

        public ButtonGroupCustomTemplate GetStandAloneProgTemplate()
        {
            return StandAloneProgTemplate;
        }

        /// <summary>
        /// When sensors are attached to or removed from the selected input, the selection is
        /// re-published so detail views refresh for the same input.
        /// </summary>
        private void OnProgrammableItem_SensorCollection_Changed(CollectionChangeEventArgs eventArgs)
        {
            UIEventArgs args = new UIEventArgs(this.UIContext, this.SelectedProgrammableItem);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }                

        /// <summary>
        /// On entering the Program tab, a selected CCI input that already has sensors is replaced
        /// by the first input that is free or carries a CCI sensor.
        /// </summary>
        private void OnSelectingProgramTab(UIEventArgs args)
        {
            ContactClosureInputSensorConnectionModelView contactClosureInputSensorConnectionModelView =
                this.SelectedProgrammableItem as ContactClosureInputSensorConnectionModelView;

            if (contactClosureInputSensorConnectionModelView != null &&
                contactClosureInputSensorConnectionModelView.SensorModelViewCollection.Count > 0 &&
                SelectedDevice != null && SelectedDevice.EnclosureDeviceInfo != null &&
                SelectedDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CCI)
            {
                SelectedProgrammableItem = GetFirstProgrammableInput();
            }
        }

        /// <summary>
        /// On ProgramDevices the remote-zone flag is refreshed and the group's programming type and
        /// the selected item are re-published before the base handles the action.
        /// </summary>
        protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            if (eventArgs.Data == ProgramAction.ProgramDevices)
            {
                if (SelectedDevice != null && SelectedButtonGroupModelView != null)
                {
                    CheckIfRemoteZoneAssigned();
                    var uiEventArgsForProgrammingType = new UIEventArgs(this.UIContext, this.SelectedButtonGroupModelView.ButtonGroupProgrammingType);
                    this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgsForProgrammingType);
                }

                if (SelectedProgrammableItem != null)
                {
                    var uiEventArgs = new UIEventArgs(UIContext, SelectedProgrammableItem);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
                }
            }
            base.OnProgramActionChanged(eventArgs);
        }

        /// <summary>
        /// Picks the input to select: the first input that has no sensors or has a CCI_SENSOR is
        /// preferred; on a CCI enclosure the fallback is the first CCI input and the component
        /// number is updated, and elsewhere the fallback is the first connection cast to a CCI
        /// input, which is null for other connection types.
        /// </summary>
        private ContactClosureInputSensorConnectionModelView GetFirstProgrammableInput()
        {
            ContactClosureInputSensorConnectionModelView programmableInput = null;

            if (SelectedDevice.EnclosureDeviceInfo != null && SelectedDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CCI)
            {               
                programmableInput = this.SelectedDevice.SensorConnectionModelViewCollection.FirstOrDefault(p => p is ContactClosureInputSensorConnectionModelView) as ContactClosureInputSensorConnectionModelView;
                // For example, with input 1 holding a non-CCI sensor and input 2 empty, input 2 is
                // chosen.
                SensorConnectionModelViewBase sensorWithoutSensor = this.SelectedDevice.SensorConnectionModelViewCollection.FirstOrDefault
                                                                                (p => (p.SensorModelViewCollection.Count == 0 ||
                                                                                       p.SensorModelViewCollection.Count(sensor => sensor.SensorInfo.SensorTypes == SensorTypes.CCI_SENSOR) > 0) &&
                                                                                       p is ContactClosureInputSensorConnectionModelView);
                if (sensorWithoutSensor != null)
                {
                    programmableInput = sensorWithoutSensor as ContactClosureInputSensorConnectionModelView;
                }
                this.SelectedComponentNumber = programmableInput.SensorComponentNumber;
            }
            else
            {                
                programmableInput = this.SelectedDevice.SensorConnectionModelViewCollection[0] as ContactClosureInputSensorConnectionModelView;
                
                foreach (SensorConnectionModelViewBase sensorConnection in this.SelectedDevice.SensorConnectionModelViewCollection)
                {
                    if ((sensorConnection.SensorModelViewCollection.Count == 0) || (sensorConnection.SensorModelViewCollection.Count(p => p.SensorInfo.SensorTypes == SensorTypes.CCI_SENSOR) > 0))
                    {
                        programmableInput = sensorConnection as ContactClosureInputSensorConnectionModelView;
                        break;
                    }
                }
            }
            return programmableInput;
        }

        /// <summary>
        /// Null is accepted and changes nothing; entering standalone in the BUTTON view may need
        /// confirmation, while any other custom function clears the manual flag and, when leaving a
        /// template, notifies the programming screen and creates missing button models; the group
        /// then takes the template's programming type.
        /// </summary>
        private bool SetCustomProgrammingFunction(ButtonGroupCustomTemplate customProgmming)
        {
            if (customProgmming != null)
            {
                ControlStationDeviceModelView controlStation = this.SelectedButtonGroupModelView.ParentModelView as ControlStationDeviceModelView;
                ButtonGroupProgrammingType currentProgrammingType = this.SelectedButtonGroupProgrammingType;
                if (customProgmming.ProgrammingType == ButtonGroupProgrammingType.Manual && this.SelectedDisplayMode == ControlStationDisplayMode.BUTTON)
                {
                    // Confirmation is skipped right after a device change or when leaving template
                    // programming; accepting marks the station as manually programmed and clears
                    // the selected item.
                    if (isDeviceChanged ||
                        (currentProgrammingType == ButtonGroupProgrammingType.Template) ||
                        ConfirmationForClearCustomProgramming())
                    {
                        controlStation.IsManuallyProgrammed = true;
                        SelectedProgrammableItem = null;
                    }
                    else
                    {
                        // Declining queues a property-change notification so the bound selector
                        // goes back to the unchanged function, and false tells the setter to stop.
                        base.Dispatcher.BeginInvoke(new ThreadStart(() =>
                        {
                            RaisePropertyChangedEvent("SelectedProgrammingFunction");
                        }));
                        return false;
                    }
                }
                else
                {
                    // A standalone template chosen outside the BUTTON view also takes this path.
                    if (controlStation != null)
                    {                        
                        controlStation.IsManuallyProgrammed = false;
                    }
                    if (currentProgrammingType == ButtonGroupProgrammingType.Template)
                    {                        
                        UICommunicationEventArgs args = new UICommunicationEventArgs(
                                                                    QuantumResiUICommunicationType.SelectDeviceAtDeviceProgrammingScreen,
                                                                    this.SelectedButtonGroupModelView.ButtonGroupTemplateModelView.AssignableObjectType);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);

                        if (controlStation != null)
                        {                           
                            // Buttons programmed by the template keep their models; only those
                            // without one get a button-by-button model.
                            foreach (KeypadButtonModelView button in controlStation.KeypadButtonModelViewCollection)
                            {
                                if (button.ProgrammingModelView == null)
                                {   
                                    SetProgrammingModelForProgrammableItem(button, ButtonGroupProgrammingType.ButtonByButton);
                                }
                            }
                        }
                    }                    
                }
                this.SelectedButtonGroupModelView.ButtonGroupProgrammingType = customProgmming.ProgrammingType;
            }
            return true;
        }

        /// <summary>
        /// When the selected component number no longer exists on the custom keypad, the button
        /// with the lowest component number is selected; for buttons 3, 5 and 7 with 9 selected,
        /// button 3 is chosen.
        /// </summary>
        private void SelectButtonForCustomKeypad(ControlStationDeviceModelView controlStationDevice)
        {
            if (controlStationDevice.KeypadButtonModelViewCollection.Count > 0 &&
                !controlStationDevice.KeypadButtonModelViewCollection.Any(keypad =>
                                                                              keypad.ComponentNumber == SelectedComponentNumber))
            {
                this.CustomButtonComponentNumber = 0;
                SelectedComponentNumber =
                    controlStationDevice.KeypadButtonModelViewCollection.OrderBy(
                        keypadButton => keypadButton.ComponentNumber).ToList()[0].ComponentNumber;
                SelectedProgrammableItem =
                    controlStationDevice.KeypadButtonModelViewCollection.FirstOrDefault(
                        b => b.ComponentNumber == SelectedComponentNumber);
                this.CustomButtonComponentNumber = SelectedComponentNumber;
            }
        }

        /// <summary>
        /// ModelInfo, shade-group and IR collection changes keep the programming function
        /// (ModelInfo only), return to the BUTTON view and rebuild the group list; button
        /// collection changes matter only for custom QS keypads; a PersonalizationId change
        /// refreshes the engraving data.
        /// </summary>
        private void SelectedDeviceProperty_Changed(PropertyChangeEventArgs args)
        {
            if (args.Value.PropertyName == "ModelInfo"
                || args.Value.PropertyName == "ShadeGroupCount"
                || args.Value.PropertyName == "IRKeypadButtonModelViewCollection")
            {
                if (args.Value.PropertyName == "ModelInfo")
                {
                    this.RetainProgrammingFunctionOnModelInfoChange();
                }
                this.SelectedDisplayMode = ControlStationDisplayMode.BUTTON;
                this.allButtonGroupCollection = null;
                this.RaisePropertyChangedEvent("DoesSupportDualFunction");
                this.RaisePropertyChangedEvent("AllButtonGroupCollection");
                this.RaisePropertyChangedEvent("DeviceDisplayModeList");
                return;
            }
            else if (args.Value.PropertyName == "KeypadButtonModelViewCollection")
            {
                ControlStationDeviceModelView controlStationDevice = args.Sender as ControlStationDeviceModelView;
                if (controlStationDevice != null && controlStationDevice.IsCustomQSKeypad)
                {
                    SelectButtonForCustomKeypad(controlStationDevice);
                    return;
                }
            }

            else if (args.Value.PropertyName == "PersonalizationId")
            {
                if (this.EngravingHelper != null)
                    this.EngravingHelper.RefreshEngravingDataProvider();
            }
        }

        /// <summary>
        /// Reads the programming type from the previously selected group, moves to the device's
        /// first group through the field (no events or listener changes), downgrades the type when
        /// the new model cannot keep it, then rebuilds the function list.
        /// </summary>
        private void RetainProgrammingFunctionOnModelInfoChange()
        {
            ButtonGroupProgrammingType buttonGroupProgrammingType = SelectedButtonGroupModelView.ButtonGroupProgrammingType;

            // Assign first buttongroup modelview to retain programming function on modelinfo change.
            this.selectedButtonGroupModelView = this.SelectedDevice.ChildButtonGroupModelViewCollection[0];

            switch (buttonGroupProgrammingType)
            {
                case ButtonGroupProgrammingType.Template:
                    {
                        // A template type with no template on the new model becomes
                        // button-by-button; standalone becomes button-by-button when the device
                        // can no longer be manually programmed.
                        if (this.selectedButtonGroupModelView.TemplateButtonGroupInfo == null)
                        {
                            buttonGroupProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
                        }
                        break;                        
                    }
                case ButtonGroupProgrammingType.Manual:
                    {
                        if (!SelectedDevice.CanBeManuallyProgrammed)
                        {
                            buttonGroupProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
                        }
                        break;
                    }
            }

            this.selectedButtonGroupModelView.ButtonGroupProgrammingType = buttonGroupProgrammingType;

            this.SetAvailableProgrammingFunctions();            
            if (this.selectedButtonGroupModelView.ButtonGroupTemplateModelView != null)
            {
                // The template is applied again to the buttons only when no button in the group is
                // programmed, so existing programming is never overwritten.
                if(!this.selectedButtonGroupModelView.KeypadButtonModelViewCollection.Any(keypad => keypad.ProgrammingModelView != null && keypad.ProgrammingModelView.IsProgrammed()))
                {
                    if(buttonGroupProgrammingType == ButtonGroupProgrammingType.Template)
                    {
                        this.selectedButtonGroupModelView.ButtonGroupTemplateModelView.ApplyTemplateToButtons(false);
                    }
                 }
            }
        }

        /// <summary>
        /// Fills the list with the group's allowable templates, adds the button-by-button template
        /// when there is a template or the product check passes, selects the function matching the
        /// group's type, and only then clears isDeviceChanged so that selection skips the
        /// confirmations.
        /// </summary>
        private void SetAvailableProgrammingFunctions()
        {
            CompositeCollection availableProgFunctions = new CompositeCollection();

            foreach (TemplateButtonGroupInfo info in this.SelectedButtonGroupModelView.AllowableTemplateInfos)
            {
                availableProgFunctions.Add(info);
            }

            if (availableProgFunctions.Count > 0 || GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                // The shared button-by-button entry carries Manual while in standalone,
                // so GetCustomProgrammingFunction finds it under the current mode.
                if(SelectedButtonGroupModelView.ButtonGroupProgrammingType != ButtonGroupProgrammingType.Manual)
                    this.SelectedButtonGroupModelView.ButtonByButtonProgTemplate.ProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
                else
                    this.SelectedButtonGroupModelView.ButtonByButtonProgTemplate.ProgrammingType = ButtonGroupProgrammingType.Manual;

                availableProgFunctions.Add(this.SelectedButtonGroupModelView.ButtonByButtonProgTemplate);
            }

            // The product type named in this condition never selects a function from the list here
            // and always takes the fallback below.
            if (availableProgFunctions.Count > 0 &&
                GulliverConfiguration.Instance.ProductType != ProductType.QuantumHomeIntelligenceA1

                )
            {
                switch (this.SelectedButtonGroupModelView.ButtonGroupProgrammingType)
                {
                    case ButtonGroupProgrammingType.Template:
                        {
                            this.SelectedProgrammingFunction = this.SelectedButtonGroupModelView.TemplateButtonGroupInfo;
                            break;
                        }
                    case ButtonGroupProgrammingType.ButtonByButton:
                        {
                            this.SelectedProgrammingFunction = this.SelectedButtonGroupModelView.ButtonByButtonProgTemplate;
                            break;
                        }
                    case ButtonGroupProgrammingType.Manual:
                        {
                            // Check for HA1 system with stand alone programming case
                            if (this.SelectedButtonGroupModelView.TemplateButtonGroupInfo != null)
                            {
                                this.SelectedProgrammingFunction = this.SelectedButtonGroupModelView.TemplateButtonGroupInfo;
                            }
                            else
                            {
                                this.SelectedProgrammingFunction = this.SelectedButtonGroupModelView.ButtonByButtonProgTemplate;
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            else
            {
                // With no usable functions the group is forced to button-by-button, and the enum
                // value itself becomes the selected function.
                this.SelectedButtonGroupModelView.ButtonGroupProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
                this.SelectedProgrammingFunction = this.SelectedButtonGroupModelView.ButtonGroupProgrammingType;

            }

            this.isDeviceChanged = false;
            // Assigned last, after the selection above has gone through the setter.
            this.AvailableProgrammingFunctions = availableProgFunctions;
        }

        /// <summary>
        /// Acts only when some CCI input is programmed or has a custom name, and after
        /// confirmation; it clears preset assignments, restores default names, and empties the
        /// clipboard if it holds this device.
        /// </summary>
        private void ClearCSDCCIProgramming(DeviceModelViewBase device)
        {
            if (device != null && (DoesDeviceHasCCIProgramming() || device.IsDeviceHasAnyCustomCCIName))
            {
                if (ConfirmFromUser(I18NStringKey.GLobalClearDeviceProgrammingMessage))
                {
                    foreach (ContactClosureInputSensorConnectionModelView cciSensorConnection in this.SelectedDevice.CCISensorConnectionModelViewCollection)
                    {
                        if (cciSensorConnection.ProgrammingModelView != null)
                        {
                            cciSensorConnection.ProgrammingModelView.ClearPresetAssignments();
                        }
                        cciSensorConnection.ResetNameToDefault();
                    }
                    if (Singleton<Clipboard>.Instance.CurrentClipboardObject == SelectedDevice)
                    {
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the base ClearCCIInputCustomProgramming.
        /// </summary>
        private void ClearCustomCCIInputProgramming(ProgrammableItemModelViewBase programmableItem)
        {
            ClearCCIInputCustomProgramming(programmableItem);            
        }

        /// <summary>
        /// Requires at least one template-programmed keypad button and a confirmation, then removes
        /// template assignments, resets engraving and the area's template values, and switches the
        /// view to button-by-button.
        /// </summary>
        private void ClearTemplateProgramming(DeviceModelViewBase device)
        {
            if (device != null && IsDeviceKeypadHasTemplateProgramming(device))
            {
                if (ConfirmFromUser(I18NStringKey.GLobalClearDeviceTemplateProgrammingMessage))
                {
                    DeleteAllTemplateAssignments(device);

                    ControlStationDeviceModelView controlStationDevice = device as ControlStationDeviceModelView;
                    if (controlStationDevice != null)
                    {
                        controlStationDevice.ResetEngraving();
                    }

                    device.AreaModelView.ResetAllTemplateDescendantValues();

                    SetCustomProgramming();
                }
            }
        }

        /// <summary>
        /// Selects the first custom function of type ButtonByButton through the setter, so
        /// the usual events and template mapping run; if none exists, nothing changes.
        /// </summary>
        private void SetCustomProgramming()
        {
            foreach (object programmingFunction in this.AvailableProgrammingFunctions)
            {
                ButtonGroupCustomTemplate buttonGroupCustomTemplate = programmingFunction as ButtonGroupCustomTemplate;

                if (buttonGroupCustomTemplate != null && buttonGroupCustomTemplate.ProgrammingType == ButtonGroupProgrammingType.ButtonByButton)
                {
                    this.SelectedProgrammingFunction = programmingFunction;
                    break;
                }
            }
        }

        /// <summary>
        /// For devices with function templates, each group that allows templates falls back to its
        /// "other" standalone template when one exists.
        /// </summary>
        private void SetCustomProgramming(ControlStationDeviceModelView controlStationDeviceModelView)
        {            
            if (controlStationDeviceModelView.IsFunctionTemplateSupported)
            {
                foreach (ButtonGroupModelView buttonGroup in controlStationDeviceModelView.ChildButtonGroupModelViewCollection)
                {
                    if(buttonGroup.AllowableTemplateInfos.Any())
                    {
                        var otherStandAloneTemplate = buttonGroup.AllowableStandaloneQSTemplateInfosForThisButtonGroup.FirstOrDefault(temp => temp.IsOther);
                        if (otherStandAloneTemplate != null)
                        {
                                buttonGroup.StandAloneQSTemplateButtonGroupInfo = otherStandAloneTemplate;
                        }                            
                    }
                }
            }
        }

        /// <summary>
        /// Only groups with a template model view are cleared and set to button-by-button.
        /// </summary>
        private static void DeleteAllTemplateAssignments(DeviceModelViewBase device)
        {
            foreach (ButtonGroupModelView buttonGroup in device.ChildButtonGroupModelViewCollection)
            {
                if (buttonGroup.ButtonGroupTemplateModelView != null)
                {
                    buttonGroup.ButtonGroupTemplateModelView.DeleteAllTemplateAssignments();
                    buttonGroup.ButtonGroupProgrammingType = ButtonGroupProgrammingType.ButtonByButton;
                }
            }
        }

        /// <summary>
        /// Project-wide clear: after confirmation, every device in every non-instance leaf area
        /// loses its template assignments and, for control stations, its engraving and mapped
        /// function templates, and the root area's template values are reset.
        /// </summary>
        private void ClearTemplateProgrammingFromAllKeypads(ButtonGroupProgrammingType buttonGroupProgrammingType)
        {
            if (ConfirmFromUser(I18NStringKey.GlobalClearProjectTemplateProgrammingMessage))
            {
                var areaModelViewList = ProjectModelView.GetInstance.RootAreaModelView.GetAllLeafAreas().
                                                                            Where(area => area.IsInstanceArea == false).ToList();
                foreach (AreaModelView areaModelView in areaModelViewList)
                {
                    foreach (ControlStationModelView controlStation in areaModelView.ControlStationModelViewCollection)
                    {
                        foreach (DeviceModelViewBase device in controlStation.DeviceModelViewCollection)
                        {
                            DeleteAllTemplateAssignments(device);
                            var controlStationDevice = device as ControlStationDeviceModelView;
                            if (controlStationDevice != null)
                            {
                                controlStationDevice.ResetEngraving();
                                SetCustomProgramming(controlStationDevice);
                            }                                                               
                        }                        
                    }
                }
                ProjectModelView.GetInstance.RootAreaModelView.ResetAllTemplateDescendantValues();
            }
        }

        /// <summary>
        /// True when any keypad button reports HasTemplateProgramming; null gives false.
        /// </summary>
        private static bool IsDeviceKeypadHasTemplateProgramming(DeviceModelViewBase selectedDevice)
        {
            bool isDeviceTemplateProgrammed = false;
            if (selectedDevice != null)
            {
                if (selectedDevice.KeypadButtonModelViewCollection.FirstOrDefault(keypad => keypad.HasTemplateProgramming) != null)
                {
                    isDeviceTemplateProgrammed = true;
                }
            }
            return isDeviceTemplateProgrammed;
        }

        /// <summary>
        /// The first invocation outside the IR view only switches to IR; a second one opens the
        /// bundled help file.
        /// </summary>
        private void OpenIRRemoteInputNumberHelpDocument(object nullParameter)
        {
            if (this.SelectedDisplayMode == ControlStationDisplayMode.IR)
            {
                QuantumResiUtilities.LaunchSelectedFile(Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, IRRemotes_InputNumbers_PDF), true);
            }
            else
            {
                this.SelectedDisplayMode = ControlStationDisplayMode.IR;
            }
        }

        private ReadOnlyCollection<ButtonGroupModelView> FillAllButtonGroupCollection()
        {
            return this.AddButtonGroupForDeviceModelView(this.SelectedDevice);
        }

        /// <summary>
        /// Returns every keypad-button group, except for thermostats, which keep the first
        /// ShadeGroupCount keypad groups plus the last one without duplicates; with 4 groups and a
        /// count of 2 the result is groups 0, 1 and 3, and with a count of 0 only group 3.
        /// </summary>
        private ReadOnlyCollection<ButtonGroupModelView> AddButtonGroupForDeviceModelView(DeviceModelViewBase deviceModelView)
        {
            List<ButtonGroupModelView> resultButtonGroupCollection = new List<ButtonGroupModelView>();

            ControlStationDeviceModelView controlStation = deviceModelView as ControlStationDeviceModelView;
            List<ButtonGroupModelView> allLogicalButtonTypes = deviceModelView.ChildButtonGroupModelViewCollection.Where(buttongroup => buttongroup.LogicalButtonTypes == LogicalButtonTypes.KeypadButtons).ToList();

            if (deviceModelView.DeviceFamilyType == DeviceFamily.THERMOSTAT)
            {
                for (int index = 0; index < controlStation.ShadeGroupCount; index++)
                {
                    if (!resultButtonGroupCollection.Contains(allLogicalButtonTypes[index]))
                    {
                        resultButtonGroupCollection.Add(allLogicalButtonTypes[index]);
                    }
                }

                if (!resultButtonGroupCollection.Contains(allLogicalButtonTypes[allLogicalButtonTypes.Count - 1]))
                {
                    resultButtonGroupCollection.Add(allLogicalButtonTypes[allLogicalButtonTypes.Count - 1]);
                }

                return resultButtonGroupCollection.AsReadOnly();
            }
            else
            {
                return allLogicalButtonTypes.AsReadOnly();
            }
        }
        
        /// <summary>
        /// Remote devices count as assigned only when their first zone control has an assigned
        /// zone; every other device, and no device at all, counts as assigned.
        /// </summary>
        private void CheckIfRemoteZoneAssigned()
        {
            if (this.SelectedDevice != null && this.SelectedDevice.ControlType == ControlType.Remote)
            {
                if((this.SelectedDevice.ZoneControlUIModelViewCollection[0]).AssignedZone == null)
                {
                    IsRemoteZoneAssigned = false;
                }
                else
                {
                    IsRemoteZoneAssigned = true;
                }
            }
            else
            {
                IsRemoteZoneAssigned = true;
            }
        }
    }
}
