/*
 * Adds an association between a partition wall and an adjacent area under a given adjacent-area
 * number. The created association is stored in a field, and UndoDo deletes it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands;
internal class AddNewPartitionWallAreaAssociationCommand : CommandBase
{
	private PartitionWallAreaAssociation partitionWallAreaAssn;

	private Area adjacentArea;

	private AdjacentAreaNumber areaNumber;

	internal AddNewPartitionWallAreaAssociationCommand(PartitionWall wall, Area associatedArea, AdjacentAreaNumber number)
		: base(wall)
	{
		adjacentArea = associatedArea;
		areaNumber = number;
	}

	protected override void ExecuteDo()
	{
		partitionWallAreaAssn = ((PartitionWall)base.Target).AddNewPartitionWallAreaAssociationInternal(adjacentArea, areaNumber);
	}

	/// <summary>
	/// Deletes exactly the association that ExecuteDo created.
	/// </summary>
	protected override void UndoDo()
	{
		partitionWallAreaAssn.Delete();
	}

	protected override string GetName()
	{
		return "AddNewPartitionWallAreaAssociationCommand";
	}
}
