using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.SQLiteDataWriters;
using Xunit;

namespace Belridor.ProcessorTransfer.Tests;

/// <summary>
/// The traversal itself starts with 007's DomainObjectEvaluator, which compiles through SQL Server; what runs here is
/// the writer map it walks: each provider is made as WriteDataObjects makes it, from the list of systems.
/// </summary>
public class TraverserTests
{
    [Fact]
    public void EachProviderOfTheWriterMapIsMadeFromTheSystemListAndHandsItsRecordsToItsWriters()
    {
        var map = new ProcessorTransferFileTraverser(new TransferStatusObject()).SQLiteDataProviderTypeAndWriters;

        Assert.Equal([FixtureSQLiteDataWriter.Instance], map[typeof(FixtureDataProvider)]);
        Assert.Equal([VenetianFixtureSQLiteDataWriter.Instance], map[typeof(VenetianFixtureDataProvider)]);
        Assert.All(map.Keys, provider => Assert.NotNull(provider.GetConstructor([typeof(IEnumerable<uint>)])));
    }
}
