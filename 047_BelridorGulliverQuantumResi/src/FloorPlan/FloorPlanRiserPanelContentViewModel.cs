/*
 * Keeps a panel list of the project's risers in step with the project's riser collection and with
 * the shared floor-plan state, and carries out the panel's commands against the project. The
 * Risers list is filled once, on first read, from the project's risers without the unspecified
 * one; from then on the project's add, remove and move notifications are replayed onto it.
 * SelectedRiser is mirrored both ways with the FloorPlanViewCommonData singleton, whose change
 * notifications also drive command availability and the unassigned-area warning. Removing a riser
 * from a floor or from the project first asks for confirmation, then hands its default areas to
 * the project's unspecified riser.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

/// <summary>
/// View model for the riser palette; ConfigureCommands must run before the command properties are
/// used, as they stay null until then.
/// </summary>
public class FloorPlanRiserPanelContentViewModel : ViewModelBase, IPaletteViewModel
{
    /// <summary>
    /// Mirrored into FloorPlanViewCommonData.SelectedRiser by the setter below.
    /// </summary>
    private Riser selectedRiser;
    /// <summary>
    /// Set by RiserSelectCommand to whether the clicked riser was already the selected one.
    /// </summary>
    private bool riserReSelected;
    private string unassignedAreaWarningToolTip;
    /// <summary>
    /// Created on the first read of Risers; null until then.
    /// </summary>
    private ObservableCollection<Riser> risers;
    /// <summary>
    /// Starts true, so no warning shows before the first refresh in Initialize.
    /// </summary>
    private bool isAllFloorAreasAssigned = true;
    /// <summary>
    /// The singleton keeps a reference to this instance through this handler until OnDispose
    /// removes it.
    /// </summary>
    public FloorPlanRiserPanelContentViewModel()
    {
        FloorPlanViewCommonData.GetInstance().PropertyChanged += FloorPlanViewCommonData_PropertyChanged;
    }

    public PaletteType PaletteType => PaletteType.Riser;

    public ObservableCollection<Riser> Risers
    {
        get
        {
            if (risers == null)
            {
                // Unspecified risers are left out, so this list is shorter than the project
                // collection by those items; the Move handler below relies on that offset.
                risers = new ObservableCollection<Riser>(Belridor.Gulliver.DomainObjects.Project.Fetch().ObservableRisers.Where((Riser riser) => !riser.IsUnspecifiedRiser));
                // Registered only on the first read, at the same moment the snapshot is taken, so
                // no project change falls between the copy and the listener.
                AddCollectionChangeListener(Belridor.Gulliver.DomainObjects.Project.Fetch().ObservableRisers, ObservableRisersCollection_PropertyChanged);
            }

            return risers;
        }
    }

    public Riser SelectedRiser
    {
        get
        {
            return selectedRiser;
        }

        set
        {
            // When the shared data reports a SelectedRiser change, its handler assigns the same
            // value back here, and this check ends that exchange.
            if (selectedRiser != value)
            {
                selectedRiser = value;
                FloorPlanViewCommonData.GetInstance().SelectedRiser = selectedRiser;
                // Both commands depend on SelectedRiser, so their enabled state is re-queried
                // whenever it changes.
                RaiseCanExecuteChanged<object>(SelectAllCommand);
                RaiseCanExecuteChanged<object>(DeleteFromFloorPlanCommand);
                RaisePropertyChangedEventAsync("SelectedRiser");
            }
        }
    }

    /// <summary>
    /// Read through to the shared data on every access; the floor-change handler raises its
    /// notification.
    /// </summary>
    public GraphicalSheet SelectedFloor
    {
        get
        {
            return FloorPlanViewCommonData.GetInstance().SelectedFloor;
        }
    }

    public IShape FloorPlanCanvas => FloorPlanViewCommonData.GetInstance().FloorPlanCanvas;

    public string UnassignedAreaWarningToolTip
    {
        get
        {
            return unassignedAreaWarningToolTip;
        }
        set
        {
            if (unassignedAreaWarningToolTip != value)
            {
                unassignedAreaWarningToolTip = value;
                OnPropertyChanged("UnassignedAreaWarningToolTip");
            }
        }
    }

    /// <summary>
    /// True when no floor is selected or every live, non-instance area on the floor has a real
    /// riser.
    /// </summary>
    public bool IsAllFloorAreasAssigned
    {
        get
        {
            return isAllFloorAreasAssigned;
        }
        set
        {
            if (isAllFloorAreasAssigned != value)
            {
                isAllFloorAreasAssigned = value;
                OnPropertyChanged("IsAllFloorAreasAssigned");
            }
        }
    }

    /// <summary>
    /// A change of this property is notified whenever the validity of a riser changes.
    /// Used by view to refresh the riser count.
    /// </summary>
    public bool RefreshRiserCount { get; set; } = false;

    /// <summary>
    /// All command properties are assigned in ConfigureCommands.
    /// </summary>
    public ICommand AddRiserCommand { get; private set; }

    public ICommand DeleteFromFloorPlanCommand { get; private set; }

    public ICommand DeleteFromProjectCommand { get; private set; }

    public ICommand SelectAllCommand { get; private set; }

    public ICommand RiserSelectCommand { get; private set; }

    public ICommand OpenColorPickerCommand { get; private set; }

    public override void Initialize()
    {
        base.Initialize();
        // Computes the warning for the floor already selected when the panel opens, since the
        // floor-change handler only runs on later changes.
        RefreshUnassignedAreaWarning();
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        AddRiserCommand = new DelegateCommand<object>(AddRiser);
        DeleteFromFloorPlanCommand = new DelegateCommand<object>(DeleteFromFloorPlan, CanDeleteFromFloorPlan);
        DeleteFromProjectCommand = new DelegateCommand<object>(DeleteFromProject);
        SelectAllCommand = new DelegateCommand<object>(SelectAll, CanSelectAll);
        RiserSelectCommand = new DelegateCommand<object>(CheckIfSameRiserSelected);
        OpenColorPickerCommand = new DelegateCommand<object>(OpenColorPicker);
    }

    private void CheckIfSameRiserSelected(object parameter)
    {
        if (parameter is Riser riser)
            riserReSelected = riser == SelectedRiser;
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // Only drops of the riser palette type reach OnRiserDropped.
        SubscribeToEvent<DragDropEvent, DragDropEventArgs, DragDropCommunicationType>(OnRiserDropped, DragDropCommunicationType.RiserDragDropInPalatte);
        SubscribeToUICommunicationEvent<UICommunicationEvent>(RiserValidityChanged, QuantumResiUICommunicationType.RiserValidityChanged, (UICommunicationEventArgs args) =>
        {
            // Validity changes raised in other UI contexts are ignored.
            return args.UIContext == QuantumResiUIContext.FloorPlan;
        });
    }

    private void OnRiserDropped(DragDropEventArgs dragDropEventArgs)
    {
        Riser draggedNodeData = dragDropEventArgs.DragDropData.DraggedItem as Riser;
        Riser dropPositionData = dragDropEventArgs.DragDropData.DropPosition as Riser;
        bool moveBefore = dragDropEventArgs.DragDropData.IsBeforeTargetPosition;
        // Drops where the dragged item or the target is not a riser are ignored.
        if (draggedNodeData != null && dropPositionData != null)
        {
            // The move runs later at background priority; the project's Move notification then
            // reorders Risers through the collection handler.
            RunOnUIThreadAsync(delegate
                {
                    (dropPositionData.BelridorParent as Belridor.Gulliver.DomainObjects.Project).MoveRiser(draggedNodeData, dropPositionData, moveBefore);
            }, DispatcherPriority.Background);
        }
    }

    private void RiserValidityChanged(UICommunicationEventArgs obj)
    {
        RefreshUnassignedAreaWarning();
        // RefreshRiserCount itself never changes; only the notification is raised, so the view
        // re-reads its count.
        this.OnPropertyChanged(nameof(RefreshRiserCount));
    }

    private void ObservableRisersCollection_PropertyChanged(Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs e)
    {
        if (e.Value.Action == NotifyCollectionChangedAction.Add)
        {
            // New project risers are appended to the end of this list.
            foreach (Riser item in e.Value.NewItems)
            {
                Risers.Add(item);
            }
            // The newest riser becomes selected unless the canvas is restricted.
            if (!((DrawingCanvas)FloorPlanViewCommonData.GetInstance().FloorPlanCanvas).IsRestricted)
                SelectedRiser = Risers.LastOrDefault();
        }
        else if (e.Value.Action == NotifyCollectionChangedAction.Remove)
        {
            foreach (Riser riser in e.Value.OldItems)
            {
                // Matched by reference; a riser not in this list, such as an unspecified one, is
                // skipped.
                Riser riserToBeDeleted = Risers.FirstOrDefault((Riser r) => r == riser);
                if (riserToBeDeleted != null)
                {
                    Risers.Remove(riserToBeDeleted);
                }
            }
        }
        else if (e.Value.Action == NotifyCollectionChangedAction.Move)
        {
            // Project indices are shifted down by one to fit this list, e.g. a project move from
            // index 3 to 1 becomes a move from 2 to 0 here.
            Risers.Move(e.Value.OldStartingIndex - 1, e.Value.NewStartingIndex - 1);
        }
    }

    private void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Switching to any handler other than Riser clears the riser selection.
        if (e.PropertyName == "SelectedHandlerType" && FloorPlanViewCommonData.GetInstance().SelectedHandlerType != HandlerType.Riser)
        {
            SelectedRiser = null;
        }
        else if (e.PropertyName == "SelectedFloor")
        {
            // The floor notification can arrive before ConfigureCommands has assigned the
            // commands, hence the null checks.
            if (DeleteFromFloorPlanCommand != null)
            {
                ((DelegateCommand<object>)DeleteFromFloorPlanCommand).RaiseCanExecuteChanged();
            }

            if (SelectAllCommand != null)
            {
                ((DelegateCommand<object>)SelectAllCommand).RaiseCanExecuteChanged();
            }

            // Re-raises SelectedFloor, which this class reads through from the shared data.
            OnPropertyChanged(e.PropertyName);
            RefreshUnassignedAreaWarning();
        }
        else if (e.PropertyName == "SelectedRiser")
        {
            // Pulls in selections made outside the panel; the setter's equality check stops the
            // echo.
            SelectedRiser = FloorPlanViewCommonData.GetInstance().SelectedRiser;
        }
        else
        {
            // Other shared properties, such as FloorPlanCanvas, are forwarded under the same name.
            RaisePropertyChangedEventAsync(e.PropertyName);
        }
    }

    private void OpenColorPicker(object parameter)
    {
        // The command parameter is an object array whose first item is the popup location as a
        // Point.
        object[] parameters = parameter as object[];
        if (SelectedRiser != null)
        {
            // Both color queries are deferred LINQ sequences, so they are evaluated when the popup
            // enumerates them and reflect the risers at that time.
            IEnumerable<string> allColorOptions = from item in ModelInfoController.GetController().Instance.RiserColorInfos
                                                  orderby item.SortOrder
                                                  select item.BackgroundColor.ToUpper();
            IEnumerable<string> usedColorOptions = from x in Belridor.Gulliver.DomainObjects.Project.Fetch().ObservableRisers
                                                   where !x.IsUnspecifiedRiser
                                                   select x.ColorInfo.BackgroundColor.ToUpper();
            string selectedColorOption = SelectedRiser.ColorInfo?.BackgroundColor;

            Dictionary<string, object> initializePopupParameters = new Dictionary<string, object>();

            initializePopupParameters.Add("AllColorOptions", allColorOptions);
            initializePopupParameters.Add("UsedColorOptions", usedColorOptions);
            initializePopupParameters.Add("SelectedColorOption", selectedColorOption);
            // The callbacks act on whatever SelectedRiser is when the popup invokes them, not on
            // the riser selected when it opened.
            initializePopupParameters.Add("OnSelectedColorOptionChanged", (Action<string>)OnSelectedRiserColorChanged);

            initializePopupParameters.Add("ShowName", true);
            initializePopupParameters.Add("Name", SelectedRiser.Name);
            initializePopupParameters.Add("OnNameChanged", (Action<string>)OnSelectedRiserNameChanged);

            initializePopupParameters.Add("OnLabelChanged", (Action<string>)OnSelectedRiserLabelChanged);
            initializePopupParameters.Add("Label", SelectedRiser.Label);

            // The dialog is prepared, then sent its parameters in the Riser UI context, then shown
            // at the given point.
            DialogHandle dialog = PrepareDialog("RiserColorPickerPopupView");
            UICommunicationEventArgs e = new UICommunicationEventArgs(QuantumResiUIContext.Riser, QuantumResiUICommunicationType.InitializeColorPicker, initializePopupParameters);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(e);
            Point location = (Point)parameters[0];
            ShowPopup(dialog, location);
        }
    }

    private void OnSelectedRiserColorChanged(string newSelectedColor)
    {
        if (SelectedRiser != null && newSelectedColor != null)
        {

            // Matched case-insensitively; if no color info matches, ColorInfo is set to null.
            SelectedRiser.ColorInfo = ModelInfoController.GetController().Instance.RiserColorInfos.FirstOrDefault(color => string.Compare(color.BackgroundColor, newSelectedColor, ignoreCase: true) == 0);
        }
    }

    private void OnSelectedRiserLabelChanged(string newLabel)
    {
        // A null or empty label is ignored, so clearing the text keeps the old label.
        if (SelectedRiser != null && !string.IsNullOrEmpty(newLabel))
        {
            SelectedRiser.Label = newLabel;
        }
    }

    private void OnSelectedRiserNameChanged(string newName)
    {
        // A null or empty name is ignored, so clearing the text keeps the old name.
        if (SelectedRiser != null && !string.IsNullOrEmpty(newName))
        {
            SelectedRiser.Name = newName;
        }
    }

    private bool CanSelectAll(object parameter)
    {
        Riser riser = SelectedRiser;
        int howManyAreas = 0;
        if (riser != null)
        {
            // E.g. a riser with areas on floors 1, 1 and 2 gives a count of 2 while floor 1 is
            // selected, which enables the command.
            howManyAreas = riser.GetAssignedGraphicalAreas().Where((GraphicalArea ga) => ga.DefaultParentFloor == SelectedFloor).Count();
        }
        return howManyAreas > 0;
    }

    private void SelectAll(object parameter)
    {
        // The command parameter is the riser row, which becomes the selection before its areas are
        // gathered.
        Riser riser = (Riser)parameter;
        SelectedRiser = riser;
        List<GraphicalObjectBase> graphicalAreas = new List<GraphicalObjectBase>();
        // Areas are found by scanning the floor's objects for this riser, not by asking the riser
        // for its assigned areas.
        graphicalAreas.AddRange(FloorPlanViewCommonData.GetInstance().SelectedFloor.GetGraphicalDomainObjects().OfType<GraphicalArea>().Where((GraphicalArea graphicalArea) => graphicalArea.AssociatedRiser == riser));
        // If the shared data reports this change, the handler above clears SelectedRiser, since
        // the new type is not Riser.
        FloorPlanViewCommonData.GetInstance().SelectedHandlerType = HandlerType.Pointer;
        // Clearing first makes the riser's areas the whole selection rather than adding to it.
        FloorPlanRenderer.Instance.ClearSelection(FloorPlanViewCommonData.GetInstance().SelectedFloor);
        FloorPlanRenderer.Instance.SelectShapes(FloorPlanCanvas, graphicalAreas);
    }

    private void AddRiser(object parameter)
    {
        PaletteData palette = PaletteManager.Instance.Palettes.FirstOrDefault((PaletteData Palette) => Palette.PaletteType == PaletteType.Riser);
        if (palette != null)
        {
            // The palette is expanded so the new riser is visible.
            palette.IsExpanded = true;
        }

        // The project's Add notification then appends the riser to Risers and selects it.
        Belridor.Gulliver.DomainObjects.Project.Fetch().AddNewRiser();
    }

    private bool CanDeleteFromFloorPlan(object parameter)
    {
        return SelectedFloor != null && SelectedRiser != null;
    }

    private void DeleteFromFloorPlan(object parameter)
    {
        Riser riser = (Riser)parameter;
        Riser unspecifiedRiser;
        // Selected before the dialog, so the panel highlights the riser the confirmation names.
        SelectedRiser = riser;
        if (CheckIfCanBeDeleted(riser, false))
        {
            try
            {
                unspecifiedRiser = Belridor.Gulliver.DomainObjects.Project.Fetch().GetUnspecifiedRiser();
                // ToList takes a copy before areas are unassigned inside the loop, so the loop
                // does not run over a sequence it is changing.
                riser.GetAssignedGraphicalAreas().Where((GraphicalArea ga) => ga.DefaultParentFloor == FloorPlanViewCommonData.GetInstance().SelectedFloor).ToList().ForEach(delegate (GraphicalArea area)
                {
                    // Only default graphical objects move to the unspecified riser; other areas
                    // keep this riser, which also stays in the project.
                    if (area.IsDefaultGraphicalObject)
                    {
                        riser.UnassignGraphicalObject(area);
                        unspecifiedRiser.AssignGraphicalArea(area);
                    }
                });
            }
            catch (PreValidationException ex)
            {
                PreValidationException vEx = ex;
                base.MessageDialogService.ShowError(vEx.Message, false);
            }
        }
    }

    private void DeleteFromProject(object parameter)
    {
        Riser riser = (Riser)parameter;
        Riser unspecifiedRiser;
        SelectedRiser = riser;
        if (CheckIfCanBeDeleted(SelectedRiser, true))
        {
            try
            {
                unspecifiedRiser = Belridor.Gulliver.DomainObjects.Project.Fetch().GetUnspecifiedRiser();
                // Covers every floor, unlike the floor-only removal above.
                riser.GetAssignedGraphicalAreas().ToList().ForEach(delegate (GraphicalArea area)
                {
                    if (area.IsDefaultGraphicalObject)
                    {
                        riser.UnassignGraphicalObject(area);
                        unspecifiedRiser.AssignGraphicalArea(area);
                    }
                });
                // Reached only after all areas were reassigned without a validation exception.
                riser.Delete();
            }
            catch (PreValidationException ex)
            {
                PreValidationException vEx = ex;
                base.MessageDialogService.ShowError(vEx.Message, false);
            }
        }
    }

    internal ProjectDomainObjectBase GetSingleSelectedRiserOfCurrrenFloor()
    {
        if (FloorPlanViewCommonData.GetInstance().FloorPlanCanvas != null)
        {
            // Returns the riser of the first selected area after duplicates are removed, e.g.
            // areas of risers A, A and B give A; null when no area is selected or there is no
            // canvas.
            return FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanViewCommonData.GetInstance().FloorPlanCanvas).OfType<GraphicalArea>().Select((GraphicalArea graphicalArea) => graphicalArea.AssociatedRiser).Distinct().FirstOrDefault();
        }

        return null;
    }

    private bool CheckIfCanBeDeleted(Riser riser, bool isDeleteFromProject)
    {
        bool returnValue = false;
        if (riser != null)
        {
            string message;
            CustomDialogResults result;
            // The floor message uses SelectedFloor.Name; that command can only execute while a
            // floor is selected.
            if (isDeleteFromProject == false)
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DeleteRiserFromActiveFloorConfirmationMessage, riser.Name, SelectedFloor.Name);
                result = base.MessageDialogService.ShowDeleteCancel(message, CustomDialogProminentButton.None);
            }
            else
            {
                message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DeleteRiserFromProjectConfirmationMessage, riser.Name);
                result = base.MessageDialogService.ShowDeleteAllCancel(message, CustomDialogProminentButton.None);
            }

            // Only a Delete answer confirms; every other result cancels, and a null riser returns
            // false without any dialog.
            returnValue = result == CustomDialogResults.Delete;
        }
        return returnValue;
    }

    protected override void OnDispose()
    {
        FloorPlanViewCommonData.GetInstance().PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
        // Undoes the two subscriptions made in the constructor and the Risers getter.
        RemoveCollectionChangeListener(Belridor.Gulliver.DomainObjects.Project.Fetch().ObservableRisers, ObservableRisersCollection_PropertyChanged);
        base.OnDispose();
    }

    private void RefreshUnassignedAreaWarning()
    {
        // E.g. five areas on the floor, two of them with no riser or the unspecified riser, give
        // false and a count of 2 below.
        IsAllFloorAreasAssigned = SelectedFloor == null || !AreasWithShapeOnFloor().Any((GraphicalArea area) => area.AssociatedRiser is null || area.AssociatedRiser.IsUnspecifiedRiser);

        // The tooltip is only rewritten while the warning is shown and otherwise keeps its last
        // text.
        if (SelectedFloor != null && !IsAllFloorAreasAssigned)
        {
            int unassignedAreaCount = AreasWithShapeOnFloor().Distinct().Count((GraphicalArea area) => area.AssociatedRiser is null || area.AssociatedRiser.IsUnspecifiedRiser);
            UnassignedAreaWarningToolTip = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreaUnassignedToARiserMessage, unassignedAreaCount);
        }
    }

    private IEnumerable<GraphicalArea> AreasWithShapeOnFloor()
    {
        // Deleted and instance areas do not count; callers check SelectedFloor for null first, as
        // this reads it directly.
        return SelectedFloor.ObservableGraphicalObjects.OfType<GraphicalArea>().Where(area => !area.IsDeleted && !area.IsInstanceArea).Distinct();
    }
}
