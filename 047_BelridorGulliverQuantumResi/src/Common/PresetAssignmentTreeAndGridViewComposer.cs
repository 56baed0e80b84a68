/*
 * Builds the combined preset assignment screen from two child composers. The tree-and-grid view
 * model goes to the base composite composer, and the grid composer and the assignable object tree
 * composer are each registered under a named region. The VM and V parameters let any grid view
 * model derived from PresetAssignmentGridViewModelBase, paired with its view, fill the grid
 * region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common;

/// <summary>
/// The combined view-composer that renders Preset Assignment Grid and Assignment Object Tree View.
/// </summary>
public class PresetAssignmentTreeAndGridViewComposer<VM, V>  :
        CompositeViewComposer<PresetAssignmentTreeAndGridView>
        where VM                        :
        PresetAssignmentGridViewModelBase  where V : IView
{
    public PresetAssignmentTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel,
                                AssignableObjectTreeViewComposer assignableObjectTreeViewComposer,
                                ViewComposer<VM, V> presetAssignmentGridViewComposer)
        :
        base(presetAssignmentTreeAndGridViewModel)
        {
        // Region names are plain strings, so each must match the name the composite view uses for
        // that region.
        AddViewComposerToRegion("PresetAssignmentGridRegion", presetAssignmentGridViewComposer);
        AddViewComposerToRegion("AssignableObjectTreeRegion", assignableObjectTreeViewComposer);
    }
}
