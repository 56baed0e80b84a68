/*
 * Checks firmware and schema compatibility before a configuration transfer to processors, then
 * either forces a firmware upgrade, offers one, or goes straight to pre-compile and sending.
 * PerformOSUpgradeIfRequired chooses the branch: a failed schema check or a failed leap version
 * check means an upgrade is required, and otherwise a refreshed per-processor check decides
 * whether one is only offered. Choosing to upgrade opens the upgrade wizard, and its close event
 * either fails the transfer or resumes it with a new cancellation source. The transfer path then
 * sets missing LOOB keys, applies security settings and starts StartTransfer, reading and writing
 * shared state such as IsTransferInProgress, CurrentTransferState and listOfTasks. FilteredLogs
 * separately decides which activity messages show under the selected severity filter.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Belridor.Gulliver.AthenaMigration;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.Services.Core.LAPFramework.Common;
using Microsoft.Extensions.Logging;
using FileInfo = System.IO.FileInfo;
using IServiceProvider = System.IServiceProvider;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    public partial class TransferDetailsViewModel : OSUpgradeBase
    {
        /// <summary>
        /// Returns true to keep a message under the current selectedTransferFilter.
        /// </summary>
        private bool FilteredLogs(ActivityMessage activityMessage)
        {
            switch (selectedTransferFilter)
            {
                case TransferFilter.AllMessages:
                    return true;

                // Messages with Unknown status count as both warnings and errors, so they show
                // under either filter.
                case TransferFilter.OnlyWarningMessages:
                    return activityMessage.TaskStatus == ActivityTaskStatus.Warning || activityMessage.TaskStatus == ActivityTaskStatus.Unknown;

                case TransferFilter.OnlyErrorMessages:
                    return activityMessage.TaskStatus == ActivityTaskStatus.Failed || activityMessage.TaskStatus == ActivityTaskStatus.Unknown;

                // Any other filter value keeps every message, the same as AllMessages.
                default:
                    {
                        return true;
                    }
            }
        }

        /// <summary>
        /// Because this is async void, no exception can reach the caller, so every failure is
        /// caught here and reported. An upgrade that is required is checked before one that is only
        /// available. Each upgrade branch returns, so the transfer starts here only when no upgrade
        /// is required or available.
        /// </summary>
        private async void PerformOSUpgradeIfRequired(CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                bool shouldUpdateFirmware = IsFirmwareUpgradeRequiredForAnyProcessor();

                if (!shouldUpdateFirmware)
                {
                    // The leap version is checked only when the schema check passed. A true result
                    // from ValidateLeapVersion means compatible, so it is negated into "upgrade
                    // needed".
                    shouldUpdateFirmware = !(await ValidateLeapVersion(cancellationTokenSource));
                }

                if (shouldUpdateFirmware)
                {
                    // The token is checked before any dialog opens, so a transfer that was already
                    // cancelled never shows an upgrade prompt.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    HandleProcessorFirmwareUpgradeRequired();

                    return;
                }

                if (IsFirmwareUpgradeAvailableForAnyProcessor())
                {
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    HandleProcessorFirmwareUpgradeAvailable(cancellationTokenSource);

                    return;
                }

                // Proceed with further operations
                PreCompile();

                CompileCleanMemAndSend(cancellationTokenSource);
            }
            catch (OperationCanceledException)
            {
                // Registered operation cancellation
            }
            catch (ProcessorVersionNotFoundException pe)
            {
                // A missing processor version gets the localized ErrorDetails wrapper around its
                // message. Other exceptions fall through to the general handler below and show
                // their raw message.
                string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ErrorDetails, pe.Message);
                Log.LogError(pe);
                UpdateTransferStateAndShowErrorMessage(message);
            }
            catch (Exception e)
            {
                Log.LogError(e);
                UpdateTransferStateAndShowErrorMessage(e.Message);
            }
        }

        /// <summary>
        /// Clears the in-progress flag, cancels the transfer and reports a Fail state with an
        /// error-type message, in that order.
        /// </summary>
        private void UpdateTransferStateAndShowErrorMessage(string message)
        {
            IsTransferInProgress = false;
            CancelOSUpgrade();
            GetBackToUIThread(TransferState.Fail, message, TransferMessageType.TransferError);
        }

        /// <summary>
        /// While the feature flag is off and remote processors need an upgrade, only a blocking
        /// error is shown and the transfer is cancelled; no upgrade is offered. Otherwise the user
        /// picks between upgrading and discontinuing.
        /// </summary>
        private void HandleProcessorFirmwareUpgradeRequired()
        {
            if (!FeatureFlagType.BLEUpgradeRestrictionPageNewMessageText.IsFeatureFlagEnabled() && Singleton<DatabaseTransferHelper>.Instance.IsUpgradeRequiredForRemoteProcessors(GetProcessorsForTransfer()))
            {
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(VisualIdentifiers.BLEUPGRADEMESSAGE), false);
                CancelOSUpgrade();
                return;
            }
            DualStateDialogResult result = MessageDialogService.ShowDualStateMessageBox(VisualIdManager.GetManager().GetString(VisualIdentifiers.MRCUPGRADEPROMPT), VisualIdManager.GetManager().GetString(VisualIdentifiers.MRCOSUPGRADE), VisualIdManager.GetManager().GetString(VisualIdentifiers.MRCOSUPGRADEYES), VisualIdManager.GetManager().GetString(VisualIdentifiers.MRCDISCONTINUE), CustomDialogIcons.Warning);

            switch (result)
            {
                // Upgrading hands control to the wizard. The transfer can resume only through
                // OnProcessorFirmwareUpgradeWizardClosed.
                case DualStateDialogResult.Button1:
                    PerformOSUpgrade();
                    break;

                case DualStateDialogResult.Button2:
                    CancelOSUpgrade();
                    break;
            }
        }

        /// <summary>
        /// Offers three choices when an upgrade is optional: upgrade now, continue with the current
        /// firmware, or discontinue.
        /// </summary>
        private void HandleProcessorFirmwareUpgradeAvailable(CancellationTokenSource cancellationTokenSource)
        {
            TriStateDialogResult result = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                VisualIdManager.GetManager().GetString(VisualIdentifiers.MRCUPGRADE),
                VisualIdManager.GetManager().GetString(VisualIdentifiers.MRCOSUPGRADECHOOSEMSG),
                VisualIdManager.GetManager().GetString(VisualIdentifiers.MRCOSUPGRADEYES),
                VisualIdManager.GetManager().GetString(VisualIdentifiers.MRCOSUPGRADENO),
                VisualIdManager.GetManager().GetString(VisualIdentifiers.MRCDISCONTINUE),
                CustomDialogIcons.Warning,
                ScalingResourceManager.Instance.FirmwareUpgradePopupWidth,
                null,
                GrayButtonPosition.First);

            switch (result)
            {
                case TriStateDialogResult.Button1:
                    PerformOSUpgrade();
                    break;

                // Continuing without upgrading runs the same PreCompile then
                // CompileCleanMemAndSend sequence as the no-upgrade path in
                // PerformOSUpgradeIfRequired.
                case TriStateDialogResult.Button2:
                    PreCompile();
                    CompileCleanMemAndSend(cancellationTokenSource);
                    break;

                case TriStateDialogResult.Button3:
                    CancelOSUpgrade();
                    break;
            }
        }

        /// <summary>
        /// A schema version that fails validation for the target processor systems means an upgrade
        /// is mandatory.
        /// </summary>
        private bool IsFirmwareUpgradeRequiredForAnyProcessor()
        {
            return !Singleton<DatabaseTransferHelper>.Instance.ValidateSchemaVersion(TransferInputObject.ProcessorSystemsToTransferTo);
        }

        /// <summary>
        /// Refreshes the firmware status of every processor that has an upgrade manager, then
        /// reports whether any processor can upgrade. Parallel.ForEach returns only after all
        /// refreshes finish, so the Any check sees refreshed status. Processors without a manager
        /// are not refreshed but are still checked.
        /// </summary>
        internal bool IsFirmwareUpgradeAvailableForAnyProcessor()
        {
            List<ProcessorModelView> localProcessors = GetProcessorsForTransfer();
            Parallel.ForEach(localProcessors
                                .Select(proc => Singleton<ProcessorFirmwareUpgradeManagerFactoryProvider>.Instance.GetProcessorFirmwareUpgradeFactory().GetProcessorFirmwareUpgradeManager(proc, false))
                                .Where(manager => manager != null),
                            (pm) => pm.RefreshProcessorFirmwareStatus());

            return localProcessors.Any(proc => proc.CanUpgradeFirmware());
        }

        /// <summary>
        /// Marks the upgrade as running and switches the state to OSUpdate. It then clears the
        /// message maps, prepares the dialog, asks for the wizard through a UI event carrying the
        /// target processor systems, and shows the dialog modally.
        /// </summary>
        private void PerformOSUpgrade()
        {
            IsOSUpgradeInProgress = true;
            CurrentTransferState = TransferState.OSUpdate;
            ClearMessageMaps();

            // Launch the dialog
            DialogHandle handle = PrepareDialog("ProcessorsOSUpgradeKey");

            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.OpenProcessorFirmwareUpgradeWizard, TransferInputObject.ProcessorSystemsToTransferTo));

            ShowViewAsModalDialog(handle, ViewModelBase.languageManager.GetString(ProcessorsOSUpgradeWizardStringKeys.ProcessorFirmwareUpgradeTitleName));
        }

        /// <summary>
        /// Declining or being blocked from the upgrade cancels the whole transfer, not just the
        /// upgrade.
        /// </summary>
        private void CancelOSUpgrade()
        {
            CancelTransfer();
        }

        /// <summary>
        /// Runs when the upgrade wizard closes. If any processor is still available for upgrade,
        /// the transfer fails with the upgrade warning. Otherwise it continues with a new
        /// cancellation source. Nothing happens after clearing the flag when TransferInputObject is
        /// null.
        /// </summary>
        private void OnProcessorFirmwareUpgradeWizardClosed(UICommunicationEventArgs args)
        {
            IsOSUpgradeInProgress = false;

            if (TransferInputObject is not null)
            {
                bool isAnyProcessorUpgradable = TransferInputObject.ProcessorSystemsToTransferTo.Any(processorSystem => processorSystem.ProcessorModelViewCollection.Any(proc => proc.IsAvailableForUpgrade()));

                if (isAnyProcessorUpgradable)
                {
                    GetBackToUIThread(TransferState.Fail, ViewModelBase.languageManager.GetString(OnPremSupportStringKeys.TransferWarningOSUpgrade, I18NManager.CurrentUICulture), TransferMessageType.TransferError);
                    return;
                }

                var cancellationTokenSource =  new CancellationTokenSource();
                ContinueTransferAfterOSUpgrade(cancellationTokenSource);
            }
        }

        /// <summary>
        /// Only records that the user accepted the time-mismatch warning.
        /// </summary>
        private void OnUserProceedsFurtherAfterTimeMismatchWarning(UICommunicationEventArgs args)
        {
            proceedsFurtherAfterTimeMismatchWarningMessage = true;
        }

        /// <summary>
        /// Moves the state to PreCompile and logs the localized precompile message before compiling
        /// and sending.
        /// </summary>
        internal void PreCompile()
        {
            CurrentTransferState = TransferState.PreCompile;
            
            LogCommand(ViewModelBase.languageManager.GetString(OnPremSupportStringKeys.QuantumPrecompileMessage, I18NManager.CurrentUICulture), 100d);
        }

        /// <summary>
        /// Setup runs only in online mode and only if the transfer was not already cancelled. It
        /// sets missing LOOB keys, updates the master device list and, when no processor is
        /// connected remotely, applies security settings. The transfer then starts only if
        /// IsTransferInProgress is still true. Because this is async void, failures are logged and
        /// reported here, not to any caller.
        /// </summary>
        private async void CompileCleanMemAndSend(CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                if (GulliverConfiguration.Instance.IsCommunicationModeOnline && !cancellationTokenSource.IsCancellationRequested)
                {
                    // A LOOB key is set only for a processor that is missing the key, is selected
                    // for transfer, and has a Failed response state.
                    bool isSettingMissingLoob = TransferInputObject.ProcessorSystemsToTransferTo.Any(processorSystem => processorSystem.ProcessorModelViewCollection.Any(processor => processor.IsLOOBKeyMissing && processor.IsSelectedForTransfer && processor.ProcessorResponseState == DeviceResponseStateEnum.Failed));

                    if (isSettingMissingLoob && !IsAnyProcessorConnectedRemotely())
                        SetMissingLOOBKeyIfNeeded(cancellationTokenSource);

                    UpdateMasterDeviceListIfNeeded(cancellationTokenSource);

                    if (!IsAnyProcessorConnectedRemotely())
                    {
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();

                        await ApplyConfigurationSettingsWithUserNotificationOnFailed(cancellationTokenSource);

                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    }
                }

                // If IsTransferInProgress was cleared earlier, for example by
                // UpdateTransferStateAndShowErrorMessage, no transfer starts.
                if (IsTransferInProgress)
                {
                    if (GulliverConfiguration.Instance.LogCPUAndMemoryUsage)
                    {
                        CPUAndMemoryUtilizationLogger.Instance.LogCPUAndMemoryUsage();
                    }

                    // In test mode StartTransfer runs synchronously on the current thread and is
                    // not added to listOfTasks.
                    if (UtilityFunctions.IsInTestMode)
                    {
                        StartTransfer(cancellationTokenSource);
                        return;
                    }

                    // The task is tracked in listOfTasks. Because it receives the token, a
                    // cancellation before the task begins means StartTransfer never runs.
                    listOfTasks.Add(Task.Run(() => StartTransfer(cancellationTokenSource), cancellationTokenSource.Token));
                }
            }
            catch (OperationCanceledException)
            {
                // Registered operation cancellation
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                UpdateTransferStateAndShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Resets continueTransferWithoutConfigurationUpdate to false before each attempt, then
        /// applies security settings. A failure is reported to the user without throwing.
        /// </summary>
        private async Task ApplyConfigurationSettingsWithUserNotificationOnFailed(CancellationTokenSource cancellationTokenSource)
        {
            continueTransferWithoutConfigurationUpdate = false;

            // TaskScheduler.FromCurrentSynchronizationContext throws when the thread has no
            // synchronization context. Installing a plain context first prevents that and replaces
            // any context the thread already had.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());

            TaskScheduler context = TaskScheduler.FromCurrentSynchronizationContext();

            var securityStatus = await ApplySecuritySettings(context, cancellationTokenSource);

            if (securityStatus.IsSecurityFailed())
            {
                // The message is marshalled to the WPF dispatcher because this method may be
                // running off the UI thread.
                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () => ShowPostActivationSettingsMissingMessage(securityStatus));
            }
        }
    }
}
