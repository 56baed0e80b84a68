/*
 * Presents the project's processor systems as a sorted list and handles adding, renaming, deleting
 * and cross-checking them. The sorted view is built lazily on first access from the project's
 * shared domain model view collection. The same view is reused later to find a neighbour after a
 * deletion, and it is refreshed after a rename. Selection is tracked per UI context through each
 * item's IsSelected indexer. The SelectedSubsystem setter publishes an ObjectSelectedEvent so
 * other parts of the UI follow the choice. The commands are assigned only in ConfigureCommands.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;

    /// <summary>
    /// Represents the view model for the Subsystem tree.
    /// </summary>
    public class SubsystemLeftViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for SelectedSubsystem; changes go through the setter so that the selection
        /// event fires.
        /// </summary>
        private ProcessorSystemModelView selectedSubsystem;
        /// <summary>
        /// Created once, on the first read of ProcessorSystemModelViewCollection, and kept for the
        /// life of this view model.
        /// </summary>
        private ObservableCollectionView processorSystemCollectionView;
        /// <summary>
        /// Used only by the evaluate-all command to check connections across systems.
        /// </summary>
        private readonly ISystemConnectionEvaluatorService systemConnectionEvaluatorService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubsystemLeftViewModel"/> class.
        /// </summary>
        public SubsystemLeftViewModel(ISystemConnectionEvaluatorService systemConnectionValidator)
        {
            this.systemConnectionEvaluatorService = systemConnectionValidator;
        }

        /// <summary>
        /// Gets the sorted view of the processor systems.
        /// </summary>
        public ListCollectionView ProcessorSystemModelViewCollection
        {
            get
            {
                // Lazy creation: the wrapper, its sort order and the initial selection are set up
                // once only.
                if (this.processorSystemCollectionView == null)
                {
                    this.processorSystemCollectionView = new ObservableCollectionView(
                        ProjectModelView.GetInstance.DomainModelView.ProcessorSystemModelViewCollection);
                    // The comparer is applied to the view, so later refreshes re-sort with it. The
                    // first item of the sorted view is then marked selected in this UI context, so
                    // the list opens with a system chosen. Reading index 0 expects the collection
                    // to hold at least one system.
                    this.processorSystemCollectionView.CustomSort = new ProcessorSystemAlphaNumericComparer();
                    ((ProcessorSystemModelView)this.processorSystemCollectionView.View.GetItemAt(0)).IsSelected[
                        this.UIContext] = true;
                }

                return this.processorSystemCollectionView.View;
            }
        }

        /// <summary>
        /// Gets or sets the selected subsystem.
        /// </summary>
        public ProcessorSystemModelView SelectedSubsystem
        {
            get
            {
                return this.selectedSubsystem;
            }

            set
            {
                // The equality guard stops a repeated assignment of the same system from
                // publishing a duplicate selection event and change notification.
                if (value != this.selectedSubsystem)
                {
                    this.selectedSubsystem = value;
                    UIEventArgs uiEventArgs = new UIEventArgs(this.UIContext, this.selectedSubsystem);
                    // Broadcasts the new selection, tagged with this UI context, through the
                    // shared event messenger.
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);

                    // The change notification is raised asynchronously at Render priority rather
                    // than immediately.
                    this.RaisePropertyChangedEventAsync(nameof(this.SelectedSubsystem), System.Windows.Threading.DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Gets the evaluate all systems command.
        /// </summary>
        public ICommand EvaluateAllSystemsCommand { get; private set; }

        /// <summary>
        /// Gets the add new subsystem command.
        /// </summary>
        public ICommand AddNewSubsystemCommand { get; private set; }

        /// <summary>
        /// Gets delete Command.
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Gets edit Command.
        /// </summary>
        public ICommand EditCommand { get; private set; }

        /// <summary>
        /// Gets update Command.
        /// </summary>
        public ICommand UpdateCommand { get; private set; }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.EvaluateAllSystemsCommand = new DelegateCommand<object>(this.EvaluateAllSystems);
            this.AddNewSubsystemCommand = new DelegateCommand<object>(this.AddNewSubsystem, this.CanAddNewSubsystem);
            this.EditCommand = new DelegateCommand<object>(this.EditSubsystem);
            // UpdateCommand takes the typed model view base, while the other commands take object
            // and cast it.
            this.UpdateCommand = new DelegateCommand<DomainObjectModelViewBase>(this.UpdateSubsystem);
            this.DeleteCommand = new DelegateCommand<object>(this.DeleteSubsystem);
        }

        private void EvaluateAllSystems(object parameter)
        {
            DaldeVoUtilities.LogAppCenterEvent("Multi-system | Validate cross connection is performed");

            // The information dialog appears only when Validate returns true; on false nothing is
            // shown here.
            if (this.systemConnectionEvaluatorService.Validate())
            {
                this.MessageDialogService.ShowDialogBoxOnActiveWindow(
                        languageManager.GetString(I18NStringKey.S_CLOUD_NO_CONNECTION_ISSUES_DETECTED),
                        languageManager.GetString(I18NStringKey.S_CLOUD_CONNECTION_VALIDATION_TITLE),
                        default,
                        CustomDialogIcons.Information);
            }
        }

        private bool CanAddNewSubsystem(object commandargs)
        {
            // Enables adding only when the project supports multiple systems, so the command's
            // can-execute follows this static flag.
            return ProjectModelView.IsMultiSystemSupported;
        }

        private void AddNewSubsystem(object parameter)
        {
            try
            {
                DaldeVoUtilities.LogAppCenterEvent("Multi-system | A new GUI system is added");
                // The domain model view creates the system. A PreValidationException thrown from
                // here onward is shown as an error instead of propagating.
                var newProcessor = ProjectModelView.GetInstance.DomainModelView.AddNewProcessorSystem();
                // Clears the old item's per-context flag so that two systems are not both marked
                // selected.
                if (SelectedSubsystem != null)
                {
                    SelectedSubsystem.IsSelected[this.UIContext] = false;
                }

                // Marks the new system in the list, then makes it the SelectedSubsystem, which
                // publishes the selection event.
                newProcessor.IsSelected[this.UIContext] = true;
                this.SelectedSubsystem = newProcessor;
            }
            catch (PreValidationException bre)
            {
                this.MessageDialogService.ShowError(bre.Message, false);
            }
        }

        private void EditSubsystem(object parameter)
        {
            // Parameters that are not processor systems are ignored.
            ProcessorSystemModelView subsystem = parameter as ProcessorSystemModelView;
            if (subsystem != null)
            {
                // Puts the item in Edit mode and selects it; UpdateSubsystem later accepts only
                // items still in this mode.
                subsystem.Mode = ModelViewModes.Edit;
                subsystem.IsSelected[this.UIContext] = true;
            }
        }

        private void UpdateSubsystem(DomainObjectModelViewBase subsystem)
        {
            // Only items put in Edit mode are committed; everything else is ignored.
            if (subsystem != null && subsystem.Mode == ModelViewModes.Edit)
            {
                subsystem.Mode = ModelViewModes.Update;
                // Refresh reapplies the custom sort, so a renamed system moves to its new sorted
                // position.
                this.ProcessorSystemModelViewCollection.Refresh();
            }
        }

        private void DeleteSubsystem(object parameter)
        {
            ProcessorSystemModelView subsystem = parameter as ProcessorSystemModelView;

            // Confirmation runs before anything is logged or deleted, and a declined dialog leaves
            // the system untouched.
            if (subsystem != null && this.ShowPopUpBeforeDeletionAndAskForConfirmation(subsystem))
            {
                try
                {
                    DaldeVoUtilities.LogAppCenterEvent("Multi-system | A GUI system is deleted");
                    // The index is read before Delete removes the item from the view. Example:
                    // deleting the item at index 3 then selects index 2, while deleting at index 0
                    // or 1 selects index 0.
                    int deleteIndex = this.ProcessorSystemModelViewCollection.IndexOf(subsystem);
                    subsystem.Delete();

                    if (deleteIndex > 1)
                    {
                        (this.ProcessorSystemModelViewCollection.GetItemAt(deleteIndex - 1) as ProcessorSystemModelView).IsSelected[this.UIContext] = true;
                    }
                    else
                    {
                        (this.ProcessorSystemModelViewCollection.GetItemAt(0) as ProcessorSystemModelView).IsSelected[this.UIContext] = true;
                    }
                }
                catch (PreValidationException bre)
                {
                    this.MessageDialogService.ShowError(bre.Message, false);
                }
            }
        }

        private bool ShowPopUpBeforeDeletionAndAskForConfirmation(ModelViewBase modelViewBase)
        {
            // Defaults to true, so a parameter that is not a processor system counts as confirmed.
            bool userTakesAction = true;
            if (modelViewBase is ProcessorSystemModelView processorsystem)
            {
                // If any processor in the system is activated, a warning naming the system's full
                // path is shown, and only a Yes result confirms.
                if (processorsystem.ProcessorModelViewCollection.Any(processor => processor.IsActivated))
                {
                    userTakesAction = this.MessageDialogService.ShowYesNo(
                       SubsystemLeftViewModel.languageManager.GetString(I18NStringKey.S_NOTIFICATION_ACTIVATION_FAILED_DELETION, processorsystem.ProcessorSystem.Path.FullPath),
                       CustomDialogIcons.Warning,
                       null,
                       true) == CustomDialogResults.Yes;
                }
                else
                {
                    // Otherwise a delete/cancel prompt naming the system is shown, and only a Delete
                    // result confirms.
                    userTakesAction = this.MessageDialogService.ShowDeleteCancel(
                                languageManager.GetString(I18NStringKey.S_USER_CONFIRMATION_TO_DELETE_SUBSYSTEM_MESSAGE, processorsystem.Name),
                                CustomDialogProminentButton.Second) == CustomDialogResults.Delete;
                }
            }

            return userTakesAction;
        }
    }
}
