/*
 * Pre-validation rule that keeps an enclosure device from driving loads through its switch leg
 * controllers and through its digital ballast links at the same time. Assigning to a link whose
 * owning enclosure already has a switch leg on any switch leg controller fails. Assigning a switch
 * leg to a controller whose enclosure already has zonables on any digital link also fails. Owners
 * that are not enclosure devices, and other commands, pass.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice : PreValidationBusinessRuleBase
    {
        #region Constructor

        private RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice(Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice;
        }
        #endregion

        #region Static Methods

        public static RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice Create(Type commandType,
                                                                                  Type domainObjectType,
                                                                                  I18NStringKey errorMessageStringKey)

        {
            RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice gemAssignmentRule = new RestrictLoadOnSwlcAndBallastLinkTogetherOnSameDevice(commandType,
                domainObjectType, errorMessageStringKey);
            return gemAssignmentRule;
        }
        #endregion

        #region Protected Methods
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;

            //adding ballast load on link where SWLC is already assigned 
            if (command as AssignToLinkCommand != null)
            {
                // The device that owns the destination link. A link with no owning link node
                // passes.
                LinkNode targetLinkNode = ((AssignToLinkCommand)command).Link.GetOwnerLinkNode();
                if (targetLinkNode != null)
                {
                    EnclosureDevice device = targetLinkNode.BelridorParent as EnclosureDevice;
                    // One switch leg controller with an assigned switch leg is enough to reject
                    // the link assignment.
                    if (device != null && device.GetSwitchLegControllers().Any(swlc => swlc.AssignedSwitchLeg != null))
                    {
                        isValid = false;
                    }
                }
            }

            else if (command as AssignItemCommand != null)
            {
                //Assigning SwitchLeg to SWLC where ballast loads are already assigned on link
                if (((AssignItemCommand)command).Child is SwitchLeg)
                {
                    SwitchLegController target_swlc = target as SwitchLegController;
                    if (target_swlc != null)
                    {
                        EnclosureDevice device = target_swlc.BelridorParent as EnclosureDevice;
                        if (device != null)
                        {
                            // One digital link with at least one assigned zonable is enough to
                            // reject the switch leg assignment.
                            if (device.GetDigitalLinks().Any(link => link.GetAssignedZonablesOnLink().Any()))
                            {
                                isValid = false;
                            }
                        }
                    }
                }
            }

            return isValid;
        }
        #endregion
    }
}
