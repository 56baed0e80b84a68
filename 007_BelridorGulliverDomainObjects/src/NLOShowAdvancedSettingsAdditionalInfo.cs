/*
 * Picks basic or advanced settings text; Info is 0 and so the default, AdvancedInfo is 1, and each
 * carries its own display-text key.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum NLOShowAdvancedSettingsAdditionalInfo
    {
        [I18NInformationAttribute(ResourceConstants.NLO_BASIC)]
        Info,
        [I18NInformationAttribute(ResourceConstants.NLO_ADVANCED)]
        AdvancedInfo
    }
}
