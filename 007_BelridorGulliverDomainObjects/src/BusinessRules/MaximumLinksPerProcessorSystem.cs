/*
 * For the GrafikT product type only, this rule refuses a command when it would take the number of
 * Ethernet, gateway, power-panel and PinPoint links under one root area parent above 32.
 * ValidateRule works out two things from the target and command types: which root area parent the
 * change lands in, and how many links it adds. Links are counted as the link nodes of the
 * contained models that carry processor info. Replace and model-change commands subtract the links
 * of the model going away. If no root area parent is found, the change is allowed.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class MaximumLinksPerProcessorSystem : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Compared with "&lt;=" below, so a system holding exactly 32 counted links is still
        /// valid.
        /// </summary>
        const int maximumNoOfLinks = 32;

        private MaximumLinksPerProcessorSystem(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Gives failures of this rule their own error code, separate from the base rule's
            // message key.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaximumLinksPerProcessorSystem;
        }

        public static MaximumLinksPerProcessorSystem Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaximumLinksPerProcessorSystem(commandType, domainObjectType, errorMessageStringKey);
        }

        #region PreValidationBusinessRuleBase Members

        /// <summary>
        /// Returns true at once for any other product type, so other products have no link limit
        /// here.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Check the product type since, this is applicable only to Grafik Panels
            if (GulliverConfiguration.Instance.ProductType == ProductType.GrafikT)
            {
                IRootAreaParent rootAreaParent = null;
                // The default of one is only used by the new-Ethernet-link branch, which never
                // overwrites it. Branches that leave the root area parent null make this count
                // irrelevant.
                int noOfLinksToBeAdded = 1;
                if (target is Area)
                {
                    if (command is AddNewAreaChildCommand)
                    {
                        AddNewAreaChildCommand addAreaChildCommand = command as AddNewAreaChildCommand;
                        if (addAreaChildCommand.ChildObjectType == ObjectType.Processor && addAreaChildCommand.ModelInfo.EnclosureInfo.EnclosureType.IsQuantumOrPhoenixProc())
                        {
                            rootAreaParent = ((Area)target).RootAreaParent;
                            // Example: an enclosure holding two processor models with two link
                            // nodes each adds 4 links.
                            noOfLinksToBeAdded = addAreaChildCommand.ModelInfo.ContainedModelInfoList.Where(p => p.HeldModelInfo.ProcessorInfo != null).Sum(p => p.HeldModelInfo.LinkNodeInfoList.Count);
                        }
                    }
                }
                else if (target is GraphicalSheet)
                {
                    if (command is ReplaceCanvasChildItemCommand)
                    {
                        ReplaceCanvasChildItemCommand replaceCommand = command as ReplaceCanvasChildItemCommand;
                        // Stays 0 when the item being replaced is not a Quantum or Phoenix
                        // processor enclosure, so the whole new count is treated as added.
                        int linksRemoving = 0;
                        if (replaceCommand.ModelInfoToBeReplaced.EnclosureInfo != null && replaceCommand.ModelInfoToBeReplaced.EnclosureInfo.EnclosureType.IsQuantumOrPhoenixProc())
                        {
                            linksRemoving = replaceCommand.ModelInfoToBeReplaced.ContainedModelInfoList.Where(p => p.HeldModelInfo.ProcessorInfo != null).Sum(p => p.HeldModelInfo.LinkNodeInfoList.Count);
                        }
                        // When the template is not a processor enclosure, the root area parent
                        // stays null and the replacement passes, whatever links it removes.
                        if (replaceCommand.Template.ModelInfo.EnclosureInfo != null && replaceCommand.Template.ModelInfo.EnclosureInfo.EnclosureType.IsQuantumOrPhoenixProc())
                        {
                            rootAreaParent = ((GraphicalSheet)target).AssociatedDomainObject.RootAreaParent;
                            // This is a net change and can be negative. For example, a template
                            // with 4 links replacing one with 2 adds 2.
                            noOfLinksToBeAdded = replaceCommand.Template.ModelInfo.ContainedModelInfoList.Where(p => p.HeldModelInfo.ProcessorInfo != null).Sum(p => p.HeldModelInfo.LinkNodeInfoList.Count) - linksRemoving;
                        }
                    }
                    else if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
                    {
                        AddNewGraphicalObjectAndAssociatedDomainObjectCommand addCommand = command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;
                        if (addCommand.ChildObjectType == ObjectType.Processor && addCommand.ModelInfo.EnclosureInfo.EnclosureType.IsQuantumOrPhoenixProc())
                        {
                            rootAreaParent = ((GraphicalSheet)target).AssociatedDomainObject.RootAreaParent;
                            noOfLinksToBeAdded = addCommand.ModelInfo.ContainedModelInfoList.Where(p => p.HeldModelInfo.ProcessorInfo != null).Sum(p => p.HeldModelInfo.LinkNodeInfoList.Count);
                        }
                    }
                }
                else if (target is Enclosure)
                {
                    if (command is ChangeModelInfoCommand)
                    {
                        rootAreaParent = ((Enclosure)target).RootAreaParent;
                        // Here the current model's links come off the new model's count. A smaller
                        // model gives a negative net change and so always passes when the system
                        // is not already over the limit.
                        int linksRemoving = ((ChangeModelInfoCommand)command).Enclosure.ModelInfo.ContainedModelInfoList.Where(p => p.HeldModelInfo.ProcessorInfo != null).Sum(p => p.HeldModelInfo.LinkNodeInfoList.Count);
                        noOfLinksToBeAdded = ((ChangeModelInfoCommand)command).NewModelInfo.ContainedModelInfoList.Where(p => p.HeldModelInfo.ProcessorInfo != null).Sum(p => p.HeldModelInfo.LinkNodeInfoList.Count) - linksRemoving;
                    }
                }
                else if (target is IRootAreaParent && ((AddNewLinkCommand)command).CommandParameters[1].As<LinkInfo>().LinkType == LinkType.Ethernet)
                {
                    rootAreaParent = target as IRootAreaParent;
                }

                // Example: 30 counted links plus 4 new ones gives 34, which is more than 32, so
                // the rule fails. 30 plus 2 gives 32, which passes.
                if (rootAreaParent == null || rootAreaParent.ObservableLinks.Count(link => link.LinkInfo.LinkType == LinkType.Ethernet || link.LinkInfo.LinkType == LinkType.Gateway || link.LinkInfo.LinkType.IsPowerPanelLink() || link.LinkInfo.LinkType == LinkType.PinPoint) + noOfLinksToBeAdded <= maximumNoOfLinks)
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        #endregion
    }
}
