using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The command CSV's escaping and its export with nothing to export, and a Hyperion sunny threshold whose
/// hysteresis is larger than its light level, each run through 007's own code.
/// </summary>
[Collection("Configured")]
public class CommandCsvEscapingAndSunnyThresholdTests
{
    [Fact]
    public void Escaped_text_with_a_literal_backslash_before_a_letter_reads_back_unchanged()
    {
        // A terminator such as C:\new followed by a carriage return: the later \r must not turn the earlier
        // backslash-n, written as a doubled backslash and n, into a line feed.
        const string text = "C:\\new\r";

        Assert.Equal(text, ImportExportCsvUtility.UnEscape(ImportExportCsvUtility.Escape(text)));
    }

    [Fact]
    public void Exporting_no_commands_gives_only_the_closing_line_break()
    {
        Assert.Equal(Environment.NewLine, ImportExportCsvUtility.GetDomianObjectDataAsCSVData([]));
    }

    [Fact]
    public void A_hysteresis_larger_than_the_light_level_gives_a_sunny_threshold_of_zero()
    {
        var parameters = HyperionOverrideParameters.Create(40, 10, 50, 0, default, HysteresisType.Negative);

        Assert.Equal(0u, parameters.SunnyThreshold);
    }
}
