using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The direction column of the command-set CSV: the export writes each command's direction through
/// IntegrationCommand's exportable value, the import reads the command row under the same header and
/// converts it back (a command set is made only under a project's domain or processor system, whose
/// constructors reach WPF, so the rows are handed on as ImportCsvFile hands them).
/// </summary>
[Collection("Configured")]
public class IntegrationCommandCsvTests
{
    private static Direction RoundTrip(Direction direction)
    {
        var row = new IntegrationCommandImportedData();
        row.InitializeFromCsvFile(new Dictionary<string, string>
        {
            [IntegrationCommand.CommandSetNamePropertyHeader] = "Projector",
            [IntegrationCommand.CommandDirectionPropertyHeader] = ImportExportCsvUtility.GetCommandDirectionAsString(direction),
        });
        return ImportExportCsvUtility.GetCommandDirection(row.CommandDirection);
    }

    [Fact]
    public void EachDirectionIsWrittenAsItsHeaderNamesItAndReadBackToItself()
    {
        // "To 3rd Party = To, From 3rd Party = From": a command sent out is To, one received is From.
        Assert.Equal(["To", "From", "Both"], new[] { Direction.OUT, Direction.IN, Direction.BOTH }.Select(ImportExportCsvUtility.GetCommandDirectionAsString));
        Assert.Equal([Direction.IN, Direction.OUT, Direction.BOTH], new[] { Direction.IN, Direction.OUT, Direction.BOTH }.Select(RoundTrip));
        // The import takes the text in any letter case.
        Assert.Equal(Direction.IN, ImportExportCsvUtility.GetCommandDirection("FROM"));
    }

    [Fact]
    public void ADirectionTextTheExportNeverWritesIsRefused()
    {
        Assert.Throws<InvalidOperationException>(() => ImportExportCsvUtility.GetCommandDirection("Out"));
        Assert.Throws<KeyNotFoundException>(() => ImportExportCsvUtility.GetCommandDirectionAsString(Direction.INVALID));
    }
}
