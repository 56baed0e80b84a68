/*
 * Builds the shared-scene assignment screen by pairing an assignable-object tree with the
 * shared-scene assignment grid and its view model. All three parts are handed to the generic
 * preset assignment composer in the base class.
 */
using System.Windows;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SharedSceneTreeAndGridViewComposer : PresetAssignmentTreeAndGridViewComposer<SharedScenePresetAssignmentGridViewModel, SharedScenePresetAssignmentGridView>
    {
        public SharedSceneTreeAndGridViewComposer(PresetAssignmentTreeAndGridViewModel presetAssignmentTreeAndGridViewModel, 
            SharedSceneAssignableObjTreeViewComposer assignableObjectTreeViewComposer, 
            ViewComposer<SharedScenePresetAssignmentGridViewModel, SharedScenePresetAssignmentGridView> presetAssignmentGridViewComposer) : 
            base(presetAssignmentTreeAndGridViewModel, assignableObjectTreeViewComposer, presetAssignmentGridViewComposer)
        {
            // Both child composers get the same view name. Because this runs after the base
            // constructor, the base has already received them before the names are set.
            assignableObjectTreeViewComposer.ViewName = "SharedSceneAssignmentTreeAndGridView";
            presetAssignmentGridViewComposer.ViewName = "SharedSceneAssignmentTreeAndGridView";
        }
    }
}
