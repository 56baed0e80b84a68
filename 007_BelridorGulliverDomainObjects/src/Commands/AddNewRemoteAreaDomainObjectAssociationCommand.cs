/*
 * Links a device, or a sensor that is an outdoor photocell, to a remote area by calling the
 * target's internal association method. Nothing is stored for undo.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
public class AddNewRemoteAreaDomainObjectAssociationCommand : CommandBase
{
	private ProjectDomainObjectBase associatedArea;

	/// <summary>
	/// Holds the same object that is passed to the base constructor as the target.
	/// </summary>
	private ProjectDomainObjectBase parent;

	internal ProjectDomainObjectBase AssociatedArea => associatedArea;

	public AddNewRemoteAreaDomainObjectAssociationCommand(ProjectDomainObjectBase parent, Area area)
		: base(parent)
	{
		associatedArea = area;
		this.parent = parent;
	}

	protected override void ExecuteDo()
	{
		Area area = (Area)associatedArea;
		if (base.Target is DomainDeviceBase domainDeviceBase)
		{
			domainDeviceBase.AddNewRemoteAreaDomainObjectAssociationInternal(area);
		}
		else if (base.Target is Sensor sensor && sensor.IsOutdoorPhotoCellSensor)
		{
			// A sensor is associated only when it is an outdoor photocell; any other target type
			// is skipped without notice.
			sensor.AddNewRemoteAreaDomainObjectAssociationInternal(area);
		}
	}

	/// <summary>
	/// No undo step is defined for this command; it throws as the other commands without one do.
	/// </summary>
	protected override void UndoDo()
	{
		throw new BelridorException(BelridorException.ExceptionCode.ProjManNotImplementedExceptionCode);
	}

	protected override string GetName()
	{
		return "AddNewRemoteAreaDomainObjectAssociationCommand";
	}

	public override object[] CommandParameters => new object[1] { AssociatedArea };
}
