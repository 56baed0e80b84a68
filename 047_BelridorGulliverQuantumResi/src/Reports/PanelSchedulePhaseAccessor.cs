/*
 * Supplies the phase column, which derives from ReportColumnAccessor directly and keeps its own
 * width. On DALI XP switching rows whose RPMType is not QSN_HH_ELV, the first row's phase cell
 * merges down to the end of its block of four outputs. It repeats the heavier top border at each
 * block start that the power panel base uses.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelSchedulePhaseAccessor : ReportColumnAccessor
    {
        protected int PowerPanelPhaseColumnWidth { get; set; }

        public PanelSchedulePhaseAccessor(int columnWidth)
        {
            PowerPanelPhaseColumnWidth = columnWidth;
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Phase_LABEL_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override int GetRowSpan(object parameter, bool firstRow)
        {
            DataRow dataRow = parameter as DataRow;
            // The base span is kept for rows that do not match the rule below.
            int mergeCount = base.GetRowSpan(parameter, firstRow);

            if (dataRow != null && firstRow)
            {
                if (IsNotXPSwitchingRow(dataRow))
                {
                    // Merges to the end of the block: output 6 gives 6 % 4 = 2 and spans 3 rows
                    // (6, 7 and 8), while output 4 gives 0 and spans 1.
                    switch (Convert.ToInt32(dataRow["OutputNumber"], CultureInfo.InvariantCulture) % 4)
                    {
                        case 0:
                            mergeCount = 1;
                            break;
                        case 1:
                            mergeCount = 4;
                            break;
                        case 2:
                            mergeCount = 3;
                            break;
                        case 3:
                            mergeCount = 2;
                            break;
                    }
                }
            }
            // The span is capped at the table's row count, so a 3-row table never gets more than
            // 3.
            return dataRow != null ? Math.Min(mergeCount, dataRow.Table.Rows.Count) : mergeCount;
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                return dataRow["Phase"];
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

        /// <summary>
        /// Same rule as the power panel base class, repeated because this class does not derive
        /// from it.
        /// </summary>
        public override Thickness BorderThickness(object parameter)
        {
            DataRow datarow = parameter as DataRow;

            if (datarow != null)
            {
                if (Convert.ToInt32(datarow["EnclosureType"], CultureInfo.InvariantCulture) == Convert.ToInt32(EnclosureType.DALI_XP_Switching, CultureInfo.InvariantCulture))
                {
                    if (Convert.ToInt32(datarow["OutputNumber"], CultureInfo.InvariantCulture) % 4 == 1)
                    {
                        return new Thickness(0.5, 1.5, 0.5, 0.5); //top border must be 1.5 pixel
                    }
                }
            }

            return base.BorderThickness(parameter);
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(PowerPanelPhaseColumnWidth);
        }

        /// <summary>
        /// Returns true only for DALI XP switching rows whose RPMType is not QSN_HH_ELV, as stated
        /// in the method body.
        /// </summary>
        private static bool IsNotXPSwitchingRow(DataRow dataRow)
        {
            return Convert.ToInt32(dataRow["EnclosureType"], CultureInfo.InvariantCulture) == Convert.ToInt32(EnclosureType.DALI_XP_Switching, CultureInfo.InvariantCulture)
                && Convert.ToInt32(dataRow["RPMType"], CultureInfo.InvariantCulture) != Convert.ToInt32(EnclosureDeviceSecondaryType.QSN_HH_ELV, CultureInfo.InvariantCulture);
        }
    }
}
