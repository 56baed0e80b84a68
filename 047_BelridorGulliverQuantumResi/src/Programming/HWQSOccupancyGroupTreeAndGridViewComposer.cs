/*
 * Combines the HWQS occupancy group tree with the occupancy preset assignment grid into one
 * tree-and-grid view. For the matching product types, it points both child composers at a single
 * shared view name.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HWQSOccupancyGroupTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<OccupancyPresetAssignmentGridViewModel, OccupancyPresetAssignmentGridView>
    {
        public HWQSOccupancyGroupTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
            HWQSOccupancyGroupAssignableObjTreeViewComposer hwqsAssignableObjectTreeViewComposer,
            ViewComposer<OccupancyPresetAssignmentGridViewModel, OccupancyPresetAssignmentGridView> presetAssignmentGridViewComposer)
            : base(presetAssignmentTreeAndGridViewModel, hwqsAssignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            // Both children get the same name only when this product check passes. Otherwise each
            // child keeps the name it already had. The names must be set before either child
            // builds its view.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                hwqsAssignableObjectTreeViewComposer.ViewName = "OccupancyGroupAssignmentTreeAndGridView";
                presetAssignmentGridViewComposer.ViewName = "OccupancyGroupAssignmentTreeAndGridView";
            }
        }
    }
}
