/*
 * Written for the build: ShortFormPropertyAddressMap names its database columns through this table, which the
 * first commit declares nowhere. Each value is the name that the files beside it write and read for the same
 * column or property (as "WhereUsedId" for WHERE_USED_ID), else the member's own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class ImportExportConstants
    {
        public const string COMMUNICATION_MASTER_DEVICE_ID = "COMMUNICATION_MASTER_DEVICE_ID";
        public const string COMPONENT_NUMBER = "ComponentNumber";
        public const string COMPONENT_NUMBER_IN_COMMUNICATIONS_MASTER = "ComponentNumberInCommunicationsMaster";
        public const string DATABASE_REVISION = "DatabaseRevision";
        public const string DESIGN_REVISION = "DesignRevision";
        public const string ID = "Id";
        public const string LINK_ASSIGNED_TO_ID = "LinkAssignedToID";
        public const string NAME = "Name";
        public const string OBJECT_TYPE = "ObjectType";
        public const string PARENT_ID = "ParentID";
        public const string PARENT_TYPE = "ParentType";
        public const string PROPERTY_ADDRESS = "PropertyAddress";
        public const string PROPERTY_SIZE = "PropertySize";
        public const string PROPERTY_TYPE = "PROPERTY_TYPE";
        public const string REFERENCE_COMPONENT_NUMBER = "REFERENCE_COMPONENT_NUMBER";
        public const string SHORT_FORM_PROPERTY_ADDRESS_MAP_INFO_ID = "SHORT_FORM_PROPERTY_ADDRESS_MAP_INFO_ID";
        public const string SORTORDER = "SortOrder";
        public const string TEMPLATE_ID = "TemplateID";
        public const string TEMPLATEINSTANCENUMBER = "TemplateInstanceNumber";
        public const string TEMPLATEREFERENCE_ID = "TemplateReferenceID";
        public const string TEMPLATEUSED_ID = "TemplateUsedID";
        public const string WHERE_USED_ID = "WhereUsedId";
    }
}
