/*
 * Written for the build: ButtonGroup's writer names its database columns through this table, which the first
 * commit declares nowhere. Each value is the name that the files beside it write and read for the same column or
 * property (as "WhereUsedId" for WHERE_USED_ID), else the member's own name. Only the members that the callers
 * name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class BaseFormatStrings
    {
        public const string BUTTON_GROUP_INFO_ID = "ButtonGroupInfoID";
        public const string BUTTON_GROUP_NUMBER = "ButtonGroupNumber";
        public const string BUTTON_GROUP_OBJECT_TYPE = "ButtonGroupObjectType";
        public const string BUTTON_GROUP_OBJECT_TYPE_PROC = "BUTTON_GROUP_OBJECT_TYPE_PROC";
        public const string BUTTON_GROUP_PROGRAMMING_TYPE = "ButtonGroupProgrammingType";
        public const string BUTTON_GROUP_TYPE = "ButtonGroupType";
        public const string COMMUNICATIONS_MASTER_DEVICE_ID = "CommunicationsMasterDeviceID";
        public const string COMPONENT_NUMBER = "ComponentNumber";
        public const string COMPONENT_NUMBER_IN_COMM_MASTER = "COMPONENT_NUMBER_IN_COMM_MASTER";
        public const string DATABASE_REVISION = "DatabaseRevision";
        public const string DESIGN_REVISION = "DesignRevision";
        public const string ID = "Id";
        public const string IS_VALID = "IsValid";
        public const string LAST_BUTTON_GROUP_PRESS_RAISE_LOWER_EVENT_TYPE = "LAST_BUTTON_GROUP_PRESS_RAISE_LOWER_EVENT_TYPE";
        public const string LAST_BUTTON_GROUP_PRESS_RAISE_LOWER_TYPE = "LAST_BUTTON_GROUP_PRESS_RAISE_LOWER_TYPE";
        public const string NAME = "Name";
        public const string NOTES = "Notes";
        public const string OBJECT_TYPE = "ObjectType";
        public const string PARENT_DEVICE_ID = "ParentDeviceID";
        public const string PARENT_DEVICE_TYPE = "ParentDeviceType";
        public const string REFERENCE_PROGRAMMING_MODEL_ID = "REFERENCE_PROGRAMMING_MODEL_ID";
        public const string SORT_ORDER = "SortOrder";
        public const string STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID = "STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID";
        public const string STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID_PROCESSOR = "STANDALONE_QS_TEMPLATE_BUTTON_GROUP_INFO_ID_PROCESSOR";
        public const string TEMPLATE_ID = "TemplateID";
        public const string TEMPLATE_INSTANCE_NUMBER = "TemplateInstanceNumber";
        public const string TEMPLATE_REFERENCE_ID = "TemplateReferenceID";
        public const string TEMPLATE_USED_ID = "TemplateUsedID";
        public const string WHERE_USED_ID = "WhereUsedId";
        public const string XID = "Xid";
    }
}
