/*
 * Defines the typed identifiers and option sets that the preference system stores and compares.
 * PreferenceCategoryType and PreferenceGroupType are closed sets of singleton instances, and each
 * instance carries a numeric Code. FromCode turns a code back into its instance by scanning a list
 * that Values builds once and then reuses. PreferenceGroupType members also carry attributes.
 * IsValidForCurrentProduct combines the inherited product check with a load type that
 * PreferenceGroupLoadType reads by reflection and compares against the current product's load
 * types. The remaining nested enums are plain choices or bit-flag sets, where Default and All name
 * fixed combinations of single bits.
 */
namespace Belridor.Gulliver.DomainObjects.Preferences
{
	using System;
	using Configuration = Belridor.Gulliver.Infrastructure.Configuration;
	using DomainObjectFramework = Belridor.Gulliver.Infrastructure.DomainObjectFramework;
	using I18N = Belridor.Gulliver.Infrastructure.I18N;
	using Utilities = Belridor.Gulliver.Infrastructure.Utilities;

	/// <summary>
	/// Has no fields or methods of its own and serves as an outer scope for the nested types, so
	/// callers write names such as PreferenceEnumerations.PreferenceGroupType.Keypads.
	/// </summary>
	public class PreferenceEnumerations
	{
		/// <summary>
		/// Defines the categories of preferences used in the Gulliver application.
		/// </summary>
		/// <seealso cref="Belridor.Gulliver.Infrastructure.Utilities.TypeSafeEnum" />
		public class PreferenceCategoryType : Infrastructure.Utilities.TypeSafeEnum
		{
			/// <summary>
			/// The project information
			/// </summary>
			public static PreferenceCategoryType ProjectInformation = new PreferenceCategoryType(1);

			/// <summary>
			/// The color
			/// </summary>
			public static PreferenceCategoryType Color = new PreferenceCategoryType(2);

			/// <summary>
			/// The devices
			/// </summary>
			public static PreferenceCategoryType Devices = new PreferenceCategoryType(3);

			/// <summary>
			/// The loads
			/// </summary>
			public static PreferenceCategoryType Loads = new PreferenceCategoryType(4);

			/// <summary>
			/// The programming
			/// </summary>
			public static PreferenceCategoryType Programming = new PreferenceCategoryType(5);

			/// <summary>
			/// The reports
			/// </summary>
			public static PreferenceCategoryType Reports = new PreferenceCategoryType(6);

			/// <summary>
			/// The legacy
			/// </summary>
			public static PreferenceCategoryType Legacy = new PreferenceCategoryType(7);

			/// <summary>
			/// The circuit selector panel
			/// </summary>
			public static PreferenceCategoryType CircuitSelectorPanel = new PreferenceCategoryType(8);

			/// <summary>
			/// The hospitality
			/// </summary>
			public static PreferenceCategoryType Hospitality = new PreferenceCategoryType(9);
			
			/// <summary>
			/// The enum values
			/// </summary>
			private static System.Collections.Generic.IList<PreferenceCategoryType> enumValues;

			/// <summary>
			/// Initializes a new instance of the <see cref="PreferenceCategoryType"/> class.
			/// </summary>
			/// <param name="code">The code.</param>
			private PreferenceCategoryType(int code)
			{
				// Because the constructor is private, the nine static fields above are the only
				// instances that can exist. Reference equality between categories therefore holds,
				// and FromCode can search this fixed set. The code is written once here and cannot
				// change afterwards.
				this.Code = code;
			}

			/// <summary>
			/// Gets the code.
			/// </summary>
			/// <value>
			/// The code.
			/// </value>
			public int Code
			{
				// The nine categories use the distinct codes 1 to 9, so each code names exactly
				// one category when FromCode looks it up.
				get;
				private set;
			}

			/// <summary>
			/// Return the enum for the given code.
			/// </summary>
			/// <param name="code">code to return the enum for</param>
			/// <returns>Load Type</returns>
			public static PreferenceCategoryType FromCode(uint code)
			{
				// Scans the cached list in the order Values returns it and stops at the first
				// instance whose Code matches. The search is linear over the nine entries.
				foreach (var type in Values())
				{
					// Code is an int and the argument is a uint, so C# widens both to long before
					// comparing. A uint above int.MaxValue cannot wrap around to match a negative
					// Code. Example: FromCode(4) returns Loads, while FromCode(0) never matches
					// and falls through.
					if (type.Code == code)
					{
						return type;
					}
				}

				// Any code outside 1 to 9 ends here. Callers receive null and must check for it
				// before they use the result.
				return null;
			}

			/// <summary>
			/// Gets all enum values.
			/// </summary>
			/// <returns>Array of PreferenceCategoryTypes</returns>
			public static System.Collections.Generic.IList<PreferenceCategoryType> Values()
			{
				// The list is built on the first call and kept in enumValues. Every later call
				// returns that same cached list instead of building a new one.
				if (enumValues == null)
				{
					// enumValues is declared after the instance fields and has no initializer, so
					// it is null until this line runs. Reading the static field causes the type to
					// be initialized first, so all nine instance fields are already assigned when
					// GetValues collects them.
					enumValues = GetValues<PreferenceCategoryType>();
				}

				return enumValues;
			}
		}

		/// <summary>
		/// This is a class containing all different preferences categories. These categories help to group all the preferences.
		/// </summary>
		public class PreferenceGroupType : Infrastructure.Utilities.TypeSafeEnum
		{
			/// <summary>
			/// UI location
			/// </summary>
			public static readonly PreferenceGroupType Locations = new PreferenceGroupType(preferenceCode: 1);

			/// <summary>
			/// ProjectOptions
			/// </summary>
			public static readonly PreferenceGroupType ProjectOptions = new PreferenceGroupType(preferenceCode: 2);

			/// <summary>
			/// The default colors (hex colors)
			/// </summary>
			public static readonly PreferenceGroupType DefaultColors = new PreferenceGroupType(preferenceCode: 3);

			/// <summary>
			/// Keypad preferences category.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_CATEGORY_KEYPAD)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType Keypads = new PreferenceGroupType(preferenceCode: 4);

			/// <summary>
			/// Dimmer preferences category.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_DIALOG_DEFAULT_DIMMERS)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType Dimmer = new PreferenceGroupType(preferenceCode: 5);

			/// <summary>
			/// Thermostat preferences category.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_THERMOSTAT)]
			[Utilities.ValidProductTypesAttribute(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType PalladiomThermostat = new PreferenceGroupType(preferenceCode: 65);

			/// <summary>
			/// Lists four product types, QisProcessor and Standalone in addition to Homeworks and
			/// Radiora, where the neighbouring device groups list two. It has no LoadType
			/// attribute, so its load type reads as 0 and IsValidForCurrentProduct rests on the
			/// inherited check alone.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PALLADIOM_KEYPADS)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.QisProcessor, Configuration.ProductType.Radiora, Configuration.ProductType.StandaloneQS)]
			public static readonly PreferenceGroupType PalladiomKeypads = new PreferenceGroupType(preferenceCode: 66);

			/// <summary>
			/// The device groups declare codes out of sequence with their position in the file: 65,
			/// 66, 67, then 70. FromCode matches on the number and never on position, so
			/// declaration order can change freely. If two members shared a code, FromCode would
			/// return whichever one Values yields first.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_GRAFIKT_HYBRID_KEYPADS)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType GrafikTHybridKeypads = new PreferenceGroupType(preferenceCode: 67);

			/// <summary>
			/// Like the other keypad and dimmer groups, this member restricts products through
			/// ValidProductTypes only. With no load type attached, PreferenceGroupLoadType returns
			/// 0 for it.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_NIGHT_PARROT_KEYPADS)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType NightParrotKeypads = new PreferenceGroupType(preferenceCode: 70);

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_RFDARTER_KEYPADS)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType RFDarterKeypads = new PreferenceGroupType(preferenceCode: 71);

			/// <summary>
			/// The RFDarter keypad, dimmer and switch groups use codes 71, 72 and 73. New groups
			/// need a code that no member uses yet, and the highest code in this class is 79.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_RFDARTER_DIMMERS)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType RFDarterDimmers = new PreferenceGroupType(preferenceCode: 72);

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_RFDARTER_SWITCH)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType RFDarterSwitches = new PreferenceGroupType(preferenceCode: 73);

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_SUNNATA_FAN_CONTROLLER)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType SunnataFanControl = new PreferenceGroupType(preferenceCode: 77);

			/// <summary>
			/// Carries only a display-string identifier, with neither ValidProductTypes nor
			/// LoadType. The inherited IsValidForCurrentProduct result is therefore the final
			/// answer for it.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_CATEGORY_VIERTI_KEYPAD)]
			public static readonly PreferenceGroupType ViertiKeypads = new PreferenceGroupType(preferenceCode: 79);

			/// <summary>
			/// Loads preferences category - LoadsGeneral
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_CATEGORY_LOADS)]
			public static readonly PreferenceGroupType LoadsGeneral = new PreferenceGroupType(preferenceCode: 6);

			/// <summary>
			/// Loads preferences category - Preferred Lighting Load
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_AUTO_DETECT)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.AutoDetect)]
			public static readonly PreferenceGroupType AutoDetect = new PreferenceGroupType(preferenceCode: 7);

			/// <summary>
			/// Loads preferences category - LoadsIncandescent Halogen
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_INC_HALOGEN_SWITCH_WIRE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.IncandescentHalogenSwitched)]
			public static readonly PreferenceGroupType IncandescentHanlogenSwitched = new PreferenceGroupType(preferenceCode: 8);

			/// <summary>
			/// Loads preferences category - LoadsFluorescen 
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_FLUORESCENT_DALI)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.FluorescentDali)]
			public static readonly PreferenceGroupType FluorescentDali = new PreferenceGroupType(preferenceCode: 9);

			/// <summary>
			/// Loads Preferences category - LoadsMotor3Wire
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_MOTOR_3WIRE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.GrafikKeypad3Wire)]
			public static readonly PreferenceGroupType Motor3Wire = new PreferenceGroupType(preferenceCode: 10);

			/// <summary>
			/// Customize Start column to specify the column Sequences
			/// </summary>
			public static readonly PreferenceGroupType CustomizeColumnDefineLoads = new PreferenceGroupType(preferenceCode: 11);
			
			/// <summary>
			/// Customize Start column to specify the column Sequences
			/// </summary>
			public static readonly PreferenceGroupType CustomizeColumnDefineShades = new PreferenceGroupType(preferenceCode: 12);

			/// <summary>
			/// Customize Start column to specify the column Sequences
			/// </summary>
			public static readonly PreferenceGroupType CustomizeColumnFixtures = new PreferenceGroupType(preferenceCode: 13);

			/// <summary>
			/// Customize Start column to specify the column Sequences
			/// </summary>
			public static readonly PreferenceGroupType CustomizeColumnLEDFixtures = new PreferenceGroupType(preferenceCode: 57);

			/// <summary>
			/// Loads preferences category - Fluorescent Switched
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_FLUORESCENT_SWITCH)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.IncandescentHalogenSwitched)]
			public static readonly PreferenceGroupType FluorescentSwitched = new PreferenceGroupType(preferenceCode: 22);

			/// <summary>
			/// Loads preferences category - CCO Maintained
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_CCO_MAINTAINED)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.CCOMaintained)]
			public static readonly PreferenceGroupType CCOMaintained = new PreferenceGroupType(preferenceCode: 24);

			/// <summary>
			/// Loads preferences category - CCO Maintained Lighting 
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_CCO_MAINTAINED_LIGHTING)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.CcoMaintainedLighting)]
			public static readonly PreferenceGroupType CCOMaintainedLighting = new PreferenceGroupType(preferenceCode: 25);

			/// <summary>
			/// Loads preferences category - CCO Pulsed 
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_CCO_PULSED)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.CcoPulsed)]
			public static readonly PreferenceGroupType CCOPulsed = new PreferenceGroupType(preferenceCode: 26);

			/// <summary>
			/// Loads preferences category - 1 Channel DMX 
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_1CH_DMX_INTEGRATION)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.DMX1ChannelIntegration)]
			public static readonly PreferenceGroupType DMX1ChannelIntegration = new PreferenceGroupType(preferenceCode: 27);

			/// <summary>
			/// Loads preferences category - 1 Channel Multipoint Control By Link 
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_1CH_DMX_LIGHTING)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.DMX1ChannelLighting)]
			public static readonly PreferenceGroupType DMX1ChannelLighting = new PreferenceGroupType(preferenceCode: 28);

			/// <summary>
			/// Loads preferences category - 3 Channel Multipoint Control By Link 
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_3CH_DMX_LIGHTING)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.DMX3ChannelLighting)]
			public static readonly PreferenceGroupType DMX3ChannelLighting = new PreferenceGroupType(preferenceCode: 29);

			/// <summary>
			/// Loads preferences category - Electronic Low Voltage
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_ELECTRONIC_LOW_VOLTAGE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.ElectronicLowVoltage)]
			public static readonly PreferenceGroupType ElectronicLowVoltage = new PreferenceGroupType(preferenceCode: 30);

			/// <summary>
			/// Loads preferences category - Electronic Low Voltage Switched
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_LOAD_TYPE_EVLS)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.ELVSwitched)]
			public static readonly PreferenceGroupType ElectronicLowVoltageSwitched = new PreferenceGroupType(preferenceCode: 45);

			/// <summary>
			/// Loads preferences category - Fan Exhaust
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_FAN_EXHAUST)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.FanExhaust)]
			public static readonly PreferenceGroupType FanExhaust = new PreferenceGroupType(preferenceCode: 31);

			/// <summary>
			/// Loads preferences category - Controls Fan Module 4 Speed
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_FAN_CEILING_4SPEED)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.FanCeiling)]
			public static readonly PreferenceGroupType FanCeiling4Speed = new PreferenceGroupType(preferenceCode: 32);

			/// <summary>
			/// Loads preferences category - Fluorescent 0-10 V
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_FLUORESCENT_010V)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.FluorescentEcoSystemEMV)]
			public static readonly PreferenceGroupType Fluorescent010V = new PreferenceGroupType(preferenceCode: 23);

			/// <summary>
			/// Loads preferences category - Fluorescent 3-Wire
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_FLUORESCENT_3WIRE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.Fluorescent3Wire)]
			public static readonly PreferenceGroupType Fluorescent3Wire = new PreferenceGroupType(preferenceCode: 34);

			/// <summary>
			/// Loads preferences category - Fluorescent 100V
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_LOAD_FLUORESCENT_100V)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.Fluorescent100V)]
			public static readonly PreferenceGroupType Fluorescent100V = new PreferenceGroupType(preferenceCode: 33);

			/// <summary>
			/// Loads preferences category - Pulse Width Modulated
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_PWM)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.PulseWidthModulated)]
			public static readonly PreferenceGroupType PulseWidthModulated = new PreferenceGroupType(preferenceCode: 35);

			/// <summary>
			/// Loads preferences category - Fluorescent 2-wire
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_LOAD_TYPE_FLUORESCENT_TU_WIRE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.FluorescentTuWire)]
			public static readonly PreferenceGroupType FluorescentTuWire = new PreferenceGroupType(preferenceCode: 36);

			/// <summary>
			/// Loads preferences category - Incandescent Halogen
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_INCANDESCENT_HALOGEN)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.IncandescentHalogen)]
			public static readonly PreferenceGroupType IncandescentHalogen = new PreferenceGroupType(preferenceCode: 37);

			/// <summary>
			/// Loads preferences category - LED 0-10V
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_LED_010V)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LED010V)]
			public static readonly PreferenceGroupType LED010V = new PreferenceGroupType(preferenceCode: 39);

			/// <summary>
			/// Loads preferences category - LED 3-Wire
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_LED_3WIRE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LED3Wire)]
			public static readonly PreferenceGroupType LED3Wire = new PreferenceGroupType(preferenceCode: 38);

			/// <summary>
			/// Loads preferences category - LED Forward Phase
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_LED_FWD_PHASE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LEDForwardPhase)]
			public static readonly PreferenceGroupType LEDForwardPhase = new PreferenceGroupType(preferenceCode: 40);

			/// <summary>
			/// Loads preferences category - LED Reverse Phase
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_LED_REV_PHASE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LEDReversePhase)]
			public static readonly PreferenceGroupType LEDReversePhase = new PreferenceGroupType(preferenceCode: 41);

			/// <summary>
			/// Loads preferences category - LED Switched
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_LOAD_TYPE_LEDS)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LEDSwitched)]
			public static readonly PreferenceGroupType LEDSwitched = new PreferenceGroupType(preferenceCode: 46);

			/// <summary>
			/// Loads preferences category - Magnetic Low Voltage
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_MLV)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.MagneticLowVoltage)]
			public static readonly PreferenceGroupType MagneticLowVoltage = new PreferenceGroupType(preferenceCode: 42);

			/// <summary>
			/// Loads preferences category - Magnetic Low Voltage Switched
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_MLVSWITCHED)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.MLVSwitched)]
			public static readonly PreferenceGroupType MagneticLowVoltageSwitched = new PreferenceGroupType(preferenceCode: 47);

			/// <summary>
			/// Loads preferences category - MHNHPSSwitched
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_MHNHPSSwitched)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.HIDSwitched)]
			public static readonly PreferenceGroupType MHNHPSSwitched = new PreferenceGroupType(preferenceCode: 48);

			/// <summary>
			/// Loads preferences category - Motor Switched
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_MOTOR_SWITCHED)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.MotorSwitched)]
			public static readonly PreferenceGroupType MotorSwitched = new PreferenceGroupType(preferenceCode: 49);

			/// <summary>
			/// Loads preferences category - Neon Cold Cathode Switched
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_NEON_CC_SWITCHED)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.NeonColdCathodeSwitched)]
			public static readonly PreferenceGroupType NeonColdCathodeSwitched = new PreferenceGroupType(preferenceCode: 50);

			/// <summary>
			/// Loads preferences category - Neon Cold Cathode
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_NEON_COLD_CATHODE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.NeonColdCathode)]
			public static readonly PreferenceGroupType NeonColdCathode = new PreferenceGroupType(preferenceCode: 43);

			/// <summary>
			/// Loads preferences category - Relay
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_RELAY)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.Relay)]
			public static readonly PreferenceGroupType Relay = new PreferenceGroupType(preferenceCode: 44);

			/// <summary>
			/// Loads preferences category for default Fluorescent DALI
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_FLUORESCENT_ECOSYSTEM_DALI)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.FluorescentEcoSystemDALI)]
			public static readonly PreferenceGroupType FluorescentDALI = new PreferenceGroupType(preferenceCode: 52);

			/// <summary>
			/// Loads preferences category for default LED DALI
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_LED_DALI)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LEDDALI)]
			public static readonly PreferenceGroupType LEDDALI = new PreferenceGroupType(preferenceCode: 53);

			/// <summary>
			/// Loads preferences category - Fluorescent Eco System
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_FLUORESCENT_ECOSYSTEM)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.FluorescentEcoSystem)]
			public static readonly PreferenceGroupType FluorescentEcoSystem = new PreferenceGroupType(preferenceCode: 54);

			/// <summary>
			/// Loads preferences category for default LED EcoSystem
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_LED_ECOSYSTEM)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LEDEcoSystem)]
			public static readonly PreferenceGroupType LEDEcoSystem = new PreferenceGroupType(preferenceCode: 55);

			/// <summary>
			/// Customize Start column to specify the column Sequences
			/// </summary>
			public static readonly PreferenceGroupType CustomizeColumnDefineShadeGroups = new PreferenceGroupType(preferenceCode: 56);

			/// <summary>
			/// Customize Start column to specify the column Sequences
			/// </summary>
			public static readonly PreferenceGroupType CustomizeColumnDefineZones = new PreferenceGroupType(preferenceCode: 58);

			/// <summary>
			/// Loads preferences category for LED Hi-Lumen
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_LED_HILUMEN)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LEDHiLumen)]
			public static readonly PreferenceGroupType LEDHiLumen = new PreferenceGroupType(preferenceCode: 60);

			/// <summary>
			/// Loads preferences category for LED A-Series
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_LED_LUTRONASERIES)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LEDBelridorASeries)]
			public static readonly PreferenceGroupType LEDBelridorASeries = new PreferenceGroupType(preferenceCode: 61);

			/// <summary>
			/// Loads preferences category for LED Constant Voltage
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_LED_CONST_VOLTAGE)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LEDConstantVoltage)]
			public static readonly PreferenceGroupType LEDConstantVoltage = new PreferenceGroupType(preferenceCode: 68);

			/// <summary>
			/// Customize Start column to specify the column Sequences
			/// </summary>
			public static readonly PreferenceGroupType CustomizeColumnDefineControls = new PreferenceGroupType(preferenceCode: 63);

			/// <summary>
			/// Combines a product restriction with a load type, so IsValidForCurrentProduct needs
			/// both parts. The inherited check has to pass, and ProductInfo.Instance.LoadTypes has
			/// to contain DaliIntensityAndCct. A product that lists this load type but fails the
			/// inherited check still gets false.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_DALI_INTENSITY_AND_CCT_PICK_LIST_ITEM)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.DaliIntensityAndCct)]
			public static readonly PreferenceGroupType DaliIntensityCCT = new PreferenceGroupType(preferenceCode: 75);

			/// <summary>
			/// The programming preference category
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_CATEGORY_PROGRAMMING)]
			public static readonly PreferenceGroupType Programming = new PreferenceGroupType(preferenceCode: 14);

			/// <summary>
			/// The vacation mode preference
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_VACATION_MODE)]
			public static readonly PreferenceGroupType VacationMode = new PreferenceGroupType(preferenceCode: 15);

			/// <summary>
			/// The dyamic keypad preference
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_DYNAMIC_KEYPAD)]
			public static readonly PreferenceGroupType DynamicKeypad = new PreferenceGroupType(preferenceCode: 51);

			/// <summary>
			/// The reports preferences category
			/// </summary>
			public static readonly PreferenceGroupType Reports_General = new PreferenceGroupType(preferenceCode: 16);

			/// <summary>
			/// The wiring report column options
			/// </summary>
			public static readonly PreferenceGroupType WiringReport = new PreferenceGroupType(preferenceCode: 17);

			/// <summary>
			/// The engraving report
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_ENGRAVING_REPORT)]
			public static readonly PreferenceGroupType EngravingReport = new PreferenceGroupType(preferenceCode: 18);

			/// <summary>
			///  The device report option
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_CATEGORY_DEVICE_ORDER_REPORT)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi, Configuration.ProductType.Radiora)]
			public static readonly PreferenceGroupType DeviceOrderReport = new PreferenceGroupType(preferenceCode: 78);


			/// <summary>
			/// The bom report column options
			/// </summary>
			public static readonly PreferenceGroupType BOMReport = new PreferenceGroupType(preferenceCode: 19);

			/// <summary>
			/// The load schedule report column options
			/// </summary>
			public static readonly PreferenceGroupType LoadScheduleReport = new PreferenceGroupType(preferenceCode: 20);

			/// <summary>
			/// Has no attributes at all, so PreferenceGroupLoadType finds nothing on its field and
			/// returns 0. IsValidForCurrentProduct then depends only on the inherited check.
			/// </summary>
			public static readonly PreferenceGroupType ShadeScheduleReport = new PreferenceGroupType(preferenceCode: 21);

			public static readonly PreferenceGroupType DevicesReport = new PreferenceGroupType(preferenceCode: 22);
			/// <summary>
			/// The Legacy - QED and Q96 options
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LEGACY_QED_Q96)]
			public static readonly PreferenceGroupType Legacy_QEDAndQ96 = new PreferenceGroupType(preferenceCode: 59);

			/// <summary>
			/// Dimming panel default naming and count.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_CATEGORY_DIMMING_PANEL)]
			public static readonly PreferenceGroupType DimmingPanel = new PreferenceGroupType(preferenceCode: 62);

			/// <summary>
			/// Hospitality Preferences.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_HOSPITALITY_PREFERENCES)]
			public static readonly PreferenceGroupType Hospitality = new PreferenceGroupType(preferenceCode: 64);

			/// <summary>
			/// Loads preferences category - Homeworks Digital
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_PREFERENCE_LOAD_HOMEWORKS_DIGITAL)]
			[Utilities.ValidProductTypes(Configuration.ProductType.QuantumResi)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.HomeWorksDigital)]
			public static readonly PreferenceGroupType HomeWorksDigital = new PreferenceGroupType(preferenceCode: 74);

			/// <summary>
			/// Loads preferences category - LED 0-10V electronic off
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_LOAD_LED_DIM_0V_1010VOLT)]
			[DomainObjectFramework.LoadType(DomainObjectFramework.LoadType.LEDZeroToTenVoltElecOff)]
			public static readonly PreferenceGroupType LEDZeroToTenVoltElecOff = new PreferenceGroupType(preferenceCode: 76);

			/// <summary>
			/// The enum values
			/// </summary>
			private static System.Collections.Generic.IList<PreferenceGroupType> enumValues;

			/// <summary>
			/// Initializes a new instance of the <see cref="PreferenceGroupType"/> class.
			/// </summary>
			/// <param name="preferenceCode">The code.</param>
			private PreferenceGroupType(uint preferenceCode)
			{
				// Codes arrive as named uint arguments from the field initializers above. The
				// private constructor keeps those static readonly fields as the only instances,
				// and each code stays fixed for the life of its instance.
				this.Code = preferenceCode;
			}

			/// <summary>
			/// Gets the code.
			/// </summary>
			public uint Code
			{
				// The code is a uint, unlike PreferenceCategoryType's int, so FromCode here
				// compares uint with uint and nothing is widened.
				get;
				private set;
			}

			/// <summary>
			/// Gets a value indicating whether this group is valid for the current product,
			/// taking the load type of the group into account.
			/// </summary>
			public override bool IsValidForCurrentProduct
			{
				// Nothing is cached. Each read repeats the reflection lookup in
				// PreferenceGroupLoadType and, when needed, the query of the current product's
				// load types.
				get
				{
					// Reflection runs against this instance's own field. The result therefore
					// depends on this member's LoadType attribute and not on its Code.
					var loadType = PreferenceGroupLoadType(this);
					// Zero means the field has no LoadType attribute, and then only the inherited
					// check counts. Example: Keypads has no load type, so it is valid wherever the
					// inherited check passes. LEDEcoSystem is valid only if that check passes and
					// the product's LoadTypes contain LoadType.LEDEcoSystem. The &&
					// short-circuits, so the product is queried only after the inherited check
					// succeeds and only for a nonzero load type.
					return base.IsValidForCurrentProduct && (loadType == 0 || InfoObjects.ReferenceInfo.ProductInfo.Instance.LoadTypes.Contains(loadType));
				}
			}

			/// <summary>
			/// Return the enum for the given code.
			/// </summary>
			/// <param name="code">code to return the enum for</param>
			/// <returns>Preference group type</returns>
			public static PreferenceGroupType FromCode(uint code)
			{
				// Walks the cached list and returns the first member whose Code equals the
				// argument. If two members share a code, the one that Values yields first is
				// returned, and the other cannot be reached through this method.
				foreach (var type in Values())
				{
					if (type.Code == code)
					{
						return type;
					}
				}

				// A code that no member declares, such as 0 or 80, ends here with null, and
				// callers must handle that.
				return null;
			}

			/// <summary>
			/// Gets the load type assigned to the given preference group.
			/// </summary>
			/// <param name="preferenceGroupType">The preference group type.</param>
			/// <returns>The load type, or 0 when none is assigned</returns>
			public static DomainObjectFramework.LoadType PreferenceGroupLoadType(PreferenceGroupType preferenceGroupType)
			{
				// Starts at 0, which is the value returned when no attribute is found.
				// IsValidForCurrentProduct treats this 0 as "no load type".
				DomainObjectFramework.LoadType loadType = 0;
				// Finds the field by the name that ToString returns, so ToString must give the
				// field's declared name. If no field has that name, GetField returns null and the
				// chained GetCustomAttributes call throws NullReferenceException. A null argument
				// fails earlier, on ToString. Passing false means attributes are not looked up on
				// inherited members.
				object[] attributes = typeof(PreferenceGroupType).GetField(preferenceGroupType.ToString()).GetCustomAttributes(typeof(DomainObjectFramework.LoadTypeAttribute), false);
				// GetCustomAttributes returns an empty array rather than null when the field has
				// no matching attribute. The length test is therefore what separates groups
				// without a load type.
				if (attributes != null && attributes.Length != 0)
				{
					// Only the first LoadTypeAttribute is read. Its HardwareLoadType is the value
					// that IsValidForCurrentProduct looks for in the product's load types. For
					// Relay this yields LoadType.Relay.
					loadType = ((DomainObjectFramework.LoadTypeAttribute)attributes[0]).HardwareLoadType;
				}

				return loadType;
			}

			/// <summary>
			/// Gets all enum values.
			/// </summary>
			/// <returns>Array of PreferenceGroupTypes</returns>
			private static System.Collections.Generic.IList<PreferenceGroupType> Values()
			{
				// Private here, unlike PreferenceCategoryType.Values, so outside code reaches
				// groups through the static fields or FromCode. The list is built on the first
				// call and reused on every later call.
				if (enumValues == null)
				{
					enumValues = GetValues<PreferenceGroupType>();
				}

				return enumValues;
			}
		}

		/// <summary>
		/// Advanced ballast addressing column options.
		/// </summary>
		[Flags]
		public enum AdvancedBallastAddressingColumns
		{
			/// <summary>
			/// Each column has its own bit, so any subset fits in one int. Status, Group and
			/// FadeTime give 1 + 4 + 512 = 517, and all eleven columns give 2047. None (0) selects
			/// no column.
			/// </summary>
			None = 0,
			Status = 1 << 0,
			CurrentLevel = 1 << 1,
			Group = 1 << 2,
			DriverType = 1 << 3,
			DriverVersionNumber = 1 << 4,
			PhysicalMimimum = 1 << 5,
			HighEndTrim = 1 << 6,
			LowEndTrim = 1 << 7,
			EmergencyLevel = 1 << 8,
			FadeTime = 1 << 9,
			FadeRate = 1 << 10
		}

		/// <summary>
		/// Task Lighting control options - Throw Out Of Work /Dim To.
		/// </summary>
		public enum OccupancyDisableLevelValues
		{
			/// <summary>
			/// The unaffected
			/// </summary>
			Unaffected = 0,

			/// <summary>
			/// The go to occupied level
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_GO_TO_OCCUPIED)]
			GoToOccupiedLevel = 1,
			// named by 033 (ModelViews), written here; numbers not in the first commit
			One = 2,
			Zero = 3
		}

		/// <summary>
		/// Task Lighting control options fot default fan speed.
		/// </summary>
		public enum LevelValuesForDimmerFanSpeed
		{
			/// <summary>
			/// The off
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_LOAD_IS_OFF)]
			Off = 0,

			/// <summary>
			/// The low
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_LOW)]
			Low = 13,

			/// <summary>
			/// The medium
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_MEDIUM)]
			Medium = 38,

			/// <summary>
			/// The medium high
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_MEDIUM_HIGH)]
			MediumHigh = 63,

			/// <summary>
			/// The high
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_HIGH)]
			High = 88,
			
			/// <summary>
			/// The last level
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_LAST_LEVEL)]
			LastLevel = 11,
			// named by 047's design and programming screens, written here; numbers not in the first commit
			Decrease10 = 101,
			Increase1 = 102,
			Increase10 = 103,
			MedLow = 106,
			NoChange = 107
		}

		/// <summary>
		/// Thermostat display options based on ambient light.
		/// </summary>
		public enum PalladiomTStatAmbientLightOptions
		{
			/// <summary>
			/// The off
			/// </summary>
			[I18N.I18NInformation(stringId: 20464)]
			Off = 0,

			/// <summary>
			/// Based on the ambient light
			/// </summary>
			[I18N.I18NInformation(stringId: 27393)]
			BasedOnAmbientLight = 1,

			/// <summary>
			/// Fixed
			/// </summary>
			[I18N.I18NInformation(stringId: 24005)]
			Fixed = 2,
			// members named by 047, written here; numbers not in the first commit
			Bright = 7,
			Dim = 8,
			UseSceneAmbientLight = 9
		}

		/// <summary>
		/// Report Center Options
		/// </summary>
		[Flags]
		public enum TC_ReportCenterUserOptions
		{
			/// <summary>
			/// The none
			/// </summary>
			None = 0,
			/// <summary>
			/// The bill of material
			/// </summary>
			BillOfMaterial = 1 << 0,

			/// <summary>
			/// The light schedule
			/// </summary>
			LoadSchedule = 1 << 1,

			/// <summary>
			/// The project information
			/// </summary>
			ProjectInformation = 1 << 2,

			/// <summary>
			/// The Engraving report
			/// </summary>
			Engraving = 1 << 3,

			/// <summary>
			/// The One Line report
			/// </summary>
			OneLineReport = 1 << 4,

			/// <summary>
			/// The Integration report
			/// </summary>
			IntegrationReport = 1 << 5,

			/// <summary>
			/// The Report package report
			/// </summary>
			ReportPackage = 1 << 6,

			/// <summary>
			/// The wiring report column options
			/// </summary>
			WiringReport = 1 << 7,

			/// <summary>
			/// The Shade report
			/// </summary>
			ShadeScheduleReport = 1 << 8,

			/// <summary>
			/// The DMX Channel Schedule Report
			/// </summary>
			DMXChannelReport = 1 << 9,

			/// <summary>
			/// The Device Installation Report
			/// </summary>
			DeviceInstallationReport = 1 << 10,
			/// <summary>
			/// The sequence of operations report
			/// </summary>
			SequenceOfOperations = 1 << 11,

			/// <summary>
			/// The panel schedule
			/// </summary>
			PanelSchedule = 1 << 12,

			/// <summary>
			/// The ballast link schedule report
			/// </summary>
			BallastLinkScheduleReport = 1 << 13,

			/// <summary>
			/// The load wiring schedule report
			/// </summary>
			LoadWiringReport = 1 << 14,

			/// <summary>
			/// The bacnet report
			/// </summary>
			BACnetReport = 1 << 15,

			/// <summary>
			/// The Pre Startup Checklist Report
			/// </summary>
			PreStartupCheckListReport = 1 << 16,

			/// <summary>
			/// The loop layout report
			/// </summary>
			LoopLayoutReport = 1 << 17,



			/// <summary>
			/// The DMX channel schedule report
			/// </summary>
			DMXScheduleReport = 1 << 18,

			/// <summary>
			/// The control intent report
			/// </summary>
			ControlIntent = 1 << 19,

			/// <summary>
			/// The keypad programming report option
			/// </summary>
			KeypadProgramming = 1 << 20,

			/// <summary>
			/// The spec sheets report option
			/// </summary>
			SpecSheets = 1 << 21,

			/// <summary>
			/// The graphical area templates report option
			/// </summary>
			GraphicalAreaTemplatesReport = 1 << 22,

			/// <summary>
			/// The FixtureAssumptionsReport report option
			/// </summary>
			FixtureAssumptionsReport = 1 << 23,
			
			/// <summary>
			/// The ShadeDriveLayoutReport report option
			/// </summary>
			ShadeDriveLayoutReport = 1 << 24,

			/// <summary>
			/// The RFI report option
			/// </summary>
			RFIReport = 1 << 25,

			/// <summary>
			/// RiserReport and OblaniaConfigurationReport take bits 26 and 27 (67108864 and
			/// 134217728). The enum is int-based, so single bits up to 1 &lt;&lt; 30 stay positive,
			/// while 1 &lt;&lt; 31 would be int.MinValue.
			/// </summary>
			RiserReport = 1 << 26,

			/// <summary>
			/// Options are combined with | and tested with &amp; or HasFlag. Example:
			/// BillOfMaterial | Engraving | RiserReport = 1 + 8 + 67108864 = 67108873.
			/// </summary>
			OblaniaConfigurationReport = 1 << 27,

			/// <summary>
			/// The Devices report option
			/// </summary>
			DevicesReport = 1 << 28,

			/// <summary>
			/// The PoE Connection report option
			/// </summary>
			PoEConnectionReport = 1 << 29,
		}

		/// <summary>
		/// Task lighting tabs
		/// </summary>
		[Flags]
		public enum TC_DesignTabs
		{
			/// <summary>
			/// The none
			/// </summary>
			None = 0,
			/// <summary>
			/// The floorplan
			/// </summary>
			Floorplan = 1 << 0,
			/// <summary>
			/// The fixture schedule
			/// </summary>
			FixtureSchedule = 1 << 1,
			/// <summary>
			/// The load schedule
			/// </summary>
			LoadSchedule = 1 << 2,
			/// <summary>
			/// The equipment
			/// </summary>
			Equipment = 1 << 3,
			/// <summary>
			/// The link assignment
			/// </summary>
			LinkAssignment = 1 << 4,
			/// <summary>
			/// The day lighting
			/// </summary>
			DayLighting = 1 << 5,
			/// <summary>
			/// The shadow sensors assignment
			/// </summary>
			ShadowSensorsAssignment = 1 << 6,
			/// <summary>
			/// The default
			/// </summary>
			Default = Floorplan | FixtureSchedule | LoadSchedule | Equipment | LinkAssignment | DayLighting |
					  ShadowSensorsAssignment,
			/// <summary>
			/// All
			/// </summary>
			All = Floorplan | FixtureSchedule | LoadSchedule | Equipment | LinkAssignment | DayLighting |
				  ShadowSensorsAssignment
		}

		/// <summary>
		/// Task Lighting Control Column options- Fade Rate/Fade Time.
		/// </summary>
		[Flags]
		public enum CC_SUA_OccupancyDependents
		{
			/// <summary>
			/// The none
			/// </summary>
			None = 0,
			/// <summary>
			/// The group
			/// </summary>
			GroupNum = 1 << 0,

			/// <summary>
			/// The default
			/// </summary>
			Default = None,
			/// <summary>
			/// All
			/// </summary>
			All = GroupNum
		}

		/// <summary>
		/// Task Lighting Control Column options- Fade Rate/Fade Time.
		/// </summary>
		[Flags]
		public enum CC_SUA_ControlStations
		{
			/// <summary>
			/// The none
			/// </summary>
			None = 0,
			/// <summary>
			/// The fade
			/// </summary>
			Fade = 1 << 0,
			/// <summary>
			/// The delay
			/// </summary>
			Delay = 1 << 1,
			/// <summary>
			/// The default
			/// </summary>
			Default = Fade | Delay,
			/// <summary>
			/// All
			/// </summary>
			All = Fade | Delay
		}

		/// <summary>
		/// Task Lighting Control Column options- Fade Rate/Fade Time/Delay Config.
		/// </summary>
		[Flags]
		public enum CC_SUA_ProgrammableEquipment
		{
			/// <summary>
			/// The none
			/// </summary>
			None = 0,
			/// <summary>
			/// The fade
			/// </summary>
			Fade = 1 << 0,
			/// <summary>
			/// The delay
			/// </summary>
			Delay = 1 << 1,
			/// <summary>
			/// The default
			/// </summary>
			Default = Fade | Delay,
			/// <summary>
			/// All
			/// </summary>
			All = Fade | Delay
		}

		/// <summary>
		/// Task Lighting Control Column Options - Fade Rate/Fade Time/Delay Config.
		/// </summary>
		[Flags]
		public enum CC_SUSE_DailyRoutines
		{
			/// <summary>
			/// The none
			/// </summary>
			None = 0,
			/// <summary>
			/// The fade
			/// </summary>
			Fade = 1 << 0,
			/// <summary>
			/// The delay
			/// </summary>
			Delay = 1 << 1,
			/// <summary>
			/// The default
			/// </summary>
			Default = Fade | Delay,
			/// <summary>
			/// All
			/// </summary>
			All = Fade | Delay
		}

		/// <summary>
		/// Main toolbar tabs.
		/// </summary>
		[Flags]
		public enum TC_MainToolBarsTabs
		{
			/// <summary>
			/// The none
			/// </summary>
			None = 0,
			/// <summary>
			/// The design
			/// </summary>
			Design = 1 << 0,
			/// <summary>
			/// The set up areas
			/// </summary>
			SetUpAreas = 1 << 1,
			/// <summary>
			/// The set up Schedule and Events
			/// </summary>
			SetUpScheduleEvents = 1 << 2,
			/// <summary>
			/// The integration
			/// </summary>
			Integration = 1 << 3,
			/// <summary>
			/// The project maintenance
			/// </summary>
			ProjectMaintenance = 1 << 4,
			/// <summary>
			/// The day light commissioning
			/// </summary>
			DayLightCommissioning = 1 << 5,
			/// <summary>
			/// The set up Globals
			/// </summary>
			SetUpGlobals = 1 << 6,
			/// <summary>
			/// The default
			/// </summary>
			Default = Design | SetUpAreas | SetUpScheduleEvents | Integration | DayLightCommissioning,
			/// <summary>
			/// All
			/// </summary>
			All = Design | SetUpAreas | SetUpScheduleEvents | Integration | ProjectMaintenance | DayLightCommissioning | SetUpGlobals
		}

		/// <summary>
		/// Unlike the other tab sets, this enum leaves bits 8 and 9 free and places ShadePresets at
		/// 1 &lt;&lt; 10. Combined values depend on each tab keeping its bit, so new tabs belong in
		/// the free positions.
		/// </summary>
		[Flags]
		public enum TC_SetUpAreasTabs
		{
			/// <summary>
			/// The none
			/// </summary>
			None = 0,
			/// <summary>
			/// The area scenes
			/// </summary>
			AreaScenes = 1 << 0,
			/// <summary>
			/// The control stations
			/// </summary>
			ControlStations = 1 << 1,
			/// <summary>
			/// The occupancy
			/// </summary>
			Occupancy = 1 << 2,
			Daylighting = 1 << 3,
			ProgrammableEquipment = 1 << 4,
			PartitionWalls = 1 << 5,
			Nightlights = 1 << 6,
			EmergencyLighting = 1 << 7,
			/// <summary>
			/// ShadePresets is 1024, two bit positions above EmergencyLighting (128), so the values
			/// 256 and 512 name no tab.
			/// </summary>
			ShadePresets = 1 << 10,
			/// <summary>
			/// All and Default are both 255 + 1024 = 1279, which is every tab including
			/// ShadePresets. Because the two names share one value, Enum.ToString for 1279 may
			/// return either name.
			/// </summary>
			All = AreaScenes | ControlStations | Occupancy | Daylighting | ProgrammableEquipment | PartitionWalls | Nightlights | EmergencyLighting | ShadePresets,
			Default = AreaScenes | ControlStations | Occupancy | Daylighting | ProgrammableEquipment | PartitionWalls | Nightlights | EmergencyLighting | ShadePresets,
            /// <summary>
            /// Works out to 1 + 2 + 16 = 19, a narrower set than Default's 1279. It leaves out
            /// occupancy, daylighting, partition walls, nightlights, emergency lighting and shade
            /// presets.
            /// </summary>
            Stanza = AreaScenes | ControlStations | ProgrammableEquipment //Defined as an option only for Stanza area Type preset
        }

		/// <summary>
		/// The values are implicit: Unknown is 0, ApplyLocationFilter is 1 and ShowAll is 2. A
		/// field of this type that is never assigned therefore reads as Unknown.
		/// </summary>
		public enum ToolboxDeviceViewType
		{
			Unknown,
			ApplyLocationFilter,
			ShowAll,
		}

		/// <summary>
		/// Device Display Mode options
		/// </summary>
		public enum DeviceDisplayMode
		{
			/// <summary>
			/// The addressing mode
			/// </summary>
			Address,

			/// <summary>
			/// The GangPosition mode
			/// </summary>
			GangPosition,

			/// <summary>
			/// The default mode
			/// </summary>
			Default = GangPosition
		}

		/// <summary>
		/// The application view options
		/// </summary>

		public enum ApplicationView
		{
			/// <summary>
			/// The list view
			/// </summary>
			ListView = 1,
			/// <summary>
			/// The graphical view
			/// </summary>
			GraphicalView = 2,
			// named by 033 (ModelViews), written here; numbers not in the first commit
			EcosystemView = 3,
			// members named by 047, written here; numbers not in the first commit
			Advanced = 4,
			Applied = 5,
			Basic = 6,
			Exploration = 9,
			FileBased = 10,
			MultipleDwellingUnit = 13,
			Project = 15,
			ProjectTreeView = 16,
			SingleView = 17,
			// named by 047's header (HeaderViewModel), the classic work-area view
			Classic = 18,
			// named by 047's floor plan (FloorPlanViewModel), written here; numbers not in the first commit
			SingleFloorPlan = 19,
			WholeProject = 20,
			// named by 047's design converters, written here; numbers not in the first commit
			ModelView = 21
		}

		/// <summary>
		/// The product mode
		/// </summary>

		public enum ProductMode
		{
			/// <summary>
			/// The basic mode
			/// </summary>
			Basic = 1,
			/// <summary>
			/// The advance mode
			/// </summary>
			Advance = 2,
			/// <summary>
			/// The Demo mode
			/// </summary>
			Demo = 3,
			/// <summary>
			/// The default mode
			/// </summary>
			Default = Basic
		}

		/// <summary>
		/// The application view options
		/// </summary>
		public enum BACnetIDSettingMode
		{
			/// <summary>
			/// The Basic mode
			/// </summary>
			Basic = 1,

			/// <summary>
			/// The Advance mode
			/// </summary>
			Advance = 2
		}
		/// <summary>
		/// The Dimmer Custom Green Power Grace Period
		/// </summary>

		public enum GracePeriodValues
		{
			/// <summary>
			/// The fifteen seconds Grace Period
			/// </summary>
			FifteenSeconds = 15,
			/// <summary>
			/// The thirty seconds Grace Period
			/// </summary>
			ThirtySeconds = 30
		}

		/// <summary>
		/// The ActiveProcessor Grid Visibility Options
		/// </summary>
		[Flags]
		public enum ActivateProcessorGridColumnOptions
		{
			/// <summary>
			/// Bits 0 to 4 each show one column, and all five together are 31. Example: IPAddress |
			/// SubnetMask | Gateway = 4 + 8 + 16 = 28.
			/// </summary>
			None = 0,
			/// <summary>
			/// The processor number of the device
			/// </summary>
			ProcessorNumber = 1 << 0,
			/// <summary>
			/// The MAC address of the device
			/// </summary>
			MACAddress = 1 << 1,
			/// <summary>
			/// The IP address
			/// </summary>
			IPAddress = 1 << 2,
			/// <summary>
			/// The Subnet Mask
			/// </summary>
			SubnetMask = 1 << 3,
			/// <summary>
			/// The Gateway
			/// </summary>
			Gateway = 1 << 4
		}

		/// <summary>
		/// The wiring report column options
		/// </summary>
		[Flags]
		public enum WiringReportColumnOptions
		{
			/// <summary>
			/// Thirteen column bits, 0 to 12, so every column at once is 8191. Example: Feed |
			/// ZoneNumber | Voltage = 1 + 2 + 512 = 515.
			/// </summary>
			None = 0,
			Feed = 1 << 0,
			ZoneNumber = 1 << 1,
			SwitchLegName = 1 << 2,
			LoadType = 1 << 3,
			Fixture = 1 << 4,
			Interface = 1 << 5,
			OutputNumber = 1 << 6,
			FeedType = 1 << 7,
			AFCI = 1 << 8,
			Voltage = 1 << 9,
			FixtureWattage = 1 << 10,
			FixtureQuantity = 1 << 11,
			InterfaceQuantity = 1 << 12,
			// members named by 047, written here; numbers not in the first commit
			ControllableOutput = 0x2000,
			FeedCircuit = 0x4000,
			Quantity = 0x8000,
			Zone = 0x10000
		}

		/// <summary>
		/// The bill of materials report column options
		/// </summary>
		[Flags]
		public enum BomReportColumns
		{
			/// <summary>
			/// Seven columns in bits 0 to 6, 127 together. Example: Quantity | TotalPricing = 8 +
			/// 32 = 40.
			/// </summary>
			None = 0,
			Image = 1 << 0,
			ShortDescription = 1 << 1,
			LongDescription = 1 << 2,
			Quantity = 1 << 3,
			LineItemPricing = 1 << 4,
			TotalPricing = 1 << 5,
			ProductType = 1 << 6,
			// members named by 047, written here; numbers not in the first commit
			Description = 0x80,
			ExtendedTotal = 0x100,
			Price = 0x200
		}

		/// <summary>
		/// Yes / No enum
		/// </summary>
		public enum YesNo
		{
			/// <summary>
			/// Implicit values No = 0 and Yes = 1. AreAreaNumbersVisible casts these to int, so
			/// reordering this enum would swap the meaning of its False and True.
			/// </summary>
			No,
			Yes
		}

		/// <summary>
		/// The are area numbers visible in the add device view
		/// </summary>
		public enum AreAreaNumbersVisible
		{
			/// <summary>
			/// False and True take their numbers from YesNo (0 and 1), so a value can be cast
			/// between the two enums without a lookup. Default is another name for 0, not a third
			/// value.
			/// </summary>
			False = (int)YesNo.No,
			True = (int)YesNo.Yes,
			Default = False
		}
		/// <summary>
		/// The ActiveProcessor Grid Visibility Options
		/// </summary>
		[Flags]
		public enum DevicesReportColumnOptions
		{
			/// <summary>
			/// Six column bits, 0 to 5, 63 together. Example: Processor | ProcessorIP = 8 + 32 =
			/// 40.
			/// </summary>
			None = 0,
			/// <summary>
			/// The Activation Status of the device
			/// </summary>
			ActivationStatus = 1 << 0,
			/// <summary>
			/// The Equipment Room column of the device
			/// </summary>
			EquipmentRoom = 1 << 1,
			/// <summary>
			/// The Panel column of the device
			/// </summary>
			Pannel = 1 << 2,
			/// <summary>
			/// The Processor column of the device
			/// </summary>
			Processor = 1 << 3,
			/// <summary>
			/// The Processor Link column of the device
			/// </summary>
			ProcessorLink = 1 << 4,
			/// <summary>
			/// The Processor IP column of the device
			/// </summary>
			ProcessorIP = 1 << 5,
			// members named by 047, written here; numbers not in the first commit
			PanelName = 0x40,
			ProcessorName = 0x80
		}

		/// <summary>
		/// The DevicesOption column visibility options
		/// </summary>
		public enum DevicesReportViewOptions
		{
			/// <summary>
			/// The Device View
			/// </summary>
			AreaView = 1,

			/// <summary>
			/// The Processor View
			/// </summary>
			ProcessorView = 2,
			// members named by 047, written here; numbers not in the first commit
			LayoutAndDevicesList = 3,
			LayoutOnly = 4,
			View_By_Area = 5,
			View_By_Processor = 6
		}

		/// <summary>
		/// The device installation report column options
		/// </summary>
		[Flags]
		public enum DeviceInstallationReportColumnOptions
		{
			/// <summary>
			/// Five columns in bits 0 to 4, 31 in total. Example: ZoneNumber | LoadName = 1 + 4 =
			/// 5.
			/// </summary>
			None = 0,
			ZoneNumber = 1 << 0,
			ModelNumber = 1 << 1,
			LoadName = 1 << 2,
			LoadNumber = 1 << 3,
			PowerBooster = 1 << 4,
			// members named by 047, written here; numbers not in the first commit
			PowerBooter = 0x20
		}

		/// <summary>
		/// The order preference for devices
		/// </summary>
		public enum DeviceOrderingPreference
		{
			/// <summary>
			/// The device list, kit
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_KIT_OPTION)]
			Kit,

			/// <summary>
			/// The panel schedule, carte
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_CARTE_OPTION)]
			Carte
		}


		/// <summary>
		/// Boolean Options for Loop layout report
		/// </summary>
		[Flags]
		public enum LoopLayoutReportBooleanOptions : ulong
		{
			/// <summary>
			/// The underlying type is ulong because members go past bit 31. In an int, 1 &lt;&lt;
			/// 32 shifts by 32 mod 32 = 0 and gives 1 again, which would collide with bit 0. Every
			/// member therefore uses a ulong literal.
			/// </summary>
			None = 0UL,
			/// <summary>
			/// The Digital Option
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_ONLY_DIGITAL_DEVICES)]
			ShowOnlyDigitalDevices = 1UL << 0,

			/// <summary>
			/// Each option's attribute supplies the identifier of its display string. Whether the
			/// option is on depends only on its bit.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_BALLAST_NUMBERS)]
			ShowBallastNumbers = 1UL << 1,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_AREA_AND_AREA_LABELS)]
			ShowAreaAndAreaLabels = 1UL << 2,
			
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_RANGE)]
			ShowRFRange = 1UL << 3,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_DEVICE_NAME)]
			ShowDeviceName = 1UL << 4,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_WIRED_LINKS)]
			ShowWiredConnections = 1UL << 5,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_WIRELESS_LINKS)]
			ShowWirelessConnections = 1UL << 6,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_LOAD_LINKS)]
			ShowLoadConnections = 1UL << 7,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_CROSS_FLOOR_LINKS)]
			ShowCrossFloorConnections = 1UL << 8,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_LOOP_NAME)]
			ShowLoopName = 1UL << 9,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_ZONE_NAME)]
			ShowZoneName = 1UL << 10,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_DAYLIGHT_ROW)]
			DaylightRow = 1UL << 11,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_OCCUPANCY_COVERAGE)]
			ShowOccupancyCoverage = 1UL << 12,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringFileIDsEnum.IDS_SHOW_QUANTUM_LINK)]
			ShowQuantumLinkConnections = 1UL << 13,

			/// <summary>
			/// From here on, the identifiers come from StringFileIDs.StringID instead of
			/// StringFileIDs.StringFileIDsEnum. Both are cast to int, so the attribute receives a
			/// plain number either way.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_RF_LINK_LABEL)]
			ShowRFLinkConnections = 1UL << 14,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_SHOW_QS_LINK)]
			ShowStandaloneQSLinkConnections = 1UL << 15,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_SHOW_MYROOM_LINK)]
			ShowMyRoomLinkConnections = 1UL << 16,
			/// <summary>
			/// 1uL is the same ulong literal as 1UL, because the suffix is not case-sensitive.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOWAREATEMPLATES)]
			ShowAreaTemplate = 1uL << 17,
			/// <summary>
			/// New Loop layout report options for Shades
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_SHADES)]
			ShowShades = 1UL << 18,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_SHADE_CONNECTIONS)]
			ShowShadesConnections = 1UL << 19,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_SHADE_ERRORS)]
			ShowShadeErrors = 1UL << 20,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_SHADE_WARNINGS)]
			ShowShadeWarnings = 1UL << 21,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_SHADE_DEVIATIONS)]
			ShowShadeDeviations = 1UL << 22,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_SHADE_REFERENCE_WARNINGS)]
			ShowAssignmentWarnings = 1UL << 23,
			/// <summary>
			/// New Loop layout report options to show power Direction
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_POWER_DIRECTION)]
			ShowPowerDirection = 1UL << 24,
			/// <summary>
			/// New Loop layout report options to Hide Hardware Elements from Vue
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_HIDDEN_FROM_VUE)]
			HiddenFromVue = 1UL << 26,
			/// <summary>
			/// New Loop layout report options to show based on preset , sysetm or project
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_BASED_ON_DOCUMENTS)]
			ShowBasedOnDocument = 1UL << 27,

			/// <summary>
			/// ShowRiser is bit 28 (268435456). Bit 25, between ShowPowerDirection and
			/// HiddenFromVue, has no name here but is still set by All.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_RISER)]
			ShowRiser = 1UL << 28,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_OBLANIA_SYSTEM)]
			ShowOblaniaSystem = 1UL << 29,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_NON_OBLANIA_SYSTEM)]
			ShowNonOblaniaSystem = 1UL << 30,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOWKETRALINKS)]
			ShowOblaniaConnections = 1UL << 31,

			/// <summary>
			/// ShowLimelightConnections is bit 32, value 4294967296. It is the first option that no
			/// longer fits in 32 bits.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOWLIMELIGHTLINKS)]
			ShowLimelightConnections = 1UL << 32,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_OBLANIA_HUB_RANGE)]
			ShowOblaniaHubRange = 1UL << 33,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_OBLANIA_DEVICE_RANGE)]
			ShowOblaniaDeviceRange = 1UL << 34,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_LIMELIGHT_GATEWAY_RANGE)]
			ShowLimelightGatewayRange = 1UL << 35,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_LIMELIGHT_DEVICE_RANGE)]
			ShowLimelightDeviceRange = 1UL << 36,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_DEVICE_WARNING)]
			ShowDeviceWarning = 1UL << 37,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_OBLANIA_CABLE)]
			ShowOblaniaCable = 1UL << 38,

			/// <summary>
			/// The CCX options take the consecutive bits 39, 40 and 41 (549755813888, 1099511627776
			/// and 2199023255552).
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_CCX_CONNECTIONS)]
			ShowCCXConnections = 1UL << 39,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_CCX_HUB_RANGE)]
			ShowCCXHubRange = 1UL << 40,

			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_CCX_Lamp_RANGE)]
			ShowCCXLampRange = 1UL << 41,

			/// <summary>
			/// ShowPoEConnections is bit 42, value 4398046511104, the highest option. All is a
			/// hand-written list, so a new bit is not in it until added there.
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_POE_CONNECTIONS)]
			ShowPoEConnections = 1uL << 42,
			/// <summary>
			/// Includes every named option plus the unnamed 1UL &lt;&lt; 25, so it covers each bit
			/// from 0 to 42 without a gap: 2^43 − 1 = 8796093022207. Masking any combination of
			/// named options with All leaves it unchanged.
			/// </summary>
			All = ShowOnlyDigitalDevices
				  | ShowBallastNumbers
				  | ShowAreaAndAreaLabels
				  | ShowRFRange
				  | ShowDeviceName
				  | ShowWiredConnections
				  | ShowWirelessConnections
				  | ShowLoadConnections
				  | ShowCrossFloorConnections
				  | ShowLoopName
				  | ShowZoneName
				  | DaylightRow
				  | ShowOccupancyCoverage
				  | ShowQuantumLinkConnections
				  | ShowRFLinkConnections
				  | ShowStandaloneQSLinkConnections
				  | ShowMyRoomLinkConnections
				  | ShowAreaTemplate
				  | ShowShades
				  | ShowShadesConnections
				  | ShowShadeErrors
				  | ShowShadeWarnings
				  | ShowShadeDeviations
				  | ShowAssignmentWarnings
				  | ShowPowerDirection
				  | (1UL << 25)
				  | HiddenFromVue
				  | ShowBasedOnDocument
				  | ShowRiser
				  | ShowOblaniaSystem
				  | ShowNonOblaniaSystem
				  | ShowOblaniaConnections
				  | ShowLimelightConnections
				  | ShowOblaniaHubRange
				  | ShowOblaniaDeviceRange
				  | ShowLimelightGatewayRange
				  | ShowLimelightDeviceRange
				  | ShowDeviceWarning
				  | ShowOblaniaCable
				  | ShowCCXConnections
				  | ShowCCXHubRange
				  | ShowCCXLampRange
				  | ShowPoEConnections,
				  // named by 020 (the floor plan), written here; numbers not in the first commit
				  ShowLightingLayoutSet = 8796093022208,
				  ShowShadeDriveLayoutSet = 17592186044416,
				  // members named by 047's reports, written here; numbers not in the first commit: nineteen take the free bits (those the converter casts to long among them), the rest numbers past the bits (they do not combine as flags)
				  HideSystemLeds = 1UL << 25,
				  ShowDigitalDevices = 1UL << 45,
				  ShowShadeAnnotation = 1UL << 46,
				  ShowPowerUsageInfo = 1UL << 47,
				  ShowOblaniaDevices = 1UL << 48,
				  IncludeLoopNames = 1UL << 49,
				  HideShadesPowersAndZone = 1UL << 50,
				  ShowLimelightModel = 1UL << 51,
				  ShowLightBarModel = 1UL << 52,
				  Wall_NightLights_NLD_Device_Name = 1UL << 53,
				  SkipLoopLayoutReportShadeIdGroupContentFromExport = (1UL << 63) + 79,
				  SkipLoopLayoutReportBlindGroupContentFromExport = (1UL << 63) + 80,
				  ShowZoneCondition = (1UL << 63) + 81,
				  ShowStandaloneLinkModel = (1UL << 63) + 82,
				  ShowQuantumLinkModel = (1UL << 63) + 83,
				  ShowQsVirtualLinks = (1UL << 63) + 84,
				  ShowQsLinks = (1UL << 63) + 85,
				  ShowPowerSupplyModel = (1UL << 63) + 86,
				  ShowPowerSupplyCondition = (1UL << 63) + 87,
				  All_Device_Name = (1UL << 63) + 1,
				  H = 1UL << 54,
				  Height = 1UL << 55,
				  IncludeConnectors = (1UL << 63) + 4,
				  IncludeDMXLoads = (1UL << 63) + 5,
				  IncludeDalixLoads = (1UL << 63) + 6,
				  IncludeFloorPlanGraphics = (1UL << 63) + 7,
				  IncludeLinkDevicesGraphicsAndModelNumbers = (1UL << 63) + 8,
				  IncludeLoopApplicationControllerGraphics = (1UL << 63) + 9,
				  IncludeLoopBackBoxGraphics = (1UL << 63) + 10,
				  IncludeLoopDMXLoadGraphics = (1UL << 63) + 11,
				  IncludeLoopDalixLoadGraphics = (1UL << 63) + 12,
				  IncludeLoopDimmedLoadGraphics = (1UL << 63) + 13,
				  IncludeLoopFanGraphics = (1UL << 63) + 14,
				  IncludeLoopHubGraphics = (1UL << 63) + 15,
				  IncludeLoopInterfaceGraphics = (1UL << 63) + 16,
				  IncludeLoopKeypadGraphics = (1UL << 63) + 17,
				  IncludeLoopMultiLoadGraphics = (1UL << 63) + 18,
				  IncludeLoopOccupancyGraphics = (1UL << 63) + 19,
				  IncludeLoopPanelGraphics = (1UL << 63) + 20,
				  IncludeLoopPhotoSensorGraphics = (1UL << 63) + 21,
				  IncludeLoopPowerSupplyGraphics = (1UL << 63) + 22,
				  IncludeLoopReceptacleGraphics = (1UL << 63) + 23,
				  IncludeLoopRepeaterGraphics = (1UL << 63) + 24,
				  IncludeLoopRoomControllerGraphics = (1UL << 63) + 25,
				  IncludeLoopShadeGraphics = (1UL << 63) + 26,
				  IncludeLoopShadeMultipurposeLoadGraphics = (1UL << 63) + 27,
				  IncludeLoopSwitchedLoadGraphics = (1UL << 63) + 28,
				  IncludeLoopWirelessDeviceGraphics = (1UL << 63) + 29,
				  IncludeLoopsMultiLoadsGraphics = (1UL << 63) + 30,
				  IncludeShadeImages = (1UL << 63) + 31,
				  IncludeSwitchedLoads = (1UL << 63) + 32,
				  IncludeUniqueLoads = (1UL << 63) + 33,
				  IncludeUnknownLoadEndArrows = (1UL << 63) + 34,
				  IncludeUnknownLoads = (1UL << 63) + 35,
				  IsShowShadesChecked = (1UL << 63) + 36,
				  Occupancy_Device_Name = (1UL << 63) + 37,
				  OmitLimelightBlinkStatus = (1UL << 63) + 38,
				  PBMDIS = 1UL << 56,
				  PBMDefault = 1UL << 57,
				  PBMSetting = 1UL << 58,
				  PBMSystem = 1UL << 59,
				  Sensor_Associated_Device_Name = (1UL << 63) + 43,
				  Shadeincludefabricandheading = (1UL << 63) + 44,
				  ShowClearConnectTypeXLinkModel = (1UL << 63) + 45,
				  ShowClearConnectTypeXModel = (1UL << 63) + 46,
				  ShowConnectionIndicatorsAtBezels = (1UL << 63) + 47,
				  ShowConnectionIndicatorsAtFixtures = (1UL << 63) + 48,
				  ShowConnectionsToDevices = (1UL << 63) + 49,
				  ShowConnectionsToNonSmartFixtures = (1UL << 63) + 50,
				  ShowConnectionsToSmartFixtures = (1UL << 63) + 51,
				  ShowDeviceID = (1UL << 63) + 52,
				  ShowDeviceModel = (1UL << 63) + 53,
				  ShowDevicePowersAndZones = (1UL << 63) + 54,
				  ShowDevicesWOScene = (1UL << 63) + 55,
				  ShowETPLinkModel = (1UL << 63) + 56,
				  ShowEcosystemLinks = (1UL << 63) + 57,
				  ShowFixtureModel = (1UL << 63) + 58,
				  ShowFloorPlanInVivid = (1UL << 63) + 59,
				  ShowIndoorControllerModel = (1UL << 63) + 60,
				  ShowLabel = (1UL << 63) + 61,
				  ShowLimelightLinkModel = (1UL << 63) + 62,
				  ShowLimelinkModel = (1UL << 63) + 63,
				  ShowLineFlow = (1UL << 63) + 64,
				  ShowMasterDeviceID = (1UL << 63) + 65,
				  ShowMyRoomLinkModel = (1UL << 63) + 66,
				  ShowNetShareID = (1UL << 63) + 67,
				  ShowOblaniaLinearFixtureModel = (1UL << 63) + 68,
				  ShowOblaniaLinkModel = (1UL << 63) + 69,
				  ShowOblaniaModelDisplayOverride = (1UL << 63) + 70,
				  ShowPCEModel = (1UL << 63) + 71,
				  ShowPoEModel = (1UL << 63) + 72,
				  ShowPortDetailsOnPortedDevice = (1UL << 63) + 73,
				  ShowTextInPrintableColor = (1UL << 63) + 74,
				  ShowWallstationModel = (1UL << 63) + 75,
				  W = 1UL << 60,
				  W_BTM = 1UL << 61,
				  Width = 1UL << 62
		}

		/// <summary>
		/// The Fixture Assumption Column Visibility Options
		/// </summary>
		[Flags]
		public enum FixtureAssumptionsColumnOptions
		{
			/// <summary>
			/// Eight columns in bits 0 to 7, 255 together. Type is bit 7, value 128.
			/// </summary>
			None = 0,
			FixtureDescription = 1 << 0,
			FixtureQuantity = 1 << 1,
			FixtureInterface = 1 << 2,
			FixtureNotes = 1 << 3,
			IntegeratedFixtures = 1 << 4,
			ModelNumber = 1 << 5,
			Length = 1 << 6,
			Type = 1 << 7,
			// members named by 047, written here; numbers not in the first commit
			FixtureLength = 0x100,
			FixtureType = 0x200,
			FixtureVariantName = 0x400,
			IsIntegrated = 0x800,
			LightingControlType = 0x1000,
			Notes = 0x2000,
			Quantity = 0x4000
		}

		/// <summary>
		/// The Spec Sheets Report Options
		/// </summary>
		[Flags]
		public enum SpecSheetsReportOptions
		{
			/// <summary>
			/// Two independent bits: QRCode is 1, IncludeSpecSheets is 2, and both together are 3.
			/// </summary>
			None = 0,
			QRCode = 1 << 0,
			IncludeSpecSheets = 1 << 1,
			// members named by 047, written here; numbers not in the first commit
			GenerateQRCode = 0x4,
			PrintIndividualSpecSheet = 0x8
		}

		/// <summary>
		/// A list of Load schedule report column options to choose from
		/// </summary>
		[Flags]
		public enum LoadScheduleReportColumnOptions
		{
			/// <summary>
			/// Twenty-four columns fill bits 0 to 23, so all of them together are 16777215.
			/// Example: ZoneNumber | Wattage | Address = 64 + 32 + 8388608 = 8388704.
			/// </summary>
			None = 0,
			CustomerCircuit = 1 << 0,
			FeedType = 1 << 1,
			Voltage = 1 << 2,
			FixtureType = 1 << 3,
			TotalFixtureQuantity = 1 << 4,
			Wattage = 1 << 5,
			ZoneNumber = 1 << 6,
			OutputNumber = 1 << 7,
			Feed = 1 << 8,
			RaiseLowerConfiguration = 1 << 9,
			Interface = 1 << 10,
			InterfaceQuantity = 1 << 11,
			HighEnd = 1 << 12,
			LowEnd = 1 << 13,
			ManualOverride = 1 << 14,
			ElectronicBypass = 1 << 15,
			ChicagoSettings = 1 << 16,
			AFCI = 1 << 17,
			AssignedTo = 1 << 18,
			Emergency = 1 << 19,
			Nightlight = 1 << 20,
			ZoneDescription = 1 << 21,
			ELCDModelNumber = 1 << 22,
			Address = 1 << 23,
			// members named by 047, written here; numbers not in the first commit
			ArcFaultCircuitInterrupter = 0x1000000,
			EmergencyOverride = 0x2000000,
			FixtureName = 0x4000000,
			FixtureQuantity = 0x8000000,
			LoadAddress = 0x10000000,
			LoadContactorDeviceModelInfo = 0x20000000
		}

		/// <summary>
		/// A list of DMX Schedule report column options to choose from
		/// </summary>
		[Flags]
		public enum DMXScheduleReportColumnOptions
		{
			/// <summary>
			/// DMXInputLink (1) and DMXOutputLink (2) can be shown together as 3.
			/// </summary>
			None = 0,
			DMXInputLink = 1 << 0,
			DMXOutputLink = 1 << 1,
			// members named by 047, written here; numbers not in the first commit
			Controls_Links = 0x4,
			Links = 0x8
		}

		/// <summary>
		/// A list of DMX Schedule report View columns options to choose from
		/// </summary>
		public enum DMXScheduleReportViewOptions
		{
			/// <summary>
			/// DMX Link View Option
			/// </summary>
			LinkView = 1,
			/// <summary>
			/// DMX Area View Option
			/// </summary>
			AreaView = 2,
			// named by 033 (ModelViews), written here; numbers not in the first commit
			Cue = 3,
			// members named by 047, written here; numbers not in the first commit
			AllChannels = 4,
			ByEngravingNumber = 5,
			ChannelGroups = 6
		}

		/// <summary>
		/// A list of Shade schedule report column options to choose from
		/// </summary>
		[Flags]
		public enum ShadeScheduleReportColumnOptions
		{
			/// <summary>
			/// Twenty-three columns in bits 0 to 22, so the full set is 8388607. Example: ShadeName
			/// | ShadeGroupName = 512 + 2097152 = 2097664.
			/// </summary>
			None = 0,
			CommunicationType = 1 << 0,
			FabricSelection = 1 << 1,
			WindowHeight = 1 << 2,
			WindowWidth = 1 << 3,
			TopTreatment = 1 << 4,
			SideChannels = 1 << 5,
			WindowCount = 1 << 6,
			MountType = 1 << 7,
			OtherShadeDetails = 1 << 8,
			ShadeName = 1 << 9,
			PowerSupplyDevice = 1 << 10,
			PowerSupply = 1 << 11,
			ShadeGroupNumber = 1 << 12,
			ShadePowerType = 1 << 13,
			ShadeTemplate = 1 << 14,
			OperatorSide = 1 << 15,
			Technology = 1 << 16,
			Operator = 1 << 17,
			DrawSide = 1 << 18,
			Fullness = 1 << 19,
			FabricModelNumber = 1 << 20 ,
			ShadeGroupName = 1 << 21,
			ShadeStyle = 1 << 22,
			// members named by 047, written here; numbers not in the first commit
			FabricDescription = 0x800000,
			OperatorType = 0x1000000,
			ShadeFullness = 0x2000000,
			ShadeType = 0x4000000,
			TechnologyType = 0x8000000
		}

		/// <summary>
		/// A list of Load schedule report column options to choose from
		/// </summary>
		public enum LoadScheduleReportViewOptions
		{
			/// <summary>
			/// Zone View Option
			/// </summary>
			ZoneView = 1,
			/// <summary>
			/// Controllable Output View Option
			/// </summary>
			ControllableOutputView = 2,
			// members named by 047, written here; numbers not in the first commit
			AreaForFixtureDescription = 3,
			GroupByZone = 4,
			LoadControlPointDescription = 5
		}

		/// <summary>
		/// A list of Load schedule report column options to choose from
		/// </summary>
		public enum LoadScheduleReportSortOptions
		{
			/// <summary>
			/// Zone Number
			/// </summary>
			ZoneNumber = 1,
			/// <summary>
			/// Zone Name
			/// </summary>
			ZoneName = 2,
			// members named by 047, written here; numbers not in the first commit
			ID = 3,
			Location = 4,
			SortByZoneName = 5,
			SortByZoneNumber = 6
		}

		/// <summary>
		/// A list of Shade schedule report column options to choose from
		/// </summary>
		public enum ShadeScheduleReportViewOptions
		{
			/// <summary>
			/// Shade Group View Option
			/// </summary>
			ShadeGroupView = 1,
			/// <summary>
			/// Controllable Output View Option
			/// </summary>
			ControllableOutputView = 2,
			// named by 033 (ModelViews), written here; numbers not in the first commit
			Address = 3,
			// members named by 047, written here; numbers not in the first commit
			IndividualAndGroup = 4,
			SortByGroup = 5,
			SortByWindow = 6
		}
		
		/// <summary>
		/// A list of Shade schedule report column options to choose from
		/// </summary>
		[Flags]
		public enum ShadeTemplateColumns
		{
			/// <summary>
			/// Nine template columns in bits 0 to 8, 511 together.
			/// </summary>
			None = 0,
			ShadeType = 1 << 0,
			ShadeStyle = 1 << 1,
			ShadeOperator = 1 << 2,
			ShadeTechnology = 1 << 3,
			FabricSKU = 1 << 4,
			FabricType = 1 << 5,
			DrawSide = 1 << 6,
			ClosureType = 1 << 7,
			TopTreatment = 1 << 8,
			// members named by 047, written here; numbers not in the first commit
			ShadeFixture = 0x200,
			ShadeZone = 0x400,
			TrackLength = 0x800
		}

		/// <summary>
		/// A list of Ballast Link Schedule report column options to choose from
		/// </summary>
		[Flags]
		public enum BallastLinkScheduleReportColumnOptions
		{
			/// <summary>
			/// Nine columns in bits 0 to 8. Example: Area | Zone | DeviceImage = 1 + 2 + 256 = 259.
			/// </summary>
			None = 0,
			Area = 1 << 0,
			Zone = 1 << 1,
			Voltage = 1 << 2,
			LoadType = 1 << 3,
			Interface = 1 << 4,
			Emergency = 1 << 5,
			Fixture = 1 << 6,
			FixtureQuantity = 1 << 7,
			DeviceImage = 1 << 8,
			// members named by 047, written here; numbers not in the first commit
			EmergencyCheckedState = 0x200,
			FixtureCheckedState = 0x400,
			Image = 0x800,
			InterfaceCheckedState = 0x1000,
			LoadTypeCheckedState = 0x2000,
			VoltageCheckedState = 0x4000
		}

		/// <summary>
		/// The locked preset state
		/// </summary>
		public enum LockedPresetState
		{
			/// <summary>
			/// Disabled is 0 and Enabled is 1, so a field of this type starts out Disabled.
			/// </summary>
			Disabled,
			Enabled
		}


		/// <summary>
		/// Panel schedule report column options
		/// </summary>
		[Flags]
		public enum PanelScheduleReportColumnOptions
		{
			/// <summary>
			/// Ten columns in bits 0 to 9, 1023 together. Voltage alone is 512.
			/// </summary>
			None = 0,
			Area = 1 << 0,
			Fixture = 1 << 1,
			LoadType = 1 << 2,
			Interface = 1 << 3,
			InterfaceQuantity = 1 << 4,
			ZoneDescription = 1 << 5,
			LoadName = 1 << 6,
			FixtureDescription = 1 << 7,
			EmergencyController = 1 << 8,
			Voltage = 1 << 9
		}

		/// <summary>
		/// Options for how to display pricing in the reschedule panel schedule report, as well as in the load schedule
		/// </summary>
		public enum PricingOptions
		{
			/// <summary>
			/// Display the line item pricing
			/// </summary>
			LineItemPricing = 1,
			/// <summary>
			/// Display the sub total
			/// </summary>
			SubTotalPricing = 2,
			/// <summary>
			/// Display the total
			/// </summary>
			TotalPricing = 3,
			/// <summary>
			/// Do NOT display the total
			/// </summary>
			DoNotShowPricing = 4,
			// members named by 047, written here; numbers not in the first commit
			TotalSystemPrice = 5
		}

		/// <summary>
		/// Five riser options in bits 0 to 4. All is their union, 31, and has to be extended by
		/// hand for any new option.
		/// </summary>
		[Flags]
		public enum RiserReportOptions
		{
			None	= 0,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_RISER_MODEL_NUMBER)]
			ShowDeviceModelNumber 	= 1 << 0,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_RISER_DEVICE_NAME)]
			ShowDeviceName 			= 1 << 1,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_RISER_DEVICE_DESCRIPTION)]
			ShowDeviceDescription 	= 1 << 2,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_RISER_LOCATION)]
			ShowDeviceLocation 		= 1 << 3,
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_LOOP_LAYOUT_SHOW_RISER_FUNCTION)]
			ShowDeviceFunction 		= 1 << 4,
			All = ShowDeviceModelNumber
				| ShowDeviceName
				| ShowDeviceDescription
				| ShowDeviceLocation
				| ShowDeviceFunction,
			// members named by 047's reports, written here; numbers not in the first commit
			ByRoomAndFloor = 1 << 5,
			ByRoomOnly = 1 << 6,
			DisplayAreaStandardNotation = 1 << 7,
			DisplayEdgeIDForEdgeDevice = 1 << 8,
			DisplayKeypadExcluded = 1 << 9,
			DisplayParentButton = 1 << 10,
			DisplayRoomTypeNotation = 1 << 11
		}

		/// <summary>
		/// Implicit values 0, 1 and 2 in declaration order, so InlcudeSpaceForInlineReply is the
		/// zero value a new field starts with. Inserting a member before the end would renumber
		/// every member after it.
		/// </summary>
		public enum RfiReplyOptions
		{
			/// <summary>
			/// Include Space for Inline Replies
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_RFI_REPLY_INLINE_REPLIES)]
			InlcudeSpaceForInlineReply,

			/// <summary>
			/// Include a Separate Sheet with RFI Replies
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_RFI_REPLY_SEPARATE_SHEET)]
			IncludeReplyPage,

			/// <summary>
			/// Do Not Designate a Space for Replies
			/// </summary>
			[I18N.I18NInformation(stringId: (int)StringFileIDs.StringID.IDS_RFI_REPLY_NO_SPACE_DESIGNATED)]
			DontIncludeSpaceForReplies,
			// members named by 047, written here; numbers not in the first commit
			Print = 3
		}

		/// <summary>
		/// Project Information Options
		/// </summary>
		[Flags]
		public enum ProjectInformationSectionOptions
		{
			/// <summary>
			/// Four section switches worth 1, 2, 4 and 8. Example: PrintCoverPage |
			/// DisplayApprovalBlock = 9.
			/// </summary>
			None = 0,
			PrintCoverPage = 1 << 0,
			DisplayMoreInformation = 1 << 1,
			DisplayStandardText = 1 << 2,
			DisplayApprovalBlock = 1 << 3,
			// members named by 047, written here; numbers not in the first commit
			Approval = 0x10,
			ShowRevisionApprovalBlock = 0x20,
			ShowStatusRevisionInformation = 0x40
		}

		/// <summary>
		/// Print cover page with number of users
		/// </summary>
		[Flags]
		public enum PrintCoverPageUserOptions
		{
			/// <summary>
			/// Bit positions differ from TC_ReportCenterUserOptions. For example, Engraving is bit
			/// 2 here and bit 3 there, and DevicesReport is bit 25 here and bit 28 there. A value
			/// cannot be cast from one enum to the other and has to be mapped member by member.
			/// </summary>
			None = 0,
			BillOfMaterial = 1 << 0,
			LoadSchedule = 1 << 1,
			Engraving = 1 << 2,
			ReportPackage = 1 << 3,
			ProjectInformation = 1 << 4,
			Integration = 1 << 5,
			OneLine = 1 << 6,
			Wiring = 1 << 7,
			ShadeSchedule = 1 << 8,
			DMXChannel = 1 << 9,
			DeviceInstallation = 1 << 10,
			SequenceOfSummary = 1 << 11,
			PanelSchedule = 1 << 12,
			BallastLinkSchedule = 1 << 13,
			LoadWiring = 1 << 14,
			BACnetReport = 1 << 15,
			DMXSchedule = 1 << 16,
			/// <summary>
			/// Bits 17 to 19 are unassigned, and KeypadProgramming resumes at 1 &lt;&lt; 20
			/// (1048576).
			/// </summary>
			KeypadProgramming = 1 << 20,
			FixtureAssumptions = 1 << 21,
			PreStartupCheckListReport = 1 << 22,
			SpecSheetsReport = 1 << 23,
			OblaniaConfigurationReport = 1 << 24,
			DevicesReport = 1 << 25,
			// members named by 047's reports, written here; numbers not in the first commit (bit 17 is unassigned)
			OptimalBOM = 1 << 17

		}



		/// <summary>
		/// Print Page numbering Options
		/// </summary>
		[Flags]
		public enum PrintPageNumberUserOptions
		{
			/// <summary>
			/// Do Not Print Page Numbers
			/// </summary>
			NotPrint,

			/// <summary>
			/// Print Page Numbers
			/// </summary>
			Print,
			// member named by 047, written here; number not in the first commit
			Application = 0x8
		}
		
		/// <summary>
		/// HVAC zone grid column visibility options
		/// </summary>
		[Flags]
		public enum HVACZoneGridColumnVisibilityOptions
		{
			/// <summary>
			/// Ten column bits, 0 to 9, 1023 together. Example: Cool1Power | Cool2Power = 32 + 64 =
			/// 96.
			/// </summary>
			None = 0,
			AssignedTo = 1 << 0,
			Heat1Power = 1 << 1,
			Heat2Power = 1 << 2,
			Heat3Power = 1 << 3,
			EmergencyHeatPower = 1 << 4,
			Cool1Power = 1 << 5,
			Cool2Power = 1 << 6,
			FanHighPower = 1 << 7,
			FanMediumPower = 1 << 8,
			FanLowPower = 1 << 9
		}
		
		/// <summary>
		/// The legacy KNET fixture schedule column visibility options
		/// </summary>
		[Flags]
		public enum LegacyKNETFixtureScheduleColumns
		{
			/// <summary>
			/// Eight columns in bits 0 to 7, 255 together.
			/// </summary>
			None = 0,
			Description = 1 << 0,
			Notes = 1 << 1,
			Voltage = 1 << 2,
			Length = 1 << 3,
			LampWattage = 1 << 4,
			LampQuantity = 1 << 5,
			TotalWattage = 1 << 6,
			ManufacturerModelNumber = 1 << 7
		}

		/// <summary>
		/// LED Classic Grid Column visibility Options
		/// </summary>
		[Flags]
		public enum LedClassicFixtureGridColumnVisibility
		{
			/// <summary>
			/// Family is the zero value, so it has no bit. HasFlag(Family) is true for every value,
			/// and a value with no column bits reads as Family. FixtureType through ShellFinish use
			/// bits 0 to 9, 1023 together.
			/// </summary>
			Family = 0,
			FixtureType = 1 << 0,
			LightOrientation = 1 << 1,
			Length = 1 << 2,
			NumberOfLamps = 1 << 3,
			LampTypes = 1 << 4,
			Voltage = 1 << 5,
			Suspension = 1 << 6,
			ControlOption = 1 << 7,
			ChassisFinish = 1 << 8,
			ShellFinish = 1 << 9
		}

		/// <summary>
		/// The KeyPad Programming Report Report Options
		/// </summary>
		[Flags]
		public enum KeyPadProgrammingReportColumnOptions
		{
			/// <summary>
			/// ProgrammedDevices is 1 and Timeclocks is 2, so both together are 3.
			/// </summary>
			None = 0,
			ProgrammedDevices = 1 << 0,
			Timeclocks = 1 << 1,
		}

		/// <summary>
		/// Belridor Lights Fixture Schedule column visibility options
		/// </summary>
		[Flags]
		public enum BelridorLightsFixtureScheduleColumns
		{
			/// <summary>
			/// Fourteen column bits, 0 to 13, 16383 together. Example: CCTHighEnd | CCTLowEnd =
			/// 4096 + 8192 = 12288.
			/// </summary>
			None = 0,
			Description = 1 << 0,
			Notes = 1 << 1,
			Voltage = 1 << 2,
			LoadType = 1 << 3,
			LampWattage = 1 << 4,
			LampQuantity = 1 << 5,
			TotalWattage = 1 << 6,
			ManufacturerModelNumber = 1 << 7,
			HighEnd = 1 << 8,
			LowEnd = 1 << 9,
			DimmingRange = 1 << 10,
			Length = 1 << 11,
			CCTHighEnd = 1 << 12,
			CCTLowEnd = 1 << 13
		}

		/// <summary>
		/// Limelight Fixture Schedule column visibility options
		/// </summary>
		[Flags]
		public enum LimelightFixtureScheduleColumns
		{
			/// <summary>
			/// Ten columns in bits 0 to 9. Example: RadioMount | SensorMount = 128 + 256 = 384.
			/// </summary>
			None = 0,
			FixtureName = 1 << 0,
			Description = 1 << 1,
			Voltage = 1 << 2,
			LoadType = 1 << 3,
			LampWattage = 1 << 4,
			LampQuantity = 1 << 5,
			TotalWattage = 1 << 6,
			RadioMount = 1 << 7,
			SensorMount = 1 << 8,
			Notes = 1 << 9
		}

		/// <summary>
		/// White Tuning Fixture Schedule column visibility options
		/// </summary>
		[Flags]
		public enum WhiteTuningFixtureScheduleColumns
		{
			/// <summary>
			/// The three column groups use consecutive bit ranges, so a whole group can be selected
			/// or cleared with a single mask.
			/// </summary>
			None = 0,

			// Common Columns
			FixtureName = 1 << 0,
			/// <summary>
			/// The common columns are bits 0 to 4, so their mask is 1 + 2 + 4 + 8 + 16 = 31.
			/// </summary>
			Description = 1 << 1,
			Notes = 1 << 2,
			MfgName = 1 << 3,
			MftModel = 1 << 4,

			// Color Temperature Columns
			ColorTempLoadType = 1 << 5,
			/// <summary>
			/// The color temperature columns are bits 5 to 9, so their mask is 32 + 64 + 128 + 256
			/// + 512 = 992.
			/// </summary>
			ColorTempLowEnd = 1 << 6,
			ColorTempHighEnd = 1 << 7,
			ColorTempBallastDriver = 1 << 8,
			ColorTempInterface = 1 << 9,

			// Intensity Columns
			IntensityLoadType = 1 << 10,
			/// <summary>
			/// The intensity columns run from bit 10 to bit 24, so their mask is 33554431 − 1023 =
			/// 33553408. All three groups together give 33554431.
			/// </summary>
			IntensityVoltage = 1 << 11,
			IntensityLampWattage = 1 << 12,
			IntensityLampQuantity = 1 << 13,
			IntensityTotalWattage = 1 << 14,
			IntensityLowEnd = 1 << 15,
			IntensityHighEnd = 1 << 16,
			IntensityBallastDriver = 1 << 17,
			IntensityInterface = 1 << 18,
			IntensityVoltageComp = 1 << 19,
			IntensityBallastFactor = 1 << 20,
			IntensityPhaseControl = 1 << 21,
			IntensityLampType = 1 << 22,
			IntensityDimmingRange = 1 << 23,
			IntensityCaseSize = 1 << 24
		}

		/// <summary>
		/// CC-D_Floorplan grid column options
		/// </summary>
		[Flags]
		public enum CC_D_Floorplan
		{
			/// <summary>
			/// Default is ZoneNum | Fixture | Qty | Autosized = 2 + 4 + 32 + 128 = 166. All sets
			/// all eight bits, 255.
			/// </summary>
			None = 0,
			Spare = 1 << 0,
			ZoneNum = 1 << 1,
			Fixture = 1 << 2,
			LoadType = 1 << 3,
			Watts = 1 << 4,
			Qty = 1 << 5,
			TotalWatts = 1 << 6,
			Autosized = 1 << 7,

			/// <summary>
			/// Autosized is part of Default here and in every CC_D grid below, so resetting a grid
			/// to Default leaves that bit set.
			/// </summary>
			Default = ZoneNum | Fixture | Qty | Autosized,

			All = Spare | ZoneNum | Fixture | LoadType | Watts | Qty | TotalWatts | Autosized
		}

		/// <summary>
		/// CC-D_EquipmentInput grid column options
		/// </summary>
		[Flags]
		public enum CC_D_EquipmentInput
		{
			/// <summary>
			/// Default is Autosized alone (16), and All is 31, every column bit.
			/// </summary>
			None = 0,
			Model = 1 << 0,
			ModelDescription = 1 << 1,
			AreaNum = 1 << 2,
			Notes = 1 << 3,
			Autosized = 1 << 4,

			Default = Autosized,

			All = Model | ModelDescription | AreaNum | Notes | Autosized
		}

		/// <summary>
		/// CC-D_FloorplanInput grid column options
		/// </summary>
		[Flags]
		public enum CC_D_FloorplanInput
		{
			/// <summary>
			/// Default is Autosized alone (4), and All is 7.
			/// </summary>
			None = 0,
			ModelDescription = 1 << 0,
			AreaNum = 1 << 1,
			Autosized = 1 << 2,

			Default = Autosized,

			All = ModelDescription | AreaNum | Autosized
		}

		/// <summary>
		/// CC-D_FloorplanSensors grid column options
		/// </summary>
		[Flags]
		public enum CC_D_FloorplanSensors
		{
			/// <summary>
			/// Default and All are both 3, so resetting to Default shows every column.
			/// </summary>
			None = 0,
			ModelDescription = 1 << 0,
			Autosized = 1 << 1,

			Default = ModelDescription | Autosized,
			All = ModelDescription | Autosized
		}

		/// <summary>
		/// CC-D_LinkAssignment grid column options
		/// </summary>
		[Flags]
		public enum CC_D_LinkAssignment
		{
			/// <summary>
			/// Default is None (0), so Model stays hidden until it is set. All is 1.
			/// </summary>
			None = 0,
			Model = 1 << 0,

			Default = None,
			All = Model
		}

		/// <summary>
		/// CC-D_EquipmentOutput grid column options
		/// </summary>
		[Flags]
		public enum CC_D_EquipmentOutput
		{
			/// <summary>
			/// Default is RPMType | SwitchLegName | Fixture | Qty | Autosized = 1 + 16 + 32 + 256 +
			/// 1024 = 1329. All covers bits 0 to 10, 2047.
			/// </summary>
			None = 0,
			RPMType = 1 << 0,
			Spare = 1 << 1,
			AreaNum = 1 << 2,
			ZoneNum = 1 << 3,
			SwitchLegName = 1 << 4,
			Fixture = 1 << 5,
			LoadType = 1 << 6,
			Watts = 1 << 7,
			Qty = 1 << 8,
			TotalWatts = 1 << 9,
			Autosized = 1 << 10,

			Default = RPMType | SwitchLegName | Fixture | Qty | Autosized,

			All = RPMType | Spare | AreaNum | ZoneNum | SwitchLegName | Fixture | LoadType | Watts | Qty | TotalWatts |
				  Autosized
		}

		/// <summary>
		/// CC-D_FixtureSchedule grid column options
		/// </summary>
		[Flags]
		public enum CC_D_FixtureSchedule
		{
			/// <summary>
			/// Default is Ballast | Autosized = 1 + 16 = 17. All covers bits 0 to 9, 1023.
			/// </summary>
			None = 0,
			Ballast = 1 << 0,
			MfgName = 1 << 1,
			MfgModelNum = 1 << 2,
			Notes = 1 << 3,
			Autosized = 1 << 4,
			TimeToOff = 1 << 5,
			InterlockDelay = 1 << 6,
			JogTime = 1 << 7,
			JogToLatchTime = 1 << 8,
			VoltageCompensation = 1 << 9,

			Default = Ballast | Autosized,

			All = Ballast | MfgName | MfgModelNum | Notes | TimeToOff | Autosized | InterlockDelay | JogTime |
				  JogToLatchTime | VoltageCompensation
		}

		/// <summary>
		/// CC-D_LoadSchedule grid column options
		/// </summary>
		[Flags]
		public enum CC_D_LoadSchedule
		{
			/// <summary>
			/// Default is SwitchLeg | Fixture | Qty | Autosized = 2 + 8 + 64 + 256 = 330.
			/// </summary>
			None = 0,
			ZoneNum = 1 << 0,
			SwitchLeg = 1 << 1,
			NE = 1 << 2,
			Fixture = 1 << 3,
			LoadType = 1 << 4,
			Watts = 1 << 5,
			Qty = 1 << 6,
			TotalWatts = 1 << 7,
			Autosized = 1 << 8,

			HighEnd = 1 << 9,
			LowEnd = 1 << 10,
			RaiseLowerConfig = 1 << 11,
			AbsoluteMinimumLevel = 1 << 12,

			Default = SwitchLeg | Fixture | Qty | Autosized,

			/// <summary>
			/// All is 2559, which is bits 0 to 8 (511) plus RaiseLowerConfig (2048). HighEnd,
			/// LowEnd and AbsoluteMinimumLevel (512, 1024 and 4096) lie outside it, so selecting
			/// All leaves those three columns off.
			/// </summary>
			All = ZoneNum | SwitchLeg | NE | Fixture | LoadType | Watts | Qty | TotalWatts | Autosized | RaiseLowerConfig
		}

		/// <summary>
		/// Default and All are both DeviceType | ModelInfo | FirmwareVersions = 7, so every
		/// diagnostics column is shown by default.
		/// </summary>
		[Flags]
		public enum CC_DiagnosticsView
		{
			None = 0,
			DeviceType = 1 << 0,
			ModelInfo = 1 << 1,
			FirmwareVersions = 1 << 2,

			Default = DeviceType | ModelInfo | FirmwareVersions,
			All = DeviceType | ModelInfo | FirmwareVersions
		}

		/// <summary>
		/// Default and All are both DeviceType | FirmwareAvailable | FirmwareVersions = 1 + 2 + 4 =
		/// 7.
		/// </summary>
		[Flags]
		public enum CC_FirmwareUpdateView
		{
			None = 0,
			DeviceType = 1 << 0,
			FirmwareAvailable = 1 << 1,
			FirmwareVersions = 1 << 2,

			Default = DeviceType | FirmwareAvailable | FirmwareVersions,
			All = DeviceType | FirmwareAvailable | FirmwareVersions
		}

		/// <summary>
		/// CC-D_DaliEmergencyDiagnosticsView grid column options
		/// </summary>
		[Flags]
		public enum CC_DaliEmergencyDiagnosticsView
		{
			/// <summary>
			/// Default is None (0) and All is 3, so both date columns start hidden.
			/// </summary>
			None = 0,
			DateTestedFunction = 1 << 0,
			DateTestedDuration = 1 << 1,

			Default = None,
			All = DateTestedFunction | DateTestedDuration
		}
	}
}
