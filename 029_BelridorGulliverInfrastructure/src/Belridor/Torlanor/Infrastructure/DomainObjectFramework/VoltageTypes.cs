using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
	/// <summary>
	/// This enum specifies the voltages the product is capable of operating at.
	/// </summary>
	[Flags]
	public enum VoltageTypes
	{
		/// <summary>
		/// This enum is used to represent no voltage type set.
		/// </summary>
		[I18NInformation(241)]
		None = 0,

		/// <summary>
		/// This enum is used to represent low voltage type.
		/// </summary>
		[I18NInformation(242)]
		LowVoltage = 1,

		/// <summary>
		/// This enum is used to represent 100 volts.
		/// </summary>
		[I18NInformation(243)]
		OneHundredVolts = 2,

		/// <summary>
		/// This enum is used to represent 120 volts.
		/// </summary>
		[I18NInformation(244)]
		OneHundredTwentyVolts = 4,

		/// <summary>
		/// This enum is used to represent 200 volts.
		/// </summary>
		[I18NInformation(9175)]
		TwoHundredVolts = 8,

		/// <summary>
		/// This enum is used to represent 220 volts.
		/// </summary>
		[I18NInformation(13104)]
		TwoHundredTwentyVolts = 16,

		/// <summary>
		/// This enum is used to represent 230 volts.
		/// </summary>
		[I18NInformation(245)]
		TwoHundredThirtyVoltsCE = 32,

		/// <summary>
		/// This enum is used to represent 240 volts.
		/// </summary>
		[I18NInformation(246)]
		TwoHundredFortyVolts = 64,

		/// <summary>
		/// This enum is used to represent 277 volts.
		/// </summary>
		[I18NInformation(247)]
		TwoHundredSeventySevenVolts = 128,

		/// <summary>
		/// This enum is used to represent 347 volts.
		/// </summary>
		[I18NInformation(248)]
		ThreeHundredFortySevenVolts = 256,

		/// <summary>
		/// This enum is used to represent 480 volts.
		/// </summary>
		[I18NInformation(249)]
		FourHundredEightyVolts = 512,

		/// <summary>
		/// This enum is used to represent 110 Volts.
		/// </summary>
		[I18NInformation(12951)]
		OneHundredTenVolts = 1024,

		/// <summary>
		/// This enum is used to represent 115 volts.
		/// </summary>
		[I18NInformation(12952)]
		OneHundredFifteenVolts = 2048,

		/// <summary>
		/// This enum is used to represent 127 volts.
		/// </summary>
		[I18NInformation(12953)]
		OneHundredTwentySevenVolts = 4096,

		/// <summary>
		/// This enum is used to represent 220 volts.
		/// </summary>
		[I18NInformation(12954)]
		TwohundredTwentyVoltsCE = 8192,

		/// <summary>
		/// This enum is used to represent 230 volts.
		/// </summary>
		[I18NInformation(12955)]
		TwohundredThirtyVoltsCEIEC = 16384,

		/// <summary>
		/// This enum is used to represent 240 volts.
		/// </summary>
		[I18NInformation(12956)]
		TwoHundredFortyVoltsCE = 32768,

		/// <summary>
		/// This enum is used to represent 230 volts.
		/// </summary>
		[I18NInformation(12557)]
		TwoHundredThirtyVolts = 65536,

		/// <summary>
		/// This enum is used to represent 240 volts.
		/// </summary>
		[I18NInformation(15281)]
		TwohundredFortyVoltsCEIEC = 131072,
		
		/// <summary>
		/// This enum is used to represent 240 volts.
		/// </summary>
		[I18NInformation(15282)]
		TwohundredFortyVoltsCEIES = 262144,

		/// <summary>
		/// This enum is used to represent 208 volts.
		/// </summary>
		[I18NInformation(23371)]
		TwohundredEightVolts = 524288,

		/// <summary>
		/// This enum is used to represent all the voltages.
		/// </summary>
		All = int.MaxValue
	}
}
