/*
 * Written for the build: NaturalShowStepAssignment and PartitionWall name their database columns and the
 * writer's input parameters through this table, which the first commit declares nowhere. Each value is the name
 * that the files beside it write and read for the same column or property (as "WhereUsedId" for
 * WhereUsedIdInputParameter), else the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class DBConstants
    {
        public const string AssignableObjectIdInputParameter = "AssignableObjectID";
        public const string AssignableObjectTypeInputParameter = "AssignableObjectType";
        public const string ChildProgrammingModelID = "ChildProgrammingModelID";
        public const string DatabaseRevisionColumnName = "DatabaseRevision";
        public const string NameInputParameter = "Name";
        public const string NaturalShowAssignmentCommandTypeInputParameter = "NaturalShowAssignmentCommandType";
        public const string NaturalShowStepAssignmentCommandParameterInputParameter = "NaturalShowStepAssignmentCommandParameter";
        public const string NaturalShowStepAssignmentIdInputParameter = "NaturalShowStepAssignmentId";
        public const string NotesColumnName = "Notes";
        public const string ParentIdInputParameter = "ParentID";
        public const string SortOrderColumnName = "SortOrder";
        public const string TemplateIDColumnName = "TemplateID";
        public const string TemplateInstanceNumberColumnName = "TemplateInstanceNumber";
        public const string TemplateReferenceIDColumnName = "TemplateReferenceID";
        public const string TemplateUsedIDColumnName = "TemplateUsedID";
        public const string WhereUsedIDColumnName = "WhereUsedId";
        public const string WhereUsedIdInputParameter = "WhereUsedId";
    }
}
