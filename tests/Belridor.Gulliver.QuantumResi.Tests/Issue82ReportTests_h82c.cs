using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Reports;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Issue 82, reports: the menu's report entries reach the report type that builds their document.
/// </summary>
public class Issue82ReportTests_h82c
{
    /// <summary>
    /// The Load Schedule entry (More Reports) opens the Load Schedule report, the way ShellViewModel builds the menu.
    /// </summary>
    [Fact]
    public void TheLoadScheduleMenuEntryOpensTheLoadScheduleReport()
    {
        Assert.Same(ReportType.LoadSchedule, ReportTypeAttribute.GetValue(MenuItemTypes.LoadScheduleReport));
    }

    /// <summary>
    /// Every report entry of the menu names a function some report type builds; an unmatched function falls back to None.
    /// </summary>
    [Fact]
    public void EveryReportMenuEntryMatchesAReportTypeAndAnUnknownFunctionGivesNone()
    {
        var unmatched = Enum.GetValues<MenuItemTypes>()
            .Where(entry => typeof(MenuItemTypes).GetField(entry.ToString())!.IsDefined(typeof(ReportTypeAttribute), false))
            .Where(entry => ReportTypeAttribute.GetValue(entry) == ReportType.None)
            .ToList();

        Assert.Empty(unmatched);
        Assert.Same(ReportType.None, new ReportTypeAttribute(ReportFunctionType.AlertHistory).Value);
    }
}
