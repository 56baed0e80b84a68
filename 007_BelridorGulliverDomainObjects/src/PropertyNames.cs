/*
 * Written for the build: Area, ButtonGroup, GraphicalArea, RFController, RFDaylightingSensorConnection and
 * UserPreference name their database columns and properties through this table, which the first commit declares
 * nowhere. Each value is the name that the files beside it write and read for the same column or property (as
 * "WhereUsedId" for WHERE_USED_ID), else the member's own name. Only the members that the callers name are
 * listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Holds the column and property names as const strings, so every reader and writer of one
    /// column shares a single spelling. Being constants, the values are compiled into each caller,
    /// so a caller built in another assembly keeps an old value until it is rebuilt. Several
    /// members are aliases of one value. Many upper-case members resolve to a PascalCase string, so
    /// the member name does not always show the exact text.
    /// </summary>
    public static class PropertyNames
    {
        public const string AssignedAreas = "AssignedAreas";
        public const string AssignedInstanceCount = "AssignedInstanceCount";
        public const string ASSOCIATED_AREA_TEMPLATE_ID = "AssociatedAreaTemplateId";
        public const string ASSOCIATED_GRAPHICAL_FLOORPLAN_ID = "AssociatedGraphicalFloorplanId";
        public const string AssociatedAreaTemplate = "AssociatedAreaTemplate";
        public const string AssociatedRiser = "AssociatedRiser";
        /// <summary>
        /// This value keeps the upper-case, underscored form of its member, unlike
        /// ASSOCIATED_AREA_TEMPLATE_ID above. The text actually stored depends on each member's own
        /// value, not on how the name is written.
        /// </summary>
        public const string BACNET_INSTANCE_ID = "BACNET_INSTANCE_ID";
        /// <summary>
        /// Of the button-group members, only this value keeps the BUTTONGROUP prefix. The ones
        /// below drop it, so BUTTONGROUP_ISVALID gives "IsValid" and BUTTONGROUP_NOTES gives
        /// "Notes".
        /// </summary>
        public const string BUTTONGROUP_ASSIGNEDKEYPADBUTTONS = "BUTTONGROUP_ASSIGNEDKEYPADBUTTONS";
        public const string BUTTONGROUP_BUTTONGROUPPROGRAMMINGTYPE = "ButtonGroupProgrammingType";
        public const string BUTTONGROUP_BUTTONGROUPTEMPLATE = "ButtonGroupTemplate";
        public const string BUTTONGROUP_BUTTONGROUPTYPE = "ButtonGroupType";
        public const string BUTTONGROUP_ISVALID = "IsValid";
        public const string BUTTONGROUP_LASTBUTTONPRESSRAISELOWEREVENT = "LastButtonPressRaiseLowerEvent";
        public const string BUTTONGROUP_NOTES = "Notes";
        public const string BUTTONGROUP_STANDALONEQSTEMPLATEBUTTONGROUPINFO = "StandAloneQSTemplateButtonGroupInfo";
        public const string BUTTONGROUP_TEMPLATEBUTTONGROUPINFO = "TemplateButtonGroupInfo";
        public const string COMMUNICATIONMASTER_DEVICE_ID = "COMMUNICATIONMASTER_DEVICE_ID";
        /// <summary>
        /// This differs from ComponentNumberInCommunicationsMaster below in case and in
        /// "COMMUNICATION" against "Communications". The two are separate names, not aliases.
        /// </summary>
        public const string COMPONENT_NUMBER_IN_COMMUNICATION_MASTER = "COMPONENT_NUMBER_IN_COMMUNICATION_MASTER";
        public const string ComponentNumber = "ComponentNumber";
        public const string ComponentNumberInCommunicationsMaster = "ComponentNumberInCommunicationsMaster";
        public const string CUSTOM_SORT_ORDER = "CustomSortOrder";
        public const string DATABASE_REVISION = "DatabaseRevision";
        public const string DAYLIGHTING_CONTROL = "DAYLIGHTING_CONTROL";
        public const string DAYLIGHTING_DESIGN_TYPE = "DaylightingDesignType";
        public const string DAYLIGHTING_GROUP_ASSIGNED_ID = "DAYLIGHTING_GROUP_ASSIGNED_ID";
        public const string DAYTIME_DAYLIGHT_COMMISIONING_DONE = "DAYTIME_DAYLIGHT_COMMISIONING_DONE";
        public const string DesenseRadio = "DesenseRadio";
        public const string DESIGN_REVISION = "DesignRevision";
        public const string FixtureLightFeedbackSetting = "FixtureLightFeedbackSetting";
        public const string FloorHeight = "FloorHeight";
        public const string GOAL_LOAD_SHED_AMOUNT = "GoalLoadShedAmount";
        public const string GUID = "Guid";
        public const string HideShape = "HideShape";
        public const string HIERARCHY_LEVEL = "HierarchyLevel";
        public const string HYPERION_SETTINGS = "HyperionSettings";
        /// <summary>
        /// ID and Id both give "Id", so either member yields the same string. Changing the value of
        /// one but not the other would split one name into two.
        /// </summary>
        public const string ID = "Id";
        public const string Id = "Id";
        public const string INTEGRATION_CMD_SYSTEM = "INTEGRATION_CMD_SYSTEM";
        public const string INTEGRATION_ID = "IntegrationId";
        public const string IS_DAYTIME_DAYLIGHTING_ALWAYS_ENABLED = "IS_DAYTIME_DAYLIGHTING_ALWAYS_ENABLED";
        public const string IS_LEAF = "IsLeaf";
        public const string IS_PARTITIONED = "IsPartitioned";
        public const string IS_PARTITIONED_SUB_AREA = "IsPartitionedSubArea";
        public const string IS_REGION = "IsRegion";
        public const string IsAreaTemplateValid = "IsAreaTemplateValid";
        public const string IsInstanceArea = "IsInstanceArea";
        public const string LOADSHED_ALLOWED = "LoadShedAllowed";
        public const string MASTER_PROCESSOR_ID = "MasterProcessorId";
        public const string MINIMUM_LIGHT_LEVEL = "MinimumLightLevel";
        public const string MultiplierCount = "MultiplierCount";
        /// <summary>
        /// NAME and Name both give "Name", the same kind of alias pair as ID and Id.
        /// </summary>
        public const string NAME = "Name";
        public const string Name = "Name";
        /// <summary>
        /// This value ends in upper-case "ID", as TemplateID and UserUniqueID do, while Id and
        /// WhereUsedId end in "Id". Under an ordinal comparison these endings do not match each
        /// other.
        /// </summary>
        public const string NATURALLIGHTOPTIMIZER_ID = "NaturalLightOptimizerID";
        public const string NEEDS_TO_READ_BACK_FROM_OBLANIA = "NEEDS_TO_READ_BACK_FROM_OBLANIA";
        public const string NIGHTTIME_DAYLIGHT_COMMISIONING_DONE = "NIGHTTIME_DAYLIGHT_COMMISIONING_DONE";
        public const string NIGHTTIME_LIGHTS_EQUAL_EMERGENCY = "NIGHTTIME_LIGHTS_EQUAL_EMERGENCY";
        /// <summary>
        /// OBJECT_TYPE and ObjectType are another alias pair, both "ObjectType".
        /// </summary>
        public const string OBJECT_TYPE = "ObjectType";
        public const string ObjectType = "ObjectType";
        public const string ObservableAssignedRFIAreaAssociations = "ObservableAssignedRFIAreaAssociations";
        public const string ObservableDomainObjectAssociations = "ObservableDomainObjectAssociations";
        /// <summary>
        /// The value drops every underscore and stays upper-case, giving "OCCUPANCYCONTROLTYPE", so
        /// it cannot be rebuilt from the member name by either naming rule.
        /// </summary>
        public const string OCCUPANCY_CONTROL_TYPE = "OCCUPANCYCONTROLTYPE";
        public const string OCCUPANCY_GROUP_ASSIGNED_TO_ID = "OccupancyGroupAssignedToID";
        public const string OUTDOOR_DAYLIGHTING = "OUTDOOR_DAYLIGHTING";
        public const string PARENT_ID = "ParentId";
        public const string PARENT_TYPE = "ParentType";
        public const string PARTITION_TYPE = "PartitionType";
        public const string PreferenceValue = "PreferenceValue";
        public const string PROCESSOR_ASSIGNED_ID = "PROCESSOR_ASSIGNED_ID";
        public const string QUICK_TEST_TIME_STAMP = "QuickTestTimeStamp";
        public const string RFChannelNumber = "RFChannelNumber";
        public const string SORT_ORDER = "SortOrder";
        public const string TARGET_GROUP_ID = "TARGET_GROUP_ID";
        public const string TEMPLATE_ID = "TemplateID";
        public const string TEMPLATE_INSTANCE_NUMBER = "TemplateInstanceNumber";
        public const string TEMPLATE_REFERENCE_ID = "TemplateReferenceID";
        /// <summary>
        /// TEMPLATE_USED_ID and TemplateUsedID below share "TemplateUsedID", so code using either
        /// member reads and writes the same name.
        /// </summary>
        public const string TEMPLATE_USED_ID = "TemplateUsedID";
        public const string TemplateUsedID = "TemplateUsedID";
        public const string USER_UNIQUE_ID = "UserUniqueID";
        public const string WHERE_USED_ID = "WhereUsedId";
        /// <summary>
        /// The upper-case member gives the mixed-case value "Xid", like WHERE_USED_ID giving
        /// "WhereUsedId".
        /// </summary>
        public const string XID = "Xid";
    }
}
