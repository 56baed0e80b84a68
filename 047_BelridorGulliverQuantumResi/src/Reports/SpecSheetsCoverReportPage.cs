/*
 * One cover page of the grid: its category rows of spec sheet items and whether they show QR
 * codes.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;

    using DomainObjects.Reports;

    public class SpecSheetsCoverReportPage : ISpecSheetsCoverReportPage
    {
        public List<SpecSheetsCoverReportRow> SpecSheetRows { get; set; }
        public bool IncludeQRCode { get; set; }
    }
}
