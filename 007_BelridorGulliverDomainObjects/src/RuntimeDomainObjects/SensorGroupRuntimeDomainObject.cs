/*
 * Presents a sensor group's combined reading and combined fault state, built from the group's
 * child sensors that are assigned to a connection. GetCompositeMonitorIdentifier describes how to
 * combine them: each composite identifier lists one leaf per qualifying connection and names how
 * the values are merged. The merged values then come back through Update and are stored as runtime
 * properties. Only runtime property updates are accepted.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

public class SensorGroupRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
{
	private MonitorableRuntimeProperty<ushort?> sensorGroupReading;

	private MonitorableRuntimeProperty<SensorFaultState> sensorGroupFaultState;

	[MonitorableRuntimeProperty("SensorGroupReading", true, false, RuntimePropertyNumberEnum.SensorGroupReading)]
	public ushort? SensorGroupReading => sensorGroupReading.PropertyValue;

	[MonitorableRuntimeProperty("SensorGroupFaultState", true, false, RuntimePropertyNumberEnum.SensorGroupFaultState)]
	public SensorFaultState SensorGroupFaultState => sensorGroupFaultState.PropertyValue;

	internal SensorGroupRuntimeDomainObject(SensorGroup sensorGroup)
		: base(sensorGroup)
	{
		Trace.Assert(sensorGroup != null, "DomainObject should be of Type SensorGroup");
		// The group must have at least one child sensor that is assigned to a connection, or
		// construction throws.
		int assignedSensorCount = 0;
		foreach (Sensor childSensor in sensorGroup.GetChildSensors())
		{
			if (childSensor.SensorConnectionAssignedTo != null)
			{
				assignedSensorCount++;
			}
		}
		if (assignedSensorCount == 0)
		{
			throw new BelridorException((I18NStringKey)8292);
		}
		sensorGroupReading = new MonitorableRuntimeProperty<ushort?>(false, "SensorGroupReading", RuntimePropertyNumberEnum.SensorGroupReading, this);
		sensorGroupFaultState = new MonitorableRuntimeProperty<SensorFaultState>(false, "SensorGroupFaultState", RuntimePropertyNumberEnum.SensorGroupFaultState, this);
	}

	/// <summary>
	/// Builds a new identifier tree on each call from the current child sensors. For example, take
	/// a group with two connected children, one daylight sensor and one that is neither daylight
	/// nor shadow. The reading composite then gets one leaf, and the fault-state composite gets
	/// two.
	/// </summary>
	public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
	{
		CompositeMonitorIdentifier compositeMonitorIdentifier = null;
		switch (propertyName)
		{
		case "SensorGroupReading":
			compositeMonitorIdentifier = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)242, true, MonitorValueCalculatorType.SensorGroupReading);
			foreach (Sensor childSensor in ((SensorGroup)DomainObject).GetChildSensors())
			{
				// The reading composite only takes daylight or shadow sensors. Each leaf uses that
				// connection's own SensorReadingNumber, so it can end up with no children even
				// though the constructor accepted the group.
				if (childSensor.SensorConnectionAssignedTo != null && (childSensor.IsDaylightSensor || childSensor.IsShadowSensor))
				{
					LeafMonitorIdentifier readingIdentifier = new LeafMonitorIdentifier(childSensor.SensorConnectionAssignedTo.Id, childSensor.SensorConnectionAssignedTo.RuntimeDomainObject.ObjectType, (ushort)childSensor.SensorConnectionAssignedTo.SensorReadingNumber, true);
					compositeMonitorIdentifier.AddChild(readingIdentifier);
				}
			}
			break;
		case "SensorGroupFaultState":
			// The fault-state composite combines every connected child with
			// MonitorValueCalculatorType.SensorGroupFaultState, whether or not the sensor is daylight or shadow.
			compositeMonitorIdentifier = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)241, true, MonitorValueCalculatorType.SensorGroupFaultState);
			foreach (Sensor childSensor in ((SensorGroup)DomainObject).GetChildSensors())
			{
				if (childSensor.SensorConnectionAssignedTo != null)
				{
					LeafMonitorIdentifier faultStateIdentifier = new LeafMonitorIdentifier(childSensor.SensorConnectionAssignedTo.Id, childSensor.SensorConnectionAssignedTo.RuntimeDomainObject.ObjectType, (ushort)50, true);
					compositeMonitorIdentifier.AddChild(faultStateIdentifier);
				}
			}
			break;
		default:
			throw new BelridorException((I18NStringKey)7078);
		}
		return compositeMonitorIdentifier;
	}

	public override void Update(MonitorValue value)
	{
		if (value.MonitorIdentifier.IsRuntimeProperty)
		{
			ushort? reading;
			SensorFaultState sensorFaultState;
			switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
			{
			case RuntimePropertyNumberEnum.SensorGroupFaultState:
				// A null parameter is stored as fault state 255. It is not converted.
				sensorFaultState = (SensorFaultState)255;
				if (value.ParameterValue != null)
				{
					sensorFaultState = (SensorFaultState)Convert.ToByte(value.ParameterValue);
				}
				sensorGroupFaultState.UpdateValueByServer(sensorFaultState);
				break;
			case RuntimePropertyNumberEnum.SensorGroupReading:
			{
				reading = null;
				if (value.ParameterValue != null)
				{
					reading = Convert.ToUInt16(value.ParameterValue);
				}
				sensorGroupReading.UpdateValueByServer(reading);
				break;
			}
			default:
				throw new BelridorInvalidArgumentException((I18NStringKey)7);
			}
		}
		else
		{
			// Configuration property updates are always rejected, because the group holds only
			// runtime properties.
			throw new BelridorInvalidArgumentException((I18NStringKey)7087);
		}
	}

	/// <summary>
	/// Only the two group runtime numbers resolve. Anything else throws, with the number in the
	/// message.
	/// </summary>
	protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
	{
		if (isRuntimeProperty)
		{
			switch ((RuntimePropertyNumberEnum)propertyNumber)
			{
			case RuntimePropertyNumberEnum.SensorGroupFaultState:
				return sensorGroupFaultState.PropertyName;
			case RuntimePropertyNumberEnum.SensorGroupReading:
				return sensorGroupReading.PropertyName;
			default:
				throw new BelridorException((I18NStringKey)8063, new object[1] { propertyNumber.ToString() });
			}
		}
		throw new BelridorInvalidArgumentException((I18NStringKey)7544, new object[1] { propertyNumber.ToString() });
	}
}
