/*
 * Builds the subsystem details view from its own view model plus two child composers, placing the
 * assignable-items tree and the assigned-items list in separate named regions.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public class SubsystemDetailsViewComposer : CompositeViewComposer<SubsystemDetailsView>
	{
		public SubsystemDetailsViewComposer(SubsystemDetailsViewModel subsystemDetailsViewModel,
											ViewComposer<SubsystemAssignableItemsTreeViewModel, SubsystemAssignableItemsTreeView> subsystemAssignableItemsTreeViewComposer,
											ViewComposer<SubsystemAssignedItemsViewModel, SubsystemAssignedItemsView> subsystemAssignedItemsViewComposer
											)
			: base(subsystemDetailsViewModel)
		{
			// Each child view gets its own region name, so the two never share a slot.
			this.AddViewComposerToRegion("SubsystemAssignableItemsRegion", subsystemAssignableItemsTreeViewComposer);
			this.AddViewComposerToRegion("SubsystemAssignedItemsRegion", subsystemAssignedItemsViewComposer);
		}
	}
}
