/*
 * Presents the project's floors as a list of item view models and routes every floor action
 * through that list: selecting, adding from a blank canvas, importing, deleting, duplicating,
 * reordering by drag and drop, choosing a background and exporting. The item collection is built
 * on first read from the project's graphical sheet collection, and collection-change listeners
 * then keep it in step with that collection. Every selection change goes through one internal
 * setter, which publishes a selection-changed UI event for other views. Shared state lives in the
 * FloorPlanViewCommonData singleton: its handler type, selected review request and image-loading
 * flag drive the RFI properties and whether the export commands are enabled. Initialize attaches
 * the project, collection and layer listeners, and OnDispose removes each of them along with the
 * root-area and common-data subscriptions.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Collections;
using System.Text;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Collections.ObjectModel;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Export;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// The viewModel for FloorPlanLeftView
    /// <remarks>
    /// Abbreviation "fp" stands for FloorPlan. Will be used for all serial bindings defined in view and viewModel.
    /// </remarks>
    /// </summary>
    [BelridorLogging]
    public class FloorPlanLeftViewModel : ViewModelBase
    {
        #region Fields

        //variables
        /// <summary>
        /// Defines the project
        /// </summary>
        Project project;

        /// <summary>
        /// Field to store floorName for duplicate and checking existing floor
        /// </summary>
        private DomainObjectNameValidator floorNameDO;

        /// <summary>
        /// Variable to hold non leaf areas without canvas
        /// </summary>
        private IEnumerable nonLeafAreasWithoutCanvas;

        /// <summary>
        /// Variable holds area of the selected floor
        /// </summary>
        private Area associatedArea;

        /// <summary>
        /// Variable for default name
        /// </summary>
        private string defaultName = string.Empty;

        /// <summary>
        /// Variable to hold FloorPlanSelectionMode
        /// </summary>
        private bool isFloorPlanSelectionMode;

        /// <summary>
        /// Variable to hold isNewCanvasAreaSelected
        /// </summary>
        private bool isNewCanvasAreaSelected;

        /// <summary>
        /// Variable to hold LayerInfo
        /// </summary>
        private LayerInfo layerInfo;

        /// <summary>
        /// Variable to hold IsRFILayerVisible
        /// </summary>
        private bool isRFILayerVisible;

        /// <summary>
        /// Backing field for IsRFIHandlerSelected; it is written only from the common data
        /// handler-type notification and is true while the RFI handler is active.
        /// </summary>
        private bool isRFIHandlerSelected;

        /// <summary>
        /// Variable to hold FloorPlanViewCommonData
        /// </summary>
        private FloorPlanViewCommonData floorPlanViewCommonData;

        /// <summary>
        /// Holds the FloorPlanLeftViewItem that is currently selected
        /// </summary>
        private FloorPlanLeftViewItem selectedGraphicalFloorPlanItem;

        /// <summary>
        /// Holds the collection of FloorPlanLeftViewItems currently present
        /// </summary>
        private ObservableCollection<FloorPlanLeftViewItem> graphicalFloorPlanItems;

        /// <summary>
        /// Holds whether RFI assignment confirmation need to be enabled
        /// </summary>
        private bool isRFIAssignmentConfirmationRequired;

        /// <summary>
        /// isImportFloorPlanOnBoardingPopUpOpened to hold value for import floorplan OnBoarding popup.
        /// </summary>
        private bool isImportFloorPlanOnBoardingPopUpOpened;

        /// <summary>
        /// Holds whether the view transition is in progress
        /// </summary>
        private bool isTransitionInProgress;

        #endregion

        #region Properties

        /// <summary>
        /// Property to get whether product is not Quantum stand alone
        /// </summary>
        public bool IsNotStandAloneQS => !GulliverConfiguration.Instance.ProductType.IsStandAloneProduct();

        /// <summary>
        /// Asks the configured product type whether it supports advanced canvas features.
        /// DuplicateFloorPlan repeats the same check to decide whether a copy is pasted under the
        /// floor's parent area or under the root area.
        /// </summary>
        public bool DoesSupportCanvasAdvanceFeatures => GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures();

        /// <summary>
        /// FloorSearchProvider
        /// </summary>
        public FloorSearchProvider FloorSearchProvider
        {
            get
            {
                return floorSearchProvider;
            }
            set
            {
                floorSearchProvider = value;
                // A new provider is assigned each time InitializeFloorPlanItems builds the item
                // collection, so bindings get a provider over the current items.
                OnPropertyChanged(nameof(FloorSearchProvider));
            }
        }

        /// <summary>
        /// Count of Non Leaf area with out canvas
        /// </summary>
        public int NonLeafAreaWithoutFloorPlanCount => Project.GetNonLeafAreasWithoutSheet().Count();

        /// <summary>
        /// Gets a value indicating if floor plan name search popup is open
        /// </summary>
        public bool IsFloorNameSearchPopupOpen
        {
            get
            {
                // True when the selected item, or any item in the list, has its floor-name search
                // popup open. The selected item is always taken from that list, so the first check
                // only short-circuits. CommitAndExitFloorEditingSession reads this value before
                // closing the popups to decide whether to leave editing mode.
                return SelectedGraphicalFloorPlanItem?.IsFloorNameSearchPopupOpen == true ||
                    GraphicalFloorPlanItems.Any(item => item.IsFloorNameSearchPopupOpen == true);
            }
        }

        /// <summary>
        /// Gets or sets the value to show or hide the on boarding popup for floorplan
        /// </summary>
        public bool IsImportFloorPlanOnBoardingPopUpOpened
        {
            get { return isImportFloorPlanOnBoardingPopUpOpened; }
            set
            {
                // Notifies on every set, even if the value is unchanged; ShowOnBoardingPopup,
                // OnViewTransitionStarted and CloseOnBoardingPopView all write it.
                isImportFloorPlanOnBoardingPopUpOpened = value;
                OnPropertyChanged(nameof(IsImportFloorPlanOnBoardingPopUpOpened));
            }
        }

        /// <summary>
        /// Gets or sets the floor name validator
        /// </summary>
        public DomainObjectNameValidator FloorNameDO
        {
            get
            {
                return floorNameDO;
            }
            set
            {
                floorNameDO = value;
                OnPropertyChanged(nameof(FloorNameDO));
            }
        }

        /// <summary>
        /// To bind Project Name
        /// </summary>
        public string ProjectName
        {
            get
            {
                // Reads straight from the project, so a rename made elsewhere reaches the view
                // only because Project_PropertyChanged raises ProjectName when Name changes.
                return Project.Name;
            }
            set
            {
                Project.Name = value;
                OnPropertyChanged(nameof(ProjectName));
            }
        }
        /// <summary>
        /// gets a collection of Floor Plans
        /// </summary>
        public BelridorObservableReadOnlyCollection<GraphicalSheet> GraphicalFloorPlans
        {
            // This is the project's own observable sheet collection; InitializeFloorPlanItems and
            // UpdateGraphicalFloorPlanItems mirror it into GraphicalFloorPlanItems in the same
            // order.
            get { return Project.ObservableGraphicalFloorPlans; }
        }

        /// <summary>
        /// Gets the selected floor plan.
        /// </summary>
        /// <value>The selected floor plan.</value>
        public GraphicalSheet SelectedGraphicalFloorPlan
        {
            get
            {
                // Derived from the selected item, so it reads null when no item is selected.
                return selectedGraphicalFloorPlanItem?.GraphicalSheet;
            }
            set
            {
                // Every selection path ends in the internal setter, which does nothing more for an
                // unchanged floor and otherwise publishes the selection-changed event.
                SetSelectedGraphicalFloorPlanInternal(value);
            }
        }

        /// <summary>
        /// Collection of floor plans without the root area that may be navigated.
        /// Used for the canvas navigators.
        /// </summary>
        public ObservableCollection<FloorPlanLeftViewItem> GraphicalFloorPlanItems
        {
            get
            {
                // The collection is built on the first read, and again on any read after OnDispose
                // has cleared it. The root-area handler is removed before it is added, so repeated
                // builds never leave two subscriptions.
                if (graphicalFloorPlanItems == null)
                {
                    InitializeFloorPlanItems();
                    RootArea.PropertyChanged -= RootArea_PropertyChanged;
                    RootArea.PropertyChanged += RootArea_PropertyChanged;
                }
                return graphicalFloorPlanItems;
            }
        }

        /// <summary>
        /// Gets or sets the item that is selected.
        /// </summary>
        public FloorPlanLeftViewItem SelectedGraphicalFloorPlanItem
        {
            get => selectedGraphicalFloorPlanItem;
            // A null item clears the selection. Otherwise only the item's sheet is passed on, and
            // the internal setter finds the item again in the collection by comparing sheets.
            set { SetSelectedGraphicalFloorPlanInternal(value == null ? null : value.GraphicalSheet); }
        }

        /// <summary>
        /// Gets the project.
        /// </summary>
        /// <value>The project.</value>
        private Project Project
        {
            get
            {
                // Fetched once and cached; OnDispose clears the cache, so a later read fetches the
                // project again.
                if (project == null)
                {
                    project = Project.Fetch();
                }
                return project;
            }
        }

        /// <summary>
        /// If true, OpenRFIsEditor button visible else hide
        /// </summary>
        public bool IsRFILayerVisible
        {
            get { return isRFILayerVisible; }
            set
            {
                isRFILayerVisible = value;
                OnPropertyChanged(nameof(IsRFILayerVisible));
            }
        }

        public bool IsRFIHandlerSelected
        {
            get
            {
                return isRFIHandlerSelected;
            }
            set
            {
                // Notifies only when the value really changes, unlike most setters in this class.
                if (IsRFIHandlerSelected != value)
                {
                    isRFIHandlerSelected = value;
                    OnPropertyChanged(nameof(IsRFIHandlerSelected));
                }
            }
        }

        /// <summary>
        /// Property change handler of the project
        /// </summary>
        /// <param name="e">Value class object that contains event arguments</param>
        private void Project_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Only Name matters, because ProjectName is the only property here that mirrors the
            // project.
            if (e.Value.PropertyName == "Name")
            {
                RaisePropertyChangedEvent(nameof(ProjectName));
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// constructor for viewmodel
        /// </summary>
        public FloorPlanLeftViewModel()
        {
            // The common-data subscription is made in the constructor rather than in Initialize,
            // and OnDispose is where it is removed.
            floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
            floorPlanViewCommonData.PropertyChanged += FloorPlanViewCommonData_PropertyChanged;
        }

        #endregion

        #region commands
        /// <summary>
        /// Command to import a new floor plan
        /// </summary>
        public ICommand ImportFloorPlanCommand { get; private set; }

        /// <summary>
        /// Command to add a blank canvas
        /// </summary>
        public ICommand AddNewCanvasCommand { get; private set; }

        /// <summary>
        /// Command to invoke delete for the floor
        /// </summary>
        public ICommand DeleteFloorCommand { get; private set; }

        /// <summary>
        /// Command to invoke change floor plan
        /// </summary>
        public ICommand ChangeFloorPlanCommand { get; private set; }

        /// <summary>
        /// Command to export to pdf
        /// </summary>
        public ICommand ExportToPDFCommand { get; private set; }

        /// <summary>
        /// Command to invoke duplicate floor plan
        /// </summary>
        public ICommand DuplicateFloorPlanCommand { get; private set; }


        /// <summary>
        /// Command to duplicate with associated area shapes.
        /// </summary>
        public ICommand DuplicateFloorUsingAddShapeCommand { get; private set; }

        /// <summary>
        /// Command to invoke Licenses and Services
        /// </summary>
        public ICommand AddLicensesAndServicesCommand { get; private set; }

        /// <summary>
        /// Command to invoke mouse move event
        /// </summary>
        public ICommand HandleMouseMoveCommand { get; private set; }

        /// <summary>
        /// Command to invoke commit action after add or update
        /// </summary>
        public ICommand NewFloorPlanCommitCommand { get; private set; }

        /// <summary>
        /// Command to invoke escape key action
        /// </summary>
        public ICommand EscapeKeyPressCommand { get; private set; }

        /// <summary>
        /// Command to invoke enter key action
        /// </summary>
        public ICommand EnterKeyPressCommand { get; private set; }

        public ICommand ShowHideFloorCommand { get; private set; }

        public ICommand CommitAndExitFloorEditingSessionCommand { get; private set; }

        /// <summary>
        /// Command to invoke export project to dxf
        /// </summary>
        public ICommand ExportProjectToDXFCommand { get; private set; }

        /// <summary>
        /// Command to export single canvas to dxf 
        /// </summary>
        public ICommand ExportSingleCanvasToDXFCommand { get; private set; }

        /// <summary>
        /// Command to invoke update floor background with selected background
        /// </summary>
        public ICommand UpdateFloorBackgroundCommand { get; private set; }

        /// <summary>
        /// Command to update floor background options
        /// </summary>
        public ICommand UpdateFloorBackgroundOptionsCommand { get; private set; }

        /// <summary>
        /// Command to show AddViewRFIPopup
        /// </summary>
        public ICommand ShowAddViewRFIPopupCommand { get; private set; }

        /// <summary>
        /// Command to show the view of all RFIs
        /// </summary>
        public ICommand ViewAllRFICommand { get; private set; }

        /// <summary>
        /// Command to edit the Project Name from ProjectInformation View
        /// </summary>
        public ICommand EditProjectNameCommand { get; private set; }

        /// <summary>
        /// Command to open the BasedOnDocumentView
        /// </summary>
        public ICommand ViewBasedOnDocumentCommand { get; private set; }

        /// <summary>
        /// Command to assign RFI on the project
        /// </summary>
        public ICommand AssignRFIOnProjectCommand { get; private set; }

        /// <summary>
        /// Command to confirm RFI assignment
        /// </summary>
        public ICommand ConfirmRFIAssignmentCommand { get; private set; }

        /// <summary>
        /// Command to cancel RFI assignment
        /// </summary>
        public ICommand CancelRFIAssignmentCommand { get; private set; }

        public ICommand CloseOnBoardingPopViewCommand { get; private set; }

        /// <summary>
        /// Command to enable Editing Mode of FP and close all the opened popups
        /// </summary>
        public ICommand ToggleEditSessionCommand { get; private set; }

        #endregion commands

        #region ViewModel Overrides
        /// <summary>
        /// overriden initialize method
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Restores the floor that ViewStateManager recorded as selected. If none is recorded,
            // the first floor is selected later, when the item collection is first built.
            if (ViewStateManager.Instance.SelectedGraphicalFloorPlan != null)
            {
                SelectedGraphicalFloorPlan = ViewStateManager.Instance.SelectedGraphicalFloorPlan;
            }
            ShowOnBoardingPopup();            
            // The Document/Publication layer state decides whether the RFI editor button shows.
            // The backing field is written directly, so no change notification is raised during
            // initialization.
            isRFILayerVisible = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.Document, LayerType.Publication).LayerState == LayerState.On;
            layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.Document, LayerType.Publication);
            // Each listener attached here is removed in OnDispose with the same handler.
            AddPropertyChangeListener(Project, Project_PropertyChanged);
            AddCollectionChangeListener(Project.ObservableGraphicalFloorPlans, ObservableGraphicalFloorPlans_CollectionChanged);
            AddPropertyChangeListener(layerInfo, LayerInfo_PropertyChanged);
        }
        /// <summary>
        /// Function to update On Boarding popup
        /// </summary>
        private void ShowOnBoardingPopup()
        {
            // The hint is considered only when no view transition is running and the current
            // user's channel types pass IsOnlyViveChannel. It opens when the stored status for the
            // ImportFloorPlan location says it has not yet been shown; First throws if the status
            // list has no such entry.
            if(!isTransitionInProgress && UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyViveChannel())
            {
                IsImportFloorPlanOnBoardingPopUpOpened = !FloorPlanViewCommonData.Instance.OnBoardingPopUpStatus.First(popUp => popUp.Key == (int)OnBoardingMessageLocation.ImportFloorPlan).IsShownOnCanvasView;
                if (IsImportFloorPlanOnBoardingPopUpOpened)
                {
                    // Records the import location in shared common data as the hint currently on
                    // screen.
                    FloorPlanViewCommonData.Instance.OnBoardingPopUp = OnBoardingMessageLocation.ImportFloorPlan;
                }
            }
        }


        /// <summary>
        /// Event handed for Layer Info PropertyChanged event
        /// </summary>
        /// <param name="e">Value class object that contains event arguments</param>
        private void LayerInfo_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Only a change of LayerState affects whether the RFI button is visible.
            if (e.Value.PropertyName == "LayerState")
            {
                IsRFILayerVisible = layerInfo.LayerState == LayerState.On;
            }
        }


        /// <summary>
        /// Handles the Disposing of the viewmodel
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            // Pairs with the subscription made in the GraphicalFloorPlanItems getter.
            RootArea.PropertyChanged -= RootArea_PropertyChanged;

            RemoveCollectionChangeListener(GraphicalFloorPlans, UpdateGraphicalFloorPlanItems);
            // Each item is disposed and the field is cleared, so the next read of
            // GraphicalFloorPlanItems builds fresh items.
            GraphicalFloorPlanItems.ForEach(item => item.Dispose());
            graphicalFloorPlanItems = null;
            RemoveCollectionChangeListener(Project.ObservableGraphicalFloorPlans, ObservableGraphicalFloorPlans_CollectionChanged);
            RemovePropertyChangeListener(Project, Project_PropertyChanged);
            RemovePropertyChangeListener(layerInfo, LayerInfo_PropertyChanged);
            floorPlanViewCommonData.PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
            // Clearing the cache makes the Project property fetch the project again if it is read
            // after disposal.
            project = null;
        }

        /// <summary>
        /// This function will setup the event to subscribe.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Floor-to-floor drag-and-drop events become reorders in OnMoveFloor.
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(OnMoveFloor, DragDropCommunicationType.FloorToFloorDragDrop);
            // Selection-changed and blank-canvas events are handled only when published in the
            // application UI context; the view-transition events are taken from any context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedFloorPlanChanged, QuantumResiUICommunicationType.SelectedFloorPlanChanged,
                args => (args.UIContext == UIContext.Application));
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAddNewCanvas, QuantumResiUICommunicationType.AddBlankCanvasCreated,
                args => (args.UIContext == UIContext.Application));
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnViewTransitionComplete, QuantumResiUICommunicationType.ViewTransitionComplete);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnViewTransitionStarted, QuantumResiUICommunicationType.ViewTransitionStarted);
        }


        /// <summary>
        /// Event handler to handle starting of view transition
        /// </summary>
        /// <param name="obj"></param>
        private void OnViewTransitionStarted(UICommunicationEventArgs obj)
        {
            // While a transition runs, the onboarding hint is closed and ShowOnBoardingPopup will
            // not reopen it; OnViewTransitionComplete clears the flag and evaluates the hint
            // again.
            isTransitionInProgress = true;
            IsImportFloorPlanOnBoardingPopUpOpened = false;
        }

        /// <summary>
        /// Event handler to handle completion of view transition
        /// </summary>
        /// <param name="obj"></param>
        private void OnViewTransitionComplete(UICommunicationEventArgs obj)
        {
            isTransitionInProgress = false;
            ShowOnBoardingPopup();
        }

        /// <summary>
        /// This function will set up the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Most commands take an object parameter, but CommitAndExitFloorEditingSessionCommand
            // takes a bool. The can-execute checks on delete, duplicate, show/hide and the DXF
            // exports are re-evaluated through explicit RaiseCanExecuteChanged calls wherever
            // their inputs change.
            ImportFloorPlanCommand = new DelegateCommand<object>(OnImportFloorPlan);
            AddNewCanvasCommand = new DelegateCommand<object>(OnAddNewCanvas);
            DeleteFloorCommand = new DelegateCommand<object>(Delete, CanExecuteDelete);
            ChangeFloorPlanCommand = new DelegateCommand<object>(OnChangeFloorPlan);
            ExportToPDFCommand = new DelegateCommand<object>(OnExportToPDF);
            DuplicateFloorPlanCommand = new DelegateCommand<object>(DuplicateFloorPlan, CanExecuteDuplicateFloorPlan);
            DuplicateFloorUsingAddShapeCommand = new DelegateCommand<object>(DuplicateFloorWithAssociatedAreaShapes, CanExecuteDuplicateFloorPlan);
            AddLicensesAndServicesCommand = new DelegateCommand<object>(OnAddLicensesAndServices);
            HandleMouseMoveCommand = new DelegateCommand<object>(HandleMouseMove, null, true);
            NewFloorPlanCommitCommand = new DelegateCommand<object>(NewFloorPlanCommit);
            EscapeKeyPressCommand = new DelegateCommand<object>(EscapeKeyPress);
            EnterKeyPressCommand = new DelegateCommand<object>(EnterKeyPress);
            ExportProjectToDXFCommand = new DelegateCommand<object>(OnProjectExportToDXF, CanExecuteOnProjectExportToDXF);
            ExportSingleCanvasToDXFCommand = new DelegateCommand<object>(OnExportSingleCanvasToXDF, CanExecuteOnExportSingleCanvasToXDF);
            UpdateFloorBackgroundCommand = new DelegateCommand<object>(UpdateFloorBackground);
            UpdateFloorBackgroundOptionsCommand = new DelegateCommand<object>(UpdateFloorBackgroundOptions);
            ShowAddViewRFIPopupCommand = new DelegateCommand<object>(ShowAddViewRFIPopup);
            // The review-request list opens as a modeless dialog, so the rest of the window stays
            // usable while it is shown.
            ViewAllRFICommand = new DelegateCommand<object>(obj =>
            {
                var rfiViewDialogHandle = PrepareDialog("RFIView");
                ShowViewAsModelessDialog(rfiViewDialogHandle, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringMap_RFIView_Title));
            });
            EditProjectNameCommand = new DelegateCommand<object>(obj =>
            {
                // Project information can be edited only when the product is not stand-alone;
                // otherwise the command does nothing.
                if (IsNotStandAloneQS)
                {
                    var projectInformationDialogHandle = PrepareDialog("ProjectInformationMainView");
                    ShowViewAsModalDialog(projectInformationDialogHandle, languageManager.GetString(I18NStringKey.StringMap_ProjectInformation_Title));
                }
            });
            ViewBasedOnDocumentCommand = new DelegateCommand<object>(obj =>
            {
                // The dialog is prepared first, and the selected floor is then sent in the
                // published UI event rather than passed as a dialog argument.
                PrepareDialog("BasedOnDocumentView");
                var eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ViewBasedOnDocument, SelectedGraphicalFloorPlan);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
            });
            AssignRFIOnProjectCommand = new DelegateCommand<object>(AssignRFIOnProject);
            ConfirmRFIAssignmentCommand = new DelegateCommand<object>(ConfirmRFIAssignment);
            CancelRFIAssignmentCommand = new DelegateCommand<object>(CancelRFIAssignment);
            CloseOnBoardingPopViewCommand = new DelegateCommand<object>(CloseOnBoardingPopView);
            ToggleEditSessionCommand = new DelegateCommand<object>(ToggleEditSession);
            // True forces the editing session to end after the commit; false ends it only when no
            // floor-name search popup was open.
            CommitAndExitFloorEditingSessionCommand = new DelegateCommand<bool>(CommitAndExitFloorEditingSession);
            // Enabled only outside editing mode; the IsInEditingMode setter refreshes this state.
            ShowHideFloorCommand = new DelegateCommand<object>(ShowHideFloor, CanExecuteShowHideFloor);
        }

        /// <summary>
        /// gets and sets the default name for a floor
        /// </summary>
        public string DefaultName
        {
            get { return defaultName; }
            set
            {
                // Notifies on every set. OnAddNewCanvas writes it, then seeds FloorNameDO with it,
                // and the AssociatedArea setter copies it back into the validator.
                defaultName = value;
                OnPropertyChanged(nameof(DefaultName));
            }
        }


        /// <summary>
        /// Gets and sets the associated area
        /// </summary>
        public Area AssociatedArea
        {
            get { return associatedArea; }
            set
            {
                // On a real change, the validator's floor name is reset to DefaultName, so
                // FloorNameDO must already exist before this property changes. OnAddNewCanvas
                // meets this by creating the validator before it sets the area.
                if (associatedArea != value)
                {
                    associatedArea = value;
                    FloorNameDO.FloorName = DefaultName;
                    OnPropertyChanged(nameof(AssociatedArea));
                }
            }
        }

        /// <summary>
        /// This property will return the nonLeafAreas With out canvas
        /// </summary>
        public IEnumerable NonLeafAreasWithoutCanvas
        {
            get
            {
                return nonLeafAreasWithoutCanvas;
            }
            set
            {
                nonLeafAreasWithoutCanvas = value;
                OnPropertyChanged(nameof(NonLeafAreasWithoutCanvas));
            }
        }
        /// <summary>
        /// Property to update new canvas area
        /// </summary>
        public bool IsNewCanvasAreaSelected
        {
            get
            {
                return isNewCanvasAreaSelected;
            }
            set
            {
                // Notifies even for an unchanged value; OnAddNewCanvas relies on this by setting
                // false and then true.
                isNewCanvasAreaSelected = value;
                OnPropertyChanged(nameof(IsNewCanvasAreaSelected));
            }
        }

        /// <summary>
        /// Property to update IsFloorPlanSelectionMode
        /// </summary>
        public bool IsFloorPlanSelectionMode
        {
            get
            {
                return isFloorPlanSelectionMode;
            }
            set
            {
                isFloorPlanSelectionMode = value;
                OnPropertyChanged(nameof(IsFloorPlanSelectionMode));
            }
        }

        /// <summary>
        /// Gets the available background types.
        /// </summary>
        /// <value>The available background types.</value>
        [Infrastructure.Utilities.ValidProductTypes(ProductTypes = [ProductType.Quantum, ProductType.QuantumStandAloneSCE])]
        public IEnumerable AvailableBackGroundTypes => SelectedGraphicalFloorPlan.GetAvailableBackgrounds().Select(bg => new
        {
            Background = bg,
            Command = UpdateFloorBackgroundCommand
        });


        /// <summary>
        /// Gets the selected background.
        /// </summary>
        /// <value>The selected background.</value>
        public BackgroundType SelectedBackground => SelectedGraphicalFloorPlan.SelectedBackground;

        /// <summary>
        /// Get the Root Area of the project.
        /// </summary>
        /// <value>The current Root Area</value>
        public Area RootArea => Project.GetRootArea();

        /// <summary>
        /// Gets whether RFI is assigned on the project
        /// </summary>
        public bool IsRFIAssignedOnProject
        {
            get
            {
                // True only when common data holds a selected review request and the root area's
                // associated RFIs contain it. The value is recomputed on each read, so the code
                // raises its change notification by hand whenever the selection or the root-area
                // assignments change.
                var viewCommonData = FloorPlanViewCommonData.GetInstance();
                return (viewCommonData.SelectedRFI != null && RootArea.GetAssociatedRFIs().Contains(viewCommonData.SelectedRFI));
            }
        }

        /// <summary>
        /// Gets or sets whether RFI assignment confirmation required
        /// </summary>
        public bool IsRFIAssignmentConfirmationRequired
        {
            get
            {
                return isRFIAssignmentConfirmationRequired;
            }
            set
            {
                if (isRFIAssignmentConfirmationRequired != value)
                {
                    isRFIAssignmentConfirmationRequired = value;
                    OnPropertyChanged(nameof(IsRFIAssignmentConfirmationRequired));
                    // Leaving the confirmation state also refreshes IsRFIAssignedOnProject, so the
                    // bound toggle matches the real assignment after a confirm or a cancel.
                    if (!isRFIAssignmentConfirmationRequired)
                    {
                        OnPropertyChanged(nameof(IsRFIAssignedOnProject));
                    }
                }
            }
        }

        /// <summary>
        /// Variable for controlling EditState in Map View
        /// </summary>
        private bool isInEditingMode;

        /// <summary>
        /// Controls editing state in map view
        /// </summary>
        /// <remarks>Instead of updating FP items, update the common View State in map view</remarks>
        public bool IsInEditingMode
        {
            get
            {
                return isInEditingMode;
            }
            set
            {
                // Every change refreshes ShowHideFloorCommand, whose can-execute check is false
                // while editing.
                isInEditingMode = value;
                OnPropertyChanged(nameof(IsInEditingMode));
                ((DelegateCommand<object>)ShowHideFloorCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// This property will determine whether floor should show in the MapView
        /// </summary>
        public bool ShowFloor
        {
            get
            {
                // Backed by ViewStateManager rather than by a field here, so every reader of that
                // manager sees the same value.
                return ViewStateManager.Instance.ShowFloor;
            }
            set
            {
                ViewStateManager.Instance.ShowFloor = value;
                OnPropertyChanged(nameof(ShowFloor));
            }
        }

        /// <summary>
        /// Gates the duplicate-with-area-shapes action behind its feature flag.
        /// </summary>
        public bool CanDuplicateFloorWithAssociatedAreaShapes => FeatureFlagType.DuplicateFloorWithAssociatedAreaShapes.IsFeatureFlagEnabled();
        #endregion ViewModel Overrides

        #region Functions

        private void CloseOnBoardingPopView(object obj)
        {
            try
            {
                // Marks the import hint as shown, serialises the whole status list with
                // Newtonsoft.Json and stores it as an application preference, so the hint stays
                // closed in later sessions. A JSON error is ignored, and the finally block closes
                // the popup in every case.
                FloorPlanViewCommonData.Instance.OnBoardingPopUpStatus.First(onBoardingPopUp => onBoardingPopUp.Key == (int)OnBoardingMessageLocation.ImportFloorPlan).IsShownOnCanvasView = true;
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(FloorPlanViewCommonData.Instance.OnBoardingPopUpStatus);
                Singleton<PreferenceManager>.Instance.SetPreferenceValue("ApplicationOnBoardingPopUps", "ShowApplicationOnBoardingPopUps", json);
            }
            catch (Newtonsoft.Json.JsonException) { }
            finally
            {
                IsImportFloorPlanOnBoardingPopUpOpened = false;
            }
        }

        /// <summary>
        /// Command to toggle the EditState of the floor plan
        /// </summary>
        /// <param name="obj"></param>
        private void ToggleEditSession(object obj)
        {
            // Flips editing mode; the setter then refreshes the show/hide command.
            IsInEditingMode = !IsInEditingMode;
        }

        /// <summary>
        /// Can execute delegate for command to selectively show or hide the floor in canvas navigator
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanExecuteShowHideFloor(object obj)
        {
            // Floors cannot be shown or hidden while the editing session is active.
            return (!IsInEditingMode);
        }

        /// <summary>
        /// Command to selectively show or hide the floor in canvas navigator
        /// </summary>
        /// <param name="obj"></param>
        private void ShowHideFloor(object obj)
        {
            // Hiding floors also ends any editing session; showing them leaves editing mode as it
            // was.
            ShowFloor = !ShowFloor;
            if (!ShowFloor && IsInEditingMode)
            {
                IsInEditingMode = false;
            }
        }

        /// <summary>
        /// Command to commit the contents of the canvas navigator name fields 
        /// and exit the editing session if these changes were triggered from the editing session.
        /// </summary>
        private void CommitAndExitFloorEditingSession(bool exitFloorEditingSession)
        {
            if (IsInEditingMode)
            {
                // Outside editing mode nothing happens. Inside it, the session also ends when no
                // search popup was open. For example, a call with false and no open popup commits
                // and leaves editing, while the same call with a popup open only closes the popup
                // and keeps editing.
                exitFloorEditingSession = exitFloorEditingSession || !IsFloorNameSearchPopupOpen;

                // Every item has its popup closed and its edits committed, not only the selected
                // item.
                GraphicalFloorPlanItems.ForEach(item =>
                {
                    item.IsFloorNameSearchPopupOpen = false;
                    item.CommitChanges();
                });

                // IsFloorNameSearchPopupOpen is computed, so its change must be raised by hand
                // after the items change.
                OnPropertyChanged(nameof(IsFloorNameSearchPopupOpen));
                if (exitFloorEditingSession)
                {
                    IsInEditingMode = false;
                }
            }
        }

        /// <summary>
        /// Called initially to initialize floor plan items
        /// </summary>
        private void InitializeFloorPlanItems()
        {
            // Creates one item per sheet in the project's order and initializes each item before
            // it joins the collection; later index-based moves rely on this matching order.
            graphicalFloorPlanItems = new ObservableCollection<FloorPlanLeftViewItem>(GraphicalFloorPlans.Select((floor) =>
            {
                var floorPlanItem = new FloorPlanLeftViewItem(floor);
                floorPlanItem.Initialize();
                return floorPlanItem;
            }));

            // Selects the first floor when nothing is selected. handleExceptionIfAny makes
            // non-validation failures get logged rather than thrown out of the property getter
            // that triggered the build.
            if (SelectedGraphicalFloorPlan == null && graphicalFloorPlanItems.Count > 0)
            {
                SetSelectedGraphicalFloorPlanInternal(graphicalFloorPlanItems[0].GraphicalSheet, handleExceptionIfAny: true);
            }

            // From here on, UpdateGraphicalFloorPlanItems keeps the item list in step with the
            // project collection.
            AddCollectionChangeListener(GraphicalFloorPlans, UpdateGraphicalFloorPlanItems);
            FloorSearchProvider = new FloorSearchProvider(graphicalFloorPlanItems);
        }

        /// <summary>
        /// Called in response to a change in the collection of floor plans from the project.
        /// Will update the collection of floors that may be navigated.
        /// </summary>
        /// <param name="e"></param>
        private void UpdateGraphicalFloorPlanItems(CollectionChangeEventArgs e)
        {
            // Mirrors only Add, Remove and Move. Any other action, such as Reset or Replace,
            // leaves the item list unchanged.
            if (e.Value.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GraphicalSheet newFloorPlan in e.Value.NewItems.OfType<GraphicalSheet>())
                {
                    var newItem = new FloorPlanLeftViewItem(newFloorPlan);
                    newItem.Initialize();
                    GraphicalFloorPlanItems.Add(newItem);
                }
            }

            if (e.Value.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (GraphicalSheet floorPlan in e.Value.OldItems.OfType<GraphicalSheet>())
                {
                    // Removed items are matched by sheet and disposed after removal; First throws
                    // if a removed sheet has no item.
                    var itemToRemove = GraphicalFloorPlanItems.First(viewModel => viewModel.GraphicalSheet == floorPlan);
                    GraphicalFloorPlanItems.Remove(itemToRemove);
                    itemToRemove.Dispose();
                }
            }

            if (e.Value.Action == NotifyCollectionChangedAction.Move)
            {
                // Uses the project collection's indexes directly, which is valid only while both
                // lists keep the same order. For example, a sheet moved from index 3 to index 1
                // moves the item at index 3 to index 1.
                GraphicalFloorPlanItems.Move(e.Value.OldStartingIndex, e.Value.NewStartingIndex);
            }
        }

        /// <summary>
        /// Called in response to a change in the project's graphical floor plan collection.
        /// Updates the command execution status of the command for exporting the project.
        /// </summary>
        /// <param name="e"></param>
        private void ObservableGraphicalFloorPlans_CollectionChanged(CollectionChangeEventArgs e)
        {
            // Deferred at Background priority so that the count and the project DXF command state
            // are read again after the collection change has been processed.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    OnPropertyChanged(nameof(NonLeafAreaWithoutFloorPlanCount));
                    ((DelegateCommand<object>)ExportProjectToDXFCommand).RaiseCanExecuteChanged();
                }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Sets the selected graphical floor plan.
        /// </summary>
        /// <param name="graphicalFloorPlan">The graphical floor plan.</param>
        /// <param name="handleExceptionIfAny">if set to <c>true</c> [handle exception if any].</param>
        private void SetSelectedGraphicalFloorPlanInternal(GraphicalSheet graphicalFloorPlan,
            bool handleExceptionIfAny = false, GraphicalDomainObjectBase selectedObject = null,
            List<ProjectDomainObjectBase> objectsToSelect = null)
        {
            // Any open error popup is closed and blank-canvas selection mode is left on every
            // call, even when the floor does not change.
            ServiceLocator.Instance.GetMessageDialogService().CloseMessageBoxOfType(typeof(ErrorMessagePopupView));
            IsFloorPlanSelectionMode = false;
            Area tempArea = null;
            Area tempFloorPlanArea = null;
            // Everything below runs only on a real change, so reselecting the current floor stops
            // here.
            if (SelectedGraphicalFloorPlan != graphicalFloorPlan)
            {
                if (graphicalFloorPlan == null)
                {
                    selectedGraphicalFloorPlanItem = null;
                }
                else
                {
                    // The item is looked up by sheet; a sheet with no matching item leaves the
                    // selection null.
                    selectedGraphicalFloorPlanItem = GraphicalFloorPlanItems.FirstOrDefault(floorPlanItem => floorPlanItem.GraphicalSheet == graphicalFloorPlan);
                }

                try
                {
                    // Autosave is blocked while the area structure below is rearranged.
                    using (AutoSaveManager.Instance.DisableBlock())
                    {
                        if (SelectedGraphicalFloorPlan != null)
                        {
                            // Handles a newly selected floor whose area has no child areas but
                            // does have other children. A new area is inserted at the floor area's
                            // position in the parent, and the old area moves under it. The new
                            // area takes the floor name, the old one is renamed to the localized
                            // new-room text, the sheet moves to the new area, and the old area
                            // becomes the sheet's warehouse with its own graphical object.
                            if (SelectedGraphicalFloorPlan.AssociatedDomainObject.ObservableAreas.Count == 0 && SelectedGraphicalFloorPlan.AssociatedDomainObject.HasNonAreaChildren())
                            {
                                var oldAreaParent = SelectedGraphicalFloorPlan.AssociatedDomainObject.BelridorParent as Area;
                                tempArea = oldAreaParent.AddNewArea(oldAreaParent.ObservableAreas.IndexOf(SelectedGraphicalFloorPlan.AssociatedDomainObject));
                                tempFloorPlanArea = SelectedGraphicalFloorPlan.AssociatedDomainObject;
                                SelectedGraphicalFloorPlan.AssociatedDomainObject.UnassignGraphicalObject(SelectedGraphicalFloorPlan);
                                tempArea.MoveArea(tempFloorPlanArea);
                                tempArea.Name = tempFloorPlanArea.Name;
                                tempFloorPlanArea.Name = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringMap_EditArea_NewRoom);
                                tempArea.AssignGraphicalObject(SelectedGraphicalFloorPlan);
                                SelectedGraphicalFloorPlan.AssignWarehouse(tempFloorPlanArea);
                                GraphicalSheet.CreateGraphicalObjectofArea(SelectedGraphicalFloorPlan.GetWarehouseArea());
                            }
                        }
                        // Published after each successful pass without a message; the no-shapes
                        // branch below publishes the same event type with the error text.
                        EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, UICommunicationType.FloorPlanCreationError));
                    }
                }
                catch (PreValidationException ex)
                {
                    // For the floor-with-no-shapes rule, a sheet left detached by a partial
                    // restructure is given back to its original area and the temporary area is
                    // deleted, then the error is published as a UI event. Any other validation
                    // error is shown as a message. In both cases the selection stays on the new
                    // floor.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.FloorPlan_FloorWithNoShapeError)
                    {
                        if (SelectedGraphicalFloorPlan.AssociatedDomainObject == null && tempFloorPlanArea != null)
                        {
                            tempFloorPlanArea.AssignGraphicalObject(SelectedGraphicalFloorPlan);
                            if (tempArea != null && !tempArea.IsDeleted)
                            {
                                tempArea.Delete();
                            }
                        }
                        EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, UICommunicationType.FloorPlanCreationError,
                        VisualIdManager.GetManager().GetString(I18NStringKey.StringMap_FloorPlan_ErrorFloorWithNoShapes)));
                    }
                    else
                    {
                        // The error box is scheduled on the UI thread without waiting for it.
                        RunOnUIThreadAsync(
                            () => MessageDialogService.ShowError(ex.Message));
                    }

                    // Every validation error is logged, whichever branch reported it.
                    Log.LogError(ex);
                }
                catch (Exception ex)
                {
                    // Other exceptions are only logged when the caller asked for that, as
                    // InitializeFloorPlanItems does; otherwise they are rethrown before any of the
                    // notifications below run.
                    if (handleExceptionIfAny)
                    {
                        Log.LogError(ex);
                    }
                    else
                    {
                        throw;
                    }
                }

                // Runs even after a validation error, so listeners still learn of the newly
                // selected floor and of any objects to select on it.
                SelectedFloorChanged(SelectedGraphicalFloorPlan, selectedObject, objectsToSelect);
                OnPropertyChanged(nameof(SelectedGraphicalFloorPlan));
                OnPropertyChanged(nameof(SelectedGraphicalFloorPlanItem));
                OnPropertyChanged("CustomCursor");
            }
        }

        /// <summary>
        /// Notify other components that the seleted floor plan has changed.
        /// </summary>
        /// <param name="graphicalFloorPlan">The selected floor plan</param>
        private void SelectedFloorChanged(GraphicalSheet graphicalFloorPlan, GraphicalDomainObjectBase selectedObject,
            List<ProjectDomainObjectBase> objectsToSelect)
        {
            // The event carries the floor together with the optional single object and list of
            // objects to select on it.
            var eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.SelectedFloorPlanChanged,
                graphicalFloorPlan, selectedObject, objectsToSelect);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Method for command to open the floor canvas selection view
        /// </summary>
        /// <param name="parameter"></param>
        private void OnImportFloorPlan(object parameter)
        {
            // Blank-canvas selection mode is left before the import view opens; the view is told
            // to import through a UI event that carries no floor.
            IsFloorPlanSelectionMode = false;
            PrepareDialog("FloorCanvasSelectionView");
            var eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ImportFloorPlan, null);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Method to invoke OnProject Export To DXF
        /// </summary>
        /// <param name="parameter"></param>
        private void OnProjectExportToDXF(object parameter)
        {
            // An empty or over-long starting folder is replaced by the user's Documents folder
            // before the browser opens.
            if (string.IsNullOrEmpty(FolderBrowserService.SelectedPath) || FolderBrowserService.SelectedPath.Length > UtilityFunctions.MaxPathLength)
            {
                FolderBrowserService.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            if (FolderBrowserService.ShowDialog() == FolderBrowserCustomDialogResults.OK)
            {
                BusyAnimationIndicator.BusyText = VisualIdManager.GetManager().GetString(I18NStringKey.StringMap_Ongoing_DxfExportMessage);
                try
                {
                    using (var busyAnimationIndicator = BusyAnimationIndicator.Instance)
                    {
                        // The target is the chosen folder joined with the project name stripped of
                        // special characters and the localized CAD label.
                        // CreateDirectoryForNextAvailableName returns the path actually used,
                        // every floor is exported there, and the folder is then opened through the
                        // shell.
                        string path = string.Format(@"{0}\{1} - {2}", FolderBrowserService.SelectedPath, FloorPlanUtilities.RemoveSpecialCharacterFromName(Project.Fetch().Name), VisualIdManager.GetManager().GetString(I18NStringKey.StringMap_Common_CAD)); ;
                        path = UtilityFunctions.CreateDirectoryForNextAvailableName(path);
                        ProjectFloorPlansExportProvider exportFloor = new ProjectFloorPlansExportProvider();
                        exportFloor.ExportAllFloorPlans(FloorPlanExportType.DXF, path);
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = path, UseShellExecute = true });
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a failure to open the folder, is shown to the user
                    // and logged.
                    MessageDialogService.ShowError(ex.Message);
                    Log.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Enabled only while no floor image is loading and the project has at least one floor;
        /// both inputs raise RaiseCanExecuteChanged when they change.
        /// </summary>
        private bool CanExecuteOnProjectExportToDXF(object parameter) => !floorPlanViewCommonData.IsFloorplanImageLoading
                                                                            && Project.ObservableGraphicalFloorPlans.Count > 0;

        /// <summary>
        /// Uses the same loading rule, and also requires a selected floor.
        /// </summary>
        private bool CanExecuteOnExportSingleCanvasToXDF(object parameter) => !floorPlanViewCommonData.IsFloorplanImageLoading
                                                                                && SelectedGraphicalFloorPlan != null;

        /// <summary>
        /// Method to invoke OnExportSingleCanvasToXDF
        /// </summary>
        /// <param name="parameter"></param>
        private void OnExportSingleCanvasToXDF(object parameter)
        {
            if (string.IsNullOrEmpty(FolderBrowserService.SelectedPath) || FolderBrowserService.SelectedPath.Length > UtilityFunctions.MaxPathLength)
            {
                FolderBrowserService.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            if (FolderBrowserService.ShowDialog() == FolderBrowserCustomDialogResults.OK)
            {
                try
                {
                    BusyAnimationIndicator.BusyText = VisualIdManager.GetManager().GetString(I18NStringKey.StringMap_Ongoing_DxfExportMessage);
                    using (var busyAnimationIndicator = BusyAnimationIndicator.Instance)
                    {
                        // The floor's drawing canvas supplies the layer order and child opacity,
                        // so the CAD export follows the on-screen layers.
                        DrawingCanvas drawingCanvas = FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(SelectedGraphicalFloorPlan) as DrawingCanvas;
                        // Like the project export, but the folder name gets a fourth part: the
                        // floor name made valid for DXF file naming.
                        string path = string.Format(@"{0}\{1} - {2} - {3}", FolderBrowserService.SelectedPath, FloorPlanUtilities.RemoveSpecialCharacterFromName(Project.Fetch().Name),
                            VisualIdManager.GetManager().GetString(I18NStringKey.StringMap_Common_CAD), FloorPlanUtilities.GetValidDxfFileName(SelectedGraphicalFloorPlan.Name));
                        path = UtilityFunctions.CreateDirectoryForNextAvailableName(path);
                        var exportCad = FloorPlanExportProviderFactory.GetProvider(SelectedGraphicalFloorPlan,
                            new FloorPlanExportPrintParameters(drawingCanvas.GetLayerInfosInOrder(), drawingCanvas.ChildOpacity),
                            FloorPlanExportType.DXF);
                        exportCad.Export(path);
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = path, UseShellExecute = true });
                    }
                }
                catch (Exception ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                    Log.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Method to invoke on change floor plan
        /// </summary>
        /// <param name="parameter"></param>
        private void OnChangeFloorPlan(object parameter)
        {
            // Opens the same selection view as import, but the event carries the selected floor so
            // that floor is changed rather than a new one added.
            PrepareDialog("FloorCanvasSelectionView");
            var eventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ChangeFloorPlan, SelectedGraphicalFloorPlan);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Method to update floor background
        /// </summary>
        /// <param name="backgroundType"></param>
        private void UpdateFloorBackground(object backgroundType)
        {
            // The parameter is the BackgroundType bound next to this command in each
            // AvailableBackGroundTypes entry.
            SelectedGraphicalFloorPlan.SelectedBackground = (BackgroundType)backgroundType;
        }

        /// <summary>
        /// Method to update floor plan background options
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateFloorBackgroundOptions(object obj)
        {
            // Both properties are computed from the selected floor, so this command only raises
            // their change notifications.
            OnPropertyChanged(nameof(SelectedBackground));
            OnPropertyChanged(nameof(AvailableBackGroundTypes));
        }

        /// <summary>
        /// Method to show add or edit RFI popup
        /// </summary>
        /// <param name="parameter"></param>
        private void ShowAddViewRFIPopup(object parameter)
        {
            // Expects an object array: index 0 is the anchor Point, index 1 is optionally a
            // GraphicalSheet and index 2 is passed on in the event. When index 1 is not a sheet,
            // the popup targets the root area. Any other parameter shape is ignored.
            if (parameter is object[] popupParams)
            {
                var area = popupParams[1] is GraphicalSheet ? (popupParams[1] as GraphicalSheet).AssociatedDomainObject : Project.Fetch().GetRootArea();

                var popupDialogHandle = PrepareDialog("RFIPopupContainerView");
                var uiArgs = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan, QuantumResiUICommunicationType.OpenRFIPopupContainerView, new List<Area>() { area }, popupParams[2]);
                EventMessenger.PublishUICommunicationEvent(uiArgs);

                Point tImagePoint = (Point)popupParams[0];
                // The popup is placed 20 units above the anchor; for example, a point at (100,
                // 300) shows it at (100, 280).
                ShowPopup(popupDialogHandle, new Point(tImagePoint.X, tImagePoint.Y - 20));
            }
        }

        /// <summary>
        /// Method to invoke add new canvas
        /// </summary>
        /// <param name="parameter"></param>
        private void OnAddNewCanvas(object parameter)
        {
            // Lists the non-leaf areas that have no sheet and picks a default name. If an area
            // under the first domain's root area already has that name, the root area is asked for
            // the next available name instead.
            NonLeafAreasWithoutCanvas = Project.Fetch().GetNonLeafAreasWithoutSheet();
            // The name AddNewGraphicalSheetCommand gives a new sheet and its area when none is given: the next free
            // sheet name counting from 1 (the project names no area by object type alone).
            DefaultName = Project.Fetch().GetNextAvailableNameInList(ObjectType.GraphicalSheet, 1);
            if(Project.Fetch().GetDomains()[0].RootArea.GetAreas().Any(a => a.Name == DefaultName))
            {
                DefaultName = Project.Fetch().GetDomains()[0].RootArea.GetNextAvailableNameInList(ObjectType.Domain, DefaultName);
            }
            // A new validator is created for each attempt. Setting AssociatedArea to null
            // afterwards copies DefaultName into it when the area was previously set.
            FloorNameDO = new DomainObjectNameValidator(DefaultName);
            AssociatedArea = null;
            // Why was this change done?
            // IsFloorPlanSelectionMode = true  sets FP view back to default Handler. At this point ExplorerView will receive event to reinstall the handler
            // IsNewCanvasAreaSelected = false  we need to send a property changed notification always irrespective of whether the value had changed before
            IsNewCanvasAreaSelected = false;
            IsNewCanvasAreaSelected = true;
            IsFloorPlanSelectionMode = true;
        }

        /// <summary>
        /// Method to invoke Delete
        /// </summary>
        /// <param name="parameter"></param>
        private void Delete(object parameter)
        {
            // The parameter must be a GraphicalSheet, or the cast throws; CanExecuteDelete tests
            // the type with as before the command is enabled.
            var graphicalFloorPlan = (GraphicalSheet)parameter;
            if (CheckIfCanBeDeleted(graphicalFloorPlan))
            {
                try
                {
                    PerformFloorPlanDeletion(graphicalFloorPlan);
                }
                catch (PreValidationException ex)
                {
                    // This code means the deletion would leave a dimmer-connected zone hidden, so
                    // the user is offered to move the zones first; any other validation error is
                    // shown as it is.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.LCPlantSetup_ZoneConnectedDimmerWillHide)
                    {
                        HandleDeleteForFloorHavingAreaWithDimmerLocalZone(graphicalFloorPlan, ex);
                    }
                    else
                    {
                        MessageDialogService.ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Handles floor deletion when floor having area that has a dimmer crossconnected to a remote area.
        /// </summary>
        /// <param name="graphicalFloorPlan">The floor that is being deleted.</param>
        /// <param name="ex">The exception received while validating the floor deletion.</param>
        private void HandleDeleteForFloorHavingAreaWithDimmerLocalZone(GraphicalSheet graphicalFloorPlan, PreValidationException ex)
        {
            Area area = graphicalFloorPlan.AssociatedDomainObject;

            // If the user picks Button1, the cross-connected devices' zones are moved to their
            // controllers' areas. If any device could not move, its path is listed and the floor
            // is kept. Otherwise the deletion is tried once more, and any new validation error is
            // shown.
            var crossConnectedDevices = DomainObjects.BusinessRules.LocalZoneCrossConnectionHelper.GetCrossConnectedDevices(area);
            if (MessageDialogService.ShowDualStateMessageBox(ex.Message,
                languageManager.GetString(I18NStringKey.StringCatalog_FileSave_AlertError),
                languageManager.GetString(I18NStringKey.StringMap_differentArea_DeviceMove),
                languageManager.GetString(I18NStringKey.StringMap_differentArea_Cancel), CustomDialogIcons.None) == DualStateDialogResult.Button1)
            {
                var devicesNotMoved = area.MoveZoneToItsControllerArea(crossConnectedDevices);
                if (devicesNotMoved.Any())
                {
                    //handling in placefirst when move fails
                    MessageDialogService.ShowWarning(
                      languageManager.GetString(I18NStringKey.StringMap_LCPlantSetup_ZoneConnectedDimmerCanNotMove, string.Join(Environment.NewLine, devicesNotMoved.Select(device => device.Path.FullPathWithoutProcessorSystemName)))
                      );
                    return;
                }
                try
                {
                    PerformFloorPlanDeletion(graphicalFloorPlan);
                }
                catch (PreValidationException e)
                {
                    MessageDialogService.ShowError(e.Message);
                }

            }
        }

        /// <summary>
        /// Deletes floor plan
        /// </summary>
        private void PerformFloorPlanDeletion(GraphicalSheet graphicalFloorPlan)
        {
            // The links to refresh and the first graphical object matching IsAthenaHub or
            // IsLTEModem are captured before the sheet and its objects are deleted.
            List<Link> linkList = FloorPlanRenderer.Instance.GetLinkConnectionToRefresh(graphicalFloorPlan);
            GraphicalDomainObjectBase gdo = graphicalFloorPlan.GetGraphicalDomainObjects().FirstOrDefault(gdo => gdo.IsAthenaHub() || gdo.IsLTEModem());
            graphicalFloorPlan.DeleteGraphicalObjectAndAssociatedDomainObject();
            FloorPlanRenderer.Instance.Remove(graphicalFloorPlan);
            OnPropertyChanged("GraphicalFloorPlans");
            // For each surviving link that has RequiresTTapLink, its connection shapes are
            // reloaded or created on every mapped floor's drawing canvas; floors whose canvas is
            // not a DrawingCanvas are dropped by OfType.
            foreach (var link in linkList)
            {
                if (!link.IsDeleted)
                {
                    if (link.RequiresTTapLink)
                    {
                        foreach (var connectionFloorPlanMapping in link.GetAllConnectionsFloorPlanMapping(null))
                        {
                            var drawingCanvasList = connectionFloorPlanMapping.Value.Select(floorPlan => FloorPlanRenderer.Instance.GetDrawingCanvasFor(floorPlan)).OfType<DrawingCanvas>().ToList();
                            FloorPlanRenderer.Instance.ReloadOrCreateTTapLinkConnectionShapeOnCanvas(connectionFloorPlanMapping.Key, drawingCanvasList);
                        }
                    }
                }
            }
            // Device warnings are refreshed for the captured object, if one was found.
            if (gdo != null)
            {
                CommonActionHandler.UpdateDeviceWarning(gdo);
            }
        }

        /// <summary>
        /// CanExecute function for Delete
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>Can execute</returns>
        private bool CanExecuteDelete(object parameter)
        {
            GraphicalSheet gsheet = parameter as GraphicalSheet;

            // Requires a sheet whose floor is not the root and whose image data has loaded. At
            // least two floors must then exist, and the floor's child floor areas must not account
            // for all the other floors. For example, with 4 floors, a floor with 3 child floor
            // areas cannot be deleted because 3 equals 4 − 1, but one with 2 can.
            if (gsheet != null && !gsheet.AssociatedDomainObject.IsRoot && FloorPlanRenderer.Instance.IsImageDataLoadedForGraphicalSheet(gsheet))
            {
                Area floorArea = gsheet.AssociatedDomainObject;
                return (GraphicalFloorPlans.Count > 1) && (floorArea.GetAllChildFloorAreas().Count() != (GraphicalFloorPlans.Count - 1));
            }

            return false;
        }

        /// <summary>
        /// Check's if can be deleted considering device is assigned to project
        /// </summary>
        private bool CheckIfCanBeDeleted(GraphicalSheet graphicalSheet)
        {
            bool result = false;
            // Only processors with a verified (activated) serial number count. If any of them must be
            // deactivated before deletion, every activated processor is listed and the deletion is
            // refused.
            var processors = graphicalSheet.AssociatedDomainObject.GetAllProcessors().Where(processor => processor.SerialNumberState == SerialNumberState.Verified);
            if (processors.Any(processor => processor.ShouldDeactivateBeforeDeletion()))
            {
                StringBuilder affectedDevicePath = new StringBuilder();

                foreach (var processor in processors)
                {
                    // Removes the floor's own path plus three more characters from each processor
                    // path. For example, floor path "F" (length 1) and processor path "F > P"
                    // leave the substring from index 4, which is "P".
                    affectedDevicePath.AppendLine(processor.Path.FullPathWithoutRootAreaWithAngleSeparator.Substring(graphicalSheet.AssociatedDomainObject.Path.FullPathWithoutRootAreaWithAngleSeparator.Length + 3));
                }

                // This floor plan cannot be deleted because processor is added and activate. Deactivate and delete the processor then try again.
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.StringMap_AssignedToProject_FloorPlanDelete, graphicalSheet.AssociatedDomainObject.Name, affectedDevicePath));
            }
            else
            {
                // Otherwise the user must confirm with Delete. If any leaf area under the floor
                // then holds an activated smart lamp, an enclosure with
                // HasActivatedCcxDeviceAssigned, or a control station device with a BleapLinkNode
                // and a verified serial, a second continue/cancel prompt must also be answered
                // with Continue.
                result = MessageDialogService.ShowDeleteCancel(languageManager.GetString(
                I18NStringKey.StringMap_MessageDeleteCancel_DeleteFloorPlan,
                graphicalSheet.AssociatedDomainObject.Name), prominentButton: CustomDialogProminentButton.Button3) == CustomDialogResults.Delete;

                if (result)
                {
                    if (graphicalSheet.AssociatedDomainObject.GetLeafAreaUnderFloor().Any(
                        area => area.ObservableSmartLamps.Any(
                            lamp => lamp.SerialNumberState == SerialNumberState.Verified) ||
                            area.GetAllEnclosures().Any(enc => enc.HasActivatedCcxDeviceAssigned()) ||
                            area.GetControlStations().Any(cs => cs.GetControlStationDevices().Any(csd =>
                            csd.BleapLinkNode != null && csd.SerialNumberState == SerialNumberState.Verified))))
                    {
                        result = MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.StringMap_Data_DeleteFloorAssignedToProject), languageManager.GetString(I18NStringKey.StringCatalog_MessageBox_Title), CustomDialogProminentButton.Button1) == CustomDialogResults.Continue;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Invoked when the floor plan is moved by the user (by dragging and dropping).
        /// </summary>
        /// <param name="args"></param>
        private void OnMoveFloor(DragDropEventArgs args)
        {
            // Drops without a target are ignored. The target sheet's parent is cast to Project,
            // which places the dragged sheet before or after the target; the item list follows
            // through the resulting Move notification.
            if (args.DragDropData.DropPosition != null)
            {
                try
                {
                    FloorPlanLeftViewItem draggedViewModel = args.DragDropData.DraggedItem as FloorPlanLeftViewItem;
                    FloorPlanLeftViewItem dropViewModel = args.DragDropData.DropPosition as FloorPlanLeftViewItem;

                    GraphicalSheet draggedGraphicalFloorPlan = draggedViewModel?.GraphicalSheet;
                    GraphicalSheet dropGraphicalFloorPlanParent = dropViewModel?.GraphicalSheet;

                    bool isBefore = args.DragDropData.IsBeforeTargetPosition;

                    ((dropGraphicalFloorPlanParent?.BelridorParent) as Project)
                        .MoveGraphicalSheet(draggedGraphicalFloorPlan, dropGraphicalFloorPlanParent, isBefore);

                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Invoked when the selected floor plan is changed.
        /// </summary>
        /// <param name="args">a UIEventArgs with context(FloorPlanLeftView) and Data(Selectedfloorplan) is the selctedfloorplan</param>
        private void OnSelectedFloorPlanChanged(UIEventArgs args)
        {
            // Data is either a sheet, or an array whose index 0 is a sheet or a pair of sheet and
            // objects to select, and whose index 1 may be one object to select.
            if (args.Data is GraphicalSheet)
            {
                SelectedGraphicalFloorPlan = args.Data as GraphicalSheet;
            }
            else if (args.Data is object[])
            {
                var floor = (args.Data as object[])[0] as GraphicalSheet;
                List<ProjectDomainObjectBase> objectstoSelect = null;
                if (floor == null && (args.Data as object[])[0] is KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>)
                {
                    KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>> floorObjectPair = (KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>)(args.Data as object[])[0];
                    floor = floorObjectPair.Key;
                    objectstoSelect = floorObjectPair.Value;
                }
                var objecttoSelect = (args.Data as object[])[1] as GraphicalDomainObjectBase;
                SetSelectedGraphicalFloorPlanInternal(floor, handleExceptionIfAny: false, selectedObject: objecttoSelect, objectsToSelect: objectstoSelect);

                var dwgCanvas = FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(SelectedGraphicalFloorPlan) as DrawingCanvas;
                // Keyboard focus moves to the floor's canvas at Background priority, after the
                // selection work already queued has run.
                dwgCanvas.Dispatcher.BeginInvoke(new Action(() => { System.Windows.Input.Keyboard.Focus(dwgCanvas); }), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Prepares the save file service for exporting a canvas
        /// </summary>
        /// <param name="graphicalFloorPlan"></param>
        /// <param name="type"></param>
        private void SetupSaveFileServiceForCanvasExport(GraphicalSheet graphicalFloorPlan, FloorPlanExportType type)
        {
            // The save dialog starts with the floor name as the file name, prompts before
            // overwriting, and takes its filter and extension from the export type.
            SaveFileService.FileName = graphicalFloorPlan.Name;
            SaveFileService.OverwritePrompt = true;
            SaveFileService.Filter = type.GetFileFilter();
            SaveFileService.DefaultExt = type.GetFileExtension();
        }

        /// <summary>
        /// Method to invoke export to pdf
        /// </summary>
        /// <param name="parameter"></param>
        private void OnExportToPDF(object parameter)
        {
            SetupSaveFileServiceForCanvasExport(SelectedGraphicalFloorPlan, FloorPlanExportType.PDF);

            if (SaveFileService.ShowDialog(true) == true)
            {
                // The canvas is read only after the user accepts the dialog; its layer order and
                // opacity shape the PDF.
                DrawingCanvas drawingCanvas = FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(SelectedGraphicalFloorPlan) as DrawingCanvas;
                try
                {
                    var exportPdf = FloorPlanExportProviderFactory.GetProvider(SelectedGraphicalFloorPlan,
                        new FloorPlanExportPrintParameters(drawingCanvas.GetLayerInfosInOrder(), drawingCanvas.ChildOpacity),
                        FloorPlanExportType.PDF);
                    exportPdf.Export(SaveFileService.FileName);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // A Win32Exception is reported as the file being in use, as information rather
                    // than as an error.
                    MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringMap_ExportPDF_FileInUse),
                                null);
                }
                catch (Exception ex)
                {
                    // Any other failure is turned into a message by HandleExportPDFException and
                    // shown through the dispatcher.
                    var errorMessage = BelridorExceptionHandler.HandleExportPDFException(ex);
                    Dispatcher.Invoke(() => MessageDialogService.ShowError(errorMessage));
                }
            }
        }

        /// <summary>
        /// Method to invoke duplicate
        /// </summary>
        /// <param name="parameter"></param>
        private void DuplicateFloorPlan(object parameter)
        {
            if (SelectedGraphicalFloorPlan != null)
            {
                // Clipboard options are set for group paste with stamp colour before the floor's
                // area is pasted.
                PrepareClipboardForDuplication();

                try
                {
                    // An active DrawShade handler is exited before the copy is made.
                    HandleRotationAngleIfDrawingShade();
                    // With advanced canvas features, the copy goes under the parent area of the
                    // floor's ParentFloor; otherwise it goes under the root area.
                    Area area = GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures() ? (SelectedGraphicalFloorPlan.ParentFloor.BelridorParent as Area) : Project.GetRootArea();
                    // The copy is selected and post-processed only when the paste returns an Area.
                    if (SelectedGraphicalFloorPlan.AssociatedDomainObject.PasteObjectIn(area) is Area copiedArea)
                    {
                        HandleCopiedArea(copiedArea);
                    }

                    // Copy-paste exceptions collected during the paste are shown after it
                    // finishes.
                    FloorPlanViewCommonData.GetInstance().ShowCopyPasteExceptions();
                }
                catch (PreValidationException ex)
                {
                    // clear all the ClipBoard content before raising error message
                    ClipboardContext.Instance.Options.Clear();
                    // After a validation failure, both the clipboard options and the collected
                    // paste exceptions are cleared before the error appears.
                    ClipboardContext.Instance.CopyPasteExceptions.Clear();
                    ServiceLocator.Instance.GetMessageDialogService().ShowError(ex.Message);
                }
            }
        }

        private void HandleCopiedArea(Area copiedArea)
        {
            // Selects the new floor and publishes the image-changed event. It then refreshes
            // device warnings for the first enclosure model whose type passes IsAthenaProcessor,
            // or, failing that, the first control station device model valid for the wireless hub
            // range warning.
            SelectedGraphicalFloorPlan = copiedArea.DefaultAssignedGraphicalObject as GraphicalSheet;
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.FloorPlanImageChangedOnDuplicateOfFloor));
            var processorModelInfo = copiedArea.GetAllEnclosures().Select(e => e.ModelInfo).FirstOrDefault(m => m.EnclosureInfo != null && m.EnclosureInfo.EnclosureType.IsAthenaProcessor());
            processorModelInfo ??= copiedArea.GetAllControlStationDevices().Select(csd => csd.ModelInfo).FirstOrDefault(m => m.IsValidForWirelessHubRangeWarning());
            if (processorModelInfo != null)
            {
                CommonActionHandler.UpdateDeviceWarning(processorModelInfo);
            }
        }

        /// <summary>
        /// Method for special casing a rotated shade, This method is needed until we adopt rotationalOriginPoint.
        /// </summary>
        private static void HandleRotationAngleIfDrawingShade()
        {
            // Acts only while DrawShade is the selected handler; that handler's Exit gets the
            // current floor canvas.
            if (FloorPlanViewCommonData.GetInstance().SelectedHandlerType == HandlerType.DrawShade)
            {
                HandlerFactory.GetGeneratedHandler(FloorPlanViewCommonData.GetInstance().SelectedHandlerType).Exit(FloorPlanViewCommonData.GetInstance().FloorPlanCanvas as DrawingCanvas);
            }
        }

        /// <summary>
        /// Prepares the clipboard to support floor plan duplication
        /// </summary>
        private static void PrepareClipboardForDuplication()
        {
            // The options are cleared first so that earlier paste options do not carry into the
            // duplicate.
            ClipboardContext.Instance.Options.Clear();
            ClipboardContext.Instance.Options.Add(PasteTypes.Group, true);
            ClipboardContext.Instance.Options.Add(PasteSpecialStampOptionType.StampColor, true);
        }

        /// <summary>
        /// Method for determining if Duplicate Floor Plan Command can be executed
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanExecuteDuplicateFloorPlan(object parameter)
        {
            // The root floor can never be duplicated.
            return SelectedGraphicalFloorPlan != null && !SelectedGraphicalFloorPlan.AssociatedDomainObject.IsRoot;
        }

        /// <summary>
        /// Duplicates the selected floor plan along with the associated area shapes.
        /// </summary>
        /// <param name="parameter"></param>
        private void DuplicateFloorWithAssociatedAreaShapes(object parameter)
        {
            if (SelectedGraphicalFloorPlan != null)
            {
                // Records a usage event that carries the project GUID.
                DaldeVoUtilities.LogAppCenterEvent("Duplicate Floor With Area Shape", new Dictionary<string, string>() { { "Project Guid", Project.Fetch().Guid.ToString() } });
                // Returns the copy and any validation error; both can be non-null, in which case
                // the copy is selected and the error is still shown.
                var (duplicatedFloor, preValidationException) = SelectedGraphicalFloorPlan.DuplicateFloorWithAssociatedAreaShapes();

                if (duplicatedFloor != null)
                {
                    SelectedGraphicalFloorPlan = duplicatedFloor;
                }

                if (preValidationException != null)
                {
                    ServiceLocator.Instance.GetMessageDialogService().ShowError(preValidationException.Message);
                }
            }
        }

        /// <summary>
        /// Method to invoke Licenses and Services
        /// </summary>
        /// <param name="parameter"></param>
        private void OnAddLicensesAndServices(object parameter)
        {
            var licensesAndServicesDialogResult = PrepareDialog("LicensesAndServicesView");
            ShowViewAsModalDialog(licensesAndServicesDialogResult, title: languageManager.GetString(I18NStringKey.StringMap_LicensesAndServices_Title));
        }

        /// <summary>
        /// Method to handle mouse move event
        /// </summary>
        /// <param name="e"></param>
        private void HandleMouseMove(object e)
        {
            // Mouse moves are passed on only for handler types that need a custom cursor over the
            // floor navigator.
            HandlerType handlerType = FloorPlanViewCommonData.GetInstance().SelectedHandlerType;
            if (handlerType.IsCustomCursorRequiredOnFloorPlanNavigator())
            {
                FloorPlanViewCommonData.GetInstance().GenerateHandler(handlerType).HandleMouseMoveOnOtherSource(e as MouseEventArgs);
            }
        }

        /// <summary>
        /// Method to invoke FloorPlanCommit
        /// </summary>
        /// <param name="e"></param>
        private void NewFloorPlanCommit(object e)
        {
            try
            {
                GraphicalSheet graphicalSheet;
                // When an existing area was chosen, a sheet is added for it under the area's name.
                // Otherwise a new area and sheet are created with the validator's last valid name.
                // Success selects the new floor and leaves selection mode; a validation error
                // leaves selection mode on, so the user can correct the input.
                if (AssociatedArea != null)
                {
                    graphicalSheet = Project.AddNewGraphicalSheet(AssociatedArea.Name, AssociatedArea);
                }
                else
                {
                    graphicalSheet = Project.AddNewGraphicalSheetAndAssociatedArea(FloorNameDO.LastValidFloorName);
                }

                SelectedGraphicalFloorPlan = graphicalSheet;
                IsFloorPlanSelectionMode = false;
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Method to invoke KeyPress
        /// </summary>
        /// <param name="e"></param>
        private void EscapeKeyPress(object e)
        {
            // Cancels blank-canvas selection mode without creating anything.
            IsFloorPlanSelectionMode = false;
        }

        /// <summary>
        /// Method to invoke Enter KeyPress
        /// </summary>
        /// <param name="e"></param>
        private void EnterKeyPress(object e)
        {
            // Enter commits the same way as the commit command.
            NewFloorPlanCommit(null);
        }

        /// <summary>
        /// Property change handler of FloorPlanViewCommonData
        /// </summary>
        private void FloorPlanViewCommonData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A handler change updates IsRFIHandlerSelected. A review-request change refreshes the
            // assigned state and drops any pending confirmation. A loading-flag change
            // re-evaluates both DXF export commands.
            if (e.PropertyName == nameof(floorPlanViewCommonData.SelectedHandlerType))
            {
                IsRFIHandlerSelected = floorPlanViewCommonData.SelectedHandlerType == HandlerType.RFI;
            }
            else if (e.PropertyName == nameof(floorPlanViewCommonData.SelectedRFI))
            {
                OnPropertyChanged(nameof(IsRFIAssignedOnProject));
                IsRFIAssignmentConfirmationRequired = false;
            }
            else if (e.PropertyName == nameof(floorPlanViewCommonData.IsFloorplanImageLoading))
            {
                ((DelegateCommand<object>)ExportProjectToDXFCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)ExportSingleCanvasToDXFCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Method to assign RFI on the project
        /// </summary>
        /// <param name="obj"></param>
        private void AssignRFIOnProject(object obj)
        {
            // Works as a three-way toggle: a pending confirmation is cancelled, an RFI already
            // assigned to the root area is unassigned at once, and otherwise confirmation is
            // requested. The assignment itself happens in ConfirmRFIAssignment.
            var rfi = FloorPlanViewCommonData.GetInstance().SelectedRFI;
            try
            {
                if (IsRFIAssignmentConfirmationRequired)
                {
                    IsRFIAssignmentConfirmationRequired = false;
                }
                else if (rfi.AssignedAreas.Contains(RootArea))
                {
                    rfi.UnassignArea(RootArea);
                }
                else
                {
                    IsRFIAssignmentConfirmationRequired = true;
                }
            }
            catch (BusinessRuleException ex)
            {
                MessageDialogService.ShowError(ex.Message);
                // After a rule failure, the assigned state is raised again so the toggle returns
                // to the real value.
                OnPropertyChanged(nameof(IsRFIAssignedOnProject));
            }
        }

        /// <summary>
        /// Method to confirm RFI assignment
        /// </summary>
        /// <param name="obj"></param>
        private void ConfirmRFIAssignment(object obj)
        {
            var rfi = FloorPlanViewCommonData.GetInstance().SelectedRFI;
            try
            {
                // The confirmation state ends whether the assignment succeeds or fails; on
                // failure, the error is shown and the assigned state is raised again.
                rfi.AssignArea(RootArea);
            }
            catch (BusinessRuleException ex)
            {
                MessageDialogService.ShowError(ex.Message);
                OnPropertyChanged(nameof(IsRFIAssignedOnProject));
            }
            IsRFIAssignmentConfirmationRequired = false;
        }

        /// <summary>
        /// Method to cancel RFI assignment
        /// </summary>
        /// <param name="obj"></param>
        private void CancelRFIAssignment(object obj)
        {
            IsRFIAssignmentConfirmationRequired = false;
            // Cancelling raises the assigned state again so the toggle returns to its real value.
            OnPropertyChanged(nameof(IsRFIAssignedOnProject));
        }

        private void RootArea_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts only while a review request is selected and only to changes in the root
            // area's RFI associations. When the selected request has become associated, any
            // pending confirmation is dropped.
            var rfi = FloorPlanViewCommonData.GetInstance().SelectedRFI;
            if (rfi != null)
            {
                if (e.PropertyName == nameof(RootArea.ObservableAssignedRFIAreaAssociations))
                {
                    if (RootArea.GetAssociatedRFIs().Contains(rfi))
                    {
                        IsRFIAssignmentConfirmationRequired = false;
                    }
                    OnPropertyChanged(nameof(IsRFIAssignedOnProject));
                }
            }
        }
        #endregion


        /// <summary>
        /// Backing field for FloorSearchProvider, replaced on each build of the item collection.
        /// </summary>
        private FloorSearchProvider floorSearchProvider;

        /// <summary>
        /// Logger of this view model
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<FloorPlanLeftViewModel> Log => BelridorLogging<FloorPlanLeftViewModel>.Log;
    }
}
