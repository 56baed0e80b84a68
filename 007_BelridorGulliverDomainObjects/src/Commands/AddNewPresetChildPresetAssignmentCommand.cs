/*
 * Adds a preset assignment for an assignable object to a scene, preset, mode or energy model
 * scene, either appended or at a given index. The command keeps the assignment so that undo can
 * delete it. The constructors default the index to -1 and the command type to PresetAssignment.
 * Execute branches first on the index, then on the target's object type.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewPresetChildPresetAssignmentCommand : CommandBase
{
	private PresetAssignment child;

	private IAssignableObject assignableObjectToAssign;

	/// <summary>
	/// The value -1 means append; any other value is passed on as the insertion position.
	/// </summary>
	private int index;

	private AssignmentCommandType assignmentCommandType;

	internal IAssignableObject AssignableObject => assignableObjectToAssign;

	public AssignmentCommandType AssignmentCommandType => assignmentCommandType;

	internal AddNewPresetChildPresetAssignmentCommand(ProjectDomainObjectBase parent, int index, IAssignableObject assignableObjectToAssign, AssignmentCommandType assignmentCommandType)
		: base(parent)
	{
		this.assignableObjectToAssign = assignableObjectToAssign;
		this.assignmentCommandType = assignmentCommandType;
		this.index = index;
	}

	internal AddNewPresetChildPresetAssignmentCommand(ProjectDomainObjectBase parent, IAssignableObject assignableObjectToAssign, AssignmentCommandType assignmentCommandType)
		: this(parent, -1, assignableObjectToAssign, assignmentCommandType)
	{
	}

	internal AddNewPresetChildPresetAssignmentCommand(ProjectDomainObjectBase parent, IAssignableObject assignableObjectToAssign, int index)
		: this(parent, index, assignableObjectToAssign, AssignmentCommandType.PresetAssignment)
	{
	}

	internal AddNewPresetChildPresetAssignmentCommand(ProjectDomainObjectBase parent, IAssignableObject assignableObjectToAssign)
		: this(parent, -1, assignableObjectToAssign, AssignmentCommandType.PresetAssignment)
	{
	}

	protected override void ExecuteDo()
	{
		// The append path handles four target types, while the indexed path below handles only
		// scenes and presets.
		if (index == -1)
		{
			switch (((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)base.Target).ObjectType)
			{
			case ObjectType.Scene:
			case ObjectType.Preset:
				// The plain PresetAssignment type uses the generic child-add method; any other
				// command type goes to the dedicated overload, which also receives that type.
				if (assignmentCommandType == AssignmentCommandType.PresetAssignment)
				{
					child = (PresetAssignment)(object)((Preset)base.Target).AddNewChildInternal(ObjectType.PresetAssignment, assignableObjectToAssign);
				}
				else
				{
					child = (PresetAssignment)(object)((Preset)base.Target).AddNewPresetAssignmentInternal(assignableObjectToAssign, assignmentCommandType);
				}
				break;
			// Night-light and emergency mode targets are cast to AreaMode and always take the generic
			// child-add path, whatever the command type is.
			case ObjectType.NightLightMode:
			case ObjectType.EmergencyMode:
				child = (PresetAssignment)(object)((AreaMode)base.Target).AddNewChildInternal(ObjectType.PresetAssignment, assignableObjectToAssign);
				break;
			}
			return;
		}
		// For example, index 2 on a Mode target matches no case here, so nothing is added and
		// child stays unset.
		switch (((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)base.Target).ObjectType)
		{
		case ObjectType.Scene:
		case ObjectType.Preset:
			if (assignmentCommandType == AssignmentCommandType.PresetAssignment)
			{
				child = (PresetAssignment)(object)((Preset)base.Target).AddNewChildInternal(ObjectType.PresetAssignment, index, assignableObjectToAssign);
			}
			else
			{
				child = (PresetAssignment)(object)((Preset)base.Target).AddNewPresetAssignmentInternal(index, assignableObjectToAssign, assignmentCommandType);
			}
			break;
		}
	}

	protected override void UndoDo()
	{
		child.Delete();
	}

	protected override string GetName()
	{
		return "AddNewPresetChildPresetAssignmentCommand";
	}

	/// <summary>
	/// Reports the target, the assigned object and the index; the command type is not included.
	/// </summary>
	public override object[] CommandParameters => new object[3] { base.Target, assignableObjectToAssign, index };
}
