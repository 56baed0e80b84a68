/*
 * Written for the build: NightLightMode names its database columns through this table, which the first commit
 * declares nowhere. Each value is the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class ConstDBColumnName
    {
        public const string AreaModeID = "AreaModeID";
        public const string AssignmentCommandParameter3 = "AssignmentCommandParameter3";
        public const string DatabaseRevision = "DatabaseRevision";
        public const string Name = "Name";
        public const string NightLightsSameAsEmgncyLights = "NightLightsSameAsEmgncyLights";
        public const string ParentAreaID = "ParentAreaID";
        public const string SortOrder = "SortOrder";
        public const string TemplateID = "TemplateID";
        public const string TemplateInstanceNumber = "TemplateInstanceNumber";
        public const string TemplateReferenceID = "TemplateReferenceID";
        public const string TemplateUsedID = "TemplateUsedID";
        public const string WhereUsedId = "WhereUsedId";
    }
}
