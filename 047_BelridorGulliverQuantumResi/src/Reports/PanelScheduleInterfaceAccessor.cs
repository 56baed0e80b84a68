/*
 * Supplies the interface column. It returns the suffixed Interface field, under its own localized
 * label and a shared merged header.
 */
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleInterfaceAccessor : PowerPanelColumnAccessor
    {
        public PanelScheduleInterfaceAccessor(int columnWidth)
            : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        public PanelScheduleInterfaceAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier)
        {
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey._INTERFACE_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Gives the same merged header text as the interface quantity accessor, so both columns
        /// can sit under one heading.
        /// </summary>
        public override string MergedHeaderName
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.INTERFACE_LABEL, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Always true, marking the following column as joined under this merged header.
        /// </summary>
        public override bool IsNextColumnMerged
        {
            get
            {
                return true;
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                return dataRow[this.GetCompleteColumnName("Interface")];
            }
            return null;
        }
    }
}
