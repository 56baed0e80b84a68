/*
 * Builds a RecurringExceptionSchedule and a ReportTemplateParameterValue without running their
 * constructors, setting by reflection only the private fields their methods read. The schedule
 * helper sets start date, recurrence type, interval and day-or-date. The parameter helper sets the
 * object type, where-used, an empty value, and a lazy reference to a parameter info that carries
 * only its parameter type. Schedule dates are placed one and two years ahead, so each start lies
 * after today whenever the tests run.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Occupancy;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A recurring exception schedule counts its start day and waits for its start, and a report parameter
/// reads back the value last set, each run through 007's own code as the program joins it.
/// </summary>
[Collection("Configured")]
public class ExceptionScheduleAndReportParameterTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// Field names must match the private fields exactly: GetField returns null for a wrong name,
    /// and the ! then leads to a NullReferenceException at SetValue.
    /// </summary>
    private static RecurringExceptionSchedule Schedule(EventRecurrenceType type, DateTime start, byte recurrence, byte dayOrDate)
    {
        // GetUninitializedObject runs no constructor, so any field not set below keeps its default
        // of null or zero.
        var schedule = (RecurringExceptionSchedule)RuntimeHelpers.GetUninitializedObject(typeof(RecurringExceptionSchedule));
        typeof(RecurringExceptionSchedule).GetField("startYear", Instance)!.SetValue(schedule, (ushort)start.Year);
        // The month is cast straight from DateTime.Month (1 to 12) to MonthOfYear.
        typeof(RecurringExceptionSchedule).GetField("startMonth", Instance)!.SetValue(schedule, (MonthOfYear)start.Month);
        typeof(RecurringExceptionSchedule).GetField("startDate", Instance)!.SetValue(schedule, (byte)start.Day);
        typeof(RecurringExceptionSchedule).GetField("recurrenceType", Instance)!.SetValue(schedule, type);
        typeof(RecurringExceptionSchedule).GetField("recurrence", Instance)!.SetValue(schedule, recurrence);
        typeof(RecurringExceptionSchedule).GetField("dayOrDate", Instance)!.SetValue(schedule, dayOrDate);
        return schedule;
    }

    [Fact]
    public void A_fortnightly_rule_happens_on_its_start_day_and_a_monthly_rule_not_before_its_start()
    {
        DateTime start = DateTime.Today.AddYears(1);
        // Daily recurrence every 14 days, with dayOrDate set to the start's weekday plus one
        // (DayOfWeek counts Sunday as 0, so a Sunday start gives 1).
        var fortnightly = Schedule(EventRecurrenceType.Daily, start, 14, (byte)((int)start.DayOfWeek + 1));

        Assert.True(fortnightly.ShouldScheduleHappenOnGivenDate(start));
        // Day 7 is half an interval, so it must not match, while day 14 must.
        Assert.False(fortnightly.ShouldScheduleHappenOnGivenDate(start.AddDays(7)));
        Assert.True(fortnightly.ShouldScheduleHappenOnGivenDate(start.AddDays(14)));

        // Monthly by date on the 15th, with an interval of 1, starting 15 June two years ahead.
        var monthly = Schedule(EventRecurrenceType.MonthlyByDate, new DateTime(DateTime.Today.Year + 2, 6, 15), 1, 15);

        // April 15 has the right day but falls before the June start, so it must not match; July
        // 15 is one month after the start and must.
        Assert.False(monthly.ShouldScheduleHappenOnGivenDate(new DateTime(DateTime.Today.Year + 2, 4, 15)));
        Assert.True(monthly.ShouldScheduleHappenOnGivenDate(new DateTime(DateTime.Today.Year + 2, 7, 15)));
    }

    private static ReportTemplateParameterValue Parameter(ReportFunctionParameterType type)
    {
        // The parameter info needs only its type, which decides how the stored value is read back.
        var info = (ReportFunctionParameterInfo)RuntimeHelpers.GetUninitializedObject(typeof(ReportFunctionParameterInfo));
        typeof(ReportFunctionParameterInfo).GetField("parameterType", Instance)!.SetValue(info, type);
        var parameter = (ReportTemplateParameterValue)RuntimeHelpers.GetUninitializedObject(typeof(ReportTemplateParameterValue));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(parameter, ObjectType.ReportTemplateParameterValue);
        // WhereUsedFactory.DoNotCare is set because the uninitialised object has no where-used of
        // its own.
        typeof(ProjectDomainObjectBase).GetField("whereUsed", Instance)!.SetValue(parameter, WhereUsedFactory.DoNotCare);
        // The stored value starts as an empty string rather than null.
        typeof(ReportTemplateParameterValue).GetField("value", Instance)!.SetValue(parameter, string.Empty);
        typeof(ReportTemplateParameterValue).GetField("parameterInfo", Instance)!.SetValue(parameter, new ReferenceLazyLoad<uint, ReferenceInfoObjectType, ReportFunctionParameterInfo>(info));
        // As while a project loads: the project-wide dirty flag, which reads the project database, is not raised.
        parameter.SuppressEvent = true;
        return parameter;
    }

    [Fact]
    public void A_report_parameter_reads_back_the_work_hour_type_and_the_period_last_set()
    {
        var workHours = Parameter(ReportFunctionParameterType.WorkHourReportParameterType);
        // The enum is stored through the parameter's value and must read back as the same member.
        workHours.SetValue(WorkHourReportParameterType.NonWorkHour);

        Assert.Equal(WorkHourReportParameterType.NonWorkHour, workHours.GetValueAsWorkHourReportParameterType());

        // A period chosen after an hour count is read as that period by the request built from the template.
        var period = Parameter(ReportFunctionParameterType.Date);
        // The hour count is set first, so the later SetValue must replace it.
        period.SetValueInHours(5);
        period.SetValue(ReportTimePeriod.Last7Days);

        // ReportRequestParameterValue turns the template's stored value into concrete start and
        // end times.
        DatePeriod dates = new ReportRequestParameterValue(period).GetDateTimePeriod();

        // Last7Days spans more than six days, while a period built from the 5-hour count would
        // span only hours.
        Assert.True(dates.EndDateTime - dates.StartDateTime > TimeSpan.FromDays(6));
    }
}
