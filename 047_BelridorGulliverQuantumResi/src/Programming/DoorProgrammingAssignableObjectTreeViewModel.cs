/*
 * Assignable object tree model for the ProgramDoor action. Shared-scene support comes from
 * CanSupportSharedScene, and each pop-up override returns a fixed resource key for that pop-up.
 */
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DoorProgrammingAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
    {
        #region override methods
        public override ProgramAction SupportedProgramAction { get { return ProgramAction.ProgramDoor; } }
        public override bool IsSharedSceneSupported { get { return CanSupportSharedScene(); } }
        protected override string GetKeyForUseSharedSceneViewPopUp()
        {
            return "UseSharedSceneViewInDevicePresetKey";
        }

        protected override string GetKeyForShareScenePopUp()
        {
            return "ShareSceneInDevicePresetKey";
        }

        protected override string GetKeyForNoSharedSceneAlertPopUp()
        {
            return "NoSharedSceneAlertInDevicePresetKey";
        }
        #endregion override methods
    }
}
