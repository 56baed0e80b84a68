/*
 * Written for the build (the first commit lacks these layouts): the columns that 011's table writers
 * name for their tables, in the order the writers add them. Each member's name is the column's name.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    /// <summary>
    /// The shared prefix ObjectID, ParentID, ParentType, Etag and SortOrder takes the values 0 to
    /// 4, so EvaluationOperator is 5 and ConditionType is 10. Inserting a member anywhere shifts
    /// the number of each member after it.
    /// </summary>
    public enum AcpmConditionTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        EvaluationOperator,
        FirstOperandDatabaseObject,
        FirstOperandDatabaseObjectType,
        FirstOperandProperty,
        SecondOperand,
        ConditionType
    }

    /// <summary>
    /// Same five-column prefix as the condition layout, with Notes alone at 5.
    /// </summary>
    public enum AcpmConditionalActionTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Notes
    }

    /// <summary>
    /// Matches the conditional-action layout through Notes at 5 and adds DelayTime at 6.
    /// </summary>
    public enum AcpmDelayActionTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Notes,
        DelayTime
    }

    /// <summary>
    /// Matches the conditional-action layout through Notes at 5, then adds ExecutionType at 6 and
    /// RefPresetID at 7.
    /// </summary>
    public enum AcpmExecutionActionTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Notes,
        ExecutionType,
        RefPresetID
    }

    /// <summary>
    /// Identical to AcpmConditionTableColumns from ObjectID through ConditionType at 10, so the two
    /// layouts give each shared column the same number. Only ThirdOperand, appended at 11, is
    /// extra.
    /// </summary>
    public enum AcpmRangeBasedConditionTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        EvaluationOperator,
        FirstOperandDatabaseObject,
        FirstOperandDatabaseObjectType,
        FirstOperandProperty,
        SecondOperand,
        ConditionType,
        ThirdOperand
    }

    /// <summary>
    /// EvaluationOperator lands at 5 here, the same number it has in the two condition layouts.
    /// </summary>
    public enum AcpmRelationshipTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        EvaluationOperator
    }

    public enum AcpmTriggerTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        TriggerType
    }

    /// <summary>
    /// There are no parent, etag or sort-order columns, so HexTrimPercent directly follows ObjectID
    /// at 1, Level is 2 and Fade is 3.
    /// </summary>
    public enum AdjustRuntimeHighEndTrimWithGoToLevelParameterTableColumns
    {
        ObjectID,
        HexTrimPercent,
        Level,
        Fade
    }

    /// <summary>
    /// LedLogic through Xid run from 5 to 12, with MasterProcID at 11.
    /// </summary>
    public enum AdvancedConditionalProgrammingModelTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        LedLogic,
        UseReverseLedLogic,
        Notes,
        LightingControlType,
        ReferencePresetForLed,
        HoldTime,
        MasterProcID,
        Xid
    }

    /// <summary>
    /// DeviceComponentNumber, CommMasterComponentNumber and CommMasterDeviceID sit at 5 to 7 after
    /// the shared prefix. The same three names appear in that position in several layouts below.
    /// AldAlgoSetting is 8 and BacklightIntensityOffsetWithDbm is 12.
    /// </summary>
    public enum AldAlgoTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        AldAlgoSetting,
        Gain,
        IntensityContrastForGui,
        MinimumStatusIntensityWithDbm,
        BacklightIntensityOffsetWithDbm
    }

    public enum AreaSceneButtonGroupTemplateTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        TemplateButtonGroupInfoID,
        UseAreaSceneNamesForEngraving,
        UsePartitionAreaOperation,
        AreasToControl
    }

    public enum AreaTouchScreenUserInterfaceTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        Name,
        AreaAssignedToID,
        AreaName,
        WakeUpFunctionGroupID
    }

    /// <summary>
    /// ObjectID at 0 is followed by the command's values, so KaleidoDisplayID is last at 5.
    /// </summary>
    public enum AssignmentCommandActivateKaleidoDisplayTableColumns
    {
        ObjectID,
        Intensity,
        Fade,
        Delay,
        Vibrancy,
        KaleidoDisplayID
    }

    public enum AssignmentCommandActivateNaturalShowTableColumns
    {
        ObjectID,
        NaturalShowID,
        Intensity,
        Fade,
        Delay
    }

    /// <summary>
    /// ClientDeviceId, not ObjectID, is at 0, and EnabledState at 1 is the only other column.
    /// </summary>
    public enum AssignmentCommandSetNaturalLightOptimizerEnabledStateTableColumns
    {
        ClientDeviceId,
        EnabledState
    }

    /// <summary>
    /// ClientDeviceId is at 0 and the room-state columns are 1 to 6, ending with MakeUpRoomState.
    /// </summary>
    public enum AssignmentCommandUpdateRentableSpaceStateParameterColumns
    {
        ClientDeviceId,
        RentedSpaceState,
        AutomationEnabled,
        InitialEntryPending,
        TurnDownSceneActivationPending,
        DoNotDisturbState,
        MakeUpRoomState
    }

    /// <summary>
    /// ClientDeviceId takes the prefix's first slot and ParentId is spelled with a lower-case d.
    /// Etag and SortOrder still sit at 3 and 4, and IsAuto at 6.
    /// </summary>
    public enum AvailableOptionTableColumns
    {
        ClientDeviceId,
        ParentId,
        ParentType,
        Etag,
        SortOrder,
        AvailableOptionId,
        IsAuto
    }

    /// <summary>
    /// ClientDeviceId at 0 and no parent columns, so PropertyValue is 4.
    /// </summary>
    public enum BacklightIntensityParamTableColumns
    {
        ClientDeviceId,
        ComponentNumber,
        PropertySize,
        PropertyType,
        PropertyValue
    }

    public enum BacklightTableColumns
    {
        ClientDeviceId,
        ParentId,
        ParentType,
        Etag,
        SortOrder,
        ActiveBacklightIntensity,
        IdleBacklightIntensity,
        ActiveBacklightTimeout
    }

    public enum BrightnessSettingsTableColumns
    {
        ClientDeviceId,
        ParentId,
        ParentType,
        Etag,
        SortOrder,
        SunnyToBrightThreshold,
        BrightToSunnyThreshold,
        BrightToSunnyTimeout,
        SunnyToBrightTimeout,
        BrightVisorLevel
    }

    public enum ButtonTouchScreenUserInterfaceTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        Name,
        ButtonText,
        PositionInTemplate,
        NavigateToComponentNum,
        ButtonIconIndex
    }

    public enum ChangeHvacTemperatureSensorEmphasisParameterTableColumns
    {
        ObjectID,
        SensorID,
        SensorEmphasis
    }

    /// <summary>
    /// There is no id column: NumberOfChannels is 0, ChannelA to ChannelC are 1 to 3, and
    /// CustomSortOrder is 4.
    /// </summary>
    public enum ChannelSwitchLegControllerTableColumns
    {
        NumberOfChannels,
        ChannelA,
        ChannelB,
        ChannelC,
        CustomSortOrder
    }

    /// <summary>
    /// Only two columns: ObjectID at 0 and Delay at 1.
    /// </summary>
    public enum CloseParameterTableColumns
    {
        ObjectID,
        Delay
    }

    /// <summary>
    /// BucketIndex is at 0 and ObjectID at 1, so position 0 here is not the row's id.
    /// ProgrammingModelObjectType ends the layout at 7.
    /// </summary>
    public enum CloudcoverageBucketTableColumns
    {
        BucketIndex,
        ObjectID,
        ParentID,
        Name,
        MinCloudCoverage,
        MaxCloudCoverage,
        ProgrammingModelId,
        ProgrammingModelObjectType
    }

    /// <summary>
    /// LeapObjectID at 1 pushes ParentID to 2 and ParentType to 3, and
    /// DefaultCloudCoverageBucketIndex follows at 4; there is no Etag or SortOrder.
    /// </summary>
    public enum CloudCoverageManagerTableColumns
    {
        ObjectID,
        LeapObjectID,
        ParentID,
        ParentType,
        DefaultCloudCoverageBucketIndex
    }

    /// <summary>
    /// SortOrder follows ObjectID directly at 1, with no parent or etag columns, and CCT is last at
    /// 7.
    /// </summary>
    public enum ColorSwatchTemplateTableColumns
    {
        ObjectID,
        SortOrder,
        Name,
        CIE1931X,
        CIE1931Y,
        Vibrancy,
        GUIAutoVibrancy,
        CCT
    }

    public enum ColorTableKeyTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        TableNumber,
        RowNumber
    }

    /// <summary>
    /// Red, Green and Blue are 10 to 12 and CmykKeyValue is 13, after Name at 8 and RowNumber at 9.
    /// In ColorTableKeyTableColumns, RowNumber is 6 instead.
    /// </summary>
    public enum ColorTableRowTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        Name,
        RowNumber,
        Red,
        Green,
        Blue,
        CmykKeyValue
    }

    public enum CompositeEmitterControllerTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        AggregateEmitterState
    }

    public enum CompositeEmitterTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        IntegrationID,
        Name,
        ChromaZoneID,
        OutputNumberOnLink,
        CompositeEmitterControllerID,
        GainGroupID
    }

    public enum ConditionalStatesTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        RefState,
        ActiveLedState,
        InactiveLedState,
        ProgrammingModelID,
        Name
    }

    /// <summary>
    /// There is no id column, so ContactClosureInputNormalState is 0 and Name is 4.
    /// </summary>
    public enum ContactClosureInputSensorConnectionTableColumns
    {
        ContactClosureInputNormalState,
        OccSensorTimeoutInTensOfSeconds,
        RefProgrammingModelId,
        SensorType,
        Name
    }

    /// <summary>
    /// This is the longest prefixed layout before the dim-curve table. Name is 5, Notes is 12, and
    /// EmergencyEmailAddress ends it at 20.
    /// </summary>
    public enum ContactInformationTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        EmailAddress,
        Address,
        PhoneNumber,
        CellNumber,
        FaxNumber,
        URL,
        Notes,
        Description,
        ContactName,
        Company,
        IsPrimaryInstaller,
        CompanyContactName,
        CompanyContactJobTitle,
        EmergencyPhoneNumber,
        EmergencyEmailAddress
    }

    /// <summary>
    /// The etag column is named e_tag here. Because each member's name is the column's name, it
    /// differs from Etag in the other layouts.
    /// </summary>
    public enum ConversionStageTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        e_tag,
        SortOrder,
        Name,
        Command,
        SequenceNumber,
        Argument
    }

    public enum DMXZoneControllerUITableColumns
    {
        DMX_Channel_Number,
        SliderLowEndType
    }

    public enum DaliEmergencyTestGroupAssociationTableColumns
    {
        RefDaliEmergencyGroupID,
        ControllerID,
        ControllerType
    }

    /// <summary>
    /// A single member, ObjectID, with the value 0.
    /// </summary>
    public enum DaliEmergencyTestGroupTableColumns
    {
        ObjectID
    }

    /// <summary>
    /// There is no id column: the duration timeout is 0 and the function timeout is 1.
    /// </summary>
    public enum DaliEmergencyTestInfoTableColumns
    {
        DALIEmergencyDurationTestTimeout,
        DALIEmergencyFunctionTestTimeout
    }

    public enum DaliEmergencyTestParameterTableColumns
    {
        ObjectID,
        TestValue,
        Delay
    }

    public enum DaliEmergencyTestScheduleTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        e_tag,
        SortOrder,
        Name,
        TestType,
        TestExecutionTime
    }

    /// <summary>
    /// This name has no Table suffix. DatabaseMetadataID is 0 and LastTransferGuiVersion is 6.
    /// </summary>
    public enum DatabaseMetadataColumns
    {
        DatabaseMetadataID,
        DatabaseAnalyzedByProcessor,
        TransferGuid,
        DatabaseStatus,
        ConfigurationStateRevision,
        ConfigurationStateRevisionVerifiedAtTransfer,
        LastTransferGuiVersion
    }

    /// <summary>
    /// The id is spelled ObjectId here and in the other daylighting layouts. IsDefaultGroup is 7.
    /// </summary>
    public enum DaylightingGroupTableColumns
    {
        ObjectId,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        IntegrationID,
        Name,
        IsDefaultGroup
    }

    /// <summary>
    /// Sensor1ID and Sensor2ID are 7 and 8, and Timestamp ends the layout at 16.
    /// </summary>
    public enum DaylightingRegionTableColumns
    {
        ObjectId,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        MasterGain,
        Sensor1ID,
        Sensor2ID,
        IsCalibrated,
        DaylightingSetPointGainCalibrationType,
        IsDaylightCurveEstablished,
        PhotoSensorReadingOff,
        PhotoSensorReadingOn,
        Verify,
        Notes,
        Timestamp
    }

    public enum DaylightingSensorConnectionTableColumns
    {
        FixtureLightFeedbackSetting,
        ReportingRateInSeconds,
        ScalingFactorValue,
        IsCalibrated
    }

    /// <summary>
    /// SetPointNumber is 5 here but 10 in the level-assignment layout below, so the same column
    /// name has a different number in each table.
    /// </summary>
    public enum DaylightingSetPointDefinitionTableColumns
    {
        ObjectId,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        SetPointNumber
    }

    public enum DaylightingSetPointLevelAssignmentTableColumns
    {
        ObjectId,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        IsCalibrated,
        TargetLightLevel,
        Level,
        DualStageLevel,
        RefDaylightingSetPointDefinition,
        SetPointNumber
    }

    /// <summary>
    /// The id column is named Id, not ObjectID, followed by Delay at 1 and Level at 2.
    /// </summary>
    public enum DaylightingTspParameterTableColumns
    {
        Id,
        Delay,
        Level
    }

    public enum DefaultScheduleTableColumns
    {
        ObjectId,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        Name,
        DayOfWeek,
        Occurrence,
        AssociatedReusableRoutineId
    }

    /// <summary>
    /// Just two group ids: OccupancyGroupId at 0 and DependentOccupancyGroupId at 1.
    /// </summary>
    public enum DependentOccupancyGroupsTableColumns
    {
        OccupancyGroupId,
        DependentOccupancyGroupId
    }

    /// <summary>
    /// After the device-component trio at 5 to 7, the emitter settings run from
    /// HighEndBrightnessTrim at 8 to ColorTemperature at 18, and Xid is 19.
    /// </summary>
    public enum DeviceEmitterPropertiesTableColumns
    {
        ObjectId,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceID,
        HighEndBrightnessTrim,
        LowEndBrightnessTrim,
        MinimumBrightness,
        PowerOnLevelType,
        IntensityLevel,
        ChromaticityX,
        ChromaticityY,
        Vibrancy,
        IsAutoVibrancyOn,
        WarmDimCurveId,
        ColorTemperature,
        Xid
    }

    /// <summary>
    /// This layout spells ParentId and ETag in its own casing. UpdateTime is 5 and
    /// DevicesUpgradeConfiguration is 6.
    /// </summary>
    public enum DeviceFirmwareUpdateScheduleTableColumns
    {
        ObjectId,
        ParentId,
        ParentType,
        ETag,
        SortOrder,
        UpdateTime,
        DevicesUpgradeConfiguration
    }

    /// <summary>
    /// CommMasterDeviceId ends in a lower-case d here, unlike the CommMasterDeviceID of the other
    /// trio layouts. ThemeID closes the layout at 17.
    /// </summary>
    public enum DeviceTouchScreenUserInterfaceTableColumns
    {
        ObjectId,
        ParentId,
        ParentType,
        ETag,
        SortOrder,
        DeviceComponentNumber,
        CommMasterComponentNumber,
        CommMasterDeviceId,
        Name,
        WakeAreaId,
        TimeoutPageId,
        ActiveBacklight,
        InactiveBacklight,
        ActiveLedIntensity,
        InactiveLedIntensity,
        StandByTimeout,
        AudibleClickLevel,
        ThemeID
    }

    /// <summary>
    /// Knot1 to Knot11 take the values 1 to 11, so KnotN is N. XYBXCoefficient1 to XYBXCoefficient8
    /// take 12 to 19, so coefficient N is N + 11; for example, XYBXCoefficient8 is 19.
    /// </summary>
    public enum CCTSpline11KnotDimCurveTableColumns
    {
        ObjectId,
        Knot1,
        Knot2,
        Knot3,
        Knot4,
        Knot5,
        Knot6,
        Knot7,
        Knot8,
        Knot9,
        Knot10,
        Knot11,
        XYBXCoefficient1,
        XYBXCoefficient2,
        XYBXCoefficient3,
        XYBXCoefficient4,
        XYBXCoefficient5,
        XYBXCoefficient6,
        XYBXCoefficient7,
        XYBXCoefficient8
    }
}
