/*
 * String table ViewNames: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the view names (each as the views are registered), each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class ViewNames
    {
        public const string InFixtureSensorSensitivityPopupView = "InFixtureSensorSensitivityPopupView";
        public const string OccupancyAdvancedConditionalProgrammingView = "OccupancyAdvancedConditionalProgrammingView";
        public const string OccupancyAdvancedConditionalTriggerSelectorView = "OccupancyAdvancedConditionalTriggerSelectorView";
        public const string OccupancyGroupAssignmentTreeAndGridView = "OccupancyGroupAssignmentTreeAndGridView";
        public const string TimeoutUpdatePopUpView = "TimeoutUpdatePopUpView";
        public const string AssignmentView = "AssignmentView";
        public const string ZonePropertiesView = "ZonePropertiesView";
        public const string QuickEntryView = "QuickEntryView";
        public const string AssignMoveLoadView = "AssignMoveLoadView";
        public const string AssignRemoteMaestroLoadView = "AssignRemoteMaestroLoadView";
    }
}
