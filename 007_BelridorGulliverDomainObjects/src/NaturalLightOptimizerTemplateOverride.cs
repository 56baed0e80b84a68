/*
 * Records whether template automation is maintained (0, the default) or overridden (1), each with
 * a display-text key.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum NaturalLightOptimizerTemplateOverride
    {
        [I18NInformationAttribute(ResourceConstants.NLO_TEMPLATE_OVERRIDE_AUTO_MAINTAINED)]
        AutomationMaintained,
        [I18NInformationAttribute(ResourceConstants.NLO_TEMPLATE_OVERRIDE_AUTO_SUSPENDED)]
        AutomationOverridden
    }
}
