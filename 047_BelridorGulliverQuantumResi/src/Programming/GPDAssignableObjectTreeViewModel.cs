/*
 * Tree view model for GPD preset assignment. It tailors the base behaviour with fixed shared-scene
 * pop-up keys, which match the ones the tree composer passes. Shared-scene support comes from the
 * base check, and the tree has no parent area.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class GPDAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
    {
        public GPDAssignableObjectTreeViewModel()
        {
        }

        public override bool IsSharedSceneSupported
        {
            get
            {
                return CanSupportSharedScene();
            }
        }

        protected override string GetKeyForShareScenePopUp()
        {
            return "ShareSceneInGPD";
        }

        protected override string GetKeyForNoSharedSceneAlertPopUp()
        {
            return "NoSharedSceneAlertInGPD";
        }

        protected override string GetKeyForUseSharedSceneViewPopUp()
        {
            return "UseSharedSceneViewInGPD";
        }

        protected override PresetModificationInfoType GetPresetModificationInfoType(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // The answer depends only on the selected preset, never on the object passed in. With
            // no preset selected, the preset counts as not shared.
            if (SelectedPresetModelView != null && SelectedPresetModelView.IsShared)
                return PresetModificationInfoType.PresetIsShared;

            return PresetModificationInfoType.PresetIsNotShared;
        }

        public override AreaModelView ParentArea
        {
            get
            {
                // Always null, so base logic that reads ParentArea gets no area for this tree.
                return null;
            }
        }
    }
}
