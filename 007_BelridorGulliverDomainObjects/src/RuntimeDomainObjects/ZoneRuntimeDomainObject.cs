/*
 * Drives one zone at runtime. It wraps the zone's light level, tilt, low end and white-tuning
 * values in controllable runtime properties. The public setters write to those properties, and
 * values pushed by the runtime server come back in through Update. Light level is the hub: IsOn,
 * LightLevelWithoutBlinkWarn and WhiteTuningLightLevel all write through LightLevel, and the
 * composite monitor identifiers derive the without-blink-warn and white-tuning values from the
 * LightLevel leaf. Identify starts a repeating timer that resends the identify command until
 * identify is switched off or thirty minutes have passed since it was started. Property numbers
 * that Update or GetPropertyName do not recognise throw InvalidOperationException.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

using System;
using System.Diagnostics;
using System.Threading;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
	/// <summary>
	/// Class defining zone domain object runtime methods
	/// </summary>
	public class ZoneRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
	{
		#region Fields
		/// <summary>
		/// Localized string source, used here only for the Trace.Assert message in the constructor.
		/// </summary>
		IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
		/// <summary>
		/// Time of the latest Identify On. SendIdentifyCommand measures the thirty-minute limit
		/// from it, so each new On restarts the limit.
		/// </summary>
		private DateTime flashStartTime = System.DateTime.Now;
		/// <summary>
		/// Repeating timer that resends the identify command. It is null until the first Identify
		/// On, and is disposed but left non-null when identify is switched off or restarted.
		/// </summary>
		private Timer timerForFlashing;

		/// <summary>
		/// Holds the zone's commanded level as LightLevelInfo. LightLevel, IsOn,
		/// LightLevelWithoutBlinkWarn and WhiteTuningLightLevel all end up writing here.
		/// </summary>
		ControllableMonitorableRuntimeProperty<LightLevelInfo> targetLightLevel;
        /// <summary>
        /// Receives only server updates, because the public LightLevelWithoutBlinkWarn setter
        /// routes to targetLightLevel instead of writing here.
        /// </summary>
        ControllableMonitorableRuntimeProperty<LightLevelInfo> targetLightLevelWithoutBlinkWarn;
        ControllableRuntimeProperty<UInt16> lowEnd;
        ControllableMonitorableRuntimeProperty<UInt16?> targetTiltLevel;
        ControllableMonitorableRuntimeProperty<double?> whiteTuningLightLevel;
        #endregion

        #region Constructor
        internal ZoneRuntimeDomainObject( IDomainObject domainObject )
            : base( domainObject )
        {
            // Only a Zone is accepted, and every later (Zone)DomainObject cast in this class
            // relies on that.
            Trace.Assert( domainObject is Zone, stringManager.GetString( I18NStringKey.BasedonBooleanResult, "Zone" ) );

            targetLightLevel = new ControllableMonitorableRuntimeProperty<LightLevelInfo>(
                true,
                RuntimePropertyMnemonics.LightLevelString,
                RuntimePropertyNumberEnum.LightLevel,
                this,
                ActivityType.ZoneLightLevelChanged );

            targetLightLevelWithoutBlinkWarn = new ControllableMonitorableRuntimeProperty<LightLevelInfo>(
                false,
                RuntimePropertyMnemonics.LightLevelWithoutBlinkWarnString,
                RuntimePropertyNumberEnum.LightLevelWithoutBlinkWarn,
                this );

            // Low end is a configuration property, so it is keyed by
            // ConfigurationPropertyNumberEnum, and GetPropertyName resolves it through its
            // non-runtime branch.
            lowEnd = new ControllableRuntimeProperty<UInt16>(
                ConfigurationPropertyMnemonics.LowEndString,
                ConfigurationPropertyNumberEnum.LowEnd,
                this );

            targetTiltLevel = new ControllableMonitorableRuntimeProperty<UInt16?>(
                    true,
                    RuntimePropertyMnemonics.TiltLevelString,
                    RuntimePropertyNumberEnum.Tilt,
                    this,
                    ActivityType.ZoneLightLevelChanged
                );

            // White tuning is also keyed by a configuration property number, which is why Update
            // handles it outside the runtime-property switch.
            whiteTuningLightLevel = new ControllableMonitorableRuntimeProperty<double?>(
                false,
                ConfigurationPropertyMnemonics.WhiteTuningLightLevel,
                ConfigurationPropertyNumberEnum.WhiteTuningLightLevel,
                this
                );
        }
        #endregion
        #region Public Properties
        [MonitorableRuntimeProperty(RuntimePropertyMnemonics.LightLevelString, true, true, RuntimePropertyNumberEnum.LightLevel)]
        public UInt16? LightLevel
        {
            get
            {
                // Both the wrapper and its Level may be null before the first server update, and
                // either case reports null.
                if( targetLightLevel.PropertyValue != null && targetLightLevel.PropertyValue.Level != null )
                {
                    return targetLightLevel.PropertyValue.Level.Value;
                }
                return null;
            }
            set
            {
                if( value.HasValue )
                {
                    // Each write is tagged with OriginatorFeature.OneLine as its source.
                    LightLevelInfo lightLevelInfo = new LightLevelInfo( value.Value, OriginatorFeature.OneLine );
                    targetLightLevel.PropertyValue = lightLevelInfo;
                }
                else
                {
                    // A null level cannot be commanded, so assigning null throws.
                    throw new BelridorInvalidArgumentException( I18NStringKey.IsNotValid );
                }

            }
        }

        public double? WhiteTuningLightLevel
        {
            get
            {
                // Converts the stored white-tuning value using the zone's MinValueOfHighEnd and
                // MaxValueOfLowEnd bounds. The result is null while nothing has been received from
                // the server.
                return whiteTuningLightLevel.PropertyValue != null
                    ? (double)Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertPercentToValue(Convert.ToUInt16(((Zone)DomainObject).MinValueOfHighEnd()), Convert.ToUInt16(((Zone)DomainObject).MaxValueOfLowEnd()), Convert.ToUInt16(whiteTuningLightLevel.PropertyValue))
                    : (double?)null;
            }
            set
            {
                if( value.HasValue )
                {
                    // The value is converted to a percent with the same zone bounds and sent as
                    // the light level, so this setter never writes whiteTuningLightLevel directly.
                    // The new value arrives later through Update. A null value is silently ignored
                    // rather than rejected.
                    LightLevel = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertValueToPercent(Convert.ToUInt16(((Zone)DomainObject).MinValueOfHighEnd()), Convert.ToUInt16(((Zone)DomainObject).MaxValueOfLowEnd()), Convert.ToUInt16(value));
                }
            }
        }

        [MonitorableRuntimeProperty(RuntimePropertyMnemonics.LightLevelWithoutBlinkWarnString, true, RuntimePropertyNumberEnum.LightLevelWithoutBlinkWarn, "Zone.*." +  RuntimePropertyMnemonics.LightLevelString)]
        public UInt16? LightLevelWithoutBlinkWarn
        {
            get
            {
                if (targetLightLevelWithoutBlinkWarn.PropertyValue != null && targetLightLevelWithoutBlinkWarn.PropertyValue.Level != null)
                {
                    return targetLightLevelWithoutBlinkWarn.PropertyValue.Level.Value;
                }
                return null;
            }
            set
            {
                LightLevel = value; //Using LightLevel only in order to update the MasterCopy
            }
        }

        [MonitorableRuntimeProperty(RuntimePropertyMnemonics.TiltLevelString, true, true, RuntimePropertyNumberEnum.Tilt)]
        public UInt16? TiltLevel
        {
            get
            {
                return targetTiltLevel.PropertyValue != null ? targetTiltLevel.PropertyValue.Value
                                                           : (UInt16?)null;
            }
            set
            {
                // Unlike white tuning, a null tilt is rejected with an exception.
                if (value.HasValue)
                    targetTiltLevel.PropertyValue = value.Value;
                else
                    throw new BelridorInvalidArgumentException(I18NStringKey.TiltLevelNotNull);

            }
        }

        /// <summary>
        /// Write-only: true commands level 100 and false commands level 0, both through LightLevel.
        /// </summary>
        public bool IsOn
        {
            set
            {
                if( value )
                {
                    LightLevel = 100;
                }
                else
                {
                    LightLevel = 0;
                }

            }
        }

        public DeviceComponentIdentifyEnum Identify
        {
            set
            {
                if (value == DeviceComponentIdentifyEnum.On)
                {
                    // Restarts the thirty-minute window that SendIdentifyCommand checks on every
                    // tick.
                    flashStartTime = System.DateTime.Now;
                    SendIdentifyCommand(DeviceComponentIdentifyEnum.On);

                    // A timer left from an earlier On is disposed, so only one timer resends
                    // commands.
                    if (this.timerForFlashing != null)
                    {
                        timerForFlashing.Dispose();
                    }

                    // The first resend comes 45 seconds after the immediate command above, then
                    // every 45 seconds. Each tick runs SendIdentifyCommand on a thread-pool thread
                    // with On as its state.
                    this.timerForFlashing = new Timer(SendIdentifyCommand, DeviceComponentIdentifyEnum.On, (int)TimeSpan.FromSeconds(45).TotalMilliseconds, (int)TimeSpan.FromSeconds(45).TotalMilliseconds);
                }
                else
                {
                    // Any value other than On sends Off once and stops the repeating timer.
                    SendIdentifyCommand(DeviceComponentIdentifyEnum.Off);
                    if (this.timerForFlashing != null)
                    {
                        timerForFlashing.Dispose();
                    }
                }
            }
        }

        public UInt16 LowEnd
        {
            // The configured low end is written to the Zone domain object before the runtime
            // property is set.
            set
            {
                ((Zone)DomainObject).SetProperty( ConfigurationPropertyMnemonics.LowEndString, value );
                if (((Zone)DomainObject).ControlType == ControlType.LEDTune)
                {
                    lowEnd.PropertyValue = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertValueToPercent(Convert.ToUInt16(((Zone)DomainObject).MinValueOfHighEnd()), Convert.ToUInt16(((Zone)DomainObject).MaxValueOfLowEnd()),Convert.ToUInt16(value));
                }

                lowEnd.PropertyValue = value;
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Updates the monitorable property with the specified value.
        /// </summary>
        /// <param name="value">
        /// The monitor value containing the property number and the value to update.
        /// </param>
        public override void Update(MonitorValue value)
        {
            // Runtime properties are dispatched by RuntimePropertyNumberEnum. The identifier is
            // cast to WildcardMonitorIdentifier, so any other identifier type makes the cast
            // throw.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)(((WildcardMonitorIdentifier)(value.MonitorIdentifier)).PropertyNumber))
                {
                    case RuntimePropertyNumberEnum.LightLevel:
                        targetLightLevel.UpdateValueByServer((LightLevelInfo)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.LightLevelWithoutBlinkWarn:
                        targetLightLevelWithoutBlinkWarn.UpdateValueByServer((LightLevelInfo)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.Tilt:
                        // Tilt arrives as an untyped value, which is converted to UInt16 with null
                        // passed through unchanged.
                        targetTiltLevel.UpdateValueByServer(value.ParameterValue != null ? Convert.ToUInt16(value.ParameterValue) : (UInt16?)null);
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else if( ((WildcardMonitorIdentifier)(value.MonitorIdentifier)).PropertyNumber == (ushort)ConfigurationPropertyNumberEnum.WhiteTuningLightLevel)
            {
                // White tuning is the only configuration property accepted here. Its value is
                // converted to double, with null kept as null.
                whiteTuningLightLevel.UpdateValueByServer(value.ParameterValue != null ? Convert.ToDouble(value.ParameterValue) : (double?)null);
            }
            else
            {
                // Any other configuration property, including LowEnd, is rejected.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// returns property name for given propertyNumber
        /// </summary>
        /// <param name="propertyNumber">propertyNumber to get property Name</param>
        /// <returns>PropertyName</returns>
        protected override string GetPropertyName( ushort propertyNumber, bool isRuntimeProperty )
        {
            if( isRuntimeProperty )
            {
                switch( (RuntimePropertyNumberEnum)propertyNumber )
                {
                    case RuntimePropertyNumberEnum.LightLevel:
                        return targetLightLevel.PropertyName;
                    case RuntimePropertyNumberEnum.LightLevelWithoutBlinkWarn:
                        return targetLightLevelWithoutBlinkWarn.PropertyName;
                    case RuntimePropertyNumberEnum.Tilt:
                        return targetTiltLevel.PropertyName;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else if( propertyNumber == (ushort)ConfigurationPropertyNumberEnum.LowEnd )
            {
                // Low end is the only configuration property with a name here, so a white-tuning
                // number falls through and throws.
                return lowEnd.PropertyName;
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public CompositeMonitorIdentifier GetCompositeMonitorIdentifier( string propertyName )
        {
            // Only these two names have composite identifiers. Checking first makes any other name
            // fail with BelridorException instead of yielding null from
            // PrepareCompositeMonitorIdentifier.
            if( propertyName == RuntimePropertyMnemonics.LightLevelWithoutBlinkWarnString
                || propertyName == ConfigurationPropertyMnemonics.WhiteTuningLightLevel)
            {
                return PrepareCompositeMonitorIdentifier( propertyName );
            }
            else
            {
                throw new BelridorException( I18NStringKey.Unknown );
            }
        }

        public CompositeMonitorIdentifier PrepareCompositeMonitorIdentifier( string propertyName )
        {
            CompositeMonitorIdentifier monitorIdentifier = null;
            switch( propertyName )
            {
                // This identifier is computed by the TargetLightLevelWithoutBlinkWarn calculator from the zone's
                // LightLevel leaf, matching the "Zone.*.LightLevel" dependency declared on the
                // LightLevelWithoutBlinkWarn attribute.
                case RuntimePropertyMnemonics.LightLevelWithoutBlinkWarnString:
                    monitorIdentifier = new CompositeMonitorIdentifier(
                        ObjectId,
                        ObjectType.Zone,
                        (ushort)RuntimePropertyNumberEnum.LightLevelWithoutBlinkWarn,
                        true,
                        MonitorValueCalculatorType.TargetLightLevelWithoutBlinkWarn );
                    monitorIdentifier.AddChild( new LeafMonitorIdentifier( ObjectId, ObjectType.Zone, (ushort)RuntimePropertyNumberEnum.LightLevel, true ) );
                    break;

                case ConfigurationPropertyMnemonics.WhiteTuningLightLevel:
                    // For zones whose control type is not LEDTune, no identifier is built and null
                    // is returned.
                    if( ((Zone)DomainObject).ControlType == ControlType.LEDTune )
                    {
                        monitorIdentifier = new CompositeMonitorIdentifier(
                            ObjectId,
                            ObjectType.Zone,
                            (ushort)ConfigurationPropertyNumberEnum.WhiteTuningLightLevel,
                            false,
                            MonitorValueCalculatorType.WhiteTuningLevelCalculator );
                        monitorIdentifier.AddChild( new LeafMonitorIdentifier( ObjectId, ObjectType.Zone, (ushort)RuntimePropertyNumberEnum.LightLevel, true ) );
                    }
                    break;
            }
            return monitorIdentifier;
        }

        /// <summary>
        /// Serves as both the timer callback and a direct helper, and obj must be a boxed
        /// DeviceComponentIdentifyEnum.
        /// </summary>
        private void SendIdentifyCommand(object obj)
        {
            DeviceComponentIdentifyEnum flashValue = (DeviceComponentIdentifyEnum)obj;
            DataTransferCommand command = DataTransferCommand.CreateIdentifyCommand(DomainObject as ProjectDomainObjectBase, (byte)flashValue, (byte)ComponentNumberEnum.Zone);

            if (flashValue == DeviceComponentIdentifyEnum.On)
            {
                // Once thirty minutes have passed since flashStartTime, the tick sends no On
                // itself. Instead, setting Identify to Off sends Off, disposes the timer and
                // raises the Off activity through a nested call. Example: a tick 31 minutes after
                // the last On switches identify off instead of flashing.
                if ((System.DateTime.Now - flashStartTime).TotalMinutes >= 30)
                {
                    Identify = DeviceComponentIdentifyEnum.Off;

                    return;
                }
            }

            command.Execute();

            // After the command executes, a ZoneIdentify activity is raised carrying the value
            // that was sent.
            RaiseActivity(DomainObject, ActivityType.Identify, flashValue);
        }
        #endregion
    }
}
