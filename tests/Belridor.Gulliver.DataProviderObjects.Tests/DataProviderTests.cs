using Belridor.Gulliver.DomainObjects;
using Xunit;

namespace Belridor.Gulliver.DataProviderObjects.Tests;

/// <summary>
/// The time text that the schedule records (DALI emergency test schedules, firmware update schedules, natural show
/// steps) write for the processor. The providers themselves need a project's domain objects, which do not load
/// on this machine (see the README).
/// </summary>
public class DataProviderTests
{
    [Fact]
    public void ScheduleTimesAreWrittenAsClockOrAstronomicText()
    {
        // A fixed time is minutes after midnight, as hours and minutes.
        Assert.Equal("01:30", DataObjectUtilities.GetTimeString(90, BelridorTime.FixedTime));
        Assert.Equal("00:00", DataObjectUtilities.GetTimeString(0, BelridorTime.FixedTime));
        // An astronomic time is the event and a signed four-digit offset: before the event is negative.
        Assert.Equal("@sunrise-0015", DataObjectUtilities.GetTimeString(15, BelridorTime.BeforeSunrise));
        Assert.Equal("@sunset+0120", DataObjectUtilities.GetTimeString(120, BelridorTime.AfterSunset));
    }
}
