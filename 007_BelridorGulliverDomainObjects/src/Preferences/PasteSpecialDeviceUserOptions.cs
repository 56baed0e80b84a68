/*
 * Bit flags in which each bit is 1 << (n−1) for PasteSpecialDeviceOptionType value n. Functions'
 * 0x010 is simply 0x10, which is 16.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
	/// <summary>
	/// This enumeration represents device options which are enables for teh users via user preferences
	/// </summary>
	[FlagsAttribute]
	public enum PasteSpecialDeviceUserOptions
	{
		None = 0x00,
		Outputs = 0x01,
		WiredInputs= 0x02,
		WirelessInputs = 0x04,
		BallastSensors = 0x08,
		Functions= 0x010,
		DeviceLocation = 0x20
	}
}
