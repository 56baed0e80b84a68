/*
 * Keeps the project information popup's close command enabled only while the project reports the
 * primary installer's required contact details as available, and lets the popup publish a
 * selection event about itself. Initialize finds the primary installer among the project's
 * contacts and listens to its property changes. A change to that contact's company, email address
 * or phone number makes the close command ask CanCloseProjectInformation again. Closing and
 * publishing are plain command handlers that share no state beyond the singleton project model.
 */
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// This is the viewmodel for Project Info Page.
    /// </summary>
    public class ProjectInformationMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets the CloseProjectInformationCommand.
        /// </summary>
        public ICommand CloseProjectInformationCommand { get; private set; }

        /// <summary>
        /// Gets the UpdateProjectInformationCommand.
        /// </summary>
        public ICommand UpdateProjectInformationCommand { get; private set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Get the primary installer contact.
            ContactInformationModelView primaryInstallerContactInfo = ProjectModelView.GetInstance.ContactInformationModelViewCollection.FirstOrDefault((ContactInformationModelView contactInfo) => contactInfo.IsPrimaryInstaller);

            // Substribe a property change event for the primary installer contact.
            if (null != primaryInstallerContactInfo)
            {
                // Only the first contact flagged as primary installer is watched. When no contact
                // is flagged, no listener is added, and edits to contacts never re-query the close
                // command from here.
                AddPropertyChangeListener(primaryInstallerContactInfo, ProjectInformationMainViewModel_PropertyChanged);
            }
        }

        /// <summary>
        /// Configures Commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // CanCloseProjectInformation decides whether the close command is enabled. The update
            // command is given no can-execute predicate.
            this.CloseProjectInformationCommand = new DelegateCommand<object>(CloseProjectInformation, CanCloseProjectInformation);
            this.UpdateProjectInformationCommand = new DelegateCommand<object>(UpdateProjectInformation);
        }

        /// <summary>
        /// Refreshes the close command when a required contact property of the primary installer changes.
        /// </summary>
        /// <param name="e">The event data.</param>
        private void ProjectInformationMainViewModel_PropertyChanged(PropertyChangeEventArgs e)
        {
            // The listener relies on its argument being a ModelEventArgs that wraps the standard
            // PropertyChangedEventArgs, because the property name is read from that wrapped value.
            string propertyName = ((ModelEventArgs<System.ComponentModel.PropertyChangedEventArgs>)e).Value.PropertyName;
            // Only these three names trigger a re-query. Any other property change on the contact
            // leaves the close command's enabled state as it was.
            if (propertyName == "Company" ||
                propertyName == "EmailAddress" ||
                propertyName == "PhoneNumber")
            {
                this.RaiseCanExecuteChanged(CloseProjectInformationCommand);
            }
        }

        /// <summary>
        /// Closes the project infromation view.
        /// </summary>
        /// <param name="parameter">The user input param.</param>
        private void CloseProjectInformation(object parameter)
        {
            this.ClosePopupView("ProjectInformationMainView");
        }

        /// <summary>
        /// Test Whether the project information can be closed.
        /// </summary>
        /// <param name="parameter">The user input param.</param>
        /// <returns>Whether the project information view can be closed.</returns>
        private bool CanCloseProjectInformation(object parameter)
        {
            // The answer comes from the project singleton at the moment the command is queried, so
            // it reflects the contact data as it stands then.
            return ProjectModelView.GetInstance.IsRequiredPrimaryInstallerContactInfoAvailable;
        }

        /// <summary>
        /// Publishes an object selected event for the project information view.
        /// </summary>
        /// <param name="parameter">The user input param.</param>
        private void UpdateProjectInformation(object parameter)
        {
            // The event carries this view model's UIContext and the view model itself. Subscribers
            // to ObjectSelectedEvent therefore receive the project information view model as the
            // selected object.
            UIEventArgs uiEventArgs = new UIEventArgs(this.UIContext, this);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
        }
    }
}
