/*
 * Property pre-validation for MyRoom RF links: no two RF links may share the same system RF
 * channel and subnet address. ValidateRule takes the proposed value of whichever property is being
 * edited and keeps the link's current value for the other. CheckForUniqueCombination then compares
 * that pair with every other RF link returned by Links. The rule is built with a property name
 * rather than a command type.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class RFChannelAndSubnetUniqueForRFLink : PreValidationBusinessRuleBase
    {
        #region Constructor

        private RFChannelAndSubnetUniqueForRFLink(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ErrorCodeRFChannelAndSubnetUniqueForRFLink;
        }

        #endregion

        #region Static Methods

        public static RFChannelAndSubnetUniqueForRFLink Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new RFChannelAndSubnetUniqueForRFLink(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        #region Private Properties
        /// <summary>
        /// A deferred query over the first domain of the current project, so every enumeration
        /// reads the project again. Quantum, stand-alone and MyRoom products take the domain's own
        /// links; other products take the links of the domain's first processor system. Only RF
        /// link types are kept.
        /// </summary>
        private IEnumerable<Link> Links
        {
            get
            {
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    return Project.Fetch().GetDomains()[0].ObservableLinks.Where(link => (link.LinkInfo.LinkType.IsRFLink()));
                }
                else
                {
                    return Project.Fetch().GetDomains()[0].ObservableProcessorSystems[0].ObservableLinks.Where(link => (link.LinkInfo.LinkType.IsRFLink()));
                }
            }
        }
        #endregion

        #region Protected Methods

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool returnVal = true;
            Link link = (Link)target;
            // Only MyRoom RF links are checked; every other link passes.
            if (link.LinkInfo.LinkType.IsMyRoomRFLink())
            {
                byte? systemRFChannel = link.SystemRFChannel;
                ushort? subnet = link.SubnetAddress;
                switch (PropertyName)
                {
                    // Convert.ToByte throws OverflowException for a numeric value outside 0 to
                    // 255, instead of returning false.
                    case "SystemRFChannel":
                        systemRFChannel = Convert.ToByte(propertyValue);
                        returnVal = CheckForUniqueCombination(link, systemRFChannel, subnet);
                        break;
                    case "SubnetAddress":
                        // Convert.ToUInt16 throws OverflowException for a numeric value outside 0
                        // to 65535.
                        subnet = Convert.ToUInt16(propertyValue);
                        returnVal = CheckForUniqueCombination(link, systemRFChannel, subnet);
                        break;
                    // Property names other than these two pass unchecked.
                    default:
                        break;
                }
            }
            return returnVal;
        }

        /// <summary>
        /// The pair is checked only when both parts are set; a missing channel or subnet always
        /// passes. The edited link itself is excluded by reference. Example: setting channel 5 on a
        /// link with subnet 12 fails if another RF link already has channel 5 and subnet 12, but
        /// passes if that link has subnet 13.
        /// </summary>
        private bool CheckForUniqueCombination(Link targetLink, byte? systemRFChannel, ushort? subnet)
        {
            bool returnVal = true;
            if (systemRFChannel != null && subnet != null)
            {
                returnVal = !Links.Any(link => link != targetLink && link.SystemRFChannel == systemRFChannel && link.SubnetAddress == subnet);
            }
            return returnVal;
        }

        #endregion
    }
}
