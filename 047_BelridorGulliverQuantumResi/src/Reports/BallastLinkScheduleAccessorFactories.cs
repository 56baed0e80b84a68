/*
 * Supplies the columns of a report of rows from a DataTable. Each accessor gives a localized
 * header, reads one column of a DataRow as the cell value, and fixes a column width. Five columns
 * merge cells vertically. The area, zone and fixture-group rules sort the rows that share a
 * LinkNodeID into the report's order, start at the current row, and count how many following rows
 * keep the same values. Every row-span computation repeats one ordering: area path, then zone sort
 * order, zone name, fixture group, voltage, load type, interface, emergency, fixture and quantity.
 * The counts are right only while the report lists rows in that same order.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    #region Ballast Link Schedule

    /// <summary>
    /// Location column whose cells merge across consecutive rows of one link that share the same
    /// AreaFullPath.
    /// </summary>
    public class BallastLinkScheduleAreaFullPathAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the display name for this column header.
        /// </summary>
        public override string Name
        {
            get
            {
                // The header text is looked up in the report culture each time the property is
                // read, so it follows any change to that culture.
                return VisualIdManager.GetManager().GetString(I18NStringKey.KeyBallastScheduleLocationColumnHeader, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>Gets the object value for this column header.</summary>
        /// <param name="parameter">The parameter value that was passed to generateReportDocument</param>
        /// <returns>
        /// Return null if there is no data for this column.
        /// </returns>
        public override object GetValue(object parameter)
        {
            // A non-null parameter is expected to be a DataRow; the path is converted to a string,
            // unlike the other columns, which return the raw cell object.
            DataRow row = parameter as DataRow;
            return (parameter == null) ? null : row["AreaFullPath"].ToString();
        }

        public double Width { get; set; }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed at 300 units, so long area paths do not widen the table.
            return new GridLength(300);
        }

        /// <summary>
        /// Returns the span for every row it is asked about, not only the first row of a block;
        /// firstRow is not consulted here.
        /// </summary>
        public override int GetRowSpan(object parameter, bool firstRow)
        {
            // Only the count of this list is used; it gathers the area paths of the rows that
            // belong to the current row's block.
            var cellRowSpans = new List<string>();

            if (parameter != null)
            {
                var currentRow = parameter as DataRow;
                var table = currentRow.Table;
                var columnAreaFullPath = table.Columns["AreaFullPath"];
                var columnLinkNodeID = table.Columns["LinkNodeID"];
                
                // Select builds a new array, so sorting it leaves the table's own row order alone.
                // OrderBy is stable, so the last call is the primary key and each earlier call
                // breaks ties. The effective order is AreaFullPath, ZoneSortOrder, ZoneName,
                // FixtureGroupID and so on, down to FixtureQuantity. SkipWhile compares row
                // references and drops every row sorted before the current one.
                foreach (var row in table.Select("LinkNodeID=" + currentRow[columnLinkNodeID]?.ToString()) // LEAQG-8987: Select() returns a new Array, hence orginal table unmutated
                                         .OrderBy(selectedRow => selectedRow.IsNull("FixtureQuantity") ? null : selectedRow["FixtureQuantity"])
                                         .OrderBy(selectedRow => selectedRow.IsNull("Fixture") ? null : selectedRow["Fixture"])
                                         .OrderBy(selectedRow => selectedRow.IsNull("Emergency") ? null : selectedRow["Emergency"])
                                         .OrderBy(selectedRow => selectedRow.IsNull("Interface") ? null : selectedRow["Interface"])
                                         .OrderBy(selectedRow => selectedRow.IsNull("LoadType") ? null : selectedRow["LoadType"])
                                         .OrderBy(selectedRow => selectedRow.IsNull("Voltage") ? null : selectedRow["Voltage"])
                                         .OrderBy(selectedRow => selectedRow.IsNull("FixtureGroupID") ? null : selectedRow["FixtureGroupID"])
                                         .OrderBy(selectedRow => selectedRow.IsNull("ZoneName") ? null : selectedRow["ZoneName"])
                                         .OrderBy(selectedRow => selectedRow.IsNull("ZoneSortOrder") ? null : selectedRow["ZoneSortOrder"])
                                         .OrderBy(selectedRow => selectedRow.IsNull("AreaFullPath") ? null : selectedRow["AreaFullPath"])
                                         .SkipWhile(row => row != currentRow))
                {
                    // Compared as strings, so a DBNull path and an empty path count as the same
                    // area.
                    var fullPath = row[columnAreaFullPath].ToString();

                    // The first row with a different path ends the block. Example in sorted order
                    // A, A, B: the first A gets 2, the second A gets 1, and B gets 1.
                    if (currentRow[columnAreaFullPath].ToString() != fullPath)
                        break;

                    cellRowSpans.Add(fullPath);
                }

                // The loop always includes the current row itself when it is found, so a row of
                // the link yields at least 1.
                return cellRowSpans.Count;
            }

            // A null parameter gets the base class span.
            return base.GetRowSpan(parameter);
        }
    }

    /// <summary>
    /// Zone column whose cells merge across consecutive rows of one link with the same area path
    /// and zone name.
    /// </summary>
    public class BallastLinkScheduleZoneNameAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the display name for this column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.KeyZone, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>Gets the object value for this column header.</summary>
        /// <param name="parameter">The parameter value that was passed to generateReportDocument</param>
        /// <returns>
        /// Return null if there is no data for this column.
        /// </returns>
        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            return (parameter == null) ? null : row["ZoneName"];
        }

        public double Width { get; set; }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

        /// <summary>
        /// Walks the same sorted sequence as the area column but stops when either the area path or
        /// the zone name changes. Example: within area A, zones Z1, Z1, Z2 give spans of 2, 1 and
        /// 1.
        /// </summary>
        public override int GetRowSpan(object parameter)
        {
            if (parameter != null)
            {
                var cellRowSpans = new List<string>();
                // The flag stays false when the current row is missing from the selected rows, and
                // the method then falls back to the base span instead of returning 0.
                var previousCellIsCurrentRow = false;
                DataRow currentRow = parameter as DataRow;
                var table = currentRow.Table;
                var columnZoneName = table.Columns["ZoneName"];
                var columnAreaFullPath = table.Columns["AreaFullPath"];
                var columnLinkNodeID = table.Columns["LinkNodeID"];
                
                // Keeps the area column's sort keys in the same order, so zone blocks nest inside
                // area blocks.
                foreach (var row in table.Select("LinkNodeID=" + currentRow[columnLinkNodeID]?.ToString()) // LEAQG-8987: Select() returns a new Array, hence orginal table unmutated
                                        .OrderBy(selectedRow => selectedRow.IsNull("FixtureQuantity") ? null : selectedRow["FixtureQuantity"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("Fixture") ? null : selectedRow["Fixture"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("Emergency") ? null : selectedRow["Emergency"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("Interface") ? null : selectedRow["Interface"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("LoadType") ? null : selectedRow["LoadType"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("Voltage") ? null : selectedRow["Voltage"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("FixtureGroupID") ? null : selectedRow["FixtureGroupID"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("ZoneName") ? null : selectedRow["ZoneName"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("ZoneSortOrder") ? null : selectedRow["ZoneSortOrder"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("AreaFullPath") ? null : selectedRow["AreaFullPath"])
                                         .SkipWhile(row => row != currentRow))
                {
                    var zone = row[columnZoneName].ToString();
                    var fullPath = row[columnAreaFullPath].ToString();

                    // Checking the area as well as the zone keeps a zone name that is reused in
                    // two areas from merging across the area boundary.
                    if (currentRow[columnAreaFullPath].ToString() != fullPath || currentRow[columnZoneName].ToString() != zone)
                        break;
                    
                    // After SkipWhile, the first row reached is the current row whenever it was
                    // found, so this marks that the walk really started at it.
                    if (row == currentRow && cellRowSpans.Count == 0)
                        previousCellIsCurrentRow = true;

                    // Only the count matters; the concatenated text is not read.
                    cellRowSpans.Add(fullPath + zone);
                }

                // Returns the number of consecutive rows, counting the current one, before the
                // area or zone changes.
                if (previousCellIsCurrentRow)
                    return cellRowSpans.Count;
            }

            // Used for a null parameter or when the current row was not among the link's rows.
            return base.GetRowSpan(parameter);
        }

        /// <summary>
        /// Sends the two-argument overload to the one-argument span whenever the parameter is a
        /// DataRow, so firstRow has no effect on the result.
        /// </summary>
        public override int GetRowSpan(object parameter, bool firstRow)
        {
            if (parameter is DataRow)
            {
                return GetRowSpan(parameter);
            }

            return base.GetRowSpan(parameter, firstRow);
        }
    }

    /// <summary>
    /// Voltage column with a plain cell per row and no merging.
    /// </summary>
    public class BallastLinkScheduleVoltageAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the display name for this column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.KeyVoltsColumnHeader, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>Gets the object value for this column header.</summary>
        /// <param name="parameter">The parameter value that was passed to generateReportDocument</param>
        /// <returns>
        /// Return null if there is no data for this column.
        /// </returns>
        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            return (parameter == null) ? null : row["Voltage"];
        }

        /// <summary>
        /// Fixed at 56 units.
        /// </summary>
        public override System.Windows.GridLength GetColumnWidth(object parameter)
        {
            return new System.Windows.GridLength(56);
        }
    }

    /// <summary>
    /// Load-type column with a plain cell per row and an automatic width.
    /// </summary>
    public class BallastLinkScheduleLoadTypeAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the display name for this column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.KeyLoadTypeColumnHeader, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>Gets the object value for this column header.</summary>
        /// <param name="parameter">The parameter value that was passed to generateReportDocument</param>
        /// <returns>
        /// Return null if there is no data for this column.
        /// </returns>
        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            return (parameter == null) ? null : row["LoadType"];
        }

        public override System.Windows.GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }

    /// <summary>
    /// Interface column with a plain cell per row and an automatic width.
    /// </summary>
    public class BallastLinkScheduleInterfaceAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the display name for this column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.KeyIEA_Interface, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>Gets the object value for this column header.</summary>
        /// <param name="parameter">The parameter value that was passed to generateReportDocument</param>
        /// <returns>
        /// Return null if there is no data for this column.
        /// </returns>
        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            return (parameter == null) ? null : row["Interface"];
        }

        public override System.Windows.GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }

    /// <summary>
    /// Emergency column with a plain cell per row and a fixed width of 80 units.
    /// </summary>
    public class BallastLinkScheduleEmergencyAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the display name for this column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.KeyFFE_Emergency, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>Gets the object value for this column header.</summary>
        /// <param name="parameter">The parameter value that was passed to generateReportDocument</param>
        /// <returns>
        /// Return null if there is no data for this column.
        /// </returns>
        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            return (parameter == null) ? null : row["Emergency"];
        }

        public override System.Windows.GridLength GetColumnWidth(object parameter)
        {
            return new System.Windows.GridLength(80);
        }
    }

    /// <summary>
    /// Base for the fixture and quantity columns: merges cells across rows that share a nonzero
    /// FixtureGroupID within one link, area and zone.
    /// </summary>
    public class BallastLinkScheduleFixtureGroupAccessor : ReportColumnAccessor
    {

        /// <summary>
        /// Returns the base span when the parameter is null or FixtureGroupID is zero, so ungrouped
        /// rows never merge.
        /// </summary>
        public override int GetRowSpan(object parameter)
        {
            if (parameter != null)
            {
                var currentRow = parameter as DataRow;
                // Field<uint> requires the LinkNodeID and FixtureGroupID columns to hold uint
                // values.
                if (currentRow.Field<uint>("FixtureGroupID") > 0)
                {
                    // Filters to the current row's link, area and zone, then sorts by the fixture
                    // keys. FixtureGroupID is the primary key because it is ordered last. The rows
                    // from the current row on are kept and those with the same group ID are
                    // counted. Because the group is the primary key, those rows are contiguous.
                    // Example: groups 3, 3, 3, 5 give the first 3 a span of 3 and the second 3 a
                    // span of 2.
                    return currentRow.Table.AsEnumerable()
                                        .Where(row => row.Field<uint>("LinkNodeID") == currentRow.Field<uint>("LinkNodeID"))
                                        .Where(row => string.Equals(row.Field<string>("AreaFullPath"), currentRow.Field<string>("AreaFullPath")))
                                        .Where(row => string.Equals(row.Field<string>("ZoneName"), currentRow.Field<string>("ZoneName")))
                                        .OrderBy(selectedRow => selectedRow.IsNull("FixtureQuantity") ? null : selectedRow["FixtureQuantity"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("Fixture") ? null : selectedRow["Fixture"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("Emergency") ? null : selectedRow["Emergency"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("Interface") ? null : selectedRow["Interface"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("LoadType") ? null : selectedRow["LoadType"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("Voltage") ? null : selectedRow["Voltage"])
                                        .OrderBy(selectedRow => selectedRow.IsNull("FixtureGroupID") ? null : selectedRow["FixtureGroupID"])
                                        .SkipWhile(row => row != currentRow)
                                        .Where(row => row.Field<uint>("FixtureGroupID") == currentRow.Field<uint>("FixtureGroupID"))
                                        .Count();
                }
            }

            // Covers a null parameter and rows with no fixture group.
            return base.GetRowSpan(parameter);
        }

        /// <summary>
        /// Like the zone column, it ignores firstRow for DataRow parameters and always returns the
        /// group count.
        /// </summary>
        public override int GetRowSpan(object parameter, bool firstRow)
        {
            if (parameter is DataRow)
            {
                return GetRowSpan(parameter);
            }

            return base.GetRowSpan(parameter, firstRow);
        }
    }

    /// <summary>
    /// Fixture column that inherits the fixture-group row span, so one fixture name spans its whole
    /// group.
    /// </summary>
    public class BallastLinkScheduleFixtureAccessor : BallastLinkScheduleFixtureGroupAccessor
    {
        /// <summary>
        /// Gets the display name for this column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.KeyBallastScheduleFixtureColumnHeader, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>Gets the object value for this column header.</summary>
        /// <param name="parameter">The parameter value that was passed to generateReportDocument</param>
        /// <returns>
        /// Return null if there is no data for this column.
        /// </returns>
        public override object GetValue(object parameter)
        {
            // Returns the raw cell object, which may be DBNull rather than null when the row has
            // no fixture.
            DataRow row = parameter as DataRow;
            return (parameter == null) ? null : row["Fixture"];
        }

        public override System.Windows.GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }

    /// <summary>
    /// Quantity column that inherits the fixture-group row span, so it merges over the same rows as
    /// the fixture column.
    /// </summary>
    public class BallastLinkScheduleFixtureQuantityAccessor : BallastLinkScheduleFixtureGroupAccessor
    {
        /// <summary>
        /// Gets the display name for this column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.KeyQty, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>Gets the object value for this column header.</summary>
        /// <param name="parameter">The parameter value that was passed to generateReportDocument</param>
        /// <returns>
        /// Return null if there is no data for this column.
        /// </returns>
        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            // Returns the raw quantity object without formatting.
            return (parameter == null) ? null : row["FixtureQuantity"];
        }

        public override System.Windows.GridLength GetColumnWidth(object parameter)
        {
            // Fixed at 60 units.
            return new System.Windows.GridLength(60);
        }
    }
    #endregion
}
