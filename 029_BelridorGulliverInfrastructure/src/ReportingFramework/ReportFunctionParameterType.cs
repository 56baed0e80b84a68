/*
 * Names the kinds of parameter a report function can take. Values are implicit, from Unknown = 0
 * up to LoadScheduleReportSortOption at 41, so inserting a member renumbers every later one.
 */
using System;


namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public enum ReportFunctionParameterType
    {
        Unknown = 0,
        ListOfDomainObjects,
        TimePeriod,
        Action,
        ListOfUsers,
        Resolution,
        ListOfActivityGroupTypes,
        ListOfTimeFrames,
        ListOfDeviceStatus,
        ListOfSensorStatus,    
        /// <summary>
        /// ZipCode is 10, with Latitude at 11 and Longitude at 12 right after.
        /// </summary>
        ZipCode, 
        Latitude , 
        Longitude ,
        TwoLetterISOLanguageName,
        SystemDevicePricingFactor,
        NonSystemDevicePricingFactor,
        ShadeDevicePricingFactor,
        LoadScheduleReportViewOption,
        ControlStationsWithoutEngravingFilter,
        ShadeScheduleReportViewOption,
        ListOfAlertStatus,
        ListOfAlertTypes,
        BOMGroupBy,
        TimeDuration,
        GraphLightSensorReading,
        ComparedTo,
        SavingsByStrategyType,
        DMXScheduleReportViewOption,
        ActivityId,
        FetchingDirection, 
        NumberOfRecordsToBeFetched,
        /// <summary>
        /// StartDate and EndDate are separate kinds, 31 and 32.
        /// </summary>
        StartDate,
        EndDate,
        WorkHourReportParameterType,
        ListOfSubsystemIDs,
        EnergyConsumptionSource,
        Name,
        DataTableParameterType,
        DALIEmergencyTestType,
        DALIEmergencyTestStatus,
        DevicesReportViewOption,
        /// <summary>
        /// LoadScheduleReportSortOption, the last member, is 41.
        /// </summary>
        LoadScheduleReportSortOption,

        // The members that the catalogue (036) names.
        Date = 42,
        DateRange = 43,
        ListOfActivityGroups = 44,
        ListOfAlertStatusFilter = 45,
        ListOfAlertTypesFilter = 46,
        ListOfDaliEmergencyTestStatus = 47,
        ListOfDaliEmergencyTestType = 48,
        SavingsByStrategy = 49,
        SubsystemID = 50,
        TimeDurationType = 51,
        WorkTimePeriod = 52,
        // members named by 007, written here; numbers not in the first commit
        Area = 53,
        MarkupOrDiscountNonZero = 54,
        MarkupNonZero = 55,
        DiscountNonZeroNonOneHundred = 56,
        AreaGroup = 57,
        AreaGroupWithRow = 58,
        AreaGroupWithRowByDeviceType = 59,
        GroupByValue = 60,
        MultipleArea = 61,
        SystemControlDevicePricing = 62,
        NonSystemControlDevicePricing = 63,
        ShadeControlDevicePricing = 64,
        NARROW_SAVINGS_ESTIMATE_ROW_DATA = 65,
        TIME_SPAN = 66,
        DOMAIN_OBJECT_IDS = 67,
        ACTIVITY_GROUP_TYPE_LIST = 68,
        SAVINGS_BY_TYPE = 69,
        SUBSYSTEM_IDS = 70,
        STRING = 71,
        ParamsDevicesReportViewOption = 72,
        DeviceStatusList = 73,
        IsReportFiltered = 74,
        LoadScheduleReportView = 75,
        Areas = 76,
        SensorStatus = 77,
        ShadeScheduleReportView = 78,
        ApplyDeviceFilter = 79,
        ApplyReportGroupByFilter = 80,
        IncludePricing = 81,
        ReportGroupBy = 82,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        AreaSheetReportGroupBy = 83,
        ColumnButtonWidth = 84,
        ColumnLoadWidth = 85,
        ColumnOtherWidth = 86,
        DMXReport_ViewOption = 87,
        ShowDevicesReportFilterBy = 88,
        ShowLoadSchedulePreferenceValue = 89,
        ShowLoadScheduleReportFilterBy = 90,
        ShowLoadScheduleReportSortBy = 91,
        ShowShadeScheduleReportFilterBy = 92,
        // members named by 047, written here; numbers not in the first commit
        Choice_Sort_Option_Zone = 93,
        DevicesReportViewOptionsParameter = 94,
        GroupBy = 95,
        GroupByParameter = 96,
        NonSystemDevicesPricingFactor = 97,
        SORT_OPTION = 98,
        ShadeDevicesPricingFactor = 99,
        ShadeScheduleViewOption = 100,
        SystemDevicesPricingFactor = 101,
        User_Input_Choice_View_Option = 102,
        VIEW_OPTION = 103,
        ViewOption = 104,
        ViewType = 105
    }
}
