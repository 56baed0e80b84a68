/*
 * Computes page-wide summaries over every floor's PoE devices and connected devices: the lowest
 * and highest connection level in use, and a per-level tally of connection lines. Both methods
 * walk all floors of the page and combine the two device groups. The tally adds up each device's
 * connection counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    /// <summary>
    /// Extensions to be used with PoEReportTables
    /// </summary>
    public static class PoEPageDataExtensions
    {
        /// <summary>
        /// Calculates the Min and Max levels for connection points on Page data
        /// </summary>
        /// <returns></returns>
        public static (int minLevel, int maxLevel) CalculateMinMaxLevelsInPage(this IPoEPageData poePageData)
        {
            // Sorting by level in descending order puts the highest level first and the lowest
            // level last.
            var orderedPoEDevices = poePageData.Floors.SelectMany(f => f.PoEDevices).OrderByDescending(d => d.ConnectionLevel);

            // If a group is empty, both of its values stay at 0, and that 0 is still used in the
            // Min and Max below.
            byte mainPowerDrawingDeviceMinLevel = 0;
            byte mainPowerDrawingDeviceMaxLevel = 0;

            if (orderedPoEDevices.Any())
            {
                mainPowerDrawingDeviceMaxLevel = orderedPoEDevices.First().ConnectionLevel;
                mainPowerDrawingDeviceMinLevel = orderedPoEDevices.Last().ConnectionLevel;
            }

            var orderedDevices = poePageData.Floors.SelectMany(f => f.ConnectedDevices).OrderByDescending(p => p.ConnectionLevel);

            byte subPowerDrawingDeviceMinLevel = 0;
            byte subPowerDrawingDeviceMaxLevel = 0;
            if (orderedDevices.Any())
            {
                subPowerDrawingDeviceMaxLevel = orderedDevices.First().ConnectionLevel;
                subPowerDrawingDeviceMinLevel = orderedDevices.Last().ConnectionLevel;
            }

            // E.g. PoE devices at levels 3 and 1 with no connected devices give (0, 3), because
            // the empty group contributes 0 to the minimum.
            var maxLevel = Math.Max(mainPowerDrawingDeviceMaxLevel, subPowerDrawingDeviceMaxLevel);
            var minLevel = Math.Min(mainPowerDrawingDeviceMinLevel, subPowerDrawingDeviceMinLevel);

            return (minLevel, maxLevel);
        }

        /// <summary>
        /// Gets a dictionary with the connection levels as keys and the max number of connections made from each level
        /// </summary>
        /// <param name="poePageData"></param>
        /// <returns></returns>
        public static Dictionary<int, int> GetMaxConnectionPerConnectionLevel(this IPoEPageData poePageData)
        {
            var levelConnectionCount = new Dictionary<int, int>();
            //PoE Power Injectors
            foreach (var dev in poePageData.Floors.SelectMany(f => f.PoEDevices))
            {
                // Each device adds its same-page outgoing count and its cross-page incoming count
                // to its level's total, so two level 2 devices with 4 and 2 connections give 6 for
                // level 2.
                var connectionCount = dev.SamePageOutConnectionCount() + dev.CrossPageInputConnectionCount();
                if (!levelConnectionCount.ContainsKey(dev.ConnectionLevel))
                {
                    levelConnectionCount[dev.ConnectionLevel] = connectionCount;
                }
                else
                {
                    levelConnectionCount[dev.ConnectionLevel] += connectionCount;
                }
            }

            //PoE Devices
            foreach (var dev in poePageData.Floors.SelectMany(f => f.ConnectedDevices).Where(p => p.PoEPortAssignTo != null && p.PoEPortAssignTo.PageNumber != p.PageNumber))
            {
                if (!levelConnectionCount.ContainsKey(dev.PoEPortAssignTo.ConnectionLevel))
                {
                    levelConnectionCount[dev.PoEPortAssignTo.ConnectionLevel] = 1;
                }
                else
                {
                    levelConnectionCount[dev.PoEPortAssignTo.ConnectionLevel] += 1;
                }
            }

            return levelConnectionCount;
        }
    }
}
