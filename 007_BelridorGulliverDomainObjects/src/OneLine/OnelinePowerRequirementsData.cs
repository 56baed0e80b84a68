/*
 * Builds three localized reference tables for a report, each a list of device names paired with a
 * power value in PDU, keyed by an uppercased category title. Category titles are resolved when an
 * instance is created. Device rows are resolved only when InitializePowerRequirementsData runs,
 * using ReportUtilities.ReportCultureInfo at that moment. That method must be called before
 * reading DevicesCategoryToPDUMap, which otherwise returns an empty dictionary.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using static Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
	/// <summary>
	/// Holds the report's power-requirement tables; each instance owns one dictionary, rebuilt in
	/// full on every initialization.
	/// </summary>
	public class OnelinePowerRequirementsData
	{
		/// <summary>
		/// Static, so it is created once per type and is already set when the instance field
		/// initializers below call it.
		/// </summary>
		private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
		/// <summary>
		/// Returns the live dictionary, not a copy, so callers can change its lists; a reference
		/// taken before a later InitializePowerRequirementsData call keeps the older dictionary.
		/// </summary>
		public Dictionary<string, List<DeviceInformation>> DevicesCategoryToPDUMap
		{
			get
			{
				return devicesCategoryToPDUMap;
			}
		}
		/// <summary>
		/// These category titles serve both as dictionary keys and as shown headings; they are read
		/// once at construction, so a later culture change does not alter the keys.
		/// </summary>
		private string DevicesThatSupplyPDU = languageManager.GetString(DevicesThatSupplyPDUTitle,ReportUtilities.ReportCultureInfo).ToUpper();
		private string DevicesThatConsumePDU = languageManager.GetString(DevicesThatConsumePDUTitle,ReportUtilities.ReportCultureInfo).ToUpper();
		private string SensorsDevicesThatConsumePDUWhenWiredToQSM = languageManager.GetString(SensorsDevicesThatConsumePDUWhenWiredToQSMTitle,ReportUtilities.ReportCultureInfo).ToUpper();
		/// <summary>
		/// Starts empty so the property never returns null, even before initialization.
		/// </summary>
		private Dictionary<string, List<DeviceInformation>> devicesCategoryToPDUMap = new Dictionary<string, List<DeviceInformation>>();
		
		/// <summary>
		/// Fills the map in a fixed order: suppliers, then consumers, then sensors wired to QSM.
		/// Each call discards the previous map and rebuilds every row, so repeating it picks up a
		/// changed report culture for device names.
		/// </summary>
		public void InitializePowerRequirementsData()
		{
			// Replacing the dictionary rather than clearing it leaves any dictionary handed out
			// earlier unchanged.
			devicesCategoryToPDUMap = new Dictionary<string, List<DeviceInformation>>();
			AddDeviceInformationThatSupplyPDU();
			AddDeviceInformationThatConsumePDU();
			AddSensorDeviceInformationThatConsumePDUWhenWiredToQSM();
		}
		/// <summary>
		/// Builds the supplier rows and stores them under the supply title; devices that share a
		/// value are joined with commas into a single row.
		/// </summary>
		private void AddDeviceInformationThatSupplyPDU()
		{
			// devices that supply power (unit of measurement: PDU)
			List<DeviceInformation> devicesThatSupplyPDU = new List<DeviceInformation>();
			// PDUCount is display text, not a number: supplier values carry an explicit plus sign,
			// e.g. "+75", and some rows hold port labels instead of a single figure.
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = languageManager.GetString(TotalRXFCxModule,ReportUtilities.ReportCultureInfo).ToUpper(), PDUCount = "+75" });
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = languageManager.GetString(TotalRXFCx,ReportUtilities.ReportCultureInfo).ToUpper(), PDUCount = "+30" });
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}", languageManager.GetString(Rx,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Sx,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "+8" });
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}, {2}",languageManager.GetString(Hx,ReportUtilities.ReportCultureInfo).ToUpper(),languageManager.GetString(Qx,ReportUtilities.ReportCultureInfo).ToUpper(),languageManager.GetString(StepperMotor,ReportUtilities.ReportCultureInfo)), PDUCount = "+30" });
			// Here the value is built from the four uppercased labels joined by commas, followed
			// by " : +14", so PDUCount holds a whole phrase.
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName =languageManager.GetString(WavelinxDimming, ReportUtilities.ReportCultureInfo).ToUpper(),PDUCount =string.Format("{0}, {1}, {2}, {3}", languageManager.GetString(NU, ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(RU, ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Wired, ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Wireless, ReportUtilities.ReportCultureInfo).ToUpper()) +" : " + "+14"});
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}", languageManager.GetString(DeviceConfiguration.Devicetype.WallMountWDimmers_Wavelinx, ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(CommonObjectKey.Radio,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "+4" });
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}",languageManager.GetString(Ul2043AX,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(RUPlus,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "+3" });
			// A row whose value is "0" is still kept in the supplier table rather than left out.
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}, {2}", languageManager.GetString(DIN,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(SingleBPS,ReportUtilities.ReportCultureInfo).ToUpper(),languageManager.GetString(AreaInterface,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "0" });
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}", languageManager.GetString(BelridorGRadio, ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Router,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "+3" });
			// The doubled backslash puts one literal backslash into the text, giving "{input} A :
			// 0\{output} B,C,D : +33 {ports}" with the translated words filled in.
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = languageManager.GetString(CommonObjectKey.RadioPowr,ReportUtilities.ReportCultureInfo).ToUpper(), PDUCount = string.Format("{0} A : 0\\{1} B,C,D : +33 {2}", languageManager.GetString(Input,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Output,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Ports,ReportUtilities.ReportCultureInfo).ToUpper()) });
			// From here on, rows follow the pattern "{input} <port letters> : +33 {ports}", and
			// only the port letters differ.
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = languageManager.GetString(RPS,ReportUtilities.ReportCultureInfo).ToUpper(), PDUCount = string.Format("{0} A,B : +33 {1}", languageManager.GetString(Input,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Ports,ReportUtilities.ReportCultureInfo).ToUpper()) });
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = languageManager.GetString(ExpandedRPS,ReportUtilities.ReportCultureInfo).ToUpper(), PDUCount = string.Format("{0} A,B,C,D : +33 {1}", languageManager.GetString(Input,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Ports,ReportUtilities.ReportCultureInfo).ToUpper()) });
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = languageManager.GetString(ControllerInterface, ReportUtilities.ReportCultureInfo).ToUpper() + ", " + languageManager.GetString(ControllerInterfaceEnh, ReportUtilities.ReportCultureInfo).ToUpper(), PDUCount = string.Format("{0} A,B : +33 {1}", languageManager.GetString(Input, ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Ports, ReportUtilities.ReportCultureInfo).ToUpper()) });
			devicesThatSupplyPDU.Add(new DeviceInformation() { DeviceName = languageManager.GetString(RuPlusHub, ReportUtilities.ReportCultureInfo).ToUpper() + ", " + languageManager.GetString(RuPlusQsUsb, ReportUtilities.ReportCultureInfo).ToUpper() + ", " + languageManager.GetString(UsbOpenGateway, ReportUtilities.ReportCultureInfo).ToUpper(), PDUCount = string.Format("{0} A : +33 {1}", languageManager.GetString(Input, ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Ports, ReportUtilities.ReportCultureInfo).ToUpper()) });
			// Indexer assignment overwrites an existing key instead of throwing, so if two
			// category titles translate to the same uppercased text, the later list replaces the
			// earlier one.
			devicesCategoryToPDUMap[DevicesThatSupplyPDU] = devicesThatSupplyPDU;
		}
		/// <summary>
		/// Builds the consumer rows, whose values carry a minus sign as text, e.g. "-1" or "-8".
		/// </summary>
		private void AddDeviceInformationThatConsumePDU()
		{
			//devices that consume power (unit of measurement: PDU)
			List<DeviceInformation> devicesThatConsumePDU = new List<DeviceInformation>();
			devicesThatConsumePDU.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}, {2}, {3}, {4}", languageManager.GetString(DIM,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(LED,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(LogLED,ReportUtilities.ReportCultureInfo).ToUpper(),  languageManager.GetString(NTR,ReportUtilities.ReportCultureInfo).ToUpper(),  languageManager.GetString(Relay,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "-1" });
			devicesThatConsumePDU.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}, {2}, {3}", languageManager.GetString(Standard,ReportUtilities.ReportCultureInfo).ToUpper(),languageManager.GetString(Wired,ReportUtilities.ReportCultureInfo).ToUpper(),languageManager.GetString(I18NStringKey.Sensor,ReportUtilities.ReportCultureInfo).ToUpper(),  languageManager.GetString(QSM,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "-2" });
			devicesThatConsumePDU.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}, {2}",  languageManager.GetString(EventAccy,ReportUtilities.ReportCultureInfo).ToUpper(),  languageManager.GetString(RP4,ReportUtilities.ReportCultureInfo).ToUpper(),  languageManager.GetString(RP5,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "-3" });
			devicesThatConsumePDU.Add(new DeviceInformation() { DeviceName = languageManager.GetString(RadioPowerSensor,ReportUtilities.ReportCultureInfo).ToUpper(), PDUCount = "-8" });
			devicesCategoryToPDUMap[DevicesThatConsumePDU] = devicesThatConsumePDU;
		}
		/// <summary>
		/// Builds rows for sensors that draw power when wired to QSM. Values can be fractional text
		/// such as "-0.5" or "-1.5", so any code parsing PDUCount must allow a sign and decimals.
		/// </summary>
		private void AddSensorDeviceInformationThatConsumePDUWhenWiredToQSM()
		{
			//Sensors device that consumer power when wired to QSM (unit of measurement: PDU)
			List<DeviceInformation> sensorDevicesThatConsumePDUWhenWiredToQSM = new List<DeviceInformation>();
			sensorDevicesThatConsumePDUWhenWiredToQSM.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}, {2}", languageManager.GetString(Occ,ReportUtilities.ReportCultureInfo).ToUpper(), languageManager.GetString(Daytime,ReportUtilities.ReportCultureInfo).ToUpper(),  languageManager.GetString(AstroSixMonth,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "-0.5" });
			sensorDevicesThatConsumePDUWhenWiredToQSM.Add(new DeviceInformation() { DeviceName = languageManager.GetString(NarrowLens,ReportUtilities.ReportCultureInfo).ToUpper() + ", " + languageManager.GetString(StandardLens, ReportUtilities.ReportCultureInfo), PDUCount = "-1" });
			sensorDevicesThatConsumePDUWhenWiredToQSM.Add(new DeviceInformation() { DeviceName = languageManager.GetString(HDWPDTwo,ReportUtilities.ReportCultureInfo), PDUCount = "-1.5" });
			sensorDevicesThatConsumePDUWhenWiredToQSM.Add(new DeviceInformation() { DeviceName = string.Format("{0}, {1}",  languageManager.GetString(PVPVSensor,ReportUtilities.ReportCultureInfo).ToUpper(),  languageManager.GetString(OneChannel,ReportUtilities.ReportCultureInfo).ToUpper()), PDUCount = "-2" });
			devicesCategoryToPDUMap[SensorsDevicesThatConsumePDUWhenWiredToQSM] = sensorDevicesThatConsumePDUWhenWiredToQSM;
		}
		/// <summary>
		/// One table row: a display name, possibly several device labels joined by commas, and its
		/// PDU value as formatted text.
		/// </summary>
		public class DeviceInformation 
		{
			/// <summary>
			/// Both members are required, so the compiler rejects any object initializer that
			/// leaves either one unset.
			/// </summary>
			public required string DeviceName { get; set; }
			public required string PDUCount { get; set; }
		}
	}
}
