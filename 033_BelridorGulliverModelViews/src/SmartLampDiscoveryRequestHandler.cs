/*
 * Runs smart-lamp discovery on a processor's wireless link. GetLinkHref resolves a device's link
 * href from the shared LeapDeviceUpdateManager. StartDiscovery asks the processor to open a
 * discovery session on that link and returns the session href. SubscribeToX96DiscoveryStatus waits
 * on that session for its final status, and ReadDiscoveryInformation reads how many link members
 * were found and how many are communicating. Every method opens its own LeapCommunicationManager
 * and disposes it before returning, so no connection is kept between calls. Results come back as
 * value-or-error pairs or as a nullable error, so callers branch on the error rather than catching
 * exceptions.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews.Enums;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class SmartLampDiscoveryRequestHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Bounds the two-part subscription wait in normal runs. Test mode passes 500 instead, so
        /// tests never wait for the full 45,000.
        /// </summary>
        private const int DiscoveryCommandTimeOut = 45_000;

        /// <summary>
        /// Exactly one side of the result is set: the counts on success, or an error otherwise. A
        /// status other than 200 OK, a null response or a thrown exception all fall through to
        /// UnknownError at the end.
        /// </summary>
        internal ((uint Found, uint Onboarded)? Members, X96DiagnosticError? Error) ReadDiscoveryInformation(ProcessorModelView processor, string linkHref)
        {
            try
            {
                using LeapCommunicationManager communicationManager = new(processor);

                var response = communicationManager.SendRequestAndGetBackResponse<ReadLinkMemberInformationResponse>(
                    new ReadLinkMemberInformationRequest(linkHref));

                var info = response?.Body?.LinkMemberInfoStatus;

                if (response?.Header?.StatusCode == "200 OK")
                {
                    // Missing member lists, or any reported error, make the read unusable, so no
                    // partial counts are returned.
                    if (info?.DiscoveredMembers == null || info.CommunicatingMembers == null || info.Errors?.Count > 0)
                    {
                        return (null, X96DiagnosticError.UnknownError);
                    }
                    else if (info.DiscoveredMembers.Count is { } found && info.CommunicatingMembers.Count is { } onboarded)
                    {
                        return ((found, onboarded), null);
                    }
                    else
                    {
                        return (null, X96DiagnosticError.NeedsFirmwareUpdate);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while reading discovery on the link: {LinkHref}", linkHref);
            }
            return (null, X96DiagnosticError.UnknownError);
        }

        /// <summary>
        /// Success means a non-empty session href, which is what SubscribeToX96DiscoveryStatus
        /// takes. An empty or missing href, or an exception, gives UnknownError.
        /// </summary>
        internal (string? Href, X96DiagnosticError? Error) StartDiscovery(ProcessorModelView processor, string linkHref)
        {
            try
            {
                using LeapCommunicationManager communicationManager = new(processor);

                StartLinkDiscoveryCommandResponse? startCommissioningResponse = communicationManager.SendRequestAndGetBackResponse<StartLinkDiscoveryCommandResponse>(new StartLinkDiscoveryCommandRequest(linkHref));

                string? href = startCommissioningResponse?.Body?.LinkMemberDiscoverySession?.Href;

                if (!string.IsNullOrEmpty(href))
                {
                    return (href, null);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while starting discovery for link: {LinkHref}", linkHref);
            }
            return (null, X96DiagnosticError.UnknownError);
        }

        /// <summary>
        /// A session that reports Complete returns null. Any other status is mapped from its first
        /// error code, or becomes UnknownError when no error code is present. An exception during the
        /// request gives UnknownError.
        /// </summary>
        internal X96DiagnosticError? SubscribeToX96DiscoveryStatus(ProcessorModelView processor, string discoveryHref)
        {
            X96DiagnosticError? discoveryStatus = null;

            using LeapCommunicationManager communicationManager = new(processor);

            try
            {
                SubscribeLinkDiscoveryStatusResponse? response = null;

                if (CoreInfrastructureUtilities.IsInTestMode)
                {
                    response = communicationManager.SendRequestAndGetBack2PartResponse<SubscribeLinkDiscoveryStatusResponse>(
                    new SubscribeLinkDiscoveryStatusRequest(discoveryHref), 500, "200 OK");
                }
                else
                {
                    response = communicationManager.SendRequestAndGetBack2PartResponse<SubscribeLinkDiscoveryStatusResponse>(
                    new SubscribeLinkDiscoveryStatusRequest(discoveryHref), DiscoveryCommandTimeOut, "200 OK");
                }

                if (response?.Body?.LinkMemberDiscoverySessionStatus?.Status != "Complete")
                {
                    // Only the first error's code is used; any further errors are ignored.
                    int? errorCode = response?.Body?.LinkMemberDiscoverySessionStatus?.Errors?.FirstOrDefault()?.ErrorCode;

                    discoveryStatus = (X96DiagnosticError?)(errorCode.HasValue
                        ? X96DiagnosticErrorExtension.FromSubScriptionErrorCode(errorCode.Value)
                        : X96DiagnosticError.UnknownError);
                }
            }
            catch (Exception ex)
            {
                discoveryStatus = X96DiagnosticError.UnknownError;

                Log.LogError(ex, "Error while subscribing to discovery status for smart lamp: {DiscoveryHref}", discoveryHref);
            }

            return discoveryStatus;
        }

        internal (string? LinkHref, X96DiagnosticError? Error) GetLinkHref(ProcessorModelView processor, IFirmwareUpgradableObject device)
        {
            // Refreshes the device definition first so the serial-number-to-link map reflects this
            // device before it is read.
            Singleton<LeapDeviceUpdateManager>.Instance.UpdateDeviceDefinition(device, processor, null);

            // A serial number missing from the map gives UnknownError. A serial number that is
            // present but maps to a null or empty href gives LinkNotAvailable.
            if (Singleton<LeapDeviceUpdateManager>.Instance.DeviceSerialNumberToLinkHrefMap.ContainsKey(device.SerialNumber))
            {
                if (Singleton<LeapDeviceUpdateManager>.Instance.DeviceSerialNumberToLinkHrefMap.TryGetValue(device.SerialNumber, out string? linkHref)
                        && !string.IsNullOrEmpty(linkHref))
                {
                    return (linkHref, null);
                }
                else
                {
                    Log.LogInformation("Class: {ClassName} | no link for the device {SerialNumber}", nameof(SmartLampDiscoveryRequestHandler), device.SerialNumber);
                    return (null, X96DiagnosticError.LinkNotAvailable);
                }
            }
            else
            {
                Log.LogInformation("Class: {ClassName} | {SerialNumber} doesnot exist", nameof(SmartLampDiscoveryRequestHandler), device.SerialNumber);
                return (null, X96DiagnosticError.UnknownError);
            }
        }
    }
}
