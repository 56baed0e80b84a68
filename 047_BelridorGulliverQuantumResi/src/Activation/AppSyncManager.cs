/*
 * Pushes the open project to the cloud in a fixed order, once the online, cloud-sync, feature-flag
 * and place-first-mode checks all pass. AppSyncing first lets CheckForTweaks ask the user about
 * cloud-side changes. It then syncs areas, whose GUI-to-cloud area id map SyncProcessorsDetails
 * needs for one ProcessorSyncManager per processor. After a SaveProject event it syncs each
 * system's certificate, builds the processor database and uploads the first system's .sqlite file.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.ProcessorTransfer;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Belridor.Gulliver.QuantumResi.Activation
{
  [BelridorLogging]
  public class AppSyncManager : IAppSyncManager
  {
    protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

    private static ILogger<AppSyncManager> Log => BelridorLogging<AppSyncManager>.Log;

    /// <summary>
    /// Dispatcher of the WPF application, used so the tweak dialog runs on the UI thread whichever
    /// thread the async code continues on.
    /// </summary>
    private System.Windows.Threading.Dispatcher UIThreadDispatcher
    {
      get { return System.Windows.Application.Current.Dispatcher; }
    }

    /// <summary>
    /// Failures inside the sync are logged and shown as the network error dialog rather than
    /// rethrown.
    /// </summary>
    public async Task AppSyncing()
    {
      // All four must hold; if any is false, such as being offline, nothing is synced and the
      // network error message is shown.
      if (RemoteServiceUtilities.GetInternetStatus()
                    && ProjectModelView.GetInstance.CanSyncWithCloud
                    && FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.PlaceIntegration_ABPASync)
                    && ApplicationViewModel.Instance.IsInPlaceFirstMode)
      {
        try
        {
          // && short-circuits, so CheckForTweaks runs only for InSync; another status, or
          // declining to overwrite cloud tweaks, goes to the else log with no upload.
          if (ProjectModelView.GetInstance.CloudSyncStatus == BelteVan.CloudSyncStatusEnum.InSync && !await CheckForTweaks())
          {
            //Sync project and systemcluster details first
            var guiAreaIdToCloudAreaIdMap = await PlaceIntegrationSyncHelper.Instance.SyncAreaTreeAndAreas(ProjectModelView.Project.PlaceIntegrationDetails);

            // Needs the area map, so it must follow the area sync; a processor whose area id is
            // missing from the map throws KeyNotFoundException and ends the sync below.
            await SyncProcessorsDetails(guiAreaIdToCloudAreaIdMap);

            // The SaveProject event is published only after areas and processors are synced, and
            // carries Upgrade as its operation type.
            VersionOperationTypes operationType = VersionOperationTypes.Upgrade;

            var eventArgs = new UICommunicationEventArgs(
                      UICommunicationType.SaveProject, operationType);
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

            Log.LogInformation("ABPA | Beginning Master Device List Sync and SQL File Generation");
            //Sync/Upload cert and SQL File
            foreach (var procSystem in ProjectModelView.GetInstance.ProcessorSystemsCollection)
            {
              // Systems are awaited one at a time; a failure is logged inside the helper, so the
              // next system still runs and the info log below is still written.
              await ABPASyncMasterDeviceListWithCloud(procSystem);
              Log.LogInformation("ABPA | Master Device list synced with cloud for processor system model view id {ProcessorSystemModelViewId}", procSystem.Id);
            }

            // Runs before UploadToCloudAsync, which uploads a .sqlite file from the transfer log
            // directory; errors are logged inside and rethrown, so no upload is attempted.
            GenerateProjectSQLiteDB();
            Log.LogInformation("ABPA | SQLite File generated successfully");

            await UploadToCloudAsync();
          }
          else
          {
            Log.LogInformation("Sync wont perform with CloudSyncStatus:{CloudSyncStatus}", ProjectModelView.GetInstance.CloudSyncStatus);
          }
        }
        catch (Exception ex)
        {
          Log.LogError(ex);
          ServiceLocator.Instance.GetMessageDialogService().ShowError(languageManager.GetString(I18NStringKey.AppSyncManager_NetworkErrorMessage), false, null);
        }
      }
      else
      {
        ServiceLocator.Instance.GetMessageDialogService().ShowError(languageManager.GetString(I18NStringKey.AppSyncManager_NetworkErrorMessage), false, null);
      }
    }

    /// <summary>
    /// Returns true only when the cloud reports tweaks and the user does not choose Yes; with no
    /// tweaks it logs and returns false, so the sync goes ahead.
    /// </summary>
    private async Task<bool> CheckForTweaks()
    {
      bool isTweakFound = false;
      if ((await FloorplanSyncHelper.Instance.GetProjectTweaksFromCloud()).TweaksExist)
      {
        var result = UIThreadDispatcher.Invoke(() =>
        ServiceLocator.Instance.GetMessageDialogService()
        .ShowDualStateMessageBox(
          languageManager.GetString(
          I18NStringKey.Pushed_Design_from_Place, I18NManager.CurrentUICulture),
          VisualIdManager.GetManager().GetString(I18NStringKey.Project_Label_Message, I18NManager.CurrentUICulture),
          languageManager.GetString(I18NStringKey.YesButtonText, I18NManager.CurrentUICulture),
          languageManager.GetString(I18NStringKey.CancelButtonText, I18NManager.CurrentUICulture),
          CustomDialogIcons.Information));

        // Yes means overwrite the cloud tweaks, giving false so AppSyncing continues; Cancel or
        // any other result gives true and stops the sync.
        isTweakFound = result != DualStateDialogResult.Button1;
      }
      else
      {
        Log.LogInformation("ABPA | {MethodName} | No tweaks found!", nameof(CheckForTweaks));
      }

      return isTweakFound;
    }


    /// <summary>
    /// Starts one create request per processor so they run concurrently, waits for all, then logs
    /// every processor whose manager did not report success.
    /// </summary>
    private async Task SyncProcessorsDetails(Dictionary<uint, string> guiAreaIdToCloudAreaIdMap)
    {
      Log.LogInformation("ABPA |{MethodName} | Proc details syncing started on cloud.", nameof(SyncProcessorsDetails));

      var tasks = new List<Task>();

      var processorManagers = new List<IProcessorSyncManager>();
      foreach (var procsystem in ProjectModelView.GetInstance.ProcessorSystemsCollection)
      {
        var processorModelViewList = procsystem.ProcessorModelViewCollection.ToList();

        var systemManagers = processorModelViewList.Select(
            proc => GetProcessorSyncManager(proc, guiAreaIdToCloudAreaIdMap[proc.AreaModelView.Id])).ToList();
        processorManagers.AddRange(systemManagers);

        // Managers are kept even when the system cluster has no cloud id; no request is sent for
        // them, so they stay unsuccessful and appear in the failure log.
        var systemClusterId = procsystem.ProcessorSystem.GetCloudSyncableObjectDetails().CloudObjectId;

        if (systemClusterId.HasValue)
        {
          foreach (var manager in systemManagers)
          {
            var task = manager.CreateLogicalDevice(systemClusterId.Value);
            tasks.Add(task);
          }
        }
      }

      // In test mode the tasks are not awaited, so the failure loop below reads whatever
      // IsSyncedSuccessfully each manager has reached.
      if (!UtilityFunctions.IsInTestMode)
      {
        await Task.WhenAll(tasks);
      }

      foreach (var procModelView in
        processorManagers
            .Where(manager => !manager.IsSyncedSuccessfully)
            .Select(manager => manager.ProcessorModelView))
      {
        Log.LogInformation(
            "ABPA |{ProcessorName} : {ProcessorId} | Proc details Failed to sync.",
            procModelView?.Name, procModelView?.Id);
      }

      Log.LogInformation("ABPA |{MethodName} | Proc details syncing Completed.", nameof(SyncProcessorsDetails));
    }

    public virtual IProcessorSyncManager GetProcessorSyncManager(
        ProcessorModelView processor, string areaCloudId)
    {
      return new ProcessorSyncManager(processor, areaCloudId);
    }

    /// <summary>
    /// Traverses all processor system ids with no cancellation; any exception is logged and
    /// rethrown, so AppSyncing stops before the upload.
    /// </summary>
    private void GenerateProjectSQLiteDB()
    {
      try
      {
        var processorTransferFileTraverser = new ProcessorTransferFileTraverser(new Gulliver.DomainObjects.NetworkFormatter.TransferStatusObject());

        processorTransferFileTraverser.Traverse(ProjectModelView.GetInstance.ProcessorSystemsCollection.Select(procMV => procMV.Id), CancellationToken.None);
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "An error occured generating SQL file  {ErrorMessage}", ex);
        throw;
      }
    }
    private async Task UploadToCloudAsync()
    {
      try
      {
        var firstProcessorSystemModelView = ProjectModelView.GetInstance.ProcessorSystemsCollection.FirstOrDefault();

        if (firstProcessorSystemModelView != null)
        {
          // For a first system with Id 7 this gives belridor-phoenix-processor-db_7.sqlite in the
          // Latest folder of TransferLogFileDirectory; only the first system's file is uploaded.
          var fileName = $"belridor-phoenix-processor-db_{firstProcessorSystemModelView.Id}.sqlite";
          var fullPath = Path.Combine(GulliverCoreConfiguration.Instance.TransferLogFileDirectory, Path.Combine("Latest", fileName));
          var uploadResult = await CloudFileTransferHelper.Instance.Upload(firstProcessorSystemModelView.Id, fullPath, Guid.Empty);
          if (!uploadResult.IsValid())
          {
            Log.LogInformation("ABPA | Cloud Transfer Failed");
          }
        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "ABPA | An Error occured uploading SQL file to cloud");
      }
    }

    /// <summary>
    /// Wraps the certificate sync for one system so its exception is logged rather than ending the
    /// loop over systems.
    /// </summary>
    private async Task ABPASyncMasterDeviceListWithCloud(ProcessorSystemModelView processorSystemMV)
    {
      try
      {
        await ProjectUploadToCloudHelper.Instance.ABPAFlowSyncSystemClusterCertificate(processorSystemMV, CancellationToken.None);
      }
      catch (Exception ex)
      {
        Log.LogError(ex, "ABPA | An Error occured syncing master device list with cloud");
      }
    }

  }
}
