/*
 * Helpers for placing one-line report items into a grid of eight-row columns, where each load's
 * wire is drawn up from row 7 of its controlling device's column. NumberOfExtraColumnsRequired and
 * GetZonesToBePlacedInColumn size a column and choose the zones that go in it. PlaceZoneInGrid and
 * PlaceSwitchLegInGrid then fill rows from right to left: the load, then its ELCD, booster or
 * interface. The sensor helpers return the next free row and report any column wrap only through
 * the ref noOfColumnsAdded. They share powerSuppliesGridAwareDictionary, MaxLoadsForColumnWrap,
 * reportReference and totalPartitionSensorsPlacedforDevice with the rest of the class.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    internal static partial class Dynamic8RowGridMaker
    {
        #region private static members

        /// <summary>
        /// Returns how many columns to reserve left of the load column, taken as the largest
        /// per-zone count. A zone scores one for an ELCD on any switch leg, plus one for either
        /// triac power boosters or a placeable ballast interface. Remote zones score zero. For
        /// example, a triac zone with an ELCD and one booster scores 2 and ends the scan, so the
        /// result is 2.
        /// </summary>
        private static int NumberOfExtraColumnsRequired(ReadOnlyCollection<IOneLineZone> zonesToBePlaced, int maxZonesInColumn)
        {
            int numberOfExtraColumnsRequired = 0;
            int numberOfELCDsInColumn = 0;
            int numberOfZonesInColumn = 0;

            foreach(var zone in zonesToBePlaced)
            {
                // The count is per zone, so it resets on every zone, remote ones included; after
                // the loop it therefore holds the last zone's count.
                numberOfELCDsInColumn = 0;
                if (!zone.PlaceAsRemoteZone)
                {
                    if (zone.ChildSwitchLegs.Any(swl => swl.OneLineELCD != null))
                    {
                        numberOfELCDsInColumn++;
                    }

                    if (zone is IOneLineTriacZone)
                    {
                        if ((zone as IOneLineTriacZone).PowerBoosters.Count > 0)
                            numberOfELCDsInColumn++;

                        numberOfZonesInColumn++;
                    }
                    else if (zone is IOneLineBallastZone)
                    {
                        var ballastZone = zone as IOneLineBallastZone;

                        IList<IOneLineSwitchLeg> placedswitchLegs = new List<IOneLineSwitchLeg>();
                        bool bmjxInterfacePlaced = false;

                        // Ballast zones use one row per placeable interface and one per group of
                        // switch legs that CanGroupSwitchlegsInReport would merge. The inner loop
                        // stops once the column is full.
                        foreach (var switchLeg in ballastZone.ChildSwitchLegs)
                        {
                            if (OneLineUtils.CanPlaceBallastInterfaceInOneLineReport(switchLeg.OneLineBallastInterface))
                            {
                                // The ballast interface takes one extra column however many switch
                                // legs carry one.
                                if (!bmjxInterfacePlaced)
                                {
                                    numberOfELCDsInColumn++;
                                }
                                bmjxInterfacePlaced = true;
                                numberOfZonesInColumn++; // since zonesToBePlaced doesn't have placed switch legs, we are manually incrementing it for ballastzone
                                
                            }
                            else if(!placedswitchLegs.Any(swlg => OneLineUtils.CanGroupSwitchlegsInReport(swlg, switchLeg)))
                            {
                                placedswitchLegs.Add(switchLeg);
                                numberOfZonesInColumn++; // since zonesToBePlaced doesn't have placed switch legs, we are manually incrementing it for ballastzone
                            }

                            if (numberOfZonesInColumn >= maxZonesInColumn)
                                break;
                        }
                    }
                    else
                    {
                        numberOfZonesInColumn++;
                    }

                    // Two is the most a single zone can score, so scanning further cannot raise
                    // the result; the loop leaves before the maximum is updated, which is why it
                    // is repeated after the loop.
                    if (numberOfELCDsInColumn == 2)
                        break;

                    if (numberOfELCDsInColumn > numberOfExtraColumnsRequired)
                    {
                        numberOfExtraColumnsRequired = numberOfELCDsInColumn;
                    }
                }
            }
            // Picks up a count of 2 that ended the loop early.
            if (numberOfELCDsInColumn > numberOfExtraColumnsRequired)
            {
                numberOfExtraColumnsRequired = numberOfELCDsInColumn;
            }

            return numberOfExtraColumnsRequired;
        }

        /// <summary>
        /// Takes zones in input order until the next one would overflow maxZonesInColumn rows, and
        /// returns them as that column's contents. A zone uses one row, and a triac zone with more
        /// than one booster uses one row per booster.
        /// </summary>
        private static IEnumerable<IOneLineZone> GetZonesToBePlacedInColumn(IList<IOneLineZone> zonesNeedsToBePlaced, int maxZonesInColumn)
        {
            IList<IOneLineZone> zonesToBePlaced = new List<IOneLineZone>();
            int numberOfZonesPlaced = 0;
            int remainingNumberOfZones = zonesNeedsToBePlaced.Count();
            foreach (var zone in zonesNeedsToBePlaced)
            {
                int noOfZonesAdded = 1;
                var ballastZone = zone as IOneLineBallastZone;
                var triacZone = zone as IOneLineTriacZone;
                if (triacZone != null)
                {
                    if (triacZone.PowerBoosters.Count > 1)
                    {
                        noOfZonesAdded = triacZone.PowerBoosters.Count;
                    }

                    // When a triac zone would exactly fill the column, it is held back if more
                    // than two zones remain and any zone not yet taken (this one included) is a
                    // triac zone with boosters. Otherwise it is added here, and the check at the
                    // overflow branch then ends the loop, because the column is already full.
                    if(numberOfZonesPlaced + noOfZonesAdded == maxZonesInColumn)
                    {
                        var anyTriacZoneRemainingWithPowerBooster = zonesNeedsToBePlaced.Except(zonesToBePlaced)
                                                  .Where(oneLineZone => oneLineZone is IOneLineTriacZone)
                                                  .Cast<IOneLineTriacZone>()
                                                  .Any(zoneToCheck => zoneToCheck.PowerBoosters.Count > 0);
                        // Two Triac Zones cannot be accomodated in single column if the Power Booster output is either 0 or 1.
                        if (remainingNumberOfZones > 2 && anyTriacZoneRemainingWithPowerBooster)
                            break;

                        zonesToBePlaced.Add(zone);
                        numberOfZonesPlaced = numberOfZonesPlaced + noOfZonesAdded;
                        remainingNumberOfZones--;
                    }
                }

                // Ballast zones with HasBMJXPJMixed use one row per switch leg and are always
                // added, even past the limit. Filling stops once the column is full or over.
                if (ballastZone != null && ballastZone.HasBMJXPJMixed)
                {
                    noOfZonesAdded = ballastZone.ChildSwitchLegs.Count;
                    zonesToBePlaced.Add(zone);
                    numberOfZonesPlaced = numberOfZonesPlaced + noOfZonesAdded;
                    remainingNumberOfZones--;

                    if (numberOfZonesPlaced < maxZonesInColumn)
                        continue;
                    else
                        break;
                }
                else if (numberOfZonesPlaced + noOfZonesAdded > maxZonesInColumn)
                    break;
                else
                {
                    zonesToBePlaced.Add(zone);
                    numberOfZonesPlaced = numberOfZonesPlaced + noOfZonesAdded;
                    remainingNumberOfZones--;
                    // An exact fit closes the column. For example, with a maximum of 8, six placed
                    // zones plus one with two boosters gives 8 and stops.
                    if (numberOfZonesPlaced == maxZonesInColumn)
                        break;
                }
            }

            return zonesToBePlaced.AsEnumerable<IOneLineZone>();
        }

        /// <summary>
        /// Wraps once row reaches maxRowsForLoad; with 8, rows 0 to 7 stay and row 8 wraps.
        /// </summary>
        private static bool ShouldWrapLoadToNextColumn(int row, int maxRowsForLoad)
        {
            return row > (maxRowsForLoad - 1);
        }

        /// <summary>
        /// Places the load with a solid connection line back to the device column.
        /// </summary>
        private static int PlaceOneLineItemInGrid(IOneLineItem load, IGrid grid, int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn)
        {
            return PlaceOneLineItemInGrid(load, grid, insertAtRow, insertAtColumn, deviceInsertedAtColumn, true);
        }
        //Place sensors in column
        private static int PlaceOneLineSensorsInGrid(List<IOneLineSensor> sensors, IOneLineItem connectedDevice, IGrid grid,
            int insertAtRow, int insertAtColumn, ref int noOfColumnsAdded, int deviceInsertedAtColumn)
        {
            // Earlier calls for the same device may already have wrapped; adding the columns
            // counted so far keeps placement in the current column. sensors must be null or
            // non-empty, because the first element is read directly.
            insertAtColumn = insertAtColumn + noOfColumnsAdded;   //in case Ganged sensor has more than one connection to device
            if (sensors != null)
            {
                // A first sensor that belongs to a control station (and is not a ballast zone
                // sensor) sends the whole list down the ganged path, which draws the station once.
                if (sensors[0].OneLineControlStationDevice != null && !sensors[0].IsBallastZoneSensor)
                {
                    insertAtRow = PlaceGangedSensorInGrid(sensors, connectedDevice, grid, insertAtRow,
                        insertAtColumn, ref noOfColumnsAdded, deviceInsertedAtColumn);
                }
                else
                {
                    insertAtRow = PlaceOneLineSensorInGrid(sensors, connectedDevice, grid, insertAtRow,
                        insertAtColumn, ref noOfColumnsAdded, deviceInsertedAtColumn);
                }
            }
            return insertAtRow;
        }

        /// <summary>
        /// Places the first sensor's whole control station in one cell and marks every one of its
        /// devices as IsIndirectlyPlacedOnLink. Each active, non-ballast-zone sensor then gets its
        /// own line from the device column, carrying the index of its device within the station.
        /// Every station device must be a concrete OneLineControlStationDevice, or the cast throws.
        /// </summary>
        private static int PlaceGangedSensorInGrid(List<IOneLineSensor> sensors, IOneLineItem connectedDevice, IGrid grid,
            int insertAtRow, int insertAtColumn, ref int noOfColumnsAdded, int deviceInsertedAtColumn)
        {
            IOneLineControlStationDevice controlStationDevice = connectedDevice as IOneLineControlStationDevice;
            // Nothing is placed when the connected device is an inactive, non-standalone control
            // station device, and the row comes back unchanged.
            if (controlStationDevice == null || controlStationDevice.IsActive || controlStationDevice.ControlStationDeviceType.IsStandAloneDevice())
            {
                IOneLineControlStation controlStation = sensors[0].OneLineControlStationDevice.Parent;

                grid.AddItemInCellContent(controlStation, insertAtRow, insertAtColumn);
                foreach (var device in controlStation.ControlStationDevices)
                {
                    ((OneLineControlStationDevice)device).IsIndirectlyPlacedOnLink = true;
                }

                for (int i = 0; i < sensors.Count; i++)
                {
                    if (sensors[i].OneLineControlStationDevice.IsActive && !sensors[i].IsBallastZoneSensor)
                    {
                        LineType connectionType = sensors[i].IsWireLess ? LineType.Dashed : LineType.Solid;
                        ConnectionLine sensorconnection = new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid, connectionType,
                            controlStation.ControlStationDevices.IndexOf(sensors[i].OneLineControlStationDevice));
                        grid.Connections.Add(sensorconnection);
                    }
                }
                // The station uses one row. Wrapping changes only the local column, so the caller
                // learns of it through noOfColumnsAdded.
                insertAtRow++;
                if (insertAtRow > (MaxLoadsForColumnWrap - 1))
                {
                    insertAtRow = 0;
                    insertAtColumn++;
                    noOfColumnsAdded++;
                }
            }
            return insertAtRow;
        }

        /// <summary>
        /// Places only sensors wired to connectedDevice, each with its power supply, partition
        /// power pack, connection lines and sibling links. Returns the next free row; column moves
        /// are reported through noOfColumnsAdded.
        /// </summary>
        private static int PlaceOneLineSensorInGrid(List<IOneLineSensor> sensors, IOneLineItem connectedDevice, IGrid grid,
            int insertAtRow, int insertAtColumn, ref int noOfColumnsAdded, int deviceInsertedAtColumn)
        {
            IOneLineControlStationDevice controlStationDevice = connectedDevice as IOneLineControlStationDevice;
            if (controlStationDevice == null || controlStationDevice.IsActive || controlStationDevice.ControlStationDeviceType.IsStandAloneDevice())
            {
                //Should place only the single sensor allowed in the current column

                foreach (var sensor in sensors)
                {
                    //Prevents sensor belonging to more than one load to be drawn in single column
                    if (sensor.DevicesConnectedTo.Contains(connectedDevice))
                    {
                        // A sensor's power supply is placed once, with the first sensor in the
                        // sequence. For partition sensors it is also skipped when already
                        // recorded. A non-partition supply must not get here twice, because
                        // Dictionary.Add throws on a duplicate key.
                        if (sensor.PowerSupplyingDevice != null)
                        {
                            if (sensor.SequenceOnSensorConnection == 0 && (sensor.SensorType != SensorTypes.Partition || !powerSuppliesGridAwareDictionary.ContainsKey(sensor.PowerSupplyingDevice)))
                            {
                                // The supply needs two rows: its own row, plus a partition power
                                // pack when there is one.
                                int noOfRowsToBePlaced = 2;

                                // The group must fit within six rows. For example, at row 3 with 2
                                // siblings, 2+3+2 is 7, which is over 6, so it moves to row 0 of
                                // the next column. A partition supply also starts a fresh column
                                // unless it is at row 0 and this column has no internal power
                                // adapter.
                                if ((sensor.SiblingSensorsCount + insertAtRow + noOfRowsToBePlaced) > 6 || 
                                    (sensor.SensorType == SensorTypes.Partition 
                                    && (insertAtRow != 0
                                    || powerSuppliesGridAwareDictionary.Where(powerSupply => powerSupply.Value.Y == insertAtColumn 
                                              && powerSupply.Key.OneLineItemType == OneLineItemType.InternalPowerAdapter).Count() > 0)))
                                {
                                    insertAtRow = 0;
                                    insertAtColumn++;
                                    noOfColumnsAdded++;
                                }

                                grid.AddItemInCellContent(sensor.PowerSupplyingDevice, insertAtRow, insertAtColumn);
                                // The cell is stored as Point(row, column), so X is the row and Y
                                // is the column. The last sensor's power line later starts from
                                // here.
                                powerSuppliesGridAwareDictionary.Add(sensor.PowerSupplyingDevice, new System.Drawing.Point(insertAtRow, insertAtColumn));

                                if (sensor.SensorType == SensorTypes.Partition)
                                {
                                    IOneLineItem powerPack = new OneLineReference(OneLineItemType.SpecialSensorPowerConnection, ReferenceType.Partition_PowerPack,sensor.PowerSupplyingDevice);
                                    grid.AddItemInCellContent(powerPack, (insertAtRow + 1), insertAtColumn);
                                }

                                insertAtRow = insertAtRow + noOfRowsToBePlaced;
                            }
                        }
                        else if (sensor.SensorType == SensorTypes.Photocell || (sensor.SiblingSensorsCount > 1) && connectedDevice.OneLineItemType != OneLineItemType.ShadePartition)
                        {
                            if (sensor.SequenceOnSensorConnection == 0)//some of the devices can have phocell only, so need to make sure enough rows are available for that device
                            {
                                // Makes the first sensor wrap when the whole sibling group would
                                // pass six rows, so the siblings stay in one column. For example,
                                // 4 siblings starting at row 3 gives 7, so the group starts at row
                                // 0 of the next column.
                                if ((sensor.SiblingSensorsCount + insertAtRow) > 6)
                                {
                                    insertAtRow = 0;
                                    insertAtColumn++;
                                    noOfColumnsAdded++;
                                }
                            }
                        }

                        // A partition sensor must not share a column with a non-partition sensor.
                        // Each row from the current one up to 0 is checked, and each hit moves to
                        // row 0 of the next column.
                        if (sensor.SensorType == SensorTypes.Partition)
                        {
                            IOneLineSensor firstSensorOnColumn = null;
                            //Because partition has additional connection entity of 2 unit (it does not connects directly to packs)
                            //Hence schema won't be created correctly.
                            for (int r = insertAtRow; r >= 0; r--)
                            {
                                // Only columns the grid already has are read.
                                if (insertAtColumn < grid.NumberOfColums)
                                {
                                    firstSensorOnColumn = grid.GetFirstOrDefaultOneLineItem(r, insertAtColumn) as IOneLineSensor;
                                    if (firstSensorOnColumn != null && firstSensorOnColumn.SensorType != SensorTypes.Partition)
                                    {
                                        insertAtRow = 0;
                                        insertAtColumn++;
                                        noOfColumnsAdded++;
                                    }

                                }
                            }
                        }
                        grid.AddItemInCellContent(sensor, insertAtRow, insertAtColumn);

                        //for shade column , shade procesor power line gets missed when there are multiple sensors on column place one more power connection
                        bool isLastsensor = sensor.PowerSupplyingDevice != null && sensor.IsLastSensorOnThisInput;

                        if (!sensor.IsBallastZoneSensor)
                        {
                            // Wireless sensors get a dashed line. Among wired sensors, only the
                            // last on its input, or any sensor on a shade partition, is wired to
                            // the device.
                            if (sensor.IsWireLess || sensor.IsLastSensorOnThisInput || connectedDevice.OneLineItemType == OneLineItemType.ShadePartition)
                            {
                                LineType connectionType = sensor.IsWireLess ? LineType.Dashed : LineType.Solid;
                                ConnectionLine sensorconnection;
                                // First sensorgroup draw connection to device
                                if (sensor.SensorType == SensorTypes.SensorGroup)
                                {
                                    OneLineSensorGroup sensorGroup = sensor as OneLineSensorGroup;
                                    // An unassigned group (index -1) gets two lines, with indices
                                    // 0 and 1; the second of these is added after the branch.
                                    if (sensorGroup.IndexOfAssignedSensor == -1)
                                    {
                                        sensorconnection = new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid, connectionType, 0);
                                        grid.Connections.Add(sensorconnection);
                                        sensorconnection = new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid, connectionType, 1); //1 means that the spanned sensor (upper one) should go to on board conected sensor
                                    }
                                    else
                                    {
                                        sensorconnection = new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn,
                                             grid, connectionType, sensorGroup.IndexOfAssignedSensor);
                                    }
                                    
                                }
                                else
                                {
                                    sensorconnection = new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow,
                                        insertAtColumn, grid, connectionType, 0);
                                }
                                grid.Connections.Add(sensorconnection);

                                //Link to connect the sensors. If only one sensor, first sensor gets connected to processor, so do not connect
                                if (((sensor.SensorType == SensorTypes.Photocell) && (sensor.SiblingSensorsCount > 1)) || sensor.IsLastSiblingWithoutPowerSupply)
                                {
                                    ConnectionLine verticalLink = new ConnectionLine(insertAtRow - (sensor.SiblingSensorsCount - 1), insertAtColumn, insertAtRow, insertAtColumn, grid, connectionType, 0);
                                    grid.Connections.Add(verticalLink);
                                }
                            }
                        }
                        //Create connection
                        if (isLastsensor && powerSuppliesGridAwareDictionary.ContainsKey(sensor.PowerSupplyingDevice))
                        {
                            System.Drawing.Point powerSupplyDrawnAt = powerSuppliesGridAwareDictionary[sensor.PowerSupplyingDevice];
                            int x = powerSupplyDrawnAt.X;
                            int y = powerSupplyDrawnAt.Y;
                            LineType connectionType = LineType.Solid;

                            ConnectionLine powerSupplyconnection = new ConnectionLine(x, y, insertAtRow, insertAtColumn, grid, connectionType, 0);

                            grid.Connections.Add(powerSupplyconnection);
                        }

                        insertAtRow++;
                        if (sensor.SensorType == SensorTypes.Partition)
                        {
                            // A partition sensor takes two rows and is counted in the shared
                            // partition counter.
                            insertAtRow++;//addtional row for hiwrie brown, which always will run contiaious, slightly deviating from normal intention of creation of rows based upon siblings
                            totalPartitionSensorsPlacedforDevice++;
                        }

                        // Wrapping uses MaxLoadsForColumnWrap; only the ref count tells the
                        // caller.
                        if (insertAtRow > (MaxLoadsForColumnWrap - 1))
                        {
                            insertAtRow = 0;
                            insertAtColumn++;
                            noOfColumnsAdded++;
                        }
                    }
                }
            }
            return insertAtRow;
        }

        /// <summary>
        /// True only when the top cell (row 0) of the column holds a photocell sensor.
        /// </summary>
        private static bool IsPhotoCellPackagePresent(IGrid grid, int insertAtColumn)
        {
            IOneLineSensor sensor = grid.GetFirstOrDefaultOneLineItem(0, insertAtColumn) as IOneLineSensor;
            return (sensor != null && sensor.SensorType == SensorTypes.Photocell);
        }
        /// <summary>
        /// Same as the full overload with a solid line.
        /// </summary>
        private static int PlaceOneLineItemInGrid(IOneLineItem load, IGrid grid, 
            int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn, bool shouldAddConnection)
        {
            return PlaceOneLineItemInGrid(load, grid, insertAtRow, insertAtColumn, deviceInsertedAtColumn, shouldAddConnection, LineType.Solid);
        }

        /// <summary>
        /// Puts the load at the given cell and, if asked, draws a line from row 7 of the device
        /// column. Always returns 1, the single row used.
        /// </summary>
        private static int PlaceOneLineItemInGrid(IOneLineItem load, IGrid grid, 
            int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn, bool shouldAddConnection, LineType connLineType)
        {
            int noOfAddedColumns = 0;
            grid.AddItemInCellContent(load, insertAtRow, insertAtColumn);
            if (shouldAddConnection)
            {
                ConnectionLine connection = new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid, connLineType);
                grid.Connections.Add(connection);
            }

            return noOfAddedColumns + 1;
        }

        /// <summary>
        /// Adds a new HighVoltagePowerInput in the given cell with a default line from row 7 of the
        /// device column.
        /// </summary>
        private static void AddPowerSupply(IGrid grid, int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn)
        {
            IOneLineItem powerSupply = new HighVoltagePowerInput();
            grid.AddItemInCellContent(powerSupply, insertAtRow, insertAtColumn);
            IConnectionLine connection = new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid);
            grid.Connections.Add(connection);
        }

        /*
         * All coordinates ("row", "column", "insertAtRow" and "insertAtColumn") are 0-based:
         * the top left cell has coordinates [0, 0].
         */
        private static int PlaceZoneInGrid(IOneLineZone zone, IGrid grid, int insertAtRow, 
            int insertAtColumn, int deviceInsertedAtColumn, int numberOfExtraColumnsRequired, bool addHighVoltagePowerInput)
        {
            // Returns the rows used: one per power booster on a triac zone with boosters,
            // otherwise one.
            int noOfRowsAdded = 0;
            var triacZone = zone as IOneLineTriacZone;
            LineType connectionType = LineType.Solid;
            // By default the zone's line starts at row 7. When available options are arranged
            // below the zone, it starts at the row just under the zone instead, for example row 3
            // for a zone at row 2; this applies only to the non-processor line.
            int loadSpanForZone = 7;

            if (zone.Parent.AvailableOptions != null && zone.Parent.AvailableOptions.Count > 0)
            {
                // Here insertAtRow is repeated for the next column to be added, since leftmost column
                // has already taken insertAtRow for the Zone
                int rowAfterZone = insertAtRow + 1;

                ArrangeAvailableOptionsInGrid(grid, rowAfterZone, zone.Parent.AvailableOptions, insertAtColumn);
                loadSpanForZone = rowAfterZone;
            }

            // A remote zone's line is dashed, except a ballast zone, which is dashed only when
            // every ballast zone on its parent is remote.
            if (zone.PlaceAsRemoteZone)
            {
                if (!(zone is OneLineBallastZone))
                {
                    connectionType = LineType.Dashed;
                }
                else if ((zone as OneLineBallastZone).IsAllBallastZoneOnParentAreRemote)
                {
                    connectionType = LineType.Dashed;
                }
            }
            if (triacZone != null && triacZone.PowerBoosters != null
                && triacZone.PowerBoosters.Count > 0)
            {
                // Each booster gets a row laid out right to left: the zone at insertAtColumn plus
                // the extra columns, then an ELCD if any, then the booster. For example, with
                // column 1 and 2 extra columns, the zone is at 3, the ELCD at 2 and the booster at
                // 1; without an ELCD the booster sits at 2.
                foreach (var powerBooster in triacZone.PowerBoosters)
                {
                    int placeZoneAtColumn = insertAtColumn + numberOfExtraColumnsRequired;
                    // The Zone is placed next to the leftmost column - (which typically has FDBX or other processor devices)
                    // So the Zone row is placed after the ELCD row
                    grid.AddItemInCellContent(zone, insertAtRow + noOfRowsAdded, placeZoneAtColumn);

                    // When the zone is not remotely assigned, the first switch leg is read
                    // directly, so such a zone must have at least one.
                    if (!triacZone.IsZoneRemotelyAssigned && triacZone.ChildSwitchLegs[0].OneLineELCD != null)
                    {
                        placeZoneAtColumn--;
                        grid.AddItemInCellContent(triacZone.ChildSwitchLegs[0].OneLineELCD, insertAtRow + noOfRowsAdded, placeZoneAtColumn);
                        grid.Connections.Add(new ConnectionLine(insertAtRow + noOfRowsAdded, placeZoneAtColumn,
                            insertAtRow + noOfRowsAdded, placeZoneAtColumn + 1, grid)); //ELCD has no horizontal span, they are always in linebus.
                    }
                    placeZoneAtColumn--;
                    grid.AddItemInCellContent(powerBooster, insertAtRow + noOfRowsAdded, placeZoneAtColumn);

                    grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow + noOfRowsAdded, placeZoneAtColumn,
                        grid, connectionType)); //POWER BOOSTER has no horizontal span, they are always in linebus.

                    // Only these two booster interfaces get a zone power feed. The integral supply
                    // passes the booster's Voltage, and the external supply passes the input
                    // voltage of its second interface.
                    if (powerBooster.PowerInterfaceType.Equals(ModelAppearanceType.PowerModule.COPwBP1HPIntegralPowerSupplyADEX))
                    {
                        CreateZoneInputPowerFeed(zone, grid, insertAtRow, deviceInsertedAtColumn, noOfRowsAdded, connectionType, powerBooster.Voltage);
                    }
                    else if (powerBooster.PowerInterfaceType.Equals(ModelAppearanceType.PowerModule.COPwDIH1HExternalPowerSupplyADEX))
                    {
                        CreateZoneInputPowerFeed(zone, grid, insertAtRow, deviceInsertedAtColumn, noOfRowsAdded, connectionType, powerBooster.InputVoltageofSecondInterface);
                    }
                    noOfRowsAdded++;
                }
            }
            else
            {
                // Without boosters the zone uses one row, with an optional high-voltage input in
                // the zone's own cell and an optional ELCD just left of it.
                int placeZoneAtColumn = insertAtColumn + numberOfExtraColumnsRequired;
                // The Zone is placed next to the leftmost column - (which typically has FDBX or other processor devices)
                // So the Zone row is placed after the ELCD row
                grid.AddItemInCellContent(zone, insertAtRow + noOfRowsAdded, placeZoneAtColumn);

                if (addHighVoltagePowerInput)
                {
                    AddPowerSupply(grid, insertAtRow + noOfRowsAdded, placeZoneAtColumn, deviceInsertedAtColumn);
                }

                if (!zone.IsZoneRemotelyAssigned)
                {
                    // adding controlStation interface in between circuit and zone.
                    // Currently only the first switchleg's controlstation interface is being considered, but probably
                    // needs revision if multiple stations can accomodate. 
                    // In video, only one station can accommodate.
                    if (zone.ChildSwitchLegs.FirstOrDefault()?.OneLineELCD != null)
                    {
                        placeZoneAtColumn--;
                        grid.AddItemInCellContent(zone.ChildSwitchLegs[0].OneLineELCD, insertAtRow + noOfRowsAdded, placeZoneAtColumn);
                        grid.Connections.Add(new ConnectionLine(insertAtRow + noOfRowsAdded, placeZoneAtColumn,
                            insertAtRow + noOfRowsAdded, placeZoneAtColumn + 1, grid)); //ELCD has no horizontal span, they are always in linebus.
                    }
                }
                
                // Processor-connected ballast zones always start at row 7 and carry
                // reportReference; other zones start at loadSpanForZone. The line ends at the
                // leftmost item placed for the zone.
                if(IsConnectedToProcessor(zone))
                    grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow + noOfRowsAdded, placeZoneAtColumn,
                        grid, connectionType, 0, reportReference));
                else
                {
                    grid.Connections.Add(new ConnectionLine(loadSpanForZone, deviceInsertedAtColumn, insertAtRow + noOfRowsAdded,
                        placeZoneAtColumn, grid, connectionType));
                }

                CreateZoneInputPowerFeed(zone, grid, insertAtRow, deviceInsertedAtColumn, noOfRowsAdded, connectionType, zone.Voltage);

                noOfRowsAdded++;
            }

            return noOfRowsAdded;
        }

        /// <summary>
        /// Puts the item at the given cell and draws a dashed line from row 7 of the parent
        /// device's column.
        /// </summary>
        private static void PlaceCCXConnectableInGrid(IOneLineCCXConnectable cCXConnectable, IGrid grid, int parentDeviceColumnColumn, int insertAtRow, int insertAtColumn)
        {
            grid.AddItemInCellContent(cCXConnectable, insertAtRow, insertAtColumn);
            grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, parentDeviceColumnColumn, insertAtRow, insertAtColumn, grid,LineType.Dashed,0,0));
        }

        /// <summary>
		/// Create Zone Input Power wire from parent device to the Zone.
		/// Condition: 1. The zone is placed in column of a  non processor device - Place wire from the parent to zone. If the Parent is Processor the Wires won't be placed since it would be always Rack Mounted Power supply, but incase of ESN 0-10(Non processor), it can be 
		/// spot mounted power supply as well, hence needed special handling here.
		/// </summary>
		private static void CreateZoneInputPowerFeed(IOneLineZone zone, IGrid grid, int insertAtRow, int deviceInsertedAtColumn, int noOfRowsAdded, LineType zonnectionType, string voltage)
        {
            // Nothing is added unless the parent has the ESN0to10Switched type, casts to
            // OneLineESNZeroToTenSwicthed and is not an LCIntGatewayWPwrSup.
            if (zone.Parent.OneLineItemType == OneLineItemType.ESN0to10Switched)
            {
                OneLineESNZeroToTenSwicthed eSN = zone.Parent as OneLineESNZeroToTenSwicthed;
                if (eSN != null && eSN.ESNType != EnclosureDeviceType.LCIntGatewayWPwrSup) // Controller has Built In power supply, so no need to show separate power supply
                {
                    IConnectableOneLineItem zoneInputPowerFeed = new OneLineZoneInputPowerFeed(voltage, zone.Parent);
                    // The feed's wire index mirrors the zone's around 9; for example, zone wire 3
                    // gives feed wire 6.
                    zoneInputPowerFeed.ConnectedToLoadWire = 9 - zone.ConnectedToLoadWire; //allocating wires to intersect with connection of device to ELCD.
                    zoneInputPowerFeed.ConnectionOwnerWireIndex = zoneInputPowerFeed.ConnectedToLoadWire;

                    // The feed sits in the device's own column on the zone's row, and its line
                    // runs straight up that column from row 7 with the feed as destination.
                    grid.AddItemInCellContent(zoneInputPowerFeed, insertAtRow + noOfRowsAdded, deviceInsertedAtColumn); //spot mounted power supply is drawn below each zone
                    ConnectionLine zonePowerConnectionLine = new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow + noOfRowsAdded, deviceInsertedAtColumn, grid, zonnectionType);
                    zonePowerConnectionLine.ToDestination = zoneInputPowerFeed;
                    grid.Connections.Add(zonePowerConnectionLine);
                }
            }
        }

        /// <summary>
        /// Lays out the row right to left: the switch leg at insertAtColumn plus the extra columns,
        /// then an ELCD, then a placeable ballast interface. For example, with column 0 and 2 extra
        /// columns, these go at 2, 1 and 0. Any of them can be absent, so the line from row 7 of
        /// the device column ends at whichever was placed leftmost.
        /// </summary>
        private static void PlaceSwitchLegInGrid(IOneLineSwitchLeg switchLeg, IGrid grid, int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn, int numberOfExtraColumnsRequired, bool addHighVoltagePowerInput)
        {
            int placeSwitchLegAtColumn = insertAtColumn + numberOfExtraColumnsRequired;
            grid.AddItemInCellContent(switchLeg, insertAtRow, placeSwitchLegAtColumn);

            if (switchLeg.OneLineELCD != null)
            {
                placeSwitchLegAtColumn--;
                grid.AddItemInCellContent(switchLeg.OneLineELCD, insertAtRow, placeSwitchLegAtColumn);
                grid.Connections.Add(new ConnectionLine(insertAtRow, placeSwitchLegAtColumn,
                    insertAtRow, placeSwitchLegAtColumn + 1, grid)); //ELCD has no horizontal span, they are always in linebus.
            }

            if(OneLineUtils.CanPlaceBallastInterfaceInOneLineReport(switchLeg.OneLineBallastInterface))
            {
                placeSwitchLegAtColumn--;
                grid.AddItemInCellContent(switchLeg.OneLineBallastInterface, insertAtRow, placeSwitchLegAtColumn);
            }

            // Processor-connected switch legs pass reportReference on their line; the others use
            // the default line.
            if (IsConnectedToProcessor(switchLeg))
                grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, placeSwitchLegAtColumn,
                    grid, LineType.Solid, 0, reportReference));
            else
            {
                grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn,
                    insertAtRow, placeSwitchLegAtColumn, grid));
            }
        }

        /// <summary>
        /// A switch leg counts as connected when its parent is a ballast zone whose parent is a
        /// processor. A ballast zone counts when its parent is a processor. Every other item, triac
        /// zones included, gives false.
        /// </summary>
        private static bool IsConnectedToProcessor(IOneLineItem oneLineItem)
        {
            bool connectedToProcessor = false;

            if (oneLineItem is IOneLineSwitchLeg)
            {
                connectedToProcessor = oneLineItem.Parent is IOneLineBallastZone && oneLineItem.Parent.Parent is IOneLineProcessor;
            }
            else if (oneLineItem is IOneLineBallastZone)
            {
                connectedToProcessor = oneLineItem.Parent is IOneLineProcessor;
            }

            return connectedToProcessor;
        }
        #endregion
    }
}
