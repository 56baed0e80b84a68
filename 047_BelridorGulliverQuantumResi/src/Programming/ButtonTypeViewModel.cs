/*
 * Keeps the programming screen's choices for one keypad button, contact-closure input or
 * conditional state in step with that item's programming model view. These choices are the button
 * action group, the programming model and lighting control pair, the hold action and the LED
 * logic. Selection events set SelectedProgrammableItem, which sets CurrentProgrammingModelView.
 * That setter derives the button action, input action and LED choices again and publishes
 * selection events again. User picks return through ProgrammingModelTypeChange, which runs the
 * confirmation dialogs for the target type before CheckAndChangeProgrammingModel rewrites the
 * item's programming. Many setters call each other, so several places write a backing field
 * directly to avoid starting those chains again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Each instance serves one UIContext, and events from other contexts are filtered out by
    /// comparing args.UIContext with this.UIContext. The one exception is the Application-context
    /// tab selection.
    /// </summary>
    public class ButtonTypeViewModel : ViewModelBase
    {
        /// <summary>
        /// The pair shown as selected. Initialize sets it to the Undefined pair, and every later
        /// change goes through the property setter so that the button action group follows it.
        /// </summary>
        private KeyValuePair<ProgrammingModelType, LightingControlType> selectedProgrammingModelLightingControlType;
        /// <summary>
        /// One entry of ButtonActionToProgrammingModelTypes, holding a group and the pairs allowed
        /// under it. A default instance has a null Value, so code checks the Key or Value before
        /// using the collection.
        /// </summary>
        private KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> selectedButtonActionKeyValuePair;
        /// <summary>
        /// One entry of InputActionToProgrammingModelTypes. It is only set for contact-closure
        /// inputs, through SelectValidInputActionKeyValuePair.
        /// </summary>
        private KeyValuePair<ContactClosureInputType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> selectedInputActionKeyValuePair;
        /// <summary>
        /// Starts as Preset and changes only in OnAssignObjectTypeSelected. DoorBell limits the LED
        /// choices to a single fixed option.
        /// </summary>
        private AssignObjectType selectedAssignObjectType = AssignObjectType.Preset;
        /// <summary>
        /// Copied once from the static ProgrammingModelView table, the first time a keypad button's
        /// view becomes current.
        /// </summary>
        private Dictionary<ProgrammingModelType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> programmingTypeToLightControlTypes;
        private ProgrammableItemModelViewBase selectedProgrammableItem;
        private ProgrammingModelView currentProgrammingModelView;
        private ObservableCollection<LedLogic> ledLogicTypes;
        private LedLogic selectedLedLogic;
        /// <summary>
        /// While non-null this takes priority over SelectedProgrammableItem as the target of
        /// programming changes. A property listener is attached to it, which must be removed when
        /// it is cleared.
        /// </summary>
        private ConditionalStateModelView selectedConditionalState;

        /// <summary>
        /// The parameter must be a KeyValuePair&lt;ProgrammingModelType, LightingControlType&gt;,
        /// and ProgrammingModelTypeChange ignores any other type.
        /// </summary>
        public ICommand ProgrammingModelTypeChangeCommand { get; private set; }

        public ICommand SetReferencePresetForLEDCommand { get; private set; }

        /// <summary>
        /// Computed again on each read from the current view's area. Observers learn of changes
        /// only through the notification raised in OnUseCurrentAreaSharedScreenChanged.
        /// </summary>
        public virtual ISharedSceneParentModelView CurrentSharedSceneParent
        {
            get
            {
                return ApplicationViewModel.Instance.GetCurrentSharedSceneParent(this.CurrentProgrammingModelView.AreaModelView);
            }
        }

        /// <summary>
        /// Passes the selected item's table through. It returns null when nothing is selected, and
        /// CalculateSelectedButtonActionKeyValuePair treats that null as meaning the bindings are
        /// not ready yet.
        /// </summary>
        public Dictionary<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> ButtonActionToProgrammingModelTypes
        {
            get
            {
                if (this.SelectedProgrammableItem != null)
                {
                    return this.SelectedProgrammableItem.ButtonActionToProgrammingModelTypes;
                }

                return null;
            }
        }

        /// <summary>
        /// The contact-closure counterpart of ButtonActionToProgrammingModelTypes, read from the
        /// selected item. It is null when nothing is selected.
        /// </summary>
        public Dictionary<ContactClosureInputType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> InputActionToProgrammingModelTypes
        {
            get
            {
                if (this.SelectedProgrammableItem != null)
                {
                    return this.SelectedProgrammableItem.InputActionToProgrammingModelTypes;
                }

                return null;
            }
        }

        public KeyValuePair<ProgrammingModelType, LightingControlType> SelectedProgrammingModelLightingControlType
        {
            get
            {
                return this.selectedProgrammingModelLightingControlType;
            }

            // On a real change, the backing field is written first and then the button action
            // group is realigned. Because of that order, any call that re-enters this setter
            // through the group setter hits the equality guard instead of looping.
            set
            {
                // KeyValuePair equality compares both the key and the value. For example,
                // (PressOnly, Unknown) and (PressOnly, ShadeButton) count as different and
                // trigger realignment.
                if (!this.selectedProgrammingModelLightingControlType.Equals(value))
                {
                    this.selectedProgrammingModelLightingControlType = value;
                    this.CalculateSelectedButtonActionKeyValuePair(value);
                    this.RaisePropertyChangedEvent(nameof(this.SelectedProgrammingModelLightingControlType));
                }
            }
        }

        public KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> SelectedButtonActionKeyValuePair
        {
            get
            {
                return this.selectedButtonActionKeyValuePair;
            }

            // Picking a group can apply that group's first pair through
            // ProgrammingModelTypeChange, and so can show dialogs. If the user declines, the group
            // is rolled back asynchronously.
            set
            {
                if (!this.selectedButtonActionKeyValuePair.Equals(value))
                {
                    // Kept so that a refused programming change can restore the previously shown
                    // group once the current binding pass ends.
                    var originalValue = this.selectedButtonActionKeyValuePair;

                    // Master_Raise_Lower is refused when no motor or shade load exists anywhere,
                    // or when the item is a contact-closure input. The field stays unchanged, and
                    // the deferred Render-priority notifications make the bound selector read the
                    // old group and pair again, so the UI snaps back.
                    if (value.Key == ButtonActionGroups.Master_Raise_Lower && (!this.IsMotorOrShadeLoadExistInApplication || this.SelectedSensorConnectionModelView != null))
                    {
                        this.RaisePropertyChangedEventAsync(nameof(this.SelectedButtonActionKeyValuePair), DispatcherPriority.Render);
                        this.RaisePropertyChangedEventAsync(nameof(this.SelectedProgrammingModelLightingControlType), DispatcherPriority.Render);

                        return;
                    }

                    // Page is not stored as given. The second entry of the item's table, in its
                    // enumeration order, is stored instead.
                    if (value.Key == ButtonActionGroups.Page)
                    {
                        this.selectedButtonActionKeyValuePair = this.ButtonActionToProgrammingModelTypes.ElementAt(1);
                    }
                    else
                    {
                        this.selectedButtonActionKeyValuePair = value;
                    }

                    //Select first PMT available for selected Button Action
                    if (this.selectedButtonActionKeyValuePair.Key != ButtonActionGroups.Undefined && !this.selectedButtonActionKeyValuePair.Value.Contains(this.SelectedProgrammingModelLightingControlType))
                    {
                        // The new group does not contain the current pair, so its first pair is
                        // applied. Example: the current pair Q belongs to group A, the user picks
                        // group B with first pair P, and the dialog is answered No. The pair stays
                        // Q, which fails the check below, and the group is set back to A.
                        KeyValuePair<ProgrammingModelType, LightingControlType> keyValuePair = this.SelectedButtonActionKeyValuePair.Value[0];
                        this.ProgrammingModelTypeChange(keyValuePair);
                        if(!this.SelectedProgrammingModelLightingControlType.Equals(keyValuePair))
                        {
                            // Posted at ContextIdle so the rollback runs after the binding update
                            // that started this setter has finished. Running it at once would be
                            // overwritten by that update.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                SelectedButtonActionKeyValuePair = originalValue;
                                this.RaisePropertyChangedEvent(nameof(this.SelectedProgrammingModelLightingControlType));

                            }), DispatcherPriority.ContextIdle, null);
                        }
                    }

                    // Only for product types where IsRadioRa3Product holds. There the strategy
                    // derives the programming model view's LED logic from the newly chosen group.
                    if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                    {
                        // A default group has a null Value, so the LED update is skipped when no
                        // group is really selected.
                        if (this.SelectedButtonActionKeyValuePair.Value != null)
                        {
                            this.SelectedProgrammableItem.ProgrammingModelView.LedLogic = Singleton<ButtonActionGroupsStrategyFactory>.Instance.ButtonActionGroupsStrategy.UpdateLedLogic(this.SelectedButtonActionKeyValuePair, this.SelectedProgrammableItem.ProgrammingModelView.LedLogic);
                        }
                    }

                    this.RaisePropertyChangedEvent(nameof(this.SelectedButtonActionKeyValuePair));
                    // Raised by name because IsRaiseLower depends on both the group and the pair.
                    this.RaisePropertyChangedEvent("IsRaiseLower");
                    this.RaisePropertyChangedEvent(nameof(this.SelectedProgrammingModelLightingControlType));
                }
            }
        }

        public KeyValuePair<ContactClosureInputType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> SelectedInputActionKeyValuePair
        {
            get
            {
                return this.selectedInputActionKeyValuePair;
            }

            // A new input type always applies the first pair of its collection, so that collection
            // must be non-empty. ProgrammingModelTypeChange does nothing when that pair already
            // matches the item.
            set
            {
                if (!this.selectedInputActionKeyValuePair.Equals(value))
                {
                    this.selectedInputActionKeyValuePair = value;
                    KeyValuePair<ProgrammingModelType, LightingControlType> keyValuePair = this.SelectedInputActionKeyValuePair.Value[0];
                    this.ProgrammingModelTypeChange(keyValuePair);
                    this.RaisePropertyChangedEvent(nameof(this.SelectedInputActionKeyValuePair));

                }
            }
        }

        public ProgrammableItemModelViewBase SelectedProgrammableItem
        {
            get
            {
                return this.selectedProgrammableItem;
            }

            // Moves the property listener from the old item to the new one. Validation of the
            // group runs before CurrentProgrammingModelView is set, so that setter's derivations
            // see a group that is valid for the new item.
            set
            {
                if (this.selectedProgrammableItem != value)
                {
                    if (this.selectedProgrammableItem != null)
                    {
                        this.RemovePropertyChangeListener(this.SelectedProgrammableItem, this.CurrentProgrammableItem_PropertyChanged);
                    }

                    this.selectedProgrammableItem = value;
                    if (this.selectedProgrammableItem != null)
                    {
                        // ButtonActionToProgrammingModelTypes now reads from the new item, so a
                        // group carried over from the previous item is checked against the new
                        // item's table.
                        this.ValidateSelectedKeyValuePair();
                        //do not override while user selecting press & release from simple conditionalmenu
                        if (!(this.selectedProgrammableItem.ProgrammingModelView is SimpleConditionalProgrammingModelView))
                        {
                            // For simple conditional items the current view comes instead from the
                            // chosen conditional state, through
                            // SetProgrammingModelViewForSelectedState.
                            this.CurrentProgrammingModelView = this.selectedProgrammableItem.ProgrammingModelView;
                        }
                        this.AddPropertyChangeListener(this.SelectedProgrammableItem, this.CurrentProgrammableItem_PropertyChanged);
                    }
                    else
                    {
                        // Clearing the view publishes a deselection for the old view and resets
                        // the pair to Undefined.
                        this.CurrentProgrammingModelView = null;
                    }

                    this.RaisePropertyChangedEvent(nameof(this.SelectedProgrammableItem));
                    // These are computed from the item and have no backing fields, so they are
                    // notified explicitly whenever the item changes.
                    this.RaisePropertyChangedEvent(nameof(this.SelectedSensorConnectionModelView));
                    this.RaisePropertyChangedEvent(nameof(this.IsSelectedItemADimmerOrSlider));
                    this.RaisePropertyChangedEvent(nameof(this.IsRFPico));
                }
            }
        }

        public ContactClosureInputSensorConnectionModelView SelectedSensorConnectionModelView
        {
            get
            {
                // Null unless the item is a contact-closure input sensor connection. Other members
                // use this null test as the check for whether the item is an input.
                return this.selectedProgrammableItem as ContactClosureInputSensorConnectionModelView;
            }
        }

        public bool IsRFPico
        {
            get
            {
                bool isRFPico = false;
                // True only for a keypad button whose ControlStationDevice ancestor has a device
                // class that passes IsDeviceClassSupportedForPICO. All other items give false.
                if (this.SelectedProgrammableItem is KeypadButtonModelView keypadButtonModelView &&
                    keypadButtonModelView.GetAncestorObject(ObjectType.ControlStationDevice) is ControlStationDeviceModelView controlStationDeviceModelView)
                {
                    isRFPico = controlStationDeviceModelView.DeviceClassType.IsDeviceClassSupportedForPICO();
                }
                return isRFPico;
            }
        }

        /// <summary>
        /// Each link is null-propagated, so a missing parent, device or match gives false.
        /// </summary>
        public bool IsDoorbellButton =>
            (this.SelectedProgrammableItem?.ParentModelView as DeviceModelViewBase)?.Device?.DeviceClassType.IsVingCardPico() ?? false;

        public ObservableCollection<LedLogic> LedLogicTypes
        {
            get
            {
                return this.ledLogicTypes;
            }

            // The collection is replaced as a whole and notified only when a different instance is
            // assigned.
            private set
            {
                if (this.ledLogicTypes != value)
                {
                    this.ledLogicTypes = value;
                    this.RaisePropertyChangedEvent(nameof(this.LedLogicTypes));
                }
            }
        }

        public LedLogic SelectedLedLogic
        {
            get
            {
                return this.selectedLedLogic;
            }

            // Writes through to the current view's LedLogic, so picking an LED option changes the
            // model at once. A null selection leaves the model unchanged.
            set
            {
                if (this.selectedLedLogic != value)
                {
                    this.selectedLedLogic = value;
                    if (this.selectedLedLogic != null)
                    {
                        this.currentProgrammingModelView.LedLogic = this.selectedLedLogic.LedLogicType;
                    }

                    this.RaisePropertyChangedEvent(nameof(this.SelectedLedLogic));

                }
            }
        }

        public ProgrammingModelView CurrentProgrammingModelView
        {
            get
            {
                return this.currentProgrammingModelView;
            }

            // The order matters. The outgoing view is announced as deselected and its listener is
            // removed. Then the bound tables are refreshed, the listener is attached and the pair
            // is synced from the new view. After that the LED choices are refreshed, a selection
            // is published and AllowHold is recomputed. Finally, selections that are no longer
            // possible are corrected.
            private set
            {
                if (this.currentProgrammingModelView != value)
                {
                    if (this.currentProgrammingModelView != null)
                    {
                        // Published before the listener is removed, while this instance still
                        // refers to the outgoing view.
                        var eventArgsForObjectDeselection = new UIEventArgs(UIContext, this.currentProgrammingModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(eventArgsForObjectDeselection);

                        this.RemovePropertyChangeListener(this.currentProgrammingModelView, this.CurrentProgrammingModelView_PropertyChanged);
                    }

                    this.currentProgrammingModelView = value;

                    if (this.currentProgrammingModelView != null)
                    {
                        this.SetButtonActionForSelectedProgrammableItem();
                        this.AddPropertyChangeListener(this.currentProgrammingModelView, this.CurrentProgrammingModelView_PropertyChanged);

                        // The pair comes from the view's own properties, so the selector shows
                        // what the model holds. Setting it also realigns the button action group.
                        this.SelectedProgrammingModelLightingControlType = new KeyValuePair<ProgrammingModelType, LightingControlType>(this.currentProgrammingModelView.ProgrammingModelType, this.CurrentProgrammingModelView.LightingControlType);
                        this.FilterLedLogicTypesBasedOnSelectedAssignObjectType();

                        var eventArgsForObjectSelection = new UIEventArgs(UIContext, this.currentProgrammingModelView);
                        // The event comes back to OnObjectSelected in this same context. Assigning
                        // the same view again is stopped by the guard, so only the dimmer or
                        // slider LED resync has any effect.
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgsForObjectSelection);
                        this.currentProgrammingModelView.SetAllowHoldForProgrammingModelType();
                    }
                    else
                    {
                        this.SelectedProgrammingModelLightingControlType = new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.Undefined, LightingControlType.Unknown);
                    }

                    // These run for both a non-null and a null view, so a group or input that the
                    // new state no longer allows is replaced.
                    this.SelectValidButtonActionKeyValuePairAndProgrammingModelLightingControlType();
                    this.SelectValidInputActionKeyValuePair();

                    this.RaisePropertyChangedEvent(nameof(this.CurrentProgrammingModelView));
                    // Hold-related values are notified at Render priority, after the hold settings
                    // recomputed above have settled.
                    this.RaisePropertyChangedEventAsync(nameof(this.HeldButtonAction), DispatcherPriority.Render);
                    this.RaisePropertyChangedEventAsync(nameof(this.IsHeldButtonActionChecked), DispatcherPriority.Render);
                    this.RaisePropertyChangedEvent("IsRaiseLower");
                    this.RaisePropertyChangedEvent(nameof(this.IsSliderButtonSelected));
                }
            }
        }

        private void ValidateSelectedKeyValuePair()
        {
            // This method is used to make sure already selected KeyValuePair is valid as per selectedProgrammable
            KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> validkeyValue =
                this.ButtonActionToProgrammingModelTypes.FirstOrDefault(keyValue => keyValue.Key == this.SelectedButtonActionKeyValuePair.Key);

            if (!this.SelectedButtonActionKeyValuePair.Equals(validkeyValue))
            {
                this.selectedButtonActionKeyValuePair = validkeyValue;
                this.OnPropertyChanged(nameof(this.SelectedButtonActionKeyValuePair));
            }
        }

        private void CurrentProgrammingModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Reacts to only two property names. A held action change updates the checkbox, and a
            // lighting control type change derives the pair and group again.
            if (e.Value.PropertyName.Equals("HeldButtonAction"))
            {
                this.RaisePropertyChangedEvent(nameof(this.IsHeldButtonActionChecked));
            }

            if (e.Value.PropertyName.Equals("LightingControlType"))
            {
                if (e.Sender is ProgrammingModelView pmtView)
                {
                    // Read from the sender so the values are those of the view that raised the
                    // change. Assigning the pair first means the group chosen next already
                    // contains it, so the group setter does not try to apply a different pair.
                    LightingControlType lightingControlType = pmtView.LightingControlType;
                    ProgrammingModelType programmingType = pmtView.ProgrammingModelType;

                    this.SelectedProgrammingModelLightingControlType = new KeyValuePair<ProgrammingModelType, LightingControlType>(programmingType, lightingControlType);

                    // Picks the first group whose collection contains the exact pair, or a default
                    // pair when no group has it.
                    this.SelectedButtonActionKeyValuePair = this.ButtonActionToProgrammingModelTypes.FirstOrDefault(keyValue => keyValue.Value.Any(kv => kv.Key == programmingType && kv.Value == lightingControlType));
                }
            }
        }

        public bool IsRaiseLower
        {
            get
            {
                // A MasterRaiseLower pair never counts as raise/lower, even under a raise or lower
                // group. Otherwise only the Master_Raise and Master_Lower groups count.
                if (this.SelectedProgrammingModelLightingControlType.Key == ProgrammingModelType.MasterRaiseLower)
                {
                    return false;
                }

                return this.SelectedButtonActionKeyValuePair.Key == ButtonActionGroups.Master_Raise ||
                    this.SelectedButtonActionKeyValuePair.Key == ButtonActionGroups.Master_Lower;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the selected programmable item is a dimmer or a slider.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the selected programmable item is a dimmer or a slider; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelectedItemADimmerOrSlider
        {
            get
            {
                // Only the button's direct parent is checked. It qualifies when its device family
                // is Slider or its control station type is the PaddlePanelDimmer2BandWS type.
                if (this.selectedProgrammableItem is KeypadButtonModelView kbmv)
                {
                    if (kbmv.ParentModelView is ControlStationDeviceModelView cdmv)
                    {
                        return cdmv.DeviceFamilyType == DeviceFamily.Slider ||
                            cdmv.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PaddlePanelDimmer2BandWS;
                    }
                }

                return false;
            }
        }

        public bool IsHeldButtonActionChecked
        {
            // Since all the Held Button Action do not have separate Model View, we need HeldButtonActionType enum to bind with UI radiobuttons which brings extra complexity in getter and setter.
            get
            {
                // Checked means the view's held action equals the first entry of its
                // HeldButtonActionTypes.
                return this.CurrentProgrammingModelView != null && this.CurrentProgrammingModelView.HeldButtonAction == this.CurrentProgrammingModelView.HeldButtonActionTypes.FirstOrDefault();
            }

            set
            {
                // True selects that first entry and false clears the action to Undefined. Both go
                // through HeldButtonAction, so the hold tab confirmation still applies.
                if (this.IsHeldButtonActionChecked != value)
                {
                    if (this.CurrentProgrammingModelView != null)
                    {
                        this.HeldButtonAction = value ? this.CurrentProgrammingModelView.HeldButtonActionTypes.FirstOrDefault() : HeldButtonActionType.Undefined;
                    }
                }
            }
        }

        public HeldButtonActionType HeldButtonAction
        {
            get
            {
                return this.CurrentProgrammingModelView?.HeldButtonAction ?? HeldButtonActionType.Undefined;
            }

            set
            {
                if (this.CurrentProgrammingModelView != null)
                {
                    var canChangeHoldAction = true;
                    // The confirmation is asked only when hold is allowed, the hold tab has at
                    // least one preset assignment and the new value is a hold-to-dim action.
                    // Example: the hold tab has 2 assignments, a hold-to-dim action is picked and
                    // the user answers No, so the old action stays.
                    if (this.CurrentProgrammingModelView.AllowHold.GetValueOrDefault() && this.IsHoldTabProgrammed() && value.IsHoldToDimAction() &&
                        !this.CanRemoveHoldTabAndProgramming(value))
                    {
                        canChangeHoldAction = false;
                    }

                    if (canChangeHoldAction)
                    {
                        this.CurrentProgrammingModelView.HeldButtonAction = value;
                        // AllowHold depends on the held action, so it is recomputed right after
                        // the change.
                        this.CurrentProgrammingModelView.SetAllowHoldForProgrammingModelType();
                    }

                    // Raised even when the change was refused, so the bound radio buttons read the
                    // unchanged value again and revert.
                    this.RaisePropertyChangedEventAsync(nameof(this.IsHeldButtonActionChecked), DispatcherPriority.Render);
                    this.RaisePropertyChangedEventAsync(nameof(this.HeldButtonAction), DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Read from the global configuration on every access, with nothing cached here.
        /// </summary>
        public ProductType CurrentProductType => GulliverConfiguration.Instance.ProductType;

        public bool IsSliderButtonSelected
        {
            get
            {
                // True when the current view has an ancestor of type QscTouchKeypadConnection.
                // False when there is no view.
                if (this.CurrentProgrammingModelView != null && this.CurrentProgrammingModelView.GetAncestorObject(ObjectType.QscTouchKeypadConnection) != null)
                {
                    return true;
                }

                return false;
            }
        }

        private bool IsHoldTabProgrammed()
        {
            // Expects the hold preset container and its preset to exist. It counts as programmed
            // when the preset holds one or more assignments.
            return this.CurrentProgrammingModelView.HoldPresetContainerModelView.Preset.PresetAssignmentModelViewCollection.Count > 0;
        }

        protected bool CanRemoveHoldTabAndProgramming(HeldButtonActionType actionType)
        {
            var canRemoveProgramming = false;

            // The message is formatted with the held action type being applied.
            string confirmationMessage = VisualIdManager.GetManager().GetString(VisualId.KEYPAD_BUTTON_HOLD_TAB_DISABLE_CONFIRMATION, actionType);
            CustomDialogResults result = this.MessageDialogService.ShowYesNo(confirmationMessage, CustomDialogIcons.Question);
            // Only an explicit Yes allows removal, and any other dialog result keeps the hold tab
            // programming.
            if (result == CustomDialogResults.Yes) //User clicked on "Yes" remove Hold tab data
            {
                canRemoveProgramming = true;
            }

            return canRemoveProgramming;
        }

        protected override void ConfigureEventSubscriptions()
        {
            // Selection handlers check the context themselves, because OnObjectSelected must also
            // see Application-context tab selections. Deselection and paste are filtered when
            // subscribed. The shared screen change is received from every context.
            this.SubscribeToEvent<ObjectSelectedEvent<(IProgrammableItemModelView, VariableStateModelView)>, UIEventArgs<(IProgrammableItemModelView, VariableStateModelView)>>(this.OnProgrammableItemAndVariableStateSelected);
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected);
            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(this.OnObjectDeselected, args => args.UIContext == this.UIContext);

            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnPasteDeviceCompleted, QuantumResiUICommunicationType.PasteDeviceCompleted, args => args.UIContext == this.UIContext);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnUseCurrentAreaSharedScreenChanged, QuantumResiUICommunicationType.UseCurrentAreaSharedScreenChanged);
        }

        /// <summary>
        /// Scans every zone in every leaf area of the selected root for a control type in the
        /// MotorZoneObject list. It runs again on each read, so its cost grows with the zone count.
        /// </summary>
        public bool IsMotorLoadExistInApplication =>
            ApplicationViewModel.Instance.SelectedRootAreaParentModelView
                .RootAreaModelView.GetAllLeafAreas().SelectMany(area => area.ZonesCollection)
                .Where(zoneModelView => AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[AssignObjectType.MotorZoneObject].Contains(zoneModelView.ControlType)).FirstOrDefault() != null;

        public bool IsMotorOrShadeLoadExistInApplication
        {
            get
            {
                // Motor loads are checked first. If there are none, any shade group in any leaf
                // area also counts.
                if (!this.IsMotorLoadExistInApplication)
                {
                    return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas()
                              .SelectMany(area => area.ShadeGroupModelViewCollection).FirstOrDefault() != null;
                }

                return true;
            }
        }

        /// <summary>
        /// Loads may have been added or removed on other tabs, so entering the Program tab notifies
        /// the load flags and checks the current selection again.
        /// </summary>
        private void OnProgrammingTabSelected(UIEventArgs args)
        {
            this.OnPropertyChanged(nameof(this.IsMotorLoadExistInApplication));
            this.OnPropertyChanged(nameof(this.IsMotorOrShadeLoadExistInApplication));

            this.SelectValidButtonActionKeyValuePairAndProgrammingModelLightingControlType();
        }

        private void SelectValidButtonActionKeyValuePairAndProgrammingModelLightingControlType()
        {
            // Without motor or shade loads, Master_Raise_Lower is replaced by the first entry of
            // the table.
            if (!this.IsMotorOrShadeLoadExistInApplication && this.SelectedButtonActionKeyValuePair.Key == ButtonActionGroups.Master_Raise_Lower)
            {
                this.SelectedButtonActionKeyValuePair = this.ButtonActionToProgrammingModelTypes.ElementAt(0);
            }

            // Without motor loads, the four scene raise/lower and jog types fall back to the
            // group's first pair. Because that pair comes from the group itself, the group stays
            // as it is.
            if (!this.IsMotorLoadExistInApplication)
            {
                switch (this.SelectedProgrammingModelLightingControlType.Key)
                {
                    case ProgrammingModelType.SingleSceneRaiseLower:
                    case ProgrammingModelType.SceneToggleJog:
                    case ProgrammingModelType.SceneToggleJogRaise:
                    case ProgrammingModelType.SceneToggleJogLower:
                        this.SelectedProgrammingModelLightingControlType = this.SelectedButtonActionKeyValuePair.Value.ElementAt(0);
                        break;
                }
            }
        }

        private void SelectValidInputActionKeyValuePair()
        {
            // This method is used to make sure already selected KeyValuePair is valid as per selectedProgrammableItem
            if (this.CurrentProgrammingModelView != null && this.SelectedSensorConnectionModelView != null)
            {
                // Matches by the first pair of each input type's collection. The input type whose
                // first pair's key equals the view's programming model type is chosen.
                KeyValuePair<ContactClosureInputType, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> validkeyValue = this.InputActionToProgrammingModelTypes.
                    FirstOrDefault(inputType => inputType.Value.FirstOrDefault().Key == this.CurrentProgrammingModelView.ProgrammingModelType);
                // When an input type is found, it is also written to the sensor connection, which
                // keeps the model's input type in step with the selector.
                if (validkeyValue.Key != ContactClosureInputType.Undefined)
                {
                    this.SelectedInputActionKeyValuePair = validkeyValue;
                    this.SelectedSensorConnectionModelView.ContactClosureInputType = this.SelectedInputActionKeyValuePair.Key;
                }
            }
        }

        /// <summary>
        /// This method is used to configure commands associated with ViewModel
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are configured first. ProgrammingModelTypeChange receives its pair
            // boxed as object, which is why it checks the type.
            base.ConfigureCommands();
            this.ProgrammingModelTypeChangeCommand = new DelegateCommand<object>(this.ProgrammingModelTypeChange);
            this.SetReferencePresetForLEDCommand = new DelegateCommand<PresetModelView>(this.SetReferencePresetForLED);
        }

        private void OnUseCurrentAreaSharedScreenChanged(UIEventArgs args)
        {
            // Observers read CurrentSharedSceneParent again, and it recomputes from the current
            // view's area.
            this.RaisePropertyChangedEvent(nameof(this.CurrentSharedSceneParent));
        }

        private void FilterLedLogicTypesBasedOnSelectedAssignObjectType()
        {
            // DoorBell gets a new single-entry list holding ShowButtonPress, selected at once,
            // which writes that LED logic to the current view.
            if (this.selectedAssignObjectType == AssignObjectType.DoorBell)
            {
                this.LedLogicTypes = new ObservableCollection<LedLogic>();
                this.LedLogicTypes.Add(new LedLogic(LedLogicType.ShowButtonPress));
                this.SelectedLedLogic = this.LedLogicTypes.FirstOrDefault();
            }
            else
            {
                //DE70748 For faster selection of keypad/other control-station if Master programming model selected then CurrentProgrammingModelView is not initialized. Setting it to Null will result in updating ledlogic with show button press.
                if (this.CurrentProgrammingModelView != null)
                {
                    // The list is filled before a selection is made so that the view's current LED
                    // logic can be found in it.
                    this.FillLedLogicTypeCollection();
                    this.SetSelectedLedLogic();
                }
            }
        }

        private void CalculateSelectedButtonActionKeyValuePair(KeyValuePair<ProgrammingModelType, LightingControlType> value)
        {
            //DE70317 While exporting QT data, with this.ButtonActionToProgrammingModelTypes value is overridiing SceneOrPreset.
            if (this.ButtonActionToProgrammingModelTypes != null)
            {
                //In some cases, the Creator is not updated when the OnPasteCommand is invoked. In those cases, when CalculateSelectedButtonActionKeyValuePair is activated,
                //the SelectedButtonActionKeyValuePair remains the same as the original. Therefore, we need an extra condition to additionally check the Creator's Value.
                if (this.SelectedButtonActionKeyValuePair.Key == ButtonActionGroups.Undefined || (this.SelectedButtonActionKeyValuePair.Key != ButtonActionGroups.Undefined && !this.SelectedButtonActionKeyValuePair.Value.Contains(value)))
                {
                    KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> selectedButtonActionKeyValuePair = new KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>>();
                    // Groups are searched in the table's enumeration order and the first match
                    // wins. Example: if groups A and C both contain (PressRelease, Undefined), A
                    // is chosen. When none matches, the default pair remains.
                    foreach (var item in this.ButtonActionToProgrammingModelTypes)
                    {
                        if (item.Value.Contains(value))
                        {
                            selectedButtonActionKeyValuePair = item;
                            break;
                        }
                    }

                    // Added the LED logic configuration to ensure the correct selection of Button action for RA3 and HW hypercore
                    if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                    {
                        // Where IsRadioRa3Product holds, the strategy may swap the chosen group
                        // based on the item's programming model view.
                        selectedButtonActionKeyValuePair = Singleton<ButtonActionGroupsStrategyFactory>.Instance.ButtonActionGroupsStrategy.SetButtonAction(this.SelectedProgrammableItem.ProgrammingModelView, selectedButtonActionKeyValuePair);
                    }

                    this.SelectedButtonActionKeyValuePair = selectedButtonActionKeyValuePair;
                }
            }
            else if (this.SelectedProgrammableItem == null) //User is Selecting First Keypad for 1st time OR Duplicating 1st keypad - so that Bindings are initialized
            {
                // With no table and no item, an empty group is assigned so that the bindings are
                // initialized. With no table but an item present, nothing changes.
                KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>> keyValuePair = new KeyValuePair<ButtonActionGroups, ObservableCollection<KeyValuePair<ProgrammingModelType, LightingControlType>>>();
                this.SelectedButtonActionKeyValuePair = keyValuePair;
            }
        }

        private void OnAssignObjectTypeSelected(UIEventArgs eventArgs)
        {
            // OnObjectSelected checks that Data is an AssignObjectType before calling this, so the
            // unboxing cast holds.
            this.selectedAssignObjectType = (AssignObjectType)eventArgs.Data;

            this.FilterLedLogicTypesBasedOnSelectedAssignObjectType();
        }

        private void OnVariableStateDeSelected(UIEventArgs args)
        {
            // Only the listener and the field are cleared. CurrentProgrammingModelView keeps the
            // state's view until something else is selected.
            if (this.selectedConditionalState != null)
            {
                this.RemovePropertyChangeListener(this.selectedConditionalState, this.SelectedConditionalState_PropertyChanged);
                this.selectedConditionalState = null;
            }
        }

        private void OnProgrammingModelViewSelected(UIEventArgs args)
        {
            // The caller checks that Data is a ProgrammingModelView, and the setter ignores a view
            // that is already current.
            this.CurrentProgrammingModelView = (ProgrammingModelView)args.Data;
            if (this.IsSelectedItemADimmerOrSlider)
            {
                // For dimmers and sliders the LED selection is synced again from the view.
                // FirstOrDefault gives null when the view's value is not in the list, and the
                // setter then leaves the model unchanged.
                this.SelectedLedLogic = this.LedLogicTypes.FirstOrDefault(i => i.LedLogicType == this.CurrentProgrammingModelView.LedLogic);
            }
        }

        /// <summary>
        /// Expects a current view. After a paste, the LED choices and the pair are derived again
        /// from it before shade assignments are updated.
        /// </summary>
        private void OnPasteDeviceCompleted(UIEventArgs eventArgs)
        {
            this.FilterLedLogicTypesBasedOnSelectedAssignObjectType();
            this.SelectedProgrammingModelLightingControlType = new KeyValuePair<ProgrammingModelType, LightingControlType>(this.CurrentProgrammingModelView.ProgrammingModelType, this.CurrentProgrammingModelView.LightingControlType);
            this.CurrentProgrammingModelView.UpdateIfPresetAssignmentExistWithShades();
        }

        private void SetProgrammingModelViewForSelectedState(VariableStateModelView variableStateModelView)
        {
            // when user selects a SimpleConditionalSelector element, set CurrentProgrammingModelView to appropriate ProgrammingModelView
            if (this.SelectedProgrammableItem != null && this.SelectedProgrammableItem.ProgrammingModelView is SimpleConditionalProgrammingModelView simpleConditionalProgrammingModelView)
            {
                // Finds the conditional state whose VariableState is the given instance and stops
                // at the first match. A listener is attached only when the state differs from the
                // one already held.
                foreach (ConditionalStateModelView conditionalState in simpleConditionalProgrammingModelView.ConditionalStateModelViewCollection)
                {
                    if (conditionalState.VariableState == variableStateModelView)
                    {
                        if (this.selectedConditionalState != conditionalState)
                        {
                            this.selectedConditionalState = conditionalState;
                            this.AddPropertyChangeListener(this.selectedConditionalState, this.SelectedConditionalState_PropertyChanged);
                        }

                        // Assigned even when the state has not changed, and the setter's guard
                        // makes a repeated assignment of the same view do nothing.
                        this.CurrentProgrammingModelView = conditionalState.ProgrammingModelView;
                        break;
                    }
                }
            }
        }

        private void FillLedLogicTypeCollection()
        {
            // After this, LedLogicTypes is whatever collection the current view's LedLogics
            // returns.
            this.LedLogicTypes = this.CurrentProgrammingModelView.LedLogics;
        }

        private void SetSelectedLedLogic()
        {
            // Highlight default value here
            if (this.LedLogicTypes != null && this.LedLogicTypes.Count > 0)
            {
                // Picks the entry whose type matches the view's LED logic, and otherwise the first
                // entry. Example: with list [ShowButtonPress, X], a view value not in the list
                // selects ShowButtonPress, and the setter writes it back to the view. A null or
                // empty list leaves the selection alone.
                var filteredLedLogicType = this.LedLogicTypes.Where(LedLogic => LedLogic.LedLogicType == this.currentProgrammingModelView.LedLogic);
                if (filteredLedLogicType != null && filteredLedLogicType.ToList().Count > 0)
                {
                    this.SelectedLedLogic = filteredLedLogicType.ToList()[0];
                }
                else
                {
                    this.SelectedLedLogic = this.LedLogicTypes[0];
                }
            }
        }

        private void OnProgrammableItemAndVariableStateSelected(UIEventArgs<(IProgrammableItemModelView, VariableStateModelView)> args)
        {
            if (args.UIContext == this.UIContext)
            {
                // The item is set before the state is resolved, because
                // SetProgrammingModelViewForSelectedState searches the new item's conditional
                // states.
                var (modelView, variableStateModelView) = args.Data;
                if (modelView is ProgrammableItemModelViewBase progModelView)
                {
                    this.SelectedProgrammableItem = progModelView;
                }

                this.SetProgrammingModelViewForSelectedState(variableStateModelView);
            }
        }
        private void OnObjectSelected(UIEventArgs args)
        {
            // Dispatches by the type of Data, but only within this view model's own context.
            if (args.UIContext == this.UIContext)
            {
                if (args.Data is ProgrammableItemModelViewBase progModelView)
                {
                    this.SelectedProgrammableItem = progModelView;
                }
                else if (args.Data is VariableStateModelView tempStateModelView)
                {
                    this.SetProgrammingModelViewForSelectedState(tempStateModelView);
                }
                else if (args.Data is ProgrammingModelView)
                {
                    this.OnProgrammingModelViewSelected(args);
                }
                else if (args.Data is AssignObjectType)
                {
                    this.OnAssignObjectTypeSelected(args);
                }
            }

            // Checked separately from the context branch above, so that switching to the Program
            // tab from the application level checks the selection again.
            if (args.UIContext == UIContext.Application)
            {
                var tempApplicationMainTab = args.Data as ApplicationMainTab;
                if (tempApplicationMainTab != null && tempApplicationMainTab == ApplicationMainTab.Program)
                {
                    this.OnProgrammingTabSelected(args);
                }
            }
        }

        private void OnObjectDeselected(UIEventArgs args)
        {
            // The context is already filtered at subscription. Deselecting an item clears the
            // item, while deselecting a variable state clears only the conditional state.
            if (args.Data is ProgrammableItemModelViewBase)
            {
                this.DeSelectKeyPadButtonOrSensorModelView(args);
            }
            else if (args.Data is VariableStateModelView)
            {
                this.OnVariableStateDeSelected(args);
            }
        }

        private void DeSelectKeyPadButtonOrSensorModelView(UIEventArgs args)
        {
            if (args.Data is ProgrammableItemModelViewBase)
            {
                // The conditional state is cleared first, so that clearing the item cannot leave a
                // stale state as the target of later changes.
                if (this.selectedConditionalState != null)
                {
                    this.RemovePropertyChangeListener(this.selectedConditionalState, this.SelectedConditionalState_PropertyChanged);
                    this.selectedConditionalState = null;
                }

                this.SelectedProgrammableItem = null;
            }
        }

        private void CheckAndChangeProgrammingModel(ProgrammingModelType programmingModelType, LightingControlType lightingControlType)
        {
            ProgrammableItemModelViewBase selectedModelView = null;
            // A selected conditional state is the target before the item. With neither selected,
            // nothing changes.
            if (this.selectedConditionalState != null)
            {
                selectedModelView = this.selectedConditionalState;
            }
            else if (this.SelectedProgrammableItem != null)
            {
                selectedModelView = this.SelectedProgrammableItem;
            }

            if (selectedModelView != null)
            {
                // ShadeButton switches the model by lighting control type. It then clears the
                // first preset container: a shared preset is removed and all assignments are
                // deleted. The first container must exist.
                if (lightingControlType == LightingControlType.ShadeButton)
                {
                    selectedModelView.SetProgrammingModel(lightingControlType);

                    if (selectedModelView.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.IsShared)
                    {
                        ProgrammingModelView.RemoveSharedPreset(selectedModelView.ProgrammingModelView.PresetContainerModelViewCollection[0]);
                    }

                    selectedModelView.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.DeleteAllPresetAssignments();

                    var allAreas = ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)).Cast<AreaModelView>();

                    // Both descendant counts are zeroed on every AreaModelView in the cache, not
                    // only on this item's area.
                    foreach (AreaModelView area in allAreas)
                    {
                        area.DescendantActiveShadeGroupCount = 0;
                        area.DescendantActiveMotorLoadZoneObjectCount = 0;
                    }
                    // ShadeButton leaves no double tap, no hold and no held action.
                    selectedModelView.ProgrammingModelView.AllowDoubleTap = false;
                    selectedModelView.ProgrammingModelView.AllowHold = false;
                    selectedModelView.ProgrammingModelView.HeldButtonAction = HeldButtonActionType.Undefined;
                }
                else
                {
                    // Every other change switches by programming model type.
                    selectedModelView.SetProgrammingModel(programmingModelType);

                    //DE70406 QT --> shade is reset to default when switching PMT Type and switching back to other PMT for Keypad Buttons
                    selectedModelView.LightingControlType = LightingControlType.Unknown;
                    // Runs after SetProgrammingModel, so it checks the new model's programming
                    // model type.
                    this.UpdatePresetAssignmentForSoftSheerShade(selectedModelView);
                    selectedModelView.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
                }

                // Assigned after the change, so the view that ends up on the target item becomes
                // current, and then the LED choices are refreshed from it.
                this.CurrentProgrammingModelView = selectedModelView.ProgrammingModelView;
                this.FilterLedLogicTypesBasedOnSelectedAssignObjectType();
            }
        }

        private void UpdatePresetAssignmentForSoftSheerShade(ProgrammableItemModelViewBase programmableItem)
        {

            // Only if current shade is DualALevel (Soft Sheer shade)
            if (programmableItem.ProgrammingModelType == ProgrammingModelType.PressOnly ||
                programmableItem.ProgrammingModelType == ProgrammingModelType.PressRelease ||
                programmableItem.ProgrammingModelType == ProgrammingModelType.PressHoldRelease)
            {
                // For PressOnly, PressRelease or PressHoldRelease, this finds the first shade
                // assignment with level 3 and a DualALevel1 or DualALevel2 command.
                var dualLevelAssignment = programmableItem.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.PresetAssignmentModelViewCollection.FirstOrDefault(
                    presetAssignment => presetAssignment.AssignmentControlType == ControlType.Shade &&
                    presetAssignment.Level == 3 &&
                    (presetAssignment.AssignmentCommandType == AssignmentCommandType.Shade_DualALevel1 || presetAssignment.AssignmentCommandType == AssignmentCommandType.Shade_DualALevel2));

                if (dualLevelAssignment != null)
                {
                    // Resets the command and level to the display command and value of the
                    // assignment's first level parameter.
                    var dualLevel1Parameter = dualLevelAssignment.LevelParameterCollection.FirstOrDefault();
                    dualLevelAssignment.AssignmentCommandType = dualLevel1Parameter.DisplayObjectCommand;
                    dualLevelAssignment.Level = dualLevel1Parameter.DisplayValue;
                }
            }
        }

        private bool RaiseAlertIfMasterProgrammingModelSelected(ProgrammingModelType currentProgrammingModelType, ProgrammingModelType programmingModelType)
        {
            var canPerformActionOnSelection = true;

            // Asks only when the current type is not already MasterRaise or MasterLower and the
            // view has programming. A No answer blocks the change.
            if (!(currentProgrammingModelType == ProgrammingModelType.MasterLowerProgrammingModel || currentProgrammingModelType == ProgrammingModelType.MasterRaiseProgrammingModel) &&
                this.CurrentProgrammingModelView != null && this.CurrentProgrammingModelView.IsProgrammed())
            {

                if (!this.AskUserQuestion(VisualId.MASTER_RAISE_LOWER_COMMAND_TYPE_SELECTED, ModelInfoController.GetController().GetEnumValueDescription(programmingModelType)))
                {
                    canPerformActionOnSelection = false;
                }
            }

            // Only informs the user and never blocks. Example: the user answers Yes for
            // MasterRaise on a product type that does not support raise/lower with shade toggle,
            // while a sibling is ShadeButton. The notice is shown and the change still goes ahead.
            if (canPerformActionOnSelection && GulliverConfiguration.Instance.ProductType.IsRaiseLowerControlShadeNotSupported() && this.IsAnyButtonProgrammedAsShadeToggle())
            {
                string message = VisualIdManager.GetManager().GetString(VisualId.RAISE_LOWER_SHADE_TOGGLE_NOT_SUPPORTED_BY_PRODUCT);
                this.MessageDialogService.ShowInformation(message);
            }

            return canPerformActionOnSelection;
        }

        protected bool CanRemoveSharedSceneFromSingleSceneProgrammingModel(ProgrammingModelType value)
        {
            var canPerformActionOnSelection = true;

            PresetContainerModelView pressPreset = this.GetPressPresetContainerModelView();
            // Asks only when the press preset is shared. The message names the target type and the
            // first container's DefaultName.
            if (pressPreset != null && pressPreset.Preset != null && pressPreset.Preset.IsShared)
            {
                string message = VisualIdManager.GetManager().GetString(VisualId.CHANGE_PROGRAMMING_MODEL_FOR_SHARED_SCENE_CONFIRMATION,
                ModelInfoController.GetController().GetEnumValueDescription(value), this.CurrentProgrammingModelView.PresetContainerModelViewCollection.ElementAt(0).DefaultName);
                CustomDialogResults result = this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question);
                // Here only an explicit No blocks the change, whereas the hold tab check allows
                // removal only on an explicit Yes.
                if (result == CustomDialogResults.No) // don't want to remove Shared preset
                {
                    canPerformActionOnSelection = false;
                }
            }

            return canPerformActionOnSelection;
        }

        private PresetContainerModelView GetPressPresetContainerModelView()
        {
            if (this.CurrentProgrammingModelView != null)
            {
                // Returns the first container whose preset type is a press-on preset. It returns
                // null when there is no view or no such container.
                foreach (var presetContainer in this.CurrentProgrammingModelView.PresetContainerModelViewCollection)
                {
                    if (presetContainer.PresetType.IsPressOnPreset())
                    {
                        return presetContainer;
                    }
                }
            }

            return null;
        }

        private void CurrentProgrammableItem_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only a replacement of the item's own view that is not a simple conditional view is
            // followed. Simple conditional views are handled through the conditional state.
            if (eventArgs.Value.PropertyName == nameof(this.SelectedProgrammableItem.ProgrammingModelView) && this.SelectedProgrammableItem.ProgrammingModelView != null
                && !(this.SelectedProgrammableItem.ProgrammingModelView is SimpleConditionalProgrammingModelView))
            {
                this.CurrentProgrammingModelView = this.selectedProgrammableItem.ProgrammingModelView;
                if (this.IsSliderButtonSelected)
                {
                    //Set default value here
                    this.SelectedLedLogic = this.LedLogicTypes.First(sceneLogic => sceneLogic.LedLogicType == LedLogicType.ShowButtonPress);
                }
            }
        }

        private void SelectedConditionalState_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // When the state's view is replaced, the current view is resolved again from the same
            // variable state.
            if (eventArgs.Value.PropertyName == nameof(this.selectedConditionalState.ProgrammingModelView))
            {
                this.SetProgrammingModelViewForSelectedState(this.selectedConditionalState.VariableState);
            }
        }

        private void SetReferencePresetForLED(PresetModelView presetModelView)
        {
            // The command handler assigns the chosen preset to the current view's
            // ReferencePresetForLed.
            this.CurrentProgrammingModelView.ReferencePresetForLed = presetModelView;
        }

        private void SetButtonActionForSelectedProgrammableItem()
        {
            // Notifies the tables and the current selections so the bound selectors read them from
            // the newly selected item.
            if (this.SelectedProgrammableItem != null && this.SelectedProgrammableItem.ProgrammingModelView != null)
            {
                if (this.selectedProgrammableItem is KeypadButtonModelView keypadButtonModelView)
                {
                    var controlStationDeviceModelView = keypadButtonModelView.ParentModelView;
                    if (this.programmingTypeToLightControlTypes == null)
                    {
                        this.programmingTypeToLightControlTypes = ProgrammingModelView.ProgrammingTypeToLightControlTypes;
                    }
                }

                this.RaisePropertyChangedEvent(nameof(this.ButtonActionToProgrammingModelTypes));
                this.RaisePropertyChangedEvent(nameof(this.SelectedButtonActionKeyValuePair));
                this.RaisePropertyChangedEvent(nameof(this.InputActionToProgrammingModelTypes));
                this.RaisePropertyChangedEvent(nameof(this.SelectedInputActionKeyValuePair));
            }
        }

        /// <summary>
        /// Initializes the view model instance.
        /// </summary>
        public override void Initialize()
        {
            // Set before base initialization. When this differs from the field's value, the setter
            // realigns the group, which with no item assigned yields an empty group.
            this.SelectedProgrammingModelLightingControlType = new KeyValuePair<ProgrammingModelType, LightingControlType>(ProgrammingModelType.Undefined, LightingControlType.Unknown);

            base.Initialize();
        }

        private void ProgrammingModelTypeChange(object programmingModelTypeObject)
        {
            // Other parameter types do nothing.
            if (programmingModelTypeObject is KeyValuePair<ProgrammingModelType, LightingControlType>)
            {
                KeyValuePair<ProgrammingModelType, LightingControlType> keyValuePair = (KeyValuePair<ProgrammingModelType, LightingControlType>)programmingModelTypeObject;
                var programmingModelType = keyValuePair.Key;
                var lightingControlType = keyValuePair.Value;
                // With neither a conditional state nor an item selected, the current pair is taken
                // as (PressOnly, Undefined).
                var currentprogrammingModelType = ProgrammingModelType.PressOnly;
                var currentLightingControlType = LightingControlType.Unknown;
                if (this.selectedConditionalState != null)
                {
                    currentprogrammingModelType = this.selectedConditionalState.ProgrammingModelType;
                    currentLightingControlType = this.selectedConditionalState.LightingControlType;
                }
                else if (this.SelectedProgrammableItem != null)
                {
                    currentprogrammingModelType = this.SelectedProgrammableItem.ProgrammingModelType;
                    currentLightingControlType = this.SelectedProgrammableItem.LightingControlType;
                }

                // Acts only when the requested pair differs from the target's pair in either part.
                // Example: (PressOnly, Unknown) requested as (PressOnly, ShadeButton) counts as
                // a change.
                if (currentprogrammingModelType != programmingModelType || currentLightingControlType != lightingControlType)
                {
                    if (this.CheckIfProgrammingModelCanBeChanged(programmingModelType, lightingControlType, currentprogrammingModelType, currentLightingControlType))
                    {
                        this.CheckAndChangeProgrammingModel(programmingModelType, lightingControlType);
                    }

                    // Runs whether the change was accepted or refused. The pair is synced again
                    // from the model and a selection is published, so a refused pick snaps the UI
                    // back.
                    if (this.selectedConditionalState != null)
                    {
                        this.SelectedProgrammingModelLightingControlType = new KeyValuePair<ProgrammingModelType, LightingControlType>(this.selectedConditionalState.ProgrammingModelType, this.selectedConditionalState.LightingControlType);
                        var eventArgsForObjectSelection = new UIEventArgs(this.UIContext, this.selectedConditionalState.ProgrammingModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgsForObjectSelection);
                    }
                    else if (this.SelectedProgrammableItem != null)
                    {
                        this.SelectedProgrammingModelLightingControlType = new KeyValuePair<ProgrammingModelType, LightingControlType>(this.SelectedProgrammableItem.ProgrammingModelType, this.SelectedProgrammableItem.LightingControlType);
                        var eventArgsForObjectSelection = new UIEventArgs(this.UIContext, this.SelectedProgrammableItem.ProgrammingModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgsForObjectSelection);
                    }
                }
            }
        }

        private bool CheckIfProgrammingModelCanBeChanged(ProgrammingModelType programmingModelType, LightingControlType newLighingControlType, ProgrammingModelType currentProgrammingModelType, LightingControlType currentLightingControlType)
        {
            var canPerformActionOnSelection = false;

            // Alert required for situations:
            // 1. Change of Programming Model Type to /from SingleSceneRaiseLower/SingleSceneJogLower/SingleSceneJogRaise/SceneToggleJog
            // 2. Change of Programming Model Type to Master Raise/Taise/Raise-Lower/Preset
            // 3. When adding CCO lighting to SingleScene or if existing area has CCO lighting and you add SingleScene to MyRoom project.
            switch (programmingModelType)
            {
                case ProgrammingModelType.SingleSceneJogLower:
                case ProgrammingModelType.SingleSceneJogRaise:
                case ProgrammingModelType.SingleSceneRaiseLower:
                case ProgrammingModelType.SceneToggleJog:
                case ProgrammingModelType.SceneToggleJogRaise:
                case ProgrammingModelType.SceneToggleJogLower:
                    // Evaluated from left to right with short-circuiting, so the first refusal
                    // prevents any later dialog.
                    canPerformActionOnSelection = this.RaiseAlertIfSwitchFromSingleSceneToJogProgrammingModelType(programmingModelType) &&
                        this.CanRemoveSharedSceneFromSingleSceneProgrammingModel(programmingModelType) &&
                        this.RaiseAlertIfIncompatibleCCOProgrammingExists(programmingModelType);
                    break;
                case ProgrammingModelType.MasterRaiseProgrammingModel:
                case ProgrammingModelType.MasterLowerProgrammingModel:
                    // Master raise and lower go through their own confirmation, which compares
                    // them with the current type.
                    canPerformActionOnSelection = this.RaiseAlertIfMasterProgrammingModelSelected(currentProgrammingModelType, programmingModelType);
                    break;
                default:
                    // Every other type goes through the shade toggle check, which asks only when
                    // ShadeButton is newly chosen.
                    canPerformActionOnSelection = this.ConfirmIfUserWantsToApplyShadeToggle(newLighingControlType, currentLightingControlType);
                    break;
            }

            return canPerformActionOnSelection;
        }

        private bool RaiseAlertIfSwitchFromSingleSceneToJogProgrammingModelType(ProgrammingModelType programmingModelType)
        {
            var canPerformActionOnSelection = true;

            // Asks only when some current assignment is incompatible with the target type. A No
            // answer blocks the change.
            if (this.CheckIfAnyIncompatibleProgrammingExists(programmingModelType))
            {
                if (!this.AskUserQuestion(VisualId.SINGLESCENE_JOG_PROGRAMMING_COMMAND_TYPE_SELECTED, ModelInfoController.GetController().GetEnumValueDescription(programmingModelType)))
                {
                    canPerformActionOnSelection = false;
                }
            }

            return canPerformActionOnSelection;
        }

        private bool CheckIfAnyIncompatibleProgrammingExists(ProgrammingModelType programmingModelType)
        {
            if (this.CurrentProgrammingModelView != null)
            {
                // Any assignment in any container that fails
                // IsControlTypeCompatibleWithProgrammingModel for the target type counts as
                // incompatible.
                return this.CurrentProgrammingModelView.PresetContainerModelViewCollection.Any(
                        x => x.Preset != null && x.Preset.PresetAssignmentModelViewCollection.Any(y => !SingleSceneRaiseLowerProgrammingModel.IsControlTypeCompatibleWithProgrammingModel(y.AssignableObjectModelView.ControlType, programmingModelType)));
            }

            return false;
        }

        private bool CheckIfAnyCCOLightingProgrammingExists()
        {
            if (this.CurrentProgrammingModelView != null)
            {
                // True when any assignment in any container targets a zone whose LoadType is CCX.
                return this.CurrentProgrammingModelView.PresetContainerModelViewCollection.Any(
                    x => x.Preset != null && x.Preset.PresetAssignmentModelViewCollection.Any(assignment =>
                    {
                        if (assignment.AssignableObjectModelView is ZoneModelView zoneModelView && zoneModelView.LoadType == LoadType.CCX)
                        {
                            return true;
                        }

                        return false;
                    }));
            }

            return false;
        }

        private bool RaiseAlertIfIncompatibleCCOProgrammingExists(ProgrammingModelType programmingModelType)
        {
            var eligibilityForModeChange = true;
            // The first preset container must exist and its preset must not be shared.
            bool scenePreset = this.SelectedProgrammableItem != null && this.SelectedProgrammableItem.ProgrammingModelView.PresetContainerModelViewCollection.Count > 0
                && !this.SelectedProgrammableItem.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.IsShared;
            // Asks only when IsmyRoomProject holds, the target passes IsSingleSceneRaiseLower, the
            // scene preset is not shared and CCX lighting is assigned.
            if (ProjectModelView.GetInstance.IsmyRoomProject() && ProgrammingModel.IsSingleSceneRaiseLower(programmingModelType) && scenePreset && this.CheckIfAnyCCOLightingProgrammingExists())
            {
                if (!this.AskUserQuestion(VisualId.MYROOM_CCO_LOAD_IN_SINGLESCENE_CONFIRMATION, ModelInfoController.GetController().GetEnumValueDescription(programmingModelType)))
                {
                    eligibilityForModeChange = false;
                }
            }

            return eligibilityForModeChange;
        }

        private bool IsAnyButtonProgrammedAsShadeToggle()
        {
            var isAnyComponentProgrammedAsShadeToggle = false;

            // Scans every keypad button on the same control station, including the selected one.
            if (this.SelectedProgrammableItem.ParentModelView is ControlStationDeviceModelView controlStationDeviceModelView && controlStationDeviceModelView.KeypadButtonModelViewCollection != null)
            {
                isAnyComponentProgrammedAsShadeToggle = controlStationDeviceModelView.KeypadButtonModelViewCollection.Any(keypadButtonModelView => keypadButtonModelView.LightingControlType == LightingControlType.ShadeButton);
            }

            return isAnyComponentProgrammedAsShadeToggle;
        }

        private bool IsAnyButtonProgrammedMasterRaiseOrLower()
        {
            var isAnyButtonProgrammedWithMasterRaiseOrLower = false;

            // Like the shade toggle scan, this checks sibling buttons on the same control station
            // for MasterRaise or MasterLower.
            if (this.SelectedProgrammableItem.ParentModelView is ControlStationDeviceModelView controlStationDeviceModelView && controlStationDeviceModelView.KeypadButtonModelViewCollection != null)
            {
                isAnyButtonProgrammedWithMasterRaiseOrLower = controlStationDeviceModelView.KeypadButtonModelViewCollection.Any(keypadButtonModelView => keypadButtonModelView.ProgrammingModelType == ProgrammingModelType.MasterRaiseProgrammingModel ||
                keypadButtonModelView.ProgrammingModelType == ProgrammingModelType.MasterLowerProgrammingModel);
            }

            return isAnyButtonProgrammedWithMasterRaiseOrLower;
        }

        private bool ConfirmIfUserWantsToApplyShadeToggle(LightingControlType newLighingControlType, LightingControlType currentLightingControlType)
        {
            var canPerformActionOnSelection = true;

            // Asks only when ShadeButton is newly chosen and the current view has programming.
            // Only an explicit No blocks the change.
            if (currentLightingControlType != newLighingControlType && newLighingControlType == LightingControlType.ShadeButton)
            {
                if (this.CurrentProgrammingModelView != null && this.CurrentProgrammingModelView.IsProgrammed())
                {
                    string message = VisualIdManager.GetManager().GetString(VisualId.CHANGE_SHADE_TOGGLE_CONFIRMATION);
                    CustomDialogResults result = this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question);
                    if (result == CustomDialogResults.No)
                    {
                        canPerformActionOnSelection = false;
                    }
                }
            }

            // An informational notice that does not change the result. It is shown when the
            // product type does not support raise/lower with shade toggle and a sibling button is
            // master raise or lower.
            if (canPerformActionOnSelection && GulliverConfiguration.Instance.ProductType.IsRaiseLowerControlShadeNotSupported() && newLighingControlType == LightingControlType.ShadeButton && this.IsAnyButtonProgrammedMasterRaiseOrLower())
            {
                string message = VisualIdManager.GetManager().GetString(VisualId.RAISE_LOWER_SHADE_TOGGLE_NOT_SUPPORTED_BY_PRODUCT);
                this.MessageDialogService.ShowInformation(message);
            }

            return canPerformActionOnSelection;
        }
    }
}
