/*
 * Numeric string ids for programming model names, preset names, double-tap and engraving texts.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Different string names.
    /// </summary>
    internal static class MockObjectConstants
    {
        public const int SingleActionProgrammingModelNameStringID = 25226;

        /// <summary>
        /// AdvancedToggle and Toggle share the id 25227, so both resolve to the same string.
        /// </summary>
        public const int AdvancedToggleProgrammingModelNameStringID = 25227;

        /// <summary>
        /// Raise and lower use consecutive ids.
        /// </summary>
        public const int MasterRaiseStringID  = 896;
        public const int MasterLowerStringID = 897;

        public const int ToggleProgrammingModelNameStringID = 25227;

        public const int DualActionProgrammingModelNameStringID = 25228;

        public const int SingleSceneRaiseLowerProgramminglModelNameStringID = 36685;

        /// <summary>
        /// The on-level and off-level preset ids are also consecutive.
        /// </summary>
        public const int OnLevelPresetNameStringID = 7040;
        public const int OffLevelPresetNameStringID = 7041;
        public const int DoubleTapPresetNameStringID = 22151;
        public const int AllowDoubleTapStringID = 25694;
        public const int AllowDoubleTapTweakDesciptionStringID = 25720;
        public const int EngravingChangeStringID = 25721;
    }
}
