/*
 * Runs the processor upgrade step inside a Pegasus firmware upgrade, reacting to wizard messages
 * in the FirmwareUpgrade context. When the wizard opens, it applies any processor systems sent
 * with the message and refreshes the firmware status of processors in selected systems. A start
 * message runs the upgrade command. Status and messages change when the provider holds an uploaded
 * device package, and completion is published in this view model's UIContext.
 */
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.QuantumResi.Common
{
    public class PegasusDeviceProcessorFirmwareUpgradeViewModel : ProcessorFirmwareUpgradeViewModelBase
    {
        /// <summary>
        /// Initializes the view model data. Resets all data to default.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Assigned after base initialization, so this mode is the value in effect once
            // Initialize returns.
            processorFirmwareUpgradeMode = ProcessorFirmwareUpgradeMode.UpgradeDuringPegasusFirmwareUpgrade;
        }

        #region Private Methods
        /// <summary>
        /// Configures the event subscriptions for the events this  view model would be subscribing to.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Both subscriptions filter on the fixed FirmwareUpgrade context rather than on this
            // view model's own UIContext.
            SubscribeToUICommunicationEvent(OnUpgradeProcessorFirmwareViewLoaded, QuantumResiUICommunicationType.OpenProcessorFirmwareUpgradeWizard,
                                          args => args.UIContext == QuantumResiUIContext.FirmwareUpgrade);
            // Answers the StartProcessorFirmwareUpgrade message that the wizard's Upgrade command
            // publishes.
            SubscribeToUICommunicationEvent(ExecuteProcessorFirwareUpgradeCommand, QuantumResiUICommunicationType.StartProcessorFirmwareUpgrade,
                                            args => args.UIContext == QuantumResiUIContext.FirmwareUpgrade);
        }
        
        /// <summary>
        /// Sets the message
        /// </summary>
        protected override void OnUpgradeProcessorFirmwareViewLoaded(UICommunicationEventArgs args)
        {
            base.OnUpgradeProcessorFirmwareViewLoaded(args);
            // Update the processor model view - needed to get the correct firmware status.
            var processorSystems = args.Data as IEnumerable<ProcessorSystemModelView>;
            // The as-cast yields null when Data is missing or of another type, and the system
            // state is then left unchanged.
            if(processorSystems != null)
            {
                SetProcessorSystemState(processorSystems);
            }
            // Refresh the processors firmware status once the wizard opens.
            var processors = ProjectModelView.GetInstance
                .DomainModelView.AllProcessorSystemModelViewCollection
                .Where(processorSystem =>
                       processorSystem.IsSelected.ContainsContext(UIContext)
                       && processorSystem.IsSelected[UIContext])
                .SelectMany(
                    subSystem => subSystem.ProcessorModelViewCollection).ToList();

            // The list holds processors from every system selected in this UIContext, with
            // ContainsContext guarding the indexer. With nothing selected, an empty list is
            // refreshed.
            RefreshProcessorFirmwareStatus(processors);
        }

        /// <summary>
        /// Updates Firmware Status.
        /// </summary>
        /// <param name="processor">The processor.</param>
        protected override void UpdateFirmwareStatus(ProcessorModelView processor)
        {
            // With an uploaded device package the processor's status comes from the
            // package-specific method; otherwise the base logic applies.
            if(FirmwareFileProvider.Instance.IsDevicePackageUploaded)
            {
                processor.UpdateFirmwareStatusIfDevicePackageUploded();
            }
            else
            {
                base.UpdateFirmwareStatus(processor);
            }
        }

        /// <summary>
        /// Returns whether a device firmware upgrade package has been uploaded.
        /// </summary>
        public override bool IsUpgradingDeviceFirmwareUpgradePackage()
        {
            // Reads the provider flag on every call, so it changes as soon as a package is
            // uploaded or the provider is reset.
            return FirmwareFileProvider.Instance.IsDevicePackageUploaded;
        }

        /// <summary>
        /// Handles the firmware upgrade completed event.
        /// </summary>
        /// <param name="processors">The processors doing the firmware upgrade.</param>
        protected override void OnFirmwareUpgradeCompleted(List<ProcessorModelView> processors)
        {
            // Base completion handling runs first, then the completed message is published in this
            // view model's UIContext.
            base.OnFirmwareUpgradeCompleted(processors);

            // Refresh the firmware status of the other devices that don't need an upgrade
            EventMessenger.PublishUICommunicationEvent(
                new UICommunicationEventArgs(UIContext,
                                             QuantumResiUICommunicationType.ProcessorFirmwareUpgradeCompleted));
        }
        /// <summary>
        /// Updates  the message based on state.
        /// </summary>
        protected override void UpdateMessage(List<ProcessorModelView> processors)
        {
            I18NStringKey i18nKey;
            // Message is set only for these three states. In any other state, such as
            // RefreshingProcessorStatus, the previous message stays.
            if(UpgradeFirmwareViewState == UpgradeFirmwareViewState.BeforeUpgrade)
            {
                i18nKey = FirmwareFileProvider.Instance.IsDevicePackageUploaded ?
                          (I18NStringKey)QuantumResiI18NStringKeys.UpgradeAvailableForXDevices
                          : (I18NStringKey)QuantumResiI18NStringKeys.ProcessorFirmwareUpgradeRequired;
                // The count is only the processors available for upgrade, not the list size. For
                // example, five processors of which two are upgradable give 2.
                Message = BelridorI18NReader.GetReader().GetInstance().GetString(i18nKey, processors.Count(proc=>proc.IsAvailableForUpgrade()));
            }
            else if(UpgradeFirmwareViewState == UpgradeFirmwareViewState.UpgradeInProgress)
            {
                i18nKey = FirmwareFileProvider.Instance.IsDevicePackageUploaded ?
                          (I18NStringKey)QuantumResiI18NStringKeys.DuringprocessorFirmwareUpgradeForPegasusDevice
                          : (I18NStringKey)QuantumResiI18NStringKeys.DuringProcessorFirmwareUpgrade;
                // With a device package the shown version is the device package's version;
                // otherwise it is the processor firmware Version.
                string firmwareVersion = FirmwareFileProvider.Instance.IsDevicePackageUploaded ?
                                         FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation.FirmwarePackageVersion : 
                                         Version;
                // Here the whole list is counted, unlike the before-upgrade message.
                Message = BelridorI18NReader.GetReader().GetInstance().GetString(i18nKey, processors.Count, firmwareVersion);
            }
            else if(UpgradeFirmwareViewState == UpgradeFirmwareViewState.AfterUpgrade)
            {
                Message = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)QuantumResiI18NStringKeys.ProcessorFirmwareUpgradeIsComplete);
            }
        }
        #endregion
    }
}
