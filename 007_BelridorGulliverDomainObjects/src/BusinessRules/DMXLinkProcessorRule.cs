/*
 * Checks a proposed change of a link node's link type against the link types of the other link
 * nodes on the same processor. Only a real change of type is examined, and each of the three
 * guarded types has its own ordered list of sibling types it may not share the processor with. The
 * first conflict found decides the result and replaces the rule's error message key, so the
 * message reported matches that conflict.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    internal class DMXLinkProcessorRule : PreValidationBusinessRuleBase
    {
        private DMXLinkProcessorRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static DMXLinkProcessorRule Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new DMXLinkProcessorRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValidDataset = true;
            var linkNode = target as LinkNode;
            var linkType = (LinkType)propertyValue;

            // Setting the type a node already has is always accepted.
            if (linkNode.LinkType != linkType)
            {
                // Types not listed below pass without any check.
                switch (linkType)
                {
                    case LinkType.LightingSyncComPort:
                        // The three checks run in order; the first sibling found using
                        // WorkGroupSync, then LightingSyncComPort, then BOSSEnabled, sets the
                        // message.
                        if (!CheckProcessorHasLinkNode(LinkType.WorkGroupSync, linkNode))
                        {
                            // The error key is a field of the rule, so this assignment stays in
                            // place for later messages from the same rule instance.
                            this.errorMessageStringKey = I18NStringKey.ProcessorMustHaveLightingSyncOnlyWorkAllowSync_32630;
                            isValidDataset = false;
                        }
                        else if (!CheckProcessorHasLinkNode(LinkType.LightingSyncComPort, linkNode))
                        {
                            this.errorMessageStringKey = I18NStringKey.CommBoardDeviceCannotConnect_27641;
                            isValidDataset = false;
                        }
                        else if (!CheckProcessorHasLinkNode(LinkType.BOSSEnabled, linkNode))
                        {
                            this.errorMessageStringKey = I18NStringKey.LightingSyncAndVCSProcessorRulesProcessorUpdate_32699;
                            isValidDataset = false;
                        }
                        break;
                    // BOSSEnabled conflicts with a sibling using WorkGroupSync or
                    // LightingSyncComPort, checked in that order.
                    case LinkType.BOSSEnabled:
                        if (!CheckProcessorHasLinkNode(LinkType.WorkGroupSync, linkNode))
                        {
                            this.errorMessageStringKey = I18NStringKey.LightingSyncProcessorMustHaveCommunicationBoardEthernetPortConnectedToIt_31466;
                            isValidDataset = false;
                        }
                        else if (!CheckProcessorHasLinkNode(LinkType.LightingSyncComPort, linkNode))
                        {
                            this.errorMessageStringKey = I18NStringKey.LightingSyncAndVCSProcessorRulesProcessorUpdate_32699;
                            isValidDataset = false;
                        }
                        break;
                    // WorkGroupSync is checked against LightingSyncComPort, then BOSSEnabled, then
                    // other WorkGroupSync siblings, each with its own message.
                    case LinkType.WorkGroupSync:
                        if (!CheckProcessorHasLinkNode(LinkType.LightingSyncComPort, linkNode))
                        {
                            this.errorMessageStringKey = I18NStringKey.ProcessorMustHaveLightingSyncOnlyWorkAllowSync_32630;
                            isValidDataset = false;
                        }
                        else if (!CheckProcessorHasLinkNode(LinkType.BOSSEnabled, linkNode))
                        {
                            this.errorMessageStringKey = I18NStringKey.LightingSyncProcessorMustHaveCommunicationBoardEthernetPortConnectedToIt_31466;
                            isValidDataset = false;
                        }
                        else if (!CheckProcessorHasLinkNode(LinkType.WorkGroupSync, linkNode))
                        {
                            this.errorMessageStringKey = I18NStringKey.BOSSAndVCSProcessorRulesProcessorUpdate_31465;
                            isValidDataset = false;
                        }

                        break;

                }
            }

            return isValidDataset;
        }

        /// <summary>
        /// Returns false when another child link node of the parent processor already uses the
        /// given type; the node under test is skipped by reference.
        /// </summary>
        private static bool CheckProcessorHasLinkNode(LinkType linkType, LinkNode linkNode)
        {
            var isValid = true;
            Processor processor = linkNode.BelridorParent as Processor;
            // A link node whose parent is not a Processor has no siblings to compare, so every
            // check passes.
            if (processor != null)
            {
                isValid = !processor.ChildLinkNodes.Any(childLinkNode => childLinkNode != linkNode && childLinkNode.LinkType == linkType);
            }

            return isValid;
        }
    }
}
