/*
 * Places the parts that hang off one lighting control device into a grid of rows and columns, and
 * wires every placed item back by a connection line from row 7 of the device's column.
 * ArrangeZonesInGrid is the entry point for zones. It runs PlaceZonesInGrid once for triac zones
 * and, for parents that DoesDeviceContainEcoDaliLoop accepts, once more for ballast zones, which
 * may in turn be drawn as individual switch legs. All these methods share the caller's
 * noOfColumnsAdded and row through ref parameters, so each call continues where the previous one
 * stopped. When row reaches maxZonesInColumn the column is closed, widened by a column group if
 * interfaces or ELCDs need extra columns, and row restarts at 0. Emergency lighting interfaces get
 * a column of their own, with numbered reference items when several devices share them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    internal static partial class Dynamic8RowGridMaker
    {
        #region Emergency Lighting Interface Methods

        /// <summary>
        /// Fills exactly one new column and always advances noOfColumnsAdded by one. The first
        /// device to reach an interface places the interface at row 0, with its power supply at row
        /// 1, its sense voltage input at row 3 and its fire alarm control panel at row 4, each
        /// wired to row 0. Every later device only gets a from-reference at row 6. IsItemPlaced on
        /// the interface tells the two cases apart, so the order in which devices are laid out
        /// decides which device shows the full interface.
        /// </summary>
        private static void PlaceEmergencyLightingInterface(IGrid grid, int insertAtColumn, ref int noOfColumnsAdded,
            IOneLineEmergencyLightingInterface oneLineEmergencyLightingInterface, int deviceInsertedAtColumn)
        {
            // noOfColumnsAdded counts the columns that earlier items of this device already use,
            // so the interface goes just past them.
            int currentColumn = insertAtColumn + noOfColumnsAdded;

            if (!oneLineEmergencyLightingInterface.IsItemPlaced)
            {
                grid.AddItemInCellContent(oneLineEmergencyLightingInterface, 0, currentColumn);
                // Ties the interface to the device that owns this call, from row 7 of the device's
                // column.
                grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, 0, currentColumn, grid));

                if ((oneLineEmergencyLightingInterface.PowerSupply != null))
                {
                    grid.AddItemInCellContent(oneLineEmergencyLightingInterface.PowerSupply, 1, currentColumn);
                    grid.Connections.Add(new ConnectionLine(0, currentColumn, 1, currentColumn, grid));
                }

                if ((oneLineEmergencyLightingInterface.SenseVoltageInput != null))
                {
                    grid.AddItemInCellContent(oneLineEmergencyLightingInterface.SenseVoltageInput, 3, currentColumn);
                    grid.Connections.Add(new ConnectionLine(0, currentColumn, 3, currentColumn, grid));
                }

                grid.AddItemInCellContent(oneLineEmergencyLightingInterface.FireAlarmControlPanel, 4, currentColumn);
                grid.Connections.Add(new ConnectionLine(0, currentColumn, 4, currentColumn, grid));

                // An interface associated with more than one device also gets a to-reference at
                // row 6, which the other devices' from-references match.
                if (oneLineEmergencyLightingInterface.AllDeviceAssociations.Count > 1)
                {
                    grid.AddItemInCellContent(oneLineEmergencyLightingInterface.ToReferenceItem, 6, currentColumn);
                    grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, 6, currentColumn, grid));
                }

                oneLineEmergencyLightingInterface.IsItemPlaced = true;
            }
            else
            {
                // A number is handed out only once per interface, the first time it is met again.
                // It takes the current value of the shared reportReference counter and moves the
                // counter on, so revisited interfaces get consecutive numbers in layout order.
                if (oneLineEmergencyLightingInterface.ReferenceNumber == 0)
                {
                    oneLineEmergencyLightingInterface.ReferenceNumber = reportReference;
                    reportReference += 1;
                }
                grid.AddItemInCellContent(oneLineEmergencyLightingInterface.FromReferenceItem, 6, currentColumn);
                grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, 6, currentColumn, grid));
            }

            noOfColumnsAdded += 1;

        }

        #endregion Emergency Lighting Interface Methods

        #region Switch Legs & Zone Methods

        /// <summary>
        /// Between and after the two passes, this method decides whether the next items may
        /// continue in a partly filled column. It does so by subtracting the columns that the
        /// previous pass added to close that column, which PlaceZonesInGrid returns. The
        /// zonesPlacedTillNow count only offsets the load wire numbers of triac zones.
        /// </summary>
        private static void ArrangeZonesInGrid(IGrid grid, int insertAtColumn, ReadOnlyCollection<IOneLineZone> zones, ref int noOfColumnsAdded,
            ref int row, int deviceInsertedAtColumn, bool addHighVoltagePowerInput, int maxZonesInColumn, IOneLineItem parent, int zonesPlacedTillNow = 0)
        {
            int numberOfTriacExtraColumnsRequired = 0, numberOfBallastExtraColumnsRequired = 0;

            IEnumerable<IOneLineZone> triacZones = zones.Where(zone => zone is IOneLineTriacZone);
            if (Enumerable.Count(triacZones) > 0)
            {
                numberOfTriacExtraColumnsRequired = PlaceZonesInGrid(grid, insertAtColumn, ref noOfColumnsAdded, ref row,
                    deviceInsertedAtColumn, triacZones, addHighVoltagePowerInput, maxZonesInColumn, parent, zonesPlacedTillNow);
            }

            IEnumerable<IOneLineZone> ballastZones = zones.Where(zone => zone is IOneLineBallastZone);

            // Ballast zones and the hidden ballast reference are laid out only for parents this
            // test accepts. Other parents get triac zones only, and row is left as the triac pass
            // set it.
            if (DoesDeviceContainEcoDaliLoop(parent))
            {
                // With no ballast zones and a partly filled column left by the triac pass, the
                // triac pass's closing columns are taken back. For example, if the pass ended at
                // row 3 of 8 with no extra columns, it added 1, and subtracting 1 points back at
                // that column. This lets a hidden ballast reference continue there. Otherwise
                // ballast zones start at row 0.
                if (Enumerable.Count(ballastZones) == 0 && row > 0 && row < maxZonesInColumn)
                {
                    noOfColumnsAdded -= numberOfTriacExtraColumnsRequired;
                }
                else
                {
                    row = 0;
                }

                numberOfBallastExtraColumnsRequired = PlaceZonesInGrid(grid, insertAtColumn, ref noOfColumnsAdded, ref row,
                    deviceInsertedAtColumn, ballastZones, addHighVoltagePowerInput, maxZonesInColumn, parent);
                if (parent is IOneLineLoop loop)
                {
                    // This applies to the first of two or more enclosure loops of an ESN when the
                    // second loop has no zones. If this pass left a partly filled column, its
                    // closing columns are taken back so the next loop's items continue in that
                    // column. In every other case the next placement starts at row 0.
                    if (loop.Parent is IOneLineESN oneLineESN && (oneLineESN.EnclosureLoops.Count > 1) && (oneLineESN.EnclosureLoops.IndexOf(loop) == 0) && (oneLineESN.EnclosureLoops[1].Zones.Count() == 0)
                        && row != 0 && row < maxZonesInColumn)
                    {
                        noOfColumnsAdded -= numberOfBallastExtraColumnsRequired;
                    }
                    else
                    {
                        row = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the zones of the parent are arranged as an Eco or Dali loop of the device
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        private static bool DoesDeviceContainEcoDaliLoop(IOneLineItem parent)
        {
            // True for any loop unless its parent is an ESN whose type is adaptive, Open or MC.
            // Also true for a GrafikEye of class NS or LRF2, and for RFShade, PowerBooster and
            // ENSync items whatever their parent.
            return ((parent is IOneLineLoop) && !((parent.Parent is IOneLineESN) && ((parent.Parent as IOneLineESN).ESNType.IsESNAdaptive()
                || (parent.Parent as IOneLineESN).ESNType == EnclosureDeviceType.Open
                || (parent.Parent as IOneLineESN).ESNType == EnclosureDeviceType.MC))) ||
                ((parent is IOneLineGrafikEye) && ((parent as IOneLineGrafikEye).DeviceClassType == DeviceClassTypes.NS || (parent as IOneLineGrafikEye).DeviceClassType == DeviceClassTypes.LRF2)) ||
                (parent.OneLineItemType == OneLineItemType.RFShade) || (parent.OneLineItemType == OneLineItemType.PowerBooster) || (parent.OneLineItemType == OneLineItemType.ENSync);
        }

        /// <summary>
        /// Places switch legs one per row, filling the current column from row and spilling into
        /// new columns. Row and the extra-column count are shared with the caller, so a column that
        /// ends partly filled stays open for the caller to close. Example: with maxZonesInColumn 8,
        /// row 5 and ten legs, three legs go into rows 5 to 7 and the column is closed. The other
        /// seven fill rows 0 to 6 of the next column, leaving row at 7.
        /// </summary>
        private static void PlaceSwitchLegsInGrid(IGrid grid, int insertAtColumn, ref int noOfColumnsAdded, ref int row,
            ref int numberOfExtraColumnsRequired, int deviceInsertedAtColumn, IList<IOneLineSwitchLeg> switchLegs,
            bool addHighVoltagePowerInput, int maxZonesInColumn)
        {
            IList<IOneLineSwitchLeg> placedSwitchLegs = new List<IOneLineSwitchLeg>();

            while (placedSwitchLegs.Count < switchLegs.Count)
            {
                // Except skips the legs already placed, so each pass takes the next unplaced legs,
                // at most as many as there are rows left in the column.
                IEnumerable<IOneLineSwitchLeg> switchLegsToBePlaced = switchLegs.Except(placedSwitchLegs).Take(maxZonesInColumn - row);
                // While a column is open its extra-column need only grows, and the current value
                // is passed to every leg placed in it.
                numberOfExtraColumnsRequired = Math.Max(numberOfExtraColumnsRequired, GetNumberOfExtraColumnsRequired(switchLegsToBePlaced));

                foreach (IOneLineSwitchLeg switchLeg in switchLegsToBePlaced)
                {
                    PlaceSwitchLegInGrid(switchLeg, grid, row, insertAtColumn + noOfColumnsAdded, deviceInsertedAtColumn,
                        numberOfExtraColumnsRequired, addHighVoltagePowerInput);
                    placedSwitchLegs.Add(switchLeg);
                    row += 1;
                }

                // Closing the column also resets the extra-column need, so the next column works
                // out its own.
                if (row >= maxZonesInColumn)
                {
                    AddNewColumnsForRemainingZones(grid, insertAtColumn, ref noOfColumnsAdded, numberOfExtraColumnsRequired);
                    row = 0;
                    numberOfExtraColumnsRequired = 0;
                }
            }
        }

        /// <summary>
        /// Returns 0, 1 or 2: one extra column if any leg in the batch has an ELCD, and one more if
        /// any leg has a ballast interface that the report can show.
        /// </summary>
        private static int GetNumberOfExtraColumnsRequired(IEnumerable<IOneLineSwitchLeg> switchLegsToBePlaced)
        {
            int numberOfExtraColumnsRequired = 0;

            if (switchLegsToBePlaced.Any(swl => swl.OneLineELCD != null))
            {
                numberOfExtraColumnsRequired++;
            }

            if (switchLegsToBePlaced.Any(swl => OneLineUtils.CanPlaceBallastInterfaceInOneLineReport(swl.OneLineBallastInterface)))
            {
                numberOfExtraColumnsRequired++;
            }

            return numberOfExtraColumnsRequired;
        }

        /// <summary>
        /// Closes the current column and moves past it, returning how many columns that took.
        /// Example: with insertAtColumn 4, noOfColumnsAdded 2 and two extra columns, a group is
        /// created from {6, 6, 6}, noOfColumnsAdded becomes 5 and 3 is returned. With no extra
        /// columns no group is made and only one column is added.
        /// </summary>
        private static int AddNewColumnsForRemainingZones(IGrid grid, int insertAtColumn, ref int noOfColumnsAdded, int numberOfExtraColumnsRequired)
        {
            int placedInColumn = insertAtColumn + noOfColumnsAdded;

            if (numberOfExtraColumnsRequired == 1)
            {
                grid.ColumnGroups.Add(CreateColumnGroup(new int[] { placedInColumn, placedInColumn }));
            }
            else if (numberOfExtraColumnsRequired == 2)
            {
                grid.ColumnGroups.Add(CreateColumnGroup(new int[] { placedInColumn, placedInColumn, placedInColumn }));
            }

            int noOfColumnsAddForTheZone = numberOfExtraColumnsRequired + 1;
            noOfColumnsAdded += noOfColumnsAddForTheZone;
            return noOfColumnsAddForTheZone;
        }

        /// <summary>
        /// Fills columns from the current row. GetZonesToBePlacedInColumn chooses each batch to fit
        /// the rows that are left. Triac zones get load wire numbers and may jump to a new column
        /// when their power boosters don't fit. Some ballast zones are drawn leg by leg, and other
        /// zones are placed whole. Afterwards a hidden ballast reference may be added, and a partly
        /// filled column is closed. The returned count is the columns added by the last closing
        /// step, which ArrangeZonesInGrid subtracts to reopen the column.
        /// </summary>
        private static int PlaceZonesInGrid(IGrid grid, int insertAtColumn, ref int noOfColumnsAdded, ref int row,
            int deviceInsertedAtColumn, IEnumerable<IOneLineZone> zones, bool addHighVoltagePowerInput, int maxZonesInColumn, IOneLineItem parent,
            int noOfZonesAlreadyPlaced = 0)
        {
            int numberOfExtraColumnsRequired = 0;
            int noOfColumnsAddForTheZone = 0;

            IList<IOneLineZone> zonesPlacedTillNow = new List<IOneLineZone>();
            while (zonesPlacedTillNow.Count < zones.Count())
            {
                IEnumerable<IOneLineZone> zonesToBePlaced = GetZonesToBePlacedInColumn(zones.Except(zonesPlacedTillNow).ToList(), maxZonesInColumn - row);
                // When no zone fits in the rows left, the current column is closed and the batch
                // is chosen again for an empty column.
                if (!zonesToBePlaced.Any())
                {
                    noOfColumnsAddForTheZone = AddNewColumnsForRemainingZones(grid, insertAtColumn, ref noOfColumnsAdded,
                                    numberOfExtraColumnsRequired);

                    (numberOfExtraColumnsRequired, row) = (0, 0);

                    zonesToBePlaced = GetZonesToBePlacedInColumn(zones.Except(zonesPlacedTillNow).ToList(), maxZonesInColumn - row);
                }
                // The need is taken as the larger of the current value and this batch's need,
                // because the batch shares the column already open.
                numberOfExtraColumnsRequired = Math.Max(numberOfExtraColumnsRequired,
                    NumberOfExtraColumnsRequired(zonesToBePlaced.ToList().AsReadOnly(), maxZonesInColumn));

                foreach (IOneLineZone zone in zonesToBePlaced)
                {
                    // The zone is added before its load wire is worked out, so
                    // GetConnectionLoadWireOfZone counts this zone's switch leg among the distinct
                    // ones.
                    zonesPlacedTillNow.Add(zone);
                    // Connection Load wire for the Triac Zone
                    if (zone is IOneLineTriacZone)
                    {
                        IOneLineTriacZone triacZone = zone as IOneLineTriacZone;
                        // Example with no offset: zones A and B on switch leg L1 and zone C on L2.
                        // A gets 1, B reuses A's 1, and C gets 2 because two distinct legs have
                        // then been placed.
                        int loadWire = GetConnectionLoadWireOfZone(zonesPlacedTillNow, triacZone);
                        bool sharesPlacedLeg = zonesPlacedTillNow.Any(placedZone => placedZone is IOneLineTriacZone placedTriacZone && placedTriacZone.AssignedSwitchLeg.Equals(triacZone.AssignedSwitchLeg) && placedZone != zone);
                        zone.ConnectedToLoadWire = sharesPlacedLeg ? loadWire : loadWire + noOfZonesAlreadyPlaced;
                        // Zones under an RF blind ignore that number and count wires from 5 by
                        // placing order. The third zone placed gets 4 + 3 = 7.
                        if (triacZone.Parent.OneLineItemType == OneLineItemType.RFBlind)
                            triacZone.ConnectedToLoadWire = 4 + zonesPlacedTillNow.Count;
                        triacZone.ConnectionOwnerWireIndex = triacZone.ConnectedToLoadWire;

                        // Adding Column Group for RF Blind & PowerBooster case, the Zones having power boosters
                        if (row + triacZone.PowerBoosters.Count > maxZonesInColumn - 1)
                        {
                            // The zone and its power boosters would run past the last row, for
                            // example max 8, row 5 and three boosters give 5 + 3 = 8 > 7. So the
                            // column is closed and the zone starts the next one at row 0.
                            row = 0;
                            if (numberOfExtraColumnsRequired > 0)
                            {
                                int placedInColumn = insertAtColumn + noOfColumnsAdded;
                                if (numberOfExtraColumnsRequired == 1)
                                {
                                    grid.ColumnGroups.Add(CreateColumnGroup(new int[] { placedInColumn, placedInColumn }));
                                }
                                else if (numberOfExtraColumnsRequired == 2)
                                {
                                    grid.ColumnGroups.Add(CreateColumnGroup(new int[] { placedInColumn, placedInColumn, placedInColumn }));
                                }
                                noOfColumnsAddForTheZone = numberOfExtraColumnsRequired + 1;
                                noOfColumnsAdded += noOfColumnsAddForTheZone;
                                // The new column's need is worked out afresh from the zones still
                                // unplaced plus this zone, which is already in the placed list and
                                // so was removed by Except.
                                List<IOneLineZone> zoneList = zones.Except(zonesPlacedTillNow).ToList(); zoneList.Add(zone);
                                numberOfExtraColumnsRequired = NumberOfExtraColumnsRequired(zoneList.AsReadOnly(), maxZonesInColumn);
                            }
                            else
                            {
                                // With no extra columns, closing takes just one column.
                                noOfColumnsAddForTheZone = 1;
                                noOfColumnsAdded += 1;
                            }
                        }
                        // A standalone power pack with exactly two zones puts its CCO-type zone at
                        // the fixed row PowPakCCOLoadInsertionRow, not at the next free row.
                        if (zone.Parent is IOneLineStandalonePowerPack && zone.LoadType.IsCCOLoadType() && zones.Count() == 2)
                            row = PowPakCCOLoadInsertionRow;
                        // PlaceZoneInGrid returns how many rows the zone took, and row moves on by
                        // that amount.
                        row += PlaceZoneInGrid(zone, grid, row, insertAtColumn + noOfColumnsAdded, deviceInsertedAtColumn,
                            numberOfExtraColumnsRequired, addHighVoltagePowerInput);
                    }
                    else
                    {
                        // A ballast zone is drawn leg by leg if any of its legs has an ELCD, or if
                        // it has HasBMJXPJMixed. A mixed zone that is remotely assigned and sits
                        // under a OneLineGrafikEye is still drawn whole.
                        if (zone is IOneLineBallastZone &&
                            (zone.ChildSwitchLegs.Any(swl => swl.OneLineELCD != null) || ((zone as IOneLineBallastZone).HasBMJXPJMixed &&
                                    // conditions added to remove unnecessary columns for 50M sar report
                                    (!zone.IsZoneRemotelyAssigned || !(zone.Parent is OneLineGrafikEye)))))
                        {
                            IList<IOneLineSwitchLeg> dali2SwitchLegs = new List<IOneLineSwitchLeg>();
                            foreach (IOneLineSwitchLeg switchLeg in zone.ChildSwitchLegs)
                            {
                                // A leg whose ballast interface the report can't show is folded
                                // into an earlier listed leg that CanGroupSwitchlegsInReport
                                // matches, and is then skipped. Legs without a match, and legs
                                // whose interface can be shown, are listed as they are.
                                if (!OneLineUtils.CanPlaceBallastInterfaceInOneLineReport(switchLeg.OneLineBallastInterface))
                                {
                                    IOneLineSwitchLeg switchLegMixed = dali2SwitchLegs.FirstOrDefault(swlg => OneLineUtils.CanGroupSwitchlegsInReport(switchLeg, swlg));
                                    if (switchLegMixed != null)
                                    {
                                        ((OneLineSwitchLeg)switchLegMixed).UpdateSwitchlegPropertiesAfterGrouping(switchLeg);
                                        continue;
                                    }
                                }
                                dali2SwitchLegs.Add(switchLeg);
                            }
                            // Row and the extra-column need are passed by ref, so the legs
                            // continue in the zone's current column and can raise its width.
                            PlaceSwitchLegsInGrid(grid, insertAtColumn, ref noOfColumnsAdded, ref row, ref numberOfExtraColumnsRequired,
                                deviceInsertedAtColumn, dali2SwitchLegs, addHighVoltagePowerInput, maxZonesInColumn);
                        }
                        else
                        {
                            row += PlaceZoneInGrid(zone, grid, row, insertAtColumn + noOfColumnsAdded, deviceInsertedAtColumn,
                                numberOfExtraColumnsRequired, addHighVoltagePowerInput);
                        }
                    }

                    // A full column is closed after every zone or leg batch, so the next zone
                    // starts at row 0 of a fresh column.
                    if (row >= maxZonesInColumn)
                    {
                        noOfColumnsAddForTheZone = AddNewColumnsForRemainingZones(grid, insertAtColumn, ref noOfColumnsAdded,
                            numberOfExtraColumnsRequired);
                        (numberOfExtraColumnsRequired, row) = (0, 0);
                    }
                }
            }
            // The hidden ballast reference is considered only for an empty zone list or a ballast
            // pass, never after triac zones.
            if (!zones.Any() || !(zones.FirstOrDefault() is IOneLineTriacZone))
            {
                IOneLineLoop oneLineLoop = parent as IOneLineLoop;
                // A loop under a processor gets the reference only when it has hidden ballast
                // loads and zones. Non-loop parents make the first test true, so the second test,
                // which reads oneLineLoop, is not evaluated for them.
                if (!(oneLineLoop is { Parent: IOneLineProcessor }) || (oneLineLoop.HiddenBallastLoadsCount > 0 && oneLineLoop.Zones.Any()))
                {
                    if (parent.HiddenBallastLoadsCount > 0 || !zones.Any())
                    {
                        // Parents that are not loops use BHCP.
                        ReferenceType referenceType = oneLineLoop != null ? oneLineLoop.HiddenBallastReferenceType : ReferenceType.BHCP;

                        IOneLineItem hiddenBallastReferece = new OneLineReference(OneLineItemType.HiddenBallast, referenceType, parent);
                        int placedInColumn = insertAtColumn + noOfColumnsAdded;
                        grid.AddItemInCellContent(hiddenBallastReferece, row, placedInColumn);
                        // The reference is wired from row 7 of the device's column with a solid
                        // line tagged with the current reportReference value.
                        grid.Connections.Add(new ConnectionLine(DeviceInsertionRow, deviceInsertedAtColumn, row, placedInColumn, grid, LineType.Solid, 0, reportReference));
                        row += 1;
                        if (row >= maxZonesInColumn)
                        {
                            // If the full column holds a ballast interface, power booster or ELCD,
                            // it is widened by at least one extra column, and by two when the next
                            // column holds one as well. Otherwise closing takes one column.
                            if (IsInterfaceOrELCDPlacedInSameColumn(grid, placedInColumn, row))
                            {
                                if (numberOfExtraColumnsRequired == 0)
                                {
                                    numberOfExtraColumnsRequired++;
                                }
                                if (numberOfExtraColumnsRequired == 1 && IsInterfaceOrELCDPlacedInSameColumn(grid, placedInColumn + 1, row))
                                {
                                    numberOfExtraColumnsRequired++;
                                }
                                AddColumnGroup(grid, placedInColumn, numberOfExtraColumnsRequired);
                                noOfColumnsAddForTheZone = numberOfExtraColumnsRequired + 1;
                                noOfColumnsAdded += noOfColumnsAddForTheZone;
                            }
                            else
                            {
                                noOfColumnsAdded += 1;
                                noOfColumnsAddForTheZone = 1;
                            }
                            row = 0;
                        }
                    }
                }
            }

            // A partly filled column is closed here so the next item of the device starts in a
            // fresh column. The columns this adds are what the method returns.
            if (row != 0 && row < maxZonesInColumn)
            {
                int placedInColumn = insertAtColumn + noOfColumnsAdded;
                bool isInterfaceOrELCDPlacedInSameColumn = IsInterfaceOrELCDPlacedInSameColumn(grid, placedInColumn, row);
                // An empty zone list brings no extra-column need of its own, so only an interface,
                // booster or ELCD found in the column makes it widen. With zones present, an
                // existing need of 1 can still grow to 2 when this column and the next both hold
                // such items.
                if ((numberOfExtraColumnsRequired > 0 || (!zones.Any() && isInterfaceOrELCDPlacedInSameColumn)))
                {
                    if (numberOfExtraColumnsRequired == 0 & isInterfaceOrELCDPlacedInSameColumn)
                    {
                        numberOfExtraColumnsRequired++;
                    }
                    if (numberOfExtraColumnsRequired == 1 & isInterfaceOrELCDPlacedInSameColumn &&
                        IsInterfaceOrELCDPlacedInSameColumn(grid, placedInColumn + 1, row))
                    {
                        numberOfExtraColumnsRequired++;
                    }
                    AddColumnGroup(grid, placedInColumn, numberOfExtraColumnsRequired);
                    noOfColumnsAddForTheZone = numberOfExtraColumnsRequired + 1;
                    noOfColumnsAdded += noOfColumnsAddForTheZone;
                }
                else
                {
                    noOfColumnsAdded += 1;
                    noOfColumnsAddForTheZone = 1;
                }
            }
            // This holds whatever the last closing step added, including the final partial-column
            // close. It is 0 if no step ran.
            return noOfColumnsAddForTheZone;
        }

        /// <summary>
        /// Scans the column from row up to row 0. It returns true when the item the grid gives for
        /// any of those cells is a ballast interface, power booster or ELCD. A negative row checks
        /// nothing and returns false.
        /// </summary>
        private static bool IsInterfaceOrELCDPlacedInSameColumn(IGrid grid, int currentColumn, int row)
        {
            // Check if Interface item or ELCD item is placed above
            for (int rowIndex = row; rowIndex >= 0; rowIndex--)
            {
                if (grid.GetFirstOrDefaultOneLineItem(rowIndex, currentColumn) is IOneLineBallastInterface ||
                    grid.GetFirstOrDefaultOneLineItem(rowIndex, currentColumn) is IOneLinePowerBooster ||
                    grid.GetFirstOrDefaultOneLineItem(rowIndex, currentColumn) is IOneLineELCD)
                {
                    return true;
                }
            }
            return false;
        }

        private static void AddColumnGroup(IGrid grid, int placedInColumn, int numberOfExtraColumnsRequired)
        {
            // Widens the group that already holds placedInColumn, or creates a group with 2 or 3
            // entries like AddNewColumnsForRemainingZones does. With no group and 0 extra columns,
            // nothing is added.
            IGroup columnGroup = grid.ColumnGroups.FirstOrDefault(cg => cg.ContainsAssociatedGroupItem(placedInColumn));
            if (columnGroup == null)
            {
                if (numberOfExtraColumnsRequired == 1)
                {
                    grid.ColumnGroups.Add(CreateColumnGroup(new int[] { placedInColumn, placedInColumn }));
                }
                else if (numberOfExtraColumnsRequired == 2)
                {
                    grid.ColumnGroups.Add(CreateColumnGroup(new int[] { placedInColumn, placedInColumn, placedInColumn }));
                }
            }
            else
            {
                // A group is only ever grown, to numberOfExtraColumnsRequired + 1 entries.
                // Example: a group with 2 entries and 2 extra columns gets one more entry, and a
                // group that is already large enough is left alone.
                if (columnGroup.AssociatedGroupItems.Count < numberOfExtraColumnsRequired + 1)
                {
                    for (int count = columnGroup.AssociatedGroupItems.Count; count <= numberOfExtraColumnsRequired; count++)
                    {
                        columnGroup.AddAssociatedGroupItem(placedInColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Triac zones that share a switch leg share a load wire. Each new leg gets the next
        /// number, starting at 1. The zone must already be in zonesPlacedTillNow, so that its own
        /// leg is counted.
        /// </summary>
        private static int GetConnectionLoadWireOfZone(IList<IOneLineZone> zonesPlacedTillNow, IOneLineTriacZone oneLineZone)
        {
            // The zone being numbered is excluded, so it never matches itself.
            IOneLineZone zone = zonesPlacedTillNow.FirstOrDefault(placedZone => placedZone is IOneLineTriacZone placedTriacZone && placedTriacZone.AssignedSwitchLeg.Equals(oneLineZone.AssignedSwitchLeg) && oneLineZone != placedZone);

            if (zone != null)
            {
                return zone.ConnectedToLoadWire;
            }

            // Counts the distinct switch legs among the placed triac zones, which gives a new leg
            // the next wire number.
            return zonesPlacedTillNow.OfType<IOneLineTriacZone>().Select(c => c.AssignedSwitchLeg).Distinct().Count();
        }

        #endregion Switch Legs & Zone Methods
    }
}
