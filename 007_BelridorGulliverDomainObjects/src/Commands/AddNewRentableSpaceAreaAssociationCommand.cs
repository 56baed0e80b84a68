/*
 * Associates an area with a rentable space and keeps the created association so that undo can
 * delete it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewRentableSpaceAreaAssociationCommand : CommandBase
{
	private RentableSpaceAreaAssociation child;

	/// <summary>
	/// This field is readonly, so every execution uses the same area.
	/// </summary>
	private readonly Area area;

	internal Area Area => area;

	public AddNewRentableSpaceAreaAssociationCommand(RentableSpace parent, Area area)
		: base(parent)
	{
		this.area = area;
	}

	protected override void ExecuteDo()
	{
		RentableSpace rentableSpace = (RentableSpace)base.Target;
		child = rentableSpace.AddNewRentableSpaceAreaAssociationInternal(area);
	}

	protected override void UndoDo()
	{
		// Deletes the association created by the most recent execute.
		child.Delete();
	}

	protected override string GetName()
	{
		return "AddNewRentableSpaceAreaAssociationCommand";
	}
}
