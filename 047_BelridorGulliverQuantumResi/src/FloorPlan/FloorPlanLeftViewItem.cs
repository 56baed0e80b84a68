/*
 * Backs one floor-plan sheet in the left list. It mirrors the name of the sheet's parent floor,
 * renames that floor, or moves the sheet (or every sheet on its floor) into a new or chosen floor.
 * It also toggles the selected RFI's assignment to the sheet's area. Initialize must run before
 * use, because it subscribes to the shared FloorPlanViewCommonData singleton and to the sheet's
 * own change events; OnDispose removes those handlers and drops the sheet. Every floor edit ends
 * by resyncing FloorName from the sheet's actual parent floor, so a rejected rename or move shows
 * the name that survived.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class FloorPlanLeftViewItem : ViewModelBase
    {
        /// <summary>
        /// True while the user must confirm assigning the selected RFI to an area whose child areas
        /// already carry it. It is set by AssignRFIOnFloor and cleared by confirm, cancel, a second
        /// click, or a change of the selected RFI.
        /// </summary>
        private bool isRFIAssignmentConfirmationRequired;

        private FloorPlanLeftViewItem selectedFloorArea;

        private string floorName;

        /// <summary>
        /// Set only while AddNewFloorAndMoveSheet restores FloorName and shows its error, so
        /// CommitChanges does nothing during that window.
        /// </summary>
        private bool newFloorCreationExecuted;

        private bool isFloorNameSearchPopupOpen;

        public GraphicalSheet GraphicalSheet { get; private set; }

        /// <summary>
        /// Picking a floor item here moves this sheet, or all its siblings when
        /// ApplyToAllSiblingSheets is set, into that item's parent floor. Setting null only clears
        /// the selection.
        /// </summary>
        public FloorPlanLeftViewItem SelectedFloorArea
        {
            get
            {
                return selectedFloorArea;
            }

            set
            {
                if (value != selectedFloorArea)
                {
                    selectedFloorArea = value;

                    if (selectedFloorArea != null) MoveSheetInFloor(selectedFloorArea.GraphicalSheet.ParentFloor);

                    OnPropertyChanged(nameof(SelectedFloorArea));
                }
            }
        }

        public string FloorName
        {
            get
            {
                return floorName;
            }

            set
            {
                // The value is trimmed before any check, so "  F2 " is stored as "F2", while an
                // empty or whitespace-only name is ignored and the previous name stays.
                var trimmedName = value.Trim();
                if (floorName != trimmedName && !string.IsNullOrEmpty(trimmedName))
                {
                    floorName = trimmedName;
                    OnPropertyChanged(nameof(FloorName));
                }
            }
        }

        /// <summary>
        /// When true, a rename changes the shared floor itself and a move takes every sheet of the
        /// current floor along; when false, only this sheet is affected.
        /// </summary>
        public bool ApplyToAllSiblingSheets { get; set; }

        public bool IsRFIAssignedOnFloor
        {
            get
            {
                var viewCommonData = FloorPlanViewCommonData.GetInstance();

                // Computed on every read from the shared selection and the area's associated RFIs;
                // it has no backing field, so callers raise its change notification explicitly.
                return viewCommonData.SelectedRFI is not null &&
                    GraphicalSheet.AssociatedDomainObject.GetAssociatedRFIs().Contains(viewCommonData.SelectedRFI);
            }
        }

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
                    // Leaving the confirmation state refreshes the checkbox binding, since the
                    // tentative click may not have changed the actual assignment.
                    if (!isRFIAssignmentConfirmationRequired)
                        OnPropertyChanged(nameof(IsRFIAssignedOnFloor));
                }
            }
        }

        public bool IsFloorNameSearchPopupOpen
        {
            get
            {
                return isFloorNameSearchPopupOpen;
            }

            set
            {
                // Raises the notification on every set, even when the value is unchanged.
                isFloorNameSearchPopupOpen = value;
                OnPropertyChanged(nameof(IsFloorNameSearchPopupOpen));
            }
        }

        public ICommand AssignRFIOnFloorCommand { get; private set; }

        public ICommand ConfirmRFIAssignmentCommand { get; private set; }

        public ICommand CancelRFIAssignmentCommand { get; private set; }

        public ICommand AddNewFloorAndMoveSheetCommand { get; private set; }

        public ICommand UpdateFloorNameCommand { get; private set; }

        public FloorPlanLeftViewItem(GraphicalSheet graphicalFloorPlan)
        {
            GraphicalSheet = graphicalFloorPlan;

            // A sheet without a domain object leaves FloorName null until the
            // AssociatedDomainObject change event supplies one.
            if (GraphicalSheet.AssociatedDomainObject != null)
                FloorName = GraphicalSheet.ParentFloor.Name;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Removing each handler before adding it keeps a repeated Initialize from subscribing
            // twice to the long-lived singleton and sheet.
            FloorPlanViewCommonData.GetInstance().PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
            FloorPlanViewCommonData.GetInstance().PropertyChanged += FloorPlanViewCommonData_PropertyChanged;
            GraphicalSheet.PropertyChanged -= GraphicalFloorPlan_PropertyChanged;
            GraphicalSheet.PropertyChanged += GraphicalFloorPlan_PropertyChanged;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            FloorPlanViewCommonData.GetInstance().PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
            GraphicalSheet.PropertyChanged -= GraphicalFloorPlan_PropertyChanged;
            GraphicalSheet = null;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            AssignRFIOnFloorCommand = new DelegateCommand<object>(AssignRFIOnFloor);
            ConfirmRFIAssignmentCommand = new DelegateCommand<object>(ConfirmRFIAssignment);
            CancelRFIAssignmentCommand = new DelegateCommand<object>(CancelRFIAssignment);
            AddNewFloorAndMoveSheetCommand = new DelegateCommand<object>(AddNewFloorAndMoveSheet);
            UpdateFloorNameCommand = new DelegateCommand<object>(UpdateFloorName);
        }

        private void FloorPlanViewCommonData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Selecting a different RFI invalidates the checkbox state and abandons any pending
            // confirmation.
            if (e.PropertyName == nameof(FloorPlanViewCommonData.SelectedRFI))
            {
                OnPropertyChanged(nameof(IsRFIAssignedOnFloor));
                IsRFIAssignmentConfirmationRequired = false;
            }
        }

        private void AssignRFIOnFloor(object obj)
        {
            // Assign Or Unassign RFI from Area rectangle when user clicks checkbox
            var selectedRFI = FloorPlanViewCommonData.GetInstance().SelectedRFI;
            try
            {
                // A click while a confirmation is pending just dismisses it. Otherwise a direct
                // assignment is removed; overlap with child areas already linked to the RFI asks
                // for confirmation; and an area with no such overlap is assigned directly.
                if (IsRFIAssignmentConfirmationRequired)
                {
                    IsRFIAssignmentConfirmationRequired = false;
                }
                else if (selectedRFI.AssignedAreas.Contains(GraphicalSheet.AssociatedDomainObject))
                {
                    selectedRFI.UnassignArea(GraphicalSheet.AssociatedDomainObject);
                }
                else if (GraphicalSheet.AssociatedDomainObject.GetAllChildAreas(false).Any(area => selectedRFI.GetAreasAssociatedWithRFI().Contains(area)))
                {
                    IsRFIAssignmentConfirmationRequired = true;
                }
                else
                {
                    selectedRFI.AssignArea(GraphicalSheet.AssociatedDomainObject);
                }
            }
            catch (BusinessRuleException ex)
            {
                // A rejected change re-reads the assignment, so the checkbox reverts to the real
                // state.
                MessageDialogService.ShowError(ex.Message);
                OnPropertyChanged(nameof(IsRFIAssignedOnFloor));
            }
        }

        private void ConfirmRFIAssignment(object obj)
        {
            var RFI = FloorPlanViewCommonData.GetInstance().SelectedRFI;
            try
            {
                // Assign rectangle to RFI.
                RFI.AssignArea(GraphicalSheet.AssociatedDomainObject);
            }
            catch (BusinessRuleException ex)
            {
                MessageDialogService.ShowError(ex.Message);
                OnPropertyChanged(nameof(IsRFIAssignedOnFloor));
            }
            // Cleared whether or not the assignment succeeded.
            IsRFIAssignmentConfirmationRequired = false;
        }

        private void CancelRFIAssignment(object obj)
        {
            IsRFIAssignmentConfirmationRequired = false;
            OnPropertyChanged(nameof(IsRFIAssignedOnFloor));
        }

        private void GraphicalFloorPlan_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var RFI = FloorPlanViewCommonData.GetInstance().SelectedRFI;
            // An assignment change on the sheet updates the checkbox, and it ends the confirmation
            // once the RFI is actually assigned. A change of domain object or parent floor resyncs
            // FloorName instead.
            if (RFI is not null && e.PropertyName == nameof(Area.ObservableAssignedRFIAreaAssociations))
            {
                var isRFIAssigned = GraphicalSheet.AssociatedDomainObject.GetAssociatedRFIs().Contains(RFI);

                if (isRFIAssigned) IsRFIAssignmentConfirmationRequired = false;
                OnPropertyChanged(nameof(IsRFIAssignedOnFloor));
            }
            else if (e.PropertyName == nameof(GraphicalSheet.AssociatedDomainObject) && GraphicalSheet.AssociatedDomainObject != null)
            {
                var floorArea = GraphicalSheet.ParentFloor;
                if (floorArea != null)
                    FloorName = floorArea.Name;
            }
            else if (e.PropertyName == nameof(GraphicalSheet.ParentFloor) && GraphicalSheet.AssociatedDomainObject != null)
            {
                FloorName = GraphicalSheet.ParentFloor.Name;
            }
        }

        private void UpdateFloorName(object obj)
        {
            var newFloorName = obj as string;
            // Without a string parameter, the FloorName already held is committed as it stands.
            if (string.IsNullOrEmpty(newFloorName))
            {
                newFloorName = floorName;
            }
            else
            {
                FloorName = newFloorName.Trim();
            }

            CommitChanges();
        }

        private void AddNewFloorAndMoveSheet(object obj)
        {
            Area newFloor = null;
            try
            {
                // A floor is created only when the typed name differs from the current parent
                // floor, so typing the current name does nothing.
                if (GraphicalSheet.ParentFloor.Name != FloorName)
                {
                    // The new floor is added under the project's root area and takes the typed
                    // name.
                    newFloor = Project.Fetch().GetRootArea().AddNewArea(FloorName);

                    MoveSheetInFloor(newFloor);
                }
            }
            catch (PreValidationException ex)
            {
                // On a duplicate name, a floor created here that is still empty is deleted, so no
                // empty floor is left behind.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DuplicateName &&
                    newFloor is not null &&
                    !newFloor.GetAllChildAreas(false).Any())
                {
                    newFloor.Delete();
                }

                // FloorName is put back to the current floor's name before the error is shown.
                newFloorCreationExecuted = true;
                FloorName = GraphicalSheet.ParentFloor.Name;
                MessageDialogService.ShowError(ex.Message);
                newFloorCreationExecuted = false;
            }
        }

        internal void CommitChanges()
        {
            // Acts only when the sheet still exists and the typed name differs from the live
            // parent floor name.
            if (!newFloorCreationExecuted &&
                GraphicalSheet != null &&
                !GraphicalSheet.IsDeleted &&
                FloorName != GraphicalSheet.ParentFloor.Name)
            {
                try
                {
                    // The floor itself is renamed when all siblings are targeted or this sheet is
                    // the floor's only child area. Otherwise the sheet is split off: renaming one
                    // of three sheets on "Level 1" to "Mezz" creates floor "Mezz" holding just
                    // that sheet.
                    if (ApplyToAllSiblingSheets ||
                        GraphicalSheet.ParentFloor.GetAllChildAreas(false).Count == 1)
                        GraphicalSheet.ParentFloor.Name = FloorName;
                    else
                        AddNewFloorAndMoveSheet(null);
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
                finally
                {
                    // Runs after success or failure, so a rejected rename shows the old name
                    // again.
                    var floorArea = GraphicalSheet.ParentFloor;
                    if (floorArea is not null) FloorName = floorArea.Name;
                }
            }
        }

        private void MoveSheetInFloor(Area floorArea)
        {
            try
            {
                // The sibling list is read from the floor before any move, so the loop works over
                // the original set.
                var graphicalSheetsToMove = !ApplyToAllSiblingSheets
                    ? new System.Collections.Generic.List<GraphicalSheet> { GraphicalSheet }
                    : GraphicalSheet.ParentFloor.GetGraphicalSheets();

                if (ApplyToAllSiblingSheets)
                {
                    // Moving several sheets runs inside a SuspendValidationsBlock, which the using
                    // statement ends after the last move; a single sheet is moved with validation
                    // active.
                    using (var suspendBlock = Singleton<BusinessRuleManager>.Instance.SuspendValidationsBlock())
                    {
                        foreach (var graphicalSheet in graphicalSheetsToMove)
                        {
                            floorArea.MoveArea(graphicalSheet.AssociatedDomainObject);
                        }
                    }
                }
                else
                {
                    foreach (var graphicalSheet in graphicalSheetsToMove)
                    {
                        floorArea.MoveArea(graphicalSheet.AssociatedDomainObject);
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // Because this catch handles move failures, the catch in AddNewFloorAndMoveSheet
                // only sees failures from creating the floor. An empty target floor rejected for a
                // duplicate name is deleted here.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DuplicateName &&
                    floorArea is not null &&
                    !floorArea.GetAllChildAreas(false).Any())
                {
                    floorArea.Delete();
                }

                MessageDialogService.ShowError(ex.Message);
            }
            finally
            {
                // Resyncs FloorName from wherever the sheet ended up, after success or failure.
                var parentFloor = GraphicalSheet.ParentFloor;
                if (parentFloor is not null) FloorName = parentFloor.Name;
            }
        }

        private void HandlePrevalidationException(PreValidationException ex)
        {
            MessageDialogService.ShowError(ex.Message);
        }
    }
}
