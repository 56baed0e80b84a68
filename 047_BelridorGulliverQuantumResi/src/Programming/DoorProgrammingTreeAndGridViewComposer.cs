/*
 * Builds the door-programming tree-and-grid screen from an assignable object tree composer and a
 * preset assignment grid composer, which it passes to the base.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DoorProgrammingTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<DoorProgrammingPresetAssignmentGridViewModel, PresetAssignmentGridView>
    {
        public DoorProgrammingTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel, 
                                                      DoorProgrammingAssignableObjectTreeViewComposer assignableObjectTreeViewComposer,
                                                      ViewComposer<DoorProgrammingPresetAssignmentGridViewModel, PresetAssignmentGridView> presetAssignmentGridViewComposer)
            : base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            // Both names are set after the base constructor runs. ViewName is what the tree
            // composer's CreateView passes to ServiceLocator.GetView when it resolves the view.
            assignableObjectTreeViewComposer.ViewName = "DoorProgrammingAssignableObjectTreeView";
            presetAssignmentGridViewComposer.ViewName = "DoorProgrammingPresetAssignmentGridView";
        }
    }
}
