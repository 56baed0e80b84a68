/*
 * Maps a preference info type to true when it is one of the listed low or high intensity trim
 * types, and to false otherwise. It serves one-way WPF bindings; the reverse direction is not
 * supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;
public class IntensityLoadTypeToBoolConverter : IValueConverter
{
	/// <summary>
	/// Starts from false, so both an unset binding value and every unlisted type yield false. For
	/// example, Intensity_LowMotor gives true, and any member absent from the switch gives false.
	/// </summary>
	public object? Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
	{
		bool intensityToggleValue = false;
		// DependencyProperty.UnsetValue is returned as false without reaching the cast below.
		if (value != DependencyProperty.UnsetValue)
		{
			// Once set, the value must be a boxed PreferenceInfoType; null or any other type makes
			// this unboxing cast throw.
			PreferenceInfoType intensityTypeValue = (PreferenceInfoType)value;

			// Both low and high members are listed. The high side also includes
			// A19OrBRGU5PercentCurves, RLC04LampLoad, Scene and Cube (each with a 1 variant) and
			// LedPwm, which have no low counterpart here. A new load type counts as intensity only
			// once it gets a case here.
			switch (intensityTypeValue)
			{
				case PreferenceInfoType.Intensity_LowLedSlash1P5:
				case PreferenceInfoType.Intensity_LowLedSlash2P5:
				case PreferenceInfoType.Intensity_LowFluorescent:
				case PreferenceInfoType.Intensity_LowFluorescent2P5:
				case PreferenceInfoType.Intensity_LowFluorescent4:
				case PreferenceInfoType.Intensity_LowFluorescent10:
				case PreferenceInfoType.Intensity_LowIncandescent:
				case PreferenceInfoType.Intensity_LowIncandescent2P5:
				case PreferenceInfoType.Intensity_LowIncandescent5:
				case PreferenceInfoType.Intensity_LowIncandescent10:
				case PreferenceInfoType.Intensity_LowMotor:
				case PreferenceInfoType.Intensity_LowMotor2:
				case PreferenceInfoType.Intensity_LowMotor10:
				case PreferenceInfoType.Intensity_LowNeon:
				case PreferenceInfoType.Intensity_LowNeon10:
				case PreferenceInfoType.Intensity_LowTransformerMagOrElec:
				case PreferenceInfoType.Intensity_LowTransformerMagOrElec5:
				case PreferenceInfoType.Intensity_LowTransformerMagOrElec10:
				case PreferenceInfoType.Intensity_LowLedSlash5:
				case PreferenceInfoType.Intensity_LowLedSlash10:
				case PreferenceInfoType.Intensity_LowLedSlashQty1:
				case PreferenceInfoType.Intensity_LowLedSlashQty4:
				case PreferenceInfoType.Intensity_LowLedSlashQty8:
				case PreferenceInfoType.Intensity_LowLedSlashQty12:
				case PreferenceInfoType.Intensity_LowLedSlashQty16:
				case PreferenceInfoType.Intensity_LowElectronicLowVoltage:
				case PreferenceInfoType.Intensity_LowMagneticLowVoltage:
				case PreferenceInfoType.Intensity_LowZeroToTenVolt:
				case PreferenceInfoType.Intensity_LowEcoSystem:
				case PreferenceInfoType.Intensity_LowLedSlashQty20:
				case PreferenceInfoType.Intensity_LowLedDmx:
				case PreferenceInfoType.Intensity_High_LedSlash1P5:
				case PreferenceInfoType.Intensity_High_LedSlash2P5:
				case PreferenceInfoType.Intensity_HighFluorescent:
				case PreferenceInfoType.Intensity_HighFluorescent2P5:
				case PreferenceInfoType.Intensity_HighFluorescent4:
				case PreferenceInfoType.Intensity_HighFluorescent10:
				case PreferenceInfoType.Intensity_HighIncandescent:
				case PreferenceInfoType.Intensity_HighIncandescent2P5:
				case PreferenceInfoType.Intensity_HighIncandescent5:
				case PreferenceInfoType.Intensity_HighIncandescent10:
				case PreferenceInfoType.Intensity_HighMotor:
				case PreferenceInfoType.Intensity_HighMotor2:
				case PreferenceInfoType.Intensity_HighMotor10:
				case PreferenceInfoType.Intensity_HighNeon:
				case PreferenceInfoType.Intensity_HighNeon10:
				case PreferenceInfoType.Intensity_HighTransformerMagOrElec:
				case PreferenceInfoType.Intensity_HighTransformerMagOrElec5:
				case PreferenceInfoType.Intensity_HighTransformerMagOrElec10:
				case PreferenceInfoType.Intensity_High_LedSlash5:
				case PreferenceInfoType.Intensity_High_LedSlash10:
				case PreferenceInfoType.Intensity_HighLedSlashQty1:
				case PreferenceInfoType.Intensity_HighLedSlashQty4:
				case PreferenceInfoType.Intensity_HighLedSlashQty8:
				case PreferenceInfoType.Intensity_HighLedSlashQty12:
				case PreferenceInfoType.Intensity_HighLedSlashQty16:
				case PreferenceInfoType.Intensity_HighA19OrBRGU5PercentCurves:
				case PreferenceInfoType.Intensity_HighA19OrBRGU5PercentCurves1:
				case PreferenceInfoType.Intensity_HighRLC04LampLoad:
				case PreferenceInfoType.Intensity_HighRLC04LampLoad1:
				case PreferenceInfoType.Intensity_HighScene:
				case PreferenceInfoType.Intensity_HighScene1:
				case PreferenceInfoType.Intensity_HighCube:
				case PreferenceInfoType.Intensity_HighCube1:
				case PreferenceInfoType.Intensity_HighElectronicLowVoltage:
				case PreferenceInfoType.Intensity_HighMagneticLowVoltage:
				case PreferenceInfoType.Intensity_HighZeroToTenVolt:
				case PreferenceInfoType.Intensity_HighEcoSystem:
				case PreferenceInfoType.Intensity_HighLedSlashQty20:
				case PreferenceInfoType.Intensity_HighLedDmx:
				case PreferenceInfoType.Intensity_HighLedPwm:
					intensityToggleValue = true;
					break;
				// Every other member falls through and keeps the initial false.
				default:
					break;
			}
		}

		return intensityToggleValue;
	}

	/// <summary>
	/// Any binding that writes back through this converter throws here, so it suits one-way
	/// bindings only.
	/// </summary>
	public object ConvertBack(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
	{
		throw new NotSupportedException();
	}
}
