using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// A report's category selection is tested with a bitwise AND (the bill of materials' and quotes'
/// filters), so a category appended after the first commit must not read as selected when only first-commit
/// categories are, nor make one of them read as selected.
/// </summary>
public class ReportCategoryFlagTests
{
    [Fact]
    public void AppendedReportCategoriesCarryNoFirstCommitCategoryBit()
    {
        // the first commit's categories: QuantumFrontEnd (bit 0) up to BelridorLightAccessories (bit 33)
        const ulong firstCommitBits = (1UL << 34) - 1;
        var selectedFirstCommit = (ReportControlCategoryTypeOptions)firstCommitBits;

        foreach (var category in new[] { ReportControlCategoryTypeOptions.LinkingDevices, ReportControlCategoryTypeOptions.RadioRA2,
                     ReportControlCategoryTypeOptions.HomeWorksQS, ReportControlCategoryTypeOptions.BillOfMaterials,
                     ReportControlCategoryTypeOptions.POWERCONTROL })
        {
            Assert.Equal(ReportControlCategoryTypeOptions.None, selectedFirstCommit & category);
        }
        // one first-commit category selected alone reads as no appended one
        Assert.Equal(ReportControlCategoryTypeOptions.None,
            ReportControlCategoryTypeOptions.WarrantyAndServices & ReportControlCategoryTypeOptions.LinkingDevices);
    }
}
