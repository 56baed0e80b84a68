namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// View Composer for One Line report.
    /// </summary>
    public class OneLineReportViewComposer : ReportViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineReportViewComposer"/> class.
        /// </summary>
        /// <param name="reportViewModel">View model for the report view. </param>
        public OneLineReportViewComposer(ReportViewModel reportViewModel) : base(reportViewModel)
        {
        }
    }
}
