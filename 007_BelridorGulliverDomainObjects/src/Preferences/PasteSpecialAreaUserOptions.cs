/*
 * Bit flags that can be combined with |. Each bit is 1 << (n−1) for PasteSpecialAreaOptionType
 * value n; for example, LoadSchedule|DevicesAndEquipments is 0x05.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
	/// <summary>
	/// This enumeration represents area options which are enabled for user replace int user preferences
	/// </summary>
	[FlagsAttribute]
	public enum PasteSpecialAreaUserOptions
	{
		None= 0x00,
		LoadSchedule=0x01,
		ShadesSchedule=0x02,
		DevicesAndEquipments=0x04,
		InputOutputAssigned=0x08,
		CreateNewArea = 0x10,
		LineItems = 0x20
	}
}
