/*
 * Lists configurable products, creates designer-configured products from a request, and translates
 * a configured product, found by its reference key, into designer form.
 */
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IPolarisProductTranslatorApiService
    {
        Task<List<GetDesignerConfigurableProductsResponse>> GetDesignerConfigurableProducts(CancellationToken cancellationToken);

        /// <summary>
        /// This is the only call here that declares a nullable result.
        /// </summary>
        Task<DesignerConfigureResponse?> CreateDesignerConfiguredProducts(DesignerConfigureRequest request, CancellationToken cancellationToken);

        Task<TranslateToDesignerResponse> TranslateConfiguredProductToDesigner(string productReferenceKey, CancellationToken cancellationToken);
    }
}
