/*
 * Backs a palette panel for shade fixtures. It keeps a list of per-fixture item view models
 * mirrored from the project's fixture collection, tracks one selected fixture or fabric, and
 * enables, confirms and runs commands that edit, select, place or delete shades. Selection is
 * shared through the FloorPlanViewCommonData singleton: the setters here push ShadeParameters into
 * it, and FloorPlanViewCommonData_PropertyChanged pulls changes made elsewhere back in, with
 * equality checks in the setters stopping that round trip from looping. Initialize and the lazy
 * ShadeFixtureViewModels getter attach listeners that OnDispose detaches, and an aggregated
 * validation state is recomputed whenever an item reports a new ShadeValidationState.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// ConfigureCommands, Initialize, ConfigureEventSubscriptions and OnDispose override
    /// ViewModelBase hooks; OnDispose undoes the subscriptions made by Initialize and by the lazy
    /// list getter.
    /// </summary>
    public class FloorPlanShadePanelViewModel : ViewModelBase, IPaletteViewModel
    {
        #region Private Members

        /// <summary>
        /// Built lazily by the ShadeFixtureViewModels getter, with one item per ShadeFixture in the
        /// project. It stays null until first read and is set back to null by OnDispose, so a later
        /// read would rebuild it.
        /// </summary>
        private ObservableList<ShadePanelListItemViewModel> shadeFixtureViewModels;
        /// <summary>
        /// Backing field for SelectedShadeFixture. While it is non-null,
        /// SelectedShadeFixture_PropertyChanged is subscribed to it, and the setter moves that
        /// subscription when the value changes.
        /// </summary>
        private ShadeFixture selectedShadeFixture;
        /// <summary>
        /// Cache for ShadeFabricTypes. It remains null if the default shade type cannot be fetched,
        /// so the lookup is retried on the next read.
        /// </summary>
        private List<FabricType> shadeFabricTypeList;
        private FabricType selectedFabricType;
        /// <summary>
        /// Starts true, so counts are shown until ShowHideCountCommand toggles the flag.
        /// </summary>
        private bool showCount = true;

        #endregion

        #region Constructor/protected Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public FloorPlanShadePanelViewModel()
        {
        }

        /// <summary>
        /// Reads Project.Fetch() on every access, so it refers to the fixtures of whichever project
        /// Fetch returns at that moment.
        /// </summary>
        private BelridorObservableReadOnlyCollection<Fixture> observableFixtures => Project.ObservableFixtures;

        #endregion

        #region Public Properties
        /// <summary>
        /// Identifies this view model to the palette as the shade palette.
        /// </summary>
        public PaletteType PaletteType => PaletteType.Shade;

        /// <summary>
        /// Toggled by ShowHideCount; the change is raised only when the value actually differs.
        /// </summary>
        public bool ShowCount
        {
            get => showCount;
            set
            {
                if (showCount != value)
                {
                    showCount = value;
                    OnPropertyChanged(nameof(ShowCount));
                }
            }
        }

        /// <summary>
        /// Shade model views
        /// </summary>
        public ObservableCollection<ShadePanelListItemViewModel> ShadeFixtureViewModels
        {
            get
            {
                // The list is built on the first read only, and every later read returns the same
                // list. ObservableFixtures_CollectionChanged keeps it in step with the project.
                if (this.shadeFixtureViewModels == null)
                {
                    shadeFixtureViewModels = new ObservableList<ShadePanelListItemViewModel>(
                                    observableFixtures.OfType<ShadeFixture>().Select(
                                    fixture =>
                                    {
                                        // Each item is initialized before it is added to the list
                                        // and before its PropertyChanged handler is attached
                                        // below.
                                        var model = new ShadePanelListItemViewModel(fixture);
                                        model.Initialize();
                                        return model;
                                    }));

                    // Registered after the initial items exist, so fixtures added or removed later
                    // reach ObservableFixtures_CollectionChanged instead of being wrapped twice.
                    AddCollectionChangeListener(
                        observableFixtures,
                        ObservableFixtures_CollectionChanged);

                    // We need to track the property changes right after the initialization
                    // Since, initialization is based on the data changes, the listener is registered after the initialization is complete.
                    shadeFixtureViewModels.ForEach(
                        shadeVM => shadeVM.PropertyChanged += ShadeFixtureViewModel_PropertyChanged);
                }
                return this.shadeFixtureViewModels;
            }
        }

        public List<FabricType> ShadeFabricTypes
        {
            get
            {
                // Computed once per successful lookup: the fabrics of the project's default shade
                // type, minus Undefined, that the product also offers.
                if (shadeFabricTypeList == null)
                {
                    var project = Belridor.Gulliver.DomainObjects.Project.Fetch();
                    var shadetype = ShadeTypeInfo.Fetch((uint)project.GetDefaultShadeTypeForShadeAddedInProject());
                    if (shadetype != null)
                    {
                        // Intersect keeps the shade type's order and drops duplicates. For
                        // example, fabrics {Undefined, A, B, A} against product fabrics {B, C, A}
                        // give {A, B}.
                        IEnumerable<FabricType> availableFabricType = shadetype.FabricTypes
                                                                               .Where(f => f != FabricType.Undefined)
                                                                               .Intersect(ProductInfo.Instance.FabricTypes);

                        // For product types with a single shade template, only the first fabric of
                        // that ordered list is offered.
                        if (this.HasSingleShadeTemplate)
                        {
                            availableFabricType = availableFabricType.Take(1);
                        }

                        shadeFabricTypeList = availableFabricType.ToList();
                    }
                }
                return shadeFabricTypeList;
            }
        }

        public FabricType SelectedFabricType
        {
            get => selectedFabricType;

            set
            {
                // The equality check also ends the round trip. If the shared data raises a change
                // for the parameters published below, the handler with no fixture sets this
                // property again to the same fabric.
                if (selectedFabricType != value)
                {
                    selectedFabricType = value;
                    ShadeParameters p = null;
                    // Undefined means no fabric is chosen, so null parameters are published
                    // instead of a shade type and fabric.
                    if (selectedFabricType != FabricType.Undefined)
                    {
                        p = new ShadeParameters()
                        {
                            ShadeType = Project.Fetch().GetDefaultShadeTypeForShadeAddedInProject(),
                            Fabric = selectedFabricType
                        };
                    }

                    // Publishes the choice to the FloorPlanViewCommonData singleton, whose change
                    // handler in this class listens for SelectedShadeParameters.
                    FloorPlanViewCommonData.GetInstance().SelectedShadeParameters = p;

                    // The notification is raised through RaisePropertyChangedEventAsync at Render
                    // priority rather than directly.
                    RaisePropertyChangedEventAsync(nameof(SelectedFabricType), DispatcherPriority.Render);
                }
            }
        }

        public ShadeFixture SelectedShadeFixture
        {
            get => selectedShadeFixture;

            set
            {
                // Works like the guard in SelectedFabricType: the shared-data handler may assign
                // the fixture it just received, and an equal value stops here.
                if (selectedShadeFixture != value)
                {
                    // Unsubscribes from the old fixture before the field is overwritten, because
                    // afterwards the reference to it would be gone.
                    if (selectedShadeFixture != null)
                    {
                        RemovePropertyChangeListener(
                        selectedShadeFixture,
                        SelectedShadeFixture_PropertyChanged);
                    }

                    selectedShadeFixture = value;

                    ShadeParameters p = null;
                    if (selectedShadeFixture != null)
                    {
                        // The parameters carry the fixture itself plus its own shade type and
                        // fabric, so the shared data describes exactly this fixture.
                        p = new ShadeParameters()
                        {
                            ShadeFixture = selectedShadeFixture,
                            ShadeType = selectedShadeFixture.ShadeType,
                            Fabric = selectedShadeFixture.Fabric
                        };
                    }

                    FloorPlanViewCommonData.GetInstance().SelectedShadeParameters = p;

                    // fire CanExecuteChanged for SelectAll.
                    RaiseCanExecuteChanged<object>(SelectAllCommand);
                    // Both commands' CanExecute read the selected fixture and its per-floor leg
                    // count, so they are refreshed after each selection change.
                    RaiseCanExecuteChanged<object>(DeleteFromFloorPlanCommand);

                    if (selectedShadeFixture != null)
                    {
                        // Listens for ShadeSwitchLegCountOnFloors changes on the new fixture, so
                        // the two commands stay current while it remains selected.
                        AddPropertyChangeListener(
                            selectedShadeFixture,
                            SelectedShadeFixture_PropertyChanged);
                    }

                    RaisePropertyChangedEventAsync(nameof(SelectedShadeFixture), DispatcherPriority.Render);
                    // SelectedShadeFixtureViewModel is derived from SelectedShadeFixture, so both
                    // are announced together.
                    RaisePropertyChangedEventAsync(nameof(SelectedShadeFixtureViewModel), DispatcherPriority.Render);
                }
            }
        }
        public ShadePanelListItemViewModel SelectedShadeFixtureViewModel
        {
            get
            {
                // A linear search over the list; it returns null when no item wraps the selected
                // fixture.
                return ShadeFixtureViewModels.FirstOrDefault(viewModel => viewModel.ShadeFixture == SelectedShadeFixture);
            }

            set
            {
                // Setting an item, or null, goes through SelectedShadeFixture, so both properties
                // and the shared parameters stay in step.
                if (value != null)
                {
                    SelectedShadeFixture = value.ShadeFixture;
                }
                else
                {
                    SelectedShadeFixture = null;
                }

            }
        }

        public GraphicalSheet SelectedFloor
        {
            // The floor, the canvas and the drawing mode live in the FloorPlanViewCommonData
            // singleton; these properties only forward to it.
            get => FloorPlanViewCommonData.GetInstance().SelectedFloor;
        }

        public IShape FloorPlanCanvas
        {
            get => FloorPlanViewCommonData.GetInstance().FloorPlanCanvas;
        }

        /// <summary>
        /// Fetched anew on every access; observableFixtures and the draw-mode lookups go through
        /// it.
        /// </summary>
        public Project Project { get => Project.Fetch(); }

        public bool IsInDrawingMode
        {
            get => FloorPlanViewCommonData.GetInstance().IsShadeDrawModeSelected;
            // The write lands in the shared data. If that raises IsShadeDrawModeSelected,
            // FloorPlanViewCommonData_PropertyChanged re-announces IsInDrawingMode.
            set => FloorPlanViewCommonData.GetInstance().IsShadeDrawModeSelected = value;
        }

        /// <summary>
        /// Reads the manager's status on each access. ShadeValidationServiceManager_PropertyChanged
        /// raises this property when Status changes.
        /// </summary>
        public bool IsConnectedToShadeService => ShadeValidationServiceManager.Instance.Status == ServiceStatus.Connected;

        /// <summary>
        /// True for every status other than InternetNotAvailable, including statuses where the
        /// service is not connected.
        /// </summary>
        public bool IsInternetAvailable => !(ShadeValidationServiceManager.Instance.Status == ServiceStatus.InternetNotAvailable);

        public ShadeValidationState FloorShadeValidationState
        {
            get
            {
                // Stays at the enum's default value when the list is empty or none of the checked
                // states is present.
                ShadeValidationState validationFlag = default(ShadeValidationState);

                // Creates a distinct collection of validation states from all ShadeFixtureViewModels.
                IEnumerable<ShadeValidationState> validationStates = ShadeFixtureViewModels.Select(shade => shade.ShadeValidationState).Distinct();

                // States are checked in a fixed priority order, and the first one found wins:
                // VerificationFailed, Unvalidated, Validating, Failed, Error, Success. For
                // example, items in {Success, Failed, Validating} yield Validating, and {Success,
                // Error} yield Error.
                if (validationStates.Contains(ShadeValidationState.VerificationFailed))
                {
                    validationFlag = ShadeValidationState.VerificationFailed;
                }
                else if (validationStates.Contains(ShadeValidationState.Unvalidated))
                {
                    validationFlag = ShadeValidationState.Unvalidated;
                }
                else if (validationStates.Contains(ShadeValidationState.Validating))
                {
                    validationFlag = ShadeValidationState.Validating;
                }
                else if (validationStates.Contains(ShadeValidationState.Failed))
                {
                    validationFlag = ShadeValidationState.Failed;
                }
                else if (validationStates.Contains(ShadeValidationState.Error))
                {
                    validationFlag = ShadeValidationState.Error;
                }
                else if (validationStates.Contains(ShadeValidationState.Success))
                {
                    validationFlag = ShadeValidationState.Success;
                }
                return validationFlag;
            }
        }
        /// <summary>
        /// Read from the current project on each access.
        /// </summary>
        public bool IsDrawModeAvailable => Project.IsShadeDrawingModeSupported;

        /// <summary>
        /// Depends only on the configured product type; when true, ShadeFabricTypes is narrowed to
        /// one entry.
        /// </summary>
        public bool HasSingleShadeTemplate => GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3();

        #endregion

        #region Commands

        /// <summary>
        /// EditShadeType command
        /// </summary>
        public ICommand EditShadeTypeCommand { get; private set; }

        /// <summary>
        /// Edit command
        /// </summary>
        public ICommand EditCommand { get; private set; }

        /// <summary>
        /// Select All command
        /// </summary>
        public ICommand SelectAllCommand { get; private set; }

        /// <summary>
        /// DeleteFromFloorPlan command
        /// </summary>
        public ICommand DeleteFromFloorPlanCommand { get; private set; }

        /// <summary>
        /// DeleteFromProject command
        /// </summary>
        public ICommand DeleteFromProjectCommand { get; private set; }

        /// <summary>
        /// ShowHideCount command
        /// </summary>
        public ICommand ShowHideCountCommand { get; private set; }

        /// <summary>
        /// SelectUndefinedShade command
        /// </summary>
        public ICommand SelectUndefinedShadeCommand { get; private set; }

        /// <summary>
        /// SelectDrawModeCommand command
        /// </summary>
        public ICommand SelectDrawModeCommand { get; private set; }

        /// <summary>
        /// SelectStampModeCommand command
        /// </summary>
        public ICommand SelectStampModeCommand { get; private set; }

        /// <summary>
        /// ShowShadeFixtureValidationMessageCommand
        /// </summary>
        public ICommand ShowShadeFixtureValidationMessageCommand { get; private set; }

        /// <summary>
        /// CloseShadeFixtureValidationMessageCommand
        /// </summary>
        public ICommand CloseShadeFixtureValidationMessageCommand { get; private set; }

        /// <summary>
        /// OpenShadeValidationDetailPopupCommand
        /// </summary>
        public ICommand OpenShadeValidationDetailPopupCommand { get; private set; }

        /// <summary>
        /// ShowShadeOnCanvasCommand
        /// </summary>
        public ICommand ShowShadeOnCanvasCommand { get; private set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// This method configures the different commands for the ViewModel
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Commands created here without a CanExecute delegate are always enabled. Only
            // EditShadeType, DeleteFromFloorPlan and SelectAll have conditions.
            base.ConfigureCommands();
            EditShadeTypeCommand = new DelegateCommand<object>(EditShadeTypeCommandHandler, CanExecuteEditShadeType);
            EditCommand = new DelegateCommand<object>(EditShadeFixtureProperties);
            DeleteFromFloorPlanCommand = new DelegateCommand<object>(DeleteFromFloorPlan, CanDeleteFromFloorPlan);
            DeleteFromProjectCommand = new DelegateCommand<object>(DeleteFromProject);
            SelectAllCommand = new DelegateCommand<object>(SelectAll, CanSelectAll);
            ShowHideCountCommand = new DelegateCommand<object>(ShowHideCount);
            SelectUndefinedShadeCommand = new DelegateCommand<object>(SelectUndefinedShade);
            SelectDrawModeCommand = new DelegateCommand<object>(SelectDrawingMode);
            SelectStampModeCommand = new DelegateCommand<object>(SelectStampingMode);

            ShowShadeFixtureValidationMessageCommand = new DelegateCommand<object>(ShowShadeFixtureValidationMessagePopOver);
            CloseShadeFixtureValidationMessageCommand = new DelegateCommand<object>(CloseShadeFixtureValidationMessagePopOver);
            OpenShadeValidationDetailPopupCommand = new DelegateCommand<object>(OpenShadeValidationDetailPopup);

            ShowShadeOnCanvasCommand = new DelegateCommand<object>(ShowShadeOnCanvas);
        }

        public override void Initialize()
        {
            base.Initialize();
            // The subscriptions made here are removed in OnDispose. The list and item
            // subscriptions are made lazily by ShadeFixtureViewModels instead.
            FloorPlanViewCommonData.GetInstance().PropertyChanged += FloorPlanViewCommonData_PropertyChanged;

            // To display warning icon in palette for Not Connected to Shade Validation Service.
            INotifyPropertyChanged shadeValidationServiceManagerInstance = ShadeValidationServiceManager.Instance;
            // The manager instance is checked for null before subscribing, and OnDispose applies
            // the same check before unsubscribing.
            if (shadeValidationServiceManagerInstance != null)
            {
                shadeValidationServiceManagerInstance.PropertyChanged += ShadeValidationServiceManager_PropertyChanged;
            }
        }

        /// <summary>
        /// This method configures the event subscriptions for the ViewModel
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // OnShadeTemplatesViewClosed runs only for closings raised in the FloorPlan UI
            // context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnShadeTemplatesViewClosed,
                (UICommunicationType)QuantumResiUICommunicationType.ShadeTemplatesViewClosed,
                args => args.UIContext == QuantumResiUIContext.FloorPlan,
                false);
        }

        protected override void OnDispose()
        {
            // There is nothing to undo if the list was never read, since the collection listener
            // and item handlers are attached only when the list is built.
            if (shadeFixtureViewModels != null)
            {
                shadeFixtureViewModels.ForEach(
                    shadeVM => shadeVM.PropertyChanged -= ShadeFixtureViewModel_PropertyChanged);
                // The collection listener is removed before the items are disposed, so no fixture
                // change can add to the list while it is being torn down.
                RemoveCollectionChangeListener(
                    observableFixtures,
                    ObservableFixtures_CollectionChanged);

                shadeFixtureViewModels.ForEach(
                    itemViewModel => itemViewModel.Dispose());
                shadeFixtureViewModels.Clear();
                // Nulling the field makes a later read of ShadeFixtureViewModels rebuild the list
                // and its listeners.
                shadeFixtureViewModels = null;
            }

            FloorPlanViewCommonData.GetInstance().PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
            INotifyPropertyChanged shadeValidationServiceManagerInstance = ShadeValidationServiceManager.Instance;
            if (shadeValidationServiceManagerInstance != null)
            {
                shadeValidationServiceManagerInstance.PropertyChanged -= ShadeValidationServiceManager_PropertyChanged;
            }
            base.OnDispose();
        }
        private void OpenShadeValidationDetailPopup(object parameter)
        {
            // The command parameter is expected to be an object array whose first element is the
            // Point where the popup opens.
            Point windowLocation = (Point)(parameter as object[])[0];
            DialogHandle dialogHandle = this.PrepareDialog("ShadeValidationDetailPopupView");

            // The connection flag and the aggregated floor state are published for the popup
            // before ShowPopup is called.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(
                UIContext,
                (UICommunicationType)QuantumResiUICommunicationType.InitializeShadeValidationDetailPopup,
                new object[] { IsConnectedToShadeService, FloorShadeValidationState }));

            this.ShowPopup(
                dialogHandle,
                windowLocation);
        }
        private void ShadeValidationServiceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Status changes are acted on; other manager properties are ignored.
            if (e.PropertyName == "Status")
            {
                OnPropertyChanged(nameof(IsConnectedToShadeService));
                OnPropertyChanged(nameof(IsInternetAvailable));
            }
        }

        private void SelectDrawingMode(object parameter)
        {
            // Acts only on the switch into drawing mode, so repeating the selection changes
            // nothing.
            if (IsInDrawingMode == false)
            {
                IsInDrawingMode = true;
                // A selected fixture that cannot be drawn is replaced by the first drawable shade
                // fixture in project order, or by null when none is drawable.
                if (SelectedShadeFixture != null && SelectedShadeFixture.IsShadeDrawable == false)
                {
                    SelectedShadeFixture = Project.ObservableFixtures.OfType<ShadeFixture>().FirstOrDefault(sf => sf.IsShadeDrawable);
                }
            }
        }

        private void SelectStampingMode(object parameter)
        {
            // Stamping mode is simply drawing mode turned off; the selection is left as it is.
            IsInDrawingMode = false;
        }

        private void OnShadeTemplatesViewClosed(object parameter)
        {
            if (SelectedShadeFixture != null)
            {
                // The selection is kept in a local variable before the list is reordered.
                ShadeFixture shadeFixtureModelView = SelectedShadeFixture;
                SortShadeModelViews();
                // Reassigning the same fixture is stopped by the setter's equality check. In
                // effect the selection is kept, unless drawing mode is on and the fixture cannot
                // be drawn, in which case it is cleared.
                if (!IsInDrawingMode || (shadeFixtureModelView != null && shadeFixtureModelView.IsShadeDrawable))
                {
                    this.SelectedShadeFixture = shadeFixtureModelView;
                }
                else
                {
                    this.SelectedShadeFixture = null;
                }
            }
        }

        /// <summary>
        /// The order of drag from observable collection and selected shade model view collection containing drag differ. This causes the sort to misbehave. This method calculates
        /// order based on the sequence created by drag of Shade model view and reorders the collections.
        /// </summary>
        private void SortShadeModelViews()
        {
            // Example: with project order [S2, S1] and list order [S1, S2], the sort keys are 1
            // and 0, so the list becomes [S2, S1]. A fixture missing from the project gets IndexOf
            // -1 and sorts first, and OrderBy keeps ties in their current order.
            List<ShadeFixture> sorted = observableFixtures.OfType<ShadeFixture>().ToList();
            List<ShadePanelListItemViewModel> updatedList =
                shadeFixtureViewModels.OrderBy(item => sorted.IndexOf(item.ShadeFixture)).ToList();

            // The whole ordered list is computed first and then handed to ReplaceRange in a single
            // call.
            shadeFixtureViewModels.ReplaceRange(updatedList);
        }

        private void SelectUndefinedShade(object parameter)
        {
            // Resetting the handler type reaches FloorPlanViewCommonData_PropertyChanged. That
            // handler clears the fixture and fabric selection when IsShadeHandler reports false
            // for the new type.
            FloorPlanViewCommonData.GetInstance().SelectedHandlerType = HandlerType.Pointer;
        }

        /// <summary>
        /// Handler for edit shade type command execute
        /// </summary>
        /// <param name="parameter">parameter</param>
        private void EditShadeTypeCommandHandler(object parameter)
        {
            // Opens the shade template dialog modally with its localized title.
            DialogHandle dialogHandle = PrepareDialog("UserDefinedShadeTemplatesView");
            ShowViewAsModalDialog(
                dialogHandle,
                VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ShadeFabricView_ShadeFixtureTemplatesTitle));
        }

        private bool CanExecuteEditShadeType(object parameter)
        {
            // Evaluated whenever the command's CanExecute is queried, so the template command is
            // enabled only for product types that support shade templates.
            return GulliverConfiguration.Instance.ProductType.IsShadeTemplateSupported();
        }

        private void EditShadeFixtureProperties(object parameter)
        {
            DialogHandle dialogHandle = this.PrepareDialog("UserDefinedShadeTemplatesView");

            // The selected fixture is published as the selected object before the dialog is shown.
            // With no selection, the dialog opens without that event.
            if (SelectedShadeFixture != null)
            {
                UIEventArgs args = new UIEventArgs(UIContext, SelectedShadeFixture);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
            }

            ShowViewAsModalDialog(
                dialogHandle,
                VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ShadeFabricView_ShadeFixtureTemplatesTitle));
        }

        private void ObservableFixtures_CollectionChanged(Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs e)
        {
            if (e.Value.Action == NotifyCollectionChangedAction.Add)
            {
                // New items are initialized before their handler is attached, in the same order
                // used when the list is first built.
                foreach (var newShadeFixture in e.Value.NewItems.OfType<ShadeFixture>())
                {
                    var shadeModelView = new ShadePanelListItemViewModel(newShadeFixture);
                    shadeModelView.Initialize();
                    ShadeFixtureViewModels.Add(shadeModelView);
                    shadeModelView.PropertyChanged += ShadeFixtureViewModel_PropertyChanged;
                }

                // Only the last added item is considered for selection. Adding [light, shade]
                // selects the shade, while adding [shade, light] leaves the selection unchanged
                // because the cast yields null.
                var eventArgs = e.Value.NewItems[e.Value.NewItems.Count - 1] as ShadeFixture;

                if (eventArgs != null)
                {
                    this.SelectedShadeFixture = eventArgs;
                }
                // Added items can change the aggregated state, so it is announced again.
                OnPropertyChanged(nameof(FloorShadeValidationState));
            }

            if (e.Value.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var removedShadeFixture in e.Value.OldItems.OfType<ShadeFixture>())
                {
                    // Each removed shade's item is unhooked, removed from the list and disposed,
                    // in that order.
                    var lightModelView = ShadeFixtureViewModels.First(viewModel => viewModel.ShadeFixture == removedShadeFixture);
                    lightModelView.PropertyChanged -= ShadeFixtureViewModel_PropertyChanged;
                    ShadeFixtureViewModels.Remove(lightModelView);
                    lightModelView.Dispose();
                }
                // Actions other than Add and Remove are not handled here.
                OnPropertyChanged(nameof(FloorShadeValidationState));
            }
        }

        #endregion
        #region Private Methods
        void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A switch to a non-shade handler clears both the fixture and the fabric selection. A
            // switch to a shade handler skips this branch and is forwarded under its own name by
            // the final else.
            if (e.PropertyName == nameof(FloorPlanViewCommonData.SelectedHandlerType)
                && FloorPlanViewCommonData.GetInstance().SelectedHandlerType.IsShadeHandler() == false)
            {
                SelectedShadeFixture = null;
                SelectedFabricType = FabricType.Undefined;
            }
            else if (e.PropertyName == nameof(FloorPlanViewCommonData.SelectedFloor))
            {
                // The refresh is skipped while the command is still null.
                if (DeleteFromFloorPlanCommand != null)
                {
                    ((DelegateCommand<object>)DeleteFromFloorPlanCommand).RaiseCanExecuteChanged();
                }
                if (SelectAllCommand != null)
                {
                    ((DelegateCommand<object>)SelectAllCommand).RaiseCanExecuteChanged();
                }
                // The floor property name is forwarded so SelectedFloor is read again, and the
                // aggregated state is announced with it.
                OnPropertyChanged(e.PropertyName);
                OnPropertyChanged(nameof(FloorShadeValidationState));
            }
            else if (e.PropertyName == nameof(FloorPlanViewCommonData.SelectedShadeParameters))
            {
                // Parameters that name a fixture select that fixture. Parameters without one carry
                // only a fabric, which becomes the selected fabric. Null parameters are ignored.
                if (FloorPlanViewCommonData.GetInstance().SelectedShadeParameters != null)
                {
                    if (FloorPlanViewCommonData.GetInstance().SelectedShadeParameters.ShadeFixture != null)
                    {
                        SelectedShadeFixture = FloorPlanViewCommonData.GetInstance().SelectedShadeParameters.ShadeFixture;
                    }
                    else
                    {
                        SelectedFabricType = FloorPlanViewCommonData.GetInstance().SelectedShadeParameters.Fabric;
                    }
                }
            }
            else if (e.PropertyName == nameof(FloorPlanViewCommonData.IsShadeDrawModeSelected))
            {
                // The shared flag maps onto IsInDrawingMode, so that name is raised instead of the
                // shared one.
                RaisePropertyChangedEventAsync(nameof(IsInDrawingMode), DispatcherPriority.Render);
            }
            else
            {
                // Any other shared property is forwarded under its own name, at Render priority.
                RaisePropertyChangedEventAsync(e.PropertyName, DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Event handler for observing changes in the ShadePanelListItemViewModel fields.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Data for <see cref="PropertyChangedEventArgs"/>.</param>
        private void ShadeFixtureViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only validation state changes are acted on; they cause FloorShadeValidationState to
            // be announced again.
            if (e.PropertyName == nameof(ShadePanelListItemViewModel.ShadeValidationState))
            {
                OnPropertyChanged(nameof(FloorShadeValidationState));
            }
        }

        /// <summary>
        /// Listens to the SelectedShadeFixture property changes.
        /// </summary>
        /// <param name="e"> PropertyChangeEventArgs instance containing the event data.</param>
        private void SelectedShadeFixture_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Both commands' CanExecute depend on the per-floor leg count, so they are refreshed
            // when it changes. The refresh is queued on the dispatcher at Background priority.
            if (e.Value.PropertyName == nameof(ShadeFixture.ShadeSwitchLegCountOnFloors))
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    RaiseCanExecuteChanged<object>(SelectAllCommand);
                    RaiseCanExecuteChanged<object>(DeleteFromFloorPlanCommand);
                }), DispatcherPriority.Background);
            }
        }

        private bool CanSelectAll(object parameter)
        {
            bool canSelectAll = false;
            // No floor disables the command. With a floor and no fixture, it is enabled. With a
            // fixture, it needs at least one leg on that floor, so a count of 0 for the floor's Id
            // disables it.
            if (SelectedFloor != null)
            {
                canSelectAll = true;
                if (SelectedShadeFixture != null)
                {
                    canSelectAll = SelectedShadeFixture.ShadeSwitchLegCountOnFloors[SelectedFloor.Id] != 0;
                }
            }

            return canSelectAll;
        }

        /// <summary>
        /// SelectAll command execute handler
        /// </summary>
        /// <param name="parameter">command parameter</param>
        private void SelectAll(object parameter)
        {
            var selectedShapes = new List<GraphicalObjectBase>();

            if (SelectedShadeFixture != null)
            {
                // With a fixture selected, only its legs on the selected floor are collected;
                // otherwise the legs of every fixture that is not user-defined are collected.
                selectedShapes.AddRange(SelectedFloor.GetGraphicalDomainObjects().OfType<GraphicalShadeSwitchLeg>().Where(swlg => swlg.AssociatedShadeFixture.Equals(SelectedShadeFixture)));
            }
            else
            {
                selectedShapes.AddRange(SelectedFloor.GetGraphicalDomainObjects().OfType<GraphicalShadeSwitchLeg>().Where(swlg => !swlg.AssociatedShadeFixture.IsUserDefined));
            }

            // AddRange has already run the filters, so resetting the handler type, which can clear
            // SelectedShadeFixture through the shared-data handler, no longer affects which shapes
            // are chosen.
            FloorPlanViewCommonData.GetInstance().SelectedHandlerType = HandlerType.Pointer;
            // The floor's existing selection is cleared before the collected shapes are selected
            // on the canvas.
            FloorPlanRenderer.Instance.ClearSelection(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            FloorPlanRenderer.Instance.SelectShapes(FloorPlanCanvas, selectedShapes);
        }

        /// <summary>
        /// Determines whether the DelegateCommand's method is executed or not.
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>returns true if the selected shade fixture has shades on the selected floor.</returns>
        private bool CanDeleteFromFloorPlan(object parameter)
        {
            bool canDeleteFromFloorPlan = false;

            if (SelectedFloor != null)
            {
                // Enabled only when a floor and a fixture are both selected and the fixture has at
                // least one leg on that floor.
                if ((SelectedShadeFixture != null) && (SelectedShadeFixture.ShadeSwitchLegCountOnFloors[SelectedFloor.Id] != 0))
                {
                    canDeleteFromFloorPlan = true;
                }
            }

            return canDeleteFromFloorPlan;
        }

        /// <summary>
        /// DeleteFromFloorPlan command execute handler
        /// </summary>
        /// <param name="parameter">command parameter</param>
        private void DeleteFromFloorPlan(object parameter)
        {
            if (this.SelectedShadeFixture != null)
            {
                // Any dialog result other than Delete, including closing the window, returns
                // without deleting.
                if (this.MessageDialogService.ShowDeleteCancel(FloorPlanShadePanelViewModel.languageManager.GetString(
                    I18NStringKey.DeleteFromFloorPlan_Message,
                    this.SelectedShadeFixture.Name,
                    this.SelectedFloor.Name),
                    CustomDialogProminentButton.Third) != Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogResults.Delete)
                {
                    // User clicked on Cancel button or Close Window button.
                    return;
                }

                DeleteShadeFixtureFromFloorPlan(SelectedShadeFixture, SelectedFloor);
                // The deletion can drop the fixture's leg count on this floor to zero, so the
                // command is refreshed.
                RaiseCanExecuteChanged<object>(DeleteFromFloorPlanCommand);
            }
        }

        private void DeleteShadeFixtureFromFloorPlan(ShadeFixture shadeFixture, GraphicalSheet selectedFloor)
        {
            // The query is lazy and runs only when ForEach enumerates it inside the try. It picks
            // the parent legs of the fixture's assignments whose default parent floor is the given
            // floor.
            var delete = from fa in shadeFixture.GetAllFixtureAssignments()
                         let swlg = fa.BelridorParent as ShadeSwitchLeg
                         where swlg.DefaultParentFloor == selectedFloor
                         select swlg;
            try
            {
                // Delete all the Shade switches from the selected floor as they are under the shade fixture.
                delete.ForEach(objectToDelete => objectToDelete.Delete());
            }
            catch (PreValidationException exception)
            {
                // A PreValidationException stops the loop, and its message is shown as an error.
                MessageDialogService.ShowError(exception.Message, false);
            }
        }

        /// <summary>
        /// DeleteFromProject command execute handler
        /// </summary>
        /// <param name="parameter">command parameter</param>
        private void DeleteFromProject(object parameter)
        {
            if (SelectedShadeFixture != null)
            {
                // The confirmation names only the fixture; any result other than Delete returns
                // without change.
                if (this.MessageDialogService.ShowDeleteAllCancel(
                        FloorPlanShadePanelViewModel.languageManager.GetString(
                            I18NStringKey.ShadeFixture_DeleteFromProjectCommand_Message,
                            this.SelectedShadeFixture.Name),
                            CustomDialogProminentButton.Third) != Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogResults.Delete)
                {
                    // User clicked on Cancel button or Close (x) window button.
                    return;
                }

                try
                {
                    // Delete all the child shades and switch legs from the floor plan.
                    SelectedShadeFixture.DeleteFixtureAndAssociatedLoadsFromProject();
                    // After the removal, in drawing mode, a still-selected fixture that is not
                    // drawable is replaced by the first drawable shade fixture, or by null when
                    // none exists.
                    if (IsInDrawingMode && SelectedShadeFixture != null && SelectedShadeFixture.IsShadeDrawable == false)
                    {
                        SelectedShadeFixture = Project.ObservableFixtures.OfType<ShadeFixture>().FirstOrDefault(sf => sf.IsShadeDrawable);
                    }
                }
                catch (PreValidationException exception)
                {
                    // A PreValidationException is reported with its message instead of
                    // propagating.
                    MessageDialogService.ShowError(exception.Message, false);
                }
            }
        }

        /// <summary>
        /// ShowHideCount command execute handler
        /// </summary>
        /// <param name="parameter">command parameter</param>
        private void ShowHideCount(object parameter)
        {
            // Flips the flag; the ShowCount setter raises the change.
            ShowCount = !ShowCount;
        }

        /// <summary>
        /// GetShadeShapeTemplate method
        /// </summary>
        /// <returns>Shape Template</returns>
        public ProjectDomainObjectBase GetShadeShapeTemplate()
        {
            // A template is returned only when every selected canvas item is a shade fixture
            // graphic and all of them name the same first associated template; otherwise the
            // result is null.
            ProjectDomainObjectBase projectDomainObjectBase = null;

            ProjectDomainObjectBase foundShadeFixtureTemplate = null;

            // For all the selected shades check which shade templates are being referenced.
            // If all the shades are referencing only 1 Shade Template. Use this Template for the
            // Filter Preview and Print.
            bool totalSingleReferenceOnShadeTemplates = true;

            // Without a canvas, or with an empty selection, the result is null because no template
            // is ever found.
            if (FloorPlanCanvas != null)
            {
                foreach (GraphicalObjectBase selectedItem in FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas))
                {
                    if (selectedItem != null)
                    {
                        // Any selected item that is not a shade fixture ends the scan, and the
                        // result is null.
                        if (selectedItem.GraphicalItemType != GraphicalItemType.ShadeFixture)
                        {
                            totalSingleReferenceOnShadeTemplates = false;
                            break;
                        }
                    }

                    // A null item passes the type check above but fails this pattern, so it also
                    // ends the scan with null, as does an item without templates.
                    if (selectedItem is IGraphicalDomainObject graphicalDomainObject &&
                        graphicalDomainObject.GetAssociatedTemplate() != null)
                    {
                        if (foundShadeFixtureTemplate == null)
                        {
                            // The first item sets the reference template; an empty template
                            // sequence ends the scan.
                            foundShadeFixtureTemplate =
                                graphicalDomainObject.GetAssociatedTemplate()
                                                     .FirstOrDefault();

                            if (foundShadeFixtureTemplate == null)
                            {
                                totalSingleReferenceOnShadeTemplates = false;
                                break;
                            }
                        }
                        else
                        {
                            // Later items are compared with != against that template. For example,
                            // two shades both on template T give T, while T and U give null.
                            if (foundShadeFixtureTemplate != graphicalDomainObject.GetAssociatedTemplate().FirstOrDefault())
                            {
                                totalSingleReferenceOnShadeTemplates = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        totalSingleReferenceOnShadeTemplates = false;
                        break;
                    }
                }

                if (totalSingleReferenceOnShadeTemplates)
                {
                    projectDomainObjectBase = foundShadeFixtureTemplate;
                }
            }

            return projectDomainObjectBase;
        }

        /// <summary>
        /// Shows Fixture Validation Popover
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        private void ShowShadeFixtureValidationMessagePopOver(object parameter)
        {
            // Runs only while the current handler type is a shade handler, and only when the
            // parameter is an object array.
            if (FloorPlanViewCommonData.GetInstance().SelectedHandlerType.IsShadeHandler())
            {
                if (parameter is object[] parameters)
                {
                    DialogHandle dialogHandle = this.PrepareDialog("ShadeFixtureValidationPopupView");
                    // The registration is published before the popup is initialized and shown.
                    // CloseShadeFixtureValidationMessagePopOver publishes the same registration
                    // with false.
                    UICommunicationEventArgs registerPorductValidationPopupArgs = new UICommunicationEventArgs(
                        QuantumResiUIContext.Shades,
                        (UICommunicationType)QuantumResiUICommunicationType.RegisterShadePaletteValidationPopup,
                        true);

                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(registerPorductValidationPopupArgs);
                    // Element 0 is the popup position and element 2 is the payload passed to the
                    // warning popup; element 1 is not read here.
                    Point windowLocation = (Point)parameters[0];

                    registerPorductValidationPopupArgs = new UICommunicationEventArgs(
                        QuantumResiUIContext.Shades,
                        (UICommunicationType)QuantumResiUICommunicationType.InitializeWarningPopUp,
                        parameters[2]);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(registerPorductValidationPopupArgs);

                    this.ShowPopup(
                        dialogHandle,
                        windowLocation);
                }
            }
        }

        /// <summary>
        /// Closes Fixture Validation Popover
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        private void CloseShadeFixtureValidationMessagePopOver(object parameter)
        {
            // Closes the popup by its view name, then withdraws the registration that was
            // published when it was shown.
            this.ClosePopupView("ShadeFixtureValidationPopupView");

            UICommunicationEventArgs registerPorductValidationPopupArgs = new UICommunicationEventArgs(
                QuantumResiUIContext.Shades,
                (UICommunicationType)QuantumResiUICommunicationType.RegisterShadePaletteValidationPopup,
                false);

            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(registerPorductValidationPopupArgs);
        }

        private void ShowShadeOnCanvas(object parameter)
        {
            // Parameters of any other type are ignored.
            if (parameter is ShadeSwitchLeg shadeSwitchLeg)
            {
                // Only the leg's default assigned graphical object is sent, wrapped in a one-item
                // list, to the floor plan context.
                var dependentGraphicalObjects = new List<GraphicalObjectBase>() { shadeSwitchLeg.DefaultAssignedGraphicalObject };
                UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(
                    QuantumResiUIContext.FloorPlan,
                    (UICommunicationType)QuantumResiUICommunicationType.ShadeSelectedFromTemplatePalette,
                    dependentGraphicalObjects);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
        }

        #endregion

    }
}
