/*
 * Applies a translator response to the configuration information of the configurable product that
 * the debouncer key points at. Update first looks the product up through
 * ValidateAndGetProductConfigurationInformationDO, which rejects missing, non-configurable or
 * deleted objects. It then asks GetConfigurationDetails for a validation status and a
 * configuration id. The status is written whenever a product was found, but the id, environment
 * and update time are written only when an id was parsed and the environment check passed.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Debouncer;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Requests
{
    /// <summary>
    /// Given a DesignerConfigureResponse, an <see cref="IDomainObjectUpdater{T}"/> for the DesignerConfigureResponse,
    /// will apply the given response to the ConfigurableProduct that it maps from and determine and set
    /// the relevant ConfigurationInformation details.
    /// </summary>
    [BelridorLogging]
    internal class ProductConfigurationInformationDomainObjectUpdater : IDomainObjectUpdater<DesignerConfigureResponse>
    {
        private ICloudEnvironmentProvider _cloudEnvironmentProvider;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="environmentProvider">The environment provider</param>
        public ProductConfigurationInformationDomainObjectUpdater(ICloudEnvironmentProvider environmentProvider)
        {
            _cloudEnvironmentProvider = environmentProvider;
        }

        /// <inheritdoc/>
        public void Update(DesignerConfigureResponse response, DebouncerKey key)
        {
            if (response == null)
            {
                Log.LogInformation("DO updater | response was null object id-{ObjectId}", key.ObjectId);
                return;
            }

            ProductConfigurationInformation productConfigurationInformation =
                ValidateAndGetProductConfigurationInformationDO(key) as ProductConfigurationInformation;

            if (productConfigurationInformation == null)
            {
                return;
            }

            var (validationStatus, configurationId) = GetConfigurationDetails(
                response, productConfigurationInformation.ConfigurationEnvironment, key);

            // The status is stored before the id checks, so an unparseable id still marks the
            // product Invalid while keeping its previous id, environment and update time.
            productConfigurationInformation.ValidationStatus = validationStatus;

            if (!configurationId.HasValue)
            {
                return;
            }

            // On a mismatch the id was parsed, but only the status is kept; the stored id and
            // environment stay as they were.
            if (validationStatus == ConfigurationValidationStatus.InvalidMismatchedEnvironment)
            {
                // We will treat configured products from a different environment
                // as invalid for domain object updates. However, for reports and
                // further processing, if needed, we can store what environment the
                // product was configured on.
                return;
            }

            // Reached only when the stored environment was null or matched the current one, so
            // this either fills in a missing environment or writes the same one again. Example: an
            // Error message with a valid id gives Invalid plus the id, so the id, environment and
            // time are still stored.
            productConfigurationInformation.ConfigurationEnvironment =
                ProductConfigurationEnvironment.CurrentDesignerEnvironment(_cloudEnvironmentProvider);
            productConfigurationInformation.ConfigurationId = configurationId;
            productConfigurationInformation.LastUpdated = DateTime.UtcNow;
        }

        /// <summary>
        /// Checks run in a fixed order and the first hit wins: unparseable id, environment
        /// mismatch, an Error message, then the Draft property. Anything left is Orderable.
        /// </summary>
        private (ConfigurationValidationStatus, Guid?) GetConfigurationDetails(
            DesignerConfigureResponse response, ProductConfigurationEnvironment currentProductConfigurationEnv, DebouncerKey key)
        {
            if (!Guid.TryParse(response.ConfigurationID, out Guid configurationId))
            {
                Log.LogInformation("DO updater | Received invalid configuration id - {ConfigurationId} for object id - {ObjectId}",
                response.ConfigurationID, key.ObjectId);
                return (ConfigurationValidationStatus.Invalid, null);
            }

            ProductConfigurationEnvironment productConfigurationEnv =
                ProductConfigurationEnvironment.CurrentDesignerEnvironment(_cloudEnvironmentProvider);

            // No mismatch check is made when the product has no stored environment yet, and the
            // comparison uses the type's != operator.
            if (currentProductConfigurationEnv != null && productConfigurationEnv != currentProductConfigurationEnv)
            {
                Log.LogInformation("DO updater | Configuration environment mismatch - {ConfigEnvironment} for object id - {ObjectId}",
                productConfigurationEnv, key.ObjectId);
                // We will treat configured products from a different environment
                // as invalid for domain object updates. However, for reports and
                // further processing, if needed, we can store what environment the
                // product was configured on.
                return (ConfigurationValidationStatus.InvalidMismatchedEnvironment, configurationId);
            }

            // A null message list counts as no errors, because the lifted null compared with true
            // is false. Message types are matched case-insensitively, so "error" also marks the
            // configuration Invalid.
            if (response.Messages?.Exists(message => message.MessageType != null &&
                message.MessageType.Equals("Error", StringComparison.OrdinalIgnoreCase)) == true)
            {
                return (ConfigurationValidationStatus.Invalid, configurationId);
            }

            // The property name must equal "Draft" exactly, using an ordinal, case-sensitive
            // comparison.
            var draftProperty = response.UpdatedProperties?.Find(p => string.Equals(p.Name, "Draft"));
            // bool.TryParse ignores case, so "true" gives Draft and "False" gives
            // Orderable. A missing property or a value such as "yes" falls through to Orderable.
            if (draftProperty != null && bool.TryParse(draftProperty.Value, out var isDraft))
            {
                return (isDraft ? ConfigurationValidationStatus.Draft : ConfigurationValidationStatus.Orderable, configurationId);
            }

            return (ConfigurationValidationStatus.Orderable, configurationId);

        }

        /// <summary>
        /// Logs the reason and returns null when the object is not a configurable product, when it
        /// is deleted, or when its configuration information is not a
        /// ProductConfigurationInformation or is deleted.
        /// </summary>
        private static IProductConfigurationInformation ValidateAndGetProductConfigurationInformationDO(DebouncerKey key)
        {
            DomainObjectBase domainObject = DomainObjectUtilities.GetDomainObject(
                key.ObjectId, key.ObjectType);

            IConfigurableProduct configurableProduct = domainObject as IConfigurableProduct;
            if (configurableProduct == null)
            {
                Log.LogInformation("DO Updater | current DO is not a quotable product or is null. Object id {ObjectId}, object type {ObjectType}", key.ObjectId, key.ObjectType);
                return null;
            }

            // domainObject is non-null here because the cast to IConfigurableProduct succeeded.
            if (domainObject.IsDeleted)
            {
                Log.LogInformation("DO Updater | quotable DO is deleted. Object id {ObjectId}, object type {ObjectType}", key.ObjectId, key.ObjectType);
                return null;
            }

            ProductConfigurationInformation productConfigurationInformation =
                configurableProduct.ConfigurationInformation as ProductConfigurationInformation;

            if (productConfigurationInformation == null || productConfigurationInformation.IsDeleted)
            {
                Log.LogInformation("DO Updater | configurable DO is deleted or null. Object id {ObjectId}, object type {ObjectType}", key.ObjectId, key.ObjectType);
                return null;
            }

            return configurableProduct.ConfigurationInformation;
        }

        private static ILogger<ProductConfigurationInformationDomainObjectUpdater> Log => BelridorLogging<ProductConfigurationInformationDomainObjectUpdater>.Log;
    }
}
