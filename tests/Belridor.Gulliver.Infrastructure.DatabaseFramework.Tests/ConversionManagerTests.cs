/*
 * Exercises two static parts of ConversionManager: validation of the registered project conversion
 * chain, which must throw, and the mapping of comparison results for products without GUI version
 * comparison. It runs in the configured-folder collection, so the I18N reader and the settings
 * come from the shared fixture.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;
using Result = Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersionManager.VersionComparisonResult;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Tests;

[Collection("configured folder")]
public class ConversionManagerTests
{
    [Fact]
    public void The_registered_project_steps_are_checked_against_the_software_version()
    {
        // The project converter registers every step the first commit holds (1.44.37 to 1.107.8);
        // the software's project version is 1.140.13, so the validation refuses the chain.
        var thrown = Assert.Throws<Exception>(() => ConversionManager.ValidateProjectDatabaseConversionInformation());

        // The expected text is built through the same I18N reader, with the chain's end version
        // and the software version as arguments, so the test follows the localized wording rather
        // than a fixed string.
        Assert.Equal(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionEndVersionLessMismatch,
                         new object[] { new DatabaseVersion(1, 107, 8), new DatabaseVersion(1, 140, 13) }),
                     thrown.Message);
    }

    [Fact]
    public void Products_without_GUI_version_comparison_turn_convertible_results_into_an_error()
    {
        // Early, convertible and higher results all become Error; of these four, only the
        // identical version passes through unchanged.
        Assert.Equal(Result.Error, ConversionManager.GUIVersionComparisonNotSupported(Result.DatabaseEarly));
        Assert.Equal(Result.Error, ConversionManager.GUIVersionComparisonNotSupported(Result.DatabaseConvertible));
        Assert.Equal(Result.Error, ConversionManager.GUIVersionComparisonNotSupported(Result.DatabaseHigher));
        Assert.Equal(Result.DatabaseVersionSame, ConversionManager.GUIVersionComparisonNotSupported(Result.DatabaseVersionSame));
    }
}
