/*
 * Adds an occupancy-dependent child to an occupancy group and links it to a dependent group and a
 * parent group. The command remembers the child so that undo can delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewOccupancyDependentOccupancyGroupChildCommand : CommandBase
{
	private OccupancyDependentOccupancyGroup child;

	private ObjectType childObjectType;

	private string name;

	private OccupancyGroup dependentOccupancyGroup;

	private OccupancyGroup parentOccupancyGroup;

	public AddNewOccupancyDependentOccupancyGroupChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string name, OccupancyGroup dependentOccupancyGroup, OccupancyGroup parentOccupancyGroup)
		: base(parent)
	{
		this.childObjectType = childObjectType;
		// A null name is stored as empty, so the emptiness check in execute covers both cases.
		this.name = name ?? string.Empty;
		this.dependentOccupancyGroup = dependentOccupancyGroup;
		this.parentOccupancyGroup = parentOccupancyGroup;
	}

	protected override void ExecuteDo()
	{
		// With an empty name nothing is created and child is left unset.
		if (!string.IsNullOrEmpty(name))
		{
			child = (OccupancyDependentOccupancyGroup)((OccupancyGroup)base.Target).AddNewChildInternal(childObjectType, name, dependentOccupancyGroup, parentOccupancyGroup);
		}
	}

	protected override void UndoDo()
	{
		child?.Delete();
	}

	protected override string GetName()
	{
		return "AddNewAreaChildCommand";
	}

	/// <summary>
	/// Reports the target and the four constructor values, with a null name already replaced by an
	/// empty one.
	/// </summary>
	public override object[] CommandParameters => new object[5] { base.Target, childObjectType, name, dependentOccupancyGroup, parentOccupancyGroup };
}
