/*
 * Builds the vacation mode tree-and-grid pair on the shared tree-and-grid composer, plugging in
 * the vacation tree composer and the vacation grid composer.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class VacationModeTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<VacationModePresetAssignmentGridViewModel,
        VacationModePresetAssignmentGridView>
    {
        public VacationModeTreeAndGridViewComposer(Common.PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
                VacationModeAssignableObjectTreeViewComposer assignableObjectTreeViewComposer,
                ViewComposer<VacationModePresetAssignmentGridViewModel, VacationModePresetAssignmentGridView> presetAssignmentGridViewComposer) :
            base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            //Assign view names to sub view composers
            assignableObjectTreeViewComposer.ViewName = "VacationModeAssignmentTreeAndGridView";
            // Both sub composers get the name that VacationModeViewComposer also gives this
            // composer. The tree composer resolves its view by this name.
            presetAssignmentGridViewComposer.ViewName = "VacationModeAssignmentTreeAndGridView";
        }
    }
}
