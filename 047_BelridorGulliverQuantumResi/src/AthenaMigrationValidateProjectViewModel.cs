/*
 * Loads the project file chosen in the import step and gathers its validation messages into a
 * collection that the view lists. OnLoadedCommand runs OnLoaded, which reads the path and the
 * loaded flag from the shared AthenaMigrationCommonData singleton. It then clears old messages and
 * starts the load, with AddValidationMessage as the callback for each message. Disposal empties
 * and drops the collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// ViewModel class used in control that validates imported Athena project.<para/>
    /// </summary>
    public class AthenaMigrationValidateProjectViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Collection of validation messages
        /// </summary>
        private ObservableCollection<ValidationMessage> validationMessageCollection;

        #endregion // Members

        #region Properties

        /// <summary>
        /// Collection of validation messages
        /// </summary>
        public ObservableCollection<ValidationMessage> ValidationMessageCollection
        {
            get
            {
                // Created on first use, so callers never get null; after disposal nulls the field,
                // the next read makes a fresh empty collection.
                if (validationMessageCollection == null)
                {
                    validationMessageCollection = new ObservableCollection<ValidationMessage>();
                }
                return validationMessageCollection;
            }
        }

        #region Commands

        /// <summary>
        /// Indicates the command invoked on the event of validating the project file.
        /// </summary>
        public ICommand OnLoadedCommand { get; private set; }

        /// <summary>
        /// Configures the command bindings.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.OnLoadedCommand = new DelegateCommand<object>(this.OnLoaded);
        }
        #endregion // Commands

        #endregion // Properties

        /// <summary>
        /// Disposes the view model.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            // Clearing before dropping the reference removes the items from anything still bound
            // to this instance.
            this.ValidationMessageCollection.Clear();
            this.validationMessageCollection = null;
        }

        /// <summary>
        /// Event raised on loading project file.
        /// </summary>
        /// <param name="obj"></param>
        private void OnLoaded(object obj)
        {
            // An empty path, as left by a rejected or absent selection, means there is nothing to
            // load and the step stays empty.
            if(!string.IsNullOrEmpty(Singleton<AthenaMigrationCommonData>.Instance.ProjectFilePath))
            {
                // Once the shared data reports the project as loaded, a later load event keeps the
                // existing messages and does not clear and load again.
                if (!Singleton<AthenaMigrationCommonData>.Instance.IsProjectLoaded)    // Avoid revalidation
                {
                    this.ValidationMessageCollection.Clear();
                    // Loading goes ahead only if the configuration file loaded successfully; any
                    // other status throws NotSupportedException out of the command.
                    if (((IConfigurationBase)GulliverConfiguration.Instance).ConfigAgent.ConfigFileStatus == CoreInfrastructure.Configuration.ConfigFileStatus.LoadedSuccessfully)
                    {
                        Singleton<AthenaMigrationCommonData>.Instance.LoadProjectFile(this.AddValidationMessage);
                    }
                    else
                    {
                        throw new System.NotSupportedException();
                    }
                }
            }
        }

        /// <summary>
        /// Method to be called when new validation message is available.
        /// </summary>
        /// <param name="validationMessage"></param>
        private void AddValidationMessage(ValidationMessage validationMessage)
        {
            // Each message is added through the application dispatcher, so the bound collection
            // changes on the UI thread whichever thread the load reports from.
            UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
            {
                this.ValidationMessageCollection.Add(validationMessage);
            });
        }
    }
}
