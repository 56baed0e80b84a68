/*
 * Places the items fed by a power supply's outputs into grid columns. Each item goes either
 * directly under the supply or behind one info item that stands for loads handed back to the
 * caller. It also places a device's companions in rows beside it. Both paths share a
 * noOfColumnsAdded counter passed by ref, which each step raises when it wraps to a fresh column,
 * so consecutive calls must pass the same variable to keep later items from overlapping. Each
 * placement adds ConnectionLine entries to grid.Connections back to the parent's column, and a
 * separate check tells whether a load is the first device on a processor's first non-system link.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    internal static partial class Dynamic8RowGridMaker
    {
        private static int PowPakCCOLoadInsertionRow = 6;
        /// <summary>
        /// Companions fill rows 0 to MaxLoadsForColumnWrap - 2, that is 0 to 5, of a column before
        /// moving to the next one.
        /// </summary>
        private static int MaxLoadsForColumnWrap = 7;
        /// <summary>
        /// Row limit given to ShouldWrapLoadToNextColumn while placing items under power supply
        /// outputs.
        /// </summary>
        private static int MaxRowsForColumnWrapInESN = 6;
        private static int MaxRowsForColumnWrapForPartitionSensor = 6;

        // Variable to store total no. of sensor placed for device in case size of sensor is more than 8 rows.
        private static int totalPartitionSensorsPlacedforDevice = 0;

        #region Variables
        /// <summary>
        /// Each thread sees its own copy of this field, starting as null.
        /// </summary>
        [ThreadStatic]
        private static IDictionary<uint, KeyValuePair<int, int>>
            ControlStationsPlacedInGrid = null; //Added for fix B3C-2202, B3C-2375, B3C-2396

        //Do not remove this, hold the control stations whose addition not to be verified in grid.
        [ThreadStatic]
        private static Dictionary<IOneLineControlStation, List<KeyValuePair<IOneLineItem, int>>>
            ControlStationsToBeAddedAtLinkEnd = null;

        /// <summary>
        /// Unlike the ThreadStatic fields above, this dictionary and the fields below have one copy
        /// shared by every thread.
        /// </summary>
        private static IDictionary<IOneLineStandalonePowerPack, System.Drawing.Point> powerSuppliesGridAwareDictionary =
            new Dictionary<IOneLineStandalonePowerPack, System.Drawing.Point>();
        private static int tTapReference = 1;
        private static int reportReference = 1;
        private static IList<IOneLineLink> touchScreenItems = new List<IOneLineLink>();

        #endregion

        #region Dynamic 8 Rows

        /// <summary>
        /// Returns an empty list when the item is neither a shade group nor a plug-in power supply,
        /// and in that case leaves noOfColumnsAdded unchanged.
        /// </summary>
        private static IList<IOneLineItem> ArrangeItemsConnectedToOnPowerSupply(IGrid grid, int insertAtColumn,
            IOneLineItem powerSupply, ref int noOfColumnsAdded)
        {
            IList<IOneLineItem> pulledLinkedItems = new List<IOneLineItem>();
            ReadOnlyCollection<IOneLinePowerSupplyOutput> powerSupplyOutputs = null;
            int row = 0;

            // Shade panel outputs start at row 1, while plug-in supplies start at row 0.
            if (powerSupply.OneLineItemType == OneLineItemType.ShadeGroup)
            {
                powerSupplyOutputs = ((IOneLineShadePowerPanel)powerSupply).OneLinePowerSupplyOutputs;
                row = 1;
            }
            else if (powerSupply is IOneLinePlugInPowerSupply)
            {
                powerSupplyOutputs = ((IOneLinePlugInPowerSupply)powerSupply).OneLinePowerSupplyOutputs;
            }

            if (powerSupplyOutputs != null)
            {
                pulledLinkedItems = ArrangePowerDrawingDevicesOnPowerSupply(grid, row, insertAtColumn,
                    powerSupplyOutputs, ref noOfColumnsAdded);
                // Bumped after the outputs' own wraps, so the next supply starts one column past
                // everything this one used.
                noOfColumnsAdded++; //Increment the column count to insert next Power Supply into new column
            }
            return pulledLinkedItems;
        }

        /// <summary>
        /// Returns the loads that were not drawn here, flattened across outputs. The caller places
        /// them, and the info item drawn for each such output stands in for them.
        /// </summary>
        private static IList<IOneLineItem> ArrangePowerDrawingDevicesOnPowerSupply(IGrid grid, int row,
            int insertAtColumn, IEnumerable<IOneLinePowerSupplyOutput> powerSupplyOutputs, ref int noOfColumnsAdded)
        {
            IDictionary<IOneLinePowerSupplyOutput, IList<IOneLineItem>> poweredDevicesOnOutputDictionary =
                new Dictionary<IOneLinePowerSupplyOutput, IList<IOneLineItem>>();

            // Despite its name, this holds a column: it is passed as the source column so placed
            // items connect back to the supply's column.
            int powerSupplyRow = insertAtColumn;
            int tempCol = insertAtColumn + noOfColumnsAdded;
            int deviceInsertionColumnCopy = tempCol;
            int ctr = 0;

            bool groupSplitColumnAdded = false;
            int groupSplitExtraColumns = 0;
            foreach (IOneLinePowerSupplyOutput output in powerSupplyOutputs)
            {
                var detectedLoadItemsConnected = false; //B3C-3355. Adding this flag to be used to add data column per output in ESN.
                IList<IOneLineItem> connectedOutputItems = new List<IOneLineItem>();
                //Checking if the IOneLinePowerSupplyOutput contains loads and only if true changed the insertion postion for laod to new otherwise kept as same.
                bool loadItemsConnected = output.OneLinePowerDrawingItems.Any(item => DSizeDrawingHelper
                .CanPlaceItemDirectlyOverPowerSupply(item) == false);

                // When an output holds any AdvancedModularLoadControl, all its items are laid side
                // by side in one row, because ctr only resets after that many items. Otherwise
                // each item takes its own row.
                int maxColumnCountScaleByAllLoads = output.OneLinePowerDrawingItems.Any(d =>
                    d.OneLineItemType == OneLineItemType.AdvancedModularLoadControl)
                    ? output.OneLinePowerDrawingItems.Count
                    : 1;

                foreach (IOneLineItem oneLinePowerDrawingItem in output.OneLinePowerDrawingItems)
                {
                    // Such an output is never drawn item by item: every item is collected once,
                    // and only one FixtureGroup info item is placed for the whole output.
                    if (loadItemsConnected)
                    {
                        if (connectedOutputItems.Contains(oneLinePowerDrawingItem) == false)
                        {
                            connectedOutputItems.Add(oneLinePowerDrawingItem);
                        }

                        if (!detectedLoadItemsConnected)
                        {
                            //B3C-3355, B3C-4601. Changes to accommodate for only 7 rows for loads under partition sensor if the partition sensor uses more than 8 rows. 
                            if (ShouldWrapLoadToNextColumn(row, MaxRowsForColumnWrapInESN))
                            {
                                row = 1;
                                // A column group spreads across several columns, so wrapping past one
                                // needs a new column for each of them.
                                noOfColumnsAdded += groupSplitColumnAdded ? 1 + groupSplitExtraColumns : 1;
                                deviceInsertionColumnCopy = tempCol = insertAtColumn + noOfColumnsAdded;
                                groupSplitColumnAdded = false;
                                groupSplitExtraColumns = 0;
                            }
                            //Adding one info item to represent subsequent data items to power supply.
                            var infoDeviceCount = PlaceOneLineItemInGrid(
                                new OneLineInformationItem(OneLineItemType.FixtureGroup), grid,
                                row, tempCol, powerSupplyRow, false);
                            // Each info device takes two rows.
                            row += infoDeviceCount * 2;
                            detectedLoadItemsConnected = true;
                        }
                    }
                    else
                    {
                        //Accommodate for 7 rows of loads if sensor uses more than 8 rows.
                        if (ShouldWrapLoadToNextColumn(row, MaxRowsForColumnWrapInESN) && ctr == 0)
                        {
                            ctr = 0;
                            row = 1;
                            noOfColumnsAdded += groupSplitColumnAdded ? 1 + groupSplitExtraColumns : 1;
                            deviceInsertionColumnCopy = tempCol = insertAtColumn + noOfColumnsAdded;
                            groupSplitColumnAdded = false;
                            groupSplitExtraColumns = 0;
                        }


                        //B3C-3823, Fix for ESN location of tap panels are not correct. This check was missing. This is consistent with condition in the original method.
                        bool shouldAddConnection = (maxColumnCountScaleByAllLoads == 1 ||
                                                    output.OneLinePowerDrawingItems[0] ==
                                                    oneLinePowerDrawingItem);

                        // Example: three items with an AdvancedModularLoadControl at tempCol 4 go
                        // to columns 4, 5 and 6. Only the first item connects to the supply, and
                        // the others get a line from the column to their left.
                        var deviceCount = PlaceOneLineItemInGrid(oneLinePowerDrawingItem, grid, row, tempCol,
                            powerSupplyRow, shouldAddConnection);

                        if (!shouldAddConnection)
                        {
                            var tempConnector = new ConnectionLine(
                                row, tempCol - 1, //row, col
                                row, tempCol, //toRow, toCol
                                grid, LineType.Solid);
                            grid.Connections.Add(tempConnector);
                        }

                        ctr++;
                        if (ctr == maxColumnCountScaleByAllLoads)
                        {
                            tempCol = deviceInsertionColumnCopy;
                            ctr = 0;
                            // Row moves down by deviceCount + 1, using the count from the last
                            // item in the row.
                            row += (deviceCount + 2) - 1;
                        }
                        else
                        {
                            tempCol++;
                            // The column group is added only once per spread, and the flag later
                            // makes wraps and the final count reserve the extra columns.
                            groupSplitExtraColumns = Math.Max(groupSplitExtraColumns, maxColumnCountScaleByAllLoads - 1);
                            if (!groupSplitColumnAdded && maxColumnCountScaleByAllLoads > 1)
                            {
                                grid.ColumnGroups.Add(CreateColumnGroup(deviceInsertionColumnCopy,
                                    deviceInsertionColumnCopy));
                                groupSplitColumnAdded = true;
                            }
                        }
                    }
                }

                if (connectedOutputItems.Count > 0)
                {
                    // Add throws if the same output appears twice in the sequence.
                    poweredDevicesOnOutputDictionary.Add(new KeyValuePair<IOneLinePowerSupplyOutput, IList<IOneLineItem>>(
                        output, connectedOutputItems));
                }
            }

            // Accounts for the extra columns taken by a spread that was still open when the loop
            // ended.
            if (groupSplitColumnAdded)
                //Bug-3685 Fix for DGMS drawing for invalid combination of Lifts reports internal error - instansiate clumnGroup if not done
            {
                noOfColumnsAdded += groupSplitExtraColumns;
            }

            return new List<IOneLineItem>(
                poweredDevicesOnOutputDictionary.SelectMany(item => item.Value));
        }

        private static void PlaceCompanionsInGrid(IGrid grid, int insertAtColumn,
            ReadOnlyCollection<IOneLineCompanion> companions, ref int noOfColumnsAdded, ref int row,
            int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn)
        {
            // Example: with maxSensorsInColumn 6, a row of 6 fails the first test, so placement
            // restarts at row 0 of a new column.
            if (row > maxSensorsInColumn - 1 || ShouldWrapLoadToNextColumn(row, maxSensorsInColumn))
            {
                row = 0;
                noOfColumnsAdded++;
            }

            // The row returned is the one after the last companion, so the caller continues below
            // them.
            row = PlaceOneLineCompanionInGrid(companions, parentDevice, grid, row, insertAtColumn,
                ref noOfColumnsAdded, deviceInsertedAtColumn);
        }

        /// <summary>
        /// Returns the next free row. With null or empty companions it returns insertAtRow
        /// unchanged and adds no column.
        /// </summary>
        private static int PlaceOneLineCompanionInGrid(ReadOnlyCollection<IOneLineCompanion> companions,
            IOneLineItem connectedDevice, IGrid grid, int insertAtRow, int insertAtColumn, ref int noOfColumnsAdded,
            int deviceInsertedAtColumn)
        {
            int preCompanionRow = 0, preCompanionColumn = 0;
            // The column change stays local; the caller sees wraps only through noOfColumnsAdded.
            insertAtColumn += noOfColumnsAdded;
            if (companions != null && companions.Count > 0)
            {
                // Only the last companion is flagged for the voltage subcomponent.
                companions[companions.Count - 1].ShouldAddVoltageSubComponent = true;
                for (int i = 0; i < companions.Count; i++)
                {
                    // Example: starting at row 4 with four companions, they land at rows 4 and 5,
                    // then at rows 0 and 1 of the next column.
                    if (insertAtRow > MaxLoadsForColumnWrap - 2)
                    {
                        insertAtRow = 0;
                        insertAtColumn++;
                        noOfColumnsAdded++;
                    }

                    grid.AddItemInCellContent(companions[i], insertAtRow, insertAtColumn);
                    LineType lineType = LineType.Solid;
                    ConnectionLine connector = null;
                    // For Dart dimmer or switch control stations, every companion after the first
                    // chains from the previous one, forming a series.
                    if (connectedDevice is OneLineControlStationDevice &&
                        ((OneLineControlStationDevice)connectedDevice).ControlStationDeviceType
                        .IsDartDimmerOrSwitch() && i > 0)
                    {
                        connector = new ConnectionLine(preCompanionRow, preCompanionColumn, //row, col
                            insertAtRow, insertAtColumn, //toRow, toCol
                            grid, lineType, 0);
                    }
                    else
                    {
                        // All other companions connect straight back to the parent device's
                        // column.
                        connector = new ConnectionLine(7 /*Row here would always be 7, centered row.*/,
                            deviceInsertedAtColumn, //row, col
                            insertAtRow, insertAtColumn, //toRow, toCol
                            grid, lineType, 0);
                    }

                    grid.Connections.Add(connector);
                    preCompanionRow = insertAtRow;
                    preCompanionColumn = insertAtColumn;
                    insertAtRow++;
                }
            }

            return insertAtRow;
        }

        /// <summary>
        /// Only the first link that is not a System link and has devices is checked. A load that is
        /// first on a later link, or any source that is not a OneLineProcessor, gives false.
        /// </summary>
        private static bool IsDestinationLoadFirstDeviceOnProcessor(IOneLineItem sourceDevice,
            IOneLineItem destinationLoad)
        {
            bool result = false;
            if (sourceDevice is OneLineProcessor)
            {
                var firstLink = ((IOneLineProcessor)sourceDevice).Links
                    .FirstOrDefault(link => link.LinkType != LinkType.System && link.Devices.Count > 0);
                // On interface types, == compares references, so this asks whether it is the same
                // object.
                if (firstLink != null && firstLink.Devices[0] == destinationLoad)
                    result = true;
            }

            return result;
        }
        #endregion
    }
}
