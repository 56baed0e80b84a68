/*
 * Composes PresetAssignmentGridView by passing the given grid view model to the base composer.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common.PresetAssignmentGrid
{
    public class PresetAssignmentGridViewComposer : CompositeViewComposer<PresetAssignmentGridView>
    {
        public PresetAssignmentGridViewComposer(PresetAssignmentGridViewModelBase presetAssignmentGridViewModel)
            : base(presetAssignmentGridViewModel)
        {

        }
    }
}
