/*
 * Quote property kinds: Unknown 0 and PanelId 1.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum QuotePropertyType
    {
        Unknown = 0,
        PanelId = 1
    }
}
