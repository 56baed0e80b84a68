/*
 * Joins the shadow sensor tree composer and grid composer under the shared tree-and-grid base. It
 * then gives both child composers the same view name, the name that
 * SensorProgrammingDetailViewComposer activates for simple programming.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SensorPresetTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<SensorPresetAssignmentGridViewModel, SensorPresetAssignmentGridView>
    {
        public SensorPresetTreeAndGridViewComposer(SensorPresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
            SensorPresetTreeViewComposer assignableObjectTreeViewComposer,
            ViewComposer<SensorPresetAssignmentGridViewModel, SensorPresetAssignmentGridView> presetAssignmentGridViewComposer)

            : base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            // "SensorPresetAssignmentTreeAndGridViewRegion" also appears in
            // SensorPresetTreeViewComposer's base call and in the detail composer's region
            // activation. Changing it in one place requires changing it in all of them.
            assignableObjectTreeViewComposer.ViewName = "SensorPresetAssignmentTreeAndGridViewRegion";
            presetAssignmentGridViewComposer.ViewName = "SensorPresetAssignmentTreeAndGridViewRegion";
        }
    }
}
