/*
 * Checks that a radio link's proposed channel is not already used by another link in the same
 * scope, and returns false on a clash. Instances come only from the static Create factory.
 * ValidateRule takes the link and the proposed value, chooses which sibling links to compare
 * against from the link's type, and then compares channels.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class UniqueFrequencyChannelPerRFLink : PreValidationBusinessRuleBase
    {
        private UniqueFrequencyChannelPerRFLink(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static UniqueFrequencyChannelPerRFLink Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new UniqueFrequencyChannelPerRFLink(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Any target other than a Link throws. A link that is not an RF link always passes.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool validate = true;
            var link = target as Link;
            if (link != null)
            {
                if (link.LinkInfo.LinkType.IsRFLink())
                {
                    // The check runs only when the value is a byte? and the link cannot share a
                    // frequency; otherwise the rule passes. A null value is not matched by the is
                    // test, so clearing the channel always passes.
                    if ((propertyValue is byte?) && !link.CanHaveSameRFFrequency)
                    {
                        ReadOnlyCollection<Link> links = null;
                        // RFDevice links are compared with every RFDevice link of the enclosing
                        // RFRepeaterSystem. HWQS RF links are compared with links of the same type
                        // under the root area parent. Other RF link types get no list, so links
                        // stays null and the rule passes.
                        if (link.LinkInfo.LinkType == LinkType.RFDevice)
                        {
                            var system = link.GetAncestorObject(ObjectType.RFRepeaterSystem);
                            links = (system as Domain).GetLinks(LinkType.RFDevice);
                        }
                        else if (link.LinkInfo.LinkType.IsHWQSRFLink())
                        {
                            links = link.RootAreaParent.GetLinks(link.LinkInfo.LinkType);
                        }

                        var propertyChannel = propertyValue as byte?;
                         if (links != null)
                        {
                            // The link itself is skipped by reference, so keeping its current
                            // channel passes. For example, channel 5 fails only if some other link
                            // in the list already has SystemRFChannel 5.
                            validate = !links.Any(lnk => lnk != target && lnk.SystemRFChannel == propertyChannel);
                        }
                    }
                }
                else
                {
                    validate = true;
                }
            }
            else
            {
                throw new NotImplementedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.Exception_GeneralException));
            }

            return validate;
        }
    }
}
