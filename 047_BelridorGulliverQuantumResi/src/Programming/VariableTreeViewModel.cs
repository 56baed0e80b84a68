/*
 * Backs the variable tree where users add, edit, update and delete programming variables, and
 * publishes the selected variable to the rest of the UI. The selected variable lives in one field.
 * Its property setter is the single path through which commands, incoming selection events and the
 * Define Variable action change that selection. Only one variable is meant to be in Edit mode at a
 * time: moving the selection away from an edited item, or adding a new one, first takes the edited
 * item out of Edit mode. The variable list is always read from the root area held by the
 * application view model.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    using System.Text;
    using Gulliver.QuantumResi.Common;
    using Gulliver.ModelViews;
    using System.Windows.Input;
    using Gulliver.Infrastructure.Utilities;
    using Gulliver.Infrastructure;
    using Gulliver.UIFramework.WpfCore.Events;
    using Gulliver.UIFramework.WpfCore;
    using Gulliver.Infrastructure.Configuration;
    using Gulliver.Infrastructure.BusinessRuleFramework;
    using Gulliver.UIFramework.WpfCore.Services;
    using Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Represents the view model for the variable tree view.
    /// </summary>
    public class VariableTreeViewModel : WhereProgrammedAwareViewModelBase
    {
        #region Fields

        /// <summary>
        /// Backing field for SelectedVariableModelView; every change goes through that property's
        /// setter so that the side effects happen.
        /// </summary>
        private VariableModelView selectedVariableModelView;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the command to add new variable.
        /// </summary>
        public ICommand AddVariableCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to edit variable.
        /// </summary>
        public ICommand EditVariableCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to update variable.
        /// </summary>
        public ICommand UpdateVariableCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command to delete variable.
        /// </summary>
        public ICommand DeleteVariableCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the selected root area parent model view.
        /// </summary>
        public static IRootAreaParentModelView SelectedRootAreaParentModelView
        {
            get
            {
                // Read from the application-wide singleton on every access, so the variable list
                // always follows whichever root area is currently selected.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView;
            }
        }

        /// <summary>
        /// Gets or sets the selected variable model view.
        /// </summary>
        public VariableModelView SelectedVariableModelView
        {
            get
            {
                return selectedVariableModelView;
            }

            set
            {
                // This equality guard also stops a loop: the ObjectSelectedEvent published below
                // reaches this class's own subscription, which assigns the same value back and so
                // does nothing.
                if (value != selectedVariableModelView)
                {
                    // The outgoing variable is only switched back to Read mode here; the
                    // collection is not refreshed as UpdateVariable does.
                    if (selectedVariableModelView != null && selectedVariableModelView.Mode == ModelViewModes.Edit)
                    {
                        selectedVariableModelView.Mode = ModelViewModes.Read;
                    }

                    selectedVariableModelView = value;

                    RaisePropertyChangedEvent("SelectedVariableModelView");
                    // CanOpenWhereProgrammedWindow depends on whether a variable is selected, so
                    // the command must re-query whenever the selection changes.
                    RaiseCanExecuteChanged<object>(this.OpenWhereProgrammedWindowCommand);

                    // Clearing the selection publishes nothing, so other views keep their last
                    // selected variable.
                    if (selectedVariableModelView != null)
                    {
                        UIEventArgs eventArgs = new UIEventArgs(QuantumResiUIContext.Variable, selectedVariableModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the variables collection.
        /// </summary>
        public FilteredCollection<VariableModelView> VariablesCollection
        {
            get
            {
                // Re-read on every get, so after a root area change the binding gets the new
                // area's list once the property is re-queried.
                return SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode;
            }
        }

        /// <summary>
        /// Gets the flag which determines whether variable scope is supported by the project.
        /// </summary>
        public bool IsVariableScopeSupported
        {
            get
            {
                // Depends only on the configured product type, not on the project contents.
                return GulliverConfiguration.Instance.ProductType.IsVariableScopeSupported();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Add takes an untyped parameter and ignores it; the other commands receive the
            // variable from the command parameter.
            this.AddVariableCommand = new DelegateCommand<object>(AddVariable);
            this.EditVariableCommand = new DelegateCommand<VariableModelView>(EditVariable);
            this.UpdateVariableCommand = new DelegateCommand<VariableModelView>(UpdateVariable);
            this.DeleteVariableCommand = new DelegateCommand<VariableModelView>(DeleteVariable);
        }

        /// <summary>
        /// Configures the event subscription.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Both subscriptions stay active for the life of the view model; the filters pass only
            // selections whose data is a variable and only the Define Variable action.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnVariableSelected, args => args.Data is VariableModelView);
            this.SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged, args => args.Data == ProgramAction.DefineVariable);
        }

        protected override bool CanOpenWhereProgrammedWindow(object parameter)
        {
            // Needs a selected variable in addition to whatever the base class requires.
            return SelectedVariableModelView != null && base.CanOpenWhereProgrammedWindow(parameter);
        }

        /// <summary>
        /// Handler method for open where programmed window command.
        /// </summary>
        /// <param name="parameter">Parameter as sent by command.</param>
        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            // The command parameter is ignored; the window is always opened for the current
            // selection.
            base.OpenWhereProgrammedWindow(SelectedVariableModelView);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Selects the first variable when the user switches to Define Variable and nothing is
        /// selected yet; an existing selection is kept, and an empty list leaves the selection
        /// null.
        /// </summary>
        private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            if (SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode.Count > 0 && SelectedVariableModelView == null)
            {
                this.SelectedVariableModelView = SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode.Values[0];
            }
        }

        private void OnVariableSelected(UIEventArgs args)
        {
            // The subscription filter already guarantees a variable here, so the cast does not
            // yield null.
            this.SelectedVariableModelView = args.Data as VariableModelView;
        }

        #endregion

        #region Command Handlers

        #region AddVariable

        /// <summary>
        /// Handler method for add variable command.
        /// </summary>
        /// <param name="parameter">Parameter as sent by command.</param>
        private void AddVariable(object parameter)
        {
            try
            {
                // A variable still in Edit mode is committed through UpdateVariable first, so at
                // most one item is ever in Edit mode.
                if (this.selectedVariableModelView != null && this.selectedVariableModelView.Mode == ModelViewModes.Edit)
                {
                    UpdateVariable(this.selectedVariableModelView);
                }

                // If AddNewVariable throws a PreValidationException, the catch below shows its
                // message and the selection stays where it was, although any pending edit has
                // already been committed.
                this.SelectedVariableModelView = SelectedRootAreaParentModelView.AddNewVariable();
                // Marks the new item as selected in this view's UI context; the setter above has
                // already published the selection event.
                this.SelectedVariableModelView.IsSelected[UIContext] = true;
            }
            catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message, false);
            }
        }

        #endregion

        #region EditVariable

        /// <summary>
        /// Handler method for edit variable command.
        /// </summary>
        /// <param name="variableModelView">Variable model view.</param>
        private void EditVariable(VariableModelView variableModelView)
        {
            // A null parameter means the edit applies to the current selection.
            if (variableModelView != null)
            {
                this.SelectedVariableModelView = variableModelView;
            }

            if (SelectedVariableModelView != null)
            {
                SelectedVariableModelView.Mode = ModelViewModes.Edit;
            }
        }

        #endregion

        #region UpdateVariable
        /// <summary>
        /// Handler method for Update Variable Command.
        /// </summary>
        /// <param name="variableModelView">Variable model view.</param>
        private void UpdateVariable(VariableModelView variableModelView)
        {
            // Does nothing for items that are not being edited, so calling it twice in a row is
            // harmless.
            if (variableModelView != null && variableModelView.Mode == ModelViewModes.Edit)
            {
                // The filtered collection is refreshed before the item returns to Read mode so
                // that the list reflects the edited values.
                SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode.RefreshValues();
                this.SelectedVariableModelView = variableModelView;
                variableModelView.Mode = ModelViewModes.Read;
            }
        }
        #endregion

        #region DeleteVariable

        /// <summary>
        /// Handler method for delete variable command.
        /// </summary>
        /// <param name="variableModelView">Variable model view.</param>
        private void DeleteVariable(VariableModelView variableModelView)
        {
            // The variable's name is inserted into the confirmation text; answering No, or passing
            // a null parameter, does nothing.
            if (variableModelView != null && MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.VariableDeleteMsg_S, variableModelView.Name), CustomDialogIcons.Question) == CustomDialogResults.Yes)
            {
                try
                {
                    variableModelView.Delete();
                    var eventArgs = new UIEventArgs(UIContext, variableModelView);
                    // Other views are told about the deletion through this view's UI context; this
                    // step is skipped when Delete throws.
                    EventMessenger.PublishEvent<ObjectDeletedEvent, UIEventArgs>(eventArgs);
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message, false);
                }

                // Runs whether or not the delete succeeded. For example, deleting the only
                // variable leaves Count at 0, so the selection is cleared.
                if (SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode.Count > 0)
                {
                    this.SelectedVariableModelView = SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode.Values[0];
                }
                else
                {
                    this.SelectedVariableModelView = null;
                }
            }
        }

        #endregion

        #endregion
    }

}
