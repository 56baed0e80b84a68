/*
 * Holds raw response text from an add-products call; the internal constructor means only this
 * assembly creates one.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public class SalesforceCpqAddProductsResponse
    {
        internal string AddProductsResponse { get; }

        internal SalesforceCpqAddProductsResponse(string addProductsResponse)
        {
            this.AddProductsResponse = addProductsResponse;
        }
    }
}
