/*
 * String table VisualID: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the visual-id string keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Holds only compile-time string constants, with no state or methods; because each member is
    /// const, C# copies its value into every calling assembly at compile time, so a changed value
    /// reaches callers only after they are rebuilt.
    /// </summary>
    public static class VisualID
    {
        /// <summary>
        /// Each value repeats its member name character for character, so a rename has to change
        /// both the name and the quoted text together or the member and the key it carries drift
        /// apart.
        /// </summary>
        public const string AdaptiveVLEDModuleStr = "AdaptiveVLEDModuleStr";
        public const string AreYouSureProceedMsg = "AreYouSureProceedMsg";
        public const string CancelText = "CancelText";
        public const string ChangeLoadTypeOfSwitchLegAssignedToLocalDaylightMsg = "ChangeLoadTypeOfSwitchLegAssignedToLocalDaylightMsg";
        public const string ChangingPowerPanelPropertyMsg = "ChangingPowerPanelPropertyMsg";
        public const string ChangingPowpakDueToLinkAssignmentLimitWarningMessage = "ChangingPowpakDueToLinkAssignmentLimitWarningMessage";
        public const string ChangingRA2toRa3DueLinkWarningMessage = "ChangingRA2toRa3DueLinkWarningMessage";
        /// <summary>
        /// CircuitSelectorMaxCountMsg and MaximumCountForCircuitSelectors (further down) are two
        /// separate keys with different text; neither is derived from the other.
        /// </summary>
        public const string CircuitSelectorMaxCountMsg = "CircuitSelectorMaxCountMsg";
        public const string ConnectionChangeWarning = "ConnectionChangeWarning";
        public const string DeactiavteSmartLampsOnLoadOrProductTypeChangeMessage = "DeactiavteSmartLampsOnLoadOrProductTypeChangeMessage";
        public const string DefaultedMessageForIncompatibleLoadTypeToSmartLampFixtureProduct = "DefaultedMessageForIncompatibleLoadTypeToSmartLampFixtureProduct";
        public const string DeleteLoadMsgStr = "DeleteLoadMsgStr";
        /// <summary>
        /// These three Designer_ members are the only ones here with underscores, and their values
        /// keep those underscores as-is because the value is the name itself.
        /// </summary>
        public const string Designer_ShortcutDescription_ColumnHeading = "Designer_ShortcutDescription_ColumnHeading";
        public const string Designer_ShortcutName_ColumnHeading = "Designer_ShortcutName_ColumnHeading";
        public const string Designer_Shortcuts_Title = "Designer_Shortcuts_Title";
        /// <summary>
        /// Members follow case-sensitive ordinal order rather than dictionary order:
        /// DimPrefModelUpdateConfWarningMsgStr comes before DimmingModulesCount because 'P' sorts
        /// before 'm'.
        /// </summary>
        public const string DimPrefModelUpdateConfWarningMsgStr = "DimPrefModelUpdateConfWarningMsgStr";
        public const string DimmingModulesCount = "DimmingModulesCount";
        public const string ELVStr = "ELVStr";
        /// <summary>
        /// Despite ending in StrId, this value is the same key text as the name, not a number.
        /// </summary>
        public const string EnclosureTemplateWarningMsgStrId = "EnclosureTemplateWarningMsgStrId";
        public const string FanSpeedModuleMsg = "FanSpeedModuleMsg";
        public const string InsufficientTVMChannelsMsgForGPChangingPowerPanelModelStr = "InsufficientTVMChannelsMsgForGPChangingPowerPanelModelStr";
        public const string KeepLoadMsgStr = "KeepLoadMsgStr";
        public const string LeaveSpareCapacityMessage = "LeaveSpareCapacityMessage";
        public const string LoadWillBeRemovedNextLowestCountMsg = "LoadWillBeRemovedNextLowestCountMsg";
        public const string MaximumCountForCircuitSelectors = "MaximumCountForCircuitSelectors";
        public const string ModelActivatedMsgStr = "ModelActivatedMsgStr";
        public const string ModelSensorsAssocAreDeactivatedMsgStr = "ModelSensorsAssocAreDeactivatedMsgStr";
        public const string ModelSensorsAssocAreRemovedMsgStr = "ModelSensorsAssocAreRemovedMsgStr";
        public const string MotorModuleMsg = "MotorModuleMsg";
        public const string NemaRating = "NemaRating";
        public const string OkText = "OkText";
        public const string ReductionInLoadingCapabilityMsgStr = "ReductionInLoadingCapabilityMsgStr";
        public const string RemoveAssignedZonesMsgStr = "RemoveAssignedZonesMsgStr";
        public const string RetainAssignedZonesMsgStr = "RetainAssignedZonesMsgStr";
        public const string TenVoltModuleCount = "TenVoltModuleCount";
        public const string TotalCountConfiguredAsTVM = "TotalCountConfiguredAsTVM";
        /// <summary>
        /// The same ordinal rule puts UL924LoadsLimitMessage before UnAssignLoadMsgStr, since 'L'
        /// precedes 'n'.
        /// </summary>
        public const string UL924LoadsLimitMessage = "UL924LoadsLimitMessage";
        public const string UnAssignLoadMsgStr = "UnAssignLoadMsgStr";
        public const string UpdateZonesLocalDaylightAssignmentsMsg = "UpdateZonesLocalDaylightAssignmentsMsg";
        public const string VoltageMismatchForAssignedLoadsErrorStr = "VoltageMismatchForAssignedLoadsErrorStr";
        /// <summary>
        /// Last entry in that order; a new key that sorts after it goes below this line, and any
        /// other new key goes at its ordinal place above.
        /// </summary>
        public const string ZoneAssignProceedMsgStr = "ZoneAssignProceedMsgStr";
    }
}
