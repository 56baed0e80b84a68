/*
 * Supplies the ballast count cell for each ballast link schedule row and works out how many rows
 * that cell should span, so consecutive rows with the same merged ballast count show as one cell.
 * GetValue reads the BallastCount column of the DataRow it is given. GetRowSpan re-sorts the rows
 * of the same link node into display order and counts the run that starts at the current row. Rows
 * not flagged IsBallastMerged take their span from the base accessor.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// BallastLinkScheduleBallastCountAccessor
    /// </summary>
    public class BallastLinkScheduleBallastCountAccessor : BallastLinkScheduleFixtureGroupAccessor
    {
        /// <summary>
        /// Gets name of accessor
        /// </summary>
        public override string Name => VisualIdManager.GetManager().GetString(I18NStringKey.BallastCount, ReportUtilities.ReportCultureInfo);

        /// <summary>
        /// method to get value bound to accessor
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>value bound to accessor</returns>
        public override object GetValue(object parameter)
        {
            // The row is read only when a parameter was passed; with no parameter the cell value
            // is null.
            DataRow selectedRow = parameter as DataRow;
            if (parameter != null)
            {
                return selectedRow["BallastCount"];
            }

            return null;
        }

        /// <summary>
        /// Get RowSpan for cell
        /// </summary>
        /// <param name="parameter">Cell Data</param>
        /// <param name="firstRow">is first row</param>
        /// <returns>Row Span</returns>
        public override int GetRowSpan(object parameter, bool firstRow)
        {
            int rowSpan = 0;
            if (parameter != null)
            {
                DataRow currentRow = parameter as DataRow;
                DataTable currenttable = currentRow.Table;
                DataColumn IsMergedBallastColumn = currenttable.Columns["IsBallastMerged"];
                bool isBallastMerged = Convert.ToBoolean(currentRow[IsMergedBallastColumn]);
                // Only rows flagged IsBallastMerged take part in merging; for all other rows the
                // span comes from the base class.
                if (isBallastMerged)
                {
                    DataColumn linkNodeIdColumn = currenttable.Columns["LinkNodeID"];
                    DataColumn ballastCountColumn = currenttable.Columns["BallastCount"];
                    // Each OrderBy is stable, so the last key applied is the primary one: rows end
                    // up ordered by AreaFullPath, then ZoneSortOrder, ZoneName, FixtureGroupID,
                    // Voltage, LoadType, Interface, Emergency, Fixture and finally
                    // FixtureQuantity. SkipWhile then drops every row before the current one, so
                    // counting starts at the current row itself.
                    foreach (DataRow row in currenttable
                        .Select("LinkNodeID=" + currentRow[linkNodeIdColumn]?.ToString())
                        .OrderBy(selectedRow => selectedRow.IsNull("FixtureQuantity") ? null : selectedRow["FixtureQuantity"])
                        .ToArray()
                        .OrderBy(selectedRow => selectedRow.IsNull("Fixture") ? null : selectedRow["Fixture"])
                        .ToArray()
                        .OrderBy(selectedRow => selectedRow.IsNull("Emergency") ? null : selectedRow["Emergency"])
                        .ToArray()
                        .OrderBy(selectedRow => selectedRow.IsNull("Interface") ? null : selectedRow["Interface"])
                        .ToArray()
                        .OrderBy(selectedRow => selectedRow.IsNull("LoadType") ? null : selectedRow["LoadType"])
                        .ToArray()
                        .OrderBy(selectedRow => selectedRow.IsNull("Voltage") ? null : selectedRow["Voltage"])
                        .ToArray()
                        .OrderBy(selectedRow => selectedRow.IsNull("FixtureGroupID") ? null : selectedRow["FixtureGroupID"])
                        .ToArray()
                        .OrderBy(selectedRow => selectedRow.IsNull("ZoneName") ? null : selectedRow["ZoneName"])
                        .ToArray()
                        .OrderBy(selectedRow => selectedRow.IsNull("ZoneSortOrder") ? null : selectedRow["ZoneSortOrder"])
                        .ToArray()
                        .OrderBy(selectedRow => selectedRow.IsNull("AreaFullPath") ? null : selectedRow["AreaFullPath"])
                        .ToArray()
                        .SkipWhile(row => row != currentRow))
                    {
                        bool isThisBallastMerged = Convert.ToBoolean(row[IsMergedBallastColumn]);
                        uint thisBallastCount = Convert.ToUInt32(row[ballastCountColumn]);
                        // The run grows while each following row is merged and has the current
                        // row's ballast count, and it stops at the first row that breaks either
                        // rule. Example: merged rows with counts 4, 4, 2, starting at the current
                        // row, give a span of 2.
                        if (isThisBallastMerged && Convert.ToUInt32(currentRow[ballastCountColumn]) == thisBallastCount)
                        {
                            rowSpan++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    return rowSpan;
                }
            }

            return base.GetRowSpan(parameter);
        }

        /// <summary>
        /// Method to get Column width
        /// </summary>
        /// <param name="parameter">parameter</param>
        /// <returns>Width of the column</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }
}
