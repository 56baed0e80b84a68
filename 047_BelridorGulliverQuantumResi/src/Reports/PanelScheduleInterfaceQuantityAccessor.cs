/*
 * Supplies the interface quantity column. It returns the suffixed InterfaceQuantity field raw
 * under the localized quantity label, and shares the interface merged header.
 */
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleInterfaceQuantityAccessor : PowerPanelColumnAccessor
    {
        public PanelScheduleInterfaceQuantityAccessor(int columnWidth)
            : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        public PanelScheduleInterfaceQuantityAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier)
        {
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QTY_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override string MergedHeaderName
        {
            get
            {
                // This text must match the interface accessor's MergedHeaderName for the two
                // headers to group together.
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.INTERFACE_LABEL, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                return dataRow[this.GetCompleteColumnName("InterfaceQuantity")];
            }

            return null;
        }
    }
}
