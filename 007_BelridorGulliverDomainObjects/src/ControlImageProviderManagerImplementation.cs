/*
 * Manager whose image provider is PNGIconProvider by default and can be swapped by setting the
 * property.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class ControlImageProviderManagerImplementation : IControlImageProviderManager
    {
        public IControlImageProvider ControlImageProvider { get; set; } = new PNGIconProvider();
    }
}
