/*
 * Written here from its one caller: AssignmentCommandParameter compares a GroupKeypadRestoreMode
 * parameter value with KeypadRestoreMode.RestoreLEDsOnAssignmentCommands, which the first commit declares nowhere.
 * Only the named member is listed; its number (0, the first member) is inferred.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum KeypadRestoreMode
    {
        RestoreLEDsOnAssignmentCommands
    }
}
