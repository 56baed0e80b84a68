/*
 * String table StringResources.StringResourceIds: the generated table is absent from the first commit, so it is
 * written here in its plainest working form (as 007 and 029 wrote their tables): each member is a string key equal
 * to its own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class StringResources
    {
        public static class StringResourceIds
        {
            public const string IDS_RISER_HORIZONTAL_COMMENT = "IDS_RISER_HORIZONTAL_COMMENT";
            public const string IDS_RISER_RIGHTUPRIGHT = "IDS_RISER_RIGHTUPRIGHT";
            public const string IDS_RISER_UPRIGHT = "IDS_RISER_UPRIGHT";
        }
            public const string CANCEL_BUTTON = "CANCEL_BUTTON";
            public const string CONFIRM_REMOVE_ALL_ASSIGNMENTS_PRESET = "CONFIRM_REMOVE_ALL_ASSIGNMENTS_PRESET";
            public const string ERROR_CANNOT_CREATE_SCENE_ASSIGNMENT_ON_SHARED_SCENE = "ERROR_CANNOT_CREATE_SCENE_ASSIGNMENT_ON_SHARED_SCENE";
            public const string PRESET_ASSIGNMENT_CREATE_NEW_SCENE = "PRESET_ASSIGNMENT_CREATE_NEW_SCENE";
            public const string PRESET_ASSIGNMENT_YES_BUTTON = "PRESET_ASSIGNMENT_YES_BUTTON";
            public const string PRESET_ASSIGNMENT__NAVIGATE_TO_SCENE = "PRESET_ASSIGNMENT__NAVIGATE_TO_SCENE";
    }
}
