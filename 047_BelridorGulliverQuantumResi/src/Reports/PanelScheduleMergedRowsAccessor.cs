/*
 * Decides how many rows a merged panel schedule cell spans, starting from the base span. DALI XP
 * switching rows merge to the end of their block of four outputs. On QS DIN-rail panels the span
 * runs from the current output to the last output of a module, and the module size depends on the
 * module type and enclosure. The result is always capped at the table's row count.
 */
using System;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleMergedRowsAccessor : PowerPanelColumnAccessor
    {
        public override int GetRowSpan(object parameter, bool firstRow)
        {
            DataRow dataRow = parameter as DataRow;
            int mergeCount = base.GetRowSpan(parameter, firstRow);

            if (dataRow != null && firstRow && Convert.ToInt32(dataRow["EnclosureType"], CultureInfo.InvariantCulture) == Convert.ToInt32(EnclosureType.DALI_XP_Switching, CultureInfo.InvariantCulture))
            {
                // For example, output 7 gives 7 % 4 = 3 and spans 2 rows, 7 and 8.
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

            // This check runs after the XP switching check, so a QS DIN-rail result replaces any
            // span set above.
            if (dataRow != null && firstRow)
            {
                EnclosureType type = (EnclosureType)Convert.ToInt32(dataRow["EnclosureType"], CultureInfo.InvariantCulture);

                if (EnclosureTypeExtensionMethods.IsQSDinRailPanel(type))
                {
                    string moduleType = Convert.ToString(dataRow["ModuleType"], CultureInfo.InvariantCulture);

                    int modulesSpanned;
                    if (IsDaliOrEcoModule(moduleType))
                    {
                        modulesSpanned = 2;
                    }
                    else if (IsSwitchingModule(moduleType))
                    {
                        switch (type)
                        {
                            case EnclosureType.QSN_ELV_12:
                            case EnclosureType.QSN_ELV_24:
                                modulesSpanned = 5;
                                break;
                            default:
                                modulesSpanned = 4;
                                break;
                        }
                    }
                    else
                    {
                        modulesSpanned = 4;
                    }
                    // Covers the rows from this output to the module's last output. For example, a
                    // switching module on QSN_ELV_12 at output 2 spans 5 + 1 - 2 = 4 rows.
                    mergeCount = (modulesSpanned) + 1 - Convert.ToInt32(dataRow["OutputNumber"], CultureInfo.InvariantCulture);
                }
            }

            return Math.Min(mergeCount, dataRow.Table.Rows.Count);
        }

        private bool IsDaliOrEcoModule(string moduleType)
        {
            // Ignores case, unlike the exact comparison in the dummy reference column.
            return string.Compare(moduleType, "DALI", true) == 0 || string.Compare(moduleType, "Eco", true) == 0;
        }

        private bool IsSwitchingModule(string moduleType)
        {
            // Matches switching modules by several localized name prefixes. The match is
            // case-sensitive and uses the current culture.
            return moduleType.StartsWith("Switching") ||
                   moduleType.StartsWith("Conmutación") ||
                   moduleType.StartsWith("Commutation") ||
                   moduleType.StartsWith("开关") ||
                   moduleType.StartsWith("Non dimmerato");
        }
    }
}
