/*
 * Keeps the firmware upgrade wizard's navigation in step with work done elsewhere by listening for
 * UI communication events in its own UIContext. Those events set two private busy flags, one while
 * the firmware file downloads and one while processors are upgraded or refreshed. Each change
 * re-queries the affected commands, so Next, Previous, Finish, Cancel and Upgrade turn off while
 * work runs. The Upgrade command does no work itself; it publishes StartProcessorFirmwareUpgrade
 * for whatever handler listens in the same context. Finishing or cancelling resets the page index
 * and the shared FirmwareFileProvider before the popup closes.
 */
using System;
using System.Linq;
using System.Windows.Input;

using Belridor.Gulliver.UIFramework.WpfCore.Events;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// This class holds the logic related to the Processor Firmware Upgrade wizard view.
    /// </summary>
    [BelridorLogging]
    public class ProcessorFirmwareUpgradeWizardViewModel : WizardViewModel
    {
        #region private fields.
        /// <summary>
        /// Keeps track of whether the processor firmware upgrade is taking place.
        /// </summary>
        private bool isCommunicatingWithProcessor;
        
        /// <summary>
        /// Keeps track of whether the firmware file is downloaded from the server.
        /// </summary>
        private bool isDownloadingFirmwareFile;

        /// <summary>
        /// Keeps track of whether the firmware upgrade is performed for all Processors.
        /// </summary>
        private bool isFirmwareUpgradeDone;
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether the firmware upgrade is done.
        /// </summary>
        public bool IsFirmwareUpgradeDone
        {
            get { return isFirmwareUpgradeDone; }
            set
            {
                // PropertyChanged is raised only on a real change, so repeated AfterUpgrade states
                // do not rebind the view.
                if(isFirmwareUpgradeDone != value)
                {
                    isFirmwareUpgradeDone = value;
                    OnPropertyChanged("IsFirmwareUpgradeDone");
                }
            }
        }
        #endregion
        #region public ICommands

        /// <summary>
        /// UpgradeCommand property (used in the views).
        /// </summary>
        public ICommand UpgradeCommand { get; private set; }

        #endregion

        #region ViewModelBase Overrides
        /// <summary>
        /// Configures the event subscriptions for the events this  view model would be subscribing to.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Base subscriptions stay in place. Each filter below accepts only messages for this
            // wizard's UIContext, so events from another wizard instance are ignored.
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent(RaiseCanUpgradeProcessorFirmware, QuantumResiUICommunicationType.RaiseCanUpgradeProcessorFirmware,
                args => args.UIContext == UIContext);

            // The type check in the filter is what lets the handler cast Data without a guard; the
            // download subscription below works the same way.
            SubscribeToUICommunicationEvent(OnFirmwareUpgradeViewStateChanged, QuantumResiUICommunicationType.FirmwareUpgradeViewStateChanged,
                args => args.UIContext == UIContext && args.Data is UpgradeFirmwareViewState);

            SubscribeToUICommunicationEvent(OnFirmwareFileDownloadStatusChanged, QuantumResiUICommunicationType.FirmwareFileDownloadEvent,
                args => args.UIContext == UIContext && args.Data is DownloadStatus);

            // This subscription has no filter, so a CloseProcessorFirmwareUpgradeWizard message
            // from any context finishes this wizard and closes its popup.
            SubscribeToUICommunicationEvent(Finish, QuantumResiUICommunicationType.CloseProcessorFirmwareUpgradeWizard);
        }

        /// <summary>
        /// Configures all the commands for the UI elements.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // CanUpgradeProcessorFirmware is re-evaluated only when CanExecuteChanged is raised,
            // through RaiseCanUpgradeProcessorFirmware or the view state handler.
            UpgradeCommand = new DelegateCommand<object>(UpgradeProcessorFirmware, CanUpgradeProcessorFirmware);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Upgrades the Processor firmware.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        private void UpgradeProcessorFirmware(object parameter)
        {
            // The upgrade is started by handlers subscribed to StartProcessorFirmwareUpgrade for
            // this UIContext, not by this class.
            var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.StartProcessorFirmwareUpgrade);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Raises the CLR event, CanExecuteChanged, for the UpgradeCommand.
        /// </summary>
        /// <param name="args">The UICommunicationEventArgs.</param>
        private void RaiseCanUpgradeProcessorFirmware(UICommunicationEventArgs args)
        {
            // Lets other view models make UpgradeCommand re-query after processor selection or
            // availability changes outside this class.
            RaiseCanExecuteChanged(UpgradeCommand);
        }

        /// <summary>
        /// Indicates whether the upgrade can be performed.
        /// </summary>
        /// <param name="arg">The parameter to the command.</param>
        /// <returns>
        /// Returns true if no processor communication is in progress and a selected processor system
        /// has a processor available for upgrade. Otherwise, returns false.
        /// </returns>
        private bool CanUpgradeProcessorFirmware(object arg)
        {
            // Returns true only when no upgrade or status refresh is running and at least one
            // system selected in this context has a processor available for upgrade.
            // ContainsContext is checked first, so the indexer is read only for contexts it holds.
            // For example, two selected systems with no upgradable processor give false, and so
            // does an empty system collection.
            return !isCommunicatingWithProcessor && ProjectModelView.GetInstance
                .DomainModelView.AllProcessorSystemModelViewCollection.Any(
                    processorSystem => processorSystem.IsSelected.ContainsContext(UIContext)
                    && processorSystem.IsSelected[UIContext] && processorSystem.ProcessorModelViewCollection.Any(
                        (processorModelview) => processorModelview.IsAvailableForUpgrade()));
        }

        /// <summary>
        /// Called when firmware file download status changes
        /// </summary>
        /// <param name="args">The UICommunicationEventArgs.</param>
        private void OnFirmwareFileDownloadStatusChanged(UICommunicationEventArgs args)
        {
            var downloadStatus = (DownloadStatus)args.Data;
            // Any status other than InProgress clears the flag, which lets navigation resume once
            // the provider leaves that state.
            isDownloadingFirmwareFile = downloadStatus == DownloadStatus.InProgress;
            RaiseCanExecuteChanged(MoveNextCommand);
            RaiseCanExecuteChanged(FinishCommand);
            RaiseCanExecuteChanged(CancelCommand);
            RaiseCanExecuteChanged(MovePreviousCommand);
        }

        /// <summary>
        /// Called when firmware upgrade state changes
        /// </summary>
        /// <param name="args">The UICommunicationEventArgs.</param>
        private void OnFirmwareUpgradeViewStateChanged(UICommunicationEventArgs args)
        {
            var upgradeFirmwareViewState = (UpgradeFirmwareViewState)args.Data;
            // Only BeforeUpgrade and AfterUpgrade change the done flag. In any other state it
            // keeps its value, so it stays true through a later status refresh until BeforeUpgrade
            // arrives.
            if (upgradeFirmwareViewState == UpgradeFirmwareViewState.AfterUpgrade)
            {
                IsFirmwareUpgradeDone = true;
            }
            else if (upgradeFirmwareViewState == UpgradeFirmwareViewState.BeforeUpgrade)
            {
                IsFirmwareUpgradeDone = false;
            }
            // Only UpgradeInProgress and RefreshingProcessorStatus count as busy; every other
            // state, AfterUpgrade included, clears the flag.
            isCommunicatingWithProcessor = upgradeFirmwareViewState == UpgradeFirmwareViewState.UpgradeInProgress || 
                                            upgradeFirmwareViewState == UpgradeFirmwareViewState.RefreshingProcessorStatus;
            // These are the commands whose CanExecute reads isCommunicatingWithProcessor. MoveNext
            // is left out because CanMoveToNextPage checks only the download flag.
            RaiseCanExecuteChanged(UpgradeCommand);
            RaiseCanExecuteChanged(FinishCommand);
            RaiseCanExecuteChanged(CancelCommand);
            RaiseCanExecuteChanged(MovePreviousCommand);
        }

        /// <summary>
        /// Re-initializes the DataObject and CurrentPageIndex properties and closes the Processor firmware upgrade view.
        /// </summary>
        private void CloseProcessorOSUpgradeView()
        {
            // Resetting the page index means the wizard starts again from its first page the next
            // time it is shown.
            CurrentPageIndex = 0;
            try
            {
                // The provider is a shared singleton, so its state is reset here for the next use.
                // A failure is logged and swallowed so the popup still closes.
                FirmwareFileProvider.Instance.ResetProperties();
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
            ClosePopupView("ProcessorsOSUpgradeKey");
        }
        
        /// <summary>
        /// Determines whether the wizard can move to the next page.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <returns>
        ///   <c>true</c> if no firmware file is being downloaded and the base allows it; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanMoveToNextPage(object sender)
        {
            // Only a running download blocks forward navigation; processor communication does not.
            return !isDownloadingFirmwareFile && base.CanMoveToNextPage(sender);
        }
        
        /// <summary>
        /// Determines whether the specified finish button can be enabled.
        /// </summary>
        /// <param name="parameter">The parameter</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute finish; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanExecuteFinish(object parameter)
        {
            // Finish, Cancel and Previous each need both flags clear as well as the base rule, so
            // the wizard cannot be left or rewound during a download or an upgrade.
            return !isDownloadingFirmwareFile && !isCommunicatingWithProcessor && base.CanExecuteFinish(parameter);
        }

        /// <summary>
        /// Determines whether this instance can cancel the specified source.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance can cancel the specified source; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanCancel(object parameter)
        {
            return !isDownloadingFirmwareFile && !isCommunicatingWithProcessor && base.CanCancel(parameter);
        }

        /// <summary>
        /// Determines whether this instance can move previous page.
        /// </summary>
        /// <param name="sender">The sender of the wizard page.</param>
        /// <returns>
        ///   <c>true</c> if this instance can move previous page; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanMoveToPreviousPage(object sender)
        {
            return !isDownloadingFirmwareFile && !isCommunicatingWithProcessor && base.CanMoveToPreviousPage(sender);
        }

        /// <summary>
        /// Cancels the Processor firmware upgrade wizard and closes the view.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void Cancel(object parameter)
        {
            // The base cancel runs before the local cleanup, in the same order as Finish below.
            base.Cancel(parameter);
            CloseProcessorOSUpgradeView();
        }

        /// <summary>
        /// Finishes the Processor firmware upgrade wizard and closes the view.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void Finish(object parameter)
        {
            base.Finish(parameter);
            CloseProcessorOSUpgradeView();
        }
        #endregion
        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <value>
        /// The logger.
        /// </value>
        private static ILogger<ProcessorFirmwareUpgradeWizardViewModel> Log
        {
            get { return BelridorLogging<ProcessorFirmwareUpgradeWizardViewModel>.Log; }
        }
    }
}
