using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
	/// <summary>
	/// This enumeration represents paste special options which are available for devices.
	/// </summary>
	public enum PasteSpecialDeviceOptionType
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// Outputs
		/// </summary>
		[I18NInformation(String_ID.IDS_OUTPUTS)]
		Outputs = 1,
		/// <summary>
		/// WiredInputs
		/// </summary>
		[I18NInformation(String_ID.IDS_WIRED_INPUTS)]
		WiredInputs = 2,
		/// <summary>
		/// WirelessInputs
		/// </summary>
		[I18NInformation(String_ID.IDS_WIRELESS_INPUTS)]
		WirelessInputs = 3,
		/// <summary>
		/// BallastSensors
		/// </summary>
		[I18NInformation(String_ID.IDS_BALLAST_SENSORS)]
		BallastSensors = 4,
		/// <summary>
		/// Functions
		/// </summary>
		[I18NInformation(String_ID.IDS_FUNCTIONS)]
		Functions = 5,
		/// <summary>
		/// location
		/// </summary>
		[I18NInformation(String_ID.IDS_LOCATIONS)]
		DeviceLocation = 6,
		// members named by 047, written here; numbers not in the first commit
		DuplicateEquationValues = 7

	}
}
