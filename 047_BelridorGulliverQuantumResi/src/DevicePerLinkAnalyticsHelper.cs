/*
 * Turns the link nodes of all controllers into per-family device statistics, and then into flat
 * telemetry text properties. The nullable overload walks each processor's owned, assigned links
 * and reduces each link to a (total, transferable) pair. It buckets these pairs under the family
 * name from LinkTypeAnalyticsHelper.GetLinkTypeNameForAnalytics, then folds each bucket into a
 * LinkTypeDeviceStatistics record. The public overload supplies IsTransmitOnlyDevice as the
 * predicate, and GetAnalyticsProperties formats each record into six keyed strings. No state is
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Helper class for calculating device statistics per link type for analytics telemetry.
    /// </summary>
    internal static class DevicePerLinkAnalyticsHelper
    {
        /// <summary>
        /// Collects device counts per link type from all processors for analytics telemetry properties.
        /// </summary>
        /// <param name="processors">The processors to analyze.</param>
        /// <returns>Dictionary of telemetry property name to string value.</returns>
        public static Dictionary<string, string>? GetAnalyticsProperties(IEnumerable<ProcessorModelView>? processors)
        {
            var result = new Dictionary<string, string>();
            // Only families with at least one qualifying link get an entry, so a null processor
            // sequence, or one with no owned and assigned links, yields an empty dictionary.
            var statistics = GetDeviceStatisticsByLinkType(processors);

            foreach (var (linkType, stats) in statistics)
            {
                // Each family yields six keys prefixed with its name, such as "QS Total Device
                // Count", so families never overwrite each other's values.
                result[$"{linkType} Total Device Count"] = stats.TotalDevices.ToString();
                result[$"{linkType} Transferable Device Count"] = stats.TransferableDevices.ToString();
                result[$"{linkType} Non-Transferable Device Count"] = stats.NonTransferableDevices.ToString();
                // The min, max and average keys say "Devices Per Link" but carry transferable
                // counts per link, not total counts.
                result[$"{linkType} Min Devices Per Link"] = stats.MinTransferableDevicesPerLink.ToString();
                result[$"{linkType} Max Devices Per Link"] = stats.MaxTransferableDevicesPerLink.ToString();
                // F1 rounds to one decimal in the current culture, so an average of 2.5 prints as
                // "2.5" where the decimal separator is a period.
                result[$"{linkType} Avg Devices Per Link"] = stats.AvgTransferableDevicesPerLink.ToString("F1");
            }

            return result;
        }

        /// <summary>
        /// Calculates comprehensive device statistics per link type from all processors.
        /// </summary>
        /// <param name="processors">The processors to analyze.</param>
        /// <returns>Dictionary mapping link type names to statistics records with total, transferable, non-transferable, min, max, and average values.</returns>
        public static Dictionary<string, LinkTypeDeviceStatistics> GetDeviceStatisticsByLinkType(
            IEnumerable<ProcessorModelView> processors)
        {
            // Binds the transmit-only rule used in production; the internal overload takes the
            // predicate as a parameter so that the classification can be substituted.
            return GetDeviceStatisticsByLinkType(
                processors,
                IsTransmitOnlyDevice);
        }

        /// <summary>
        /// Calculates comprehensive device statistics per link type from all processors.
        /// </summary>
        /// <param name="processors">The processors to analyze.</param>
        /// <param name="isTransmitOnlyPredicate">Predicate used to determine whether a devices are transmitter.</param>
        /// <returns>Dictionary mapping link type names to statistics records with total, transferable, non-transferable, min, max, and average values.</returns>
        internal static Dictionary<string, LinkTypeDeviceStatistics> GetDeviceStatisticsByLinkType(
            IEnumerable<ProcessorModelView>? processors,
            Func<LinkNodeModelView, bool> isTransmitOnlyPredicate)
        {
            // Collect raw data: List of (Total, Transferable) tuples per link type
            var rawLinkTypeCounts = new Dictionary<string, List<(int totalNodes, int transferableNodes)>>();
            if (processors == null)
            {
                return new Dictionary<string, LinkTypeDeviceStatistics>();
            }

            foreach (var processor in processors)
            {
                foreach (var linkNode in processor.LinkNodeModelViewCollection)
                {
                    // Null entries, entries not marked as link owner and links with no assignment
                    // are skipped, so each counted link comes through its owning node only.
                    if (linkNode == null || !linkNode.IsLinkOwner || linkNode.LinkAssignedTo == null)
                    {
                        continue;
                    }

                    // Determine link type name
                    var linkType = linkNode.LinkType;
                    // Several LinkType values share one family name, so their links land in the
                    // same bucket, and unmapped types pool under "Unknown".
                    var linkTypeName = LinkTypeAnalyticsHelper.GetLinkTypeNameForAnalytics(linkType);

                    // Count Total vs Transferable nodes on this link
                    var allNodes = linkNode.LinkAssignedTo.AssignedDeviceNodes;
                    // A missing device collection is recorded as the pair (0, 0), which can pull
                    // the family minimum to zero and lower its average.
                    int totalNodes = allNodes?.Count ?? 0;
                    // A device is transferable exactly when the predicate says it is not
                    // transmit-only.
                    int transferableNodes = allNodes?.Count(dn => !isTransmitOnlyPredicate(dn)) ?? 0;

                    if (!rawLinkTypeCounts.TryGetValue(linkTypeName, out var list))
                    {
                        list = new List<(int, int)>();
                        rawLinkTypeCounts[linkTypeName] = list;
                    }
                    // One pair per link is kept, rather than running sums, because the min, max
                    // and average need per-link values.
                    list.Add((totalNodes, transferableNodes));
                }
            }

            // Calculate statistics
            var result = new Dictionary<string, LinkTypeDeviceStatistics>();
            foreach (var kvp in rawLinkTypeCounts)
            {
                var linkTypeName = kvp.Key;
                var dataPoints = kvp.Value;

                if (dataPoints.Count > 0)
                {
                    // Example: two links with pairs (5, 3) and (2, 2) give total 7, transferable
                    // 5, non-transferable 2, min 2, max 3 and average 2.5.
                    int totalDevices = dataPoints.Sum(c => c.totalNodes);
                    int transferableDevices = dataPoints.Sum(c => c.transferableNodes);
                    // Derived as the difference, so this equals the number of devices the
                    // predicate marked as transmit-only.
                    int nonTransferableDevices = totalDevices - transferableDevices;

                    var transferableCounts = dataPoints.Select(c => c.transferableNodes).ToList();
                    int min = transferableCounts.Min();
                    int max = transferableCounts.Max();
                    double avg = transferableCounts.Average();

                    result[linkTypeName] = new LinkTypeDeviceStatistics(
                        totalDevices, 
                        transferableDevices, 
                        nonTransferableDevices, 
                        min, 
                        max, 
                        avg);
                }
            }
            return result;
        }

        private static bool IsTransmitOnlyDevice(LinkNodeModelView linkNodeModelView)
        {
            // Any null along this chain yields false, so a device with incomplete model data is
            // treated as transferable.
            return linkNodeModelView.LinkNode?.LinkNodeInfo?.ModelInfo?.OneWayTransmitterInfo != null;
        }
    }
}
