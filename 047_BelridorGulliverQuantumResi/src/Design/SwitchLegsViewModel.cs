/*
 * Backs the grid for defining lighting loads: it builds the commands for the cut, copy, paste,
 * duplicate, move and delete actions, keeps the selected area, load and switch leg in step, and
 * exposes the lists and flags that decide which columns and choices the grid shows. Selection
 * flows one way: setting the area clears the load selection, and setting the load re-queries every
 * selection-dependent command and derives the switch leg from it. The emergency and nightlight
 * text properties read and write the selected switch leg or emitter. Several lists are built
 * lazily on first access and then cached for the life of the view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;

namespace Belridor.Gulliver.QuantumResi.Design
{
  public partial class SwitchLegsViewModel : LoadsViewModelBase, IDataErrorInfo
  {
    private AreaModelView selectedAreaModelView;

    private SwitchLegModelView selectedSwitchLegModelView;

    private ILoadViewModel selectedloadViewModel;
    private List<RaiseLowerConfiguration> raiseLowerConfigurations;
    
    /// <summary>
    /// Left false here; no shown code reads or changes it.
    /// </summary>
    protected bool isLoadCreatedThroughEmptyRow = false;
    
    /// <summary>
    /// Fixed index of the cell that takes focus when a row is added.
    /// </summary>
    protected const int IndexOfCellForFocusOnRowAdded = 3;

    private IList<KeyValuePair<bool, string>> afciValues;

    private List<LevelValuesForSwitchedLoad> manualOverrideValues;

    private Dictionary<int, string> nightlightDimmedValues;

    private Dictionary<int, string> nightlightSwitchedValues;

    private Dictionary<int, string> emergencySwitchedValues;

    /// <summary>
    /// Lazily filled by CustomizeColumnDefineLoadsPreferences and never rebuilt afterwards.
    /// </summary>
    private Dictionary<PreferenceInfoType, GlobalPreferenceModelView> customizeColumnDefineLoadsPreferences;

    protected ObservableCollection<ILoadViewModel> allLoads;

    protected ObservableCollection<ILoadViewModel> filteredLoadsList;

    private LoadType selectedLoadType;

    private const ushort DefaultLoadsCount = 1;

    private const int NoHundredValue = -1;

    private const string ZoneNameColumnIdentifier = "ZoneName";

    private const string LoadNameColumnIdentifier = "OutputName";

    public ICommand DeleteLoadCommand { get; private set; }

    public ICommand CutLoadCommand { get; private set; }

    public ICommand CopyLoadCommand { get; private set; }

    public ICommand PasteCommand { get; private set; }

    public ICommand DuplicateLoadCommand { get; private set; }

    public ICommand MoveLoadToZoneCommand { get; private set; }

    public ICommand ToggleLoadViewsCommand { get; private set; }

    /// <summary>
    /// Builds every command this grid binds to. GetEditOptions and the selection setters call
    /// CanExecute and RaiseCanExecuteChanged on these properties, so this must run before either is
    /// used, or the properties are still null. Cut, Copy, Delete and Duplicate share one
    /// can-execute check, so they always enable and disable together.
    /// </summary>
    protected override void ConfigureCommands()
    {
      // The base commands are created first, so the assignments below overwrite any base command
      // that has the same property.
      base.ConfigureCommands();
      this.DeleteLoadCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.DeleteLoad), (Func<object, bool>) (arg => this.CanExecuteCutCopyDuplicateDeleteLoad(arg)));
      this.CutLoadCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.CutLoad), (Func<object, bool>) (arg => this.CanExecuteCutCopyDuplicateDeleteLoad(arg)));
      this.CopyLoadCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.CopyLoad), (Func<object, bool>) (arg => this.CanExecuteCutCopyDuplicateDeleteLoad(arg)));
      this.PasteCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.Paste), (Func<object, bool>) (arg => this.CanExecutePaste(arg)));
      this.DuplicateLoadCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.DuplicateParentModelView), (Func<object, bool>) (arg => this.CanExecuteCutCopyDuplicateDeleteLoad(arg)));
      this.MoveLoadToZoneCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.MoveLoadToZone), (Func<object, bool>) (arg => this.CanExecuteMoveLoadToZone(arg)));
      this.KeyboardKeyUpCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.KeyboardKeyUp));
      this.UnassignSwitchLegFromZoneCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.UnassignFromZone), (Func<object, bool>) (arg => this.CanExecuteUnassignFromZone(arg)));
      this.SwitchLegPropertyModifiedCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.LoadPropertyModified));
      this.EditFixturePopUpLinkCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.EditFixturePopUp));
      this.InterfaceUpdatedCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.InterfaceUpdated));
      this.ToggleLoadViewsCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.ToggleLoadViews));
      this.AddFixtureTypeToLoadCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.AddFixtureTypeToLoad), new Func<object, bool>(this.CanExecuteAddFixtureTypeToLoad));
      this.CustomSortingCommand = (ICommand) new DelegateCommand<DataGridCustomSortCellArgs>(new Action<DataGridCustomSortCellArgs>(this.CustomSort));
      this.CustomGroupedSortingCommand = (ICommand) new DelegateCommand<DataGridCustomSortCellArgs>(new Action<DataGridCustomSortCellArgs>(this.CustomSortGroup));
      this.LoadSortingCommand = (ICommand) new DelegateCommand<DataGridCustomSortCellArgs>(new Action<DataGridCustomSortCellArgs>(this.CustomLoadSort));
      this.NavigateToLedCenterExcellenceCommand = (ICommand) new DelegateCommand<object>((Action<object>) (param => this.NavigateToCenterOfExcellence()));
      this.DeleteSelectedFixtureAssignmentCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.DeleteSelectedFixtureAssignment), new Func<object, bool>(this.CanExecuteDeleteFixtureAssignment));
      this.EditEmergencyLevelCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.EditEmergencyLevel));
      this.ShowCreeLoadCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.ShowCreeLoad), CanShowCreeLoad);
    }

    /// <summary>
    /// Clears the load selection and listens for changes to the project-wide fixture collection, so
    /// bindings on FixtureModelViewCollection are refreshed.
    /// </summary>
    public override void Initialize()
    {
      base.Initialize();
      // Setting null when nothing is selected returns at the equality check. When a load is
      // already selected, this unhooks it and resets the command states.
      this.SelectedLoadViewModel = (ILoadViewModel) null;
      this.AddCollectionChangeListener((INotifyCollectionChanged) ProjectModelView.GetInstance.FixtureModelViewCollection, new Action<CollectionChangeEventArgs>(this.FixtureModelViewCollection_CollectionChanged));
    }

    /// <summary>
    /// Forwards any change in the shared fixture collection as a property change, because the
    /// property only hands out that same collection instance.
    /// </summary>
    private void FixtureModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
    {
      this.RaisePropertyChangedEvent("FixtureModelViewCollection");
    }

    /// <summary>
    /// Combines flags from the current state. For example, with a load selected and an empty
    /// clipboard, the result is Copy | Cut. Duplicate is added as well if its shared check passes
    /// with a null argument.
    /// </summary>
    protected override EditOption GetEditOptions()
    {
      EditOption editOptions = EditOption.None;
      if (this.SelectedLoadViewModel != null)
        editOptions = EditOption.Copy | EditOption.Cut;
      // The command is called with a null argument, so the can-execute methods must accept null.
      if (this.PasteCommand.CanExecute((object) null))
        editOptions |= EditOption.Paste;
      if (this.DuplicateLoadCommand.CanExecute((object) null))
        editOptions |= EditOption.Duplicate;
      return editOptions;
    }

    public ObservableCollection<ILoadViewModel> AllLoads
    {
      get
      {
        return this.allLoads;
      }
      protected set
      {
        this.allLoads = value;
        this.RaisePropertyChangedEvent("AllLoads");
      }
    }

    public ObservableCollection<ILoadViewModel> FilteredLoadsList
    {
      get
      {
        return this.filteredLoadsList;
      }
      protected set
      {
        this.filteredLoadsList = value;
        this.RaisePropertyChangedEvent("FilteredLoadsList");
      }
    }

    public virtual bool IsPhaseControlSupported
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Changing the area always drops the load selection first. Through the load setter, that also
    /// clears the switch leg and refreshes the load commands before the area change is announced.
    /// </summary>
    public override AreaModelView SelectedAreaModelView
    {
      get
      {
        return this.selectedAreaModelView;
      }
      protected set
      {
        if (this.selectedAreaModelView == value)
          return;
        this.selectedAreaModelView = value;
        this.SelectedLoadViewModel = (ILoadViewModel) null;
        this.RaisePropertyChangedEvent("SelectedAreaModelView");
        // Paste is re-queried here because it is the only command the area change does not already
        // refresh through the load setter.
        this.RaiseCanExecuteChanged<object>(this.PasteCommand);
      }
    }

    /// <summary>
    /// Central selection setter. Order matters: the old load is unhooked before it is replaced, the
    /// commands are re-queried, then the edit options are recomputed, and the switch leg is derived
    /// last.
    /// </summary>
    public ILoadViewModel SelectedLoadViewModel
    {
      get
      {
        return this.selectedloadViewModel;
      }
      set
      {
        if (this.selectedloadViewModel == value)
          return;
        // Unhooks the outgoing load only. Nothing shown here hooks the incoming one.
        if (this.selectedloadViewModel != null)
          this.UnhookSwitchLegModelViewPropertyChanged(this.selectedloadViewModel);
        this.selectedloadViewModel = value;
        this.RaisePropertyChangedEvent("SelectedLoadViewModel");
        this.RaiseCanExecuteChanged<object>(this.CutLoadCommand);
        this.RaiseCanExecuteChanged<object>(this.DeleteLoadCommand);
        this.RaiseCanExecuteChanged<object>(this.CopyLoadCommand);
        this.RaiseCanExecuteChanged<object>(this.DuplicateLoadCommand);
        this.RaiseCanExecuteChanged<object>(this.MoveLoadToZoneCommand);
        // The edit-options command is optional and is invoked only when present, so it runs after
        // the commands above report their new state.
        if (this.ChangeEditOptionsCommand != null)
          ((DelegateCommand<object>) this.ChangeEditOptionsCommand).Execute((object) null);
        this.RaiseCanExecuteChanged<object>(this.OpenWhereProgrammedWindowCommand);
        this.RaiseCanExecuteChanged<object>(this.DeleteSelectedFixtureAssignmentCommand);
        // Only fixture-assignment loads carry a switch leg. Any other load type, or no selection,
        // sets it to null, which in turn disables the unassign command.
        if (this.selectedloadViewModel != null && this.selectedloadViewModel.LoadModelView.ObjectType == ObjectType.FixtureAssignment)
          this.SelectedSwitchLegModelView = ((FixtureAssignmentModelView) this.selectedloadViewModel.LoadModelView).SwitchLegModelView;
        else
          this.SelectedSwitchLegModelView = (SwitchLegModelView) null;
      }
    }

    public SwitchLegModelView SelectedSwitchLegModelView
    {
      get
      {
        return this.selectedSwitchLegModelView;
      }
      // Private, so it changes only as a side effect of SelectedLoadViewModel.
      private set
      {
        if (this.selectedSwitchLegModelView == value)
          return;
        this.selectedSwitchLegModelView = value;
        this.RaisePropertyChangedEvent("SelectedSwitchLegModelView");
        this.RaiseCanExecuteChanged<object>(this.UnassignSwitchLegFromZoneCommand);
      }
    }

    /// <summary>
    /// Built on first access from every RaiseLowerConfiguration value that passes
    /// IsRaiseLowerConfigurationSupported, in the ascending value order that Enum.GetValues
    /// returns. Later changes in support are not reflected because the list is cached.
    /// </summary>
    public List<RaiseLowerConfiguration> RaiseLowerConfigurations
    {
      get
      {
        if (this.raiseLowerConfigurations == null)
        {
          this.raiseLowerConfigurations = new List<RaiseLowerConfiguration>();
          foreach (RaiseLowerConfiguration configuration in Enum.GetValues(typeof (RaiseLowerConfiguration)))
          {
            if (this.IsRaiseLowerConfigurationSupported(configuration))
              this.raiseLowerConfigurations.Add(configuration);
          }
        }
        return this.raiseLowerConfigurations;
      }
    }

    /// <summary>
    /// Not stored: it is recomputed from the selected load on every read, and is null with no
    /// selection.
    /// </summary>
    public override ZoneModelView SelectedZoneModelView
    {
      get
      {
        if (this.SelectedLoadViewModel == null)
          return (ZoneModelView) null;
        return this.GetZoneModelView(this.SelectedLoadViewModel);
      }
    }

    public bool IsLeaf
    {
      get
      {
        return this.isLeaf;
      }
      set
      {
        if (this.isLeaf == value)
          return;
        this.isLeaf = value;
        this.RaisePropertyChangedEvent("IsLeaf");
      }
    }

    public ProjectModelView ProjectModelView
    {
      get
      {
        return ProjectModelView.GetInstance;
      }
    }

    public FixtureModelViewCollection FixtureModelViewCollection
    {
      get
      {
        return ProjectModelView.GetInstance.FixtureModelViewCollection;
      }
    }

    /// <summary>
    /// Builds a new list on every read. When IsRa3Project is true, only the load types accepted by
    /// IsValidSmartLightsLoadType are offered; otherwise every intensity load type is offered.
    /// </summary>
    public IList<KeyValuePair<string, LoadType>> LoadTypesWithDisplayString
    {
      get
      {
        if (this.IsRa3Project)
          return (IList<KeyValuePair<string, LoadType>>) this.SmartLampLoadTypesWithDisplayString;
        return (IList<KeyValuePair<string, LoadType>>) ApplicationViewModel.Instance.GetIntensityLoadTypesWithDisplayString().ToList<KeyValuePair<string, LoadType>>();
      }
    }

    public IList<KeyValuePair<string, LoadType>> SmartLampLoadTypesWithDisplayString
    {
      get
      {
        return (IList<KeyValuePair<string, LoadType>>) ApplicationViewModel.Instance.GetIntensityLoadTypesWithDisplayString().Where<KeyValuePair<string, LoadType>>((Func<KeyValuePair<string, LoadType>, bool>) (kvp => kvp.Value.IsValidSmartLightsLoadType())).ToList<KeyValuePair<string, LoadType>>();
      }
    }

    /// <summary>
    /// Built once as two pairs, true mapped to the localized Yes and false to the localized No. The
    /// text is captured at first access in the UI language active at that moment.
    /// </summary>
    public IList<KeyValuePair<bool, string>> AFCIValues
    {
      get
      {
        if (this.afciValues == null)
        {
          this.afciValues = (IList<KeyValuePair<bool, string>>) new List<KeyValuePair<bool, string>>();
          this.afciValues.Add(new KeyValuePair<bool, string>(true, ViewModelBase.languageManager.GetString(I18NStringKey.VisualID_QuantumResi_AlertConditionsWindow_ColumnHeader_Yes)));
          this.afciValues.Add(new KeyValuePair<bool, string>(false, ViewModelBase.languageManager.GetString(I18NStringKey.VisualID_QuantumResi_AlertConditionsWindow_ColumnHeader_No)));
        }
        return this.afciValues;
      }
    }

    /// <summary>
    /// Lists every LevelValuesForSwitchedLoad value once, in ascending value order, cached after
    /// the first read.
    /// </summary>
    public List<LevelValuesForSwitchedLoad> ManualOverrideValues
    {
      get
      {
        if (this.manualOverrideValues == null)
        {
          this.manualOverrideValues = new List<LevelValuesForSwitchedLoad>();
          this.manualOverrideValues = Enum.GetValues(typeof (LevelValuesForSwitchedLoad)).Cast<LevelValuesForSwitchedLoad>().ToList<LevelValuesForSwitchedLoad>();
        }
        return this.manualOverrideValues;
      }
    }

    /// <summary>
    /// The capability flags below are virtual defaults; each fixes whether a column or option is
    /// offered unless an override returns otherwise.
    /// </summary>
    public virtual bool IsFeedTypeCustomizable
    {
      get
      {
        return false;
      }
    }

    public virtual bool IsAFCISupported
    {
      get
      {
        return true;
      }
    }

    public virtual bool IsManualOverrideSupported
    {
      get
      {
        return true;
      }
    }

    public virtual bool IsMinimumLevelSupported
    {
      get
      {
        return false;
      }
    }

    public virtual bool IsFixtureWattageSupported
    {
      get
      {
        return true;
      }
    }

    public virtual bool IsLampWattageSupported
    {
      get
      {
        return false;
      }
    }

    public virtual bool IsLampQuantitySupported
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// True when at least one offered load type supports color temperature, so it follows the
    /// product-type filtering in LoadTypesWithDisplayString.
    /// </summary>
    public virtual bool IsColorTemperatureSupported
    {
      get
      {
        return this.LoadTypesWithDisplayString.Any<KeyValuePair<string, LoadType>>((Func<KeyValuePair<string, LoadType>, bool>) (lT => lT.Value.IsColorTemperatureSupported()));
      }
    }

    public virtual bool IsNightlightSupported
    {
      get
      {
        return false;
      }
    }

    public virtual bool IsBallastDriverSupported
    {
      get
      {
        return false;
      }
    }

    public virtual bool IsIntegratedControlColumnVisible
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Depends only on the configured product type, not on the project or its loads.
    /// </summary>
    public bool IsAddressColumnVisible
    {
      get
      {
        return GulliverConfiguration.Instance.ProductType == ProductType.Quantum;
      }
    }

    /// <summary>
    /// Fetches the preference group once and keys each child preference by its model view Id,
    /// converted to PreferenceInfoType. Dictionary.Add throws if two preferences share an Id.
    /// </summary>
    public virtual Dictionary<PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnDefineLoadsPreferences
    {
      get
      {
        if (this.customizeColumnDefineLoadsPreferences == null)
        {
          this.customizeColumnDefineLoadsPreferences = new Dictionary<PreferenceInfoType, GlobalPreferenceModelView>();
          foreach (GlobalPreference globalPreference in PreferenceGroup.Fetch(Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.PreferenceGroupType.CustomizeColumnDefineLoads.Code).ChildGlobalPreference)
          {
            GlobalPreferenceModelView modelView = ModelViewCache.GetModelView<GlobalPreferenceModelView>((IDomainObject) globalPreference);
            this.customizeColumnDefineLoadsPreferences.Add((PreferenceInfoType) (int) ((PreferenceModelViewBase) modelView).Id, modelView);
          }
        }
        return this.customizeColumnDefineLoadsPreferences;
      }
    }

    /// <summary>
    /// Both accessors dereference SelectedSwitchLegModelView, so they assume a fixture-assignment
    /// load is selected. The text is parsed into an integer, where -1 turns emergency off and any
    /// other value sets the level.
    /// </summary>
    public string EmergencyLevel
    {
      get
      {
        return this.SelectedSwitchLegModelView.EmergencyLevel.ToString((IFormatProvider) CultureInfo.CurrentUICulture);
      }
      set
      {
        int result = 0;
        try
        {
          if (int.TryParse(value, out result))
          {
            // Any value other than -1 first runs AskIfALCRsAreNeededOrNot, before the level is
            // stored.
            if (result != -1)
              this.AskIfALCRsAreNeededOrNot();
            this.SelectedSwitchLegModelView.EmergencyLevel = result;
            this.PublishEmergencyChangeEvent();
          }
          else
          {
            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.VisualID_Global_Generic_Warning_InvalidUserInput_ErrorMessage, I18NManager.CurrentUICulture), false, new int?());
            // Rejected text is not stored. The property change is queued through the dispatcher at
            // Render priority, so it runs after the current binding update and the cell can show
            // the stored value again.
            this.RaisePropertyChangedEventAsync("EmergencyLevel", DispatcherPriority.Render);
          }
        }
        catch (PreValidationException ex)
        {
          // On a rule failure, the attempted value is passed to the failure handler. A -1 value
          // means emergency off with a level of -1. For a Cct switch leg, any other value is
          // converted with GetColorTempPercentage; otherwise it is passed through as is. For
          // example, 50 on a non-Cct leg is passed as 50 with emergency on.
          int cctPercentage = -1;
          bool isEmergenecyOn = false;
          if (result != -1)
          {
            isEmergenecyOn = true;
            if (this.SelectedSwitchLegModelView.ControlType == ControlType.CCT)
              cctPercentage = this.SelectedSwitchLegModelView.GetColorTempPercentage((ushort) result);
            else
              cctPercentage = result;
          }
          // The emergency change is published only when the handler reports success, but the cell
          // is always refreshed so it matches the model afterwards.
          if (ApplicationViewModel.Instance.HandleEmergencyModeTypeAssignmentFailure(this.SelectedSwitchLegModelView, ex.BusinessRulesErrorCodeEnum, ex.Message, isEmergenecyOn, cctPercentage))
            this.PublishEmergencyChangeEvent();
          this.RaisePropertyChangedEventAsync("EmergencyLevel", DispatcherPriority.Render);
        }
      }
    }

    /// <summary>
    /// Reads the emitter's emergency power-on intensity. When the selection is not an emitter
    /// assignment, or it has no power-on state, the getter returns "-1", the same value the setter
    /// treats as emergency off.
    /// </summary>
    public string EmergencyLevelForDaliCCT
    {
      get
      {
        PowerOnState emergencyPowerOnState = (this.SelectedLoadViewModel as EmitterFixtureAssignmentViewModel)?.EmitterModelView.EmergencyPowerOnState;
        if (emergencyPowerOnState != null)
          return emergencyPowerOnState.Intensity.ToString((IFormatProvider) CultureInfo.CurrentUICulture);
        return (-1).ToString();
      }
      set
      {
        try
        {
          // A null value from the binding changes nothing.
          if (value == null)
            return;
          int result = 0;
          if (int.TryParse(value, out result))
          {
            // Writing assumes the selected load is an EmitterFixtureAssignmentViewModel.
            EmitterModelView emitterModelView = ((EmitterFixtureAssignmentViewModel) this.SelectedLoadViewModel).EmitterModelView;
            // -1 only switches emergency mode off and leaves the stored intensity as it was. Any
            // other integer switches emergency mode on and then stores the value as the intensity.
            if (result == -1)
            {
              emitterModelView.IsEmergencyModeOn = false;
            }
            else
            {
              emitterModelView.IsEmergencyModeOn = true;
              emitterModelView.EmergencyPowerOnState.Intensity = (uint) result;
            }
          }
          else
          {
            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.VisualID_Global_Generic_Warning_InvalidUserInput_ErrorMessage, I18NManager.CurrentUICulture), false, new int?());
            this.RaisePropertyChangedEventAsync("EmergencyLevelForDaliCCT", DispatcherPriority.Render);
          }
        }
        catch (PreValidationException ex)
        {
          // A rule failure is shown as information, and the cell is refreshed to the model's
          // value.
          this.MessageDialogService.ShowInformation(ex.Message, (string) null, false);
          this.RaisePropertyChangedEventAsync("EmergencyLevelForDaliCCT", DispatcherPriority.Render);
        }
      }
    }

    /// <summary>
    /// Stores any integer directly on the selected switch leg. Unparseable text shows an error and
    /// refreshes the cell.
    /// </summary>
    public string NightlightLevel
    {
      get
      {
        return this.SelectedSwitchLegModelView.NightlightLevel.ToString((IFormatProvider) CultureInfo.CurrentUICulture);
      }
      set
      {
        try
        {
          int result;
          if (int.TryParse(value, out result))
          {
            this.SelectedSwitchLegModelView.NightlightLevel = result;
          }
          else
          {
            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.VisualID_Global_Generic_Warning_InvalidUserInput_ErrorMessage, I18NManager.CurrentUICulture), false, new int?());
            this.RaisePropertyChangedEventAsync("NightlightLevel", DispatcherPriority.Render);
          }
        }
        catch (PreValidationException ex)
        {
          // A rule failure is reported with the exception's own message.
          this.MessageDialogService.ShowError(ex.Message, false, new int?());
        }
      }
    }

    public string LedCenterOfExcellenceAddress
    {
      get
      {
        // Fetched from the string manager on every read rather than cached.
        return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.VisualID_Quantum_QWC_LED_Center_Of_Excellence_Address);
      }
    }

    /// <summary>
    /// True when any offered load type passes IsOblaniaLinearOrSmartLamp, so the answer changes with
    /// the product-type filtering.
    /// </summary>
    public bool IsOblaniaSystemAvailable
    {
      get
      {
        return this.LoadTypesWithDisplayString.Any<KeyValuePair<string, LoadType>>((Func<KeyValuePair<string, LoadType>, bool>) (lT => lT.Value.IsOblaniaLinearOrSmartLamp()));
      }
    }

    public bool SupportsRobinTrimKitConfiguration
    {
      get
      {
        return GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi;
      }
    }

    /// <summary>
    /// True with either a qualifying load type or at least one controller of the
    /// FixtureControllerType.ECoSystem type in the project, checked by counting them on every read.
    /// </summary>
    public bool IsPowerOnLevelAvailable
    {
      get
      {
        return this.IsOblaniaSystemAvailable || FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.ECoSystem).Count != 0;
      }
    }
    
    /// <summary>
    /// A null value is allowed and is compared like any other value. A change re-queries
    /// AddNewZoneCommand.
    /// </summary>
    public ushort? LoadsCount
    {
      get
      {
        return this.loadsCount;
      }
      set
      {
        if (this.loadsCount != value)
        {
          this.loadsCount = value;
          this.OnPropertyChanged("LoadsCount");
          this.RaiseCanExecuteChanged(this.AddNewZoneCommand);
        }
      }
    }

    /// <summary>
    /// The new value is compared with the old one before any coercion. When IsRa3Project's product
    /// type is configured and the value is not an offered smart-lamp type, the value is replaced by
    /// the first offered type, or by LoadType.Dimming if none is offered. For example, an unlisted
    /// type with the list [A, B] becomes A.
    /// </summary>
    public LoadType SelectedLoadType
    {
      get
      {
        return this.selectedLoadType;
      }
      set
      {
        if (this.selectedLoadType == value)
          return;
        if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi && !this.SmartLampLoadTypesWithDisplayString.Any<KeyValuePair<string, LoadType>>((Func<KeyValuePair<string, LoadType>, bool>) (item => item.Value == value)))
          value = !this.SmartLampLoadTypesWithDisplayString.Any<KeyValuePair<string, LoadType>>() ? LoadType.Dimming : this.SmartLampLoadTypesWithDisplayString.First<KeyValuePair<string, LoadType>>().Value;
        this.selectedLoadType = value;
        this.OnPropertyChanged("SelectedLoadType");
        // Re-queried because the chosen load type changes whether a new zone can be added.
        this.RaiseCanExecuteChanged((ICommand) this.AddNewZoneCommand);
      }
    }

    /// <summary>
    /// Fixed at 99 regardless of project or product type.
    /// </summary>
    public int MaxZonableCount
    {
      get
      {
        return 99;
      }
    }

    /// <summary>
    /// Reads the same product-type check as SupportsRobinTrimKitConfiguration.
    /// </summary>
    public bool IsRa3Project
    {
      get
      {
        return GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi;
      }
    }

    /// <summary>
    /// True only when neither the HideSLOnlyLoadType nor the EnableDynamicSH feature flag is
    /// enabled for the project's country and IsRa3Project is true. Turning either flag on makes it
    /// false.
    /// </summary>
    public bool IsLoadTypeUnavailable
    {
      get
      {
        return !ProjectModelView.Instance.LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsFeatureFlagEnabledForLocation(FeatureFlagType.HideSLOnlyLoadType) && !ProjectModelView.Instance.LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsFeatureFlagEnabledForLocation(FeatureFlagType.EnableDynamicSH) && this.IsRa3Project;
      }
    }
  }
}
