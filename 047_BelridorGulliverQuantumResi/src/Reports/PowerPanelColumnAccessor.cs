/*
 * Base class for the fixed-width panel schedule columns. It stores a column width and a
 * column-name identifier, builds the real field name by adding the identifier's suffix to a
 * prefix, and gives DALI XP switching rows a heavier top border at the start of each block of four
 * outputs. Subclasses built with the parameterless constructor set the width themselves and only
 * read fixed field names.
 */
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PowerPanelColumnAccessor : ReportColumnAccessor
    {
        protected int PowerPanelColumnWidth { get; set; }
        protected PanelScheduleColumnNameIdentifier PanelScheduleColumnNameIdentifier { get; set; }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(PowerPanelColumnWidth);
        }

        public override Thickness BorderThickness(object parameter)
        {
            DataRow datarow = parameter as DataRow;

            if (datarow != null)
            {
                // Output numbers 1, 5, 9 and so on leave remainder 1, so each block of four
                // outputs opens with a 1.5 top border; for example 5 % 4 = 1.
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

        protected string GetCompleteColumnName(string columnPrefix)
        {
            // With prefix "Zone" the result is "Zone" followed by the identifier's suffix, and
            // that name must exist as a column in the row's table.
            return string.Format("{0}{1}", columnPrefix, PanelScheduleColumnNameIdentifier.GetSuffixForColumn());
        }

        public PowerPanelColumnAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
        {
            this.PowerPanelColumnWidth = columnWidth;
            PanelScheduleColumnNameIdentifier = panelScheduleColumnNameIdentifier;
        }

        /// <summary>
        /// Leaves the width at 0 and the identifier at its default value.
        /// </summary>
        public PowerPanelColumnAccessor()
        {
        }
    }
}
