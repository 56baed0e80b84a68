/*
 * Backs the area template palette by mirroring the project's area templates as a list of item view
 * models, grouped by room type through the default collection view and kept in step with the
 * project collection's add, remove and move notifications. The selected template is shared both
 * ways with ViewStateManager. The floor plan's handler type and selected floor decide when the
 * selection is cleared, when the select-all and delete-from-canvas commands are enabled, and when
 * the warning flags for unassigned areas and for missing or unused devices are recomputed. A
 * second click on the already selected item arms a 500 ms timer that starts inline renaming; the
 * edit command cancels that timer and opening the colour picker makes its tick do nothing.
 * Commands act on the canvas through FloorPlanRenderer and on the domain through Project,
 * AreaTemplate and Area.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Initialize, ConfigureCommands, ConfigureEventSubscriptions and OnDispose below extend the
    /// base class and always call the base implementation.
    /// </summary>
    public class AreaTemplatePanelViewModel : AreaTemplatePanelViewModelBase, IPaletteViewModel
    {
        private bool isInEditMode;
        private bool isAnyFloorAreaMissingDevices;
        private bool isAnyFloorAreaContainingUnusedDevices;

        private string unassignedAreaWarningToolTip;
        /// <summary>
        /// Starts true so the unassigned-area warning stays hidden until the first refresh has
        /// counted the floor's areas.
        /// </summary>
        private bool isAllFloorAreasAssigned = true;

        private ObservableCollection<AreaTemplateListItemViewModel> areaTemplateListItemViewModels;
        /// <summary>
        /// Non-null only while a rename is pending. CheckIfSameTemplateSelected and Rename treat a
        /// non-null timer as "rename already armed" and do nothing more.
        /// </summary>
        private DispatcherTimer timer;
        private AreaTemplate selectedAreaTemplate;
        /// <summary>
        /// Set by CheckIfSameTemplateSelected when the clicked item is already the selected one.
        /// Rename reads it to decide whether to arm the timer, and drops and StopTimer reset it.
        /// </summary>
        private bool templateReSelected;
        private CollectionView areaTemplateListItemViewModelsCollectionView;
        /// <summary>
        /// Raised when the colour picker opens. A pending rename tick consumes it instead of
        /// entering edit mode, so opening the picker on the selected item does not also start
        /// renaming.
        /// </summary>
        private bool isColorPickerRequested;

        /// <summary>
        /// Both listeners are registered here rather than in Initialize, so handler-type, floor and
        /// selection changes are tracked from construction onward.
        /// </summary>
        public AreaTemplatePanelViewModel()
        {
            AddPropertyChangeListener(FloorPlanViewCommonData.GetInstance(), FloorPlanViewCommonData_PropertyChanged);
            AddPropertyChangeListener(ViewStateManager.Instance, ViewStateManager_PropertyChanged);
        }

        public PaletteType PaletteType => PaletteType.AreaTemplate;

        public IShape FloorPlanCanvas => FloorPlanViewCommonData.GetInstance().FloorPlanCanvas;

        public Project Project => Project.Fetch();

        public IEnumerable<AreaTemplate> AreaTemplates => Project.ObservableAreaTemplates;

        public ObservableCollection<AreaTemplateListItemViewModel> AreaTemplateListItemViewModels
        {
            get
            {
                // Built on first read from a snapshot of the project's templates. Each item is
                // initialized and its template watched for RoomType changes, which regroup the
                // view.
                if (areaTemplateListItemViewModels == null)
                {
                    areaTemplateListItemViewModels = new ObservableCollection<AreaTemplateListItemViewModel>(
                        Project.ObservableAreaTemplates.Select(areaTemplate =>
                        {
                            var areaTemplateListItemViewModel =
                                new AreaTemplateListItemViewModel(areaTemplate);
                            areaTemplateListItemViewModel.Initialize();
                            AddPropertyChangeListener(areaTemplate, AreaTemplate_PropertyChanged);
                            return areaTemplateListItemViewModel;
                        }));

                    // The collection listener is attached only once, right after the snapshot is
                    // taken. Templates added before the first read arrive through the snapshot
                    // rather than through an Add notification.
                    AddCollectionChangeListener((INotifyCollectionChanged)Project.ObservableAreaTemplates, AreaTemplatesCollection_CollectionChanged);
                }
                return areaTemplateListItemViewModels;
            }
        }

        public CollectionView AreaTemplateListItemViewModelsCollectionView
        {
            get
            {
                if (areaTemplateListItemViewModelsCollectionView == null)
                {
                    // This is the default view of the item collection, so grouping set here
                    // applies to any list bound directly to that collection. The "?." guards cover
                    // the "as" cast yielding null.
                    areaTemplateListItemViewModelsCollectionView = CollectionViewSource.GetDefaultView(AreaTemplateListItemViewModels) as CollectionView;
                    // The group key is the nested path AreaTemplate.RoomType on each item view
                    // model. Clearing first ensures exactly one grouping level.
                    var groupDescription = new PropertyGroupDescription("AreaTemplate.RoomType");
                    areaTemplateListItemViewModelsCollectionView?.GroupDescriptions.Clear();
                    areaTemplateListItemViewModelsCollectionView?.GroupDescriptions.Add(groupDescription);
                }
                return areaTemplateListItemViewModelsCollectionView;
            }
        }

        public AreaTemplate SelectedAreaTemplate
        {
            get => selectedAreaTemplate;
            // All writes go through SetSelectedTemplate, which ignores an unchanged value.
            set => SetSelectedTemplate(value);
        }

        public AreaTemplateListItemViewModel SelectedAreaTemplateListItemViewModel
        {
            // A linear search over the items. It yields null when nothing is selected or when the
            // selected template has no item.
            get => AreaTemplateListItemViewModels.FirstOrDefault(viewModel => viewModel.AreaTemplate == SelectedAreaTemplate);
            set => SelectedAreaTemplate = value != null
                                             ? value.AreaTemplate
                                             : null;
        }

        /// <summary>
        /// Gets or sets a value indicating whether edit mode is active.
        /// </summary>
        /// <value>
        /// A value indicating whether edit mode is active.
        /// </value>
        public bool IsInEditMode
        {
            get => isInEditMode;
            set
            {
                if (isInEditMode != value)
                {
                    isInEditMode = value;
                    OnPropertyChanged(nameof(IsInEditMode));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether all areas on the floor are assigned with an area template.
        /// </summary>
        /// <value>
        /// A value indicating whether all areas on the floor are assigned with an area template.
        /// </value>
        public bool IsAllFloorAreasAssigned
        {
            get => isAllFloorAreasAssigned;
            set
            {
                if (isAllFloorAreasAssigned != value)
                {
                    isAllFloorAreasAssigned = value;
                    this.OnPropertyChanged(nameof(IsAllFloorAreasAssigned));
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip text for the unassigned area warning.
        /// </summary>
        /// <value>
        /// The tooltip text for unassigned area warning.
        /// </value>
        public string UnassignedAreaWarningToolTip
        {
            get => unassignedAreaWarningToolTip;
            set
            {
                if (unassignedAreaWarningToolTip != value)
                {
                    unassignedAreaWarningToolTip = value;
                    this.OnPropertyChanged(nameof(UnassignedAreaWarningToolTip));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether any floor area is missing devices.
        /// </summary>
        /// <value>
        /// A value indicating whether any floor area is missing devices.
        /// </value>
        public bool IsAnyFloorAreaMissingDevices
        {
            get => isAnyFloorAreaMissingDevices;

            set
            {
                if (isAnyFloorAreaMissingDevices != value)
                {
                    isAnyFloorAreaMissingDevices = value;
                    this.OnPropertyChanged(nameof(IsAnyFloorAreaMissingDevices));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether any floor area contains unused devices.
        /// </summary>
        /// <value>
        /// A value indicating whether any floor area contains unused devices.
        /// </value>
        public bool IsAnyFloorAreaContainingUnusedDevices
        {
            get => isAnyFloorAreaContainingUnusedDevices;

            set
            {
                if (isAnyFloorAreaContainingUnusedDevices != value)
                {
                    isAnyFloorAreaContainingUnusedDevices = value;
                    this.OnPropertyChanged(nameof(IsAnyFloorAreaContainingUnusedDevices));
                }
            }
        }

        public ICommand SelectAllCommand { get; private set; }

        /// <summary>
        /// Gets the rename command.
        /// </summary>
        /// <value>
        /// The rename command.
        /// </value>
        public ICommand RenameCommand { get; private set; }

        /// <summary>
        /// Gets the edit Area Template command.
        /// </summary>
        /// <value>
        /// The edit Area Template command.
        /// </value>
        public ICommand EditAreaTemplateCommand { get; private set; }

        /// <summary>
        /// Gets the add Area Template command.
        /// </summary>
        /// <value>
        /// The add Area Template command.
        /// </value>
        public ICommand AddAreaTemplateCommand { get; private set; }

        /// <summary>
        /// Gets the exit edit mode command.
        /// </summary>
        /// <value>
        /// The exit edit command.
        /// </value>
        public ICommand ExitEditModeCommand { get; private set; }

        public ICommand DeleteFromCanvasCommand { get; private set; }

        public ICommand DeleteFromProjectCommand { get; private set; }

        public ICommand TemplateSelectCommand { get; private set; }

        public ICommand OpenColorPickerCommand { get; private set; }

        #region Command Event Handlers

        private void OpenColorPicker(object parameter)
        {
            // The parameter is expected as an object array: element 0 is the Point used to place
            // the popup, and element 2 may carry the clicked item view model.
            var parameters = parameter as object[];
            // The clicked item becomes the selection only when nothing is selected yet. With a
            // template already selected, the picker opens for that template whichever item was
            // clicked.
            if (parameters.Count() == 3 && SelectedAreaTemplate == null)
            {
                if (parameters[2] is AreaTemplateListItemViewModel model)
                {
                    SelectedAreaTemplate = model.AreaTemplate;
                }
            }

            if (SelectedAreaTemplate != null)
            {
                // Set before the popup shows, so a rename tick that is already pending skips edit
                // mode.
                isColorPickerRequested = true;
                // The full palette is ordered by SortOrder. Both colour lists are upper-cased so
                // the same colour written in different letter case compares equal between them.
                IEnumerable<string> allColors = ModelInfoController.GetController().Instance.AreaTemplateColorInfos
                    .OrderBy(item => item.SortOrder).Select(colorInfo => colorInfo.BackgroundColor.ToUpper());
                IEnumerable<string> usedColors = Project.ObservableAreaTemplates.Where(x => x.TemplateColorInfo != null).Select(x =>
                    x.TemplateColorInfo.BackgroundColor.ToUpper());
                // The current colour is passed as stored, not upper-cased, and is null when the
                // template has no colour info.
                string selectedColor = SelectedAreaTemplate.TemplateColorInfo?.BackgroundColor;
                Dictionary<string, object> arg = new Dictionary<string, object>
                    {
                        { "AllColorOptions", allColors },
                        { "UsedColorOptions", usedColors },
                        { "SelectedColorOption", selectedColor },
                        { "OnSelectedColorOptionChanged", new Action<string>(OnSelectedAreaTemplateColorChanged) }
                    };
                DialogHandle dialogHandle = PrepareDialog("ColorPickerPopupView");
                // The colour options reach the picker through an InitializeColorPicker event,
                // published after the dialog is prepared and before the popup is shown.
                var uiCommunicationEventArgs = new UICommunicationEventArgs(
                    QuantumResiUIContext.AreaFunction, QuantumResiUICommunicationType.InitializeColorPicker,
                    arg);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);

                var mouseLocationRelativeToControl = (Point)parameters[0];
                ShowPopup(dialogHandle, mouseLocationRelativeToControl);
            }
        }

        /// <summary>
        /// Called back from the picker with the chosen colour. A null choice, or no selected
        /// template, changes nothing.
        /// </summary>
        private void OnSelectedAreaTemplateColorChanged(string newSelectedColor)
        {
            if (SelectedAreaTemplate != null && newSelectedColor != null)
            {
                // Matching ignores case, so a value that differs only in letter case finds the
                // same colour info. If no colour matches, FirstOrDefault yields null and that null
                // is stored.
                SelectedAreaTemplate.TemplateColorInfo = ModelInfoController.GetController().Instance.AreaTemplateColorInfos
                    .FirstOrDefault(color => string.Compare(color.BackgroundColor, newSelectedColor, true) == 0);
            }
        }

        public override void Initialize()
        {
            // The base initializes first, then both warnings are computed once for the floor
            // selected at start-up.
            base.Initialize();
            RefreshUnassignedAreaWarning();
            RefreshUnusedAndMissingDeviceWarning();
        }

        protected override void ConfigureCommands()
        {
            // Both SelectAll and DeleteFromCanvas are enabled only when the selected template has
            // areas on the current floor. SetSelectedTemplate and a floor change re-query that
            // check.
            SelectAllCommand = new DelegateCommand<object>(SelectAll, SelectedAreaTemplateHasAreasAssignedOnTheCurrentFloor);
            RenameCommand = new DelegateCommand<object>(Rename);
            EditAreaTemplateCommand = new DelegateCommand<object>(EditAreaTemplate);
            AddAreaTemplateCommand = new DelegateCommand<object>(AddAreaTemplate);
            ExitEditModeCommand = new DelegateCommand<object>(ExitEditMode);
            OpenColorPickerCommand = new DelegateCommand<object>(OpenColorPicker);
            DeleteFromCanvasCommand = new DelegateCommand<object>(DeleteFromCanvas, SelectedAreaTemplateHasAreasAssignedOnTheCurrentFloor);
            DeleteFromProjectCommand = new DelegateCommand<object>(DeleteFromProject);
            // TemplateSelectCommand runs CheckIfSameTemplateSelected, which records whether a
            // click hit the item that was already selected.
            TemplateSelectCommand = new DelegateCommand<object>(CheckIfSameTemplateSelected);
            base.ConfigureCommands();
        }

        private void SetSelectedTemplate(AreaTemplate newTemplate)
        {
            // The equality guard ends the round trip: writing to ViewStateManager raises
            // ViewStateManager_PropertyChanged, which assigns the same template back here, and
            // that assignment then stops at this check.
            if (SelectedAreaTemplate != newTemplate)
            {
                selectedAreaTemplate = newTemplate;
                ViewStateManager.Instance.SelectedAreaTemplate = newTemplate;
                RaiseCanExecuteChangedForSelectAllCommandAndDeleteFromCanvasCommand();
            }
        }

        private bool SelectedAreaTemplateHasAreasAssignedOnTheCurrentFloor(object parameters)
        {
            // The parameter is ignored. The result depends only on the AssignedAreaCount of the
            // selected template's item view model.
            return SelectedAreaTemplateListItemViewModel != null && SelectedAreaTemplateListItemViewModel.AssignedAreaCount > 0;
        }

        #endregion Command Event Handlers

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only drag-and-drop events raised inside this palette are handled.
            SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(OnAreaTemplateDropped, DragDropCommunicationType.AreaTemplatesDragDropInPalatte);
            // Validity changes are taken only from the FloorPlan UI context. Each one recomputes
            // both warnings.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(AreaTemplatesValidityChanged, QuantumResiUICommunicationType.AreaTemplateValidityChanged, args => args.UIContext == QuantumResiUIContext.FloorPlan);
        }

        private void AreaTemplatesValidityChanged(UICommunicationEventArgs obj)
        {
            RefreshUnassignedAreaWarning();
            RefreshUnusedAndMissingDeviceWarning();
        }

        private void OnAreaTemplateDropped(DragDropEventArgs dragDropEventArgs)
        {
            // Cleared first, so a drag that began with a click on the selected item does not go on
            // to arm a rename.
            templateReSelected = false;

            AreaTemplateListItemViewModel draggedNodeData = dragDropEventArgs.DragDropData.DraggedItem as AreaTemplateListItemViewModel;
            AreaTemplateListItemViewModel dropPositionData = dragDropEventArgs.DragDropData.DropPosition as AreaTemplateListItemViewModel;
            bool moveBefore = dragDropEventArgs.DragDropData.IsBeforeTargetPosition;
            if (draggedNodeData != null && dropPositionData != null)
            {
                // The move runs later on the UI thread at Background priority rather than inside
                // the drop handler.
                RunOnUIThreadAsync(() =>
                {
                    // The dragged template takes the drop target's room type before it is moved.
                    // Example: dropping a template from group X just before an item in group Y
                    // puts it into group Y, directly ahead of that item.
                    draggedNodeData.AreaTemplate.SetRoomType(dropPositionData.AreaTemplate.RoomType.Name);
                    (dropPositionData.AreaTemplate.BelridorParent as Project).MoveAreaTemplate(draggedNodeData.AreaTemplate, dropPositionData.AreaTemplate, moveBefore);
                    if (AreaTemplateListItemViewModelsCollectionView != null)
                    {
                        // Refreshing the view regroups the items after the room type and order
                        // change.
                        AreaTemplateListItemViewModelsCollectionView.Refresh();
                    }

                    // In test mode the busy indicator is skipped and the opacity update runs
                    // directly.
                    if (UtilityFunctions.IsInTestMode)
                    {
                        AfterAreaTemplateDropped();
                    }
                    else
                    {
                        BusyAnimationIndicator.BusyText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MoveArea_MovingAreaTileView, I18NManager.CurrentCulture);
                        // The busy text is set first, then the opacity update runs inside a using
                        // block over the indicator instance.
                        using (BusyAnimationIndicator.Instance)
                        {
                            AfterAreaTemplateDropped();
                        }
                    }
                }, DispatcherPriority.Background);
            }
        }

        private void AfterAreaTemplateDropped()
        {
            // Reapplies area opacity on the selected floor's canvas for the selected template
            // after the order has changed.
            DrawingCanvas canvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            FloorPlanRenderer.Instance.UpdateAreasOpacityForSelectedTemplate(SelectedAreaTemplate, canvas);
        }

        private void SelectAll(object parameter)
        {
            if (SelectedAreaTemplate != null)
            {
                List<GraphicalObjectBase> graphicalAreasToSelect = new List<GraphicalObjectBase>();
                // Collects the graphical areas on the selected floor whose domain area uses the
                // selected template. This list is built before the handler type changes, because
                // switching away from the AreaTemplate handler makes
                // FloorPlanViewCommonData_PropertyChanged clear SelectedAreaTemplate.
                graphicalAreasToSelect.AddRange(FloorPlanViewCommonData.GetInstance().SelectedFloor.GetGraphicalDomainObjects().OfType<GraphicalArea>().Where(graphicalArea => graphicalArea.AssociatedDomainObject.AssociatedAreaTemplate == SelectedAreaTemplate));
                FloorPlanViewCommonData.GetInstance().SelectedHandlerType = HandlerType.Pointer;
                // The existing selection is cleared first, so the canvas ends up selecting exactly
                // the matching areas.
                FloorPlanRenderer.Instance.ClearSelection(FloorPlanViewCommonData.GetInstance().SelectedFloor);
                FloorPlanRenderer.Instance.SelectShapes(FloorPlanCanvas, graphicalAreasToSelect);
            }
        }

        private void CheckIfSameTemplateSelected(object parameter)
        {
            // Parameters that are not item view models are ignored. For a matching item the flag
            // is reset first, then set again only when the item is already selected and no rename
            // is pending.
            var model = parameter as AreaTemplateListItemViewModel;
            if (model != null)
            {
                templateReSelected = false;
                if (model.AreaTemplate == SelectedAreaTemplate && timer == null)
                {
                    templateReSelected = true;
                }
            }
        }

        /// <summary>
        /// Makes the selected template item editable in list view.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void Rename(object parameter)
        {
            // Relies on templateReSelected having been set by TemplateSelectCommand for the same
            // item.
            var param = parameter as AreaTemplateListItemViewModel;
            if (param != null)
            {
                // Arms a one-shot 500 ms timer instead of entering edit mode at once. In that
                // window EditAreaTemplate can cancel the rename, and opening the colour picker
                // makes the tick skip it.
                if (templateReSelected && timer == null)
                {
                    timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromMilliseconds(500);
                    timer.Tick += RenameTemplate;
                    timer.Start();
                    templateReSelected = false;
                }
            }
            else
            {
                // Any parameter that is not an item view model, such as null, enters edit mode
                // immediately.
                IsInEditMode = true;
            }
        }

        private void RenameTemplate(object sender, EventArgs e)
        {
            // When the colour picker was opened in the meantime, the tick only consumes the flag
            // and edit mode is not entered.
            if (!isColorPickerRequested)
            {
                IsInEditMode = true;
            }
            else
            {
                isColorPickerRequested = false;
            }
            // The timer is stopped after its first tick, so each armed rename fires at most once.
            StopTimer();
        }

        /// <summary>
        /// Safe to call when no timer exists. The reselection flag is cleared in every case.
        /// </summary>
        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= RenameTemplate;
                timer = null;
            }
            templateReSelected = false;
        }

        private void EditAreaTemplate(object parameter)
        {
            // Stopping the timer first cancels any rename armed by the preceding click.
            StopTimer();
            // The modeless AreaTemplateView dialog opens only when the name is not currently being
            // edited inline.
            if (!IsInEditMode)
            {
                DialogHandle dialogHandle = PrepareDialog("AreaTemplateView");
                ShowViewAsModelessDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Name_ColumnHeader_PanelTileView));
            }
        }

        /// <summary>
        /// Removes the selected template from the areas on the current floor.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void DeleteFromCanvas(object obj)
        {
            if (SelectedAreaTemplate != null)
            {
                // Any answer other than Delete leaves the areas untouched.
                if (MessageDialogService.ShowDeleteCancel(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DeleteAll_ToolTip_AreaTilesPanelView), CustomDialogProminentButton.Cancel) != CustomDialogResults.Delete)
                {
                    return;
                }

                // Only areas whose DefaultParentFloor is the selected floor are affected. The list
                // is copied before the areas are reassigned, so the loop walks a fixed set.
                var unassignAreas = SelectedAreaTemplate.GetAssignedAreas().Where(area => area.DefaultParentFloor == FloorPlanViewCommonData.GetInstance().SelectedFloor).ToList();
                AutoGenerateAreaTemplateForAssociatedArea(unassignAreas);
            }
        }

        private void DeleteFromProject(object obj)
        {
            // This check is because if Area properties is being edited for SelectedAreaTemplate, then command parameter will not be the template item so SelectedAreaTemplate should be set with the actual selected template.
            if (obj is AreaTemplateListItemViewModel)
            {
                this.SelectedAreaTemplate = ((AreaTemplateListItemViewModel)obj).AreaTemplate;
            }

            if (SelectedAreaTemplate != null)
            {
                // The warning text depends on whether the template has assigned areas on any
                // floor, and is filled in with the template's name.
                if (MessageDialogService.ShowDeleteAllCancel(VisualIdManager.GetManager().GetI18NManager().GetString(SelectedAreaTemplate.GetAssignedAreas().Count > 0 ? I18NStringKey.WARNING_DELETE_ROOMTYPE_TEMPLATE : I18NStringKey.WARNING_DELETE_ROOMTYPE_TEMPLATE_UNUSED_TEMPLATE, SelectedAreaTemplate.Name), CustomDialogProminentButton.Cancel) != CustomDialogResults.Delete)
                {
                    return;
                }

                AutoGenerateAreaTemplateForAssociatedArea(SelectedAreaTemplate.GetAssignedAreas().ToList());
                SelectedAreaTemplate.Delete();
            }
        }

        /// <summary>
        /// Method to update the AreaTemplate for associated Areas.
        /// </summary>
        /// <param name="areaToUpdate">The list of areas to be updated.</param>
        private void AutoGenerateAreaTemplateForAssociatedArea(IList<Area> areaToUpdate)
        {
            // The list is copied first so the loop runs over a fixed sequence while each area's
            // template is replaced.
            areaToUpdate.ToList().ForEach(area =>
                area.AddNewAreaTemplateAndAutoGenerate());
        }

        /// <summary>
        /// Handles the CollectionChanged event of the AreaTemplatesCollection control.
        /// </summary>
        /// <param name="e">The <see cref="UIFramework.WpfCore.CollectionChangeEventArgs"/> instance containing the event data.</param>
        private void AreaTemplatesCollection_CollectionChanged(CollectionChangeEventArgs e)
        {
            // New items are inserted at the same index their templates hold in the project.
            // Example: with project order [A, N, B], the item for N is inserted at index 1.
            if (e.Value.Action == NotifyCollectionChangedAction.Add)
            {
                AreaTemplateListItemViewModel addedItem = null;
                foreach (AreaTemplate addedAreaTemplate in e.Value.NewItems)
                {
                    addedItem = new AreaTemplateListItemViewModel(addedAreaTemplate);
                    addedItem.Initialize();
                    AreaTemplateListItemViewModels.Insert(AreaTemplates.ToList().IndexOf(addedAreaTemplate), addedItem);
                    AddPropertyChangeListener(addedAreaTemplate, AreaTemplate_PropertyChanged);
                }

                // When several templates arrive in one notification, the last one becomes the
                // selection.
                if (addedItem != null)
                {
                    SelectedAreaTemplate = addedItem.AreaTemplate;
                }
            }

            if (e.Value.Action == NotifyCollectionChangedAction.Remove)
            {
                // Each removed template's item is taken out of the list, its template listener
                // detached and the item disposed. Templates without an item are skipped.
                foreach (AreaTemplate removedAreaTemplate in e.Value.OldItems)
                {
                    AreaTemplateListItemViewModel itemViewModel = AreaTemplateListItemViewModels.FirstOrDefault(viewModel => viewModel.AreaTemplate == removedAreaTemplate);
                    if (itemViewModel != null)
                    {
                        AreaTemplateListItemViewModels.Remove(itemViewModel);
                        RemovePropertyChangeListener(removedAreaTemplate, AreaTemplate_PropertyChanged);
                        itemViewModel.Dispose();
                    }
                }
            }

            if (e.Value.Action == NotifyCollectionChangedAction.Move)
            {
                // Only the first moved template is handled. Example: with items [A, B, C] and
                // project order now [C, A, B], C goes from index 2 to index 0.
                AreaTemplate movedAreaTemplate = e.Value.OldItems[0] as AreaTemplate;
                var itemViewModel = AreaTemplateListItemViewModels.First(x => x.AreaTemplate == movedAreaTemplate);
                var oldIndex = AreaTemplateListItemViewModels.IndexOf(itemViewModel);
                var newIndex = AreaTemplates.ToList().IndexOf(movedAreaTemplate);
                AreaTemplateListItemViewModels.Move(oldIndex, newIndex);
            }

            // Every notification, including Replace and Reset which change no items here,
            // refreshes grouping and reports AreaTemplates as changed.
            if (AreaTemplateListItemViewModelsCollectionView != null)
            {
                AreaTemplateListItemViewModelsCollectionView.Refresh();
            }

            RaisePropertyChangedEvent(nameof(AreaTemplates));
        }

        private void AreaTemplate_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Only room type changes matter here, because the view is grouped by room type.
            if (e.Value.PropertyName == "RoomType")
            {
                if (AreaTemplateListItemViewModelsCollectionView != null)
                {
                    AreaTemplateListItemViewModelsCollectionView.Refresh();
                }
            }
        }

        protected void AddAreaTemplate(object parameter)
        {
            // Expands the area template palette if it is registered, so the new template is
            // visible.
            PaletteData paletteData = PaletteManager.Instance.Palettes.FirstOrDefault(Palette => Palette.PaletteType == PaletteType.AreaTemplate);

            if (paletteData != null)
            {
                paletteData.IsExpanded = true;
            }

            this.Project.AddNewAreaTemplate();
            // Edit mode is queued at Render priority rather than set directly. It therefore
            // applies after the Add notification has inserted and selected the new item.
            this.EnqueDispatcherOperation(() =>
            {
                IsInEditMode = true;
            }, DispatcherPriority.Render);
        }

        protected void ExitEditMode(object parameter)
        {
            IsInEditMode = false;
        }

        private void FloorPlanViewCommonData_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Leaving the AreaTemplate handler clears the selection both here and in
            // ViewStateManager.
            if (e.Value.PropertyName == "SelectedHandlerType")
            {
                if (FloorPlanViewCommonData.GetInstance().SelectedHandlerType != HandlerType.AreaTemplate)
                {
                    this.SelectedAreaTemplate = null;
                    ViewStateManager.Instance.SelectedAreaTemplate = null;
                }
            }

            // A floor change re-queries command availability, re-raises SelectedFloor and
            // recomputes both warnings at once. All other property names are forwarded
            // asynchronously at Render priority.
            if (e.Value.PropertyName == "SelectedFloor")
            {
                RaiseCanExecuteChangedForSelectAllCommandAndDeleteFromCanvasCommand();
                this.OnPropertyChanged(e.Value.PropertyName);
                RefreshUnassignedAreaWarning();
                RefreshUnusedAndMissingDeviceWarning();
            }
            else
            {
                this.RaisePropertyChangedEventAsync(e.Value.PropertyName, DispatcherPriority.Render);
            }
        }

        private void ViewStateManager_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Takes on the shared selection, then re-raises SelectedAreaTemplate and the matching
            // item view model at Render priority so bindings re-read both.
            if (e.Value.PropertyName == "SelectedAreaTemplate")
            {
                this.SelectedAreaTemplate = ViewStateManager.Instance.SelectedAreaTemplate;
                this.RaisePropertyChangedEventAsync(e.Value.PropertyName, DispatcherPriority.Render);
                this.RaisePropertyChangedEventAsync(nameof(SelectedAreaTemplateListItemViewModel), DispatcherPriority.Render);
            }
        }

        private void RaiseCanExecuteChangedForSelectAllCommandAndDeleteFromCanvasCommand()
        {
            // The commands stay null until ConfigureCommands runs, and the selection can change
            // before that point.
            if (SelectAllCommand != null)
            {
                ((DelegateCommand<object>)SelectAllCommand).RaiseCanExecuteChanged();
            }

            if (DeleteFromCanvasCommand != null)
            {
                ((DelegateCommand<object>)DeleteFromCanvasCommand).RaiseCanExecuteChanged();
            }
        }

        private IEnumerable<Area> AreasWithShapeOnFloor()
        {
            // Deleted and instance areas are excluded. Distinct counts an area with several shapes
            // once.
            return SelectedFloor.ObservableGraphicalObjects.OfType<GraphicalArea>().Where(area => !area.IsDeleted && !area.IsInstanceArea)
                                                           .Select(graphicalArea => graphicalArea.AssociatedDomainObject).Distinct();
        }

        private void RefreshUnassignedAreaWarning()
        {
            // An area counts as unassigned when it has no template or its template is not a real
            // template (IsTemplate false). Without a selected floor, the flag reports everything
            // as assigned.
            IsAllFloorAreasAssigned = (SelectedFloor == null || !AreasWithShapeOnFloor().Any(area => (area.AssociatedAreaTemplate == null || !area.AssociatedAreaTemplate.IsTemplate)));

            // The tooltip is rebuilt only when a floor is selected. Example: 5 areas with 2
            // unassigned gives the format arguments 2 and 5.
            if (SelectedFloor != null)
            {
                int unassignedShapes = AreasWithShapeOnFloor().Distinct().Count(area => area.AssociatedAreaTemplate == null || !area.AssociatedAreaTemplate.IsTemplate);
                int totalShapes = AreasWithShapeOnFloor().Count();
                UnassignedAreaWarningToolTip = string.Format(
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ERROR_UNASSIGNED_AREA, null),
                    unassignedShapes,
                    totalShapes);
            }
        }

        private void RefreshUnusedAndMissingDeviceWarning()
        {
            // Only areas with a real template are checked. Without a selected floor, both flags
            // are false.
            IsAnyFloorAreaContainingUnusedDevices = SelectedFloor != null && AreasWithShapeOnFloor().Any(
                area => area.AssociatedAreaTemplate != null && area.AssociatedAreaTemplate.IsTemplate && area.IsAreaContainingUnusedDevices);

            IsAnyFloorAreaMissingDevices = SelectedFloor != null && AreasWithShapeOnFloor().Any(
                area => area.AssociatedAreaTemplate != null && area.AssociatedAreaTemplate.IsTemplate && area.IsAreaMissingDevices);
        }

        /// <summary>
        /// Returns the single selected AreaTemplate of current floor.
        /// </summary>
        /// <returns></returns>
        internal ProjectDomainObjectBase GetSingleSelectedAreaTemplateOfCurrrenFloor()
        {
            // Without a canvas there is no selection to inspect, so the result is null.
            if (FloorPlanViewCommonData.GetInstance().FloorPlanCanvas == null)
            {
                return null;
            }
            // The templates of all selected graphical areas are flattened and de-duplicated.
            IEnumerable<ProjectDomainObjectBase> selectedAreaTemplates = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanViewCommonData.GetInstance().FloorPlanCanvas).OfType<GraphicalArea>()
                .SelectMany(graphicalArea => graphicalArea.GetAssociatedTemplate()).Distinct();
            // A result is returned only when exactly one template remains. Three selected areas
            // all using template A give A; areas using A and B, or no areas at all, give null.
            if (selectedAreaTemplates.Count() == 1)
            {
                return selectedAreaTemplates.First();
            }
            return null;
        }

        protected override void OnDispose()
        {
            // Disposes every item view model and drops the list before the base class disposes.
            if (areaTemplateListItemViewModels != null)
            {
                areaTemplateListItemViewModels.ForEach(itemViewModel =>
                {
                    itemViewModel.Dispose();
                });
                areaTemplateListItemViewModels.Clear();
                areaTemplateListItemViewModels = null;
            }

            base.OnDispose();
        }
    }
}
