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
		All = int.MaxValue,
		// members named by 007, written here; numbers not in the first commit
		V120VAC = 1073741825,
		V120VAC_60Hz = 1048576,
		V220VAC_50Hz = 1073741826,
		V120V_60Hz = 1073741827,
		V208V_60Hz = 1073741828,
		V230VAC = 1073741829,
		V50V_60Hz = 1073741830,
		V240V_60Hz = 1073741831,
		V230VAC_50Hz = 2097152,
		V100V_60Hz = 4194304,
		V100V_50Hz = 8388608,
		Multi = 1073741832,
		Unknown = 16777216,
		Volts120_208_Wye = 67108864,
		Volts120_240_USAndJamaica_OrMXUS = 134217728,
		Volts120_60Hz = 268435456,
		Volts127_220_Wye_50Hz = 536870912,
		Volts120_240_AustraliaAndNZ = 1073741835,
		Volts240_277_50Hz = 1073741836,
		Volts380_415 = 1073741837,
		Volts277_480 = 1073741839,
		Volts347_600_Wye_50Hz = 1073741840,
		Unassigned = 1073741841,
		Undefined = 1073741844,
		Voltage208_230 = 1073741845,
		Voltage24_240 = 1073741846,
		Voltage100_120 = 1073741847,
		Voltage100_130 = 1073741848,
		Voltage120_277 = 1073741850,
		Controlled_MV = 1073741851,
		VOLTAGEUNIVERSAL = 1073741852,
		ALTERNATEWIRINGVOLTAGE = 1073741853,
		Line = 1073741854,
		Channel1 = 1073741856,
		Channel2 = 1073741857,
		Wired120VoltsAC = 1073741858,
		Wired277VoltsAC = 1073741859,
		Voltage24V = 1073741860,
		NonConfigurable = 1073741862,
		VOLTAGESNONE = 1073741863,
		_0V = 1073741865,
		MixAne = 1073741866,
		Int = 1073741868,
		VACTransferSwitch = 1073741869,
		Variable = 1073741870,
		// named by 058, written here; numbers not in the first commit
		V120minus150 = 1073741878,
		V120minus208 = 1073741879,
		V120minus240 = 1073741880,
		V120minus415 = 1073741881,
		V277minus346 = 1073741882,
		// named by 033 (ModelViews), written here; numbers not in the first commit
		AutoDetect = 1073741883,
		NotAssigned = 1073741884,
		Unset = 1073741885,
		Voltage190 = 1073741886,
		// named by 047's design and programming screens, written here; numbers not in the first commit
		Any = 1073741891,
		Invalid = 1073741892,
		NA = 1073741893,
		Not_Applicable = 1073741894,
		Not_Specified = 1073741895,
		Phase_Cut_Forward = 1073741896,
		Phase_Cut_Reverse = 1073741897,
		VAC_415 = 1073741899,
		VoltageMulti = 1073741900,
		Voltage_0_10V_DualChannelSeriesConnected = 1073741901,
		Voltage_0_10V_SingleChannel = 1073741902,
		Volts265_277 = 1073741903,
		VoltsDefaultElectronicLowVoltage = 1073741905,
		// named by 047's DeviceLocationsViewModel (as VoltageInfo.X, a location's 50 Hz supply), written here; numbers not
		// in the first commit: no location gives it yet, so the test against it stays dormant
		VOLT_50HZ = 1073741906
	}
}
