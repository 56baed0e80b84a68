/*
 * Keeps the designer-to-Salesforce product mapping list in memory and looks up a Salesforce
 * product id by designer product family id. The list loads lazily on the first lookup and is
 * replaced on a 24-hour timer. One semaphore serialises clearing, reloading and lookups, so they
 * never overlap and concurrent first lookups load the list only once. After Dispose every public
 * member throws ObjectDisposedException.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.TelsaTra.Caching;

[BelridorLogging]
public class ProductMappingCache : IProductMappingCache, IDisposable
{
    private readonly IPolarisProductTranslatorApiService productTranslatorAPIService;
    /// <summary>
    /// Null means not loaded yet or cleared; the next lookup then fetches it again.
    /// </summary>
    private List<GetDesignerConfigurableProductsResponse>? productMappings;
    private readonly ITimerService cacheTimer;

    /// <summary>
    /// 24 h × 3,600 s × 1,000 ms = 86,400,000.
    /// </summary>
    private const int ProductMappingCacheIntervalInMilliseconds = 86_400_000; // 24 hours

    private readonly SemaphoreSlim _lock = new(1, 1);
    /// <summary>
    /// 0 while live, 1 once disposed; it is an int so that Interlocked can set it.
    /// </summary>
    private int disposed;

    public ProductMappingCache(
        IPolarisProductTranslatorApiService productTranslatorAPIService,
        ITimerService timerService)
    {
        this.productTranslatorAPIService = productTranslatorAPIService ?? throw new ArgumentNullException(nameof(productTranslatorAPIService));
        cacheTimer = timerService ?? throw new ArgumentNullException(nameof(timerService));

        StartCacheTimer();
    }

    private void StartCacheTimer()
    {
        // Each run schedules the next by calling StartCacheTimer again in the continuation, even
        // when the reload fails. A failure is only logged and does not stop later refreshes.
        cacheTimer.Start(TimeSpan.FromMilliseconds(ProductMappingCacheIntervalInMilliseconds), async () =>
        {
            await ReloadCacheAsync()
                .ContinueWith((t) =>
                {
                    StartCacheTimer();
                    if (t.IsFaulted && t.Exception != null)
                    {
                        Log.LogError(t.Exception, "Error in ProductMappingCache timer");
                    }
                }, TaskScheduler.Default);
        });
    }

    /// <summary>Product Mappings Data is retrieved from the Designer service.</summary>
    private async Task<List<GetDesignerConfigurableProductsResponse>> LoadProductMappingsAsync()
    {
        try
        {
            var productMappings = await productTranslatorAPIService.GetDesignerConfigurableProducts(default);
            Log.LogInformation("LoadProductMappingAsync completed successfully. Product Mapping Cache is now loaded.");
            return productMappings;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Error in LoadProductMappingAsync");
            // Rethrown, so callers see the failure and the cached list stays as it was.
            throw;
        }
    }

    /// <summary>Clear the product mapping cache to make room for a new set of data without respecting the disposed state.</summary>
    private void ClearCacheAlways()
    {
        // This waits synchronously so that Dispose, which cannot await, can use it.
        _lock.Wait();
        try
        {
            productMappings = null;
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>Clear the product mapping cache to make room for a new set of data.</summary>
    /// <exception cref="ObjectDisposedException">
    /// Thrown if the <see cref="ProductMappingCache"/> is already disposed.
    /// </exception>
    public void ClearCache()
    {
        ObjectDisposedException.ThrowIf(disposed > 0, this);
        ClearCacheAlways();
    }

    /// <summary>Clears Cache and reloads cache with latest product metadata from Designer</summary>
    /// <exception cref="ObjectDisposedException">
    /// Thrown if the <see cref="ProductMappingCache"/> is already disposed.
    /// </exception>
    public async Task ReloadCacheAsync()
    {
        ObjectDisposedException.ThrowIf(disposed > 0, this);

        await _lock.WaitAsync();
        try
        {
            // Assigned only when the load succeeds; if it throws, the previous list is kept.
            productMappings = await LoadProductMappingsAsync();
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// Asynchronously gets Salesforce Product Id from cache using Designer Product Family Id of the Area Configurable Product.
    /// </summary>
    /// <returns>
    /// A <see cref="Task"/> containing a <see cref="string"/>.
    /// It may get null in the case of missing data in the database or
    /// Designer product mapping cache unavailability.
    /// </returns>
    /// <exception cref="ObjectDisposedException">
    /// Thrown if the <see cref="ProductMappingCache"/> is already disposed.
    /// </exception>
    public async Task<string?> GetSalesforceProductIdAsync(uint designerProductFamilyId)
    {
        ObjectDisposedException.ThrowIf(disposed > 0, this);

        await _lock.WaitAsync();
        try
        {
            // The list loads while the lock is held, so other callers wait for it. If the load
            // throws, the field stays null and the next call tries again.
            productMappings ??= await LoadProductMappingsAsync();

            // Returns the first matching entry, so a duplicate family id resolves to its first
            // mapping. An unknown id, or a null list from the service, gives null.
            return productMappings?.Find(m => m.DesignerProductFamilyId == designerProductFamilyId)?.SalesforceProductId;
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Only the first call gets past this check, so the cache is cleared and the timer disposed
        // once.
        if (Interlocked.CompareExchange(ref disposed, 1, 0) == 0)
        {
            if (disposing)
            {
                ClearCacheAlways();
                cacheTimer.Dispose();
            }
        }
    }

    ~ProductMappingCache()
    {
        // The finalizer passes false, so it only sets the flag and leaves the managed timer and
        // lock alone.
        Dispose(disposing: false);
    }

    private static ILogger<ProductMappingCache> Log => BelridorLogging<ProductMappingCache>.Log;
}
