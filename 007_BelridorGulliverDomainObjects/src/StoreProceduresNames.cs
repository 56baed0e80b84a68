/*
 * Written for the build: VariableList, VariableState and VariableStateList name their stored procedures through
 * this table, which the first commit declares nowhere. Each value is the member's own name. Only the members
 * that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class StoreProceduresNames
    {
        public const string SelectCSAssignedToVariableState = "SelectCSAssignedToVariableState";
        public const string SelectModeForVariableState = "SelectModeForVariableState";
        public const string SelectVariablesInSystem = "SelectVariablesInSystem";
        public const string SelectVariableState = "SelectVariableState";
        public const string SelectVariableStatesInVariable = "SelectVariableStatesInVariable";
    }
}
