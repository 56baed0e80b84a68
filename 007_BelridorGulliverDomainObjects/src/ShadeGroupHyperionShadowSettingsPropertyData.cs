/*
 * Exposes one shadow override setting of a shade group as an untyped Value, chosen by
 * HyperionOverrideProperty at construction and backed by the shade group's shadow settings
 * container. It covers the same settings as the brightness variant, visor position included, but
 * has no indirect container. Light-level values are converted lux to foot-candles on read and back
 * on write, time and visor position pass through unchanged, and the enable flag lives on the
 * container's Owner.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
	public class ShadeGroupHyperionShadowSettingsPropertyData
	{
		private IHyperionOverrideSettingsContainer<HyperionShadowSettings> hyperionShadowSettings;
		private System.Collections.ICollection valueOptions;
		/// <summary>
		/// Caches the last getter result; a property with no matching case returns this cached
		/// value, null on first use.
		/// </summary>
		private object value;

		public HyperionOverrideShadowSettingsProperty HyperionOverrideProperty { get; private set; }
		public IHyperionOverrideSettingsContainer<HyperionShadowSettings> HyperionShadowSettings { get => hyperionShadowSettings; set => hyperionShadowSettings = value; }
		
		/// <summary>
		/// The container is captured once; later replacement goes through the
		/// HyperionShadowSettings property, and a null shade group throws here.
		/// </summary>
		public ShadeGroupHyperionShadowSettingsPropertyData(HyperionOverrideShadowSettingsProperty hyperionOverrideSettingsProperty, ShadeGroup shadeGroup)
		{
			this.HyperionOverrideProperty = hyperionOverrideSettingsProperty;
			hyperionShadowSettings = shadeGroup.HyperionShadowSettingsContainer;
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
					case HyperionOverrideShadowSettingsProperty.Hysteresis:
						// Hysteresis and threshold are cast from int to uint and converted,
						// matching the reverse conversion in the setter.
						value = LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)hyperionShadowSettings.Hysteresis);
						break;
					case HyperionOverrideShadowSettingsProperty.IsHyperionSensorOverrideEnabled:
						// Enabled and Mixed both read as true, so the bool cannot tell a mixed
						// status from an enabled one.
						value = SetHyperionEnabledToBoolean(hyperionShadowSettings.Owner.IsHyperionSensorOverrideEnabled);
						break;
					case HyperionOverrideShadowSettingsProperty.LightLevelThresholdValue:
						value = LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)hyperionShadowSettings.LightLevelThresholdValue);
						break;
					case HyperionOverrideShadowSettingsProperty.TimeUntilOverride:
						// Time and visor position need no unit conversion and are returned as
						// stored.
						value = hyperionShadowSettings.TimeUntilOverride;
						break;
					case HyperionOverrideShadowSettingsProperty.VisorPosition:
						value = hyperionShadowSettings.VisorPosition;
						break;
				}

				return value;
			}

			set
			{
				switch(HyperionOverrideProperty)
				{
					case HyperionOverrideShadowSettingsProperty.Hysteresis:
						// The incoming argument is parsed by Convert.ToUInt32, converted back to
						// lux if required and narrowed with Convert.ToInt32; a negative input
						// throws OverflowException.
						this.hyperionShadowSettings.Hysteresis = Convert.ToInt32(LightIntensityUnitConverter.ConvertFcToLuxIfRequired(Convert.ToUInt32(value))); 
						break;
					case HyperionOverrideShadowSettingsProperty.IsHyperionSensorOverrideEnabled:
                        // A true value writes Enabled and false writes Disabled on the Owner; a
                        // non-bool argument makes the cast throw.
                        this.hyperionShadowSettings.Owner.IsHyperionSensorOverrideEnabled = (bool)value ? HyperionSensorOverrideStatus.Enabled : HyperionSensorOverrideStatus.Disabled;
						break;
					case HyperionOverrideShadowSettingsProperty.LightLevelThresholdValue:
						this.hyperionShadowSettings.LightLevelThresholdValue =  Convert.ToInt32(LightIntensityUnitConverter.ConvertFcToLuxIfRequired(Convert.ToUInt32(value)));
						break;
					case HyperionOverrideShadowSettingsProperty.TimeUntilOverride:
                        hyperionShadowSettings.TimeUntilOverride = Convert.ToInt32(value);
						break;
					case HyperionOverrideShadowSettingsProperty.VisorPosition:
                        // Convert.ToInt32 accepts boxed numbers or numeric strings; the result is
                        // stored without conversion.
                        hyperionShadowSettings.VisorPosition = Convert.ToInt32(value);
						break;
				}
			}
		}

		/// <summary>
		/// Null, Unknown and Disabled map to false; Enabled and Mixed map to true; any other value
		/// falls through to false.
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
