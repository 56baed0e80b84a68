/*
 * Written for the build: the LED reader and writer names its database columns through this table, which the first
 * commit declares nowhere. Each value is the name that the files beside it write and read for the same column or
 * property (as "Id" for Led.ID), else the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class DataBaseColumnNames
    {
        public static class Led
        {
            public const string ActiveLedState = "ActiveLedState";
            public const string CommunicationsMasterDeviceId = "CommunicationsMasterDeviceId";
            public const string ComponentNumberForProcessor = "ComponentNumberForProcessor";
            public const string ComponentNumberInCommunicationsMaster = "ComponentNumberInCommunicationsMaster";
            public const string DatabaseRevision = "DatabaseRevision";
            public const string DesignRevision = "DesignRevision";
            public const string ID = "Id";
            public const string InactiveLedState = "InactiveLedState";
            public const string LedInfoId = "LedInfoId";
            public const string LedNumber = "LedNumber";
            public const string LedNumberOnLink = "LedNumberOnLink";
            public const string LedType = "LedType";
            public const string LedTypeProcessor = "LedTypeProcessor";
            public const string Name = "Name";
            public const string NightlightIntensity = "NightlightIntensity";
            public const string ObjectType = "ObjectType";
            public const string ParentDeviceId = "ParentDeviceId";
            public const string ParentDeviceType = "ParentDeviceType";
            public const string ParentId = "ParentId";
            public const string ProgrammingModelId = "ProgrammingModelId";
            public const string SortOrder = "SortOrder";
            public const string StatusOnIntensity = "StatusOnIntensity";
            public const string TemplateID = "TemplateID";
            public const string TemplateInstanceNumber = "TemplateInstanceNumber";
            public const string TemplateReferenceID = "TemplateReferenceID";
            public const string TemplateUsedID = "TemplateUsedID";
            public const string WhereUsedId = "WhereUsedId";
            public const string Xid = "Xid";
        }
    }
}
