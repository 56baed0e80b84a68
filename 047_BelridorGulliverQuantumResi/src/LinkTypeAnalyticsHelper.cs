/*
 * Maps the detailed LinkType enumeration onto a smaller set of family names for telemetry, and
 * tallies links per family. GetLinkTypeCounts walks every link node of every processor and
 * increments the count under the name that GetLinkTypeNameForAnalytics returns.
 * DevicePerLinkAnalyticsHelper uses the same mapping to bucket its device statistics, so the
 * family keys of the two match.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Helper class for analyzing link types and device statistics for analytics telemetry.
    /// </summary>
    internal static class LinkTypeAnalyticsHelper
    {
        /// <summary>
        /// Counts the number of links per link type across all processors.
        /// </summary>
        /// <param name="processors">The processors to analyze.</param>
        /// <returns>Dictionary mapping link type names to counts.</returns>
        public static Dictionary<string, int> GetLinkTypeCounts(IEnumerable<ProcessorModelView>? processors)
        {
            var result = new Dictionary<string, int>();

            // Every link node entry is counted here, without the owner or assignment filter used
            // for device statistics, so a family's link count can exceed the number of links
            // behind its device statistics.
            foreach (var processor in processors)
            {
                foreach (var linkNode in processor.LinkNodeModelViewCollection)
                {
                    var linkTypeName = GetLinkTypeNameForAnalytics(linkNode.LinkType);
                    // Example: three QS_IP_TYPE nodes and one QS_SERIAL_TYPE node produce a single
                    // "QS" entry with the value 4.
                    if (result.TryGetValue(linkTypeName, out var currentCount))
                    {
                        result[linkTypeName] = currentCount + 1;
                    }
                    else
                    {
                        result[linkTypeName] = 1;
                    }
                }
            }

            return result;
        }

        internal static string GetLinkTypeNameForAnalytics(LinkType linkType)
        {
            // Several enumeration values collapse into one family; for instance, both CCA values
            // map to "CCA". Any value not listed falls to "Unknown" instead of throwing, so all
            // such links are pooled under that one name.
            return linkType switch
            {
                LinkType.CCA_ETHERNET_TYPE or LinkType.CCA_SERIAL_TYPE => "CCA",
                LinkType.CCX_CCI_TYPE => "CCX",
                LinkType.QS_TYPE
                or LinkType.QSE_IP_TYPE
                or LinkType.QS_IP_TYPE
                or LinkType.QSE_SERIAL_TYPE
                or LinkType.QS_SERIAL_TYPE
                or LinkType.QS_ROUTER_IP => "QS",
                LinkType.Dali => "DALI",
                LinkType.DMX_DYNET_TYPE or LinkType.DMX_DYNET2_TYPE => "DMX",
                LinkType.PP_IP_TYPE or LinkType.PP_SERIAL_TYPE or LinkType.PANELTRONIC_TYPE => "PowerPanel",
                LinkType.H48_IP_TYPE => "H48",
                LinkType.RadioRA2 => "RadioRA2",
                LinkType.STANZA_TYPE => "Stanza",
                LinkType.MODBUS or LinkType.MODBUS_IP_TYPE => "MODBUS",
                LinkType.DBI_SERIAL_TYPE or LinkType.DBI_IP_TYPE => "DBI",
                LinkType.OMX_ETHERNET_TYPE => "OMX",
                LinkType.HWI => "HWI",
                LinkType.GRAFIK_EYE_X_TYPE => "GRX",
                LinkType.MASTER_INTENSITY_TYPE => "MI",
                LinkType.SPACE_INTERFACE_TYPE => "SPI",
                LinkType.RPM_TYPE => "RPM",
                LinkType.HARRIER_TYPE => "Harrier",
                LinkType.VINGCARD_TYPE => "VingCard",
                LinkType.WiredDimmer => "WiredDimmer",
                LinkType.QED_SHADE_TYPE => "QEDShade",
                LinkType.ENERGILINK_RF_TYPE => "EnergiTriPakRF",
                _ => "Unknown"
            };
        }
    }
}
