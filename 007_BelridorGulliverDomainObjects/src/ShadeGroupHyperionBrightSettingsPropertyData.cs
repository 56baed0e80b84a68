/*
 * Exposes one brightness-override setting of a shade group as an untyped Value; which setting is
 * fixed once by HyperionOverrideProperty at construction. Reads and writes go to the shade group's
 * direct or indirect brightness settings container, both captured in the constructor. Hysteresis
 * and light-level thresholds pass through LightIntensityUnitConverter's IfRequired methods, lux to
 * foot-candles on read and back on write, while time and visor position are untouched. The enable
 * flag is kept on the container's Owner as a status value and shown here as a bool.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
	public class ShadeGroupHyperionBrightSettingsPropertyData
	{
		private IHyperionOverrideSettingsContainer<HyperionBrightnessSettings> hyperionBrightnessSettings;
		/// <summary>
		/// Both containers are taken from the shade group in the constructor; the public properties
		/// let them be replaced, and Value always uses whatever is stored here at the moment of the
		/// call.
		/// </summary>
		private IHyperionOverrideSettingsContainer<HyperionIndirectBrightnessSettings> hyperionIndirectBrightnessSettings;
		private System.Collections.ICollection valueOptions;
		/// <summary>
		/// Holds the last result of the Value getter; a property with no case in the getter returns
		/// this cached value, which is null on first use.
		/// </summary>
		private object value;

		public HyperionOverrideBrightSettingsProperty HyperionOverrideProperty { get; private set; }
		public IHyperionOverrideSettingsContainer<HyperionBrightnessSettings> HyperionBrightnessSettings { get => hyperionBrightnessSettings; set => hyperionBrightnessSettings = value; }
		public IHyperionOverrideSettingsContainer<HyperionIndirectBrightnessSettings> HyperionIndirectBrightnessSettings { get => hyperionIndirectBrightnessSettings; set => hyperionIndirectBrightnessSettings = value; }
		
		/// <summary>
		/// The shade group is read only here and dereferenced at once, so a null argument throws
		/// NullReferenceException.
		/// </summary>
		public ShadeGroupHyperionBrightSettingsPropertyData(HyperionOverrideBrightSettingsProperty hyperionOverrideSettingsProperty, ShadeGroup shadeGroup)
		{
			this.HyperionOverrideProperty = hyperionOverrideSettingsProperty;
			hyperionBrightnessSettings = shadeGroup.HyperionBrightnessSettingsContainer;
			hyperionIndirectBrightnessSettings = shadeGroup.HyperionIndirectBrightnessSettingsContainer;
		}

		public System.Collections.ICollection ValueOptions
		{
			get
			{
				return this.valueOptions;
			}
		}

		public object Value
		{
			get
			{
				switch(HyperionOverrideProperty)
				{
					case HyperionOverrideBrightSettingsProperty.Hysteresis:
						// The stored int is cast to uint and converted on the way out; the setter
						// applies the reverse conversion, so Value is read and written in the same
						// unit.
						value = LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)hyperionBrightnessSettings.Hysteresis);
						break;
					case HyperionOverrideBrightSettingsProperty.IsHyperionSensorOverrideEnabled:
						// Mixed reads as true, so a mixed status that is shown here and written
						// back unchanged becomes Enabled.
						value = SetHyperionEnabledToBoolean(hyperionBrightnessSettings.Owner.IsHyperionSensorOverrideEnabled);
						break;
					case HyperionOverrideBrightSettingsProperty.LightLevelThresholdValue:
						value = LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)hyperionBrightnessSettings.LightLevelThresholdValue);
						break;
					case HyperionOverrideBrightSettingsProperty.TimeUntilOverride:
						// Time and visor position are returned exactly as stored, with no unit
						// conversion.
						value = hyperionBrightnessSettings.TimeUntilOverride;
						break;
					case HyperionOverrideBrightSettingsProperty.VisorPosition:
						value = hyperionBrightnessSettings.VisorPosition;
						break;
					case HyperionOverrideBrightSettingsProperty.IndirectHysteresis:
						// The indirect cases read the second container but convert exactly like
						// the direct ones.
						value = LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)hyperionIndirectBrightnessSettings.Hysteresis);
						break;
					case HyperionOverrideBrightSettingsProperty.IndirectLightLevelThresholdValue:
						value = LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)hyperionIndirectBrightnessSettings.LightLevelThresholdValue);
						break;
				}

				return value;
			}

			set
			{
				switch(HyperionOverrideProperty)
				{
					case HyperionOverrideBrightSettingsProperty.Hysteresis:
						// Here value is the incoming argument, not the cached field. It goes
						// through Convert.ToUInt32, which accepts a boxed number or numeric string
						// and throws OverflowException for a negative one, then
						// ConvertFcToLuxIfRequired, then Convert.ToInt32 for storage.
						this.hyperionBrightnessSettings.Hysteresis =Convert.ToInt32(LightIntensityUnitConverter.ConvertFcToLuxIfRequired(Convert.ToUInt32(value))); 
						break;
					case HyperionOverrideBrightSettingsProperty.IsHyperionSensorOverrideEnabled:
						// Only Enabled or Disabled is ever written from a bool; Unknown and Mixed
						// never come from here, and a non-bool value makes the cast throw.
						this.hyperionBrightnessSettings.Owner.IsHyperionSensorOverrideEnabled = (bool)value ? HyperionSensorOverrideStatus.Enabled : HyperionSensorOverrideStatus.Disabled; 
						break;
					case HyperionOverrideBrightSettingsProperty.LightLevelThresholdValue:
						this.hyperionBrightnessSettings.LightLevelThresholdValue = Convert.ToInt32(LightIntensityUnitConverter.ConvertFcToLuxIfRequired(Convert.ToUInt32(value)));
						break;
					case HyperionOverrideBrightSettingsProperty.TimeUntilOverride:
                        // Convert.ToInt32 accepts any convertible value, such as a boxed long or a
                        // numeric string, and it is stored without conversion.
                        hyperionBrightnessSettings.TimeUntilOverride = Convert.ToInt32(value)  ;
						break;
					case HyperionOverrideBrightSettingsProperty.VisorPosition:
                        hyperionBrightnessSettings.VisorPosition = Convert.ToInt32(value);
						break;
					case HyperionOverrideBrightSettingsProperty.IndirectHysteresis:
						this.hyperionIndirectBrightnessSettings.Hysteresis =  Convert.ToInt32(LightIntensityUnitConverter.ConvertFcToLuxIfRequired(Convert.ToUInt32(value)));
						break;
					case HyperionOverrideBrightSettingsProperty.IndirectLightLevelThresholdValue:
						this.hyperionIndirectBrightnessSettings.LightLevelThresholdValue = Convert.ToInt32(LightIntensityUnitConverter.ConvertFcToLuxIfRequired(Convert.ToUInt32(value)));
						break;
				}
			}
		}

		/// <summary>
		/// Maps the nullable status to a bool: null, Unknown and Disabled give false, Enabled and
		/// Mixed give true, and any other value falls through to false.
		/// </summary>
		private bool SetHyperionEnabledToBoolean(HyperionSensorOverrideStatus? isEnabled)
		{
			if (isEnabled != null)
			{
				switch (isEnabled)
				{
					case HyperionSensorOverrideStatus.Unknown:
					case HyperionSensorOverrideStatus.Disabled:
						return false;
					case HyperionSensorOverrideStatus.Enabled:
					case HyperionSensorOverrideStatus.Mixed:
						return true;
				}
			}

			return false;

		}
	}
}
