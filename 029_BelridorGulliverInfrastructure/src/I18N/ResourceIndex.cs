/*
 * String table ResourceIndex: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Holds display-text keys as const members, each value equal to its member name, so
    /// ResourceIndex.On gives "On". The class keeps no state and callers read the constants
    /// directly. Because they are const, the compiler copies each value into the calling code, so
    /// an edited value takes effect there only after a rebuild. Members run in ordinal
    /// character-code order across the whole class, which places the HVAC keys ahead of High and
    /// the WiringControlType keys ahead of the WorkHour ones.
    /// </summary>
    public static class ResourceIndex
    {
        /// <summary>
        /// Each key is independent text. No member is built from another, so renaming one leaves
        /// the rest untouched.
        /// </summary>
        public const string BackupAndClearStringForLinkText = "BackupAndClearStringForLinkText";
        public const string BackupStringForLinkText = "BackupStringForLinkText";
        public const string ClearDatabaseLinkTextString = "ClearDatabaseLinkTextString";
        public const string ComparedToTypeFullOn = "ComparedToTypeFullOn";
        /// <summary>
        /// ContinueString, ContinueWithBackupStringForLinkText and
        /// ContinueWithoutBackupStringForLinkText are three distinct values; a shared prefix does
        /// not make one stand for another.
        /// </summary>
        public const string ContinueString = "ContinueString";
        public const string ContinueWithBackupStringForLinkText = "ContinueWithBackupStringForLinkText";
        public const string ContinueWithoutBackupStringForLinkText = "ContinueWithoutBackupStringForLinkText";
        public const string CurveNameDefault = "CurveNameDefault";
        /// <summary>
        /// Digits inside a name, as in DALIType8 or the two Finire entries, are part of the key
        /// text and are kept exactly as written.
        /// </summary>
        public const string DALIType8 = "DALIType8";
        public const string DisabledString = "DisabledString";
        public const string EnabledString = "EnabledString";
        public const string Finire2700String = "Finire2700String";
        public const string Finire3000String = "Finire3000String";
        public const string GenericDaylightString = "GenericDaylightString";
        /// <summary>
        /// Enum in these names is only key text. Each HVACCallStatusEnum member is still a string
        /// constant, not a C# enum value, and has no numeric value to cast or compare.
        /// </summary>
        public const string HVACCallStatusEnumCoolLast = "HVACCallStatusEnumCoolLast";
        public const string HVACCallStatusEnumCoolOne = "HVACCallStatusEnumCoolOne";
        public const string HVACCallStatusEnumDry = "HVACCallStatusEnumDry";
        public const string HVACCallStatusEnumHeatLast = "HVACCallStatusEnumHeatLast";
        public const string HVACCallStatusEnumHeatOne = "HVACCallStatusEnumHeatOne";
        public const string HVACCallStatusEnumUnaffected = "HVACCallStatusEnumUnaffected";
        /// <summary>
        /// HVACCallStatusEnumUnknown and the later UnknownString are two different keys, and each
        /// gives a different string.
        /// </summary>
        public const string HVACCallStatusEnumUnknown = "HVACCallStatusEnumUnknown";
        /// <summary>
        /// The schedule-status keys are Hold, Run and Unaffected, with no Unknown entry of their
        /// own.
        /// </summary>
        public const string HVACScheduleStatusHold = "HVACScheduleStatusHold";
        public const string HVACScheduleStatusRun = "HVACScheduleStatusRun";
        public const string HVACScheduleStatusUnaffected = "HVACScheduleStatusUnaffected";
        /// <summary>
        /// Zone keys run from Zone1 to Zone6, and the digit is part of the text; there is no member
        /// for a zone number above 6.
        /// </summary>
        public const string HVACZoneBACnetIDEnumAREA_HVAC_Zone1 = "HVACZoneBACnetIDEnumAREA_HVAC_Zone1";
        public const string HVACZoneBACnetIDEnumAREA_HVAC_Zone2 = "HVACZoneBACnetIDEnumAREA_HVAC_Zone2";
        public const string HVACZoneBACnetIDEnumAREA_HVAC_Zone3 = "HVACZoneBACnetIDEnumAREA_HVAC_Zone3";
        public const string HVACZoneBACnetIDEnumAREA_HVAC_Zone4 = "HVACZoneBACnetIDEnumAREA_HVAC_Zone4";
        public const string HVACZoneBACnetIDEnumAREA_HVAC_Zone5 = "HVACZoneBACnetIDEnumAREA_HVAC_Zone5";
        public const string HVACZoneBACnetIDEnumAREA_HVAC_Zone6 = "HVACZoneBACnetIDEnumAREA_HVAC_Zone6";
        /// <summary>
        /// None sorts after the AREA_ keys because 'N' follows 'A'. It is a key like the rest, not
        /// a null or empty value.
        /// </summary>
        public const string HVACZoneBACnetIDEnumNone = "HVACZoneBACnetIDEnumNone";
        /// <summary>
        /// High, Low, Medium and On are bare words. Ordinal order puts High after every HVAC key,
        /// since 'V' precedes 'i'.
        /// </summary>
        public const string High = "High";
        public const string Low = "Low";
        /// <summary>
        /// This sits apart from the WiringControlType run because ordering goes by the first
        /// characters, not by a shared suffix.
        /// </summary>
        public const string LumarisWiringControlType = "LumarisWiringControlType";
        public const string Medium = "Medium";
        public const string ModeOptionOff = "ModeOptionOff";
        public const string ModifiedHalogenString = "ModifiedHalogenString";
        /// <summary>
        /// The reporting keys end in upper-case NO and YES, and the values keep that casing
        /// exactly.
        /// </summary>
        public const string OccupancyAdvancedReportingNO = "OccupancyAdvancedReportingNO";
        public const string OccupancyAdvancedReportingYES = "OccupancyAdvancedReportingYES";
        public const string On = "On";
        public const string ProgressDialogReportingExporting = "ProgressDialogReportingExporting";
        public const string ProgressDialogReportingGenerating = "ProgressDialogReportingGenerating";
        public const string ProgressDialogReportingMerging = "ProgressDialogReportingMerging";
        public const string ShutdownString = "ShutdownString";
        public const string UnknownString = "UnknownString";
        /// <summary>
        /// The WiringControlType run continues to the WorkHour entries. Within it, all-caps
        /// suffixes such as LEDHiLume sort ahead of mixed-case ones such as LeadingEdge.
        /// </summary>
        public const string WiringControlTypeAutoDetect = "WiringControlTypeAutoDetect";
        public const string WiringControlTypeCCOMaintained = "WiringControlTypeCCOMaintained";
        public const string WiringControlTypeCCOMaintainedLighting = "WiringControlTypeCCOMaintainedLighting";
        public const string WiringControlTypeCCOMomentary = "WiringControlTypeCCOMomentary";
        /// <summary>
        /// The DMX_sY keys keep the lowercase s and uppercase Y exactly as the names spell them.
        /// </summary>
        public const string WiringControlTypeDMX_sYCustomLoadIntegrationMode = "WiringControlTypeDMX_sYCustomLoadIntegrationMode";
        public const string WiringControlTypeDMX_sYLED1LampLighting = "WiringControlTypeDMX_sYLED1LampLighting";
        public const string WiringControlTypeDMX_sYLED3LampLighting = "WiringControlTypeDMX_sYLED3LampLighting";
        public const string WiringControlTypeDMX_sYPWMLEDLighting = "WiringControlTypeDMX_sYPWMLEDLighting";
        public const string WiringControlTypeELVWhenLoadHILScaleReversePhaseDimming = "WiringControlTypeELVWhenLoadHILScaleReversePhaseDimming";
        public const string WiringControlTypeElectronicLowVoltageDigitalLVswitchNoHIL = "WiringControlTypeElectronicLowVoltageDigitalLVswitchNoHIL";
        public const string WiringControlTypeFanFourSpeed = "WiringControlTypeFanFourSpeed";
        public const string WiringControlTypeFanSwitched = "WiringControlTypeFanSwitched";
        public const string WiringControlTypeFluorescent0_10V = "WiringControlTypeFluorescent0_10V";
        public const string WiringControlTypeFluorescentDSI = "WiringControlTypeFluorescentDSI";
        public const string WiringControlTypeForwardPhase2Wire = "WiringControlTypeForwardPhase2Wire";
        public const string WiringControlTypeHVAC = "WiringControlTypeHVAC";
        public const string WiringControlTypeHighIntensityDischargedHIDSwitched = "WiringControlTypeHighIntensityDischargedHIDSwitched";
        public const string WiringControlTypeHomeWorksDigital = "WiringControlTypeHomeWorksDigital";
        public const string WiringControlTypeIncandescent10_0V = "WiringControlTypeIncandescent10_0V";
        public const string WiringControlTypeKNET = "WiringControlTypeKNET";
        public const string WiringControlTypeLEDBelridorASeries = "WiringControlTypeLEDBelridorASeries";
        public const string WiringControlTypeLEDConstantVoltage = "WiringControlTypeLEDConstantVoltage";
        public const string WiringControlTypeLEDDALIPhaseCutDimming = "WiringControlTypeLEDDALIPhaseCutDimming";
        public const string WiringControlTypeLEDEcoSystemLoadControl = "WiringControlTypeLEDEcoSystemLoadControl";
        public const string WiringControlTypeLEDHiLume = "WiringControlTypeLEDHiLume";
        public const string WiringControlTypeLEDSink0_10V = "WiringControlTypeLEDSink0_10V";
        public const string WiringControlTypeLEDSinkThreeWireDigital = "WiringControlTypeLEDSinkThreeWireDigital";
        /// <summary>
        /// LeadingEdge follows every LED key because 'E' sorts before 'e' in ordinal order.
        /// </summary>
        public const string WiringControlTypeLeadingEdgeLEDForwardPhaseDimming = "WiringControlTypeLeadingEdgeLEDForwardPhaseDimming";
        public const string WiringControlTypeMagneticLowVoltage = "WiringControlTypeMagneticLowVoltage";
        /// <summary>
        /// Motor120V_AACRelay precedes Motor3Wire because the comparison is by character, '1'
        /// before '3', not by numeric value.
        /// </summary>
        public const string WiringControlTypeMotor120V_AACRelay = "WiringControlTypeMotor120V_AACRelay";
        public const string WiringControlTypeMotor3Wire = "WiringControlTypeMotor3Wire";
        public const string WiringControlTypeNCC = "WiringControlTypeNCC";
        public const string WiringControlTypeOblania = "WiringControlTypeOblania";
        public const string WiringControlTypeOblaniaLinear = "WiringControlTypeOblaniaLinear";
        public const string WiringControlTypeOrvis = "WiringControlTypeOrvis";
        public const string WiringControlTypePowerswitchreceptacle120V_ACrelay = "WiringControlTypePowerswitchreceptacle120V_ACrelay";
        public const string WiringControlTypeQSRA = "WiringControlTypeQSRA";
        public const string WiringControlTypeRania = "WiringControlTypeRania";
        public const string WiringControlTypeRelay = "WiringControlTypeRelay";
        public const string WiringControlTypeRobinBulb = "WiringControlTypeRobinBulb";
        public const string WiringControlTypeThreeWireDigitalPhaseCutDimming = "WiringControlTypeThreeWireDigitalPhaseCutDimming";
        public const string WiringControlTypeTrailingEdgeLEDReversePhaseDimming = "WiringControlTypeTrailingEdgeLEDReversePhaseDimming";
        public const string WiringControlTypeTwoWirePhaseCut = "WiringControlTypeTwoWirePhaseCut";
        /// <summary>
        /// WorkHour sorts before WorkingHour because 'H' precedes 'i'.
        /// </summary>
        public const string WorkHourBasicLinkText = "WorkHourBasicLinkText";
        public const string WorkingHourEntireDayNonWorkHour = "WorkingHourEntireDayNonWorkHour";
        /// <summary>
        /// A new key is a const whose value equals its name, placed at its ordinal position so the
        /// list stays in order.
        /// </summary>
        public const string WorkingHourEntireDayWorkHour = "WorkingHourEntireDayWorkHour";
    }
}
