/*
 * Keeps, for each faceplate system group, a list of sample devices, and keeps their colour, the
 * chosen faceplate style and the stored colour preferences in step with each other. Two maps hold
 * the samples. One is keyed by the open project's colour model views and is used in
 * current-project mode; the other is keyed by group info and is used in template mode.
 * SelectedProjectOptionsSettingsMode decides which map is rebuilt and read, and the tab index
 * picks the entry within it. Bound colour and style setters push changes into
 * FaceplateSystemGroupManager and the preference manager, while project, preference, location,
 * voltage and import events rebuild the maps. Flags carry state between calls so that a
 * SeeTouchMaestroGroupId colour read from preferences after loading or importing is not
 * overwritten by the style-change path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;

using Unity;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.DomainObjects.Preferences;

using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;


namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    public class DefaultColorSelectionViewModel : ViewModelBase
    {
        #region fields
        /// <summary>
        /// Current-project map: each colour model view of the open project that passes
        /// CanShowColorCategory, mapped to its sample devices. InitializeTemplatesForCurrentProject
        /// rebuilds it, and this view model listens for ColorInfo changes on each key.
        /// </summary>
        private ObservableDictionary<FaceplateSystemGroupColorModelView, IList<IDeviceModel>> faceplateSystemColorToDeviceMap;

        /// <summary>
        /// Template map: each group info shown for new projects, mapped to its sample devices,
        /// rebuilt by InitializeTemplatesForNewProject. SelectedColorInfo and HasTranslucentLid
        /// always index this map, whatever the mode.
        /// </summary>
        private ObservableDictionary<FaceplateSystemGroupInfo, IList<IDeviceModel>> faceplateSystemColorInfoToDeviceMap;

        /// <summary>
        /// Written straight to the field only in Initialize; every other change goes through the
        /// property setter, which rebuilds templates and switches the project listener.
        /// </summary>
        private ProjectSettingsMode selectedProjectOptionsSettingsMode;

        private ColorInfo selectedColorInfo;

        /// <summary>
        /// One shared preference manager, used here for global reads and for the writes in
        /// UpdateColorDictionary.
        /// </summary>
        private PreferenceManagerModelView preferenceManager = PreferenceManagerModelView.GetInstance;

        /// <summary>
        /// Starts true so that, in the project colour selection context, the stored
        /// SeeTouchMaestroGroupId colour is applied on a style change.
        /// FaceplateSystemColorModelView_PropertyChanged clears it once a colour is picked on that
        /// tab. IsSeetouchMaestroSelectedInProjectColorSelection(false) reads it.
        /// </summary>
        private bool updateColorFromPreference = true;
        /// <summary>
        /// Set after an import from the event's bool data, or re-armed after SelectedFaceplateStyle
        /// applies the template colour. It is cleared when SelectedColorInfo changes on the
        /// SeeTouchMaestroGroupId tab in template mode.
        /// IsSeetouchMaestroSelectedInProjectColorSelection(true) reads it.
        /// </summary>
        private bool updateColorFromPreferenceAfterImport;
        /// <summary>
        /// Position of the selected group in whichever map the active mode uses; ElementAt resolves
        /// it in that map's enumeration order.
        /// </summary>
        private int selectedFaceplateSystemGroupColorTabIndex;
        private bool canSwitchPreferenceType;

        /// <summary>
        /// Group ids compared with FaceplateSystemGroupInfo.Id to single out the two groups that
        /// get their own colour and sample-device handling.
        /// </summary>
        public const uint SeeTouchMaestroGroupId = 8;
        public const uint PicoFaceplateSystemGroupId = 11;

        /// <summary>
        /// Colour groups offered for the selected group and style.
        /// UpdateColorGroupsForSelectedFaceplateSystemGroupInfo replaces them, and
        /// GetColorInfoOnFacetplateStyleChange remaps colours against them.
        /// </summary>
        private IDictionary<ColorGroupInfo, List<ColorInfo>> selectedColorGroups;
        private IEnumerable<FaceplateStyle> faceplateStyles;
        private FaceplateStyle selectedFaceplateStyle;
        /// <summary>
        /// Set only when the user changes the style while project preferences are active.
        /// ProjectPropertiesClosed publishes one device-picker update for it and then clears it.
        /// </summary>
        private bool isFaceplateStyleChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Maps the mode onto the preference set used by nearly every read and write:
        /// current-project mode uses project preferences, and any other mode uses template
        /// preferences.
        /// </summary>
        private PreferenceTypes SelectedPreferenceType
        {
            get
            {
                return SelectedProjectOptionsSettingsMode == ProjectSettingsMode.CurrentProjectSettings ?
                    PreferenceTypes.Project : PreferenceTypes.Global;
            }

        }
        /// <summary>
        /// Header text for the SeeTouchMaestroGroupId tab: one string when the manager reports
        /// those devices available for the active preference set, another otherwise.
        /// OnSelectedVoltageChanged clears the manager's cached answer and raises this property so
        /// the text is read again.
        /// </summary>
        public string SeeTouchMaestroGroupDisplayName
        {
            get
            {
                return FaceplateSystemGroupManager.GetManager().AreMaestroDevicesAvailable(SelectedPreferenceType) ?
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SeeTouchMaestro_002) :
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProjectManagerPanelHeader_SEL_MaestroColorSelection);
            }
        }
        /// <summary>
        /// Mapping between back plates and color combo box collection
        /// </summary>
        public ObservableDictionary<FaceplateSystemGroupColorModelView, IList<IDeviceModel>> FaceplateSystemColorToDeviceMap
        {
            get { return faceplateSystemColorToDeviceMap; }
        }

        public ObservableDictionary<FaceplateSystemGroupInfo, IList<IDeviceModel>> FaceplateSystemColorInfoToDeviceMap
        {
            get { return faceplateSystemColorInfoToDeviceMap; }
        }

        public int SelectedFaceplateSystemGroupColorTabIndex
        {
            get
            {
                return selectedFaceplateSystemGroupColorTabIndex;
            }
            set
            {
                // Equal values are ignored, so assigning 0 while the index is already 0 runs none
                // of the refresh below.
                if (selectedFaceplateSystemGroupColorTabIndex != value)
                {
                    selectedFaceplateSystemGroupColorTabIndex = value;

                    // Only template mode reloads the colour from the stored preference on a tab
                    // change; in project mode the colour is held on the map key itself.
                    if (SelectedProjectOptionsSettingsMode == ProjectSettingsMode.NewProjectSettings)
                    {
                        UpdateColorFromPreferenceForSelectedFaceplate();
                        //This is done to display the correct value for translucent lid
                        OnPropertyChanged("HasTranslucentLid");
                    }

                    //Update the faceplate style depending upon the selected faceplate system group info
                    UpdateFaceplateStyleForSelectedColorGrouping(false);

                    OnPropertyChanged("SelectedFaceplateSystemGroupColorTabIndex");
                }
            }
        }
        /// <summary>
        /// Null when the selected group cannot change style; otherwise the supported styles sorted
        /// by SortOrder, as set in UpdateFaceplateStyleForSelectedColorGrouping.
        /// </summary>
        public IEnumerable<FaceplateStyle> FaceplateStyles
        {
            get { return faceplateStyles; }
            set
            {
                faceplateStyles = value;
                RaisePropertyChangedEvent("FaceplateStyles");
            }
        }

        private bool isProjectSettingsInformationPopupVisible;
        public bool IsProjectSettingsInformationPopupVisible
        {
            get { return isProjectSettingsInformationPopupVisible; }
            set
            {
                if (isProjectSettingsInformationPopupVisible != value)
                {
                    isProjectSettingsInformationPopupVisible = value;
                    RaisePropertyChangedEvent("IsProjectSettingsInformationPopupVisible");
                }
            }
        }
        /// <summary>
        /// Setting a style runs three steps in order. First, UpdateFaceplateStyle stores it with
        /// resetValues true, which saves the style and remaps the colour. Next,
        /// UpdateColorFromPreferencesForConversion may replace the project colour with the
        /// preference stored for that style. Last, after an import, the template colour of the
        /// SeeTouchMaestroGroupId tab is taken from the preference for the style.
        /// </summary>
        public FaceplateStyle SelectedFaceplateStyle
        {
            get { return selectedFaceplateStyle; }
            set
            {
                UpdateFaceplateStyle(value, true);
                UpdateColorFromPreferencesForConversion(value);
                if (IsSeetouchMaestroSelectedInProjectColorSelection(true))
                {
                    // The flag is set again after the SelectedColorInfo assignment because that
                    // setter clears it while the import check holds. Without this, later style
                    // changes would stop reading the colour from preferences.
                    SelectedColorInfo = ColorInfo.Fetch((uint)GetColorForFacePlateStyleFromPreference(PreferenceTypes.Global, value));
                    updateColorFromPreferenceAfterImport = true;
                }
            }
        }

        /// <summary>
        /// Resolves the preference key for the style through ShellViewModel, then returns the
        /// stored value in the given preference set as an integer colour id.
        /// </summary>
        private int GetColorForFacePlateStyleFromPreference(PreferenceTypes preferenceType, FaceplateStyle faceplateStyle)
        {
            PreferenceInfoType preferenceInfoType = ShellViewModel.GetPreferenceInfoTypeForSeetouchMaestroColor(faceplateStyle);
            return (int)PreferenceManagerModelView.GetInstance.GetPreferenceValue(preferenceInfoType, preferenceType);
        }

        /// <summary>
        /// Runs only in the project colour selection context, on the SeeTouchMaestroGroupId tab,
        /// while updateColorFromPreference is still set. It replaces the colour on the selected
        /// project map key with the project preference stored for the new style, and leaves the
        /// flag set.
        /// </summary>
        private void UpdateColorFromPreferencesForConversion(FaceplateStyle value)
        {
            if (IsSeetouchMaestroSelectedInProjectColorSelection(false))
            {

                PreferenceInfoType preferenceInfoType = ShellViewModel.GetPreferenceInfoTypeForSeetouchMaestroColor(value);
                int colorPrefrenceValue = (int)PreferenceManagerModelView.GetInstance.GetPreferenceValue(preferenceInfoType, PreferenceTypes.Project);

                faceplateSystemColorToDeviceMap.ElementAt(SelectedFaceplateSystemGroupColorTabIndex).Key.ColorInfo = ColorInfo.Fetch((uint)colorPrefrenceValue);
                updateColorFromPreference = true;
            }
        }

        /// <summary>
        /// Returns true only on the SeeTouchMaestroGroupId tab, in one of two situations chosen by
        /// the argument. With false, the view must be in the project colour selection context and
        /// its stored colour not yet overridden. With true, template mode must be showing colours
        /// from a recent import. Example: after an import whose data is true, changing the style on
        /// that tab in template mode makes the true case hold.
        /// </summary>
        private bool IsSeetouchMaestroSelectedInProjectColorSelection(bool isPreferenceImported)
        {
            bool isSeeTouchMaestroSelected = false;
            if ((base.UIContext == QuantumResiUIContext.ProjectColorSelection && updateColorFromPreference && !isPreferenceImported) ||//load view
                (SelectedProjectOptionsSettingsMode == ProjectSettingsMode.NewProjectSettings && updateColorFromPreferenceAfterImport && isPreferenceImported))//import was clicked
            {
                FaceplateSystemGroupInfo faceplateSystemGroupInfo = GetSelectedFaceplateSystemGroupInfo();
                if (faceplateSystemGroupInfo != null && faceplateSystemGroupInfo.Id == SeeTouchMaestroGroupId)
                {
                    isSeeTouchMaestroSelected = true;
                }
            }
            return isSeeTouchMaestroSelected;
        }

        public IDictionary<ColorGroupInfo, List<ColorInfo>> SelectedColorGroups
        {
            get { return selectedColorGroups; }
            private set
            {
                selectedColorGroups = value;
                RaisePropertyChangedEvent("SelectedColorGroups");
            }
        }

        /// <summary>
        /// A real mode change sets the tab index to 0 through the field, so no tab-change refresh
        /// runs. It then rebuilds the map for the new mode and attaches or detaches the project
        /// listener, so project property changes rebuild templates only in current-project mode.
        /// </summary>
        public ProjectSettingsMode SelectedProjectOptionsSettingsMode
        {
            get
            {
                return selectedProjectOptionsSettingsMode;
            }

            set
            {
                if (selectedProjectOptionsSettingsMode != value)
                {
                    selectedProjectOptionsSettingsMode = value;
                    RaisePropertyChangedEvent("SelectedProjectOptionsSettingsMode");

                    // reset the index
                    selectedFaceplateSystemGroupColorTabIndex = 0;
                    // Runs after the index reset because the map it builds may have fewer entries
                    // than the old index assumed.
                    InitializeTemplates();

                    switch (selectedProjectOptionsSettingsMode)
                    {
                        case ProjectSettingsMode.CurrentProjectSettings:
                            AddPropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
                            break;
                        case ProjectSettingsMode.NewProjectSettings:
                            RemovePropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Reads the translucent-lid flag of the selected template-map group from the global
        /// preference. It returns false when the index is negative, the group has no lid preference
        /// type, or no preference exists. The setter writes only the template preference, and only
        /// if that preference exists, but always raises the change so the view reads the global
        /// value again.
        /// </summary>
        public bool HasTranslucentLid
        {
            get
            {
                bool hasTranslucentLid = false;

                if (selectedFaceplateSystemGroupColorTabIndex >= 0)
                {
                    PreferenceInfoType? transparentLidPreferenceInfoType = FaceplateSystemGroupManager
                        .GetManager().GetTransculentLidPreferenceInfoType(faceplateSystemColorInfoToDeviceMap.ElementAt(selectedFaceplateSystemGroupColorTabIndex).Key);

                    if (transparentLidPreferenceInfoType.HasValue)
                    {
                        PreferenceDomainObjectBase preference = preferenceManager.GetGlobalPreference(transparentLidPreferenceInfoType.Value);
                        if (preference != null)
                        {
                            hasTranslucentLid = Convert.ToBoolean(preference.PreferenceValue);
                        }
                    }
                }

                return hasTranslucentLid;
            }
            set
            {
                // Compares against the getter's global value, so writing the value already shown
                // does nothing.
                if (HasTranslucentLid != value)
                {                    
                    PreferenceInfoType? transparentLidPreferenceInfoType = FaceplateSystemGroupManager
                        .GetManager().GetTransculentLidPreferenceInfoType(faceplateSystemColorInfoToDeviceMap.ElementAt(selectedFaceplateSystemGroupColorTabIndex).Key);

                    if (transparentLidPreferenceInfoType.HasValue && PreferenceManagerModelView.GetInstance.DoesPreferenceExist(transparentLidPreferenceInfoType.Value))
                    {
                        PreferenceManagerModelView.GetInstance.SetPreferenceValue(transparentLidPreferenceInfoType.Value,
                            PreferenceTypes.Global, value);
                    }
                    this.OnPropertyChanged("HasTranslucentLid");
                }
            }
        }

        public ColorInfo SelectedColorInfo
        {
            get { return selectedColorInfo; }
            set
            {
                if (value != selectedColorInfo)
                {
                    selectedColorInfo = value;
                    // The group is always taken from the template map, so this setter requires
                    // that map to be built and the index to lie within it.
                    FaceplateSystemGroupInfo faceplateSystemGroupInfo = faceplateSystemColorInfoToDeviceMap.ElementAt(selectedFaceplateSystemGroupColorTabIndex).Key;
                    foreach (IDeviceModel deviceModel in faceplateSystemColorInfoToDeviceMap[faceplateSystemGroupInfo])
                    {
                        deviceModel.ColorInfo = selectedColorInfo;
                    }

                    // Stores the new colour id in the template preference of the selected group.
                    SetPreferenceColorValueForSelectedFacePlate();
                    // Once a colour is settled on the SeeTouchMaestroGroupId tab after an import,
                    // the after-import flag is dropped so later style changes no longer replace it
                    // from preferences.
                    if (IsSeetouchMaestroSelectedInProjectColorSelection(true))
                    {
                        updateColorFromPreferenceAfterImport = false;
                    }

                    this.OnPropertyChanged("SelectedColorInfo");
                }
            }
        }

        /// <summary>
        /// Set from the UI context when a project loads or in Initialize, and forced to false when
        /// the project closes.
        /// </summary>
        public bool CanSwitchPreferenceType
        {
            get { return canSwitchPreferenceType; }
            set
            {
                if (canSwitchPreferenceType != value)
                {
                    canSwitchPreferenceType = value;
                    OnPropertyChanged("CanSwitchPreferenceType");
                }
            }
        }

        public ICommand DefaultColorSelectionViewLoadedCommand { get; private set; }
        public ICommand ShowProjectSettingsInformationPopUpCommand { get; private set; }


        #endregion Properties

        #region Overrides
        /// <summary>
        /// Creates the commands the view binds to; both handlers ignore their parameter.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DefaultColorSelectionViewLoadedCommand = new DelegateCommand<object>(DefaultColorSelectionViewLoaded);
            ShowProjectSettingsInformationPopUpCommand = new DelegateCommand<object>(ShowProjectSettingsInformationPopup);
        }

       
        /// <summary>
        /// Runs when the view loads. Because the mode setter skips equal values, flipping to the
        /// other mode and back forces two full rebuilds and leaves the listener matching the
        /// original mode. Example: starting in current-project mode, the first assignment builds
        /// the template map and detaches the project listener, and the second rebuilds the project
        /// map and reattaches the listener. With no project open, nothing is refreshed.
        /// </summary>
        private void DefaultColorSelectionViewLoaded(object parameter)
        {
            if(!ProjectModelView.IsProjectNull)
            {
                //Refresh project settings
                ProjectSettingsMode selectedProjectSettingsMode = selectedProjectOptionsSettingsMode;
                SelectedProjectOptionsSettingsMode = selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings ? ProjectSettingsMode.NewProjectSettings : ProjectSettingsMode.CurrentProjectSettings;
                SelectedProjectOptionsSettingsMode = selectedProjectSettingsMode;
            }          
        }

        private void ShowProjectSettingsInformationPopup(object parameter)
        {
            IsProjectSettingsInformationPopupVisible = true;
        }

        /// <summary>
        /// Reads the global colour preference for the selected template-map group and applies it
        /// through SelectedColorInfo, which also recolours the samples and writes the template
        /// preference. The after-import flag is saved before the assignment and restored after it,
        /// because the setter may clear it.
        /// </summary>
        private void UpdateColorFromPreferenceForSelectedFaceplate()
        {
            if (selectedFaceplateSystemGroupColorTabIndex >= 0)
            {
                PreferenceInfoType preferenceInfoType = FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(faceplateSystemColorInfoToDeviceMap.ElementAt(selectedFaceplateSystemGroupColorTabIndex).Key);
                PreferenceDomainObjectBase preference = preferenceManager.GetGlobalPreference(preferenceInfoType);
                if (preference != null)
                {
                    uint colorPrefrenceValue = Convert.ToUInt32(preference.PreferenceValue);
                    bool updateColor = updateColorFromPreferenceAfterImport;
                    SelectedColorInfo = ColorInfo.Fetch(colorPrefrenceValue);
                    updateColorFromPreferenceAfterImport = updateColor;
                }
            }
        }

        /// <summary>
        /// Writes the selected colour id into the template preference of the selected template-map
        /// group, and skips groups with no such preference. UpdateProjectPreferenceForColorValue
        /// does the same write for project mode.
        /// </summary>
        private void SetPreferenceColorValueForSelectedFacePlate()
        {
            PreferenceInfoType colorPreferenceInfoType = FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(faceplateSystemColorInfoToDeviceMap.ElementAt(selectedFaceplateSystemGroupColorTabIndex).Key);
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(colorPreferenceInfoType))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(colorPreferenceInfoType,
                    PreferenceTypes.Global, Convert.ToInt32(selectedColorInfo.Id));
            }
        }

        /// <summary>
        /// Import, project load and project close switch modes. Location changes whose data is a
        /// LocationCountryModelView, and RF frequency changes, rebuild templates starting from tab
        /// 0. Both voltage events refresh the SeeTouchMaestroGroupId header.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPreferencesImport, QuantumResiUICommunicationType.ProjectSettingsImported);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectLoaded, UICommunicationType.ProjectLoaded);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCloseProject, UICommunicationType.CloseProject);
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnLocationChanged,
                args => ((UIEventArgs<object>)args).Data is LocationCountryModelView);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnLocationChanged, QuantumResiUICommunicationType.SelectedRFProductFrequencyChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ProjectPropertiesClosed, QuantumResiUICommunicationType.ProjectPropertiesPopupClosed, null, true);
            // The filter drops events raised with this view model's own UIContext, so the notice
            // published in ProjectPropertiesClosed reaches only the other colour selection
            // screens.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFaceplateStyleChanged, QuantumResiUICommunicationType.UpdateDevicePickerForFaceplateStyleChange,
                args => ((UIEventArgs<object>)args).UIContext != base.UIContext, true);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedVoltageChanged, QuantumResiUICommunicationType.SelectedAlternateVoltageChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedVoltageChanged, QuantumResiUICommunicationType.SelectedVoltageChanged);
        }

        #endregion

        #region Overriding Methods

        /// <summary>
        /// With a project open, the view starts in current-project mode, set through the field so
        /// the setter's rebuild and listener switch are skipped and InitializeTemplates below does
        /// the building. Mode switching is allowed only in the project information context. The
        /// legacy-colour listener is attached last.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if(!ProjectModelView.IsProjectNull)
            {
                selectedProjectOptionsSettingsMode = ProjectSettingsMode.CurrentProjectSettings;
                AddPropertyChangeListener(ProjectModelView.GetInstance, ProjectModelView_PropertyChanged);
                CanSwitchPreferenceType = base.UIContext == QuantumResiUIContext.ProjectInformation;
            }           
            
            InitializeTemplates();
            SetLegacyPreferenceChange();
        }

        /// <summary>
        /// Removing the listener before adding it keeps a single handler on the
        /// AllowLegacyProductColors preference even if Initialize runs more than once.
        /// </summary>
        private void SetLegacyPreferenceChange()
        {
            PreferenceDomainObjectBase prefObj = preferenceManager.GetGlobalPreference(PreferenceInfoType.AllowLegacyProductColors);
            if (prefObj != null)
            {
                RemovePropertyChangeListener(prefObj, this.PreferenceModelView_PropertyChanged);
                AddPropertyChangeListener(prefObj, this.PreferenceModelView_PropertyChanged);
            }
        }

        /// <summary>
        /// The legacy-colour flag decides which groups CanShowColorCategory lets through, so the
        /// template map is rebuilt. The index is reset first because the new map may be shorter.
        /// </summary>
        private void PreferenceModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "PreferenceValue")
            {
                // reset the index
                selectedFaceplateSystemGroupColorTabIndex = 0;
                InitializeTemplatesForNewProject();
            }
        }

        /// <summary>
        /// Clears the manager's cached answer on device availability so
        /// SeeTouchMaestroGroupDisplayName is worked out again for the new voltage.
        /// </summary>
        private void OnSelectedVoltageChanged(UIEventArgs eventArgs)
        {
            FaceplateSystemGroupManager.GetManager().ClearPreferenceTypeToMaestroDictionary();
            this.OnPropertyChanged("SeeTouchMaestroGroupDisplayName");
        }
        /// <summary>
        /// Goes through the property, so in template mode a non-zero index runs the colour and
        /// style refresh before the rebuild.
        /// </summary>
        private void OnLocationChanged(UIEventArgs eventArgs)
        {
            SelectedFaceplateSystemGroupColorTabIndex = 0;
            InitializeTemplates();
        }

        /// <summary>
        /// Publishes the device-picker update once per style change made in project mode, tagged
        /// with this UIContext so the publishing screen's own filter ignores it, then clears the
        /// marker.
        /// </summary>
        private void ProjectPropertiesClosed(UICommunicationEventArgs args)
        {
            if (isFaceplateStyleChanged)
            {
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.UpdateDevicePickerForFaceplateStyleChange);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                isFaceplateStyleChanged = false;
            }
        }

        /// <summary>
        /// This is done to update the faceplate style according to the faceplate system that a color belongs to.
        /// Called when ProjectSetting changes on onther default color selection screen.
        /// </summary>
        /// <param name="args"></param>
        private void OnFaceplateStyleChanged(UICommunicationEventArgs args)
        {
            UpdateFaceplateStyleForSelectedColorGrouping(false);
        }

        /// <summary>
        /// Initialize template depending upon the mode selected.
        /// </summary>
        private void InitializeTemplates()
        {
            if (selectedProjectOptionsSettingsMode == ProjectSettingsMode.NewProjectSettings)
            {
                InitializeTemplatesForNewProject();
            }
            else
            {
                InitializeTemplatesForCurrentProject();
            }
            // Refreshes styles and colour groups for the currently indexed group of the new map.
            // The index assignment below repeats this refresh only when the index was not already
            // 0.
            UpdateFaceplateStyleForSelectedColorGrouping(false);
            //Start with SeeTouchMini and WHP. So that appropriate color combination list is shown and color selected in preference is selected.
            SelectedFaceplateSystemGroupColorTabIndex = 0;
        }

        /// <summary>
        /// Initialize template for existing project or current project settings
        /// </summary>
        private void InitializeTemplatesForCurrentProject()
        {
            // A new dictionary is built on each rebuild. The listener is removed from every
            // project colour model view and added back only to those shown, so each shown view
            // ends with one removal followed by one addition.
            faceplateSystemColorToDeviceMap = new ObservableDictionary<FaceplateSystemGroupColorModelView, IList<IDeviceModel>>();
            foreach (FaceplateSystemGroupColorModelView model in ProjectModelView.GetInstance.FaceplateSystemGroupColorModelViewCollection)
            {
                RemovePropertyChangeListener(model, FaceplateSystemColorModelView_PropertyChanged);
                if (CanShowColorCategory(model.FaceplateSystemGroupInfo, PreferenceTypes.Project))
                {
                    IList<IDeviceModel> templates = GetTemplates(model.FaceplateSystemGroupInfo);
                    faceplateSystemColorToDeviceMap.Add(model, templates);
                    AddPropertyChangeListener(model, FaceplateSystemColorModelView_PropertyChanged);
                }
            }
            // Each sample takes the colour held on its project colour model view.
            UpdateDeviceColorFromFacePlate();
            this.OnPropertyChanged("FaceplateSystemColorToDeviceMap");
            this.OnPropertyChanged("SelectedFaceplateSystemGroupColorTabIndex");
        }



        /// <summary>
        /// Initialize template for new project or template settings
        /// </summary>
        private void InitializeTemplatesForNewProject()
        {
            // Built from the sorted child groups for the configured product type, keeping only
            // those CanShowColorCategory allows under template preferences.
            faceplateSystemColorInfoToDeviceMap = new ObservableDictionary<FaceplateSystemGroupInfo, IList<IDeviceModel>>();

            foreach (FaceplateSystemGroupInfo faceplateSystemGroupInfo in ProjectModelView
                .GetSortedChildFaceplateSystemGroupColors(GulliverConfiguration.Instance.ProductType)
                .Where(f => CanShowColorCategory(f, PreferenceTypes.Global)))
            {
                faceplateSystemColorInfoToDeviceMap.Add(faceplateSystemGroupInfo, GetTemplates(faceplateSystemGroupInfo));
            }
            // Applies the stored colour of the group at the current index to its samples and to
            // SelectedColorInfo.
            UpdateColorFromPreferenceForSelectedFaceplate();

            // This is done to display the correct value for translucent lid
            OnPropertyChanged("HasTranslucentLid");

            // Passing false skips the legacy colour migration, which runs only during an import.
            UpdateColorDictionary(false);
            this.OnPropertyChanged("FaceplateSystemColorInfoToDeviceMap");
            this.OnPropertyChanged("SelectedFaceplateSystemGroupColorTabIndex");
        }

        /// <summary>
        /// A group is hidden when it has no colour groups in the active preference set. Groups that
        /// support ControlStation360030 devices are shown only when AllowLegacyProductColors is
        /// true in the preference set passed in, and a missing preference counts as true. The
        /// colour-group check uses SelectedPreferenceType, while the legacy check uses the
        /// argument.
        /// </summary>
        private bool CanShowColorCategory(FaceplateSystemGroupInfo faceplateSystemGroupInfo, PreferenceTypes perference)
        {
            bool canShow = true;

            if (FaceplateSystemGroupManager.GetManager().GetColorGroups(faceplateSystemGroupInfo, SelectedPreferenceType, true).Count == 0)
            {
                canShow = false;
                return canShow;
            }

            if (faceplateSystemGroupInfo.SupportedControlStationDeviceTypes.Any(dt => dt == ControlStationDeviceType.ControlStation360030))
            {
                PreferenceDomainObjectBase preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.AllowLegacyProductColors, perference);
                bool allowLegacyProduct = true;
                if (preference != null)
                {
                    // Unboxing cast: the stored value must be a bool.
                    allowLegacyProduct = (bool)preference.PreferenceValue;
                }
                canShow = allowLegacyProduct;
            }
            return canShow;
        }
        /// <summary>
        /// Get notified for changes in Project
        /// </summary>
        /// <param name="eventArgs"></param>
        private void ProjectModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only these three property names trigger a template rebuild; every other project
            // property change is ignored.
            if (eventArgs.Value.PropertyName == "SelectedCityName" ||
                eventArgs.Value.PropertyName == "IsDemoProject" ||
                eventArgs.Value.PropertyName == "FaceplateStyles")
            {
                InitializeTemplates();
            }
        }

        /// <summary>
        /// A colour change on a project key recolours that key's samples and writes the colour to
        /// the project preference. On the SeeTouchMaestroGroupId tab in the project colour
        /// selection context, it also clears updateColorFromPreference so a later style change
        /// keeps the chosen colour.
        /// </summary>
        private void FaceplateSystemColorModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            if (eventArgs.Value.PropertyName == "ColorInfo")
            {
                // Update corresponding items in the Template Map
                FaceplateSystemGroupColorModelView changedObject = eventArgs.Sender as FaceplateSystemGroupColorModelView;
                foreach (IDeviceModel deviceModel in FaceplateSystemColorToDeviceMap[changedObject])
                {
                    deviceModel.ColorInfo = changedObject.ColorInfo;
                }
                UpdateProjectPreferenceForColorValue(changedObject);
                if (IsSeetouchMaestroSelectedInProjectColorSelection(false))
                {
                    FaceplateSystemGroupInfo faceplateSystemGroupInfo = GetSelectedFaceplateSystemGroupInfo();
                    if (faceplateSystemGroupInfo != null && faceplateSystemGroupInfo.Id == SeeTouchMaestroGroupId)
                    {
                        updateColorFromPreference = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the model view's colour id in the project preference for its group, and skips
        /// groups with no such preference.
        /// </summary>
        private void UpdateProjectPreferenceForColorValue(FaceplateSystemGroupColorModelView faceplateSystemGroupColorModelView)
        {
            PreferenceInfoType colorPreferenceInfoType = FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(faceplateSystemGroupColorModelView.FaceplateSystemGroupInfo);
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(colorPreferenceInfoType))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(colorPreferenceInfoType,
                    PreferenceTypes.Project, Convert.ToInt32(faceplateSystemGroupColorModelView.ColorInfo.Id));
            }
        }

        /// <summary>
        /// Builds new sample devices for a group, each coloured with the group's faceplate colour
        /// for the active preference set. The PicoFaceplateSystemGroupId group always gets exactly
        /// one sample; every other group gets one per family that passes the style and
        /// device-availability checks.
        /// </summary>
        private IList<IDeviceModel> GetTemplates(FaceplateSystemGroupInfo faceplateSystemGroupInfo)
        {
            IList<IDeviceModel> templates = new ObservableCollection<IDeviceModel>();
            FaceplateStyle faceplateStyle = FaceplateSystemGroupManager.GetManager().GetFaceplateStyle(faceplateSystemGroupInfo, SelectedPreferenceType);

            
            // Example: when low voltage is outside the primary range and the group lists two
            // families, the sample comes from the second family's first model; otherwise it comes
            // from the first family's.
            if (faceplateSystemGroupInfo.Id == PicoFaceplateSystemGroupId)
            {
                FamilyCategoryInfo familyInfo = faceplateSystemGroupInfo.DisplayInfo.FamilyCategoryInfos[0];
                if(!IsVoltageInRange(VoltageTypes.LowVoltage))
                {
                    if (faceplateSystemGroupInfo.DisplayInfo.FamilyCategoryInfos.Count > 1)
                    {
                        familyInfo = faceplateSystemGroupInfo.DisplayInfo.FamilyCategoryInfos[1];
                    }
                }

                IDeviceModel template = new ColorSelectionDeviceModel(familyInfo.ModelInfos[0],
                    FaceplateSystemGroupManager.GetManager().GetFaceplateColor(faceplateSystemGroupInfo, SelectedPreferenceType));
                templates.Add(template);
            }
            else
            {
                foreach (ReferenceLazyLoad<uint, ModelInfoObjectType, FamilyCategoryInfo> fci in faceplateSystemGroupInfo.DisplayInfo.FamilyCategoryInfos)
                {
                    //Faceplate Style Check is added to restrict listing of CCIs for Non SlimLine Faceplate Style.
                    //(as even there are grossed color combinations, we do not have Faceplate Style as Slimline for grossed colors.
                    if (faceplateSystemGroupInfo.CanChangeFaceplateStyle)
                    {
                        if (fci.Value.ModelInfos.FirstOrDefault()?.ControlStationDeviceInfo.FaceplateStyle != faceplateStyle)
                        {
                            continue;
                        }
                    }
                    IDeviceModel template = new ColorSelectionDeviceModel(fci.Value.ModelInfos[0],
                        FaceplateSystemGroupManager.GetManager().GetFaceplateColor(faceplateSystemGroupInfo, SelectedPreferenceType));

                    // Models whose device type reports IsMaestroDevice are left out of the
                    // SeeTouchMaestroGroupId group while the manager reports those devices
                    // unavailable for the active preference set.
                    if (faceplateSystemGroupInfo.Id == SeeTouchMaestroGroupId && !FaceplateSystemGroupManager.GetManager().AreMaestroDevicesAvailable(SelectedPreferenceType) && template.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroDevice())
                    {
                        continue;
                    }

                    templates.Add(template);
                }
            }

            return templates;
        }
        #endregion Overriding

        #region Callback Events
        /// <summary>
        /// Opening a project switches to current-project mode, which rebuilds the project map, and
        /// allows mode switching only in the project information context.
        /// </summary>
        private void OnProjectLoaded(UICommunicationEventArgs args)
        {
            SelectedProjectOptionsSettingsMode = ProjectSettingsMode.CurrentProjectSettings;
            CanSwitchPreferenceType = base.UIContext == QuantumResiUIContext.ProjectInformation;
        }

        /// <summary>
        /// Closing the project falls back to template mode and locks the mode.
        /// </summary>
        private void OnCloseProject(UICommunicationEventArgs args)
        {
            SelectedProjectOptionsSettingsMode = ProjectSettingsMode.NewProjectSettings;
            CanSwitchPreferenceType = false;
        }

        /// <summary>
        /// Builds the template map if it was never built, selects tab 0, then refreshes styles and
        /// colours from the template preferences. The event data is a bool passed as the import
        /// flag to both refresh steps and kept as the after-import flag.
        /// </summary>
        private void OnPreferencesImport(UIEventArgs uiEventArgs)
        {
            if (faceplateSystemColorInfoToDeviceMap == null)
            {
                InitializeTemplatesForNewProject();
            }
            //Start with SeeTouchMini and WHP. So that appropriate color combination list is shown and color selected in preference is selected.
            SelectedFaceplateSystemGroupColorTabIndex = 0;
            bool compareSeeTouchMaestroSetting = (bool)((UIEventArgs<object>)uiEventArgs).Data;

            UpdateFaceplateStyleForSelectedColorGrouping(compareSeeTouchMaestroSetting);

            UpdateColorDictionary(compareSeeTouchMaestroSetting);

            // This assignment may clear the after-import flag, which is why the flag is set only
            // on the next line.
            SelectedColorInfo = FaceplateSystemGroupManager.GetManager().GetFaceplateColor(GetSelectedFaceplateSystemGroupInfo(), PreferenceTypes.Global);
            updateColorFromPreferenceAfterImport = (bool)((UIEventArgs<object>)uiEventArgs).Data;
        }

        /// <summary>
        /// Update the color dictionary for the device based on the preference. 
        /// called when import is clicked as well as when FaceplateStyle changes from default color selection screen.
        /// </summary>
        private void UpdateColorDictionary(bool isImportInProgress)
        {
            // For each template group, reads the global colour preference. If the group has colour
            // groups, every sample takes the matching supported colour (same abbreviation, or else
            // the first colour), and that colour is written back to the template preference so the
            // stored value stays within what the group offers. Without colour groups, the
            // preferred colour is used unchanged.
            foreach (FaceplateSystemGroupInfo faceplateSystemGroupInfo in faceplateSystemColorInfoToDeviceMap.Keys)
            {
                PreferenceInfoType colorPreferenceInfoType = FaceplateSystemGroupManager.GetManager().GetColorPreferenceInfoType(faceplateSystemGroupInfo);
                if (isImportInProgress)
                {
                    // Migrate the color of new "Translucent window" to old "Transparent windows" preference
                    ShellViewModel.MigrateColorFromOldToNewPreferance((int)faceplateSystemGroupInfo.Id, PreferenceTypes.Global);
                }

                PreferenceDomainObjectBase preference = preferenceManager.GetGlobalPreference(colorPreferenceInfoType);
                if (preference != null)
                {                       
                    ColorInfo colorInfoFromPreference = ColorInfo.Fetch(Convert.ToUInt32(preference.PreferenceValue));

                    foreach (IDeviceModel deviceModel in faceplateSystemColorInfoToDeviceMap[faceplateSystemGroupInfo])
                    {
                        IDictionary<ColorGroupInfo, List<ColorInfo>> supportedColorGroups = FaceplateSystemGroupManager.GetManager().GetColorGroups(faceplateSystemGroupInfo,
                            PreferenceTypes.Global, true);
                        if (supportedColorGroups.Count > 0)
                        {
                            // some device types have color groups that they support, use appropriate colors
                            deviceModel.ColorInfo = GetColorInfoOnFacetplateStyleChange(supportedColorGroups, colorInfoFromPreference);
                            preferenceManager.SetPreferenceValue(colorPreferenceInfoType,
                                PreferenceTypes.Global, Convert.ToInt32(deviceModel.ColorInfo.Id));
                        }
                        else
                        {
                            deviceModel.ColorInfo = colorInfoFromPreference;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the project map so every sample shows the colour of its key.
        /// </summary>
        private void UpdateDeviceColorFromFacePlate()
        {
            // Update corresponding items in the Template Map
            foreach (FaceplateSystemGroupColorModelView faceplateSystemGroupColorModelView in FaceplateSystemColorToDeviceMap.Keys)
            {
                foreach (IDeviceModel deviceModel in FaceplateSystemColorToDeviceMap[faceplateSystemGroupColorModelView])
                {
                    deviceModel.ColorInfo = faceplateSystemGroupColorModelView.ColorInfo;
                }
            }
        }

        /// <summary>
        /// Update the FaceplateStyle ready collection and color collection for the given 
        /// FaceplateSystemGroupInfo.
        /// </summary>
        private void UpdateFaceplateStyleForSelectedColorGrouping(bool isImportPreference)
        {
            // For a group with selectable styles, lists the supported styles sorted by SortOrder
            // (taken from template preferences during an import) and applies the group's stored
            // style without saving it. Otherwise, clears the style and loads the colour groups
            // here, because UpdateFaceplateStyle loads them only when a style is set.
            FaceplateSystemGroupInfo faceplateSystemGroupInfo = GetSelectedFaceplateSystemGroupInfo();
            if (faceplateSystemGroupInfo != null && faceplateSystemGroupInfo.CanChangeFaceplateStyle)
            {
                FaceplateStyles = FaceplateSystemGroupManager.GetManager().GetSupportedFaceplateStyles(faceplateSystemGroupInfo,
                    isImportPreference ? PreferenceTypes.Global : SelectedPreferenceType).OrderBy(style => style.SortOrder);
                UpdateFaceplateStyle(FaceplateSystemGroupManager.GetManager().GetFaceplateStyle(faceplateSystemGroupInfo, SelectedPreferenceType), false);
            }
            else
            {
                FaceplateStyles = null;
                UpdateFaceplateStyle(null, false);
                UpdateColorGroupsForSelectedFaceplateSystemGroupInfo();
            }
        }

        /// <summary>
        /// Update the Color Groups collection for the selected FaceplateSystemGroupInfo
        /// </summary>
        private void UpdateColorGroupsForSelectedFaceplateSystemGroupInfo()
        {
                // Does nothing when no group is selected, so SelectedColorGroups keeps its
                // previous value.
                FaceplateSystemGroupInfo faceplateSystemGroupInfo = GetSelectedFaceplateSystemGroupInfo();
                if (faceplateSystemGroupInfo != null)
                {
                    SelectedColorGroups = FaceplateSystemGroupManager.GetManager().GetColorGroups(faceplateSystemGroupInfo,
                        SelectedPreferenceType, IncludeColorsOfObsoleteModels());
                }
        }

        private bool IncludeColorsOfObsoleteModels()
        {
            bool includeColorsOfObsoleteModels = true;
            FaceplateSystemGroupInfo faceplateSystemGroupInfo = GetSelectedFaceplateSystemGroupInfo();
            // Obsolete colours are included for every group except the PicoFaceplateSystemGroupId
            // group outside the project colour selection context.
            if (faceplateSystemGroupInfo != null && faceplateSystemGroupInfo.Id == PicoFaceplateSystemGroupId)
            {
                // Do not show obsolete color in all screens other than project color selection        
                if (base.UIContext != QuantumResiUIContext.ProjectColorSelection)
                {                    
                    includeColorsOfObsoleteModels = false;
                }
            }
            return includeColorsOfObsoleteModels;
        }
        /// <summary>
        /// Get the FaceplateSystemGroupInfo for the selected tab index
        /// </summary>
        /// <returns></returns>
        private FaceplateSystemGroupInfo GetSelectedFaceplateSystemGroupInfo()
        {
            // Reads the key at the tab position from the map of the active mode. A negative index
            // yields null in both modes, and in project mode an empty map also yields null.
            FaceplateSystemGroupInfo groupInfo = null;
            if (SelectedFaceplateSystemGroupColorTabIndex >= 0)
            {
                if (SelectedPreferenceType != PreferenceTypes.Project)
                {
                    groupInfo = faceplateSystemColorInfoToDeviceMap.ElementAt(SelectedFaceplateSystemGroupColorTabIndex).Key;
                }
                else if (faceplateSystemColorToDeviceMap.Any())
                {
                    groupInfo = faceplateSystemColorToDeviceMap.ElementAt(SelectedFaceplateSystemGroupColorTabIndex).Key.FaceplateSystemGroupInfo;
                }
            }
            return groupInfo;
        }

        /// <summary>
        /// Stores the style. For a group whose style can change: with resetValues true, it saves
        /// the style in the manager for the active preference set and, in project mode, marks it
        /// for the device-picker notice. It then always reloads the colour groups and sample
        /// devices. Finally, unless a SeeTouchMaestroGroupId preference path applies, the current
        /// colour is remapped into the new colour groups. The property change is raised even for a
        /// null style.
        /// </summary>
        private void UpdateFaceplateStyle(FaceplateStyle value, bool resetValues)
        {
            selectedFaceplateStyle = value;
            if (selectedFaceplateStyle != null)
            {
                FaceplateSystemGroupInfo faceplateSystemGroupInfo = GetSelectedFaceplateSystemGroupInfo();
                if (faceplateSystemGroupInfo != null && faceplateSystemGroupInfo.CanChangeFaceplateStyle)
                {
                    if (resetValues)
                    {
                        FaceplateSystemGroupManager.GetManager().SetFaceplateStyle(faceplateSystemGroupInfo, SelectedPreferenceType, selectedFaceplateStyle);

                        isFaceplateStyleChanged = SelectedPreferenceType == PreferenceTypes.Project;
                    }
                    UpdateColorGroupsForSelectedFaceplateSystemGroupInfo();

                    UpdateRealisticControlForSelectedFaceplateGroup(faceplateSystemGroupInfo);

                    // On the SeeTouchMaestroGroupId tab the colour is taken from the stored
                    // preference instead (see SelectedFaceplateStyle), so the remap is skipped.
                    if (IsSeetouchMaestroSelectedInProjectColorSelection(false) || IsSeetouchMaestroSelectedInProjectColorSelection(true))
                    {
                        resetValues = false;
                    }

                    if (resetValues)
                    {
                        // Template mode remaps through SelectedColorInfo, which also recolours
                        // samples and writes the preference. Project mode sets the colour on the
                        // map key instead.
                        if (SelectedPreferenceType != PreferenceTypes.Project)
                        {
                              SelectedColorInfo = GetColorInfoOnFacetplateStyleChange(SelectedColorGroups, SelectedColorInfo);
                        }
                        else
                        {
                            ColorInfo colorFromDictionary
                                = faceplateSystemColorToDeviceMap.ElementAt(SelectedFaceplateSystemGroupColorTabIndex).Key.ColorInfo;
                        faceplateSystemColorToDeviceMap.ElementAt(SelectedFaceplateSystemGroupColorTabIndex).Key.ColorInfo
                                = GetColorInfoOnFacetplateStyleChange(SelectedColorGroups, colorFromDictionary);
                        }
                    }
                }
            }
            RaisePropertyChangedEvent("SelectedFaceplateStyle");
        }

        /// <summary>
        /// Gets the color to apply after Faceplatestyle change. 
        /// called when FaceplateStyle changes on default color selection screen as well as when import is clicked.
        /// </summary>
        /// <param name="colorGroups"></param>
        /// <param name="sourceColorInfo"></param>
        /// <returns></returns>
        private ColorInfo GetColorInfoOnFacetplateStyleChange(IDictionary<ColorGroupInfo, List<ColorInfo>> colorGroups,
                                                               ColorInfo sourceColorInfo)
        {
            // Searches the groups in enumeration order for a colour with the same Abbreviation and
            // takes the first hit. Example: source abbreviation X with groups {A: [Y], B: [X, Z]}
            // returns B's X. With no hit, it returns the first colour of the first group; First
            // throws InvalidOperationException when the dictionary or that first list is empty.
            ColorInfo colorInfo = null;
            foreach (KeyValuePair<ColorGroupInfo, List<ColorInfo>> colorGroup in colorGroups)
            {
                ColorInfo colorInfoPerFaceplatestyle = colorGroup.Value.FirstOrDefault(color => color.Abbreviation.Equals(sourceColorInfo.Abbreviation));

                if (colorInfoPerFaceplatestyle != null)
                {                    
                    colorInfo = colorInfoPerFaceplatestyle;
                    break;
                }
            }
            //If current color is not there in the available colors, then choose the first color.
            if (colorInfo == null)
            {
                colorInfo = colorGroups.First().Value.First();
            }
            return colorInfo;
        }

        private void UpdateRealisticControlForSelectedFaceplateGroup(
            FaceplateSystemGroupInfo faceplateSystemGroupInfo)
        {
            // Picks the project map's list at the tab position in project mode, and the template
            // map's list for the group otherwise. The list is cleared and refilled in place rather
            // than replaced, so anything holding that collection sees the new samples.
            IList<IDeviceModel> deviceModelColl = SelectedPreferenceType == PreferenceTypes.Project ? 
                FaceplateSystemColorToDeviceMap.ElementAt(SelectedFaceplateSystemGroupColorTabIndex).Value :
                FaceplateSystemColorInfoToDeviceMap[faceplateSystemGroupInfo];

            // Update UI
            deviceModelColl.Clear();
            foreach (IDeviceModel deviceModel in GetTemplates(faceplateSystemGroupInfo))
            {
                deviceModelColl.Add(deviceModel);
            }
        }

        #endregion
        /// <summary>
        /// Tolerance, in the same units as the stored voltage values, used to compare a required
        /// voltage against the primary low and high voltages.
        /// </summary>
        private const int Allowed_Voltage_Difference = 10;

        /// <summary>
        /// Returns false when either primary voltage preference is missing. Otherwise the voltage
        /// is in range when Project.GetVoltageList yields a value whose flags all lie within the
        /// required voltage, or when the required value is within 10 of the primary low or, if the
        /// high is not 0, of the primary high. Example: required 120 with low 110 and high 0 gives
        /// a window of 100..120, so it is in range; with low 230 and high 0 it is not.
        /// </summary>
        private bool IsVoltageInRange(VoltageTypes requiredVoltage)
        {

            bool isVoltageInRange = true;
            int requiredVoltageInInt = requiredVoltage.GetValue();

            int primaryLowVoltage = GetVoltage(PreferenceInfoType.PrimaryOperatingVoltageLow);
            int primaryHighVoltage = GetVoltage(PreferenceInfoType.PrimaryOperatingVoltageHigh);
            if (primaryLowVoltage == -1 || primaryHighVoltage == -1)
            {
                isVoltageInRange = false;
                return isVoltageInRange;
            }

            // (p & requiredVoltage) == p holds when every flag set in p is also set in the
            // required voltage.
            if (Project.GetVoltageList(IsProjectInDemoMode(), (VoltageTypes)primaryLowVoltage, (VoltageTypes)primaryHighVoltage).
                Where(p => ((p & requiredVoltage) == p)).Count() == 0)
            {

                if (requiredVoltageInInt < (primaryLowVoltage - Allowed_Voltage_Difference) ||
                    requiredVoltageInInt > (primaryLowVoltage + Allowed_Voltage_Difference))
                {
                    if ((primaryHighVoltage == 0) ||
                        (requiredVoltageInInt < (primaryHighVoltage - Allowed_Voltage_Difference) ||
                         requiredVoltageInInt > (primaryHighVoltage + Allowed_Voltage_Difference)))
                    {
                        isVoltageInRange = false;
                    }
                }
            }

            return isVoltageInRange;

        }

        /// <summary>
        /// Returns the stored value of a voltage preference from the active mode's preference set,
        /// or -1 when no preference exists; IsVoltageInRange treats -1 as missing.
        /// </summary>
        private int GetVoltage(PreferenceInfoType preferenceInfoType)
        {
            int value = -1;

            PreferenceTypes preferenceTypes = (SelectedProjectOptionsSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
              ? PreferenceTypes.Project : PreferenceTypes.Global;
            PreferenceDomainObjectBase preference = Singleton<PreferenceManager>.Instance.GetPreference(preferenceInfoType, preferenceTypes);
            if (preference != null)
            {
                value = Convert.ToInt32(preference.PreferenceValue);
            }
            return value;
        }

        /// <summary>
        /// Demo mode is read only from the project preferences and only in current-project mode;
        /// template mode always reports false.
        /// </summary>
        private bool IsProjectInDemoMode()
        {

            bool isProjectInDemoMode = false;
            if (SelectedProjectOptionsSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
            {
                PreferenceDomainObjectBase preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.IsDemoModeEnabled, PreferenceTypes.Project);
                if (preference != null)
                {
                    isProjectInDemoMode = Convert.ToBoolean(preference.PreferenceValue);
                }
            }

            return isProjectInDemoMode;
        }
    }
}
