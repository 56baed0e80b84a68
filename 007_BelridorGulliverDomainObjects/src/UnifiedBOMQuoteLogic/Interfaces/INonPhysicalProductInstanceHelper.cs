/*
 * Creates a DTO for a non-physical product from only a model number and a product category.
 */
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces
{
    public interface INonPhysicalProductInstanceHelper
    {
        NonPhysicalProductDto CreateNonPhysicalProductDto(string modelNumber, string productCategory);
    }
}
