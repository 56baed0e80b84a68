/*
 * Builds the shade preset configuration view from its view model. It places the assignment grid
 * composer and the detail composer into two named regions and renames the grid's view.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ShadePresetConfigurationViewComposer: CompositeViewComposer<ShadePresetConfigurationView>
    {
        public ShadePresetConfigurationViewComposer(ShadePresetConfigurationViewModel shadePresetConfigurationViewModel, ShadePresetDetailViewComposer shadePresetDetailViewComposer,
                                                    ShadePresetAssignmentGridViewComposer presetAssignmentGridViewComposer): base(shadePresetConfigurationViewModel)
        {
            // The region names are plain strings that must match the region names the composite
            // view looks up.
            AddViewComposerToRegion("ShadePresetAssignmentGridRegion", presetAssignmentGridViewComposer);
            AddViewComposerToRegion("ShadePresetDetailRegion", shadePresetDetailViewComposer);
            (presetAssignmentGridViewComposer as ViewComposer).ViewName = "ShadePresetAssignmentRegion";
        }
    }
}
