/*
 * Declared nowhere in the first commit; written from its caller (PresetAssignmentModelView's
 * UpdateCommandAccordingToLevelOptions and UpdateLevelAccordingToCommandType), which compares the
 * level options with None and a level with the out-of-range Toggle and Unaffected values, and
 * hands those two to 007's PresetAssignment.CanSetUnaffectedForDimmedAndSwitchedInSecurityMode.
 * The numbers are the two that method accepts: Switched in the high byte and Dimmed in the low
 * byte for Toggle, and BuiltInLevelType.UnAffected for Unaffected.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public enum LevelOption
    {
        None = 0,
        Toggle = (byte)LevelControlLoadMode.Switched << 8 | (byte)LevelControlLoadMode.Dimmed,
        Unaffected = BuiltInLevelType.UnAffected,
    }
}
