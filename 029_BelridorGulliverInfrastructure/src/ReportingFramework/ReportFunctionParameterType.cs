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
        WorkTimePeriod = 52
    }
}
