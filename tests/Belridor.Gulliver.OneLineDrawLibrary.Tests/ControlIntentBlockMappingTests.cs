using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport;
using Xunit;

namespace Belridor.Gulliver.OneLineDrawLibrary.Tests;

public class ControlIntentBlockMappingTests
{
    /// <summary>
    /// A device's block on the control-intent and riser reports (as their device decorators ask the mapper): the shipped
    /// model-number mapping loads on first use and, holding no patterns, leaves a model number the catalog does not
    /// hold on the mapper's fixed placeholder block and catalog. The catalog lookup keeps its block list in the
    /// program's data folder, which the settings file names.
    /// </summary>
    [Fact]
    public void AModelNumberNoPatternOrCatalogHoldsTakesThePlaceholderBlock()
    {
        Environment.CurrentDirectory = Directory.CreateTempSubdirectory("control-intent").FullName;
        File.WriteAllText(ConfigAgent.MultipleInstanceConfigurationFileName, "<configuration><appSettings><add key=\"GulliverBinDirectory\" value=\"\" /></appSettings></configuration>");
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        ReportBlockInfo block = new() { ModelNumberKey = "QSWS2-1B" };

        XMLModelNumberToBlockMapper.Instance.UpdateBlockNameAndCatalog(block);

        Assert.Equal((ReportBlockInfo.DummyBlockName, ReportBlockInfo.DummyCatalogkName), (block.BlockName, block.CatalogName));
    }
}
