/*
 * Limits which link types a processor's link node may take when the processor sits in a
 * hybrid-console enclosure, for product types the configuration check accepts. One special link
 * type is allowed only on the processor's first link. The first link cannot switch to any other
 * type while a console relay enclosure device is assigned to it.
 */
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// The business rule validates whther the link type can be change
    /// </summary>
    internal class CanChangeLinkTypeOfProcessor : PreValidationBusinessRuleBase
    {
        // to prevent other instances than the one created by factory
        private CanChangeLinkTypeOfProcessor(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// factory method for this instance
        /// </summary>
        /// <returns></returns>
        public static CanChangeLinkTypeOfProcessor Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CanChangeLinkTypeOfProcessor(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validates Link type for the target based on the propertyValue. 
        /// This method checks if the link type od Qp2 hybrid console can be change to VCRX or not.
        /// VCRX is valid link type only if qp2 hybrid console is connected to processor assigned to another qp2 hybrid console
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The target must be a LinkNode and the property value a LinkType. Setting the node's
            // current type again always passes.
            bool canValidate = true;
            LinkNode linkNode = target as LinkNode;
            LinkType linkType = (LinkType)propertyValue;

            if (linkNode.LinkType != linkType && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // The enclosure is the link node's grandparent: the node's parent device, then
                // that device's parent.
                Enclosure parent = linkNode.BelridorParent.BelridorParent as Enclosure;

                // Only enclosures whose model info has the hybrid-console enclosure type are
                // checked; all others pass.
                if (parent != null && parent.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QP2HybridConsole)
                {
                    var processor = (Processor)linkNode.BelridorParent;
                    bool isFirstLinkNodeOnProcessor = linkNode.LinkAssignedTo.IsFirstLinkOfQP2;

                    // The special link type is allowed only when the node's assigned link is the
                    // processor's first link.
                    if (linkType == LinkType.LinkVinganCradlepoint)
                    {
                        canValidate = isFirstLinkNodeOnProcessor;
                    }
                    else
                    {
                        // On the first link, any other type is refused while a link node assigned
                        // to that link belongs to a console relay enclosure device. Links other
                        // than the first accept any other type. Example: on the first link with a
                        // relay device assigned, changing to another type returns false.
                        if (isFirstLinkNodeOnProcessor)
                        {
                            canValidate = (!linkNode.LinkAssignedTo.GetAssignedLinkNodes().Select(ln => ln.BelridorParent).Any(device => device is EnclosureDevice && ((EnclosureDevice)device).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.VCRXP2HybridConsoleRelay));
                        }
                    }
                }
            }
            return canValidate;
        }
    }
}
