/*
 * Row kinds in the device installation report: 0 for a station, 1 for a device.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
	public enum DeviceInstallationReportDataRowType
	{
		ControlStationDataRow,
		ControlStationDeviceDataRow,
	}
}
