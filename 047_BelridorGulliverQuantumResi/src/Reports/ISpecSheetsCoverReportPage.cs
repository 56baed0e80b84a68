/*
 * A page of the spec sheets' cover report: its rows and whether it shows the QR code.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;

    /// <summary>
    /// A page of the spec sheets' cover report.
    /// </summary>
    public interface ISpecSheetsCoverReportPage
    {
        List<SpecSheetsCoverReportRow> SpecSheetRows { get; set; }

        bool IncludeQRCode { get; set; }
    }
}
