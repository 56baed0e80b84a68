/*
 * Written for the build: Zone's writer names its database columns through this table, which the first commit
 * declares nowhere. Each value is the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Every member is const, so each string is copied into the calling code at compile time; a
    /// changed value reaches a caller only once that caller is rebuilt.
    /// </summary>
    public static class DatabaseStrings
    {
        public const string GuidString = "GuidString";
        public const string ZoneDescription = "ZoneDescription";
        public const string ZoneType = "ZoneType";
        public static class Common
        {
            /// <summary>
            /// These strings are identical to the ones other column tables here use, such as
            /// "SortOrder" in DatabaseColumns and DBInputOutputProperties.
            /// </summary>
            public const string Name = "Name";
            public const string ObjectType = "ObjectType";
            public const string ParentType = "ParentType";
            public const string SortOrder = "SortOrder";
            public const string Xid = "Xid";
        }
        public static class EntireIntegrationProtocol
        {
            public const string BACNetId = "BACNetId";
            public const string IntegrationID = "IntegrationID";
        }
        /// <summary>
        /// Casing varies by member ("WhereUsedId" but "TemplateID"), and nothing here normalises
        /// it, so each value must match its column exactly.
        /// </summary>
        public static class Ids
        {
            public const string DatabaseRevision = "DatabaseRevision";
            public const string DesignRevision = "DesignRevision";
            public const string Id = "Id";
            public const string ParentId = "ParentId";
            /// <summary>
            /// RaiseLowerConfiguration is grouped under Ids, not Zone, so callers reach it as
            /// DatabaseStrings.Ids.RaiseLowerConfiguration.
            /// </summary>
            public const string RaiseLowerConfiguration = "RaiseLowerConfiguration";
            public const string TemplateID = "TemplateID";
            public const string TemplateReferenceID = "TemplateReferenceID";
            public const string TemplateUsedID = "TemplateUsedID";
            public const string WhereUsedId = "WhereUsedId";
        }
        public static class SpecialDatabaseDomainObject
        {
            public const string AddressOnLink = "AddressOnLink";
            /// <summary>
            /// TemplateInstanceNumber sits here rather than in Ids beside the other template
            /// columns.
            /// </summary>
            public const string TemplateInstanceNumber = "TemplateInstanceNumber";
        }
        public static class Zone
        {
            /// <summary>
            /// This ends in "ID", while DataBaseColumnNames.Led spells the same name
            /// "CommunicationsMasterDeviceId", so the two strings differ under a case-sensitive
            /// comparison.
            /// </summary>
            public const string CommunicationsMasterDeviceID = "CommunicationsMasterDeviceID";
            public const string ComponentNumber = "ComponentNumber";
            public const string ComponentNumberInCommunicationsMaster = "ComponentNumberInCommunicationsMaster";
            public const string ControlType = "ControlType";
            public const string ShadeGroupAssignedToId = "ShadeGroupAssignedToId";
            public const string ZoneColorInfo = "ZoneColorInfo";
            public const string ZoneConfiguration = "ZoneConfiguration";
            public const string ZoneLayer = "ZoneLayer";
            public const string ZoneMasterId = "ZoneMasterId";
            public const string ZoneNumber = "ZoneNumber";
        }
    }
}
