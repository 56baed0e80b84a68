/*
 * Written for the build: ToggleProgrammingModel's writer names its database columns through this table, which the
 * first commit declares nowhere. Each value is the name that the files beside it write and read for the same
 * column or property (as "WhereUsedId" for WHERE_USED_ID), else the member's own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class XmlStringManager
    {
        public const string ALLOW_DOUBLE_TAP = "AllowDoubleTap";
        public const string CAN_NOT_BE_RAISE_LOWERED = "CanNotBeRaiseLowered";
        public const string DATABASE_REVISION = "DatabaseRevision";
        public const string DELETE_DESCENDANTS = "DeleteDescendants";
        public const string DESIGN_REVISION = "DesignRevision";
        public const string DIRECTION = "Direction";
        public const string DOUBLE_TAP_PRESET_ID = "DoubleTapPresetID";
        public const string DOUBLE_TAP_PRESET_ID_FOR_PROCESSOR = "DoubleTapPresetIdForProcessor";
        public const string HELD_BUTTON_ACTION = "HeldButtonAction";
        public const string HOLD_PRESET_ID = "HoldPresetId";
        public const string HOLD_PRESET_ID_FOR_PROCESSOR = "HoldPresetIdForProcessor";
        public const string HOLD_TIME = "HoldTime";
        public const string ID = "Id";
        public const string LED_LOGIC = "LedLogic";
        public const string LIGHTING_CONTROL_TYPE = "LightingControlType";
        public const string LIGHTING_CONTROL_TYPE_PROCESSOR = "LightingControlType_Processor";
        public const string NAME = "Name";
        public const string NEEDS_TRANSFER = "NeedsTransfer";
        public const string NOTES = "Notes";
        public const string OBJECT_TYPE = "ObjectType";
        public const string OFF_PRESET_ID = "OffPresetID";
        public const string ON_PRESET_ID = "OnPresetID";
        public const string PARENT_ID = "ParentID";
        public const string PARENT_TYPE = "ParentType";
        public const string PRESET_ID = "PresetID";
        public const string PRESET_ID_FOR_PROCESSOR = "PresetIdForProcessor";
        public const string PRESS_PRESET_ID = "PressPresetId";
        public const string RELEASE_PRESET_ID = "ReleasePresetId";
        public const string SORT_ORDER = "SortOrder";
        public const string STOP_QED_SHADES_IF_MOVING = "StopQedShadesIfMoving";
        public const string USE_REVERSE_LED_LOGIC = "UseReverseLedLogic";
        public const string VARIABLE_ID = "VariableId";
        public const string WHERE_USED_ID = "WhereUsedId";
    }
}
