/*
 * Rejects a command on a digital lighting link in an LCP product when the link's root area holds
 * exactly one link whose type supports device assignment. Other product types, targets and link
 * types pass.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class LastLinkCanNotBeDeleted : PreValidationBusinessRuleBase
    {
        private LastLinkCanNotBeDeleted(Type commandType, Type linkType, I18NStringKey errorMessageStringKey)
        : base(commandType, linkType, errorMessageStringKey)
        { }


        public static LastLinkCanNotBeDeleted Create(Type commandType, Type linkType, I18NStringKey errorMessageStringKey)
        {
            return new LastLinkCanNotBeDeleted(commandType, linkType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The product type is read from the shared configuration instance, so the same project
            // can pass or fail depending on which product is configured.
            if (TorlanorConfiguration.Instance.ProductType == ProductType.LCP)
            {
                Link link = null;
                if (target is Link)
                {
                    link = (Link)target;
                    if (link.LinkInfo.LinkType == LinkType.DigitalLighting)
                    {
                        int expectedCount = 1;
                        // Counts the root area's links whose type supports device assignment and
                        // passes unless the count is exactly one. With two such links, 2 minus 1
                        // is non-zero and the rule passes; with one, it returns false. The command
                        // itself is not inspected.
                        if ((link.RootAreaParent.ObservableLinks.Where(link => link.LinkInfo.LinkType.IsDeviceAssignmentSupported()).Count() - expectedCount) != 0)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            else
            {
                return true;
            }
            return true;
        }
    }
}
