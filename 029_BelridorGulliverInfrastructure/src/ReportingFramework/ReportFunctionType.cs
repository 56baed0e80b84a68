/*
 * Enumerates every report kind the reporting framework can produce, most of them tagged with a
 * display-text key through I18NInformation. Numbering is mostly implicit and counts on from the
 * few explicit anchors at 0, 10 and 13, so each member's value depends on everything above it. The
 * last member, ArdModification, comes out at 101. Adding a member anywhere but the end shifts
 * every later value and changes what any stored or transmitted number refers to.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public enum ReportFunctionType
    {
        /// <summary>
        /// Because Unknown is 0, EnergyConsumptionByArea is 1, and the values rise by one up to
        /// SensorConnectionStatusByArea at 8.
        /// </summary>
        Unknown = 0,
        [I18NInformation(I18NResourceDefine.ReportFunctionType_EnergyConsumptionByArea_2817)]
        EnergyConsumptionByArea,

        [I18NInformation(I18NResourceDefine.ReportFunctionType_PowerUsageByAreaComparison_2800)] 
        PowerUsageByAreaComparison,

        [I18NInformation(I18NResourceDefine.ReportFunctionType_LampFailureByArea_2398)]
        LampFailureByArea,

        [I18NInformation(I18NResourceDefine.ReportFunctionType_SystemActivityByArea_2399)]
        SystemActivityByArea,

        /// <summary>
        /// LoadShedPowerUsageByArea (5) has no I18NInformation attribute, unlike its neighbours.
        /// </summary>
        LoadShedPowerUsageByArea,

        /// <summary>
        /// EnergyConsumptionByTimeFrame (6) and MeteredEnergyConsumptionByTimeFrame (36) are
        /// distinct members with distinct keys.
        /// </summary>
        [I18NInformation(I18NResourceDefine.ReportFunctionType_EnergyConsumptionByTimeFrame_2787)] 
        EnergyConsumptionByTimeFrame,

        [I18NInformation(I18NResourceDefine.ReportFunctionType_SystemDiagnosticsByArea_2971)] 
        SystemDiagnosticsByArea,

        [I18NInformation(I18NResourceDefine.ReportFunctionType_SensorConnectionStatusByArea_3208)] 
        SensorConnectionStatusByArea,
        /// <summary>
        /// The explicit 10 skips 9, so no report kind has the value 9; GreenGlanceAreas then takes
        /// 11.
        /// </summary>
        [I18NInformation(I18NResourceDefine.ReportFunctionType_InstantaneousPowerSavingsByArea_3559)] 
        InstantaneousPowerSavingsByArea = 10,

        // green glance report types
        [I18NInformation(I18NResourceDefine.ReportFunctionType_GreenGlanceAreas_3527)] 
        GreenGlanceAreas,
        // end green glance report types

        //TPDN report types 
        [I18NInformation(I18NResourceDefine.BillOfMaterial_ShortText_4145)]
        BillOfMaterial = 13,
        /// <summary>
        /// BillOfMaterial is pinned at 13, leaving 12 unused, so LoadSchedule is 14 and Engraving
        /// is 15.
        /// </summary>
        [I18NInformation(I18NResourceDefine.LoadScheduleReport_14565)]
        LoadSchedule,

        [I18NInformation(I18NResourceDefine.EngravingReport_Text_805)] 
        Engraving,
        
        //project information report type
        [I18NInformation(I18NResourceDefine.ProjectInformationReport_13159)]
        ProjectInformationReport,

        [I18NInformation(I18NResourceDefine.DALIEmergencyTest_StatusByArea_11681)]
        DALIEmergencyStatusByArea,

        //OneLine, DeviceIntegration, AreaIntegration, ZoneIntegration report types
        [I18NInformation(I18NResourceDefine.OneLineReport_13419)]
        OneLineReport,

        /// <summary>
        /// Counting on from there, OneLineReport is 18 and the integration reports here run from 19
        /// to 22.
        /// </summary>
        [I18NInformation(I18NResourceDefine.DeviceIntegrationReport_13530)]
        DeviceIntegrationReport,

        [I18NInformation(I18NResourceDefine.AreaIntegrationReport_13533)]
        AreaIntegrationReport,

        /// <summary>
        /// ZoneIntegrationReport (21) and HVACZoneIntegrationReport further down (44) are separate
        /// members with separate keys.
        /// </summary>
        [I18NInformation(I18NResourceDefine.HVACZoneIntegrationReport_13534)]
        ZoneIntegrationReport,

        [I18NInformation(I18NResourceDefine.ShadeIntegrationReport_15564)]
        ShadeIntegrationReport,


        [I18NInformation(I18NResourceDefine.WiringReport_15589)]
        WiringReport,

        [I18NInformation(I18NResourceDefine.ShadeSchedule_15717)]
        ShadeSchedule,

        //Tweak report types

        [I18NInformation(I18NResourceDefine.ButtonTweakReport_16120)]
        ButtonTweakReport,

        /// <summary>
        /// The tweak reports starting at ButtonTweakReport occupy 25 to 28, and
        /// TimeClockIntegrationReport is 29.
        /// </summary>
        [I18NInformation(I18NResourceDefine.TimeclockEventTweakReport_16121)]
        TimeClockEventTweakReport,

        [I18NInformation(I18NResourceDefine.SharedSceneTweakReport_16311)]
        SharedScenesTweakReport,

        [I18NInformation(I18NResourceDefine.ShadeGroupTweakReport_16351)]
        ShadeGroupsTweakReport,

        [I18NInformation(I18NResourceDefine.TimeclockIntegrationReport_16529)]
        TimeClockIntegrationReport,

        //Tweaking project for Vacation Mode
        [I18NInformation(I18NResourceDefine.VacationModeTimeClockEventsReport_17451)]
        VacationModeTimeClockEventsReport,

        //Reports for certain devices that require extra information
        [I18NInformation(I18NResourceDefine.DMXChannelReport_18272)]
        DMXChannelReport,
        /// <summary>
        /// DMXChannelReport is 31, HvacScheduleTweaksReport is 32 and AreaTweakReport is 33.
        /// </summary>
        [I18NInformation(I18NResourceDefine.HvacScheduleTweaksReport_18315)]
        HvacScheduleTweaksReport,
        [I18NInformation(I18NResourceDefine.AreaTweakReport_18322)]
        AreaTweakReport,
        
        /// <summary>
        /// The meter-group and metered reports take 34 to 36.
        /// </summary>
        [I18NInformation(I18NResourceDefine.ReportType_EnergyConsumptionByMeterGroup_18445)]
        EnergyConsumptionByMeterGroup,

        [I18NInformation(I18NResourceDefine.ReportType_PowerUsageByMeterGroupComparison_18446)]
        PowerUsageByMeterGroupComparison,

        [I18NInformation(I18NResourceDefine.ReportType_MeteredEnergyConsumptionByTimeFrame_18574)]
        MeteredEnergyConsumptionByTimeFrame,

        // report to provide detalse on installed devices
        [I18NInformation(I18NResourceDefine.DeviceInstallationReport_18272)]
        DeviceInstallationReport,

        //TPDN Combined BOM report
        [I18NInformation(I18NResourceDefine.EngravingBOMReport_19115)]
        EngravingBOMReport,

        //Sequence of operations report for Quantum
        [I18NInformation(I18NResourceDefine.SequenceOfOperationReport_19621)]
        SequenceOfOperationsReport,

        //Panel Schedule report for TPDN projects
        [I18NInformation(I18NResourceDefine.PanelScheduleReport_19765)]
        PanelScheduleReport,

        //Ballast Link Schedule report for TPDN projects
        [I18NInformation(I18NResourceDefine.BallastLinkScheduleReport_19870)]
        BallastLinkScheduleReport,

        /// <summary>
        /// The Variable, ShadeGroup and HVACZone integration reports take 42, 43 and 44.
        /// </summary>
        [I18NInformation(I18NResourceDefine.VariableIntegrationReport_20571)]
        VariableIntegrationReport,

        [I18NInformation(I18NResourceDefine.ShadeGroupIntegrationReport_20614)]
        ShadeGroupIntegrationReport,

        [I18NInformation(I18NResourceDefine.HVACZoneIntegrationReport_20615)]
        HVACZoneIntegrationReport,

        //TP2-2334 TP TPDN Load Wiring diagram report
        [I18NInformation(I18NResourceDefine.LoadWiring_Diagram_21449)]
        LoadWiringReport,

        //BACnet report
        [I18NInformation(I18NResourceDefine.ReportType_BACnetReport_6259)]
        BACnetReport,

        /// <summary>
        /// AlertHistory (47) and ControlIntent (73) give their resource id as a plain number
        /// instead of an I18NResourceDefine name.
        /// </summary>
        [I18NInformation(21607)]
        AlertHistory,

        [I18NInformation(I18NResourceDefine.SequenceIntegrationReport_21627)]
        SequenceIntegrationReport,

        //TPDN Combined BOM report with date, project no. & contact details
        [I18NInformation(I18NResourceDefine.EngravingBOMReport_19115)]
        EngravingBOMReportCombined,

        // Sensor Reading report types
        [I18NInformation(I18NResourceDefine.ReportType_SensorReading_23366)]
        SensorReading,
        /// <summary>
        /// The sensor-reading group runs from SensorReading at 50 through ShadeLevelChange at 51 to
        /// TimeSpentAtShadeLevel at 52.
        /// </summary>
        [I18NInformation(I18NResourceDefine.ShadeLevelChangeReport_6780)]
        ShadeLevelChange,
        [I18NInformation(I18NResourceDefine.TimeSpentAtShadeLevelReport_23839)]
        TimeSpentAtShadeLevel,

        //TP2.3-38 Zone tweak report
        [I18NInformation(I18NResourceDefine.ZoneTweakReport_35957)]
        ZoneTweakReport,

        //TP2.3-122 Partition Wall integration report
        [I18NInformation(I18NResourceDefine.PartitionWallIntegrationReport_23991)]
        PartitionWallIntegrationReport,
        /// <summary>
        /// From here through ExportedHyperionChangeHistoryReport, values 55 to 71, the members
        /// carry no I18NInformation attribute.
        /// </summary>
        EnergyConsumptionByAreaSquareFeet,
        PowerUsageByAreaSquareFeetComparison,
        EnergySavingsByStrategyReport,
        LoopLayoutReport,
        DarkThresholdChangeReport,
        BrightnessThresholdChangeReport,
        HyperionStateChangeReport,
        ShadeGroupSensorReading,
        DMXScheduleReport,
        HyperionBrightOverridePositionReport,
        HyperionDarkOverridePositionReport,
        HyperionVisorPositionReport,
        HyperionVisorThresholdReport,
        SunOnFacadeReport,
        DaylightingStateReport,
        HyperionChangeHistoryReport,
        ExportedHyperionChangeHistoryReport,

        /// <summary>
        /// SpaceUtilizationReport is 72 and has no display-text key; ControlIntent follows at 73.
        /// </summary>
        SpaceUtilizationReport,

        //Control Intent Report
        [I18NInformation(27595)]
        ControlIntent,
        LeastOccupancyHistoryReport,

        // keypad report
        [I18NInformation(I18NResourceDefine.KeypadProgrammingReport_15628)]
        KeypadProgrammingReport,
        /// <summary>
        /// GraphicalAreaTemplatesReport (76) through RFIReport (86) carry no I18NInformation
        /// attribute.
        /// </summary>
        GraphicalAreaTemplatesReport,
        FixtureAssumptionsReport,

        // Report for PreStartupChecklistReport
        PreStartupChecklistReport,

        // TP2.5: HVAC Reports
        HvacCurrentTemperatureReport,
        /// <summary>
        /// The HVAC reports occupy 79 to 83, starting with HvacCurrentTemperatureReport.
        /// </summary>
        HvacSetTemperatureUserReport,
        HvacSetTemperatureDriftReport,
        HvacRoomOccupiedReport,
        HvacBehaviorReport,
        
        ShadeDriveLayoutReport,
        SpecSheetsCoverReport,
        //TP3.0 - HWQS Upgrade - report RFI type
        RFIReport,

        // Report for Thermostat mode integration (TPDN)
        [I18NInformation(I18NResourceDefine.ThermostatModeIntegrationReport_29605)]
        ThermostatModeIntegrationReport,        
        AreaScenesReport,

        /// <summary>
        /// RiserReport, DALIEmergencyStatusReport and OblaniaConfigurationReport are 89 to 91;
        /// DALIEmergencyStatusReport is a different member from DALIEmergencyStatusByArea (17).
        /// </summary>
        RiserReport,
        DALIEmergencyStatusReport,
        OblaniaConfigurationReport,

        /// <summary>
        /// DevicesReport is 92, PoEConnectionReport is 93 and AreaSceneIntegrationReport is 94.
        /// </summary>
        [I18NInformation(I18NResourceDefine.DevicesReport_31579)]
        DevicesReport,

        //TP 3.2 - QVue PoE + Connection Report
        PoEConnectionReport,

        [I18NInformation(I18NResourceDefine.AreaSceneIntegrationReport_34189)]
        AreaSceneIntegrationReport,

        // These are not selectable types, instead they have a VersionMetadata type that provides lookup data from the multiple versions.
        ReportPackage,
        /// <summary>
        /// DomainObjectNameTweakReport is 96, right after ReportPackage at 95.
        /// </summary>
        DomainObjectNameTweakReport,
        /// <summary>
        /// EngravingBOMReport (38), EngravingBOMReportCombined (49) and
        /// EngravingStandardBOMReportCombined (97) all use EngravingBOMReport_19115, so they show
        /// the same display text.
        /// </summary>
        [I18NInformation(I18NResourceDefine.EngravingBOMReport_19115)]
        EngravingStandardBOMReportCombined,
        EngravingStandard,
        EngravingBOMReportStandard,
        /// <summary>
        /// NaturalShowTweak is 100 and ArdModification, the last member, is 101; appending after it
        /// is the only change that keeps every existing value.
        /// </summary>
        NaturalShowTweak,
        //35070: Reports: Add new Report with ARD device details.
        ArdModification,

        // The members that the catalogue (036) names.
        RptFunctnWorkTmePeriod = 102,
        // members named by 007, written here; numbers not in the first commit
        GenerateCustomerEnhancementOrder = 104,
        GenerateEngravedFaceplateOrder = 105,
        IntensityMonitor = 106,
        ShadeZonePosition = 107,
        ShadeZoneSystemStatusReport = 108,
        AreaSceneReport = 126,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        AreaSheet = 127,
        AutocadBuildingArchitectLowVoltageCCAPlot = 128,
        AutocadCountertopTabletopElevationFloorStatic = 129,
        AutocadDwgAreaPlotter = 130,
        AutocadDxfAreaPlotter = 131,
        AutocadDxfAreaPlotterFlexRA3Revamp = 132,
        AutocadDxfAreaPlotterFullDMXPlan = 133,
        AutocadDxfCCAPlotCA = 134,
        AutocadDxfCCAPlotHongKong = 135,
        AutocadDxfCCAPlotMexico = 136,
        AutocadDxfCCAPlotNA = 137,
        AutocadDxfElevation = 138,
        AutocadDxfHorizontalElevation = 139,
        AutocadDxfMarineCCAPlot = 140,
        AutocadDxfVerticalElevation = 141,
        BrazilIHMProgrammingChangeOrder = 142,
        BrazilTL3ProgrammingChangeOrder = 143,
        CCAPlot = 144,
        CadDwgExportQuantumCustomTemplate = 145,
        CadDwgExportSelectedPlan = 146,
        DemoProgrammingChangeOrder = 147,
        DeviceDetailsLayout = 148,
        DeviceLabelReport = 149,
        HWIKeypadWorkOrder = 150,
        HomeworksAcceptedProposal = 151,
        HomeworksBoardPower = 152,
        HomeworksIllumination = 153,
        HomeworksIlluminationBrazilIHM = 154,
        HomeworksIlluminationBrazilME3 = 155,
        HomeworksIlluminationBrazilTL3 = 156,
        HomeworksIlluminationRA3 = 157,
        HomeworksInterface = 158,
        HomeworksQPanel = 159,
        PhysicalDrawings = 160,
        ProjectSummary = 161,
        QuantumCandelaAcceptedProposal = 162,
        QuantumCandelaPhysicalDrawings = 163,
        QuantumGrafikEyeArchitecturalAcceptedProposal = 164,
        QuantumGrafikEyeArchitecturalPhysicalDrawings = 165,
        QuantumShadePhysicalDrawings = 166,
        RA2ProgrammingChangeOrder = 167,
        RA2ProgrammingChangeOrderCHN = 168,
        RA2ProgrammingChangeOrderNWK = 169,
        RA2SelectPhysicalDrawing = 170,
        RA3NonCandelaPhysicalDrawings = 171,
        RA3PhysicalDrawings = 172,
        // named by 047's report menu (MenuItemTypes), the integration report entry; number not in the first commit
        IntegrationReport = 175,
        // members named by 047, written here; numbers not in the first commit
        Area = 177,
        AreaPreferredSceneEdits = 178,
        BaseIntegrationReport = 181,
        CircuitNumbers = 183,
        DaylightingIntegrationReport = 186,
        DeviceAssignmentsIntegrationReport = 187,
        DeviceEdits = 188,
        DeviceManagementIntegrationReport = 189,
        DeviceParameterPageEdits = 190,
        DimmingEdits = 191,
        EngravingNonSpecificFieldInfo = 196,
        EngravingSpecficFieldInfo = 197,
        EventLogicIntegrationReport = 198,
        FloorPlanIntegrationReport = 200,
        GenericListing = 205,
        GroupsAssemblyReport = 206,
        HWQSMatrixReport = 207,
        HvacScheduleIntegrationReport = 208,
        IOOrgReport = 209,
        IOPlowReport = 210,
        IntegrationSummaryReport = 211,
        KeypadIntegrationReport = 213,
        LedIntegrationReport = 214,
        PortMatrixReport = 222,
        QuerySendIntegCodeFloorControllerReport = 223,
        QuerySendIntegCodeRemoteReport = 224,
        RemoteSupportReport_Footer = 240,
        RemoteSupportReport_Header = 241,
        SceneAndCircuitEdits = 245,
        SceneGroup = 246,
        SeeToPlowReport = 247,
        SharedScenesIntegrationReport = 250,
        Tweaks = 254,
        ZoneSceneTweakReport = 256
    }
}
