/*
 * The material difference between a quote and the design (QuotesMaterialDifferenceDataService):
 * the cloud's bill-of-material differences as rows, and those rows grouped as the grid shows them.
 */
namespace Belridor.Gulliver.QuantumResi.Quotes.MaterialDifferenceView
{
    using System.Collections.Generic;

    using Belridor.Gulliver.TelsaTra;

    /// <summary>
    /// The material difference between a quote and the design.
    /// </summary>
    public interface IQuotesMaterialDifferenceDataService
    {
        IEnumerable<MaterialDifference> GetQuoteMaterialDifference(IEnumerable<BOMDifferenceDto> bomDifferences);

        IEnumerable<MaterialDifference> GroupMaterialDifferences(IEnumerable<MaterialDifference> materialDifferences, bool displayPerFloor, bool showOnlyDifferences, bool showOQTModels);
    }
}
