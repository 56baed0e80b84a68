using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using ViewModelBase = Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase;
using WpfCore = Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Holds the selected area and zone for the grid, exposes lookup lists and capability flags for
    /// the bindings, and runs every per-cell edit against SelectedZoneModelView.
    /// </summary>
    public class ZonesViewModel : LoadsViewModelBase
    {
        /// <summary>
        /// Starts as true and is then copied from the selected area each time an area selection
        /// event arrives.
        /// </summary>
        private bool isLeaf = true;
        /// <summary>
        /// Dropdown lists built on first read with the UI language current at that moment, then
        /// reused for the life of the view model.
        /// </summary>
        private Dictionary<int, string> nightlightDimmedValues;
        private Dictionary<int, string> nightlightSwitchedValues;
        private Dictionary<int, string> emergencyValues;
        private AreaModelView selectedAreaModelView;
        private ZoneModelView selectedZoneModelView;
        /// <summary>
        /// Cached on first read so the enum is scanned only once.
        /// </summary>
        private List<RaiseLowerConfiguration> raiseLowerConfigurations;
        /// <summary>
        /// Upper bound on switch legs per zone. EditTotalFixtureQty checks a typed quantity against
        /// it, and HandleExistingZoneNumber checks the combined leg count of two zones being merged
        /// against it.
        /// </summary>
        public const int MaximumNumberOfSwitchLegAllowedInAZone = 99;
        /// <summary>
        /// True only while one grid edit is being applied to a zone that IsValidZone just created
        /// for an empty row. The Edit methods use it to skip confirmations and to delete that zone
        /// again when the input is rejected. AssignModifiedZoneProperty clears it once the edit
        /// finishes.
        /// </summary>
        bool isNewZoneCreatedThroughEmptyRow = false;
        /// <summary>
        /// Built lazily by CustomizeColumnDefineZonesPreferences and keyed by the preference id
        /// cast to PreferenceInfoType.
        /// </summary>
        Dictionary<PreferenceInfoType, GlobalPreferenceModelView> customizeColumnDefineZonesPreferences;

        public ZonesViewModel()
        {
        }

        /// <summary>
        /// The base commands are configured first, then this view's commands. Duplicate and
        /// add-child-loads share one CanExecute predicate, so they are always enabled or disabled
        /// together, and RefreshCanExecuteForCommandsOnSelectionChange re-raises both.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ZonePropertyModifiedCommand = new DelegateCommand<object>(ZonePropertyModified);
            EditFixturePopUpLinkCommand = new DelegateCommand<object>(EditFixturePopUp);

            ToggleLoadViewsCommand = new DelegateCommand<object>(ToggleLoadViews);
            InterfaceUpdatedCommand = new DelegateCommand<object>(InterfaceUpdated);
            DuplicateZoneCommand = new DelegateCommand<object>(DuplicateZones, CanExecuteCopyDuplicateZone);
            AddChildLoadsCommand = new DelegateCommand<object>(AddChildLoads, CanExecuteCopyDuplicateZone);
        }

        /// <summary>
        /// Combines one flag per available action. For example, with a zone selected and only paste
        /// allowed, the result is Cut | Paste. Each flag comes from the current CanExecute of the
        /// matching command, so the result reflects the command state at call time.
        /// </summary>
        protected override EditOption GetEditOptions()
        {
            EditOption editOption = EditOption.None;
            if (SelectedZoneModelView != null) { editOption |= EditOption.Cut; }
            if (PasteZoneCommand.CanExecute(null)) { editOption |= EditOption.Paste; }
            if (DuplicateZoneCommand.CanExecute(null)) { editOption |= EditOption.Duplicate; }
            if (CopyZoneCommand.CanExecute(null)) { editOption |= EditOption.Copy; }
            return editOption;
        }

        /// <summary>
        /// For Radio Ra3 Style option dropdown list will contain 100%, 25% and Off
        /// </summary>        
        public Dictionary<int, string> NightlightDimmedValues
        {
            get
            {
                // The key is the level stored on the zone and the value is the localized label.
                // The key -1 stands for Off, so it cannot be mistaken for a real percentage such
                // as 25 or 100.
                if (nightlightDimmedValues == null)
                {
                    nightlightDimmedValues = new Dictionary<int, string>();
                    nightlightDimmedValues.Add(100, languageManager.GetString(I18NStringKey.WidgetNightlight100, null));
                    nightlightDimmedValues.Add(25, languageManager.GetString(I18NStringKey.WidgetNightlight25, null));
                    nightlightDimmedValues.Add(-1, languageManager.GetString(I18NStringKey.ButtonOff, null));
                }
                return nightlightDimmedValues;
            }
        }

        public Dictionary<int, string> NightlightSwitchedValues
        {
            get
            {
                // Same pattern as the dimmed list, but a switched nightlight offers only On,
                // stored as 100, or Off, stored as -1.
                if (nightlightSwitchedValues == null)
                {
                    nightlightSwitchedValues = new Dictionary<int, string>();
                    nightlightSwitchedValues.Add(100, languageManager.GetString(I18NStringKey.SwitchLegNightlightOn, null));
                    nightlightSwitchedValues.Add(-1, languageManager.GetString(I18NStringKey.ButtonOff, null));
                }
                return nightlightSwitchedValues;
            }
        }
        /// <summary>
        /// GEN - 13959 - For Radio Ra3 Style option dropdown list will contain 100%, 75% and Off
        /// </summary>        
        public Dictionary<int, string> EmergencyValues
        {
            get
            {
                // Emergency offers 100 and 75 plus Off as -1, using the same sentinel as the
                // nightlight lists.
                if (emergencyValues == null)
                {
                    emergencyValues = new Dictionary<int, string>();
                    emergencyValues.Add(100, ViewModelBase.languageManager.GetString(I18NStringKey.WidgetNightlight100, null));
                    emergencyValues.Add(75, ViewModelBase.languageManager.GetString(I18NStringKey.WidgetNightlight75, null));
                    emergencyValues.Add(-1, ViewModelBase.languageManager.GetString(I18NStringKey.ButtonOff, null));
                }
                return emergencyValues;
            }
        }
        /// <summary>
        /// Added for CQFR-35580 By Default IsCustomizeColumnGroupingSupported should be False and it is used to disable "Add more" with respect to Home Screen.
        /// It should be made 'true' for TCZonePanel Device or Load Page and Device must be ra3.
        /// </summary>
        public virtual bool IsCustomizeColumnGroupingSupported
        {
            // The base answer is false, so the grouping option stays disabled unless a derived
            // view model overrides this.
            get { return false; }
        }

        /// <summary>
        /// Property Change notification on SelectedArea ensures the visibility and
        /// read-only properties of Areas is reevaluated.
        /// </summary>
        public override AreaModelView SelectedAreaModelView
        {
            get { return selectedAreaModelView; }
            // The setter is protected. Events fire only when a different area is set, and the
            // paste command is re-evaluated because whether a zone can be pasted depends on the
            // target area.
            protected set
            {
                if (selectedAreaModelView != value)
                {
                    selectedAreaModelView = value;
                    RaisePropertyChangedEvent("SelectedAreaModelView");
                    RaiseCanExecuteChanged<object>(PasteZoneCommand);
                }
            }
        }

        public override ZoneModelView SelectedZoneModelView
        {
            get
            {
                return selectedZoneModelView;
            }
            set
            {
                // The reference check skips redundant refreshes when the grid re-selects the same
                // row. The command refresh runs before the property change notification.
                if (selectedZoneModelView != value)
                {
                    selectedZoneModelView = value;

                    //To reflect status of Edit menu items
                    RefreshCanExecuteForCommandsOnSelectionChange();

                    RaisePropertyChangedEvent("SelectedZoneModelView");
                }
            }
        }

        public List<RaiseLowerConfiguration> RaiseLowerConfigurations
        {
            get
            {
                // Lists every enum value except UnknownEnumValue, in the order Enum.GetValues
                // returns them (sorted by underlying value).
                if (raiseLowerConfigurations == null)
                {
                    raiseLowerConfigurations = new List<RaiseLowerConfiguration>();
                    foreach (var rlConfig in Enum.GetValues(typeof(RaiseLowerConfiguration)))
                    {
                        if ((RaiseLowerConfiguration)rlConfig != RaiseLowerConfiguration.UnknownEnumValue)
                            raiseLowerConfigurations.Add((RaiseLowerConfiguration)rlConfig);
                    }
                }
                return raiseLowerConfigurations;
            }
        }

        public IList<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString
        {
            // Not cached: every read asks the application view model again.
            get { return ApplicationViewModel.Instance.GetLoadTypesWithDisplayString(); }
        }

        public bool IsLeaf
        {
            get
            {
                return isLeaf;
            }
            set
            {
                if (isLeaf != value)
                {
                    isLeaf = value;
                    RaisePropertyChangedEvent("IsLeaf");
                }
            }
        }

        public virtual bool IsAssignedToSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Read-only when the load type is unknown, or when the fixture on the first assigned
        /// switch leg is not a smart load and the zone has more than one assigned leg. For example,
        /// two legs carrying a non-smart fixture give true, and one such leg gives false. Expects a
        /// selected zone, and when its load type is known, at least one assigned switch leg.
        /// </summary>
        public bool IsTotalFixtureQtyReadOnly
        {
            get
            {
                bool isReadOnly = false;
                if (selectedZoneModelView.LoadType == LoadType.UnknownEnumValue)
                    isReadOnly = true;
                else
                    if (!selectedZoneModelView.GetAssignedSwitchLegModelViews().First().FixtureAssignmentModelView.AssignedFixtureModelView.IsSmartLoadFixture &&
                        selectedZoneModelView.GetAssignedSwitchLegModelViews().Count() > 1)
                        isReadOnly = true;
                return isReadOnly;

            }
        }
        /// <summary>
        /// While Single load controller is supported in RA3 Cclient, DefineZones Main panel and Load Customize pnel does not have DriverTypeColumn.
        /// Hence the IsColumnVisible property to ensure that DriverTypeColumn will be visible while having a single load controller
        /// </summary>
        public bool IsColumnVisible
        {
            get
            {
                // True for exactly two product types and false for all others.
                return GulliverConfiguration.Instance.ProductType == ProductType.Ra3Client || GulliverConfiguration.Instance.ProductType == ProductType.QuantumClient ? true : false;
            }
        }
        //US 30716, 30849, 30850 - Needed to access multiple properties in binding in xaml
        public ProjectModelView ProjectModelView { get { return ProjectModelView.GetInstance; } }
        /// <summary>
        /// These virtual capability flags feed column visibility and editability in the bindings.
        /// The defaults here apply unless a derived view model overrides them.
        /// </summary>
        public virtual bool IsVoltageSupported
        {
            get { return false; }
        }

        public virtual bool IsFeedTypeCustomizable
        {
            get { return false; }
        }
        public virtual bool IsRaiseLowerConfigurationCustomizable
        {
            get { return true; }
        }
        public virtual bool IsHighEndSupported
        {
            get { return true; }
        }
        public virtual bool IsLowEndSupported
        {
            get { return true; }
        }
        public virtual bool IsManualOverrideSupported
        {
            get { return true; }
        }
        public virtual bool IsElectronicBypassSupported
        {
            get { return true; }
        }
        public virtual bool IsChicagoSettingSupported
        {
            get { return false; }
        }
        public virtual bool IsInterfaceSupported
        {
            get { return false; }
        }
        public virtual bool IsInterfaceQuantitySupported
        {
            get { return false; }
        }
        /// <summary>
        /// New property added for SideRail as string gets converted to 255 value when displayed as Integer 
        /// clearing this property in cases of validation failures and preventing this value
        /// </summary>
        public string EmergencyLevel
        {
            // Null is returned when the zone has no emergency level, so the cell shows empty
            // instead of a number.
            get
            {
                if (SelectedZoneModelView.EmergencyLevel != null)
                    return SelectedZoneModelView.EmergencyLevel.ToString();
                else
                    return null;
            }
            set
            {
                // If parsing fails this stays 0. If parsing succeeds it holds the typed value,
                // which the catch block reads when the rule check rejects that value.
                int emergencyLevel = 0;
                try
                {
                    if (Int32.TryParse(value, out emergencyLevel))
                    {
                        // The change event is published only after the zone accepted the value; a
                        // rule rejection throws before it is reached.
                        SelectedZoneModelView.EmergencyLevel = emergencyLevel;
                        this.PublishEmergencyChangeEvent();
                    }
                    else
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect, I18NManager.CurrentUICulture));

                        // Raised asynchronously at Render priority so the binding re-reads the
                        // zone's unchanged level after the current edit cycle, replacing the
                        // rejected text in the cell.
                        RaisePropertyChangedEventAsync("EmergencyLevel", DispatcherPriority.Render);
                    }
                }
                catch (PreValidationException ex)
                {
                    // A rejected value other than -1 is passed on as a level the user chose, so
                    // for example "75" gives true and 75. A rejected Off (-1) gives false and -1.
                    int localEmergencyLevel = -1;
                    bool isEmergencyLevelFromUserPreferences = false;
                    if (emergencyLevel != -1)
                    {
                        isEmergencyLevelFromUserPreferences = true;
                        localEmergencyLevel = emergencyLevel;
                    }
                    ApplicationViewModel.Instance.HandleEmergencyModeTypeAssignmentFailure(SelectedZoneModelView, ex.BusinessRulesErrorCodeEnum, ex.Message, isEmergencyLevelFromUserPreferences, localEmergencyLevel);
                }
            }
        }

        public string NightlightLevel
        {
            get
            {
                // Same null-to-empty display rule as EmergencyLevel.
                if (SelectedZoneModelView.NightlightLevel != null)
                    return SelectedZoneModelView.NightlightLevel.ToString();
                else
                    return null;
            }
            set
            {
                try
                {
                    int NightlightLevel;
                    if (Int32.TryParse(value, out NightlightLevel))
                    {
                        // Unlike EmergencyLevel, no change event is published after a nightlight
                        // level is set.
                        SelectedZoneModelView.NightlightLevel = NightlightLevel;
                    }
                    else
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect, I18NManager.CurrentUICulture));

                        // Same deferred refresh as in EmergencyLevel, so the invalid text is
                        // dropped from the cell.
                        RaisePropertyChangedEventAsync("NightlightLevel", DispatcherPriority.Render);
                    }
                }
                catch (PreValidationException ex)
                {
                    // Rule rejections are only reported; the zone keeps its previous nightlight
                    // level.
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        protected virtual void OnSelectedAreaChanged(UIEventArgs args)
        {
            // The subscription filter admits only Design-context events whose data is an
            // AreaModelView, so on this path the cast yields an area.
            SelectedAreaModelView = ((UIEventArgs<object>)args).Data as AreaModelView;
            IsLeaf = selectedAreaModelView.IsLeaf;
        }

        public ICommand ZonePropertyModifiedCommand { get; private set; }
        public ICommand EditFixturePopUpLinkCommand { get; private set; }
        public ICommand ToggleLoadViewsCommand { get; private set; }
        public ICommand InterfaceUpdatedCommand { get; private set; }
        public ICommand DuplicateZoneCommand { get; private set; }
        public ICommand AddChildLoadsCommand { get; private set; }

        protected override void ConfigureEventSubscriptions()
        {
            // Area selection is accepted only from the Design context. The remaining subscriptions
            // accept only events tagged with this view model's own UIContext, so clipboard actions
            // in other views do not touch this one.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectedAreaChanged,
                p => ((UIEventArgs<object>)p).UIContext == UIContext.Design
                    && ((UIEventArgs<object>)p).Data is AreaModelView);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear, UICommunicationType.ClearClipboard, args => ((UIEventArgs<object>)args).UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnLoadBoostPercentageUpdated, (UICommunicationType)QuantumResiUICommunicationType.LoadBoostPercentageUpdated, args => ((UIEventArgs<object>)args).UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCutZone, (UICommunicationType)QuantumResiUICommunicationType.CutObject, args => ((UIEventArgs<object>)args).UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPasteZone, (UICommunicationType)QuantumResiUICommunicationType.PasteObject, args => ((UIEventArgs<object>)args).UIContext == UIContext);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCopyZone, (UICommunicationType)QuantumResiUICommunicationType.CopyObject, args => ((UIEventArgs<object>)args).UIContext == UIContext);
        }

        /// <summary>
        /// This method works as a lazy loading. For consistency reason, it should follow the code pattern as InstalledFixturesPreferences property.
        /// </summary>
        public virtual Dictionary<PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnDefineZonesPreferences
        {
            get
            {
                // The dictionary is filled once from the preference group. A second preference
                // with the same id would make Dictionary.Add throw.
                if (customizeColumnDefineZonesPreferences == null)
                {
                    customizeColumnDefineZonesPreferences = new Dictionary<PreferenceInfoType, GlobalPreferenceModelView>();
                    PreferenceGroup preferenceGroup = PreferenceGroup.Fetch(PreferenceEnumerations.PreferenceGroupType.CustomizeColumnDefineZones.Code);

                    foreach (GlobalPreference globalPreference in preferenceGroup.ChildGlobalPreference)
                    {
                        GlobalPreferenceModelView preference = ModelViewCache.GetModelView<GlobalPreferenceModelView>(globalPreference);
                        // The preference id is cast to int and then to PreferenceInfoType, so the
                        // key is the enum member with the same numeric value.
                        customizeColumnDefineZonesPreferences.Add((PreferenceInfoType)(int)preference.Id, preference);
                    }
                }

                return customizeColumnDefineZonesPreferences;
            }
        }

        private void EditFixturePopUp(object parameter)
        {
            // The fixture schedule dialog is modal, so this method returns only after the dialog
            // closes.
            DialogHandle dialogHandle = PrepareDialog("FixtureSchedule");

            ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.FixtureWindowTitle, null));
        }

        public void ToggleLoadViews(object parameter)
        {
            // Publishes the ToggleLoadViews communication event; switching views is left to
            // whoever subscribes to it.
            UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ToggleLoadViews, false);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        private void OnClipboardClear(object parameter)
        {
            // When the clipboard is cleared elsewhere, paste is re-evaluated so its menu item and
            // button disable.
            if (PasteZoneCommand != null)
            {
                ((DelegateCommand<object>)PasteZoneCommand).RaiseCanExecuteChanged();
            }
        }

        private void OnLoadBoostPercentageUpdated(object parameter)
        {
            // A changed boost percentage alters computed wattage, so every zone in the first
            // domain collection re-announces TotalWattage and recomputes its load interface.
            var allZoneModelViews = ProjectModelView.DomainModelViewCollection[0].AllZoneModelViewCollection;
            foreach (ZoneModelView zoneModelView in allZoneModelViews)
            {
                zoneModelView.OnPropertyChanged("TotalWattage");
                zoneModelView.UpdateLoadInterface();
            }
        }

        private void ZonePropertyModified(object parameter)
        {
            // DataContext is null when the user types into the empty new row.
            // AssignModifiedZoneProperty then creates the zone, and edits without a column
            // identifier are ignored.
            DataGridCellArgs args = (DataGridCellArgs)parameter;
            ZoneModelView zoneModelView = args.DataContext as ZoneModelView;

            if (!string.IsNullOrEmpty(args.ColumnIdentifier))
            {
                AssignModifiedZoneProperty(args.ColumnIdentifier, args.NewValue, zoneModelView);
            }
        }

        private void InterfaceUpdated(object parameters)
        {
            // Accepts only a list of exactly two items: the new interface value first, then the
            // zone. Any other shape is ignored.
            if (parameters != null && parameters is List<object>)
            {
                List<object> updateParams = parameters as List<object>;
                if (updateParams.Count == 2)
                {
                    DataGridCellArgs args = new DataGridCellArgs();
                    // The list is turned into the same cell arguments the grid sends, so interface
                    // edits take the regular "Interface" branch of AssignModifiedZoneProperty.
                    args.ColumnIdentifier = "Interface";
                    args.DataContext = updateParams[1] as ZoneModelView;
                    args.NewValue = updateParams[0];

                    ZonePropertyModified(args);
                }
            }
        }

        private void DuplicateZones(object parameter)
        {
            if (parameter != null && parameter is ZoneModelView)
            {
                // Order matters. The dialog is prepared and the zone copied to the clipboard
                // first. The QuickEntry event, with the duplicate action and the zone paste
                // type, is published before the modal call, because ShowViewAsModalDialog blocks
                // until the dialog closes.
                DialogHandle dialogHandle = PrepareDialog("QuickEntryView");
                CopyZone(parameter);

                UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.QuickEntry,
                    new object[] { QuickActionType.DuplicateLoad, PasteTypes.Zone });

                EventMessenger.PublishUICommunicationEvent(args);
                ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.StringQuickEntryTitle, null));
                // After the dialog closes, both the clipboard and its cache are emptied, so the
                // copied zone is not left available for a later paste.
                Singleton<WpfCore.Clipboard>.Instance.ClearClipboard();
                ClipboardContext.Instance.Cache.Clear();
            }
        }
        private void AddChildLoads(object parameter)
        {
            if (parameter != null && parameter is ZoneModelView)
            {
                // Same copy, show modally, then clear sequence as DuplicateZones, but no
                // QuickEntry event is published first.
                DialogHandle dialogHandle = PrepareDialog("AddChildLoadsView");
                CopyZone(parameter);

                ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.AddChildLoadsCaption, CultureInfo.CurrentCulture));
                Singleton<WpfCore.Clipboard>.Instance.ClearClipboard();
                ClipboardContext.Instance.Cache.Clear();
            }
        }

        /// <summary>
        /// This method validates whether there is a selected row to open the Where programmed window.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>FALSE: If there is no row selected; TRUE: Otherwise</returns>
        protected override bool CanOpenWhereProgrammedWindow(object parameter)
        {
            // Anything other than a selected zone in the grid disables the Where Programmed
            // button.
            return SelectedZoneModelView != null;
        }

        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            //If the Where Programmed button is retrieving its data from the Details
            //Panel, the data context of this command is the project model view and
            //the only way to retrieve the selected zone module view is by accessing
            //this view model's property.
            base.OpenWhereProgrammedWindow(SelectedZoneModelView);
        }

        /// <summary>
        /// Called whenever the selected zone changes. It re-raises CanExecuteChanged for every
        /// command that depends on a selection, then executes ChangeEditOptionsCommand so the edit
        /// menu picks up the new state.
        /// </summary>
        protected virtual void RefreshCanExecuteForCommandsOnSelectionChange()
        {
            //Re-evaluate the state of commands whose CanExecute event is influenced by whether an item is selected
            RaiseCanExecuteChanged<object>(CutZoneCommand);
            RaiseCanExecuteChanged<object>(DuplicateZoneCommand);
            RaiseCanExecuteChanged<object>(DeleteZoneCommand);
            RaiseCanExecuteChanged<object>(CopyZoneCommand);
            RaiseCanExecuteChanged<object>(AddChildLoadsCommand);
            if (ChangeEditOptionsCommand != null)
                ((DelegateCommand<object>)ChangeEditOptionsCommand).Execute(null);
        }

        /// <summary>
        /// Central handler for one cell edit. IsValidZone can replace the zone through ref with a
        /// newly created one, or return false to drop the edit. The zone is then made the
        /// selection, because every Edit method works on SelectedZoneModelView rather than on a
        /// parameter. Any exception that escapes an Edit method is shown as an error dialog.
        /// </summary>
        internal void AssignModifiedZoneProperty(string propertyPath, object newValue, ZoneModelView zoneModelView)
        {
            if (!IsValidZone(ref zoneModelView, propertyPath, newValue))
            {
                return;
            }

            SelectedZoneModelView = zoneModelView;
            try
            {
                switch (propertyPath)
                {
                    case "Zone#":
                        EditZoneNumber(newValue);
                        break;

                    case "ZoneName":
                        EditZoneName(newValue);
                        break;

                    case "FixtureType":
                        EditFixture(newValue);
                        break;

                    case "LoadType":
                        EditLoadType(newValue);
                        break;

                    case "FixtureWattage":
                        EditFixtureWattage(newValue);
                        break;

                    case "TotalFixtureQty":
                        // The quantity cell is handed on as text, and EditTotalFixtureQty does its
                        // own parsing.
                        EditTotalFixtureQty(newValue.ToString());
                        break;

                    case "HighEnd":
                        EditHighEnd(newValue);
                        break;

                    case "LowEnd":
                        EditLowEnd(newValue);
                        break;

                    case "ChicagoSetting":
                        EditAbsoluteMinimumLevel(newValue);
                        break;

                    case "Voltage":
                        EditVoltageType(newValue);
                        break;

                    case "Interface":
                        try
                        {
                            // The first switch leg's controller output is the one whose load
                            // interface is replaced.
                            SwitchLegControllerModelView switchlegController = zoneModelView.FirstSwitchLegModelView.SwitchLegControllerAssignedTo;

                            // A string value clears the interface: no model info is passed and the
                            // chain count is 0.
                            if (newValue is string)
                            {
                                ControlStationDeviceModelView deviceModelView = switchlegController.DeviceModelView as ControlStationDeviceModelView;
                                deviceModelView.UpdateLoadInterfaceForDevice((uint)switchlegController.OutputNumber, switchlegController.DeviceModelView.GetDeviceForLoadInterfaceSolution(null), null, 0);
                            }
                            else if (newValue is ModelInfo)
                            {
                                // A chain count of 1 is used when the output has no power booster,
                                // otherwise the booster's own chain count. For example, a booster
                                // chained three deep passes 3.
                                int chainCount = (switchlegController.PowerBoosterModelInfo == null) ? 1 : switchlegController.PowerBoosterChainCount;
                                ControlStationDeviceModelView deviceModelView = switchlegController.DeviceModelView as ControlStationDeviceModelView;
                                deviceModelView.UpdateLoadInterfaceForDevice((uint)switchlegController.OutputNumber, switchlegController.DeviceModelView.GetDeviceForLoadInterfaceSolution(newValue as ModelInfo), newValue as ModelInfo, chainCount);
                            }
                            break;
                        }
                        catch (PreValidationException exception)
                        {
                            MessageDialogService.ShowError(exception.Message);
                            break;
                        }

                    case "ManualOverrideLevel":
                        EditManualOverrideLevel(newValue);
                        break;

                    case "ElectronicBypassLevel":
                        EditElectronicBypassLevel(newValue);
                        break;
                    case "JogTime":
                        EditJogTime(newValue);
                        break;
                    case "TimeToOff":
                        EditTimeToOff(newValue);
                        break;
                    case "Interlock":
                        EditInterlock(newValue);
                        break;
                    case "JogToLatchTime":
                        EditJogToLatchTime(newValue);
                        break;
                    case "PhaseControl":
                        EditPhaseControl(newValue);
                        break;
                    case "VoltageCompensation":
                        EditVoltageComp(newValue);
                        break;
                    case "ZoneDescription":
                        EditZoneDescription(newValue);
                        break;
                    default:
                        break;
                }
                // Runs after the edited value has been applied, and only when this edit created
                // the zone and a zone is still selected.
                if (isNewZoneCreatedThroughEmptyRow && SelectedZoneModelView != null)
                {
                    SelectedZoneModelView.InitializeZoneWithUserPreferences();
                }
                isNewZoneCreatedThroughEmptyRow = false;
            }
            catch (Exception ex)
            {
                isNewZoneCreatedThroughEmptyRow = false;
                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// An existing zone is always valid. A null zone means the edit came from the empty row.
        /// For the listed columns a new zone is added to the selected area with one switch leg and
        /// the flag is set. Any other column, such as Interface or JogTime, returns false, so that
        /// edit is dropped.
        /// </summary>
        private bool IsValidZone(ref ZoneModelView zoneModelView, string propertyPath, object newValue)
        {
            bool isValid = false;
            try
            {
                if (zoneModelView == null)
                {
                    switch (propertyPath)
                    {
                        case "ZoneName":
                        case "Zone#":
                        case "FixtureWattage":
                        case "Voltage":
                        case "HighEnd":
                        case "TotalFixtureQty":
                        case "ZoneDescription":
                        case "LowEnd":
                        case "ManualOverrideLevel":
                        case "ElectronicBypassLevel":

                            // Value and number columns carry no load type, so the new leg takes
                            // the last-used load type.
                            zoneModelView = SelectedAreaModelView.AddNewZoneModelView();
                            AddNewSwitchLegWithLastUsedLoadTypeAddAssignToZone(zoneModelView);
                            isNewZoneCreatedThroughEmptyRow = true;
                            isValid = true;
                            break;

                        case "LoadType":
                            zoneModelView = SelectedAreaModelView.AddNewZoneModelView();
                            // The LoadType column delivers the combo item as a string/LoadType
                            // pair, and its load type seeds the new leg.
                            zoneModelView.AddNewSwitchLegAndAssign(((KeyValuePair<string, LoadType>)newValue).Value);
                            isNewZoneCreatedThroughEmptyRow = true;
                            isValid = true;
                            break;

                        case "FixtureType":
                            zoneModelView = SelectedAreaModelView.AddNewZoneModelView();
                            FixtureModelView fixtureModelView = newValue as FixtureModelView;

                            // A typed fixture name is a string, not a FixtureModelView, so it
                            // falls back to the last-used load type like the value columns.
                            if (fixtureModelView != null)
                                zoneModelView.AddNewSwitchLegAndAssign(fixtureModelView.LoadType);
                            else
                                AddNewSwitchLegWithLastUsedLoadTypeAddAssignToZone(zoneModelView);
                            isNewZoneCreatedThroughEmptyRow = true;
                            isValid = true;
                            break;
                    }
                }
                else
                {
                    isValid = true;
                }
            }
            catch (PreValidationException ex)
            {
                // For this one rule code the zone created above is removed again before the error
                // is shown. zoneModelView already holds that zone because it was assigned through
                // ref.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.QuantumMakeOutputLevelsConsistentWithEachOthers)
                {
                    zoneModelView.Delete();
                }
                MessageDialogService.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }

            return isValid;
        }
        private void EditZoneNumber(object newValue)
        {
            try
            {
                // Unparsable text comes back as uint.MaxValue, so that exact number is treated the
                // same as invalid input.
                uint localZoneNumber = FindIfInputNumberStringCorrect(newValue.ToString());

                if (localZoneNumber != UInt32.MaxValue)
                {
                    ZoneModelView zone = SelectedAreaModelView.GetZoneByZoneNumber(localZoneNumber);
                    // The number can be taken when no zone has it or when the zone holding it is a
                    // shade zone. For example, typing 3 while zone 3 is a shade zone assigns 3
                    // directly.
                    if (zone == null || zone.ControlType.IsShadeControlType())
                    {
                        SelectedZoneModelView.ZoneNumber = localZoneNumber;
                    }
                    else if (isNewZoneCreatedThroughEmptyRow)
                    {
                        // On a brand-new row a clash is not offered as a merge. The assignment is
                        // attempted, and if the model refuses it the new zone is deleted again.
                        try
                        {
                            SelectedZoneModelView.ZoneNumber = localZoneNumber;
                        }
                        catch (Exception exception)
                        {
                            DeleteZoneWithoutConfirmation(SelectedZoneModelView);
                            MessageDialogService.ShowError(exception.Message);
                        }
                    }
                    else
                    {
                        // An existing zone renumbered onto another zone's number offers to move
                        // its legs there. Typing a zone's own number also lands here, and
                        // HandleExistingZoneNumber then does nothing.
                        HandleExistingZoneNumber(zone);
                    }
                }
                else
                {
                    // On a new row, invalid text also removes the zone that was created for it.
                    if (isNewZoneCreatedThroughEmptyRow)
                        DeleteZoneWithoutConfirmation(SelectedZoneModelView);
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect));
                }

            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }
        private void EditFixture(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            // A FixtureModelView parameter is a chosen fixture, while a string leaves newFixture
            // null and so clears the assignment. Both load types are captured before any change so
            // UpdateEmergencyAndNightlight can compare old with new afterwards.
            FixtureModelView newFixture = null;
            LoadType newLoadType = LoadType.UnknownEnumValue;
            LoadType assignedFixtureLoadType = LoadType.UnknownEnumValue;
            if (selectedZoneModelView.AssignedFixtureModelView != null)
            {
                assignedFixtureLoadType = selectedZoneModelView.AssignedFixtureModelView.LoadType;
            }
            if (parameter is FixtureModelView)
            {
                newFixture = parameter as FixtureModelView;
                if (newFixture != null)
                {
                    newLoadType = newFixture.LoadType;
                }
            }
            try
            {
                // Existing zones go through change detection and confirmations. A zone just
                // created for the empty row gets the fixture directly, without prompts.
                if (isNewZoneCreatedThroughEmptyRow == false)
                {
                    if (IsFixtureValueChanged(parameter) && AskUserOnFixtureChangeForMultipleLoads(newFixture))
                    {
                        if (newFixture != null)
                        {
                            // The default ballast for the new load type decides whether that load
                            // type allows more than one fixture.
                            ModelInterfaceInfoPair modelInterfaceInfoPair = BallastCalculator.GetDefaultBallastForLoadType(newFixture.LoadType);
                            ///CQFR - 36476 - Added a condition to prevent user to change the load type into Single Fixture Quantity only load type leading to a inconsistent state.
                            ///Displaying a warning to user saying that this load will set the total fixture quantity to 1.
                            if (IsLoadTypeChangingToSingleFixtureQuantityLoad(newFixture.LoadType, modelInterfaceInfoPair))
                            {
                                if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.DefineLoad_Load_TotalQuantity_Message, selectedZoneModelView.Name), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                                {
                                    AssignFixture(selectedZoneModelView, newFixture);
                                }
                            }
                            else
                            {
                                AssignFixture(selectedZoneModelView, newFixture);
                            }
                        }
                        else
                        {
                            // Reached when the value is a string, which removes the fixture
                            // without the ten-volt module check in AssignFixture.
                            selectedZoneModelView.AssignedFixtureModelView = newFixture;
                        }
                    }


                    // Called with the captured load types only when the zone's fixture load type
                    // changed, so a declined or refused change leaves the levels alone.
                    if (selectedZoneModelView.AssignedFixtureModelView?.LoadType != assignedFixtureLoadType)
                        UpdateEmergencyAndNightlight(assignedFixtureLoadType, newLoadType);
                }
                else
                {
                    selectedZoneModelView.AssignedFixtureModelView = newFixture;
                }
            }
            catch (PreValidationException ex)
            {
                // For these rule codes the change is refused. A zone created for this edit is
                // removed with its zonables so it does not remain with an invalid fixture, and the
                // rule message is shown.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CompatibleLightSourcesValidationOnEdit
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CompatibleBallastValidationOnEdit
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NotSmartLoadFixtureQuantityAlreadyDone
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LoadWattageExceedsMaximumWattage
                    || (int)ex.BusinessRulesErrorCodeEnum == 239//QuantumMaxNumberOfSwitchLegsInaZoneReached
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LighsourceInBallastMaximumNumberOfFixturesSmartLoad
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.FixtureMixedLoadValidation
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LightSourcesMaximumNumberOfFixturesSmartLoad
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InvalidLoadTypesInZone
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.QuantumDoubleDoubleOutputLightSourceValidation
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.FixtureReactiveReferenceControlLoadInvalid
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.QuantumAtLeastOneLoadRequiredInEachLoadType
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.QuantumMakeOutputLevelsConsistentWithEachOthers)
                {
                    // when we changin the fixture we have to delete the added zone, in place of overwriting the zone with invaild fixture
                    if (isNewZoneCreatedThroughEmptyRow)
                    {
                        SelectedZoneModelView.DeleteZoneAndAssociatedZonables();
                    }
                    MessageDialogService.ShowError(ex.Message);
                }
                else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.IncompatibleLoadTypesInZone)
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningMixedLoadNotSupported));
                else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaestroWirelessRemoteMutuallyPairedToMultipleGMBDevices
                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MixedLoadTypeRemoteMaestroValidation)
                {
                    // For the remote-device rule codes the paired remote devices are unassigned
                    // and given a compatible model number. The fixture is then set again and the
                    // remotes are reassigned, so the edit succeeds instead of failing. Without
                    // remotes the rule message is shown.
                    List<ControlStationDeviceModelView> remoteDevices = SelectedZoneModelView.GetRemoteDimmerOrSwitches(ex.BusinessRulesErrorCodeEnum);
                    if (remoteDevices.Count > 0)
                    {
                        foreach (ControlStationDeviceModelView maestroRemote in remoteDevices)
                        {
                            maestroRemote.ZoneControlUIModelViewCollection[0].UnassignZone(false);
                            maestroRemote.ChangeRemoteMaestroModelNumber(ex.BusinessRulesErrorCodeEnum);
                        }
                        selectedZoneModelView.AssignedFixtureModelView = newFixture;
                        foreach (ControlStationDeviceModelView maestroRemote in remoteDevices)
                        {
                            maestroRemote.ZoneControlUIModelViewCollection[0].AssignZone(SelectedZoneModelView);
                            ((maestroRemote.ParentModelView) as ControlStationModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
                        }
                        UpdateEmergencyAndNightlight(assignedFixtureLoadType, newLoadType);
                    }
                    else
                    {
                        MessageDialogService.ShowError(ex.Message);
                    }
                }
                else if (newFixture != null
                    && CustomDialogResults.Yes == MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.WarningFixtureWattageExceed, newFixture.Name), CustomDialogIcons.Question))
                {
                    selectedZoneModelView.FirstSwitchLegModelView.FixtureAssignmentModelView.MakeFixtureChangeCompatible(newFixture);
                    selectedZoneModelView.AssignedFixtureModelView = newFixture;
                    UpdateEmergencyAndNightlight(assignedFixtureLoadType, newLoadType);
                }
            }
        }

        /// <summary>
        /// A null fixture is always assigned. Otherwise the ten-volt module prompt covers only legs
        /// on enclosures that support that module, and declining leaves the zone's fixture
        /// unchanged.
        /// </summary>
        private static void AssignFixture(ZoneModelView zoneModelView, FixtureModelView fixtureModelView)
        {
            bool isValid = true;
            if (fixtureModelView != null)
            {
                isValid = DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(zoneModelView.GetAssignedSwitchLegModelViews().Where(swl => swl.IsAssignedToTenVoltModuleSupportedEnclosure).ToList(), fixtureModelView);
            }
            if (isValid)
            {
                zoneModelView.AssignedFixtureModelView = fixtureModelView;
            }
        }
        /// <summary>
        /// Chooses at most one warning, in priority order, and asks Yes/No only when a warning was
        /// chosen. With no warning the result is true without asking. For example, a non-stairwell
        /// zone with two legs changing to a normal fixture gets the mixed-load warning from the
        /// last branch.
        /// </summary>
        private bool AskUserOnFixtureChangeForMultipleLoads(FixtureModelView newFixture)
        {
            bool isValid = true;

            string messageToAsk = string.Empty;

            /// Scenario1 : When a Decora zone is assigned to stairwell load controller output and Fixture is getting changed from general to stasirwell then request users to disassociate the controller output.
            /// Scenario2 : When a Decora zone is assigned with stairwell fixture and fixture is getting changed from stairwell to normal load then request users to disassociate the controller output.
            /// Scenario3 : When a normal zone is associated to multiple loads and Fixture is getting cahnged, then request user to unassociate the loads.
            ///   
            if (SelectedZoneModelView.IsStairwellLoadZone && (newFixture == null || !newFixture.IsStairwellFixture))
            {
                messageToAsk = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZoneWarningToUnassignStairwellOuputWithFixtureChange);
            }
            else if (newFixture != null && !SelectedZoneModelView.IsStairwellLoadZone && newFixture.IsStairwellFixture
                && !SelectedZoneModelView.GetAssignedSwitchLegModelViews().Any(switchleg => switchleg.ZonableControllerModelView != null))
            {
                if (SelectedZoneModelView.GetAssignedSwitchLegModelViews().Count() > 1)
                {
                    messageToAsk = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZoneWarningToUnassignSwitchLegOutputWithFixtureChange);
                }

                else if (SelectedZoneModelView.TotalFixtureQuantity > 1)
                    messageToAsk = languageManager.GetString(I18NStringKey.DefineLoad_Load_TotalQuantity_Message, selectedZoneModelView.Name);
            }
            else if (SelectedZoneModelView.GetAssignedSwitchLegModelViews().Count() > 1)
            {
                messageToAsk = languageManager.GetString(I18NStringKey.WarningMixedLoadNotSupportedToChangeFixture, selectedZoneModelView.Name);
            }
            /// <summary>
            /// Showing the message if the user message set.
            /// </summary>
            if (!string.IsNullOrEmpty(messageToAsk))
            {
                isValid = MessageDialogService.ShowYesNo(messageToAsk, CustomDialogIcons.Question) == CustomDialogResults.Yes ? true : false;
            }
            return isValid;
        }
        private void EditFixtureWattage(object newValue)
        {
            // The zone is captured before the update so that a deletion after a failure targets
            // the zone that was edited.
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            try
            {
                uint wattage;
                // uint parsing rejects negative numbers, decimals and text.
                if (uint.TryParse(newValue.ToString(), out wattage))
                {
                    localZoneModelView.FixtureWattage = wattage;
                }
                else
                {
                    if (isNewZoneCreatedThroughEmptyRow)
                        DeleteZoneWithoutConfirmation(localZoneModelView);
                    // The format error is skipped when a selected zone exists but has no wattage
                    // yet, for example when a blank is entered into a still-empty wattage cell.
                    if ((SelectedZoneModelView == null) || (SelectedZoneModelView != null && SelectedZoneModelView.FixtureWattage != null))
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect));
                    }
                }
            }
            catch (Exception ex)
            {
                if (isNewZoneCreatedThroughEmptyRow)
                    DeleteZoneWithoutConfirmation(localZoneModelView);
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void EditJogTime(object newValue)
        {
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            try
            {
                float JogTime;
                // float.TryParse without a culture argument uses the current culture, so the
                // decimal separator follows the user's regional settings.
                if (float.TryParse(newValue.ToString(), out JogTime))
                {
                    localZoneModelView.JogTime = JogTime;
                }
                else
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect, I18NManager.CurrentUICulture));
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }
        private void EditTimeToOff(object newValue)
        {
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            try
            {
                float timeToOff;
                if (float.TryParse(newValue.ToString(), out timeToOff))
                {
                    localZoneModelView.TimeToOff = timeToOff;
                }
                else
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect, I18NManager.CurrentUICulture));
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }
        private void EditInterlock(object newValue)
        {

            // The cell value is already an InterlockDelay, so it is cast directly. The setter runs
            // only on a real change, which avoids a redundant write and its validation.
            InterlockDelay interLock = (InterlockDelay)newValue;
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            InterlockDelay currentInterlock = localZoneModelView.InterlockDelay;

            if (interLock != currentInterlock)
            {
                localZoneModelView.InterlockDelay = interLock;
            }
        }
        private void EditJogToLatchTime(object newValue)
        {
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            // Combo items arrive as label/value pairs, and only the value is compared and stored.
            JogToLatchTime jogToLatchTime = ((KeyValuePair<string, JogToLatchTime>)newValue).Value;
            JogToLatchTime currentJogToLatchTime = localZoneModelView.JogToLatchTime;

            if (jogToLatchTime != currentJogToLatchTime)
            {
                localZoneModelView.JogToLatchTime = jogToLatchTime;
            }
        }
        private void EditPhaseControl(object newValue)
        {
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            PhaseControl phaseControl = ((KeyValuePair<string, PhaseControl>)newValue).Value;
            PhaseControl currentPhaseControl = localZoneModelView.PhaseControl;

            if (phaseControl != currentPhaseControl)
            {
                localZoneModelView.PhaseControl = phaseControl;
            }
        }
        private void EditVoltageComp(object newValue)
        {
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            // The key holds the chosen setting. Because the current value is nullable, a zone with
            // no setting yet always counts as changed.
            bool voltageComp = ((KeyValuePair<bool, string>)newValue).Key;
            bool? currentVoltageComp = localZoneModelView.VoltageCompensationAlgorithm;

            if (voltageComp != currentVoltageComp)
            {
                localZoneModelView.VoltageCompensationAlgorithm = voltageComp;
            }
        }

        private void EditLoadType(object parameter)
        {
            if (parameter == null)
            {
                return;
            }
            // The parameter must be the label/load-type pair from LoadTypesWithDisplayString, and
            // picking the current load type does nothing.
            LoadType selectedLoadType = ((KeyValuePair<string, LoadType>)parameter).Value;
            LoadType assignedLoadType = selectedZoneModelView.LoadType;

            if (selectedLoadType != assignedLoadType)
            {
                //US 30143, 31640: Message dialog confirmation should happen only if user confirms modification/deletion 
                Action excuteCommand = () =>
                {
                    string viewLoadType = ModelInfoController.GetController().GetEnumValueDescription(selectedLoadType);
                    if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.LoadNonSmartLoadWithMultipleQuantityError, viewLoadType), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                    {
                        UpdateFixtureAfterMakingLoadTypesCompatible(selectedLoadType);
                    }
                    return;
                };
                try
                {
                    if (!isNewZoneCreatedThroughEmptyRow)
                    {
                        ModelInterfaceInfoPair modelInterfaceInfoPair = BallastCalculator.GetDefaultBallastForLoadType(selectedLoadType);

                        // With several legs, a confirmation is required unless the change goes
                        // from a smart load to a non-smart one. The ten-volt module check follows,
                        // then the single-fixture-quantity check inside
                        // CheckForSingleFixtureQuantityOnlyLoadTypeAndThenUpdate.
                        if (selectedZoneModelView.GetAssignedSwitchLegModelViews().ToList().Count() > 1 && !IsLoadTypeChangingFromSmartToNonSmart(selectedLoadType))
                        { // Story 6884: US8 Disassociate Lights without Removing Loads
                            if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.WarningMixedLoadNotSupportedToChangeLoadType, selectedZoneModelView.Name), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                            {
                                if (DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(selectedZoneModelView.GetAssignedSwitchLegModelViews().Where(swl => swl.IsAssignedToTenVoltModuleSupportedEnclosure).ToList(), selectedLoadType))
                                {
                                    excuteCommand = () =>
                                    {
                                        UpdateFixtureAfterMakingLoadTypesCompatible(selectedLoadType);
                                    };
                                    CheckForSingleFixtureQuantityOnlyLoadTypeAndThenUpdate(selectedLoadType, modelInterfaceInfoPair);
                                }
                            }
                        }
                        else if (DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(selectedZoneModelView.GetAssignedSwitchLegModelViews().Where(swl => swl.IsAssignedToTenVoltModuleSupportedEnclosure).ToList(), selectedLoadType))
                        {///CQFR - 36476 - Added a condition to prevent user to change the load type into Single Fixture Quantity only load type leading to a inconsistent state.
                         ///Displaying a warning to user saying that this load will set the total fixture quantity to 1.
                            CheckForSingleFixtureQuantityOnlyLoadTypeAndThenUpdate(selectedLoadType, modelInterfaceInfoPair);
                        }
                    }
                    else
                    {
                        // A zone just created from the empty row takes the load type directly,
                        // without prompts.
                        SelectedZoneModelView.LoadType = selectedLoadType;
                    }
                    UpdateEmergencyAndNightlight(assignedLoadType, SelectedZoneModelView.LoadType);
                }


                catch (PreValidationException ex)
                {
                    // These codes are reported with the generic mixed-load message rather than the
                    // rule's own text.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CompatibleLightSourcesValidationOnEdit
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NotSmartLoadFixtureQuantityAlreadyDone
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LighsourceInBallastMaximumNumberOfFixturesSmartLoad
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.FixtureMixedLoadValidation
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.IncompatibleLoadTypesInZone)
                    { // Story 6884: US8 Disassociate Lights without Removing Loads
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningMixedLoadNotSupported));
                    }
                    else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CompatibleBallastValidationOnEdit
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LightSourcesMaximumNumberOfFixturesSmartLoad
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InvalidLoadTypesInZone
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.QuantumDoubleDoubleOutputLightSourceValidation
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.FixtureReactiveReferenceControlLoadInvalid
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.QuantumAtLeastOneLoadRequiredInEachLoadType
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.QuantumMakeOutputLevelsConsistentWithEachOthers)
                    {
                        MessageDialogService.ShowError(ex.Message);
                    }
                    else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaestroWirelessRemoteMutuallyPairedToMultipleGMBDevices
                        || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MixedLoadTypeRemoteMaestroValidation)
                    {
                        // Same remote-device recovery as in EditFixture: unassign, change model
                        // number, set the load type again, then reassign and refresh the
                        // placeholders.
                        List<ControlStationDeviceModelView> remoteDevices = SelectedZoneModelView.GetRemoteDimmerOrSwitches(ex.BusinessRulesErrorCodeEnum);
                        if (remoteDevices.Count > 0)
                        {
                            foreach (ControlStationDeviceModelView maestroRemote in remoteDevices)
                            {
                                maestroRemote.ZoneControlUIModelViewCollection[0].UnassignZone(false);
                                maestroRemote.ChangeRemoteMaestroModelNumber(ex.BusinessRulesErrorCodeEnum);
                            }
                            SelectedZoneModelView.LoadType = selectedLoadType;
                            foreach (ControlStationDeviceModelView maestroRemote in remoteDevices)
                            {
                                maestroRemote.ZoneControlUIModelViewCollection[0].AssignZone(SelectedZoneModelView);
                                ((maestroRemote.ParentModelView) as ControlStationModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
                            }
                        }
                        else
                        {
                            MessageDialogService.ShowError(ex.Message);
                        }
                    }
                    else
                    {
                        // Unlisted codes run the current fallback, either asking first or, after
                        // an earlier confirmation, applying directly.
                        excuteCommand.Invoke();
                    }

                    // Runs after every caught rule failure, whether or not the load type ended up
                    // changed.
                    UpdateEmergencyAndNightlight(assignedLoadType, selectedLoadType);
                }
                catch (InvalidLoadTypePropertyException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }
        private void UpdateFixtureAfterMakingLoadTypesCompatible(LoadType selectedLoadType)
        {
            // The first switch leg's fixture assignment is made compatible before the load type is
            // written.
            selectedZoneModelView.FirstSwitchLegModelView.FixtureAssignmentModelView.MakeLoadTypeChangeCompatible(selectedLoadType);
            SelectedZoneModelView.LoadType = selectedLoadType;
        }

        //Epic 4379, US1038 - For Absolute Minimum for Dimming
        private void EditAbsoluteMinimumLevel(object newValue)
        {
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            try
            {
                byte absoluteMinimumLevel;
                // byte parsing limits the level to 0-255, so "300" or text fails. The error
                // appears only when the zone already has a level; if it has none, bad input is
                // ignored silently.
                if (byte.TryParse(newValue.ToString(), out absoluteMinimumLevel))
                {
                    localZoneModelView.AbsoluteMinimumLevel = absoluteMinimumLevel;
                }
                else if (localZoneModelView.AbsoluteMinimumLevel != null)
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect));
                }
            }
            catch (Exception ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        // US:6562-US18 This method is called when Low End is edited through Table
        private void EditLowEnd(object newValue)
        {
            ZoneModelView zone = SelectedZoneModelView;
            // Load types that do not allow trim edits are refused up front. The same message key
            // is used as for the high end.
            if (!LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(zone.LoadType))
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.CannotEditHighEnd));
                return;
            }
            try
            {
                ushort lowEnd;
                // ushort parsing accepts 0-65535, and narrower limits are left to the zone's
                // setter, whose exceptions are shown.
                if (ushort.TryParse(newValue.ToString(), out lowEnd))
                {
                    zone.LowEnd = lowEnd;
                }
                else if (zone.LowEnd != null)
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect));
                }
            }
            catch (Exception ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        // US:6562-US18 This method is called when High End is edited through Table
        private void EditHighEnd(object newValue)
        {
            ZoneModelView zone = SelectedZoneModelView;
            if (!LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(zone.LoadType))
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.CannotEditHighEnd));
                return;
            }
            try
            {
                ushort highEnd;
                if (ushort.TryParse(newValue.ToString(), out highEnd))
                {
                    zone.HighEnd = highEnd;
                    // After the value is set, the user is told once, thanks to the break, if any
                    // assigned leg belongs to a gain group, where this value has no effect.
                    foreach (SwitchLegModelView switchLegModelView in zone.GetAssignedSwitchLegModelViews())
                    {
                        if (switchLegModelView.GainGroupAssignedTo != null)
                        {
                            //Message informs user that assigning a high end property to a gain grouped load
                            //has no impact; High End property is still inherited via the gain group.
                            MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumZoneInGainGroupHighEndAssignmentHasNoImpact, zone.Name, zone.AreaModelView.DisplayName));
                            break;
                        }
                    }
                }
                else if (zone.HighEnd != null)
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect));
                }
            }
            catch (Exception ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Since setting total fixture number results in a hit on the performance (due too many update to DB),
        /// we want to minimize the time when this hit happens, hence it will only be set after it is lost focus
        /// The Hit on performance is due to caching
        /// IMP : Do not Change this Method to Implement Redundancy in Multi Value (User Story : 24197)
        /// For Multiple Value we have same method EditTotalFixtureQtyWithQuantityValues with parameter of string
        /// </summary>
        /// <param name="editingTotalFixtureQty"></param>
        private void EditTotalFixtureQty(string editingTotalFixtureQty)
        {
            int totalFixtureQuantity;

            if (int.TryParse(editingTotalFixtureQty, out totalFixtureQuantity))
            {
                try
                {
                    // Confirmations apply only to an existing zone whose fixture allows a single
                    // fixture only. Every other zone gets the quantity set directly.
                    if (selectedZoneModelView.AssignedFixtureModelView != null && selectedZoneModelView.AssignedFixtureModelView.CanHaveSingleFixtureOnly && !isNewZoneCreatedThroughEmptyRow) //147444, 151306
                    {
                        #region Action prompt messages for a Fixture Zone
                        if (totalFixtureQuantity > MaximumNumberOfSwitchLegAllowedInAZone)
                        {
                            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ErrorMaximumSwitchLegReached));
                            return;
                        }

                        // Zero means deleting the zone. After Yes, the zone is unassigned from its
                        // control UIs and then deleted with its zonables.
                        if (totalFixtureQuantity == 0)
                        {
                            if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.WarningTotalFixtureQuantityZero), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                            {

                                int systemMessageCount = selectedZoneModelView.AssociatedZoneControlUIModelViewCollection.Count;
                                if (systemMessageCount > 0)
                                {
                                    ZoneControlUIModelViewCollection zoneControlUIModelViewCollection = selectedZoneModelView.AssociatedZoneControlUIModelViewCollection;
                                    // The count is taken before the loop, and UnassignZone is
                                    // called on the entry at index 0 that many times.
                                    for (int i = 0; i < systemMessageCount; i++)
                                    {
                                        zoneControlUIModelViewCollection[0].UnassignZone(false);
                                    }
                                }
                                selectedZoneModelView.DeleteZoneAndAssociatedZonables();
                            }
                        }
                        else
                        {
                            // Lowering the quantity needs confirmation; for example, going from 4
                            // to 2 asks first. Raising it or keeping it, such as 4 to 6, goes
                            // through SetFixtureQuantiyForSmartLoad.
                            if (totalFixtureQuantity < selectedZoneModelView.TotalFixtureQuantity)
                            {
                                if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.DefineZones_TotalQuantity_Message, selectedZoneModelView.Name), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                                {
                                    selectedZoneModelView.TotalFixtureQuantity = totalFixtureQuantity;
                                }
                            }
                            else
                            {
                                SetFixtureQuantiyForSmartLoad(totalFixtureQuantity);
                            }
                        }
                        #endregion

                    }
                    else
                    {
                        selectedZoneModelView.TotalFixtureQuantity = totalFixtureQuantity;
                    }
                }
                catch (PreValidationException x)
                {
                    // These rule codes are shown. Any other PreValidationException from a
                    // quantity change is shown too, and removes a zone created for this edit.
                    if (x.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LighsourceInBallastMaximumNumberOfFixturesSmartLoad || x.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LightSourcesMaximumNumberOfFixturesSmartLoad
                        //US 147445, 151305
                        || x.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SmartLoadFixtureQuantityZero
                        || x.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NotSmartLoadFixtureQuantityAlreadyDone)
                    {
                        MessageDialogService.ShowError(x.Message);
                    }
                    else
                    {
                        if (isNewZoneCreatedThroughEmptyRow)
                            DeleteZoneWithoutConfirmation(selectedZoneModelView);
                        MessageDialogService.ShowError(x.Message);
                    }
                }
            }
            else
            {
                if (isNewZoneCreatedThroughEmptyRow)
                    DeleteZoneWithoutConfirmation(selectedZoneModelView);
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.WarningInputFormatIncorrect));
            }
        }

        /// <summary>
        /// US 146444, 147445, 151305
        /// is Yes click fixture should be Zero
        /// </summary>
        /// <param name="totalFixtureQuanity"></param>
        private void SetFixtureQuantiyForSmartLoad(int totalFixtureQuanity)
        {
            // When the first leg has a zonable controller, rule failures are reported here.
            // Otherwise they propagate to EditTotalFixtureQty, which reports them.
            if (selectedZoneModelView.FirstSwitchLegModelView.ZonableControllerModelView != null) //DT-RA3-DVRT/MECO
            {
                try
                {
                    selectedZoneModelView.TotalFixtureQuantity = totalFixtureQuanity;
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
            else
                selectedZoneModelView.TotalFixtureQuantity = totalFixtureQuanity;
        }

        private void EditZoneName(object newValue)
        {
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            try
            {
                // An empty name is ignored, so the zone keeps its current name. A rejected name on
                // a new row removes that zone.
                if (!String.IsNullOrEmpty(newValue.ToString()))
                {
                    localZoneModelView.Name = newValue.ToString();
                }
            }
            catch (Exception ex)
            {
                if (isNewZoneCreatedThroughEmptyRow)
                    DeleteZoneWithoutConfirmation(localZoneModelView);
                MessageDialogService.ShowError(ex.Message);
            }
        }
        private void EditZoneDescription(object newValue)
        {
            ZoneModelView localZoneModelView = SelectedZoneModelView;
            try
            {
                // Same rule as the name: empty text leaves the description unchanged.
                if (!String.IsNullOrEmpty(newValue.ToString()))
                {
                    localZoneModelView.ZoneDescription = newValue.ToString();
                }
            }
            catch (Exception ex)
            {
                if (isNewZoneCreatedThroughEmptyRow)
                    DeleteZoneWithoutConfirmation(localZoneModelView);
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void EditVoltageType(object parameter)
        {
            if (parameter == null)
            {
                return;
            }

            VoltageTypes selectedVoltageType = ((KeyValuePair<string, VoltageTypes>)parameter).Value;
            VoltageTypes assignedVoltageType = selectedZoneModelView.Voltage;

            try
            {
                // Voltage is stored on each leg's fixture, so a change is written to the fixture
                // of every assigned switch leg.
                if (selectedVoltageType != assignedVoltageType)
                {
                    foreach (var switchLeg in selectedZoneModelView.GetAssignedSwitchLegModelViews())
                    {
                        switchLeg.FixtureAssignmentModelView.AssignedFixtureModelView.Voltage = selectedVoltageType;
                    }
                }
            }
            catch (PreValidationException ex)
            {

                if (isNewZoneCreatedThroughEmptyRow)
                    DeleteZoneWithoutConfirmation(selectedZoneModelView);
                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// New method to edit Manual Override Level
        /// </summary>
        /// <param name="newValue"></param>
        private void EditManualOverrideLevel(object newValue)
        {
            // GEN-24160: Create a new zone and set "Override" when user enters this field without an existing zone. Do not add or modify a zone while entering this field with an existing zone. 
            if (isNewZoneCreatedThroughEmptyRow)
            {
                try
                {
                    byte manualOverrideLevel;
                    if (byte.TryParse(newValue.ToString(), out manualOverrideLevel))
                    {
                        SelectedZoneModelView.ManualOverrideLevel = manualOverrideLevel;
                    }
                    else
                    {
                        // Text outside the byte range 0-255 is reported with the out-of-range
                        // message, not the format message.
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorInterfaceOutOfRange));
                    }
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        /// <summary>
        /// New method to edit Electronic Bypass Level
        /// </summary>
        /// <param name="newValue"></param>
        private void EditElectronicBypassLevel(object newValue)
        {
            // GEN-24160: Create a new zone and set "Override" when user enters this field without an existing zone. Do not add or modify a zone while entering this field with an existing zone. 
            if (isNewZoneCreatedThroughEmptyRow)
            {
                try
                {
                    byte electronicBypass;
                    if (byte.TryParse(newValue.ToString(), out electronicBypass))
                    {
                        SelectedZoneModelView.ElectronicBypassLevel = electronicBypass;
                    }
                    else
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.ErrorInterfaceOutOfRange));
                    }
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }
        // US: 5654_609 This method is to check for valid string to int conversion for zoneNumber 
        private uint FindIfInputNumberStringCorrect(string editingZoneNumber)
        {
            uint localZoneNumber;
            // Returns the parsed number, or uint.MaxValue as the signal for input that cannot be
            // parsed.
            if (uint.TryParse(editingZoneNumber, out localZoneNumber))
            {
                return localZoneNumber;
            }
            else
            {
                localZoneNumber = uint.MaxValue;
                return localZoneNumber;
            }
        }

        /// <summary>
        /// update Emergency And Nightlight value while Legtype is changed to Relay to dimmed or dimmed to relay also
        /// </summary>
        /// <param name="assignedFixtureLoadType"></param>
        /// <param name="selectedLoadType"></param>
        private void UpdateEmergencyAndNightlight(LoadType assignedFixtureLoadType, LoadType selectedLoadType)
        {
            //Nightlights and Emegencyley need Refresh only when LoadTypes are changing Between Relay & Dimmable
            if (selectedLoadType != LoadType.UnknownEnumValue) //do nothing if selectedLoadType is UnknownEnumValue. Happens when user removes the fixture
            {
                if ((assignedFixtureLoadType.IsLoadTypeDimmable() && selectedLoadType.IsLoadTypeSwitched() || assignedFixtureLoadType.IsLoadTypeSwitched() && selectedLoadType.IsLoadTypeDimmable()))
                {
                    foreach (SwitchLegModelView switchLegModelView in SelectedZoneModelView.GetAssignedSwitchLegModelViews())
                    {
                        switchLegModelView.UpdateEmergencyAndNightlightWithDefaultValuesOnLoadTypeSwitch();
                    }
                    // IsDimmedLoad is re-announced so the cells that depend on it re-evaluate.
                    SelectedZoneModelView.OnPropertyChanged("IsDimmedLoad");
                }
            }
        }

        /// <summary>
        /// Handle validations and solutions when the updated value zone number already exists in the system
        /// </summary>
        /// <param name="targetZone"> Zone with the given number</param>
        private void HandleExistingZoneNumber(ZoneModelView targetZone)
        {
            // The selected zone is the source, and a zone matching its own number changes nothing.
            ZoneModelView sourceZone = SelectedZoneModelView;
            if (sourceZone != targetZone)
            {
                // The two zones' zonable counts together must stay within the limit. For example,
                // 60 plus 50 is 110, which is more than 99, so only an information message is
                // shown.
                if ((sourceZone.AssociatedZonableModelViewCollection.Count + targetZone.AssociatedZonableModelViewCollection.Count) > MaximumNumberOfSwitchLegAllowedInAZone)
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ErrorMaximumSwitchLegReached));
                }
                else
                {
                    if (CustomDialogResults.Yes == MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ErrorDuplicateZoneNumber_ReassignWiresBetweenZones, sourceZone.Name, targetZone.Name), CustomDialogIcons.Question))
                    {
                        // After Yes, the source zone's switch legs are moved to the zone that
                        // already holds the number.
                        AreaModelView.ReassignSwitchLegs(sourceZone, targetZone);
                    }
                }
            }
        }

        private bool IsFixtureValueChanged(object parameter)
        {

            // A zone with no fixture counts as changed for any value. Otherwise, text counts as
            // changed only when the current fixture is user-defined, and a fixture counts as
            // changed when it is a different object. Any other parameter type counts as unchanged.
            bool valueChange = selectedZoneModelView.AssignedFixtureModelView == null;

            if (!valueChange)
            {
                if (parameter is string)
                {
                    valueChange = selectedZoneModelView.AssignedFixtureModelView.IsUserDefined;
                }
                else if (parameter is FixtureModelView)
                {
                    FixtureModelView fixtureModelView = parameter as FixtureModelView;
                    valueChange = selectedZoneModelView.AssignedFixtureModelView != fixtureModelView;
                }
            }
            return valueChange;
        }

        private void CheckForSingleFixtureQuantityOnlyLoadTypeAndThenUpdate(LoadType loadType, ModelInterfaceInfoPair modelInterfaceInfoPair)
        {
            // Asks for confirmation only when the zone has a multi-quantity load and the new type
            // permits a single fixture. Otherwise the load type is set directly, and declining
            // leaves it unchanged.
            if (IsLoadTypeChangingToSingleFixtureQuantityLoad(loadType, modelInterfaceInfoPair))
            {
                if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.DefineLoad_Load_TotalQuantity_Message, selectedZoneModelView.Name), CustomDialogIcons.Question) == CustomDialogResults.Yes)
                {
                    SelectedZoneModelView.LoadType = loadType;
                }

            }
            else
            { SelectedZoneModelView.LoadType = loadType; }
        }

        private bool IsLoadTypeChangingToSmart(LoadType newLoadType)
        {
            bool isValid = false;
            // True only when some leg has a non-smart fixture with a count other than 1 and the
            // new load type is smart.
            bool doesZoneContainNonSmartLoads = FindIfZoneContainingMultipleNonSmartLoadFixtureQty(selectedZoneModelView);
            bool isNewLoadTypeASmartFixture = LoadTypeDefaultValues.IsLoadTypeSmart(newLoadType);
            if (doesZoneContainNonSmartLoads && isNewLoadTypeASmartFixture)
            {
                isValid = true;
            }
            return isValid;
        }

        /// Story 24191: Unable to change from Smart fixture to other fixture lo-lite fixture is assigned to zone
        ///When AssignedFixtureModelView  is a Smart Load type(checking first zonable fixture only) and user wants to assign other fixture type, restricting update 
        /// Return true if the UnChanged fixture is SmartFixture or new one is not Smart Load and Zone conatins multiple Loads(Smart Or AC_DC)
        private bool IsLoadTypeChangingFromSmartToNonSmart(LoadType newLoadType)
        {
            bool isValid = false;
            // Only the first fixture of the first zonable decides whether the zone counts as
            // smart. True when that fixture is smart and the new load type is not.
            bool isZoneContainsSmartLoad = selectedZoneModelView.AssociatedZonableModelViewCollection[0].GetAssociatedFixtures().First().IsSmartLoadFixture;
            bool isNewLoadTypeNonSmartFixture = !LoadTypeDefaultValues.IsLoadTypeSmart(newLoadType);
            if (isZoneContainsSmartLoad && isNewLoadTypeNonSmartFixture)
            {
                isValid = true;
            }
            return isValid;
        }

        private bool IsLoadTypeChangingToSingleFixtureQuantityLoad(LoadType newLoadType, ModelInterfaceInfoPair modelInterfaceInfoPair)
        {
            bool isValid = false;
            bool doesZoneContainMultipleLoadWithMultipleFixtureQty = FindIfZoneContainingMultipleLoadWithMultipleFixtureQty(selectedZoneModelView);
            // When no default ballast exists for the load type, no interface is passed to the
            // check.
            bool isNewLoadTypeASingleFixtureQuantityLoad = !FixtureModelView.CanAllowMultipleFixtures(newLoadType, modelInterfaceInfoPair?.InterfaceModelInfo);
            if (doesZoneContainMultipleLoadWithMultipleFixtureQty && isNewLoadTypeASingleFixtureQuantityLoad)
            {
                isValid = true;
            }
            return isValid;
        }

        private bool FindIfZoneContainingMultipleNonSmartLoadFixtureQty(ZoneModelView zoneModelView)
        {
            bool doesZoneContainNonSmartLoads = false;
            foreach (SwitchLegModelView switchLegModelView in zoneModelView.GetAssignedSwitchLegModelViews())
            {
                // A count other than 1 includes 0, so an empty non-smart leg also counts.
                if (!switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.IsSmartLoadFixture && switchLegModelView.FixtureAssignmentModelView.NumberOfFixtures != 1)
                {
                    doesZoneContainNonSmartLoads = true;
                    break;
                }
            }
            return doesZoneContainNonSmartLoads;
        }

        private bool FindIfZoneContainingMultipleLoadWithMultipleFixtureQty(ZoneModelView zoneModelView)
        {
            bool doesZoneContainMultipleLoadsWithMultipleFixtureQty = false;
            foreach (SwitchLegModelView switchLegModelView in zoneModelView.GetAssignedSwitchLegModelViews())
            {
                // A leg counts when its fixture is not limited to a single fixture and its count
                // is not 1, including 0. The first such leg ends the search.
                if (!switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.CanHaveSingleFixtureOnly  && switchLegModelView.FixtureAssignmentModelView.NumberOfFixtures != 1)
                {
                    doesZoneContainMultipleLoadsWithMultipleFixtureQty = true;
                    break;
                }
            }
            return doesZoneContainMultipleLoadsWithMultipleFixtureQty;
        }
	}
}
