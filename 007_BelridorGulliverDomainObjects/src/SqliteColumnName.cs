/*
 * Written for the build: PowerSupplyLinkAssociation names its database columns through this table, which the
 * first commit declares nowhere. Each value is the member's own name. Only the members that the callers name are
 * listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class SqliteColumnName
    {
        public const string DatabaseRevision = "DatabaseRevision";
        public const string DesignRevision = "DesignRevision";
        public const string Id = "Id";
        public const string LinkAssignedToID = "LinkAssignedToID";
        public const string LinkAssociationIdentifier = "LinkAssociationIdentifier";
        public const string Name = "Name";
        public const string ObjectType = "ObjectType";
        public const string ParentDeviceID = "ParentDeviceID";
        public const string ParentType = "ParentType";
        public const string PowerSupplyLinkAssociationID = "PowerSupplyLinkAssociationID";
        public const string SortOrder = "SortOrder";
        public const string TemplateID = "TemplateID";
        public const string TemplateInstanceNumber = "TemplateInstanceNumber";
        public const string TemplateReferenceID = "TemplateReferenceID";
        public const string TemplateUsedID = "TemplateUsedID";
        public const string WhereUsedId = "WhereUsedId";
    }
}
