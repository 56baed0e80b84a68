/*
 * Drives a firmware upgrade of a processor over the local connection. It asks the processor to
 * begin an update session, lets the subclass turn the reply into session details, then copies the
 * firmware package by SFTP to the destination those details name. Subclasses supply both the
 * request that opens the session and the way session information is read from its body. Every
 * failure path marks the upgrade as failed with a localised message. Paths that end with no
 * session open also refresh the processor's firmware status. Only a completed copy yields a
 * session URI for the caller.
 */
using System;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.ModelViews;

[BelridorLogging]
public abstract class LocalProcessorFirmwareUpgradeManagerBase(ProcessorModelView processor) : ProcessorFirmwareUpgradeManagerBase(processor)
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    internal override CommunicationClientType CommunicationClientType => CommunicationClientType.Local;
    /// <summary>
    /// Builds the request that opens an update session for the device definition at the given href;
    /// BeginFirmwareUpdateSessionInternal sends whatever this returns over the client type declared
    /// above.
    /// </summary>
    internal abstract LeapCommandRequest GetBeginFirmwareUpdateSessionRequest(string href);

    /// <inheritdoc/>
    public override string BeginFirmwareUpgradeProcess(string deviceDefinitionHref)
    {
        // Stays null unless the file copy succeeds, so a null return tells the caller the upgrade
        // did not start.
        string sessionUri = null;
        // A null body covers every way the begin request can fail: an exception, no reply, a wrong
        // response type, an invalid response or an empty body; all of them land in the final else
        // branch.
        var responseBody = BeginFirmwareUpdateSessionInternal(deviceDefinitionHref);
        if(responseBody != null)
        {
            var firmwareUpdateSessionInformation = GetFirmwareUpdateSessionInformation(responseBody);
            if(firmwareUpdateSessionInformation != null)
            {
                Log.LogInformation("Processor {ProcessorIPAddress} : Sending firmwareFile on processor", Processor.IPAddress);
                var isSuccess = SendFirmwareFileToProcessor(firmwareUpdateSessionInformation);
                if(isSuccess)
                {
                    // The session href becomes the return value, and the same href is what the
                    // cancel request below targets.
                    sessionUri = firmwareUpdateSessionInformation.href;
                }
                else
                {
                    Log.LogError("SFTP transfer to Processor {ProcessorIPAddress} failed", Processor.IPAddress);
                    UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.UpgradeFailed, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STR_SOFTWARE_UPDATE_COPY_FAILED));
                    // The session is already open on the processor when the copy fails, so it is
                    // cancelled rather than left pending. The returned task is not awaited, so
                    // this method returns before the cancel completes.
                    SendCancelRequestAsync(firmwareUpdateSessionInformation.href).ConfigureAwait(false);
                }
            }
            else if (responseBody.ErrorCode == ProcessorLEAPResponseErrorCode.InProgress) //When the processor is busy executing the 2nd OTA
            {
                UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.UpgradeFailed, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STR_FIRMWARE_UPGRADE_FAILURE_ALREADY_IN_PROGRESS));

                // The firmware status is read again from the processor after it refuses the
                // session, as in the other branches where no session was opened.
                RefreshProcessorFirmwareStatus();
            }
            else
            {
                // A body without usable session information and with any other error code ends the
                // same way as a missing body.
                Log.LogWarning("Firmware Update session information was not received from processor {ProcessorIPAddress}, firmware upgrade will be cancelled", Processor.IPAddress);
                UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.UpgradeFailed, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STR_FIRMWARE_UPGRADE_FAILED));
                RefreshProcessorFirmwareStatus();
            }
        }
        else
        {
            Log.LogWarning("Firmware Update session information was not received from processor {ProcessorIPAddress}, firmware upgrade will be cancelled", Processor.IPAddress);
            UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.UpgradeFailed, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STR_FIRMWARE_UPGRADE_FAILED));
            RefreshProcessorFirmwareStatus();
        }

        return sessionUri;
    }

    /// <summary>
    /// Sends firmware file to processor.
    /// </summary>
    public virtual bool SendFirmwareFileToProcessor(FirmwareUpdateSessionInformation firmwareUpdateSessionInformation)
    {
        // Any value SendFile returns is passed straight back; the LeapCommunicationManager created
        // here is disposed once the send finishes.
        var isSuccess = false;
        using(new LeapCommunicationManager(Processor,true))
        {
            // The host is the processor's own address, while port, user name and target path come
            // from the session the processor opened. The source is the package path held by
            // FirmwareFileProvider, and the processor's public key fingerprint and private key are
            // used for the connection.
            var sftpConnectionInfo = new SftpConnectionInfo()
            {
                HostIPAddress = Processor.IPAddress.ToString(),
                PortNumber = firmwareUpdateSessionInformation.FilePackageDestination.Port,
                UserName = firmwareUpdateSessionInformation.FilePackageDestination.Username,
                SourceFilePath = FirmwareFileProvider.Instance.FirmwarePackageInformation.FirmwareFilePath,
                TargetFilePath = firmwareUpdateSessionInformation.FilePackageDestination.Path,
                PublicKeyFingerprint = Processor.PublicKeyFingerprint,
                PrivateKey = Processor.SubSystemPrivateKey
            };

            isSuccess = SftpSenderManager.Instance.SendFile(sftpConnectionInfo);
        }

        return isSuccess;
    }

    protected abstract FirmwareUpdateSessionInformation GetFirmwareUpdateSessionInformation(BeginFirmwareUpdateSessionCommandResponseBody commandResponseBody);

    /// <summary>
    /// Method which initiates an upgrade process for the given combo ProcessorModelView.
    /// </summary>
    private BeginFirmwareUpdateSessionCommandResponseBody BeginFirmwareUpdateSessionInternal(string href)
    {
        // Exceptions from opening the client, building the request or sending it are logged and
        // not rethrown, so callers always see null for any failure here.
        BeginFirmwareUpdateSessionCommandResponseBody firmwareUpdateSessionInformation = null;
        try
        {
            using var client = new LeapCommunicationManager(Processor, CommunicationClientType, tcpCommunicationTimeout: null);
            var request = GetBeginFirmwareUpdateSessionRequest(href);
            var commandResponse = client.SendRequestAndGetBackResponse<BeginFirmwareUpdateSessionCommandResponse>(request);
            firmwareUpdateSessionInformation = HandleBeginFirmwareUpdateSessionResponse(commandResponse);
        }
        catch(Exception e)
        {
            Log.LogError(e);
        }

        return firmwareUpdateSessionInformation;
    }

    /// <summary>
    /// Returns the body only when the response exists, has the BeginFirmwareUpdateSession type,
    /// passes IsValid and carries a body; every other combination is logged as a warning and yields
    /// null.
    /// </summary>
    private BeginFirmwareUpdateSessionCommandResponseBody HandleBeginFirmwareUpdateSessionResponse(BeginFirmwareUpdateSessionCommandResponse commandResponse)
    {
        BeginFirmwareUpdateSessionCommandResponseBody retVal = null;
        if(commandResponse != null &&
            commandResponse.ResponseType == LeapResponseType.BeginFirmwareUpdateSessionCommandResponse)
        {
            if(commandResponse.IsValid() && commandResponse.Body != null)
            {
                Log.LogInformation("Begin Firmware Update session response received for processor {ProcessorIPAddress}", Processor.IPAddress);
                retVal = commandResponse.Body;
            }
            else if(commandResponse.IsValid() && commandResponse.Body == null)
            {
                Log.LogWarning("Response received from Processor {ProcessorIPAddress}, but the body was null", Processor.IPAddress);
            }
            else if(!commandResponse.IsValid())
            {
                Log.LogWarning("Response received from Processor {ProcessorIPAddress}, but the response was invalid", Processor.IPAddress);
            }
        }
        else
        {
            if(commandResponse == null)
            {
                Log.LogWarning("Response not received from Processor {ProcessorIPAddress}", Processor.IPAddress);
            }
            else if(commandResponse.ResponseType != LeapResponseType.BeginFirmwareUpdateSessionCommandResponse)
            {
                Log.LogWarning("Response received from Processor {ProcessorIPAddress}, but the response type was incorrect", Processor.IPAddress);
            }
        }

        return retVal;
    }
}
