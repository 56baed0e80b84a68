/*
 * Lets a repeater-style assignment onto a link go ahead only if the link itself accepts the node.
 * ValidateRule reacts to AssignAndReArrangeDevicesOnLink aimed at a LinkNode and hands the
 * decision to Link.CanAssignRepeater. Any other command or target, or a command without a link,
 * passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CanAssignRepeaterOnProcessor : PreValidationBusinessRuleBase
    {

        #region CONSTRUCTOR

        private CanAssignRepeaterOnProcessor(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Uses the None error code, so failures of this rule carry no rule-specific code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.None;
        }

        #endregion

        #region FACTORY METHODS

        public static CanAssignRepeaterOnProcessor Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignRepeaterOnProcessor(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion INTERNAL BEHAVIOR

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool blnRetVal = true;
            AssignAndReArrangeDevicesOnLink assignLinkCommand = command as AssignAndReArrangeDevicesOnLink;
            if (assignLinkCommand != null)
            {
                LinkNode node = target as LinkNode;
                if (node != null)
                {
                    Link link = assignLinkCommand.Link;
                    if (link != null)
                    {
                        // The link holds the rule itself. This method only turns its answer into
                        // the validation result.
                        if(!link.CanAssignRepeater(node))
                        {
                            blnRetVal = false;

                        }
                    }
                }
            }

            return blnRetVal;
        }

    }
}
