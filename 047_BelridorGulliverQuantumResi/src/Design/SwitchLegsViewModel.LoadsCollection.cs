/*
 * Builds and maintains the list of lighting loads shown for the area selected in the design view,
 * and keeps the chosen load type in step with that list. When an area is selected, the previous
 * area's listeners and load view models are torn down. A view model is then built for every
 * non-shade fixture assignment, smart-lamp emitter and emitter fixture assignment in the new area,
 * and the list is ordered by Id. After that, collection and property change events on the area's
 * model views add, remove or reorder entries in AllLoads. Each change recomputes FilteredLoadsList
 * and, for fixture, smart-lamp and emitter collection changes, the selected load type. A user
 * preference decides whether a load-type change first asks the user to confirm.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Design;

public partial class SwitchLegsViewModel : LoadsViewModelBase, System.ComponentModel.IDataErrorInfo
{
    #region Commands

    public ICommand UnassignSwitchLegFromZoneCommand { get; private set; }

    public ICommand SwitchLegPropertyModifiedCommand { get; private set; }

    public ICommand EditFixturePopUpLinkCommand { get; private set; }

    public ICommand CustomSortingCommand { get; private set; }

    public ICommand CustomGroupedSortingCommand { get; private set; }

    public ICommand LoadSortingCommand { get; private set; }

    public ICommand InterfaceUpdatedCommand { get; private set; }

    public ICommand AddFixtureTypeToLoadCommand { get; private set; }

    public ICommand NavigateToLedCenterExcellenceCommand { get; private set; }

    public ICommand DeleteSelectedFixtureAssignmentCommand { get; private set; }

    public ICommand EditEmergencyLevelCommand { get; private set; }

    public ICommand ShowCreeLoadCommand { get; set; }

    #endregion Commands

    /// <summary>
    /// Area selection is only accepted from the Design context and only when the payload is an
    /// AreaModelView. The clipboard, load-boost and cut/copy/paste messages are accepted only when
    /// they target this view model's own UIContext.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectedAreaChanged,
            args => args.UIContext == UIContext.Design && args.Data is AreaModelView);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear,
            UICommunicationType.ClearClipboard, args => (args).UIContext == UIContext);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnLoadBoostPercentageUpdated,
            (UICommunicationType)QuantumResiUICommunicationType.LoadBoostPercentageUpdated, args => (args).UIContext == UIContext);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCutSwitchLeg,
            (UICommunicationType)QuantumResiUICommunicationType.CutObject, args => (args).UIContext == UIContext);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPasteSwitchLeg,
            (UICommunicationType)QuantumResiUICommunicationType.PasteObject, args => (args).UIContext == UIContext);

        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCopySwitchLeg,
            (UICommunicationType)QuantumResiUICommunicationType.CopyObject, args => (args).UIContext == UIContext);
    }

    /// <summary>
    /// Runs on every area selection, including reselecting the same area. Tear-down uses the old
    /// area's collections, so it must happen before SelectedAreaModelView is replaced.
    /// </summary>
    protected virtual void OnSelectedAreaChanged(UIEventArgs args)
    {
        // Clear AllLoads here in case the previous area is the same, but the selected load isn't.
        if (selectedAreaModelView != null)
        {
            // Unhooks the old area's collection listeners and destroys its load view models, so
            // events from the old area can no longer change this list.
            ClearLoadsCollection();
        }

        // A null result from the cast leaves the view with no loads: AllLoads and
        // FilteredLoadsList stay null after the clear above.
        SelectedAreaModelView = args.Data as AreaModelView;

        if (selectedAreaModelView != null)
        {
            IsLeaf = selectedAreaModelView.IsLeaf;
            // Populate must run before SetSelectedLoadType, because the load type is read from the
            // loads it builds.
            PopulateLoadsCollection();
            SetSelectedLoadType();
            LoadsCount = 1;
        }
    }

    /// <summary>
    /// Takes the load type from the last load in AllLoads that supports fixture editing. If that
    /// type is not one of the LoadTypesWithDisplayString values, or if no load qualifies,
    /// ReferenceInfo's DefaultLoadType is used instead. Called again after every fixture,
    /// smart-lamp or emitter collection change, so the selection follows whichever qualifying load
    /// is now last.
    /// </summary>
    private void SetSelectedLoadType()
    {
        if (AllLoads.Any(load => load.IsLoadTypeSupportedOnEditFixture))
        {
            // For example, with supported loads A, B and C in list order, C decides the type even
            // if B was added more recently.
            ILoadViewModel loadViewModel = AllLoads.Last(load => load.IsLoadTypeSupportedOnEditFixture);

            var fixtureAssignmentModelView = loadViewModel.LoadModelView as FixtureAssignmentModelView;

            if (!LoadTypesWithDisplayString.Any(x => x.Value == loadViewModel.AssignedFixtureModelView.LoadType))
            {
                SelectedLoadType = ReferenceInfo.ProductInfo.Instance.DefaultLoadType;
            }
            else
            {
                SelectedLoadType = loadViewModel.AssignedFixtureModelView.LoadType;
            }

            if (fixtureAssignmentModelView != null && fixtureAssignmentModelView.SwitchLegModelView != null)
            {
                // Removing before adding keeps exactly one subscription on this switch leg, even
                // though this method runs many times against the same load.
                fixtureAssignmentModelView.SwitchLegModelView.PropertyChanged -= SwitchLegModelViewPropertyChanged;
                fixtureAssignmentModelView.SwitchLegModelView.PropertyChanged += SwitchLegModelViewPropertyChanged;
            }
        }
        else
        {
            SelectedLoadType = ReferenceInfo.ProductInfo.Instance.DefaultLoadType;
        }
    }

    /// <summary>
    /// Keeps SelectedLoadType in step when the load type is edited on a hooked switch leg. The
    /// sender is cast directly, so only SwitchLegModelView instances may raise this.
    /// </summary>
    private void SwitchLegModelViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "LoadType")
        {
            SelectedLoadType = ((SwitchLegModelView)sender).LoadType;
        }
    }

    private void UnhookSwitchLegModelViewPropertyChanged(ILoadViewModel loadViewModel)
    {
        var fixtureAssignmentModelView = loadViewModel.LoadModelView as FixtureAssignmentModelView;
        if (fixtureAssignmentModelView != null && fixtureAssignmentModelView.SwitchLegModelView != null)
        {
            fixtureAssignmentModelView.SwitchLegModelView.PropertyChanged -= SwitchLegModelViewPropertyChanged;
        }
    }

    /// <summary>
    /// Assigns a fresh backing collection and fills it from three sources: non-shade fixture
    /// assignments, the emitter of each smart lamp, and the EmitterFixtureAssignmentModelView
    /// entries of each emitter. The list is then rebuilt in Id order and the change listeners are
    /// attached. ClearLoadsCollection detaches the same listeners.
    /// </summary>
    protected virtual void PopulateLoadsCollection()
    {
        // Refresh the content of AllLoads
        allLoads = new ObservableCollection<ILoadViewModel>();
        SelectedAreaModelView.NonShadeFixtureAssignmentModelViews.ForEach(AddFixtureAssignmentViewModel);
        SelectedAreaModelView.SmartLampModelViewCollection.ForEach(smartLamp => AddEmitterViewModel(smartLamp.EmitterModelView));
        SelectedAreaModelView.EmitterModelViewCollection.SelectMany(e => e.FixtureAssignmentModelViewCollection)
            .OfType<EmitterFixtureAssignmentModelView>()
            .ForEach(fa => AddEmitterFixtureAssignmentViewModel(fa));

        // Order
        AllLoads = new ObservableCollection<ILoadViewModel>(AllLoads.OrderBy(load => load.Id));

        // Add listener for collection change
        SelectedAreaModelView.NonShadeFixtureAssignmentModelViews.CollectionChanged += OnFixtureAssignmentsCollectionChange;
        // These handlers must be attached only once per area. ClearLoadsCollection removes them
        // before the next area's handlers are added, so they never stack up.
        SelectedAreaModelView.SmartLampModelViewCollection.CollectionChanged += OnSmartLampsCollectionChange;
        SelectedAreaModelView.EmitterModelViewCollection.CollectionChanged += OnEmitterCollectionChange;
        AddCollectionChangeListener(SelectedAreaModelView.ZoneModelViewCollection, ZoneModelViewCollection_CollectionChanged);

        // Each Add* call above has already recomputed the filter. This final call makes the filter
        // follow the reordered AllLoads instance.
        SetFilteredLoadsList();
    }

    /// <summary>
    /// For RA3 projects the filter is a new snapshot holding only loads whose assigned fixture's
    /// load type supports smart lamps. That snapshot does not follow later edits to AllLoads, so
    /// every add, remove and move recomputes it. Otherwise the filter is the same instance as
    /// AllLoads.
    /// </summary>
    protected void SetFilteredLoadsList()
    {
        if (IsRa3Project)
        {
            FilteredLoadsList =
                new ObservableCollection<ILoadViewModel>(AllLoads.Where(load => load.AssignedFixtureModelView.LoadType.SupportsSmartLamp()));
        }
        else
        {
            FilteredLoadsList = AllLoads;
        }
    }

    /// <summary>
    /// Only Move actions reorder the list; other actions just refresh the filter. For a moved zone,
    /// the target index is the number of loads whose zone Index is lower. For example, if four
    /// loads belong to zones with Index below 3, the moved zone's loads are reinserted at 4, 5 and
    /// so on, in the zone's own zonable order.
    /// </summary>
    private void ZoneModelViewCollection_CollectionChanged(CollectionChangeEventArgs e)
    {
        if (e.Value.Action == NotifyCollectionChangedAction.Move)
        {
            foreach (object o in e.Value.NewItems)
            {
                ZoneModelView zone = o as ZoneModelView;

                int startingIndex = e.Value.NewStartingIndex;
                // A move to the top of the zone list keeps index 0, so that zone's loads go to the
                // front of AllLoads.
                if (startingIndex > 0)
                {
                    startingIndex = AllLoads.Count(load => load.ZonableModelView.AssociatedZone != null &&
                        load.ZonableModelView.AssociatedZone.Index < zone.Index);
                }

                foreach (IZonableModelView zoneable in zone.AssociatedZonableModelViewCollection)
                {
                    // Zonables with no load in this list, such as those belonging to other kinds
                    // of view, are skipped.
                    ILoadViewModel load = AllLoads.FirstOrDefault(s => s.ZonableModelView == zoneable);
                    if (load != null)
                    {
                        AllLoads.Remove(load);
                        // When the target index is at or past the end, the load is appended
                        // instead, because Insert would throw there.
                        if (startingIndex >= AllLoads.Count)
                        {
                            AllLoads.Add(load);
                        }
                        else
                        {
                            AllLoads.Insert(startingIndex++, load);
                        }
                    }
                }
            }
        }

        SetFilteredLoadsList();
    }

    /// <summary>
    /// Expects SelectedAreaModelView to be non-null and still to be the area whose listeners were
    /// attached.
    /// </summary>
    protected virtual void ClearLoadsCollection()
    {
        SelectedAreaModelView.NonShadeFixtureAssignmentModelViews.CollectionChanged -= OnFixtureAssignmentsCollectionChange;
        SelectedAreaModelView.SmartLampModelViewCollection.CollectionChanged -= OnSmartLampsCollectionChange;
        SelectedAreaModelView.EmitterModelViewCollection.CollectionChanged -= OnEmitterCollectionChange;

        if (AllLoads != null)
        {
            // Iterates over a copy, because RemoveLoadViewModel removes items from AllLoads while
            // the loop runs.
            AllLoads.ToList().ForEach(RemoveLoadViewModel);

            AllLoads = null;
            FilteredLoadsList = null;
        }

        RemoveCollectionChangeListener(SelectedAreaModelView.ZoneModelViewCollection, ZoneModelViewCollection_CollectionChanged);
    }

    /// <summary>
    /// Only Add actions create view models here. Emitters that leave the list do so through their
    /// own IsDeleted notification, handled in EmitterModelView_PropertyChanged.
    /// </summary>
    protected void OnSmartLampsCollectionChange(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            foreach (SmartLampModelView smartLamp in e.NewItems.OfType<SmartLampModelView>())
            {
                AddEmitterViewModel(smartLamp.EmitterModelView);
            }
        }

        SetSelectedLoadType();
    }

    /// <summary>
    /// A newly added emitter contributes one load for each EmitterFixtureAssignmentModelView it
    /// already holds. Other assignment types in its collection are ignored.
    /// </summary>
    protected void OnEmitterCollectionChange(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            foreach (EmitterModelView emitter in e.NewItems.OfType<EmitterModelView>())
            {
                emitter.FixtureAssignmentModelViewCollection.OfType<EmitterFixtureAssignmentModelView>().ForEach(
                eFA => AddEmitterFixtureAssignmentViewModel(eFA));
            }
        }

        SetSelectedLoadType();
    }

    /// <summary>
    /// IsDeleted drops the matching load. An AssignedFixture change is passed upward as
    /// IsCustomized on the parent emitter and HasCustomizedLoads on its area, so anything bound to
    /// those properties refreshes.
    /// </summary>
    private void EmitterFixtureAssignmentModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        EmitterFixtureAssignmentModelView eFixtureAssignmentModelView = sender as EmitterFixtureAssignmentModelView;

        if (e.PropertyName == "IsDeleted")
        {
            RemoveLoadViewModel(eFixtureAssignmentModelView);
        }
        else if (e.PropertyName == "AssignedFixture")
        {
            EmitterModelView parentEmitter = eFixtureAssignmentModelView.ParentModelView as EmitterModelView;
            parentEmitter.OnPropertyChanged("IsCustomized");
            parentEmitter.ParentAreaModelView.RaisePropertyChangedEvent("HasCustomizedLoads");
        }
    }

    private void EmitterModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "IsDeleted")
        {
            EmitterModelView emitterModelView = sender as EmitterModelView;
            RemoveLoadViewModel(emitterModelView);
        }
    }

    /// <summary>
    /// Add creates a view model for each new assignment and Remove destroys the matching ones.
    /// Replace, Move and Reset change nothing here, but the load type is still re-evaluated.
    /// </summary>
    private void OnFixtureAssignmentsCollectionChange(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case (NotifyCollectionChangedAction.Add):
                foreach (FixtureAssignmentModelView fixtureAssignmentModelView in e.NewItems.OfType<FixtureAssignmentModelView>())
                {
                    AddFixtureAssignmentViewModel(fixtureAssignmentModelView);
                }

                break;

            case (NotifyCollectionChangedAction.Remove):
                foreach (FixtureAssignmentModelView fixtureAssignmentModelView in e.OldItems.OfType<FixtureAssignmentModelView>())
                {
                    RemoveLoadViewModel(fixtureAssignmentModelView);
                }

                break;
            default: break;
        }

        SetSelectedLoadType();
    }

    /// <summary>
    /// Initialize must run before the view model joins AllLoads. The emitter is watched for
    /// IsDeleted so that its load can remove itself.
    /// </summary>
    protected void AddEmitterViewModel(EmitterModelView emitterModelView)
    {
        var emitterViewModel = new SmartLampEmitterViewModel(emitterModelView);
        emitterViewModel.Initialize();
        AllLoads.Add(emitterViewModel);
        emitterModelView.PropertyChanged += EmitterModelView_PropertyChanged;

        SetFilteredLoadsList();
    }

    /// <summary>
    /// Plain fixture assignments get no property handler. Their removal comes only through the area
    /// collection's Remove action.
    /// </summary>
    private void AddFixtureAssignmentViewModel(FixtureAssignmentModelView fixtureAssignmentModelView)
    {
        var fixtureAssignmentViewModel = new FixtureAssignmentViewModel(fixtureAssignmentModelView);
        fixtureAssignmentViewModel.Initialize();
        AllLoads.Add(fixtureAssignmentViewModel);

        SetFilteredLoadsList();
    }

    protected void AddEmitterFixtureAssignmentViewModel(EmitterFixtureAssignmentModelView emitterFixtureAssignment)
    {
        var eFViewModel = new EmitterFixtureAssignmentViewModel(emitterFixtureAssignment);
        eFViewModel.Initialize();
        AllLoads.Add(eFViewModel);
        emitterFixtureAssignment.PropertyChanged += EmitterFixtureAssignmentModelView_PropertyChanged;

        SetFilteredLoadsList();
    }

    /// <summary>
    /// Finds loads by model-view equality and not by reference to the view model. A copy is taken
    /// first because each removal changes AllLoads.
    /// </summary>
    protected void RemoveLoadViewModel(DomainObjectModelViewBase loadModelView)
    {
        AllLoads.Where(load => load.LoadModelView.Equals(loadModelView)).ToList().ForEach(viewModel => RemoveLoadViewModel(viewModel));
    }

    /// <summary>
    /// Detaches the same handlers that AddEmitterViewModel and AddEmitterFixtureAssignmentViewModel
    /// attached, judged by the model view's type. It then removes the load and destroys it.
    /// </summary>
    protected void RemoveLoadViewModel(ILoadViewModel loadViewModel)
    {
        if (loadViewModel.LoadModelView.ObjectType == ObjectType.Emitter)
        {
            loadViewModel.LoadModelView.PropertyChanged -= EmitterModelView_PropertyChanged;
        }

        if (loadViewModel.LoadModelView is EmitterFixtureAssignmentModelView)
        {
            loadViewModel.LoadModelView.PropertyChanged -= EmitterFixtureAssignmentModelView_PropertyChanged;
        }

        UnhookSwitchLegModelViewPropertyChanged(loadViewModel);
        AllLoads.Remove(loadViewModel);
        loadViewModel.Destroy();

        SetFilteredLoadsList();
    }

    /// <summary>
    /// Returns false for the two SlmV3 configurations and true for all others. Being virtual, a
    /// derived view model can change which configurations are offered.
    /// </summary>
    protected virtual bool IsRaiseLowerConfigurationSupported(RaiseLowerConfiguration raiseLowerConfigurationType)
    {
        bool isSupported = true;

        // if SLM V3 is not supported remove these from list
        if (raiseLowerConfigurationType == RaiseLowerConfiguration.DownOnlySlmV3 ||
            raiseLowerConfigurationType == RaiseLowerConfiguration.UpDownSlmV3)
        {
            isSupported = false;
        }

        return isSupported;
    }

    protected override bool CanOpenWhereProgrammedWindow(object parameter)
    {
        // Both conditions are needed, because OpenWhereProgrammedWindow dereferences the selected
        // load's associated zone without checking it.
        return SelectedLoadViewModel != null && SelectedLoadViewModel.ZonableModelView.AssociatedZone != null && base.CanOpenWhereProgrammedWindow(parameter);
    }

    protected override void OpenWhereProgrammedWindow(object parameter)
    {
        // The incoming parameter is ignored. The window always opens for the selected load's zone.
        base.OpenWhereProgrammedWindow(SelectedLoadViewModel.ZonableModelView.AssociatedZone);
    }

    /// <summary>
    /// Opens the dialog registered as "FixtureSchedule" as a modal window, with a localized title
    /// taken from the I18N manager.
    /// </summary>
    private void EditFixturePopUp(object parameter)
    {
        DialogHandle popupDialogHandle = PrepareDialog("FixtureSchedule");
        ShowViewAsModalDialog(popupDialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Level10Scene0341, null));
    }

    /// <summary>
    /// Returns true when a load-type change may go ahead. If the DisplayLoadTypeWarning user
    /// preference is missing or false, no dialog is shown and the change is allowed.
    /// </summary>
    protected bool CanUserUpdateSwitchlegValue()
    {
        bool returnValue = true;

        // bool to determine if a message box is displayed.
       
        bool showMessageBox = false;

        // The preference value is cast straight to bool, so it must hold a boolean.
        PreferenceDomainObjectBase preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.DisplayLoadTypeWarning, PreferenceTypes.UserPreference);

        if (preference != null)
        {
            showMessageBox = (bool)preference.PreferenceValue;
        }

        // Displaying a custom message box with a do not ask again option.
       
        if (showMessageBox == true)
        {
            // The title, message and Yes/No button texts are all looked up in the current culture.
            switch (MessageDialogService.ShowCustomContinueCancelShowAgainMessageBox(
               languageManager.GetString(I18NStringKey.DesignSystemLoadMoreThanMaximumLoadsOfThisTypeChangeLoadToolTip, I18NManager.CurrentCulture),
               languageManager.GetString(I18NStringKey.DesignSystemLoadMoreThanMaximumLoadsOfThisTypeChangeLoad, I18NManager.CurrentCulture),
               languageManager.GetString(I18NStringKey.WirelessAccess_DetailsWindowYesButton, I18NManager.CurrentCulture),
               languageManager.GetString(I18NStringKey.WirelessControl_ControlDeletionMessageNoButton, I18NManager.CurrentCulture), CustomDialogIcons.Warning, CustomDialogProminentButton.Cancel))
            {
                // Writing false to the preference means later calls skip the dialog and return
                // true at once.
                case ContinueCancelShowAgainResult.ContinueShowAgain:
                    {
                        // set the preference type by setting doNotAskAgainPref to false
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.DisplayLoadTypeWarning, PreferenceTypes.UserPreference, false);
                        returnValue = true;
                        break;
                    }

                // Continue
                case ContinueCancelShowAgainResult.Continue:
                    {
                        returnValue = true;
                        break;
                    }

                case ContinueCancelShowAgainResult.ContinueDoNotShowAgain:
                    {
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.DisplayLoadTypeWarning, PreferenceTypes.UserPreference, false);
                        returnValue = true;
                        break;
                    }

                // No is pressed
                case ContinueCancelShowAgainResult.CancelShowAgain:
                    {
                        // Cancel blocks the change and leaves the preference as it was.
                        returnValue = false;
                        break;
                    }
            }
        }

        return returnValue;
    }
}
