/*
 * Drives the processor firmware upgrade page through wizard events filtered by UIContext, and adds
 * a mode for upgrades started during a project transfer. An OpenProcessorFirmwareUpgradeWizard
 * event from the transfer switches the mode to UpgradeDuringTransfer. Each later step checks that
 * shared mode: page load, finish, reset and upgrade completion. In that mode, finishing tells the
 * transfer the wizard closed and resetting cancels the transfer. A completed upgrade with nothing
 * left Required starts a ten second timer that closes the wizard unless the user finishes first.
 * Every close path resets the mode to ForcefulUpgrade.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.QuantumResi.Transfer;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ProcessorFirmwareUpgradeViewModel : ProcessorFirmwareUpgradeViewModelBase
    {
        /// <summary>
        /// Delay in milliseconds before the wizard closes itself, so 10000 is ten seconds.
        /// </summary>
        private readonly int closeWindowTimeOutAfterUpgrade = 10000;
        /// <summary>
        /// Holds the token for the pending automatic close, so ClosePopup can stop it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Reacts only when the selected wizard page is this view and the event belongs to this
            // page's context.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnUpgradeProcessorFirmwareViewLoaded, (UICommunicationType)QuantumResiUICommunicationType.WizardPageSelected, (args) =>
                                           args.UIContext == UIContext &&
                                           args.Data is PageInfo pageinfo && pageinfo.ViewName.Equals("ProcessorFirmwareUpgradeView"), false);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(ExecuteProcessorFirwareUpgradeCommand, (UICommunicationType)QuantumResiUICommunicationType.StartProcessorFirmwareUpgrade, (args) => args.UIContext == UIContext, false);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(ClosePopup, (UICommunicationType)QuantumResiUICommunicationType.WizardFinished, (args) => args.UIContext == UIContext, false);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(CancelPopup, UICommunicationType.ProjectWizardReset, (args) => args.UIContext == UIContext, false);
            // Listens to the transfer context, not this page's own context, because the transfer
            // opens the wizard.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnOpenProcessorFirmwareUpgradeWizardDuringTransfer, (UICommunicationType)QuantumResiUICommunicationType.OpenProcessorFirmwareUpgradeWizard, (args) => args.UIContext == UIContext.Transfer, false);
        }

        protected override void OnUpgradeProcessorFirmwareViewLoaded(UICommunicationEventArgs args)
        {
            base.OnUpgradeProcessorFirmwareViewLoaded(args);
            // In ForcefulUpgrade mode, SelectRequiredProcessorSystem runs before the status
            // refresh.
            if (processorFirmwareUpgradeMode == ProcessorFirmwareUpgradeMode.ForcefulUpgrade)
            {
                SelectRequiredProcessorSystem();
            }
            // Flattens the processors of every processor system into one list, so the status of
            // all of them is refreshed.
            var allProcessors = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.SelectMany(subSystem => subSystem.ProcessorModelViewCollection).ToList();
            RefreshProcessorFirmwareStatus(allProcessors);
        }

        private void OnOpenProcessorFirmwareUpgradeWizardDuringTransfer(UIEventArgs args)
        {
            processorFirmwareUpgradeMode = ProcessorFirmwareUpgradeMode.UpgradeDuringTransfer;
            if (args.Data is IEnumerable<ProcessorSystemModelView> processorSystems)
            {
                SetProcessorSystemState(processorSystems);
            }
        }

        public void ClosePopup(object parameter)
        {
            // The timer is cancelled before the transfer is told the wizard closed, so the delayed
            // close event can't fire after the page is gone.
            if (processorFirmwareUpgradeMode == ProcessorFirmwareUpgradeMode.UpgradeDuringTransfer)
            {
                cancellationTokenSource?.Cancel();
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UIContext.Transfer, (UICommunicationType)QuantumResiUICommunicationType.ProcessorFirmwareUpgradeWizardClosed));
            }
            ResetProcessorStateAndCloseProcessorUpgradeView();
        }

        public void CancelPopup(object parameter)
        {
            if (processorFirmwareUpgradeMode == ProcessorFirmwareUpgradeMode.UpgradeDuringTransfer)
            {
                cancellationTokenSource?.Cancel();
                // Resetting the wizard during a transfer also sends TransferState.Cancel to the
                // transfer context.
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UIContext.Transfer, (UICommunicationType)QuantumResiUICommunicationType.TransferEvents, new List<object> { TransferState.Cancel }));
            }
            ResetProcessorStateAndCloseProcessorUpgradeView();
        }

        protected override void OnFirmwareUpgradeCompleted(List<ProcessorModelView> processors)
        {
            base.OnFirmwareUpgradeCompleted(processors);
            // In case if the update is failed, or some processors which does not requires upgrade, wait for user input before closing the wizard.
            if (processorFirmwareUpgradeMode == ProcessorFirmwareUpgradeMode.UpgradeDuringTransfer && !processors.Any(proc => proc.FirmwareUpgradeProgressStatus != null && proc.FirmwareUpgradeProgressStatus.Status == ProcessorFirmwareStatus.Required))
            {
                // A fresh source is made on each qualifying completion, so the token it hands to
                // the wait is not already cancelled.
                cancellationTokenSource = new CancellationTokenSource();
                try
                {
                    WaitForUserInputAsync().ConfigureAwait(false);

                }
                catch (TaskCanceledException)
                {
                }
            }
        }

        protected void ResetProcessorStateAndCloseProcessorUpgradeView()
        {
            // Mode returns to ForcefulUpgrade, so a later opening outside a transfer does not keep
            // the transfer behaviour.
            processorFirmwareUpgradeMode = ProcessorFirmwareUpgradeMode.ForcefulUpgrade;
            ToggleSelectDeselectState(false);
            ClosePopupView("ProcessorsOSUpgradeKey");
        }

        /// <summary>
        /// Close the processor firmware upgrade wizard after a delay if user does not interact with UI.
        /// </summary>
        private async Task WaitForUserInputAsync()
        {
            // Task.Delay ends with a TaskCanceledException when the token is cancelled, so the
            // close event below goes out only if ten seconds pass with no cancellation.
            await Task.Delay(closeWindowTimeOutAfterUpgrade, cancellationTokenSource.Token);
            // The close request is published to this page's own context.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.CloseProcessorFirmwareUpgradeWizard));

        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // The source is null unless an upgrade finished during a transfer, hence the null
            // check.
            cancellationTokenSource?.Dispose();
        }
    }
}
