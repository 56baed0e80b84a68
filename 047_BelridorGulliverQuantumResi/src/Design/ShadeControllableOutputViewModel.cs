/*
 * Backs the shade design grid for one selected area. It keeps the area chosen in the design tree,
 * exposes the option lists the grid columns bind to, and turns cell edits, toolbar commands and
 * cut/copy/paste messages into changes on shade zones and shade groups. A cell edit enters through
 * ModifyShade. When the edited row is the empty new-item row, TryCreatingNewShade first creates a
 * shade in the selected area and may set isNewShadeCreatedThroughEmptyRow; later steps read that
 * flag to delete the new shade again on a rule failure, and ModifyShade clears it at the end. Rule
 * failures arrive as PreValidationException and are shown in an error dialog, except under
 * auto-assignment, where they are rethrown to QuantumResiUtilities.AddDeviceToNextProcessor. Cut
 * and copy put a shade zone on the shared Clipboard singleton under this view's UIContext, paste
 * moves or copies it into the selected area, and command availability is re-queried by hand after
 * each add or selection change.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Windows.Data;
using System.Windows.Input;

using Belridor.Common.DTO;

using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

/// <summary>
/// Design view model for controllable shade output devices.
/// </summary>
public class ShadeControllableOutputViewModel : ShadeViewModelBase
{
    #region Private Fields
    /// <summary>
    /// Cell index sent with the new row's index in the BringNewShadeIntoView message that
    /// AddNewShadeInternal publishes, naming the cell of the added row that should receive focus.
    /// </summary>
    private const int IndexOfCellForFocusOnRowAdded = 2;

    /// <summary>
    /// Area whose shades the grid shows. Only OnSelectedAreaChanged assigns it, so it stays null
    /// until the first AreaModelView selection arrives from the Design context; several
    /// TryCreatingNewShade cases check for null and create nothing in that case.
    /// </summary>
    private AreaModelView? selectedAreaModelView;

    /// <summary>
    /// Built once by the SideChannelTypes property and reused afterwards; it always holds
    /// ShadeChannel, CurtainChannel and NotSet, in that order.
    /// </summary>
    private List<SideChannelTypes>? sideChannelTypes;

    /// <summary>
    /// Filled once from TopTreatmentExtenstionMethods.GetSupportedTopTreatments on the first read
    /// of TopTreatments and not refreshed afterwards.
    /// </summary>
    private List<TopTreatment>? topTreatments;

    /// <summary>
    /// True while the shade being edited was created by this view from the grid's empty new-item
    /// row during the current edit. TryCreatingNewShade and AddNewShade set it. The Modify* helpers
    /// read it to delete the half-made shade on a rule failure, and ModifyShade reads it to skip
    /// fabric and top-treatment updates that creation already applied. ModifyShade resets it before
    /// returning.
    /// </summary>
    private bool isNewShadeCreatedThroughEmptyRow;

    /// <summary>
    /// Shade row currently selected in the grid; GetEditOptions and CanExecuteDeleteShade test it
    /// for null to decide whether delete, cut and copy are offered.
    /// </summary>
    private ShadeZoneModelView? selectedModelView;

    /// <summary>
    /// Backing field for IsLeaf; copied from the selected area each time the area selection
    /// changes.
    /// </summary>
    private bool isLeaf;

    /// <summary>
    /// Stays null until PopularFabricCollection is first read. The CurrentChanged handler is
    /// attached only at that moment, so no fabric-driven shade creation can happen before the
    /// collection exists.
    /// </summary>
    private ListCollectionView? popularFabricCollection;

    /// <summary>
    /// Backing field for ShowWarning; the setter raises change notification only when the value
    /// really changes.
    /// </summary>
    private bool showWarning;

    /// <summary>
    /// Preference model views of the CustomizeColumnDefineShades group keyed by preference id,
    /// built on first read of CustomizeColumnDefineShadesPreferences.
    /// </summary>
    private Dictionary<PreferenceInfoType, GlobalPreferenceModelView>? customizeColumnDefineShadesPreferences;

    /// <summary>
    /// Fabric list for the project's default new-shade type, cached after the first successful
    /// lookup. It stays null when that shade type info cannot be fetched, and the property then
    /// tries the lookup again on the next read.
    /// </summary>
    private ReadOnlyCollection<FabricType>? fabricTypesForRoller;
    #endregion

    #region Public Properties, Indexers
    /// <summary>
    /// All commands are created in ConfigureCommands and are null before it runs; the private
    /// setters keep them fixed after that.
    /// </summary>
    public ICommand? AddNewShadeCommand { get; private set; }

    public ICommand? DeleteShadeCommand { get; private set; }

    public ICommand? ModifyShadeCommand { get; private set; }

    public ICommand? CutShadeCommand { get; private set; }

    public ICommand? CopyShadeCommand { get; private set; }

    public ICommand? PasteShadeCommand { get; private set; }

    public ICommand? DuplicateShadeCommand { get; private set; }

    public ICommand? CustomSortingCommand { get; private set; }

    public ICommand? AutoAssignPowerSupplyToShadeCommand { get; private set; }

    public ICommand? ToggleShadeViewsCommand { get; private set; }

    public ICommand? UpdateWindowWidthsCommand { get; private set; }

    public ICommand? ShowWarningMessageCommand { get; private set; }

    public ICommand? HideWarningMessageCommand { get; private set; }

    public ICommand? ValidateFabricCommand { get; private set; }

    public ICommand? OpenPerformanceShadingAdvisorCommand { get; private set; }

    /// <summary>
    /// Shade technologies offered in the group column: the selected shade's own list when a row is
    /// selected, otherwise every technology the shade type calculator knows.
    /// </summary>
    public ReadOnlyCollection<ShadeGroupType> ShadeGroupTypes
    {
        get
        {
            if (this.SelectedModelView is not null)
            {
                return this.SelectedModelView.ShadeGroupTypes;
            }

            // With no row selected, falls back to each distinct Technology across
            // ShadeTypeCalculator's ShadeDetailInfos, in first-seen order. Example: detail infos
            // with technologies A, A, B yield [A, B].
            return Singleton<ShadeTypeCalculator>.Instance.ShadeDetailInfos.Select(shade => shade.Technology).Distinct().ToList().AsReadOnly();
        }
    }

    /// <summary>
    /// Reads the shared project model view instance on each access rather than holding a reference
    /// of its own.
    /// </summary>
    public ProjectModelView ProjectModelView { get => ProjectModelView.GetInstance; }

    public ListCollectionView PopularFabricCollection
    {
        get
        {
            if (this.popularFabricCollection == null)
            {
                // Wraps the validation service's observable popular-fabric list once. Items
                // sharing a PopularFabrics value are grouped together in the view.
                this.popularFabricCollection = new ObservableListCollectionView(ShadeValidationServiceManager.Instance.ObservablePopularFabrics, "ShadeControllableOutputView");
                this.popularFabricCollection.GroupDescriptions.Add(new PropertyGroupDescription("PopularFabrics"));
                // Attached only here, on creation. Picking a fabric while no shade row is selected
                // therefore creates a new shade with that fabric (see
                // PopularFabricCollection_CurrentChanged).
                this.popularFabricCollection.CurrentChanged += this.PopularFabricCollection_CurrentChanged;
            }

            return this.popularFabricCollection;
        }
    }

    public ShadeZoneModelView? SelectedModelView
    {
        get { return this.selectedModelView; }

        set
        {
            // The equality guard skips change notification and the command refresh when the grid
            // reassigns the row that is already selected.
            if (this.selectedModelView != value)
            {
                this.selectedModelView = value;
                this.RaisePropertyChangedEvent("SelectedModelView");
                // Delete, cut and copy depend on having a selection, so their CanExecute is
                // re-queried and the edit options are republished on every real change.
                this.UpdateCanExecuteForDeleteCutAndCopyShadecommand();
            }
        }
    }

    public AreaModelView? SelectedAreaModelView
    {
        get { return this.selectedAreaModelView; }
        // Private setter: only OnSelectedAreaChanged assigns the area, in response to the filtered
        // ObjectSelectedEvent.
        private set
        {
            if (this.selectedAreaModelView != value)
            {
                this.selectedAreaModelView = value;
                this.RaisePropertyChangedEvent("SelectedAreaModelView");
            }
        }
    }

    public ReadOnlyCollection<FabricType> FabricTypesForRoller
    {
        get
        {
            if (this.fabricTypesForRoller == null)
            {
                // Looks up the ShadeTypeInfo for the project's default new-shade type. Only the
                // fabric types that ProductInfo also lists are kept, in the shade type's own
                // order, and the result is cached for the life of this view model.
                var shadeType = ShadeTypeInfo.Fetch((uint)Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                if (shadeType is not null)
                {
                    this.fabricTypesForRoller = shadeType.FabricTypes.Intersect(ProductInfo.Instance.FabricTypes).ToList().AsReadOnly();
                }
            }

            // Returns null when no shade type info was found for the default shade type.
            return this.fabricTypesForRoller;
        }
    }

    public List<SideChannelTypes> SideChannelTypes
    {
        get
        {
            if (this.sideChannelTypes is null)
            {
                // Fixed list, created on first read; callers receive the same list instance every
                // time.
                this.sideChannelTypes = [];
                this.sideChannelTypes.Add(Belridor.Gulliver.DomainObjects.SideChannelTypes.ShadeChannel);
                this.sideChannelTypes.Add(Belridor.Gulliver.DomainObjects.SideChannelTypes.CurtainChannel);
                this.sideChannelTypes.Add(Belridor.Gulliver.DomainObjects.SideChannelTypes.NotSet);
            }

            return this.sideChannelTypes;
        }
    }

    public List<TopTreatment> TopTreatments
    {
        get
        {
            if (this.topTreatments is null)
            {
                this.topTreatments = [];
                // Copies the supported top treatments once; later changes to the supported set are
                // not reflected.
                this.topTreatments.AddRange(TopTreatmentExtenstionMethods.GetSupportedTopTreatments());
            }

            return this.topTreatments;
        }
    }

    /// <summary>
    /// Carries ValidProductTypes for Quantum, Standalone and MyRoom; the getter itself always
    /// returns true.
    /// </summary>
    [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Quantum, ProductType.StandaloneQS, ProductType.MyRoom })]
    #pragma warning disable CA1822 // Mark members as static
    public bool ShowPowerSupplyComponents { get => true; }
    #pragma warning restore CA1822 // Mark members as static

    /// <summary>
    /// Flag to indicate whether the selected node is a leaf node.
    /// </summary>
    public bool IsLeaf
    {
        get
        {
            return this.isLeaf;
        }

        set
        {
            if (this.isLeaf != value)
            {
                this.isLeaf = value;
                this.RaisePropertyChangedEvent("IsLeaf");
            }
        }
    }

    /// <summary>
    /// Gets a value indication whether Shade validation is supported based on the project type.
    /// </summary>
    public bool IsShadeValidationSupported { get => Project.Fetch().IsShadeDrawingModeSupported; }

    /// <summary>
    /// Feature switches bound by the grid columns. This class returns fixed defaults, with only
    /// side channel, mount type and window count enabled, and the members are virtual so derived
    /// view models can override them.
    /// </summary>
    public virtual bool IsPowerTypeSupported => false;

    public virtual bool IsCommunicationTypeCustomizable => false;

    public virtual bool IsFabricSelectionSupported => false;

    public virtual bool IsTopTreatmentSupported => false;

    public virtual bool IsSideChannelSupported => true;

    public virtual bool IsPowerSupplyDeviceCustomizable => false;

    public virtual bool IsPowerSupplySupported => false;

    public virtual bool IsMountTypeSupported => true;

    public virtual bool IsWindowCountSupported => true;

    public virtual Dictionary<PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnDefineShadesPreferences
    {
        get
        {
            // Built once from the child preferences of the CustomizeColumnDefineShades group. Each
            // cached model view is keyed by its Id cast to PreferenceInfoType, and two preferences
            // with the same Id would make Dictionary.Add throw.
            if (this.customizeColumnDefineShadesPreferences == null)
            {
                this.customizeColumnDefineShadesPreferences = [];
                foreach (GlobalPreference preference in PreferenceGroup.Fetch(PreferenceEnumerations.PreferenceGroupType.CustomizeColumnDefineShades.Code).ChildGlobalPreference)
                {
                    GlobalPreferenceModelView modelView = ModelViewCache.GetModelView<GlobalPreferenceModelView>(preference);
                    this.customizeColumnDefineShadesPreferences.Add((PreferenceInfoType)modelView.Id, modelView);
                }
            }

            return this.customizeColumnDefineShadesPreferences;
        }
    }

    public bool ShowWarning
    {
        get { return this.showWarning; }
        set
        {
            if (this.showWarning != value)
            {
                this.showWarning = value;
                this.RaisePropertyChangedEvent("ShowWarning");
            }
        }
    }

    /// <summary>
    /// Read straight from the validation service on each access.
    /// ShadeValidationServiceManager_PropertyChanged raises change notification for it whenever the
    /// service reports a Status change.
    /// </summary>
    public ServiceStatus ServiceStatus => ShadeValidationServiceManager.Instance.Status;

    /// <summary>
    /// Gets the function to return a value to open or close the fabric pop-up.
    /// </summary>
    public Func<bool> CanShowPopup =>
            () => this.SelectedModelView.AssociatedShadeSwitchLeg.IsShadeDrawable;
    #endregion

    #region Overriden Event Configurations
    protected override void ConfigureEventSubscriptions()
    {
        // Area selection is accepted only from the Design context and only when the payload is an
        // AreaModelView. The cut, copy, paste and clipboard-clear messages below are filtered to
        // this view's own UIContext, so messages sent for another context are ignored.
        this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnSelectedAreaChanged, args => args.UIContext == UIContext.Design && args.Data is AreaModelView);

        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnCutShadeZone, QuantumResiUICommunicationType.CutObject, args => args.UIContext == this.UIContext);

        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnCopyShadeZone, QuantumResiUICommunicationType.CopyObject, args => args.UIContext == this.UIContext);

        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnPasteShadeZone, QuantumResiUICommunicationType.PasteObject, args => args.UIContext == this.UIContext);

        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
            this.OnClipboardClear,
            UICommunicationType.ClearClipboard,
            args => args.UIContext == this.UIContext);

        // Handler on a process-wide singleton. OnDispose detaches it, because otherwise the
        // service would keep referencing this view model after disposal.
        ShadeValidationServiceManager.Instance.PropertyChanged += this.ShadeValidationServiceManager_PropertyChanged;
    }
    #endregion

    #region Overriden Command Configuration
    protected override void ConfigureCommands()
    {
        // Base commands are configured first. Cut, copy and duplicate then share delete's
        // CanExecute test, paste has its own, and the remaining commands have none and are always
        // enabled.
        base.ConfigureCommands();
        this.AddNewShadeCommand = new DelegateCommand<object>(this.AddNewShade);

        this.DeleteShadeCommand = new DelegateCommand<object>(this.DeleteShade, this.CanExecuteDeleteShade);

        this.ModifyShadeCommand = new DelegateCommand<DataGridCellArgs>(this.ModifyShade);

        this.CutShadeCommand = new DelegateCommand<object>(this.CutShade, this.CanExecuteCutCopyDuplicateShade);

        this.PasteShadeCommand = new DelegateCommand<object>(this.PasteShade, this.CanExecutePasteShade);

        this.CustomSortingCommand = new DelegateCommand<DataGridCustomSortCellArgs>(this.CustomSort);

        this.AutoAssignPowerSupplyToShadeCommand = new DelegateCommand<object>(this.AutoAssignPowerSupplyToShade);

        this.ToggleShadeViewsCommand = new DelegateCommand<object>(this.ToggleShadeViews);

        this.CopyShadeCommand = new DelegateCommand<object>(this.CopyShade, this.CanExecuteCutCopyDuplicateShade);

        this.DuplicateShadeCommand = new DelegateCommand<object>(this.DuplicateShade, this.CanExecuteCutCopyDuplicateShade);

        this.UpdateWindowWidthsCommand = new DelegateCommand<object>(this.UpdateWindowWidths);

        this.ShowWarningMessageCommand = new DelegateCommand<object>(this.ShowWarningMessage);

        this.HideWarningMessageCommand = new DelegateCommand<object>(this.HideWarningMessage);

        this.ValidateFabricCommand = new DelegateCommand<object>(this.ValidateFabric);

        this.OpenPerformanceShadingAdvisorCommand = new DelegateCommand<object>(this.OpenPerformanceShadingAdvisor);
    }

    #endregion

    #region Overriden Methods
    protected override EditOption GetEditOptions()
    {
        // Builds the edit menu flags: Delete, Copy and Cut whenever a row is selected, plus Paste
        // when PasteShadeCommand can execute. Example: no selection but a copied shade on the
        // clipboard for this context gives Paste alone.
        EditOption editOption = EditOption.None;
        if (this.SelectedModelView is not null)
        {
            editOption = EditOption.Delete | EditOption.Copy | EditOption.Cut;
        }

        // Needs ConfigureCommands to have run, because PasteShadeCommand is dereferenced without a
        // null check.
        if (this.PasteShadeCommand!.CanExecute(null))
        {
            editOption |= EditOption.Paste;
        }

        return editOption;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        // Detaches from the singleton service after base disposal, matching the subscription made
        // in ConfigureEventSubscriptions.
        ShadeValidationServiceManager.Instance.PropertyChanged -= this.ShadeValidationServiceManager_PropertyChanged;
    }
    #endregion

    #region Command Methods
    private void PopularFabricCollection_CurrentChanged(object? sender, EventArgs e)
    {
        // Acts only when no shade row is selected and a fabric is current. It adds a shade of the
        // project's default type to the selected area and sets the new fixture's fabric model
        // number to the chosen fabric's; choosing a fabric while a row is selected does nothing
        // here.
        if (this.selectedModelView == null && this.popularFabricCollection!.CurrentItem != null)
        {
            ((ShadeFixtureModelView)this.SelectedAreaModelView!.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject()).AssignedFixtureModelView!).FabricModelNumber = ((Fabric)this.popularFabricCollection.CurrentItem).ModelNumber;
        }
    }

    private void DeleteShade(object deletedShadeModelView)
    {
        // Runs only for a ShadeZoneModelView argument and only after the user confirms in
        // CheckIfShadeCanBeDeleted. The zone is then removed together with its associated
        // zonables.
        if (deletedShadeModelView is ShadeZoneModelView deletedShade && this.CheckIfShadeCanBeDeleted(deletedShade))
        {
            try
            {
                deletedShade.DeleteZoneAndAssociatedZonables();
                // Raised after the delete so processor link availability shown elsewhere is
                // recomputed without this shade.
                QuantumResiUtilities.RaiseProcessorLinkUpdateEvent();
            }
            catch (PreValidationException ex)
            {
                // A rule failure during deletion is reported in an error dialog instead of
                // propagating to the command.
                this.MessageDialogService.ShowError(ex.Message, false, null);
            }
        }
    }

    /// <summary>
    /// Function to validate whether delete can be executed based on the below mentioned conditions:
    ///  1) update availability for Delete based on selection of any shade node
    /// Return true if any shade node is selected.
    /// </summary>
    /// <param name="sender">object used as delete parameter</param>
    /// <returns>true if delete can be executed</returns>
    private bool CanExecuteDeleteShade(object sender)
    {
        // Also true when the argument is the grid's NewItemPlaceholder. Delete, and cut, copy and
        // duplicate, which share this test, therefore stay enabled on the empty new row even with
        // no shade selected.
        if (this.SelectedModelView is not null
            || (sender != null && sender.Equals(CollectionView.NewItemPlaceholder)))
        {
            return true;
        }

        return false;
    }

    private bool CheckIfShadeCanBeDeleted(ShadeZoneModelView shadeModelView)
    {
        // Returns true only when the user picks Delete in the confirmation naming the shade; any
        // other dialog result cancels the deletion.
        bool deleteConfirmation = this.MessageDialogService.ShowDeleteCancel(
            languageManager.GetString(I18NStringKey.ConfirmationDeletion, shadeModelView.Name),
            CustomDialogProminentButton.DeleteIsProminent)
            == CustomDialogResults.Delete;
        return deleteConfirmation;
    }

    private void ModifyShade(DataGridCellArgs parameter)
    {
        // Handles one committed grid cell edit, described by the row's data context, the column
        // identifier and the new value. When the row has no shade yet, one is created first and
        // the same column switch then applies the value to it.
        ShadeZoneModelView? modifyingShadeModelView = parameter.DataContext as ShadeZoneModelView;
        string propertyPath = parameter.ColumnIdentifier;
        object value = parameter.NewValue!;

        // No shade in the DataContext means the edit came from the empty new-item row.
        if (modifyingShadeModelView == null)
        {
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                // Under auto-assignment, creation is handed to AddDeviceToNextProcessor.
                // ModifyShadeInternal then rethrows rule failures to that helper instead of
                // showing them itself.
                modifyingShadeModelView = QuantumResiUtilities.AddDeviceToNextProcessor<ShadeZoneModelView?>(new Func<string, object, ShadeZoneModelView>(this.ModifyShadeInternal), propertyPath, value);
            }
            else
            {
                modifyingShadeModelView = this.ModifyShadeInternal(propertyPath, value);
            }
        }

        // Null here means creation produced nothing, for example no selected area, an unparsable
        // value or a failure already reported, so the edit is dropped.
        if (modifyingShadeModelView != null)
        {
            try
            {
                ShadeType shadeType = ShadeType.NONE;
                switch (propertyPath)
                {
                    case "ShadeGroupNumber":
                        {
                            // A group number or name change can move the shade between groups, so
                            // ShadeAdded is published after either.
                            this.ModifyShadeGroupNumber(modifyingShadeModelView, parameter.NewValue!);
                            this.RaiseNewShadeAddedEvent();
                        }

                        break;

                    case "ShadeGroupName":
                        {
                            this.ModifyShadeGroupName(modifyingShadeModelView, parameter.NewValue!);
                            this.RaiseNewShadeAddedEvent();
                        }

                        break;

                    case "ShadeName":
                        {
                            this.ModifyShadeName(modifyingShadeModelView, parameter.NewValue!);
                        }

                        break;

                    case "ShadeType":
                        {
                            var shadeTypeInfo = (ShadeDetailInfo)value;
                            // Acts only when the chosen detail info names a different shade type
                            // than the group's current one. The concrete ShadeType comes from the
                            // info's technology, shade type and communication type, and the detail
                            // info is stored on the group after ChangeShadeType succeeds.
                            if (shadeTypeInfo.ShadeTypeString != modifyingShadeModelView.ShadeGroupAssignedTo.ShadeType.GetShadeName())
                            {
                                var shadeFixtureMV = (ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView;
                                shadeType = Singleton<ShadeTypeCalculator>.Instance.GetShadeType(shadeTypeInfo.Technology, shadeTypeInfo.ShadeType, shadeTypeInfo.ShadeCommunicationType);
                                if (this.ChangeShadeType(modifyingShadeModelView, shadeType))
                                {
                                    modifyingShadeModelView.ShadeGroupAssignedTo.ShadeDetailInfo = shadeTypeInfo;
                                }
                            }
                        }

                        break;

                    case "ShadeGroup":
                        {
                            ShadeGroupType shadeGroup = (ShadeGroupType)value;
                            // Switches only when the shade's current type belongs to a different
                            // group type. It takes the first shade type the calculator lists for
                            // the fixture's shade type string within the new group, so that list
                            // must not be empty, as First throws otherwise.
                            if (modifyingShadeModelView.ShadeType.GetShadeGroupTypeForShadeType() != shadeGroup)
                            {
                                shadeType = Singleton<ShadeTypeCalculator>.Instance.GetShadeTypes(((ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView).ShadeDetailInfo!.ShadeTypeString, shadeGroup).First();
                                this.ChangeShadeType(modifyingShadeModelView, shadeType);
                            }
                        }

                        break;

                    case "ShadeCommunicationType":
                        {
                            // A bool NewValue returns at once, before the
                            // isNewShadeCreatedThroughEmptyRow reset at the end of this method.
                            if (parameter.NewValue is bool)
                            {
                                return;
                            }

                            var fixtureModelView = (ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView;
                            var shadeCommunicationType = (ShadeCommunicationType)parameter.NewValue!;
                            // The controller device of the shade's switch leg is captured before
                            // any change, so it can be told to refresh afterwards.
                            var legAssignedTo = modifyingShadeModelView.AssociatedShadeSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView;
                            if (shadeCommunicationType != fixtureModelView.ShadeCommunicationType)
                            {
                                // If the calculator maps the fixture's group, shade type and new
                                // communication type back to the same shade type, only the
                                // communication type is set. Otherwise the first shade type
                                // matching the fixture's shade type string and the new
                                // communication type is taken, and both values are changed
                                // together through ChangeShadeCommunicationType.
                                if (fixtureModelView.ShadeType ==
                                    Singleton<ShadeTypeCalculator>.Instance.GetShadeType(fixtureModelView.ShadeGroupType, fixtureModelView.ShadeType, shadeCommunicationType))
                                {
                                    fixtureModelView.ShadeCommunicationType = shadeCommunicationType;
                                }
                                else
                                {
                                    shadeType = Singleton<ShadeTypeCalculator>.Instance.GetShadeTypes(fixtureModelView.ShadeDetailInfo!.ShadeTypeString, shadeCommunicationType).First();
                                    this.ChangeShadeCommunicationType(modifyingShadeModelView, shadeCommunicationType, shadeType);
                                }
                            }

                            // Runs even when the communication type was unchanged, so the area's
                            // enclosure list is re-read after every edit in this column.
                            this.SelectedAreaModelView!.OnPropertyChanged("EnclosureModelViewCollection");

                            // A controller on a link is refreshed through IsAssignedToLink; any
                            // other controller is refreshed through ModelInfo.
                            if (legAssignedTo.IsAssignedToLink)
                            {
                                legAssignedTo.OnPropertyChanged("IsAssignedToLink");
                            }
                            else
                            {
                                legAssignedTo.OnPropertyChanged("ModelInfo");
                            }
                        }

                        break;

                    case "PowerType":
                        {
                            // Power type, draw side and closure type below are plain fixture
                            // properties. Each is written only when it differs from the current
                            // value, so re-committing the same choice raises nothing.
                            var fixtureModelView = (ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView;
                            var powerType = (PowerType)parameter.NewValue!;
                            if (powerType != fixtureModelView.PowerType)
                            {
                                fixtureModelView.PowerType = powerType;
                            }
                        }

                        break;

                    case "ShadeDrawSide":
                        {
                            var fixtureModelView = (ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView;
                            var drawSide = (ShadeDrawSide)parameter.NewValue!;
                            if (drawSide != fixtureModelView.DrawSide)
                            {
                                fixtureModelView.DrawSide = drawSide;
                            }
                        }

                        break;

                    case "ShadeClosureType":
                        {
                            var fixtureModelView = (ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView;
                            var shadeClosureType = (ShadeClosureType)parameter.NewValue!;
                            if (shadeClosureType != fixtureModelView.ClosureType)
                            {
                                fixtureModelView.ClosureType = shadeClosureType;
                            }
                        }

                        break;

                    case "FabricSelection":
                        {
                            // Skipped for a shade just created from the empty row, the same as the
                            // FabricType column. Otherwise the key of the chosen pair is written
                            // to the shade's group when it differs.
                            if (this.isNewShadeCreatedThroughEmptyRow)
                            {
                                break;
                            }

                            // The value arrives as a fabric type paired with a display string;
                            // only the key is stored, on the shade's group rather than on the
                            // shade itself.
                            var fabricInfo = (KeyValuePair<FabricType, string>)value;
                            if (fabricInfo.Key != modifyingShadeModelView.ShadeGroupAssignedTo.Fabric)
                            {
                                modifyingShadeModelView.ShadeGroupAssignedTo.Fabric = fabricInfo.Key;
                            }
                        }

                        break;

                    case "ShadeTemplate":
                        {
                            // Template edits go ahead only when IsShadeFixtureValueChanged reports
                            // a real change. If the new template would affect shades already
                            // drawn, the user must choose Continue, and any other answer leaves
                            // the assignment untouched.
                            if (this.IsShadeFixtureValueChanged(modifyingShadeModelView.AssociatedShadeSwitchLeg.FixtureAssignmentModelView, value))
                            {
                                if (this.IsShadeTemplateAffectingDrawState(parameter))
                                {
                                    if (this.MessageDialogService.ShowContinueCancel(
                                            languageManager!.GetString(I18NStringKey.ShadeAffectingOnState, null),
                                            languageManager.GetString(I18NStringKey.Warning, null),
                                            CustomDialogProminentButton.SecondButtonIsProminent)
                                            != CustomDialogResults.Continue)
                                    {
                                        break;
                                    }
                                }

                                // A string value yields null through the as cast, so in that case
                                // the group's fixture assignment is set to null.
                                modifyingShadeModelView.ShadeGroupAssignedTo.AssignedFixtureModelView = value as FixtureModelView;
                            }
                        }

                        break;

                    case "ShadeOperator":
                        // Operator and fullness are set on the shade's own switch leg, not on its
                        // group.
                        modifyingShadeModelView.AssociatedShadeSwitchLeg.ShadeOperator = (ShadeOperatorType)parameter.NewValue!;
                        break;

                    case "ShadeFullness":
                        modifyingShadeModelView.AssociatedShadeSwitchLeg.Fullness = (ShadeFullness)parameter.NewValue!;
                        break;

                    case "FabricType":
                        {
                            // Skipped for a new-row shade, because the FabricType creation path in
                            // TryCreatingNewShade has already set the fabric on the new fixture.
                            if (this.isNewShadeCreatedThroughEmptyRow)
                            {
                                break;
                            }

                            var fabricInfo = (KeyValuePair<FabricType, string>)value;
                            if (fabricInfo.Key != modifyingShadeModelView.ShadeGroupAssignedTo.Fabric)
                            {
                                modifyingShadeModelView.ShadeGroupAssignedTo.Fabric = fabricInfo.Key;
                            }
                        }

                        break;

                    case "TopTreatment":
                        // Skipped for a new-row shade, whose fixture received the top treatment
                        // from the TopTreatment creation path; otherwise the group's value is
                        // written when it differs.
                        if (!this.isNewShadeCreatedThroughEmptyRow && (TopTreatment)value != modifyingShadeModelView.ShadeGroupAssignedTo.TopTreatment)
                        {
                            modifyingShadeModelView.ShadeGroupAssignedTo.TopTreatment = (TopTreatment)value;
                        }

                        break;

                    default:
                        // No code for default case.
                        break;
                }

                // ShadeAdded is published once after the switch for every shade created from the
                // empty row, whichever column started the creation.
                if (this.isNewShadeCreatedThroughEmptyRow)
                {
                    this.RaiseNewShadeAddedEvent();
                }
            }
            catch (PreValidationException ex)
            {
                // On a rule failure, a shade created by this edit is deleted again so no half-set
                // row stays in the grid; an existing shade is kept.
                if (this.isNewShadeCreatedThroughEmptyRow)
                {
                    modifyingShadeModelView.DeleteZoneAndAssociatedZonables();
                }

                this.MessageDialogService.ShowError(ex.Message, false, null);
            }
        }

        // Reset on every exit except the early return for bool communication values, so the next
        // edit counts as an edit of an existing row unless it creates one.
        this.isNewShadeCreatedThroughEmptyRow = false;
    }

    /// <summary>
    /// Calls Internal ModifyShade method with the Add Link approach
    /// </summary>
    /// <param name="propertyPath"></param>
    /// <param name="propertyNewValue"></param>
    /// <returns></returns>
    private ShadeZoneModelView? ModifyShadeInternal(string propertyPath, object propertyNewValue)
    {
        // An empty column identifier creates nothing and returns null. Under auto-assignment a
        // rule failure is rethrown to the caller; otherwise it is shown and null is returned.
        ShadeZoneModelView? modifyingShadeModelView = null;
        if (!string.IsNullOrEmpty(propertyPath))
        {
            try
            {
                modifyingShadeModelView = this.TryCreatingNewShade(propertyPath, propertyNewValue);
            }
            catch (PreValidationException ex)
            {
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                {
                    throw;
                }

                this.MessageDialogService.ShowError(ex.Message, false, null);
            }
        }

        return modifyingShadeModelView;
    }

    private bool ChangeShadeType(ShadeZoneModelView shadeModelView, ShadeType shadeType)
    {
        bool success = false;
        // The old type is saved before the attempt so the non-conflict failure path can put it
        // back before rethrowing.
        ShadeType oldShadeType = shadeModelView.ShadeGroupAssignedTo.ShadeType;
        try
        {
            // Sets the group's shade type and reports success. On
            // ConflictinShadeTemplateForProject the user is offered a project-wide change of shade
            // type, which runs only when ShowChangeAllCancel returns ChangeAll.
            // Project.ChangeShadeType then runs inside the busy indicator and the group is set
            // again. A declined dialog returns false.
            shadeModelView.ShadeGroupAssignedTo.ShadeType = shadeType;
            success = true;
        }
        catch (PreValidationException ex)
        {
            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ConflictinShadeTemplateForProject)
            {
                if (this.MessageDialogService.ShowChangeAllCancel(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MasterChangeAllShadeTypes, BelridorEnum.GetValueString(shadeType.GetShadeGroupTypeForShadeType())),
                        string.Empty,
                        CustomDialogProminentButton.OkIsProminent) == CustomDialogResults.ChangeAll)
                {
                    // Busy text is cleared before the indicator is taken, and the using block
                    // scopes the indicator around the project-wide change.
                    BusyAnimationIndicator.BusyText = string.Empty;
                    using (BusyAnimationIndicator.Instance)
                    {
                        Project.Fetch().ChangeShadeType(shadeType);
                        shadeModelView.ShadeGroupAssignedTo.ShadeType = shadeType;
                        success = true;
                    }
                }
            }
            else
            {
                // Any other rule failure restores the previous shade type and then rethrows to
                // ModifyShade, which shows it.
                shadeModelView.ShadeGroupAssignedTo.ShadeType = oldShadeType;
                throw;
            }
        }

        return success;
    }

    /// <summary>
    /// Changes the shade fixture communication type and shade type.
    /// </summary>
    /// <param name="shadeZoneModelView"></param>
    /// <param name="shadeCommunicationType"></param>
    /// <param name="shadeType"></param>
    private void ChangeShadeCommunicationType(ShadeZoneModelView shadeZoneModelView, ShadeCommunicationType shadeCommunicationType, ShadeType shadeType)
    {
        try
        {
            // Same conflict handling as ChangeShadeType, except that it uses the pop-up window
            // busy indicator. After the project-wide change it sets both the shade type and the
            // communication type on the group.
            shadeZoneModelView.ShadeGroupAssignedTo.ShadeCommunicationType = shadeCommunicationType;
        }
        catch (PreValidationException ex)
        {
            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ConflictinShadeTemplateForProject)
            {
                if (this.MessageDialogService.ShowChangeAllCancel(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MasterChangeAllShadeTypes, BelridorEnum.GetValueString(shadeType.GetShadeGroupTypeForShadeType())),
                        string.Empty,
                        CustomDialogProminentButton.OkIsProminent) == CustomDialogResults.ChangeAll)
                {
                    BusyAnimationIndicator.BusyText = string.Empty;
                    using (BusyAnimationIndicator.GetInstanceForPopUpWindow())
                    {
                        Project.Fetch().ChangeShadeType(shadeType);
                        shadeZoneModelView.ShadeGroupAssignedTo.ShadeType = shadeType;
                        shadeZoneModelView.ShadeGroupAssignedTo.ShadeCommunicationType = shadeCommunicationType;
                    }
                }
            }
            else
            {
                // Non-conflict failures are rethrown to ModifyShade, which shows them in an error
                // dialog.
                throw;
            }
        }
    }

    private void HideWarningMessage(object? obj)
    {
        // In this situation, we do not request to show warning message on grids.
    }

    private void ShowWarningMessage(object? parameter)
    {
    }

    /// <summary>
    /// Opens the external shading advisor address through QuantumResiUtilities.StartProcessWithURL;
    /// the command parameter is ignored.
    /// </summary>
    private void OpenPerformanceShadingAdvisor(object? parameter) =>
        QuantumResiUtilities.StartProcessWithURL("http://www.window-tool.example/", null);

    private void ValidateFabric(object? parameter)
    {
        // Expects a list whose first item is the row's fixture model view and whose second is the
        // typed fabric text. An existing fixture validates and applies its own fabric model
        // number. When the first item is not a fixture and the text is non-empty, a default-type
        // shade is added to the selected area with that fabric model number.
        if (parameter is List<object> data)
        {
            if (data[0] is ShadeFixtureModelView modelView)
            {
                modelView.ValidateAndSetFabricModelNumber();
            }
            else if (data[1] is string text)
            {
                string fabricModelNumber = Convert.ToString(text);
                if (!string.IsNullOrEmpty(fabricModelNumber))
                {
                    // Deferred through the dispatcher at Render priority instead of running inside
                    // the edit callback itself.
                    this.EnqueDispatcherOperation(
                        () =>
                        {
                            ShadeZoneModelView? shadeModelView = null;
                            try
                            {
                                shadeModelView = this.SelectedAreaModelView!.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                                ((ShadeFixtureModelView)shadeModelView.AssignedFixtureModelView!).FabricModelNumber = fabricModelNumber;
                                this.RaiseNewShadeAddedEvent();
                            }
                            catch (PreValidationException ex)
                            {
                                // A shade created before the failure is removed again; if
                                // AddNewShadeModelView itself threw, there is nothing to remove
                                // and only the error is shown.
                                shadeModelView?.DeleteZoneAndAssociatedZonables();
                                this.MessageDialogService.ShowError(ex.Message, false, null);
                            }
                        },
                        System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }
    }

    private bool IsShadeTemplateAffectingDrawState(DataGridCellArgs parameter)
    {
        // Warns only when some shade in the edited shade's group has a non-zero first window width
        // and some shade in the group is drawable. The change then counts as affecting when the
        // new value is a typed string, when the new fixture is not drawable, or when the current
        // fixture is Serial and the new one is Rf. Example: first window width 48, current Serial
        // fixture, new drawable Rf fixture gives true.
        if (parameter.DataContext is ShadeZoneModelView shadeZoneModelView)
        {
            if (shadeZoneModelView.ShadeGroupAssignedTo.AssociatedZoneModelViewCollection.Any(s => s.AssociatedShadeSwitchLeg.WindowWidths[0] != 0))
            {
                if (shadeZoneModelView.ShadeGroupAssignedTo.AssociatedZoneModelViewCollection.Any(s =>
                    s.AssociatedShadeSwitchLeg.IsShadeDrawable))
                {
                    if (parameter.NewValue is string
                        || !(parameter.NewValue as ShadeFixtureModelView)!.IsShadeDrawable
                        || ((((ShadeZoneModelView)shadeZoneModelView).AssignedFixtureModelView as ShadeFixtureModelView)!.ShadeCommunicationType == ShadeCommunicationType.Serial
                            && (parameter.NewValue as ShadeFixtureModelView)!.ShadeCommunicationType == ShadeCommunicationType.RF))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Method to update width/widths.
    /// </summary>
    /// <param name="parameter">The selected shade as parameter.</param>
    private void UpdateWindowWidths(object? parameter)
    {
        // Expects [width text, window index, shade zone]. Blank text stores 0. Other text must
        // parse as a double and, when non-zero, must get a null key from
        // GetShadeSwitchlegWindowWidthValidationWarningStringKey, because a non-null key becomes
        // the error shown. Example: "  " stores 0, "abc" shows the WindowWidthValue error, and an
        // accepted number is written at the given index.
        if (parameter != null && parameter is List<object>)
        {
            var objectList = parameter as List<object>;
            // The initial -1 is never stored: every path that reaches the update assigns 0 or the
            // parsed width first.
            double windowWidth = -1;
            try
            {
                if (string.IsNullOrWhiteSpace(objectList[0].ToString()))
                {
                    windowWidth = 0;
                }
                else
                {
                    if (!double.TryParse(objectList[0].ToString(), out var windowWidth1))
                    {
                        throw new PreValidationException(I18NStringKey.WindowWidthValue);
                    }

                    windowWidth = windowWidth1;
                    // Zero skips the range check, so 0 is always accepted as no width.
                    if (windowWidth != 0)
                    {
                        var key = DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(windowWidth);
                        if (key != null)
                        {
                            throw new PreValidationException(key);
                        }
                    }
                }

                int switchlegIndex = int.Parse(objectList[1].ToString());
                ShadeZoneModelView shadeZoneModelView = objectList[2] as ShadeZoneModelView;
                if (shadeZoneModelView != null)
                {
                    // The width goes to the shade's switch leg at the index taken from the second
                    // list item; no update happens when the third item is not a
                    // ShadeZoneModelView.
                    shadeZoneModelView.AssociatedShadeSwitchLeg.UpdateWindowWidths(switchlegIndex, windowWidth);
                }
            }
            catch (PreValidationException exception)
            {
                this.MessageDialogService.ShowError(exception.Message, false, null);
            }
        }
    }

    private bool IsShadeFixtureValueChanged(FixtureAssignmentModelView fixtureAssignmentModelView, object parameter)
    {
        // A string value counts as a change only when the current fixture is user defined. A
        // fixture value counts when it is a different instance from the one assigned. Any other
        // value is no change.
        bool isFixtureValueChanged = false;
        if (parameter is string)
        {
            isFixtureValueChanged = fixtureAssignmentModelView.AssignedFixtureModelView!.IsUserDefined;
        }
        else if (parameter is FixtureModelView)
        {
            FixtureModelView newFixtureModelView = parameter as FixtureModelView;
            isFixtureValueChanged = fixtureAssignmentModelView.AssignedFixtureModelView != newFixtureModelView;
        }

        return isFixtureValueChanged;
    }

    private void RaiseNewShadeAddedEvent()
    {
        // Addressed to the LinkAssignment context rather than this view's own context.
        var shadeAddedEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.LinkAssignment, QuantumResiUICommunicationType.ShadeAdded);
        this.EventMessenger.PublishUICommunicationEvent(shadeAddedEventArgs);
    }

    private ShadeZoneModelView? TryCreatingNewShade(string propertyPath, object propertyNewValue)
    {
        // Creates a shade from the first value typed into the empty row, choosing how to build it
        // by column. Type-related columns derive a ShadeType and go through AddNewShade. Group
        // number and name join a matching group in the area or add a default shade. The remaining
        // columns add a default-type shade and write the typed value to its fixture. Returns the
        // new shade, or null when nothing was created.
        ShadeZoneModelView? modifyingShadeModelView = null;
        ShadeType shadeType = ShadeType.NONE;
        switch (propertyPath)
        {
            case "ShadeType":
                {
                    if (this.SelectedAreaModelView == null)
                    {
                        break;
                    }

                    var shadeTypeInfo = (ShadeDetailInfo)propertyNewValue;
                    // Uses the default ShadeType for the detail info's shade type string, then
                    // stores the detail info on the new shade's group.
                    shadeType = Singleton<ShadeTypeCalculator>.Instance.GetDefaultShadeType(shadeTypeInfo.ShadeTypeString);
                    modifyingShadeModelView = this.AddNewShade(modifyingShadeModelView, shadeType);
                    if (modifyingShadeModelView != null)
                    {
                        modifyingShadeModelView.ShadeGroupAssignedTo.ShadeDetailInfo = shadeTypeInfo;
                    }
                }

                break;

            case "ShadeGroup":
                {
                    if (this.SelectedAreaModelView == null)
                    {
                        break;
                    }

                    ShadeGroupType shadeGroup = (ShadeGroupType)propertyNewValue;

                    // Default type for the chosen group type, starting from the name of
                    // ShadeGroup.DefaultShadeType.
                    shadeType = Singleton<ShadeTypeCalculator>.Instance.GetDefaultShadeType(ShadeGroup.DefaultShadeType.GetShadeName(), shadeGroup);

                    modifyingShadeModelView = this.AddNewShade(modifyingShadeModelView, shadeType);
                }

                break;

            case "FabricType":
                {
                    if (this.SelectedAreaModelView == null)
                    {
                        break;
                    }

                    modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                    ((ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView).Fabric = (FabricType)propertyNewValue;
                    this.isNewShadeCreatedThroughEmptyRow = true;

                    this.UpdateCanExecuteForDeleteCutAndCopyShadecommand();
                }

                break;

            case "ShadeGroupNumber":
                {
                    if (this.SelectedAreaModelView == null)
                    {
                        break;
                    }

                    // Non-numeric text creates nothing and shows the numeric-value error. A number
                    // matching a group in the area adds a shade to that group. Any other number
                    // adds a default shade marked as new, whose own group ModifyShadeGroupNumber
                    // then renumbers. Example: typing 3 with groups 1 and 3 present joins group 3;
                    // typing 7 creates a shade whose group becomes 7.
                    if (uint.TryParse(propertyNewValue.ToString(), out uint newShadeGroupNumber))
                    {
                        ShadeGroupModelView shadeGroupModelView = this.GetShadeGroupForGroupNumberInCurrentArea(newShadeGroupNumber);
                        try
                        {
                            if (shadeGroupModelView == null)
                            {
                                modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                                this.isNewShadeCreatedThroughEmptyRow = true;
                            }
                            else
                            {
                                modifyingShadeModelView = shadeGroupModelView.AddNewShadeAndAssign();
                            }
                        }
                        catch (PreValidationException ex)
                        {
                            this.MessageDialogService.ShowError(ex.Message, false, null);
                            // When the add threw before returning a shade, the area's first shade
                            // zone without a group is taken as the partly created one and deleted.
                            if (modifyingShadeModelView == null)
                            {
                                modifyingShadeModelView = (ShadeZoneModelView)this.selectedAreaModelView!.ZoneModelViewCollection.FirstOrDefault(x => x.LoadType!.IsShadeLoadType() && ((ShadeZoneModelView)x).ShadeGroupAssignedTo == null);
                            }

                            modifyingShadeModelView?.DeleteZoneAndAssociatedZonables();
                            return null;
                        }

                        this.UpdateCanExecuteForDeleteCutAndCopyShadecommand();
                    }
                    else
                    {
                        this.MessageDialogService.ShowError(languageManager!.GetString(I18NStringKey.NumericValueValidation, null), false, null);
                    }
                }

                break;

            case "ShadeGroupName":
                {
                    if (this.SelectedAreaModelView != null)
                    {
                        // Same logic as the number case, but matching group names exactly; an
                        // unmatched name creates a default shade whose group ModifyShadeGroupName
                        // then renames.
                        ShadeGroupModelView shadeGroupModelView = this.GetShadeGroupForGroupNameInCurrentArea(propertyNewValue.ToString()!);
                        try
                        {
                            if (shadeGroupModelView == null)
                            {
                                modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                                this.isNewShadeCreatedThroughEmptyRow = true;
                            }
                            else
                            {
                                modifyingShadeModelView = shadeGroupModelView.AddNewShadeAndAssign();
                            }
                        }
                        catch (PreValidationException ex)
                        {
                            this.MessageDialogService.ShowError(ex.Message, false, null);
                            modifyingShadeModelView?.DeleteZoneAndAssociatedZonables();
                            return null;
                        }

                        this.UpdateCanExecuteForDeleteCutAndCopyShadecommand();
                    }
                    else
                    {
                        this.MessageDialogService.ShowError(languageManager!.GetString(I18NStringKey.NumericValueValidation, null), false, null);
                    }
                }

                break;

            case "ShadeName":
                {
                    if (this.SelectedAreaModelView == null)
                    {
                        break;
                    }

                    ShadeGroupModelView? shadeGroupModel = null;
                    uint shadeGroupNumber = 0;
                    // The typed value is compared with group numbers only when it parses as an
                    // unsigned integer; otherwise no group matches.
                    foreach (ShadeGroupModelView shadeGroupModelViewItem in this.SelectedAreaModelView.ShadeGroupModelViewCollection)
                    {
                        if (uint.TryParse(propertyNewValue.ToString(), out shadeGroupNumber))
                        {
                            if (shadeGroupModelViewItem.ShadeGroupNumber == Convert.ToUInt32(propertyNewValue))
                            {
                                shadeGroupModel = shadeGroupModelViewItem;
                                break;
                            }
                        }
                    }

                    if (shadeGroupModel != null)
                    {
                        modifyingShadeModelView = shadeGroupModel.AddNewShadeAndAssign();
                    }
                    else
                    {
                        modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                    }

                    this.isNewShadeCreatedThroughEmptyRow = true;

                    ((DelegateCommand<object>?)this.DeleteShadeCommand)?.RaiseCanExecuteChanged();
                    ((DelegateCommand<object>?)this.CutShadeCommand)?.RaiseCanExecuteChanged();
                }

                break;

            case "ShadeCommunicationType":

                if (this.SelectedAreaModelView != null)
                {
                    var shadeCommunicationType = (ShadeCommunicationType)propertyNewValue;
                    // Default shade type for the default shade type's name and the chosen
                    // communication type; the shade is then added with that communication type.
                    shadeType = Singleton<ShadeTypeCalculator>.Instance.GetDefaultShadeType(ShadeGroup.DefaultShadeType.GetShadeName(), shadeCommunicationType);
                    modifyingShadeModelView = this.AddNewShade(modifyingShadeModelView, shadeType, shadeCommunicationType);
                }

                this.isNewShadeCreatedThroughEmptyRow = true;

                break;

            case "WindowHeight":
                {
                    double newWindowHeight;
                    // The height must parse as a double; otherwise the height error is shown and
                    // no shade is created.
                    if (!double.TryParse(propertyNewValue.ToString(), out newWindowHeight))
                    {
                        this.MessageDialogService.ShowError(languageManager!.GetString(I18NStringKey.ErrorWindowHeight, null), false, null);
                        break;
                    }

                    try
                    {
                        modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                        ((ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView!).WindowHeight = newWindowHeight;
                        this.isNewShadeCreatedThroughEmptyRow = true;
                    }
                    catch (PreValidationException ex)
                    {
                        // Removes the new shade again when setting its height fails validation.
                        modifyingShadeModelView?.DeleteZoneAndAssociatedZonables();
                        this.MessageDialogService.ShowError(ex.Message, false, null);
                    }
                }

                break;

            case "WindowWidth":
                {
                    try
                    {
                        // The width passes the same checks as in UpdateWindowWidths before any
                        // shade exists, so an invalid width never creates a row. Unlike there,
                        // blank text fails to parse and is rejected.
                        if (!double.TryParse(propertyNewValue.ToString(), out double newWindowWidth))
                        {
                            throw new PreValidationException(I18NStringKey.WindowWidthValue);
                        }

                        if (newWindowWidth != 0)
                        {
                            var key = DomainObjectUtilities.GetShadeSwitchlegWindowWidthValidationWarningStringKey(newWindowWidth);
                            if (key != null)
                            {
                                throw new PreValidationException(key);
                            }
                        }

                        modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                        ((ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView!).WindowWidth = newWindowWidth;
                        this.isNewShadeCreatedThroughEmptyRow = true;
                    }
                    catch (PreValidationException ex)
                    {
                        modifyingShadeModelView?.DeleteZoneAndAssociatedZonables();
                        this.MessageDialogService.ShowError(ex.Message, false, null);
                    }
                }

                break;

            case "TopTreatment":
                // Top treatment, side channel, mount type and other details each add a
                // default-type shade and write the typed value straight to its fixture.
                modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                ((ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView!).TopTreatment = (TopTreatment)propertyNewValue;
                this.isNewShadeCreatedThroughEmptyRow = true;
                break;

            case "SideChannel":
                {
                    // A value that is not a SideChannelTypes creates nothing.
                    if (propertyNewValue is not Belridor.Gulliver.DomainObjects.SideChannelTypes)
                    {
                        break;
                    }

                    modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                    ((ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView!).SideChannels = (SideChannelTypes)propertyNewValue;
                    this.isNewShadeCreatedThroughEmptyRow = true;
                }

                break;

            case "MountType":
                {
                    try
                    {
                        modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                        ((ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView!).MountType = propertyNewValue.ToString();
                        this.isNewShadeCreatedThroughEmptyRow = true;
                    }
                    catch (PreValidationException ex)
                    {
                        // Deletes the shade again when its mount type is rejected.
                        modifyingShadeModelView?.DeleteZoneAndAssociatedZonables();
                        this.MessageDialogService.ShowError(ex.Message, false, null);
                    }
                }

                break;

            case "OtherShadeDetails":
                {
                    try
                    {
                        modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                        ((ShadeFixtureModelView)modifyingShadeModelView.AssignedFixtureModelView!).OtherShadeDetails = propertyNewValue.ToString();
                        this.isNewShadeCreatedThroughEmptyRow = true;
                    }
                    catch (PreValidationException ex)
                    {
                        // Deletes the shade again when its other details are rejected.
                        modifyingShadeModelView?.DeleteZoneAndAssociatedZonables();
                        this.MessageDialogService.ShowError(ex.Message, false, null);
                    }
                }

                break;

            case "ShadeTemplate":
                {
                    // Only creates the shade; ModifyShade's ShadeTemplate case then applies the
                    // template to it.
                    modifyingShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject());
                    this.isNewShadeCreatedThroughEmptyRow = true;
                }

                break;

            default:
                // No implementation required.
                break;
        }

        return modifyingShadeModelView;
    }

    /// <summary>
    /// Creates a new shade of the given <see cref="ShadeType"/> in the selected area.
    /// </summary>
    /// <param name="shadeModelview">Self to assign to shadeModelView property</param>
    /// <param name="shadeType">The shade type of the new shade</param>
    /// <returns><see cref="ShadeZoneModelView"/> instance</returns>
    private ShadeZoneModelView? AddNewShade(ShadeZoneModelView? shadeModelview, ShadeType shadeType)
    {
        // Undefined means no communication type was chosen, so the overload below calls the
        // single-argument AddNewShadeModelView.
        return this.AddNewShade(shadeModelview, shadeType, ShadeCommunicationType.Undefined);
    }

    private ShadeZoneModelView? AddNewShade(ShadeZoneModelView? shadeModelview, ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
    {
        try
        {
            // Adds a shade of the given type to the selected area, with the communication type
            // unless it is Undefined. On ConflictinShadeTemplateForProject the user may switch the
            // whole project to this shade type, after which the shade is added again without a
            // communication type. A declined dialog leaves the passed-in shade, which callers pass
            // as null.
            if (shadeCommunicationType != ShadeCommunicationType.Undefined)
            {
                shadeModelview = this.SelectedAreaModelView!.AddNewShadeModelView(shadeType, shadeCommunicationType);
            }
            else
            {
                shadeModelview = this.SelectedAreaModelView!.AddNewShadeModelView(shadeType);
            }
        }
        catch (PreValidationException ex)
        {
            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ConflictinShadeTemplateForProject)
            {
                if (this.MessageDialogService.ShowChangeAllCancel(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MasterChangeAllShadeTypes, BelridorEnum.GetValueString(shadeType.GetShadeGroupTypeForShadeType())),
                        string.Empty,
                        CustomDialogProminentButton.OkIsProminent) == CustomDialogResults.ChangeAll)
                {
                    BusyAnimationIndicator.BusyText = string.Empty;
                    using (BusyAnimationIndicator.Instance)
                    {
                        Project.Fetch().ChangeShadeType(shadeType);
                        shadeModelview = this.SelectedAreaModelView!.AddNewShadeModelView(shadeType);
                    }
                }
            }
            else
            {
                throw;
            }
        }

        // Every shade this path returns counts as created from the empty row, and command
        // availability is refreshed for it.
        this.isNewShadeCreatedThroughEmptyRow = true;

        this.UpdateCanExecuteForDeleteCutAndCopyShadecommand();

        return shadeModelview;
    }

    private void ModifyShadeGroupNumber(ShadeZoneModelView modifyingShadeModelView, object value)
    {
        bool isNumericValue = uint.TryParse(value.ToString(), out uint shadeGroupNumber);
        ShadeGroupModelView shadeGroupModelView;
        // For a shade just created from the empty row, the number is written to its own new group,
        // and a non-numeric value or a rule failure deletes that shade.
        if (this.isNewShadeCreatedThroughEmptyRow)
        {
            try
            {
                if (isNumericValue)
                {
                    modifyingShadeModelView.ShadeGroupAssignedTo.ShadeGroupNumber = shadeGroupNumber;
                }
                else
                {
                    // If a Alphanumeric value is entered, clear the new row.
                    modifyingShadeModelView.DeleteZoneAndAssociatedZonables();
                    this.MessageDialogService.ShowError(languageManager!.GetString(I18NStringKey.NumericValueValidation, null), false, null);
                }
            }
            catch (PreValidationException e)
            {
                modifyingShadeModelView.DeleteZoneAndAssociatedZonables();
                this.MessageDialogService.ShowError(e.Message, false, null);
            }
        }
        else
        {
            // For an existing shade, the same number is a no-op. An unused number goes through
            // ModifyShadeGroupNumberForNewEnteredNumber, and a number held by another group in the
            // area moves the shade there. Example: a shade in group 2 typed as 5, with no group 5
            // present, renumbers group 2 to 5, after asking first when group 2 has other shades.
            if (isNumericValue)
            {
                if (shadeGroupNumber == modifyingShadeModelView.ShadeGroupAssignedTo.ShadeGroupNumber)
                {
                    return;
                }

                shadeGroupModelView = this.GetShadeGroupForGroupNumberInCurrentArea(shadeGroupNumber);
                try
                {
                    if (shadeGroupModelView == null)
                    {
                        this.ModifyShadeGroupNumberForNewEnteredNumber(modifyingShadeModelView, shadeGroupNumber);
                    }
                    else
                    {
                        // When IsQuantumOrStandAloneOrMyRoomProduct holds and the target group has
                        // a different shade type, the move needs Yes on the type-change warning;
                        // No cancels it.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()
                            && (modifyingShadeModelView.ShadeGroupAssignedTo.ShadeType != shadeGroupModelView.ShadeType
                                && this.MessageDialogService.ShowYesNo(
                                    languageManager!.GetString(
                                        I18NStringKey.WarningChangeInShadeType,
                                        modifyingShadeModelView.ShadeGroupAssignedTo.ShadeGroupNumber,
                                        shadeGroupModelView.ShadeGroupNumber,
                                        BelridorEnum.GetValueString(modifyingShadeModelView.ShadeGroupAssignedTo.ShadeType, typeof(I18NInformationAttribute)),
                                        BelridorEnum.GetValueString(shadeGroupModelView.ShadeType, typeof(I18NInformationAttribute))),
                                    CustomDialogIcons.Warning,
                                    null,
                                    true) == CustomDialogResults.No))
                        {
                            return;
                        }

                        this.AssignShadeToExistingShadeGroup(modifyingShadeModelView, shadeGroupModelView);
                    }
                }
                catch (PreValidationException e)
                {
                    this.MessageDialogService.ShowError(e.Message, false, null);
                }
            }
            else
            {
                this.MessageDialogService.ShowError(languageManager!.GetString(I18NStringKey.NumericValueValidation, null), false, null);
            }
        }
    }

    private void ModifyShadeGroupNumberForNewEnteredNumber(ShadeZoneModelView modifyingShadeModelView, uint enteredShadeGroupNumber)
    {
        ShadeGroupModelView modifyingShadeGroupModelView = modifyingShadeModelView.ShadeGroupAssignedTo;
        // When the group holds more than one shade the user chooses: First renumbers the whole
        // group, Button1 (moved selected shade) moves only this shade into a new group with the
        // number, and any other result changes nothing. A single-shade group is renumbered directly.
        if (modifyingShadeGroupModelView.AssociatedZoneModelViewCollection.Count > 1)
        {
            TriStateDialogResult triStateDialogResult = this.MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                languageManager!.GetString(I18NStringKey.ShadeGroupNumberModificationMessage),
                languageManager.GetString(I18NStringKey.MoveAllShades),
                languageManager.GetString(I18NStringKey.MovedSelectedShade),
                languageManager.GetString(I18NStringKey.KeepPreviousValues),
                languageManager.GetString(I18NStringKey.Cancel),
                CustomDialogIcons.Warning);

            if (triStateDialogResult == TriStateDialogResult.First)
            {
                modifyingShadeGroupModelView.ShadeGroupNumber = enteredShadeGroupNumber;
            }
            else if (triStateDialogResult == TriStateDialogResult.Button1)
            {
                this.ReassignShadeToNewShadeGroup(modifyingShadeModelView).ShadeGroupNumber = enteredShadeGroupNumber;
            }
        }
        else
        {
            modifyingShadeGroupModelView.ShadeGroupNumber = enteredShadeGroupNumber;
        }
    }

    private void AssignShadeToExistingShadeGroup(ShadeZoneModelView modifyingShadeModelView, ShadeGroupModelView existingShadeGroupModelView)
    {
        ShadeGroupModelView modifyingShadeGroupModelView = modifyingShadeModelView.ShadeGroupAssignedTo;
        // Outside ProductType.Quantum, the move needs OK on a confirmation worded for a
        // single-shade or a multi-shade source group. Under Quantum the user is asked only when
        // IsshadeGroupAffectingShadeGroup reports a draw-state conflict, and Continue is required.
        if (GulliverConfiguration.Instance.ProductType != ProductType.Quantum)
        {
            CustomDialogResults moveShadeConfirmation;
            if (modifyingShadeGroupModelView.AssociatedZoneModelViewCollection.Count == 1)
            {
                moveShadeConfirmation = this.MessageDialogService.ShowOkCancel(
                languageManager!.GetString(I18NStringKey.MasterMoveShadeConfirmation, modifyingShadeGroupModelView.Name, existingShadeGroupModelView.Name),
                CustomDialogIcons.Warning);
            }
            else
            {
                moveShadeConfirmation = this.MessageDialogService.ShowOkCancel(
                languageManager!.GetString(I18NStringKey.MasterMoveShadeMessageOnMultiShadeGroup, modifyingShadeGroupModelView.Name, existingShadeGroupModelView.Name),
                CustomDialogIcons.Warning);
            }

            if (moveShadeConfirmation == CustomDialogResults.OK)
            {
                existingShadeGroupModelView.AssignZone(modifyingShadeModelView);
            }
        }
        else
        {
            if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum && this.IsshadeGroupAffectingShadeGroup(existingShadeGroupModelView, modifyingShadeModelView))
            {
                if (this.MessageDialogService.ShowContinueCancel(
                    languageManager!.GetString(I18NStringKey.ShadeAffectingOnState, null),
                    languageManager.GetString(I18NStringKey.Warning, null),
                    CustomDialogProminentButton.SecondButtonIsProminent)
                    == CustomDialogResults.Continue)
                {
                    existingShadeGroupModelView.AssignZone(modifyingShadeModelView);
                }
            }
            else
            {
                existingShadeGroupModelView.AssignZone(modifyingShadeModelView);
            }
        }

        // These notifications are raised on the target group and on the moved fixture whether or
        // not the move was confirmed.
        existingShadeGroupModelView.OnPropertyChanged("SortedFabricTypes");
        existingShadeGroupModelView.OnPropertyChanged("Fabric");
        existingShadeGroupModelView.OnPropertyChanged("DriveTypes");
        existingShadeGroupModelView.OnPropertyChanged("DriveType");
        existingShadeGroupModelView.OnPropertyChanged("ShadeCommunicationType");
        existingShadeGroupModelView.OnPropertyChanged("ShadeCommunicationTypes");
        modifyingShadeModelView.AssignedFixtureModelView.OnPropertyChanged("DriveType");
        modifyingShadeModelView.AssignedFixtureModelView.OnPropertyChanged("ShadeCommunicationType");
    }

    private bool IsshadeGroupAffectingShadeGroup(ShadeGroupModelView existingShadeGroupModelView, ShadeZoneModelView modifyingShadeModelView)
    {
        // Reports a conflict when the target group has a non-zero first window width and its first
        // shade is drawable, and either the moved shade is not drawable or the target is Rf while
        // the moved shade is Serial. The target needs at least one window width and one shade,
        // because index 0 is read.
        if (existingShadeGroupModelView != null)
        {
            if (existingShadeGroupModelView.WindowWidths[0] != 0
                && existingShadeGroupModelView.AssociatedZoneModelViewCollection[0].AssociatedShadeSwitchLeg.IsShadeDrawable)
            {
                if (!modifyingShadeModelView.AssociatedShadeSwitchLeg.IsShadeDrawable
                    || ((existingShadeGroupModelView.AssignedFixtureModelView as ShadeFixtureModelView)!.ShadeCommunicationType == ShadeCommunicationType.RF
                        && (modifyingShadeModelView.AssignedFixtureModelView as ShadeFixtureModelView)!.ShadeCommunicationType == ShadeCommunicationType.Serial))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private ShadeGroupModelView GetShadeGroupForGroupNumberInCurrentArea(uint shadegroupNumber)
    {
        // Linear search of the selected area's groups, returning the first group with that number
        // or null; it requires a selected area.
        ShadeGroupModelView existShadeGroupModelView = null;
        foreach (ShadeGroupModelView shadeGroupModelView in this.SelectedAreaModelView.ShadeGroupModelViewCollection)
        {
            if (shadeGroupModelView.ShadeGroupNumber == shadegroupNumber)
            {
                existShadeGroupModelView = shadeGroupModelView;
                break;
            }
        }

        return existShadeGroupModelView;
    }

    private ShadeGroupModelView ReassignShadeToNewShadeGroup(ShadeZoneModelView shadeModelView)
    {
        // Creates a group in the area with the shade type and fabric of the shade's current group,
        // moves the shade into it, refreshes the option lists on the group and on the fixture, and
        // returns the group so the caller can set the new number or name.
        var shadeType = shadeModelView.ShadeGroupAssignedTo.ShadeType;
        var fabric = shadeModelView.ShadeGroupAssignedTo.Fabric;
        ShadeGroupModelView shadeGroupModelView = this.SelectedAreaModelView!.AddNewShadeGroupModelView(shadeType, fabric);
        shadeGroupModelView.AssignZone(shadeModelView);
        shadeGroupModelView.OnPropertyChanged("SortedFabricTypes");
        shadeGroupModelView.OnPropertyChanged("Fabric");
        shadeGroupModelView.OnPropertyChanged("DriveTypes");
        shadeGroupModelView.OnPropertyChanged("DriveType");
        shadeGroupModelView.OnPropertyChanged("ShadeCommunicationTypes");
        shadeGroupModelView.OnPropertyChanged("ShadeCommunicationType");
        shadeModelView.AssignedFixtureModelView.OnPropertyChanged("DriveType");
        shadeModelView.AssignedFixtureModelView.OnPropertyChanged("ShadeCommunicationType");

        return shadeGroupModelView;
    }

    private void ModifyShadeGroupName(ShadeZoneModelView shadeModelView, object shadeGroupName)
    {
        string name = shadeGroupName.ToString();
        // Name counterpart of ModifyShadeGroupNumber. For a new-row shade the name is set on its
        // own group, and a rule failure deletes the shade.
        if (this.isNewShadeCreatedThroughEmptyRow)
        {
            try
            {
                shadeModelView.ShadeGroupAssignedTo.Name = name;
            }
            catch (PreValidationException e)
            {
                shadeModelView.DeleteZoneAndAssociatedZonables();
                this.MessageDialogService.ShowError(e.Message, false, null);
            }
        }
        else
        {
            try
            {
                // For an existing shade an unchanged name is ignored. A name used by another group
                // in the area moves the shade there after the same type-change check, and a fresh
                // name goes through ModifyShadeGroupNameForNewEnteredName.
                if (name == shadeModelView.ShadeGroupAssignedTo.Name)
                {
                    return;
                }

                ShadeGroupModelView shadeGroupModelViewExisting = this.GetShadeGroupForGroupNameInCurrentArea(name);
                if (shadeGroupModelViewExisting != null)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()
                        && (shadeModelView.ShadeGroupAssignedTo.ShadeType != shadeGroupModelViewExisting.ShadeType
                            && this.MessageDialogService.ShowYesNo(
                                languageManager!.GetString(
                                    I18NStringKey.WarningChangeInShadeType,
                                    shadeModelView.ShadeGroupAssignedTo.Name,
                                    shadeGroupModelViewExisting.Name,
                                    BelridorEnum.GetValueString(shadeModelView.ShadeGroupAssignedTo.ShadeType, typeof(I18NInformationAttribute)),
                                    BelridorEnum.GetValueString(shadeGroupModelViewExisting.ShadeType, typeof(I18NInformationAttribute))),
                                CustomDialogIcons.Warning,
                                null,
                                true) == CustomDialogResults.No))
                    {
                        return;
                    }

                    this.AssignShadeToExistingShadeGroup(shadeModelView, shadeGroupModelViewExisting);
                }
                else
                {
                    this.ModifyShadeGroupNameForNewEnteredName(shadeModelView, name);
                }
            }
            catch (PreValidationException e)
            {
                this.MessageDialogService.ShowError(e.Message, false, null);
            }
        }
    }

    private void ModifyShadeGroupNameForNewEnteredName(ShadeZoneModelView modifyingShadeModelView, string enteredShadeGroupName)
    {
        ShadeGroupModelView modifyingShadeGroupModelView = modifyingShadeModelView.ShadeGroupAssignedTo;
        // Same three-way choice as for numbers: rename the whole group, move only this shade to a
        // new group with the name, or change nothing.
        if (modifyingShadeGroupModelView.AssociatedZoneModelViewCollection.Count > 1)
        {
            TriStateDialogResult triStateDialogResult = this.MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                languageManager!.GetString(I18NStringKey.ShadeGroupNameModificationMessage),
                languageManager.GetString(I18NStringKey.MoveAllShades),
                languageManager.GetString(I18NStringKey.MovedSelectedShade),
                languageManager.GetString(I18NStringKey.KeepPreviousValues),
                languageManager.GetString(I18NStringKey.Cancel),
                CustomDialogIcons.Warning);

            if (triStateDialogResult == TriStateDialogResult.First)
            {
                modifyingShadeGroupModelView.Name = enteredShadeGroupName;
            }
            else if (triStateDialogResult == TriStateDialogResult.Button1)
            {
                this.ReassignShadeToNewShadeGroup(modifyingShadeModelView).Name = enteredShadeGroupName;
            }
        }
        else
        {
            modifyingShadeGroupModelView.Name = enteredShadeGroupName;
        }
    }

    private ShadeGroupModelView GetShadeGroupForGroupNameInCurrentArea(string shadegroupName)
    {
        // Matches names with ordinal, case-sensitive string equality, so "Group A" and "group a"
        // are different groups.
        ShadeGroupModelView existShadeGroupModelView = null;
        foreach (ShadeGroupModelView shadeGroupModelView in this.SelectedAreaModelView.ShadeGroupModelViewCollection)
        {
            if (shadeGroupModelView.Name == shadegroupName)
            {
                existShadeGroupModelView = shadeGroupModelView;
                break;
            }
        }

        return existShadeGroupModelView;
    }

    private void ModifyShadeName(ShadeZoneModelView shadeModelView, object shadeName)
    {
        try
        {
            // A rule failure on the name deletes the shade only when it was just created from the
            // empty row; the error is shown either way.
            shadeModelView.Name = shadeName.ToString();
        }
        catch (PreValidationException e)
        {
            if (this.isNewShadeCreatedThroughEmptyRow)
            {
                shadeModelView.DeleteZoneAndAssociatedZonables();
            }

            this.MessageDialogService.ShowError(e.Message, false, null);
        }
    }

    #endregion

    #region Command Methods

    private void AddNewShade(object? parameter)
    {
        // Under auto-assignment the add runs through AddDeviceToNextProcessor, which receives the
        // rule failures AddNewShadeInternal rethrows.
        if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
        {
            QuantumResiUtilities.AddDeviceToNextProcessor(new Action(this.AddNewShadeInternal));
        }
        else
        {
            this.AddNewShadeInternal();
        }
    }

    private void AddNewShadeInternal()
    {
        // Adds one default-type shade to the selected area, then refreshes command availability,
        // the power supply output's AssociatedZone, the grid scroll-and-focus message, ShadeAdded
        // and the processor links. Nothing happens without a selected area.
        try
        {
            if (this.SelectedAreaModelView is not null)
            {
                var defaultShadeType = Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject();
                if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                {
                    // Under auto-assignment, link capacity for one more shade of the default type
                    // and its first communication type is checked before adding, so a failure
                    // throws before anything changes.
                    QuantumResiUtilities.ValidateLinkAvailabilityForShades(this.SelectedAreaModelView, 1, defaultShadeType, Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(defaultShadeType.GetShadeName()).FirstOrDefault());
                }

                var addedShadeModelView = this.SelectedAreaModelView.AddNewShadeModelView(defaultShadeType);

                // The index is taken right after the add, for the BringNewShadeIntoView message
                // below.
                int newShadeModelViewIndex = this.SelectedAreaModelView.ZoneModelViewCollection.IndexOf(addedShadeModelView);

                this.UpdateCanExecuteForDeleteCutAndCopyShadecommand();

                // The power supply output is refreshed only when
                // IsQuantumOrStandAloneOrMyRoomProduct holds and the new shade's controller device
                // has one assigned.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && addedShadeModelView.FirstSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo is not null)
                {
                    addedShadeModelView.FirstSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo.OnPropertyChanged("AssociatedZone");
                }

                // Bring the new shade into view
                var shadeAddedEventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.BringNewShadeIntoView, newShadeModelViewIndex, IndexOfCellForFocusOnRowAdded);
                this.EventMessenger.PublishUICommunicationEvent(shadeAddedEventArgs);
                // Raise New Shade Added Event
                this.RaiseNewShadeAddedEvent();

                // To update echoed Link Availability
                QuantumResiUtilities.RaiseProcessorLinkUpdateEvent();

                // ControllingProcessor is refreshed last, after the link update has been
                // published.
                addedShadeModelView.OnPropertyChanged("ControllingProcessor");
            }
        }
        catch (PreValidationException ex)
        {
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                throw;
            }

            this.MessageDialogService.ShowError(ex.Message, false, null);
        }
    }

    private void CutShade(object shadeModelView)
    {
        this.SetShadeAsClipBoardData(shadeModelView as ShadeZoneModelView, true);
    }

    private void CopyShade(object? parameter)
    {
        this.SetShadeAsClipBoardData(parameter as ShadeZoneModelView, false);
    }

    private void SetShadeAsClipBoardData(ShadeZoneModelView? shadeZone, bool isCutOperation)
    {
        // Cut and copy both put the shade on the shared Clipboard under this view's context and
        // set IsCut for this context, which paste reads to choose between moving and copying.
        // Paste availability and the edit options are then republished.
        if (shadeZone is not null)
        {
            // Set clipboard data.
            Singleton<Clipboard>.Instance.SetData(shadeZone!, this.UIContext);

            // Paste Load Properties obsolete because shade is being pasted
            ClipboardContext.Instance.Options.Add(PasteTypes.Paste_LoadProperties, true);

            // Set Zone Model View's IsCut flag
            shadeZone.IsCut[this.UIContext] = isCutOperation;

            // Enable paste command
            ((DelegateCommand<object>)this.PasteShadeCommand!).RaiseCanExecuteChanged();

            // Update the available Edit Options for Edit Commands
            var args = new UIEventArgs(this.UIContext, this.GetEditOptions());
            this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }
    }

    /// <summary>
    /// Command to paste the cutted or copied shade
    /// </summary>
    /// <param name="shadeModelView"></param>
    private void PasteShade(object shadeModelView)
    {
        // Ignores its argument and pastes the shade zone held on the shared clipboard; nothing
        // happens when the clipboard holds anything else.
        ShadeZoneModelView? cutShadeModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as ShadeZoneModelView;
        if (cutShadeModelView != null)
        {
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                QuantumResiUtilities.AddDeviceToNextProcessor(new Action<ShadeZoneModelView>(this.PasteShadeInternal), cutShadeModelView);
            }
            else
            {
                this.PasteShadeInternal(cutShadeModelView);
            }
        }
    }

    private void PasteShadeInternal(ShadeZoneModelView cutShadeModelView)
    {
        try
        {
            // A cut shade is moved. The whole group moves when the shade is its group's only
            // member, otherwise only the zone moves, and the clipboard is then cleared, so the
            // shade can be pasted only once.
            if (cutShadeModelView.IsCut[this.UIContext])
            {
                if (cutShadeModelView.ShadeGroupAssignedTo != null && cutShadeModelView.ShadeGroupAssignedTo.AssociatedZoneModelViewCollection.Count == 1)
                {
                    this.selectedAreaModelView!.MoveShadeGroup(cutShadeModelView.ShadeGroupAssignedTo);
                }
                else
                {
                    this.selectedAreaModelView!.MoveZone(cutShadeModelView);
                }

                Singleton<Clipboard>.Instance.ClearClipboard();
            }
            else
            {
                // A copied shade is pasted as a new zone and stays on the clipboard for further
                // pastes.
                this.selectedAreaModelView!.PasteShadeZone(cutShadeModelView);

                // Ensures the Paste_LoadProperties option is present again after a copy-paste,
                // adding it only when its key is missing.
                if (!ClipboardContext.Instance.Options.Keys.Contains(PasteTypes.Paste_LoadProperties))
                {
                    ClipboardContext.Instance.Options.Add(PasteTypes.Paste_LoadProperties, true);
                }
            }

            QuantumResiUtilities.RaiseProcessorLinkUpdateEvent();
        }
        catch (PreValidationException ex)
        {
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                throw;
            }

            this.MessageDialogService.ShowError(ex.Message, false, null);
        }
    }

    private bool CanExecutePasteShade(object sender)
    {
        // True only when the clipboard was filled from this context and holds a shade zone that is
        // either copied or cut from an area other than the selected one; pasting a cut shade back
        // into its own area stays disabled.
        if (Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext)
        {
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject is ShadeZoneModelView && Singleton<Clipboard>.Instance.CurrentClipboardObject is ShadeZoneModelView cutShadeModelView)
            {
                // If Shade ZoneModelView is Cut and the target area is not same as its parent area then paste command to be always enabled
                // If Shade ZoneModelView is Copied then paste command to be always enabled
                if (!cutShadeModelView.IsCut[this.UIContext] || (this.SelectedAreaModelView != cutShadeModelView.ParentModelView))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private bool CanExecuteCutCopyDuplicateShade(object sender)
    {
        // Cut, copy and duplicate share delete's rule: a selected row or the new-item placeholder.
        return this.CanExecuteDeleteShade(sender);
    }

    private void DuplicateShade(object? parameter)
    {
        // Runs the quick entry dialog in duplicate mode. The shade is copied to the clipboard,
        // QuickEntry is published with DuplicateLoad and Paste_LoadProperties, and the modal
        // dialog is shown.
        if (parameter != null && parameter is ShadeZoneModelView)
        {
            var dialog = this.PrepareDialog("QuickEntryView");
            this.CopyShade(parameter);

            var args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.QuickEntry, QuickActionType.DuplicateLoad, PasteTypes.Paste_LoadProperties);
            this.EventMessenger.PublishUICommunicationEvent(args);
            this.ShowViewAsModalDialog(dialog, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DuplicateShade), false);

            // Clears the clipboard and its cache after the modal dialog closes, so the duplicate
            // source is not left behind for a later paste.
            Singleton<Clipboard>.Instance.ClearClipboard();
            ClipboardContext.Instance.Cache.Clear();
        }
    }

    private void CustomSort(DataGridCustomSortCellArgs cellArgs)
    {
        // Replaces the sort of the shades collection's default view with a DualLevelCustomSort
        // built from the clicked column and ShadeGroupNumber. Setting CustomSort on a
        // ListCollectionView clears its SortDescriptions.
        ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(this.SelectedAreaModelView!.ShadesCollection);
        DualLevelCustomSort customSort = new DualLevelCustomSort(cellArgs, "ShadeGroupNumber");
        view.CustomSort = customSort;
    }

    private void AutoAssignPowerSupplyToShade(object? parameter)
    {
       // Delegates the power supply assignment of all shades to the selected area.
       this.SelectedAreaModelView!.AutoAssignPowerSupplyToShades();
    }

    private void ToggleShadeViews(object? parameter)
    {
        // Publishes ToggleShadeView without a UI context argument.
        var toggleShadeViewArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.ToggleShadeView, true);
        this.EventMessenger.PublishUICommunicationEvent(toggleShadeViewArgs);
    }

    /// <summary>
    /// Helper method to update the availability for "Cut", "Copy" and "Delete" actions
    /// and the available edit options.
    /// </summary>
    private void UpdateCanExecuteForDeleteCutAndCopyShadecommand()
    {
        // Delete and cut are re-queried directly, ChangeEditOptionsCommand runs with no argument
        // to republish the edit options, and copy goes through the base helper.
        if (this.DeleteShadeCommand != null)
        {
            ((DelegateCommand<object>)this.DeleteShadeCommand).RaiseCanExecuteChanged();
        }

        if (this.CutShadeCommand != null)
        {
            ((DelegateCommand<object>)this.CutShadeCommand).RaiseCanExecuteChanged();
        }

        if (this.ChangeEditOptionsCommand != null)
        {
            this.ChangeEditOptionsCommand.Execute(null);
        }

        this.RaiseCanExecuteChanged<object>(this.CopyShadeCommand);
    }
    #endregion

    #region Event Methods
    private void OnCutShadeZone(UICommunicationEventArgs eventArgs)
    {
        // Only shade zones are cut; any other payload is ignored.
        if (eventArgs.Data is ShadeZoneModelView modelView)
        {
            this.CutShade(eventArgs.Data);
        }
    }

    private void OnCopyShadeZone(UICommunicationEventArgs eventArgs)
    {
        // Only shade zones are copied; any other payload is ignored.
        if (eventArgs.Data is ShadeZoneModelView modelView)
        {
            this.CopyShade(eventArgs.Data);
        }
    }

    private void OnPasteShadeZone(UICommunicationEventArgs eventArgs)
    {
        // Forwards to PasteShade, which ignores the payload and pastes from the clipboard.
        this.PasteShade(eventArgs.Data);
    }

    /// <summary>
    /// Method to subscribe to Area Selected event and update the view model accordingly.
    /// </summary>
    /// <param name="args">The event args.</param>
    private void OnSelectedAreaChanged(UIEventArgs args)
    {
        // The subscription filter ensures an AreaModelView payload here; IsLeaf is copied from the
        // area on each selection.
        this.SelectedAreaModelView = (AreaModelView)args.Data;
        this.IsLeaf = this.selectedAreaModelView.IsLeaf;
    }

    private void ShadeValidationServiceManager_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only Status changes matter; other service property changes are ignored.
        if (e.PropertyName == "Status")
        {
            this.OnPropertyChanged(nameof(this.ServiceStatus));
        }
    }

    private void OnClipboardClear(object? parameter)
    {
        // The clipboard was cleared elsewhere, so paste availability is re-queried.
        if (this.PasteShadeCommand != null)
        {
            ((DelegateCommand<object>)this.PasteShadeCommand).RaiseCanExecuteChanged();
        }
    }
    #endregion
}
