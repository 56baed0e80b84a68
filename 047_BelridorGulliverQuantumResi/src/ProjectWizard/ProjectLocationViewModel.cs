/*
 * Drives the location step shared by the project wizard and the project properties dialog. It
 * holds the chosen country, state and city and cascades each choice downward: setting a country
 * fills the state list, which selects the first state, which fills the city list, which selects
 * the alphabetically first city. Every city choice reaches SubmitLocation, which stores it as a
 * global user default in NewProjectSettings mode and writes it into the open project otherwise.
 * Subscribed events decide when a city is loaded from saved preferences, from the project or by
 * ID, and SetLocationBasedOnPreferences applies that city by writing the backing fields directly
 * so the cascade is skipped. When a city change alters the project's voltages or plug type, the
 * model info caches are cleared and the device picker is told to reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

/// <summary>
/// One instance lives in each UI context (wizard or properties dialog), and base.UIContext together
/// with selectedProjectSettingsMode decides where every edit is written.
/// </summary>
public class ProjectLocationViewModel : PrivacyNoticeAwareViewModelBase
{
  private LocationCountryModelView selectedCountry;

  private LocationStateModelView selectedState;

  private LocationCityModelView selectedCity;

  private ContextualValue<bool> isVisible;

  private ContextualValue<bool> isCityDetailVisible;

  private LocationStateModelViewReadOnlyCollection locationStates;

  private LocationCityModelViewCollection locationCities;

  /// <summary>
  /// Nullable, so null, false and true are three distinct states for the city details panel; the
  /// setter treats null and false as different.
  /// </summary>
  private bool? showCityDetails;

  /// <summary>
  /// Set true by OnProjectWizardOpenedForOldDB and false by OnProjectWizardOpenedForNewDB; while
  /// true, LoadLocationPrefrences in the wizard ignores the saved global city and uses the
  /// project's city instead.
  /// </summary>
  private bool projectWizardOpenedForOldDB;

  /// <summary>
  /// Stays at the enum default unless Initialize finds an open project, in which case it becomes
  /// CurrentProjectSettings; afterwards only OnProjectOptionsSettingsModeChanged changes it.
  /// </summary>
  private ProjectSettingsMode selectedProjectSettingsMode;

  private PreferenceManagerModelView preferenceManager;

  /// <summary>
  /// UpdateProjectLocationSettingsModeFromPreferences compares the project's city ID to this value,
  /// and a project city with a different ID forces SpecifyProjectLocation mode.
  /// </summary>
  private const uint defaultLocationCityId = 100u;

  /// <summary>
  /// Makes OnProjectPropertiesOpened load the location settings only the first time it fires for
  /// this instance.
  /// </summary>
  private bool isLocationPrefrenceLoaded;

  private ProjectLocationSettingsMode selectedProjectLocationSettingsMode;

  /// <summary>
  /// The SelectedCity setter and SetLocationBasedOnPreferences cast DeleteCustomCityCommand back to
  /// DelegateCommand&lt;LocationCityModelView&gt; to refresh it, so that command must keep this
  /// type.
  /// </summary>
  protected override void ConfigureCommands()
  {
    base.ConfigureCommands();
    AddCustomCityCommand = new DelegateCommand<LocationCityModelView>(AddCustomCity);
    DeleteCustomCityCommand = new DelegateCommand<LocationCityModelView>(DeleteCustomCity, CanExecuteDeleteCustomCity);
    UpdateSelectedCityNameCommand = new DelegateCommand<object>(UpdateSelectedCityName);
    LocationValueModifiedCommand = new DelegateCommand<object>(LocationValueModified);
    UpdateProjectLocationSettingsCommand = new DelegateCommand<object>(UpdateProjectLocationSettings);
  }

  /// <summary>
  /// The filters make sure the cast in OnProjectOptionsSettingsModeChanged always receives a
  /// ProjectSettingsMode from the properties dialog, and that OnSelectedCityChanged only hears city
  /// selections published from the wizard context.
  /// </summary>
  protected override void ConfigureEventSubscriptions()
  {
    base.ConfigureEventSubscriptions();
    this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectOptionsSettingsModeChanged, QuantumResiUICommunicationType.ProjectOptionsSettingsModeChanged, (UICommunicationEventArgs args) => args.UIContext == QuantumResiUIContext.ProjectProperties && args.Data is ProjectSettingsMode);
    this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectSettingsChanged, QuantumResiUICommunicationType.ProjectSettingsImported);
    SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectedCityChanged, (UIEventArgs args) => args.UIContext == QuantumResiUIContext.ProjectWizard && args.Data is LocationCityModelView);
    this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectLoaded, UICommunicationType.ProjectLoaded);
    this.SubscribeToUICommunicationEvent<UICommunicationEvent>(SavePreferenceForSelectedCity, QuantumResiUICommunicationType.ProjectSettingsExporting);
    this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectWizardOpenedForOldDB, UICommunicationType.ProjectWizardOpenedForOldDB);
    this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectWizardOpenedForNewDB, QuantumResiUICommunicationType.ProjectWizardOpenedForNewDB);
    this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectPropertiesOpened, QuantumResiUICommunicationType.ProjectPropertiesOpened);
  }

  /// <summary>
  /// Sets the visibility flags from the UI context and, when a project is already open, starts in
  /// current-project mode so that edits go to the project rather than to user defaults.
  /// </summary>
  public override void Initialize()
  {
    base.Initialize();
    ShowCityDetails = false;
    // The main view is visible only in the wizard context.
    bool isVisible = base.UIContext == QuantumResiUIContext.ProjectWizard;
    this.isVisible = new ContextualValue<bool>(this, "IsVisible", base.UIContext, isVisible);
    // The city details area is visible in the wizard and the properties dialog; the line below
    // then sets ShowCityDetails to true only in any other context.
    isVisible = (base.UIContext == QuantumResiUIContext.ProjectWizard || base.UIContext == QuantumResiUIContext.ProjectProperties);
    isCityDetailVisible = new ContextualValue<bool>(this, "IsVisible", base.UIContext, isVisible);
    ShowCityDetails = !isVisible;
    preferenceManager = PreferenceManagerModelView.GetInstance;
    if (!ProjectModelView.IsProjectNull)
    {
      selectedProjectSettingsMode = ProjectSettingsMode.CurrentProjectSettings;
    }
  }

  public ICommand LocationValueModifiedCommand { get; private set; }

  public ICommand AddCustomCityCommand { get; private set; }

  /// <summary>
  /// Uses the passed city as the template for a new custom city in the same state. Assigning the
  /// result to SelectedCity runs the full setter, which submits the location and may reload
  /// devices. The details panel is then opened so the user can edit the new city's coordinates. A
  /// null argument does nothing.
  /// </summary>
  private void AddCustomCity(LocationCityModelView selectedCity)
  {
    if (selectedCity != null)
    {
      LocationStateModelView locationStateModelView = selectedCity.LocationStateModelView;
      SelectedCity = locationStateModelView.AddNewLocationCity(selectedCity);
      InitializeCity();
      ShowCityDetails = true;
    }
  }

  public ICommand UpdateProjectLocationSettingsCommand { get; private set; }

  /// <summary>
  /// Arguments that are not a ProjectLocationSettingsMode are ignored. The mode is stored first
  /// because UpdateProjectLocation reads it to decide between loading preferences and fetching the
  /// city by ID.
  /// </summary>
  private void UpdateProjectLocationSettings(object commandArgs)
  {
    if (commandArgs is ProjectLocationSettingsMode projectLocationSettingsMode)
    {
      SelectedProjectLocationSettingsMode = projectLocationSettingsMode;
      UpdateProjectLocation();
    }
  }

  /// <summary>
  /// Applies only to QuantumResi or RadioRa3 products. The mode is stored as a workspace preference
  /// only when the properties dialog is editing new-project settings; every other case, the wizard
  /// included, uses the current-project preference.
  /// </summary>
  public void SetProjectLocationSettingsPreferenceValue()
  {
    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
    {
      preferenceManager.SetPreferenceValue(PreferenceInfoType.ProjectLocationSettings, (base.UIContext == QuantumResiUIContext.ProjectProperties && selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings) ? PreferenceTypes.Global : PreferenceTypes.Project, SelectedProjectLocationSettingsMode);
    }
  }

  public ICommand DeleteCustomCityCommand { get; private set; }

  /// <summary>
  /// Ignores its argument and checks the current selectedCity field, so the delete button follows
  /// the current selection's Editable flag; the SelectedCity setter raises CanExecuteChanged to
  /// keep this current.
  /// </summary>
  private bool CanExecuteDeleteCustomCity(LocationCityModelView city)
  {
    if (selectedCity == null)
    {
      return false;
    }
    return selectedCity.Editable;
  }

  /// <summary>
  /// Deletes only after the user confirms. If the deleted name was the project's selected city or
  /// the saved global city name, that reference moves to the first city still in the same state,
  /// taken by index rather than by name; for example, deleting "X" from a state that still holds B
  /// and A, in that order, points it at B. If the state is now empty, neither reference is changed.
  /// Finally the city name is saved again as a global preference when in new-settings mode.
  /// </summary>
  private void DeleteCustomCity(LocationCityModelView city)
  {
    if (city != null && base.MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.AreYouSureYouWantToDeleteCityFromCityList, city.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
    {
      city.Delete();
      if (!ProjectModelView.IsProjectNull && city.Name == ProjectModelView.GetInstance.SelectedCityName && city.LocationStateModelView.LocationCityModelViewCollection.Count > 0)
      {
        ProjectModelView.GetInstance.SelectedCityName = city.LocationStateModelView.LocationCityModelViewCollection[0].Name;
      }
      string text = string.Empty;
      PreferenceDomainObjectBase globalPreference = PreferenceManagerModelView.GetInstance.GetGlobalPreference(PreferenceInfoType.Location_SelectedCityName);
      if (globalPreference != null)
      {
        text = globalPreference.PreferenceValue.ToString();
      }
      if (city.Name == text && city.LocationStateModelView.LocationCityModelViewCollection.Count > 0)
      {
        PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.Location_SelectedCityName, PreferenceTypes.Global, city.LocationStateModelView.LocationCityModelViewCollection[0].Name);
      }
      LocationValueModified("CityName");
    }
  }

  /// <summary>
  /// In new-settings mode the city becomes the global default and SelectedCityChanged is broadcast
  /// so other views can follow. Otherwise the city's data is saved into the open project and
  /// recorded as a current-project preference.
  /// </summary>
  private void SubmitLocation()
  {
    if (selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings)
    {
      if (SelectedCity != null)
      {
        SelectedCity.SetGlobalPreferenceForLocationCity();
        UICommunicationEventArgs e = new UICommunicationEventArgs(QuantumResiUICommunicationType.SelectedCityChanged);
        EventMessenger.PublishUICommunicationEvent(e);
      }
    }
    else
    {
      SelectedCity.SaveToProject(ProjectModelView.GetInstance);
      if (SelectedCity != null)
      {
        SelectedCity.SetCurrentProjectPreferenceForLocationCity();
      }
    }
  }

  /// <summary>
  /// Used after a custom city is added, so that coordinate bindings read the new city's values.
  /// </summary>
  private void InitializeCity()
  {
    RaisePropertyChangeOfSelectedCityProperties();
  }

  public ICommand UpdateSelectedCityNameCommand { get; private set; }

  /// <summary>
  /// When editing an existing project that already has a city, only the project's city name is
  /// updated. Otherwise the name is saved as a global preference (new-settings mode only), and an
  /// open project with no city yet takes the name too.
  /// </summary>
  private void UpdateSelectedCityName(object parameter)
  {
    if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings && ProjectModelView.GetInstance.SelectedCity != null)
    {
      ProjectModelView.GetInstance.SelectedCityName = SelectedCity.Name;
    }
    else
    {
      LocationValueModified("CityName");
      if (!ProjectModelView.IsProjectNull && ProjectModelView.GetInstance.SelectedCity == null)
      {
        ProjectModelView.GetInstance.SelectedCityName = SelectedCity.Name;
      }
    }
  }

  /// <summary>
  /// The parameter must be a property-name string, since other types fail the cast, and null does
  /// nothing. Saving happens only in new-settings mode with a city selected; in current-project
  /// mode the coordinate setters write to the project directly.
  /// </summary>
  private void LocationValueModified(object parameter)
  {
    if (parameter != null)
    {
      string propertyName = (string)parameter;
      if (selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings && SelectedCity != null)
      {
        SelectedCity.SaveAsGlobalPreference(propertyName);
      }
    }
  }

  private void LocationTimeZonesRefreshed()
  {
    OnPropertyChanged("LocationTimeZones");
  }

  /// <summary>
  /// Raises change notifications only on a real change. CanChangeCountry and CanChangeStateAndCity
  /// depend on this mode, so they are raised too, and the new mode is stored as a preference
  /// straight away.
  /// </summary>
  public ProjectLocationSettingsMode SelectedProjectLocationSettingsMode
  {
    get
    {
      return selectedProjectLocationSettingsMode;
    }
    private set
    {
      if (selectedProjectLocationSettingsMode != value)
      {
        selectedProjectLocationSettingsMode = value;
        RaisePropertyChangedEvent("SelectedProjectLocationSettingsMode");
        RaisePropertyChangedEvent("CanChangeCountry");
        RaisePropertyChangedEvent("CanChangeStateAndCity");
        SetProjectLocationSettingsPreferenceValue();
      }
    }
  }

  /// <summary>
  /// Treats null and false as different, so changing null to false raises a notification because
  /// HasValue differs even though GetValueOrDefault matches.
  /// </summary>
  public bool? ShowCityDetails
  {
    get
    {
      return showCityDetails;
    }
    set
    {
      bool? flag = showCityDetails;
      bool? flag2 = value;
      if (!(flag.GetValueOrDefault() == flag2.GetValueOrDefault() && flag.HasValue == flag2.HasValue))
      {
        showCityDetails = value;
        RaisePropertyChangedEvent("ShowCityDetails");
      }
    }
  }

  public LocationCountryModelViewReadOnlyCollection LocationCountries => ApplicationDataModelView.LocationCountryModelViewCollection;

  /// <summary>
  /// In the wizard or in new-settings mode the country is accepted and the state list cascades from
  /// it. When editing an existing project, the country changes only if CanChangeProjectCountry
  /// allows it and the user then confirms in ChangeProjectCountry; otherwise an error is shown. The
  /// notification is always raised asynchronously at render priority, so bindings re-read the
  /// stored country after the current update finishes, including when the change was refused or
  /// declined.
  /// </summary>
  public LocationCountryModelView SelectedCountry
  {
    get
    {
      return selectedCountry;
    }
    set
    {
      if (selectedCountry == value)
      {
        return;
      }
      if (base.UIContext == QuantumResiUIContext.ProjectWizard || selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings)
      {
        selectedCountry = value;
        LocationStates = selectedCountry.LocationStateModelViewCollection;
        UIEventArgs e = new UIEventArgs(base.UIContext, value);
        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(e);
      }
      else if (CanChangeProjectCountry(value))
      {
        ChangeProjectCountry(value);
      }
      else
      {
        base.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.DataDependency_LocationCountryError), false);
      }
      RaisePropertyChangedEventAsync("SelectedCountry", DispatcherPriority.Render);
    }
  }

  /// <summary>
  /// Assigning a state replaces the city list, whose setter selects the alphabetically first city,
  /// so choosing a state always changes SelectedCity as well.
  /// </summary>
  public LocationStateModelView SelectedState
  {
    get
    {
      return selectedState;
    }
    set
    {
      if (selectedState != value)
      {
        selectedState = value;
        LocationCities = selectedState.LocationCityModelViewCollection;
        RaisePropertyChangedEvent("SelectedState");
      }
    }
  }

  /// <summary>
  /// The project's voltages are captured before the new city is submitted, because SubmitLocation
  /// may write the city into the project and change them; CheckIfReloadingRequired compares them
  /// afterwards. A null city skips submission, but the reload check and the event or mode steps
  /// still run. In the properties dialog any city assignment switches the location mode to
  /// SpecifyProjectLocation, which also saves that mode.
  /// </summary>
  public LocationCityModelView SelectedCity
  {
    get
    {
      return selectedCity;
    }
    set
    {
      LocationCityModelView oldCity = selectedCity;
      VoltageTypes oldMostCommonVoltage = VoltageTypes.None;
      VoltageTypes oldAlternateVoltage = VoltageTypes.None;
      if (ProjectModelView.IsInitialized)
      {
        oldMostCommonVoltage = ProjectModelView.GetInstance.MostCommonVoltage;
        oldAlternateVoltage = ProjectModelView.GetInstance.AlternateVoltage;
      }
      selectedCity = value;
      if (selectedCity != null)
      {
        RaisePropertyChangedEvent("SelectedCity");
        SubmitLocation();
        RaisePropertyChangeOfSelectedCityProperties();
        ((DelegateCommand<LocationCityModelView>)(object)DeleteCustomCityCommand).RaiseCanExecuteChanged();
      }
      if (CheckIfReloadingRequired(oldCity, oldMostCommonVoltage, oldAlternateVoltage))
      {
        ReloadCacheAndFilterDevice();
      }
      if (base.UIContext == QuantumResiUIContext.ProjectWizard)
      {
        UIEventArgs e = new UIEventArgs(base.UIContext, value);
        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(e);
      }
      else if (base.UIContext == QuantumResiUIContext.ProjectProperties)
      {
        SelectedProjectLocationSettingsMode = ProjectLocationSettingsMode.SpecifyProjectLocation;
      }
    }
  }

  /// <summary>
  /// Auto-select mode loads the city from preferences or from the project. Any other mode fetches
  /// the city with ID 100u, the same value as defaultLocationCityId, from the model view cache and
  /// applies it. If that city is not in the cache, nothing changes.
  /// </summary>
  private void UpdateProjectLocation()
  {
    if (SelectedProjectLocationSettingsMode == ProjectLocationSettingsMode.AutoSelectFromComputerLocation)
    {
      LoadLocationPrefrences();
      return;
    }
    LocationCityModelView modelView = ModelViewCache.GetModelView<LocationCityModelView>(LocationCity.Fetch(100u));
    if (modelView != null)
    {
      SetLocationBasedOnPreferences(modelView);
    }
  }

  /// <summary>
  /// A reload is needed only when editing the current project outside the wizard, a previous city
  /// existed, and the plug type or either project voltage differs. For example, moving from a city
  /// with one plug type to a city with another plug type in the properties dialog returns true even
  /// when both voltages are unchanged.
  /// </summary>
  private bool CheckIfReloadingRequired(LocationCityModelView oldCity, VoltageTypes oldMostCommonVoltage, VoltageTypes oldAlternateVoltage)
  {
    bool result = false;
    VoltageTypes voltageTypes = VoltageTypes.None;
    VoltageTypes voltageTypes2 = VoltageTypes.None;
    if (ProjectModelView.IsInitialized)
    {
      voltageTypes2 = ProjectModelView.GetInstance.MostCommonVoltage;
      voltageTypes = ProjectModelView.GetInstance.AlternateVoltage;
    }
    if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings && base.UIContext != QuantumResiUIContext.ProjectWizard && oldCity != null && ((oldCity.TransformerPlugType != selectedCity.TransformerPlugType) || oldMostCommonVoltage != voltageTypes2 || oldAlternateVoltage != voltageTypes))
    {
      result = true;
    }
    return result;
  }

  /// <summary>
  /// The caches are cleared before filtering so the project filters fresh model info by location RF
  /// frequency and voltage; the device picker is then told to reload from the result.
  /// </summary>
  private void ReloadCacheAndFilterDevice()
  {
    Project.ClearModelInfoCachedData();
    Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.Clear();
    ProjectModelView.GetInstance.FilterModelInfosWithLocationRFFrequencyAndVoltage();
    UICommunicationEventArgs e = new UICommunicationEventArgs(QuantumResiUICommunicationType.ReLoadDevicePicker);
    EventMessenger.PublishUICommunicationEvent(e);
  }

  /// <summary>
  /// Each coordinate setter updates the selected city. In current-project mode it also combines the
  /// value and its direction through GetCoordinate into the project's signed coordinate; in other
  /// modes the project is not touched here.
  /// </summary>
  public DirectionType LongitudeDirection
  {
    get
    {
      return SelectedCity.LongitudeDirection;
    }
    set
    {
      SelectedCity.LongitudeDirection = value;
      if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
      {
        ProjectModelView.GetInstance.Longitude = LocationCityModelView.GetCoordinate(SelectedCity.LongitudeValue, value);
      }
    }
  }

  public double LongitudeValue
  {
    get
    {
      return SelectedCity.LongitudeValue;
    }
    set
    {
      SelectedCity.LongitudeValue = value;
      if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
      {
        ProjectModelView.GetInstance.Longitude = LocationCityModelView.GetCoordinate(value, SelectedCity.LongitudeDirection);
      }
    }
  }

  public DirectionType LatitudeDirection
  {
    get
    {
      return SelectedCity.LatitudeDirection;
    }
    set
    {
      SelectedCity.LatitudeDirection = value;
      if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
      {
        ProjectModelView.GetInstance.Latitude = LocationCityModelView.GetCoordinate(SelectedCity.LatitudeValue, value);
      }
    }
  }

  public double LatitudeValue
  {
    get
    {
      return SelectedCity.LatitudeValue;
    }
    set
    {
      SelectedCity.LatitudeValue = value;
      if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
      {
        ProjectModelView.GetInstance.Latitude = LocationCityModelView.GetCoordinate(value, SelectedCity.LatitudeDirection);
      }
    }
  }

  /// <summary>
  /// Chooses the wizard label in the wizard context and a different string key in every other
  /// context.
  /// </summary>
  public string CountryText
  {
    get
    {
      if (base.UIContext == QuantumResiUIContext.ProjectWizard)
      {
        return VisualIdManager.GetManager().GetString(I18NStringKey.ProjectSetting_Location_DisplayCountry_Text_ProjectWizard);
      }
      return VisualIdManager.GetManager().GetString(I18NStringKey.GuidedBuild_Programming_Text_Can_06);
    }
  }

  /// <summary>
  /// A new list is built on each read; latitude offers only North and South, and longitude below
  /// offers only East and West.
  /// </summary>
  public ReadOnlyCollection<DirectionType> LatitudeDirections => new ReadOnlyCollection<DirectionType>(new List<DirectionType>
  {
    DirectionType.North,
    DirectionType.South
  });

  public ReadOnlyCollection<DirectionType> LongitudeDirections => new ReadOnlyCollection<DirectionType>(new List<DirectionType>
  {
    DirectionType.East,
    DirectionType.West
  });

  /// <summary>
  /// Lists every MonthOfYear value except Unknown, in the order Enum.GetValues returns them, which is
  /// ascending by underlying value; Weeks and Days below follow the same pattern for their enums.
  /// </summary>
  public ReadOnlyCollection<MonthOfYear> Months
  {
    get
    {
      List<MonthOfYear> list = new List<MonthOfYear>();
      foreach (object value in Enum.GetValues(typeof(MonthOfYear)))
      {
        if ((MonthOfYear)value != MonthOfYear.Unknown)
        {
          list.Add((MonthOfYear)value);
        }
      }
      return new ReadOnlyCollection<MonthOfYear>(list);
    }
  }

  public ReadOnlyCollection<WeekOfMonth> Weeks
  {
    get
    {
      List<WeekOfMonth> list = new List<WeekOfMonth>();
      foreach (object value in Enum.GetValues(typeof(WeekOfMonth)))
      {
        if ((WeekOfMonth)value != WeekOfMonth.Unknown)
        {
          list.Add((WeekOfMonth)value);
        }
      }
      return new ReadOnlyCollection<WeekOfMonth>(list);
    }
  }

  public ReadOnlyCollection<DayOfWeekType> Days
  {
    get
    {
      List<DayOfWeekType> list = new List<DayOfWeekType>();
      foreach (object value in Enum.GetValues(typeof(DayOfWeekType)))
      {
        if ((DayOfWeekType)value != DayOfWeekType.Unknown)
        {
          list.Add((DayOfWeekType)value);
        }
      }
      return new ReadOnlyCollection<DayOfWeekType>(list);
    }
  }

  /// <summary>
  /// Requires SpecifyProjectLocation mode and, in addition, the wizard, new-settings mode or the
  /// UpdateProjectLocationSettings feature flag. For example, the properties dialog in
  /// current-project mode with the flag off returns false even in SpecifyProjectLocation mode.
  /// </summary>
  public bool CanChangeCountry
  {
    get
    {
      if ((base.UIContext == QuantumResiUIContext.ProjectWizard || selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings || FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.UpdateProjectLocationSettings)) && SelectedProjectLocationSettingsMode == ProjectLocationSettingsMode.SpecifyProjectLocation)
      {
        return true;
      }
      return false;
    }
  }

  /// <summary>
  /// When the properties dialog edits the current project, state and city can always be changed; in
  /// every other case this follows CanChangeCountry.
  /// </summary>
  public bool CanChangeStateAndCity
  {
    get
    {
      if (selectedProjectSettingsMode != ProjectSettingsMode.CurrentProjectSettings || base.UIContext != QuantumResiUIContext.ProjectProperties)
      {
        return CanChangeCountry;
      }
      return true;
    }
  }

  /// <summary>
  /// Only QuantumResi or RadioRa3 products allow the mode to change, and then only in the wizard or
  /// when editing new-project settings.
  /// </summary>
  public bool CanChangeProjectLocationSettingsMode
  {
    get
    {
      if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
      {
        return base.UIContext == QuantumResiUIContext.ProjectWizard || selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings;
      }
      return false;
    }
  }

  public virtual ContextualValue<bool> IsVisible => isVisible;

  public virtual ContextualValue<bool> IsCityDetailVisible => isCityDetailVisible;

  /// <summary>
  /// Setting the list also selects its first state, which in turn fills the cities and selects and
  /// submits a city before the list change is announced. The collection must not be empty, since
  /// First throws on an empty sequence.
  /// </summary>
  public LocationStateModelViewReadOnlyCollection LocationStates
  {
    get
    {
      return locationStates;
    }
    private set
    {
      locationStates = value;
      SelectedState = LocationStates.First();
      RaisePropertyChangedEvent("LocationStates");
    }
  }

  /// <summary>
  /// Selects the city that comes first by Name, for example Albany before Boston, and maps it back
  /// to the instance held in the collection. An empty list makes FirstOrDefault return null, so
  /// SelectedCity becomes null.
  /// </summary>
  public LocationCityModelViewCollection LocationCities
  {
    get
    {
      return locationCities;
    }
    private set
    {
      locationCities = value;
      IEnumerable<LocationCityModelView> enumerable = locationCities.OrderBy((LocationCityModelView loc) => loc.Name);
      SelectedCity = locationCities.FindModelView(enumerable.FirstOrDefault());
      RaisePropertyChangedEvent("LocationCities");
    }
  }

  /// <summary>
  /// Runs on the UI thread. In new-settings mode, or in the wizard for a new database, the saved
  /// global state ID and city name are used when both exist. The city is matched by invariant name,
  /// then by application city name and state, and failing both a custom city with the saved name is
  /// created from the state's first city and given default values from preferences. Otherwise the
  /// project's state is searched for the project's city by display name. A city that is found is
  /// applied without running the setter cascade.
  /// </summary>
  [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Not Initialized")]
  private void LoadLocationPrefrences()
  {
    RunOnUIThread(delegate
    {
      LocationCityModelView locationCityModelView = null;
      PreferenceDomainObjectBase globalPreference = preferenceManager.GetGlobalPreference(PreferenceInfoType.Location_SelectedStateID);
      PreferenceDomainObjectBase globalPreference2 = preferenceManager.GetGlobalPreference(PreferenceInfoType.Location_SelectedCityName);
      if ((selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings || (base.UIContext == QuantumResiUIContext.ProjectWizard && !projectWizardOpenedForOldDB)) && globalPreference != null && globalPreference2 != null)
      {
        // Returns without changing anything when the state ID preference is not stored, even
        // though a global value was read above.
        if (!PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.Location_SelectedStateID))
        {
          return;
        }
        uint id = Convert.ToUInt32(globalPreference.PreferenceValue);
        string selectedCityName = globalPreference2.PreferenceValue.ToString();
        LocationStateModelView modelView = ModelViewCache.GetModelView<LocationStateModelView>(LocationState.FetchFromIdOrDefault(id));
        locationCityModelView = modelView.LocationCityModelViewCollection.FirstOrDefault((LocationCityModelView city) => city.InvariantCultureName == selectedCityName);
        locationCityModelView = locationCityModelView ?? modelView.GetApplicationCityByNameAndState(selectedCityName);
        if (locationCityModelView == null)
        {
          LocationTimeZone.Fetch(Convert.ToUInt32(Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.Location_CustomCityTimeZone, PreferenceTypes.Global).PreferenceValue));
          locationCityModelView = modelView.AddNewLocationCity(modelView.LocationCityModelViewCollection[0]);
          ((DomainObjectModelViewBase)locationCityModelView).Name = selectedCityName;
          locationCityModelView.InitializeDefaultValuesForCustomCityFromPreferences();
        }
      }
      else
      {
        locationCityModelView = ProjectModelView.GetInstance.SelectedState.LocationCityModelViewCollection.FirstOrDefault((LocationCityModelView p) => p.DisplayName == ProjectModelView.GetInstance.SelectedCityName);
      }
      if (locationCityModelView != null)
      {
        SetLocationBasedOnPreferences(locationCityModelView);
      }
    });
  }

  /// <summary>
  /// Compares against the alphabetically first city of the new country's first state. The change is
  /// allowed only with the UpdateProjectLocationSettings feature flag on and when load circuit
  /// rating, international voltage guide, second voltage, RF frequency and plug type all match the
  /// current ones; any difference returns false.
  /// </summary>
  private bool CanChangeProjectCountry(LocationCountryModelView newCountry)
  {
    LocationCityModelView locationCityModelView = newCountry.LocationStateModelViewCollection[0].LocationCityModelViewCollection.OrderBy((LocationCityModelView city) => city.Name).First();
    if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.UpdateProjectLocationSettings) && SelectedCountry.CountryInfo.LoadCircuitRating == newCountry.CountryInfo.LoadCircuitRating && SelectedCity.IntlVoltGuide == locationCityModelView.IntlVoltGuide && SelectedCity.SecondVoltage == locationCityModelView.SecondVoltage && SelectedCity.RFFrequency == locationCityModelView.RFFrequency)
    {
      return SelectedCity.TransformerPlugType == locationCityModelView.TransformerPlugType;
    }
    return false;
  }

  /// <summary>
  /// Acts only if the user picks the left option. The field is written directly to skip the
  /// setter's checks, and the state cascade then selects and submits a city for the new country.
  /// The popup closes, and the project is saved before it is closed, in that order. Declining
  /// leaves everything unchanged.
  /// </summary>
  private void ChangeProjectCountry(LocationCountryModelView newCountry)
  {
    if (base.MessageDialogService.ShowDualStateMessageBox(languageManager.GetString(I18NStringKey.ChangingCountryCauseProjReload), languageManager.GetString(I18NStringKey.CauseProjectToCloseAndReopen), languageManager.GetString(I18NStringKey.ChangeCountryAndCloseProject), languageManager.GetString(I18NStringKey.KeepOriginalCountrySetting), CustomDialogIcons.Warning) == DualStateDialogResult.Button1)
    {
      selectedCountry = newCountry;
      LocationStates = selectedCountry.LocationStateModelViewCollection;
      ClosePopupView("ProjectProperties");
      EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.SaveProject));
      EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.CloseProjectRequested));
    }
  }

  /// <summary>
  /// The wizard and new-settings mode read the saved global location mode. The properties dialog
  /// editing a project reads the project preference, then forces SpecifyProjectLocation when the
  /// project's city has an ID other than defaultLocationCityId. The mode must be set before
  /// UpdateProjectLocation, which reads it to choose a city, and the country check runs last on the
  /// result.
  /// </summary>
  private void UpdateProjectLocationSettingsModeFromPreferences()
  {
    if (base.UIContext == QuantumResiUIContext.ProjectWizard || selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings)
    {
      PreferenceDomainObjectBase globalPreference = preferenceManager.GetGlobalPreference(PreferenceInfoType.ProjectLocationSettings);
      if (globalPreference != null)
      {
        SelectedProjectLocationSettingsMode = (ProjectLocationSettingsMode)globalPreference.PreferenceValue;
      }
    }
    else
    {
      PreferenceDomainObjectBase projectPreference = preferenceManager.GetProjectPreference(PreferenceInfoType.ProjectLocationSettings);
      if (projectPreference != null)
      {
        SelectedProjectLocationSettingsMode = (ProjectLocationSettingsMode)projectPreference.PreferenceValue;
      }
      if (!ProjectModelView.IsProjectNull)
      {
        LocationCityModelView projectCity = ProjectModelView.GetInstance.SelectedState.LocationCityModelViewCollection.FirstOrDefault((LocationCityModelView p) => p.DisplayName == ProjectModelView.GetInstance.SelectedCityName);
        if (projectCity != null && projectCity.LocationCityID != defaultLocationCityId)
        {
          SelectedProjectLocationSettingsMode = ProjectLocationSettingsMode.SpecifyProjectLocation;
        }
      }
    }
    UpdateProjectLocation();
    HandleSanctionedCountry();
  }

  /// <summary>
  /// A country whose Id is a key in the sanction list is replaced by the country with Id 1 through
  /// the SelectedCountry setter, so the usual cascade and project-mode checks apply to the
  /// replacement.
  /// </summary>
  private void HandleSanctionedCountry()
  {
    if (SelectedCountry != null && LocationUtility.GetSanctionCountries().ContainsKey(SelectedCountry.Id))
    {
      SelectedCountry = LocationCountries.First((LocationCountryModelView country) => country.Id == 1);
    }
  }

  /// <summary>
  /// The backing fields are written directly because the setters would cascade and reset the state
  /// and city to the first entries. The submission steps of the SelectedCity setter are then
  /// repeated, without its reload check, wizard event or forced SpecifyProjectLocation mode. All
  /// list and selection notifications are raised afterwards so bindings see one consistent set of
  /// values.
  /// </summary>
  private void SetLocationBasedOnPreferences(LocationCityModelView defaultCity)
  {
    selectedCountry = (LocationCountryModelView)defaultCity.LocationStateModelView.ParentModelView;
    locationStates = selectedCountry.LocationStateModelViewCollection;
    selectedState = defaultCity.LocationStateModelView;
    locationCities = selectedState.LocationCityModelViewCollection;
    selectedCity = defaultCity;
    if (selectedCity != null)
    {
      RaisePropertyChangedEvent("SelectedCity");
      SubmitLocation();
      RaisePropertyChangeOfSelectedCityProperties();
      ((DelegateCommand<LocationCityModelView>)(object)DeleteCustomCityCommand).RaiseCanExecuteChanged();
    }
    RaisePropertyChangedEvent("LocationCities");
    RaisePropertyChangedEvent("SelectedState");
    RaisePropertyChangedEvent("LocationStates");
    RaisePropertyChangedEvent("SelectedCountry");
    RaisePropertyChangedEvent("LocationCountries");
    if (base.UIContext == QuantumResiUIContext.ProjectWizard || selectedProjectSettingsMode == ProjectSettingsMode.NewProjectSettings)
    {
      UIEventArgs e = new UIEventArgs(base.UIContext, selectedCountry);
      EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(e);
    }
  }

  /// <summary>
  /// The coordinate properties read through SelectedCity, so they must be re-raised whenever the
  /// city object changes.
  /// </summary>
  private void RaisePropertyChangeOfSelectedCityProperties()
  {
    RaisePropertyChangedEvent("LatitudeValue");
    RaisePropertyChangedEvent("LatitudeDirection");
    RaisePropertyChangedEvent("LongitudeValue");
    RaisePropertyChangedEvent("LongitudeDirection");
    RaisePropertyChangedEvent("SelectedCityName");
  }

  /// <summary>
  /// Only a real change of mode reloads anything. Switching to current-project settings loads the
  /// project's city, while other modes re-read the location mode from preferences. The permission
  /// properties depend on the mode, so they are refreshed afterwards.
  /// </summary>
  private void OnProjectOptionsSettingsModeChanged(UIEventArgs uiEventArgs)
  {
    ProjectSettingsMode projectSettingsMode = (ProjectSettingsMode)uiEventArgs.Data;
    if (selectedProjectSettingsMode != projectSettingsMode)
    {
      selectedProjectSettingsMode = projectSettingsMode;
      if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
      {
        LoadLocationPrefrences();
      }
      else
      {
        UpdateProjectLocationSettingsModeFromPreferences();
      }
      RaisePropertyChangedEvent("CanChangeCountry");
      RaisePropertyChangedEvent("CanChangeStateAndCity");
      RaisePropertyChangedEvent("CanChangeProjectLocationSettingsMode");
    }
  }

  private void OnProjectSettingsChanged(UIEventArgs uiEventArgs)
  {
    UpdateProjectLocationSettingsModeFromPreferences();
  }

  /// <summary>
  /// Only a properties-dialog instance editing the current project reacts to a city selected in the
  /// wizard, by reloading its location.
  /// </summary>
  private void OnSelectedCityChanged(UIEventArgs eventArgs)
  {
    if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings && base.UIContext == QuantumResiUIContext.ProjectProperties)
    {
      LoadLocationPrefrences();
    }
  }

  /// <summary>
  /// Submits the current city before settings are exported, so the stored preference matches the
  /// screen.
  /// </summary>
  private void SavePreferenceForSelectedCity(UICommunicationEventArgs args)
  {
    SubmitLocation();
  }

  /// <summary>
  /// Records the old-database flag before loading, because LoadLocationPrefrences reads it to
  /// ignore saved global preferences.
  /// </summary>
  private void OnProjectWizardOpenedForOldDB(UIEventArgs eventArgs)
  {
    projectWizardOpenedForOldDB = true;
    LoadLocationPrefrences();
  }

  private void OnProjectWizardOpenedForNewDB(UIEventArgs eventArgs)
  {
    projectWizardOpenedForOldDB = false;
    UpdateProjectLocationSettingsModeFromPreferences();
    SetProjectLocationSettingsPreferenceValue();
  }

  /// <summary>
  /// Loads only on the first opening for this instance; later openings keep the location already
  /// shown.
  /// </summary>
  private void OnProjectPropertiesOpened(UICommunicationEventArgs args)
  {
    if (!isLocationPrefrenceLoaded)
    {
      isLocationPrefrenceLoaded = true;
      UpdateProjectLocationSettingsModeFromPreferences();
    }
  }

  /// <summary>
  /// Reads the global location, voltage, phase, frequency, second-voltage and RF preferences, plus
  /// the faceplate color, system and opening type preferences for each sorted faceplate group, and
  /// writes each one back as a global workspace preference. Faceplate system and opening types are
  /// read only for groups whose style can change.
  /// </summary>
  private void OnProjectLoaded(UICommunicationEventArgs args)
  {
    PreferenceDomainObjectBase globalPreference = preferenceManager.GetGlobalPreference(PreferenceInfoType.Location_SelectedStateID);
    PreferenceDomainObjectBase globalPreference2 = preferenceManager.GetGlobalPreference(PreferenceInfoType.Location_SelectedCityName);
    PreferenceDomainObjectBase globalPreference4 = preferenceManager.GetGlobalPreference(PreferenceInfoType.IntGuidelineVoltageInfo);
    PreferenceDomainObjectBase globalPreference6 = preferenceManager.GetGlobalPreference(PreferenceInfoType.IntGuidelinePhaseInfo);
    PreferenceDomainObjectBase globalPreference7 = preferenceManager.GetGlobalPreference(PreferenceInfoType.IntGuidelineSecondVoltageInfo);
    PreferenceDomainObjectBase globalPreference5 = preferenceManager.GetGlobalPreference(PreferenceInfoType.IntlGuidelineFrequencyInfo);
    PreferenceDomainObjectBase globalPreference8 = preferenceManager.GetGlobalPreference(PreferenceInfoType.RFPropductFrequency);
    Dictionary<PreferenceInfoType, object> dictionary = new Dictionary<PreferenceInfoType, object>();
    foreach (FaceplateSystemGroupInfo childFaceplateSystemGroupColor in Project.GetSortedChildFaceplateSystemGroupColors(GulliverConfiguration.Instance.ProductType, PreferenceTypes.Global))
    {
      PreferenceInfoType colorPreferenceInfoType = FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(childFaceplateSystemGroupColor);
      PreferenceDomainObjectBase globalPreference9 = preferenceManager.GetGlobalPreference(colorPreferenceInfoType);
      if (globalPreference9 != null)
      {
        dictionary.Add(colorPreferenceInfoType, globalPreference9.PreferenceValue);
      }
      if (!childFaceplateSystemGroupColor.CanChangeFaceplateStyle)
      {
        continue;
      }
      PreferenceInfoType faceplateSystemPreferenceInfoType = FaceplateSystemGroupManager.GetManager().GetFaceplateSystemPreferenceInfoType(((ModelInfoObjectBase)childFaceplateSystemGroupColor).Id);
      PreferenceInfoType openingTypePreferenceInfoType = FaceplateSystemGroupManager.GetManager().GetOpeningTypePreferenceInfoType(((ModelInfoObjectBase)childFaceplateSystemGroupColor).Id);
      PreferenceDomainObjectBase globalPreference10 = preferenceManager.GetGlobalPreference(faceplateSystemPreferenceInfoType);
      PreferenceDomainObjectBase globalPreference11 = preferenceManager.GetGlobalPreference(openingTypePreferenceInfoType);
      if (globalPreference10 != null)
      {
        dictionary.Add(faceplateSystemPreferenceInfoType, globalPreference10.PreferenceValue);
      }
      if (globalPreference11 != null)
      {
        dictionary.Add(openingTypePreferenceInfoType, globalPreference11.PreferenceValue);
      }
    }
    // Zero and -1 mean "not read". Voltage and phase are written only as a pair when both were
    // found and both are non-zero; for example, a stored voltage with no phase leaves both at 0
    // and writes neither. Frequency is paired with second voltage in the same way.
    int num = 0;
    int num2 = 0;
    int num3 = 0;
    int num4 = 0;
    int num5 = -1;
    if (globalPreference4 != null && globalPreference6 != null)
    {
      num = Convert.ToInt32(globalPreference4.PreferenceValue);
      num2 = Convert.ToInt32(globalPreference6.PreferenceValue);
    }
    if (globalPreference5 != null && globalPreference7 != null)
    {
      num3 = Convert.ToInt32(globalPreference5.PreferenceValue);
      num4 = Convert.ToInt32(globalPreference7.PreferenceValue);
    }
    if (globalPreference8 != null)
    {
      num5 = Convert.ToInt32(globalPreference8.PreferenceValue);
    }
    if (globalPreference != null && globalPreference2 != null)
    {
      uint id = Convert.ToUInt32(globalPreference.PreferenceValue);
      string selectedCityName = globalPreference2.PreferenceValue.ToString();
      RaisePropertyChangedEvent("LocationCountries");
      // The state ID is converted back to int before it is stored.
      preferenceManager.SetPreferenceValue(PreferenceInfoType.Location_SelectedStateID, PreferenceTypes.Global, Convert.ToInt32(id));
      preferenceManager.SetPreferenceValue(PreferenceInfoType.Location_SelectedCityName, PreferenceTypes.Global, selectedCityName);
    }
    if (num != 0 && num2 != 0)
    {
      preferenceManager.SetPreferenceValue(PreferenceInfoType.IntGuidelineVoltageInfo, PreferenceTypes.Global, num);
      preferenceManager.SetPreferenceValue(PreferenceInfoType.IntGuidelinePhaseInfo, PreferenceTypes.Global, num2);
    }
    if (num3 != 0 && num4 != 0)
    {
      preferenceManager.SetPreferenceValue(PreferenceInfoType.IntlGuidelineFrequencyInfo, PreferenceTypes.Global, num3);
      preferenceManager.SetPreferenceValue(PreferenceInfoType.IntGuidelineSecondVoltageInfo, PreferenceTypes.Global, num4);
    }
    if (num5 != -1)
    {
      preferenceManager.SetPreferenceValue(PreferenceInfoType.RFPropductFrequency, PreferenceTypes.Global, (RFFrequencyType)num5);
    }
    foreach (KeyValuePair<PreferenceInfoType, object> item in dictionary)
    {
      preferenceManager.SetPreferenceValue(item.Key, PreferenceTypes.Global, item.Value);
    }
  }
}
