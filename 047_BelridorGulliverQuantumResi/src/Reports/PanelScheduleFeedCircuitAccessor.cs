/*
 * Fills the feed circuit column. It adds an asterisk when the circuit is wired to an interface and
 * clips the text to two lines. On a group's first row it merges the cell downward over the
 * following rows that share the same feed circuit, module, panel and location.
 */
using System.Data;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleFeedCircuitAccessor : PanelScheduleMergedRowsAccessor
    {
        public PanelScheduleFeedCircuitAccessor(int columnWidth)
        {
            PowerPanelColumnWidth = columnWidth;
        }
        
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.FEED_CKT_LARBEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                string feedCircuit = dataRow["FeedCircuit"].ToString();
                // Only the exact string "True" adds the asterisk, which is what ToString gives for
                // a boolean true.
                if (dataRow["IsFeedCircuitWiredToInterface"].ToString() == bool.TrueString)
                {
                    feedCircuit += "*";
                }
                return StringClipper.TruncateStringToAvailableLines(feedCircuit, 
                                ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                2,
                                ReportUtility.GetFontSize("ReportColumnFontStyle"),
                                 PowerPanelColumnWidth - 15, 0, false);
            }

            return null;
        }
        
        // this accessor will be merged over the panel rows
        public override int GetRowSpan(object parameter, bool firstRow)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null && firstRow)
            {
                var dataTable = dataRow.Table;
                var panelIdColumn = dataTable.Columns["PanelId"];
                var panelLocationColumn = dataTable.Columns["PanelLocation"];
                var moduleNumberColumn = dataTable.Columns["ModuleNumber"];
                var feedCircuitColumn = dataTable.Columns["FeedCircuit"];
                // IndexOf searches the rows one by one, so each first-row call costs time that
                // grows with the table size.
                var indexOfFirstRow = dataTable.Rows.IndexOf(dataRow);
                var span = 1;

                // For example, if rows 4, 5 and 6 share feed circuit "A1" on the same module,
                // panel and location, and row 7 differs, the span is 3. An empty feed circuit
                // stops at once, giving 1.
                foreach (var row in dataTable.Rows.OfType<DataRow>().Skip(indexOfFirstRow + 1))
                {
                    if (string.IsNullOrEmpty(dataRow[feedCircuitColumn].ToString()) ||
                        !string.Equals(dataRow[feedCircuitColumn].ToString(), row[feedCircuitColumn].ToString()) || 
                        !string.Equals(dataRow[moduleNumberColumn].ToString(), row[moduleNumberColumn].ToString()) || 
                        !string.Equals(dataRow[panelIdColumn].ToString(), row[panelIdColumn].ToString()) ||
                        !string.Equals(dataRow[panelLocationColumn].ToString(), row[panelLocationColumn].ToString()))
                    {
                        break;
                    }
                    span++;
                }
                return span;
            }
            // Rows that are not first use the base span.
            return base.GetRowSpan(parameter);
        }
    }
}
