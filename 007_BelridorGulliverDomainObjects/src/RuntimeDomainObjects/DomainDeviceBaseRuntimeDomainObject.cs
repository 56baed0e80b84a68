/*
 * Wraps a device domain object at runtime and exposes its lock state as a property the server can
 * push and the user can control. Server pushes arrive through Update, which accepts only the
 * lock-state property number, and RefreshDeviceLockState requests the value on demand.
 */
using System;
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
	public class DomainDeviceBaseRuntimeDomainObject : RuntimeDomainObjectBase
	{
		private ControllableMonitorableRuntimeProperty<DeviceLockStateEnum?> deviceState;

		private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

		[MonitorableRuntimeProperty("DeviceState", true, true, RuntimePropertyNumberEnum.DeviceLockState)]
		public DeviceLockStateEnum? DeviceState
		{
			get
			{
				return deviceState.PropertyValue;
			}
			set
			{
				deviceState.PropertyValue = value;
			}
		}

		internal DomainDeviceBaseRuntimeDomainObject(IDomainObject domainObject)
			: base(domainObject)
		{
			// Requires the wrapped object to be a DomainDeviceBase; the assertion message is a
			// localized type error.
			Trace.Assert(domainObject is DomainDeviceBase, stringManager.GetExceptionString(I18NStringKey.RDO_DomainObject_Type_Exception, new object[1] { "DomainDeviceBase" }));
			// Registered under the lock-state number, which Update and GetPropertyName below
			// match.
			deviceState = new ControllableMonitorableRuntimeProperty<DeviceLockStateEnum?>("DeviceState", RuntimePropertyNumberEnum.DeviceLockState, this);
			_ = base.DomainObject;
		}

		public override void Update(MonitorValue value)
		{
			if (!value.MonitorIdentifier.IsRuntimeProperty)
			{
				return;
			}
			// 70 is the only runtime property number this object serves; the pushed value is cast
			// to the lock-state enum. Non-runtime identifiers are ignored, and any other runtime
			// number throws.
			if (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber == 70)
			{
				deviceState.UpdateValueByServer((DeviceLockStateEnum)value.ParameterValue);
				return;
			}
			throw new InvalidOperationException();
		}

		protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
		{
			// Any number other than 70 throws, whether or not it is marked as a runtime property.
			if (propertyNumber == 70)
			{
				return deviceState.PropertyName;
			}
			throw new InvalidOperationException();
		}

		public void RefreshDeviceLockState()
		{
			// Requests the lock state now rather than waiting for the server to push it through
			// Update.
			deviceState.ForceGetPropertyValue();
		}
	}
}
