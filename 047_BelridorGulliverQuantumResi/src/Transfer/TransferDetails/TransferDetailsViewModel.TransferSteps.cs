/*
 * Drives one transfer of the project to the selected processors and reports each stage as activity
 * messages. StartTransfer subscribes handlers to the shared transfer status object and then runs
 * these steps in order: cloud tweak check, component setup, LEAP version check, schema validation,
 * app-edit sync, file traversal and database transfer, component completion, BACnet update and
 * dashboard data shipping. Every outcome, whether success, cancel or any caught exception, ends in
 * GetBackToUIThread, which routes the final state to the dispatcher thread. The finally block
 * removes the handlers, resets the transfer guid and calls DatabaseTransferHelper.Cleanup, so the
 * next run does not inherit this run's subscriptions. The popup commands let the user continue,
 * retry the configuration settings or cancel.
 */
using Autofac;
using Belridor.Gulliver.CommonServices.Helpers;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities.BACnetNetwork;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.ProcessorTransfer;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using IsolationLevel = System.Data.IsolationLevel;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using CacheLoader = Belridor.Gulliver.DomainObjects.CacheLoader;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
   public partial class TransferDetailsViewModel : OSUpgradeBase
   {
      /// <summary>
      /// Runs the whole transfer pipeline. Each ThrowIfCancellationRequested call jumps to the
      /// OperationCanceledException catch, which reports Cancel, so cancellation between any two
      /// steps ends the run the same way.
      /// </summary>
      private async Task StartTransfer(CancellationTokenSource cancellationTokenSource)
      {
         // These three log calls run before the per-run fields are reset, so they only read the
         // project state and not any result of this run.
         LogLoadShedProgrammingCorruptionEvent();
         LogNLOProgrammingOffsetEvent();
         LogCoastalSourcesNonDefaultHighEndTrimEvent();
         // Per-run state is cleared here because the same view model can run StartTransfer again
         // after an earlier finish, fail or cancel.
         this.componentsCompleted = 0; this.isPostTransferStepComplete = false; this.proceedsFurtherAfterTimeMismatchWarningMessage = false; this.totalComponentsExpected = 0;
         try
         {
            #region Subscribe to Events within TransferSession
            // Handlers are attached only when the run has not already been cancelled. The finally
            // block removes them on every exit, and removing a handler that was never attached
            // does nothing.
            if (!cancellationTokenSource.IsCancellationRequested)
            {
               transferStatusObjectForListeningTranferToProc.PropertyChanged += transferStatusObject_PropertyChanged;
               //Same event handle is used for TransferStatisObject on Processor and Component. So Subscribe here once to avoid duplicates.
               transferStatusObjectForListeningTranferToProc.CurrentCommandFailed += transferStatusObject_CurrentActivityFailed;
               transferStatusObjectForListeningTranferToProc.ExtractPersistentDataFailed += transferStatusObject_ExtractPersistentDataFailed;
               //Same event handle is used for TransferStatisObject on Processor and Component. So Subscribe here once to avoid duplicates.
               transferStatusObjectForListeningTranferToProc.DeviceUploadSubscription += transferStatusObject_SubscribeDeviceUploadProgress;
               // Warnings about data not being transferred and the audit results come back through
               // the same status object as the progress events.
               transferStatusObjectForListeningTranferToProc.NonTransferDataEvent += TransferStatusObject_NonTransferDataWarnings;
               transferStatusObjectForListeningTranferToProc.AuditResults += transferStatusObject_AuditResults;
            }
            #endregion Subscribe to Events within TransferSession
            if (!cancellationTokenSource.IsCancellationRequested)
            {
               // Tweaks are pulled only when the app is online and the project may sync with the
               // cloud. If the tweak step ends the transfer (IsTransferInProgress is false), the
               // run is reported as cancelled and stops before any processor work.
               if (GulliverConfiguration.Instance.IsCommunicationModeOnline && ProjectModelView.GetInstance.CanSyncWithCloud)
               {
                  // Before Transfer begins wait and take the tweaks from cloud if you get any and apply them.
                  await CheckForTweaks(cancellationTokenSource);
                  if (!IsTransferInProgress)
                  {
                     GetBackToUIThread(TransferState.Cancel, string.Empty, TransferMessageType.None);
                     return;
                  }
               }
               if (!cancellationTokenSource.IsCancellationRequested)
               {
                  // Component transfer needs online mode and either a null TransferInputObject or
                  // ShouldTransferToDevices set to true. Offline runs never set up the
                  // DeviceComponentMap here.
                  var shouldTransferToComponents = (GulliverConfiguration.Instance.IsCommunicationModeOnline && IsTransferToComponentsIntended());
                  if (shouldTransferToComponents)
                  {
                     //Calling to save the Component Device count
                     DeviceComponentMap.SetupForTransfer();
                     //Saving the component count from DeviceComponentMap
                     totalComponentsExpected = DeviceComponentMap.TransferProgressParameters.TotalComponents;
                  }
                  // The check below uses the same filter as GetAllSelectedActivatedProcessors
                  // (activated and selected for transfer).
                  cancellationTokenSource.Token.ThrowIfCancellationRequested();
                  // LEAP Version checking
                  if (!await ValidateLeapVersion(cancellationTokenSource))
                  {
                     return;
                  }
                  #region Foreach SN in ProcSystemsToTransferTo, Taking Latest DB from related Server and loading the database
                  cancellationTokenSource.Token.ThrowIfCancellationRequested();
                  // validates schema of other DBs to be transferred to the selected database schema.
                  if (DatabaseTransferHelper.Instance.ValidateSchemaVersion(this.TransferInputObject.ProcessorSystemsToTransferTo, transferStatusObjectForListeningTranferToProc))
                  {
                     cancellationTokenSource.Token.ThrowIfCancellationRequested();
                     CurrentTransferState = TransferState.TweakAndSync;
                     // Offline runs skip SyncHomeownerEdits because of short-circuiting. Online
                     // runs continue only if the app-edit sync returns true; otherwise the else
                     // branch reports a failed, cancelled transfer.
                     if ((!GulliverConfiguration.Instance.IsCommunicationModeOnline || SyncHomeownerEdits()) && !cancellationTokenSource.IsCancellationRequested)
                     {
                        // Marks the tweak point before any database work, so tweaks and edits that
                        // were just applied are not treated as pending again.
                        ProjectSyncHelper.Instance.UpdateLastTweakTimestamp();
                        // From this point on, we are no longer processing app tweaks.
                        SetTaskStatusOnLastMessages(ActivityTaskStatus.Succeeded);
                        LogEventForOnlineMode("Transfer | SQLite DB Creation Started");
                        LogWeatherProgrammingInformationInAppCenter();
                        // The traverser walks the files of every selected processor system by Id
                        // before the database is sent, and it reports through the same status
                        // object the handlers listen on.
                        ProcessorTransferFileTraverser processorTransferFileTraverser = new ProcessorTransferFileTraverser(transferStatusObjectForListeningTranferToProc);
                        processorTransferFileTraverser.Traverse(this.TransferInputObject.ProcessorSystemsToTransferTo.Select(system => system.Id), cancellationTokenSource.Token);
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        // Sends the database to the selected systems. shouldTransferToComponents
                        // and DisableVersionNumbers are passed through unchanged.
                        DatabaseTransferHelper.Instance.TransferDatabase(this.TransferInputObject.ProcessorSystemsToTransferTo, transferStatusObjectForListeningTranferToProc, shouldTransferToComponents, this.TransferInputObject.DisableVersionNumbers, cancellationTokenSource.Token);
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        // Starts as true and is cleared whenever the component path or the
                        // no-component state will end the transfer instead of this method.
                        bool canFinishTransfer = true;
                        SetTaskStatusOnLastMessages(ActivityTaskStatus.Succeeded);
                        #region Component device transfer
                        //Device transfer after the processor transfer is complete and the totalComponents count is retrived from the EW
                        if (shouldTransferToComponents)
                        {
                           // With components, ComponentTransferComplete takes over the end of the
                           // transfer, so the Finish report below is skipped.
                           ShowComponentTransferWarningLog();
                           canFinishTransfer = false;
                           ComponentTransferComplete();
                        }
                        else if (totalComponentsExpected == 0)
                        {
                           // Projects with no device components were displaying a modal of (0/0) at the end of a transfer.
                           var totalDeviceComponents = DeviceComponentMap.TransferProgressParameters?.TotalDeviceComponents ?? 0;
                           // totalComponentsExpected is reset at the start of each run and
                           // assigned only on the component path, so it is 0 here. For
                           // example, a TotalDeviceComponents
                           // of 2 leads here and reports FinishWithNoComponentToTransfer. A
                           // TotalDeviceComponents of 0 falls through, so the run finishes
                           // normally.
                           if (totalDeviceComponents != 0)
                           {
                              canFinishTransfer = false;
                              string transferInputObjectMessage = TransferInputObject is not null ? $"TransferInputObject.ShouldTransferToDevices = {TransferInputObject.ShouldTransferToDevices}.\n" +
                              $"TotalComponentsExpected = {totalComponentsExpected}.\n" +
                              $"TotalDeviceComponenetsExpected = {totalDeviceComponents}."
                              : "TransferInputObject is null";

                              // Records why component work was expected but not run, with the
                              // input flag and both counts.
                              Log.LogInformation("{LogMessage}", transferInputObjectMessage);

                              // Transfer away from device were needed, but no work was found in the transfer chain.
                              GetBackToUIThread(TransferState.FinishWithNoComponentToTransfer, string.Empty, TransferMessageType.None);
                           }
                        }
                        #endregion Component device transfer
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        // BACnet settings are pushed only online or in test mode. The dashboard
                        // step below always runs and checks its own project flags.
                        if (GulliverConfiguration.Instance.IsCommunicationModeOnline ||
                            UtilityFunctions.IsInTestMode)
                        {
                           await UpdateBACnetSettings(cancellationTokenSource);
                        }
                        await EnableDashboardForThePlace();
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        #endregion
                        // The completion entry is a warning when the user chose to continue
                        // without the configuration update through ContinueWithTransfer, and a
                        // success otherwise.
                        if (canFinishTransfer)
                        {
                           if (this.continueTransferWithoutConfigurationUpdate)
                           {
                              LogMajorActivity(GUILanguageManager.GetString(I18NStringKey.UpdateSettingsTransferComplete, I18NManager.CurrentUICulture), 100, ActivityTaskStatus.Warning);
                           }
                           else
                           {
                              LogMajorActivity(textTransferComplete, 100, ActivityTaskStatus.Succeeded);
                           }
                           // Finish is reported only after BACnet and dashboard steps have ended,
                           // so their activity entries appear before the transfer ends.
                           GetBackToUIThread(TransferState.Finish, string.Empty, TransferMessageType.None);
                        }
                     }
                     else
                     {
                        //Cancel if no Edits transferred.
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                           // nothing should be shown as completed, we have nothing to do.
                           SetTaskStatusOnLastMessages(ActivityTaskStatus.Succeeded);
                           // Queued on the dispatcher: the earlier entries are closed as
                           // succeeded, a failed entry is added and a Cancel event is published.
                           // The return does not wait for the queued work.
                           LogMajorActivity(languageManager.GetString(I18NStringKey.TransferFailed), 100, ActivityTaskStatus.Failed);
                           PublishTransferEventWithPublishType(TransferState.Cancel);
                        }));
                        return;
                     }
                  }
                  else
                  {
                     // stop the transfer
                     GetBackToUIThread(TransferState.Fail, VisualIdManager.GetManager().GetString(I18NStringKey.TransferError), TransferMessageType.TransferError);
                  }
               }
            }
         }
         catch (OperationCanceledException)
         {
            // Reached from any ThrowIfCancellationRequested above, or from a cancelled task that
            // was awaited inside the try.
            GetBackToUIThread(TransferState.Cancel, string.Empty, TransferMessageType.None);
            return;
         }
         catch (SocketException)
         {
            // Socket failures get the general network-error text instead of the exception message.
            GetBackToUIThread(TransferState.Fail, languageManager.GetString(I18NStringKey.NetworkSomeError, I18NManager.CurrentUICulture), TransferMessageType.TransferError);
            return;
         }
         catch (ThreadAbortException)
         {
            GetBackToUIThread(TransferState.Cancel, string.Empty, TransferMessageType.None);
            return;
         }
         catch (BusinessRuleException bre)
         {
            // Business rule failures are shown with their own message under the
            // incompatible-database message type, like the incompatible-database exception below.
            GetBackToUIThread(TransferState.Fail, bre.Message, TransferMessageType.TransferIncompatibleDatabaseError);
            return;
         }
         catch (BelridorTransferIncompatibleDatabaseException inCompatibleDBException)
         {
            GetBackToUIThread(TransferState.Fail, inCompatibleDBException.Message, TransferMessageType.TransferIncompatibleDatabaseError);
            return;
         }
         catch (BelridorTransferException belridorTransferException)
         {
            GetBackToUIThread(TransferState.Fail, belridorTransferException.Message, TransferMessageType.TransferError);
            return;
         }
         catch(ProcessorVersionNotFoundException  ex)
         {
            // The localized message is built with the exception's Message as its argument.
            string proccessorVersionErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProccessorVersionNotFoundErrorMessage, ex.Message);
            GetBackToUIThread(TransferState.Fail, proccessorVersionErrorMessage, TransferMessageType.TransferError);

         }
         catch (Exception ex)
         {
            // This type is tested inside the general catch. After reporting Fail, the exception is
            // rethrown on the dispatcher, and Wait blocks until that queued rethrow has run.
            if (ex is DuplicateKeyInCacheException)
            {
               GetBackToUIThread(TransferState.Fail, string.Empty, TransferMessageType.TransferError);
               //Dispatcher Invoke helps us in getting back the exception to User Interface Thread.
               //Finally Block will be invoked then once Exception is thrown to User Interface.
               //So Finally Block also will be waited for completion.
               //Returns only when exception is thrown.
               Dispatcher.BeginInvoke(new Action(() =>
               {
                  throw ex;
               }), DispatcherPriority.Normal).Wait();
               return;
            }
           
            // GetBaseException returns the innermost exception of the chain, so wrapped failures
            // are sorted by their root cause. For example, a transfer exception that wraps an
            // IOException is shown with the copy-config-files text.
            Exception underLyingException = ex.GetBaseException();
            if (underLyingException is DatabaseExtractionException || (underLyingException is BelridorException))
            {
               GetBackToUIThread(TransferState.Fail, underLyingException.Message, TransferMessageType.None);
               return;
            }
            if(underLyingException is IOException)
            {
               GetBackToUIThread(TransferState.Fail, string.Format("{0}{1}{2}", languageManager.GetString(I18NStringKey.MessageCopyConfigFilesFailed), Environment.NewLine, underLyingException.Message), TransferMessageType.TransferError);
               return;
            }
            // Reached when the direct inner exception is an IOException that itself wraps another
            // exception, so its base is not an IOException. The IOException's own message is
            // shown.
            if (ex.InnerException is IOException)
            {
               GetBackToUIThread(TransferState.Fail, string.Format("{0}{1}{2}", languageManager.GetString(I18NStringKey.MessageCopyConfigFilesFailed), Environment.NewLine, ex.InnerException.Message), TransferMessageType.TransferError);
               return;
            }
            GetBackToUIThread(TransferState.Fail, underLyingException.Message, TransferMessageType.TransferError);
            // Only failures that match none of the cases above are written to the error log.
            Log.LogError(ex);
            return;
         }
         finally
         {
            #region UnSubscribe
            // Runs on every exit path, including the early returns. AuditResults is removed here
            // as well.
            transferStatusObjectForListeningTranferToProc.CurrentCommandFailed -= transferStatusObject_CurrentActivityFailed;
            transferStatusObjectForListeningTranferToProc.PropertyChanged -= transferStatusObject_PropertyChanged;
            transferStatusObjectForListeningTranferToProc.ExtractPersistentDataFailed -= transferStatusObject_ExtractPersistentDataFailed;
            transferStatusObjectForListeningTranferToProc.DeviceUploadSubscription -= transferStatusObject_SubscribeDeviceUploadProgress;
            transferStatusObjectForListeningTranferToProc.NonTransferDataEvent -= TransferStatusObject_NonTransferDataWarnings;
            transferStatusObjectForListeningTranferToProc.AuditResults -= transferStatusObject_AuditResults;
            #endregion UnSubscribe
            // Make sure above TransferGuid property is set to NULL always.
            ProjectModelView.GetInstance.ResetTransferGuid();
            // MGIQ-4039-Cacheloader stores same reference event subscriptions which causes memory leaks, so not following singleton pattern
            DatabaseTransferHelper.Cleanup();
         }

      }
      #region Enable BACnet
      /// <summary>
      ///  kick the application center event to see what programming is done during transfer
      /// </summary>
      private static void LogWeatherProgrammingInformationInAppCenter()
      {
         // Nothing is logged when the project has no cloud coverage manager. Otherwise a single
         // property records whether any cloud bucket is programmed, as "True" or "False".
         if (ProjectModelView.GetInstance.CloudCoverageManagerModelView != null)
         {
            // Log information in App center which tells weather programming is valid, and has loading bucket is programmed or not
            DaldeVoUtilities.LogAppCenterEvent("Weather Programming", new Dictionary<string, string>
            {
               {
                     "Programming done by user", ProjectModelView.GetInstance.CloudCoverageManagerModelView.IsAnyCloudBucketProgrammed
                        .ToString()
               }
            });
         }
      }

      /// <summary>
      /// Works only when the project both wants and may enable the dashboard. A place that is
      /// already enabled skips straight to data shipping. If enabling fails, data shipping is not
      /// attempted, and neither result stops the transfer.
      /// </summary>
      private async Task EnableDashboardForThePlace()
      {
         if (ProjectModelView.GetInstance.EnableDashboard && ProjectModelView.GetInstance.CanEnableDashboard)
         {
            var enablePlaceStatus = await PlaceIntegrationSyncHelper.Instance.IsPlaceEnabledForDashboard();
            if (!enablePlaceStatus)
            {
               // log place enablement activity
               string enablePlaceActivity = languageManager.GetString(I18NStringKey.EnablingPlaceForDashboard);
               enablePlaceStatus = await ExecuteActionAndLogActivity(enablePlaceActivity, PlaceIntegrationSyncHelper.Instance.EnableDashboardForPlace);
            }
            // Transfer is required only if place was enabled
            if (enablePlaceStatus)
            {
               // log Data Shipping transfer activity
               string dataShippingActivity = languageManager.GetString(I18NStringKey.EnablingDataShipping);
               await ExecuteActionAndLogActivity(dataShippingActivity, EnableDataShippingsOnProcessor);
            }
         }
      }

      /// <summary>
      /// Logs the activity at 50 percent, awaits the action, then sets whatever
      /// LastMajorActivityTransferMessage is at that time to 100 percent with a localized succeeded
      /// or failed text. The action's result is returned unchanged to the caller.
      /// </summary>
      private async Task<bool> ExecuteActionAndLogActivity(string message, Func<Task<bool>> action)
      {
         LogMajorActivity(message, 50);

         var result = await action();
         LastMajorActivityTransferMessage.ProgressBarValue = 100;
         if (result)
         {
            LastMajorActivityTransferMessage.Message = languageManager.GetString(I18NStringKey.ActivitySucceeded, message);
            LastMajorActivityTransferMessage.TaskStatus = ActivityTaskStatus.Succeeded;
         }
         else
         {
            LastMajorActivityTransferMessage.Message = languageManager.GetString(I18NStringKey.ActivityFailed, message);
            LastMajorActivityTransferMessage.TaskStatus = ActivityTaskStatus.Failed;
         }

         return result;
      }

      /// <summary>
      /// Starts data shipping on all selected, activated processors at once and waits for all of
      /// them on a pool thread. The result is true only if every task returns true: with three
      /// processors where one returns false, the result is false. A cancelled token stops the work
      /// before it starts, and a faulted task makes WaitAll throw.
      /// </summary>
      private Task<bool> EnableDataShippingsOnProcessor()
      {
         return Task.Run(() =>
         {
            var processors = GetAllSelectedActivatedProcessors();

            var result = true;
            var tasks = new List<Task<bool>>();
            foreach (var processor in processors)
            {
               var task = dataShippingEnabler.EnableDataShipping(processor);
               tasks.Add(task);
            }

            var taskList = tasks.ToArray();
            Task.WaitAll(taskList);

            result = tasks.All(task => task.Result);
            return result;
         }, UtilityFunctions.GetCancellationToken(cancellationToken));
      }

      /// <summary>
      /// The result is lazy, so the processor filter runs again each time the sequence is
      /// enumerated.
      /// </summary>
      private IEnumerable<ProcessorModelView> GetAllSelectedActivatedProcessors()
      {
         return TransferInputObject.ProcessorSystemsToTransferTo.SelectMany(system => system.ProcessorModelViewCollection.Where(proc => proc.IsActivated && proc.IsSelectedForTransfer));
      }

      /// <summary>
      /// Requires all three: a product type that supports BACnet, the project-level BACnet setting
      /// enabled, and at least one selected, activated processor that supports BACnet integration.
      /// Otherwise no activity is logged.
      /// </summary>
      public async Task UpdateBACnetSettings(CancellationTokenSource cancellationTokenSource)
      {
         var selectedActivatedProcessorsThatSupportBacnet = GetAllSelectedActivatedProcessors().Where(proc => proc.SupportsBACnetIntegration());

         if (GulliverConfiguration.Instance.ProductType.IsBACNetSupported() &&
             ProjectModelView.GetInstance.DomainModelView.IsBACNetSettingEnabled &&
             selectedActivatedProcessorsThatSupportBacnet.Any())
         {
            // log bacnet updating activity
            string message = languageManager.GetString(I18NStringKey.UpdatingBACnetIntegrationSettings);
            // Loads BACnet settings objects through the cache loader before the per-processor
            // updates read them.
            await ExecuteActionAndLogActivity(message, async () =>
            {
               //Load Cache so that BACnet Objects are in the Cache

               CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.BACNet_Settings);

               return await UpdateProcessorBACnetNetworkSettings(cancellationTokenSource, selectedActivatedProcessorsThatSupportBacnet);
            });
         }
      }

      public string NetworkingGuideLink => QuantumResiUtilities.NetworkingGuideLink();

      /// <summary>
      /// Returns true when every selected, activated processor passes the version check. On a
      /// mismatch it awaits the error dialog on the dispatcher before reporting Fail, so the dialog
      /// is queued before the Fail report.
      /// </summary>
      private async Task<bool> ValidateLeapVersion(CancellationTokenSource cancellationTokenSource)
      {
         bool isLeapValid = true;
         if (!
             LeapVersionValidator.CheckLeapVersionOfProcessor(
                this.TransferInputObject.ProcessorSystemsToTransferTo
                   .SelectMany(system => system.ProcessorModelViewCollection
                      .Where(proc => proc.IsActivated && proc.IsSelectedForTransfer)),
                 cancellationTokenSource))
         {
            await Dispatcher.BeginInvoke(new Action(() =>
            {
               MessageDialogService.ShowError(
                  BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LeapVersionMisMatchTransferFailed), false);
            }));
            GetBackToUIThread(TransferState.Fail, string.Empty, TransferMessageType.TransferError);
            isLeapValid = false;
         }
         return isLeapValid;
      }

      /// <summary>
      /// Opens the networking guide address returned by NetworkingGuideLink.
      /// </summary>
      protected override void OpenTroubleshootingLink(object parameter)
      {
         QuantumResiUtilities.StartProcessWithURL(this.NetworkingGuideLink);
      }

      /// <summary>
      /// Closes the popup and sets the flag that makes StartTransfer report its completion as a
      /// warning instead of a success.
      /// </summary>
      private void ContinueWithTransfer(object parameter)
      {
         isCancelTransfer = true;

         ClosePopup();

         this.continueTransferWithoutConfigurationUpdate = true;
      }

      /// <summary>
      /// Closes the popup and reruns the configuration settings step with a new token source that
      /// is not linked to any other. In test mode nothing is rerun.
      /// </summary>
      private async void RetryTransfer(object parameter)
      {
         isCancelTransfer = true;

         ClosePopup();

         if (!UtilityFunctions.IsInTestMode)
         {
            await ApplyConfigurationSettingsWithUserNotificationOnFailed(new CancellationTokenSource());
         }
      }

      /// <summary>
      /// Closes the popup before calling the parameterless CancelTransfer.
      /// </summary>
      private void CancelTransfer(object parameter)
      {
         ClosePopup();
         CancelTransfer();
      }

      /// <summary>
      /// Clears popupView after closing it, so a second call does nothing.
      /// </summary>
      private void ClosePopup()
      {
         if (popupView != null)
         {
            popupView.ClosePopup();
            popupView = null;
         }
      }

      /// <summary>
      /// Creates a new settings manager for each processor and runs all updates in parallel. The
      /// result is true only when every processor returns ProcessorStatus.OK; any other status
      /// makes the whole step report failed.
      /// </summary>
      private Task<bool> UpdateProcessorBACnetNetworkSettings(CancellationTokenSource cancellationTokenSource, IEnumerable<ProcessorModelView> selectedActivatedProcessorsThatSupportBacnet)
      {
         return Task.Run(() =>
         {
            var tasks = new List<Task<ProcessorStatus>>();
            foreach (var processor in selectedActivatedProcessorsThatSupportBacnet)
            {
               tasks.Add(new BACnetNetworkSettingsManager().UpdateBACnetNetworkSettingsAsync(processor, cancellationTokenSource));
            }

            var taskArray = tasks.ToArray();
            Task.WaitAll(taskArray);

            return tasks.All(task => task.Result == ProcessorStatus.Ok);
         });
      }

      /// <summary>
      /// This method determines if the transfer session should transfer to components.
      /// </summary>
      private bool IsTransferToComponentsIntended()
      {
         // Logs the ShouldTransferToDevices value, or that the input is missing, before deciding.
         // A null input counts as intending to transfer to components.
         var transferInputObjectMessage = TransferInputObject is not null ? $"TransferInputObject.ShouldTransferToDevices = {TransferInputObject.ShouldTransferToDevices}." : "TransferInputObject is null";

         Log.LogInformation("{LogMessage}", transferInputObjectMessage);

         // On PB3 and EW, they didn't set TransferInputObject; so we need to check
         //  for null.  On PB3, we want to default to transferring to components.
         return TransferInputObject == null || TransferInputObject.ShouldTransferToDevices;
      }

      /// <summary>
      /// Closes the open activity entries as succeeded before the sync starts. The sync's result is
      /// what lets StartTransfer continue past the tweak-and-sync step.
      /// </summary>
      private bool SyncHomeownerEdits()
      {
         //Succeed if there is Tweak possible.
         SetTaskStatusOnLastMessages(ActivityTaskStatus.Succeeded);
         return DatabaseTransferHelper.Instance.SyncAppEdits(transferStatusObjectForListeningTranferToProc, GetProcessorsForTransfer());
      }

      /// <summary>
      /// Decides on which thread the end state is handled. A Cancel from a background thread, while
      /// the dispatcher thread is alive and in the foreground, queues the failed status on that
      /// thread. A Cancel on the dispatcher thread, or when it is not usable, sets the status
      /// directly. Neither Cancel case calls OnTransferEnded. Other states are queued to
      /// OnTransferEnded at ContextIdle priority, or called directly when already on the dispatcher
      /// thread.
      /// </summary>
      private void GetBackToUIThread(TransferState transferState, string message, TransferMessageType transferMessageType)
      {
         //Thread is alive means Transfer session is still in progress, so call dispatcher.
         //If Cancel Transfer is invoked, call SetTaskStatusOnLastMessages() in UI thread to display cancellation status like failed.
         if (Dispatcher.Thread.IsAlive && !Dispatcher.Thread.IsBackground && (transferState == TransferState.Cancel) && (Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId))
         {
            Dispatcher.BeginInvoke(new MergeOnUIThreadOnCancelDelegate(SetTaskStatusOnLastMessages), ActivityTaskStatus.Failed);
         }
         else if (transferState == TransferState.Cancel)
         {
            SetTaskStatusOnLastMessages(ActivityTaskStatus.Failed);
         }
         else if (Dispatcher.Thread.IsAlive && !Dispatcher.Thread.IsBackground && (Dispatcher.Thread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId))
         {
            Dispatcher.BeginInvoke(new MergeOnUIThreadDelegate(OnTransferEnded), DispatcherPriority.ContextIdle,
                      new object[] { transferState, message, transferMessageType });
         }
         else
         {
            OnTransferEnded(transferState, message, transferMessageType);
         }
      }
      #endregion BACnet
   }
}
