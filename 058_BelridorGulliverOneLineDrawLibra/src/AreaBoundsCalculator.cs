/*
 * Sizes an area box and decides how much of it fits within a given height.
 * ArrangeChildAndGetBounds packs visible devices, then hidden equipment, into rows of fixed-width
 * columns and stores each one's insertion point. It then adds the load schedule, template and
 * title heights, and records the title bounds and separator points on the decorator.
 * GetAreaTruncateParam reads those insertion points and title bounds, so it must run after
 * ArrangeChildAndGetBounds for the same decorator; it trims zone rows and then whole device rows
 * until the content fits. Y coordinates are negative and grow downward from the top of the box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Result of GetAreaTruncateParam: the total number of visible devices, hidden equipment and
    /// zone table rows, each set against how many of them fit.
    /// </summary>
    internal struct AreaBoundsTruncateParam
    {
        /// <summary>
        /// Total devices in area
        /// </summary>
        internal int TotalControls;
        /// <summary>
        /// Num of devices which get accommodated in area
        /// </summary>
        internal int ControlsToAccommodate; 
        /// <summary>
        /// Total number of equipment in area
        /// </summary>
        internal int TotalEquipments;
        /// <summary>
        /// Calculated number of devices to accommodate area
        /// </summary>
        internal int EquipmentToAccommodate;
        /// <summary>
        /// Both zone counts stay null unless the fixed parts overflowed and the load schedule has a
        /// zone table.
        /// </summary>
        internal int? TotalZoneDataRows;
        internal int? ZoneDataRowsToAccommodate;
        /// <summary>
        /// Check wether area in trimmed.
        /// </summary>
        internal bool IsAreaTrimmed()
        {
            // True when any kind of content has fewer items fitted than exist, and zone rows count
            // only when both zone values are set. For example, 8 controls with 5 fitted gives true
            // even if all equipment fits.
            return TotalControls - ControlsToAccommodate > 0 ||
                   TotalEquipments - EquipmentToAccommodate > 0 ||
                   (TotalZoneDataRows.HasValue && ZoneDataRowsToAccommodate.HasValue &&
                    (TotalZoneDataRows.Value - ZoneDataRowsToAccommodate.Value) > 0);
        }
    }
    public class AreaBoundsCalculator : IAreaIntentItemBoundsCalculator
    {
        /// <summary>
        /// Width is always PageProperties.AreaWidth, and height is summed step by step. Child
        /// insertion points are assigned along the way, so this also changes the child decorators
        /// and the area decorator.
        /// </summary>
        public Bounds ArrangeChildAndGetBounds(AreaControlIntentDecorator areaDecorator)
        {
            Bounds bound = new Bounds { Width = PageProperties.AreaWidth };
            Bounds areaTitleBound = null;
            List<Bounds> areaTitleMinAndMaxBounds = new List<Bounds>();
            double areaHeight = 0d;

            var areaDecoratorChildVisibleControls = areaDecorator.ChildVisibleControls;
            var areaDecoratorChildHiddenEquipments = areaDecorator.ChildHiddenEquipments;

            // Top margin; growingPoint starts just below it, at a negative Y.
            areaHeight += PageProperties.MarginBetweenColumns;
            Point growingPoint = new Point(PageProperties.DeviceMarginFromLeft, -1 * (areaHeight));
            // Places the visible devices starting from growingPoint and returns the height of
            // their rows; an empty list adds zero.
            areaHeight += CalculateFinalHeight(areaDecoratorChildVisibleControls, growingPoint);

            // With both kinds present, a full-width separator line and the hidden-equipment
            // caption are placed at the current depth. The caption height is added before any
            // equipment starts.
            if (areaDecoratorChildVisibleControls.Count > 0 && areaDecoratorChildHiddenEquipments.Count > 0)
            {
                areaHeight += PageProperties.MarginBetweenColumns;
                areaDecorator.DevicesSeparatorPoints = new List<Point>();
                areaDecorator.DevicesSeparatorPoints.Add(new Point(0, -1 * areaHeight));
                areaDecorator.DevicesSeparatorPoints.Add(new Point(PageProperties.AreaWidth, -1 * areaHeight));

                areaDecorator.HiddenEquipmentTextInsertionPoint = new Point(0, -1 * areaHeight);
                areaHeight += PageProperties.HiddenEquipmentTextHeight;
                growingPoint = new Point(PageProperties.DeviceMarginFromLeft, growingPoint.Y - areaHeight);
            }
            else if (areaDecoratorChildVisibleControls.Count > 0 && areaDecoratorChildHiddenEquipments.Count == 0)
            {
                // Just Add MarginTowardsEnd in this block
                areaHeight += PageProperties.MarginBetweenColumns;
                // With no hidden equipment, only a bottom margin is added. The moved growingPoint
                // places nothing, because the next CalculateFinalHeight call gets an empty list.
                growingPoint = new Point(PageProperties.DeviceMarginFromLeft, growingPoint.Y - areaHeight);
            }
            else if (areaDecoratorChildVisibleControls.Count == 0 && areaDecoratorChildHiddenEquipments.Count > 0)
            {
                // Just to add extra insertion point for hidden equipment
                areaHeight += PageProperties.HiddenEquipmentTextHeight;
                // With only hidden equipment, the equipment starts just below the top margin and
                // the caption, and no separator points are set.
                growingPoint = new Point(PageProperties.DeviceMarginFromLeft,
                                         -1 * (PageProperties.MarginBetweenColumns + PageProperties.HiddenEquipmentTextHeight));
            }
            else
            {
                // For an empty area, the top margin is swapped for two small margins. For example,
                // with a column margin of 10 and a small margin of 3, the height so far becomes 10
                // - 10 + 6 = 6.
                areaHeight = areaHeight - PageProperties.MarginBetweenColumns + 2 * (PageProperties.SmallMarginForReport);
            }

            areaHeight += CalculateFinalHeight(areaDecoratorChildHiddenEquipments, growingPoint);
            if (areaDecoratorChildHiddenEquipments.Count > 0)
            {
                // Adds a bottom margin after the hidden equipment, doubled when visible devices
                // are also present.
                areaHeight += areaDecoratorChildVisibleControls.Count > 0 ? (PageProperties.MarginBetweenColumns * 2) : PageProperties.MarginBetweenColumns;
            }
            // The load schedule bound must already hold its height, because it is only read here.
            areaHeight += areaDecorator.LoadScheduleControlIntentDecorator.Bound.Height;
            areaHeight += areaDecorator.AreaTemplateHeight;// add template height
            // calculate area title text length
            if (areaDecorator.HasSimilarAreas)
            {
                // With similar areas, the name is trimmed from the right to half the area width
                // and joined with the similar area names by ", ", with no count limit. A second
                // bound measures the full name with all similar areas, passing NaN as the text
                // height, so the box can be tall enough to list them.
                var similarAreasAsList = areaDecorator.SimilarAreas.ToList();
                areaDecorator.TrimmedDisplayName = DxfReportUtility.GetRightTrimmedText(areaDecorator.DisplayName, PageProperties.AreaWidth / 2, similarAreasAsList, ", ", Int32.MaxValue);
                areaDecorator.AreasToIncludeAsAnnotation = similarAreasAsList;
                areaTitleBound =
                    DxfDrawFactory.GetInstance()
                                  .GetBoundsOfText(areaDecorator.TrimmedDisplayName, PageProperties.DefaultFont,
                                                   PageProperties.TitleTextHeight,
                                                   PageProperties.AreaWidth - (2 * PageProperties.SmallMarginForReport));
                areaTitleMinAndMaxBounds.Add(areaTitleBound);

                Bounds areaTitleMaxBound =
                    DxfDrawFactory.GetInstance()
                                  .GetBoundsOfText(
                                      DxfReportUtility.EscapeSpecicalChars(areaDecorator.DisplayNameWithSimilarAreas),
                                      PageProperties.DefaultFont, Double.NaN,
                                      PageProperties.AreaWidth - (2 * PageProperties.SmallMarginForReport));
                areaTitleMinAndMaxBounds.Add(areaTitleMaxBound);
            }
            else
            {
                // Without similar areas, the escaped name is trimmed from the left to the usable
                // width, which is the area width less a small margin on each side, and only one
                // title bound results.
                areaDecorator.TrimmedDisplayName =
                    DxfReportUtility.GetLeftTrimmedText(DxfReportUtility.EscapeSpecicalChars(areaDecorator.DisplayName),
                                                   PageProperties.AreaWidth - 2 * PageProperties.SmallMarginForReport,
                                                    166);
                areaTitleBound = DxfDrawFactory.GetInstance().GetBoundsOfText(areaDecorator.TrimmedDisplayName, PageProperties.DefaultFont, PageProperties.TitleTextHeight, PageProperties.AreaWidth - (2 * PageProperties.SmallMarginForReport));
                areaTitleMinAndMaxBounds.Add(areaTitleBound);
            }
            // The first bound is the minimum title bound and gets a small margin above and below.
            // A second bound, when present, is the maximum and gets one small margin. Both Bounds
            // objects are changed in place.
            if (areaTitleMinAndMaxBounds != null && areaTitleMinAndMaxBounds.Count > 0)
            {
                areaDecorator.AreaTitleMinBound = areaTitleMinAndMaxBounds.FirstOrDefault();
                areaDecorator.AreaTitleMinBound.Height += (2 * PageProperties.SmallMarginForReport);
                if (areaTitleMinAndMaxBounds.Count == 2)
                {
                    areaDecorator.AreaTitleMaxBound = areaTitleMinAndMaxBounds.LastOrDefault();
                    areaDecorator.AreaTitleMaxBound.Height += PageProperties.SmallMarginForReport;
                }
            }
            // Title space uses the maximum bound when it is set and the minimum bound otherwise;
            // the same condition sets PrintAllSimilarAreasWithinAreaBox.
            areaHeight += areaDecorator.AreaTitleMaxBound != null
                              ? areaDecorator.AreaTitleMaxBound.Height
                              : areaDecorator.AreaTitleMinBound.Height;
            areaDecorator.PrintAllSimilarAreasWithinAreaBox = areaDecorator.AreaTitleMaxBound != null;
            bound.Height = areaHeight;
            return bound;
        }

        /// <summary>
        /// Packs devices from left to right into rows of NumberOfDevicePerArea fixed-width columns,
        /// setting each device's InsertionPoint. Returns the summed height of all rows, with one
        /// column margin between rows.
        /// </summary>
        private double CalculateFinalHeight(IList<DeviceControlIntentDecorator> deviceDecorators, Point startingPoint)
        {
            double height = 0;
            double bigHiddenEquipmentHeight = 0;
            int remainingspace = PageProperties.NumberOfDevicePerArea;
            double fixedWidth = PageProperties.FixedDeviceColumnWidthInArea;

            for (int i = 0; i < deviceDecorators.Count; i++)
            {
                // just to get number of column it will acccupy
                var colToOccupy = (int)Math.Ceiling(deviceDecorators[i].Bound.Width / fixedWidth);
                // When the row is full, the finished row's height plus a margin is added to the
                // total. The start point moves down by the same amount to the next row's left
                // edge, and i-- retries the same device there.
                if (remainingspace < colToOccupy && remainingspace < PageProperties.NumberOfDevicePerArea)
                {
                    remainingspace = PageProperties.NumberOfDevicePerArea;
                    bigHiddenEquipmentHeight += height + PageProperties.MarginBetweenColumns;

                    startingPoint = new Point(PageProperties.DeviceMarginFromLeft, startingPoint.Y - height - PageProperties.MarginBetweenColumns);
                    height = 0d;

                    i--;
                }
                else
                {
                    var factoredWidth = fixedWidth * colToOccupy;
                    // InsertionPoint X is the centre of the device's span, counting the margins
                    // between its columns, and Y is the row top. Example: column width 100, margin
                    // 10 and 2 columns give an offset of (200 + 10) / 2 = 105 from the row
                    // position.
                    deviceDecorators[i].InsertionPoint = new Point(startingPoint.X + (factoredWidth + ((colToOccupy - 1) * PageProperties.MarginBetweenColumns)) / 2, startingPoint.Y);

                    // Advances past the span plus one margin per column occupied, which here is
                    // 200 + 20 = 220.
                    startingPoint = new Point(startingPoint.X + factoredWidth + (PageProperties.MarginBetweenColumns * colToOccupy), startingPoint.Y);

                    // A row's height is the height of its tallest device.
                    if (deviceDecorators[i].Bound.Height > height)
                    {
                        height = deviceDecorators[i].Bound.Height;
                    }
                    remainingspace = remainingspace - colToOccupy;
                }
            }
            // The last, unfinished row is added without a trailing margin.
            bigHiddenEquipmentHeight += height;

            return bigHiddenEquipmentHeight;
        }

        /// <summary>
        /// Works out how many zone rows, visible devices and hidden equipment fit within
        /// availableHeight. Items are added in display order, and counting stops at the first row
        /// that overflows. Relies on the InsertionPoint values and title bounds set by
        /// ArrangeChildAndGetBounds.
        /// </summary>
        internal AreaBoundsTruncateParam GetAreaTruncateParam(AreaControlIntentDecorator areaToDraw, double availableHeight)
        {
            int totalControlForArea = 0;
            int totalHiddenEquipments = 0;
            int? totalZoneRowAccommodated = null;
            int? totalZoneRowCount = null;
            double areaTitleHeight = areaToDraw.AreaTitleMaxBound != null
                              ? areaToDraw.AreaTitleMaxBound.Height
                              : areaToDraw.AreaTitleMinBound.Height;
            // Starts with the fixed parts: the title (maximum bound if set), the template, the
            // load schedule and two margins.
            double areaHeight = areaTitleHeight;
            areaHeight += areaToDraw.AreaTemplateHeight;
            areaHeight += areaToDraw.LoadScheduleControlIntentDecorator.Bound.Height + PageProperties.SmallMarginForReport + PageProperties.MarginBetweenColumns;//template + load schedule height

            //Zone table Data
            if (areaHeight > availableHeight && areaToDraw.LoadScheduleControlIntentDecorator.ZoneTable != null)
            {
                // Zone rows are dropped only when the fixed parts alone overflow. Each pass
                // subtracts the height of the table's last data row from both the running height
                // and the load schedule bound, which is shrunk in place, and counts one row fewer.
                // This repeats until the content fits or the count reaches zero.
                totalZoneRowAccommodated = areaToDraw.LoadScheduleControlIntentDecorator.ZoneTable.BelridorDataRows.Count;
                totalZoneRowCount = totalZoneRowAccommodated;
                while ((areaHeight) > availableHeight && totalZoneRowAccommodated > 0)
                {
                    var lastZone =
                        areaToDraw.LoadScheduleControlIntentDecorator.ZoneTable.BelridorDataRows.LastOrDefault();
                    if (lastZone != null)
                    {
                        areaHeight -= lastZone.Height;
                        areaToDraw.LoadScheduleControlIntentDecorator.Bound.Height -= lastZone.Height;
                        totalZoneRowAccommodated = totalZoneRowAccommodated - 1;
                    }
                }
            }

            // The space content would have on an otherwise empty page: the maximum height less the
            // title, the template and two column margins. Used to spot rows that could never fit
            // anywhere.
            var areaMaxContentHeight = PageProperties.MaxHeight - areaTitleHeight - areaToDraw.AreaTemplateHeight - (2 * PageProperties.MarginBetweenColumns);
            //Loop for visible controls
            var groupColumnNumberWisedVisibleControls = areaToDraw.ChildVisibleControls.GroupBy(item => item.InsertionPoint.Y);
            // Devices in one packed row share an InsertionPoint.Y, so each group is one row, and
            // each row adds its tallest device plus a margin.
            foreach (var groupColumnNumberWisedVisibleControl in groupColumnNumberWisedVisibleControls)
            {
                var maxHeightForAGroup =
                    groupColumnNumberWisedVisibleControl.Max(item => item.Bound.Height);
                areaHeight += maxHeightForAGroup + PageProperties.MarginBetweenColumns;
                // Counting stops at the first overflowing row. If the zone table was not trimmed
                // or has no rows, and this is the first row, and it is taller than any page could
                // hold, the row is counted anyway so that at least one row is drawn.
                if (areaHeight > availableHeight)
                {
                    //Overwrite when no zone rows were counted and maxHeight of is larger than available height then at-least draw one line.
                    if ((!totalZoneRowCount.HasValue || totalZoneRowCount.Value == 0)
                        && maxHeightForAGroup >areaMaxContentHeight
                        && groupColumnNumberWisedVisibleControl.SequenceEqual(groupColumnNumberWisedVisibleControls.First()))
                    {
                        totalControlForArea += groupColumnNumberWisedVisibleControl.Count();
                    }
                    break;
                }
                totalControlForArea += groupColumnNumberWisedVisibleControl.Count();
            }

            //Loop for Hiddenequipments
            areaHeight += PageProperties.VerticalMarginOfHiddenEquipmentText + PageProperties.MarginBetweenColumns + PageProperties.HiddenEquipmentTextHeight;
            //Loop for Hidden equipments and decide are some hidden equipments get accommodated or not
            if (areaHeight < availableHeight) // Some hidden equipments may get fit
            {
                // Hidden equipment is tried only if room remains after the caption, and is counted
                // row by row as above. Its at-least-one-row rule also requires that no visible
                // device was counted and that the zone table was not trimmed or has no rows.
                var groupColumnNumberWisedHiddenEquipments = areaToDraw.ChildHiddenEquipments.GroupBy(item => item.InsertionPoint.Y);
                foreach (var groupColumnNumberWisedHiddenEquipment in groupColumnNumberWisedHiddenEquipments)
                {
                    var maxHeightForAGroup = groupColumnNumberWisedHiddenEquipment.Max(item =>item.Bound.Height);
                    areaHeight += maxHeightForAGroup + PageProperties.MarginBetweenColumns;
                    if (areaHeight > availableHeight)
                    {
                        //Overwrite when nothing was placed and maxHeight of hidden equipment is larger than available height then at-least draw one line.
                        if ((totalControlForArea == 0)
                            && (!totalZoneRowCount.HasValue || totalZoneRowCount.Value == 0)
                            && maxHeightForAGroup > areaMaxContentHeight
                            && groupColumnNumberWisedHiddenEquipment.SequenceEqual(groupColumnNumberWisedHiddenEquipments.First()))
                        {
                            totalHiddenEquipments += groupColumnNumberWisedHiddenEquipment.Count();
                        }
                        break;
                    }
                    totalHiddenEquipments += groupColumnNumberWisedHiddenEquipment.Count();
                }
            }

            // Totals come straight from the decorator's lists, so IsAreaTrimmed can compare the
            // fitted counts against them.
            return new AreaBoundsTruncateParam()
            {
                TotalControls = areaToDraw.ChildVisibleControls.Count,
                ControlsToAccommodate = totalControlForArea,
                TotalEquipments = areaToDraw.ChildHiddenEquipments.Count,
                EquipmentToAccommodate = totalHiddenEquipments,
                TotalZoneDataRows = totalZoneRowCount,
                ZoneDataRowsToAccommodate = totalZoneRowAccommodated,
            };
        }
    }
}
