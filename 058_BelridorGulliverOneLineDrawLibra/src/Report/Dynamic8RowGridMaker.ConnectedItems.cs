/*
 * Places the items that hang under one control device into cells of an IGrid: zones, sensors,
 * companions, emergency lighting interfaces, setup kits and available options. Each Arrange method
 * starts with a column offset of zero and row 0. It passes that offset and the current row by
 * reference through its zone, sensor and extra-item calls, so each call continues where the
 * previous one stopped and later items land in columns to the right of earlier ones. Sensor
 * placement uses GetFilteredSensor to split a device's sensor groups into wireless, wired and
 * momentary-switch subsets and places them in that order. It wraps to a new column at the row
 * limit and closes any partly filled column at the end. The column count returned to the caller is
 * never zero, so the next device is inserted past this one. Some steps also write shared static
 * state: totalPartitionSensorsPlacedforDevice, ControlStationsToBeAddedAtLinkEnd and the hidden RF
 * sensor counts on control stations.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    static partial class Dynamic8RowGridMaker
    {
        /// <summary>
        /// Add column group of the columns passed
        /// </summary>
        /// <param name="columns">valid column indices in the grid</param>
        private static IGroup CreateColumnGroup(params int[] columns)
        {
            // Each index passed becomes an associated item of one ColumnGroup, and the group is
            // only returned, never added to grid.ColumnGroups here, so the caller must register
            // it. Called with no arguments it returns an empty group.
            IGroup colGroup = new Group(GroupType.ColumnGroup);
            foreach (int column in columns)
                colGroup.AddAssociatedGroupItem(column);
            return colGroup;
        }

        /// <summary>
        /// Arrange zones and sensors connected to contact closure interface already placed on the grid 
        /// </summary>
        /// <remarks> widen columns so that text of zone number aligns properly</remarks>
        /// <param name="grid"></param>
        /// <param name="insertAtColumn"></param>
        /// <param name="contactClosureInterfaceIo"></param>
        /// <returns>Number of columns occupied by contact closure interface's sensor and zone branches.</returns>
        private static int ArrangeZonesAndSensorsOfContactClosureInterface(IGrid grid, int insertAtColumn, IOneLineContactClosureInterface contactClosureInterfaceIo)
        {

            /* When the zones are arranged below the Contact closure interface the connected zones should be arranged in a row wise manner
                * to accommodate everything inside the same box around the device 
            */
            int noOfColumnsOccupied = 0;
            int row = 0;
            int firstColumnOccupiedByDevice = insertAtColumn;
            // Reset to zero before this interface's zones and sensors are placed, so a count left
            // by a previously arranged device does not carry into this one.
            totalPartitionSensorsPlacedforDevice = 0;
            // Zones go first, passing the interface itself as parent and 0 as the starting index.
            // The column count and row are shared by reference with the sensor call below, so
            // sensors continue from wherever zone placement stopped.
            ArrangeZonesInGrid(grid, insertAtColumn, contactClosureInterfaceIo.Zones, ref noOfColumnsOccupied, ref row, firstColumnOccupiedByDevice, false, MaxRowsForColumnWrapInESN, contactClosureInterfaceIo, 0);
            // isBallastSensor is false, so GetFilteredSensor keeps only the non-ballast sensors of
            // this interface.
            PlaceSensorsInGrid(grid, insertAtColumn, contactClosureInterfaceIo.Sensors, ref noOfColumnsOccupied, ref row, firstColumnOccupiedByDevice, contactClosureInterfaceIo, MaxRowsForColumnWrapInESN, false);

            // An interface with no zones and no sensors still reports one column, for example 0
            // becomes 1, so the caller's next device does not land in the interface's own column.
            if (noOfColumnsOccupied == 0)
                noOfColumnsOccupied++; //EF1611-513

            return noOfColumnsOccupied;

        }



        /// <summary>
        /// Arranges items connected to an ESN, already placed in grid
        /// </summary>
        /// <remarks>
        /// 1. Sensors connected to zone also should be placed adjacent to zones, ballast zone sensor shoould be in the column vertcally below ballast zone
        /// and ESN setup kit should be veryically below  the last othetr sensor
        /// 2. Also Columns in a group 'may not' have Proper width. Width tells how the Connectionline is to be draw. Column width should be widened
        /// so the connection lines appear next to the itme eg. sensor should be next to the zone the sensor is associated to.
        /// </remarks>
        /// <param name="esn"></param>
        /// <param name="insertAtColumn"></param>
        /// <returns>Total number of columns occupied by the placed device and its connected items </returns>
        private static int ArrangeItemsConnectedToESN(IGrid grid, int insertAtColumn, IOneLineESN esn)
        {
            int noOfColumnsOccupied = 0;
            int row = 0;
            int colOfEsn = insertAtColumn;

            // The row and column count are not reset between loops, so each enclosure loop's zones
            // start from wherever the previous loop left them instead of from the top of a new
            // column.
            for (int tempCounter = 0; tempCounter < esn.EnclosureLoops.Count; tempCounter++)
            {
                IOneLineLoop ecoWallLoop = esn.EnclosureLoops[tempCounter];
                ArrangeZonesInGrid(grid, insertAtColumn, ecoWallLoop.Zones, ref noOfColumnsOccupied, ref row, colOfEsn, false, MaxRowsForColumnWrapInESN, ecoWallLoop, 0);
            }

            // The ESN's own non-ballast sensors follow all loop zones. PlaceSensorsInGrid resets
            // row to 0 before placing them.
            PlaceSensorsInGrid(grid, insertAtColumn, esn.Sensors, ref noOfColumnsOccupied, ref row, colOfEsn, esn, MaxRowsForColumnWrapInESN, false);
            // Only the column count is passed by reference here, so the interface moves the column
            // position but leaves the current row untouched.
            if (esn.EmergencyLightingInterfaceSensor != null) 
            {
                PlaceEmergencyLightingInterface(grid, insertAtColumn, ref noOfColumnsOccupied, esn.EmergencyLightingInterfaceSensor,colOfEsn);
            }

            // Ballast zone sensors come last with isBallastSensor true. GetFilteredSensor then
            // keeps only ballast zone sensors, and PlaceWirelessSensorsInGrid skips the hidden RF
            // line for this pass.
            PlaceSensorsInGrid(grid, insertAtColumn, esn.BallastZoneSensors, ref noOfColumnsOccupied, ref row, colOfEsn, esn, MaxRowsForColumnWrapInESN, true);

            if (esn.OneLineSetupKit != null)
            {
                // The setup kit goes in the first column past everything already placed, for
                // example an ESN at column 4 that used 3 columns puts it at column 7. The
                // increment below then reserves that column.
                PlaceSetupKitInGrid(grid, colOfEsn + noOfColumnsOccupied, colOfEsn, esn.OneLineSetupKit, esn);
                noOfColumnsOccupied++;
            }

            // An ESN with nothing connected still reports one column so the next device is placed
            // to its right.
            if (noOfColumnsOccupied == 0)
                noOfColumnsOccupied++; //EF1611-513

            return noOfColumnsOccupied;
        }

        /// <summary>
        /// Follows the ESN order of zones, then sensors, then the emergency lighting interface, but
        /// has no enclosure loops, no ballast zone sensor pass and no setup kit.
        /// </summary>
        private static int ArrangeItemsConnectedToESNZeroToTenSwitched(IGrid grid, int insertAtColumn, IOneLineESNZeroToTenSwitched esn)
        {
            int noOfColumnsOccupied = 0;
            int row = 0;
            int colOfEsn = insertAtColumn;

            // The zones are read through the concrete OneLineESNZeroToTenSwicthed class, so esn
            // must be an instance of that class for this method to work.
            OneLineESNZeroToTenSwicthed  ecoWallLoop = esn as OneLineESNZeroToTenSwicthed;
            // The device itself is passed as parent and 0 as the starting index. Its zones form
            // one list rather than one list per loop.
            ArrangeZonesInGrid(grid, insertAtColumn, ecoWallLoop.Zones, ref noOfColumnsOccupied, ref row, colOfEsn, false, MaxRowsForColumnWrapInESN, esn, 0);
           
            PlaceSensorsInGrid(grid, insertAtColumn, esn.Sensors, ref noOfColumnsOccupied, ref row, colOfEsn, esn, MaxRowsForColumnWrapInESN, false);
            if (esn.EmergencyLightingInterfaceSensor != null)
            {
                // Only the column count is passed by reference, so the row left by sensor
                // placement is not changed by this step.
                PlaceEmergencyLightingInterface(grid, insertAtColumn, ref noOfColumnsOccupied, esn.EmergencyLightingInterfaceSensor, colOfEsn);
            }

            // Guarantees the device reserves at least its own column when nothing was placed below
            // it.
            if (noOfColumnsOccupied == 0)
                noOfColumnsOccupied++; 

            return noOfColumnsOccupied;
        }

        private static int ArrangeItemsConnectedToPowPakAndStairwell(IGrid grid, int insertAtColumn, IOneLineStandalonePowerPack oneLinePowPak)
        {
            int noOfColumnsOccupied = 0;
            int row = 0;
            int colOfEsn = insertAtColumn;

            // Zones and sensors share the column count and row by reference, so sensors continue
            // after the zones.
            ArrangeZonesInGrid(grid, insertAtColumn, oneLinePowPak.Zones, ref noOfColumnsOccupied, ref row, colOfEsn, false, MaxRowsForColumnWrapInESN, oneLinePowPak, 0);
            // Inside PlaceSensorsInGrid the StandalonePowerPack type steps back one column when
            // zones exist and restarts wired sensors at row 3. That keeps them in the column
            // already used instead of opening a new one.
            PlaceSensorsInGrid(grid, insertAtColumn, oneLinePowPak.Sensors, ref noOfColumnsOccupied, ref row, colOfEsn, oneLinePowPak, MaxRowsForColumnWrapInESN, false);

            // One column minimum, for example a power pack with no zones and no sensors returns 1.
            if (noOfColumnsOccupied == 0)
                noOfColumnsOccupied++;

            return noOfColumnsOccupied;
        }

        private static void ArrangeAvailableOptionsInGrid(IGrid grid, int availableOptionRow, System.Collections.ObjectModel.ReadOnlyCollection<IOneLineAvailableOptions> availableOptions, int insertAtColumn)
        {
            // Null or empty input places nothing. Otherwise only the first option is placed, even
            // when the collection holds several.
            if (availableOptions != null && availableOptions.Count > 0)
            {
                grid.AddItemInCellContent(availableOptions[0], availableOptionRow, insertAtColumn);
                // A solid connection line is added in the same column to link the placed option,
                // built from row 7 and availableOptionRow.
                grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, insertAtColumn, availableOptionRow, insertAtColumn, grid, LineType.Solid));
            }
        }

        private static int ArrangeItemsConnectedToStairwellFixtureDevice(IGrid grid, int insertAtColumn, IOneLineStairwellFixtureDevice oneLineStairwellDevice)
        {
            int noOfColumnsOccupied = 0;
            int row = 0;
            int colOfStairwellFixtureDevice = insertAtColumn;
            // Only sensors are placed for this device. Zones are not arranged here, so the sensors
            // start from column offset 0 at row 0.
            PlaceSensorsInGrid(grid, insertAtColumn, oneLineStairwellDevice.Sensors, ref noOfColumnsOccupied, ref row, colOfStairwellFixtureDevice, oneLineStairwellDevice, MaxRowsForColumnWrapInESN, false);

            // Reserves the device's own column when it has no sensors.
            if (noOfColumnsOccupied == 0)
                noOfColumnsOccupied++; 

            return noOfColumnsOccupied;
        }

        /// <summary>
        /// This function arranges the Zones & Sensors connected to Panel(Contact Closure Interface).
        /// Also takes care of FadetoState column adjustment.
        /// </summary>
        /// <param name="digitalIODevices"></param>
      

        private static int ArrangeItemsConnectedToQSPanel(IGrid grid, int insertAtColumn, IOneLineDevice panel, System.Collections.ObjectModel.ReadOnlyCollection<OneLineContactClosureInterface> digitalIODevices)
        {
            int noOfColumnsOccupied = 0;
            int row;
            int colOfQSPanel = insertAtColumn;
            int count = 0;

            // If any interface has at least one zone, one spacer column is reserved first, so
            // zones begin one column right of the panel. With no zones anywhere, the spacer is
            // skipped.
            if (digitalIODevices.Any(io => io.Zones.Any()))
            {
                noOfColumnsOccupied++; // If any data available introduce a new column between qspanel and zones
            }

            foreach (OneLineContactClosureInterface digitalIO in digitalIODevices)
            {
                // Each interface's zones restart at row 0, but the column count is shared, so each
                // interface continues in columns after the previous one.
                row = 0;

                // The panel, not the interface, is passed as parent. count is the running total of
                // zones already placed, for example interfaces with 3 and 2 zones get starting
                // indices 0 and 3.
                ArrangeZonesInGrid(grid, colOfQSPanel, digitalIO.Zones, ref noOfColumnsOccupied, ref row, insertAtColumn, false, MaxRowsForColumnWrapInESN, panel, count);
                count += digitalIO.Zones.Count;
            }
            // A second pass places sensors only after every interface's zones, so all zone columns
            // come before any sensor columns. This pass passes the interface as parent.
            foreach (OneLineContactClosureInterface digitalIO in digitalIODevices)
            {
                row = 0;
                PlaceSensorsInGrid(grid, colOfQSPanel, digitalIO.Sensors, ref noOfColumnsOccupied, ref row, insertAtColumn, digitalIO, MaxRowsForColumnWrapInESN, false);

            }


            // Only a panel of type OneLineQSDinRailPanel can carry an emergency lighting
            // interface. Other panel types skip this step.
            OneLineQSDinRailPanel panelReference = panel as OneLineQSDinRailPanel;
            if (panelReference != null)
            {
                if (panelReference.EmergencyLightingInterfaceSensor != null)
                {
                    // One extra column is reserved before the interface is placed, so it sits one
                    // column past the last zone or sensor column, for example a count of 4 becomes
                    // 5 before the call.
                    noOfColumnsOccupied = noOfColumnsOccupied + 1;
                    PlaceEmergencyLightingInterface(grid, insertAtColumn, ref noOfColumnsOccupied, panelReference.EmergencyLightingInterfaceSensor, colOfQSPanel);
                }
            }
          

            //To increase the column count in case if ContactClosureInterface has no Zones/Sensors connected to it.
            if (noOfColumnsOccupied == 0)
                noOfColumnsOccupied++; 

            // The check just above turns a panel whose interfaces have no zones or sensors into a
            // one-column result.
            return noOfColumnsOccupied;
        }


        /// <summary>
        /// This function arranges the ControlStationDevices properly, part of the grid.
        /// Also contains the logic for Switch-Leg Dimming :
        ///     In case of Switch-leg Dimming, the SLD zone should be repeated for every ControlStationDevice (until device is inactive)
        /// </summary>
        /// <param name="controlStation"></param>
        /// <returns>returns the number of Columns occupied by the given SW Loads & related items</returns>
        private static int ArrangeItemsConnectedToControlStation(IGrid grid, int insertAtColumn, IOneLineControlStation controlStation)
        {
            // Running column offset shared with zone and companion placement. colHeight keeps the
            // largest offset reached after any device's zones, and it is added at the end to cover
            // the widest zone span.
            int noOfColumnsAdded = 0; 
            int row = 0;
            int firstColumnOccupiedByDevice = insertAtColumn;
            int colHeight = 0;
            int companionCount = 0;
            totalPartitionSensorsPlacedforDevice = 0;
            List<IOneLineZone> PreviousZones = new List<IOneLineZone>();

            // Only active devices get zones and companions placed. Inactive devices are still
            // visited by the sensor loop further down.
            foreach (IOneLineControlStationDevice sw in controlStation.ControlStationDevices.Where(device => device.IsActive))
            {
                // Snapshot of the column offset before this device's zones, used below to roll
                // back when the zones leave a column partly filled.
                int noOfColumnsOccupied = noOfColumnsAdded;
                // PreviousZones is cleared at the end of every pass, so it only ever holds the
                // current device's zones.
                PreviousZones.AddRange(sw.Zones);
                int extraColumnForSLD = 0;
                if (PreviousZones.Count > 0)
                {
                    // Slider devices get no zones placed here, but their companions are still
                    // placed below.
                    if (!(sw is IOneLineSliderControlStationDevice))
                    {
                        if (sw.IsActive || sw.IsDimmerOrSwitch())
                        {
                            ArrangeZonesInGrid(grid, insertAtColumn, PreviousZones.AsReadOnly(), ref noOfColumnsAdded, ref row, firstColumnOccupiedByDevice, false, MaxRowsForColumnWrapInESN, sw, 0);
                            if (colHeight < noOfColumnsAdded)
                                colHeight = noOfColumnsAdded;
                            // When zone placement ended at row 0 or at the row limit, the column
                            // is closed and the offset kept. Otherwise the offset is rolled back
                            // so companions continue below the zones, and extraColumnForSLD shifts
                            // them by the number of extra columns the zones spilled into.
                            if (row <= 0 || row >= MaxRowsForColumnWrapInESN)
                                row = 0;
                            else
                            {
                                if (noOfColumnsAdded > noOfColumnsOccupied)
                                    extraColumnForSLD = noOfColumnsAdded - noOfColumnsOccupied - 1;
                                
                                noOfColumnsAdded = noOfColumnsOccupied;
                            }
                        }
                    }
                }

                if (sw.Companions.Count > 0)
                {
                    // Companions continue from the row the zones left, starting at insertAtColumn
                    // shifted by extraColumnForSLD.
                    PlaceCompanionsInGrid(grid, insertAtColumn + extraColumnForSLD, sw.Companions, ref noOfColumnsAdded, ref row, firstColumnOccupiedByDevice, sw, MaxRowsForColumnWrapInESN);
                    // If companions closed a column, the offset jumps by colHeight so the next
                    // device starts past the widest zone span, and the row restarts.
                    if (row <= 0 || row >= MaxRowsForColumnWrapInESN)
                    {
                        noOfColumnsAdded = noOfColumnsAdded + colHeight;
                        row = 0;
                    }
                }
                PreviousZones.Clear();
            }

            // Adds the widest zone span once. A station with no zones placed still advances one
            // column.
            if (colHeight > 0)
                noOfColumnsAdded += colHeight;
            else
                noOfColumnsAdded++;
            // Every device is visited here, but GetFilteredSensor drops sensors whose linked
            // control station device is inactive. Wrapping uses MaxLoadsForColumnWrap instead of
            // the ESN row limit.
            foreach (IOneLineControlStationDevice sw in controlStation.ControlStationDevices)
            {
                PlaceSensorsInGrid(grid, insertAtColumn, sw.Sensors, ref noOfColumnsAdded, ref row, firstColumnOccupiedByDevice, sw, MaxLoadsForColumnWrap, false);
            }
            noOfColumnsAdded = noOfColumnsAdded != 0? noOfColumnsAdded : noOfColumnsAdded + 1;
            return noOfColumnsAdded;
        }

        /// <summary>
        /// Places only triac zones of active devices. The column offset is set back to 0 after each
        /// device, while row is kept, so every device's triac zones start again at insertAtColumn.
        /// The method therefore always returns 1.
        /// </summary>
        private static int ArrangeItemsConnectedToGrafikTSlider(IGrid grid, int insertAtColumn, IOneLineControlStation controlStation)
        {
            int noOfColumnsAdded = 0;
            int row = 0;
            int firstColumnOccupiedByDevice = insertAtColumn;
            List<IOneLineZone> PreviousZones = new List<IOneLineZone>();
            foreach (IOneLineControlStationDevice sw in controlStation.ControlStationDevices)
            {
                PreviousZones.AddRange(sw.Zones);
                if (sw.IsActive)
                {
                    // PreviousZones holds only the current device's zones, because it is cleared
                    // at the end of each pass.
                    IEnumerable<IOneLineZone> triacZones = PreviousZones.Where(zone => zone is IOneLineTriacZone);
                    if (triacZones.Count() > 0)
                        PlaceZonesInGrid(grid, insertAtColumn, ref noOfColumnsAdded, ref row, firstColumnOccupiedByDevice, triacZones, false, MaxRowsForColumnWrapInESN, sw, 0);
                }
                noOfColumnsAdded = 0;
                PreviousZones.Clear();
            }
            return noOfColumnsAdded + 1;
        }

        private static int GetAddedColumnsCount(IGrid grid , int noOfColumnsAdded, int insertAtColumn,IOneLineControlStation controlStation )
        {
            // At least one column, so a station with nothing placed still occupies its own column.
            if (noOfColumnsAdded == 0)
                noOfColumnsAdded++;

            int grpColums = 0;
            // Only stations with 3 to 6 devices get a column group: 3 or 4 devices give a group
            // width of 2, and 5 or 6 give 3. Any other count gets no group.
            if (controlStation.ControlStationDevices.Count > 2 && controlStation.ControlStationDevices.Count <= 6)
            {
                grpColums = 2;
                if (controlStation.ControlStationDevices.Count > 4)
                {
                    grpColums = 3;
                }
            }
            // Widens a narrow result to the group width, for example 5 devices using 1 column
            // return 3. Results of 3 or more columns are kept as they are.
            if (noOfColumnsAdded < 3 && grpColums > 1)
                noOfColumnsAdded = grpColums;
            if (grpColums > 0)
            {
                // Unlike CreateColumnGroup, this group is added to grid.ColumnGroups directly. It
                // covers insertAtColumn up to insertAtColumn + grpColums - 1.
                Group columnGroup = new Group(GroupType.ColumnGroup);
                for (int noOfGroup = insertAtColumn; noOfGroup < insertAtColumn + grpColums; noOfGroup++)
                    columnGroup.AddAssociatedGroupItem(noOfGroup);
                grid.ColumnGroups.Add(columnGroup);
            }
            return noOfColumnsAdded;
        }

        private static int ArrangeItemsConnectedToQSM(IGrid grid, int insertAtColumn, IOneLineQSM oneLineQSM)
        {
            int noOfColumnsAdded = 0;
            int row = 0;
            int firstColumnOccupiedByDevice = insertAtColumn;
            // Wired sensors are placed before wireless ones here, which is the reverse of
            // PlaceSensorsInGrid. There is no spacer column and no momentary-switch pass.
            IEnumerable<List<IOneLineSensor>> wiredSensors = GetFilteredSensor(oneLineQSM.Sensors, false, false);            

            // Wired Sensors are placed to left of first column if only occupancy sensors are wired, otherwise they are placed to the right of the last column or wireless sensors
            PlaceWiredSensorsInGrid(grid, ref insertAtColumn, wiredSensors, ref noOfColumnsAdded, ref row, firstColumnOccupiedByDevice, oneLineQSM, MaxLoadsForColumnWrap);

            IEnumerable<List<IOneLineSensor>> wireLessSensors = GetFilteredSensor(oneLineQSM.Sensors, true, false);

            // Continues from the column offset and row left by the wired pass. isBallastSensor is
            // false, so the hidden RF sensor line can still be drawn.
            PlaceWirelessSensorsInGrid(grid, ref insertAtColumn, wireLessSensors, ref noOfColumnsAdded, ref row, firstColumnOccupiedByDevice, oneLineQSM, MaxLoadsForColumnWrap, false);

            // Uses the full sensor collection, unfiltered. This step only queues control stations
            // for later placement and fills no cells.
            PlaceGangedSensorsInGrid(grid, insertAtColumn, oneLineQSM.Sensors, ref noOfColumnsAdded, ref row, firstColumnOccupiedByDevice, oneLineQSM, MaxLoadsForColumnWrap);

            // A QSM with no sensors still reports one column.
            if (noOfColumnsAdded == 0) noOfColumnsAdded++;
            return noOfColumnsAdded;
        }

        /// <summary>
        /// Place the sensors connected at the place where this function is called.
        /// grid, noOfColumnsAdded, row and deviceInsertedAtColumn passed by ref for modifications
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="insertAtColumn">previous column index + previous column occupied</param>
        /// <param name="sensors"></param>
        /// <param name="noOfColumnsAdded"></param>
        /// <param name="row">active row</param>
        /// <param name="deviceInsertedAtColumn">column index where device is placed</param>
        /// <param name="parentDevice"></param>
        /// <param name="maxSensorsInColumn"></param>
        private static void PlaceSensorsInGrid(IGrid grid, int insertAtColumn, System.Collections.ObjectModel.ReadOnlyCollection<List<IOneLineSensor>> sensors, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn, bool isBallastSensor)
        {
            // to provide proper column numbers to the sensors 
            if (noOfColumnsAdded == 0)
            {
                // These parent types get a column reserved when nothing has been placed yet, so
                // sensors start at insertAtColumn + 1 instead of in the device's own column. Other
                // types start at offset 0.
                if (parentDevice.OneLineItemType == OneLineItemType.ControlStation
                    || parentDevice.OneLineItemType == OneLineItemType.QSM3
                    || parentDevice.OneLineItemType == OneLineItemType.Qsm3SC
                    || parentDevice.OneLineItemType == OneLineItemType.RrqqttZeroToTen
                    || parentDevice.OneLineItemType == OneLineItemType.RrqqttZeroToTenSC
                    || parentDevice.OneLineItemType == OneLineItemType.EcoSystemGearMax
                    || parentDevice.OneLineItemType == OneLineItemType.QuantumGearMax
                    || parentDevice.OneLineItemType == OneLineItemType.RemoteDimmerRacewayModule
                    || parentDevice.OneLineItemType == OneLineItemType.RemoteS2Module
                    || parentDevice.OneLineItemType == OneLineItemType.Qspanel
                    || parentDevice.OneLineItemType == OneLineItemType.QsConnectorBoxQsPanelDevice
                    || parentDevice.OneLineItemType == OneLineItemType.QsConnectorBoxYourDevice
                    || parentDevice.OneLineItemType == OneLineItemType.QsConnectorBoxYourDaliDevice
                    || parentDevice.OneLineItemType == OneLineItemType.QSConnectorBox
                    )
                    // place the wireless sensors to the right of control stations.
                    noOfColumnsAdded = noOfColumnsAdded + 1;
            }
            // The row always restarts at 0, whatever row the caller's zone placement left.
            row = 0;
            // Wireless sensors are placed first. Each later pass starts at the column the previous
            // pass closed.
            IEnumerable<List<IOneLineSensor>> wireLessSensors = GetFilteredSensor(sensors, true, isBallastSensor);
            PlaceWirelessSensorsInGrid(grid, ref insertAtColumn, wireLessSensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, parentDevice, maxSensorsInColumn, isBallastSensor);
            // For a standalone power pack with zones, the offset steps back one column and the row
            // becomes 3, so wired sensors fill that column from row 3 down instead of opening a
            // new column. Without zones only the row changes.
            if (parentDevice.OneLineItemType == OneLineItemType.StandalonePowerPack)
            { 
                IOneLineStandalonePowerPack standalonePowerpack = parentDevice as IOneLineStandalonePowerPack;
                if (standalonePowerpack.Zones.Count != 0)
                {
                    noOfColumnsAdded -= 1;
                }
                row = 3;
            }
            // Wired non-momentary sensors come next. Their pass closes a partly filled column, so
            // momentary switches below always start a fresh column.
            IEnumerable<List<IOneLineSensor>> wiredSensors = GetFilteredSensor(sensors, false, isBallastSensor);
            PlaceWiredSensorsInGrid(grid, ref insertAtColumn, wiredSensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, parentDevice, maxSensorsInColumn);
            IEnumerable<List<IOneLineSensor>> momentarySwitches = GetFilteredSensor(sensors, false, isBallastSensor, true);
            PlaceWiredSensorsInGrid(grid, ref insertAtColumn, momentarySwitches, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, parentDevice, maxSensorsInColumn);
            // Works on the unfiltered collection and only updates the shared control station
            // queue.
            PlaceGangedSensorsInGrid(grid, insertAtColumn, sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, parentDevice, maxSensorsInColumn);
        }

        /// <summary>
        /// Place wired sensors
        /// On page the wired sensors are placed to the right of the device and wiresless sensors to the left of the device
        /// </summary>
        /// <param name="insertAtColumn"></param>
        /// <param name="wiredSensors"></param>
        private static void PlaceWiredSensorsInGrid(IGrid grid, ref int insertAtColumn, IEnumerable<List<IOneLineSensor>> wiredSensors, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn)
        {
            // Each list is a sensor group that PlaceOneLineSensorsInGrid places as one block. The
            // inner loop only moves the row and column before that block is placed.
            foreach (List<IOneLineSensor> oneLineSensorsToPlace in wiredSensors)
            {
                foreach (IOneLineSensor oneLineSensorToPlace in oneLineSensorsToPlace)
                {
                    // wrap to the next column when it exceeds the total rows/row limit(maxSensorsInColumn) 
                    if ((parentDevice.OneLineItemType == OneLineItemType.UvIrNoRelay && row > maxSensorsInColumn - 2)
                        || ShouldWrapLoadToNextColumn(row, maxSensorsInColumn))
                    {
                        row = 0;
                        noOfColumnsAdded = noOfColumnsAdded + 1;
                    }
                    if (oneLineSensorToPlace.SensorType == SensorTypes.Partition)
                    {

                        // Partition sensors have their own, separate row limit and move to a fresh
                        // column once it is reached.
                        if (row >= MaxRowsForColumnWrapForPartitionSensor)
                        {
                            row = 0;
                            noOfColumnsAdded = noOfColumnsAdded + 1;
                        }
                        IOneLineControlStationDevice oneLineControlStationDeviceToPlace = parentDevice as IOneLineControlStationDevice;
                        if (oneLineControlStationDeviceToPlace != null)
                        {
                            // For a control station device at gang position 3 or higher, a
                            // partition sensor must not share the device's column. For example,
                            // with the device at column 5, insertAtColumn 5 and offset 0, the
                            // offset becomes 1 and placement uses column 6.
                            if (oneLineControlStationDeviceToPlace.GangPosition >= 3)
                            {
                                if (deviceInsertedAtColumn == insertAtColumn + noOfColumnsAdded)
                                {
                                    row = 0;
                                    noOfColumnsAdded = noOfColumnsAdded + 1;
                                }
                            }
                        }
                    }

                }


                // The returned row becomes the start for the next group. The column offset may
                // also be advanced inside the call.
                row = PlaceOneLineSensorsInGrid(oneLineSensorsToPlace, parentDevice, grid, row, insertAtColumn, ref noOfColumnsAdded, deviceInsertedAtColumn);
            }
            // Closes a partly filled column so the next placement pass starts at row 0 of a new
            // column, for example row 2 and offset 3 become row 0 and offset 4.
            if (row > 0)
            {
                row = 0;
                noOfColumnsAdded = noOfColumnsAdded + 1;
            }
        }

        private static void PlaceWirelessSensorsInGrid(IGrid grid, ref int insertAtColumn, IEnumerable<List<IOneLineSensor>> wireLessSensors, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn, bool isBallastSensor)
        {
            foreach (List<IOneLineSensor> oneLineSensorsToPlace in wireLessSensors)
            {
                // The wrap check runs once per group, not once per sensor, so a group is never
                // split across the wrap.
                if ((parentDevice.OneLineItemType == OneLineItemType.UvIrNoRelay && row > maxSensorsInColumn - 2)
                    || ShouldWrapLoadToNextColumn(row, maxSensorsInColumn))
                {
                    row = 0;
                    noOfColumnsAdded = noOfColumnsAdded + 1; 
                }
                // A group with more than one sensor that would start on the last row allowed by
                // MaxLoadsForColumnWrap moves to a new column. Single sensors may still use that
                // row.
                if (row >= (MaxLoadsForColumnWrap - 1) && oneLineSensorsToPlace.Count > 1)
                {
                    row = 0;
                    noOfColumnsAdded = noOfColumnsAdded + 1;
                }
                row = PlaceOneLineSensorsInGrid(oneLineSensorsToPlace, parentDevice, grid, row, insertAtColumn, ref noOfColumnsAdded, deviceInsertedAtColumn);
            }
            // Hidden RF sensors are shown as one dashed line per control station. The first device
            // with hidden sensors draws it and seeds the station's count, and later devices only
            // add to that count. For example, devices with 2 and 3 hidden sensors leave the
            // station at 5 with one line.
            if (parentDevice.HiddenRFSensorCount > 0 && !isBallastSensor)
            {
                IOneLineControlStationDevice oneLineControlStationDeviceToPlace = parentDevice as IOneLineControlStationDevice;
                if (oneLineControlStationDeviceToPlace != null && oneLineControlStationDeviceToPlace.Parent.HiddenRFSensorCount > 0)
                {
                    // Already control station sensor is placed, so before alone sensor just show a hidden sensor line.
                    // occupy column before alone sensor.
                    IOneLineControlStation oneLineControlStation = oneLineControlStationDeviceToPlace.Parent;
                    oneLineControlStation.HiddenRFSensorCount += oneLineControlStationDeviceToPlace.HiddenRFSensorCount;
                }
                else
                {
                    // The dashed line starts and ends at row 7 of the device's own column.
                    ConnectionLine connectionLine = new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, DeviceInsertionRow, deviceInsertedAtColumn, grid, LineType.Dashed);
                    grid.Connections.Add(connectionLine);
                    if (oneLineControlStationDeviceToPlace != null)
                    {
                        oneLineControlStationDeviceToPlace.Parent.HiddenRFSensorCount = oneLineControlStationDeviceToPlace.HiddenRFSensorCount;
                    }
                }
            }
            // Closes the last partly filled column, as in the wired pass.
            if (row > 0)
            {
                row = 0;
                noOfColumnsAdded = noOfColumnsAdded + 1;
            }
        }

        private static void PlaceGangedSensorsInGrid(IGrid grid,int insertAtColumn, System.Collections.ObjectModel.ReadOnlyCollection<List<IOneLineSensor>> sensorCollections, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn)
        {
            foreach (var oneLineSensorsToPlace in sensorCollections)
            {
                // Only groups holding a ballast zone sensor linked to an active control station
                // device are considered.
                if (oneLineSensorsToPlace.Any(oneLineSensorToPlace => oneLineSensorToPlace.OneLineControlStationDevice != null && oneLineSensorToPlace.OneLineControlStationDevice.IsActive && oneLineSensorToPlace.IsBallastZoneSensor))
                {
                    foreach (var sensor in oneLineSensorsToPlace)
                    {
                        // Within such a group, only sensors with one of these three flags cause
                        // their control station to be queued.
                        if (sensor.IsEcoWallControlIRSensor || (sensor.SensorType == SensorTypes.InCeilingIrSensor) || sensor.IsPicoWallMount)
                        {
                            var controlStation = sensor.OneLineControlStationDevice.Parent;
                            // Stations with a single device, or already listed in
                            // ControlStationsPlacedInGrid, are not queued.
                            if (controlStation.ControlStationDevices.Count > 1 && !ControlStationsPlacedInGrid.ContainsKey(controlStation.ID))
                            {
                                // Stations are matched by ID, not by reference, so a different
                                // instance with the same ID reuses the existing entry.
                                var existingCSToPlaceEcoSensor = ControlStationsToBeAddedAtLinkEnd.Keys.Where(cs => cs.ID == controlStation.ID).FirstOrDefault();
                                if (existingCSToPlaceEcoSensor == null)
                                {
                                    ControlStationsToBeAddedAtLinkEnd.Add(controlStation, new List<KeyValuePair<IOneLineItem, int>>());
                                    existingCSToPlaceEcoSensor = controlStation;
                                }
                                if (sensor.DevicesConnectedTo.Count > 0)
                                {
                                    // Each sensor is recorded at most once per station, matched by
                                    // ID. It is recorded with the index of its device within the
                                    // station.
                                    if (ControlStationsToBeAddedAtLinkEnd[existingCSToPlaceEcoSensor].Where(item => item.Key.ID == sensor.ID).Count() == 0)
                                    {
                                        // The index is looked up in controlStation, and the device
                                        // at that same index in the queued key is then marked
                                        // active.
                                        int controlStationDeviceIndex = controlStation.ControlStationDevices.IndexOf(sensor.OneLineControlStationDevice);
                                        ControlStationsToBeAddedAtLinkEnd[existingCSToPlaceEcoSensor].Add(new KeyValuePair<IOneLineItem, int>(sensor, controlStationDeviceIndex));
                                        // Marking the device active changes later filtering:
                                        // GetFilteredSensor and the active-device loop in
                                        // ArrangeItemsConnectedToControlStation will then include
                                        // it.
                                        existingCSToPlaceEcoSensor.ControlStationDevices[controlStationDeviceIndex].IsActive = true;
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        private static IEnumerable<List<IOneLineSensor>> GetFilteredSensor(System.Collections.ObjectModel.ReadOnlyCollection<List<IOneLineSensor>> sensorCollections, bool isWireless, bool isBallastSensor, bool isMomentarySwitch = false)
        {
            // Builds a new, materialized list, so later changes such as the IsActive update in
            // PlaceGangedSensorsInGrid do not alter a result already returned.
            List<List<IOneLineSensor>> filteredSensorCollections = new List<List<IOneLineSensor>>();

            foreach (var sensorCollection in sensorCollections)
            {
                // A sensor passes only if all four flags match. A sensor with no control station
                // device passes the active check. For example, a group holding wired A and
                // wireless B, filtered for wireless, gives a group holding only B.
                var filteredSensors = sensorCollection.Where(
                sensor => sensor.IsWireLess == isWireless
                    && sensor.IsBallastZoneSensor == isBallastSensor
                    && (sensor.OneLineControlStationDevice == null ? true : sensor.OneLineControlStationDevice.IsActive) 
                    && sensor.IsMomentarySwitch == isMomentarySwitch
                    );

                // Groups that become empty are dropped, while the remaining groups keep their
                // original boundaries and order.
                if (filteredSensors.Count() > 0)
                {
                    filteredSensorCollections.Add(filteredSensors.ToList<IOneLineSensor>());
                }
            }
            return filteredSensorCollections;
        }
    }
}
