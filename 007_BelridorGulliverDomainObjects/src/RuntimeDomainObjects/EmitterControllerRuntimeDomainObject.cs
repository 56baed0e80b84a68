/*
 * Builds the monitor descriptions that let runtime code watch an emitter controller's lamp and
 * ballast status. Each supported property becomes a composite monitor on this controller, with a
 * calculator type and leaf monitors as its inputs. Ballast status also reads the emergency status
 * of the communications master device of the controller's parent. Any other property name is
 * rejected with an exception.
 */
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

/// <summary>
/// Encapsulates an EmitterControllerRuntimeDomainObject in RuntimeDomainObject form
/// to simplify access from other runtime domain object types contained or referenced
/// by them.
/// </summary>
public class EmitterControllerRuntimeDomainObject : ZonableControllerRuntimeDomainObjectBase
{
	/// <summary>
	/// Initializes a new instance of the
	/// <see cref="EmitterControllerRuntimeDomainObject"/> class.
	/// </summary>
	/// <param name="domainObject">
	/// The underlying EmitterController domain object.
	/// </param>
	internal EmitterControllerRuntimeDomainObject(EmitterController domainObject)
		: base(domainObject)
	{
		// This check runs only after the base constructor has already been given the object.
		Trace.Assert(
			domainObject != null,
			stringManager.GetString(I18NStringKey.GulliverTidalShortTestAssertObjectTypeOnly, nameof(EmitterController)));
	}

	/// <inheritdoc/>
	public override CompositeMonitorIdentifier GetCompositeMonitorIdentifier(
		string propertyName)
	{
		CompositeMonitorIdentifier monitor;
		switch (propertyName)
		{
			case "LampStatus":
				// Lamp status is a calculated composite, not a raw value: the
				// EmitterControllerLampStatus calculator works from the children added below.
				monitor = new CompositeMonitorIdentifier(
					ObjectId,
					ObjectType.SpecialStatusEmitterController,
					(ushort)EmitterControllerPropertyNumbers.LampStatus,
					true,
					MonitorValueCalculatorType.LampStatus,
					false);

				// The overheat property of this same controller is the only input to the lamp
				// status.
				monitor.AddChild(
					new LeafMonitorIdentifier(
						ObjectId,
						ObjectType.SpecialStatusEmitterController,
						(ushort)GenericEmitterControllerPropertyNumbers.Overheat,
						true));
				break;

			case "BallastStatus":
				monitor = new CompositeMonitorIdentifier(
					ObjectId,
					ObjectType.SpecialStatusEmitterController,
					(ushort)EmitterControllerPropertyNumbers.BallastStatus,
					true,
					MonitorValueCalculatorType.BallastStatus,
					false);

				// The controller's own fault condition is the first input to ballast status.
				monitor.AddChild(
					new LeafMonitorIdentifier(
						ObjectId,
						ObjectType.SpecialStatusEmitterController,
						(ushort)GenericEmitterControllerPropertyNumbers.FaultCondition,
						true));

				// The cast relies on the constructor having received an EmitterController. This
				// leaf is on the parent's communications master device, not on this controller, so
				// its id and object type come from that device.
				DomainDeviceBase domainDevice = ((EmitterController)DomainObject).BelridorParent.As<DomainDeviceBase>()
					.CommunicationsMasterDevice;
				monitor.AddChild(
					new LeafMonitorIdentifier(
						domainDevice.Id,
						domainDevice.ObjectType,
						(ushort)MainProcessorPropertyNumbers.EmergencyStatus,
						true));
				break;

			default:
				// The switch compares strings exactly and is case-sensitive, so callers must pass
				// "LampStatus" or "BallastStatus" as written.
				throw new BelridorException(I18NStringKey.GulliverTidalShortTestInvalidMonitorRequest);
		}

		return monitor;
	}
}
