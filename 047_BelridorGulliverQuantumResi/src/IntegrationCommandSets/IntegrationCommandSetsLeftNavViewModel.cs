/*
 * Keeps the integration command set chosen in the left navigator and runs the add, edit, update
 * and delete commands against it. The selection can change from three places: the commands
 * themselves, a design-context event that announces a changed set, and, in processor-system
 * hierarchies, the selection of a processor system. Every non-null selection is published again as
 * an ObjectSelectedEvent so that other views follow it. Edit mode belongs to each set's model
 * view; it is switched on by the edit command and switched back to View by the update command or
 * by moving the selection away. The sets are created on, and listed from, the root area parent,
 * which is read from ApplicationViewModel each time it is used.
 */
namespace Belridor.Gulliver.QuantumResi.IntegrationCommandSets
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    /// <summary>
    /// Class for left navigator to add, update, delete and edit Integration command set for Quantum Resi
    /// </summary>
    public class IntegrationCommandSetsLeftNavViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by the processor-system selection handler, which means it stays null in
        /// hierarchies that are not processor-system based.
        /// </summary>
        private ProcessorSystemModelView selectedProcessorSystemModelView;

        /// <summary>
        /// Backing field for the selection; the setter enforces the edit-mode and publishing rules.
        /// </summary>
        private IntegrationCommandSetModelView selectedIntegrationCommandSetModelView;

        #region Properties and methods

        /// <summary>
        /// Gets active RootAreaParentModelView
        /// </summary>
        public IRootAreaParentModelView SelectedRootAreaParentModelView
        {
            get
            {
                // Not cached: each access reads the current root area parent from the application
                // singleton.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView;
            }
        }

        /// <summary>
        /// Gets or privately sets the selected Processor System Model view.
        /// </summary>
        public ProcessorSystemModelView SelectedProcessorSystemModelView
        {
            get
            {
                return this.selectedProcessorSystemModelView;
            }

            private set
            {
                // The change notification is raised only when the reference actually changes.
                if (this.selectedProcessorSystemModelView != value)
                {
                    this.selectedProcessorSystemModelView = value;
                    this.RaisePropertyChangedEvent("SelectedProcessorSystemModelView");
                }
            }
        }

        /// <summary>
        /// Gets or Sets the selected Integration command set
        /// </summary>
        public IntegrationCommandSetModelView SelectedIntegrationCommandSetModelView
        {
            get
            {
                return this.selectedIntegrationCommandSetModelView;
            }

            set
            {
                if (this.selectedIntegrationCommandSetModelView != value)
                {
                    // The set being left is returned to View mode so that it never stays editable
                    // after the selection moves on.
                    if (this.selectedIntegrationCommandSetModelView != null && this.selectedIntegrationCommandSetModelView.Mode == ModelViewModes.Edit)
                    {
                        this.selectedIntegrationCommandSetModelView.Mode = ModelViewModes.View;
                    }

                    this.selectedIntegrationCommandSetModelView = value;
                    this.RaisePropertyChangedEvent("SelectedIntegrationCommandSetModelView");

                    // A null selection, such as for a processor system with no sets, clears the
                    // field but is not published.
                    if (this.selectedIntegrationCommandSetModelView != null)
                    {
                        // The event carries this view model's UIContext, so listeners can tell
                        // which screen made the selection.
                        UIEventArgs args = new UIEventArgs(this.UIContext, this.selectedIntegrationCommandSetModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Add Integration command sets command.
        /// </summary>
        public ICommand AddIntegrationCommandSetCommand { get; private set; }

        /// <summary>
        /// Gets the Edit Integration command sets command.
        /// </summary>
        public ICommand EditIntegrationCommandSetCommand { get; private set; }

        /// <summary>
        /// Gets the Update Integration command sets command.
        /// </summary>
        public ICommand UpdateIntegrationCommandSetCommand { get; private set; }

        /// <summary>
        /// Gets the Delete Integration command sets command.
        /// </summary>
        public ICommand DeleteIntegrationCommandSetCommand { get; private set; }

        #endregion

        #region ButtonCommands

        /// <summary>
        /// Used to add a new group of integration commands.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void AddIntegrationCommandSet(object parameter)
        {
            // The new set comes back from the root area parent, and assigning it publishes the
            // selection through the setter.
            this.SelectedIntegrationCommandSetModelView = this.SelectedRootAreaParentModelView.AddNewIntegrationCommandSet();
            // IsSelected is indexed by UIContext, so the list item is highlighted only for this
            // screen's context.
            this.SelectedIntegrationCommandSetModelView.IsSelected[this.UIContext] = true;
        }

        /// <summary>
        /// Used to put the command set into an editable state.
        /// </summary>
        /// <param name="integrationcommandSetModelView">The integrationcommand set model view.</param>
        private void EditIntegrationCommandSet(IntegrationCommandSetModelView integrationcommandSetModelView)
        {
            // With a null argument the set that is already selected is edited, which means a
            // selection must exist in that case.
            if (integrationcommandSetModelView != null)
            {
                this.SelectedIntegrationCommandSetModelView = integrationcommandSetModelView;
            }

            this.SelectedIntegrationCommandSetModelView.Mode = ModelViewModes.Edit;
        }

        /// <summary>
        /// Used to update advanced integration group.
        /// </summary>
        /// <param name="integrationcommandSetModelView">The integrationcommand set model view.</param>
        private void UpdateIntegrationCommandSet(IntegrationCommandSetModelView integrationcommandSetModelView)
        {
            // Only sets currently in Edit mode are switched back; a null argument or a set already
            // in View mode is ignored.
            if (integrationcommandSetModelView != null && integrationcommandSetModelView.Mode == ModelViewModes.Edit)
            {
                integrationcommandSetModelView.Mode = ModelViewModes.View;
            }
        }

        /// <summary>
        /// Used to delete a group of integration commands.
        /// </summary>
        /// <param name="integrationcommandSetModelView">The integrationcommand set model view.</param>
        private void DeleteIntegrationCommandSet(IntegrationCommandSetModelView integrationcommandSetModelView)
        {
            if (integrationcommandSetModelView != null)
            {
                // A programmed set gets its own confirmation text without a name; any other set
                // gets the generic confirmation filled in with the set's name.
                string message = integrationcommandSetModelView.IsProgrammed() ? languageManager.GetString(I18NStringKey.ProgrammedIntegrationGroupConfirmDelete) : languageManager.GetString(I18NStringKey.ConfirmDeleteMessage, integrationcommandSetModelView.Name);
                // Nothing is deleted and the selection is left as it is unless the user answers
                // Yes.
                if (this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Question) == CustomDialogResults.Yes)
                {
                    try
                    {
                        integrationcommandSetModelView.Delete();
                    }
                    catch (PreValidationException ex)
                    {
                        // Only this business-rule code offers a way to continue; any other
                        // pre-validation failure is shown as an error and the set stays.
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.IntegrationCommandSetDisableRentableSpaceGPD)
                        {
                            // The rentable spaces whose presence detection would have to be
                            // disabled are read from the set being deleted.
                            IEnumerable<RentableSpace> rentableSpacesToDisable = integrationcommandSetModelView.IntegrationCommandSet.GetRentableSpacesToDisableGPD();
                            // For spaces named A and B the warning gets "\nA, B" added, so the
                            // names appear on a new line under the exception message.
                            string rentableSpacesNames = "\n" + string.Join(", ", rentableSpacesToDisable.Select(rs => rs.Name));
                            // Cancel is the prominent button, and the delete goes ahead only when
                            // the user picks Continue.
                            if (this.MessageDialogService.ShowContinueCancel(ex.Message + rentableSpacesNames, null, CustomDialogProminentButton.Cancel, CustomDialogIcons.Warning) == CustomDialogResults.Continue)
                            {
                                // Presence detection is disabled first so that the repeated Delete
                                // no longer hits the same rule; an exception thrown by the retry
                                // is not caught by this handler.
                                RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(rentableSpacesToDisable);
                                integrationcommandSetModelView.Delete();
                            }
                        }
                        else
                        {
                            this.MessageDialogService.ShowError(ex.Message);
                        }
                    }

                    // Runs after any Yes, whether the delete succeeded, was cancelled at the
                    // warning or failed, and moves the selection to the first set, so the
                    // collection must not be empty here.
                    this.SelectedIntegrationCommandSetModelView = this.SelectedRootAreaParentModelView.IntegrationCommandSetModelViewCollection[0];
                }
            }
        }

        /// <summary>
        /// This function is called by the framework just before View is made visible. Use this function to do
        /// any additional setup, if required, for the view or model for this viewmodel.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Starts with the first set of the root area parent selected, which publishes it to
            // the other views; the collection is expected to hold at least one set.
            this.SelectedIntegrationCommandSetModelView = this.SelectedRootAreaParentModelView.IntegrationCommandSetModelViewCollection[0];
        }

        /// <summary>
        /// Override this method to configure commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Each delegate is typed to the parameter the view passes through CommandParameter.
            this.AddIntegrationCommandSetCommand = new DelegateCommand<object>(this.AddIntegrationCommandSet);
            this.EditIntegrationCommandSetCommand = new DelegateCommand<IntegrationCommandSetModelView>(this.EditIntegrationCommandSet);
            this.UpdateIntegrationCommandSetCommand = new DelegateCommand<IntegrationCommandSetModelView>(this.UpdateIntegrationCommandSet);
            this.DeleteIntegrationCommandSetCommand = new DelegateCommand<IntegrationCommandSetModelView>(this.DeleteIntegrationCommandSet);
        }

        /// <summary>
        /// Override this method to configure event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Processor-system selections are followed only when the configured product type uses
            // a processor-system based hierarchy.
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                // The filter admits only processor system data, so the ObjectSelectedEvent this
                // class publishes for command sets does not come back to it.
                this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelectionChangeProcessorSystemModelView, args => args.Data is ProcessorSystemModelView);
            }

            // Reacts only to design-context messages that carry a command set model view.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.SelectIntegrationCommnadSet, (UICommunicationType)QuantumResiUICommunicationType.IntegrationCommandSetChanged, args => args.UIContext == UIContext.Design && args.Data is IntegrationCommandSetModelView);
        }

        /// <summary>
        /// Select the Integration command set
        /// </summary>
        /// <param name="args">The args.</param>
        private void SelectIntegrationCommnadSet(UICommunicationEventArgs args)
        {
            // The subscription filter already guarantees the data type, so the as-cast does not
            // yield null here.
            this.SelectedIntegrationCommandSetModelView = args.Data as IntegrationCommandSetModelView;
        }

        private void OnSelectionChangeProcessorSystemModelView(UIEventArgs args)
        {
            // The cast relies on the subscription filter's type check.
            this.SelectedProcessorSystemModelView = (ProcessorSystemModelView)args.Data;
            // A processor system with no sets clears the selection instead of indexing an empty
            // collection.
            if (this.SelectedProcessorSystemModelView.IntegrationCommandSetModelViewCollection.Count > 0)
                {
                    this.SelectedIntegrationCommandSetModelView = this.SelectedProcessorSystemModelView.IntegrationCommandSetModelViewCollection[0];
                }
                else
                {
                    this.SelectedIntegrationCommandSetModelView = null;
                }
        }
        #endregion
    }
}
