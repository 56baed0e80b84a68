/*
 * The fixture assumptions report's model number column (FixtureAssumptionsReportDocument): the FixtureModelNumber cell of each row of 007's
 * fixture assumptions table, under the header key of the same name, sharing the width left on the page equally with the
 * report's other columns.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class FixtureAssumptionModelNumber : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.FixtureModelNumber, ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;
            if (dataRow != null)
            {
                return dataRow["FixtureModelNumber"];
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(1.0, GridUnitType.Star);
        }
    }
}
