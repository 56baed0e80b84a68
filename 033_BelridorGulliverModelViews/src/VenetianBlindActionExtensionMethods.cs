/*
 * Sets a preset assignment's Level and BlindsTilt from a venetian blind action: each of the four
 * recognized actions writes a fixed pair of values, and any other action leaves the preset
 * unchanged.
 */
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.ModelViews
{
    public static class VenetianBlindActionExtensionMethods
    {
        public static void AssignLevelAndBlindTiltToPreset(this VenetianBlindAction venetianBlindAction,
                                                                                                 PresetAssignmentModelView presetAssignmentModelView)
        {
            // Each branch overwrites both fields, so earlier values on the preset are lost; the
            // preset argument must be non-null whenever the action matches a branch.
            if (venetianBlindAction == VenetianBlindAction.LiftLevel)
            {
                presetAssignmentModelView.Level = 10000;
                presetAssignmentModelView.BlindsTilt = 65280;
            }
            else if (venetianBlindAction == VenetianBlindAction.TiltLevel)
            {
                presetAssignmentModelView.Level = 65280;
                presetAssignmentModelView.BlindsTilt = 0;
            }
            else if (venetianBlindAction == VenetianBlindAction.LiftAndTiltUp)
            {
                presetAssignmentModelView.Level = 65280;
                presetAssignmentModelView.BlindsTilt = 65280;
            }
            else if(venetianBlindAction == VenetianBlindAction.LiftAndTiltLevel)
            {
                presetAssignmentModelView.Level = 0;
                presetAssignmentModelView.BlindsTilt = 0;
            }
        
          }
    }
}
