/*
 * Drives the equipment-locations screen. ConfigureEventSubscriptions wires theme-manager events
 * and filtered messenger events to the handlers here. Those handlers expand or collapse enclosure
 * panels, cut and paste equipment, track setup-kit links and pick default selections. The theme
 * handlers must run as a pair: OnSelectedThemeChanging saves the selected enclosure and tab, and
 * OnSelectedThemeChanged puts them back. Grid edits on a switch-leg controller row go through
 * HVACZonePropertyModified to the associated zone. The RaiseCanExecute helpers refresh command
 * states after selection or assignment changes. OnDispose removes the handlers this class
 * attached.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Chooses a default controller only when none is selected and the selected enclosure's
        /// active accessor is a switch-leg controller accessor. It takes the first entry of that
        /// accessor's collection, and an existing selection is never replaced.
        /// </summary>
        private void LoadOutputCustomizeSwitchlegControllerGrid(object parameter)
        {
            if (SelectedSwitchLegController == null)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.SelectedAccessor is EnclosureSwitchLegControllerAccessor)
                {
                    SelectedSwitchLegController = ((EnclosureSwitchLegControllerAccessor)SelectedEnclosureModelView.SelectedAccessor).SwitchLegControllerModelViewCollection[0];
                }
            }
        }

        /// <summary>
        /// Runs after the theme switch and restores what OnSelectedThemeChanging saved. Each value
        /// is written back only when one was saved and it differs from the current one, so
        /// properties that are already correct do not raise change notifications again.
        /// </summary>
        private void OnSelectedThemeChanged(object sender, Themes e)
        {
            if (previousSelectedEnclosure != null && previousSelectedEnclosure != SelectedEnclosureModelView)
            {
                SelectedEnclosureModelView = previousSelectedEnclosure;
            }

            if (previousSelectedEquipmentTabItem != null && previousSelectedEquipmentTabItem != SelectedEquipmentTabItem)
            {
                SelectedEquipmentTabItem = previousSelectedEquipmentTabItem;
            }
        }

        /// <summary>
        /// Must run before OnSelectedThemeChanged. The saved tab item is null when no enclosure is
        /// selected, and a null value makes the later restore skip the tab.
        /// </summary>
        private void OnSelectedThemeChanging(object sender, Themes e)
        {
            previousSelectedEquipmentTabItem = SelectedEnclosureModelView?.SelectedInputOutputOption;
            previousSelectedEnclosure = SelectedEnclosureModelView;
        }

        /// <summary>
        /// Each theme handler is removed before it is added, so calling this method more than once
        /// still leaves exactly one subscription per event. The lambdas passed with each
        /// subscription act as filters, and a handler runs only for events whose context or payload
        /// matches.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            ThemeManager.SelectedThemeChanged -= OnSelectedThemeChanged;
            ThemeManager.SelectedThemeChanged += OnSelectedThemeChanged;

            ThemeManager.SelectedThemeChanging -= OnSelectedThemeChanging;
            ThemeManager.SelectedThemeChanging += OnSelectedThemeChanging;

            SubscribeToUICommunicationEvent<UICommunicationEvent>(ExpandCollapseStateChanged,
                      (UICommunicationType)QuantumResiUICommunicationType.LeftNavExpandCollapseStateChanged,
                      args => args.UIContext == UIContext);

            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);

            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnFamilyCategoryPlaceholderDeSelected,
                 args => args.UIContext == QuantumResiUIContext.DefineEquipment &&
                 args.Data is FamilyCategoryPlaceholderModelView);

            SubscribeToEvent<LoadSelectionEvent, UIEventArgs>(OnLoadSelected,
            args => args.UIContext == QuantumResiUIContext.AssignMoveLoadPopUp);

            SubscribeToEvent<LoadCancellationEvent, UIEventArgs>(OnLoadCancellation);

            #region subscribe events of ClipBoard
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear,
            UICommunicationType.ClearClipboard,
            args => args.UIContext == UIContext);
            #endregion
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnViewToggle,
                      (UICommunicationType)QuantumResiUICommunicationType.LineItemsViewExpanded,
                      args => args.UIContext == UIContext);

            // A drag-drop event is accepted only when the dragged object's runtime type is exactly
            // this view model's type. AddNewEquipmentLocation also handles the AddNewDevice
            // message below.
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(AddNewEquipmentLocation,
                       DragDropCommunicationType.CSDDragDrop,
                       args => args.DragDropData.Data.GetType() == GetType());

            SubscribeToEvent<EscapeKeyPressedEvent, UICommunicationEventArgs>(OnEscapeKeyPressed,
                args => args.UIContext == UIContext.Application && args.UICommunicationType == (UICommunicationType)QuantumResiUICommunicationType.EscapeKeyPress);

            SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(OnDesignActionSelected,
                args => args.UIContext == UIContext.Design);

            // Cut and paste messages are ignored unless the current design action is
            // DefineEquipment, so the same messages sent while another design action is active are
            // not handled here.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(CutEquipmentOrEquipmentLocation,
               (UICommunicationType)QuantumResiUICommunicationType.CutObject,
               args => args.UIContext == UIContext && currentDesignAction == DesignAction.DefineEquipment);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(PasteEquipmentOrEquipmentLocation,
                (UICommunicationType)QuantumResiUICommunicationType.PasteObject,
                args => args.UIContext == UIContext && currentDesignAction == DesignAction.DefineEquipment);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(AddNewEquipmentLocation,
                (UICommunicationType)QuantumResiUICommunicationType.AddNewDevice,
                args => args.UIContext == QuantumResiUIContext.DefineEquipment);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPasteAreaCompleted,
                (UICommunicationType)QuantumResiUICommunicationType.PasteAreaCompleted,
                args => args.UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(AssignSelecteditems,
                (UICommunicationType)QuantumResiUICommunicationType.AssignSelectedItems,
                args => args.UIContext == QuantumResiUIContext.DefineEquipment);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshTargetAssignmentType,
                (UICommunicationType)QuantumResiUICommunicationType.RefreshTargetAssignmentTypeForDevice,
                args => args.UIContext == QuantumResiUIContext.DefineEquipment);
        }

        /// <summary>
        /// Only enclosures that EquipmentLocationsUtility reports as visible on this screen are
        /// changed. The expanded state is stored per UIContext, so other screens keep their own
        /// state. When expanding, AlertUserInCaseThirdPartyXMLIsCorrupt is called once for each
        /// matching enclosure of the MRFWSHC device type. For example, three visible enclosures
        /// with two of that type give two calls.
        /// </summary>
        private void ToggleExpandCollapseState(bool newState)
        {
            var filteredEnclosureModelViewCollection = selectedArea.EnclosureModelViewCollection.Where
                (enclosureModelView => EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(enclosureModelView));
            foreach (var enclosureModelView in filteredEnclosureModelViewCollection)
            {
                enclosureModelView.IsExpanded[UIContext] = newState;
                if (newState && enclosureModelView.EnclosureDeviceInfo != null
                            && enclosureModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.MRFWSHC)
                {
                    AlertUserInCaseThirdPartyXMLIsCorrupt();
                }
            }
        }

        /// <summary>
        /// The command argument is ignored. Unlike collapse-all, expanding leaves the assignment
        /// view open.
        /// </summary>
        private void ToggleExpandAllState(object args)
        {
            ToggleExpandCollapseState(true);
        }

        /// <summary>
        /// Ignores its argument and only publishes an InputPowerSupplyChanged message tagged with
        /// this view model's UIContext. Whatever handles that message does the real work.
        /// </summary>
        private void PlugInPowerSupplyChanged(object args)
        {
            var uiCommunicationEvent = new UICommunicationEventArgs(UIContext,
              (UICommunicationType)QuantumResiUICommunicationType.InputPowerSupplyChanged);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEvent);
        }
        
        /// <summary>
        /// Collapses first and then closes the assignment view, so no assignment panel stays open
        /// for a collapsed enclosure.
        /// </summary>
        private void ToggleCollapseAllState(object args)
        {
            ToggleExpandCollapseState(false);
            CloseAssignmentView();
        }

        private void ToggleLeftExpandCollapseState(object args)
        {
            IsLeftExpanded = !IsLeftExpanded;
        }

        private void ToggleTopExpandCollapseState(object args)
        {
            IsTopExpanded = !IsTopExpanded;
        }

        private void ToggleFullViewExpandCollapseState(object args)
        {
            // Each side is flipped on its own rather than set to one shared value. With left
            // expanded and top collapsed, one call gives left collapsed and top expanded.
            ToggleLeftExpandCollapseState(args);
            ToggleTopExpandCollapseState(args);
        }

        /// <summary>
        /// The command properties are typed as ICommand, so each is cast to
        /// DelegateCommand&lt;object&gt; to reach RaiseCanExecuteChanged, which makes bound
        /// controls query CanExecute again. These three calls do not use the null-conditional
        /// operator.
        /// </summary>
        private void RaiseCanExecuteEventForZoneCommands()
        {
            ((DelegateCommand<object>)UnAssignZoneFromLinkCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)CutZoneCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)PasteZoneOnLinkCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The null-conditional calls allow any of these commands to be unassigned at call time.
        /// OpenWhereProgrammedWindowCommand is refreshed through the
        /// RaiseCanExecuteChanged&lt;object&gt; helper instead of a direct cast.
        /// </summary>
        private void RaiseCanExecuteForEnclosureAssignment()
        {
            ((DelegateCommand<object>)CutEnclosureAssignmentCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand<object>)RemoveLoadCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand<object>)PasteEnclosureAssignmentCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand<object>)UnAssignSensorCommand)?.RaiseCanExecuteChanged();
            RaiseCanExecuteChanged<object>(OpenWhereProgrammedWindowCommand);
        }

        private void RaiseCanExecuteEventForShadeCommands()
        {
            ((DelegateCommand<object>)PasteShadeCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand<object>)CutShadeCommand)?.RaiseCanExecuteChanged();
            ((DelegateCommand<object>)UnAssignShadeCommand)?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Publishes a ProcessorLinkUpdated message tagged with this UIContext and carries no data.
        /// Listeners must read the current state themselves.
        /// </summary>
        private void RaiseProcessorLinkUpdateEvent()
        {
            var uiCommunicationEvent = new UICommunicationEventArgs(UIContext,
             (UICommunicationType)QuantumResiUICommunicationType.ProcessorLinkUpdated);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEvent);
        }

        /// <summary>
        /// Does nothing when no enclosure is selected. Otherwise it flips that enclosure's
        /// ShowAllModules flag, so repeated calls switch between the full and the short module
        /// list.
        /// </summary>
        private void ShowMoreLessModules(object args)
        {
            if (SelectedEnclosureModelView != null)
            {
                SelectedEnclosureModelView.ShowAllModules = !SelectedEnclosureModelView.ShowAllModules;
            }
        }
        #region HVAC Zone Methods

        /// <summary>
        /// The parameter is cast directly to DataGridCellArgs. An edit is passed on only when the
        /// row's DataContext is a switch-leg controller with an associated zone and the cell
        /// reports a column identifier. Every other edit is dropped without notice.
        /// </summary>
        private void HVACZonePropertyModified(object parameter)
        {
            DataGridCellArgs args = (DataGridCellArgs)parameter;
            ModelViews.SwitchLegControllerModelView switchLegControllerModelView = args.DataContext as ModelViews.SwitchLegControllerModelView;
            ZoneModelView zoneModelView = null;
            if (switchLegControllerModelView != null)
            {
                zoneModelView = switchLegControllerModelView.AssociatedZone;
            }

            if (zoneModelView != null && !string.IsNullOrEmpty(args.ColumnIdentifier))
            {
                ModifyPropertyOfHVACZone(args.ColumnIdentifier, args.NewValue, zoneModelView);
            }
        }

        /// <summary>
        /// The column identifier chooses which zone property to set, and unknown columns do
        /// nothing. A PreValidationException from the setters is shown to the user as an error
        /// dialog. Any other exception is not caught here.
        /// </summary>
        private void ModifyPropertyOfHVACZone(string propertyPath, object newValue, ZoneModelView zoneModelView)
        {
            try
            {
                switch (propertyPath)
                {
                    // An empty UID is dropped, so the zone keeps its previous unique ID.
                    case "UID":
                        if (string.IsNullOrEmpty(newValue.ToString()))
                        {
                            return;
                        }
                        zoneModelView.UniqueID = newValue.ToString();
                        break;
                    // FindIfInputNumberStringCorrect returning uint.MaxValue counts as rejection,
                    // and the zone number is then left as it was. For accepted input such as "12",
                    // the string is converted with Convert.ToUInt32 and the zone number becomes
                    // 12.
                    case "ZoneNumber":
                        if (FindIfInputNumberStringCorrect(newValue.ToString()) != uint.MaxValue)
                        {
                            zoneModelView.ZoneNumber = Convert.ToUInt32(newValue.ToString());
                        }
                        break;
                    default: break;
                }
            }
            catch (PreValidationException PreValidationException)
            {
                MessageDialogService.ShowError(PreValidationException.Message);
            }
        }

        #endregion

        /// <summary>
        /// Keeps setUpKitCollection in step with the link collection by adding or removing only the
        /// links whose type is SetupKit. Only the Add and Remove actions change setUpKitCollection,
        /// and links of other types never enter it.
        /// </summary>
        private void LinkModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            var value = eventArgs.Value;
            switch (value.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (LinkModelView linkModelView in value.NewItems)
                    {
                        if (linkModelView.LinkType == LinkType.SetupKit)
                        {
                            setUpKitCollection.Add(linkModelView);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (LinkModelView linkModelView in value.OldItems)
                    {
                        if (linkModelView.LinkType == LinkType.SetupKit)
                        {
                            setUpKitCollection.Remove(linkModelView);
                        }
                    }
                    break;   
            } 
        }

        /// <summary>
        /// When a device is added and nothing is selected yet, the first newly added item becomes
        /// the selected enclosure device. An existing selection is kept, and all other collection
        /// actions are ignored.
        /// </summary>
        private void DeviceModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            var value = eventArgs.Value;
            switch (value.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (SelectedEnclosureDeviceModelView == null)
                        {
                            SelectedEnclosureDeviceModelView = (EnclosureDeviceModelView)value.NewItems[0];
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Passes the message payload on when it is an EnclosureModelView and passes null for any
        /// other payload, leaving CutEquipmentLocation to decide what a null target means.
        /// </summary>
        private void CutEquipmentOrEquipmentLocation(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is EnclosureModelView enclosureModelView)
            {
                CutEquipmentLocation(enclosureModelView);
            }
            else
            {
                CutEquipmentLocation(null);
            }
        }

        /// <summary>
        /// Uses the same payload rule as cutting: an EnclosureModelView payload is passed as the
        /// paste target, and anything else becomes null.
        /// </summary>
        private void PasteEquipmentOrEquipmentLocation(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is EnclosureModelView enclosureModelView)
            {
                PasteEquipmentLocation(enclosureModelView);
            }
            else
            {
                PasteEquipmentLocation(null);
            }
        }      

        /// <summary>
        /// The options start at None. Delete is set when an enclosure is selected, and Paste is
        /// OR-ed in when the paste command can run with a null argument. For example, a selected
        /// enclosure with pasteable content gives Delete | Paste, and no selection with pasteable
        /// content gives Paste alone.
        /// </summary>
        protected override EditOption GetEditOptions()
        {
            var editActions = EditOption.None;
            if (SelectedEnclosureModelView != null)
                editActions = EditOption.Delete;

            if (PasteEquipmentLocationCommand.CanExecute(null))
                editActions |= EditOption.Paste;

            return editActions;
        }

        /// <summary>
        /// Handlers are removed through the backing fields, so they are detached from the objects
        /// that were last selected. The theme events are unhooked so the theme manager no longer
        /// calls into this view model after disposal. base.OnDispose runs last, after this class
        /// has done its own cleanup.
        /// </summary>
        protected override void OnDispose()
        {
            if (selectedEnclosureModelView != null)
                selectedEnclosureModelView.PropertyChanging -= SelectedEnclosureModelView_OnPropertyChanging;

            if (selectedEnclosureDeviceModelView != null)
                selectedEnclosureDeviceModelView.PropertiesModelView.SelectedModelChangingEvent -= SelectedModelChangingEventHander;

            ThemeManager.SelectedThemeChanged -= OnSelectedThemeChanged;
            ThemeManager.SelectedThemeChanging -= OnSelectedThemeChanging;

            base.OnDispose();
        }

        #region Common Commands

        /// <summary>
        /// The setters are private, so only this class assigns these commands. GetEditOptions calls
        /// CanExecute on PasteEquipmentLocationCommand, and the RaiseCanExecute helpers cast some
        /// of these properties to DelegateCommand&lt;object&gt;.
        /// </summary>
        public ICommand PlugInPowerSupplyChangedCommand { get; private set; }
        public ICommand ExpandCollapseCommand { get; private set; }
        public ICommand ExpandAllCommand { get; private set; }
        public ICommand CollapseAllCommand { get; private set; }
        public ICommand TopExpandCollapseCommand { get; private set; }
        public ICommand FullViewExpandCollapseCommand { get; private set; }


        public ICommand EditEquipmentLocationCommand { get; private set; }
        public ICommand DeleteEquipmentLocationCommand { get; private set; }
        public ICommand ViewEquipmentLocationPropertyCommand { get; private set; }
        public ICommand OpenAdvancedSettingsViewCommand { get; private set; }
        public ICommand ViewEquipmentLocationEditColorTableCommand { get; private set; }
        public ICommand UpdateEquipmentLocationCommand { get; private set; }
        public ICommand PasteEquipmentLocationCommand { get; private set; }
        public ICommand CutEquipmentLocationCommand { get; private set; }
        public ICommand AssignMoveLoadsCommand { get; private set; }
        public ICommand SelectTabItemCommand { get; private set; }

        public ICommand SelectEnclosureCommand { get; private set; }
        public ICommand SelectedEnclosureChangedCommand { get; private set; }

        public ICommand AddLoadCommand { get; private set; }
        public ICommand AddWiredDimmerCommand { get; private set; }

        public ICommand RemoveQEDShadeCommand { get; private set; }

        public ICommand UpdateSelectedDeviceAssignmentCommand { get; private set; }
        public ICommand RemoveWiredDimmerCommand { get; private set; }

        public ICommand CutDeviceAssignmentCommand { get; private set; }
        public ICommand PasteDeviceAssignmentCommand { get; private set; }
        public ICommand RemoveLoadCommand { get; private set; }

        public ICommand CutLoadCommand { get; private set; }
        public ICommand PasteLoadCommand { get; private set; }

        public ICommand CutMonitoredAreaCommand { get; private set; }
        public ICommand PasteMonitoredAreaCommand { get; private set; }
        public ICommand UpdateDMXChannelSwitchLegControllerCommand { get; private set; }
        public ICommand UpdateSwitchLegControllerCommand { get; private set; }
        public ICommand CutEnclosureAssignmentCommand { get; private set; }

        public ICommand PasteEnclosureAssignmentCommand { get; private set; }
        public ICommand UpdateSelectedAssignmentsCommand { get; private set; }

        public ICommand UpdateSelectedRowCommand { get; private set; }

        public ICommand UpdateCutPasteTempSensorCommand { get; private set; }

        public ICommand SelectedMonitoredAreaToBeRemovedCommand { get; private set; }

        public ICommand UpdatedSelectedMonitoredAreaCommand { get; private set; }

        public ICommand UpdateCutPasteSeeTempKeypadCommand { get; private set; }

        public ICommand AssignSensorCommand { get; private set; }

        public ICommand AssignZoneToLinkCommand { get; private set; }
        public ICommand UnAssignZoneFromLinkCommand { get; private set; }
        public ICommand UnassignEnclosureFromPoECommand { get; private set; }

        #endregion Common Commands
    }
}
