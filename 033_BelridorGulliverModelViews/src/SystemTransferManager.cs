/*
 * Sends the database to every system in the base class's system-to-manager map, one system at a
 * time. Remote real-time managers get the file through one cloud upload per system, and
 * SFTP-capable managers get it pushed in parallel. Each processor is then sent a begin-session
 * call, an apply, a connection reset and a database definition reset. After every system is done,
 * there is one shared reboot wait; then every manager reconnects and is validated, device status
 * is shown and the project is saved. Hrefs returned by begin-session are kept per processor id for
 * apply and cancel, and SFTP upload events are routed back to the matching manager by IP address.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews;

[BelridorLogging]
public class SystemTransferManager : TransferFlowManagerBase
{
    #region Private Fields

    /// <summary>
    /// Captured once at construction, in local time, with a sortable
    /// year-month-day-hour-minute-second pattern. Being readonly, the same string is passed to
    /// SftpFileManager.PostFileTransfer at the end of every TransferDatabase call on this instance.
    /// </summary>
    private readonly string transferStartTime = DateTime.Now.ToString("yyyy-MM-dd-HH.mm.ss");

    private readonly TransferStatusObject transferStatusObject;
    private readonly bool shouldTransferToDevices;

    // TELNERIA-124611 - Add ForceFullTransfer option
    private readonly bool forceFullTransfer;
    /// <summary>
    /// Keyed by processor id and read by ApplyDatabase and CancelTransferForProcessor. A later href
    /// stored for an id replaces the earlier one for the same id. The map is emptied
    /// only in Dispose.
    /// </summary>
    private readonly ConcurrentDictionary<uint, string> processorTransferHrefs = new();

    /// <summary>
    /// Used only to decide whether CancelTransfer sends processor-level cancel commands. It is
    /// separate from the phase shown through transferStatusObject, which only UpdateTransferPhase
    /// sets.
    /// </summary>
    private TransferStatusObject.TransferPhase transferPhase = TransferStatusObject.TransferPhase.Idle;
    /// <summary>
    /// The last system started by InitializeSystemTransfer; CancelTransfer sends processor cancel
    /// commands only for this system.
    /// </summary>
    private uint selectedSystemId = 0;
    private readonly IBelridorI18NReaderInstance GUIStringManager = BelridorI18NReader.GetReader().GetInstance();
    private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
    /// <summary>
    /// Receives one result per reconnect call and is exposed through ReconnectionResults. It is
    /// never cleared, so repeated TransferDatabase calls on one instance accumulate results.
    /// </summary>
    private readonly ConcurrentBag<ReconnectionResult> reconnectionResults = new();
    /// <summary>
    /// Non-null only while ShowDeviceTransferStatus runs, so that CancelTransfer can forward
    /// cancellation to it.
    /// </summary>
    private DeviceTransferManager deviceTransferManager;
    /// <summary>
    /// Milliseconds slept by WaitForProcessorRebootInternal.
    /// </summary>
    private const int ProcessorRebootWaitTimeout = 60 * 1000; // 60 seconds

    // Store cancellation token for async reconnection operations
    private CancellationToken currentCancellationToken;

    // Track the overall reconnection phase for analytics
    private Stopwatch reconnectionPhaseStopwatch;

    #endregion

    public IEnumerable<ReconnectionResult> ReconnectionResults => this.reconnectionResults;

    public const int RequestDeviceTransferStatusStringId = 32726;
    #region Public/Internal Constructors

    /// <summary>
    /// Resets the visible status to Idle with no current system and sets the system total from
    /// processorsSystems, which is also passed to the base constructor. It then subscribes to SFTP
    /// upload events, so the instance should be disposed to release that subscription.
    /// </summary>
    public SystemTransferManager(IEnumerable<ProcessorSystemModelView> processorsSystems,
      TransferStatusObject transferStatusObject, bool shouldTransferToDevices, bool forceFullTransfer) : base(processorsSystems, transferStatusObject)
    {
      this.shouldTransferToDevices = shouldTransferToDevices;
      this.forceFullTransfer = forceFullTransfer;
      this.transferStatusObject = transferStatusObject;
      this.transferStatusObject.CurrentTransferSystem = string.Empty;
      this.transferStatusObject.TotalNumberOfSystems = processorsSystems.Count();
      this.UpdateTransferPhase(TransferStatusObject.TransferPhase.Idle);
      this.SubscribeSFTPTransferEvents();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Runs synchronously on the calling thread and blocks for at least the reboot wait when any
    /// manager succeeded. Cancellation is checked only between steps, so a running step finishes
    /// first, and the resulting OperationCanceledException leaves after the finally block has run.
    /// The token is stored in a field because the reconnect action receives only a manager.
    /// </summary>
    public void TransferDatabase(Guid templatedSystemId, CancellationToken cancellationToken = default)
    {
      // Store cancellation token for use in async reconnection operations
      this.currentCancellationToken = cancellationToken;
      
      try
      {
        // ApplyDatabase depends on the href stored by BeginTransferSession earlier in the same
        // iteration, so these two calls must keep their order. If no href was stored, apply only
        // logs an error for that processor.
        foreach (uint systemId in systemToProcessorTransferManagerMap.Keys)
        {
          cancellationToken.ThrowIfCancellationRequested();
          this.InitializeSystemTransfer(systemId);
          this.UploadDataFileToArtifact(systemId, templatedSystemId);

          cancellationToken.ThrowIfCancellationRequested();
          // TELNERIA-119025 - Leap: Send begin itransfer session on leap processor
          this.ExecuteProcessorsAction(this.BeginTransferSession, systemId);
          this.TransferDataFileToProcessor(systemId);

          cancellationToken.ThrowIfCancellationRequested();
          this.ExecuteProcessorsAction(this.ApplyDatabase, systemId);

          // Moves the local phase to SummaryStep, so a cancel from here on no longer sends
          // processor cancel commands for this system.
          this.CompleteTransferOnSystem(systemId);

          cancellationToken.ThrowIfCancellationRequested();
          this.ExecuteProcessorsAction(this.ResetConnectionToProcessor, systemId);
          this.ExecuteProcessorsAction(this.ResetDatabaseDefinition, systemId);
        }

        // The reboot wait, reconnection and validation run once for all systems after the loop,
        // not once per system.
        cancellationToken.ThrowIfCancellationRequested();
        // The stopwatch must be started before reconnecting, because each ReconnectToProcessor
        // call receives it.
        this.StartReconnectionPhase();
        this.WaitForProcessorsReboot();

        cancellationToken.ThrowIfCancellationRequested();
        // TELNERIA-118919 - reconnect to all processor regardless of UploadedSuccessfully result
        this.ExecuteProcessorsAction(this.ReconnectToProcessorAndCollectResult);

        // TELNERIA-119024
        this.ExecuteProcessorsAction(this.ValidateTransferGuid);

        // TELNERIA-125712: Validate database transfer status after reconnection
        this.ExecuteProcessorsAction(this.ValidateDatabaseTransferStatus);

        cancellationToken.ThrowIfCancellationRequested();
        this.ShowDeviceTransferStatus();

        cancellationToken.ThrowIfCancellationRequested();
        this.PostTransferSteps();
      }
      finally
      {
        // TELNERIA-124574 - Cleanup leftover files from previous database transfer
        SftpFileManager.Instance.PostFileTransfer(this.transferStartTime);
        // Disposal unsubscribes from SFTP events and clears stored hrefs. It happens here only
        // when the transfer was stopped; after a run that can still continue, the instance stays
        // subscribed.
        if (!this.canContinueWithTransfer)
        {
          Dispose();
        }
      }
    }

    /// <summary>
    /// Processor-level cancel commands are sent only while a system is in ExecutingTransfer. The
    /// base cancel then runs, the local phase returns to Idle, and an active device status manager
    /// is cancelled as well.
    /// </summary>
    public override void CancelTransfer()
    {
      // TELNERIA-125079: Send cancel command to LEAP processors if transfer is in progress and not already cancelled
      if (transferPhase == TransferStatusObject.TransferPhase.ExecutingTransfer)
      {
        this.ExecuteProcessorsAction(this.CancelTransferForProcessor, selectedSystemId);
      }
      
      base.CancelTransfer();
      transferPhase = TransferStatusObject.TransferPhase.Idle;
      deviceTransferManager?.CancelTransfer();
    }

    public bool IsTransferInProgress()
    {
      return this.canContinueWithTransfer;
    }

    #endregion

    #region Private Methods

    private void InitializeSystemTransfer(uint systemId)
    {
      this.selectedSystemId = systemId;
      this.transferPhase = TransferStatusObject.TransferPhase.ExecutingTransfer;
    }

    private void CompleteTransferOnSystem(uint systemId)
    {
      this.transferPhase = TransferStatusObject.TransferPhase.SummaryStep;
      this.transferStatusObject.CurrentTransferSystem = ProcessorSystem.Fetch(systemId)?.DisplayName ?? string.Empty;
    }
    
    private void UpdateTransferPhase(TransferStatusObject.TransferPhase phase)
    {
      this.transferStatusObject.CurrentTransferObjectTypeStatus = phase;
    }

    /// <summary>
    /// Throws when there are no managers at all or when any manager failed, so the project is saved
    /// only after every manager succeeded. When the transfer can no longer continue, nothing is
    /// saved and nothing is thrown here.
    /// </summary>
    private void PostTransferSteps()
    {
      if (this.canContinueWithTransfer)
      {
        IEnumerable<ProcessorTransferManagerBase> transferManagers = GetAllTransferManagers();
        if (transferManagers.Any() == false || transferManagers.Any(manager => manager.TransferFailed))
        {
          throw new BelridorTransferException(GUIStringManager.GetString(StringID.TransferFailedNotScheduled));
        }
        this.UpdateTransferPhase(TransferStatusObject.TransferPhase.PostTransfer);
        transferStatusObject.UpdateCurrentTransferCommand(this.stringManager.GetString(StringID.SavingMyProject));
        ProjectModelView.SaveProject(false);
        transferStatusObject.UpdateCurrentTransferCommand(this.stringManager.GetString(StringID.TransferSuccessfulComplete));
      }
    }

    /// <summary>
    /// The wait is skipped only when every manager failed; a single successful manager is enough to
    /// wait the full timeout.
    /// </summary>
    private void WaitForProcessorsReboot()
    {
      if (this.canContinueWithTransfer)
      {
        bool hasSuccessfullyTransferred = GetAllTransferManagers().Any(manager => manager.TransferFailed == false);
        if (hasSuccessfullyTransferred)
        {
          this.UpdateTransferPhase(TransferStatusObject.TransferPhase.WaitForProcessorReboot);
          transferStatusObject.UpdateCurrentTransferCommand(GUIStringManager.GetString(StringID.ProcessorRebootWaitMessage));
          this.WaitForProcessorRebootInternal();
        }
      }
    }

    /// <summary>
    /// Internal method to wait for processor reboot - virtual for test mocking.
    /// Tests can override this to skip the 60 second wait.
    /// </summary>
    public virtual void WaitForProcessorRebootInternal()
    {
      Thread.Sleep(ProcessorRebootWaitTimeout);
    }
    
    /// <summary>
    /// Starts the overall reconnection phase timing for analytics.
    /// </summary>
    private void StartReconnectionPhase()
    {
      // The timing starts for the whole phase, but reconnection-started analytics are logged only
      // for managers whose TransferFailed is false.
      this.reconnectionPhaseStopwatch = Stopwatch.StartNew();
      
      // Log reconnection started for each processor
      var successfulManagers = this.GetAllTransferManagers().Where(m => !m.TransferFailed);
      foreach (var manager in successfulManagers)
      {
        ReconnectionAnalyticsLogger.LogReconnectionStarted(manager.Processor.Id, manager.CommunicationClientType);
      }
    }

    private void ShowDeviceTransferStatus()
    {
      // Runs only when device transfer was requested, the transfer can continue and
      // GetValidTransferManagers returns at least one manager; otherwise the three conditions are
      // logged.
      if (shouldTransferToDevices && canContinueWithTransfer &&
          GetValidTransferManagers().Any())
      {
        transferStatusObject.UpdateCurrentTransferCommand(GUIStringManager.GetString((I18NStringKey)RequestDeviceTransferStatusStringId));
        transferStatusObject.RaiseDeviceUploadSubscriptionEvent();
        // Kept in the field for the length of the call so CancelTransfer can reach it; the finally
        // block disposes and clears it even when the status display throws.
        deviceTransferManager = new DeviceTransferManager(systemToProcessorTransferManagerMap);
        try
        {
          deviceTransferManager.ShowDeviceTransferStatus(TransferType.DatabaseTransfer);
        }
        finally
        {
          deviceTransferManager.Dispose();
          deviceTransferManager = null;
        }
      }
      else
      {
        Log.LogInformation("ShowDeviceTransferStatus | shouldTransferToDevices = {ShouldTransferToDevices}, canContinueWithTransfer = {CanContinueWithTransfer}, GetValidTransferManagers().Any() = {HasValidTransferManagers}",
          shouldTransferToDevices, canContinueWithTransfer, GetValidTransferManagers().Any());
      }
    }

    private void ResetConnectionToProcessor(ProcessorTransferManagerBase processorTransferManager)
    {
      processorTransferManager.ResetConnection();
    }

    private void ResetDatabaseDefinition(ProcessorTransferManagerBase processorTransferManager)
    {
      processorTransferManager.ResetDatabaseDefinition();
    }

    private void ApplyDatabase(ProcessorTransferManagerBase processorTransferManager)
    {
      // For LEAP: href was stored during BeginTransferSession
      if (this.processorTransferHrefs.TryGetValue(processorTransferManager.Processor.Id, out string href)
          && !string.IsNullOrEmpty(href))
      {
        // TELNERIA-124611 - Pass forceFullTransfer to ApplyDatabase
        processorTransferManager.ApplyDatabase(href, this.forceFullTransfer);
      }
      else
      {
        // A missing href does not mark the manager failed or stop the loop here; that processor
        // simply gets no apply command.
        Log.LogError("Missing transfer href for processor {ProcessorId} - cannot apply database", processorTransferManager.Processor.Id);
      }
    }
    
    /// <summary>
    /// LAP LEAP Only : Create TransferLink Resource.
    /// Stores the returned href for later use in ApplyDatabase and cancellation.
    /// </summary>
    private void BeginTransferSession(ProcessorTransferManagerBase processorTransferManager)
    {
      string href = processorTransferManager.BeginTransferSession();
        
      // Handles empty href value for MQTT
      if (!string.IsNullOrEmpty(href))
      {
        // An empty or null href is not stored, so ApplyDatabase and CancelTransferForProcessor
        // later find no entry for that processor.
        this.processorTransferHrefs[processorTransferManager.Processor.Id] = href;
      }
    }
    
    // TELNERIA-118919 
    private void ReconnectToProcessorAndCollectResult(ProcessorTransferManagerBase processorTransferManager)
    {
      // Uses the token saved by TransferDatabase and the stopwatch started in
      // StartReconnectionPhase. ConcurrentBag allows results to be added from several threads.
      var reconnectionResult = processorTransferManager.ReconnectToProcessor(this.currentCancellationToken, this.reconnectionPhaseStopwatch);
      this.reconnectionResults.Add(reconnectionResult);
    }
    
    /// <summary>
    /// LAP LEAP Only : Check CurrentTransferId via GET.
    /// Validates that the transfer link has been deleted after successful apply.
    /// </summary>
    private void ValidateTransferGuid(ProcessorTransferManagerBase processorTransferManager)
    {
      processorTransferManager.VerifyTransferGuid();
    }
    
    /// <summary>
    /// TELNERIA-125712: Validate that database transfer was successful after operation.
    /// </summary>
    /// <param name="processorTransferManager">Transfer manager to validate.</param>
    private void ValidateDatabaseTransferStatus(ProcessorTransferManagerBase processorTransferManager)
    {
      processorTransferManager.VerifyDatabaseTransferStatus();
    }
    
    /// <summary>
    /// LAP LEAP Only : Cancel transfer properly with href.
    /// Properly cancels the transfer by sending the Cancel op with the transfer href.
    /// </summary>
    private void CancelTransferForProcessor(ProcessorTransferManagerBase processorTransferManager)
    {
      // With no stored href nothing is sent, so processors whose begin-session returned an empty
      // value receive no cancel command.
      if (this.processorTransferHrefs.TryGetValue(processorTransferManager.Processor.Id, out string href)
          && !string.IsNullOrEmpty(href))
      {
        processorTransferManager.CancelTransfer(href);
      }
    }

    /// <summary>
    /// Only managers that have not failed, have an MQTT client, and are MqttTransferManager instances
    /// take part. The first one's file path is copied locally and uploaded once for the whole
    /// system, blocking on Result. Each manager is then matched by ThingName to a valid deployment
    /// entry and given bucket, object key and version, or marked as failed. A null or invalid
    /// response marks them all failed.
    /// </summary>
    private void UploadDataFileToArtifact(uint systemId, Guid templatedSystemId)
    {
      // This is a deferred query, so it is re-evaluated on every enumeration below rather than
      // captured once.
      IEnumerable<MqttTransferManager> remoteTransferManager = this.systemToProcessorTransferManagerMap[systemId].Where(
        manager => manager.TransferFailed == false && manager.CommunicationClientType == CommunicationClientType.MQTTCommunicationClient).OfType<MqttTransferManager>();

      if (this.canContinueWithTransfer && remoteTransferManager.Any())
      {
        MqttTransferManager firstMqttTransferManager = remoteTransferManager.FirstOrDefault();
        if (firstMqttTransferManager == null)
        {
          Log.LogInformation("No remote transfer managers available despite Any() check");
          return;
        }

        string filePath = firstMqttTransferManager.FilePath;

        // TELNERIA-113166 - Copy file to device IP folders for local file transfer if MQTT
        CopyFile(systemId, filePath);

        // Blocks the calling thread until the cloud upload finishes; an exception from the upload
        // surfaces here wrapped by the task.
        PrepareDeploymentDatabaseResponseDto databaseDeploymentDetail = Singleton<CloudFileTransferHelper>.Instance.Upload(systemId, filePath, templatedSystemId).Result;

        if (databaseDeploymentDetail != null && databaseDeploymentDetail.IsValid())
        {
          remoteTransferManager.ForEach(remoteTransferManager =>
          {
            SystemDeployment systemDeployment = databaseDeploymentDetail.SystemDeployments?.Find(map => map.IsValid() && map.ThingName == remoteTransferManager.ThingName);
            if (systemDeployment != null)
            {
              remoteTransferManager.OnUploadToCloudComplete(true);
              remoteTransferManager.UpdateFileDetails(databaseDeploymentDetail.BucketName, systemDeployment.ObjectKey, systemDeployment.VersionId);
            }
            else
            {
              remoteTransferManager.OnUploadToCloudComplete(false);
              Log.LogWarning("class : SystemTransferManager | Did not receive S3 file parameters for processor: {ProcessorPath}", remoteTransferManager.ProcessorPath);
            }
            return;
          });
        }
        else
        {
          remoteTransferManager.ForEach(transferManager => transferManager.OnUploadToCloudComplete(false));
        }
      }
    }

    /// <summary>
    /// Only managers that have not failed, have a Leap client, are LeapTransferManager instances and have
    /// SFTP connection info are handled; each copies its own file and then sends it.
    /// Parallel.ForEach returns once all sends have finished. No result is read from SendFile here;
    /// status changes arrive through the subscribed upload event handler.
    /// </summary>
    private void TransferDataFileToProcessor(uint systemId)
    {
      if (this.canContinueWithTransfer)
      {
        // TELNERIA-118388 : send file in parallel to SFTP folder for processor
        Parallel.ForEach(this.systemToProcessorTransferManagerMap[systemId].Where(manager => manager.TransferFailed == false && manager.CommunicationClientType == CommunicationClientType.LeapCommunicationClient).OfType<LeapTransferManager>().Where(leapManager => leapManager.SftpConnectionInfo != null),
          leapTransferManager =>
          {
            // Copy Database File To Temp Folder for SFTP Server to use
            CopyFile(systemId, leapTransferManager.FilePath);

            SftpConnectionInfo sftpConnectionInfo = leapTransferManager.SftpConnectionInfo;
            if (sftpConnectionInfo != null)
            {
              SendFile(sftpConnectionInfo);
            }
          });
      }
    }

    /// <summary>
    /// Virtual, like SendFile, so the SFTP singletons can be bypassed by overriding.
    /// </summary>
    public virtual void CopyFile(uint systemId, string destinationPath)
    {
      SftpFileManager.Instance.CopyFile(systemId, destinationPath);
    }

    public virtual void SendFile(SftpConnectionInfo sftpConnectionInfo)
    {
      SftpSenderManager.Instance.SendFile(sftpConnectionInfo);
    }

    // Subscribe to transfer events
    private void SubscribeSFTPTransferEvents()
    {
      // Removing before adding leaves exactly one subscription even if this runs more than once
      // for the same instance.
      SftpSenderManager.Instance.FileUploadStatusEvent -= SftpSenderManager_FileUploadStatusChange;
      SftpSenderManager.Instance.FileUploadStatusEvent += SftpSenderManager_FileUploadStatusChange;
    }

    private void UnsubscribeSFTPTransferEvents()
    {
      SftpSenderManager.Instance.FileUploadStatusEvent -= SftpSenderManager_FileUploadStatusChange;
    }

    /// <summary>
    /// Matches the manager by comparing the string form of the processor's IP address with the
    /// event's address string; events for unknown addresses are ignored. Successful updates the
    /// manager's current command, and any other status goes to its failure handler. Exceptions are
    /// logged and do not propagate to the sender.
    /// </summary>
    private void SftpSenderManager_FileUploadStatusChange(object sender, FileStatusEventArgs eventArgs)
    {
      try
      {
        var transferManager = GetAllTransferManagers().FirstOrDefault(manager => manager.Processor.IPAddress.ToString() == eventArgs.ProcessorIPAddress);
        if (transferManager != null)
        {
          string message = eventArgs.UploadStatus == SFTPUploadStatus.Successful ? GUIStringManager.GetString(StringID.FileSentSuccessFully, transferManager.ProcessorPath, stringManager.GetString(StringID.Completed)) :
              GUIStringManager.GetString(StringID.FailedToTransferFile, transferManager.ProcessorPath, stringManager.GetString(StringID.FailedStatus));

          if (eventArgs.UploadStatus == SFTPUploadStatus.Successful)
          {
            transferManager.UpdateCurrentTransferCommand(message);
          }
          else
          {
            transferManager.FailureMessageHandler(message);
          }
        }
      }
      catch (Exception ex)
      {
        Log.LogError(ex);
      }
    }

    #endregion

    private static ILogger<SystemTransferManager> Log => BelridorLogging<SystemTransferManager>.Log;

    /// <summary>
    /// Unsubscribing, clearing hrefs and base disposal happen only when disposing is true.
    /// isDisposed makes later calls no-ops, even after a call made with disposing false.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!isDisposed)
      {
        if (disposing)
        {
          UnsubscribeSFTPTransferEvents();
          processorTransferHrefs.Clear();
          base.Dispose(disposing);
        }
        isDisposed = true;
      }
    }
  }
