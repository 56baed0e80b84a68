/*
 * Two contracts describe a report request. IReportRequest names the report function, locale and
 * reporting mode and carries a list of parameter values. Each IReportRequestParameterValue holds a
 * raw string in Data, reports its ParameterType, and offers accessors named for the type they
 * return, from id lists and dates to enum values and a DataTable. HasValueBeenSet tells whether a
 * parameter has a valid value at all.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    /// <summary>
    /// This encapsulates a report request that GulliverProcessor will understand and attempt to satisfy.
    /// </summary>
    public interface IReportRequest
    {
        /// <summary>
        /// What report type should be fired.
        /// </summary>
        ReportFunctionType FunctionType { get; }

        /// <summary>
        /// For each parameter, a value may be set - if no value is set for a parameter, then it will have a
        /// type of REPORT_FUNCTION_PARAMTER_TYPE_UNDEFINED.
        /// </summary>
        List<IReportRequestParameterValue> ReportRequestParameterValueList { get; }

        /// <summary>
        /// This value tells the ReportProcessor what value to use when loading the strings for the report.
        /// </summary>
        int LocaleID { get; }

        /// <summary>
        /// Exposes the ReportingMode that applies to the whole request rather than to single
        /// parameters.
        /// </summary>
        ReportingMode ReportingMode { get; }
    }

    /// <summary>
    /// This interface is used along with IReportRequest to send report parameters down to the processor for consumption.
    /// </summary>
    public interface IReportRequestParameterValue
    {
        /// <summary>
        /// Hasvaluebeenset
        /// </summary>
        /// <returns>Whether or not a valid value is there</returns>
        bool HasValueBeenSet();

        /// <summary>
        /// Isreldate
        /// </summary>
        /// <returns>Whether or not this particular date is relative in nature.</returns>
        bool IsRelativeDate();

        /// <summary>
        /// This is set to TRUE if the time period is given in hours.
        /// </summary>
        bool TimePeriodGivenInHours { get; }

        /// <summary>
        /// This is set to TRUE if the end date should be rounded to the most recent "day" boundary.
        /// </summary>
        bool RoundEndDateToMostRecentDayBoundary { get; set; }
        /// <summary>
        /// Datatype
        /// </summary>
        string Data { get; }

        /// <summary>
        /// What Type of parameter type this object should use.
        /// </summary>
        ReportFunctionParameterType ParameterType { get; }

        /// <summary>
        /// Ids come back as unsigned 32-bit values in a List, the same element type
        /// GetValueAsSubsystemIDs returns.
        /// </summary>
        List<uint> GetValuesAsIds();
        /// <summary>
        /// Start and end dates are separate accessors, so a range takes two calls;
        /// RoundEndDateToMostRecentDayBoundary, the only settable property here, concerns the end
        /// date.
        /// </summary>
        System.DateTime GetValueAsStartDate();
        System.DateTime GetValueAsEndDate();
        System.TimeSpan GetValueAsTimeSpan();
        /// <summary>
        /// DatePeriod and ReportResolution come back as whole typed values rather than raw text.
        /// </summary>
        DatePeriod GetDateTimePeriod();
        ReportResolution GetValueAsResolution();
        /// <summary>
        /// The activity group type is named with its full namespace because
        /// RuntimeDomainObjectFramework is not imported here.
        /// </summary>
        List<Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityGroupType> GetValuesAsActivityGroupTypeList();
        /// <summary>
        /// Two separate start dates are exposed in addition to GetValueAsStartDate.
        /// </summary>
        System.DateTime GetValueAsFirstStartDate();
        System.DateTime GetValueAsSecondStartDate();
        /// <summary>
        /// Duration is returned as a plain int with no unit of its own; the next accessor returns a
        /// TimeDurationType.
        /// </summary>
        int GetValueAsDuration();
        TimeDurationType GetValueAsTimeDurationType();
        ComparedToType GetValueAsComparedToType();
        SavingsByStrategyTypes GetValueAsSavingsByStrategyType();

        /// <summary>
        /// Get Value As WorkHour ReportParameter Type
        /// </summary>
        /// <returns>WorkHourReportParameterType Type Value</returns>
        Occupancy.WorkHourReportParameterType GetValueAsWorkHourReportParameterType();

        /// <summary>
        /// Get Value As SubsystemIDs
        /// </summary>
        /// <returns>List of subsystem Ids.</returns>
        List<uint> GetValueAsSubsystemIDs();

        /// <summary>
        /// Gets enery source type
        /// </summary>
        /// <returns>Energy source type</returns>
        DomainObjectFramework.EnergyConsumptionSource GetEnergySourceType();

        /// <summary>
        /// Get Value As Data Table 
        /// </summary>
        /// <returns>A json converted to DataTable</returns>
        System.Data.DataTable GetValueAsDataTable();

        /// <summary>
        /// Returns a single string, separate from the raw Data property.
        /// </summary>
        string GetValueAsName();
    }
}
