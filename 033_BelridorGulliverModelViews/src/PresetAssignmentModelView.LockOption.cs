/*
 * PresetAssignmentModelView.IsLevelValueValidWithLockOption: declared nowhere in the first commit; written from
 * its callers in 047 (the preset grids and the assignable-object tree test a proposed level against a locked
 * level, and a proposed lock against the stored level, and show InvalidLockUnlock when it fails). The rule is
 * 007's CanAssignZoneWithLockPresetAssignmentsToDevice: a lock, unlock or local-lock programming with an
 * unaffected level is not valid (StrUnaffectedLockUnlockFoundErrorMessage), with the same bit test.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.ModelViews
{
    public partial class PresetAssignmentModelView
    {
        public bool IsLevelValueValidWithLockOption(string level, int lockedLevel)
        {
            bool hasLockProgramming = new[] { GoToLevelOption.Lock, GoToLevelOption.Unlock, GoToLevelOption.LocalLock }
                .Any(option => (lockedLevel & (int)option) == (int)option);
            return !(hasLockProgramming && ProgrammingHelper.IsUnaffectedValue(level));
        }
    }
}
