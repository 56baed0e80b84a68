/*
 * Combines the sequence screen's assignable-object tree and its preset assignment grid into one
 * tree-and-grid composition. It passes the shared view model and both child composers to the
 * generic base. Beyond that, it only gives the two child composers their fixed view names.
 */
using System.Windows;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SequenceTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<SequencePresetAssignmentGridViewModel, SequencePresetAssignmentGridView>
    {

        public SequenceTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel, SquenceAssignableObjectTreeViewComposer assignableObjectTreeViewComposer, ViewComposer<SequencePresetAssignmentGridViewModel, SequencePresetAssignmentGridView> presetAssignmentGridViewComposer)
            : base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            // The names are set on the same composer instances that the base constructor has just
            // received.
            assignableObjectTreeViewComposer.ViewName = "SequenceAssignmentTreeView";
            presetAssignmentGridViewComposer.ViewName = "SequenceAssignmentGridView";
        }
    }
}
