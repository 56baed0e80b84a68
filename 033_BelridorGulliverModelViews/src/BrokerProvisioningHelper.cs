/*
 * Selects controllers with no cached connection settings, builds provisioning requests from
 * component thing names, turns one reply device into MQTT connection parameters, and compares
 * hardware addresses so reply devices can be matched back to controllers. The methods hold no
 * state of their own. The only shared state is the MqttConnectionParametersCacheManager singleton,
 * which is read here and written by the manager. Failures are logged and become null or false
 * rather than being thrown.
 */
#undef UNDEFINED_CONST

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Services.Core.MQTTFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    internal static class BrokerProvisioningHelper
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Where is deferred, so the cache is checked each time the result is enumerated, not when
        /// this method is called, and each miss logs a warning inside GetMQTTConnectionParameters.
        /// </summary>
        internal static IEnumerable<ProcessorModelView> GetProcessorsToProvision(IEnumerable<ProcessorModelView> processorsToProvision)
        {
            // Only provision if the broker is not already provisioned by GUI.
            // We don't have a clear use case where we would need to re-provision brokers.
            return processorsToProvision.Where(proc => Singleton<MqttConnectionParametersCacheManager>.Instance.GetMQTTConnectionParameters(proc.Id) is null);
        }

        internal static IEnumerable<ProvisioningDeviceDto> GetDevicesToProvision(IEnumerable<SystemComponentDto> systemComponents)
        {
            // Only ThingName is copied; other fields of the device DTO keep their defaults.
            return systemComponents.Select(component => new ProvisioningDeviceDto() { ThingName = component.ThingName });
        }

        internal static ProvisioningRequestDto GetProvisionBrokersRequest(string clientAppIdentifier, IEnumerable<ProvisioningDeviceDto> devicesToProvision)
        {
            // ToList materializes the lazy batch, so the Skip/Take that chose the batch runs here
            // once and the request holds a fixed list.
            return new ProvisioningRequestDto()
            {
                ClientAppIdentifier = clientAppIdentifier,
                Devices = devicesToProvision.ToList()
            };
        }

        internal static MqttConnectionParameters? GetConnectionParameters(ProvisioningDeviceDto provisionedDevice)
        {
            // Stays null on a null or invalid device, when no valid broker or URL remains, or when
            // any read below throws; callers treat null as nothing to cache.
            MqttConnectionParameters? mqttConnectionParameters = null;

            try
            {
                if (provisionedDevice is not null && provisionedDevice.IsValid())
                {
                    //assuming cloud will always send brokers in descending order of priority

                    var broker = provisionedDevice.ProvisionedBrokers.Where(broker => broker.IsValid()).OrderBy(broker => broker.Priority).FirstOrDefault();

                    // Among valid brokers, the one with the smallest Priority value is used, so
                    // with valid Priority 2 and 1 the one with 1 is chosen; null here means the
                    // list was empty or every broker failed IsValid.
                    if (broker is not null)
                    {
                        // Only the first valid URL of that broker is tried; lower-ranked brokers
                        // are not used as fallbacks.
                        var url = broker.Urls.Where(url => url.IsValid()).FirstOrDefault();
                        if (url is not null)
                        {
                            mqttConnectionParameters = new MqttConnectionParameters(broker.BrokerParameters.Username,
                                                                                    broker.BrokerParameters.Password,
                                                                                    provisionedDevice.ThingName!,
                                                                                    url.Scheme!,
                                                                                    url.HostName!,
                                                                                    url.Port,
                                                                                    broker.BrokerParameters.ClientIdentifier!,
                                                                                    broker.BrokerParameters.IoTCoreBrokerParameters.ClientTopics.Leap.RequestTopic!,
                                                                                    broker.BrokerParameters.IoTCoreBrokerParameters.ClientTopics.Leap.ResponseTopicFilter!);
                        }
                        else
                        {
                            Log.LogInformation("Cannot create MQTTConnectionParameters, no valid url received");
                        }
                    }
                    else
                    {
                        Log.LogInformation("Cannot create MQTTConnectionParameters, no valid broker received");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }

            return mqttConnectionParameters;
        }
        internal static bool IsMacAddressSame(string guiMacAddress, string cloudMacAddress)
        {
            bool result = false;

            try
            {
                // The controller's address has colons turned into dashes and is upper-cased, so
                // 00:1a:2b:3c:4d:5e becomes 00-1A-2B-3C-4D-5E; the cloud address is parsed
                // unchanged. A null or unparseable address throws, is logged, and leaves the
                // result false.
                result = PhysicalAddress.Parse(guiMacAddress.Replace(':', '-').ToUpper()).Equals(PhysicalAddress.Parse(cloudMacAddress));
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }

            return result;
        }
    }
}
