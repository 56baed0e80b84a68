/*
 * Written for the build: NaturalShowStepAssignment reads its database columns through this table, which the first
 * commit declares nowhere. Each field is the name NaturalShowStepAssignment.WriteProperties writes it under (DBConstants).
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal static class BasicNaturalShowStepAssignment
    {
        internal const string AssignableObjectIdField = DBConstants.AssignableObjectIdInputParameter;
        internal const string AssignableObjectTypeField = DBConstants.AssignableObjectTypeInputParameter;
        internal const string AssignmentCommandParameterField = DBConstants.NaturalShowStepAssignmentCommandParameterInputParameter;
        internal const string IdField = DBConstants.NaturalShowStepAssignmentIdInputParameter;
        internal const string NameField = DBConstants.NameInputParameter;
        internal const string NaturalShowAssignmentCommandTypeField = DBConstants.NaturalShowAssignmentCommandTypeInputParameter;
        internal const string ParentIdField = DBConstants.ParentIdInputParameter;
        internal const string WhereUsedIdField = DBConstants.WhereUsedIdInputParameter;
    }
}
