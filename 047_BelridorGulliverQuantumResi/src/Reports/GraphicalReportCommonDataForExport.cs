/*
 * Base for the export-side common report data; it keeps the inherited page counts readable and
 * writable through plain pass-through overrides of PagesBefore and PagesAfter.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Contains Export settings for the Graphical report.
    /// </summary>
    public abstract class GraphicalReportCommonDataForExport<T> : GraphicalReportCommonData<T>
        where T : GraphicalReportCommonDataForExport<T>
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        protected GraphicalReportCommonDataForExport()
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Gets or sets Pages before.
        /// </summary>
        public override int PagesBefore
        {
            // Reads and writes go straight to the base auto-property.
            get { return base.PagesBefore; }
            set { base.PagesBefore = value; }
        }

        /// <summary>
        /// Gets or sets Pages after.
        /// </summary>
        public override int PagesAfter
        {
            // Same pass-through as PagesBefore, with no extra checks.
            get { return base.PagesAfter; }
            set { base.PagesAfter = value; }
        }

        #endregion Public Methods
    }
}
