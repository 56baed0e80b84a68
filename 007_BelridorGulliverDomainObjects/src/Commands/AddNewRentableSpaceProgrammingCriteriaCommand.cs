/*
 * Adds programming criteria of a given presence detection programming type to a rentable space.
 * The type is fixed at construction, and the command keeps nothing for undo.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
public class AddNewRentableSpaceProgrammingCriteriaCommand : CommandBase
{
	/// <summary>
	/// This field is readonly, so every execution passes the same type.
	/// </summary>
	private readonly PresenceDetectionProgrammingType presenceDetectionProgrammingType;

	public AddNewRentableSpaceProgrammingCriteriaCommand(RentableSpace parent, PresenceDetectionProgrammingType presenceDetectionProgrammingType)
		: base(parent)
	{
		this.presenceDetectionProgrammingType = presenceDetectionProgrammingType;
	}

	protected override void ExecuteDo()
	{
		((RentableSpace)base.Target).AddNewRentableSpaceProgrammingCriteriaInternal(presenceDetectionProgrammingType);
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
		return "AddNewRentableSpaceProgrammingCriteriaCommand";
	}
}
