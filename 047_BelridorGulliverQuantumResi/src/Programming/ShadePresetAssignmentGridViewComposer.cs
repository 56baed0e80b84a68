/*
 * Supplies the shade variant of the preset assignment grid: the base composer receives the
 * ShadePresetAssignmentGridViewModel, and CreateView requests a ShadePresetAssignmentGridView
 * under the composer's ViewName.
 */
using Belridor.Gulliver.QuantumResi.Common.PresetAssignmentGrid;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ShadePresetAssignmentGridViewComposer : PresetAssignmentGridViewComposer
    {
        public ShadePresetAssignmentGridViewComposer(ShadePresetAssignmentGridViewModel shadePresetAssignmentGridViewModel) : base(shadePresetAssignmentGridViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ShadePresetAssignmentGridView), ViewName);
        }
    }
}
