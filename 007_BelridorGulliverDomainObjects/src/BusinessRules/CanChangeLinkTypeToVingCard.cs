/*
 * Lets at most one link node of a processor carry one particular link type. When a node is set to
 * that type, the processor's other child link nodes are scanned, and the change fails if any of
 * them already has it.
 */
using System;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// The business rule validates whther the link type can be change to Evolve panel
    /// </summary>
    internal class CanChangeLinkTypeToVingCard : PreValidationBusinessRuleBase
    {
        // to prevent other instances than the one created by factory
        private CanChangeLinkTypeToVingCard(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {

        }

        /// <summary>
        /// factory method for this instance
        /// </summary>
        /// <returns></returns>
        public static CanChangeLinkTypeToVingCard Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CanChangeLinkTypeToVingCard(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validates Link type for the target based on the propertyValue
        /// This method checks if the link type of RA2 Select processor can be changed to Evolve panel.
        /// Evolave panel cannot be assigned to same device again if device already has one.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool canValidate = true;
            LinkNode linkNode = target as LinkNode;
            LinkType linkType = (LinkType)propertyValue;
            // Any other new link type passes without checks.
            if (linkType == LinkType.LinkRA2SelectVingCard)
            {
                // The node's parent is cast to DomainDeviceBase. Sibling nodes are checked only
                // when that parent is a Processor, so other parents pass.
                var processor = (DomainDeviceBase)linkNode.BelridorParent;
                if (processor is Processor)
                {
                    foreach (var lNode in processor.ChildLinkNodes)
                    {
                        // The node being changed is skipped via Equals, so re-setting a node that
                        // already has the type passes. Example: node A already has the type;
                        // setting node B to it returns false, while setting A again returns true.
                        if (!linkNode.Equals(lNode) && lNode.LinkType == LinkType.LinkRA2SelectVingCard)
                        {
                            canValidate = false;
                            break;
                        }
                    }
                }
            }
            return canValidate;
        }
    }
}
