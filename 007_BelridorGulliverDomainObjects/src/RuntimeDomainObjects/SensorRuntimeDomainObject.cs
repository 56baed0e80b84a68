/*
 * Exposes a sensor's occupancy status as one monitorable runtime property. The server updates it
 * through Update using runtime property number 16. It is seeded with a starting value at
 * construction, so it has a value before the first server update.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

public class SensorRuntimeDomainObject : RuntimeDomainObjectBase
{
	private MonitorableRuntimeProperty<OccupancyStatusEnum> occupancyStatus;

	[MonitorableRuntimeProperty("OccupancyStatus", true, true, RuntimePropertyNumberEnum.OccupancyStatus)]
	public OccupancyStatusEnum OccupancyStatus => occupancyStatus.ForceGetPropertyValue(CancellationToken.None);

	internal SensorRuntimeDomainObject(Sensor domainObject)
		: base(domainObject)
	{
		Trace.Assert(domainObject != null, "DomainObject should be of Type Sensor");
		occupancyStatus = new MonitorableRuntimeProperty<OccupancyStatusEnum>("OccupancyStatus", RuntimePropertyNumberEnum.OccupancyStatus, this);
		occupancyStatus.UpdateValueByServer((OccupancyStatusEnum)1);
	}

	public override void Update(MonitorValue value)
	{
		// Configuration property updates are silently ignored, because there is no else branch.
		if (value.MonitorIdentifier.IsRuntimeProperty)
		{
			if (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber != 16)
			{
				throw new InvalidOperationException();
			}
			// This unboxes the parameter, which must be boxed as OccupancyStatusEnum or its
			// underlying type. Otherwise it throws InvalidCastException.
			occupancyStatus.UpdateValueByServer((OccupancyStatusEnum)value.ParameterValue);
		}
	}

	protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
	{
		if (isRuntimeProperty)
		{
			if (propertyNumber != 16)
			{
				throw new InvalidOperationException();
			}
			return occupancyStatus.PropertyName;
		}
		throw new InvalidOperationException();
	}
}
