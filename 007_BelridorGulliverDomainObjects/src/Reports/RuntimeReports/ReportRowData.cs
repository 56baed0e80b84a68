/*
 * Internal struct that pairs a model number with a standard flag.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
	internal struct ReportRowData
	{
		public string ModelNumber;
		public bool IsStandard;
	}
}
