/*
 * Written for the build: SequenceStep names its database columns through this table, which the first commit
 * declares nowhere. Each value is the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class DatabaseColumns
    {
        public const string AssociatedProgrammingModelID = "AssociatedProgrammingModelID";
        public const string DatabaseRevision = "DatabaseRevision";
        public const string DesignRevision = "DesignRevision";
        public const string Id = "Id";
        public const string LedState = "LedState";
        public const string Name = "Name";
        public const string NextStepActionType = "NextStepActionType";
        public const string NextStepTime = "NextStepTime";
        public const string NextStepTimeForProcessor = "NextStepTimeForProcessor";
        public const string ObjectType = "ObjectType";
        public const string ParentSequenceID = "ParentSequenceID";
        public const string ParentSequenceType = "ParentSequenceType";
        public const string SequenceStepID = "SequenceStepID";
        public const string SortOrder = "SortOrder";
        public const string StepNumber = "StepNumber";
        public const string StepPresetID = "StepPresetID";
        public const string StepPresetIDForProcessor = "StepPresetIDForProcessor";
        public const string TemplateID = "TemplateID";
        public const string TemplateInstanceNumber = "TemplateInstanceNumber";
        public const string TemplateReferenceID = "TemplateReferenceID";
        public const string TemplateUsedID = "TemplateUsedID";
        public const string WhereUsedId = "WhereUsedId";
    }
}
