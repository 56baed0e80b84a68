/*
 * Owns the command that opens the load boost percentage dialog. The command is enabled only while
 * a project is open, and it is checked again whenever a project status message arrives.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main.Menu
{
    public class OptionsMenuHandler : Singleton<OptionsMenuHandler>
    {
        #region Fields

        private readonly IUIEventMessenger eventMessenger = ServiceLocator.Instance.GetEventMessenger();
        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion

        #region Constructors

        private OptionsMenuHandler()
        {
            ConfigureCommands();
            ConfigureEventSubscriptions();
        }

        #endregion

        #region Properties

        public System.Windows.Input.ICommand ShowLoadBoostPercentageCommand { get; private set; }

        #endregion

        #region Private members

        private void ConfigureEventSubscriptions()
        {
            // Project status messages are the only trigger here for checking again whether a
            // project is open.
            eventMessenger.SubscribeToUICommunicationEvent(
                this,
                ProjectStatusChanged,
                QuantumResiUICommunicationType.ProjectStatusChanged
            );
        }
        
        private void ConfigureCommands()
        {
            ShowLoadBoostPercentageCommand = new DelegateCommand<object>(ShowLoadBoostPercentageWindow, CanShowLoadBoostPercentageWindow);
        }
        
        private void ShowLoadBoostPercentageWindow(object commandArgs)
        {
            // On each execution, a dialog handle is prepared from the view key and then shown with
            // a localized title.
            var dialogService = ServiceLocator.Instance.GetDialogService();
            var handle = dialogService.PrepareDialog("LoadBoostPercentageWindow");
            dialogService.ShowDialog(handle, languageManager.GetString(I18NStringKey.ID_LBL_LOAD_BOOST_PERCENTAGE), false, (Belridor.Gulliver.UIFramework.WpfCore.Services.DialogStyle)null);
        }

        private bool CanShowLoadBoostPercentageWindow(object commandArgs)
        {
            // This result is refreshed through ProjectStatusChanged.
            return !ProjectModelView.IsProjectNull;
        }
        
        /// <summary>
        /// Refreshes through the menu item's Command, not this class's own property. They are the
        /// same object as long as nothing reassigns the item's public Command, and the cast
        /// requires it to be a DelegateCommand&lt;object&gt;.
        /// </summary>
        private void ProjectStatusChanged(UICommunicationEventArgs args)
        {
            ((DelegateCommand<object>)OptionsMenuItem.LoadBoostPercentage.Command).RaiseCanExecuteChanged();
        }

        #endregion
    }
}
