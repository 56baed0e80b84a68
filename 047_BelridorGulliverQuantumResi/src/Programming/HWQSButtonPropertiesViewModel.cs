/*
 * Tracks the programmable item (keypad button, contact-closure input, occupancy group or timeclock
 * event) that is selected in this view's UI context and exposes the values the properties panel
 * binds to. ObjectSelectedEvent and ObjectDeSelectedEvent set or clear the item. Setting the item
 * hooks its property changes and derives SelectedProgramType or SelectedVariableModelView from its
 * current programming model. SelectProgramTypeCommand asks before it overwrites existing
 * programming. It then either builds a fresh model through
 * CreateProgrammingModelForProgrammableItem or, when a variable is passed, hands the variable to
 * SelectedVariableModelView, which creates a simple conditional model. The setters chain into each
 * other: a variable sets the program type and its first state, and a state publishes selection
 * events for the trees.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Holds one selected item at a time, plus the variable and variable state chosen for it. All
    /// of it is driven by events from other views, filtered on this view's UIContext.
    /// </summary>
    public class HWQSButtonPropertiesViewModel : ViewModelBase
    {
        private IProgrammableItemModelView selectedProgrammableItemModelView;
        private List<ProgramType> programTypes;
        private VariableModelView selectedVariableModelView;
        private VariableStateModelView selectedVariableStateModelView;
        public List<OccupancyProgrammingType> sensorTypes;
        /// <summary>
        /// Built once on first read of IconCollection and reused for the lifetime of the instance.
        /// </summary>
        private CompositeCollection iconCollection;
        /// <summary>
        /// Changed only through the SelectedProgramType setter, which can also turn on an occupancy
        /// group's grace period.
        /// </summary>
        private ProgramType selectedProgramType;
        private bool isGracePeriodInformationPopupVisible;

        public HWQSButtonPropertiesViewModel() : base()
        {
        }

        /// <summary>
        /// Every command takes an object parameter. Only SelectProgramType reads it; the other
        /// handlers ignore it.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DefineVariableCommand = new DelegateCommand<object>(DefineVariable);
            SelectProgramTypeCommand = new DelegateCommand<object>(SelectProgramType);
            AddAndEditVariableCommand = new DelegateCommand<object>(AddVariable);
            ShowGracePeriodInformationPopUpCommand = new DelegateCommand<object>(ShowGracePeriodInformationPopup);
            CloseGracePeriodInformationPopUpCommand = new DelegateCommand<object>(CloseGracePeriodInformationPopup);
        }

        /// <summary>
        /// Returns the text after the first '(' in the button name, minus the last character. For
        /// "Button 1(Door)" (length 14), startInex is 9 and length is 14 - 10 = 4, which gives
        /// "Door". With no '(' in the name, IndexOf returns -1, startInex becomes 0 and the result
        /// is empty. It is also empty when the selection is not a keypad button.
        /// </summary>
        public string VingCardInputName
        {
            get
            {
                if (SelectedProgrammableItemModelView != null && this.SelectedProgrammableItemModelView is KeypadButtonModelView)
                {
                    var kbname = (SelectedProgrammableItemModelView as KeypadButtonModelView).Name;
                    int startInex = kbname.IndexOf('(') + 1;
                    if (startInex > 0)
                    {
                        int length = kbname.Length - (startInex + 1);
                        return kbname.Substring(startInex, length);
                    }
                }
                return string.Empty;
            }
            // Rewrites the button name through UpdateVingCardInputNameString, then notifies the
            // binding so the getter re-extracts the text.
            set
            {
                this.UpdateVingCardInputNameString(value);

                RaisePropertyChangedEvent("VingCardInputName");
            }
        }

        /// <summary>
        /// The setter is private. The selection changes only through the selection, deselection and
        /// item events this class subscribes to.
        /// </summary>
        public IProgrammableItemModelView SelectedProgrammableItemModelView
        {
            get
            {
                return selectedProgrammableItemModelView;
            }
            private set
            {
                if (selectedProgrammableItemModelView != value)
                {
                    // Unsubscribe the EventHandlers of the previous selected programmableItem.
                    if (selectedProgrammableItemModelView != null)
                    {
                        // The listener was attached either to the item itself or, for items that
                        // are not ProgrammableItemModelViewBase, to the occupancy-group view of
                        // it. It must be removed from the same object before the field is
                        // overwritten, or the old item would keep driving this view model.
                        if (selectedProgrammableItemModelView is ProgrammableItemModelViewBase)
                        {
                            RemovePropertyChangeListener((selectedProgrammableItemModelView as ProgrammableItemModelViewBase), CurrentProgrammableItem_PropertyChanged);
                        }
                        else if (SelectedOccupancyGroupModelView != null)
                        {
                            RemovePropertyChangeListener(this.SelectedOccupancyGroupModelView, CurrentProgrammableItem_PropertyChanged);
                        }
                    }

                    // Assigned only after the old listener is removed, so the type checks below
                    // look at the new item.
                    selectedProgrammableItemModelView = value;

                    if (selectedProgrammableItemModelView != null)
                    {
                        if (selectedProgrammableItemModelView is ProgrammableItemModelViewBase)
                        {
                            AddPropertyChangeListener(selectedProgrammableItemModelView as ProgrammableItemModelViewBase, CurrentProgrammableItem_PropertyChanged);
                        }
                        else if (SelectedOccupancyGroupModelView != null)
                        {
                            AddPropertyChangeListener(this.SelectedOccupancyGroupModelView, CurrentProgrammableItem_PropertyChanged);
                        }

                        // Set Variable Property when ProgramType is set as SingleVariable
                        if (selectedProgrammableItemModelView.ProgrammingModelView is SimpleConditionalProgrammingModelView)
                        {
                            this.SelectedVariableModelView = (selectedProgrammableItemModelView.ProgrammingModelView as SimpleConditionalProgrammingModelView).Variable;
                        }
                        else if (selectedProgrammableItemModelView.ProgrammingModelView != null)
                        {
                            this.SelectedVariableModelView = null;
                            if (selectedProgrammableItemModelView.ProgrammingModelView.ProgrammingModelType == ProgrammingModelType.StandardConditional)
                            {
                                this.SelectedProgramType = ProgramType.Conditional;
                            }
                            else
                            {
                                this.SelectedProgramType = ProgramType.Normal;
                            }
                        }
                        else
                        {
                            this.SelectedVariableModelView = null;
                            selectedProgramType = ProgramType.Normal;
                            OnPropertyChanged("SelectedProgramType");
                        }
                        // Cleared so that ProgramTypes is rebuilt for the new item, because
                        // whether Conditional is offered depends on the item.
                        programTypes = null;
                    }
                    else
                    {
                        // The item is already null here, so the variable setter only unhooks the
                        // old variable and raises notifications. It creates no model and touches
                        // no state.
                        this.SelectedVariableModelView = null;
                    }

                    // Following notifications are required for UI binding to work.
                    RaisePropertyChangedEvent("IsConditionalProgramming");
                    RaisePropertyChangedEvent("SelectedProgrammableItemModelView");
                    RaisePropertyChangedEvent("SelectedKeypadButtonModelView");
                    RaisePropertyChangedEvent("SelectedSensorConnectionModelView");
                    RaisePropertyChangedEvent("SelectedOccupancyGroupModelView");
                    RaisePropertyChangedEvent("IsDKPHardButtonSelected");
                    RaisePropertyChangedEvent("ProgramTypes");
                    RaisePropertyChangedEvent("VingCardInputName");
                    RaisePropertyChangedEvent(nameof(IsEngravingSupportedOnSelectedKeypadButton));
                    RaisePropertyChangedEvent(nameof(IsArchitraveKeypadButtonSelected));
                    RaisePropertyChangedEvent(nameof(ActiveProgrammingModelView));
                    RaisePropertyChangedEvent(nameof(IsButtonNameForIntegrationPresent));
                }
            }
        }

        /// <summary>
        /// Reacts to three property names on the selected item: a replaced programming model, the
        /// item being deleted, and a change in occupancy-enable areas.
        /// </summary>
        protected void CurrentProgrammableItem_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "ProgrammingModelView")
            {
                // A null model means the item was unprogrammed, so the variable selection is
                // dropped as well.
                if (SelectedProgrammableItemModelView.ProgrammingModelView != null)
                {
                    // A deleted simple conditional model is not treated as variable programming.
                    // It falls through to the program-type branches, which read the item's own
                    // ProgrammingModelType.
                    if ((SelectedProgrammableItemModelView.ProgrammingModelView is SimpleConditionalProgrammingModelView)
                        && !SelectedProgrammableItemModelView.ProgrammingModelView.IsDeleted)
                    {
                        this.SelectedVariableModelView = (SelectedProgrammableItemModelView.ProgrammingModelView as SimpleConditionalProgrammingModelView).Variable;
                    }
                    else if (SelectedProgrammableItemModelView.ProgrammingModelType == ProgrammingModelType.StandardConditional)
                    {
                        this.SelectedProgramType = ProgramType.Conditional;
                    }
                    else
                    {
                        this.SelectedProgramType = ProgramType.Normal;
                    }
                    // For occupancy groups, the new model is republished as selected so that the
                    // trees in this context follow the replacement.
                    if (SelectedOccupancyGroupModelView != null)
                    {
                        UIEventArgs args = new UIEventArgs(this.UIContext, SelectedProgrammableItemModelView.ProgrammingModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                    }
                    RaisePropertyChangedEvent(nameof(ActiveProgrammingModelView));
                }
                else
                {
                    this.SelectedVariableModelView = null;
                }
            }
            else if (eventArgs.Value.PropertyName == "IsDeleted" && SelectedProgrammableItemModelView != null
                && SelectedProgrammableItemModelView.ProgrammingModelView != null
                && !SelectedProgrammableItemModelView.ProgrammingModelView.IsDeleted)
            {
                SelectedProgrammableItemModelView.ProgrammingModelView.Delete();
            }
            else if (eventArgs.Value.PropertyName == "IsOccupancyEnableAreaPresentInGroup")
            {
                programTypes = null;
                this.OnPropertyChanged("ProgramTypes");
            }
        }

        /// <summary>
        /// Built lazily from every ProgramType value in enum declaration order. Conditional is
        /// removed when IsAdvanceConditionalProgrammingNotAvailable says so. The cache is reset
        /// whenever the item changes or its occupancy areas change.
        /// </summary>
        public List<ProgramType> ProgramTypes
        {
            get
            {
                if (programTypes == null)
                {
                    programTypes = new List<ProgramType>();
                    foreach (var pType in Enum.GetValues(typeof(ProgramType)))
                    {
                        programTypes.Add((ProgramType)pType);
                    }
                    if (IsAdvanceConditionalProgrammingNotAvailable())
                    {
                        programTypes.Remove(ProgramType.Conditional);
                    }
                }
                return programTypes;
            }
        }

        /// <summary>
        /// Only a real change runs the setter body. Switching to Normal on an occupancy group in
        /// GroupHybridMode forces GracePeriod on. Other items and types only store the value.
        /// </summary>
        public ProgramType SelectedProgramType
        {
            get
            {
                return selectedProgramType;
            }
            set
            {
                if (selectedProgramType != value)
                {
                    selectedProgramType = value;
                    OccupancyGroupModelView occModelView = SelectedProgrammableItemModelView as OccupancyGroupModelView;

                    if (selectedProgramType == ProgramType.Normal
                        && occModelView != null
                        && occModelView.OccupancyProgrammingType == OccupancyProgrammingType.GroupHybridMode)
                    {
                        occModelView.GracePeriod = true;
                    }
                    OnPropertyChanged("SelectedProgramType");
                }
            }
        }

        /// <summary>
        /// The previous variable is unhooked first, so its deletion no longer clears this
        /// selection.
        /// </summary>
        public VariableModelView SelectedVariableModelView
        {
            get
            {
                return selectedVariableModelView;
            }
            set
            {
                if (value != selectedVariableModelView)
                {
                    if (this.selectedVariableModelView != null)
                    {
                        RemovePropertyChangeListener(this.selectedVariableModelView, selectedVariableModelView_PropertyChanged);
                    }
                    selectedVariableModelView = value;
                    if (SelectedProgrammableItemModelView != null)
                    {
                        if (selectedVariableModelView != null)
                        {
                            // The order here matters. The type is set first. The simple
                            // conditional model is then created for the item. The variable's first
                            // state is selected last, because selecting it publishes events that
                            // look up conditional states in the new model. Index 0 requires the
                            // variable to have at least one state.
                            this.SelectedProgramType = ProgramType.SingleVariable;
                            SelectedProgrammableItemModelView.CreateSimpleConditionalProgrammingModel(this.selectedVariableModelView);
                            this.SelectedVariableStateModelView = this.selectedVariableModelView.VariableStateModelViewCollection[0];
                            // Each conditional state carries its own programming model, and each
                            // one gets its hold setting adjusted to its model type. The cast
                            // expects CreateSimpleConditionalProgrammingModel to have left a
                            // SimpleConditionalProgrammingModelView on the item.
                            foreach (var modelView in (SelectedProgrammableItemModelView.ProgrammingModelView as SimpleConditionalProgrammingModelView).ConditionalStateModelViewCollection)
                            {
                                modelView.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
                            }
                        }
                        else if (SelectedProgrammableItemModelView.ProgrammingModelView == null)
                        {
                            this.SelectedVariableStateModelView = null;
                        }
                    }
                    RaisePropertyChangedEvent("SelectedVariableModelView");
                    RaisePropertyChangedEvent("IsConditionalProgramming");
                    if (selectedVariableModelView != null)
                    {
                        // Listening for the variable's own deletion lets
                        // selectedVariableModelView_PropertyChanged clear it. The variable is also
                        // published as selected in the Variable context.
                        AddPropertyChangeListener(selectedVariableModelView, selectedVariableModelView_PropertyChanged);
                        UIEventArgs args = new UIEventArgs(QuantumResiUIContext.Variable, selectedVariableModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                    }
                }
            }
        }

        /// <summary>
        /// For variable programming, returns the model of the conditional state that matches the
        /// selected variable state. It returns null when no state is selected or no state matches.
        /// For other programming it returns the item's model directly, and null when no item is
        /// selected.
        /// </summary>
        public ProgrammingModelView ActiveProgrammingModelView
        {
            get
            {
                ProgrammingModelView programmingModelView = null;
                if (SelectedProgrammableItemModelView != null)
                {
                    if (SelectedProgrammableItemModelView.ProgrammingModelView is SimpleConditionalProgrammingModelView scpm)
                    {
                        var condituinalState = GetConditionalStateOfSelectedVariableState(scpm);
                        if (condituinalState != null)
                        {
                            programmingModelView = condituinalState.ProgrammingModelView;
                        }
                    }
                    else
                    {
                        programmingModelView = SelectedProgrammableItemModelView.ProgrammingModelView;
                    }
                }
                return programmingModelView;
            }
        }

        /// <summary>
        /// The previous state is published as deselected before the field changes.
        /// ActiveProgrammingModelView is re-raised because it depends on the selected state.
        /// </summary>
        public VariableStateModelView SelectedVariableStateModelView
        {
            get
            {
                return selectedVariableStateModelView;
            }
            set
            {
                if (value != selectedVariableStateModelView)
                {
                    if (selectedVariableStateModelView != null)
                    {
                        UIEventArgs args = new UIEventArgs(this.UIContext, selectedVariableStateModelView);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);
                    }
                    selectedVariableStateModelView = value;
                    RaisePropertyChangedEvent("SelectedVariableStateModelView");
                    RaisePropertyChangedEvent(nameof(ActiveProgrammingModelView));
                    if (selectedVariableStateModelView != null)
                    {
                        // Publishes the item and the state together as a pair, so subscribers can
                        // tell which item the state belongs to. The plain event that follows
                        // carries only the state.
                        UIEventArgs<(IProgrammableItemModelView, VariableStateModelView)> argsTuple = new UIEventArgs<(IProgrammableItemModelView, VariableStateModelView)>(this.UIContext, (this.selectedProgrammableItemModelView, this.selectedVariableStateModelView));
                        EventMessenger.PublishEvent<ObjectSelectedEvent<(IProgrammableItemModelView, VariableStateModelView)>, UIEventArgs<(IProgrammableItemModelView, VariableStateModelView)>>(argsTuple);

                        UIEventArgs args = new UIEventArgs(this.UIContext, selectedVariableStateModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                        this.PopulateTimeClockEventDataForTree();
                        this.PopulateProgrammingDataForTreeForVariableProgramming();
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on timeclock events. It publishes the first preset container of the
        /// conditional state that matches the selected variable state or, for other programming,
        /// the first preset container of the event's model. If nothing matches, no event is
        /// published.
        /// </summary>
        public void PopulateTimeClockEventDataForTree()
        {
            if (SelectedProgrammableItemModelView is TimeClockEventModelView)
            {
                var tce = SelectedProgrammableItemModelView as TimeClockEventModelView;
                PresetContainerModelView presetContainerModelView = null;

                if (tce.ProgrammingModelView is SimpleConditionalProgrammingModelView sMv)
                {
                    foreach (var cMv in sMv.ConditionalStateModelViewCollection)
                    {
                        if (cMv.VariableState == this.SelectedVariableStateModelView)
                        {
                            // Uses index 0 without a count check, so a matching conditional state
                            // must have at least one preset container.
                            presetContainerModelView = cMv.ProgrammingModelView.PresetContainerModelViewCollection[0];
                            break;
                        }
                    }
                }
                else
                {
                    if (tce.ProgrammingModelView.PresetContainerModelViewCollection.Count > 0)
                    {
                        presetContainerModelView = tce.ProgrammingModelView.PresetContainerModelViewCollection[0];
                    }
                }

                if (presetContainerModelView != null)
                {
                    UIEventArgs args = new UIEventArgs(this.UIContext, presetContainerModelView);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                }
            }
        }

        /// <summary>
        /// Linear search by reference equality on VariableState. It returns the first match, or
        /// null when no state is selected or none matches.
        /// </summary>
        private ConditionalStateModelView GetConditionalStateOfSelectedVariableState(SimpleConditionalProgrammingModelView scpm)
        {
            ConditionalStateModelView conditionalStateModelView = null;
            if (SelectedVariableStateModelView != null)
            {
                foreach (var cStateView in scpm.ConditionalStateModelViewCollection)
                {
                    if (cStateView.VariableState == this.SelectedVariableStateModelView)
                    {
                        conditionalStateModelView = cStateView;
                        break;
                    }
                }
            }
            return conditionalStateModelView;
        }

        // The problem with selecting the Variablestate in reference to the UI element (keypadButton, Connection, OccupancyGroup) in variable programming tree is that an 
        // object cannot be part of two trees. Hence create the Conditional State View Models
        // for all Variable States of the given Variable in the tree when selecting the UI element. Upon selecting the Variable State in the variable view, could then select the correct 
        // corresponding conditionalstate View model element to the UI element.
        // Selecting UIEvent for SimpleConditionalProgrammingModelView, so the new CondStateViewModel can be found and the tree element gets selected / bold.
        private void PopulateProgrammingDataForTreeForVariableProgramming()
        {
            // Only occupancy groups and voice-command keypad buttons with a simple conditional
            // model are handled. For any other item, scpm stays null and nothing is published.
            SimpleConditionalProgrammingModelView scpm = null;
            if (SelectedProgrammableItemModelView is OccupancyGroupModelView && (SelectedProgrammableItemModelView as OccupancyGroupModelView).ProgrammingModelView is SimpleConditionalProgrammingModelView)
            {
                scpm = (SelectedProgrammableItemModelView as OccupancyGroupModelView).ProgrammingModelView as SimpleConditionalProgrammingModelView;
            }
            else if (SelectedKeypadButtonModelView != null && SelectedKeypadButtonModelView.IsVoiceCommandKeypadButton)
            {
                scpm = SelectedKeypadButtonModelView.ProgrammingModelView as SimpleConditionalProgrammingModelView;
            }

            if (scpm != null)
            {
                foreach (ConditionalStateModelView conditionalStateModelView in scpm.ConditionalStateModelViewCollection)
                {
                    // Publishes the programming model of the first matching conditional state and
                    // stops, so at most one selection event is sent.
                    if (conditionalStateModelView.VariableState == this.SelectedVariableStateModelView)
                    {
                        UIEventArgs args = new UIEventArgs(this.UIContext, conditionalStateModelView.ProgrammingModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// True only when the item's current model reports IsSimpleConditional. It is re-raised by
        /// the item and variable setters.
        /// </summary>
        public bool IsConditionalProgramming
        {
            get
            {
                bool isConditionalProgramming = false;
                if (SelectedProgrammableItemModelView != null && SelectedProgrammableItemModelView.ProgrammingModelView != null)
                {
                    isConditionalProgramming = SelectedProgrammableItemModelView.ProgrammingModelView.IsSimpleConditional;
                }
                return isConditionalProgramming;
            }
        }

        /// <summary>
        /// The checkbox shows only when this view model runs in the ProgrammingOccupancy context.
        /// </summary>
        public bool ShowGracePeriodCheckbox
        {
            get
            {
                if (UIContext == QuantumResiUIContext.ProgrammingOccupancy)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsGracePeriodInformationPopupVisible
        {
            get
            {
                return this.isGracePeriodInformationPopupVisible;
            }
            set
            {
                if (this.isGracePeriodInformationPopupVisible != value)
                {
                    this.isGracePeriodInformationPopupVisible = value;
                    RaisePropertyChangedEvent("IsGracePeriodInformationPopupVisible");
                }
            }
        }

        /// <summary>
        /// Null whenever the selection is not a keypad button. The sensor-connection and
        /// occupancy-group accessors below follow the same pattern for their own types.
        /// </summary>
        public KeypadButtonModelView SelectedKeypadButtonModelView
        {
            get
            {
                return this.SelectedProgrammableItemModelView as KeypadButtonModelView;
            }
        }

        /// <summary>
        /// The check is delegated to ButtonNameIntegrationHelper with the typed button, which may
        /// be null when the selection is not a keypad button.
        /// </summary>
        public bool IsButtonNameForIntegrationPresent
        {
            get
            {
                return ButtonNameIntegrationHelper.IsButtonNameForIntegrationPresent(this.SelectedKeypadButtonModelView);
            }

        }


        /// <summary>
        /// True when the selected item's parent is a dynamic keypad. False when nothing is
        /// selected.
        /// </summary>
        public bool IsDKPHardButtonSelected
        {
            get
            {
                if (selectedProgrammableItemModelView != null)
                {
                    return selectedProgrammableItemModelView.ParentModelView is DynamicKeypadModelView;
                }
                return false;
            }
        }

        /// <summary>
        /// Enable/Disable engraving for the selected button. Architrave keypad type, 
        /// engraving cannot be supported for remote button.
        /// Engraving can be supported for other keypad buttons and Control OS virtual buttons.
        /// </summary>
        public bool IsEngravingSupportedOnSelectedKeypadButton
        {
            // Defaults to true, so nothing selected, non-button items and buttons whose parent is
            // not a ControlStationDeviceModelView all report engraving as supported. The Alisse
            // case applies only to remote pushbuttons; other Alisse buttons stay supported.
            get
            {
                bool isSupported = true;
                if (this.SelectedKeypadButtonModelView != null)
                {

                    ControlStationDeviceModelView cda = this.SelectedKeypadButtonModelView.ParentModelView as ControlStationDeviceModelView;
                    if (cda != null)
                    {
                        if (cda.IsArchitraveKeypad || cda.IsLargeButtonArchitraveKeypad
                            || cda.IsHWISlimKeypad || (cda.IsAlisseKeypad && this.SelectedKeypadButtonModelView.PhysicalButtonType == PhysicalButtonType.RemotePushbutton))
                        {
                            isSupported = false;
                        }
                    }
                }
                return isSupported;
            }
        }

        public ContactClosureInputSensorConnectionModelView SelectedSensorConnectionModelView
        {
            get
            {
                return this.SelectedProgrammableItemModelView as ContactClosureInputSensorConnectionModelView;
            }
        }

        public OccupancyGroupModelView SelectedOccupancyGroupModelView
        {
            get
            {
                return SelectedProgrammableItemModelView as OccupancyGroupModelView;
            }
        }

        /// <summary>
        /// True if selected button is the button of architrave keypad.
        /// </summary>
        public bool IsArchitraveKeypadButtonSelected
        {
            // Covers the same two architrave keypad kinds that also disable engraving above. HWI
            // slim and Alisse keypads are not counted here.
            get
            {
                bool isArchitraveKeypadButtonSelected = false;
                if (this.SelectedKeypadButtonModelView != null)
                {
                    ControlStationDeviceModelView cda = this.SelectedKeypadButtonModelView.ParentModelView as ControlStationDeviceModelView;
                    if (cda != null)
                    {
                        if (cda.IsArchitraveKeypad || cda.IsLargeButtonArchitraveKeypad)
                        {
                            isArchitraveKeypadButtonSelected = true;
                        }
                    }
                }
                return isArchitraveKeypadButtonSelected;
            }
        }

        public CompositeCollection IconCollection
        {
            get
            {
                if (iconCollection == null)
                {
                    iconCollection = GetIconCollectionForAudio();
                }
                return iconCollection;
            }
        }

        /// <summary>
        /// The list starts with a blank string entry. After it comes one char per DKPIcons value,
        /// taking the character code from the enum value's hash code, in enum declaration order.
        /// </summary>
        private CompositeCollection GetIconCollectionForAudio()
        {
            CompositeCollection iconCollection = new CompositeCollection();
            iconCollection.Add("");
            foreach (var item in Enum.GetValues(typeof(DKPIcons)))
            {
                iconCollection.Add(Convert.ToChar(((DKPIcons)item).GetHashCode()));
            }
            return iconCollection;
        }

        /// <summary>
        /// Only payloads that implement IProgrammableItemModelView change the selection. Variable
        /// states and other objects published in the same context are ignored here.
        /// </summary>
        private void SetSelectedProgrammableItemModelView(UIEventArgs args)
        {
            if (args.Data != null && args.Data is IProgrammableItemModelView)
            {
                SelectedProgrammableItemModelView = args.Data as IProgrammableItemModelView;
            }
        }

        /// <summary>
        /// Expects an item to be selected. The branches are checked in order: Conditional wins
        /// first. Occupancy groups, contact-closure inputs and voice-command buttons then get a
        /// simple conditional model. Dimmer and GRAFIK T slider buttons get Intensity. Everything
        /// else gets Basic.
        /// </summary>
        private void CreateProgrammingModelForProgrammableItem()
        {
            if (SelectedProgramType == ProgramType.Conditional)
            {
                SelectedProgrammableItemModelView.SetProgrammingModel(ProgrammingModelType.StandardConditional);
            }
            else if (this.SelectedProgrammableItemModelView is OccupancyGroupModelView
                || this.SelectedProgrammableItemModelView is ContactClosureInputSensorConnectionModelView
                || (this.SelectedKeypadButtonModelView != null && this.SelectedKeypadButtonModelView.IsVoiceCommandKeypadButton))
            {
                SelectedProgrammableItemModelView.SetProgrammingModel(ProgrammingModelType.SimpleConditionalProgrammingModel);
            }
            else if (this.SelectedProgrammableItemModelView is KeypadButtonModelView
                && (this.SelectedProgrammableItemModelView as KeypadButtonModelView).IsDimmerOrGrafikTSliderButton)
            {
                //Always default to Intensity Logic for Dimmer Keypads and GT sliders.
                SelectedProgrammableItemModelView.SetProgrammingModel(ProgrammingModelType.Intensity, LedLogicType.Intensity);

                //For Solitare keypads, setting AllowDoubleTap to be true by default. For all other slider keypads, the value is false by default)
                if (!(this.SelectedProgrammableItemModelView as KeypadButtonModelView).IsDeviceGrafikT)
                {
                    SelectedProgrammableItemModelView.ProgrammingModelView.AllowDoubleTap = true;
                }
            }
            else
            {
                SelectedProgrammableItemModelView.SetProgrammingModel(ProgrammingModelType.Basic);
            }

            //Only set this when Normal is selected because by default Normal is also selected when the Button is not programmed.
            if (SelectedProgrammableItemModelView.ProgrammingModelType != ProgrammingModelType.StandardConditional)
            {
                SelectedProgramType = ProgramType.Normal;
            }

            // The new model is published as selected so the tree in this context highlights it.
            // Timeclock events additionally publish their first preset container.
            SelectedProgrammableItemModelView.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
            UIEventArgs args = new UIEventArgs(this.UIContext, SelectedProgrammableItemModelView.ProgrammingModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);

            this.PopulateTimeClockEventDataForTree();
        }

        /// <summary>
        /// Any deselected programmable item in this context clears the selection, even if it is not
        /// the one currently selected.
        /// </summary>
        private void DeSelectProgrammableItemModelView(UIEventArgs args)
        {
            if (args.Data != null && args.Data is IProgrammableItemModelView)
            {
                SelectedProgrammableItemModelView = null;
            }
        }

        /// <summary>
        /// Runs for a deleted variable from any context. It rebuilds programming only when the
        /// selected item has been left without a model. Normal is set first, so the hybrid-mode
        /// grace period rule in the setter applies before the model is built.
        /// </summary>
        private void OnVaribleModelViewDeleted(UIEventArgs args)
        {
            if (this.SelectedProgrammableItemModelView != null && this.SelectedProgrammableItemModelView.ProgrammingModelView == null)
            {
                SelectedProgramType = ProgramType.Normal;
                CreateProgrammingModelForProgrammableItem();
            }
        }

        /// <summary>
        /// Drops everything from the first '(' onward and appends the localized start text, the
        /// trimmed value and the localized end text. For "Button 1(Door)" with "Hall", the name
        /// becomes "Button 1" followed by the three parts. An empty or blank value only strips the
        /// old suffix, and a name without '(' just gets the suffix appended.
        /// </summary>
        private void UpdateVingCardInputNameString(string value)
        {
            value = value.Trim();
            string updateString = string.Empty;
            var kbName = (this.SelectedProgrammableItemModelView as KeypadButtonModelView).Name;
            int startInex = kbName.IndexOf('(');
            if (!string.IsNullOrEmpty(value))
            {
                updateString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VaingCardInputNameStart) + value.Trim() + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VaingCardInputNameEnd);
            }
            if (startInex == -1)
            {
                (this.SelectedProgrammableItemModelView as KeypadButtonModelView).Name = kbName + updateString;
            }
            else
            {
                (this.SelectedProgrammableItemModelView as KeypadButtonModelView).Name = kbName.Remove(startInex) + updateString;
            }
        }

        /// <summary>
        /// Method to identify if Programming 'Conditional' is not available to be supported for a particular device. [As an exception,
        /// Programming 'Conditional' is not supported only for HSL devices. For all other device types, the programming option is supported.]
        /// </summary>
        private bool IsAdvanceConditionalProgrammingNotAvailable()
        {
            // For keypad buttons, Conditional is withheld from key switches, dimmer or GRAFIK T
            // sliders, voice-command buttons and Sunnata load-controller buttons. For occupancy
            // groups, it is withheld when the first assigned area has no descendant sensors.
            // Everything else keeps it.
            bool isNotAvailable = false;
            if (this.SelectedKeypadButtonModelView != null)
            {
                isNotAvailable = this.SelectedKeypadButtonModelView.IsKeySwitch || this.SelectedKeypadButtonModelView.IsDimmerOrGrafikTSliderButton
                    || this.SelectedKeypadButtonModelView.IsVoiceCommandKeypadButton || this.SelectedKeypadButtonModelView.IsSunnataLoadControllerButton;
            }
            else if (this.SelectedOccupancyGroupModelView != null)
            {
                isNotAvailable = (SelectedOccupancyGroupModelView.FirstAssignedArea.DescendantSensorObjectCount == 0);
            }
            return isNotAvailable;
        }

        /// <summary>
        /// Selection and deselection events are accepted only from this view's UIContext. Deletion
        /// events are filtered by payload type alone, so a variable deleted from any context
        /// reaches OnVaribleModelViewDeleted.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(SetSelectedProgrammableItemModelView, args => args.UIContext == this.UIContext);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(DeSelectProgrammableItemModelView, args => args.UIContext == this.UIContext);
            SubscribeToEvent<ObjectDeletedEvent, UIEventArgs>(OnVaribleModelViewDeleted, args => args.Data is VariableModelView);
        }
        public ICommand DefineVariableCommand { get; private set; }
        public ICommand SelectProgramTypeCommand { get; private set; }
        public ICommand AddAndEditVariableCommand { get; private set; }
        public ICommand ShowGracePeriodInformationPopUpCommand { get; private set; }
        public ICommand CloseGracePeriodInformationPopUpCommand { get; private set; }

        private void DefineVariable(object parameter)
        {
            ApplicationViewModel.Instance.OpenDefineVariableView();
        }

        /// <summary>
        /// The parameter is either a ProgramType or a VariableModelView. Re-choosing the current
        /// type, or the variable already in use under SingleVariable, does nothing, so no
        /// confirmation is shown.
        /// </summary>
        private void SelectProgramType(object parameter)
        {
            if (parameter == null)
            {
                throw new BelridorException(I18NStringKey.ExceptionCommandCannotBeNull);
            }
            if (!((parameter is ProgramType && (ProgramType)parameter == this.SelectedProgramType) ||
                (this.SelectedProgramType == ProgramType.SingleVariable && this.SelectedVariableModelView == parameter)))
            {
                // The prompt appears only when the current model reports IsProgrammed. Answering
                // No leaves the type, variable and model untouched.
                if (this.SelectedProgrammableItemModelView != null && this.SelectedProgrammableItemModelView.ProgrammingModelView != null
                    && this.SelectedProgrammableItemModelView.ProgrammingModelView.IsProgrammed()
                    && MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.PromptSelectProgramType), CustomDialogIcons.QuestionMark, languageManager.GetString(I18NStringKey.Confirm), true) == CustomDialogResults.No)
                {
                    return;
                }

                if (parameter is ProgramType && (ProgramType)parameter != this.SelectedProgramType)
                {
                    // SingleVariable cannot be requested as a bare type. It is reached only by
                    // passing the variable itself, which sets the type through the variable
                    // setter.
                    if ((ProgramType)parameter == ProgramType.SingleVariable)
                    {
                        throw new BelridorException(I18NStringKey.ExceptionCommandCannotBeNull);
                    }
                    this.SelectedProgramType = (ProgramType)parameter;
                    // The state is cleared before the new model is built so the tree events
                    // published afterwards do not refer to a state of the old model.
                    this.SelectedVariableStateModelView = null;
                    this.CreateProgrammingModelForProgrammableItem();
                }
                // For a ProgramType parameter this evaluates to null and drops any previous
                // variable. For a VariableModelView, the variable setter builds the simple
                // conditional model and selects the variable's first state.
                this.SelectedVariableModelView = parameter as VariableModelView;
            }
        }

        /// <summary>
        /// Creates the variable under the root area's parent and opens the define-variable view. It
        /// then selects the new variable both by event and through its IsSelected entry for the
        /// Variable context.
        /// </summary>
        private void AddVariable(object parameter)
        {
            VariableModelView variableModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AddNewVariable();
            ApplicationViewModel.Instance.OpenDefineVariableView();
            UIEventArgs args = new UIEventArgs(QuantumResiUIContext.Variable, variableModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);

            variableModelView.IsSelected[QuantumResiUIContext.Variable] = true;
        }

        private void ShowGracePeriodInformationPopup(object parameter)
        {
            this.IsGracePeriodInformationPopupVisible = true;
        }

        private void CloseGracePeriodInformationPopup(object parameter)
        {
            this.IsGracePeriodInformationPopupVisible = false;
        }

        /// <summary>
        /// A deleted variable is cleared. The setter then unhooks this listener and, when the item
        /// has no model left, clears the selected state too.
        /// </summary>
        private void selectedVariableModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName.Equals("IsDeleted"))
            {
                this.SelectedVariableModelView = null;
            }
        }

    }
}
