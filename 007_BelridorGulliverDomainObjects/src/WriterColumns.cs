/*
 * Written for the build: ConditionalState names its database columns through this table, which the first commit
 * declares nowhere. Each value is the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class WriterColumns
    {
        public const string ActiveLedState = "ActiveLedState";
        public const string DatabaseRevision = "DatabaseRevision";
        public const string DesignRevision = "DesignRevision";
        public const string Id = "Id";
        public const string InactiveLedState = "InactiveLedState";
        public const string Name = "Name";
        public const string NeedsTransfer = "NeedsTransfer";
        public const string ObjectType = "ObjectType";
        public const string ParentId = "ParentId";
        public const string ParentType = "ParentType";
        public const string ProgrammingModelId = "ProgrammingModelId";
        public const string SortOrder = "SortOrder";
        public const string TemplateID = "TemplateID";
        public const string TemplateInstanceNumber = "TemplateInstanceNumber";
        public const string TemplateReferenceID = "TemplateReferenceID";
        public const string TemplateUsedID = "TemplateUsedID";
        public const string VariableStateId = "VariableStateId";
        public const string WhereUsedId = "WhereUsedId";
    }
}
