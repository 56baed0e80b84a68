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
        // members named by 007, written here; numbers not in the first commit
        MarkupOrDiscountNonZero = 54,
        MarkupNonZero = 55,
        DiscountNonZeroNonOneHundred = 56,
        AreaGroup = 57,
        AreaGroupWithRow = 58,
        AreaGroupWithRowByDeviceType = 59,
        GroupByValue = 60,
        MultipleArea = 61,
        TIME_SPAN = 66,
        ApplyDeviceFilter = 79,
        ApplyReportGroupByFilter = 80,
        IncludePricing = 81,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        AreaSheetReportGroupBy = 83,
        ColumnButtonWidth = 84,
        ColumnLoadWidth = 85,
        ColumnOtherWidth = 86
    }
}
