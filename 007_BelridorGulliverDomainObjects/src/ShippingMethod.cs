/*
 * Two shipping options by position: Standard 0 as default, Expedited 1.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum ShippingMethod
    {
        Standard,
        Expedited
    }
}
