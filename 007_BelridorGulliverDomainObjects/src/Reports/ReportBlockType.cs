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
		// named by 058, written here; numbers not in the first commit
		Generic = 6,
		OnSwitch = 7,
		Part = 8
	}
}
