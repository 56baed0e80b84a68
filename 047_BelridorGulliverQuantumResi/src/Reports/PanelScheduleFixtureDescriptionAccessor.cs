/*
 * Fills the fixture description column. It splits the multi-line description, shortens each line
 * to a share of a 100-character budget, joins the lines with commas, and clips the result to
 * twelve lines of the column width. It reads a fixed field name and uses no column identifier.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleFixtureDescriptionAccessor : PowerPanelColumnAccessor
    {
        /// <summary>
        /// The parameterless base constructor is used, so only the width is set here.
        /// </summary>
        public PanelScheduleFixtureDescriptionAccessor(int columnWidth)
        {
            PowerPanelColumnWidth = columnWidth;
        }

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.FIXTURE_DESCRIPTION_CAPS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                var fixtureDescription = dataRow["FixtureDescription"].ToString();
                var descriptionTokens = fixtureDescription.Split('\n');
                StringBuilder builder = new StringBuilder();
                int charactersToInclude = 100;
                // The budget is split across lines only when there is more than one line and the
                // width is positive; for example 3 lines give 100 / 3 - 2 = 31 characters each.
                if(descriptionTokens.Count() > 1 && PowerPanelColumnWidth > 0)
                    charactersToInclude = charactersToInclude/descriptionTokens.Count() - 2;
                // A line longer than the budget keeps budget - 2 characters plus "..", so a budget
                // of 31 keeps 29 characters. A budget of 2 or less prints "....". A single line
                // keeps the full budget of 100.
                builder.Append(string.Join(", ", descriptionTokens.Select(
                    (description) => 
                        description.Length <= charactersToInclude ? 
                            description : 
                            string.Format("{0}{1}", (charactersToInclude > 2 ? description.Substring(0, charactersToInclude - 2) : ".."), ".."))));

                // Allows up to 12 lines, much more than the two-line name columns.
                return StringClipper.TruncateStringToAvailableLines(builder.ToString(),
                                                                    ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                                                    12,
                                                                    ReportUtility.GetFontSize("ReportColumnFontStyle"),
                     PowerPanelColumnWidth - 15, 0, false);
            }
            return null;
        }
    }
}
