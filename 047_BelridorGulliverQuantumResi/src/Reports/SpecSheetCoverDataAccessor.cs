/*
 * Renders each cover report record as a SpecSheetReportPage bound to that record, in one
 * star-sized column, so each grid page fills the whole content width.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    using Infrastructure.I18N;
    using Infrastructure.ReportingFramework;

    /// <summary>
    /// Summary description for SpecSheetCoverDataAccessor.
    /// </summary>
    public class SpecSheetCoverDataAccessor : ReportColumnAccessor
    {
        public SpecSheetCoverDataAccessor()
        {
        }

        public override object GetValue(object parameter)
        {
            return new SpecSheetReportPage { DataContext = parameter } ;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(1.0, GridUnitType.Star);
        }
    }
}
