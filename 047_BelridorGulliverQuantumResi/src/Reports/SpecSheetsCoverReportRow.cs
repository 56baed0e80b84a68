/*
 * One grid row on a cover page: the localized category name shown for the row and the spec sheet
 * items in it.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    using System.Collections.Generic;

    public class SpecSheetsCoverReportRow
    {
        public string ReportControlCategory { get; set; }
        public List<SpecSheetsCoverItem> SpecSheetItems { get; set; }
    }
}
