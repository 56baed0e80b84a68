/*
 * Checks a link-type property change on a link node and refuses a change to an RF link type when
 * the project has no free RF channel. Any other link type passes without looking at channels.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

class MaxRFLinkPerProcessorSystem : PreValidationBusinessRuleBase
{
    private MaxRFLinkPerProcessorSystem(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        : base(domainObjectType, propertyName, errorMessageStringKey) { }

    public static MaxRFLinkPerProcessorSystem Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
    {
        return new MaxRFLinkPerProcessorSystem(domainObjectType, propertyName, errorMessageStringKey);
    }

    protected override bool ValidateRule(IDomainObject target, object propertyValue)
    {
        // A target that is not a LinkNode cannot be judged, so the rule throws with a localized
        // message instead of returning false.
        if (target as LinkNode is null)
        {
            throw new System.NotImplementedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.BusinessRuleCouldNotBeCheckedForTarget));
        }

        LinkType value = (LinkType)propertyValue;

        // Both RF kinds (HWQS RF and LTRF) need a channel. Only those values depend on
        // IsAnyRFChannelFree.
        return (LinkTypeExtensionMethods.IsHWQSRFLink(value) == false && value != LinkType.LTRF)
            || Project.Instance.IsAnyRFChannelFree();
    }
}
