/*
 * Reports whether automatic firmware upgrades for CCX devices are off, judged by the loaded
 * project's first domain.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.Notifications
{
	public static class ProjectNotificationHelper
	{
		public static bool IsCCXFirmwareAutoUpdateOff()
		{
			return !(Project.Fetch().GetDomains()[0].DeviceFirmwareUpdateSchedule.IsCCXDeviceAutoFirmwareUpgradeEnabled);
		}
	}
}
