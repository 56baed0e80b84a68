/*
 * Supplies the breaker number column. It returns the suffixed Breakernumber field unchanged, under
 * the localized breaker label.
 */
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleBreakerNumberAccessor : PowerPanelColumnAccessor
    {
        public PanelScheduleBreakerNumberAccessor(int columnWidth)
            : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        public PanelScheduleBreakerNumberAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier)
        {
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Breaker_Num_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                // The raw cell value is returned as is, so it may be DBNull; it is not clipped.
                return dataRow[this.GetCompleteColumnName("Breakernumber")];
            }

            return null;
        }
    }
}
