/*
 * Adds a preset assignment for an assignable object to a sequence step and passes along the
 * venetian blind properties to change. The command keeps the assignment so that undo can delete
 * it.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewPresetAssignmentToSequnceStepCommand : CommandBase
{
	private PresetAssignment presetAssignment;

	private IAssignableObject assignableObjectToAssign;

	private VenetianBlindAffectedProperties venetianBlindAffectedProperties;

	/// <summary>
	/// A read-only view of the object to be assigned, set once in the constructor.
	/// </summary>
	internal IAssignableObject AssignableObject => assignableObjectToAssign;

	internal AddNewPresetAssignmentToSequnceStepCommand(ProjectDomainObjectBase parent, IAssignableObject assignableObjectToAssign, VenetianBlindAffectedProperties venetianBlindAffectedProperties)
		: base(parent)
	{
		this.assignableObjectToAssign = assignableObjectToAssign;
		this.venetianBlindAffectedProperties = venetianBlindAffectedProperties;
	}

	protected override void ExecuteDo()
	{
		// Only a target whose object type is Sequence gets an assignment; for any other target
		// presetAssignment stays unset and nothing is added.
		if (((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)base.Target).ObjectType == ObjectType.Sequence)
		{
			presetAssignment = ((Sequence)base.Target).AddNewPresetAssignmentToSequnceStepInternal(assignableObjectToAssign, venetianBlindAffectedProperties);
		}
	}

	protected override void UndoDo()
	{
		presetAssignment.Delete();
	}

	protected override string GetName()
	{
		return "AddNewPresetAssignmentToSequnceStepCommand";
	}

	/// <summary>
	/// Reports the target, the assigned object and the blind properties in constructor order.
	/// </summary>
	public override object[] CommandParameters => new object[3] { base.Target, assignableObjectToAssign, venetianBlindAffectedProperties };
}
