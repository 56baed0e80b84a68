/*
 * Holds the infrared sensor connection whose preset assignments the grid shows, and runs the
 * delete and clear-all commands against it. Object-selected events raised in the IR programming
 * context drive this state: a sensor connection or null replaces the held connection, while a
 * preset type only re-raises the property change so bindings refresh. Both commands ask for Yes/No
 * confirmation through the message dialog service before calling into the held connection, and do
 * nothing further if no connection is held. The base class setup runs before the subscription and
 * the commands are created.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Globalization;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class IRPresetGridViewModel : WhereProgrammedAwareViewModelBase
    {
        InfraredSensorConnectionModelView infraredSensorConnectionModelView;

        public ICommand DeletePresetAssignmentCommand { get; private set; }
        public ICommand ClearAllPresetAssignmentsCommand { get; private set; }

        #region ViewModelBase
       
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter drops selections from other UI contexts, so only IR programming
            // selections reach OnObjectSelected.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected, args => args.UIContext == QuantumResiUIContext.IRProgramming);
        }
        #endregion
        
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            DeletePresetAssignmentCommand = new DelegateCommand<object>(DeleteIRPresetAssignment);
            ClearAllPresetAssignmentsCommand = new DelegateCommand<object>(ClearAllIRPresetAssignment);
        }

        private void OnSelectInfraredSensorConnectionModelView(UIEventArgs args)
        {
            InfraredSensorConnectionModelView = args.Data as InfraredSensorConnectionModelView;
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // Selecting null clears the held connection; any other data type is ignored and leaves
            // it unchanged.
            if (args.Data is IRPresetType)
            {
                OnSelectIRPresetType(args);
            }
            else if (args.Data == null || args.Data is InfraredSensorConnectionModelView)
            {
                OnSelectInfraredSensorConnectionModelView(args);
            }
        }

        protected void OnSelectIRPresetType(UIEventArgs args)
        {
            // Raised without changing the value, so bindings on the connection re-read it after a
            // preset type is picked.
            this.RaisePropertyChangedEvent(nameof(InfraredSensorConnectionModelView));
        }

        /// <summary>
        /// Gets or sets an InfraredSensorConnectionModelView. This is the object that is currently selected 
        /// for modification (i.e. the one on the right side of the right pane).
        /// </summary>
        public InfraredSensorConnectionModelView InfraredSensorConnectionModelView
        {
            get => infraredSensorConnectionModelView;
            set
            {
                // Setting the same connection again raises no change notification.
                if (infraredSensorConnectionModelView != value)
                {
                    infraredSensorConnectionModelView = value;
                    this.RaisePropertyChangedEvent(nameof(InfraredSensorConnectionModelView));
                }
            }
        }

        private void DeleteIRPresetAssignment(object parameter)
        {
            // A parameter that is not an AssignableObjectModelViewBase, including null, is ignored
            // without showing a prompt.
            var deviceIoAssignmentModelView = parameter as AssignableObjectModelViewBase;
            if (deviceIoAssignmentModelView != null)
            {
                var deleteMessage = languageManager.GetString(I18NStringKey.QuantumResi_IRPreset_ConfirmDeleteAssignment, deviceIoAssignmentModelView.AssignableObjectName);
                if (ConfirmDelete(deleteMessage))
                {
                    InfraredSensorConnectionModelView?.RemoveIRPresetAssignment(deviceIoAssignmentModelView);
                }
            }
        }

        protected bool ConfirmDelete(string confirmDeleteMessage)
        {
            bool deleteSuccess = true;
            // Only an explicit No cancels; any other dialog result counts as confirmation.
            if (MessageDialogService.ShowYesNo(confirmDeleteMessage, CustomDialogIcons.Warning, null, true) == CustomDialogResults.No)
            {
                deleteSuccess = false;
            }
            return deleteSuccess;
        }

        private void ClearAllIRPresetAssignment(object parameter)
        {
            var deleteMessage = languageManager.GetString(I18NStringKey.QuantumResi_IRPreset_ConfirmDeleteAllAssignments, CultureInfo.CurrentCulture);
            // The prompt is shown even when no connection is held; the call below then does
            // nothing.
            if (ConfirmDelete(deleteMessage))
            {
                InfraredSensorConnectionModelView?.DeleteAllPresetAssignments();
            }
        }
    }
}
