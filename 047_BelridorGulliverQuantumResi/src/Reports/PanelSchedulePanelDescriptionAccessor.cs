/*
 * Renders the panel description as one whole WPF control instead of text. Each GetValue call
 * builds a new PanelScheduleReportContent, binds it to a PanelScheduleReportData made from the row
 * and the panel type, then measures and arranges it. The column has no header and an auto width.
 * GetMinimumCellHeight returns the height of the last control built, so it relies on GetValue
 * having run first.
 */
using System.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelSchedulePanelDescriptionAccessor : ReportColumnAccessor
    {
        private static object lockObject = new object();
        private EnclosureType PowerPanelType;

        public PanelSchedulePanelDescriptionAccessor(EnclosureType powerPanelType)
        {
            PowerPanelType = powerPanelType;
        }

        public override string Style
        {
            get { return null; }
        }

        /// <summary>
        /// Holds the control from the most recent GetValue call and is null until a row has been
        /// rendered.
        /// </summary>
        PanelScheduleReportContent reportContent;

        public override object GetValue(object parameter)
        {
            DataRow dataRow = parameter as DataRow;

            if (dataRow != null)
            {
                PanelScheduleReportData panelSchedulerReportData = new PanelScheduleReportData(dataRow, PowerPanelType);

                lock (lockObject)
                {
                    reportContent = new PanelScheduleReportContent();
                    // A fixed width of 960 leaves only the height open when the control is
                    // measured with an unbounded size.
                    reportContent.Width = 960;
                }
                reportContent.DataContext = panelSchedulerReportData;

                reportContent.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                // Arranging at the desired size sets ActualHeight, which GetMinimumCellHeight
                // reports.
                reportContent.Arrange(new Rect(new Point(0, 0), reportContent.DesiredSize));

                return reportContent;
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

        public override double GetMinimumCellHeight()
        {
            return reportContent.ActualHeight;
        }

        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            return false;
        }
    }
}
