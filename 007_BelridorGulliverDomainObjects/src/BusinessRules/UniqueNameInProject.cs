/*
 * Compares a proposed processor name with names gathered across the project, but only when the
 * running product type equals the type given to Create. The names come from the BelridorParent of
 * every processor that the root area's GetAllProcessors returns, compared ignoring case. For any
 * other product type or object type, objectToLook stays null and the rule passes.
 */
using System;
using System.Collections;
using System.Linq;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class UniqueNameInProject : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// This is fixed at creation, and for every other configured product type the rule does
        /// nothing.
        /// </summary>
        private readonly ProductType validProductType;

        private UniqueNameInProject(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, ProductType productType)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DUPL_NAMEERROR;
            validProductType = productType;
        }

        public static UniqueNameInProject Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, ProductType productType)
        {
            return new UniqueNameInProject(domainObjectType, propertyName, errorMessageStringKey, productType);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var targetObj = target as DomainObjectBase;
            IEnumerable objectToLook = null;
            bool validate = true;

            if (GulliverConfiguration.Instance.ProductType == validProductType)
            {
            if (targetObj.ObjectType == ObjectType.Processor)
            {
                // Select is lazy, so the processor list is read only when the loop below runs.
                objectToLook = ((Project)Project.Fetch()).GetRootArea().GetAllProcessors().Select(proc => proc.BelridorParent);
            }
            }

            if (objectToLook != null)
            { 
                foreach (DomainObjectBase obj in objectToLook)
                {
                    // The loop does not stop at the first match, but the result is the same: false
                    // once any name matches, whatever follows.
                    if (targetObj != obj && String.Compare(obj.Name, (string)propertyValue, true) == 0)
                    {
                        validate = false;
                    }
                }
            }
            return validate;
        }       
    }
}
