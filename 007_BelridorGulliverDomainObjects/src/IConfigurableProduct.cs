/*
 * Says whether a product is configurable, along with its product family and its configuration
 * information.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IConfigurableProduct
    {
        bool IsConfigurableProduct { get; }
        ConfigurableProductFamily ConfigurableProductFamily { get; }
        IProductConfigurationInformation ConfigurationInformation { get; }
    }
}
