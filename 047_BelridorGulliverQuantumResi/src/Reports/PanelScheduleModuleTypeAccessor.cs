/*
 * Fills the module type column. It returns the row's ModuleType text centred, and merges rows
 * across a module the way PanelScheduleMergedRowsAccessor decides.
 */
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleModuleTypeAccessor : PanelScheduleMergedRowsAccessor
    {
        public PanelScheduleModuleTypeAccessor(int columnWidth)
        {
            PowerPanelColumnWidth = columnWidth;
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Module_Type_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;
            string moduleType = null;

            if (dataRow != null)
            {
                // ToString turns DBNull into an empty string. For anything that is not a DataRow
                // the value stays null.
                moduleType = dataRow["ModuleType"].ToString();
            }

            return moduleType;
        }

        // since the module type column will be merged and the row textblock will be nested inside a grid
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
