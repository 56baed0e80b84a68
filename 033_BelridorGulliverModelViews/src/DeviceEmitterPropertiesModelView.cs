/*
 * Lets a smart lamp's emitter power-on settings be edited by casting the shared DomainObject to
 * DeviceEmitterProperties. PowerOnStateType writes straight through to the domain object, while
 * intensity and warm-dim are changed on its PowerOnLevel object. When the domain object reports
 * WarmDimCurveID or PowerOnStateType changes, UseWarmDimCurve and IntensityLevelValue are
 * announced again, so the view stays in step with edits made elsewhere.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// Defines the <see cref="DeviceEmitterPropertiesModelView" />
	/// </summary>
	public class DeviceEmitterPropertiesModelView : DomainControlModelViewBase, IParentModelViewType<SmartLampModelView, SmartLamp>
	{
		/// <summary>
		/// Gets the DomainObject as a DeviceEmitterProperties
		/// </summary>
		private DeviceEmitterProperties DeviceEmitterProperties
		{
			// The 'as' cast yields null when DomainObject is of another type.
			get { return (DomainObject as DeviceEmitterProperties); }
		}

        /// <summary>
        /// Gets Power on Level 
        /// </summary>
        public PowerOnLevel PowerOnLevel
        {
            get { return DeviceEmitterProperties.PowerOnLevel; }
        }

        /// <summary>
        /// Gets or sets PowerOnStateType
        /// </summary>
        public PowerOnStateLevel PowerOnStateType
        {
            get { return DeviceEmitterProperties.PowerOnStateType; }
            set
            {
                DeviceEmitterProperties.PowerOnStateType = value;
            }
        }

		/// <summary>
		/// Gets a value indicating whether withtuning is supported
		/// </summary>
		public bool IsWhiteTuning
		{
			get
			{
				return DeviceEmitterProperties.GetControlTypeOfConnectedLoad().IsWhiteTuneSmartLamp();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether IsPowerOnStateFixedLevel
		/// </summary>
		public bool IsPowerOnStateFixedLevel
		{
			get
			{
				// Only FixedLevel counts as fixed. Clearing the flag always selects LastLevel,
				// so any other state reads as false.
				return PowerOnStateType == PowerOnStateLevel.FixedLevel;
			}
			set
			{
				if (value) PowerOnStateType = PowerOnStateLevel.FixedLevel;
				else PowerOnStateType = PowerOnStateLevel.LastLevel;
				OnPropertyChanged("IsPowerOnStateFixedLevel");
			}
		}

		/// <summary>
		/// Gets or sets the IntensityLevelValue
		/// </summary>
		public object IntensityLevelValue
		{
			get
			{
				// Boxed as object so that a missing PowerOnLevel reads as null for the binding.
				return PowerOnLevel == null ? null : (object)PowerOnLevel.IntensityLevel;
			}
			set
			{
				// The boxed value is compared with the current level, and the unboxing cast
				// requires the incoming object to be a UInt32.
				if (value != null && PowerOnLevel != null && !value.Equals(PowerOnLevel.IntensityLevel))
				{
					PowerOnLevel.IntensityLevel = (UInt32)value;
					RaisePropertyChangedEvent("IntensityLevelValue");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the UseWarmDimCurve
		/// </summary>
		public bool UseWarmDimCurve
		{
			get
			{
				// int.MinValue marks "no warm-dim curve"; any other Id means the curve is on.
				return PowerOnLevel == null ? false : PowerOnLevel.WarmDimCurveID != int.MinValue;
			}
			set
			{
				// Turning the curve on takes the default dim curve Id of the enclosing area, which
				// is found by walking up to the Area ancestor.
				if (value)
					PowerOnLevel.WarmDimCurveID = ((AreaModelView)GetAncestorObject(ObjectType.Area)).Area.GetDefaultDimCurveId();
				else
					PowerOnLevel.WarmDimCurveID = int.MinValue;

				OnPropertyChanged("UseWarmDimCurve");
			}
		}

		/// <summary>
		/// The DomainObject_PropertyChanged
		/// </summary>
		/// <param name="sender">The sender<see cref="object"/></param>
		/// <param name="e">The e<see cref="System.ComponentModel.PropertyChangedEventArgs"/></param>
		protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The base handling runs first, then the derived properties are announced again.
			base.DomainObject_PropertyChanged(sender, e);
			switch (e.PropertyName)
			{
				case "WarmDimCurveID":
				case "PowerOnStateType":     
					OnPropertyChanged("UseWarmDimCurve");
					OnPropertyChanged("IntensityLevelValue"); 
					break;
			}
		}
	}
}
