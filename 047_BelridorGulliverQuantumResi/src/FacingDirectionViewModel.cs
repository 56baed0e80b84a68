/*
 * Lets the user keep the project's facade facing directions in a grid. Cell edits arrive through
 * FacingDirectionPropertyModifiedCommand. An edit on a row with no facade creates one, and any
 * other edit renames or re-angles the selected one. If validation fails, a facade created by that
 * edit is deleted again. Selection comes from grid clicks and from selection events, and it drives
 * whether delete is enabled. The add and delete commands and the calculator command work on the
 * HyperionInfoModelView that Initialize takes from the project.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;



namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Defines the facing direction view model for the design tool module for QuantumResi.
    /// Implements the <see cref="Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase" />
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase" />
    public class FacingDirectionViewModel : ViewModelBase
    {
        /// <summary>
        /// The facade the grid edits target. Changing it also refreshes whether the delete command
        /// can run.
        /// </summary>
        private FacingDirectionModelView selectedFacingDirectionModelView;
        private HyperionInfoModelView hyperionInfoModelView;
        /// <summary>
        /// True only while one cell edit is being handled, and only if that edit created a new
        /// facade. A validation failure then knows to remove it.
        /// </summary>
        private bool isFacadeCreatedThroughEmptyRow;

        /// <summary>
        /// Matched against the grid's column identifier to decide which facade property an edit
        /// changes.
        /// </summary>
        private const string FACADENAMEPROPERTYNAME = "FacadeName";
        private const string FACADEANGLEPROPERTYNAME = "FacadeAngle";
        /// <summary>
        /// A folder under the read-only files path. It is opened through the shell, not read by
        /// this class.
        /// </summary>
        private const string FacadeAngleCalculatorFolder = "Facade Angle Calculator";

        #region Properties

        /// <summary>
        /// Gets or sets the selected facing direction.
        /// </summary>
        public FacingDirectionModelView SelectedFacingDirectionModelView
        {
            get
            { return selectedFacingDirectionModelView; }
            set
            {
                // Setting the same facade again raises no events.
                if (selectedFacingDirectionModelView != value)
                {
                    selectedFacingDirectionModelView = value;
                    // The null check lets the setter run before ConfigureCommands has created the
                    // command.
                    if (DeleteFacadeCommand != null)
                        ((DelegateCommand<object>)DeleteFacadeCommand).RaiseCanExecuteChanged();

                    RaisePropertyChangedEvent("SelectedFacingDirectionModelView");
                }
            }
        }

        /// <summary>
        /// Gets the hyperion info model view.
        /// </summary>
        public HyperionInfoModelView HyperionInfoModelView
        {
            get { return hyperionInfoModelView; }
        }

        /// <summary>
        /// Gets the FacingDirectionPropertyModifiedCommand.
        /// </summary>
        public ICommand FacingDirectionPropertyModifiedCommand { get; private set; }

        /// <summary>
        /// Gets the AddFacadeCommand.
        /// </summary>
        public ICommand AddFacadeCommand { get; private set; }

        /// <summary>
        /// Gets the DeleteFacadeCommand.
        /// </summary>
        public ICommand DeleteFacadeCommand { get; private set; }

        /// <summary>
        /// Gets the ShowFacadeCalculationCommand.
        /// </summary>
        public ICommand ShowFacadeCalculationCommand { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Taken from the project singleton, so all later adds and deletes change that
            // project's facade collection.
            hyperionInfoModelView = ProjectModelView.GetInstance.DomainModelView.HyperionInfoModelView;
            // With no facades, the selection stays null and delete starts disabled.
            if (hyperionInfoModelView.FacingDirectionModelViewCollection.Count > 0)
                 SelectedFacingDirectionModelView = hyperionInfoModelView.FacingDirectionModelViewCollection[0];
        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            FacingDirectionPropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(FacingDirectionPropertyModified);
            AddFacadeCommand = new DelegateCommand<object>(AddFacade);
            // Delete is enabled only while a facade is selected.
            DeleteFacadeCommand = new DelegateCommand<object>(DeleteFacade, CanExecuteDeleteFacadeCommand);
            ShowFacadeCalculationCommand = new DelegateCommand<object>(ShowFacadeCalculation);
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Only selection events for this view model's UI context, and only those whose data is
            // a facing direction, reach the handler.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnFacingDirectionModelViewSelected, a => (a.UIContext == UIContext) && ((a as UIEventArgs<object>).Data is FacingDirectionModelView), false);
        }

        /// <summary>
        /// Called when [facing direction model view selected].
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnFacingDirectionModelViewSelected(UIEventArgs args)
        {
            // The cast cannot fail here because the subscription filter already checked the data
            // type.
            SelectedFacingDirectionModelView = (FacingDirectionModelView)((UIEventArgs<object>)args).Data;
        }

        private void FacingDirectionPropertyModified(DataGridCellArgs facingDirectionPropertyModifiedArgs)
        {
            // A row whose data context is not a facade, such as the grid's empty new row, gives
            // null, which leads to the creation path.
            FacingDirectionModelView newFacingDirectionModelView = facingDirectionPropertyModifiedArgs.DataContext as FacingDirectionModelView;

            // An edit with no column identifier is ignored.
            if (!String.IsNullOrEmpty(facingDirectionPropertyModifiedArgs.ColumnIdentifier))
            {
                AssignModifiedFacadeProperty(facingDirectionPropertyModifiedArgs.ColumnIdentifier, facingDirectionPropertyModifiedArgs.NewValue, newFacingDirectionModelView);
            }
        }

        private void AssignModifiedFacadeProperty(string columnIdentifier, object newValue, FacingDirectionModelView facingDirectionModelView)
        {
            try
            {
                // No facade means the edit was typed into an empty row, so the edit itself creates
                // the facade.
                if (facingDirectionModelView == null)
                {
                    switch (columnIdentifier)
                    {
                        case FACADENAMEPROPERTYNAME:
                            // The name is passed untrimmed. The flag is set only after the add
                            // returns, so a failure inside the add deletes nothing.
                            facingDirectionModelView = HyperionInfoModelView.AddNewFacingDirection(newValue.ToString());
                            isFacadeCreatedThroughEmptyRow = true;
                            break;

                        case FACADEANGLEPROPERTYNAME:
                            ushort tempAngle;
                            // The angle must parse as an unsigned 16-bit value. For example, "90"
                            // gives 90, while "-5", "abc" or "70000" fail, and then no facade is
                            // created.
                            if (ushort.TryParse((String)newValue, out tempAngle))
                            {
                                facingDirectionModelView = HyperionInfoModelView.AddNewFacingDirection();
                                facingDirectionModelView.Direction = tempAngle;
                                isFacadeCreatedThroughEmptyRow = true;
                            }
                            break;
                    }

                    // The new facade becomes the selection. When nothing was created, for example
                    // after a failed parse or an unknown column, the selection is set to null.
                    SelectedFacingDirectionModelView = facingDirectionModelView;
                }
                else
                {
                    // For an existing row, the change is written to the currently selected facade,
                    // not to the row's data context.
                    switch (columnIdentifier)
                    {
                        case FACADENAMEPROPERTYNAME:
                            // The name is trimmed on edit, so " North " is stored as "North".
                            SelectedFacingDirectionModelView.Name = newValue.ToString().Trim();
                            break;

                        case FACADEANGLEPROPERTYNAME:
                            ushort tempAngle;
                            // Text that does not parse leaves the old angle unchanged.
                            if (ushort.TryParse((String)newValue, out tempAngle))
                            {
                                SelectedFacingDirectionModelView.Direction = tempAngle;
                            }
                            break;
                    }
                }
            }
            catch (PreValidationException preEx)
            {
                // A facade created by this edit is deleted before the error is shown, so a
                // rejected value leaves no half-made row.
                if (isFacadeCreatedThroughEmptyRow)
                {
                    facingDirectionModelView.Delete();
                }
                MessageDialogService.ShowError(preEx.Message);
            }

            // Reset after every handled edit, so the next edit starts with no pending creation.
            isFacadeCreatedThroughEmptyRow = false;
        }

        /// <summary>
        /// Adds a facade.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void AddFacade(object parameter)
        {
            try
            {
                // Adds a facade with default values and selects it. Validation errors are shown
                // rather than thrown.
                SelectedFacingDirectionModelView = hyperionInfoModelView.AddNewFacingDirection();
            }
            catch (PreValidationException exception)
            {
                MessageDialogService.ShowError(exception.Message);
            }
        }

        private void ShowFacadeCalculation(object parameter)
        {
            // With UseShellExecute set, the folder path is handed to the shell, which opens it
            // with its default handler.
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo()
            {
                FileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, FacadeAngleCalculatorFolder),
                UseShellExecute = true
            };
            System.Diagnostics.Process.Start(info);
        }

        /// <summary>
        /// Determines whether this instance [can execute delete facade command] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute delete facade command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteDeleteFacadeCommand(object parameter)
        {
            // Returns true exactly when a facade is selected.
            bool execute = true;
            if (SelectedFacingDirectionModelView == null)
            {
                execute = false;
            }

            return execute;
        }

        /// <summary>
        /// Deletes the facade.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void DeleteFacade(object parameter)
        {
            // The facade to delete comes from the command parameter, not from the selection. Any
            // other parameter does nothing.
            var facingDirectionModelView = parameter as FacingDirectionModelView;

            // Deletes only after the user answers Yes to a localized confirmation that names the
            // facade. A validation failure during the delete is shown as an error.
            if (facingDirectionModelView != null && MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.QSPFacingDirectionDeleteConfirmation, facingDirectionModelView.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
            {
                try
                {
                    facingDirectionModelView.Delete();
                }
                catch (PreValidationException e)
                {
                    MessageDialogService.ShowError(e.Message);
                }
            }
        }
        #endregion
    }
}
