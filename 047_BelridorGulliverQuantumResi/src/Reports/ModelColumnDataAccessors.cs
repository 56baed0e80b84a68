/*
 * Defines report column accessors that turn DataRow items into cells. The ID and integration ID
 * columns measure their text to size the column and let a device row span its component rows. The
 * variable-name and sequence-name columns read a single field and leave sizing to the layout. Each
 * accessor takes its header from the localized strings for the report culture. The two row-span
 * accessors share the same preference check and child-count arithmetic, using column names
 * inherited from ReportColumnAccessor.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Device ID column whose cells can span the rows of the device's components.
    /// </summary>
    public class IDDataAccessorWithRowSpan : ReportColumnAccessor
    {
        /// <summary>
        /// Largest padded width measured so far. It never shrinks, so the column fits its widest ID
        /// across all rows.
        /// </summary>
        private double columnWidth;
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.IDReportHeaderName, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            // Any parameter that is not a DataRow yields null instead of a cell value.
            DataRow Datarow = parameter as DataRow;
            if (parameter is DataRow)
            {
                return Datarow["ID"];
            }

            return null;
        }
        public override GridLength GetColumnWidth(object parameter)
        {
            double textWidth;
            if (parameter != null)
            {
                string columnValue = string.Empty;
                if (parameter is DataRow)
                {
                    columnValue = (parameter as DataRow)["ID"].ToString();
                }
                textWidth = ReportUtility.GetTextWidth(columnValue, "Arial", 15d, FontWeights.Normal);
            }
            else
            {
                // A null parameter measures the header text, so the column is at least as wide as
                // its title. The device-model column returns Auto in this case instead.
                textWidth = ReportUtility.GetTextWidth(this.Name, "Arial", 15d, FontWeights.Normal);
            }
            // Adds 30 units of padding. A header measuring 50 sets the width to 80, and a later ID
            // measuring 60 raises it to 90.
            textWidth = textWidth + 30;
            if (columnWidth < textWidth)
            {
                columnWidth = textWidth;
            }
            return new GridLength(columnWidth);
        }
        public override bool IsIntegrationReportColumnWithRowSpan()
        {
            return true;
        }
        public override int GetRowSpan(object parameter)
        {
            return GetRowSpan(parameter, false);
        }

        public override int GetRowSpan(object parameter, bool firstRow)
        {
            // Component rows are spanned only when the integration report preference reads "1", or
            // always for the first row. Otherwise the base class decides the span.
            if ((parameter is DataRow) &&
                (((PreferenceManager.Instance.GetPreferenceValue("IntegrationReportPreferences", "DisplayIntegrationReportComponentInformation")).ToString() == "1") | firstRow))
            {
                int childCount = int.Parse((parameter as DataRow)[deviceChildCountColumnName].ToString());
                int childIndex = int.Parse((parameter as DataRow)[deviceChildIndexColumnName].ToString());
                // Returns the rows left for this device: child count 3 at child index 0 spans 3
                // rows.
                return (childCount - childIndex);
            }
            return base.GetRowSpan(parameter, firstRow);
        }
    }
    /// <summary>
    /// Integration ID column with the same sizing and row-span rules as the ID column, reading the
    /// "IntegrationID" field.
    /// </summary>
    public class IntegrationIDDataAccessorWithRowSpan : ReportColumnAccessor
    {
        private double columnWidth;
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.IntegrationIDReportHeaderName, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow Datarow = parameter as DataRow;
            if (parameter is DataRow)
            {
                return Datarow["IntegrationID"];
            }

            return null;
        }
        public override GridLength GetColumnWidth(object parameter)
        {
            double textWidth;
            if (parameter != null)
            {
                string columnValue = string.Empty;
                if (parameter is DataRow)
                {
                    columnValue = (parameter as DataRow)["IntegrationID"].ToString();
                }
                textWidth = ReportUtility.GetTextWidth(columnValue, "Arial", 15d, FontWeights.Normal);
            }
            else
            {
                // The header text is measured when no row is given, keeping the column no narrower
                // than its title.
                textWidth = ReportUtility.GetTextWidth(this.Name, "Arial", 15d, FontWeights.Normal);
            }
            textWidth = textWidth + 30;
            if (columnWidth < textWidth)
            {
                columnWidth = textWidth;
            }
            return new GridLength(columnWidth);
        }
        public override bool IsIntegrationReportColumnWithRowSpan()
        {
            return true;
        }
        public override int GetRowSpan(object parameter)
        {
            return GetRowSpan(parameter, false);
        }

        public override int GetRowSpan(object parameter, bool firstRow)
        {
            if ((parameter is DataRow) &&
                (((PreferenceManager.Instance.GetPreferenceValue("IntegrationReportPreferences", "DisplayIntegrationReportComponentInformation")).ToString() == "1") | firstRow))
            {
                int childCount = int.Parse((parameter as DataRow)[deviceChildCountColumnName].ToString());
                int childIndex = int.Parse((parameter as DataRow)[deviceChildIndexColumnName].ToString());
                // For example, child count 5 at child index 2 spans 3 rows. Field values that are
                // not integers make int.Parse throw.
                return (childCount - childIndex);
            }
            return base.GetRowSpan(parameter, firstRow);
        }
    }

    /// <summary>
    /// Variable name column: one field per row and automatic width, with no row-span override of
    /// its own.
    /// </summary>
    public class VariableNameDataAccessor : ReportColumnAccessor
    {
        #region Overridden properties

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.VariableNameReportHeaderName, ReportUtilities.ReportCultureInfo);
            }
        }

        #endregion

        #region Overridden Methods
        /// <summary>
        /// Returns the value for the Column Accessor.
        /// This method assumes that this Data Column Accessor is set to return DataRow type element.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;
            if (dataRow != null)
            {
                // Parameters that are not DataRows give null, so such items show an empty cell.
                return dataRow["VariableName"];
            }
            return null;
        }
        /// <summary>
        /// Get the column width for the Variable Name data column.
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto lets the grid size the column to its content, so no width is stored.
            return GridLength.Auto;
        }
        #endregion
    }

    /// <summary>
    /// Sequence name column that occupies exactly one column and, through the single-argument
    /// overload, one row.
    /// </summary>
    public class SequenceNameDataAccessor : ReportColumnAccessor
    {
        #region Overridden Properties

        public override string Name
        {
            get
            {
                string sequenceNameHeader = VisualIdManager.GetManager().GetString(I18NStringKey.SequenceNameReportHeaderName, ReportUtilities.ReportCultureInfo);
                return sequenceNameHeader;
            }
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// Gets the value for the Sequence Name data column. This method assumes that the data context for this column accessor is a data row.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;
            if (dataRow != null)
            {
                return dataRow["SequenceName"];
            }
            return null;
        }

        /// <summary>
        /// Get the column width for the Sequence Name data column.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

        /// <summary>
        /// Gets the column span value. 
        /// Sequence Name data column spans across one column.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override int GetColumnSpan(object parameter)
        {
            return 1;
        }

        /// <summary>
        /// Fixed at one row, so sequence names never merge across component rows, whatever the
        /// integration preference says.
        /// </summary>
        public override int GetRowSpan(object parameter)
        {
            return 1;
        }
        #endregion
    }

}
