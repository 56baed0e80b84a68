/*
 * Report block kinds; the values skip 3, and Pedestal is 4.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
	public enum ReportBlockType
	{
		BelridorDeviceBlock = 0,
		ThirdPartyDeviceBlock = 1,
		CustomDeviceBlock = 2,
		Pedestal = 4,
	}
}
