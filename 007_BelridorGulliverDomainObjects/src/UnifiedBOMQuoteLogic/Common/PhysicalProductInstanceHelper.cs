/*
 * Builds one bill-of-materials line item DTO from a design object, a model number and options.
 * CreatePhysicalProductInstanceDto is the entry point: it first records the model and category in
 * the shared ModelToCategoryMap singleton, then fills the DTO's description, metadata and filter
 * data, and finally adds the sort-order and line-name attributes. For configurable products, and
 * only when a feature flag is on, it blocks on two cloud calls in a fixed order: a lookup of the
 * external product id for the product family, then, only if that id was found, a request that
 * returns a configuration id. Cloud failures are logged and leave the DTO with whatever had
 * already been set.
 */
namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.PolarisProductTranslator;
    using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.Infrastructure.Container;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.TelsaTra;
    using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
    using Belridor.Gulliver.QuantumResi.PlaceDataServices;
    using Belridor.Gulliver.QuantumResi.Quotes.QTT;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Helper class to create PhysicalProductInstanceDto from DomainObjectBase
    /// </summary>
    [BelridorLogging]
    public sealed class PhysicalProductInstanceHelper : IPhysicalProductInstanceHelper
    {
        /// <summary>
        /// Handles the model to category mapping
        /// </summary>
        /// <param name="domainObjectBase">Domain object</param>
        /// <param name="modelNumber">Model number</param>
        /// <param name="productCategory">Product category</param>
        private void HandleModelToCategoryMapping(DomainObjectBase domainObjectBase, string modelNumber, string productCategory)
        {
            // Registers the model and category in a process-wide singleton, so every call leaves
            // shared state behind; AddAdditionalAttributesToDto later queries this same singleton
            // for the sort order.
            Belridor.Gulliver.CoreInfrastructure.Singleton<ModelToCategoryMap>.Instance.AddModelNumberAndCategory(productCategory, modelNumber);
            // The count is kept per enclosing Area and scaled by its MultiplierCount; an object
            // with no Area ancestor is only logged, so its model is categorised but not counted.
            if (domainObjectBase.GetAncestorObject(ObjectType.Area) is Area area)
            {
                Belridor.Gulliver.CoreInfrastructure.Singleton<ModelToCategoryMap>.Instance.AddModelCount(area, modelNumber, area.MultiplierCount);
            }
            else
            {
                // Handle the case where 'area' is null
                Log.LogInformation("Parent Area is not found for {DomainObjectName} which is of type {DomainObjectType}", domainObjectBase.Name, domainObjectBase.ObjectType);
            }
        }

        /// <summary>
        /// Builds a PhysicalProductInstanceDto for the given domain object, model number, and product options.
        /// </summary>
        /// <param name="domainObjectBase">The domain object base.</param>
        /// <param name="modelNumber">The model number of the product.</param>
        /// <param name="options">The product category, dependency, QTT and description options.</param>
        /// <returns>The PhysicalProductInstanceDto.</returns>
        private PhysicalProductInstanceDto BuildPhysicalProductInstanceDto(DomainObjectBase domainObjectBase, string modelNumber, ProductOptions options)
        {
            // The plain fields are always filled first, so the DTO is complete even when the cloud
            // steps below are skipped or fail.
            var physicalProductInstanceDto = InitializePhysicalProductInstanceDto(domainObjectBase, modelNumber, options);

            // The configuration id is stored on ExternalProductDetails, which exists only after
            // TrySetExternalProductId succeeds, so the second cloud call runs only when the first
            // returned true.
            if (domainObjectBase is IConfigurableProduct configurableProduct && TrySetExternalProductId(physicalProductInstanceDto, configurableProduct))
            {
                FetchAndSetConfigurationId(physicalProductInstanceDto, domainObjectBase, configurableProduct);
            }

            return physicalProductInstanceDto;
        }

        private static PhysicalProductInstanceDto InitializePhysicalProductInstanceDto(DomainObjectBase domainObjectBase, string modelNumber, ProductOptions options)
        {
            // Model number and category are written to both the description and FilterData;
            // FilterData keeps the model number even if the description's copy is cleared later,
            // and ProductInstanceFilterHelper matches on FilterData.
            var physicalProductInstanceDto = new PhysicalProductInstanceDto
            {
                Name = domainObjectBase.Name,
                ProductDescription = new ProductDetailDto
                {
                    Name = domainObjectBase.Name,
                    IsFullyConfigured = true,
                    IsPhysicalProduct = true,
                    ModelNumber = modelNumber,
                    IsQTTSpecific = options.IsQttSpecific
                },
                MetaData = new SyncableDtoMetaData
                {
                    ObjectId = domainObjectBase.Id,
                    ObjectType = (ushort)domainObjectBase.ObjectType,
                    IsDependentProduct = options.IsDependentProduct,
                    ProductCategory = options.ProductCategory,
                },
                Description = options.Description,
                FilterData = new FilterData { ModelNumber = modelNumber, ProductCategory = options.ProductCategory }
            };

            return physicalProductInstanceDto;
        }

        private static bool TrySetExternalProductId(PhysicalProductInstanceDto physicalProductInstanceDto, IConfigurableProduct configurableProduct)
        {
            // This short-circuits, so with the flag off or a non-configurable product no cloud
            // lookup is made.
            return ShouldFetchExternalProductId(configurableProduct) && FetchAndSetExternalProductId(physicalProductInstanceDto, configurableProduct);
        }

        private static bool ShouldFetchExternalProductId(IConfigurableProduct? configurableProduct)
        {
            // The property pattern also rejects null, and a family of 0 counts as no family.
            return FeatureFlagType.SurfacingSalesforceProductIdOnBom.IsFeatureFlagEnabled() && configurableProduct is { IsConfigurableProduct: true, ConfigurableProductFamily: not 0 };
        }

        private static bool FetchAndSetExternalProductId(PhysicalProductInstanceDto physicalProductInstanceDto, IConfigurableProduct? configurableProduct)
        {
            if (configurableProduct == null)
            {
                return false;
            }

            var productMappingCache = TelsaTraContainer.GetProductMappingCache();
            try
            {
                // Task.Run(...).Result blocks this thread until the lookup completes, and a
                // failure surfaces as an AggregateException that lands in the catch below.
                var salesforceProductId = Task.Run(() => productMappingCache.GetSalesforceProductIdAsync((uint)configurableProduct!.ConfigurableProductFamily)).Result;
                // A null or empty id is treated as not found and returns false without changing
                // the DTO.
                if (!string.IsNullOrEmpty(salesforceProductId))
                {
                    physicalProductInstanceDto.ProductDescription.ExternalProductDetails = new ExternalProductDetailsDto { ProductId = salesforceProductId };
                    // Once an external id is present, the description's model number is cleared,
                    // so this line item is identified by the external id instead.
                    physicalProductInstanceDto.ProductDescription.ModelNumber = null;
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogExceptionDetails(ex, $"Error fetching SalesforceProductId for ConfigurableProductFamily '{configurableProduct!.ConfigurableProductFamily}'");
            }
            return false;
        }

        /// <summary>
        /// Builds and sets the configuration ID for the given DTO.
        /// </summary>
        /// <param name="dto">The DTO to set the configuration ID on.</param>
        /// <param name="domainObjectBase">The domain object base.</param>
        private void FetchAndSetConfigurationId(PhysicalProductInstanceDto dto, DomainObjectBase domainObjectBase, IConfigurableProduct configurableProduct)
        {
            var request = BuildDesignerConfigureRequest(domainObjectBase, configurableProduct);
            // With no properties there is no request and no cloud call, so the external product id
            // stays set without a configuration id.
            if (request == null)
            {
                return;
            }

            var productTranslatorApiService = TelsaTraContainer.GetApiService<IPolarisProductTranslatorApiService>();
            try
            {
                var configurationResponse = Task.Run(() => productTranslatorApiService.CreateDesignerConfiguredProducts(request, CancellationToken.None)).Result;

                // A null response or an empty id is logged and leaves ConfigurationId unset.
                if (string.IsNullOrEmpty(configurationResponse?.ConfigurationID))
                {
                    Log.LogInformation("No configuration ID returned for domain object {DomainObjectType}", domainObjectBase.ObjectType);
                    return;
                }
                // The Guid constructor throws FormatException on a string that is not a GUID; that
                // exception is caught below and logged as an error.
                dto.ProductDescription.ExternalProductDetails!.ConfigurationId = new Guid(configurationResponse.ConfigurationID);
            }
            catch (Exception ex)
            {
                LogExceptionDetails(ex, $"Error fetching configuration ID for ConfigurableProductFamily '{configurableProduct.ConfigurableProductFamily}'");
            }
        }

        private DesignerConfigureRequest? BuildDesignerConfigureRequest(DomainObjectBase domainObjectBase, IConfigurableProduct quotableProduct)
        {
            var properties = PolarisProductTranslatorAdapterContainer.Instance.GetAdapterManager().GetProperties(domainObjectBase);
            // The check properties?.Any() != true covers both a null result and an empty
            // collection.
            if (properties?.Any() != true)
            {
                Log.LogInformation("PhysicalProductInstanceHelper: No properties found for domain object {DomainObjectType}", domainObjectBase.ObjectType);
                return null;
            }

            // Each key/value entry becomes one named property, and the family id is sent as an
            // unsigned number, as in the external id lookup.
            var designerProperties = properties.Select(entry => new DesignerTranslatorProperty { Name = entry.Key, Value = entry.Value }).ToList();
            var request = new DesignerConfigureRequest
            {
                Properties = designerProperties,
                ProductFamilyID = (uint)quotableProduct.ConfigurableProductFamily
            };
            return request;
        }

        private static void LogExceptionDetails(Exception exception, string contextMessage)
        {
            // Blocking on .Result wraps failures in AggregateException, so these are flattened and
            // each nested inner exception yields one line prefixed with the context, all logged
            // together at Information level; any other exception is logged at Error with its
            // stack.
            if (exception is AggregateException aggregateException)
            {
                var flattenedMessages = aggregateException.Flatten().InnerExceptions.Select(ex => $"{contextMessage}: {ex.Message}");
                Log.LogInformation("{Messages}", string.Join(Environment.NewLine, flattenedMessages));
                return;
            }
            Log.LogError(exception, "{ContextMessage}", contextMessage);
        }

        private static void AddAdditionalAttributesToDto(PhysicalProductInstanceDto physicalProductInstanceDto, string modelNumber, string lineItemIdentifier)
        {
            // The sort-order attribute is always added, and the line name only when it is
            // non-empty.
            physicalProductInstanceDto.ProductDescription!.AddAdditionalAttribute("ProductCategorySortOrder", Belridor.Gulliver.CoreInfrastructure.Singleton<ModelToCategoryMap>.Instance.GetModelSortOrder(modelNumber).ToString());
            if (!string.IsNullOrEmpty(lineItemIdentifier))
            {
                physicalProductInstanceDto.ProductDescription.AddAdditionalAttribute("LineItemName", lineItemIdentifier);
            }
        }

        public PhysicalProductInstanceDto CreatePhysicalProductInstanceDto(DomainObjectBase domainObjectBase, string modelNumber, string productCategory = "", bool isDependentProduct = false, string lineItemIdentifier = "", bool isQttSpecific = false, string description = "")
        {
            // When the override flag is off, QTT-specific items lose their description; both
            // operands of & are plain bools, so the flag is always evaluated.
            if (!FeatureFlagType.ProductDescriptionOverrideUnifiedR99.IsFeatureFlagEnabled() & isQttSpecific)
            {
                description = "";
            }

            // The order matters here: the mapping is registered before the DTO is built and before
            // its sort order is read from the same singleton.
            HandleModelToCategoryMapping(domainObjectBase, modelNumber, productCategory);

            var options = new ProductOptions(productCategory, isDependentProduct, isQttSpecific, description);
            var physicalProductInstanceDto = BuildPhysicalProductInstanceDto(domainObjectBase, modelNumber, options);

            AddAdditionalAttributesToDto(physicalProductInstanceDto, modelNumber, lineItemIdentifier);

            return physicalProductInstanceDto;
        }

        private static ILogger<PhysicalProductInstanceHelper> Log => BelridorLogging<PhysicalProductInstanceHelper>.Log;

        /// <summary>
        /// Bundles the optional arguments so the builder methods take one parameter instead of
        /// four.
        /// </summary>
        private sealed record ProductOptions(string ProductCategory = "", bool IsDependentProduct = false, bool IsQttSpecific = false, string Description = "");
    }
}
