/*
 * Adds programming criteria of a given presence detection programming type to a rentable space.
 * The type is fixed at construction, and the command keeps nothing for undo.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.CommandFramework;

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

	protected override string GetName()
	{
		return "AddNewRentableSpaceProgrammingCriteriaCommand";
	}
}
