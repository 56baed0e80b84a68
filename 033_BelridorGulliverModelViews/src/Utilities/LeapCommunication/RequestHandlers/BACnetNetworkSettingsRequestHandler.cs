/*
 * Reads and writes a processor's BACnet settings over LEAP, sending one request per method. Each
 * method opens its own connection, which is disposed when the method returns. Every method catches
 * and logs exceptions, so callers never see a throw: failures come back as null, false or an empty
 * string. ReadBACnetNetworkSettings takes a settings href, such as the one ReadBACNetServicesHref
 * finds. PushBACnetNetworkSettingsUpdate sends back a settings object of the same type.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.Enums;
using Belridor.Services.Core.LAPFramework.LeapRequests.BACnetNetworkRequest;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers
{
    [BelridorLogging]
    public class BACnetNetworkSettingsRequestHandler : IBACnetNetworkSettingsRequestHandler
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Compared with == against each service's type, so matching is exact and case-sensitive.
        /// </summary>
        const string ServiceType = "BACnet";

        /// <summary>
        /// Reads the BACnet networking setting link from the processor.
        /// </summary>
        /// <param name="processor"></param>
        /// <returns></returns>
        public string? ReadBACNetServicesHref(ProcessorModelView processor)
        {
            string? href = null;

            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    var readBactnetResponse = communicationManager.SendRequestAndGetBackResponse<BACnetReadServiceCommandResponse>(new ReadBACNetServiceRequest());

                    if (readBactnetResponse?.Header?.StatusCode == ProcessorResponseStatusCode.OK)
                    {
                        // Takes the first service whose type is BACnet. A missing body, service
                        // list, matching service, properties or settings link gives null.
                        href = (readBactnetResponse.Body?.Services?.FirstOrDefault(p => p.type == ServiceType)?.BACnetProperties?.NetworkSettings?.href);
                    }
                    else
                    {
                        // A non-OK status is logged here, while an OK status with no matching
                        // service returns null without a log entry.
                        Log.LogError("Error in reading bacnet Services from Processor {IPAddress}", processor.IPAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "class: BACnetNetworkSettingsRequestHandler | Error while Reading BACNet Services Href for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }

            return href;
        }

        /// <summary>
        /// Pushes the bacnet network settings update to processor.
        /// </summary>
        /// <param name="processor"></param>
        /// <param name="bACnetNetworkSettings"></param>
        /// <returns></returns>
        public bool PushBACnetNetworkSettingsUpdate(ProcessorModelView processor, BACnetNetworkSettings bACnetNetworkSettings)
        {
            // Stays false unless the status is OK and the response passes verification.
            bool isSuccess = false;

            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    var pushNetworkSettingsCommand = communicationManager.SendRequestAndGetBackResponse<BACnetNetworkSettingCommandResponse>(new PushNetworkSettingsRequest(bACnetNetworkSettings));

                    // A status other than OK returns false without a log entry.
                    if (pushNetworkSettingsCommand?.Header?.StatusCode == ProcessorResponseStatusCode.OK)
                    {
                        // The sent settings object checks the response, and the push is reported
                        // successful only when VerifyResponseIsValid returns true.
                        if (bACnetNetworkSettings.VerifyResponseIsValid(pushNetworkSettingsCommand))
                        {
                            isSuccess = true;
                            Log.LogInformation("Network settings successfully pushed to Processor {IPAddress} | Enabled: {EnabledState} | NetworkNumber:{NetworkNumber} | DeviceInstance:{DeviceInstance} | Port:{Port} | BBMDIPAddress:{BBMDIPAddress} | BBMDTTL:{BBMDTTL} | InstanceStrategy:{InstanceStrategy}",
                                               processor.IPAddress, bACnetNetworkSettings.EnabledState, bACnetNetworkSettings.NetworkNumber, bACnetNetworkSettings.DeviceInstance, bACnetNetworkSettings.Port, bACnetNetworkSettings.BBMDIPAddress, bACnetNetworkSettings.BBMDTTL, bACnetNetworkSettings.InstanceStrategy);
                        }
                        else
                        {
                            Log.LogError("Error in pushing BACnet network settings to Processor {IPAddress} | Enabled: {EnabledState} | NetworkNumber:{NetworkNumber} | DeviceInstance:{DeviceInstance} | Port:{Port} | BBMDIPAddress:{BBMDIPAddress} | BBMDTTL:{BBMDTTL} | InstanceStrategy:{InstanceStrategy}",
                                               processor.IPAddress, bACnetNetworkSettings.EnabledState, bACnetNetworkSettings.NetworkNumber, bACnetNetworkSettings.DeviceInstance, bACnetNetworkSettings.Port, bACnetNetworkSettings.BBMDIPAddress, bACnetNetworkSettings.BBMDTTL, bACnetNetworkSettings.InstanceStrategy);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "class: BACnetNetworkSettingsRequestHandler | Error while Pushing BACnet Network Settings Update for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }

            return isSuccess;
        }

        /// <summary>
        /// Reads the processor href.
        /// </summary>
        /// <param name="processor"></param>
        /// <returns></returns>
        public string ReadProcessorHref(ProcessorModelView processor)
        {
            // Failure returns an empty string here, not null as in the other read methods.
            string processorHref = string.Empty;

            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    var readDeviceResourceResponse = communicationManager.SendRequestAndGetBackResponse<DeviceResourceReadResponse>(new ReadProcessorHrefRequest());

                    // Exactly one device must come back; zero or more than one is treated as
                    // failure and logged.
                    if (readDeviceResourceResponse?.Header?.StatusCode == ProcessorResponseStatusCode.OK && readDeviceResourceResponse.Body?.Devices?.Count == 1)
                    {
                        processorHref = readDeviceResourceResponse.Body.Devices.First().href;
                    }
                    else
                    {
                        Log.LogError("Error in Reading Processor Href from Processor: {IPAddress}", processor.IPAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "class: BACnetNetworkSettingsRequestHandler | Error while Reading Processor Href for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }

            return processorHref;
        }

        /// <summary>
        /// Reads the bac net network settings from processor.
        /// </summary>
        /// <param name="processor"></param>
        /// <param name="bacNetSettingsHref"></param>
        public BACnetNetworkSettings ReadBACnetNetworkSettings(ProcessorModelView processor, string bacNetSettingsHref)
        {
            // Stays null on any failure, and that null is what the caller receives.
            BACnetNetworkSettings? bACnetNetworkSettings = null;
            try
            {
                using (var communicationManager = new LeapCommunicationManager(processor))
                {
                    var procNetworkSettingAndInstanceResponse = communicationManager.SendRequestAndGetBackResponse<ProcNetworkSettingAndInstanceReadResponse>(new ProcNetworkInstanceRequest(bacNetSettingsHref));

                    // Exactly one settings entry is accepted; an empty or multi-entry list is
                    // treated as failure.
                    if (procNetworkSettingAndInstanceResponse?.Header?.StatusCode == ProcessorResponseStatusCode.OK && procNetworkSettingAndInstanceResponse.Body?.BACnetNetworkSettings?.Count == 1)
                    {
                        bACnetNetworkSettings = procNetworkSettingAndInstanceResponse.Body.BACnetNetworkSettings.First();
                    }
                    else
                    {
                        Log.LogError("Error in reading bacnet network setting from processor: {IPAddress}", processor.IPAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "class: BACnetNetworkSettingsRequestHandler | Error while Reading BACnet Network Settings for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }

            return bACnetNetworkSettings;
        }
    }
}
