namespace Belridor.Gulliver.Infrastructure.FirmwareUpgrade
{
	/// <summary>
	/// This enumeration is used in Firmware version details.
	/// This enumeration does not have the same equivalent references in the processor firmware files. For example:
	/// to determine Boot Version please use CURRENT_BOOT_PART_ADDR flag along with this enumeration.
	/// </summary>
	public enum ImageType
	{
		/// <summary>
		/// Invalid image type.
		/// This value is whener the system can't find the corresponding flag to mark the flag.
		/// </summary>
		Invalid = 0x00,
		/// <summary>
		/// Application image type. Please use CURRENT_APP_PART_ADDR flag to determine the
		/// current application version.
		/// </summary>
		App = 0x01,
		/// <summary>
		/// Boot image type. Please use CURRENT_BOOT_PART_ADDR flag to determine the
		/// current application version.
		/// </summary>
		Boot = 0x02,
		/// <summary>
		/// db image type. Please use CURRENT_DB_PART_ADDR flag to determine the
		/// current application version.
		/// </summary>
		Db = 0x03,
		/// <summary>
		/// pre-boot image type. Please use CURRENT_PRE_BOOT_PART_ADDR flag to determine the
		/// current application version.
		/// </summary>
		Preboot = 0x04,
		// named by 033's CCX firmware info providers, written here; number not in the first commit
		OS = 0x5
	}
}
