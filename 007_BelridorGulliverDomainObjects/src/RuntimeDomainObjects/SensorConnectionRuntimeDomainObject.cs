/*
 * Mirrors one sensor connection's live values (photo reading, fault state, feedback and scaling
 * factor) in monitorable runtime properties that the server fills through Update. Update routes
 * each incoming MonitorValue first by whether it is a runtime or a configuration property and then
 * by its property number. GetPropertyName does the reverse lookup for the same four numbers. The
 * Feedback and ScalingFactor setters also write the matching setting onto the underlying
 * daylighting sensor connection. Only the photo value has an explicit Register call, made by
 * SubscribeToPhotoValue.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

[BelridorLogging]
public class SensorConnectionRuntimeDomainObject : RuntimeDomainObjectBase
{
	private MonitorableRuntimeProperty<ushort?> photoValue;

	private ControllableMonitorableRuntimeProperty<byte> feedback;

	private ControllableMonitorableRuntimeProperty<byte> scalingFactor;

	private SensorStatus status;

	private MonitorableRuntimeProperty<SensorFaultState> sensorFaultState;

	private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

	private static ILogger<SensorConnectionRuntimeDomainObject> Log => BelridorLogging<SensorConnectionRuntimeDomainObject>.Log;

	[MonitorableRuntimeProperty("PhotoValue", true, true, RuntimePropertyNumberEnum.PhotoValue)]
	public ushort? PhotoValue => photoValue.PropertyValue;

	[MonitorableRuntimeProperty("Feedback", false, true, ConfigurationPropertyNumberEnum.Feedback)]
	public byte Feedback
	{
		get
		{
			// When the feedback property is not valid, the getter returns 255 instead of whatever
			// byte is held.
			byte propertyValue = feedback.PropertyValue;
			if (!feedback.IsValid)
			{
				return 255;
			}
			return propertyValue;
		}
		// Writes the setting onto the domain object first and then the runtime property. The cast
		// throws InvalidCastException when the connection is not a DaylightingSensorConnection.
		set
		{
			((DaylightingSensorConnection)DomainObject).SetProperty("FixtureLightFeedbackSetting", value);
			feedback.PropertyValue = value;
		}
	}

	[MonitorableRuntimeProperty("SaclingFactor", false, true, ConfigurationPropertyNumberEnum.ScalingFactor)]
	public byte ScalingFactor
	{
		get
		{
			return scalingFactor.PropertyValue;
		}
		// Follows the same order and cast rule as the Feedback setter, but uses the
		// ScalingFactorValue setting.
		set
		{
			((DaylightingSensorConnection)DomainObject).SetProperty("ScalingFactorValue", value);
			scalingFactor.PropertyValue = value;
		}
	}

	public SensorStatus Status
	{
		get
		{
			return status;
		}
		set
		{
			// Assigning the current value again does nothing: it neither logs nor raises a change
			// notification.
			if (status != value)
			{
				status = value;
				Log.LogDebug(ObjectId.ToString() + " " + value.ToString());
				OnRuntimePropertyChanged("Status");
			}
		}
	}

	[MonitorableRuntimeProperty("SensorFaultState", true, true, RuntimePropertyNumberEnum.SensorFaultState)]
	public SensorFaultState SensorFaultState => sensorFaultState.PropertyValue;

	/// <summary>
	/// Always returns the first assigned sensor. The constructor rejects connections with no
	/// assigned sensors, so index 0 exists at construction time.
	/// </summary>
	public Sensor Sensor => ((SensorConnection)DomainObject).GetAssignedSensors()[0];

	internal SensorConnectionRuntimeDomainObject(SensorConnection domainObject)
		: base(domainObject)
	{
		// This check runs before any runtime property is created, so a connection without sensors
		// never gets a runtime object.
		if (domainObject.GetAssignedSensors().Count == 0)
		{
			throw new BelridorException((I18NStringKey)8292);
		}
		Trace.Assert(domainObject != null, stringManager.GetString((I18NStringKey)8815, new object[1] { "SensorConnection" }));
		photoValue = new MonitorableRuntimeProperty<ushort?>("PhotoValue", RuntimePropertyNumberEnum.PhotoValue, this);
		feedback = new ControllableMonitorableRuntimeProperty<byte>("Feedback", ConfigurationPropertyNumberEnum.Feedback, this);
		scalingFactor = new ControllableMonitorableRuntimeProperty<byte>("ScalingFactor", ConfigurationPropertyNumberEnum.ScalingFactor, this);
		sensorFaultState = new MonitorableRuntimeProperty<SensorFaultState>(true, "SensorFaultState", RuntimePropertyNumberEnum.SensorFaultState, this);
	}

	public void SubscribeToPhotoValue()
	{
		photoValue.Register();
	}

	/// <summary>
	/// Each branch casts the identifier to WildcardMonitorIdentifier, which throws
	/// InvalidCastException for any other identifier type. Property numbers not handled here throw
	/// InvalidOperationException.
	/// </summary>
	public override void Update(MonitorValue value)
	{
		if (value.MonitorIdentifier.IsRuntimeProperty)
		{
			ushort? reading;
			switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
			{
			case RuntimePropertyNumberEnum.SensorFaultState:
				sensorFaultState.UpdateValueByServer((SensorFaultState)Convert.ToByte(value.ParameterValue));
				break;
			case RuntimePropertyNumberEnum.PhotoValue:
			{
				// A null parameter clears the reading to null. Otherwise Convert.ToUInt16 throws
				// OverflowException for values outside 0 to 65535.
				reading = null;
				if (value.ParameterValue != null)
				{
					reading = Convert.ToUInt16(value.ParameterValue);
				}
				photoValue.UpdateValueByServer(reading);
				break;
			}
			default:
				throw new InvalidOperationException();
			}
		}
		else
		{
			switch ((ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
			{
			case ConfigurationPropertyNumberEnum.Feedback:
				feedback.UpdateValueByServer(Convert.ToByte(value.ParameterValue));
				break;
			case ConfigurationPropertyNumberEnum.ScalingFactor:
				scalingFactor.UpdateValueByServer(Convert.ToByte(value.ParameterValue));
				break;
			default:
				throw new InvalidOperationException();
			}
		}
	}

	/// <summary>
	/// This method must map exactly the numbers that Update accepts. A new property needs a field,
	/// a constructor line and a case in both switches.
	/// </summary>
	protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
	{
		if (isRuntimeProperty)
		{
			switch ((RuntimePropertyNumberEnum)propertyNumber)
			{
			case RuntimePropertyNumberEnum.SensorFaultState:
				return sensorFaultState.PropertyName;
			case RuntimePropertyNumberEnum.PhotoValue:
				return photoValue.PropertyName;
			default:
				throw new InvalidOperationException();
			}
		}
		switch ((ConfigurationPropertyNumberEnum)propertyNumber)
		{
		case ConfigurationPropertyNumberEnum.Feedback:
			return feedback.PropertyName;
		case ConfigurationPropertyNumberEnum.ScalingFactor:
			return scalingFactor.PropertyName;
		default:
			throw new InvalidOperationException();
		}
	}
}
