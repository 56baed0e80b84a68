/*
 * Refuses assigning one more zonable to a device in a QS DIN rail panel when the panel would then
 * hold more loads than the QSDin panel type supports. ValidateRule handles two cases: a zonable
 * assigned to a link, and an item assigned to a switch leg controller. Each case finds the
 * enclosure device involved, takes that device's parent as the Enclosure, and passes it to
 * CheckMaxLoadLimit. Any other target and command pairing passes.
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
    class MaximumLoadSupportedForQSDinPanel : PreValidationBusinessRuleBase
    {
        private MaximumLoadSupportedForQSDinPanel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaximumLoadSupportedForQsDinPanel;
        }

        public static MaximumLoadSupportedForQSDinPanel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaximumLoadSupportedForQSDinPanel(domainObjectType, commandType, errorMessageStringKey);
        }

        #region PreValidationBusinessRuleBase Members

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (target is IZonable && command is AssignToLinkCommand)
            {
                // The link's owner node must sit directly under an enclosure device. Otherwise the
                // assignment is not counted against any panel and passes.
                EnclosureDevice enclosureDevice = ((AssignToLinkCommand)command).Link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;
                if (enclosureDevice != null)
                {
                    return CheckMaxLoadLimit((Enclosure)enclosureDevice.BelridorParent);
                }

            }
            else if (target is SwitchLegController && command is AssignItemCommand)
            {
                SwitchLegController switchLegController = ((SwitchLegController)target);
                // A switch leg controller that is not directly under an enclosure device passes
                // unchecked.
                if (switchLegController.BelridorParent is EnclosureDevice)
                {
                    EnclosureDevice enclosureDevice = (EnclosureDevice)switchLegController.BelridorParent;
                    return CheckMaxLoadLimit((Enclosure)enclosureDevice.BelridorParent);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true for every enclosure type other than a QS DIN rail panel.
        /// </summary>
        private bool CheckMaxLoadLimit(Enclosure enclosure)
        {
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                int maximumLoad = PanelType.QSDinPanel.GetMaxLoadsSupported();
                // Counts the zonables already assigned to every non-processor device in the
                // enclosure, plus one for the item being assigned. A total that already equals the
                // limit therefore fails, and one below the limit passes.
                if (enclosure.ObservableEnclosureDevices.Where(device => !(device is Processor)).Sum(device => device.GetAssignedZonables().Count) + 1 > maximumLoad)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
