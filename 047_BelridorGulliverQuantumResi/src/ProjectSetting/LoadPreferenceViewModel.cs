/*
 * Holds the Loads preference category for the global and project levels, and keeps each
 * preference's stored value and its display value in step. The stored value is converted into a
 * display value for the UI, and user edits are converted back. When one shade preference changes,
 * the shade type, communication configuration and group type preferences that depend on it are
 * corrected. Preferences for load types that the location does not support are marked unsupported.
 * Initialize, or a project-loaded event, must assign the category before any refresh runs.
 * Country, voltage and project events later re-run those same refresh steps.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using DomainObjectEnumerations = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using PreferenceManager = Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager;
using PreferenceUtilities = Belridor.Gulliver.DomainObjects.Preferences.PreferenceUtilities;
using SingletonPattern = Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>;
using ProductInfoHelper = Belridor.Gulliver.DomainObjects.ProductInfoHelper;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using LoadType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using ProductInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo.ProductInfo;
using ShadeType = Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType;
using ShadeGroupType = Belridor.Gulliver.InfoObjects.ModelInfo.ShadeGroupType;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using PreferenceInfoType = Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore;

#endregion Using Directives

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// View model behind the load preferences screen. The emergency, DALI emergency and intensity
    /// lists give the UI its fixed choices. The remaining members work on the preference model
    /// views found in the category's groups.
    /// </summary>
    [BelridorLogging]
    public class LoadPreferenceViewModel : ViewModelBase
    {
        #region Properies

        #region Lamps And Fixtures

        /// <summary>
        /// Filled on first read of EmergencyValues and kept for the life of this instance, so the
        /// localized texts are fetched once.
        /// </summary>
        private Dictionary<int, string> emergencyValues;
        /// <summary>
        /// Filled on first read of DaliEmergencyValues as a copy of the emergency list plus one
        /// extra entry.
        /// </summary>
        private Dictionary<int, string> daliEmergencyValues;
        /// <summary>
        /// Static, so every instance of this view model shares one cached intensity list once any
        /// of them has read it.
        /// </summary>
        private static List<ParameterValueDisplayObject> intensityLevelValueCollection;
        #endregion Lamps And Fixtures


        #region Project Settings
        /// <summary>
        /// Backing field that the refresh methods iterate directly. It stays null until Initialize
        /// or OnProjectLoaded assigns it.
        /// </summary>
        private PreferencesCategoryModelView loadTypePreferenceCategory;

        /// <summary>
        /// Gets the loads preference category model view.
        /// </summary>
        /// <value>
        /// The loads preference category model view.
        /// </value>
        public PreferencesCategoryModelView LoadsPreferenceCategory
        {
            // Returns the category as last assigned; reading it never fetches the category again.
            get
            {
                return loadTypePreferenceCategory;
            }
            // Private: only Initialize and OnProjectLoaded replace the category.
            private set
            {
                loadTypePreferenceCategory = value;
                // Raised on every assignment, even when the same category instance is assigned
                // again, so bindings re-read the groups after each project load.
                OnPropertyChanged("LoadsPreferenceCategory");
            }
        }

        #endregion Project Settings

        /// <summary>
        /// True once project-level preferences have been prepared, and false again after the
        /// application closes its project.
        /// </summary>
        private bool projectExists;

        public bool ProjectExists
        {
            get { return projectExists; }
            // Notifies only on a real change, so a repeated project load or close raises no
            // duplicate notification.
            set { if (projectExists != value)
                {
                    projectExists = value;
                    OnPropertyChanged("ProjectExists");
                }
            }
        }
        #region Lamps And Fixtures

    /// <summary>
    /// Gets the emergency values list.
    /// </summary>
    /// <value>
    /// The emergency values list.
    /// </value>
    public Dictionary<int, string> EmergencyValues
            {
                get
                {
                    // Built on first access. It can't be built in the constructor because it
                    // depends on languageManager for the localized texts.
                    if (emergencyValues == null)
                    {
                        emergencyValues = new Dictionary<int, string>();
                        // Keys are the stored emergency levels: 100 and 75 for the two power
                        // levels, 0 for off, and -1 for leaving the level unchanged.
                        emergencyValues.Add(100, languageManager.GetString(I18NStringKey.MaximumPowerFull));
                        emergencyValues.Add(75, languageManager.GetString(I18NStringKey.Reduced75PowerFull));
                        emergencyValues.Add(0, languageManager.GetString(I18NStringKey.Off));
                        emergencyValues.Add(-1, languageManager.GetString(I18NStringKey.LeaveUnchanged));
                    }
                    return emergencyValues;
                }
            }

            public static ICollection IntensityLevelValueCollection
            {
                // Built once and then returned as the same list to every caller. Callers get it
                // through ICollection, so they can't add to it without a cast.
                get
                {
                    if (intensityLevelValueCollection == null)
                    {
                        intensityLevelValueCollection = new List<ParameterValueDisplayObject>();
                        // Starts from the default slider-value parameter list for the handheld
                        // control type, then takes one entry out.
                        intensityLevelValueCollection.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.Handheld, AssignmentCommandType.SliderValue));
                        //removed CCO option
                        var ccoValue = intensityLevelValueCollection.FirstOrDefault(p => p.DisplayValue == 65280);
                        // Removes only the first matching entry. If the default list has no such
                        // entry, the list is used unchanged.
                        if (ccoValue != null)
                        {
                            intensityLevelValueCollection.Remove(ccoValue);
                        }
                    }
                    return intensityLevelValueCollection;
                }
            }

            /// <summary>
            /// Gets the DALI emergency values list.
            /// </summary>
            /// <value>
            /// The DALI emergency values list.
            /// </value>
            public Dictionary<int, string> DaliEmergencyValues
            {
                get
                {
                    // Built from EmergencyValues on first access, so it contains that list's four
                    // entries plus the entry added below.
                    if (daliEmergencyValues == null)
                    {
                        // Copying the dictionary means the extra key goes only into the DALI list
                        // and does not leak into the shared emergency list.
                        daliEmergencyValues = new Dictionary<int, string>(EmergencyValues);
                        // -2 is used only by DALI and marks emergency as disabled. The five keys
                        // are then 100, 75, 0, -1 and -2.
                        daliEmergencyValues.Add(-2, languageManager.GetString(I18NStringKey.Disabled));
                    }
                    return daliEmergencyValues;
                }
            }
        /// <summary>
        /// Gets or sets a value indicating whether [enable limited restrike].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable limited restrike]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableLimitedRestrike
        {
            // Reads from and writes to the singleton project's domain model view. This property
            // holds no state of its own and raises no change notification itself.
            get { return ProjectModelView.GetInstance.DomainModelView.EcoSystemLimitedRestrike;  }
            set
            {
                ProjectModelView.GetInstance.DomainModelView.EcoSystemLimitedRestrike = value;
            }
        }
        #endregion Lamps And Fixtures

        #endregion Proeprties

        /// <summary>
        /// Bound by the UI with a List&lt;object&gt; parameter: index 0 is the new value, index 1
        /// the preference model view, and index 2 the previous value.
        /// </summary>
        public ICommand PreferenceValueModifiedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Fetched from BelridorLogging on every access, not stored in a field.
        /// </summary>
        private static ILogger<LoadPreferenceViewModel> Log
        {
            get { return BelridorLogging<LoadPreferenceViewModel>.Log; }
        }

        /// <summary>
        /// Order matters: the category must be fetched before the display-value and support passes,
        /// because both walk its groups. Global is always set up; project-level preferences are set
        /// up only when a project is open.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Global Settings.
            LoadsPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById(
                (uint)DomainObjectEnumerations.PreferenceCategoryType.Loads.Code);
            // Display values are set before support is decided, because the global support pass
            // may still change the shade type value.
            InitializeDisplayPreferenceValues(PreferenceTypes.Global);
            DisableNotSupportedPreference(PreferenceTypes.Global);

            // Project Settings.
            if (!ProjectModelView.IsProjectNull)
            {
                InitializeDisplayPreferenceValues(PreferenceTypes.Project);
                DisableNotSupportedPreference(PreferenceTypes.Project);
                // Set last, so the project section is shown only after its values and support
                // flags are ready.
                ProjectExists = true;
            }
        }

        /// <summary>
        /// Disables the preferences of load types that are not supported.
        /// </summary>
        /// <param name="preferenceType">Type of the preference.</param>
        private void DisableNotSupportedPreference(PreferenceTypes preferenceType)
        {
            // Supported load types based on location.
            var supportAllLoadTypes = new List<LoadType>();
            // Project level uses the helper's load-type list, called with no location argument.
            // Global level derives the country from the global location preference.
            if (preferenceType == PreferenceTypes.Project)
            {
                supportAllLoadTypes.AddRange(ProductInfoHelper.GetLoadTypesWithDisplayString().Select(p => p.Value).ToList());
            }
            else if (preferenceType == PreferenceTypes.Global && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.Location_SelectedStateID))
            {
                // Converts the stored location preference to a uint and resolves it to a location
                // state, falling back to the default state for an unknown id. The state's parent
                // view model is taken to be its country.
                LocationStateModelView locationStateModelView = ModelViewCache.GetModelView<LocationStateModelView>(LocationState.FetchFromIdOrDefault(Convert.ToUInt32(PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.Location_SelectedStateID, PreferenceTypes.Global))));
                LocationCountryModelView locationCountryModelView = locationStateModelView.ParentModelView as LocationCountryModelView;
                // The two false arguments are passed as they stand. Only the LoadType values are
                // kept; their display strings are dropped.
                supportAllLoadTypes.AddRange(ProductInfo.Instance.GetLoadTypesWithDisplayString(locationCountryModelView.CountryInfo, false, false).Select(p => p.Value).ToList());
            }

            // If the global location preference is missing, the list stays empty, and only general
            // load-type groups count as supported.
            foreach (PreferencesGroupModelView preferenceGroupModelView in loadTypePreferenceCategory.GroupsCollection)
            {
                var isPreferenceSupported = false;
                // General groups are always supported. Other groups are supported when their
                // PreferenceLoadType appears in the list, for example only when a DALI group's
                // load type is listed for the country.
                if (preferenceGroupModelView.IsGeneralLoadTypeGroup || supportAllLoadTypes.Any(loadType => loadType == preferenceGroupModelView.PreferenceLoadType))
                {
                    isPreferenceSupported = true;
                }

                if (preferenceType == PreferenceTypes.Global)
                {
                    // Besides the support flag, each global preference goes through the shade type
                    // substitution. For entries that are not GlobalPreferenceModelView that step
                    // does nothing.
                    foreach (PreferenceModelViewBase preferenceModelView in preferenceGroupModelView.GlobalPreferencesCollection)
                    {
                        preferenceModelView.IsPreferenceSupported = isPreferenceSupported;
                        SetValidGlobalPreference(preferenceModelView as GlobalPreferenceModelView);
                    }
                }
                else if (preferenceType == PreferenceTypes.Project)
                {
                    // Project preferences only get the support flag; their values are left as they
                    // are.
                    foreach (PreferenceModelViewBase preferenceModelView in preferenceGroupModelView.CurrentPreferencesCollection)
                    {
                        preferenceModelView.IsPreferenceSupported = isPreferenceSupported;
                    }
                }
            }
        }


        /// <summary>
        /// Set valid global Shade Type preference
        /// </summary>
        /// <param name="preferenceModelView">Global preference model view</param>
        private void SetValidGlobalPreference(GlobalPreferenceModelView preferenceModelView)
        {
            // Callers pass the result of an as-cast, so this is null for any preference that is
            // not a GlobalPreferenceModelView.
            if (preferenceModelView == null)
            {
                return;
            }

            // Acts only on the global ShadeType preference, and only when it holds
            // GRAYLUX_HONEYCOMB. It does not consult the list of allowed shade types.
            if ((preferenceModelView.Id == (uint)PreferenceInfoType.Load_DefaultShadeType) && ((ShadeType)preferenceModelView.PreferenceValue == ShadeType.GRAYLUX_HONEYCOMB))
            {
                // Replaces that value with GRAYLUX_HONEYCOMB_SOLITAIRE. Any other shade type value
                // is left untouched.
                preferenceModelView.PreferenceValue = ShadeType.GRAYLUX_HONEYCOMB_SOLITAIRE;
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Links the UI's value-changed command to the conversion and dependency logic, guarded
            // by CanExecutePreferenceValueModified.
            PreferenceValueModifiedCommand = new DelegateCommand<object>(PreferenceValueModified, CanExecutePreferenceValueModified);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // A settings import refreshes only the global display values. It does not re-run the
            // support pass or touch project preferences.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectSettingsChanged, (UICommunicationType)QuantumResiUICommunicationType.ProjectSettingsImported);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectLoaded, UICommunicationType.ProjectLoaded);
            // Reacts only to a project close raised in the application context; closes raised in
            // other UI contexts are filtered out.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed, UICommunicationType.CloseProject, args => args.UIContext == UIContext.Application);
            // Only selections whose data is a country view model trigger the support re-check;
            // other object selections are ignored.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectedCountryChanged, args => args.Data is LocationCountryModelView);

            // A voltage change can alter which load types are supported, so it runs the same
            // re-check as a country change.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedVoltageChanged, (UICommunicationType)QuantumResiUICommunicationType.SelectedVoltageChanged);
        }

        private void InitializeDisplayPreferenceValues(PreferenceTypes preferenceType)
        {
            // Global works on each group's GlobalPreferencesCollection and Project on its
            // CurrentPreferencesCollection. Any other preference type does nothing.
            if (preferenceType == PreferenceTypes.Global)
            {
                foreach (PreferencesGroupModelView loadPreferencesGroup in loadTypePreferenceCategory.GroupsCollection)
                {
                    InitializePreferenceCollection(loadPreferencesGroup.GlobalPreferencesCollection, preferenceType);
                }
            }
            else if (preferenceType == PreferenceTypes.Project)
            {
                foreach (PreferencesGroupModelView loadPreferencesGroup in loadTypePreferenceCategory.GroupsCollection)
                {
                    InitializePreferenceCollection(loadPreferencesGroup.CurrentPreferencesCollection, preferenceType);
                }
            }
        }

        /// <summary>
        /// Sets DisplayPreferenceValue for each preference from its stored PreferenceValue. A few
        /// shade preferences also get their stored value corrected first. Entries are handled in
        /// collection order, so a later entry sees the corrections made to earlier ones.
        /// </summary>
        private void InitializePreferenceCollection(List<PreferenceModelViewBase> preferencesCollection, PreferenceTypes preferenceType)
        {
            foreach (PreferenceModelViewBase preferenceModelView in preferencesCollection)
            {
                // Preferences not listed in the switch show their stored value as is, and have
                // their manipulated flag cleared.
                switch ((PreferenceInfoType)preferenceModelView.Id)
                {
                    case PreferenceInfoType.LoadConservativeFadeRateLed:
                        // Integer multiplication, then float division. A stored value of 50 is
                        // shown as 50 * 80 / 1000 = 4.0; PreferenceValueModified applies the
                        // inverse.
                        preferenceModelView.DisplayPreferenceValue = (((int)preferenceModelView.PreferenceValue * 80) / 1000f);
                        break;

                    case PreferenceInfoType.LoadNominalFadeRateLed:
                        // Same pattern with different factors: a stored value of 50 is shown as 50
                        // * 1024 / 100 = 512.0.
                        preferenceModelView.DisplayPreferenceValue = (((int)preferenceModelView.PreferenceValue * 1024) / 100f);
                        break;

                    case PreferenceInfoType.ColorTuningLedDriver:
                        preferenceModelView.DisplayPreferenceValue = preferenceModelView.PreferenceValue;
                        preferenceModelView.IsDisplayPreferenceValueManipulated = false;
                        // Removing before adding keeps exactly one listener per preference, even
                        // though this method runs again on every project load and settings import.
                        RemovePropertyChangeListener(preferenceModelView, PreferenceModelView_PropertyChanged);
                        AddPropertyChangeListener(preferenceModelView, PreferenceModelView_PropertyChanged);
                        break;
                    case PreferenceInfoType.ColorPalettes:
                    case PreferenceInfoType.ColorPalettesId:
                    case PreferenceInfoType.PowerCapacityLedDriver:
                    case PreferenceInfoType.ShadeLowEndRange:
                    case PreferenceInfoType.ShadeExtendedLowEndRange:
                    case PreferenceInfoType.ShadeHighEndRange:
                    case PreferenceInfoType.ShadeHighEndRangeWc:
                    case PreferenceInfoType.ShadeExtendedHighEndRange:
                    case PreferenceInfoType.ShadeExtendedHighEndRangeWc:
                    case PreferenceInfoType.DimMaximumOutput:
                    case PreferenceInfoType.ColorTuningLedDriverMaxLevel:

                        // For these range, capacity, palette and maximum-level preferences, the
                        // preference model view computes its own display value.
                        preferenceModelView.DisplayPreferenceValue = preferenceModelView.CalculateDisplayPreferenceValue();
                        break;
                    case PreferenceInfoType.Load_DefaultShadeType:
                        if (preferenceModelView.PreferenceValue != null)
                        {
                            ShadeType shadeTypeEnum;
                            // The value is checked only when it parses as a ShadeType and the
                            // product's shade type list does not contain it. Values that don't
                            // parse are kept as they are.
                            if (Enum.TryParse(preferenceModelView.PreferenceValue.ToString(), out shadeTypeEnum) &&
                                !ProductInfo.Instance.ShadeTypes.Contains(shadeTypeEnum))
                            {
                                try
                                {
                                    // Looks up the preference definition at the same global or
                                    // project level, then parses its default value with the
                                    // definition's value and enum type strings.
                                    var preference = SingletonPattern.Instance.GetPreference(preferenceModelView.PreferenceInfoType,
                                    preferenceType);
                                    if (preference != null)
                                    {
                                        preferenceModelView.PreferenceValue = PreferenceUtilities.ParsePreferenceValue(preference.PreferenceInfo.DefaultValue,
                                        preference.PreferenceInfo.PreferenceValueType, preference.PreferenceInfo.FullEnumerationTypeString, true);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure here is only logged. The unsupported shade type
                                    // stays in place and is still shown as the display value
                                    // below.
                                    Log.LogError(ex, "Failed to set default value of the preference: {PreferenceType}:{PreferenceInfoType} when the current preference value is not available.", preferenceType, preferenceModelView.PreferenceInfoType);
                                }
                            }
                        }

                        preferenceModelView.DisplayPreferenceValue = preferenceModelView.PreferenceValue;
                        preferenceModelView.IsDisplayPreferenceValueManipulated = false;
                        break;

                    case PreferenceInfoType.Load_DefaultShadeCommunicationType:
                    case PreferenceInfoType.Load_DefaultShadeCommunicationType_RA3:
                        preferenceModelView.DisplayPreferenceValue = preferenceModelView.PreferenceValue;
                        preferenceModelView.IsDisplayPreferenceValueManipulated = false;
                        break;

                    case PreferenceInfoType.Load_DefaultShadeGroupType:
                        // Reads the ShadeType preference from the same collection at this moment.
                        // If ShadeType comes earlier in the list, its corrected value is used.
                        ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)(ShadeType)preferencesCollection.FirstOrDefault(pmv => pmv.Id == (uint)PreferenceInfoType.Load_DefaultShadeType).PreferenceValue);
                        // Forces the stored group type to match the shade type's own group. This
                        // keeps the two consistent, even in a project whose saved values disagree.
                        if ((ShadeGroupType)preferenceModelView.PreferenceValue != shadeTypeInfo.ShadeGroupType)
                        {
                            preferenceModelView.PreferenceValue = shadeTypeInfo.ShadeGroupType;
                        }

                        preferenceModelView.DisplayPreferenceValue = preferenceModelView.PreferenceValue;
                        preferenceModelView.IsDisplayPreferenceValueManipulated = false;
                        break;

                    // The _WC group type is shown as stored; unlike the plain group type, it is
                    // not derived from the shade type.
                    case PreferenceInfoType.Load_DefaultShadeGroupType_RA3:
                        preferenceModelView.DisplayPreferenceValue = preferenceModelView.PreferenceValue;
                        preferenceModelView.IsDisplayPreferenceValueManipulated = false;
                        break;

                    default:
                        preferenceModelView.DisplayPreferenceValue = preferenceModelView.PreferenceValue;
                        preferenceModelView.IsDisplayPreferenceValueManipulated = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns false when the parameter is not a list, and true when the list has fewer than
        /// three items. With three or more, every item must be non-null, and the new value at
        /// index 0 must differ from the previous value at index 2.
        /// </summary>
        private bool CanExecutePreferenceValueModified(object parameters)
        {
            var canExecute = true;
            var inputParameters = parameters as List<object>;
            if (inputParameters == null)
            {
                return false;
            }

            if (inputParameters.Count >= 3)
            {
                canExecute = inputParameters.All(parameter => parameter != null);
                if (canExecute)
                {
                    var previousValue = inputParameters[2];
                    // object != compares references here, so two separately boxed but equal values
                    // still count as different.
                    canExecute = inputParameters[0] != previousValue;
                }
            }

            return canExecute;
        }

        /// <summary>
        /// Writes the UI's new value at index 0 into the preference at index 1. The fade rates are
        /// converted back to stored units, and the shade preferences are checked and cascaded.
        /// </summary>
        private void PreferenceValueModified(object parameters)
        {
            var inputParameters = parameters as List<object>;
            PreferenceModelViewBase preferenceModelView = inputParameters[1] as PreferenceModelViewBase;
            switch ((PreferenceInfoType)(int)preferenceModelView.Id)
            {
                case PreferenceInfoType.LoadConservativeFadeRateLed:
                    // Inverse of the display scaling. A shown 4.0 becomes 4 * 1000 / 80 = 50,
                    // which is formatted invariantly and then parsed as an int.
                    preferenceModelView.PreferenceValue = int.Parse((((float)inputParameters[0] * 1000) / 80).ToString(I18NManager.InvariantCulture),
                        I18NManager.CurrentCulture.NumberFormat);
                    preferenceModelView.DisplayPreferenceValue = inputParameters[0];
                    break;

                case PreferenceInfoType.LoadNominalFadeRateLed:
                    // A shown 512 becomes 512 * 100 / 1024 = 50 before it is stored.
                    preferenceModelView.PreferenceValue = int.Parse((((float)inputParameters[0] * 100) / 1024).ToString(I18NManager.InvariantCulture),
                        I18NManager.CurrentCulture.NumberFormat);
                    preferenceModelView.DisplayPreferenceValue = inputParameters[0];
                    break;

                case PreferenceInfoType.Load_DefaultShadeType:
                    // ValueSource is copied to an array so that LINQ can search it. Only a value
                    // that matches an item's ItemValue is accepted; any other value leaves the
                    // preference unchanged.
                    var shadeTypeGroupedComboBoxItems = new object[preferenceModelView.ValueSource.Count];
                    preferenceModelView.ValueSource.CopyTo(shadeTypeGroupedComboBoxItems, 0);
                    if (shadeTypeGroupedComboBoxItems.OfType<GroupedComboBoxItemType<ShadeType, ShadeGroupType>>().Any(shadeType => shadeType.ItemValue.Equals(inputParameters[0])))
                    {
                        preferenceModelView.PreferenceValue = inputParameters[0];
                        preferenceModelView.DisplayPreferenceValue = inputParameters[0];

                        // Notify that the selected shade communication type (dependency property) has been modified on ShadeType preference change.
                        OnShadePreferenceChanged(preferenceModelView, PreferenceInfoType.Load_DefaultShadeCommunicationType);

                        // Notify that the selected shade group type (dependency property) has been modified on ShadeType preference's change.
                        PreferenceInfoType shadeGroupTypePreferenceInfo = Belridor.Gulliver.Infrastructure.Configuration.ProductTypeExtensionMethods.IsRadioRa3Product(GulliverConfiguration.Instance.ProductType)
                            ? PreferenceInfoType.Load_DefaultShadeGroupType_RA3
                            : PreferenceInfoType.Load_DefaultShadeGroupType;
                        OnShadePreferenceChanged(preferenceModelView, shadeGroupTypePreferenceInfo);
                        // Returns rather than breaks. Once the cascade has run there is nothing
                        // more to do.
                        return;
                    }

                    break;

                case PreferenceInfoType.Load_DefaultShadeCommunicationType:
                case PreferenceInfoType.Load_DefaultShadeCommunicationType_RA3:
                    var shadeTypeCommunicationComboBoxItems = new object[preferenceModelView.ValueSource.Count];
                    preferenceModelView.ValueSource.CopyTo(shadeTypeCommunicationComboBoxItems, 0);
                    // Accepted only if the new value equals one of the items in ValueSource.
                    // Otherwise the switch breaks and both values stay as they were.
                    if (shadeTypeCommunicationComboBoxItems.Any(shadeCommunicationType => shadeCommunicationType.Equals(inputParameters[0])))
                    {
                        preferenceModelView.PreferenceValue = inputParameters[0];
                        preferenceModelView.DisplayPreferenceValue = inputParameters[0];

                        // Notify that the selected shade group type (dependency property) has been modified on ShadeCommunicationConfiguration change.
                        PreferenceInfoType shadeGroupTypePreferenceInfo = Belridor.Gulliver.Infrastructure.Configuration.ProductTypeExtensionMethods.IsRadioRa3Product(GulliverConfiguration.Instance.ProductType)
                            ? PreferenceInfoType.Load_DefaultShadeGroupType_RA3
                            : PreferenceInfoType.Load_DefaultShadeGroupType;
                        // Group type is re-checked before shade type, because choosing a fallback
                        // shade type depends on the group type's current value.
                        OnShadePreferenceChanged(preferenceModelView, shadeGroupTypePreferenceInfo);

                        // Notify that the selected shade type (dependency property) has been modified on ShadeCommunicationConfiguration change.
                        OnShadePreferenceChanged(preferenceModelView, PreferenceInfoType.Load_DefaultShadeType);
                        return;
                    }

                    break;

                case PreferenceInfoType.Load_DefaultShadeGroupType:
                case PreferenceInfoType.Load_DefaultShadeGroupType_RA3:
                    var shadeGroupTypes = new object[preferenceModelView.ValueSource.Count];
                    preferenceModelView.ValueSource.CopyTo(shadeGroupTypes, 0);
                    // Same membership check as above; a value not found in the source is ignored.
                    if (shadeGroupTypes.Any(shadeGroupType => shadeGroupType.Equals(inputParameters[0])))
                    {
                        preferenceModelView.PreferenceValue = inputParameters[0];
                        preferenceModelView.DisplayPreferenceValue = inputParameters[0];

                        // Notify that the selected shade type (dependency property) has been modified.
                        OnShadePreferenceChanged(preferenceModelView, PreferenceInfoType.Load_DefaultShadeType);
                        return;
                    }

                    break;

                default:
                    // Any other preference is stored exactly as the UI supplied it, with no
                    // conversion and no dependency checks.
                    preferenceModelView.PreferenceValue = inputParameters[0];
                    preferenceModelView.DisplayPreferenceValue = inputParameters[0];
                    break;
            }
        }

        /// <summary>
        /// Method to notify, if shade specifc preferences are changed (PreferenceValue/PreferenceInfoType).
        /// </summary>
        /// <param name="preferenceModelView">Input preference model view.</param>
        /// <param name="shadePreferenceInfoType">Shade preference info type.</param>
        private void OnShadePreferenceChanged(PreferenceModelViewBase preferenceModelView, Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType shadePreferenceInfoType)
        {
            // Finds the dependent shade preference at the same level as the changed one, and
            // resets it if its value is no longer among its choices. The level is chosen by exact
            // runtime type, so subclasses of either model view type match neither branch.
            PreferenceModelViewBase shadePreferenceModelView = null;

            PreferencesGroupModelView loadsPreferencesGroup = null;
            if (preferenceModelView.GetType() == typeof(ProjectPreferenceModelView))
            {
                // Finds the first group whose current preferences contain the dependent id. If
                // none does, the method does nothing.
                loadsPreferencesGroup = LoadsPreferenceCategory.GroupsCollection.Cast<PreferencesGroupModelView>().FirstOrDefault(group => group.CurrentPreferencesCollection.Any(preferenceMV => preferenceMV.Id == (uint)shadePreferenceInfoType));
                if (loadsPreferencesGroup != null)
                {
                    shadePreferenceModelView = loadsPreferencesGroup.CurrentPreferencesCollection.First(preferenceMV => preferenceMV.Id == (uint)shadePreferenceInfoType);
                }
            }
            else if (preferenceModelView.GetType() == typeof(GlobalPreferenceModelView))
            {
                loadsPreferencesGroup = LoadsPreferenceCategory.GroupsCollection.Cast<PreferencesGroupModelView>().FirstOrDefault(group => group.GlobalPreferencesCollection.Any(preferenceMV => preferenceMV.Id == (uint)shadePreferenceInfoType));
                if (loadsPreferencesGroup != null)
                {
                    shadePreferenceModelView = loadsPreferencesGroup.GlobalPreferencesCollection.First(preferenceMV => preferenceMV.Id == (uint)shadePreferenceInfoType);
                }
            }

            // The dependent's ValueSource is read as it is when this runs. A value still found
            // there is left unchanged.
            if (shadePreferenceModelView != null)
            {
                object[] shadeValuesArray = new object[shadePreferenceModelView.ValueSource.Count];
                shadePreferenceModelView.ValueSource.CopyTo(shadeValuesArray, 0);

                // Reset happens only when the current value equals none of the available items.
                if (!shadeValuesArray.Any(shadePreferenceType => shadePreferenceModelView.PreferenceValue.Equals(shadePreferenceType)))
                {
                    if ((int)shadePreferenceInfoType == (int)PreferenceInfoType.Load_DefaultShadeType)
                    {
                        // LIGHTILT is used only when the changed preference is neither project nor
                        // global; otherwise the group type is read from the same group.
                        ShadeGroupType shadeGroupType = ShadeGroupType.LIGHTILT;
                        var defaultShadeGroupType_PreferenceId = (uint)(Belridor.Gulliver.Infrastructure.Configuration.ProductTypeExtensionMethods.IsRadioRa3Product(GulliverConfiguration.Instance.ProductType)
                            ? PreferenceInfoType.Load_DefaultShadeGroupType_RA3
                            : PreferenceInfoType.Load_DefaultShadeGroupType);

                        if (preferenceModelView.GetType() == typeof(ProjectPreferenceModelView))
                        {
                            // Reads the group type from the same group as the dependent shade
                            // type. This relies on both preferences sitting in one group, since
                            // First throws when the id is absent.
                            shadeGroupType = (ShadeGroupType)loadsPreferencesGroup.CurrentPreferencesCollection.First(preferenceMV => preferenceMV.Id == defaultShadeGroupType_PreferenceId).PreferenceValue;
                        }
                        else if (preferenceModelView.GetType() == typeof(GlobalPreferenceModelView))
                        {
                            shadeGroupType = (ShadeGroupType)loadsPreferencesGroup.GlobalPreferencesCollection.First(preferenceMV => preferenceMV.Id == defaultShadeGroupType_PreferenceId).PreferenceValue;
                        }

                        GroupedComboBoxItemType<ShadeType, ShadeGroupType> selectedShadeType = null;
                        // First tries to keep the same shade: it matches on the item whose display
                        // string equals the name of the current shade type.
                        selectedShadeType = shadeValuesArray.OfType<GroupedComboBoxItemType<ShadeType, ShadeGroupType>>().FirstOrDefault(shade => shade.DisplayStringOfItemValue == ShadeTypeExtensionMethods.GetShadeName((ShadeType)shadePreferenceModelView.PreferenceValue));
                        if (selectedShadeType == null)
                        {
                            // Otherwise it falls back to the first item listed under the current
                            // group type's header.
                            selectedShadeType = shadeValuesArray.OfType<GroupedComboBoxItemType<ShadeType, ShadeGroupType>>().First(shade => shade.ItemHeader == shadeGroupType);
                        }

                        shadePreferenceModelView.PreferenceValue = selectedShadeType.ItemValue;
                        shadePreferenceModelView.DisplayPreferenceValue = selectedShadeType.ItemValue;
                    }
                    else
                    {
                        // Non-shade-type dependents fall back to the first available item.
                        shadePreferenceModelView.PreferenceValue = shadeValuesArray[0];
                        shadePreferenceModelView.DisplayPreferenceValue = shadeValuesArray[0];
                    }
                }
            }
        }

        #region Event Handlers
        #region Prefernece UICommunication signals
        /// <summary>
        /// Called when Project settings are imported
        /// </summary>
        /// <param name="uiEventArgs"></param>
        private void OnProjectSettingsChanged(UIEventArgs uiEventArgs)
        {
            // Only global display values are rebuilt. Project values and the support flags are not
            // refreshed by an import.
            InitializeDisplayPreferenceValues(PreferenceTypes.Global);
        }

        /// <summary>
        /// Called when a Project is loaded
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnProjectLoaded(UIEventArgs eventArgs)
        {
            // The category is fetched again because a newly loaded project may bring new
            // preference model views. Global is prepared before project, as in Initialize.
            LoadsPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)DomainObjectEnumerations.PreferenceCategoryType.Loads.Code);
            InitializeDisplayPreferenceValues(PreferenceTypes.Global);
            DisableNotSupportedPreference(PreferenceTypes.Global);
            InitializeDisplayPreferenceValues(PreferenceTypes.Project);
            DisableNotSupportedPreference(PreferenceTypes.Project);
            ProjectExists = true;
        }

        /// <summary>
        /// Called when a project is closed
        /// </summary>
        /// <param name="args"></param>
        private void OnProjectClosed(UICommunicationEventArgs args)
        {
            // Only hides the project section; the project-level model views in the category are
            // left in place.
            ProjectExists = false;
        }

        /// <summary>
        /// Registered only for color tuning LED driver preferences, in
        /// InitializePreferenceCollection.
        /// </summary>
        private void PreferenceModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "PreferenceValue")
            {
                var preferenceModelView = e.Sender as ProjectPreferenceModelView;
                if (preferenceModelView != null)
                {
                    // Only project-level preferences have their display value copied from the new
                    // stored value. Global ones keep their display value.
                    preferenceModelView.DisplayPreferenceValue = preferenceModelView.PreferenceValue;
                }

                // Published for both global and project changes, so listeners hear about every
                // color tuning LED driver value change.
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AutoCreateLoadChanged);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
        }

        /// <summary>
        /// Called when user selects the Country
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnSelectedCountryChanged(UIEventArgs eventArgs)
        {
            DisableNotSupportedLoadPreferences();
        }

        private void DisableNotSupportedLoadPreferences()
        {
            // Skips work until Initialize has run, since the support pass walks the category field
            // that Initialize assigns.
            if (Initialized)
            {
                DisableNotSupportedPreference(PreferenceTypes.Global);
                // Project preferences are re-checked only while a project is open, as in
                // Initialize.
                if (!ProjectModelView.IsProjectNull)
                {
                    DisableNotSupportedPreference(PreferenceTypes.Project);
                }
            }
        }

        private void OnSelectedVoltageChanged(UIEventArgs eventArgs)
        {
            // A voltage change follows the same path as a country change.
            DisableNotSupportedLoadPreferences();
        }
        #endregion Prefernece UICommunication signals
        #endregion Event Handlers
    }
}
