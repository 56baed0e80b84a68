/*
 * Backs a floor-plan popup that lists the requests linked to the chosen rooms, or to the current
 * floor when no rooms are chosen, next to all other project requests, and lets the user create,
 * edit, delete, assign and unassign them. An open event fills selectedAreas, then
 * RefreshAssociatedRFI rebuilds both lists from those areas and the project; later assign,
 * unassign and delete actions edit the two lists in place. Typing into Description or Details in
 * Add or Edit mode creates the request on the first keystroke. ValidateRFI deletes any selected
 * request still lacking descriptions when the tab changes or the popup closes. Command
 * availability is re-queried on the dispatcher at background priority after the selection or the
 * mode changes.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Area = Belridor.Gulliver.DomainObjects.Area;
using User = Belridor.Gulliver.Infrastructure.myBelridorService.User;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    [BelridorLogging]
    public class RFIPopupContainerViewModel : ViewModelBase
    {
        /// <summary>
        /// Requests linked to any of selectedAreas, sorted by RFISort; rebuilt by
        /// RefreshAssociatedRFI and edited in place by assign, unassign and delete.
        /// </summary>
        private ObservableCollection<RFI> associatedRFIs = new ObservableCollection<RFI>();
        private RFI selectedRFI;
        /// <summary>
        /// All other project requests (project requests minus associatedRFIs), offered for
        /// assignment.
        /// </summary>
        private ObservableCollection<RFI> existingRFIs = new ObservableCollection<RFI>();
        /// <summary>
        /// Areas the popup acts on; an open event always leaves at least one entry, because it
        /// falls back to the selected floor's domain object.
        /// </summary>
        private List<Area> selectedAreas = new List<Area>();
        /// <summary>
        /// Type used for a new request before one exists; the RFIType getter copies the selected
        /// request's type into it.
        /// </summary>
        private RFIType rfiType = RFIType.RFI;
        private ViewMode containerViewMode;
        private readonly FloorPlanViewCommonData floorPlanViewCommonData;
        private const int defaultSelectedTab = 0;
        private int selectedTabIndex;
        /// <summary>
        /// False while a context menu is open or the main window is inactive.
        /// </summary>
        private bool canClose = true;
        public RFIPopupContainerViewModel()
        {           
            // Shared singleton; the subscription is removed again in OnDispose.
            floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
            floorPlanViewCommonData.PropertyChanged += FloorPlanViewCommonData_PropertyChanged;

            // Application.Current is null when no WPF application is running, so the window hooks
            // are skipped then.
            if (Application.Current != null)
            {
                // Both events go to one handler, which reads the window's IsActive to tell them
                // apart.
                Application.Current.MainWindow.Activated += ApplicationState_PropertyChanged;
                Application.Current.MainWindow.Deactivated += ApplicationState_PropertyChanged;
            }
        }

        #region PROPERTIES

        public SpellChecker SpellChecker => SpellChecker.Instance;

        public List<Area> SelectedAreas
        {
            get => selectedAreas;
        }

        public ObservableCollection<RFI> AssociatedRFIs
        {
            get => associatedRFIs;
        }

        public RFI SelectedRFI
        {
            get => selectedRFI; 
            set
            {
                if (selectedRFI != value)
                {
                    selectedRFI = value;
                    // An empty property name signals that all properties changed, so Description,
                    // Details and RFIType rebind to the new selection.
                    OnPropertyChanged(string.Empty);
                    // Queued at background priority after the current binding work; the four
                    // commands take the request as parameter, so their CanExecute must be
                    // re-evaluated.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        RaiseCanExecuteChanged(DeleteRFICommand);
                        RaiseCanExecuteChanged(UnassignRFICommand);
                        RaiseCanExecuteChanged(AttachRFICommand);
                        RaiseCanExecuteChanged(ViewEditRFICommand);
                    }));
                }
            }
        }

        public string Description
        {
            get => SelectedRFI == null ? string.Empty : SelectedRFI.Description;
            set
            {
                // Edits are accepted only in Add or Edit mode; in View mode the value is dropped.
                if (ContainerViewMode == ViewMode.Add || ContainerViewMode == ViewMode.Edit)
                {
                    // In Add mode the first keystroke creates the request and links it to every
                    // selected area before the text is stored.
                    CreateRfiIfEmpty();
                    SelectedRFI.Description = value;

                    // A description change can flip HasEmptyDescriptions, which gates Delete,
                    // Unassign and View/Edit.
                    CommandCanExecute();
                }
            }
        }

        /// <summary>
        /// Toggled rather than set, so each entry into Add or Edit mode produces a change
        /// notification even if the value was already true.
        /// </summary>
        public bool RaiseFocusEventToInternalDescription { get; set; }

        public string Details
        {
            get => SelectedRFI == null ? string.Empty : SelectedRFI.Details;
            set
            {
                if (ContainerViewMode == ViewMode.Add || ContainerViewMode == ViewMode.Edit)
                {
                    CreateRfiIfEmpty();
                    // The equality check skips the notification and the spelling-count event when
                    // the text is unchanged.
                    if(SelectedRFI.Details != value)
                    {
                        SelectedRFI.Details = value;
                        OnPropertyChanged(nameof(Details));

                        CommandCanExecute();
                        // Lets listeners recount spelling errors after the text changes.
                        RaiseTotalSpellingErrorsCountChangeEvent();
                    }
                }
            }
        }

        private void RaiseTotalSpellingErrorsCountChangeEvent()
        {
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.RFITotalSpellingErrorCountUpdated));
        }

        public RFIType RFIType
        {
            // Reading also copies the selected request's type into rfiType, so a new request
            // created later starts with the last viewed type.
            get => SelectedRFI == null ? rfiType : rfiType = SelectedRFI.RFIType;
            set
            {
                if (SelectedRFI != null)
                {
                    SelectedRFI.RFIType = value;
                    // Announces the category change so other views can update.
                    UpdateRFIView();
                }
                // Stored even without a selection; CreateRfiIfEmpty uses it for the next new
                // request.
                rfiType = value;
            }
        }

        public ObservableCollection<RFI> ExistingRFIs
        {
            get => existingRFIs;
        }
        public ViewMode ContainerViewMode
        {
            get => containerViewMode;
            set
            {
                if (containerViewMode != value)
                {
                    containerViewMode = value;
                    if (value == ViewMode.Add || value == ViewMode.Edit)
                    {
                        RaiseFocusEventToInternalDescription = !RaiseFocusEventToInternalDescription;
                        // Raised at render priority, after the mode change itself has been
                        // processed.
                        RaisePropertyChangedEventAsync(nameof(RaiseFocusEventToInternalDescription), DispatcherPriority.Render);
                    }
                    OnPropertyChanged(nameof(ContainerViewMode));
                }
            }
        }

        public int SelectedTabIndex
        {
            get => selectedTabIndex;
            set
            {
                if(selectedTabIndex != value)
                {
                    // Switching tabs forces View mode, discards an empty draft, clears the
                    // selection and reloads both lists.
                    selectedTabIndex = value;
                    ContainerViewMode = ViewMode.View;
                    // Must run before SelectedRFI is cleared, since ValidateRFI works on the
                    // current selection.
                    ValidateRFI();
                    SelectedRFI = null;
                    RefreshAssociatedRFI();
                    OnPropertyChanged(nameof(SelectedTabIndex));
                }
            }
        }

        public bool CanClose
        {
            get => canClose;
            set
            {
                if (canClose != value)
                {
                    canClose = value;
                    OnPropertyChanged(nameof(CanClose));
                }
            }
        }

        public ICommand DeleteRFICommand { get; set; }
        public ICommand UnassignRFICommand { get; set; }
        public ICommand AddEditRFICommand { get; set; }
        public ICommand AttachRFICommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand ViewEditRFICommand { get; set; }
        public ICommand UpdateExistingRFICommand { get; set; }
        public ICommand ValidateRFICommand { get; set; }
        public ICommand ContextMenuOpenStateChangedCommand { get; private set; }
        public ICommand ViewAllRFICommand { get; private set; }

        #endregion

        #region OVERRIDE BASE METHODS

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            DeleteRFICommand = new DelegateCommand<object>(DeleteRFI, CanExecuteRFICommands);
            UnassignRFICommand = new DelegateCommand<object>(UnassignRFI, CanExecuteRFICommands);
            AttachRFICommand = new DelegateCommand<object>(AssignUnassignRFI, CanExecuteAssignRFICommands);
            ViewEditRFICommand = new DelegateCommand<object>(ViewEditArea, CanExecuteRFICommands);
            AddEditRFICommand = new DelegateCommand<object>(AddEditRFI);
            CloseCommand = new DelegateCommand<object>(Close);
            ValidateRFICommand = new DelegateCommand<object>(ValidateRFI);
            UpdateExistingRFICommand = new DelegateCommand<object>((object obj) => RefreshAssociatedRFI());
            // Context menu open sets CanClose to false; closed sets it back to true.
            ContextMenuOpenStateChangedCommand = new DelegateCommand<bool>((bool state) => { CanClose = !state; });
            // Opens the all-requests view as a modeless dialog, so the popup stays usable
            // alongside it.
            ViewAllRFICommand = new DelegateCommand<object>((obj) =>
            {
                DialogHandle dialogHandle = PrepareDialog("RFIView");
                ShowViewAsModelessDialog(dialogHandle, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LblAllRFIsViewDialogCaption));
            });
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only open requests whose UI context is the floor plan are handled; other contexts
            // are ignored.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOpenRFIPopupContainerView, QuantumResiUICommunicationType.OpenRFIPopupContainerView, args => (QuantumResiUIContext)args.UIContext == QuantumResiUIContext.FloorPlan, false);

            Infrastructure.SpellChecker.Instance.PropertyChanged += Instance_PropertyChanged;
        }

        protected override void OnDispose()
        {
            floorPlanViewCommonData.PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;

            if (Application.Current != null)
            {
                Application.Current.MainWindow.Activated -= ApplicationState_PropertyChanged;
                Application.Current.MainWindow.Deactivated -= ApplicationState_PropertyChanged;
            }

            Infrastructure.SpellChecker.Instance.PropertyChanged -= Instance_PropertyChanged;

            base.OnDispose();
        }

        #endregion

        #region PRIVATE METHODS

        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The spell checker reports its changes under the ISpellCheckable type name;
            // re-raising Details makes bindings read the text again.
            if (e.PropertyName == typeof(Infrastructure.ISpellCheckable).ToString())
            {
                OnPropertyChanged(nameof(Details));
            }
        }

        private void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Leaving the RFI-number text handler clears the request highlighted on the floor
            // plan.
            if(e.PropertyName == nameof(FloorPlanViewCommonData.SelectedHandlerType) &&
                floorPlanViewCommonData.SelectedHandlerType != HandlerType.RFI)
            {
                floorPlanViewCommonData.SelectedRFI = null;
            }

            // Compared as a literal string, so only a property named exactly "Details" triggers
            // the spelling-count event.
            if(e.PropertyName == "Details")
            {
                RaiseTotalSpellingErrorsCountChangeEvent();
            }
        }


        private void ApplicationState_PropertyChanged(object sender, EventArgs e)
        {
            Window window = sender as Window;
            // When the main window becomes active again while the popup is open, focus is handed
            // back to the popup.
            if (window.IsActive && DialogService.IsDialogOpen("RFIPopupContainerView"))
            {
                DialogService.SetFocus("RFIPopupContainerView");
            }
            // CanClose follows activation: false while the main window is inactive.
            CanClose = window.IsActive;
        }
        private void OnOpenRFIPopupContainerView(UIEventArgs args)
        {
            // Expects object[]: [0] a list of areas (anything else means none), [1] the ViewMode
            // used when no request is linked. Other payloads are ignored.
            if (((UIEventArgs<object>)args).Data is object[] parameters)
            {
                SwitchOnRFIAndAreaNameLayers();
                selectedAreas.Clear();

                // A missing or empty area list falls back to the current floor's domain object, so
                // the popup then acts on the whole floor.
                if (parameters[0] is List<Area> areas && areas.Any())
                {
                    selectedAreas.AddRange(areas);
                }
                else
                {
                    selectedAreas.Add(floorPlanViewCommonData.SelectedFloor.AssociatedDomainObject);
                }

                // Cleared before reloading so a selection from an earlier opening does not carry
                // over.
                SelectedRFI = null;
                RefreshAssociatedRFI();

                // If the tab was not 0, the setter also reloads and forces View mode; if it was
                // already 0, nothing happens here.
                SelectedTabIndex = defaultSelectedTab;

                // With linked requests the popup opens in View; with none it uses the caller's
                // mode, for example Add.
                if (AssociatedRFIs.Count > 0)
                {
                    ContainerViewMode = ViewMode.View;
                }
                else
                {
                    ContainerViewMode = (ViewMode)parameters[1];
                }
            }
        }

        private void RefreshAssociatedRFI()
        {
            AssociatedRFIs.Clear();
            var rfiList = selectedAreas.SelectMany(area => area.GetAssociatedRFIs()).Distinct().ToList();
            rfiList.Sort(new RFISort());
            rfiList.ForEach(rfi =>{ AssociatedRFIs.Add(rfi); });

            ExistingRFIs.Clear();
            // Except yields the distinct project requests not in rfiList, compared with RFI's
            // equality.
            var filteredRFIList = Project.Fetch().GetRFIs().Except(rfiList).ToList();
            filteredRFIList.Sort(new RFISort());
            filteredRFIList.ForEach(rfi =>{ ExistingRFIs.Add(rfi); });           
        }

        private void CreateRfiIfEmpty()
        {
            // Runs only while nothing is selected and some area exists. The first area gets the
            // new request from the project and the others are assigned to it; for rooms A, B and C
            // the request is added for A, then AssignArea runs for B and C.
            if (SelectedRFI == null && selectedAreas.Any())
            {
                User currentUser = Infrastructure.myBelridorService.UserManager.Instance.GetCurrentUser();
                // The author is the current user; the description starts empty and the calling
                // setter fills it in afterwards.
                RFICommandParameters rfiCommandParameters = new RFICommandParameters(string.Empty, currentUser.FirstName, currentUser.LastName, rfiType);

                selectedAreas.ForEach(area =>
                {
                    if (SelectedRFI == null)
                    {
                        SelectedRFI = Project.Fetch().AddNewRFIForArea(area, rfiCommandParameters);
                    }
                    else
                    {
                        SelectedRFI.AssignArea(area);
                    }

                });
                // Reload so the new request shows in the linked list.
                RefreshAssociatedRFI();
            }
        }

        private void DeleteRFI(object parameter)
        {
            // Add mode deletes the draft without asking; View mode asks first; Edit mode never
            // deletes here.
            bool isDelete = ContainerViewMode == ViewMode.Add;
            if (ContainerViewMode == ViewMode.View)
            {
                // The popup is closed before the confirmation dialog is shown.
                ClosePopupView(nameof(RFIPopupContainerView));
                isDelete = MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.MsgDeleteRfi), CustomDialogProminentButton.CancelButton) == CustomDialogResults.Delete;
            }
            if (isDelete)
            {
                RFI rfi = parameter as RFI;
                // Clears the floor-plan highlight before the request is deleted.
                if(floorPlanViewCommonData.SelectedRFI == rfi)
                {
                    floorPlanViewCommonData.SelectedRFI = null;
                }
                rfi.Delete();
                SelectedRFI = null;
                if (AssociatedRFIs.Contains(rfi))
                {
                    AssociatedRFIs.Remove(rfi);
                }

                // Removing a request's text changes the total spelling-error count.
                RaiseTotalSpellingErrorsCountChangeEvent();
                ContainerViewMode = ViewMode.View;
            }
        }

        private void UnassignRFI(object parameter)
        {
            RFI rfi = parameter as RFI;
            // Stays true only if every area unassigns without a business-rule error; after an
            // error the popup is closed and the loop still tries the remaining areas.
            bool isUnassigned = true;
            selectedAreas.ForEach(area =>
            {
                try
                {
                    rfi.UnassignArea(area);
                }
                catch (BusinessRuleException bre)
                {
                    MessageDialogService.ShowError(bre.Message);
                    Log.LogError(bre);
                    isUnassigned = false;
                    CloseRFIPopup(true);
                }
            });
            // The request moves between the lists only when all areas succeeded.
            if (isUnassigned)
            {
                AssociatedRFIs.Remove(rfi);
                ExistingRFIs.Add(rfi);
            }
        }

        private void AssignUnassignRFI(object parameter)
        {
            RFI rfi = parameter as RFI;
            // A refused prompt for any area blocks the list move and also skips AssignArea for
            // every later area, since the flag is never reset inside the loop.
            bool canAssignRFI = true;
            selectedAreas.ForEach(area =>
            {
                try
                {
                    // Assigning to the root area needs a Yes confirmation.
                    if (area.IsRoot && MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.MsgRfiAddToRootCheck), CustomDialogIcons.None) == CustomDialogResults.No)
                    {
                        canAssignRFI = false;
                    }
                    // For a sheet, a floor or a direct child of the root, the user is warned when
                    // the request is already on one of its child areas; Cancel blocks the
                    // assignment.
                    if(area.IsSheet() || area.IsFloor() || (area.BelridorParent as Area)?.IsRoot == true)
                    {
                        if(area.GetAllChildAreas().Any(childArea => rfi.GetAreasAssociatedWithRFI().Contains(childArea)))
                        {
                            I18NStringKey key = area.IsSheet() ? I18NStringKey.MsgRFIAlreadyAssociatedWithChildrenOfSpecifiedSheet : I18NStringKey.MsgRFIAlreadyAssociatedWithChildrenOfSpecifiedFloor;
                            if(MessageDialogService.ShowOkCancel(languageManager.GetString(key), CustomDialogIcons.None) == CustomDialogResults.Cancel)
                            {
                                canAssignRFI = false;
                            }
                        }
                    }

                    if (canAssignRFI)
                    {
                        rfi.AssignArea(area);
                    }
                }
                catch (BusinessRuleException bre)
                {
                    MessageDialogService.ShowError(bre.Message);
                    Log.LogError(bre);
                    canAssignRFI = false;
                }
                // Raised once per processed area.
                OnPropertyChanged(nameof(SelectedAreas));
            });
            if (canAssignRFI)
            {
                AssociatedRFIs.Add(rfi);
                ExistingRFIs.Remove(rfi);
            }
            // With nothing left to assign, the popup returns to the first tab; the
            // SelectedTabIndex setter then reloads the lists if the tab changed.
            if (ExistingRFIs.Count == 0)
            {
                SelectedTabIndex = 0;
            }
        }

        private void ViewEditArea(object parameter)
        {
            // CanClose is forced to true before the whole popup is closed.
            CanClose = true;
            CloseRFIPopup(true);
            // Hands the request to the shared floor-plan data once the popup is closed.
            floorPlanViewCommonData.SelectedRFI = parameter as RFI;
        }

        private bool CanExecuteRFICommands(object parameter)
        {
            // Needs an RFI with filled descriptions, so an unfinished draft cannot be deleted,
            // unassigned or opened through these commands.
            return parameter is RFI rfi && !rfi.HasEmptyDescriptions;
        }
        private bool CanExecuteAssignRFICommands(object parameter)
        {
            // Assigning needs only an RFI, whatever its descriptions.
            return parameter is RFI;
        }

        private void Close(object parameter)
        {
            CloseRFIPopup(false);
        }

        /// <summary>
        /// ValidateRFI runs first in both cases. False keeps the popup open, reloads the lists and
        /// returns to View mode; true closes the popup and removes all callout popups from the
        /// canvas.
        /// </summary>
        private void CloseRFIPopup(bool closeWholePopup)
        {
            ValidateRFI();
            if (!closeWholePopup)
            {
                RefreshAssociatedRFI();
                AddEditRFI(ViewMode.View);
            }
            else
            {
                ClosePopupView(nameof(RFIPopupContainerView));
                if(FloorPlanViewCommonData.GetInstance().FloorPlanCanvas != null)
                {
                    var floorPlanCanvas = FloorPlanViewCommonData.GetInstance().FloorPlanCanvas as DrawingCanvas;
                    floorPlanCanvas.RemoveAllCallOutPopup();
                }
            }
        }

        private void AddEditRFI(object paramter)
        {
            // The parameter is either a List<object> holding {mode, request} or a value whose
            // ToString is a ViewMode name, such as "Edit" or ViewMode.View passed from
            // CloseRFIPopup.
            if (paramter != null)
            {
                bool canParse = false;
                ViewMode mode;
                if (paramter is List<object>)
                {
                    var parameters = paramter as List<object>;
                    canParse = Enum.TryParse(Convert.ToString(parameters[0]), out mode);
                    // The selection is set even when the mode cannot be parsed or is unchanged.
                    SelectedRFI = parameters[1] as RFI;
                }
                else
                {
                    canParse = Enum.TryParse(paramter.ToString(), out mode);
                }

                // Nothing happens when the mode is unchanged, so repeating Add keeps the current
                // draft.
                if(canParse && ContainerViewMode != mode)
                {
                    ContainerViewMode = mode;
                    if(ContainerViewMode == ViewMode.Add)
                    {
                        // Add starts with no selection; the request is only created by the first
                        // keystroke, through CreateRfiIfEmpty.
                        SelectedRFI = null;
                    }
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        RaiseCanExecuteChanged(DeleteRFICommand);
                        RaiseCanExecuteChanged(UnassignRFICommand);
                        RaiseCanExecuteChanged(AttachRFICommand);
                        RaiseCanExecuteChanged(ViewEditRFICommand);
                    }));
                }
            }
        }

        private void UpdateRFIView()
        {
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.RFICategoryUpdated));
        }

        private void ValidateRFI(object obj = null)
        {
            // A request whose descriptions are still empty is treated as an abandoned draft and
            // deleted; reached on tab change, on popup close and through ValidateRFICommand.
            if (SelectedRFI != null && SelectedRFI.HasEmptyDescriptions)
            {
                SelectedRFI.Delete();
                SelectedRFI = null;
            }
        }

        private void SwitchOnRFIAndAreaNameLayers()
        {
            // Turns on room names and request numbers on the plan whenever the popup opens.
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.DisplayOptions, LayerType.TextNames).LayerState = LayerState.On;
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.DisplayOptions, LayerType.RFINumbers).LayerState = LayerState.On;
        }

        private void CommandCanExecute()
        {
            // The attach command is left out because its check does not depend on descriptions.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                RaiseCanExecuteChanged(DeleteRFICommand);
                RaiseCanExecuteChanged(UnassignRFICommand);
                RaiseCanExecuteChanged(ViewEditRFICommand);
            }));
        }

        private static ILogger<RFIPopupContainerViewModel> Log
        {
            get => BelridorLogging<RFIPopupContainerViewModel>.Log;
        }
        #endregion
    }
}
