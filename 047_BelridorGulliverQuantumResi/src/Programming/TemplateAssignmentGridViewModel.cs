/*
 * Backs the template assignment grid by holding the button group template being edited and
 * offering commands to remove one assignment or every assignment from it. The template arrives
 * through a UI communication event of type SelectDeviceAtDeviceProgrammingScreen. Both commands
 * first show a yes/no warning dialog with a localized message and act only when the answer is not
 * No. They do nothing while no template is selected.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TemplateAssignmentGridViewModel : WhereProgrammedAwareViewModelBase
    {
        #region Private Members

        private AssignableObjectModelViewBase selectedAssignableObjectModelView;
        private ButtonGroupTemplateModelView selectedButtonGroupTemplateModelView;

        #endregion

        protected override void ConfigureEventSubscriptions()
        {
            // Calling base first keeps the base class's subscriptions.
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnUpdateTemplateAssignmentModelView, (UICommunicationType)QuantumResiUICommunicationType.SelectDeviceAtDeviceProgrammingScreen);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both commands take an object parameter from the view; only the single delete reads
            // it.
            DeleteTemplateAssignmentCommand = new DelegateCommand<object>(DeleteTemplateAssignment);
            ClearAllTemplateAssignmentsCommand = new DelegateCommand<object>(ClearAllTemplateAssignment);
        }

        /// <summary>
        /// Event handler to update the selected button group template
        /// </summary>
        protected void OnUpdateTemplateAssignmentModelView(UIEventArgs<object> args)
        {
            ButtonGroupTemplateModelView buttonGroupTemplateModelView = args.Data as ButtonGroupTemplateModelView;

            // Event data of any other type leaves the current template in place.
            if (buttonGroupTemplateModelView != null)
            {
                SelectedButtonGroupTemplateModelView = buttonGroupTemplateModelView;                              
            }
        }

        private void DeleteTemplateAssignment(object parameter)
        {

            AssignableObjectModelViewBase assignableObjectModelViewBase = parameter as AssignableObjectModelViewBase;
            // A parameter that is not an AssignableObjectModelViewBase is ignored without showing
            // a dialog.
            if (assignableObjectModelViewBase != null)
            {
                // The message is filled in with the assignment's AssignableObjectName.
                String confirmationMessage = languageManager.GetString(I18NStringKey.confirmDeleteTemplateAssign, assignableObjectModelViewBase.AssignableObjectName);

                if (ConfirmDelete(confirmationMessage))
                {
                    // With no template selected, a confirmed delete does nothing.
                    SelectedButtonGroupTemplateModelView?.RemoveTemplateAssignment(assignableObjectModelViewBase);
                }
            }
        }
        protected bool ConfirmDelete(string confirmDeleteMessage)
        {
            bool confirmDelete = true;
            // Only an explicit No cancels; any other dialog result counts as confirmation.
            if (this.MessageDialogService.ShowYesNo(confirmDeleteMessage, CustomDialogIcons.Warning, null, true) == CustomDialogResults.No)
            {
                confirmDelete = false;
            }
            return confirmDelete;
        }
        private void ClearAllTemplateAssignment(object parameter)
        {
            // The command parameter is not used; the whole selected template is cleared.
            String confirmMessage = languageManager.GetString(I18NStringKey.confirmDeleteAllTemplateAssignments);

            if (ConfirmDelete(confirmMessage))
            {
                SelectedButtonGroupTemplateModelView?.DeleteAllTemplateAssignments();
            }
        }
        #region public Methods

        /// <summary>
        /// Change notification is raised only when a different object is assigned.
        /// </summary>
        public AssignableObjectModelViewBase SelectedAssignableObjectModelView
        {
            get { return selectedAssignableObjectModelView; }
            set
            {
                if (this.selectedAssignableObjectModelView != value)
                {
                    this.selectedAssignableObjectModelView = value;
                    this.RaisePropertyChangedEvent("SelectedAssignableObjectModelView");
                }
            }
        }

        public ButtonGroupTemplateModelView SelectedButtonGroupTemplateModelView
        {
            get { return selectedButtonGroupTemplateModelView; }
            set
            {
                if (this.selectedButtonGroupTemplateModelView != value)
                {
                    this.selectedButtonGroupTemplateModelView = value;
                    this.RaisePropertyChangedEvent("SelectedButtonGroupTemplateModelView");
                }
            }
        }
        /// <summary>
        /// Created in ConfigureCommands; the private setter keeps them fixed for bindings.
        /// </summary>
        public ICommand DeleteTemplateAssignmentCommand { get; private set; }
        public ICommand ClearAllTemplateAssignmentsCommand { get; private set; }
        #endregion
    }
}
