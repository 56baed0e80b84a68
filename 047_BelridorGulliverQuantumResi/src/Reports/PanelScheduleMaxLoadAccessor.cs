/*
 * Fills the maximum-load column with centred text. An empty load is shown as a dash. Rows merge
 * the way PanelScheduleMergedRowsAccessor decides, except on QS DIN-rail panels, where each row
 * stays separate.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleMaxLoadAccessor : PanelScheduleMergedRowsAccessor
    {
        public PanelScheduleMaxLoadAccessor(int columnWidth)
        {
            PowerPanelColumnWidth = columnWidth;
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Max_Load_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                // A DBNull or empty string prints as "-"; any other value is returned raw.
                if (string.IsNullOrEmpty(dataRow["MaxLoad"].ToString()))
                {
                    return "-";
                }
                else
                {
                    return dataRow["MaxLoad"];
                }
            }

            return null;
        }

        // since the module number column will be merged and the row textblock will be nested inside a grid
        // the style needs to be set with an insance of textblock
        public override string Style
        {
            get
            {
                return "PowerPanelCenterAlignCellStyle";
            }
        }

        public override int GetRowSpan(object parameter, bool firstRow)
        {
            DataRow dataRow = parameter as DataRow;

            // QS DIN-rail rows always span one row, overriding the module-based span in the base
            // class.
            if (dataRow != null && EnclosureTypeExtensionMethods.IsQSDinRailPanel((EnclosureType)Convert.ToInt32(dataRow["EnclosureType"], CultureInfo.InvariantCulture)))
            {
                return 1;
            }

            return base.GetRowSpan(parameter, firstRow);
        }
    }
}
