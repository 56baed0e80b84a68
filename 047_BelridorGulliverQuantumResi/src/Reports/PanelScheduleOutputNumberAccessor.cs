/*
 * Supplies the output number column. It returns the raw OutputNumber field centred under the
 * breaker number label. The field name is fixed and only the width is set.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleOutputNumberAccessor : PowerPanelColumnAccessor
    {
        public PanelScheduleOutputNumberAccessor(int columnWidth)
        {
            PowerPanelColumnWidth = columnWidth;
        }

        public override string Name
        {
            get
            {
                // Uses the same header text as the breaker number column.
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Breaker_Num_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                // The raw value is returned without clipping and may be DBNull.
                return dataRow["OutputNumber"];
            }

            return null;
        }

        // since the output number column will be merged and the row textblock will be nested inside a grid
        // the style needs to be set with an insance of textblock
        public override string Style
        {
            get
            {
                return "PowerPanelCenterAlignCellStyle";
            }
        }
    }
}
