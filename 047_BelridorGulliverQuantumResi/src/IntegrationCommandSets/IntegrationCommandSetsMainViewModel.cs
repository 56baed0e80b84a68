/*
 * View model behind the main integration command sets page, offering the import, export and
 * close-edit commands to the view. Closing asks the framework to close the popup named
 * "ConfigureIntegrationMainView", so this page is expected to be shown inside that popup.
 */
namespace Belridor.Gulliver.QuantumResi.IntegrationCommandSets
{
    using System.Windows.Input;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Provides view model for IntegrationCommandSets Main view.This is the main UI for Advance Integration Group Page
    /// </summary>
    public class IntegrationCommandSetsMainViewModel : ViewModelBase
    {
        #region Properties and methods

        /// <summary>
        /// Gets the Import command.
        /// </summary>
        public ICommand ImportCommand { get; private set; }

        /// <summary>
        /// Gets the Export command.
        /// </summary>
        public ICommand ExportCommand { get; private set; }

        /// <summary>
        /// Gets the Close edit Integration Command Sets.
        /// </summary>
        public ICommand CloseEditIntegrationCommandSetsCommand { get; private set; }

        /// <summary>
        /// Configure the commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base configuration runs first, and then this class's commands are created.
            base.ConfigureCommands();

            this.ImportCommand = new DelegateCommand<object>(this.Import);
            this.ExportCommand = new DelegateCommand<object>(this.Export);
            // Closing passes a fixed popup name rather than using the command parameter, so any
            // parameter the view binds here is ignored.
            this.CloseEditIntegrationCommandSetsCommand = new DelegateCommand<object>(this.CloseEditIntegrationCommandSets);
        }

        /// <summary>
        /// hanldle the Import command
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void Import(object parameter)
        {
        }

        /// <summary>
        /// hanldle the Export command
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void Export(object parameter)
        {
        }

        /// <summary>
        /// Closes the integration command sets.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void CloseEditIntegrationCommandSets(object parameter)
        {
            // Used to close the popup view
            this.ClosePopupView("ConfigureIntegrationMainView");
        }
        #endregion
    }
}
