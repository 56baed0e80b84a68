/*
 * Builds the printed one-line diagram as a grid of eight rows, filling columns from left to right
 * through a shared column counter passed by reference. AddNotesToGrid fills the first columns with
 * wiring notes and resets the report and T-tap reference counters. AddSubsystems then adds the
 * control network, processors and hubs, and three groups of links separated by page breaks.
 * Control stations waiting to be drawn at the end of a link are collected during those calls and
 * placed last, one column each, with their sensors above them. Placed stations are tracked by ID
 * so that none is drawn twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    [BelridorLogging]
    internal static partial class Dynamic8RowGridMaker
    {
        private static Microsoft.Extensions.Logging.ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// The grid rows that AddDevicesInGrid names: devices sit on the bottom row.
        /// </summary>
        private static class RowIndex
        {
            public const int DeviceRow = DeviceInsertionRow;
        }
        /// <summary>
        /// Rows are indexed 0 to 7. The bottom row, 7, is DeviceInsertionRow, where end-of-link
        /// control stations are placed.
        /// </summary>
        private const int ROWCOUNT = 8;

        /// <summary>
        /// For ESN=0-10, 10V switched dlm, first load item wire will appear here
        /// </summary>
        private const int ESNZeroToTenSwitchedFirstZoneLoadWire = 4;
        /// <summary>
        /// ESN=0-10, 10V switched dlm, load wires-9
        /// </summary>
        private const int TotalLoadWireCountOnESNZeroToTenSwitched = 9;

        /// <summary>
        /// Row=3 for power pack zone sensor and partition sensor
        /// </summary>
        private const int StartRowIndexForPowerPackSensors = 3;


        /// <summary>
        /// Device Insertion starting row
        /// </summary>
        private const int DeviceInsertionRow = 7;

        private const int MaxRowsShadePowerPanelPowerDrawingItem = 2;

        /// <summary>
        /// nuber of columns taken by information items in unit size
        /// </summary>
        private const int ColumnsTakenByInformationItemInASize = 3;

        /// <summary>
        /// Allowed sensors in a column per project 
        /// </summary> 
        private const int MaximumNumberOfSensorsInColumn = 6;
        private const int RowsRequiredForPowerPackPowerSupply = 2;
        private const int RowsRequiredForPartitionPowerSupply = 1;

        /// <summary>
        /// partition sensor limit
        /// </summary>
        private const int partitionSensorLimitForPowerSupply = 5;

        /// <summary>
        /// adds the Notes to the grid
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="currentGridColumn"></param>
        private static void AddNotesToGrid(ref IGrid grid, ref int currentGridColumn)
        {
            // Fetched once and reused for the root area link check, the project phase check and
            // the load check below.
            var project = Project.Fetch();
            // The emergency and eco loop notes take rows 0 and 1 of the current column. The notes
            // added further down start at row 2 so they can share this column.
            if (QuantumLicenseManager.Instance.IsProjectElligibleForWiringNotes || project.GetRootAreaParent().GetLinks(new[] { LinkType.GatewayShadeControl }).Any())
            {
                IOneLineItem emergencyLightingWiringNote =
                    new OneLineInformationItem(OneLineItemType.EmergencyLightingWiringNote);
                grid.AddItemInCellContent(emergencyLightingWiringNote, 0, currentGridColumn);
                

                // The eco loop note is added only when the license reports at least one eco loop;
                // otherwise row 1 stays empty.
                if (QuantumLicenseManager.Instance.EcoLoopsCount > 0)
                {
                    IOneLineItem ecoLoopWiringNote = new OneLineInformationItem(OneLineItemType.EcoLoopWiringNote);
                    grid.AddItemInCellContent(ecoLoopWiringNote, 1, currentGridColumn);
                }
            }

            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                var currentIndex = 0;

                // Draw only is submittal and project contains QS link

                if (project.ProjectPhase == ProjectPhaseType.Submittal &&
                    QuantumLicenseManager.Instance.IsProjectContainsQSLink)
                {
                    // Starts at row 2 because rows 0 and 1 may already hold the emergency and eco
                    // notes. Example: with both a Quantum and an Athena processor, the marking
                    // information goes in row 2, the two wiring notes in rows 3 and 4, and the
                    // general note in row 5. With neither processor, the general note lands in row
                    // 3.
                    currentIndex = 2;
                    IOneLineItem blueMakingInformation =
                        new OneLineInformationItem(OneLineItemType.QuantumMarkingInformation);
                    grid.AddItemInCellContent(blueMakingInformation, currentIndex++, currentGridColumn);

                    if (QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor)
                    {
                        IOneLineItem quantumWiringNote = new OneLineInformationItem(OneLineItemType.QuantumWiringNoteS);
                        grid.AddItemInCellContent(quantumWiringNote, currentIndex++, currentGridColumn);
                    }

                    if (QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor)
                    {
                        IOneLineItem athenaWiringNote = new OneLineInformationItem(OneLineItemType.AthenaWiringNote);
                        grid.AddItemInCellContent(athenaWiringNote, currentIndex++, currentGridColumn);
                    }

                    IOneLineItem generalWiringNote = new OneLineInformationItem(OneLineItemType.GeneralWiringNote);
                    // There is no post-increment here because this is the last note placed in this
                    // column.
                    grid.AddItemInCellContent(generalWiringNote, currentIndex, currentGridColumn);
                }
                else if (project.HasNonEcoOrNonDaliLEDLoad)
                {
                    // This single generic note fills row 2 only when the submittal branch above
                    // did not run and the project has a non-Eco, non-DALI LED load.
                    IOneLineItem genericWiringNote = new OneLineInformationItem(OneLineItemType.GenericWiringNote);
                    grid.AddItemInCellContent(genericWiringNote, 2, currentGridColumn);
                }
                if (QuantumLicenseManager.Instance.IsProjectContainsQSControlLink)
                {
                    IOneLineItem nonBelridorWiringNote = new OneLineInformationItem(OneLineItemType.NonBelridorWiringNote);
                    // The pre-increment moves to a fresh column, so this note sits in row 0 beside
                    // the notes above instead of overwriting them.
                    grid.AddItemInCellContent(nonBelridorWiringNote, 0, ++currentGridColumn);
                }
            }

            // Add class 2 disconnect wiring note.
            if (Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                PreferenceInfoType.IncludeClass2DisconnectExternalWiring, PreferenceTypes.Global)))
            {
                IOneLineItem class2DisconnectWiringNote = new OneLineInformationItem(OneLineItemType.Class2DisconnectWiringNote);
                // This note also goes in row 0 of a new column. It ends up one or two columns past
                // the starting column, depending on whether the non-Belridor note was added.
                grid.AddItemInCellContent(class2DisconnectWiringNote, 0, ++currentGridColumn);
            }

            // Leaves the counter on the first free column so that subsystems start after the
            // notes. The increment happens even when no note was added, which leaves one empty
            // column.
            currentGridColumn++;
            // Reference numbering restarts at 1 here. AddSubsystems resets both counters again
            // before placing processors.
            reportReference = 1;
            tTapReference = 1;
        }

        /// <summary>
        /// Adds processors to grid
        /// </summary>
        /// <param name="oneLineProcessorSystem"></param>
        /// <param name="grid"></param>
        /// <param name="currentGridColumn"></param>
        private static void AddSubsystems(OneLineRootAreaParent oneLineProcessorSystem, ref IGrid grid,
            ref int currentGridColumn)
        {
            // Fresh dictionaries are created on each call. The first maps a station ID to its
            // (row, column); the second maps a station waiting for end-of-link placement to its
            // sensors, each paired with a count. Both are filled during the layout calls below and
            // are read by the final loop.
            ControlStationsPlacedInGrid = new Dictionary<uint, KeyValuePair<int, int>>();
            ControlStationsToBeAddedAtLinkEnd = new Dictionary<IOneLineControlStation, List<KeyValuePair<IOneLineItem, int>>>();
            var oneLineQuantumProcs =
                oneLineProcessorSystem.OneLineProcessors.Where(proc => proc.EnclosureType.IsQuantumProcessor());
            var oneLineRSamProcs =
                oneLineProcessorSystem.OneLineProcessors.Where(proc => proc.EnclosureType.IsPhoenixLightingHub());
            var oneLineTouchScreens = oneLineProcessorSystem.OneLineProcessors.Where(proc =>
                OneLineUtils.IsHomeworksWiredProc(proc) || proc.EnclosureType.IsResiDinRailPanel());
            // Fills touchScreenItems from the last-devices links before AddAthenaTouchScreenInGrid
            // reads it further down.
            PopulateAllTouchScreenItems(oneLineProcessorSystem.OneLineLastDevicesLinkList);
            var oneLineMyRoomProcs =
                oneLineProcessorSystem.OneLineProcessors.Where(proc => proc.EnclosureType.IsMyRoomProcessor()).OfType<OneLineProcessor>();

            // MyRoom processors with an area multiplier above 1 come first, ordered by area ID,
            // and the rest follow in their original order. The Contains check keeps the first
            // group from being added twice. Example: A (multiplier 1), B (multiplier 2, area 9)
            // and C (multiplier 3, area 4) come out as C, B, A.
            var oneLinemyRoomProcs = new List<IOneLineProcessor>();
            oneLinemyRoomProcs.AddRange(oneLineMyRoomProcs.Where(proc => proc.AreaMultiplier > 1).OrderBy(proc => proc.AreaId));
            oneLinemyRoomProcs.AddRange(oneLineMyRoomProcs
                .Where(item => !oneLinemyRoomProcs.Contains(item)));


            var oneLineESEthProcs =
                oneLineProcessorSystem.OneLineProcessors.Where(proc => proc.EnclosureType.IsEnergyTriPakHub());
            var clearConnectGateways =
                oneLineProcessorSystem.OneLineProcessors.Where(proc =>
                    proc.EnclosureDeviceType.IsClearConnectGateway());

            // Holds every link that is not in OneLinePrimeLinks. These links are laid out after
            // the prime links.
            var oneLinePrimeLinks = oneLineProcessorSystem.OneLineLinks.Except(oneLineProcessorSystem.OneLinePrimeLinks)
                .ToList();
            // Clears the shared power supply positions and reference numbers so a second report
            // starts from a clean state.
            powerSuppliesGridAwareDictionary.Clear();
            reportReference = 1;
            tTapReference = 1;
            // Starts at -1 and is passed by reference through every AddProcessorInGrid call, so
            // system numbering continues across the different processor kinds.
            var systemIndex = -1;
            var networkAddedInGrid = false;
            // At most one of these three network branches runs. Enterprise Vue puts the Quantum
            // processors and the Energy TriPak hubs in a single network.
            if (NetworkInformationProvider.IsEnterpriseVueProject())
            {
                var allHomeWorksProcs = oneLineQuantumProcs.ToList();
                allHomeWorksProcs.AddRange(oneLineESEthProcs);

                var network = OneLineGulliverNetwork.GetNetwork(allHomeWorksProcs,
                    oneLineProcessorSystem.OneLineComputerSystemsList
                        .Where(cs => cs.OneLineItemType.IsValidForEnterpriseVueNetwork()).ToList(),
                    oneLineProcessorSystem.OneLineEthernetDeviceList);

                network.NetworkType = NetworkType.EnterpriseVue;
                network.DoesNetowrkExist = NetworkInformationProvider.IsEnterpriseVueShownInReport();
                networkAddedInGrid = AddGulliverNetworkToGrid(grid, ref currentGridColumn, network);
                AddProcessorInGrid(grid, ref currentGridColumn, allHomeWorksProcs, ref systemIndex);
            }
            else if (NetworkInformationProvider.IsQuantumProject())
            {
                var quantumNetwork = OneLineGulliverNetwork.GetNetwork(oneLineQuantumProcs.ToList(),
                    oneLineProcessorSystem.OneLineComputerSystemsList
                        .Where(cs => cs.OneLineItemType.IsValidForQuantumNetwork()).ToList(),
                    oneLineProcessorSystem.OneLineEthernetDeviceList);

                // The network is marked closed when the project network is supplied by Belridor and
                // open otherwise.
                quantumNetwork.NetworkType = Project.Fetch().IsNetworkByBelridor ? NetworkType.QuantumClosed : NetworkType.QuantumOpen;


                quantumNetwork.DoesNetowrkExist = NetworkInformationProvider.IsQuantumNetworkShownInReport();

                networkAddedInGrid = AddGulliverNetworkToGrid(grid, ref currentGridColumn, quantumNetwork);
                AddProcessorInGrid(grid, ref currentGridColumn, oneLineQuantumProcs, ref systemIndex);
            }
            else if (NetworkInformationProvider.IsViveProject())
            {
                var oneLineViveProcs = oneLineESEthProcs.ToList();

                var viveNetwork = OneLineGulliverNetwork.GetNetwork(oneLineViveProcs,
                    oneLineProcessorSystem.OneLineComputerSystemsList
                        .Where(cs => cs.OneLineItemType.IsValidForViveVueNetwork()).ToList(),
                    oneLineProcessorSystem.OneLineEthernetDeviceList);

                viveNetwork.NetworkType = NetworkType.VivePhoenixOpen;

                viveNetwork.DoesNetowrkExist = NetworkInformationProvider.IsViveVueNetworkShownInReport();

                networkAddedInGrid = AddGulliverNetworkToGrid(grid, ref currentGridColumn, viveNetwork);
                AddProcessorInGrid(grid, ref currentGridColumn, oneLineESEthProcs, ref systemIndex);
            }

            // An extra column separates a drawn network from the processors that follow it.
            if (networkAddedInGrid)
            {
                currentGridColumn++;
            }

            //LTE modem
            if (NetworkInformationProvider.HasLTEModem())
            {
                // The LTE network is always marked as existing. It is drawn through
                // AddAthenaNetworkToGrid and does not affect networkAddedInGrid, so it gets no
                // spacer column.
                var quantumNetwork = OneLineGulliverNetwork.GetNetwork(OneLineItemType.LTEAntenna,
                    oneLineProcessorSystem.OneLineProcessors,
                    oneLineProcessorSystem.OneLineComputerSystemsList
                        .Where(cs => cs.OneLineItemType == OneLineItemType.LTEAntenna).ToList(),
                    oneLineProcessorSystem.OneLineEthernetDeviceList);
                quantumNetwork.NetworkType = NetworkType.LTE;
                quantumNetwork.DoesNetowrkExist = true;
                AddAthenaNetworkToGrid(grid, ref currentGridColumn, quantumNetwork);
            }

            // The call order fixes the left-to-right position: lighting hubs, ClearConnect
            // gateways, wired or DIN-rail touch screens, then the touch screen items collected
            // earlier.
            AddProcessorInGrid(grid, ref currentGridColumn, oneLineRSamProcs, ref systemIndex);
            AddProcessorInGrid(grid, ref currentGridColumn, clearConnectGateways, ref systemIndex);
            AddProcessorInGrid(grid, ref currentGridColumn, oneLineTouchScreens, ref systemIndex);
            AddAthenaTouchScreenInGrid(grid, ref currentGridColumn, touchScreenItems, ref systemIndex);


            if (NetworkInformationProvider.IsMyRoomProject())
            {
                var MyRoomNetwork = OneLineGulliverNetwork.GetNetwork(oneLinemyRoomProcs.ToList(),
                    oneLineProcessorSystem.OneLineComputerSystemsList
                        .Where(cs => cs.OneLineItemType.IsValidForMyRoomNetwork()).ToList(),oneLineProcessorSystem.OneLineEthernetDeviceList);
                // The MyRoom network counts as existing only when BACnet management is enabled or
                // at least one computer system belongs to it. The return value of
                // AddGulliverNetworkToGrid is ignored here, so no spacer column follows.
                MyRoomNetwork.DoesNetowrkExist = MyRoomNetwork.IsToBacNETManagementNetworkEnabled
                                                 || MyRoomNetwork.ComputerSystemList.Count > 0;
                MyRoomNetwork.NetworkType = NetworkType.MyRoomClosed;
                AddGulliverNetworkToGrid(grid, ref currentGridColumn, MyRoomNetwork);
            }

            AddProcessorInGrid(grid, ref currentGridColumn, oneLinemyRoomProcs, ref systemIndex);

            // Prime links are laid out first, directly after the processors and before any page
            // break.
            AddLinksToGrid(grid, ref currentGridColumn, oneLineProcessorSystem.OneLinePrimeLinks);

            // A page break goes before the remaining links when a network was drawn or when any
            // link in either group has devices.
            if (networkAddedInGrid || oneLineProcessorSystem.OneLinePrimeLinks.Any(link=> link.Devices.Count>0) || 
                oneLinePrimeLinks.Any(link=> link.Devices.Count>0))
            {
                grid.AddPageBreak(PageBreakType.BeforeLinkStart, currentGridColumn + 1);
            }
            AddLinksToGrid(grid, ref currentGridColumn, oneLinePrimeLinks);

            // A second page break goes before the last-device links. It is also added when only
            // pending control stations remain to be drawn.
            if (oneLineProcessorSystem.OneLineLastDevicesLinkList.Any() || ControlStationsToBeAddedAtLinkEnd.Any())
            {
                grid.AddPageBreak(PageBreakType.BeforeLinkStart, currentGridColumn + 1);
            }

            AddLinksToGrid(grid, ref currentGridColumn, oneLineProcessorSystem.OneLineLastDevicesLinkList);
           
            // Each pending station is placed after all links, in its own column. A station already
            // placed during link layout is skipped.
            foreach (var item in ControlStationsToBeAddedAtLinkEnd)
            {
                var controlStation = item.Key;

                if (!ControlStationsPlacedInGrid.ContainsKey(controlStation.ID))
                {
                    // The station's position is recorded before it is drawn, so a later entry with
                    // the same ID is skipped.
                    ControlStationsPlacedInGrid.Add(controlStation.ID,
                        new KeyValuePair<int, int>(DeviceInsertionRow, currentGridColumn));
                    grid.AddItemInCellContent(controlStation, DeviceInsertionRow, currentGridColumn);
                    // Sorts by the count paired with each sensor, lowest first, so the sensor with
                    // the lowest count takes row 0.
                    item.Value.Sort((x, y) => x.Value.CompareTo(y.Value)); //increasing order of total sensors
                    var row = 0;

                    foreach (var connectedSensor in item.Value)
                    {
                        ConnectionLine line = null;
                        // Sensors fill rows from row 0 downward. With three sensors, rows 0 to 2
                        // are used and rows 3 to 6 stay empty above the station in row 7.
                        grid.AddItemInCellContent(connectedSensor.Key, row, currentGridColumn);

                        // Wireless sensors get a dashed line and all other sensors a solid line.
                        // Each line runs from the sensor's row down to row 7 in the same column.
                        if (connectedSensor.Key is IOneLineSensor oneLineSensor && oneLineSensor.IsWireLess)
                        {
                            line = new ConnectionLine(row, currentGridColumn, 7, currentGridColumn, grid, LineType.Dashed);
                        }
                        else
                        {
                            line = new ConnectionLine(row, currentGridColumn, 7, currentGridColumn, grid);
                        }

                        row++;
                        grid.Connections.Add(line);
                    }

                    // Each station and its sensors take exactly one column.
                    currentGridColumn++;
                }
            }

            // Called last, with row 0 and the final column counter, after every item has been
            // placed.
            grid.ExtendfRequired(0, currentGridColumn);
        }
    }
}
