/*
 * Written for the build: PresetAssignment's queries name their stored-procedure parameters (with the "@" that
 * the files beside it write) through this table, which the first commit declares nowhere. Each value is the name
 * that the files beside it write and read for the same column or property (as "@AssignmentCommandType" for
 * AssignmentCommandTypeStr), else the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class StoredProcedureParameters
    {
        public const string AssignableObjectIdStr = "@AssignableObjectId";
        public const string AssignmentCommandParameterTypeStr = "@AssignmentCommandParameterType";
        public const string AssignmentCommandTypeStr = "@AssignmentCommandType";
        public const string IntParameterValueStr = "@IntParameterValue";
    }
}
