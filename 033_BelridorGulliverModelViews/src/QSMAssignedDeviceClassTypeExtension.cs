/*
 * Supplies localized setup text for sensors and remotes, keyed by the assigned device class and,
 * for occupancy sensors, by how the sensor is mounted. Each of the three lookups gets the shared
 * I18N reader instance and then switches on the device class to pick a string key. A header, a
 * main instruction and a repeated instruction are kept as separate keys so that each can be shown
 * on its own. Classes that are not handled produce an empty string for the header and the
 * instruction, and null for the repeated instruction.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Provides extension methods for <see cref="QSMAssignedDeviceClassType" />.
/// </summary>
public static class QSMAssignedDeviceClassTypeExtension
{
	/// <summary>
	/// Determines whether the device class is a daylight/shadow sensor or mullion sensor.
	/// </summary>
	/// <param name="deviceClassType">The device class type to check.</param>
	/// <returns><c>true</c> if the device is a daylight/shadow/mullion sensor; otherwise, <c>false</c>.</returns>
	public static bool IsDaylightOrShadowSensorType(this QSMAssignedDeviceClassType deviceClassType)
	{
		// Mullion sensors are grouped with the daylight and shadow-daylight sensors, so any caller
		// that branches on this treats all three the same way.
		return deviceClassType == QSMAssignedDeviceClassType.DAYLIGHT_SENSOR
			|| deviceClassType == QSMAssignedDeviceClassType.SHADOW_DAYLIGHT_SENSOR
			|| deviceClassType == QSMAssignedDeviceClassType.MULLION_SENSOR;
	}

	/// <summary>
	/// Gets the sensor channel instruction based on the device class and mounting type.
	/// </summary>
	/// <param name="deviceClassType">The device class type.</param>
	/// <param name="mountingType">The sensor mounting type.</param>
	/// <returns>The instruction string for the sensor channel; empty string if not applicable.</returns>
	public static string GetSensorChannelInstruction(this QSMAssignedDeviceClassType deviceClassType, SensorMountingType mountingType)
	{
		// Starts as empty rather than null, so a class that is not handled, or an occupancy sensor
		// with neither mounting, yields an empty string.
		string instruction = string.Empty;

		// The reader instance is fetched on every call rather than cached, so each lookup uses
		// whatever instance the reader returns at that moment.
		IBelridorI18NReaderInstance i18N = BelridorI18NReader.GetReader().GetInstance();
		switch (deviceClassType)
		{
			case QSMAssignedDeviceClassType.OCCUPANCY_SENSOR:
				// Only Ceiling and Wall are handled; an occupancy sensor with any other mounting
				// type keeps the empty default.
				if (mountingType == SensorMountingType.Ceiling)
				{
					instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_OCCUPANCY_SENSOR_CEILING_INSTRUCTION_LABEL);
				}
				else if (mountingType == SensorMountingType.Wall)
				{
					instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_OCCUPANCY_SENSOR_WALLBOX_INSTRUCTION_LABEL);
				}

				break;

			case QSMAssignedDeviceClassType.PICO_LITE:
				// This key takes one format argument, and the literal 16 is always the value
				// supplied for it.
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_REMOTE_CONTROL_INSTRUCTION_LABEL_1_ARGS, 16);
				break;

			case QSMAssignedDeviceClassType.DAYLIGHT_SENSOR:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_DAYLIGHT_SENSOR_WALLBOX_INSTRUCTION_LABEL);
				break;

			case QSMAssignedDeviceClassType.SHADOW_DAYLIGHT_SENSOR:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_SHADOW_DAYLIGHT_SENSOR_WALLBOX_INSTRUCTION_LABEL);
				break;

			case QSMAssignedDeviceClassType.MULLION_SENSOR:
				// Mullion sensors reuse the shadow-daylight instruction key here, although the
				// header and repeated-instruction lookups give them their own keys.
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_SHADOW_DAYLIGHT_SENSOR_WALLBOX_INSTRUCTION_LABEL);
				break;
		}

		return instruction;
	}

	/// <summary>
	/// Gets the sensor channel instruction header based on device class and mounting type.
	/// </summary>
	/// <param name="deviceClassType">The device class type.</param>
	/// <param name="mountingType">The sensor mounting type.</param>
	/// <returns>The instruction header string for the sensor channel; empty string if not applicable.</returns>
	public static string GetSensorChannelInstructionHeader(this QSMAssignedDeviceClassType deviceClassType, SensorMountingType mountingType)
	{
		// An empty default here as well, so this lookup and the instruction lookup behave the same
		// way for unhandled classes.
		string instruction = string.Empty;

		IBelridorI18NReaderInstance i18N = BelridorI18NReader.GetReader().GetInstance();
		switch (deviceClassType)
		{
			case QSMAssignedDeviceClassType.OCCUPANCY_SENSOR:
				if (mountingType == SensorMountingType.Ceiling)
				{
					instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_RECOMMENDED_CEILING_INSTRUCTION_LABEL);
				}
				else if (mountingType == SensorMountingType.Wall)
				{
					instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_RECOMMENDED_WALLBOX_INSTRUCTION_LABEL);
				}

				break;

			case QSMAssignedDeviceClassType.PICO_LITE:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_RECOMMENDED_REMOTE_CONTROL_INSTRUCTION_LABEL);
				break;

			case QSMAssignedDeviceClassType.DAYLIGHT_SENSOR:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_RECOMMENDED_DAYLIGHT_SENSOR_INSTRUCTION_LABEL);
				break;

			case QSMAssignedDeviceClassType.SHADOW_DAYLIGHT_SENSOR:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_RECOMMENDED_SHADOW_DAYLIGHT_SENSOR_INSTRUCTION_LABEL);
				break;

			case QSMAssignedDeviceClassType.MULLION_SENSOR:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_MULLION_RECOMMENDED_INSTRUCTION_LABEL);
				break;
		}

		return instruction;
	}

	/// <summary>
	/// Gets the sensor channel repeated instruction based on the device class and mounting type.
	/// </summary>
	/// <param name="deviceClassType">The device class type.</param>
	/// <param name="mountingType">The sensor mounting type.</param>
	/// <returns>The repeated instruction string for the sensor channel; otherwise, <c>null</c>.</returns>
	public static string? GetSensorChannelRepeatedInstruction(this QSMAssignedDeviceClassType deviceClassType, SensorMountingType mountingType)
	{
		// Unlike the other two lookups, this one starts as null, so callers can tell "no repeated
		// instruction" apart from a localized empty string.
		string? instruction = null;

		IBelridorI18NReaderInstance i18N = BelridorI18NReader.GetReader().GetInstance();
		switch (deviceClassType)
		{
			case QSMAssignedDeviceClassType.OCCUPANCY_SENSOR:
				if (mountingType == SensorMountingType.Ceiling)
				{
					instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_OCCUPANCY_SENSOR_CEILING_REPEATED_INSTRUCTION_LABEL);
				}
				else if (mountingType == SensorMountingType.Wall)
				{
					instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_OCCUPANCY_SENSOR_WALLBOX_REPEATED_INSTRUCTION_LABEL);
				}

				break;

			case QSMAssignedDeviceClassType.PICO_LITE:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_REMOTE_CONTROL_REPEATED_INSTRUCTION_LABEL);
				break;

			case QSMAssignedDeviceClassType.DAYLIGHT_SENSOR:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_DAYLIGHT_SENSOR_WALLBOX_REPEATED_INSTRUCTION_LABEL);
				break;

			case QSMAssignedDeviceClassType.SHADOW_DAYLIGHT_SENSOR:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_SHADOW_DAYLIGHT_SENSOR_WALLBOX_REPEATED_INSTRUCTION_LABEL);
				break;

			case QSMAssignedDeviceClassType.MULLION_SENSOR:
				instruction = i18N.GetString(I18NStringKey.CCX_DEVICE_MULLION_REPEATED_INSTRUCTION_LABEL);
				break;
		}

		return instruction;
	}
}
