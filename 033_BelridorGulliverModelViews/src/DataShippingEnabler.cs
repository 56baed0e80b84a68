/*
 * Runs on the thread pool and asks a processor to ship occupancy and then energy data. It first
 * reads the processor's href, then sends one enable request per rule type. It reports true only
 * when both requests return "200 OK"; any exception is logged and yields false.
 */
namespace Belridor.Gulliver.ModelViews
{
    using Microsoft.Extensions.Logging;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Services.Core.LAPFramework;
    using Belridor.Services.Core.LAPFramework.LeapRequests;
    using Belridor.Services.Core.LAPFramework.LeapRequests.BACnetNetworkRequest;

    [BelridorLogging]
    public class DataShippingEnabler : IDataShippingEnabler
    {
        /// <summary>
        /// Rule type identifiers passed to EnableDataShippingRequest.Create.
        /// </summary>
        public const uint EnergyDataShippingRuleType = 3;

        public const uint OccupancyDataShippingRuleType = 12;

        private static ILogger<DataShippingEnabler> Log => BelridorLogging<DataShippingEnabler>.Log;

        public Task<bool> EnableDataShipping(ProcessorModelView processorModelView)
        {
            return Task.Run(() =>
            {
                bool result = false;
                try
                {
                    // The using declaration disposes the connection when the lambda exits, on
                    // success or exception.
                    using var leapCommandManager = new LeapCommunicationManager(processorModelView);
                    var bacnetNetworkHref = string.Empty;
                    var readResponse = leapCommandManager.SendRequestAndGetBackResponse<DeviceResourceReadResponse>(new ReadProcessorHrefRequest());
                    // The href is taken from the first device only when the read succeeded and
                    // returned at least one device.
                    if (readResponse.Header.StatusCode == "200 OK")
                    {
                        if (readResponse.Body.Devices.Any())
                        {
                            bacnetNetworkHref = readResponse.Body.Devices[0].href;
                        }
                    }

                    // With no href both requests are skipped and the result stays false.
                    if (!string.IsNullOrEmpty(bacnetNetworkHref))
                    {
                        var occupancyResponse = leapCommandManager.SendRequestAndGetBackResponse<LeapCommandResponse>(EnableDataShippingRequest.Create(bacnetNetworkHref, OccupancyDataShippingRuleType));
                        var energyResponse = leapCommandManager.SendRequestAndGetBackResponse<LeapCommandResponse>(EnableDataShippingRequest.Create(bacnetNetworkHref, EnergyDataShippingRuleType));
                        // Both requests are always sent; a null response or header counts as
                        // failure through the null-conditional checks.
                        if (occupancyResponse?.Header?.StatusCode == "200 OK" && energyResponse?.Header?.StatusCode == "200 OK")
                        {
                            result = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }

                return result;
            });
        }
    }
}
