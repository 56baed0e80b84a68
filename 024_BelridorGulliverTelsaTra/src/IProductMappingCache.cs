/*
 * Disposable cache mapping a designer product family ID to a Salesforce product ID, which may be
 * null.
 */
using Belridor.Gulliver.CommonServices;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IProductMappingCache : IDisposable
    {
        void ClearCache();

        Task ReloadCacheAsync();

        Task<string?> GetSalesforceProductIdAsync(uint designerProductFamilyId);
    }
}
