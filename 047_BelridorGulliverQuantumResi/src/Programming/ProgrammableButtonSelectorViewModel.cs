/*
 * Tracks which device and programmable item are selected in the programming view, and drives copy,
 * paste and clear for single items, whole devices and button groups. All of these go through the
 * shared Clipboard.Instance, which tags each copied object with a UI context. Selection arrives as
 * ObjectSelected and ObjectDeSelected events. The item setter publishes its own select and
 * deselect events and moves the property listeners that keep the remembered programming model, LED
 * logic and reverse-logic flag up to date. The CanExecute checks read the clipboard's object and
 * context, so every copy, selection change and clear has to raise CanExecuteChanged again. Pastes
 * and clears ask the user first when programmed buttons would be lost, and bulk pastes run between
 * Begin and Commit on the assignable value calculator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.GroupProgramming;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// ViewModel which is used by all programming views in quantum resi
    /// Handles copying and pasting of preset assignments, appropriate group programming.
    /// Handles clear of Custom programming and engraving
    /// </summary>
    public class ProgrammableButtonSelectorViewModel : ViewModelBase, IProgrammableButtonSelector
    {
        /// <summary>
        /// Backing field for SelectedDevice. CanExecutePasteDevice also reads it directly, so it
        /// must only be written through the setter, which keeps the listeners and notifications in
        /// step.
        /// </summary>
        private DeviceModelViewBase selectedDevice;
        /// <summary>
        /// Backing field for SelectedProgrammableItem. The setter briefly sets it to null before
        /// storing a new item, so bound views always see a change.
        /// </summary>
        private IProgrammableItemModelView selectedProgrammableItem;
        /// <summary>
        /// Last programming model type taken from a paste or from a change to the selected button.
        /// Only values other than None and Conditional are ever written.
        /// </summary>
        private ProgrammingModelType rememberedProgrammingModel;
        /// <summary>
        /// LED logic copied from the selected item's programming model view whenever its LedLogic
        /// property changes.
        /// </summary>
        private LedLogicType rememberedLedLogic;
        /// <summary>
        /// Reverse-LED-logic flag taken from the programming model view that raised the change. It
        /// is reset to false each time the selected device changes.
        /// </summary>
        private bool rememberedIsReversedLogicUsed;

        /// <summary>
        /// Gets the command to view control station property
        /// </summary>
        public ICommand ViewControlStationPropertyCommand { get; private set; }

        /// <summary>
        /// Command to copy programmable item
        /// </summary>
        public ICommand CopyProgrammableItemCommand { get; private set; }

        /// <summary>
        /// Command to paste programmable item
        /// </summary>
        public ICommand PasteProgrammableItemCommand { get; private set; }

        /// <summary>
        /// Command to copy device
        /// </summary>
        public ICommand CopyCSDCommand { get; private set; }

        /// <summary>
        /// Command to paste control station device
        /// </summary>
        public ICommand PasteCSDCommand { get; private set; }

        /// <summary>
        /// Command to clear the programming and engraving
        /// </summary>
        public ICommand ClearCustomProgrammingAndEngravingCommand { get; set; }

        /// <summary>
        /// Command to clear the device programming and Engraving
        /// </summary>
        public ICommand ClearDeviceCustomProgrammingAndEngravingCommand { get; set; }

        /// <summary>
        /// Command to copy IR Code string to clipboard
        /// </summary>
        public ICommand CopyIRCodeCommandStringCommand { get; private set; }

        /// <summary>
        /// Command to copy Programmable button group
        /// </summary>
        public ICommand CopyButtonGroupCommand { get; private set; }

        /// <summary>
        /// Command to paste Programmable button group
        /// </summary>
        public ICommand PasteButtonGroupCommand { get; private set; }

        /// <summary>
        /// Command to clear the programming of a Programmable button group
        /// </summary>
        public ICommand ClearButtonGroupProgrammingCommand { get; private set; }

        /// <summary>
        /// Gets the selected control station.
        /// </summary>
        /// <value>The selected control station.</value>
        public ControlStationDeviceModelView SelectedControlStationDevice => selectedDevice as ControlStationDeviceModelView;

        /// <summary>
        /// Gets or sets the selected control station.
        /// </summary>
        /// <value>The selected control station.</value>
        public DeviceModelViewBase SelectedDevice
        {
            get { return selectedDevice; }
            set
            {
                // Both conditions must pass. Assigning the same device again does nothing, and a
                // subclass can veto the change through OnBeforeSelectedDeviceChanged, which allows
                // every change in this class.
                if (selectedDevice != value && OnBeforeSelectedDeviceChanged(value))
                {
                    // Only the reverse-logic flag is reset per device. The remembered programming
                    // model and LED logic carry over to the next device.
                    RememberedIsReversedLogicUsed = false;
                    if (selectedDevice is ControlStationDeviceModelView previousControlStationDevice)
                    {
                        RemovePropertyChangeListener(previousControlStationDevice, controlStationDevice_PropertyChanged);
                    }
                    selectedDevice = value;
                    // The subclass hook runs after the field is stored but before the
                    // property-changed notification, so it sees the new device while bindings
                    // still show the old one.
                    OnSelectedDeviceChanged();

                    RaisePropertyChangedEvent("SelectedDevice");

                    // Removing and then re-adding the handler keeps it registered once, even when
                    // the same control station is selected more than once.
                    if (selectedDevice is ControlStationDeviceModelView controlStationDevice)
                    {
                        RemovePropertyChangeListener(controlStationDevice, controlStationDevice_PropertyChanged);
                        AddPropertyChangeListener(controlStationDevice, controlStationDevice_PropertyChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Fires when the keypad button collection of the selected control station is replaced. If
        /// nothing is selected, or the selected keypad button instance is no longer in the new
        /// collection, the first button becomes selected. For example, after the buttons are
        /// rebuilt the old button object is missing, so index 0 is chosen.
        /// </summary>
        private void controlStationDevice_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == nameof(ControlStationDeviceModelView.KeypadButtonModelViewCollection))
            {
                var controlStationDevice = e.Sender as ControlStationDeviceModelView;

                if (SelectedProgrammableItem == null ||
                    (SelectedProgrammableItem is KeypadButtonModelView &&
                     !controlStationDevice.KeypadButtonModelViewCollection.Contains(
                         (KeypadButtonModelView)SelectedProgrammableItem)))
                {
                    SelectedProgrammableItem = controlStationDevice.KeypadButtonModelViewCollection[0];
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected programmable item.
        /// </summary>
        /// <value>The selected programmable item.</value>
        public IProgrammableItemModelView SelectedProgrammableItem
        {
            get { return selectedProgrammableItem; }
            set
            {
                // Runs only for a real change that OnBeforeProgrammableItemChanged allows. A
                // subclass can return false to keep the current item.
                if (selectedProgrammableItem != value && OnBeforeProgrammableItemChanged(value))
                {
                    if (selectedProgrammableItem != null)
                    {
                        // The outgoing item is announced as deselected in this view model's own
                        // UIContext before its listeners are detached.
                        var uiArgs = new UIEventArgs(UIContext, selectedProgrammableItem);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiArgs);
                        // The field still holds the old item at this point, so this check and the
                        // KeypadButtonModelView cast refer to the outgoing item, and the cast
                        // holds because the check only passes for keypad buttons.
                        if (ShouldRememberProgramableItemProperties)
                        {
                            RemovePropertyChangeListener((KeypadButtonModelView)SelectedProgrammableItem,
                                SelectedProgrammableItem_PropertyChanged);

                            // in case of actual keypad buttons subscribe to property called "Current Programming model type"
                            if (SelectedProgrammableItem.ProgrammingModelView != null)
                            {
                                RemovePropertyChangeListener(SelectedProgrammableItem.ProgrammingModelView,
                                    CurrentProgramingModelView_PropertyChanged);
                            }
                        }
                    }

                    if (value != null)
                    {
                        // Sets the field to null and notifies before storing the new item, so
                        // bound views reset even between two items they might treat as equal. When
                        // the new value is null this step is skipped, because the final
                        // notification below already reports null.
                        selectedProgrammableItem = null;
                        RaisePropertyChangedEvent("SelectedProgrammableItem");
                    }

                    selectedProgrammableItem = value;


                    // Refreshes the paste, copy and clear command states before the selection
                    // event goes out, so listeners of that event see commands that match the new
                    // item.
                    OnProgrammableItemChanged();
                    if (selectedProgrammableItem != null)
                    {
                        var uiArgs = new UIEventArgs(UIContext, selectedProgrammableItem);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiArgs);
                        // Evaluated again against the new item. Only keypad buttons get the
                        // listeners that feed the remembered programming model, LED logic and
                        // reverse-logic values.
                        if (ShouldRememberProgramableItemProperties)
                        {
                            AddPropertyChangeListener((KeypadButtonModelView)SelectedProgrammableItem,
                                SelectedProgrammableItem_PropertyChanged);

                            // in case of actual keypad buttons subscribe to property called "Current Programming model type"
                            if (SelectedProgrammableItem.ProgrammingModelView != null)
                            {
                                AddPropertyChangeListener(SelectedProgrammableItem.ProgrammingModelView,
                                    CurrentProgramingModelView_PropertyChanged);
                            }
                        }
                    }

                    RaisePropertyChangedEvent("SelectedProgrammableItem");
                }
            }
        }

        /// <summary>
        /// Get or set RememberedProgrammingModel
        /// </summary>
        protected ProgrammingModelType RememberedProgrammingModel
        {
            get { return rememberedProgrammingModel; }
            set
            {
                // Only stores the value and raises no notification. Nothing reacts to a change of
                // the remembered model except code that reads it later.
                if (rememberedProgrammingModel != value)
                {
                    rememberedProgrammingModel = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets RememberedLEDLogic
        /// </summary>
        protected LedLogicType RememberedLedLogic
        {
            get { return rememberedLedLogic; }
            set
            {
                if (rememberedLedLogic != value)
                {
                    rememberedLedLogic = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets RememberUseReverseLedLogic
        /// </summary>
        protected bool RememberedIsReversedLogicUsed
        {
            get { return rememberedIsReversedLogicUsed; }
            set
            {
                if (rememberedIsReversedLogicUsed != value)
                {
                    rememberedIsReversedLogicUsed = value;
                }
            }
        }

        /// <summary>
        /// Whether the properties of the selected programmable item should be remembered
        /// </summary>
        protected virtual bool ShouldRememberProgramableItemProperties
        {
            // True only for keypad buttons. The casts to KeypadButtonModelView in the item setter
            // and in SelectedProgrammableItem_PropertyChanged depend on this, so an override that
            // returns true for other item types would make those casts throw.
            get { return SelectedProgrammableItem is KeypadButtonModelView; }
        }

        /// <summary>
        /// Override the subscription
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions are set up first, and then the selection, deselection,
            // program-action and transfer handlers are added.
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            // The filter passes only when the Programming context deselects the device that is
            // selected right now. Deselecting any other object leaves the selection as it is.
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnDeSelectDeviceModelView,
                args => args.UIContext == UIContext.Programming &&
                        args.Data is DeviceModelViewBase &&
                        SelectedDevice != null &&
                        (DeviceModelViewBase)args.Data == SelectedDevice);
            // A change of program action can empty the clipboard. See OnProgramActionChanged.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
                OnProgramActionChanged);
            // Only transfer events in the Transfer context whose data is a TransferState reach
            // OnTransferStateEvent.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTransferStateEvent,
                QuantumResiUICommunicationType.TransferEvents,
                args => args.UIContext == UIContext.Transfer &&
                        args.Data is TransferState);
        }

        /// <summary>
        /// Override the Configre Commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ViewControlStationPropertyCommand = new DelegateCommand<ControlStationModelView>(ViewControlStationProperty);
            // Copy and paste of single items are gated by sensor-connection rules and by clipboard
            // compatibility.
            CopyProgrammableItemCommand = new DelegateCommand<ProgrammableItemModelViewBase>(CopyProgrammableItem, CanCopyProgrammableItem);
            PasteProgrammableItemCommand = new DelegateCommand<ProgrammableItemModelViewBase>(PasteProgrammableItem, CanPasteProgrammableItem);
            // Pasting a device is allowed only for a matching clipboard context, a device that
            // supports copy and paste, and a compatible clipboard object.
            PasteCSDCommand = new DelegateCommand<DeviceModelViewBase>(PasteDevice, CanExecutePasteDevice);
            PasteButtonGroupCommand = new DelegateCommand<object>(PasteButtonGroup, CanExecutePasteButtonGroup);
            CopyCSDCommand = new DelegateCommand<DeviceModelViewBase>(CopyDevice, CanExecuteCopyDevice);
            // This command and the two button-group and IR-code commands below have no CanExecute,
            // so the only guard is inside their methods.
            CopyButtonGroupCommand = new DelegateCommand<ButtonGroupModelView>(CopyButtonGroup);
            // The object type argument binds the object overloads of
            // ClearCustomProgrammingAndEngraving and its CanExecute. This command therefore clears
            // the whole selected device and ignores its parameter.
            ClearDeviceCustomProgrammingAndEngravingCommand =
                new DelegateCommand<object>(ClearCustomProgrammingAndEngraving, CanExecuteClearCustomProgrammingAndEngraving);
            ClearButtonGroupProgrammingCommand = new DelegateCommand<ButtonGroupModelView>(ClearCustomProgrammingAndEngravingOnButtonGroup);
            // The ProgrammableItemModelViewBase type argument binds the item overloads, so this
            // command clears only the item passed as its parameter.
            ClearCustomProgrammingAndEngravingCommand = new DelegateCommand<ProgrammableItemModelViewBase>(ClearCustomProgrammingAndEngraving, CanExecuteClearCustomProgrammingAndEngraving);
            CopyIRCodeCommandStringCommand = new DelegateCommand<KeypadButtonModelView>(CopyIRCodeCommandString);
        }

        /// <summary>
        /// To view the control station property from the context menu
        /// </summary>
        /// <param name="controlStationModelView">control station model view</param>
        private void ViewControlStationProperty(ControlStationModelView controlStationModelView)
        {
            // The properties dialog is prepared first. Then the station is selected in the Design
            // context so the dialog shows it, the engraving selector popup is closed, and the
            // opening is announced.
            DialogHandle dialogHandle = PrepareDialog("DeviceLocationPropertiesView");
            UIEventArgs uiEventArgs = new UIEventArgs(UIContext.Design,
                    controlStationModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
            UICommunicationEventArgs CloseHamburgerPopUP =
                new UICommunicationEventArgs(UIContext,
                QuantumResiUICommunicationType.CloseEngravingSelectorPopup);
            EventMessenger.PublishUICommunicationEvent(CloseHamburgerPopUP);
            UICommunicationEventArgs uiCommunicationEventArgs =
                new UICommunicationEventArgs(
                QuantumResiUICommunicationType.DeviceLocationPropertiesPopupOpening);
            EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
            // The modal call blocks until the dialog closes, so the closed notification and the
            // engraving refresh run only afterwards.
            ShowViewAsModalDialog(dialogHandle,
                VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKeys.QRSViewDevicePropertyApp));

            uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext,
                    QuantumResiUICommunicationType.DeviceLocationPropertiesPopupClosed);
            EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
            // Refreshes the engraving of SelectedDevice, not of the station passed in. It relies
            // on a device being selected while the menu is open.
            SelectedDevice.RefreshEngravingRuleLine();
        }

        /// <summary>
        /// Copy programmable item
        /// </summary>
        /// <param name="programmableItem">Programmable Item Model View</param>
        private void CopyProgrammableItem(ProgrammableItemModelViewBase programmableItem)
        {
            // Copies SelectedProgrammableItem and ignores the command parameter. The Programming
            // tag must match UIContext for CanPasteProgrammableItem to allow a paste.
            Clipboard.Instance.SetData(SelectedProgrammableItem, UIContext.Programming);
            RaiseCanExecuteChanged<ProgrammableItemModelViewBase>(PasteProgrammableItemCommand);
        }

        /// <summary>
        /// Pastes the programmable item
        /// </summary>
        private void PasteProgrammableItem(ProgrammableItemModelViewBase programmableItem)
        {
            //must cast to model view and check the type else both programmable button and preset assignment
            //can be copied and pasted. To prevent this check the object type on the clip and check with the 
            //programmable item, for eg. "Programmable Key 1" and "LRST left Preset Assignment" will be of
            //same type.
            try
            {
                // The type test also rules out null. If the clipboard holds a device or button
                // group, this method does nothing.
                if (Clipboard.Instance.CurrentClipboardObject != null
                    && Clipboard.Instance.CurrentClipboardObject is ProgrammableItemModelViewBase)
                {
                    ProgrammableItemModelViewBase programmingItem =
                        Clipboard.Instance.CurrentClipboardObject as ProgrammableItemModelViewBase;
                    // IsPasteValid shows its own error message, so a failed check just returns.
                    if (programmingItem != null && !IsPasteValid(programmingItem, SelectedProgrammableItem))
                    {
                        return;
                    }

                    //Check if the existing programming has to be overridden
                    bool programmingOverridden = true;
                    // The user is asked only when the target already has programming. Answering No
                    // cancels the paste, and an unprogrammed target is overwritten without asking.
                    if (SelectedProgrammableItem.ProgrammingModelView.IsProgrammed())
                    {
                        string messageText =
                            ViewModelBase.languageManager.GetString(
                                I18NStringKeys.Common_ProgrammAssignmentOverwrite);
                        CustomDialogResults dialogResult
                            =
                            MessageDialogService.ShowYesNo(
                                messageText,
                                CustomDialogIcons.Warning);
                        if (dialogResult == CustomDialogResults.No)
                        {
                            programmingOverridden = false;
                        }
                    }

                    if (programmingOverridden)
                    {
                        // A PreValidationException raised while pasting is caught below and shown
                        // as an error dialog, and the target stays as the paste left it.
                        PasteProgramming(programmingItem,
                            SelectedProgrammableItem as ProgrammableItemModelViewBase);
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
        }

        /// <summary>
        /// Paste Programable Item
        /// </summary>
        protected void PasteProgramming(ProgrammableItemModelViewBase copiedProgrammableItem,
            ProgrammableItemModelViewBase targetProgrammableItem)
        {
            // A null source skips the paste and the group programming. The allow-hold and
            // remembering steps below still run on the target.
            if (copiedProgrammableItem != null)
            {
                copiedProgrammableItem.PasteProgrammableItemIn(targetProgrammableItem);
                // Group programming is built from SelectedProgrammableItem. When called from
                // PasteProgrammableItem, that is the same object as the target.
                PerformGroupProgrammingIfRequired();
            }

            // For plain programming, the allow-hold setting is recomputed on the target's own
            // programming view. For conditional programming, it is recomputed on every state that
            // has a view, and nothing happens if the view is not a
            // SimpleConditionalProgrammingModelView.
            if (targetProgrammableItem.ProgrammingModelType != ProgrammingModelType.Conditional)
            {
                targetProgrammableItem.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
            }
            else
            {
                var conditionalProgrammingModelView =
                    targetProgrammableItem.ProgrammingModelView as SimpleConditionalProgrammingModelView;
                if (conditionalProgrammingModelView != null)
                {
                    foreach (var conditionalState in conditionalProgrammingModelView.ConditionalStateModelViewCollection)
                    {
                        if (conditionalState.ProgrammingModelView != null)
                        {
                            conditionalState.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
                        }
                    }
                }
            }

            //USE DEVICE DEFAULTS Don't memorize ProgrammingModelType.
            if (targetProgrammableItem.ProgrammingModelType != ProgrammingModelType.None
                && targetProgrammableItem.ProgrammingModelType !=
                ProgrammingModelType.Conditional)
            {
                // For example, pasting Slider programming remembers Slider. Pasting Conditional
                // programming, or an empty (None) target, keeps the earlier remembered value.
                RememberedProgrammingModel = targetProgrammableItem.ProgrammingModelType;
            }

            PublishPasteCompletedEvent();
        }

        private void PerformGroupProgrammingIfRequired()
        {
            // The selection is cast to KeypadButtonModelView, so other item types give null. The
            // null-conditional call also skips the work when the factory returns no programmer.
            GroupProgrammerFactory.Build(SelectedProgrammableItem as KeypadButtonModelView)?.AddGroupProgramming();
        }

        private void RemoveGroupProgrammingIfRequired()
        {
            // Same lookup as PerformGroupProgrammingIfRequired, but it removes the group
            // programming instead.
            GroupProgrammerFactory.Build(SelectedProgrammableItem as KeypadButtonModelView)?.RemoveGroupProgramming();
        }

        private bool IsPasteValid(IProgrammableItemModelView buttonToCopy, IProgrammableItemModelView buttonToPasteTo)
        {
            // A source fits when its model type equals the required one, or when it is Conditional
            // and every state has that type. For example, a conditional with two Preset states
            // passes for Preset, while one Slider state fails it. A conditional with no states
            // passes, because All is true on an empty collection.
            bool CanPasteProgrammingOnKeypadButton(IProgrammableItemModelView e, ProgrammingModelType compatibleProgrammingModelType)
            {
                return e.ProgrammingModelType == compatibleProgrammingModelType ||
                       (e.ProgrammingModelType == ProgrammingModelType.Conditional &&
                        ((SimpleConditionalProgrammingModelView)e.ProgrammingModelView).ConditionalStateModelViewCollection.All(i => i.ProgrammingModelType == compatibleProgrammingModelType));
            }

            var isValid = true;

            // Keypad targets take only Preset when IsSunnataLoadControllerButton is set, and only
            // Slider for dimmer or slider buttons. On an ECAMKP8 device a non-Switch source must
            // be Scene or a conditional made entirely of Switch states. Any other keypad button
            // accepts every source.
            if (buttonToPasteTo is KeypadButtonModelView keypadButton)
            {
                var parentControlStationDevice = keypadButton.ParentModelView as ControlStationDeviceModelView;
                if (keypadButton.IsSunnataLoadControllerButton)
                {
                    isValid = CanPasteProgrammingOnKeypadButton(buttonToCopy, ProgrammingModelType.Preset);
                }
                else if (keypadButton.IsDimmerOrGrafikTSliderButton)
                {
                    isValid = CanPasteProgrammingOnKeypadButton(buttonToCopy, ProgrammingModelType.Slider);
                }
                else if (parentControlStationDevice != null &&
                    parentControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType ==
                    ControlStationDeviceType.ECAMKP8 &&
                    buttonToCopy.ProgrammingModelType != ProgrammingModelType.Switch)
                {
                    isValid = buttonToCopy.ProgrammingModelType == ProgrammingModelType.Scene ||
                        CanPasteProgrammingOnKeypadButton(buttonToCopy, ProgrammingModelType.Switch);
                }
            }
            else if (buttonToPasteTo is IntegrationCommandArgumentModelView)
            {
                // Integration command arguments accept Preset sources whose LightingControlType is
                // not Sunnata, and Scene sources. They also accept conditionals whose states are
                // all Preset and none Sunnata, and an empty conditional passes. Target types that
                // are neither keypad buttons nor integration arguments are always valid.
                SimpleConditionalProgrammingModelView conditionalProgramming = buttonToCopy.ProgrammingModelView as SimpleConditionalProgrammingModelView;
                isValid = ((buttonToCopy.ProgrammingModelType == ProgrammingModelType.Preset) &&
                    !(buttonToCopy.LightingControlType == LightingControlType.Sunnata)) ||
                    buttonToCopy.ProgrammingModelType == ProgrammingModelType.Scene ||
                    (conditionalProgramming != null &&
                   conditionalProgramming.ConditionalStateModelViewCollection.All(
                       conditionalState => conditionalState.ProgrammingModelType == ProgrammingModelType.Preset && !(conditionalState.LightingControlType == LightingControlType.Sunnata)));
            }

            if (!isValid)
            {
                // The error dialog is shown here, once, so every caller can simply stop when the
                // result is false.
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKeys.QRS_Programming_CannotPasteProgrammingOnButtonMessage));
            }

            return isValid;
        }

        /// <summary>
        /// Copy Control Station Device
        /// </summary>
        /// <param name="selectedDevice"></param>
        protected virtual void CopyDevice(DeviceModelViewBase selectedDevice)
        {
            // Copies SelectedDevice rather than the parameter. It then re-evaluates only the
            // device paste command, because the button-group paste command's CanExecute is not
            // refreshed here.
            if (SelectedDevice != null)
            {
                Clipboard.Instance.SetData(SelectedDevice, UIContext.Programming);
                ((DelegateCommand<DeviceModelViewBase>)PasteCSDCommand).RaiseCanExecuteChanged();
            }
        }

        private void CopyButtonGroup(ButtonGroupModelView buttonGroupModelView)
        {
            // Unlike the other copy methods, this one copies the parameter itself. It then
            // refreshes the button-group paste command so it can become enabled.
            if (buttonGroupModelView != null)
            {
                Clipboard.Instance.SetData(buttonGroupModelView, UIContext.Programming);
                ((DelegateCommand<object>)PasteButtonGroupCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// To can execute or not
        /// </summary>
        /// <param name="sender">command parameter</param>
        /// <returns>whether command can execute or not</returns>
        private bool CanExecuteCopyDevice(object sender)
        {
            // A dynamic keypad can be copied only while it shows a touchscreen keypad interface
            // that is not the audio one, and then the general device rule applies. All other
            // devices use the general rule directly.
            bool canExecute = true;
            var selectedDynamicKeypad = SelectedDevice as DynamicKeypadModelView;
            if (selectedDynamicKeypad != null)
            {
                if (selectedDynamicKeypad.CurrentTouchscreenKeypadModelView == null ||
                    selectedDynamicKeypad.CurrentTouchscreenKeypadModelView
                        is TouchscreenAudioKeypadUserInterfaceModelView)
                {
                    canExecute = false;
                }
                else
                {
                    canExecute = CanExecuteCopyPasteAtDevice;
                }
            }
            else
            {
                canExecute = CanExecuteCopyPasteAtDevice;
            }

            return canExecute;
        }

        /// <summary>
        /// Whether device supports Copy paste or not
        /// </summary>
        protected bool CanExecuteCopyPasteAtDevice
        {
            get
            {
                // Only control station devices qualify, and those with the IsShade4ButtonPico flag
                // set are excluded. Other device model views and a null selection give false.
                var controlStationModelView = SelectedDevice as ControlStationDeviceModelView;
                return controlStationModelView != null && !controlStationModelView.IsShade4ButtonPico;
            }
        }

        /// <summary>
        /// to can execute or not for paste
        /// </summary>
        /// <param name="sender">command parameter</param>
        /// <returns>whether canexecute or not</returns>
        private bool CanExecutePasteDevice(object sender)
        {
            bool canPaste = false;
            // Both the clipboard's context tag and the selected device must allow a paste.
            // Otherwise the result stays false.
            if (Clipboard.Instance.CurrentUIContext == UIContext && CanExecuteCopyPasteAtDevice)
            {
                var selectedDynamicKeypad = SelectedDevice as DynamicKeypadModelView;
                if (selectedDynamicKeypad != null)
                {
                    // A dynamic keypad showing the audio interface never accepts a paste. Neither
                    // does one with no current interface when the clipboard holds a control
                    // station device.
                    if (selectedDynamicKeypad.CurrentTouchscreenKeypadModelView
                            is TouchscreenAudioKeypadUserInterfaceModelView ||
                        (Clipboard.Instance.CurrentClipboardObject
                             is ControlStationDeviceModelView &&
                         selectedDynamicKeypad.CurrentTouchscreenKeypadModelView == null))
                    {
                        canPaste = false;
                        return canPaste;
                    }
                }

                // The branches are tried in order. Any device other than the selected one can be
                // pasted. So can a touchscreen interface different from the keypad's current one,
                // a control station onto a dynamic keypad, or a button group onto a control
                // station that is not a dynamic keypad. For example, copying device A and then
                // selecting A fails the first branch and falls through.
                if (Clipboard.Instance.CurrentClipboardObject is DeviceModelViewBase &&
                    !SelectedDevice.Equals(
                        Clipboard.Instance.CurrentClipboardObject))
                {
                    canPaste = true;
                }
                else if (Clipboard.Instance.CurrentClipboardObject is TouchscreenKeypadUserInterfaceModelView &&
                         SelectedDevice is DynamicKeypadModelView &&
                         !(((DynamicKeypadModelView)SelectedDevice).CurrentTouchscreenKeypadModelView).Equals(
                             Clipboard.Instance.CurrentClipboardObject))
                {
                    canPaste = true;
                }
                else if (Clipboard.Instance.CurrentClipboardObject is ControlStationDeviceModelView &&
                         selectedDevice is DynamicKeypadModelView)
                {
                    canPaste = true;
                }
                else if (Clipboard.Instance.CurrentClipboardObject is ButtonGroupModelView &&
                         SelectedDevice is ControlStationDeviceModelView &&
                         !(SelectedDevice is DynamicKeypadModelView))
                {
                    canPaste = true;
                }
            }

            return canPaste;
        }

        /// <summary>
        /// to can execute or not for paste
        /// </summary>
        /// <param name="buttonGroup">command parameter</param>
        /// <returns>whether canexecute or not</returns>
        private bool CanExecutePasteButtonGroup(object buttonGroup)
        {
            // Depends only on the clipboard's context and content, not on the selection.
            // PasteButtonGroup then acts only when a keypad button is selected.
            return (Clipboard.Instance.CurrentUIContext == UIContext &&
                    (Clipboard.Instance.CurrentClipboardObject is ControlStationDeviceModelView ||
                     Clipboard.Instance.CurrentClipboardObject is ButtonGroupModelView));
        }

        /// <summary>
        /// To check whether programmable item can paste or not
        /// </summary>
        /// <param name="sender">command parameters</param>
        /// <returns>whether it can paste or not</returns>
        private bool CanPasteProgrammableItem(object sender)
        {
            bool canPaste = false;
            // Items copied in another UI context can never be pasted here, and nothing is pasted
            // without a selected item to paste onto.
            if (Clipboard.Instance.CurrentUIContext == UIContext && SelectedProgrammableItem != null)
            {
                if (Clipboard.Instance.CurrentClipboardObject is KeypadButtonModelView ||
                    Clipboard.Instance.CurrentClipboardObject is
                        IntegrationCommandArgumentModelView)
                {
                    // Pasting onto the same item, or from a keypad button onto a sensor
                    // connection, is refused. A button-to-button paste also needs the two buttons'
                    // action groups to be compatible, and any other pairing is allowed.
                    if (!IsProgrammableItemSame() && !IsPastingProgrammingFromButtonToSensorConnection())
                    {
                        var buttonToCopy = Clipboard.Instance.CurrentClipboardObject as KeypadButtonModelView;
                        var selectedButton = SelectedProgrammableItem as KeypadButtonModelView;
                        if (buttonToCopy != null && selectedButton != null)
                        {
                            canPaste = Singleton<ButtonActionGroupsStrategyFactory>.Instance.ButtonActionGroupsStrategy.IsButtonActionGroupCompatible(buttonToCopy, selectedButton);
                        }
                        else
                        {
                            canPaste = true;
                        }
                    }
                }
                // This check runs independently of the one above and can turn the result true by
                // itself. Each end must either have no sensor assigned or pass
                // IsSensorOnCCISensorConnectionSupportProgramming.
                if (Clipboard.Instance.CurrentClipboardObject is ContactClosureInputSensorConnectionModelView &&
                    SelectedProgrammableItem is ContactClosureInputSensorConnectionModelView &&
                    !IsProgrammableItemSame())
                {
                    var CCISensorConnectionMVToCopyFrom = (ContactClosureInputSensorConnectionModelView)Clipboard.Instance.CurrentClipboardObject;
                    var CCISensorConnectionMVToPasteOn = (ContactClosureInputSensorConnectionModelView)SelectedProgrammableItem;

                    if ((!CCISensorConnectionMVToCopyFrom.IsAnySensorAssigned || IsSensorOnCCISensorConnectionSupportProgramming(CCISensorConnectionMVToCopyFrom)) &&
                        (!CCISensorConnectionMVToPasteOn.IsAnySensorAssigned || IsSensorOnCCISensorConnectionSupportProgramming(CCISensorConnectionMVToPasteOn)))
                    {
                        canPaste = true;
                    }
                }
            }

            return canPaste;
        }

        private bool IsSensorOnCCISensorConnectionSupportProgramming(ContactClosureInputSensorConnectionModelView CCISensorConnectionMV)
        {
            // True when any sensor on the connection has SensorTypes.Unknown, or when its first
            // family category is SensorUnknown. It reads index 0 of FamilyCategoryInfoList for
            // every sensor it checks.
            return CCISensorConnectionMV.SensorModelViewCollection.Any(SensorMV => SensorMV.SensorInfo.SensorTypes == SensorTypes.Unknown || SensorMV.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.SensorUnknown);
        }

        private bool IsProgrammableItemSame()
        {
            // Compares the selected item with the clipboard object through Equals. The result
            // feeds the same-item refusals in CanPasteProgrammableItem.
            return SelectedProgrammableItem.Equals(
                (ProgrammableItemModelViewBase)Clipboard.Instance.CurrentClipboardObject);
        }

        private bool IsPastingProgrammingFromButtonToSensorConnection()
        {
            // Used to refuse pasting keypad button programming onto any sensor connection.
            return Clipboard.Instance.CurrentClipboardObject is KeypadButtonModelView &&
                            SelectedProgrammableItem is SensorConnectionModelViewBase;
        }

        /// <summary>
        /// To perform the paste
        /// </summary>
        /// <param name="selectedDevice">Selected Device</param>
        protected virtual void PasteDevice(DeviceModelViewBase selectedDevice)
        {
            try
            {
                // A null parameter does nothing. The completed event is published whenever
                // PerformPasteDevice returns without an exception, even when the user declined to
                // overwrite.
                if (selectedDevice != null)
                {
                    PerformPasteDevice(selectedDevice);
                    PublishPasteCompletedEvent();
                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
        }
        private void PasteButtonGroup(object param)
        {
            try
            {
                // The command parameter is ignored. The target group is the one assigned to the
                // selected keypad button, and other selections do nothing.
                if (SelectedProgrammableItem is KeypadButtonModelView buttonMV)
                {
                    PerformPasteButtonGroup(buttonMV.ButtonGroupAssignedTo);
                    PublishPasteCompletedEvent();
                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
        }

        private void PublishPasteCompletedEvent()
        {
            // Tagged with this view model's UIContext and published after item, device and
            // button-group pastes.
            UICommunicationEventArgs e = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.PasteDeviceCompleted);
            EventMessenger.PublishUICommunicationEvent(e);
        }

        private void PerformPasteButtonGroup(ButtonGroupModelView targetButtonGroup)
        {
            ButtonGroupModelView buttonGroup = null;
            // The source is either a copied button group or the first button group of a copied
            // control station. A control station with no groups leaves it null, and nothing is
            // pasted.
            if (Clipboard.Instance.CurrentClipboardObject is ButtonGroupModelView originalButtonGroup)
            {
                buttonGroup = originalButtonGroup;
            }
            else if (Clipboard.Instance.CurrentClipboardObject is ControlStationDeviceModelView deviceModelView
                && deviceModelView.ChildButtonGroupModelViewCollection.Count > 0)
            {
                buttonGroup = deviceModelView.ChildButtonGroupModelViewCollection[0];
            }

            // Nothing is pasted when there is no source or target, or when the group would be
            // pasted onto itself. The user is asked once if any target button is already
            // programmed.
            if (buttonGroup != null && targetButtonGroup != null && //To prevent paste on itself
                !buttonGroup.Equals(targetButtonGroup) &&
                AskForOverrideProgramming(targetButtonGroup.KeypadButtonModelViewCollection))
            {
                // The paste runs between Begin and Commit on the assignable value calculator, so
                // the group's value updates are batched into one commit.
                Singleton<AssignableObjectValueCalculator>.Instance.Begin();
                buttonGroup.Paste(targetButtonGroup);
                Singleton<AssignableObjectValueCalculator>.Instance.Commit();
            }
        }

        /// <summary>
        /// Performs the paste of device by calling paste method of the control station device.
        /// </summary>
        /// <param name="selectedDevice">Selected Device</param>
        protected virtual void PerformPasteDevice(DeviceModelViewBase selectedDevice)
        {
            if (Clipboard.Instance.CurrentClipboardObject is DeviceModelViewBase)
            {
                var controlStationDevice = Clipboard.Instance.CurrentClipboardObject as ControlStationDeviceModelView;
                // The confirmation checks the selected device's buttons, and the paste goes into
                // SelectedDevice cast to a control station. The parameter only has to be non-null,
                // which the caller already checked.
                if ((!controlStationDevice.Equals(SelectedDevice)) &&
                    AskForOverrideProgramming(SelectedDevice.KeypadButtonModelViewCollection))
                {
                    Singleton<AssignableObjectValueCalculator>.Instance.Begin();
                    controlStationDevice.Paste(SelectedDevice as ControlStationDeviceModelView);
                    Singleton<AssignableObjectValueCalculator>.Instance.Commit();
                }
            }
            else if (Clipboard.Instance.CurrentClipboardObject is ButtonGroupModelView)
            {
                // A copied button group is pasted through PasteButtonGroup, which uses the
                // selected button's group and handles its own validation errors.
                PasteButtonGroup(null);
            }
        }

        /// <summary>
        /// To ask for override programming
        /// </summary>
        /// <param name="keypadButtons">keypad button</param>
        /// <returns>answer</returns>
        private bool AskForOverrideProgramming(KeypadButtonModelViewCollection keypadButtons)
        {
            var okToOverrideProgramming =
                true;
            bool isButtonProgrammedForOverRide = false;
            // The loop stops at the first programmed button, and buttons without a programming
            // view are skipped. An empty collection, or one with no programmed button, returns
            // true without asking.
            foreach (KeypadButtonModelView button in keypadButtons)
            {
                if (button.ProgrammingModelView != null && button.ProgrammingModelView.IsProgrammed())
                {
                    isButtonProgrammedForOverRide = true;
                    break;
                }
            }

            if (isButtonProgrammedForOverRide)
            {
                string messageText = ViewModelBase.languageManager.GetString(
                    I18NStringKeys.Common_ProgrammAssignmentOverwrite);
                // A single Yes/No prompt covers the whole set of buttons, and only an explicit No
                // blocks the overwrite.
                CustomDialogResults dialogResult = MessageDialogService.ShowYesNo(
                    messageText, CustomDialogIcons.Warning);
                if (dialogResult == CustomDialogResults.No)
                {
                    okToOverrideProgramming = false;
                }
            }

            return okToOverrideProgramming;
        }

        /// <summary>
        /// To the event when object gets selected
        /// </summary>
        /// <param name="args">EventArgs</param>
        protected virtual void OnObjectSelected(UIEventArgs args)
        {
            // Only selections in the Programming context of devices that pass
            // IsDeviceTypeSupported are taken, and other selection events are ignored.
            if (args.UIContext == UIContext.Programming && IsDeviceTypeSupported(args.Data as DomainObjectModelViewBase))
            {
                // to make sure that event is relevant for Programming view
                SelectedDevice = args.Data as DeviceModelViewBase;

                // An architrave keypad whose engraving alignment is CenterRight is changed to
                // Center as soon as it is selected.
                if (SelectedDevice is ControlStationDeviceModelView controlStation &&
                    controlStation.IsArchitraveKeypad &&
                    controlStation.EngravingStyleModelView.FontAlignment == EngravingJustifications.CenterRight)
                {
                    controlStation.EngravingStyleModelView.FontAlignment = EngravingJustifications.Center;
                }

                ((DelegateCommand<DeviceModelViewBase>)PasteCSDCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// To the event when object gets deselected
        /// </summary>
        /// <param name="args">EventArgs</param>
        protected virtual void OnDeSelectDeviceModelView(UIEventArgs args)
        {
            // The device is cleared first and then the item. The item setter publishes the
            // deselect event for the item and detaches its listeners.
            SelectedDevice = null;
            SelectedProgrammableItem = null;
        }

        /// <summary>
        /// To the event when programm action gets changed
        /// </summary>
        /// <param name="eventArgs">EventArgs</param>
        protected virtual void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            if (eventArgs.Data == ProgramAction.ProgramDevices)
            {
                // Switching to the ProgramDevices action empties the clipboard. The paste and
                // clear commands are then re-evaluated so they turn disabled.
                Clipboard.Instance.ClearClipboard();

                // These null checks skip commands that have not been created yet.
                if (PasteCSDCommand != null)
                {
                    ((DelegateCommand<DeviceModelViewBase>)PasteCSDCommand).RaiseCanExecuteChanged();
                }

                if (PasteButtonGroupCommand != null)
                {
                    ((DelegateCommand<object>)PasteButtonGroupCommand).RaiseCanExecuteChanged();
                }

                if (ClearCustomProgrammingAndEngravingCommand != null)
                {
                    ((DelegateCommand<ProgrammableItemModelViewBase>)ClearCustomProgrammingAndEngravingCommand).RaiseCanExecuteChanged();
                }
            }
        }

        private void OnTransferStateEvent(UICommunicationEventArgs args)
        {
            // Cancelled events are ignored. The data is either the state itself or a list whose
            // first element is the state.
            if (!args.Cancel)
            {
                TransferState state;
                if (args.Data is List<object>)
                {
                    state = (TransferState)((List<object>)args.Data)[0];
                }
                else
                {
                    state = (TransferState)args.Data;
                }

                if (state == TransferState.Start)
                {
                    // When a transfer starts, the selected item is cleared, which publishes its
                    // deselect event and detaches its listeners.
                    SelectedProgrammableItem = null;
                }
            }
        }

        /// <summary>
        /// To check whether device is supported or not
        /// </summary>
        /// <param name="deviceModel">device model</param>
        /// <returns>whether supported or not</returns>
        public virtual bool IsDeviceTypeSupported(DomainObjectModelViewBase deviceModel)
        {
            // A null or non-programmable model gives false. Subclasses override this to narrow the
            // devices the view accepts.
            var programmableGroup = deviceModel as IProgrammableGroup;
            return programmableGroup != null && programmableGroup.IsProgrammableDevice;
        }

        /// <summary>
        /// To the event when programmable item gets changed
        /// </summary>
        protected virtual void OnProgrammableItemChanged()
        {
            // Called from the item setter before the selection event is published, so the copy,
            // paste and clear buttons match the new item.
            RaiseCanExecuteChanged<ProgrammableItemModelViewBase>(PasteProgrammableItemCommand);
            RaiseCanExecuteChanged<ProgrammableItemModelViewBase>(CopyProgrammableItemCommand);
            RaiseCanExecuteChanged<ProgrammableItemModelViewBase>(ClearCustomProgrammingAndEngravingCommand);
        }

        /// <summary>
        /// To the event If can change
        /// </summary>
        /// <param name="newValue">new value</param>
        /// <returns>whether can be cahnged or not</returns>
        protected virtual bool OnBeforeProgrammableItemChanged(IProgrammableItemModelView newValue)
        {
            // Hook for subclasses. Returning false leaves SelectedProgrammableItem unchanged and
            // publishes no events.
            return true;
        }

        /// <summary>
        /// To the event If device can be changed
        /// </summary>
        /// <param name="newDevice">new device</param>
        /// <returns>whether device can be changed or not</returns>
        protected virtual bool OnBeforeSelectedDeviceChanged(DeviceModelViewBase newDevice)
        {
            // Hook for subclasses. Returning false keeps the current device, and no listeners or
            // notifications change.
            return true;
        }

        /// <summary>
        /// On selected Device changed
        /// </summary>
        protected virtual void OnSelectedDeviceChanged()
        {
        }

        /// <summary>
        /// To capture the event when selected programm item property gets update
        /// </summary>
        /// <param name="eventArgs">event args</param>
        protected void SelectedProgrammableItem_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // When the programming model view is replaced, a type other than None or Conditional
            // is remembered, and the value listener is re-attached to the new view. The copy
            // command is refreshed in every case.
            switch (eventArgs.Value.PropertyName)
            {
                case "ProgrammingModelView":
                    if (SelectedProgrammableItem.ProgrammingModelType != ProgrammingModelType.None
                        && SelectedProgrammableItem.ProgrammingModelType !=
                        ProgrammingModelType.Conditional)
                    {
                        // In case of change in programming model view in selected Programmable item the
                        // resent used programming model type and ReverseLogicused and LEDLogic also has to be changed
                        RememberedProgrammingModel = SelectedProgrammableItem.ProgrammingModelType;
                        if (SelectedProgrammableItem.ProgrammingModelView != null)
                        {
                            RemovePropertyChangeListener(SelectedProgrammableItem.ProgrammingModelView,
                                CurrentProgramingModelView_PropertyChanged);
                            AddPropertyChangeListener(SelectedProgrammableItem.ProgrammingModelView,
                                CurrentProgramingModelView_PropertyChanged);
                        }
                    }

                    RaiseCanExecuteChanged<ProgrammableItemModelViewBase>(CopyProgrammableItemCommand);
                    break;

                // The cast assumes a keypad button, which holds because this handler is attached
                // only to keypad buttons.
                case "IsDeleted":
                    // when the button gets delete the property changed even listener should be
                    // removed
                    if (SelectedProgrammableItem != null)
                    {
                        RemovePropertyChangeListener((KeypadButtonModelView)SelectedProgrammableItem,
                            SelectedProgrammableItem_PropertyChanged);
                    }

                    break;
            }
        }

        /// <summary>
        /// To capture the event when current programming model view propert gets update
        /// </summary>
        /// <param name="eventArgs">event args</param>
        protected void CurrentProgramingModelView_PropertyChanged(
            PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                // LED logic is read through the selected item, while the reverse-logic flag is
                // read from the sender.
                case "LedLogic":
                    RememberedLedLogic = SelectedProgrammableItem.ProgrammingModelView.LedLogic;
                    break;
                case "UseReverseLedLogic":
                    RememberedIsReversedLogicUsed =
                        ((ProgrammingModelView)eventArgs.Sender).UseReverseLedLogic;
                    break;
                // On deletion or a direction change, the listener is detached from the item's
                // current programming view unless the type is None.
                case "IsDeleted":
                case "Direction":
                    // when the programming model view gets delete the property changed even listener
                    // should be removed, Applicable to Slider Raise / lower Presets
                    if (SelectedProgrammableItem.ProgrammingModelView != null &&
                        SelectedProgrammableItem.ProgrammingModelType !=
                        ProgrammingModelType.None)
                    {
                        RemovePropertyChangeListener(SelectedProgrammableItem.ProgrammingModelView,
                            CurrentProgramingModelView_PropertyChanged);
                    }

                    break;
            }
        }

        /// <summary>
        /// To clear the cutom programming and engraving.
        /// </summary>
        /// <param name="programmableItem">programmable item to clear</param>
        protected virtual void ClearCustomProgrammingAndEngraving(
            ProgrammableItemModelViewBase programmableItem)
        {
            if (programmableItem != null)
            {
                var button = programmableItem as KeypadButtonModelView;
                // Something must be clearable, or the button must have a custom name, and the user
                // must confirm with a message chosen for this item type. Cancelling leaves
                // everything untouched.
                if ((programmableItem.CanClearExecute() || (button != null && button.HasCustomName())) && ConfirmFromUser(GetStringKeyForUserConfirmMessgaeOnClearProgramming(programmableItem)))
                {
                    if (programmableItem.ProgrammingModelView != null)
                    {
                        programmableItem.ProgrammingModelView.ClearPresetAssignments();
                        // Reference comparison, so only the exact copied object is dropped from
                        // the clipboard and cannot be pasted after it has been cleared.
                        if (Clipboard.Instance.CurrentClipboardObject == programmableItem)
                        {
                            Clipboard.Instance.ClearClipboard();
                        }
                        // Group programming is removed based on SelectedProgrammableItem, not the
                        // parameter.
                        RemoveGroupProgrammingIfRequired();
                    }

                    if (button != null)
                    {
                        // For keypad buttons, the engraving and name are reset even when the item
                        // had no programming view.
                        button.ResetEngraving();
                        button.ResetButtonNameToDefault();
                    }
                }
            }
        }
        /// <summary>
        /// Works like the item clear above, but for contact closure input sensor connections. It
        /// uses a fixed confirmation message, removes no group programming, and resets only the
        /// name.
        /// </summary>
        protected void ClearCCIInputCustomProgramming(ProgrammableItemModelViewBase programmableItem)
        {
            if (programmableItem != null)
            {
                var sensorConnection = programmableItem as ContactClosureInputSensorConnectionModelView;
                if ((programmableItem.CanClearExecute() || (sensorConnection != null && sensorConnection.HasCustomName())) && ConfirmFromUser(I18NStringKeys.QRS_ProgrammingTab_ClearAlertMessageSensorConnection))
                {
                    if (programmableItem.ProgrammingModelView != null)
                    {
                        programmableItem.ProgrammingModelView.ClearPresetAssignments();
                        if (Clipboard.Instance.CurrentClipboardObject == programmableItem)
                        {
                            Clipboard.Instance.ClearClipboard();
                        }
                    }

                    if (sensorConnection != null)
                    {
                        sensorConnection.ResetNameToDefault();
                    }
                }
            }
        }
        private I18NStringKey GetStringKeyForUserConfirmMessgaeOnClearProgramming(ProgrammableItemModelViewBase programmableItem)
        {
            // Buttons get the default message. Integration arguments get the programming-only
            // message. Control stations use the full message when engraving options are valid, the
            // programming-only message when PStore engraving is supported, and otherwise the
            // default.
            I18NStringKey i18nStringKey = I18NStringKeys.QRS_ProgrammingTab_ClearAlertMessageOnButton;

            if (programmableItem is IntegrationCommandArgumentModelView)
            {
                i18nStringKey = I18NStringKeys.QRS_ProgrammingTab_ClearAlertMessageProgrammingOnly;
            }
            else if (SelectedControlStationDevice != null)
            {
                if (SelectedControlStationDevice.IsButtonEngravingOptionsValid)
                {
                    i18nStringKey = I18NStringKeys.QRS_ProgrammingTab_ClearAlertMessage;
                }
                else if (SelectedControlStationDevice.DeviceClassType.IsPStoreEngravingSupported())
                {
                    i18nStringKey = I18NStringKeys.QRS_ProgrammingTab_ClearAlertMessageProgrammingOnly;
                }
            }

            return i18nStringKey;
        }

        private bool CanExecuteClearCustomProgrammingAndEngraving(object param)
        {
            // Enabled when no control station is selected, or when the selected one does not have
            // IsShade4ButtonPico set.
            var controlStationModelView = SelectedDevice as ControlStationDeviceModelView;

            return controlStationModelView == null || !controlStationModelView.IsShade4ButtonPico;
        }

        private bool CanExecuteClearCustomProgrammingAndEngraving(
            ProgrammableItemModelViewBase programmableItem)
        {
            // Same rule as copying, so copy and clear are enabled or disabled together for sensor
            // connections.
            return CanCopyAndClearProgrammableItem(programmableItem);
        }

        private bool CanCopyProgrammableItem(ProgrammableItemModelViewBase programmableItem)
        {
            return CanCopyAndClearProgrammableItem(programmableItem);
        }

        private bool CanCopyAndClearProgrammableItem(ProgrammableItemModelViewBase programmableItem)
        {
            // This checks SelectedProgrammableItem, not the parameter. For example, a selected
            // contact closure connection with two sensors of known type gives false, while one
            // with no sensors gives true.
            var CCISensorConnectionMV = SelectedProgrammableItem as ContactClosureInputSensorConnectionModelView;
            return CCISensorConnectionMV == null || (CCISensorConnectionMV.SensorModelViewCollection.Count == 0 || IsSensorOnCCISensorConnectionSupportProgramming(CCISensorConnectionMV));
        }

        private I18NStringKey GetStringKeyForClearEngraving()
        {
            // The alternative key is used only when the selected control station has valid button
            // engraving options.
            I18NStringKey i18nStringKey = I18NStringKeys.QRS_ProgrammingTab_ClearAlertMessageDevice;
            if (SelectedControlStationDevice != null && SelectedControlStationDevice.IsButtonEngravingOptionsValid)
            {
                i18nStringKey = I18NStringKeys.Programming_ProgrammingTab_ClearAlertMessageDevice;
            }

            return i18nStringKey;
        }

        /// <summary>
        /// Clear Programming on control station
        /// </summary>
        protected virtual void ClearCustomProgrammingAndEngraving(object nullParameter)
        {
            DeviceModelViewBase device = SelectedDevice;
            // A device-level clear needs custom programming or engraving on the device and the
            // user's confirmation. It removes the preset assignments of the whole device.
            if (device != null && device.IsDeviceHasCustomProgrammingOrEngraving && ConfirmFromUser(GetStringKeyForClearEngraving()))
            {
                device.ClearDevicePresetAssignments();

                if (Clipboard.Instance.CurrentUIContext == UIContext)
                {
                    // The clipboard is emptied only when it was filled in this context and holds
                    // the device itself or one of its programmable items.
                    if (Clipboard.Instance.CurrentClipboardObject == device ||
                        device.IsProgrammableItemOfThisDevice(Clipboard.Instance.CurrentClipboardObject as ProgrammableItemModelViewBase))
                    {
                        Clipboard.Instance.ClearClipboard();
                    }
                }

                var csDevice = device as ControlStationDeviceModelView;
                if (csDevice != null)
                {
                    // The engraving is reset only for control station devices, and other devices
                    // keep theirs.
                    csDevice.ResetEngraving();
                }
            }
        }

        protected virtual void ClearCustomProgrammingAndEngravingOnButtonGroup(ButtonGroupModelView buttonGroup)
        {
            // Same flow as the device clear but for a button group, and it leaves the engraving
            // untouched.
            if (buttonGroup != null && buttonGroup.IsButtonGroupHasCustomProgrammingOrEngraving && ConfirmFromUser(I18NStringKeys.QRS_ProgrammingTab_ClearAlertMessageButtonGroup))
            {
                buttonGroup.ClearDevicePresetAssignments();
                if (Clipboard.Instance.CurrentUIContext == UIContext)
                {
                    if (Clipboard.Instance.CurrentClipboardObject == buttonGroup ||
                        buttonGroup.IsProgrammableItemOfThisButtonGroup(Clipboard.Instance.CurrentClipboardObject as ProgrammableItemModelViewBase))
                    {
                        Clipboard.Instance.ClearClipboard();
                    }
                }
            }
        }
        private void CopyIRCodeCommandString(KeypadButtonModelView irButton)
        {
            // Copies the button's IR code string to a separate clipboard wrapper, not to
            // Clipboard.Instance. Paste command states are therefore unaffected and no
            // CanExecuteChanged is raised.
            BelridorWindowsClipboard.Instance.SetData(irButton.IRCodeInfo.ProntoString);
        }
        public bool ConfirmFromUser(I18NStringKey stringKey)
        {
            var confirmed = false;
            string title = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Warning);
            string message = BelridorI18NReader.GetReader().GetInstance().GetString(stringKey);
            // The title is the localized warning text, and the message comes from the given key.
            var result = MessageDialogService.ShowOkCancel(
                message,
                CustomDialogIcons.Warning,
                title);
            // Only Ok confirms, and Cancel or closing the dialog returns false.
            if (result == CustomDialogResults.OK)
                confirmed = true;
            return confirmed;
        }
    }
}
