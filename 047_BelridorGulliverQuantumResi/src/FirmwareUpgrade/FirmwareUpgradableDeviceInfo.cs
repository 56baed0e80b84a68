/*
 * Wraps one device model view to track its firmware upgrade. It holds the device's status text,
 * percentage, remaining time and updater. The total time is derived from the device's firmware
 * list each time it is read. Only the status text raises PropertyChanged.
 */
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
	public class FirmwareUpgradableDeviceInfo : INotifyPropertyChanged
	{

		#region Properties

		private DeviceModelViewBase edv;

		public FirmwareUpgradableDeviceInfo(DeviceModelViewBase deviceToUpgrade)
		{
			edv = deviceToUpgrade;
		}

		public DeviceModelViewBase DeviceToUpgrade { get { return edv; } }

		private string upgradeStatus;
		public string UpgradeProgressStatus
		{
			get 
			{ 
				return upgradeStatus;
			}
			set
			{ 
				// Compares by string value, so assigning the same text twice raises only one
				// notice.
				if(upgradeStatus!=value)
				{ 
					upgradeStatus = value;
					OnPropertyChanged("UpgradeProgressStatus");
				}
			}
		}

		public double UpgradePercentage
		{
			get;
			set;
		}

		public long RemainingTimeForUpgrade
		{
			get;
			set;
		}

		public long TotalTimeForUpgrade
		{
			get
			{
				// Sums required time plus delta time over every firmware entry, recomputing on
				// each read, and gives 0 when the list is empty; for example, entries (100+10) and
				// (50+5) give 165.
				return DeviceToUpgrade.AvailableQSDeviceFirmwareInfo.Sum(firmware => firmware.DeviceOSInformation.TimeRequiredToUpdateFirmware + firmware.DeviceOSInformation.DeltaTimeForFirmwareUpdate);
			}
		}

		public IFirmwareUpdater FirmwareUpdater
		{
			get;
			set;
		}

		#endregion

		#region PropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event is null and nothing is raised.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
