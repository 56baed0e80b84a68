using System.Globalization;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A fixed schedule time just after midnight in the change log's 12-hour string (016's
/// NaturalShowStepMockObject), and a generic power panel's feed size and comments on the copy that
/// pasting an enclosure (Enclosure.ComponentsAndCloning.cs) and each panel edit (Enclosure.PanelSolution.cs, PowerPanelCalculator) work on.
/// </summary>
[Collection("Configured")]
public class ScheduleTimeTextAndPanelCopyTests
{
    [Fact]
    public void A_fixed_time_five_minutes_after_midnight_reads_twelve_oh_five_AM()
    {
        string am = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;

        Assert.Equal("12:05 " + am, BelridorTime.FixedTime.GetTimeString(5));
    }

    [Fact]
    public void A_copied_generic_panel_solution_keeps_its_feed_size_and_comments()
    {
        var solution = new PowerPanelModelSolution { FeedSize = 225, Comments = "Fed from the lobby switchboard" };

        PowerPanelModelSolution copy = solution.CloneInternal();

        Assert.Equal(225, copy.FeedSize);
        Assert.Equal("Fed from the lobby switchboard", copy.Comments);
    }
}
