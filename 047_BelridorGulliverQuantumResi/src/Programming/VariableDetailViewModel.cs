/*
 * Holds the selected variable and its selected state for the detail panel, and runs the add, edit,
 * update and delete commands on those states. An ObjectSelectedEvent in the Variable context sets
 * SelectedVariableModelView, which in turn selects that variable's first state. A state's Mode
 * becomes Create when editing starts and goes back to Modify when the edit is committed or the
 * selection moves away. After a confirmed deletion the first remaining state is selected, and a UI
 * message tells VariableDetailView to focus that row.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// The view model for the variable detail view.
    /// </summary>
    public class VariableDetailViewModel : ViewModelBase
    {
        #region Field

        /// <summary>
        /// The current object to display in detail view.
        /// </summary>
        private VariableModelView selectedVariableModelView;

        /// <summary>
        /// The currently selected variable state.
        /// </summary>
        private VariableStateModelView selectedVariableStateModelView;

        #endregion

        #region Properties

        #region Command

        /// <summary>
        /// Gets the command to add a variable state.
        /// </summary>
        public System.Windows.Input.ICommand AddVariableStateCommand { get; private set; }

        /// <summary>
        /// Gets the command to edit a variable state.
        /// </summary>
        public System.Windows.Input.ICommand EditVariableStateCommand { get; private set; }

        /// <summary>
        /// Gets the command to update a variable state.
        /// </summary>
        public System.Windows.Input.ICommand UpdateVariableStateCommand { get; private set; }

        /// <summary>
        /// Gets the command to delete a variable state.
        /// </summary>
        public System.Windows.Input.ICommand DeleteVariableStateCommand { get; private set; }

        #endregion

        /// <summary>
        /// Gets or sets the selected variable state.
        /// </summary>
        /// <value>The selected variable state.</value>
        public VariableStateModelView SelectedVariableStateModelView
        {
            get
            {
                return this.selectedVariableStateModelView;
            }

            set
            {
                if (value != this.selectedVariableStateModelView)
                {
                    // Moving the selection off a state still in Create mode ends its edit by
                    // switching it to Modify, so selecting On while Off is being edited leaves Off
                    // in Modify.
                    if (this.selectedVariableStateModelView != null && this.selectedVariableStateModelView.Mode == ModelViewModes.Create)
                    {
                        this.selectedVariableStateModelView.Mode = ModelViewModes.Modify;
                    }

                    this.selectedVariableStateModelView = value;

                    this.RaisePropertyChangedEvent("SelectedVariableStateModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected variable.
        /// </summary>
        /// <value>The selected variable.</value>
        public VariableModelView SelectedVariableModelView
        {
            get
            {
                return this.selectedVariableModelView;
            }

            set
            {
                // Reselecting the same variable does nothing, so the current state selection is
                // kept.
                if (value != this.selectedVariableModelView)
                {
                    this.selectedVariableModelView = value;

                    if (this.selectedVariableModelView != null)
                    {
                        // A newly selected variable always starts on its first state, so states
                        // [Off, On] select Off, and the collection is expected to hold at least
                        // one state.
                        this.SelectedVariableStateModelView = this.selectedVariableModelView.VariableStateModelViewCollection[0];
                    }
                    else
                    {
                        // With no variable, the state selection is cleared as well, which also
                        // ends any Create-mode edit through the state setter.
                        this.SelectedVariableStateModelView = null;
                    }

                    // Raised after the state selection is already updated, so listeners that read
                    // both properties see a matching pair.
                    this.RaisePropertyChangedEvent("SelectedVariableModelView");
                }
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Configure all the commands defined in this viewmodel.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Base setup runs first. The edit, update and delete handlers get the command
            // parameter as a VariableStateModelView, while AddVariableState ignores its object
            // parameter.
            base.ConfigureCommands();

            this.EditVariableStateCommand = new DelegateCommand<VariableStateModelView>(this.EditVariableState);
            this.UpdateVariableStateCommand = new DelegateCommand<VariableStateModelView>(this.UpdateVariableState);
            this.DeleteVariableStateCommand = new DelegateCommand<VariableStateModelView>(this.DeleteVariableState);
            this.AddVariableStateCommand = new DelegateCommand<object>(this.AddVariableState);
        }

        /// <summary>
        /// Configure all the events the viewmodel subscribes to.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Only selections in the Variable context that carry a VariableModelView reach the
            // handler, and VariableMainViewModel uses the same filter to show the panel.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnSelectionChangeVariableModelView, args => args.UIContext == QuantumResiUIContext.Variable && args.Data is VariableModelView);
            // Deletions are filtered the same way, and the handler acts only once the last
            // variable is gone.
            this.SubscribeToEvent<ObjectDeletedEvent, UIEventArgs>(this.OnDeleteVariableModelView, args => args.UIContext == QuantumResiUIContext.Variable && args.Data is VariableModelView);
        }

        /// <summary>
        /// Called when selection changed.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnSelectionChangeVariableModelView(UIEventArgs args)
        {
            this.SelectedVariableModelView = args.Data as VariableModelView;
        }

        /// <summary>
        /// Called when a variable is deleted.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnDeleteVariableModelView(UIEventArgs args)
        {
            // Counts the selected root area's variables in
            // VariableModelViewCollectionWithoutVacationMode, and while any remain the current
            // selection is left as is.
            if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode.Count == 0)
            {
                this.SelectedVariableModelView = null;
            }
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// Adds the variable state.
        /// </summary>
        /// <param name="parameter">parameter is not used.</param>
        private void AddVariableState(object parameter)
        {
            // The state returned by AddNewVariableState becomes the selection, so its name box
            // gets focus as it loads, and a variable must already be selected.
            this.SelectedVariableStateModelView = this.SelectedVariableModelView.AddNewVariableState();
        }

        /// <summary>
        /// Edit a variable state.
        /// </summary>
        /// <param name="variableStateModelView">variableStateModelView.</param>
        private void EditVariableState(VariableStateModelView variableStateModelView)
        {
            // A null parameter keeps the current selection and puts that state into edit mode
            // instead.
            if (variableStateModelView != null)
            {
                this.SelectedVariableStateModelView = variableStateModelView;
            }

            // Create mode marks the selected state as being edited until UpdateVariableState
            // commits it or the selection moves on.
            this.SelectedVariableStateModelView.Mode = ModelViewModes.Create;
        }

        /// <summary>
        /// Update a variable state.
        /// </summary>
        /// <param name="variableStateModelView">variableStateModelView.</param>
        private void UpdateVariableState(VariableStateModelView variableStateModelView)
        {
            // Commits an edit by switching only a Create-mode state to Modify, and a null or
            // already-modified state is left alone.
            if (variableStateModelView != null && variableStateModelView.Mode == ModelViewModes.Create)
            {
                variableStateModelView.Mode = ModelViewModes.Modify;
            }

            if (this.SelectedVariableModelView != null)
            {
                if (this.SelectedVariableModelView.AssociatedPresetAssignmentModelView != null)
                {
                    // The variable's preset assignment gets a Level change notification, so
                    // anything bound to it re-reads after a state is updated.
                    this.SelectedVariableModelView.AssociatedPresetAssignmentModelView.OnPropertyChanged("Level");
                }
            }
        }

        /// <summary>
        /// Delete a variable state.
        /// </summary>
        /// <param name="variableStateModelView">variableStateModelView.</param>
        private void DeleteVariableState(VariableStateModelView variableStateModelView)
        {
            // Nothing happens unless the user answers Yes, and the message includes the state's
            // name, so the parameter must not be null.
            if (this.MessageDialogService.ShowYesNo(
                    languageManager.GetString(I18NStringKey.KeypadDeleteConfirmationMessage, variableStateModelView.Name),
                    CustomDialogIcons.Warning) == CustomDialogResults.Yes)
            {
                try
                {
                    // If Delete throws PreValidationException, the reselection and message below
                    // are skipped and the exception text is shown as an error.
                    variableStateModelView.Delete();

                    // The first remaining state becomes selected, so deleting On from [Off, On,
                    // Dim] selects Off.
                    this.SelectedVariableStateModelView = this.SelectedVariableModelView.VariableStateModelViewCollection[0];

                    // Carries this view model's UIContext, so only the VariableDetailView with the
                    // same context focuses the new selection.
                    UICommunicationEventArgs args = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.BringVariableStateIntoView);
                    this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                }
                catch (Infrastructure.BusinessRuleFramework.PreValidationException ex)
                {
                    this.MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        #endregion
    }
}
