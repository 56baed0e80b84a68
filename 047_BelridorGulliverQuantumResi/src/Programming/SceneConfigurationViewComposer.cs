/*
 * Builds the scene configuration screen around its view model and plugs two child composers into
 * named regions: the preset assignment grid and the scene detail panel.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SceneConfigurationViewComposer : CompositeViewComposer<SceneConfigurationView>
    {
        public SceneConfigurationViewComposer(SceneConfigurationViewModel sceneConfigurationViewModel, SceneDetailViewComposer sceneDetailViewComposer,
            ViewComposer<ScenesPresetAssignmentGridViewModel, ScenesPresetAssignmentGridView> presetAssignmentGridViewComposer)
            : base(sceneConfigurationViewModel){
            // Region keys are plain strings, so they must match the region names that the view or
            // framework looks up.
            AddViewComposerToRegion("ScenePresetAssignmentGridRegion", presetAssignmentGridViewComposer);
            AddViewComposerToRegion("SceneDetailRegion", sceneDetailViewComposer);
            // The grid composer's view name is assigned after it is registered for its region.
            presetAssignmentGridViewComposer.ViewName = "ScenePresetAssignmentRegion";
        }
    }
}
