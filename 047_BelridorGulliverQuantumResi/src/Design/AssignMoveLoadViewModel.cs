/*
 * Drives the assign/move tool. It shows the project's area tree filtered by a chosen input/output
 * option, tracks the selected tree node and the chosen load, and moves zones, switch legs, sensors
 * and control station devices between areas through cut and paste, drag and drop or unassign.
 * Messenger events change the active option and filter, rebuild the option dictionary or close the
 * tool. The commands made in ConfigureCommands and the base tree's cut, paste and delete hooks all
 * lead into the private load methods here. A shared singleton Clipboard holds the cut node
 * together with the UI context it was cut in, and a paste only goes ahead when that context
 * matches. Changes to SelectedLoad publish a cancellation for the old load and a selection for the
 * new one, so other views follow the choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    ///Represents the viewmodel used for the Assign/MOve load controller.
    /// </summary>
    public class AssignMoveLoadViewModel : TreeViewModel
    {
        #region Data/Member Attributes
        /// <summary>
        /// Maps each option shown in the drop-down to the filter currently applied to it. A
        /// SortedDictionary keeps the options in the key type's own ordering, so the key type must
        /// be comparable. After Initialize the dictionary is replaced as a whole rather than
        /// edited, so that the property setter's reference check raises a change.
        /// </summary>
        private IDictionary<InputOutputOptionType, InputOutputOptionFilter> dataDisplayOptions = new SortedDictionary<InputOutputOptionType, InputOutputOptionFilter>();
        /// <summary>
        /// True from a cut until a paste succeeds, the tool closes or the selected option changes.
        /// </summary>
        private bool isAnyLoadCut;
        /// <summary>
        /// Backing field of SelectedLoad. It is written only through the property setter, which
        /// keeps the selection and cancellation events paired.
        /// </summary>
        private DomainObjectModelViewBase selectedLoad;
        /// <summary>
        /// Filter last applied to the selected option. The SelectedOption setter compares it with
        /// the option's own Filter, so that a refresh still runs when the option is unchanged but
        /// its filter differs.
        /// </summary>
        private InputOutputOptionFilter selectedFilter;
        /// <summary>
        /// Localization keys, cast to I18NStringKey by the text properties below. Each kind of item
        /// has a label key, a hover help key and a cut/paste help key.
        /// </summary>
        private const int LoadStringID = 10702;
        private const int SensorStringID = 11153;
        private const int WiredDimmerStringID = 20317;
        private const int LoadHelpTextID = 10701;
        private const int WiredDimmerHelpTextID = 20315;
        private const int SensorHelpTextID = 11082;
        private const int LoadCutPasteHelpTextID = 11089;
        private const int WiredDimmerCutPasteHelpTextID = 20316;
        private const int SensorCutPasteHelpTextID = 11090;
        /// <summary>
        /// Backing field for SelectedOption. It stays null until Initialize or an event sets it.
        /// </summary>
        private InputOutputOptionType selectedOption;

        /// <summary>
        /// Keys used when the filter stored for the selected option is SeeTempFilter.
        /// </summary>
        private const int SeeTempStringID = 16474;
        private const int SeeTempHelpTextID = 16477;
        private const int SeeTempCutPasteHelpTextID = 16479;

        /// <summary>
        /// Keys used when the filter stored for the selected option is TempSensorFilter.
        /// </summary>
        private const int TempSensorStringID = 16475;
        private const int TempSensorHelpTextID = 16478;
        private const int TempSensorCutPasteHelpTextID = 16480;

        #endregion Data/Member Attributes

        #region Properties

        /// <summary>
        ///Indicates whether the 'ON Assigned loads' check box is checked.
        /// </summary>
        public bool ShowAssigned { get; set; }

        /// <summary>
        /// Gets the source collection for this tree.
        /// </summary>
        public override ICollection SourceCollection
        {
            // Read afresh on every access, so a change of the application's selected root area
            // shows up in the tree without anything being reassigned here.
            get { return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection; }
        }
        
        /// <summary>
        ///Dictionary used for instantiating the combobox in the Assign/Move load controller. A custom control was used instead
        ///because of table collapsed feature. 
        /// </summary>
        public IDictionary<InputOutputOptionType, InputOutputOptionFilter> DataDisplayOptions
        {
            get
            {
                return dataDisplayOptions;
            }
            private set
            {
                // Compares references only. Editing the current dictionary in place raises no
                // change, which is why later updates build a new dictionary and assign it.
                if (value != dataDisplayOptions)
                {
                    dataDisplayOptions = value;
                    RaisePropertyChangedEvent(nameof(DataDisplayOptions));
                }
            }
        }
        
        /// <summary>
        ///Gets/sets the currently selected option in the Assign/Move load data grid.
        /// </summary>
        public InputOutputOptionType SelectedOption
        {
            get
            {
                return selectedOption;
            }
            set
            {
                // Runs when the option changes, or when the option is the same but selectedFilter
                // no longer equals its Filter. OnEquipemntTabItemChanged, for example, stores the
                // tab's filter first, so re-selecting Output under a different filter still resets
                // the cut state and refreshes the texts.
                if (selectedOption != value
                    || selectedOption.Filter != selectedFilter)
                {
                    if (selectedOption != value)
                    {
                        // The SelectedOption notification is raised only for a real option change;
                        // a refresh caused by the filter alone skips it.
                        selectedOption = value;
                        RaisePropertyChangedEvent(nameof(SelectedOption));
                    }
                    // A new option or filter means the cut item and the chosen load no longer
                    // apply. Clearing SelectedLoad also publishes a cancellation for the old load.
                    IsAnyLoadCut = false;
                    SelectedLoad = null;

                    // The three text properties read DataDisplayOptions[SelectedOption], so
                    // bindings must re-read them after every option or filter change.
                    RaisePropertyChangedEvent(nameof(LoadHelpText));
                    RaisePropertyChangedEvent(nameof(LoadCutPasteHelpText));
                    RaisePropertyChangedEvent(nameof(ShowAssignedLoadText));
                    // ShowAssigned is a plain auto-property that never raises its own change, so
                    // this notification makes bindings re-read it together with the new option.
                    RaisePropertyChangedEvent(nameof(ShowAssigned));

                    // Stored last, so a later set with the same option and an unchanged filter
                    // does nothing.
                    if (selectedOption != null)
                    {
                        selectedFilter = selectedOption.Filter;
                    }
                }
            }
        }

        /// <summary>
        ///Gets/sets the currently selected load in tree view in the Assign/Move load controller.
        /// </summary>
        public DomainObjectModelViewBase SelectedLoad
        {
            get
            {
                return selectedLoad;
            }
            private set
            {
                // Switching from load A to load B publishes a cancellation for A and then a
                // selection for B. Setting null only cancels, and setting the load that is already
                // selected publishes nothing.
                if (selectedLoad != value)
                {
                    // Publish cancellation if we are de-selecting a load
                    if (selectedLoad != null)
                    {
                        UIEventArgs args = new UIEventArgs(this.UIContext, selectedLoad);
                        EventMessenger.PublishEvent<LoadCancellationEvent, UIEventArgs>(args);
                    }
                    // The cancellation above goes out before the field changes, so its handlers
                    // still read the old load from SelectedLoad. The selection below goes out
                    // after the change.
                    selectedLoad = value;
                    RaisePropertyChangedEvent(nameof(SelectedLoad));
                    // Publish selection if we are selecting a load.
                    if (selectedLoad != null)
                    {
                        UIEventArgs args = new UIEventArgs(this.UIContext, selectedLoad);
                        EventMessenger.PublishEvent<LoadSelectionEvent, UIEventArgs>(args);
                    }
                }
            }
        }

        /// <summary>
        ///Indicates whether any load is cut or not.
        /// </summary>
        public bool IsAnyLoadCut
        {
            get
            {
                return isAnyLoadCut;
            }
            set
            {
                if (isAnyLoadCut != value)
                {
                    isAnyLoadCut = value;
                    RaisePropertyChangedEvent(nameof(IsAnyLoadCut));
                }
            }
        }

        /// <summary>
        ///Gets the localized "Show Assigned loads" string to display in the 'ON Assigned loads' check box of the Assign/Move load  controller.
        /// </summary>
        public string ShowAssignedLoadText
        {
            get
            {
                string localizedString = string.Empty;
                // Starts from the load label key. An option missing from the dictionary, or a
                // filter not matched below, keeps that key.
                I18NStringKey stringKey = (I18NStringKey)LoadStringID;

                if (null != DataDisplayOptions
                    && DataDisplayOptions.ContainsKey(SelectedOption))
                {
                    // The choice keys on the filter stored for the option, not on the option
                    // itself. For example, if the entry for the selected option holds
                    // SensorAndCeilingDeviceFilter, the sensor label key is chosen.
                    InputOutputOptionFilter optionFilter = DataDisplayOptions[SelectedOption];

                    if (optionFilter == InputOutputOptionFilter.SeeTempFilter)
                    {
                        stringKey = (I18NStringKey)SeeTempStringID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.TempSensorFilter)
                    {
                        stringKey = (I18NStringKey)TempSensorStringID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.ZoneFilter)
                    {
                        // Zone and switch leg filters both resolve to the load label key, the same
                        // as the fallback.
                        stringKey = (I18NStringKey)LoadStringID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.SensorFilter
                             || optionFilter == InputOutputOptionFilter.SensorAndCeilingDeviceFilter)
                    {
                        // Both sensor filters share the sensor label key.
                        stringKey = (I18NStringKey)SensorStringID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.SwitchLegFilter)
                    {
                        stringKey = (I18NStringKey)LoadStringID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.WiredDimmersFilter)
                    {
                        stringKey = (I18NStringKey)WiredDimmerStringID;
                    }
                }

                // Resolved on every read rather than cached, so the text matches the option in
                // effect when the change notification fires.
                localizedString = VisualIdManager.GetManager().GetString(stringKey);

                return localizedString;
            }
        }

        /// <summary>
        ///Gets the localized help text to display on mouse hover on Load/Sensor tree view of the Assign/Move load  controller.
        /// </summary>
        public string LoadHelpText
        {
            get
            {
                string localizedString = string.Empty;
                // Uses the same filter-to-key mapping as ShowAssignedLoadText but picks the hover
                // help keys, with the load help key as the fallback.
                I18NStringKey stringKey = (I18NStringKey)LoadHelpTextID;

                if (DataDisplayOptions != null
                    && DataDisplayOptions.ContainsKey(SelectedOption))
                {
                    InputOutputOptionFilter optionFilter = DataDisplayOptions[SelectedOption];

                    if (optionFilter == InputOutputOptionFilter.SeeTempFilter)
                    {
                        stringKey = (I18NStringKey)SeeTempHelpTextID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.TempSensorFilter)
                    {
                        stringKey = (I18NStringKey)TempSensorHelpTextID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.ZoneFilter)
                    {
                        stringKey = (I18NStringKey)LoadHelpTextID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.SensorFilter
                        || optionFilter == InputOutputOptionFilter.SensorAndCeilingDeviceFilter)
                    {
                        stringKey = (I18NStringKey)SensorHelpTextID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.SwitchLegFilter)
                    {
                        stringKey = (I18NStringKey)LoadHelpTextID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.WiredDimmersFilter)
                    {
                        stringKey = (I18NStringKey)WiredDimmerHelpTextID;
                    }
                }
                localizedString = VisualIdManager.GetManager().GetString(stringKey);

                return localizedString;
            }
        }

        /// <summary>
        ///Gets the localized help text to display to help with Cut Copy Paste in Load/Sensor tree views of the Assign/Move load  controller.
        /// </summary>
        public string LoadCutPasteHelpText
        {
            get
            {
                string localizedString = string.Empty;
                // Uses the same mapping again for the cut/paste help keys. WiredDimmersFilter, for
                // instance, selects the wired dimmer cut/paste key, while an unmatched filter
                // keeps the load cut/paste key.
                I18NStringKey stringKey = (I18NStringKey)LoadCutPasteHelpTextID;

                if (DataDisplayOptions != null
                    && DataDisplayOptions.ContainsKey(SelectedOption))
                {
                    InputOutputOptionFilter optionFilter = DataDisplayOptions[SelectedOption];

                    if (optionFilter == InputOutputOptionFilter.SeeTempFilter)
                    {
                        stringKey = (I18NStringKey)SeeTempCutPasteHelpTextID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.TempSensorFilter)
                    {
                        stringKey = (I18NStringKey)TempSensorCutPasteHelpTextID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.ZoneFilter)
                    {
                        stringKey = (I18NStringKey)LoadCutPasteHelpTextID;
                    }
                    else if ((optionFilter == InputOutputOptionFilter.SensorFilter)
                        || (optionFilter == InputOutputOptionFilter.SensorAndCeilingDeviceFilter))
                    {
                        stringKey = (I18NStringKey)SensorCutPasteHelpTextID;
                    }

                    else if (optionFilter == InputOutputOptionFilter.SwitchLegFilter)
                    {
                        stringKey = (I18NStringKey)LoadCutPasteHelpTextID;
                    }
                    else if (optionFilter == InputOutputOptionFilter.WiredDimmersFilter)
                    {
                        stringKey = (I18NStringKey)WiredDimmerCutPasteHelpTextID;
                    }
                }
                localizedString = VisualIdManager.GetManager().GetString(stringKey);

                return localizedString;
            }
        }

        #endregion Properties

        #region Event Override Methods
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions come first. The handlers added after them take only these
            // events: design action changes in the design context, the device picker opening, the
            // assign/move set event, load drag and drop, and escape presses in the application
            // context that carry no data.
            base.ConfigureEventSubscriptions();

            // Subscribe to Design Action selection event
            this.SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(OnDesignActionSelected,
                             args => args.UIContext == UIContext.Design);

            // Subscribe to Tool box start event
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEditToolBoxStart, (UICommunicationType)QuantumResiUICommunicationType.OpenDevicePicker);

            // Subscribe to Assign/Move Load set event
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAssignMoveLoadSet, (UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet);

            // Subscribe to Drag & Drop events
            this.SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(OnLoadDropped, DragDropCommunicationType.LoadDragDrop);

            // Subscribe to escape key event
            this.SubscribeToEvent<EscapeKeyPressedEvent, UICommunicationEventArgs>(HandleEscapeKey,
                args =>
                args.UIContext == UIContext.Application
                &&
                args.UICommunicationType == (UICommunicationType)QuantumResiUICommunicationType.EscapeKeyPress
                && args.Data == null);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Base handling runs first. The rest reacts only in the design context and dispatches
            // on the shape of Data.
            base.OnObjectSelected(eventArguments);

            if (eventArguments.UIContext == UIContext.Design)
            {
                if (eventArguments.Data is object[] data)
                {
                    // A two-item array whose first item is an option type or accessor, and whose
                    // second item is an option list, means the selected location changed. It is
                    // handled on its own and the later branches are skipped.
                    if (data[0] is InputOutputOptionType || data[0] is InputOutputAccessor)
                    {
                        if (data[1]
                            is IList<InputOutputOptionType>)
                        {
                            OnSelectedLocationChanged(eventArguments);
                            return;
                        }
                    }
                }

                // A bare option type comes from an equipment tab, and an int comes from a device
                // tab index.
                if (eventArguments.Data is InputOutputOptionType)
                {
                    OnEquipemntTabItemChanged(eventArguments);
                }
                else if (eventArguments.Data is int)
                {
                    OnDeviceTabItemChanged(eventArguments);
                }
            }
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);

            // Only a main tab change reported in the application context matters here.
            if (eventArguments.UIContext == UIContext.Application && eventArguments.Data is ApplicationMainTab tab)
            {
                OnApplicationMainTabChanged(tab);
            }
        }

        #endregion Event Override Methods

        #region Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Only the jump command has a can-execute check. SelectedItemChanged re-raises it
            // whenever the tree selection moves.
            this.CloseAssignMoveLoadCommand = new DelegateCommand<object>(CloseAssignMoveLoad);
            this.JumpToControlStationDeviceCommand = new DelegateCommand<object>(JumpToControlStationDevice, CanExecuteJumpToControlStationDevice);
            SelectedLoadChangedCommand = new DelegateCommand<object>(SelectedLoadChanged);
            ExpandAllCommand = new DelegateCommand<object>(ToggleExpandAllState);
            CollapseAllCommand = new DelegateCommand<object>(ToggleCollapseAllState);
        }

        public override void Initialize()
        {
            // Base initialization runs first. Then the options are seeded, and Output is selected,
            // which resets the cut state and refreshes the texts through the setter. Finally the
            // first root area is selected.
            base.Initialize();

            // Add an entry for all the options in the drop down.
            if (DataDisplayOptions.Count == 0)
            {
                // Seeded only when empty, so a second Initialize does not hit the duplicate-key
                // exception from Add. Adding in place raises no DataDisplayOptions change.
                DataDisplayOptions.Add(InputOutputOptionType.Output, InputOutputOptionType.Output.Filter);
            DataDisplayOptions.Add(InputOutputOptionType.Input, InputOutputOptionType.Input.Filter);
            }

            // Set the first option to be selected.
            SelectedOption = InputOutputOptionType.Output;

            // Select the first object in the tree view.
            SelectFirstNode();
        }

        private void SelectFirstNode()
        {
            // With no areas under the root, nothing is selected and SelectedNode keeps its
            // previous value.
            if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection.Count > 0)
            {
                SelectedNode = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection[0];
                // Marks the node selected only for this view's UI context and leaves its selection
                // state in other contexts unchanged.
                SelectedNode.IsSelected[base.UIContext] = true;
            }
        }

        protected override void SelectedItemChanged(object parameter)
        {
            // Any tree selection change drops the chosen load, which publishes a cancellation. The
            // paste, cut and jump commands are then asked to re-check, because all three decide
            // from SelectedNode.
            base.SelectedItemChanged(parameter);
            // Remove the currently selected load
            if (SelectedLoad != null)
            {
                SelectedLoad = null;
            }
            PasteCommand.RaiseCanExecuteChanged();
            CutCommand.RaiseCanExecuteChanged();
            this.JumpToControlStationDeviceCommand.RaiseCanExecuteChanged();
        }

        protected override void Delete(object parameter)
        {
            // The base delete action unassigns the item rather than removing it.
            UnassignLoad(parameter);
        }

        protected override void InsertKeyPressed(object parameter)
        {
            // Pressing Insert acts like choosing a load in the tree.
            this.SelectedLoadChanged(parameter);
        }

        protected override void Cut(object parameter)
        {
            // The base cut, can-cut, paste and can-paste hooks all lead to the load-specific
            // methods below.
            CutLoad(parameter);
        }

        protected override bool CanCut(object parameter)
        {
            return CanExecuteCutLoad(parameter);
        }

        protected override void Paste(object parameter)
        {
            PasteLoad(parameter);
        }

        protected override bool CanPaste(object parameter)
        {
            return CanExecutePasteLoad(parameter);
        }

        #endregion Methods

        #region Event Handler

        #region Tool Box Event handlers
        private void OnDesignActionSelected(UIEventArgs<DesignAction> args)
        {
            // Any design action change closes the tool and clears its clipboard, cut flag and
            // chosen load.
            ClosePopupAndResetMode();
        }

        private void OnEquipemntTabItemChanged(UIEventArgs args)
        {
            // Order matters here. The options entry is updated first. Then selectedFilter takes
            // the tab's filter before the parent option is selected, so the setter sees a filter
            // mismatch and refreshes even when that parent option is already selected.
            InputOutputOptionType equipmentTabItem = (InputOutputOptionType)args.Data;
            UpdateDataDisplayOptions(equipmentTabItem);
            selectedFilter = equipmentTabItem.Filter;

            this.SelectedOption = equipmentTabItem.ParentType;
        }

        private void OnDeviceTabItemChanged(UIEventArgs args)
        {
            // Index 0 selects Output and index 1 selects Input. Any other index leaves the option
            // as it is.
            if ((int)args.Data == 0)
            {
                this.SelectedOption = InputOutputOptionType.Output;
            }
            else if ((int)args.Data == 1)
            {
                this.SelectedOption = InputOutputOptionType.Input;
            }
        }

        private void OnApplicationMainTabChanged(ApplicationMainTab tab)
        {
            // Going to the Design main tab closes the tool and resets its state.
            if (tab == ApplicationMainTab.Design)
            {
                ClosePopupAndResetMode();
            }
        }

        private void OnEditToolBoxStart(UIEventArgs args)
        {
            // Opening the device picker closes the tool the same way.
            ClosePopupAndResetMode();
        }

        private void OnAssignMoveLoadSet(UIEventArgs args)
        {
            // Once a load has been set, the choice is cleared, which publishes a cancellation for
            // it.
            SelectedLoad = null;
        }

        private void ClosePopupAndResetMode()
        {
            // CloseAssignMoveLoad does not read its parameter, so null is passed.
            CloseAssignMoveLoad(null);
        }

        private void OnSelectedLocationChanged(UIEventArgs args)
        {
            // OnObjectSelected has already checked the array shape. An accessor is reduced to its
            // Type, so both forms yield an option type.
            object[] data = args.Data as object[];
            InputOutputOptionType selectedOptionType = null;

            if (data[0] is InputOutputOptionType)
            {
                selectedOptionType = data[0] as InputOutputOptionType;
            }
            else if (data[0] is InputOutputAccessor)
            {
                selectedOptionType = (data[0] as InputOutputAccessor).Type;
            }

            if (data[1]
                is IList<InputOutputOptionType> inputOutputOptions && inputOutputOptions.Count > 0 && selectedOptionType != null)
            {
                // Collects the siblings of the chosen type: same parent, different filter. For
                // example, the list [A(parent P, F1), B(parent P, F2), C(parent Q, F3)] with A
                // chosen gives {B}.
                IEnumerable<InputOutputOptionType> localInputOutputOptions =
                    inputOutputOptions.Where(t => t.ParentType == selectedOptionType.ParentType && !(t.Filter == selectedOptionType.Filter));

                IDictionary<InputOutputOptionType, InputOutputOptionFilter> newOptions =
                    new SortedDictionary<InputOutputOptionType, InputOutputOptionFilter>();

                // Except removes those siblings and any duplicates, leaving A and C. The first
                // remaining type for each parent wins, giving P→F1 and Q→F3, so the chosen type's
                // filter is the one used for its parent.
                foreach (InputOutputOptionType inputOutputOptionType in inputOutputOptions.Except(localInputOutputOptions))
                {
                    {
                        if (!newOptions.ContainsKey(inputOutputOptionType.ParentType))
                        {
                            newOptions.Add(inputOutputOptionType.ParentType, inputOutputOptionType.Filter);
                        }
                    }
                }

                // Options already shown but absent from the new list are kept with their current
                // filters, so the drop-down never loses an entry here.
                foreach (InputOutputOptionType option in DataDisplayOptions.Keys)
                {
                    if (!newOptions.ContainsKey(option))
                    {
                        newOptions.Add(option, DataDisplayOptions[option]);
                    }
                }

                // Assigned as a new instance, so the setter's reference check raises the change.
                this.DataDisplayOptions = newOptions;

                // Selecting the parent goes through the SelectedOption setter, which resets the
                // cut state and refreshes the texts.
                if (DataDisplayOptions.Keys.Contains(selectedOptionType.ParentType))
                {
                    this.SelectedOption = selectedOptionType.ParentType;
                }
            }
        }
        #endregion Tool Box Event handlers

        /// <summary>
        /// Manages drag and drop of loads
        /// </summary>
        /// <param name="eventArgs">The event arguments</param>
        private void OnLoadDropped(DragDropEventArgs eventArgs)
        {
            try
            {
                // The dragged item's ObjectType decides below which collection and move method are
                // used. Only zones, switch legs and the three sensor types are handled, and any
                // other type is left where it is.
                var draggedItem = (DomainObjectModelViewBase)eventArgs.DragDropData.DraggedItem;

                AreaModelView updatedParent;
                DomainObjectModelViewBase dropPositionItem = null;
                // Records whether the drop target is an area. This decides below between appending
                // to the area and inserting beside an item.
                bool dropInAreaOrDevice = false;
                
                // If we are dropping the item in area or connect device
                if (eventArgs.DragDropData.DropPosition is AreaModelView)
                {
                    // Dropping onto an area appends the item to that area.
                    updatedParent = (AreaModelView)eventArgs.DragDropData.DropPosition;
                    dropInAreaOrDevice = true;
                }
                else
                {
                    // Dropping the item on another existing object
                    dropPositionItem = eventArgs.DragDropData.DropPosition as DomainObjectModelViewBase;
                    // Dropping onto an item inserts beside it in that item's parent area. If the
                    // parent is not an area, updatedParent is null and nothing moves.
                    updatedParent = dropPositionItem.ParentModelView as AreaModelView;
                }

                if (updatedParent != null)
                {
                    int targetIndex = 0;
                    // Expanded first, so the moved item is visible when it is selected.
                    updatedParent.IsExpanded[UIContext] = true;

                    switch (draggedItem.ObjectType)
                    {
                        case Infrastructure.DomainObjectFramework.ObjectType.Zone:
                            {
                                ZoneModelView zone = (ZoneModelView)draggedItem;

                                if (dropInAreaOrDevice)
                                {
                                    // Append position: an area holding 3 zones gives index 3.
                                    targetIndex = updatedParent.ZoneModelViewCollection.Count;
                                }
                                else if (dropPositionItem != null)
                                {
                                    // Dropping after the zone at index 2 gives 3, and dropping
                                    // before it gives 2.
                                    targetIndex = updatedParent.ZoneModelViewCollection.IndexOf((ZoneModelView)dropPositionItem);
                                    if (!eventArgs.DragDropData.IsBeforeTargetPosition)
                                    {
                                        targetIndex++;
                                    }
                                }

                                // MoveZone returns the moved view, which is then selected in this
                                // context.
                                updatedParent.MoveZone(targetIndex, zone).IsSelected[UIContext] = true;
                            }
                            break;
                        case Infrastructure.DomainObjectFramework.ObjectType.SwitchLeg:
                            {
                                SwitchLegModelView switchleg = (SwitchLegModelView)draggedItem;

                                if (dropInAreaOrDevice)
                                {
                                    targetIndex = updatedParent.SwitchLegModelViewCollection.Count;
                                }
                                else if (dropPositionItem != null)
                                {
                                    targetIndex = updatedParent.SwitchLegModelViewCollection.IndexOf((SwitchLegModelView)dropPositionItem);
                                    if (!eventArgs.DragDropData.IsBeforeTargetPosition)
                                    {
                                        targetIndex++;
                                    }
                                }
                                // A switch leg tied to a zone is moved by moving that zone, and
                                // the computed index is not used. A free switch leg goes to the
                                // computed index and is selected.
                                if (switchleg.AssociatedZone != null)
                                {
                                    updatedParent.MoveZone(switchleg.AssociatedZone);
                                }
                                else
                                {
                                    updatedParent.MoveSwitchLeg(targetIndex, switchleg).IsSelected[UIContext] = true;
                                }
                            }
                            break;
                        case Infrastructure.DomainObjectFramework.ObjectType.WirelessSensor:
                        case Infrastructure.DomainObjectFramework.ObjectType.HybridSensor:
                        case Infrastructure.DomainObjectFramework.ObjectType.OccupancySensor:
                            {
                                // The three sensor object types share this branch through their
                                // common base view, with the same append and insert rules as
                                // zones.
                                SensorBaseModelView sensor = (SensorBaseModelView)draggedItem;

                                if (dropInAreaOrDevice)
                                {
                                    targetIndex = updatedParent.SensorModelViewCollection.Count;
                                }
                                else if (dropPositionItem != null)
                                {
                                    targetIndex = updatedParent.SensorModelViewCollection.IndexOf((SensorModelView)dropPositionItem);
                                    if (!eventArgs.DragDropData.IsBeforeTargetPosition)
                                    {
                                        targetIndex++;
                                    }
                                }

                                updatedParent.MoveSensorBase(targetIndex, sensor).IsSelected[UIContext] = true;
                            }
                            break;
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // Only PreValidationException is caught, and its message is shown as an error.
                // Other exceptions propagate to the caller.
                MessageDialogService.ShowError(ex.Message, false);
            }
        }

        /// <summary>
        /// This event is fired from process system view when the project tree tab is selected
        /// </summary>
        /// <param name="eventArguments"></param>
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            // This is useful to refresh the data in the tree view after paste
            RaisePropertyChangedEvent(nameof(AreasCollectionView));
        }
        #endregion Event Handler

        #region Commands

        /// <summary>
        ///Command to expand all the nodes in the load tree
        /// </summary>
        public ICommand ExpandAllCommand { get; private set; }

        /// <summary>
        ///Called from <see cref="ExpandAllCommand"/> when it is executed. 
        /// </summary>
        /// <param name="args">Not used.</param>
        private void ToggleExpandAllState(object args)
        {
            // true expands every area and false collapses them.
            ToggleExpandCollapseState(true);
        }

        /// <summary>
        ///Command to collapse all the nodes in the load tree
        /// </summary>
        public ICommand CollapseAllCommand { get; private set; }

        /// <summary>
        /// Called from <see cref="CollapseAllCommand"/> when it is executed. 
        /// </summary>
        /// <param name="args">Not used.</param>
        private void ToggleCollapseAllState(object args)
        {
            ToggleExpandCollapseState(false);
        }

        /// <summary>
        /// Toggles the expand-collapse state for all the nodes
        /// </summary>
        /// <param name="newState">State to be applied to all the nodes</param>
        private void ToggleExpandCollapseState(bool newState)
        {
            // Goes over every area in the project, not only the root tree from SourceCollection,
            // and changes expansion only for this view's UI context.
            foreach (AreaModelView areaModelView in ProjectModelView.GetInstance.DomainModelView.AllAreaModelViewCollection)
            {
                areaModelView.IsExpanded[UIContext] = newState;
            }
        }

        /// <summary>
        ///Command to select a Load in the tree view list.
        /// </summary>
        public ICommand SelectedLoadChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///Called from <see cref="SelectedLoadChangedCommand"/> when it is executed.
        /// </summary>
        /// <param name="parameter">Parameter passed into the command.</param>
        private void SelectedLoadChanged(object parameter)
        {
            // SelectedItemChanged clears SelectedLoad first and publishes a cancellation, so the
            // new load is set afterwards. A parameter that is an area or not a model view leaves
            // SelectedLoad null.
            SelectedItemChanged(parameter);
            DomainObjectModelViewBase load = parameter as DomainObjectModelViewBase;
            // Only zones or sensors can be 'loads'
            if (!(load is AreaModelView))
            {
                SelectedLoad = load;
            }
        }

        /// <summary>
        ///Cuts a load and hold it in the clipboard for paste operation.
        /// </summary>
        /// <param name="parameter">Parameter passed into the command.</param>
        private void CutLoad(object parameter)
        {
            if (CanCutPasteLoad(SelectedNode))
            {
                // Acts on SelectedNode, not on the command parameter. The clipboard records this
                // UI context, so only this view's paste accepts the cut item.
                Singleton<Clipboard>.Instance.SetData(SelectedNode, UIContext);
                IsAnyLoadCut = true;
            }
        }

        /// <summary>
        ///Determines whether cut the load can be executed. 
        /// </summary>
        /// <param name="sender">Parameter passed into the command.</param>
        /// <returns>A boolean indicating whether a load can be cut.</returns>
        private bool CanExecuteCutLoad(object sender)
        {
            bool status = false;

            // Areas can never be cut. Any other node can be cut only if it is a switch leg, zone,
            // sensor or control station device.
            if (!(SelectedNode is AreaModelView))
            {
                status = CanCutPasteLoad(SelectedNode);
            }

            return status;
        }

        /// <summary>
        /// Determines whether Load field can be made cut/pasted - this is the same as uncutting and can be reassigned.
        /// </summary>
        /// <param name="load">The load field.</param>
        /// <returns>true if field can be cut</returns>
        private bool CanCutPasteLoad(DomainObjectModelViewBase load)
        {
            // Decides from the type of SelectedNode alone.
            if ((SelectedNode is SwitchLegModelView) ||
                (SelectedNode is ZoneModelView) ||
                (SelectedNode is SensorBaseModelView) ||
                (SelectedNode is ControlStationDeviceModelView))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///Pastes a cut load and holds in the clipboard.
        /// </summary>
        /// <param name="parameter">Parameter passed into the command.</param>
        private void PasteLoad(object parameter)
        {
            try
            {
                // Set for the whole paste and reset in finally, which also covers the early
                // returns below.
                ProjectModelView.PasteCommandInProgress = true;
                // A node cut in another UI context is ignored here.
                if (Singleton<Clipboard>.Instance.CurrentUIContext != this.UIContext)
                {
                    return;
                }

                object cutNode = Singleton<Clipboard>.Instance.CurrentClipboardObject;

                // Each option accepts different clipboard contents, matching CanExecutePasteLoad.
                // Output takes zones and switch legs, Input takes sensors and control station
                // devices, and Devices takes control station devices.
                if (SelectedOption == InputOutputOptionType.Output)
                {
                    if (cutNode is SwitchLegModelView || cutNode is ZoneModelView)
                    {
                        AreaModelView selectedArea = null;
                        // An Output paste needs an area as its target. Otherwise nothing happens
                        // and the clipboard keeps the cut item.
                        if ((SelectedNode != null) && (SelectedNode is AreaModelView))
                        {
                            selectedArea = (AreaModelView)SelectedNode;

                            if (cutNode is SwitchLegModelView switchLegModelView)
                            {
                                PasteSwitchLeg(switchLegModelView, selectedArea);
                            }
                            else
                            {
                                PasteZone((ZoneModelView)cutNode, selectedArea);
                            }

                        }

                    }
                }
                else if (SelectedOption == InputOutputOptionType.Input)
                {
                    // The Input and Devices branches cast SelectedNode to an area.
                    // CanExecutePasteLoad only enables paste when SelectedNode is an area.
                    AreaModelView selectedArea = (AreaModelView)SelectedNode;

                    if (cutNode is SensorBaseModelView cutSensorBaseViewModel)
                    {
                        SensorBaseModelView cutSensorModelView = cutSensorBaseViewModel as SensorBaseModelView;

                        // Nothing moves when the sensor is already directly in this area or the
                        // target area is not a leaf, and the clipboard keeps the cut item.
                        if (selectedArea.SensorModelViewCollection.Contains(cutSensorModelView) || selectedArea.IsLeaf == false)
                        {
                            return;
                        }
                        try
                        {
                            selectedArea.IsExpanded[UIContext] = true;
                            int targetIndex;

                            // A sensor inside a control station device or an enclosure device
                            // moves together with its whole device group, its grandparent. That
                            // group is appended after the area's existing control stations or
                            // enclosures. A free sensor is appended to the area's sensor list.
                            if (cutSensorModelView.ParentModelView is ControlStationDeviceModelView)
                            {
                                targetIndex = selectedArea.ControlStationModelViewCollection.Count;
                                selectedArea.MoveDeviceGroup(targetIndex, cutSensorModelView.ParentModelView.ParentModelView as DeviceGroupModelViewBase).IsSelected[UIContext] = true;
                            }
                            else if (cutSensorModelView.ParentModelView is EnclosureDeviceModelView)
                            {
                                targetIndex = selectedArea.EnclosureModelViewCollection.Count;
                                selectedArea.MoveDeviceGroup(targetIndex, cutSensorModelView.ParentModelView.ParentModelView as DeviceGroupModelViewBase).IsSelected[UIContext] = true;
                            }
                            else
                            {
                                targetIndex = selectedArea.SensorModelViewCollection.Count;
                                selectedArea.MoveSensorBase(targetIndex, cutSensorModelView).IsSelected[UIContext] = true;
                            }

                            // The clipboard is cleared only after a move succeeds. A validation
                            // failure shows the error and leaves the cut item in place.
                            Singleton<Clipboard>.Instance.ClearClipboard();
                            IsAnyLoadCut = false;
                        }
                        catch (PreValidationException ex)
                        {
                            MessageDialogService.ShowError(ex.Message, false);
                            return;
                        }
                    }
                    else if (cutNode is ControlStationDeviceModelView cutControlStationDeviceModelView)
                    {
                        // Precondition: the cut device's parent is a control station, because the
                        // cast requires it.
                        ControlStationModelView parentControlStation = (ControlStationModelView)cutControlStationDeviceModelView.ParentModelView;

                        // Skipped when the device's control station already belongs to this area
                        // or the area is not a leaf.
                        if (selectedArea.ControlStationModelViewCollection.Contains(parentControlStation) || selectedArea.IsLeaf == false)
                        {
                            return;
                        }

                        selectedArea.IsExpanded[UIContext] = true;
                        int targetIndex = selectedArea.ControlStationModelViewCollection.Count;
                        // A station holding only this device moves as a whole. Otherwise a new
                        // station is created in the area and only this device moves into it at
                        // index 0, splitting it from the rest of its old station.
                        if (parentControlStation.DeviceModelViewCollection.Count == 1)
                        {
                            selectedArea.MoveDeviceGroup(targetIndex, parentControlStation).IsSelected[UIContext] = true;
                        }
                        else
                        {
                            var splitControlStation = selectedArea.AddNewControlStation();
                            splitControlStation.MoveDevice(0, cutControlStationDeviceModelView);
                        }

                        Singleton<Clipboard>.Instance.ClearClipboard();
                        IsAnyLoadCut = false;
                    }
                }
                else if (SelectedOption == InputOutputOptionType.Devices)
                {
                    AreaModelView selectedArea = (AreaModelView)SelectedNode;

                    // A Devices paste follows the same control station rules as the Input branch:
                    // skip duplicates and non-leaf areas, move a single-device station whole, and
                    // split off a device from a station that holds several.
                    if (cutNode is ControlStationDeviceModelView cutControlStationDeviceModelView)
                    {
                        ControlStationModelView parentControlStation = (ControlStationModelView)cutControlStationDeviceModelView.ParentModelView;
                        if (selectedArea.ControlStationModelViewCollection.Contains(parentControlStation) || selectedArea.IsLeaf == false)
                        {
                            return;
                        }

                        selectedArea.IsExpanded[UIContext] = true;
                        int targetIndex = selectedArea.ControlStationModelViewCollection.Count;

                        if (parentControlStation.DeviceModelViewCollection.Count == 1)
                        {
                            selectedArea.MoveDeviceGroup(targetIndex, parentControlStation).IsSelected[UIContext] = true;
                        }
                        else
                        {
                            var splitControlStation = selectedArea.AddNewControlStation();
                            splitControlStation.MoveDevice(0, cutControlStationDeviceModelView);
                        }

                        Singleton<Clipboard>.Instance.ClearClipboard();
                        IsAnyLoadCut = false;
                    }
                }

            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Pastes a switch leg into another area
        /// </summary>
        /// <param name="cutSwitchLegObject">Switch leg object</param>
        /// <param name="areaModelView">Area</param>
        private void PasteSwitchLeg(SwitchLegModelView cutSwitchLegObject, AreaModelView areaModelView)
        {
            // Nothing happens when the switch leg is already in the area or the area is not a
            // leaf, and the clipboard keeps the cut item.
            if (areaModelView.SwitchLegModelViewCollection.Contains(cutSwitchLegObject) || !areaModelView.IsLeaf)
            {
                return;
            }

            try
            {
                ProjectModelView.PasteCommandInProgress = true;

                areaModelView.IsExpanded[UIContext] = true;

                // A switch leg tied to a zone moves by moving its zone, as it does in drag and
                // drop.
                if (cutSwitchLegObject.AssociatedZone != null)
                {
                    areaModelView.MoveZone(cutSwitchLegObject.AssociatedZone);
                }
                else
                {
                    areaModelView.MoveSwitchLeg(cutSwitchLegObject);
                }
                // Cleared only after the move. A validation error leaves the clipboard and the cut
                // flag set.
                Singleton<Clipboard>.Instance.ClearClipboard();
                IsAnyLoadCut = false;
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message, false);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Pastes a zone into another area
        /// </summary>
        /// <param name="cutZoneObject">Zone object</param>
        /// <param name="areaModelView">Area.</param>
        private void PasteZone(ZoneModelView cutZoneObject, AreaModelView areaModelView)
        {
            // Uses the same guard as PasteSwitchLeg: no move into an area that already holds the
            // zone, and moves only into leaf areas.
            if (areaModelView.ZoneModelViewCollection.Contains(cutZoneObject) || !areaModelView.IsLeaf)
            {
                return;
            }

            try
            {
                ProjectModelView.PasteCommandInProgress = true;

                areaModelView.IsExpanded[UIContext] = true;

                // Unlike the switch leg path, the moved zone is selected afterwards.
                areaModelView.MoveZone(cutZoneObject).IsSelected[UIContext] = true;

                Singleton<Clipboard>.Instance.ClearClipboard();
                IsAnyLoadCut = false;
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message, false);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }

        }

        /// <summary>
        /// Determines if the command can be executed.
        /// </summary>
        /// <param name="sender">Parameter passed into the command.</param>
        /// <returns>A boolean indicating whether the paste load call can be executed or not.</returns>
        private bool CanExecutePasteLoad(object sender)
        {
            bool status = false;

            // A paste needs an area selected and a clipboard filled from this UI context, and what
            // may be pasted depends on the option. For example, with Input selected a cut zone
            // gives false and a cut sensor gives true.
            if ((SelectedNode is AreaModelView) && (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext))
            {
                if (SelectedOption == InputOutputOptionType.Output)
                {
                    status = ((Singleton<Clipboard>.Instance.CurrentClipboardObject is ZoneModelView)
                        || (Singleton<Clipboard>.Instance.CurrentClipboardObject is SwitchLegModelView));
                }
                else if (SelectedOption == InputOutputOptionType.Input)
                {
                    status = ((Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorBaseModelView)
                        || (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView));
                }
                else if (SelectedOption == InputOutputOptionType.Devices)
                {
                    status = (Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView);
                }
            }

            return status;
        }

        /// <summary>
        ///Un asigns a load.
        /// </summary>
        /// <param name="parameter">Parameter passed into the command.</param>
        private void UnassignLoad(object parameter)
        {
            // Precondition: the parameter is a DomainObjectModelViewBase, because the cast
            // requires it.
            DomainObjectModelViewBase modelView = (DomainObjectModelViewBase)parameter;
            
            // A sensor associated with more than one device is not unassigned here. The sensor is
            // published to the pop-up context, the unassign dialog is shown modally, and the
            // method returns without calling UnAssignObject.
            if (modelView is SensorModelView && ((SensorModelView)modelView).DeviceSensorAssociationModelViewCollection.Count > 1)
            {
                DialogHandle dialogHandle = this.PrepareDialog("UnassignWirelessSensorView");
                UICommunicationEventArgs uiEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.AssignMoveLoadPopUp, (UICommunicationType)QuantumResiUICommunicationType.UnAssignSensorOnMultipleDevices, (SensorModelView)modelView);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEventArgs);

                
                // The dialog title comes from the localization manager with a null culture.
                this.ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PowConWirelessSensorUnassign, (CultureInfo)null));
                return;
            }
            else
            {
                // If the clipboard holds a device-sensor association for this same sensor, it is
                // cleared before the sensor is unassigned, so a later paste cannot act on that
                // association.
                DeviceSensorAssociationModelView cutSensorAssociation = Singleton<Clipboard>.Instance.CurrentClipboardObject as DeviceSensorAssociationModelView;

                if (cutSensorAssociation != null && modelView.Equals(cutSensorAssociation.AssociatedSensor))
                {
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
            }
            
            ApplicationViewModel.UnAssignObject(modelView);
        }

        /// <summary>
        /// Command to close the assign move load dialog.
        /// </summary>
        public ICommand CloseAssignMoveLoadCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Called when <see cref="CloseAssignMoveLoadCommand"/> is executed.
        /// </summary>
        private void CloseAssignMoveLoad(object parameter)
        {
            // Clear the clipboard.
            Singleton<Clipboard>.Instance.ClearClipboard();
            // The cut state is dropped before the view closes, so the next opening starts with
            // nothing cut.
            IsAnyLoadCut = false;
            
            // Close the Assign/Move Load Tool view
            ClosePopupView("AssignMoveLoadView");
            // Clearing the chosen load publishes a cancellation for it. The close event then goes
            // out with an empty array as its data.
            SelectedLoad = null;
            UICommunicationEventArgs uiEventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.CloseMoveAssignLoadsPopup, new object[] { });
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEventArgs);
        }

        /// <summary>
        ///Command to jump to the load's control station device.
        /// </summary>
        public ICommand JumpToControlStationDeviceCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///Determines whether jump to control station device command can be executed.
        /// </summary>
        /// <param name="sender">Parameter passed into the command.</param>
        /// <returns>A boolean indicating whether the command can be executed or not. </returns>
        private bool CanExecuteJumpToControlStationDevice(object sender)
        {
            // Enabled for a zone with at least one zone control UI, a switch leg with a
            // controller, or a sensor with a connection. Any other node disables the command.
            if (SelectedNode is ZoneModelView)
            {
                ZoneModelView selectedZone = SelectedNode as ZoneModelView;
                if (selectedZone != null)
                {
                    if (selectedZone.AssociatedZoneControlUIModelViewCollection.Count > 0)
                    {
                        return true;
                    }

                }
            }
            else if (SelectedNode is SwitchLegModelView)
            {
                SwitchLegModelView switchLeg = SelectedNode as SwitchLegModelView;
                if (switchLeg != null)
                {
                    if (switchLeg.SwitchLegControllerAssignedTo != null)
                    {
                        return true;
                    }

                }
            }
            else if (SelectedNode is SensorModelView)
            {
                SensorModelView sensor = SelectedNode as SensorModelView;
                if (sensor != null)
                {
                    if (sensor.SensorConnectionAssignedTo != null)
                    {
                        return true;
                    }

                }
            }

            return false;
        }

        /// <summary>
        ///Called when <see cref="JumpToControlStationDeviceCommand"/> is executed.
        /// </summary>
        /// <param name="parameter">Paramter passed into the commaned.</param>
        private void JumpToControlStationDevice(object parameter)
        {
            // Dispatches on the same node types as the can-execute check.
            if (SelectedNode is ZoneModelView)
            {
                SelectZoneControlUIAssignedTo();
            }
            else if (SelectedNode is SensorModelView)
            {
                SelectSensorConnectionAssignedTo();
            }
            else if (SelectedNode is SwitchLegModelView)
            {
                SelectSwitchLegControllerAssignedTo();
            }
        }

        /// <summary>
        /// Selects the zone's control's location
        /// </summary>
        private void SelectZoneControlUIAssignedTo()
        {
            ZoneModelView zone = (ZoneModelView)SelectedNode;
            if (zone != null && zone.AreaModelView != null && zone.AssociatedZoneControlUIModelViewCollection.Count > 0)
            {
                // When the zone has several controls, only the first one is used.
                ZoneControlUIModelView zoneControlUI = zone.AssociatedZoneControlUIModelViewCollection[0];
                ((ControlStationDeviceModelView)zoneControlUI.ParentModelView).ParentModelView.ParentModelView.IsSelected[UIContext.Design] = true;
                // The item two levels above the control's device is selected in the design context
                // first, and then the control itself.
                zoneControlUI.IsSelected[UIContext.Design] = true;
            }
        }

        private void SelectSensorConnectionAssignedTo()
        {
        }

        /// <summary>
        /// Selects the switch leg's controller's location
        /// </summary>
        private void SelectSwitchLegControllerAssignedTo()
        {
            SwitchLegModelView switchLeg = (SwitchLegModelView)SelectedNode;
            if (switchLeg != null && switchLeg.AreaModelView != null && switchLeg.SwitchLegControllerAssignedTo != null)
            {
                // Uses the same pattern: the item three levels above the controller is selected in
                // the design context, and then the controller.
                switchLeg.SwitchLegControllerAssignedTo.ParentModelView.ParentModelView.ParentModelView.IsSelected[UIContext.Design] = true;
                switchLeg.SwitchLegControllerAssignedTo.IsSelected[UIContext.Design] = true;
            }
        }

        private  void HandleEscapeKey(UICommunicationEventArgs parameter)
        {
            // Escape only clears the chosen load and publishes a cancellation. The tool, the
            // clipboard and the cut flag stay as they are.
            SelectedLoad = null;
        }

        /// <summary>
        /// Regenerates the data display options.
        /// </summary>
        /// <param name="inputOutputOptionType"></param>
        private void UpdateDataDisplayOptions(InputOutputOptionType inputOutputOptionType)
        {
            // If we are trying to update an existing entry.
            if (DataDisplayOptions.ContainsKey(inputOutputOptionType.ParentType)
                && DataDisplayOptions[inputOutputOptionType.ParentType] != inputOutputOptionType.Filter)
            {
                // Runs only when the parent option is already listed with a different filter. The
                // entries are copied into a new dictionary and the parent's filter is replaced, so
                // Output→ZoneFilter becomes Output→SwitchLegFilter, for example. An unlisted
                // parent or an identical filter changes nothing.
                IDictionary<InputOutputOptionType, InputOutputOptionFilter> newOptions = new SortedDictionary<InputOutputOptionType, InputOutputOptionFilter>();

                {
                    foreach (InputOutputOptionType option in DataDisplayOptions.Keys)
                    {
                        newOptions.Add(option, DataDisplayOptions[option]);
                    }
                }

                newOptions[inputOutputOptionType.ParentType] = inputOutputOptionType.Filter;
                // Assigned as a new instance, so the setter raises the DataDisplayOptions change
                // for the bound drop-down.
                this.DataDisplayOptions = newOptions;
            }
        }

        #endregion Commands
    }
}
