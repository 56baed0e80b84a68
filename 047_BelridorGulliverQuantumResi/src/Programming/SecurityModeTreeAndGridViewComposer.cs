/*
 * Builds the security mode screen's tree-and-grid area by handing the shared tree-and-grid view
 * model and the two child composers to the generic base, which is typed with the security mode
 * grid view model and view. The constructor then gives the tree composer and the grid composer
 * fixed view names.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SecurityModeTreeAndGridViewComposer : 
                                PresetAssignmentTreeAndGridViewComposer<SecurityModePresetAssignmentGridViewModel, SecurityModePresetAssignmentGridView>
    {
         public SecurityModeTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel 
                                       presetAssignmentTreeAndGridViewModel,
                             SecurityModeAssignableObjectTreeViewComposer assignableObjectTreeViewComposer, 
                             ViewComposer<SecurityModePresetAssignmentGridViewModel, SecurityModePresetAssignmentGridView> 
                                       presetAssignmentGridViewComposer) :
                                       base (presetAssignmentTreeAndGridViewModel, 
                                       assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
         {
            // The names are assigned after the base constructor has already received both
            // composers.
            assignableObjectTreeViewComposer.ViewName = "SecurityModeAssignmentTreeView";
            presetAssignmentGridViewComposer.ViewName = "SecurityModeAssignmentGridView";
         } 
    }
}
