/*
 * Backs the partition walls grid for the area currently selected in the design context. Area
 * selection arrives through ObjectSelectedEvent, and the add, delete and cell-edit commands all
 * act on that area or on the wall they are given. A cell edit is routed by its column identifier
 * to a name, main-area or adjacent-area change on the edited wall. If the edited row has no wall,
 * one is created first. A PreValidationException from the edit is shown as an error instead of
 * propagating.
 */
using System;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Partition Walls View Model.
    /// </summary>
    public class PartitionWallsViewModel : WhereProgrammedAwareViewModelBase
    {
        private AreaModelView selectedArea;
        private PartitionWallModelView selectedPartitionWallModelView;

        public AreaModelView SelectedArea
        {
            get
            {
                return this.selectedArea;
            }

            set
            {
                if (this.selectedArea != value)
                {
                    this.selectedArea = value;
                    this.RaisePropertyChangedEvent(nameof(SelectedArea));
                }
            }
        }

        public PartitionWallModelView SelectedPartitionWallModelView
        {
            get { return this.selectedPartitionWallModelView; }
            set
            {
                if (this.selectedPartitionWallModelView != value)
                {
                    this.selectedPartitionWallModelView = value;
                    this.RaisePropertyChangedEvent(nameof(SelectedPartitionWallModelView));
                }
            }
        }

        public ICommand PartitionWallPropertyModifiedCommand { get; private set; }

        public ICommand AddNewPartitionWallCommand { get; private set; }

        public ICommand DeletePartitionWallCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.AddNewPartitionWallCommand = new DelegateCommand<object>(AddNewPartitionWall);
            this.DeletePartitionWallCommand = new DelegateCommand<object>(DeletePartitionWall, CanDeletePartitionWall);
            this.PartitionWallPropertyModifiedCommand = new DelegateCommand<object>(PartitionWallPropertyModified);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only selections made in the Design context whose data is an area reach
            // OnAreaSelected, so its cast always holds.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnAreaSelected, args => args.UIContext == UIContext.Design && args.Data is AreaModelView);
        }

        private void AddNewPartitionWall(object parameter)
        {
            // Does nothing until an area has been selected, because SelectedArea starts as null.
            if (this.SelectedArea == null)
            {
                return;
            }

            this.SelectedArea.AddNewPartitionWallModelView();
        }

        private bool CanDeletePartitionWall(object parameter)
        {
            // Keeps the command disabled unless its parameter is a partition wall.
            return parameter != null && parameter is PartitionWallModelView;
        }

        private void DeletePartitionWall(object parameter)
        {
            var partitionWallModelViewToDelete = (PartitionWallModelView)parameter;
            // The confirmation text is formatted with the wall's name. Only a Delete answer
            // removes the wall; cancelling leaves it untouched.
            var message = languageManager.GetString(DesignInfoI18NStringKeys.DeletePartitionWallConfirmationMessage, partitionWallModelViewToDelete.Name);
            if (MessageDialogService.ShowDeleteCancel(message, CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
            {
                partitionWallModelViewToDelete.Delete();
            }
        }

        private void PartitionWallPropertyModified(object parameter)
        {
            // The parameter must be DataGridCellArgs or this cast throws. A row whose DataContext
            // is not a wall yields null, which AssignModifiedPartitionWallProperty treats as a
            // request for a new wall.
            var dataGridCellArgs = (DataGridCellArgs)parameter;
            var cellPartitionWallModelView = dataGridCellArgs.DataContext as PartitionWallModelView;
            // Edits from columns without an identifier are ignored.
            if (!string.IsNullOrEmpty(dataGridCellArgs.ColumnIdentifier))
            {
                this.AssignModifiedPartitionWallProperty(dataGridCellArgs.ColumnIdentifier, dataGridCellArgs.NewValue, cellPartitionWallModelView);
            }
        }

        private void OnAreaSelected(UIEventArgs uiEventArgs)
        {
            this.SelectedArea = (AreaModelView)uiEventArgs.Data;
        }

        private void AssignModifiedPartitionWallProperty(string propertyPath, object newValue, PartitionWallModelView partitionWallModelView)
        {
            if (partitionWallModelView == null)
            {
                // An edit on a row that has no wall yet creates the wall in the selected area
                // before the value is applied.
                partitionWallModelView = this.SelectedArea.AddNewPartitionWallModelView();
            }

            // EditPartitionWallProperty writes to SelectedPartitionWallModelView, so the target
            // must be selected before the edit is applied.
            this.SelectedPartitionWallModelView = partitionWallModelView;

            object nameObj = null;
            object adjacentAreaObj = null;
            object mainAreaObj = null;
            try
            {
                // Matches column identifiers exactly. For any other identifier all three values
                // stay null, so the edit changes nothing, although the wall stays selected. For
                // example, a "Main Area" edit carrying an area reassigns only the main area.
                switch (propertyPath)
                {
                    case "Name":
                        nameObj = newValue;
                        break;
                    case "Main Area":
                        mainAreaObj = newValue;
                        break;
                    case "Adjacent Area":
                        adjacentAreaObj = newValue;
                        break;
                }

                this.EditPartitionWallProperty(nameObj, mainAreaObj, adjacentAreaObj);
            }
            catch (PreValidationException ex)
            {
                // Raising the change again for the area property makes the bound cell re-read the
                // wall's current area, so a refused choice does not stay on screen.
                this.MessageDialogService.ShowError(ex.Message);
                if (propertyPath.Equals("Main Area"))
                {
                    this.SelectedPartitionWallModelView.OnPropertyChanged("MainAreaModelView");
                }
                else if (propertyPath.Equals("Adjacent Area"))
                {
                    this.SelectedPartitionWallModelView.OnPropertyChanged("AdjacentAreaModelView");
                }
            }
        }

        private void EditPartitionWallProperty(object name, object mainArea, object adjacentArea)
        {
            // A value that is not an AreaModelView becomes null and leaves that area unchanged.
            var mainAreaModelView = mainArea as AreaModelView;
            var adjacentAreaModelView = adjacentArea as AreaModelView;
            // A null or empty name leaves the current name in place; any other value is stored
            // through ToString.
            if (name != null && !string.IsNullOrEmpty(name.ToString()))
            {
                this.SelectedPartitionWallModelView.Name = name.ToString();
            }

            if (mainAreaModelView != null)
            {
                this.SelectedPartitionWallModelView.MainAreaModelView = mainAreaModelView;
            }

            if (adjacentAreaModelView != null)
            {
                this.SelectedPartitionWallModelView.AdjacentAreaModelView = adjacentAreaModelView;
            }
        }
    }
}
