/*
 * Holds the details of a wired dimmer heard during activation: where it was heard (interface and
 * bus), its full serial text, and whether its device class marks it as a shade.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
	public class WiredDimmerHeardInfo : DeviceHeardInfo
	{
		public int InterfaceNumber { get; init; }

		public int InterfaceNumberOneBased { get; init; }

		public int BusNumber { get; init; }

		public string FullSerialNumber { get; init; }

		public bool IsHeardDeviceQEDShade { get; init; }

		public WiredDimmerHeardInfo(uint serialNumber, uint deviceClass, DeviceModelViewBase deviceModelViewBase, int interfaceNumber, int busNumber,bool isCorrectDeviceFamilyHeard, string fullserialNumber)
			: base(serialNumber, deviceClass, deviceModelViewBase,isCorrectDeviceFamilyHeard)
		{
			InterfaceNumber = interfaceNumber;
			// Kept for display, for example interface 0 shows as 1.
			InterfaceNumberOneBased = interfaceNumber + 1;
			BusNumber = busNumber;
			FullSerialNumber = fullserialNumber;

			// DeviceClass is read after the base constructor has run, and the flag is true only
			// for that exact class value.
			IsHeardDeviceQEDShade = (int)DeviceClass == 51314945;
		}
	}
}
