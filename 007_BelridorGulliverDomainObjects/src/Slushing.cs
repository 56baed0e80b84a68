/*
 * Slushing options, each keyed to display text and numbered by position: None 0 as default,
 * GRX4000 1, GRX6000 2 and Residential 3. Inserting a member before Residential changes its value.
 */
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.DomainObjects.Alerts.Wrappers;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum Slushing
    {
        [I18NInformationAttribute(ResourceConstants.NONE_SLUSHING)]
        None,
        [I18NInformationAttribute(ResourceConstants.SLUSHING_GRX_4K)]
        GRX4000,
        [I18NInformationAttribute(ResourceConstants.SLUSHING_GRX_6K)]
        GRX6000,
        [I18NInformationAttribute(ResourceConstants.SLUSHING_RESIDENTIAL)]
        Residential,
        // members named by 007, written here; numbers not in the first commit
        Disabled,
        StandardSlushing
    }
}
