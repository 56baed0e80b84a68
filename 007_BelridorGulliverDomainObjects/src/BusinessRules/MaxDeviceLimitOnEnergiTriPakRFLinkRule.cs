/*
 * Blocks a model change on a processor when the new model's override data caps its HomeWorks NWK
 * RF link at fewer devices than the processor already has connected. Only the command-based
 * ValidateRule performs this check; the property-based overload always passes. Each Create factory
 * pairs with the private constructor of the same signature, and only the command-based constructor
 * sets the error code.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxDeviceLimitOnEnergiTriPakRFLinkRule : PreValidationBusinessRuleBase
    {
        private MaxDeviceLimitOnEnergiTriPakRFLinkRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : 
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static MaxDeviceLimitOnEnergiTriPakRFLinkRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaxDeviceLimitOnEnergiTriPakRFLinkRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Always reports the property value as valid; the device limit is enforced only by the
        /// command overload below.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            return true;
        }

        private MaxDeviceLimitOnEnergiTriPakRFLinkRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxLinkForwardingDevicesExceeded;
        }

        public static MaxDeviceLimitOnEnergiTriPakRFLinkRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxDeviceLimitOnEnergiTriPakRFLinkRule(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {            
            //
            // Only a model info change on a processor is validated here.
            //
            if (command is ChangeModelInfoForDeviceCommand && target is Processor)
            {
                ((Processor)target).GetLinksAssignedTo().ForEach(linkToPreserve => 
                {
                    // Only HomeWorks NWK RF links among the processor's assigned links are
                    // checked; other link types are ignored.
                    if (linkToPreserve.LinkInfo.LinkType == LinkType.HomeWorksNwkRF)
                    {
                        ModelInfo modelInfoToChangeTo = ((ChangeModelInfoForDeviceCommand)command).NewModelInfo;
                        // The override is looked up by the new model's id and the link type. When
                        // no override exists, the change passes for this link.
                        var linkInfoOverrideInfo = ModelInfoController.GetController().GetLinkInfoOverrideData(modelInfoToChangeTo.Id, linkToPreserve.LinkInfo.LinkType);
                        if (linkInfoOverrideInfo != null)
                        {
                            // A null maximum means no cap. For example, a cap of 10 with 12
                            // connected objects throws, and the message argument is the link's own
                            // GetMaximumNumberOfLinkNodes value.
                            if(linkInfoOverrideInfo.MaximumNumberOfDeivces != null && ((Processor)target).GetConnectedObjects().Count() > linkInfoOverrideInfo.MaximumNumberOfDeivces)
                            {
                                throw new PreValidationException(this.errorMessageStringKey, BusinessRulesErrorCodeEnum.MaxLinkForwardingDevicesExceeded, 
                                    new Object[] { linkToPreserve.GetMaximumNumberOfLinkNodes() });
                            }
                        }
                    }
                });


            }

            return true;
        }        
    }
}
