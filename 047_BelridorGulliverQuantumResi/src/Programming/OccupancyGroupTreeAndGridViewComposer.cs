/*
 * Combines the standard occupancy group tree with the occupancy preset assignment grid. For the
 * matching product types, it gives both child composers one shared view name.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class OccupancyGroupTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<OccupancyPresetAssignmentGridViewModel, OccupancyPresetAssignmentGridView>
    {
        public OccupancyGroupTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
            OccupancyGroupAssignableObjTreeViewComposer assignableObjectTreeViewComposer,
            ViewComposer<OccupancyPresetAssignmentGridViewModel, OccupancyPresetAssignmentGridView> presetAssignmentGridViewComposer)
            : base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            // The shared name is applied only when this product check passes. Otherwise the
            // children keep their own names. This runs in the constructor so the names are set
            // before the views are created.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                assignableObjectTreeViewComposer.ViewName = "OccupancyGroupAssignmentTreeAndGridView";
                presetAssignmentGridViewComposer.ViewName = "OccupancyGroupAssignmentTreeAndGridView";
            }
        }
    }
}
