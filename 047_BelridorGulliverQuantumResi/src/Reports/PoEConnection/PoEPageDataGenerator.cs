/*
 * Splits the shared floor list into report pages, then labels every PoE device, processor and port
 * link with a connection level and the page it appears on. GeneratePageData runs once per page and
 * takes its floors from the PoEReportCommonData singleton, using that singleton's FloorsPerPage
 * setting. CalculateConnectionLevel must run after every page exists, because it walks devices
 * across all pages. It assigns levels in a fixed order: PoE devices first, then processors that
 * are cross-referenced to ports, then each port's linked item, which copies from both. A page
 * number of -1 marks a cross-reference whose target was not found.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    public class PoEPageDataGenerator
    {
        /// <summary>
        /// Page numbers are 1-based and must not go past the last page; beyond it, the clamped end
        /// falls below the start and GetRange throws on the negative count.
        /// </summary>
        public static PoEPageData GeneratePageData(ushort pageNumber)
        {
            var floors = Singleton<PoEReportCommonData>.Instance.GetFloorsWithPoEConnections().ToList();
            var startIndex = CalculateStartIndex(pageNumber);
            var endIndex = CalculateEndIndex(startIndex, floors.Count);

            var pageData = new PoEPageData();
            pageData.PageNumber = pageNumber;

            var floorList = new List<IPoEFloorData>();
            // Example with three floors per page and seven floors: page 3 gives start 6 and end 7,
            // so only the last floor is taken.
            foreach (var floor in floors.GetRange(startIndex, endIndex - startIndex))
            {
                // Each floor generator receives the page object before the page's Floors list is
                // filled in.
                floorList.Add(PoEFloorDataGenerator.GenerateFloorPoEData(pageData, floor));
            }
            pageData.Floors = floorList;

            return pageData;
        }

        public static void CalculateConnectionLevel(IEnumerable<IPoEPageData> pages)
        {
            // This query is lazy, so each loop and lookup below re-runs it over the pages.
            var allPoEDevices = pages.SelectMany(p => p.Floors.SelectMany(f => f.PoEDevices));

            // start off from all "P1" points, find everything that is connected back to the building network
            foreach (var deviceData in allPoEDevices.Where(d => d.Ports.Any(p => p.ConnectedTo != null && p.ConnectedTo.ConnectionType == PoEReportConnectionType.BuildingNetwork)))
            {
                // Roots start at level 1, which leaves 0 free to mean not yet levelled; the
                // building network itself also uses 0.
                const byte ConnectionLevel = 0;
                SetConnectonLevelRecursive(allPoEDevices, deviceData, ConnectionLevel + 1);
            }

            // for all POE devices that are not connected back to building network, start assign connnection level
            foreach (var deviceData in allPoEDevices.Where(d => d.Ports.All(p => p.ConnectedTo == null)))
            {
                // A device with no ports also satisfies All and becomes a level-1 root. Devices
                // that neither pass reaches keep level 0.
                const byte ConnectionLevel = 0;
                SetConnectonLevelRecursive(allPoEDevices, deviceData, ConnectionLevel + 1);
            }

            var allConnectedProcs = pages.SelectMany(p => p.Floors.SelectMany(f => f.ConnectedDevices));
            // assign connection level based on "Proc IN 1-8"
            foreach (var proc in allConnectedProcs)
            {
                // Processors with no port assignment keep whatever level and page they already
                // had.
                if (proc.PoEPortAssignTo == null)
                {
                    continue;
                }

                // The cross-reference's ParentId names the device that owns the port, so the
                // processor sits one level below it: a processor on a level-2 device becomes level
                // 3, and the cross-reference keeps level 2.
                var deviceWithPoEPortCrossRefernceToThisProc = allPoEDevices.FirstOrDefault(d => d.Id == proc.PoEPortAssignTo.ParentId);
                if (deviceWithPoEPortCrossRefernceToThisProc != null)
                {
                    var connectionLevel = deviceWithPoEPortCrossRefernceToThisProc.ConnectionLevel;
                    proc.ConnectionLevel = (byte)(connectionLevel + 1);
                    proc.PoEPortAssignTo.ConnectionLevel = connectionLevel;
                    proc.PoEPortAssignTo.PageNumber = deviceWithPoEPortCrossRefernceToThisProc.ReportPageNumber;
                }
                else
                {
                    // this shouldn't happen
                    proc.PoEPortAssignTo.PageNumber = -1;
                }
            }

            // assign connection level and page number to each connected device/primary connectable
            SetConnectedItemConnectionLevelAndPageNumberForDevice(allPoEDevices, allConnectedProcs);
        }

        private static void SetConnectonLevelRecursive(
            IEnumerable<IPoEDeviceData> allPoEDevices,
            IPoEDeviceData deviceData,
            byte connectionLevel)
        {
            // Zero means unvisited. The first level written is kept, so a device reached twice
            // keeps its first level, and a loop of ports stops here instead of recursing forever.
            if (deviceData.ConnectionLevel == 0)
            {
                deviceData.ConnectionLevel = connectionLevel;
                // Children are devices with a port whose ConnectedTo is a PoE port owned by this
                // device; each child gets this device's level plus one.
                foreach (var device in allPoEDevices.Where(d => d.Ports.Any(p => p.ConnectedTo != null && p.ConnectedTo.ConnectionType == PoEReportConnectionType.PoEPort && p.ConnectedTo.ParentId == deviceData.Id)))
                {
                    SetConnectonLevelRecursive(allPoEDevices, device, (byte)(connectionLevel + 1));
                }
            }
        }

        private static void SetConnectedItemConnectionLevelAndPageNumberForDevice(
            IEnumerable<IPoEDeviceData> allPoEDevices,
            IEnumerable<IPoEPowerDrawingDeviceData> allConnectedProcs)
        {
            foreach (var deviceData in allPoEDevices)
            {
                foreach (var portData in deviceData.Ports)
                {
                    // When a port has both a connectable and a ConnectedTo item, only the
                    // connectable is updated here.
                    if (portData.PoEConnectable != null)
                    {
                        SetConnectedItemConnectionLevelAndPageNumber(allPoEDevices, allConnectedProcs, portData.PoEConnectable, deviceData);
                    }
                    else if (portData.ConnectedTo != null)
                    {
                        SetConnectedItemConnectionLevelAndPageNumber(allPoEDevices, allConnectedProcs, portData.ConnectedTo, deviceData);
                    }
                }
            }
        }

        private static void SetConnectedItemConnectionLevelAndPageNumber(
            IEnumerable<IPoEDeviceData> allPoEDevices,
            IEnumerable<IPoEPowerDrawingDeviceData> allConnectedProcs,
            IPoEConnectedItem connectedItem,
            IPoEDeviceData deviceData)
        {
            // Connection types not listed are left untouched. BuildingNetwork gets level 0 but no
            // page number.
            switch (connectedItem.ConnectionType)
            {
                case PoEReportConnectionType.BuildingNetwork:
                    connectedItem.ConnectionLevel = 0;
                    return;
                case PoEReportConnectionType.ProcInSidePanel:
                    connectedItem.ConnectionLevel = deviceData.ConnectionLevel;
                    connectedItem.PageNumber = deviceData.ReportPageNumber;
                    return;
                case PoEReportConnectionType.PowerDrawingDevice:
                    // This reads the processor levels set in CalculateConnectionLevel, so it must
                    // run after that loop.
                    var matchingProc = allConnectedProcs.FirstOrDefault(p => p.Id == connectedItem.Id);
                    if (matchingProc != null)
                    {
                        connectedItem.ConnectionLevel = matchingProc.ConnectionLevel;
                        connectedItem.PageNumber = matchingProc.PageNumber;
                    }
                    else
                    {
                        connectedItem.PageNumber = -1;
                    }

                    return;
                case PoEReportConnectionType.PoEPort:
                    // The match is on ParentId, so the item takes the level and page of the device
                    // that owns the referenced port; -1 marks a missing device.
                    var matchingDevice = allPoEDevices.FirstOrDefault(d => d.Id == connectedItem.ParentId);
                    if (matchingDevice != null)
                    {
                        connectedItem.ConnectionLevel = matchingDevice.ConnectionLevel;
                        connectedItem.PageNumber = matchingDevice.ReportPageNumber;
                    }
                    else
                    {
                        connectedItem.PageNumber = -1;
                    }

                    return;
            }
        }

        private static int CalculateStartIndex(int pageNumber)
        {
            // Example: with 4 floors per page, page 1 starts at index 0 and page 3 at index 8.
            return (pageNumber - 1) * Singleton<PoEReportCommonData>.Instance.FloorsPerPage;
        }

        private static int CalculateEndIndex(int startIndex, int floorCount)
        {
            var endIndex = startIndex + Singleton<PoEReportCommonData>.Instance.FloorsPerPage;
            // Clamps the last page to the floor count, so the final page may hold fewer floors.
            if (endIndex > floorCount)
            {
                endIndex = floorCount;
            }

            return endIndex;
        }
    }
}
