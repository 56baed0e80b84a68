/*
 * Exposes one hold-visor override setting of a shade group as an untyped Value, chosen by
 * HyperionOverrideProperty at construction and backed by the shade group's hold-visor settings
 * container. Unlike the brightness and shadow variants it has one container and no visor-position
 * case. Hysteresis and light level are converted lux to foot-candles on read and back on write,
 * time passes through, and the enable flag lives on the container's Owner.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
	public class ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData
	{
		private IHyperionOverrideSettingsContainer<HyperionHoldVisorOverrideSettings> hyperionHoldVisorOverrideSettings;
		private System.Collections.ICollection valueOptions;
		/// <summary>
		/// Caches the last getter result; a property with no case below returns this cached value,
		/// null on first use.
		/// </summary>
		private object value;

		public HyperionOverrideHoldVisorSettingsProperty HyperionOverrideProperty { get; private set; }
		public IHyperionOverrideSettingsContainer<HyperionHoldVisorOverrideSettings> HyperionHoldVisorOverrideSettings { get => hyperionHoldVisorOverrideSettings; set => hyperionHoldVisorOverrideSettings = value; }
		
		/// <summary>
		/// The container is captured once here; a null shade group throws NullReferenceException.
		/// </summary>
		public ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData(HyperionOverrideHoldVisorSettingsProperty hyperionOverrideSettingsProperty, ShadeGroup shadeGroup)
		{
			this.HyperionOverrideProperty = hyperionOverrideSettingsProperty;
			hyperionHoldVisorOverrideSettings = shadeGroup.HyperionHoldVisorOverrideSettingsContainer;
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
					case HyperionOverrideHoldVisorSettingsProperty.Hysteresis:
						// The stored int is cast to uint before conversion; the setter reverses
						// this with ConvertFcToLuxIfRequired and Convert.ToInt32, so both
						// directions use the same unit.
						value = LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)hyperionHoldVisorOverrideSettings.Hysteresis);
						break;
					case HyperionOverrideHoldVisorSettingsProperty.IsHyperionSensorOverrideEnabled:
						// Enabled and Mixed read as true; Unknown, Disabled and null read as
						// false.
						value = SetHyperionEnabledToBoolean(hyperionHoldVisorOverrideSettings.Owner.IsHyperionSensorOverrideEnabled);
						break;
					case HyperionOverrideHoldVisorSettingsProperty.LightLevelThresholdValue:
						value = LightIntensityUnitConverter.ConvertLuxToFcIfRequired((uint)hyperionHoldVisorOverrideSettings.LightLevelThresholdValue);
						break;
					case HyperionOverrideHoldVisorSettingsProperty.TimeUntilOverride:
						value = hyperionHoldVisorOverrideSettings.TimeUntilOverride;
						break;
				}

				return value;
			}

			set
			{
				switch(HyperionOverrideProperty)
				{
					case HyperionOverrideHoldVisorSettingsProperty.Hysteresis:
						// Convert.ToUInt32 works on the incoming argument, accepting boxed numbers
						// and numeric strings; a negative input throws OverflowException before
						// any unit conversion.
						this.hyperionHoldVisorOverrideSettings.Hysteresis = Convert.ToInt32(LightIntensityUnitConverter.ConvertFcToLuxIfRequired(Convert.ToUInt32(value))); 
						break;
					case HyperionOverrideHoldVisorSettingsProperty.IsHyperionSensorOverrideEnabled:
                        // Only Enabled or Disabled is ever written, so a Mixed status that reads
                        // as true and is saved back becomes Enabled.
                        this.hyperionHoldVisorOverrideSettings.Owner.IsHyperionSensorOverrideEnabled = (bool)value ? HyperionSensorOverrideStatus.Enabled : HyperionSensorOverrideStatus.Disabled;
						break;
					case HyperionOverrideHoldVisorSettingsProperty.LightLevelThresholdValue:
						this.hyperionHoldVisorOverrideSettings.LightLevelThresholdValue = Convert.ToInt32(LightIntensityUnitConverter.ConvertFcToLuxIfRequired(Convert.ToUInt32(value)));
						break;
					case HyperionOverrideHoldVisorSettingsProperty.TimeUntilOverride:
                        // Stored as given after Convert.ToInt32, without unit conversion.
                        hyperionHoldVisorOverrideSettings.TimeUntilOverride = Convert.ToInt32(value)  ;
						break;
				}
			}
		}

		/// <summary>
		/// Null, Unknown and Disabled give false; Enabled and Mixed give true; any other status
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
