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
		// members named by 047, written here; numbers not in the first commit
		Device = 3,
		Module = 4,
		Output = 5
	}
}
