/*
 * Builds the flat string-to-string property set for the transfer communication-details event.
 * GetAnalyticsProperties turns both inputs into lists, then merges three sources: processor counts
 * by connection type, link-type counts with a sorted comma list, and the per-link device figures
 * from DevicePerLinkAnalyticsHelper. Only the activated total looks at every processor in the
 * system; the rest look only at the processors being transferred. Every value is stored as text,
 * and keys must not repeat across the three sources.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Centralizes analytics property construction for transfer communication details.
    /// Combines processor counting, link type counting, and
    /// per-link device statistics into a single dictionary suitable for
    /// Belridor.Gulliver.Infrastructure.ClickStream.IAnalyticsService.AddEntry event properties.
    /// </summary>
    internal static class TransferCommunicationAnalyticsHelper
    {
        /// <summary>
        /// Builds the combined analytics properties dictionary for communication details tracking.
        /// </summary>
        /// <param name="processorsToTransfer">Processors to transfer (may be null or empty).</param>
        /// <param name="allProcessorsInSystem">Full list of processors in the system (may be null or empty).</param>
        /// <returns>
        /// A dictionary containing:
        /// - Processor counts by communication client type (flat keys)
        /// - Link type counts (flat keys)
        /// - Aggregated device counts per link with CSV unique link types (flat keys)
        /// </returns>
        /// <remarks>
        /// Processor count keys:
        /// - "Total Activated Processor Count"
        /// - "Remotely Connected Processor Count"
        /// - "Locally Connected Processor Count"
        /// - "Not Responding Processor Count"
        /// </remarks>
        public static Dictionary<string, string> GetAnalyticsProperties(
            IEnumerable<ProcessorModelView> processorsToTransfer,
            IEnumerable<ProcessorModelView> allProcessorsInSystem)
        {
            // Null inputs become empty lists, so the processor counts are then all 0. ToList also
            // means each input is enumerated once here, however many counting passes follow.
            var processorList = processorsToTransfer?.ToList() ?? Enumerable.Empty<ProcessorModelView>().ToList();
            var allProcessors = allProcessorsInSystem?.ToList() ?? Enumerable.Empty<ProcessorModelView>().ToList();

            // ToDictionary over the concatenated pairs throws if two sources yield the same key,
            // so a key added to one helper must differ from every key the others produce.
            return GetProcessorCountProperties(processorList, allProcessors)
                .Concat(GetLinkTypeProperties(processorList))
                .Concat(DevicePerLinkAnalyticsHelper.GetAnalyticsProperties(processorList))
                .ToDictionary();
        }

        /// <summary>
        /// Builds processor count properties by communication client type.
        /// </summary>
        /// <param name="processorsToTransfer">Processors to transfer.</param>
        /// <param name="allProcessorsInSystem">All processors in the system.</param>
        /// <returns>
        /// Dictionary with processor count keys:
        /// - "Total Activated Processor Count" (count of all activated processors)
        /// - "Remotely Connected Processor Count" (processors with an MQTT client)
        /// - "Locally Connected Processor Count" (processors with a LEAP client)
        /// - "Not Responding Processor Count" (processors without communication client)
        /// </returns>
        private static Dictionary<string, string> GetProcessorCountProperties(
            List<ProcessorModelView> processorsToTransfer,
            List<ProcessorModelView> allProcessorsInSystem)
        {
            // Total counts activated processors in the whole system; the other three count only
            // processors being transferred. Example: 5 processors in the system with 4 activated,
            // and 3 to transfer (one MQTT client, one LEAP client, one without a client), give 4,
            // 1, 1 and 1. A processor whose client exists but is of some other type falls into
            // none of the three.
            return new Dictionary<string, string>
            {
                ["Total Activated Processor Count"] = allProcessorsInSystem
                    .Count(proc => proc.IsActivated)
                    .ToString(),

                ["Remotely Connected Processor Count"] = processorsToTransfer
                    .Count(proc => proc.DoesCommunicationClientExist &&
                                   proc.CommunicationClientType == CommunicationClientType.MQTTCommunicationClient)
                    .ToString(),

                ["Locally Connected Processor Count"] = processorsToTransfer
                    .Count(proc => proc.DoesCommunicationClientExist &&
                                   proc.CommunicationClientType == CommunicationClientType.LeapCommunicationClient)
                    .ToString(),

                ["Not Responding Processor Count"] = processorsToTransfer
                    .Count(proc => !proc.DoesCommunicationClientExist)
                    .ToString()
            };
        }

        /// <summary>
        /// Builds link type count properties from enumerated links.
        /// </summary>
        /// <param name="processorsToTransfer">Processors to enumerate links from.</param>
        /// <returns>
        /// Dictionary with:
        /// - "Total Link Count" = sum of all link type counts
        /// - "Unique Link Types" = comma-separated sorted aggregate keys
        /// - "{LinkType} Link Count" = individual counts per link type
        /// </returns>
        private static Dictionary<string, string> GetLinkTypeProperties(
            List<ProcessorModelView> processorsToTransfer)
        {
            // GetLinkTypeCounts supplies link-type-to-count pairs. The total, the type list and
            // the per-type keys below are all read from this one result.
            var linkTypeCounts = LinkTypeAnalyticsHelper.GetLinkTypeCounts(processorsToTransfer);

            // With counts {B: 2, A: 3}, Total Link Count is "5" and Unique Link Types is "A,B".
            // OrderBy uses the default string comparer, so the order does not depend on the order
            // the counts came in.
            var properties = new Dictionary<string, string>
            {
                ["Total Link Count"] = linkTypeCounts.Values.Sum().ToString(),
                ["Unique Link Types"] = string.Join(",", linkTypeCounts.Keys.OrderBy(static k => k))
            };

            // Add individual link type counts (e.g., "DIGITALRACK Link Count" = 2)
            foreach (var (linkType, count) in linkTypeCounts)
            {
                // The indexer sets rather than adds, so if a key were already present it would be
                // overwritten instead of throwing.
                properties[$"{linkType} Link Count"] = count.ToString();
            }

            return properties;
        }
    }
}
