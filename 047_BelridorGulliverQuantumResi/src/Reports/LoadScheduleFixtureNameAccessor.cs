/*
 * Defines the fixture name report column. The header is looked up in the report culture with no
 * format arguments, and each cell shows the row's FixtureName field.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleFixtureNameAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Fixture_Name, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            // Only a DataRow is read; any other parameter gives null, and a row without a
            // FixtureName column makes the indexer throw.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["FixtureName"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }
}
