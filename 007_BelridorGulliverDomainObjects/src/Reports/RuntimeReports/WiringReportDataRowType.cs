/*
 * Wiring report row kinds: panel summary, switch leg, subtotal.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
	public enum WiringReportDataRowType
	{
		PanelSummaryDataRow,
		SwitchLegDataRow,
		SubTotalRow,
	}
}
