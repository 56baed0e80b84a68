/*
 * Written for the build: HvacDailySchedule names its database columns through this table, which the first commit
 * declares nowhere. Each value is the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class SpParameterNames
    {
        public const string CommunicationsMasterDeviceID = "CommunicationsMasterDeviceID";
        public const string ComponentNumberInCommunicationsMaster = "ComponentNumberInCommunicationsMaster";
        public const string ComponentNumbr = "ComponentNumbr";
        public const string DatabaseRevision = "DatabaseRevision";
        public const string DaysAssignedTo = "DaysAssignedTo";
        public const string DesignRevision = "DesignRevision";
        public const string Id = "Id";
        public const string Name = "Name";
        public const string ObjectType = "ObjectType";
        public const string ParentID = "ParentID";
        public const string ParentType = "ParentType";
        public const string ScheduleEnabled = "ScheduleEnabled";
        public const string SortOrder = "SortOrder";
        public const string TemplateID = "TemplateID";
        public const string TemplateInstanceNumber = "TemplateInstanceNumber";
        public const string TemplateReferenceID = "TemplateReferenceID";
        public const string TemplateUsedID = "TemplateUsedID";
        public const string WhereUsedId = "WhereUsedId";
    }
}
