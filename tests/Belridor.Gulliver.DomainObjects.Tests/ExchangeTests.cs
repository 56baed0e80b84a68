/*
 * Writes two records with JsonUtility into a file whose "logs" folder does not exist yet, then
 * reads them back.
 */
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>Job f: objects written to a JSON file and read back.</summary>
[Collection("Configured")]
public class ExchangeTests
{
    /// <summary>
    /// A record compares by value, so equal arrays show that both fields of each entry made the
    /// round trip.
    /// </summary>
    public record LogEntry(string ProcessorName, uint SerialNumber);

    [Fact]
    public void ObjectsAreWrittenToAJsonFileInANewFolderAndReadBack()
    {
        string file = Path.Combine(Directory.CreateTempSubdirectory("json-export").FullName, "logs", "processors.json");
        LogEntry[] entries = [new("Main", 1234), new("Annex", 5678)];

        JsonUtility.WriteDataToFile(entries, file);

        Assert.Equal(entries, JsonUtility.ReadDataFromFile<LogEntry>(file));
        // The .txt sibling was never written, so reading it throws FileNotFoundException.
        Assert.Throws<FileNotFoundException>(() => JsonUtility.ReadDataFromFile<LogEntry>(Path.ChangeExtension(file, ".txt")));
    }
}
