/*
 * Adds an association between a partition wall and an adjacent area under a given adjacent-area
 * number. The created association is stored in a field, but no undo step is defined here.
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

	protected override string GetName()
	{
		return "AddNewPartitionWallAreaAssociationCommand";
	}
}
