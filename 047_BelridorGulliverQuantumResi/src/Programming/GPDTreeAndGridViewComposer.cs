/*
 * Wires the GPD tree-and-grid screen by handing the shared tree-and-grid view model, the GPD tree
 * composer and the grid composer to the generic base composer. It then gives each child composer
 * the fixed view name it is looked up under.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class GPDTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<GPDPresetAssignmentGridViewModel, GPDPresetAssignmentGridView>
    {
        public GPDTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel, 
            GPDAssignableObjectTreeViewComposer assignableObjectTreeViewComposer,
            ViewComposer<GPDPresetAssignmentGridViewModel, GPDPresetAssignmentGridView> presetAssignmentGridViewComposer) : 
            base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            // These names are set after the base constructor runs, so they replace anything the
            // base assigned. The tree composer passes its name to ServiceLocator when it creates
            // its view.
            assignableObjectTreeViewComposer.ViewName = "GPDAssignableObjectsTreeView";
            presetAssignmentGridViewComposer.ViewName = "GPDPresetAssignmentGridView";
        }
    }
}
