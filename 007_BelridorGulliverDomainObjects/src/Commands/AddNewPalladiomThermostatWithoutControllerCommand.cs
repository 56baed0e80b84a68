/*
 * Adds a thermostat to a control station from a device template and a control type, passing
 * ObjectType.Controller as the object type. The command keeps the result so that undo can delete
 * it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewPalladiomThermostatWithoutControllerCommand : CommandBase
{
	private ProjectDomainObjectBase child;

	private string childName;

	private DeviceTemplateReadOnly template;

	private PalladiomThermostatControlType controlType;

	internal AddNewPalladiomThermostatWithoutControllerCommand(ProjectDomainObjectBase parent, string childName, DeviceTemplateReadOnly template, PalladiomThermostatControlType controlType)
		: base(parent)
	{
		this.template = template;
		this.controlType = controlType;
		this.childName = childName;
	}

	protected override void ExecuteDo()
	{
		// Creation needs both a non-empty name and a template; otherwise execute does nothing and
		// child stays unset.
		if (!string.IsNullOrEmpty(childName) && template != null)
		{
			child = ((ControlStation)base.Target).AddNewPalladiomThermostatInternal(ObjectType.Controller, childName, template, controlType);
		}
	}

	protected override void UndoDo()
	{
		child?.Delete();
	}

	protected override string GetName()
	{
		return "AddNewPalladiomThermostatWithoutControllerCommand";
	}

	/// <summary>
	/// Reports the target, name, template and control type in constructor order.
	/// </summary>
	public override object[] CommandParameters => new object[4] { base.Target, childName, template, controlType };
}
