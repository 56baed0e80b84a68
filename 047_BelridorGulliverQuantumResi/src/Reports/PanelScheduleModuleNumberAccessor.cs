/*
 * Fills the module number column. It merges rows through PanelScheduleMergedRowsAccessor and
 * centres the text. The row's RPMType is turned into an EnclosureDeviceSecondaryType, and any
 * abbreviation for it is added to the number between localized opening and closing strings.
 */
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Windows;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleModuleNumberAccessor : PanelScheduleMergedRowsAccessor
    {
        public PanelScheduleModuleNumberAccessor(int columnWidth)
        {
            PowerPanelColumnWidth = columnWidth;
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Module_Num_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;
            string moduleNumber = null;

            if (dataRow != null)
            {
                moduleNumber = dataRow["ModuleNumber"].ToString();
                // Enum.Parse accepts the enum name or its number; any other RPMType value throws.
                var moduleType = ((EnclosureDeviceSecondaryType)Enum.Parse(typeof(EnclosureDeviceSecondaryType), dataRow["RPMType"].ToString())).Abbreviation(ReportUtilities.ReportCultureInfo);

                // For example, module 3 whose type has abbreviation X becomes 3, then the opening
                // string, X and the closing string. A type with no abbreviation leaves just the
                // number.
                if (!string.IsNullOrEmpty(moduleType))
                {
                    moduleNumber += VisualIdManager.GetManager().GetString(I18NStringKey.PP_MODULE_TYPE_BEGINNING)
                                    + moduleType + VisualIdManager.GetManager().GetString(I18NStringKey.PP_MODULE_TYPE_ENDING);
                }
            }

            return moduleNumber;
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
    }
}
