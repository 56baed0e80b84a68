using Belridor.Gulliver.DomainObjects.Reports;
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Parameters for page breaking.
    /// </summary>
    public struct ControlIntentParameters
    {
        /// <summary>
        /// Gets or sets the previous page count.
        /// </summary>
        public int PreviousPageCount { get; set; }

        /// <summary>
        /// Gets or sets the total page count.
        /// </summary>
        public int TotalPageCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether report is part of a package or not.
        /// </summary>
        public bool IsPartOfReportPackage { get; set; }

        /// <summary>
        /// Gets or sets the report parameters.
        /// </summary>
        public IEnumerable<NameParameterItemForReport> ReportItems { get; set; }
    }
}
